using UnityEngine;
public static class GameObjectUtil
{
    /// <summary>
    /// Gives only the immediate parent and the object's own name, not the full hierarchy.
    /// </summary>
    public static string GetPathName(this GameObject g)
    {
        if (g.transform.parent == null)
        {
            return g.name;
        }
        return g.transform.parent.name + "/" + g.name;
    }

    public static string GetFullPathName(this GameObject g)
    {
        if (g.transform.parent == null)
        {
            return g.name;
        }
	
        // Recurses up to the root, so the result is like "Root/Panel/Button".
        return g.transform.parent.gameObject.GetFullPathName() + "/" + g.name;
    }

    /// <summary>
    /// 查找子对象(递归)
    /// </summary>
    /// <param name="g"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject FindChildGameObjectByName(this GameObject g, string name)
    {
        if (g != null)
        {
            foreach (Transform trans in g.transform)
            {
                if (trans.gameObject.name == name)
                {
                    return trans.gameObject;
                }
            }
            foreach (Transform trans in g.transform)
            {
                GameObject obj = FindChildGameObjectByName(trans.gameObject, name);
                if (obj != null)
                {
                    return obj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 查找带有BOX的子对象(递归)
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static GameObject FindBoxInChildGameObjectByName(GameObject parent)
    {
        // GetComponentsInChildren includes the parent itself and, by default, skips inactive
        // objects.
        var transforms = parent.GetComponentsInChildren<Transform>();
        foreach (var transform in transforms)
        {
            if (transform.name == "BOX")
            {
                return transform.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Clones a list's row 0 as row i, placed gap lower per row under the same parent, and renames
    /// the clone's button btnName_0 to btnName_i: the clone keeps row 0's button message, and the
    /// click reads the row index from the button name.
    /// </summary>
    public static GameObject CloneListRow(GameObject fstObj, int i, float gap, string btnName)
    {
        GameObject gObj = Object.Instantiate(fstObj) as GameObject;
        gObj.name = "item_" + i.ToString();
        gObj.transform.parent = fstObj.transform.parent;
        gObj.transform.localScale = Vector3.one;
        gObj.transform.localPosition = new Vector3(fstObj.transform.localPosition.x, fstObj.transform.localPosition.y - gap * i, fstObj.transform.localPosition.z);
        FindChildGameObjectByName(gObj, btnName + "_0").name = btnName + "_" + i.ToString();
        return gObj;
    }

    public static void SetGobjActive(this GameObject gObj, bool isActive)
    {
        if (gObj != null)
        {
            // Skips SetActive when the state already matches; a null object is ignored.
            if (gObj.activeSelf != isActive) gObj.SetActive(isActive);
        }
    }
}
