/*
 * Loads game assets by name through a resource index that maps each name to a Resources-folder
 * path and an AssetBundle name, read from an encoded JSON file. RMS is a singleton MonoBehaviour.
 * The first LoadEx call loads the index through RMSData.Load. LoadEx then either calls
 * Resources.Load or downloads with WWW, depending on GDefine._LoadType, and reports back through
 * EndEvent, ErrorEvent or a ResObj holder. AssetBundle downloads run one at a time behind the
 * mIsAbLoading flag, and the last bundle opened stays in mTempAssetBundle so later names from the
 * same bundle need no new download. ClearUnusedObj drops that bundle and the object cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Object = UnityEngine.Object;

#region 常规接口
/// <summary>
/// 读取Object后的回调
/// </summary>
/// <param name="obj"></param>
public delegate void EndEvent(Object obj);

/// <summary>
/// 出错后的回调
/// </summary>
public delegate void ErrorEvent(int errorCode);
#endregion

/// <summary>
/// Resource-Read-Manager 资源读取管理类
/// </summary>
public class RMS : MonoSingleton<RMS>
{

	/// <summary>
	/// 存储已经读取出来的Object
	/// </summary>
	private Dictionary<string, ObjCache> mObjectCacheDic = new Dictionary<string, ObjCache>();

	/// <summary>
	/// 空Object缓存类
	/// </summary>
    private ObjCache mNullObjCache = new ObjCache(true);
	
    /// <summary>
    /// 是否已经开始读取资源索引表
    /// </summary>
    private bool mStartLoad = false;

    /// <summary>
    /// 记录是否已经读取资源索引表完成
    /// </summary>
    private bool mIsLoadOk = false;

    /// <summary>
    /// 是否可以使用Obj资源缓存
    /// </summary>
    private bool mIsUseObjCache = false;

    /// <summary>
    /// 是否可以使用WWW内建缓存
    /// </summary>
    private bool mIsUseWWWCache = true;

    /// <summary>
    /// 是否正在读取AssetBundle包
    /// </summary>
	private bool mIsAbLoading = false;

    /// <summary>
    /// 资源索引类
    /// </summary>
	private RMSData RD = new RMSData();

    /// <summary>
    /// Name of the bundle held in mTempAssetBundle. LoadEx compares the requested bundle name with
    /// it to reuse the open bundle instead of downloading again, and ClearUnusedObj resets it to
    /// empty.
    /// </summary>
    private string mTempAssetBundleName = string.Empty;
    /// <summary>
    /// The one non-card AssetBundle kept open between loads. Replacing it calls Unload(false) on
    /// the old one, so objects already loaded from that bundle stay alive while its bundle data is
    /// released.
    /// </summary>
    private AssetBundle mTempAssetBundle;

    public RMS()
    {
 
    }

    /// <summary>
    /// 初始化版本信息
    /// </summary>
    protected override void Init()
    {
        // The WWW caching switch comes from GDefine, and the cache authorization below runs only
        // on the web player with caching on.
        mIsUseWWWCache = GDefine._UseCaching;

        if (RMSGlobal.ChkWebPlayer() && mIsUseWWWCache)
        {
            // The quota is 1024L*1024L*1024L*1 = 1,073,741,824 bytes. The long literals keep the
            // product in long arithmetic, so raising the last factor cannot overflow int.
            Caching.Authorize("CSanWeb",
                              "http://game.example/",
                              1024L * 1024L * 1024L * 1,
                              -1,
                              "YOUR_CACHING_SIGNATURE"
                             );
        }
    }

    /// <summary>
    /// 检查资源是否存在
    /// </summary>
    /// <param name="resName"></param>
    /// <returns></returns>
    public bool ChkResExists(string resName)
    {
        // Until the index has loaded, the dictionary is the empty one created with RMSData, so
        // every name reports missing.
        return RD.ResDataAy().ContainsKey(resName);
    }

    /// <summary>
    /// 寻找该资源存放的本地断(静态资源(Resources)文件夹)
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private string FindResPath(string name)
    {
        // An empty string is the not-found result. LoadEx checks for it and raises errorevent(1).
        string reStr = string.Empty;

        if (RD.ResDataAy().ContainsKey(name))
        {
            reStr = RD.ResDataAy()[name].ResPath;
        }
        else
        {
            D.warn("GetResPath Error Not Find : " + name);
        }

        return reStr;
    }

    /// <summary>
    /// 寻找该资源存放在那个AssetBundle包中
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public string FindABName(string name)
    {
        // Same not-found convention as FindResPath: an empty string means no index entry, and
        // LoadEx turns that into errorevent(1).
        string reStr = string.Empty;

        if (RD.ResDataAy().ContainsKey(name))
        {
            reStr = RD.ResDataAy()[name].AstName;
        }
        else
        {
            D.warn("GetAstName Error Not Find : " + name);
        }

        return reStr;
    }

    /// <summary>
    /// 直接读取数据(可在非MonoBehaviour类中调用)
    /// </summary>
    /// <param name="mono"></param>
    /// <param name="name"></param>
    /// <param name="rb"></param>
    public Coroutine LoadData(MonoBehaviour mono, string name, ResBytes rb)
    {
        // The coroutine runs on the caller's MonoBehaviour, so it lives and stops with that object
        // rather than with RMS.
        return mono.StartCoroutine(LoadData(name, rb));

    }

    /// <summary>
    /// 直接读取数据协程(外部一定不能用此方法，只能使用 => Coroutine LoadData(MonoBehaviour mono, string name, ResBytes rb))
    /// </summary>
    /// <param name="name"></param>
    /// <param name="rb"></param>
    /// <returns></returns>
    public IEnumerator LoadData(string name, ResBytes rb)
    {
        string urlPath = RMSGlobal.GetRMSPath();
        // For name "Item" this requests GetRMSPath() + "Data/Item.jnz".
        urlPath += "Data/" + name + ".jnz";

        using (WWW www = new WWW(urlPath))
        {
            yield return www;
            rb.data = www.bytes;
        }
    }

	/// <summary>
	/// 读取资源接口
	/// </summary>
	/// <param name="name"></param>
	/// <param name="endevent"></param>
    public void LoadEx(string name, EndEvent endevent)
    {
        // Starts the full LoadEx coroutine with no ResObj holder and no error callback, so a
        // failure reaches no callback.
        CoroutineManager.StartCoroutineEx(LoadEx(name, null, endevent));
    }

    /// <summary>
    /// 读取资源接口
    /// </summary>
    /// <param name="name"></param>
    /// <param name="endevent"></param>
    /// <param name="errorevent"></param>
    public void LoadEx(string name, EndEvent endevent, ErrorEvent errorevent)
    {
        // Same as the overload above, but failures are reported through errorevent with code 1.
        CoroutineManager.StartCoroutineEx(LoadEx(name, null, endevent, errorevent));
    }

    /// <summary>
    /// AB(AssetBundle)资源加载主体过程
    /// </summary>
    /// <param name="name"></param>
    /// <param name="obj">用来保存读取结果的类</param>
    /// <param name="endevent"></param>
    /// <returns></returns>
    public IEnumerator LoadEx(string name, ResObj obj, EndEvent endevent = null, ErrorEvent errorevent = null)
    {
        // Only the first caller starts loading the index. mStartLoad is set before the yield, so
        // callers that arrive during the download skip this block and wait in the loop below.
        if (!mStartLoad)
        {
            mStartLoad = true;

            yield return StartCoroutine(RD.Load());

            mIsLoadOk = true;
        }

        // This loop also holds new loads while ReLoadRD has cleared mIsLoadOk.
        while (!mIsLoadOk)
        {
            yield return null;
        }

        string pathname = string.Empty;

        Object reObj = null;

        // The load source is global, not chosen per asset. Any value other than Res or Ast falls
        // to default, and because reObj stays null the call ends with errorevent(1).
        EDataLoadType type = GetLaodType();

        switch (type)
        {
            case EDataLoadType.Res:

                // Yields one frame before the synchronous Resources.Load, so endevent never runs
                // inside the frame in which LoadEx was started.
                yield return null;

                pathname = FindResPath(name);

                if (pathname == string.Empty)
                {
                    if (errorevent != null)
                    {
                        errorevent(1);
                    }
                    mIsAbLoading = false;
                    yield break;
                }

                reObj = Resources.Load(pathname);

                break;
            case EDataLoadType.Ast:

                pathname = FindABName(name);

                if (pathname == string.Empty)
                {
                    if (errorevent != null)
                    {
                        errorevent(1);
                    }
                    mIsAbLoading = false;
                    yield break;
                }

                // Only one Ast load at a time may download or swap mTempAssetBundle; the others
                // poll once per frame. Nothing yields between this check and setting the flag
                // below, so two waiting coroutines cannot both get through.
                while (mIsAbLoading)
                {
                    yield return null;
                }
                
                // A null tempObj, which is what the empty mNullObjCache has, sends control to the
                // loading branch.
                ObjCache oc = FindObjData(name);

                if (oc.tempObj == null)
                {
                    if (mTempAssetBundle != null)
                    {
                        // If the kept bundle has the requested name, the asset is loaded straight
                        // from it with no download and no caching.
                        if (mTempAssetBundleName.Equals(pathname))
                        {
                            reObj = mTempAssetBundle.Load(name);
                        }
                        else
                        {
                            mIsAbLoading = true;

                            WWW www = null;

                            // Card-picture packages are fetched one asset at a time. For bundle B
                            // and asset c01 the URL comes from GetAbDataUrl("B/c01"), and the
                            // reply is encoded image bytes, not an AssetBundle.
                            if (RMSGlobal.ChkIsCardPic(pathname))
                            {
                                www = new WWW(RMSGlobal.GetAbDataUrl(pathname + "/" + name));
                            }
                            else
                            {
                                www = new WWW(RMSGlobal.GetAbDataUrl(pathname));
                            }

                            yield return www;

                            if (www != null)
                            {
                                if (www.error == null)
                                {
                                    if (RMSGlobal.ChkIsCardPic(pathname))
                                    {
                                        // Card pictures never touch mTempAssetBundle; only real
                                        // bundles replace the kept one.
                                        reObj = GetObjFromBytes(www.bytes);
                                    }
                                    else
                                    {
                                        // The asset is loaded first, then the previously kept
                                        // bundle is unloaded with Unload(false) so its loaded
                                        // objects survive, and this bundle is kept for later
                                        // requests with the same bundle name.
                                        reObj = www.assetBundle.Load(name);

                                        if (mTempAssetBundle != null)
                                        {
                                            mTempAssetBundle.Unload(false);
                                        }

                                        mTempAssetBundle = www.assetBundle;

                                        mTempAssetBundleName = pathname;
                                    }

                                    // Cache entries are added only with mIsUseObjCache on. Because
                                    // Ast loads run one at a time, a name only reaches AddCacheObj
                                    // after FindObjData found no entry for it, so Dictionary.Add
                                    // meets no duplicate key.
                                    if (mIsUseObjCache)
                                    {
                                        oc = new ObjCache(true);
                                        oc.tempObj = reObj;
                                        AddCacheObj(name, oc);
                                    }
                                }

                                www.Dispose();
                            }

                            www = null;

                            mIsAbLoading = false;
                        }
                    }
                    else
                    {
                        // Same download steps as the branch above, taken when no bundle is kept.
                        mIsAbLoading = true;

                        WWW www = null;

                        if (RMSGlobal.ChkIsCardPic(pathname))
                        {
                            www = new WWW(RMSGlobal.GetAbDataUrl(pathname + "/" + name));
                        }
                        else
                        {
                            www = new WWW(RMSGlobal.GetAbDataUrl(pathname));
                        }

                        yield return www;

                        if (www != null)
                        {
                            if (www.error == null)
                            {
                                if (RMSGlobal.ChkIsCardPic(pathname))
                                {
                                    reObj = GetObjFromBytes(www.bytes);
                                }
                                else
                                {
                                    reObj = www.assetBundle.Load(name);

                                    if (mTempAssetBundle != null)
                                    {
                                        mTempAssetBundle.Unload(false);
                                    }

                                    mTempAssetBundle = www.assetBundle;

                                    mTempAssetBundleName = pathname;
                                }

                                if (mIsUseObjCache)
                                {
                                    oc = new ObjCache(true);
                                    oc.tempObj = reObj;
                                    AddCacheObj(name, oc);
                                }
                            }

                            www.Dispose();
                        }

                        www = null;

                        mIsAbLoading = false;
                    }
                }
                else
                {
                    // Cache hit: the stored object is returned without a download.
                    reObj = oc.tempObj;
                }

                // The flag is cleared on every Ast exit, including the same-bundle and cache-hit
                // branches that never set it.
                mIsAbLoading = false;

                break;
            default:
                break;
        }

        // A null result from any branch (failed request, asset missing from the bundle, or an
        // unhandled load type) ends with errorevent(1), and neither endevent nor obj is touched.
        if (reObj == null)
        {
            mIsAbLoading = false;

            if (errorevent != null)
            {
                errorevent(1);
            }

            yield break;
        }

        // On success the callback runs before the ResObj holder is filled, so code inside endevent
        // cannot read the result from obj.Obj yet.
        if (endevent != null)
        {
            endevent(reObj);
        }

        if (obj != null)
        {
            obj.Obj = reObj;
        }

        reObj = null;
    }

    /// <summary>
    /// 重读资源索引表
    /// </summary>
    /// <returns></returns>
    public IEnumerator ReLoadRD()
    {
        // Clearing mIsLoadOk makes any LoadEx that starts now wait until the new index is in
        // place; calls already past their wait loop use whichever dictionary RD holds. mStartLoad
        // is left unchanged, so if no LoadEx has run yet, the first one still loads the index
        // itself.
        mIsLoadOk = false;
        
        yield return StartCoroutine(RD.Load());

        mIsLoadOk = true;
    }

    /// <summary>
    /// 将原始二进制文件(需解密)转换成资源文件(图片 => Texture2D)
    /// </summary>
    /// <param name="bytesAy"></param>
    /// <returns></returns>
    private Object GetObjFromBytes(byte[] bytesAy)
    {
        // Decodes the payload in place with StringUtil.XorBytes and key 14 before LoadImage, so
        // the caller's array is changed.
        StringUtil.XorBytes(bytesAy, 14);

        // The 1x1 size is only initial; LoadImage resizes the texture to the decoded image.
        // Mipmaps are off, and Clamp stops edge pixels from wrapping.
        Texture2D reTexture2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        reTexture2D.wrapMode = TextureWrapMode.Clamp;
        reTexture2D.filterMode = FilterMode.Bilinear;
        reTexture2D.anisoLevel = 1;
        reTexture2D.LoadImage(bytesAy);

        return reTexture2D;
    }

    /// <summary>
    /// 缓存读取后的资源(贴图Texture2D、预设体GameObject、声音文件AduioClip等)
    /// </summary>
    /// <param name="objName"></param>
    /// <param name="cacheObj"></param>
    private void AddCacheObj(string objName, ObjCache cacheObj)
    {
        // Dictionary.Add throws if objName is already present; LoadEx only calls this after a
        // cache miss.
        mObjectCacheDic.Add(objName, cacheObj);
    }

    /// <summary>
    /// 取得资源读取的方法
    /// </summary>
    /// <returns></returns>
    private EDataLoadType GetLaodType()
    {

        // The setting is read on every call, while the index itself was chosen by the same setting
        // when RMSData.Load ran.
        return GDefine._LoadType;
    }

    private ObjCache FindObjData(string name)
    {

        // ObjCache is a struct, so the result is a copy. Changing tempObj on it does not change
        // the dictionary entry or mNullObjCache.
        if (mIsUseObjCache && mObjectCacheDic.ContainsKey(name))
        {
            return mObjectCacheDic[name];
        }
        else
        {
            return mNullObjCache;
        }
    }

    /// <summary>
    /// 程序空闲时释放内存(替换场景时可调用其释放资源)
    /// </summary>
    /// <returns></returns>
    public IEnumerator ClearUnusedObj()
    {
        // Unload(false) keeps objects already taken from the bundle until UnloadUnusedAssets below
        // finds them unreferenced. Clearing the name makes the next Ast load download again
        // instead of using the unloaded bundle.
        if (mTempAssetBundle != null)
        {
            mTempAssetBundle.Unload(false);
        }

        mTempAssetBundleName = string.Empty;

        foreach (string objName in mObjectCacheDic.Keys)
        {
            ObjCache oc = mObjectCacheDic[objName];
            oc.tempObj = null;
        }

        // Clearing the dictionary drops every cached object reference, so UnloadUnusedAssets can
        // release those assets.
        mObjectCacheDic.Clear();

        // UnloadUnusedAssets is skipped while GData.mIsOpenUrlPage is set; GC.Collect runs in
        // either case.
        if (!GData.mIsOpenUrlPage)
        {
            yield return Resources.UnloadUnusedAssets();
        }
        GC.Collect();
    }


    /// <summary>
    /// Read and write access to the gate LoadEx waits on. Setting it true from outside holds every
    /// Ast load in its wait loop until it is cleared.
    /// </summary>
    public bool IsAbLoading
    {
        get { return mIsAbLoading; }
        set { mIsAbLoading = value; }
    }
}

/// <summary>
/// A value type holding one cached object. Each dictionary read gives a copy, so a change must be
/// stored back under its key to take effect.
/// </summary>
[Serializable()]
public struct ObjCache
{
    /// <summary>
    /// 使用次数 (暂未使用)
    /// </summary>
    public int useNum;

    /// <summary>
    /// 用来缓存对象
    /// </summary>
    public Object tempObj;

    /// <summary>
    /// The bool argument is not read; the constructor just zeroes both fields.
    /// </summary>
    public ObjCache(bool boolFlag)
    {
        useNum = 0;
        tempObj = null;
    }
}

/// <summary>
/// 存储Object对象(便于在协议加载函数中向外部传递从AssetBundle包(euiResLib)中取出的对象)
/// </summary>
public class ResObj
{
    public ResObj()
    { }

    /// <summary>
    /// LoadEx fills this only on success, after endevent has run. It stays null on failure, so a
    /// caller that yields on LoadEx can test it for null.
    /// </summary>
    public Object Obj
    {
        get;
        set;
    }

    /// <summary>
    /// Drops this holder's reference only; the object itself is neither destroyed nor unloaded.
    /// </summary>
    public void DelObj()
    {
        if (Obj == null)
        {
            return;
        }
        Obj = null;
    }
}

/// <summary>
/// 存储Bytes数组(便于在协议加载函数中向外部传递从AssetBundle包(euiResLib)取出的原始二进制文件)
/// </summary>
public class ResBytes
{
    public ResBytes()
    { }

    /// <summary>
    /// Set by LoadData once its request ends, and null until then.
    /// </summary>
    public byte[] data
    {
        get;
        set;
    }
}

/// <summary>
/// 资源数据类
/// </summary>
[Serializable()]
public class ResData
{
    public ResData()
    { }

    /// <summary>
    /// Main is the index key. JSON deserialization uses the parameterless constructor and fills
    /// these through the public setters.
    /// </summary>
    public ResData(string main, string respath, string astname)
    {
        this.Main = main;

        ResPath = respath;
        AstName = astname;
    }
        
    /// <summary>
    /// 主键
    /// </summary>
    public string Main
    {
        get;
        set;
    }

    /// <summary>
    /// 资源存放路径 (Resources目录相对路径)
    /// </summary>
    public string ResPath
    {
        get;
        set;
    }

    /// <summary>
    /// Ast文件名 (包名)
    /// </summary>
    public string AstName
    {
        get;
        set;
    }
}

/// <summary>
/// 包信息(存储读取后的包的信息)
/// </summary>
[Serializable()]
public class UseAstData
{
    public UseAstData()
    { }

    /// <summary>
    /// 缓存次数(暂未使用)
    /// </summary>
    public byte CacheNum
    {
        get;
        set;
    }

    /// <summary>
    /// AssetBundle读取方式 FromFile或FromMemory
    /// </summary>
    public ABLoadType ABType
    {
        get;
        set;
    }

    /// <summary>
    /// 已经读取的包
    /// </summary>
    public AssetBundle Bundle
    {
        get;
        set;
    }
}

/// <summary>
/// 读取数据信息
/// </summary>
[Serializable()]
public class GetData
{
    public GetData(int num, string name)
    {
        UseNum = num;
        AstName = name;
    }

    /// <summary>
    /// 读取Object对应的包的包类型(该二进制文件是否可直接读取)
    /// </summary>
    public int UseNum
    {
        get;
        set;
    }

    /// <summary>
    /// 包名称
    /// </summary>
    public string AstName
    {
        get;
        set;
    }
}

/// <summary>
/// 临时读取数据信息
/// </summary>
public class TempData
{
    public string MainName;
    public string AstName;
    public EndEvent TempEvent;

    public TempData(string mName, string aName, EndEvent eEvent)
    {
        MainName = mName;
        AstName = aName;
        TempEvent = eEvent;
    }
}


/// <summary>
/// Holds the name-to-ResData index. Both Load overloads replace the whole dictionary rather than
/// merging, so entries added with AddData before a load are lost.
/// </summary>
[Serializable()]
public class RMSData
{
    /// <summary>
    /// Key passed to StringUtil.XorBytes on the index file bytes before they are parsed as UTF-8
    /// JSON.
    /// </summary>
    private const byte XOR_BYTE = 134;

    /// <summary>
    /// 资源索引表
    /// </summary>
    private Dictionary<string, ResData> ResDataList = new Dictionary<string, ResData>();

    public RMSData()
    { }

    /// <summary>
    /// 读取资源索引表
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, ResData> ResDataAy()
    {
        // Returns the live dictionary, not a copy. Because Load assigns a new instance, a caller
        // holding the old reference does not see a reload.
        return ResDataList;
    }
    
    /// <summary>
    /// 取得拆分后的字符串(暂未使用)
    /// </summary>
    /// <param name="path"></param>
    /// <param name="chkstr"></param>
    /// <param name="kind"></param>
    /// <returns></returns>
    public static string GetSubString(string path, string chkstr, int kind)
    {
        // Works on the last occurrence of chkstr, and a match at index 0 or no match gives an
        // empty string. For path "a/b/c.png" and chkstr "/" (index 3), kind -1 gives "a/b" and
        // kind 1 gives "c.png".
        int idx = path.LastIndexOf(chkstr);

        if (idx <= 0)
        {
            return string.Empty;
        }
        else
        {
            if (kind < 0)
            {
                return path.Substring(0, idx);
            }
            else
            {
                return path.Substring(idx + kind);
            }
        }
    }

    public void AddData(string key, ResData data)
    {

        try
        {
            // For a duplicate key the first entry is kept and a warning is logged. The catch turns
            // an exception, such as one from a null key, into a logged error.
            if (!ResDataList.ContainsKey(key))
            {
                ResDataList.Add(key, data);
            }
            else
            {
                D.warn("Repeat to add : " + key);
            }
        }
        catch
        {
            D.error("Add Data Error : " + key);
        }
    }

    /// <summary>
    /// 读取资源索引表
    /// </summary>
    /// <returns></returns>
    public IEnumerator Load()
    {
        byte[] byteay = null;
        string path;

        // The source follows the load type. Res reads StreamingAssets; Ast and any other value
        // read either the data path or the server, depending on GDefine._IsLoadFromDisk.
        switch (GDefine._LoadType)
        {
            case EDataLoadType.Res:
                path = Application.streamingAssetsPath + "/ResMagData.txt";

                // A path containing "jar" points inside an Android APK, where File cannot read and
                // WWW is needed.
                if (path.Contains("jar"))
                {
                    WWW www = new WWW(path);
                    yield return www;
                    if (www != null)
                    {
                        if (www.error == null)
                        {
                            byteay = www.bytes;
                        }
                        www.Dispose();
                    }

                    if (byteay == null)
                    {
                        D.log("ResMagData Load From streamingAssetsPath Error");
                        // Every failure exits here with ResDataList unchanged. RMS still marks the
                        // index as loaded afterwards, so later lookups fail and LoadEx reports
                        // errorevent(1).
                        yield break;
                    }
                }
                else
                {
                    try
                    {
                        byteay = File.ReadAllBytes(path);
                    }
                    catch
                    {
                        D.log("ResMagData Load From streamingAssetsPath Error");
                        yield break;
                    }
                }
                break;
            case EDataLoadType.Ast:
            default:

                //强制本地读取时
                if (GDefine._IsLoadFromDisk)
                {
                    path = RMSGlobal.GetDataPath("ResMagData.txt");

                    if (path.Contains("jar"))
                    {
                        WWW www = new WWW(path);
                        yield return www;
                        if (www != null)
                        {
                            if (www.error == null)
                            {
                                byteay = www.bytes;
                            }
                            www.Dispose();
                        }

                        if (byteay == null)
                        {
                            D.log("ResMagData Load From GetDataPath Error");
                            yield break;
                        }
                    }
                    else
                    {
                        try
                        {
                            byteay = File.ReadAllBytes(path);
                        }
                        catch
                        {
                            D.error("ResMagData Load From GetDataPath Error");
                            yield break;
                        }
                    }
                }
                else
                {//强制服务端读取时
                    // In the server branch a WWW error does not stop the coroutine: byteay stays
                    // null and the parse step below is skipped.
                    string urlpath = RMSGlobal.GetDataServerUrl("ResMagData.txt");

                    WWW www = new WWW(urlpath);
                    yield return www;

                    if (www != null)
                    {
                        if (www.error == null)
                        {
                            byteay = www.bytes;
                            if (byteay == null)
                            {
                                D.error("ResMagData 404 not found");
                                yield break;
                            }
                        }
                        www.Dispose();
                    }
                }
                break;
        }

        // Parse step: decode with XOR_BYTE, read the bytes as UTF-8 text, then replace ResDataList
        // with the deserialized map.
        if (byteay != null)
        {
            StringUtil.XorBytes(byteay, XOR_BYTE);
            using (MemoryStream ms = new MemoryStream(byteay))
            {
                using (StreamReader reader = new StreamReader(ms, Encoding.UTF8))
                {
                    string jsonStr = reader.ReadToEnd();
                    ResDataList = JsonConvert.DeserializeObject<Dictionary<string, ResData>>(jsonStr);
                    reader.Close();
                }
                ms.Close();
            }
        }
    }

    /// <summary>
    /// Synchronous variant for a file path that decodes and parses the same way.
    /// FileMode.OpenOrCreate creates the file if it does not exist.
    /// </summary>
    public void Load(string loadpath)
    {
        FileStream fs = new FileStream(loadpath, FileMode.OpenOrCreate);
        BinaryReader br = new BinaryReader(fs, Encoding.UTF8);
        byte[] byteay = br.ReadBytes((int)br.BaseStream.Length);
        StringUtil.XorBytes(byteay, XOR_BYTE);
        MemoryStream ms = new MemoryStream(byteay);
        StreamReader reader = new StreamReader(ms, Encoding.UTF8);
        string jsonStr = reader.ReadToEnd();
        ResDataList = JsonConvert.DeserializeObject<Dictionary<string, ResData>>(jsonStr);
        reader.Close();
        ms.Close();
        br.Close();
        fs.Close();
    }
    
}
