/*
 * Holds the resource manager's shared names and paths and builds file locations from them. Local
 * reads go through GetAbDataUrl, GetDataUrl and GetDataPath, which pick the downloaded copy under
 * persistentDataPath when ChkCacheDataHaveFile reports it, else the shipped copy under
 * streamingAssetsPath. Server downloads go through GetDataServerUrl and GetRMSPath, whose fallback
 * SERVER_PATH is mutable state that the LoadDataServerURL coroutine overwrites, so that coroutine
 * must finish before server URLs are built.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// 资源打包管理器
/// </summary>
public static class RMSGlobal 
{
	/// <summary>
	/// Load types, to compare with GDefine._LoadType. INFO is the load through the resource info
	/// table: music then loads with RMS.LoadEx from the asset bundles, as every other asset does.
	/// Value not fixed by the code; chosen as EDataLoadType.Ast for that path.
	/// </summary>
	public static class LT
	{
		public const EDataLoadType INFO = EDataLoadType.Ast;
	}

	/// <summary>
	/// 资源打包 资源目录
	/// </summary>
	public const string ASSETS_PATH = "Assets/";       // 路径
	public const string RESMAGDATA_PATH = "ResMagData.txt";       // 路径
	public const string ASSET_DATA_FILE_LIST = "FileListData.txt"; //文件列表的文件名

    /// <summary>
    /// 服务器IP信息
    /// </summary>
    public const string DATA_SERVER_IP_FILE = "DataServerIP.txt";
    public const string VERSION_FILE = "Version.txt";

	public const string DATA_EXT = ".jnz";
	public const string DATA_PATH = "Data/";
	public const string ASSETBUNDLE_EXT = ".unity3d";
    public const string CARDPIC_CHK_PATTERN = @"^CardPic[0-9]{5}$";

    /// <summary>
    /// Mutable default server root, used by GetRMSPath only when the page URL is empty;
    /// LoadDataServerURL replaces it.
    /// </summary>
    public static string SERVER_PATH = "http://192.168.130.68/Sakura/";

	public const byte TEX_XOR_BYTE = 14;
    /// <summary>
    /// 弹出提示框
    /// </summary>
    public const string UI_GrpUpdate_AB_NAME = "UI_GrpUpdate";
    /// <summary>
    /// 跑马灯类型
    /// </summary>
    public const string UI_GRPSINGLEANI_AB_NAME = "UI_GrpSingleAni";
	public const string UI_GRPMSGBOX_AB_NAME = "UI_GrpMsgBox";
	public const string UI_STRINGDATA_AB_NAME = "StringData_CommStr";
	public const string UI_GRPLOGO_AB_NAME = "UI_GrpLogo";
	public const string UI_CHARPIC_AB_NAME = "CharPic";

	public const string MUSIC_PATH = "Music";
	//Resources Build将会序列化的路径
	public const string ASSETBUNDLE_PATH_IOS = "Resources/IOS/";
	public const string ASSETBUNDLE_PATH_PC = "Resources/PC/";
	public const string ASSETBUNDLE_PATH_ANDROID = "Resources/ANDROID/";
	public const string RESOURCES_PATH = "Resources/";
	public const string RESOURCES_TEMP_PATH = "Resources_temp/";

	//保存Bundle信息的m_DataList.txt的路径
	public const string SAVE_BUNBLE_PATH = "StreamingAssets/Bundle/";
	public const string SAVE_BUNBLEDATA_PATH = "StreamingAssets/Txt/";
	//保存解压文件的路径
	public const string SAVE_UNCOMPRESS_BUNDLE_PATH = "StreamingAssets/Data/";

	public static string[] SPLIT_STR = new string[1]{"||"};
	public static string[] SPLIT_STRENDL = new string[1]{"\n"};

	/// <summary>
	/// 编辑器模式不用下载
	/// </summary>
	public static bool ChkEditor()
	{
		return false;
	}

	/// <summary>
	/// 浏览器模式 不支持直接开启写文件
	/// </summary>
	public static bool ChkWebPlayer()
	{
		return false;
	}
	
	/// <summary>
	/// 其他获取位置的方法
	/// </summary>
	public static string GetDataPath(string fileName)
	{
		// Both roots share the DATA_PATH subfolder, so a file named Ui.unity3d resolves to
		// persistentDataPath/Data/Ui.unity3d if cached, otherwise to
		// streamingAssetsPath/Data/Ui.unity3d.
		if (ChkCacheDataHaveFile(fileName))
			return GetDLFileSavePath(fileName);

		return Application.streamingAssetsPath + "/" + DATA_PATH + fileName;
	}
	
	/// <summary>
	/// 获取下载文件的路径
	/// </summary>
	public static string GetDLFileSavePath(string fileName)
	{
		return Application.persistentDataPath + "/" + DATA_PATH + fileName;
	}
	
	public static bool ChkCacheDataHaveFile(string fileName)
	{
		if (ChkWebPlayer())
		{
			return false;
 		}
		
		// Once the download step reaches DownLoadOver or EnterGame, every file is treated as
		// cached without touching the disk, so GetDataPath then always points into
		// persistentDataPath.
		if (RMSDownLoad.DownLoadStep == EDownLoadStep.DownLoadOver || RMSDownLoad.DownLoadStep == EDownLoadStep.EnterGame)
	    {
			return true;
		}
		
		string filePath = GetDLFileSavePath(fileName);
		return File.Exists(filePath);
	}

	public static string GetAbDataUrl(string fileName)
	{
		return GetDataUrl(fileName + ASSETBUNDLE_EXT);
	}

    //获取数据文件的Url
    public static string GetDataUrl(string fileName)
    {
        string result = GetDataPath(fileName);
        if (!result.Contains("file:"))
            result = "file://" + result;

        Uri webpath = new Uri(result);
        result = webpath.AbsoluteUri;
        return result;
    }
    /// <summary>
    /// Whole-name match only: CardPic00123 passes, while CardPic123 or CardPic001234 fails.
    /// </summary>
    public static bool ChkIsCardPic(string dirName)
    {
        return Regex.IsMatch(dirName, CARDPIC_CHK_PATTERN);
    }
	
	/// <summary>
	/// 获取要下载的路径
	/// </summary>
	public static string GetDataServerUrl(string fileName, long fileVer = 0)
	{
		string result = GetRMSPath();
		result += @"Resources/ANDROID/1.1.4/" + fileName;
		
		// The v query parameter varies the URL: a nonzero fileVer of 7 gives ?v=7, while 0 uses
		// the current local time as yyyyMMddHHmmss, so repeated calls differ each second.
		if (fileVer != 0)
			return result + "?v=" + fileVer.ToString();
		
		return result + "?v=" + DateTime.Now.ToString("yyyyMMddHHmmss");
	}
	
	/// <summary>
	/// 获取文件路径
	/// </summary>
	public static string GetRMSPath()
	{
		string path = Application.absoluteURL;
		// For a page URL such as a/b/page, everything after the last slash is cut, leaving a/b/; a
		// URL with no slash yields an empty string.
		if (path != string.Empty)
		{
			int nLast = path.LastIndexOf("/");
			path = path.Substring(0, nLast + 1);
		}
		else
		{
			path = SERVER_PATH;
		}

		return path;
	}

    //加载媒体服务器的url
    public static System.Collections.IEnumerator LoadDataServerURL()
    {
        string urlpath = Application.streamingAssetsPath + "/" + RMSGlobal.DATA_SERVER_IP_FILE;
        WWW www = new WWW(urlpath);
        yield return www;

        // On a successful read the file's full text, unchanged and untrimmed, becomes SERVER_PATH;
        // on error the previous value stays.
        if (www != null && www.error == null)
        {
            SERVER_PATH = www.text;
        }

        if (www != null)
            www.Dispose();
    }
}
