/*
 * Loads and swaps the scene's terrain model. LoadTerrain records the requested terrain, opens the
 * loading screen and starts RMSLoad. RMSLoad loads the prefab through RMS, starts a camera effect,
 * destroys the previous terrain, has RMS clear unused objects, instantiates the new terrain under
 * this singleton and preloads a set of UI effects before it closes the loading screen.
 * mIsTerrainLoading is true for the whole coroutine. DestroyRes resets this state and also runs
 * when the singleton is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SMS : MonoSingleton<SMS>
{
    private Transform mCam;                                                 // 主相机
    private GameObject mTerrain;                                            // 场景模型
    private ETerrain mCurTerrain = ETerrain.None;                           // 当前场景
    public bool mIsTerrainLoading = false;                                  // 场景载入中

    // batch
    private List<GameObject> mStaticList = new List<GameObject>();

    public void Initial()
    {
        mCam = GameObject.FindGameObjectWithTag("MainCamera").transform;
    }

    /// <summary>
    /// 载入场景资料（模型）
    /// </summary>
    public void LoadTerrain(ETerrain terrain, ENewCamEffect effect) 
    {
        // mCurTerrain is set before loading starts, so asking for the same terrain again, even
        // while it is still loading, does nothing.
        if (mCurTerrain.Equals(terrain))
        {
            return;
        }

        // 场景不存在时，返回
        if (terrain == ETerrain.None)
        {
            return;
        }

        mCurTerrain = terrain;

        GData.mNowLocation = mCurTerrain;

        LoadingEff.LoadingStart();      // 首先开启载入画面
        // The enum's integer value indexes the table of terrain prefab names.
        CoroutineManager.StartCoroutineEx(RMSLoad(GConst.TERRAIN_NAME_AY[(int)terrain], effect));
    }

    private IEnumerator RMSLoad(string prefabname, ENewCamEffect effect)
    {
        mIsTerrainLoading = true;

        ResObj resobj = new ResObj();
        Object terrainobj = null;

        yield return RMS.Inst.LoadEx(prefabname, resobj);

        terrainobj = resobj.Obj;
        resobj.DelObj();
        resobj = null;

        CameraEff.Inst.StartEff(effect);

        if (mTerrain)
        {
            Destroy(mTerrain);
            mTerrain = null;
        }
        yield return RMS.Inst.ClearUnusedObj();

        mTerrain = Instantiate(terrainobj) as GameObject;
        mTerrain.transform.localPosition = Vector3.zero;
        mTerrain.name = prefabname;

        mTerrain.transform.parent = Inst.transform;

        yield return PreLoadMainUiEff();

        mIsTerrainLoading = false;

        LoadingEff.LoadingEnd();      // 关闭Loading画面
    }

    private IEnumerator PreLoadMainUiEff()
    {
        // An effect is preloaded only when RMSPreLoadMgr reports that it is not loaded yet, and
        // the loads are awaited one after another.
        if (!RMSPreLoadMgr.ChkLoadedEff(2010))
        {
            yield return RMSPreLoadMgr.PreLoadEffect(2010);
        }

        if (!RMSPreLoadMgr.ChkLoadedEff(2021))
        {
            yield return RMSPreLoadMgr.PreLoadEffect(2021);
        }

        if (!RMSPreLoadMgr.ChkLoadedEff(2022))
        {
            yield return RMSPreLoadMgr.PreLoadEffect(2022);
        }

        if (!RMSPreLoadMgr.ChkLoadedEff(2023))
        {
            yield return RMSPreLoadMgr.PreLoadEffect(2023);
        }

        if (!RMSPreLoadMgr.ChkLoadedEff(2024))
        {
            yield return RMSPreLoadMgr.PreLoadEffect(2024);
        }
    }

    // 收集static物件
    private void SetStaticList(GameObject go)
    {
        // Walks the hierarchy depth first and collects every object flagged static, including the
        // root.
        if (go.isStatic)
        {
            mStaticList.Add(go);
        }

        if (go.transform.childCount == 0)
        {
            return;
        }

        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject tmpObj = go.transform.GetChild(i).gameObject;
            SetStaticList(tmpObj);
        }
    }

    private void CombineStaticMesh(GameObject batchroot)
    {
        // 设置一下大的static list
        SetStaticList(batchroot);
        // Combines every collected object under batchroot, then empties the list so the next call
        // starts fresh.
        StaticBatchingUtility.Combine(mStaticList.ToArray(), batchroot);

        mStaticList.Clear();
    }

    /// <summary>
    /// 将整数对应成ETerrain
    /// </summary>
    private ETerrain IntToETerrain(int n)
    {
        // Any integer that is not a declared ETerrain member maps to None.
        if (System.Enum.IsDefined(typeof(ETerrain), n))
        {
            return (ETerrain)n;
        }

        return ETerrain.None;
    }

    protected override void OnDestroyInst()
    {
        DestroyRes();

        base.OnDestroyInst();
    }

    //--- Set
    public void DestroyRes()
    {
        if (mTerrain)
        {
            Destroy(mTerrain);
        }

        mTerrain = null;
        // Resetting to None lets a later LoadTerrain reload the same terrain instead of returning
        // early.
        mCurTerrain = ETerrain.None;

        RMSPreLoadMgr.ClearResObjs();

        GData.mSignList.Release();
    }

    //--- Get

    public ETerrain CurTerrain
    {
        get { return mCurTerrain; }
    }

    public GameObject MainCamera
    {
        // Valid only after Initial has found the MainCamera-tagged object; before that mCam is
        // null.
        get { return mCam.gameObject; }
    }
}
