/*
 * Runs the resource update through static coroutines. They check the server version, compare the
 * server file list with the local one to queue files that are newer or missing, download the
 * queued files one by one, and record each success in a local list file. DownloadFile fetches each
 * file with WWW and hands the bytes to a background thread (WriteProc), which handles
 * decompression, the MD5 check and writing to disk. The coroutines and that thread share state
 * only through static fields, and mNowDownloadPath going back to empty signals that a write has
 * ended. mDownLoadStep holds the outcome of each stage for outside callers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Threading;
using ThreadPriority = System.Threading.ThreadPriority;

/// <summary>
/// 资源更新包下载管理
/// </summary>
public class RMSDownLoad
{

    /// <summary>
    /// Starts at SomeError and each stage overwrites it, so a stage that exits early leaves the
    /// error value in place.
    /// </summary>
    private static EDownLoadStep mDownLoadStep = EDownLoadStep.SomeError;
    /// <summary>
    /// Local list: file name to version and MD5 of what is on disk. SaveLocalDataList writes it to
    /// FileListData.txt.
    /// </summary>
    private static Dictionary<string, FileItem> mLocalABDataList = new Dictionary<string, FileItem>();
    /// <summary>
    /// Queue of files to fetch: names whose latest version is missing locally or newer than the
    /// local entry.
    /// </summary>
    private static Dictionary<string, FileItem> mDownLoadABDataList = new Dictionary<string, FileItem>();

    private static List<string> mOptiList = null;

    /// <summary>
    /// Save target of the current download. It is non-empty while a download or write is in
    /// progress, and it is cleared by WriteProc's finally block or on download failure. Coroutines
    /// poll it to learn that the writer thread has finished.
    /// </summary>
    private static string mNowDownloadPath = string.Empty;
    /// <summary>
    /// The downloaded bytes handed to the writer thread; WriteProc replaces them with the
    /// decompressed array when needed.
    /// </summary>
    private static byte[] mNowDownloadBytes = null;
    private static bool mIsNeedDecompress = false;
    private static string mChkMD5 = string.Empty;
    /// <summary>
    /// Set true only by WriteProc after a successful write; DownloadFile resets it to false first.
    /// </summary>
    private static bool mDownloadOk = false;
    private static bool mOptiOk = false;
    private static bool mIsCardPic = false;

    /// <summary>
    /// Shared scratch item. FileItem is a struct, so each Dictionary.Add stores a copy, and reusing
    /// this instance does not make entries share data.
    /// </summary>
    private static FileItem mFileItem = new FileItem(true);
    /// <summary>
    /// One cached 2-second pause, reused every 100 files.
    /// </summary>
    private static WaitForSeconds mDlBreak = new WaitForSeconds(2.0f);
    private static WWW mDlWWW = null;

    private static Thread mWriteThd = null;

    /// <summary>
    /// 取得需要下载的资源待下载列表
    /// </summary>
    /// <param name="latestList"></param>
    private static void GetDownloadDataList(string localList, string latestList)
    {

        // Each list is split into lines by SPLIT_STRENDL, and each line by SPLIT_STR into name,
        // version and MD5. For example, fields A, 12 and M give fileName A, fileVer 12 and fileMD5
        // M.
        string[] localByKai = localList.Split(RMSGlobal.SPLIT_STRENDL, StringSplitOptions.RemoveEmptyEntries);
        string[] latestByKai = latestList.Split(RMSGlobal.SPLIT_STRENDL, StringSplitOptions.RemoveEmptyEntries);

        string[] tempAyByHif;
        long ver = 0;

        for (int i = 0; i < localByKai.Length; i++)
        {
            tempAyByHif = localByKai[i].Split(RMSGlobal.SPLIT_STR, StringSplitOptions.RemoveEmptyEntries);

            // Lines whose version field does not parse as a long are skipped.
            if (long.TryParse(tempAyByHif[1], out ver))
            {
                mFileItem.fileVer = ver;
                mFileItem.fileMD5 = tempAyByHif[2];
                mFileItem.fileName = tempAyByHif[0];
                mLocalABDataList.Add(tempAyByHif[0], mFileItem);
            }
        }

        for (int i = 0; i < latestByKai.Length; i++)
        {
            tempAyByHif = latestByKai[i].Split(RMSGlobal.SPLIT_STR, StringSplitOptions.RemoveEmptyEntries);
            if (long.TryParse(tempAyByHif[1], out ver))
            {
                mFileItem.fileVer = ver;
                mFileItem.fileMD5 = tempAyByHif[2];
                mFileItem.fileName = tempAyByHif[0];


                //在本地资源表中不存在该资源
                if (!mLocalABDataList.ContainsKey(tempAyByHif[0]))
                {
                    //不在需要下载资源表中
                    if (!mDownLoadABDataList.ContainsKey(tempAyByHif[0]))
                    {
                        mDownLoadABDataList.Add(tempAyByHif[0], mFileItem);
                    }//在需要下载资源表中
                    else if (mDownLoadABDataList[tempAyByHif[0]].fileVer < ver)
                    {
                        mDownLoadABDataList.Remove(tempAyByHif[0]);
                        mDownLoadABDataList.Add(tempAyByHif[0], mFileItem);
                    }
                }//在本地资源表中已经存在该资源
                else if (mLocalABDataList[tempAyByHif[0]].fileVer < ver)
                {
                    //不在需要下载资源表中
                    if (!mDownLoadABDataList.ContainsKey(tempAyByHif[0]))
                    {
                        mDownLoadABDataList.Add(tempAyByHif[0], mFileItem);
                    }//在需要下载资源表中
                    else if (mDownLoadABDataList[tempAyByHif[0]].fileVer < ver)
                    {
                        mDownLoadABDataList.Remove(tempAyByHif[0]);
                        mDownLoadABDataList.Add(tempAyByHif[0], mFileItem);
                    }
                }
            }
        }

        // Set even when nothing was queued; IsNeedDownload tells the two cases apart.
        mDownLoadStep = EDownLoadStep.GetListOver;
    }

    private static void GetOptiList()
    {
        string shortname;
        foreach (string localmain in mLocalABDataList.Keys)
        {
            // The short name is the text before the first dot, for example "CardX.unity3d" gives
            // "CardX".
            shortname = localmain.Substring(0, localmain.IndexOf("."));
             
            if (RMSGlobal.ChkIsCardPic(shortname))
            {
                mOptiList.Add(localmain);
            }
        }
    }

    /// <summary>
    /// Deletes the saved copy of fileName if it exists; mOptiOk is false only while the delete
    /// runs.
    /// </summary>
    private static void OptiData(string fileName)
    {
        mOptiOk = false;
        string delpath = RMSGlobal.GetDLFileSavePath(fileName);
        if (File.Exists(delpath))
        {
            File.Delete(delpath);
        }
        mOptiOk = true;
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="fileMD5"></param>
    /// <returns></returns>
    private static IEnumerator DownloadFile(string fileName, long fileVer = 0, string fileMD5 = "", bool isNeedDecomp = false)
    {
        mIsCardPic = false;

        // A card-picture package is saved as a folder named after the file without its extension,
        // and WriteProc unpacks its entries into it. Other files are saved at their own path, and
        // foldername is emptied so the directory check uses the save path for an empty name.
        string foldername = Path.GetFileNameWithoutExtension(fileName);

        if (RMSGlobal.ChkIsCardPic(foldername))
        {
            mNowDownloadPath = RMSGlobal.GetDLFileSavePath(foldername);
            mIsCardPic = true;
        }
        else
        {
            foldername = string.Empty;
            mNowDownloadPath = RMSGlobal.GetDLFileSavePath(fileName);
        }

        // Reset before the request so that a true left over from the previous file is not read as
        // success.
        mDownloadOk = false;
        mIsNeedDecompress = isNeedDecomp;
        mChkMD5 = fileMD5;

        StringUtil.CheckDirectory(RMSGlobal.GetDLFileSavePath(foldername));

        mDlWWW = new WWW(RMSGlobal.GetDataServerUrl(fileName, fileVer));
        yield return mDlWWW;

        if (mDlWWW != null && mDlWWW.error == null)
        {
            try
            {
                // The bytes are copied out so the WWW can be disposed before the thread starts;
                // from then on the thread owns mNowDownloadBytes.
                mNowDownloadBytes = new byte[mDlWWW.bytes.Length];
                mDlWWW.bytes.CopyTo(mNowDownloadBytes, 0);
                mDlWWW.Dispose();
                mDlWWW = null;

                // The write runs off the main thread. This coroutine ends at once, and callers
                // wait for mNowDownloadPath to become empty.
                mWriteThd = new Thread(WriteProc);
                mWriteThd.Start();

            }
            catch (Exception e)
            {
                D.error("DownloadFile " + fileName + " save failed." + e.Message);
                mDownLoadStep = EDownLoadStep.SomeError;
                mNowDownloadPath = string.Empty;
            }
        }
        else
        {
            D.error("DownloadFile " + fileName + " failed." + mDlWWW.error);
            mDownLoadStep = EDownLoadStep.SomeError;
            mNowDownloadPath = string.Empty;
            if (mDlWWW != null)
            {
                mDlWWW.Dispose();
            }
            mDlWWW = null;
        }
    }

    private static void WriteProc()
    {
        try
        {
            // Only files flagged for decompression (.unity3d in DownloadFiles) are inflated and
            // checked against the MD5; other files are written without a check.
            if (mIsNeedDecompress)
            {
                ZLibUtil.DeCompress(ref mNowDownloadBytes);
            }

            if (!mIsNeedDecompress || StringUtil.ToMD5(mNowDownloadBytes).Equals(mChkMD5))
            {
                if (mIsCardPic)
                {
                    using (MemoryStream ms = new MemoryStream(mNowDownloadBytes))
                    {
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            // Package format, repeated to the end of the stream: an Int32 size, a
                            // length-prefixed BinaryReader string name, then that many content
                            // bytes. Each entry is written as <folder>/<name>.unity3d.
                            while (br.BaseStream.Position < br.BaseStream.Length)
                            {
                                int size = br.ReadInt32();
                                string file = br.ReadString();
                                byte[] filebytes = br.ReadBytes(size);
                                string filepath = mNowDownloadPath + "/" + file + ".unity3d";

                                // Entries whose name resolves outside the package folder, for
                                // example a name containing ../, are skipped rather than written.
                                if (!IsInsideFolder(mNowDownloadPath, filepath))
                                {
                                    D.log("Skip " + file + " outside of " + mNowDownloadPath);
                                    continue;
                                }

                                File.WriteAllBytes(filepath, filebytes);
                            }
                            br.Close();
                        }
                        ms.Close();
                    }
                }
                else
                {
                    File.WriteAllBytes(mNowDownloadPath, mNowDownloadBytes);
                }


                mDownloadOk = true;
            }
            else
            {
                // An MD5 mismatch sets SomeError and leaves mDownloadOk false, so DownloadFiles
                // moves on to the next file.
                mDownLoadStep = EDownLoadStep.SomeError;
                D.log("DownLoad " + mNowDownloadPath + " md5 error!");
            }
        }
        catch
        {
            // An exception sets WriteProcError, and that value makes DownloadFiles stop the whole
            // run.
            mDownLoadStep = EDownLoadStep.WriteProcError;
            D.log("Write " + mNowDownloadPath + " error!");
        }
        finally
        {
            // Clearing the path is what releases the coroutine waiting in DownloadFiles or
            // DownloadResMag, so it happens on every path through this method.
            mNowDownloadPath = string.Empty;
            mNowDownloadBytes = null;

            GC.Collect();
        }
    }

    private static bool IsInsideFolder(string folder, string path)
    {
        // A separator is appended to the base so that a sibling folder with a longer name does not
        // match. For example, /d/Card becomes /d/Card/, so /d/Card/a passes and /d/CardX/a fails.
        // The ordinal comparison is case-sensitive.
        string basefull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(basefull, StringComparison.Ordinal);
    }

    /// <summary>
    /// 更新本地资源列表
    /// </summary>
    /// <param name="dataName"></param>
    /// <param name="fileVer"></param>
    /// <param name="fileMD5"></param>
    private static void UpdateLocalDataList(string dataName, long fileVer, string fileMD5)
    {

        // Keeps the higher version. An existing entry that is equal or newer returns without
        // change, and an older one is replaced.
        if (mLocalABDataList.ContainsKey(dataName))
        {
            if (mLocalABDataList[dataName].fileVer < fileVer)
            {
                mLocalABDataList.Remove(dataName);
            }
            else
            {
                return;
            }
        }

        mFileItem.fileVer = fileVer;
        mFileItem.fileMD5 = fileMD5;
        mFileItem.fileName = dataName;

        mLocalABDataList.Add(dataName, mFileItem);
    }

    /// <summary>
    /// 读取资源列表
    /// </summary>
    /// <returns></returns>
    public static IEnumerator LoadDataList()
    {

        // Both maps are cleared so that a rerun does not mix with earlier lists.
        mDownLoadStep = EDownLoadStep.SomeError;

        mLocalABDataList.Clear();
        mDownLoadABDataList.Clear();
        
        string urlpath = RMSGlobal.GetDataServerUrl("FileListData.txt");

        WWW www = new WWW(urlpath);
        yield return www;

        string latestabfilelist = string.Empty;

        if (www != null)
        {
            if (www.error == null)
            {
                latestabfilelist = www.text;
            }
            else
            {
                // The server list is required; without it the stage stops at SomeError.
                mDownLoadStep = EDownLoadStep.SomeError;
                mNowDownloadPath = string.Empty;
                www.Dispose();
                yield break;
            }
            www.Dispose();
        }
        else
        {
            mDownLoadStep = EDownLoadStep.SomeError;
            mNowDownloadPath = string.Empty;
            yield break;
        }

        //版本本来就有的资源
        urlpath = RMSGlobal.GetDataUrl("FileListData.txt");
        // The local list is optional. If it cannot be read, localabfilelist stays empty and every
        // server entry gets queued.
        www = new WWW(urlpath);
        yield return www;

        string localabfilelist = string.Empty;

        if (www != null)
        {
            if (www.error == null)
            {
                localabfilelist = www.text;
            }
            else
            {
                mNowDownloadPath = string.Empty;
            }
            www.Dispose();
        }

        www = null;

        GetDownloadDataList(localabfilelist, latestabfilelist);
    }

    /// <summary>
    /// 下载文件列表
    /// </summary>
    /// <returns></returns>
    public static IEnumerator DownloadFiles()
    {
        if (mDownLoadABDataList.Count > 0)
        {
            // Shows the progress UI with the file count and waits until it is visible before any
            // download starts.
            UI001_Update.Inst.ShowUpdate(mDownLoadABDataList.Count, 1);
            while (!UI001_Update.Inst.Visible)
            {
                yield return null;
            }

            bool isdecompress = false;

            // Takes a snapshot of the queue and clears the map, so IsNeedDownload reads false from
            // here on and failed files are not retried in this run.
            List<FileItem> dllist = new List<FileItem>();
            
            foreach (FileItem fi in mDownLoadABDataList.Values)
            {
                dllist.Add(fi);
            }
            mDownLoadABDataList.Clear();
            
            //开始下载资源
            for (int i = 0; i < dllist.Count; i++)
            {
                // The flag depends on the text after the first dot. "UI_A.unity3d" gives true,
                // "ResMagData.txt" gives false, and "a.b.unity3d" gives "b.unity3d", so false.
                isdecompress = dllist[i].fileName.Substring(dllist[i].fileName.IndexOf('.') + 1).Equals("unity3d");
                // The nested coroutine runs to completion first, and then the loop waits for the
                // writer thread to clear mNowDownloadPath.
                yield return DownloadFile(dllist[i].fileName, dllist[i].fileVer, dllist[i].fileMD5, isdecompress);
                while (mNowDownloadPath != string.Empty)
                {
                    yield return null;
                }

                UI001_Update.GoNext();

                //下载资源失败
                if (!mDownloadOk)
                {
                    // A failed file saves the local list so far and the loop goes on, except after
                    // WriteProcError, which ends the coroutine without DownLoadOver.
                    SaveLocalDataList();
                    D.log("Download " + dllist[i].fileName + " fail!");
                    if (mDownLoadStep == EDownLoadStep.WriteProcError)
                    {
                        yield break;
                    }
                }
                else
                {
                    UpdateLocalDataList(dllist[i].fileName, dllist[i].fileVer, dllist[i].fileMD5);

                    // When UI001_Update.mNowNum is a multiple of 20, progress is saved and memory
                    // freed; at multiples of 100 there is also a 2-second pause.
                    if (UI001_Update.mNowNum % 20f == 0f)
                    {
                        SaveLocalDataList();
                        yield return Resources.UnloadUnusedAssets();
                        GC.Collect();
                    }

                    if (UI001_Update.mNowNum % 100f == 0f)
                    {
                        yield return mDlBreak;
                    }
                }
            }


            // A failed download or MD5 mismatch leaves SomeError, which blocks DownLoadOver, but
            // the list is saved either way.
            if (mDownLoadStep != EDownLoadStep.SomeError)
            {
                mDownLoadStep = EDownLoadStep.DownLoadOver;
            }
            mNowDownloadBytes = null;

            SaveLocalDataList();

            dllist.Clear();
            dllist = null;

        }
        else
        {
            // Nothing was queued, so the update goes straight to EnterGame.
            mDownLoadStep = EDownLoadStep.EnterGame;
        }
    }

    /// <summary>
    /// 下载资源映射表(ResMag文件)
    /// </summary>
    /// <returns></returns>
    public static IEnumerator DownloadResMag()
    {
        // Fetches the index file at version 0 with no MD5 and no decompression, waits for the
        // writer, then reloads RMS's index. DlResMagOver is set only after both steps succeed.
        yield return DownloadFile("ResMagData.txt");

        while (mNowDownloadPath != string.Empty)
        {
            yield return null;
        }

        //取得资源映射表内容失败
        if (!mDownloadOk)
        {
            yield break;
        }

        yield return RMS.Inst.ReLoadRD();

        mDownLoadStep = EDownLoadStep.DlResMagOver;
    }

    /// <summary>
    /// 检验对应主版本是否匹配
    /// </summary>
    /// <returns></returns>
    public static IEnumerator LoadVersion()
    {

        string urlpath = RMSGlobal.GetDataServerUrl("Version.txt");

        WWW www = new WWW(urlpath);
        yield return www;

        if (www != null)
        {
            if (www.error == null)
            {
                //客户端版本与服务端不匹配
                if (!"1.1.4".Equals(www.text))
                {
                    mDownLoadStep = EDownLoadStep.NeedNewVersion;
                }
                else
                {
                    mDownLoadStep = EDownLoadStep.VersionOk;
                }
            }
            else
            {
                mDownLoadStep = EDownLoadStep.SomeError;
                mNowDownloadPath = string.Empty;
                www.Dispose();
                yield break;
            }
            www.Dispose();
        }
        else
        {
            mDownLoadStep = EDownLoadStep.SomeError;
            mNowDownloadPath = string.Empty;
        }

        www = null;
    }

    /// <summary>
    /// 是否需要下载更新包
    /// </summary>
    /// <value><c>true</c> if is need download; otherwise, <c>false</c>.</value>
    public static bool IsNeedDownload
    {
        get
        {
            // True while the queue from LoadDataList has not been processed; DownloadFiles empties
            // it.
            return mDownLoadABDataList.Count > 0;
        }
    }

    /// <summary>
    /// 下载资源映射表Ex => 11.4之前的资源文件需要按照客户端兼容性规则优化后再下载保存
    /// </summary>
    /// <returns></returns>
    public static IEnumerator OptiDatas114()
    {
        
        // Runs once per install, because the GPlayerPrefs flag sends later runs straight to
        // OptiOk.
        if (GPlayerPrefs.IsOptiOk114)
        {
            mDownLoadStep = EDownLoadStep.OptiOk;
            yield break;
        }

        mDownLoadStep = EDownLoadStep.SomeError;

        UI001_Update.Inst.ShowUpdate(1f, 5);
        while (!UI001_Update.Inst.Visible)
        {
            yield return null;
        }

        yield return LoadDataList();

        mOptiList = new List<string>();

        // Fills mOptiList with the card-picture entries of the local list that LoadDataList just
        // read.
        GetOptiList();

        if (mOptiList.Count > 0)
        {
            UI001_Update.Inst.ShowUpdate(mOptiList.Count, 5);

            for (int i = 0; i < mOptiList.Count; i++)
            {
                OptiData(mOptiList[i]);

                // Yields a frame at i = 0, 10, 20 and so on, so the deletions are spread over
                // several frames.
                if (i % 10 == 0)
                {
                    yield return null;
                }
                UI001_Update.GoNext();
            }
        }

        // Also removes the saved local list file itself.
        OptiData("FileListData.txt");

        mOptiList.Clear();
        mOptiList = null;

        GPlayerPrefs.IsOptiOk114 = true;
        mDownLoadStep = EDownLoadStep.OptiOk;
    }

    public static void OptiFstData()
    {
        // Deletes the downloaded copies of these six files if they exist.
        OptiData("UI_GrpUpdate.unity3d");
        OptiData("UI_GrpSingleAni.unity3d");
        OptiData("UI_GrpMsgBox.unity3d");
        OptiData("StringData_CommStr.unity3d");
        OptiData("UI_GrpLogo.unity3d");
        OptiData("CharPic.unity3d");
    }

    /// <summary>
    /// 记录当前版本资源映射表列表
    /// </summary>
    public static void SaveLocalDataList()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        foreach (string keystr in mLocalABDataList.Keys)
        {
            // One line per entry: name, version and MD5 joined by the first SPLIT_STR character
            // and ended by the first SPLIT_STRENDL character, the format GetDownloadDataList
            // parses.
            sb.Append(keystr + RMSGlobal.SPLIT_STR[0]
                      + mLocalABDataList[keystr].fileVer + RMSGlobal.SPLIT_STR[0]
                      + mLocalABDataList[keystr].fileMD5 + RMSGlobal.SPLIT_STRENDL[0]);
        }

        // An empty map writes nothing, so any existing file stays as it was.
        if (sb.Length != 0)
        {
            string local = RMSGlobal.GetDLFileSavePath("FileListData.txt");

            File.WriteAllText(local, sb.ToString());
            local = string.Empty;
        }

        sb.Remove(0, sb.Length);
        sb = null;
    }

    /// <summary>
    /// 下载时程序当前所处的状态
    /// </summary>
    /// <value>The state of the down load.</value>
    public static EDownLoadStep DownLoadStep
    {
        // The public setter lets callers reset the stage state between steps.
        get { return mDownLoadStep; }
        set { mDownLoadStep = value; }
    }
}

/// <summary>
/// A value type, so the maps store independent copies. The bool constructor argument is not read.
/// </summary>
[Serializable()]
public struct FileItem
{
    public long fileVer;
    public string fileMD5;
    public string fileName;

    public FileItem(bool boolFlag)
    {
        fileVer = 0;
        fileMD5 = string.Empty;
        fileName = string.Empty;
    }
}
