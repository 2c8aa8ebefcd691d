/*
 * Base class for UI windows whose prefab loads lazily. The first Show(true) starts LoadUI, which
 * loads the prefab named ResName through RMS, instantiates it under the singleton object, adds a
 * UILayer and calls the subclass's OnLoadComplete. LoadUI then calls Show again with the last
 * requested visibility, so calls made during loading still take effect. Once loaded, each Show
 * call activates or deactivates the object and calls OnShow, which subclasses use to refresh their
 * content. GData.mUiMaskCount counts visible windows that have UiMask set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region WebPlayer
using Object = UnityEngine.Object;
#endregion

public class UISingleton<T> : MonoSingleton<T> where T : UISingleton<T>
{
    private Object mResObj = null;
    private bool mIsLoading = false;
    private bool mIsLoaded = false;
    private bool mVisible = false;
    private bool mUiMask = true;

    /// <summary>
    /// 载入UI
    /// </summary>
    private IEnumerator LoadUI()
    {
        mIsLoading = true;

        ResObj resobj = new ResObj();
        yield return RMS.Inst.LoadEx(ResName, resobj);

        if (resobj.Obj != null)
        {
            GameObject aGameObj = Instantiate(resobj.Obj) as GameObject;
            aGameObj.transform.parent = gameObject.transform;
            aGameObj.transform.localPosition = Vector3.zero;
            aGameObj.transform.localScale = Vector3.one;
            aGameObj.name = ResName;
            NGUIUtil.CorrectCamera(aGameObj);

            // Show decides whether loading is done by checking mResObj, so it must be set before
            // the final Show call.
            mResObj = resobj.Obj;

            resobj.DelObj();

			NGUIUtil.AutoTranslate(aGameObj);

            // The UILayer is added before OnLoadComplete, so an override can already change its
            // Kind.
            gameObject.AddComponent<UILayer>();

            OnLoadComplete();

            mIsLoaded = true;
            mIsLoading = false;

            Show(mVisible);
        }
        else
        {
            // On failure mResObj stays null, so a later Show(true) starts a new load.
            OnLoadError();

            mIsLoaded = false;
            mIsLoading = false;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        NGUIUtil.InitUIGameObject<T>(gameObject);
    }

    protected virtual void OnShow(bool isShow)
    {
    }

    protected virtual void OnLoadComplete()
    {
    }

    protected virtual void OnLoadError()
    {
    }

    protected override void OnDestroyInst()
    {
        if (mResObj)
        {
            mResObj = null;
        }

        base.OnDestroyInst();
    }

    private void UIMaskWork(bool isShow)
    {
        if (mUiMask)
        {
            if (isShow)
            {
                GData.mUiMaskCount++;
            }
            else
            {
                GData.mUiMaskCount--;
            }
        }
    }

    private void ResetUIPos()
    {
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z); // 画面显示，重新设置z轴显示顺位
        UIDragObject[] aAy = gameObject.GetComponentsInChildren<UIDragObject>();

        if (aAy.Length <= 0)
        {
            return;
        }

        foreach (UIDragObject one in aAy)
        {
            if (!one.target)
            {
                D.log(gameObject.name + " " + one.name + ":Target not Set");
            }
            else
            {
                one.target.localPosition = Vector3.zero;
            }
        }
    }

    public virtual void Show(bool isShow)
    {
        bool oldIsShow = mVisible;
        mVisible = isShow;

        // The mask count changes only on real visibility changes, including those before the
        // prefab is loaded.
        if (oldIsShow != isShow)
        {
            UIMaskWork(isShow);
        }
        
        if (mResObj == null)
        {
            // Before loading, hiding only records the state, and a second Show(true) during
            // loading does not start another load.
            if (isShow && !mIsLoading)
            {
                CoroutineManager.StartCoroutineEx(LoadUI());
            }

            return;
        }

        if (gameObject == null)
        {
            return;
        }

        gameObject.SetActive(isShow);

        // Once loaded, OnShow runs on every call even when visibility is unchanged, so Show(true)
        // on an open window refreshes it.
        OnShow(isShow);
    }

    public virtual void Show(bool isShow, bool isLoad)
    {
        Show(isShow);

        if (!isShow)
        {
            // Hiding with isLoad preloads the prefab; when loading finishes, Show(false) keeps it
            // inactive.
            if (isLoad && !mIsLoading && mResObj == null)
            {
                CoroutineManager.StartCoroutineEx(LoadUI());
            }
        }
    }

    /// <summary>
    /// 加载prefab,拷贝到指定父结点下,并返回拷贝的对象
    /// </summary>
    /// <param name="aObj">prefab对象</param>
    /// <param name="parentObj">父结点</param>
    /// <param name="objName">拷贝的对象名称</param>
    /// <param name="posX">拷贝的对象的坐标x</param>
    /// <param name="posY">拷贝的对象的坐标y</param>
    /// <returns>拷贝的对象</returns>
    public GameObject InstantiateObjectUI(Object aObj, Transform parentObj, string objName, float posX, float posY)
    {
        if (aObj == null)
        {
            return null;
        }

        GameObject localObject = Instantiate(aObj) as GameObject;
        localObject.transform.parent = parentObj;
        localObject.transform.localPosition = new Vector3(posX, posY, localObject.transform.position.z);
        localObject.transform.localScale = Vector3.one;
        localObject.name = objName;
        NGUIUtil.AutoTranslate(localObject);

        return localObject;
    }

    /// <param name="pathStr">基于UI001_Daily的相对路径</param>
    /// <param name="funcStr">按钮响应对应方法</param>
    public void AddBtnEvent(string pathStr, string funcStr, params object[] args)
    {
        UIButtonMessage aBtnMsg = null;

        // 获取组件
        aBtnMsg = ComponentUtil.AddComponent<UIButtonMessage>(pathStr);

        if (aBtnMsg != null)
        {
            // The button calls funcStr by name on this singleton's object, so the handler can be a
            // private method of the subclass.
            aBtnMsg.target = gameObject;
            aBtnMsg.functionName = funcStr;
        }
    }

    public void AddBtnEvent(GameObject gObj, string funcStr, params object[] args)
    {
        if (gObj != null)
        {
            UIButtonMessage aBtnMsg = null;
            aBtnMsg = gObj.AddComponent<UIButtonMessage>();
            aBtnMsg.target = gameObject;
            aBtnMsg.functionName = funcStr;
        }
    }

    public bool IsLoaded
    {
        get { return mIsLoaded; }
    }

    public bool GetIsLoaded()
    {
        return mIsLoaded;
    }

    public bool Visible
    {
        get { return mVisible; }
    }

    public bool UiMask
    {
        get { return mUiMask; }
        set { mUiMask = value; }
    }
}
