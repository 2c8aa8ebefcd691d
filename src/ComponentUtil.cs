/*
 * Looks up Unity components by scene path or by screen position. GetComponent and AddComponent
 * find the object with GameObject.Find, which only sees active objects, and return null with a
 * warning when it is absent. GetComponentByTouchedPos casts a ray from the main camera instead.
 */
using UnityEngine;

public class ComponentUtil
{
    static public T GetComponent<T>(string gameObjectName) where T : Component
    {
        GameObject go = GameObject.Find(gameObjectName);
        if (go == null)
        {
            D.warn("Can not find " + gameObjectName);
            return null;
        }

        T c = go.GetComponent<T>();
        if (c != null)
        {
            return c;
        }


        // This runs only when the object itself lacks T, so the search goes on through its active
        // descendants.
        c = go.GetComponentInChildren<T>();

        if (c == null)
        {
            D.warn("can not get component " + typeof(T).Name);
        }

        return c;
    }

    static public T AddComponent<T>(string gameObjectName) where T : Component
    {
        GameObject go = GameObject.Find(gameObjectName);
        if (go == null)
        {
            D.warn("Can not find " + gameObjectName);
            return null;
        }

        return go.AddComponent<T>();
    }

    static public T GetComponentByTouchedPos<T>(Vector3 mousePosition, float distance) where T : Component
    {
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, distance))
        {
            return hitInfo.collider.gameObject.GetComponent<T>();
        }
        return null;
    }
}
