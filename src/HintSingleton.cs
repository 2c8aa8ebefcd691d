/*
 * Places a hint window beside the mouse cursor each time it is shown. OnShow lets the base class
 * activate the object first, then runs the placement. When the window would run past the right or
 * top screen edge, the placement moves it to the other side of the cursor.
 */
using UnityEngine;

public class HintSingleton<T> : UISingleton<T> where T : HintSingleton<T>
{
    public HintSingleton()
    {
    }

    protected override void OnShow(bool isShow)
    {
        base.OnShow(isShow);

        if (isShow)
        {
            ReSetPositision(gameObject);
        }
    }

    /// <param name="UIGameObject">需要设置位置的对象</param>
    public void ReSetPositision(GameObject UIGameObject)
    {
        GameObject aUIGameObject;
        Vector3 aVCSize = Vector3.zero;
        Vector3 aSize = Vector3.zero;
        aUIGameObject = UIGameObject;
        Camera aCamera;
        Vector3 aPos = Input.mousePosition;
        GameObject aCameraObject = GameObject.Find("UI Root (2D)/Camera");
        aCamera = aCameraObject != null ? aCameraObject.camera : null;

        GameObject box = GameObjectUtil.FindBoxInChildGameObjectByName(aUIGameObject);
        aVCSize = box.gameObject.GetComponent<BoxCollider>().size;

        // The box size comes from the BoxCollider found in the window's children; a zero size
        // means there is nothing to fit, so the window is left where it is.
        if (aVCSize == Vector3.zero)
        {
            return;
        }

        if (aCamera != null)
        {
            // Cursor and box are compared as fractions of the screen: on a 1000-wide screen, a
            // cursor at x=900 with a 200-wide box gives 0.9 + 0.2 > 1, so x becomes 0.9 - 0.1 =
            // 0.8 and the box sits left of the cursor.
            aPos.x = Mathf.Clamp01(aPos.x / Screen.width);
            aPos.y = Mathf.Clamp01(aPos.y / Screen.height);

            if ((aPos.x + aVCSize.x / Screen.width) <= 1)
            {
                aPos.x = aPos.x + aVCSize.x / (2 * Screen.width);
            }
            else
            {
                aPos.x = aPos.x - aVCSize.x / (2 * Screen.width);
            }

            if ((aPos.y + aVCSize.y / Screen.height) > 1)
            {
                aPos.y = aPos.y - aVCSize.y / (2 * Screen.height);
            }
            else
            {
                aPos.y = aPos.y + aVCSize.y / (2 * Screen.height);
            }

            aUIGameObject.transform.position = aCamera.ViewportToWorldPoint(aPos);
            aPos = aUIGameObject.transform.localPosition;
            aPos.x = Mathf.Round(aPos.x);       // 非四舍五入成整
            aPos.y = Mathf.Round(aPos.y);
            aUIGameObject.transform.localPosition = aPos;
        }
        else
        {
            D.log("UI Root (2D)/Camera not find");

            // Without the UI camera the cursor stays in pixels: the box is kept inside the right
            // and bottom edges, then the point is shifted so the screen centre is the origin.
            if (aPos.x + aVCSize.x > Screen.width)
            {
                aPos.x = Screen.width - aVCSize.x;
            }

            if (aPos.y - aVCSize.y < 0)
            {
                aPos.y = aVCSize.y;
            }

            aPos.x -= (Screen.width * 0.5f);
            aPos.y -= (Screen.height * 0.5f);
        }
    }
}
