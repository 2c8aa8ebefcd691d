/*
 * Shows one guild building at a time: its level and name, the buff of its next level, and either
 * the upgrade cost or a countdown for an upgrade in progress. Category buttons pick the building,
 * whose ID is category*100 + level, and ShowButtonSel and ShowInfo redraw it. The upgrade and
 * instant-finish buttons run local checks, ask for confirmation in a message box, then push fields
 * to the socket and wait for the server. Update moves the shown time toward a target set by
 * SetTargetBuildTime, and reads the server time again once the target is reached or when no target
 * is set.
 */
using System;
using UnityEngine;

/*--------------------
 * UI026_GuildBuild
 * U026_GuildBuild
--------------------*/
public class UI026_GuildBuild : UISingleton<UI026_GuildBuild>
{
    //系統變數
    // 畫面物件控制
    private UILabel mLblBuildLv;        //公會建築名稱 - 等級
    /// <summary>
    /// Filled by ShowInfo.
    /// </summary>
    private UILabel mLblBuildGrpName;     //公會建築名稱 - 名稱
    /// <summary>
    /// Filled by ShowInfo.
    /// </summary>
    private UITexture mImgBuffPic;      //下級增益 - 圖片
    /// <summary>
    /// Filled by ShowInfo.
    /// </summary>
    private UILabel mLblBuildBuffName;    //下級增益 - 名稱
    /// <summary>
    /// Filled by ShowInfo.
    /// </summary>
    private UILabel mLblBuildInfo;        //工會建築資訊
    /// <summary>
    /// Shown while the building can be upgraded and is idle.
    /// </summary>
    private GameObject mGrpLvUpObj;      // 升級增益物件
    /// <summary>
    /// Turns colored when the guild level is below the requirement.
    /// </summary>
    private UILabel mLblLvUpNeed;         //升級增益需求(要求會長?等級?)
    /// <summary>
    /// Shows the three resources the upgrade needs.
    /// </summary>
    private UILabel[] mLblLvUpNeedResAy = new UILabel[3];             //升級增益需求需要的晶礦
    /// <summary>
    /// Hidden in ReSetForm when GData.mGuildRank is 0.
    /// </summary>
    private GameObject mBtnLvUpObj;      //升級按鍵
    /// <summary>
    /// Shown while an upgrade is running.
    /// </summary>
    private GameObject mGrpBuildTimeObj;  //升級時間
    /// <summary>
    /// Filled by ShowInfo and by Update.
    /// </summary>
    private UILabel mLblBuildTime;        //升級所需時間
    //指標的圖片. 撰寫的方法為采用最大值方法偷抓.
    private GameObject[] mImgBtnSelAy = new GameObject[7];
    /// <summary>
    /// ShowButtonSel switches both arrays together at index category-1.
    /// </summary>
    private GameObject[] mImgBtnSel2Ay = new GameObject[7];
    // 本次資訊
    private ushort mNowSelBuildGrpIdx = 0;        //現在所選種類
    /// <summary>
    /// category*100 + level. Example: category 3 at level 2 gives 302, and the next level is 303.
    /// </summary>
    private ushort mNowSelBuildID = 0;            //現在所選問題.
    /// <summary>
    /// The countdown value shown on screen.
    /// </summary>
    private uint mTempBuildTime;                  //現在跑的時間
    /// <summary>
    /// 0 means no target, and then Update reads the server time every frame.
    /// </summary>
    private uint mTempBuildTimeTarget;            //倒數計時，目標時間
    /// <summary>
    /// Step subtracted each frame so the shown time moves smoothly toward the server target.
    /// SetTargetBuildTime sets it to the remaining gap divided by 70, and at least 1.
    /// </summary>
    private uint mEachTimeMinus;                  //每次倒數計時跑得時間


    //UI事件
    private void Update()
    {
        //升級倒數時間更新.
        if (mGrpBuildTimeObj != null && mGrpBuildTimeObj.activeSelf == true && GFunction.GetGuildBuildTime(mNowSelBuildID) != 0 && mLblBuildTime != null)
        {
            // Example: shown time 1000 and target 300 give a step of 700/70 = 10, so the target is
            // reached in 70 frames. After that the else branch re-reads the server time.
            if (mTempBuildTimeTarget != 0 && mTempBuildTime > mTempBuildTimeTarget)
            {
                //有剩餘時間
                mTempBuildTime -= mEachTimeMinus;
            }
            else
            {
                //重新做確認
                mTempBuildTime = GFunction.GetGuildBuildTime(mNowSelBuildID);
            }
            // Formats and shows the current countdown value.
            mLblBuildTime.text = GFunction.GetFullTime(mTempBuildTime);
        }
    }
    /// <summary>
    /// Hides the screen and destroys this instance.
    /// </summary>
    private void Close()
    {
        // Hides the screen first.
        Show(false);
        // Then destroys the instance.
        MonoSingleton<UI026_GuildBuild>.DestroyInst();
    }
    private void DestroyRelatedUI()
    {//先銷毀都查詢到了才銷毀舊的
        // Removes the guild info screen only if it exists.
        if (MonoSingleton<UI026_GuildInfo>.IsExist){  MonoSingleton<UI026_GuildInfo>.DestroyInst(); }
    }
    //資訊更新
    private void ShowInfo()
    {
        //現在的建築名稱
        if (GFunction.ChkBuildGrpIdx(mNowSelBuildGrpIdx))
        {
            // The ID is rebuilt from the current level, so a redraw after an upgrade shows the new
            // level.
            mNowSelBuildID = (ushort)(mNowSelBuildGrpIdx * 100 + GData.mSelfBuildAy[mNowSelBuildGrpIdx].buildLv);
            //設定等級與名稱
            mLblBuildLv.text = GData.mSelfBuildAy[mNowSelBuildGrpIdx].buildLv.ToString();
            // Shows the building's group name.
            mLblBuildGrpName.text = GFunction.GetBuildGrpName(mNowSelBuildID,false);
            //假如後一級的建築存在的話 則採用下一個編號
            if (GFunction.ChkBuildID((ushort)(mNowSelBuildID+1)))
            {
                // When a next level exists, its buff is shown as a preview.
                CoroutineManager.StartCoroutineEx(GCardSys.SetTexture(mImgBuffPic, GFunction.GetBuildBuffPicName((ushort)(mNowSelBuildID + 1))));
                mLblBuildBuffName.text = GFunction.GetBuildBuffName((ushort)(mNowSelBuildID + 1));
            }
            else//下一級沒有就拿自己的，也就是滿等
            {
                // At the top level the current buff is shown instead.
                CoroutineManager.StartCoroutineEx(GCardSys.SetTexture(mImgBuffPic, GFunction.GetBuildBuffPicName(mNowSelBuildID)));
                // Shows the current buff's name.
                mLblBuildBuffName.text = GFunction.GetBuildBuffName(mNowSelBuildID);
            }            
            // Shows the building info text.
            mLblBuildInfo.text = GFunction.GetBuildInfo(mNowSelBuildID);
            //判斷是否要使用下一級的建築資訊.
            if (GFunction.ChkBuildID((ushort)(mNowSelBuildID + 1)))
            {
                //判斷正在升級時間，假如還有時間就不隱藏升級的工具
                if (GFunction.GetGuildBuildTime(mNowSelBuildID) == 0)
                {
                    // The data for the current ID holds the cost of going to the next level.
                    TGuildBuildData tempGuildBuildData = GFunction.GetGuildBuildData(mNowSelBuildID);
                    //顯示升級所需的資訊。
                    for (int i = 0; i < 3; ++i) { mLblLvUpNeedResAy[i].text = tempGuildBuildData.needResAy[i].ToString("#,0"); }
                    //公會等級判斷
                    mLblLvUpNeed.text = (GData.mTempGuildData.guildLv < tempGuildBuildData.needGuildLv ? GConst.COLOR_AY[1] : string.Empty) + GFunction.GetGuildLvName(tempGuildBuildData.needGuildLv) + (GData.mTempGuildData.guildLv < tempGuildBuildData.needGuildLv ? "[-]" : string.Empty);
                    // Idle and upgradable: the cost panel shows and the timer hides.
                    GameObjectUtil.SetGobjActive(mGrpLvUpObj, true);
                    // Hides the timer.
                    GameObjectUtil.SetGobjActive(mGrpBuildTimeObj, false);

                }//開始判斷正在升級時間，假如還有時間就不隱藏升級的工具
                else
                {
                    // Shows the server time at once. Update keeps it moving afterward.
                    mLblBuildTime.text = GFunction.GetFullTime(GFunction.GetGuildBuildTime(mNowSelBuildID));
                    //倒數時間
                    GameObjectUtil.SetGobjActive(mGrpLvUpObj, false);
                    // Shows the timer.
                    GameObjectUtil.SetGobjActive(mGrpBuildTimeObj, true);
                }
            }
            else //不再使用下一級時.
            {
                // At the top level neither the cost panel nor the timer is shown.
                GameObjectUtil.SetGobjActive(mGrpLvUpObj, false);
                // Hides the timer.
                GameObjectUtil.SetGobjActive(mGrpBuildTimeObj, false);
            }
        }
    }
    //尋找所選的建築物件
    private void ShowButtonSel()
    {
        // Walks every entry of both highlight arrays.
        for (int i = 0; i < mImgBtnSelAy.Length; ++i)
        {
            // Category 1 maps to index 0.
            if (i == (mNowSelBuildGrpIdx - 1))
            {
                // Turns on the first highlight for the selected category.
                GameObjectUtil.SetGobjActive(mImgBtnSelAy[i], true);
                // Turns on the second highlight as well.
                GameObjectUtil.SetGobjActive(mImgBtnSel2Ay[i], true);
            }
            else
            {
                // Turns off the first highlight for every other category.
                GameObjectUtil.SetGobjActive(mImgBtnSelAy[i], false);
                // Turns off the second highlight as well.
                GameObjectUtil.SetGobjActive(mImgBtnSel2Ay[i], false);
            }
        }
    }
    //按鍵事件
    private void BtnCloseClick()
    {
        // Closes this screen.
        Close();
        // Shows the guild info screen.
        MonoSingleton<UI026_GuildInfo>.Inst.Show(true);
    }
    /// <summary>
    /// Goes to the main screen.
    /// </summary>
    private void BtnMainClick()
    {
        // Closes this screen.
        Close();
        // Removes the guild info screen.
        DestroyRelatedUI();
        // Shows the main screen.
        MonoSingleton<UI001_Main>.Inst.Show(true);
    }
    /// <summary>
    /// Runs when a category button is clicked.
    /// </summary>
    private void BtnBuildClick(GameObject gObj)
    {
        //設定編號
        string[] tempAy = gObj.name.Split('_');
        // Holds the category number parsed from the button name.
        int tempID = 0;
        // Button names follow "btnBuild_n", where n is the category.
        if (int.TryParse(tempAy[1], out tempID))
        {
            // Categories that ChkBuildGrpIdx rejects are ignored.
            if (GFunction.ChkBuildGrpIdx((ushort)tempID))
            {
                // Stores the selected category.
                mNowSelBuildGrpIdx = (ushort)tempID;
                // Derives the building ID from the category and its current level.
                mNowSelBuildID = (ushort)(mNowSelBuildGrpIdx * 100 + GData.mSelfBuildAy[mNowSelBuildGrpIdx].buildLv);
                // Moves the highlight to the new button.
                ShowButtonSel();        //配合指標
                // Redraws the building information.
                ShowInfo();             //更新選單
            }            
        }
    }
    /// <summary>
    /// Runs when the upgrade button is clicked.
    /// </summary>
    private void BtnLvUpClick()
    {
        // All checks run before the confirmation box appears.
        if (ChkBuildCanLvUp())
        {
            // The confirmation names the building.
            string tempStr = string.Format(GFunction.GetCommStr(30489), GFunction.GetBuildGrpName(mNowSelBuildID,false));
            // Confirming calls SureBuildLvUp.
            GFunction.ShowMessageBox(tempStr, SureBuildLvUp);
        }
    }
    //檢查是否能執行建築升級工作
    private Boolean ChkBuildCanLvUp()
    {
        //檢查是否有此編號
        if (!GFunction.ChkBuildGrpIdx(mNowSelBuildGrpIdx)) { return false; }
        //檢查是否有此等級編號.
        mNowSelBuildID = (ushort)(mNowSelBuildGrpIdx * 100 + GData.mSelfBuildAy[mNowSelBuildGrpIdx].buildLv);
        //檢查是否有權限
        if (GData.mGuildRank == 0) { return false; }//0=member,1=sub,2=big: sub=1 or big=2
        //檢查是否有此編號
        if (!GFunction.ChkBuildGrpIdx(mNowSelBuildGrpIdx)) { return false; }
        //設定下一個建築的編號
        ushort tempBuildID = (ushort)(mNowSelBuildID + 1);
        //檢查下一級編號是否有此編號
        if (!GFunction.ChkBuildID(tempBuildID)) { return false; }
        // The requirements for the next level are stored on the current level's data.
        TGuildBuildData tSelfData = GFunction.GetGuildBuildData(mNowSelBuildID);
        //檢查此建築資料是否存在.
        if (tSelfData.buildID == 0)
        {
            // A buildID of 0 means no data was found for this ID.
            return false;
        }
        //檢查是否有正在升級的建築
        if (GFunction.ChkHasBuilding())
        {
            // Upgrading stops while ChkHasBuilding reports an upgrade already running.
            GFunction.ShowMessageBox(30493);
            return false;
        }
        //檢查是否晶礦足夠
        for (int i = 0; i < 3; ++i)
        {
            // The first resource that falls short is named, as i + 1, in the message.
            if (GData.mTempGuildData.guildResAy[i] < tSelfData.needResAy[i])
            {
                // The message names that resource.
                GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(30487), GFunction.GetGuildResName(i + 1)));
                // A short resource cancels the upgrade.
                return false;
            }
        }
        //檢查是否有達到公會等級
        if (GData.mTempGuildData.guildLv < tSelfData.needGuildLv)
        {
            // The message names the required guild level.
            GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(30488), GFunction.GetGuildLvName(tSelfData.needGuildLv)));
            // A guild level that is too low cancels the upgrade.
            return false;
        }
        // Every check has passed.
        return true;
    }
    //同意要升級建築
    private void SureBuildLvUp()
    {//檢查是否有此編號         
        // All checks run again at confirm time, because guild data can change while the box is
        // open.
        if (GFunction.ChkBuildGrpIdx(mNowSelBuildGrpIdx))
        {//檢查是否有此等級編號.
            // Holds the next level's ID.
            ushort tempBuildID;
            // The next level's ID is the current ID plus 1.
            tempBuildID = (ushort)(mNowSelBuildID + 1);
            // The next level must exist and all upgrade checks must pass again.
            if (GFunction.ChkBuildID(tempBuildID) && ChkBuildCanLvUp())
            {//檢查下一級編號是否有此編號        //檢查此建築是否可升級 
               // Pushes the category first, then the target level.
               MonoSingleton<Com_Socket>.Inst.Push(mNowSelBuildGrpIdx);
               // Example: level 4 sends 5 as a byte.
               MonoSingleton<Com_Socket>.Inst.Push((byte)(GData.mSelfBuildAy[mNowSelBuildGrpIdx].buildLv + 1));   //建築等級.
               // Sends message 18/44.
               MonoSingleton<Com_Socket>.Inst.SendMsg(18, 44);
               // Waits on the same code pair.
               MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 44); }
        }        
    }
    //判斷是否可以執行立即執行(扣鑽石) && 執行秒數不少於一半
    private Boolean ChkCanSpeedUp()
    {
        //檢查是否有此編號
        if (!GFunction.ChkBuildGrpIdx(mNowSelBuildGrpIdx)) { return false; }
        //檢查是否有此等級編號.
        mNowSelBuildID = (ushort)(mNowSelBuildGrpIdx * 100 + GData.mSelfBuildAy[mNowSelBuildGrpIdx].buildLv);
        // The limit is needTime*60/2. Example: needTime 30 gives 900, so speeding up is allowed
        // only while the remaining time is above 900.
        TGuildBuildData tSelfData = GFunction.GetGuildBuildData(mNowSelBuildID);
        //設定最大可減少的時間
        uint n = (uint)(tSelfData.needTime * 60 / 2);
        //目前執行時間
        uint t = GFunction.GetGuildBuildTime(mNowSelBuildID);
        //需要想辦法取得目前work的時間.(目前work的時間) - (最大可減少的時間) > 0 = 此建築仍在作用
        return t > n;
    }
    //按下立即，修理建築
    private void BtnBuildNowClick()
    {
        // Speeding up is allowed only past the halfway limit checked in ChkCanSpeedUp.
        if (ChkCanSpeedUp())
        {
         // The price at mGemPriceAy[3] is formatted into the confirmation.
         string tempStr = string.Format(GFunction.GetCommStr(30494), GData.mGemPriceAy[3]);
            // Confirming calls SureBuildNow.
            GFunction.ShowMessageBox(tempStr, SureBuildNow); }
        else { GFunction.ShowMessageBox(30516); }
    }
    //確認花費鑽石立即完成升級
    private void SureBuildNow()
    {
        // Gems are checked at confirm time.
        if (GData.mRoleData.Gem >= GData.mGemPriceAy[3])
        {
            // Pushes ushort 18 first.
            MonoSingleton<Com_Socket>.Inst.Push((ushort)18);   //瞬間完成升級-鑽要夠
            // Then the price as a uint.
            MonoSingleton<Com_Socket>.Inst.Push((uint)GData.mGemPriceAy[3]);
            // Then the category.
            MonoSingleton<Com_Socket>.Inst.Push((ushort)mNowSelBuildGrpIdx);
            // Sends message 14/14.
            MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
            // Waits on the same code pair.
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 14);
        }
        else
        {
            //快鑽不夠
            GFunction.ShowMessageBox(10008);
        }
    }



    //主控
    protected override void OnLoadComplete()         //首先執行的程式.
    {
        // UI事件
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        // Wires the main screen button.
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");
        //建築選項按鍵建立
        string tempStr = ResName + "/grpBtnBuild/btnBuild_";
        //建立6個按鍵及顯示按下或不按下個建築.
        for (int i = 1; i <= 6; ++i)
        {
            // Buttons btnBuild_1 to btnBuild_6 fill highlight indexes 0 to 5.
            AddBtnEvent(tempStr + i, "BtnBuildClick");
            // Finds the first highlight.
            mImgBtnSelAy[i - 1] = GameObject.Find(tempStr + i + "/imgSel");
            // Finds the second highlight.
            mImgBtnSel2Ay[i - 1] = GameObject.Find(tempStr + i + "/S1");
        }
        //建築名稱
        tempStr = ResName + "/grpInfo/grpBuildName";
        // Looks up the level label.
        mLblBuildLv = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblBuildLv");     //本級建築 - 等級
        // Looks up the name label.
        mLblBuildGrpName = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblBuildName");//本級建築 - 名稱
        //下一級增益
        tempStr = ResName + "/grpInfo/grpNexLvBuff";
        // Looks up the buff picture.
        mImgBuffPic = ComponentUtil.GetComponent<UITexture>(tempStr + "/buffPic");      //下級增益 - 圖片
        // Looks up the buff name label.
        mLblBuildBuffName = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblBuffName");  //下級增益 - 名稱
        //建築 - 資訊內容
        tempStr = ResName + "/grpInfo/grpBuildInfo";
        // Looks up the building info label.
        mLblBuildInfo = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblBuildInfo");
        //週期升級
        tempStr = ResName + "/grpInfo/grpBuildLvUp";           //升級工具
        // Finds the upgrade button.
        mBtnLvUpObj = GameObject.Find(tempStr + "/btnLvUp");   //升級按鍵
        // The event is attached to the button object found above.
        AddBtnEvent(mBtnLvUpObj, "BtnLvUpClick");
        // Finds the upgrade cost panel.
        mGrpLvUpObj = GameObject.Find(tempStr);               //升級工具物件
        // Looks up the requirement label.
        mLblLvUpNeed = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblLvUpNeed");   //升級工具需求
        // Labels lblNumRes1 to lblNumRes3 map to slots 0 to 2.
        for (int i = 1; i <= 3; ++i) { mLblLvUpNeedResAy[i - 1] = ComponentUtil.GetComponent<UILabel>(tempStr + "/grpCrystal/lblNumRes" + i); }//升級工具需求物件
        //等待目前 - 提昇時間要用到
        tempStr = ResName + "/grpInfo/grpBuildTime";              //計時工具
        // Wires the instant-finish button.
        AddBtnEvent(tempStr + "/btnBuildNow", "BtnBuildNowClick");
        // Finds the timer panel.
        mGrpBuildTimeObj = GameObject.Find(tempStr);         //計時工具物件
        // Looks up the countdown label.
        mLblBuildTime = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblLvUpTime");   //升級花費時間
        // 表單重整
        ReSetForm();
    }
    //重新設定現有資訊
    private void ReSetForm()
    {
        //數值改變
        mNowSelBuildGrpIdx = 1;
        // Category 1 is selected by default. ShowInfo runs later, from OnShow.
        mNowSelBuildID = (ushort)(mNowSelBuildGrpIdx * 100 + GData.mSelfBuildAy[mNowSelBuildGrpIdx].buildLv);
        //沒有權限時,升級按鍵關閉
        if (GData.mGuildRank == 0) { GameObjectUtil.SetGobjActive(mBtnLvUpObj, false); }
        else { GameObjectUtil.SetGobjActive(mBtnLvUpObj, true); }
        // Moves the highlight to the default category.
        ShowButtonSel();        //設定目前選到的標號.
    }

    //每次開啟與關閉，需要變更的元件設定
    protected override void OnShow(Boolean isShow)
    {
        // ShowInfo runs only on opening.
        if (isShow)
        {
            // Redraws the building information.
            ShowInfo();
        }
    }



    //外部引用 - 式
    //隨外部的需求更新
    public void UpdateInfo(int grpidx) {   //player or other need to update the data
        //更新當下畫面
        if (mNowSelBuildGrpIdx == grpidx) { ShowInfo(); }
    }
    //設定目標時間
    public void SetTargetBuildTime(uint targetTime)
    {    //當現在查看的是自己的公會就可以調整時間
        // Targets are taken only while the viewed guild is the player's own guild.
        if (GData.mTempGuildData.guildID == GData.mGuildID){
            // The step is set from the current gap, and is at least 1 when the shown time is above
            // the target. Example: shown 100 and target 50 give 50/70 = 0, which is raised to 1.
            mTempBuildTimeTarget = targetTime;
            //如果小於 = 0
            if (mTempBuildTime > mTempBuildTimeTarget) { mEachTimeMinus = Math.Max(1u, (mTempBuildTime - mTempBuildTimeTarget) / 70); }
            else { mEachTimeMinus = 0; }
        }
    }
}
