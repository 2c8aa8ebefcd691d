/*
 * Drives the guild information panel: it requests one guild's data from the server, parses the
 * reply into shared GData state, and shows that guild's name, level, member counts, three resource
 * totals and comment. OpenGuildInfo sends the request and remembers the UI to return to; the reply
 * comes in through ReceiveGuildData, which stores the data and shows the panel, and OnShow then
 * fills the labels and enables controls according to whether the guild is the player's own and the
 * player's rank. Button handlers toggle overlay groups for details, comment editing, icon choice
 * and renaming, and most edits are sent to the server and applied when the matching Receive method
 * is called. Update runs the level-up countdown, which SetTargetBuildTime can make run down
 * quickly toward a target value.
 */
using UnityEngine;
using System;

public class UI026_GuildInfo : UISingleton<UI026_GuildInfo>
{
    //SubUI
    GameObject mGrpCommentEditorObj = null;
    /// <summary>
    /// The detail overlay; UpdateGuildLv and UpdateDetail check whether it is active and only then
    /// call ShowDetail to redraw it.
    /// </summary>
    GameObject mGrpDetailObj = null;
    GameObject mGrpIconObj = null;
    GameObject mGrpButtonObj = null;
    /// <summary>
    /// A blocking panel shown together with the comment editor and the detail overlay, and hidden
    /// again whenever either of them closes.
    /// </summary>
    GameObject mPanBlockObj = null;
    /// <summary>
    /// The join button; ChkIsMyGuild shows it only when viewing another guild while the player
    /// belongs to no guild (GData.mGuildID is 0).
    /// </summary>
    GameObject mBtnAddGuildObj = null;
    //Main
    UISlicedSprite mImgGuildIcon = null;
    UILabel mLblGuildName = null;
    UILabel mLblGuildLv = null;
    UILabel mLblMemberMax = null;
    UILabel mLblMemberNow = null;
    UILabel mLblGuildID = null;
    UIButton mBtnShowDetail = null;
    GameObject mImgScopeObj = null;
    GameObject mBtnMemberListObj = null;
    //Res
    UILabel[] mLblNumResAy = new UILabel[3];
    //Comment
    UILabel mLblComment = null;
    UIInput mEdtComment = null;
    GameObject mBtnEditCommentObj = null;
    //Detail
    UILabel mLblGuildLvInfo = null;
    UISlicedSprite mImgDetailGuildIcon = null;
    UILabel mLblDetailGuildLv = null;
    UILabel mLblDetailGuildName = null;
    UILabel mLblNextLvBuild = null;
    UILabel[] mLblLvUpNeedResAy = new UILabel[3];
    GameObject mBtnLvUpObj = null;
    GameObject mGrpLvUpNeedObj = null;
    GameObject mGrpLvUpTimeObj = null;
    UILabel mLblLvUpTime = null;
    UIButton mBtnIconSel = null;
    GameObject mImgIconSelObj = null;
    UIButton mBtnEdtName = null;
    GameObject mImgEdtNameObj = null;
    //Icon Select
    TOneIcon[] mBtnIconAy = new TOneIcon[3];
    /// <summary>
    /// Zero-based index into mBtnIconAy of the highlighted icon; the icon id sent to the server is
    /// this value plus one.
    /// </summary>
    int mNowSelIcon = 0;
    //Edit name
    GameObject mGrpEdtNameObj = null;
    UIInput mEdtGuildName = null;

    //時間
    uint mTempBuildTime = 0;
    /// <summary>
    /// Countdown value shown by Update, and the value that SetTargetBuildTime makes the countdown
    /// run down toward; 0 means no target is set.
    /// </summary>
    uint mTempBuildTimeTarget = 0;
    /// <summary>
    /// Amount removed from mTempBuildTime on each frame while the countdown runs toward the target.
    /// </summary>
    uint mEachTimeMinus = 0;
    //是否要回到此UI
    static EUi mUiToReturn;

    /// <summary>
    /// Holds the widgets of one choosable icon button; OnLoadComplete fills three of them from the
    /// btnIcon_0 to btnIcon_2 children of grpIcon.
    /// </summary>
    private struct TOneIcon
    {//一個icon的資訊
        public UILabel lblIconInfo;
        public UISlicedSprite imgIconSel;
        public UISlicedSprite imgIcon;
        public UIButton btnIcon;

        /// <summary>
        /// Structs need every field assigned in a constructor, so this sets all four widget
        /// references to null before OnLoadComplete looks them up.
        /// </summary>
        public TOneIcon(bool boolFlag)
        {
            lblIconInfo = null;
            imgIconSel = null;
            imgIcon = null;
            btnIcon = null;
        }
    }

	void Update () 
    {
        // The countdown only runs while the level-up time group is visible, which ShowDetail
        // arranges when a build timer is running.
        if (mGrpLvUpTimeObj != null && mGrpLvUpTimeObj.activeSelf)
        {
            if (GFunction.GetGuildBuildTime(0) != 0 && mLblLvUpTime != null)
            {
                // With a target set and the displayed value still above it, the value drops by
                // mEachTimeMinus each frame; otherwise it is reset to the real remaining time.
                // Example: 7000 with target 700 gives a step of 90, so after 70 frames it reaches
                // 700 and then goes back to the real value.
                if (mTempBuildTimeTarget != 0 && mTempBuildTime > mTempBuildTimeTarget)
                {
                    mTempBuildTime -= mEachTimeMinus;
                }
                else
                {
                    mTempBuildTime = GFunction.GetGuildBuildTime(0);
                }
                mLblLvUpTime.text = GFunction.GetFullTime(mTempBuildTime);
            }
        }
	}

    /// <summary>
    /// Hides the panel before destroying the singleton instance.
    /// </summary>
    void Close()
    {
        this.Show(false);
        DestroyInst();
    }

    /// <summary>
    /// Used when jumping straight to the main UI, so the search, activity and rank panels that may
    /// have led here are destroyed rather than left open.
    /// </summary>
    void DestroyRelatedUI()
    {
        if (UI026_GuildSearch.IsExist)
            UI026_GuildSearch.DestroyInst();
        if (UI023_Activity.IsExist)
            UI023_Activity.DestroyInst();
        if (UI026_GuildRank.IsExist)
            UI026_GuildRank.DestroyInst();
    }

    /// <summary>
    /// Hides every overlay so the panel starts with only its main view visible.
    /// </summary>
    void ResetForm()
    {
        GameObjectUtil.SetGobjActive(mGrpCommentEditorObj, false);
        GameObjectUtil.SetGobjActive(mGrpDetailObj, false);
        GameObjectUtil.SetGobjActive(mGrpIconObj, false);
        GameObjectUtil.SetGobjActive(mPanBlockObj, false);
        GameObjectUtil.SetGobjActive(mGrpEdtNameObj, false);
    }


    #region 接收資料
    /// <summary>
    /// 接收公會資料
    /// </summary>
    void GetGuildData(TByteArray aMsg)
    {
        // The reads below must follow the order of the server reply exactly, since each Get moves
        // forward through aMsg.
        byte byteNum = 0, byteIdx = 0, byteLv = 0;
        uint uintTimeSec = 0;

        // Reset first so a reply for another guild does not keep the previous day count, which
        // ShowData compares with 5.
        GData.mGuildNoSubLeaderDay = 0;
        GData.mTempGuildData = Com_Socket.Inst.Get<TGuildData>(GData.mTempGuildData, ref aMsg);
        // The extra fields after TGuildData are only read when the guild is the player's own.
        if (GData.mTempGuildData.guildID == GData.mGuildID)
        {
            GData.mSelfGuildData.Copy(GData.mTempGuildData);
            GData.mGuildRank = Com_Socket.Inst.Get<byte>(ref aMsg);
            GData.SacPoint = Com_Socket.Inst.Get<uint>(ref aMsg);
            byteNum = Com_Socket.Inst.Get<byte>(ref aMsg);
            // Each entry is a building index and level; an index that fails ChkBuildGrpIdx is
            // still read so the stream stays aligned, but is dropped.
            for (int i = 0; i < byteNum; i++)
            {
                byteIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
                byteLv = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GFunction.ChkBuildGrpIdx(byteIdx))
                {
                    GData.mSelfBuildAy[byteIdx].buildLv = byteLv;
                }
            }
            byteNum = Com_Socket.Inst.Get<byte>(ref aMsg);
            // A count of 0 means no timers are running, so every stored build time is cleared
            // instead of left stale.
            if (byteNum == 0)
            {
                GData.ClearAllBuildTime();
            }
            else
            {
                for (int i = 0; i < byteNum; i += 1)
                {
                    byteIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uintTimeSec = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GFunction.ChkBuildGrpIdx(byteIdx))
                    {
                        // The server sends seconds remaining, and adding GetRealTimeTotalSecs
                        // stores an absolute end time.
                        GData.mSelfBuildAy[byteIdx].buildTimeSec = (uint)(uintTimeSec + GFunction.GetRealTimeTotalSecs());
                    }
                }
            }
            GData.mGuildNoSubLeaderDay = Com_Socket.Inst.Get<byte>(ref aMsg);
            GData.mTotalSacPoint = Com_Socket.Inst.Get<uint>(ref aMsg);
            GData.mIsCanGetGQuestReward = Com_Socket.Inst.Get<byte>(ref aMsg) == 1;
        }
        // The name is cached for any guild viewed, not only the player's own.
        GFunction.SetGuildNameToCache(GData.mTempGuildData.guildID, GData.mTempGuildData.guildName);
        // The panel is shown only after every field is stored, so OnShow reads complete data.
        this.Show(true);
        GFunction.DoOpenUi(mUiToReturn, false);
        // A member list left open over this panel is closed and destroyed once fresh guild data
        // arrives.
        if (UI026_MemberList.IsExist)
        {
            UI026_MemberList.Inst.Show(false);
            UI026_MemberList.DestroyInst();
        }
    }

    /// <summary>
    /// 顯示資料
    /// </summary>
    void ShowData()
    {
        // Sets which controls are usable before the labels are filled.
        ChkIsMyGuild();
        mImgGuildIcon.spriteName = GFunction.GetGuildIconName(GData.mTempGuildData.guildIcon);
        mLblGuildName.text = GData.mTempGuildData.guildName;
        mLblGuildLv.text = GData.mTempGuildData.guildLv.ToString();
        mLblMemberMax.text = GFunction.GetGuildMaxMember(GData.mTempGuildData.guildLv).ToString();
        mLblMemberNow.text = GData.mTempGuildData.guildMemberNum.ToString();
        mLblGuildID.text = GData.mTempGuildData.guildID.ToString();
        for (int i = 0; i < this.mLblNumResAy.Length; i++)
        {
            // Formats with thousands separators, for example 1234567 becomes "1,234,567" under a
            // culture that uses commas.
            mLblNumResAy[i].text = GData.mTempGuildData.guildResAy[i].ToString("#,0");
        }

        // When the day count is 5 or more, the label shows the format string 30523 filled with
        // that count instead of the guild's own comment; an empty comment falls back to string
        // 30124.
        if (GData.mGuildNoSubLeaderDay >= 5)
        {
            mLblComment.text = string.Format(GFunction.GetCommStr(30523), GData.mGuildNoSubLeaderDay);
        }
        else if (GData.mTempGuildData.guildComment != string.Empty)
        {
            mLblComment.text = GData.mTempGuildData.guildComment;
        }
        else
        {
            mLblComment.text = GFunction.GetCommStr(30124);
        }
    }

    /// <summary>
    /// 確認是不是自己的公會要顯示的訊息
    /// </summary>
    void ChkIsMyGuild()
    {
        // Another guild, or any guild opened while the search panel exists, is shown read-only
        // with the edit and guild buttons hidden.
        if (GData.mTempGuildData.guildID != GData.mGuildID || UI026_GuildSearch.IsExist)
        {
            GameObjectUtil.SetGobjActive(mBtnEditCommentObj, false);
            GameObjectUtil.SetGobjActive(mBtnMemberListObj, false);
            mBtnShowDetail.isEnabled = false;
            GameObjectUtil.SetGobjActive(mImgScopeObj, false);
            GameObjectUtil.SetGobjActive(mGrpButtonObj, false);
            GameObjectUtil.SetGobjActive(this.mBtnAddGuildObj, GData.mGuildID == 0);
            mBtnEdtName.isEnabled = false;
            GameObjectUtil.SetGobjActive(mImgEdtNameObj, false);
            this.mBtnIconSel.isEnabled = false;
            GameObjectUtil.SetGobjActive(mImgIconSelObj, false);
        }
        else
        {
            // Rank 0 in the player's own guild can view but not edit; any other rank may edit the
            // comment and icon and start a level-up, and only rank 1 may rename.
            if (GData.mGuildRank == 0)
            {
                GameObjectUtil.SetGobjActive(mBtnEditCommentObj, false);
                GameObjectUtil.SetGobjActive(mBtnLvUpObj, false);
                mBtnEdtName.isEnabled = false;
                GameObjectUtil.SetGobjActive(mImgEdtNameObj, false);
                this.mBtnIconSel.isEnabled = false;
                GameObjectUtil.SetGobjActive(mImgIconSelObj, false);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mBtnEditCommentObj, true);
                GameObjectUtil.SetGobjActive(mBtnLvUpObj, true);
                mBtnEdtName.isEnabled = GData.mGuildRank == 1;
                GameObjectUtil.SetGobjActive(mImgEdtNameObj, GData.mGuildRank == 1);
                this.mBtnIconSel.isEnabled = true;
                GameObjectUtil.SetGobjActive(this.mImgIconSelObj, true);
            }
            GameObjectUtil.SetGobjActive(mBtnMemberListObj, true);
            mBtnShowDetail.isEnabled = true;
            GameObjectUtil.SetGobjActive(mImgScopeObj, true);
            GameObjectUtil.SetGobjActive(mGrpButtonObj, true);
            GameObjectUtil.SetGobjActive(this.mBtnAddGuildObj, false);
        }
    }

    /// <summary>
    /// 顯示詳細內容
    /// </summary>
    void ShowDetail()
    {
        // Resource needs are read from the entry for the current level, the same entry
        // ChkGuildCanLvUp checks.
        TGuildLvUpData guildLvUpdata = GFunction.GetGuildLvUpData(GData.mTempGuildData.guildLv);
        mLblGuildLvInfo.text = GFunction.GetGuildLvInfo(GData.mTempGuildData.guildLv);
        mImgDetailGuildIcon.spriteName = GFunction.GetGuildIconName(GData.mTempGuildData.guildIcon);
        mLblDetailGuildLv.text = GData.mTempGuildData.guildLv.ToString();
        mLblDetailGuildName.text = GData.mTempGuildData.guildName;
        mLblNextLvBuild.text = GFunction.GetGuildNextLvBuildGrp(GData.mTempGuildData.guildLv);
        // Shows one of three states: a build timer is running and its time is shown, a next level
        // exists and its resource cost is shown, or there is no next-level entry and both groups
        // are hidden.
        if (GFunction.GetGuildBuildTime(0) > 0)
        {
            GameObjectUtil.SetGobjActive(this.mGrpLvUpNeedObj, false);
            GameObjectUtil.SetGobjActive(this.mGrpLvUpTimeObj, true);
            mLblLvUpTime.text = GFunction.GetFullTime(GFunction.GetGuildBuildTime(0));
        }
        else if (GFunction.GetGuildLvUpData((ushort)(GData.mTempGuildData.guildLv + 1)).guildLv != 0)
        {
            GameObjectUtil.SetGobjActive(this.mGrpLvUpNeedObj, true);
            GameObjectUtil.SetGobjActive(this.mGrpLvUpTimeObj, false);
            for (int i = 0; i < this.mLblLvUpNeedResAy.Length; i++)
            {
                mLblLvUpNeedResAy[i].text = guildLvUpdata.needResAy[i].ToString("#,0");
            }
        }
        else
        {
            GameObjectUtil.SetGobjActive(this.mGrpLvUpNeedObj, false);
            GameObjectUtil.SetGobjActive(this.mGrpLvUpTimeObj, false);
        }
    }

    /// <summary>
    /// 顯示Icon選擇
    /// </summary>
    void ShowIconSelect()
    {
        for (int i = 0; i < mBtnIconAy.Length; i++)
        {
            // Icon i unlocks at guild level i times 10: icon 0 is always open, icon 1 needs level
            // 10 and icon 2 needs level 20; a locked one shows string 30402 with that level.
            if (GData.mTempGuildData.guildLv >= i * 10)
            {
                mBtnIconAy[i].btnIcon.isEnabled = true;
                GameObjectUtil.SetGobjActive(mBtnIconAy[i].lblIconInfo.gameObject, false);
            }
            else
            {
                mBtnIconAy[i].btnIcon.isEnabled = false;
                GameObjectUtil.SetGobjActive(mBtnIconAy[i].lblIconInfo.gameObject, true);
                mBtnIconAy[i].lblIconInfo.text = string.Format(GFunction.GetCommStr(30402), (i * 10).ToString());
            }
            mBtnIconAy[i].imgIcon.spriteName = GFunction.GetGuildIconName((ushort)(i + 1));
            // An icon id of 0 is changed to 1 in the shared guild data, so the first icon counts
            // as the current choice.
            if (GData.mTempGuildData.guildIcon == 0)
                GData.mTempGuildData.guildIcon = 1;
            // Icon ids are one-based, so button i matches id i + 1 and becomes the highlighted
            // choice.
            if (GData.mTempGuildData.guildIcon == i + 1)
            {
                GameObjectUtil.SetGobjActive(mBtnIconAy[i].imgIconSel.gameObject, true);
                mNowSelIcon = i;
            }
            else
            {
                GameObjectUtil.SetGobjActive(mBtnIconAy[i].imgIconSel.gameObject, false);
            }
        }
    }
    //更新Icon
    void UpdateIcon()
    {
        // Keeps the icon on the main view and on the detail overlay the same.
        mImgGuildIcon.spriteName = GFunction.GetGuildIconName(GData.mTempGuildData.guildIcon);
        mImgDetailGuildIcon.spriteName = GFunction.GetGuildIconName(GData.mTempGuildData.guildIcon);
    }

    void UpdateGuildLv()
    {
        mLblGuildLv.text = GData.mTempGuildData.guildLv.ToString();
        // The detail overlay is redrawn only if open, since ShowDetail also sets the level-up
        // groups.
        if (mGrpDetailObj.activeSelf)
        {
            ShowDetail();
        }
    }

    void UpdateGuildRes()
    {
        for (int i = 0; i < mLblNumResAy.Length; i++)
        {
            mLblNumResAy[i].text = GData.mTempGuildData.guildResAy[i].ToString("#,0");
        }
    }

    /// <summary>
    /// 檢查自己的公會能不能升等
    /// </summary>
    bool ChkGuildCanLvUp()
    {
        // Rank 0 can never start a level-up; this check shows no message.
        if (GData.mGuildRank == 0)
            return false;

        TGuildLvUpData guildLvUpData = GFunction.GetGuildLvUpData(GData.mTempGuildData.guildLv);
        // No table entry for the current level means no level-up is possible.
        if (guildLvUpData.guildLv == 0)
        {
            return false;
        }
        // Stops at the first resource that falls short and names it by its one-based index through
        // string 30487.
        for (int i = 0; i < 3; i++)
        {
            if (GData.mTempGuildData.guildResAy[i] < guildLvUpData.needResAy[i])
            {
                GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(30487), GFunction.GetGuildResName(i + 1)));
                return false;
            }
        }
        return true;
    }
    bool ChkCanSpeedUp()
    {
        TGuildLvUpData guildLvUpData = GFunction.GetGuildLvUpData(GData.mTempGuildData.guildLv);
        // The threshold is needTime times 60, halved; for needTime 120 it is 3600, and speeding up
        // is allowed only while the remaining build time is above it.
        uint uintPrice = (uint)((guildLvUpData.needTime * 60) / 2);
        uint uintNowTime = GFunction.GetGuildBuildTime(0);
        return uintNowTime > uintPrice;
    }

    /// <summary>
    /// 檢查是否可領取公會任務獎勵
    /// </summary>
    bool ChkCanGetGQuestReward()
    {
        // Shows the reward notice once for the player's own guild and clears the flag so reopening
        // the panel does not show it again.
        if (GData.mTempGuildData.guildID == GData.mGuildID && GData.mIsCanGetGQuestReward)
        {
            GFunction.ShowMessageBox(35084);
            GData.mIsCanGetGQuestReward = false;
            return true;
        }
        return false;
    }

    #endregion

    #region 按鈕事件
    void BtnCloseClick()
    {
        // The previous UI is reopened before this panel closes and destroys itself.
        GFunction.DoOpenUi(mUiToReturn);
        Close();
    }

    void BtnMainClick()
    {
        UI001_Main.Inst.Show(true);
        DestroyRelatedUI();
        Close();
    }

    void BtnCommentEditClick()
    {
        // Editing starts from whatever the label shows, which may be the fallback or the day-count
        // text rather than a stored comment.
        mEdtComment.text = mLblComment.text;
        GameObjectUtil.SetGobjActive(mGrpCommentEditorObj, true);
        GameObjectUtil.SetGobjActive(mPanBlockObj, true);
    }

    void BtnMemberListClick()
    {
        // The member list panel is opened over this one; GetGuildData destroys it again when new
        // guild data arrives.
        UI026_MemberList.Inst.OpenMemberList();
    }

    void BtnShowDetailCLick()
    {
        // The overlay's content is filled before it is made visible.
        ShowDetail();
        GameObjectUtil.SetGobjActive(mGrpDetailObj, true);
        GameObjectUtil.SetGobjActive(mPanBlockObj, true);
    }

    void BtnCloseDetailClick()
    {
        GameObjectUtil.SetGobjActive(mGrpDetailObj, false);
        GameObjectUtil.SetGobjActive(mPanBlockObj, false);
    }

    void BtnGuildLvUpClick()
    {
        if (ChkGuildCanLvUp())
        {
            string strMsg = string.Format(GFunction.GetCommStr(30489), GFunction.GetCommStr(30386));
            // SureGuildLvUp runs only if the player confirms the dialog.
            GFunction.ShowMessageBox(strMsg, SureGuildLvUp);
        }
    }

    void SureGuildLvUp()
    {
        // The request holds a ushort 0 and the next level number, and the wait handler blocks
        // input until the server replies.
        Com_Socket.Inst.Push<ushort>(0);
        Com_Socket.Inst.Push<byte>((byte)(GData.mTempGuildData.guildLv + 1));
        Com_Socket.Inst.SendMsg(PID.Social, (byte)SID.EStartGuildBuild);
        GWaitSvrMgr.Inst.StartWaitServer(PID.Social, (byte)SID.EStartGuildBuild);
    }
    void BtnIconSelClick()
    {
        // The choices are refreshed from the current level and icon before the icon group replaces
        // the detail overlay.
        ShowIconSelect();
        GameObjectUtil.SetGobjActive(mGrpIconObj, true);
        GameObjectUtil.SetGobjActive(mGrpDetailObj, false);
    }
    void BtnExitEditClick()
    {
        // A confirmation is asked for only when the input holds non-empty text that differs from
        // the label; otherwise the editor just closes.
        if (mEdtComment.text != string.Empty && mEdtComment.text != mLblComment.text)
        {
            GFunction.ShowMessageBox(GFunction.GetCommStr(30115), ExitEditOK, ExitEditNO);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mGrpCommentEditorObj, false);
            GameObjectUtil.SetGobjActive(mPanBlockObj, false);
        }
    }

    void BtnSaveCommentClick()
    {
        // Text rejected by ChkDirtyStr gets message 10226 and nothing is sent.
        if (!GFunction.ChkDirtyStr(mEdtComment.text))
        {
            GFunction.ShowMessageBox(10226);
            return;
        }
        if (mEdtComment.text == mLblComment.text)
            return;
        // The comment is sent and shown locally at once, without waiting for a reply; clearing the
        // input is not sent and brings back the label text.
        if (mEdtComment.text != string.Empty)
        {
            Com_Socket.Inst.Push<string>(mEdtComment.text);
            Com_Socket.Inst.SendMsg(PID.Social, (byte)SID.EChangeGuildComment);
            GData.mTempGuildData.guildComment = mEdtComment.text;
            mLblComment.text = GData.mTempGuildData.guildComment;
        }
        else
        {
            mEdtComment.text = mLblComment.text;
        }
    }

    void ExitEditOK()
    {
        // Saves first, then closes the editor whether or not the save sent anything.
        BtnSaveCommentClick();
        GameObjectUtil.SetGobjActive(mGrpCommentEditorObj, false);
        GameObjectUtil.SetGobjActive(mPanBlockObj, false);
    }
    void ExitEditNO()
    {
        GameObjectUtil.SetGobjActive(mGrpCommentEditorObj, false);
        GameObjectUtil.SetGobjActive(mPanBlockObj, false);
    }
    #region 更改Icon
    void BtnChangeIconClick()
    {
        // Choosing the current icon only returns to the detail overlay; a new choice is sent and
        // the overlay changes when ReceiveIconChange is called.
        if (mNowSelIcon + 1 != GData.mTempGuildData.guildIcon)
        {
            Com_Socket.Inst.Push<ushort>((ushort)(mNowSelIcon + 1));
            Com_Socket.Inst.SendMsg(PID.Social, (byte)SID.ESelectGuildIcon);
            GWaitSvrMgr.Inst.StartWaitServer(PID.Social, (byte)SID.ESelectGuildIcon);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mGrpIconObj, false);
            GameObjectUtil.SetGobjActive(mGrpDetailObj, true);
        }

    }
    void BtnIconClick(GameObject gObj)
    {
        // Button objects are named btnIcon_0 to btnIcon_2 in OnLoadComplete, so the part after the
        // underscore is the index of the clicked button.
        string[] strAy = gObj.name.Split('_');
        int intIdx = 0;
        if (int.TryParse(strAy[1], out intIdx))
        {
            // Only the clicked button keeps its highlight; nothing is sent until the change button
            // is pressed.
            for (int i = 0; i < this.mBtnIconAy.Length; i++)
            {
                if (i == intIdx)
                {
                    GameObjectUtil.SetGobjActive(mBtnIconAy[i].imgIconSel.gameObject, true);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(mBtnIconAy[i].imgIconSel.gameObject, false);
                }
            }
            mNowSelIcon = intIdx;
        }
    }
    #endregion

    void BtnBuffClick()
    {
        UI026_GuildBuff.Inst.OpenBuildBuff();
    }

    void BtnBuildClick()
    {
        // This panel is hidden, not destroyed, while the build panel is shown.
        this.Show(false);
        UI026_GuildBuild.Inst.Show(true);
    }
    void BtnResClick()
    {
        this.Show(false);
        UI026_GuildResource.Inst.Show(true);
    }
    void BtnGQuestClick()
    {
        UI026_GuildQuest.OpenGuildQuest();
    }

    #region 公會等級立即升級
    void BtnGuildLvUpNowClick()
    {
        // When the remaining time is not above the ChkCanSpeedUp threshold, message 30516 is shown
        // instead of the price dialog.
        if (ChkCanSpeedUp())
        {
            string strMsg = string.Format(GFunction.GetCommStr(30494), GData.mGemPriceAy[3]);
            GFunction.ShowMessageBox(strMsg, SureGuildLvUpNow);
        }
        else
            GFunction.ShowMessageBox(30516);
    }

    void SureGuildLvUpNow()
    {
        
        // Gems are checked again when the player confirms, and message 10008 is shown if there are
        // too few.
        if(GData.mRoleData.Gem >= GData.mGemPriceAy[3])
        {
            // The request holds the buff id for the guild level-up, the price from
            // GData.mGemPriceAy[3] and a ushort 0.
            Com_Socket.Inst.Push<ushort>((ushort)(EBuff.PveGuild_GuildLvUp));
            Com_Socket.Inst.Push<uint>((uint)GData.mGemPriceAy[3]);
            Com_Socket.Inst.Push<ushort>((ushort)0);
            Com_Socket.Inst.SendMsg(PID.Inventory, (byte)SID.EUseShopItem);
            GWaitSvrMgr.Inst.StartWaitServer(PID.Inventory, (byte)SID.EUseShopItem);
        }
        else
            GFunction.ShowMessageBox((ushort)10008);
        
    }
    #endregion

    #region 加入公會
    void BtnAddGuildClick()
    {
        // Sends a join request for the guild being viewed; the join button is only visible when
        // the player has no guild.
        Com_Socket.Inst.Push<uint>(GData.mTempGuildData.guildID);
        Com_Socket.Inst.SendMsg(PID.Social, (byte)SID.EJoinGuild);
        GWaitSvrMgr.Inst.StartWaitServer(PID.Social, (byte)SID.EJoinGuild);
    }
    #endregion

    #region 編輯公會名稱
    void BtnEditGuildNameClick()
    {
        OpenEditGuildName();
    }
    /// <summary>
    /// 開啟編輯名稱面板
    /// </summary>
    void OpenEditGuildName()
    {
        // The name input always starts empty, and the name group replaces the detail overlay.
        mEdtGuildName.text = string.Empty;
        GameObjectUtil.SetGobjActive(mGrpEdtNameObj, true);
        GameObjectUtil.SetGobjActive(mGrpDetailObj, false);
    }
    /// <summary>
    /// 關閉編輯名稱面板
    /// </summary>
    void BtnCancelEdtNameClick()
    {
        // Also called from ReceiveChangeName, so a successful rename goes back to the detail
        // overlay.
        GameObjectUtil.SetGobjActive(mGrpEdtNameObj, false);
        GameObjectUtil.SetGobjActive(mGrpDetailObj, true);
    }
    /// <summary>
    /// 確認修改公會名稱
    /// </summary>
    void BtnChangeGuildNameClick()
    {
        // The confirmation text shows the new name and the price GData.mGemPriceAy[5].
        if (ChkCanChangeGuildName())
        {
            GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(35031), mEdtGuildName.text, GData.mGemPriceAy[5]), SureChangeGuildName);
        }
    }
    /// <summary>
    /// 檢查是否能變更公會名稱
    /// </summary>
    bool ChkCanChangeGuildName()
    {
        // Checks run in order gems, empty name, then ChkDirtyStr, and only the first failure's
        // message is shown.
        if (GData.mRoleData.Gem < GData.mGemPriceAy[5])
        {
            GFunction.ShowMessageBox((ushort)102);
            return false;
        }

        if (mEdtGuildName.text == string.Empty)
        {
            GFunction.ShowMessageBox((ushort)30437);
            return false;
        }

        if (GFunction.ChkDirtyStr(mEdtGuildName.text) == false)
        {
            GFunction.ShowMessageBox(30439);
            return false;
        }
        return true;
    }
    /// <summary>
    /// 發送更改公會名稱給server
    /// </summary>
    void SureChangeGuildName()
    {
        // Checked again because gems or the input text may change while the dialog is open.
        if (ChkCanChangeGuildName())
        {
            // The request holds the buff id for renaming, the price and the new name, and the
            // change is applied when ReceiveChangeName is called.
            Com_Socket.Inst.Push<ushort>((ushort)(EBuff.PveGuild_ChangeName));
            Com_Socket.Inst.Push<uint>((uint)GData.mGemPriceAy[5]);
            Com_Socket.Inst.Push<string>(mEdtGuildName.text);
            Com_Socket.Inst.SendMsg(PID.Inventory, (byte)SID.EUseShopItem);
            GWaitSvrMgr.Inst.StartWaitServer(PID.Inventory, (byte)SID.EUseShopItem);
        }
    }
    #endregion
    #endregion

    #region 自訂Load
    protected override void OnLoadComplete()
    {
        // Each handler is bound by name to the widget at the given path under ResName.
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");
        AddBtnEvent(ResName + "/grpBtn/btnBuff", "BtnBuffClick");

        AddBtnEvent(ResName + "/grpBtn/btnBuild", "BtnBuildClick");
        AddBtnEvent(ResName + "/grpBtn/btnRes", "BtnResClick");
        AddBtnEvent(ResName + "/grpBtn/btnGQuest", "BtnGQuestClick");
        AddBtnEvent(ResName + "/grpGuildInfo/btnMemberList", "BtnMemberListClick");
        AddBtnEvent(ResName + "/grpGuildInfo/btnShowDetail", "BtnShowDetailCLick");
        AddBtnEvent(ResName + "/grpComment/btnEdit", "BtnCommentEditClick");

        // The button and its image are looked up first because the event below is bound to the
        // button's own game object.
        this.mBtnIconSel = ComponentUtil.GetComponent<UIButton>(ResName + "/grpDetail/btnIconSel");
        this.mImgIconSelObj = GameObject.Find(ResName + "/grpDetail/btnIconSel/imgBtn");
        AddBtnEvent(this.mBtnIconSel.gameObject, "BtnIconSelClick");
        AddBtnEvent(ResName + "/grpDetail/btnCloseDetail", "BtnCloseDetailClick");
        AddBtnEvent(ResName + "/grpDetail/grpLvUpNeed/btnGuildLvUp", "BtnGuildLvUpClick");
        AddBtnEvent(ResName + "/grpDetail/grpLvUpTime/btnGuildLvUpNow", "BtnGuildLvUpNowClick");

        AddBtnEvent(ResName + "/grpCommentEditor/btnExitEdit", "BtnExitEditClick");
        AddBtnEvent(ResName + "/grpCommentEditor/btnSaveComment", "BtnSaveCommentClick");

        AddBtnEvent(ResName + "/grpIcon/btnChangeIcon", "BtnChangeIconClick");
        AddBtnEvent(ResName + "/grpEditName/btnNo", "BtnCancelEdtNameClick");
        AddBtnEvent(ResName + "/grpEditName/btnOk", "BtnChangeGuildNameClick");

        this.mBtnEdtName = ComponentUtil.GetComponent<UIButton>(ResName + "/grpDetail/grpMainDetail/btnEdtName");
        this.mImgEdtNameObj = GameObject.Find(ResName + "/grpDetail/grpMainDetail/btnEdtName/imgBtn");
        AddBtnEvent(this.mBtnEdtName.gameObject, "BtnEditGuildNameClick");

        // The index in each name is the one BtnIconClick later parses back out.
        for (int i = 0; i < 3; i += 1)
        {
            string strName = ResName + "/grpIcon/btnIcon_" + i;
            AddBtnEvent(strName, "BtnIconClick");
            this.mBtnIconAy[i] = new TOneIcon(true);
            this.mBtnIconAy[i].btnIcon = ComponentUtil.GetComponent<UIButton>(strName);
            this.mBtnIconAy[i].lblIconInfo = ComponentUtil.GetComponent<UILabel>(strName + "/Label");
            this.mBtnIconAy[i].imgIconSel = ComponentUtil.GetComponent<UISlicedSprite>(strName + "/S0");
            this.mBtnIconAy[i].imgIcon = ComponentUtil.GetComponent<UISlicedSprite>(strName + "/S1");
        }
        mGrpCommentEditorObj = GameObject.Find(ResName + "/grpCommentEditor");
        mGrpDetailObj = GameObject.Find(ResName + "/grpDetail");
        mGrpIconObj = GameObject.Find(ResName + "/grpIcon");
        mGrpButtonObj = GameObject.Find(ResName + "/grpBtn");
        mPanBlockObj = GameObject.Find(ResName + "/panBlock");
        this.mBtnAddGuildObj = GameObject.Find(ResName + "/btnAdd");
        AddBtnEvent(this.mBtnAddGuildObj, "BtnAddGuildClick");

        mImgGuildIcon = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/grpGuildInfo/btnShowDetail/Background");
        mLblGuildName = ComponentUtil.GetComponent<UILabel>(ResName + "/grpGuildInfo/lblGuildName");
        mLblGuildLv = ComponentUtil.GetComponent<UILabel>(ResName + "/grpGuildInfo/lblGuildLV");
        mLblMemberMax = ComponentUtil.GetComponent<UILabel>(ResName + "/grpGuildInfo/lblMemberMax");
        mLblMemberNow = ComponentUtil.GetComponent<UILabel>(ResName + "/grpGuildInfo/lblMemberNow");
        mLblGuildID = ComponentUtil.GetComponent<UILabel>(ResName + "/grpGuildInfo/lblGuildID");
        mBtnShowDetail = ComponentUtil.GetComponent<UIButton>(ResName + "/grpGuildInfo/btnShowDetail");
        mImgScopeObj = GameObject.Find(ResName + "/grpGuildInfo/btnShowDetail/S0");
        mBtnMemberListObj = GameObject.Find(ResName + "/grpGuildInfo/btnMemberList");

        for (int i = 0; i < mLblNumResAy.Length; i++)
        {
            // The resource labels are named lblNumRes1 to lblNumRes3, so the one-based suffix is i
            // + 1.
            mLblNumResAy[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/grpResInfo/grpCrystal/lblNumRes" + (i + 1));
        }

        mLblComment = ComponentUtil.GetComponent<UILabel>(ResName + "/grpComment/lblComment");
        mEdtComment = ComponentUtil.GetComponent<UIInput>(ResName + "/grpCommentEditor/edtInput");
        mBtnEditCommentObj = GameObject.Find(ResName + "/grpComment/btnEdit");

        mLblGuildLvInfo = ComponentUtil.GetComponent<UILabel>(ResName + "/grpDetail/grpGuildLvInfo/lblGuildLvInfo");
        for (int i = 0; i < mLblLvUpNeedResAy.Length; i++)
        {
            mLblLvUpNeedResAy[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/grpDetail/grpLvUpNeed/grpCrystal/lblNumRes" + (i + 1));
        }
        this.mImgDetailGuildIcon = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/grpDetail/btnIconSel/S1");
        this.mLblDetailGuildLv = ComponentUtil.GetComponent<UILabel>(ResName + "/grpDetail/grpMainDetail/lblGuildLv");
        this.mLblDetailGuildName = ComponentUtil.GetComponent<UILabel>(ResName + "/grpDetail/grpMainDetail/btnEdtName/lblGuildName");
        this.mLblNextLvBuild = ComponentUtil.GetComponent<UILabel>(ResName + "/grpDetail/grpNextBuild/lblNextBuild");
        mBtnLvUpObj = GameObject.Find(ResName + "/grpDetail/grpLvUpNeed/btnGuildLvUp");
        mGrpLvUpNeedObj = GameObject.Find(ResName + "/grpDetail/grpLvUpNeed");
        mGrpLvUpTimeObj = GameObject.Find(ResName + "/grpDetail/grpLvUpTime");
        mLblLvUpTime = ComponentUtil.GetComponent<UILabel>(ResName + "/grpDetail/grpLvUpTime/lblLvUpTime");

        mGrpEdtNameObj = GameObject.Find(ResName + "/grpEditName");
        mEdtGuildName = ComponentUtil.GetComponent<UIInput>(ResName + "/grpEditName/edtGuildName");
        // Hides all overlays after every reference is found, so ResetForm has objects to work on.
        ResetForm();
    }

    protected override void OnShow(bool isShow)
    {
        // Each time the panel is shown, labels are refilled from GData.mTempGuildData and the
        // quest reward notice is checked.
        if (isShow)
        {
            ShowData();
            ChkCanGetGQuestReward();
        }
    }
    #endregion

    #region 其他的對外介面
    public void OpenGuildInfo(uint guildID, EUi uiType)
    {
        // A guild id of 0 is ignored: nothing is sent and the return UI is left as it was.
        if (guildID != 0)
        {
            Com_Socket.Inst.Push<uint>(guildID);
            Com_Socket.Inst.SendMsg(PID.Social, (byte)SID.EGetDataInfo);
            GWaitSvrMgr.Inst.StartWaitServer(PID.Social, (byte)SID.EGetDataInfo);
            // The field is static, so the return UI is kept across DestroyInst and used when the
            // reply arrives.
            mUiToReturn = uiType;
        }
    }

    public void ReceiveGuildData(TByteArray aMsg)
    {
        GetGuildData(aMsg);
    }

    /// <summary>
    /// server收到變更Icon
    /// </summary>
    public void ReceiveIconChange(ushort iconID)
    {
        // Updates the shared icon id and both icon sprites, then switches from the icon choice
        // back to the detail overlay.
        GData.mTempGuildData.guildIcon = iconID;
        UpdateIcon();
        GameObjectUtil.SetGobjActive(this.mGrpDetailObj, true);
        GameObjectUtil.SetGobjActive(this.mGrpIconObj, false);
    }
    /// <summary>
    /// 公會升級了
    /// </summary>
    public void ReceiveGuildLvUp(ushort guildLv)
    {
        // A level change applies only while the player's own guild is shown.
        if (GData.mTempGuildData.guildID == GData.mGuildID)
        {
            GData.mTempGuildData.guildLv = guildLv;
            UpdateGuildLv();
        }
    }
    /// <summary>
    /// 公會資源更新了
    /// </summary>
    public void ReceiveGuildRes(byte resIdx, uint resNum)
    {
        // resIdx is one-based; 1 writes guildResAy[0], and 0 gives -1, which the range check
        // rejects.
        if (GFunction.ChkIdxInAyRange<uint>(resIdx - 1, GData.mTempGuildData.guildResAy))
        {
            GData.mTempGuildData.guildResAy[resIdx - 1] = resNum;
            UpdateGuildRes();
        }
    }
    /// <summary>
    /// 收到更改公會名稱
    /// </summary>
    public void ReceiveChangeName(string newName)
    {
        // Updates the shared data, both name labels and the name cache, then closes the rename
        // group.
        if (GData.mTempGuildData.guildID == GData.mGuildID)
        {
            GData.mTempGuildData.guildName = newName;
            mLblGuildName.text = newName;
            mLblDetailGuildName.text = newName;
            GFunction.SetGuildNameToCache(GData.mGuildID, newName);
            BtnCancelEdtNameClick();
        }
    }

    /// <summary>
    /// 更新資源訊息，FMS用
    /// </summary>
    public void UpdateRes()
    {
        UpdateGuildRes();
    }

    /// <summary>
    /// 更新明細的資訊，FMS用
    /// </summary>
    public void UpdateDetail()
    {
        // Redraws the detail overlay only if it is open.
        if (mGrpDetailObj.activeSelf)
        {
            ShowDetail();
        }
    }

    /// <summary>
    /// 設定時速度時間目標
    /// </summary>
    public void SetTargetBuildTime(uint targetTime)
    {
        // Only the player's own guild gets the fast countdown.
        if (GData.mTempGuildData.guildID == GData.mGuildID)
        {
            mTempBuildTimeTarget = targetTime;
            // The gap is split into about 70 steps of at least 1; a gap of 6300 gives a step of
            // 90, and a gap under 70 gives 1. With no gap the step is 0.
            if (mTempBuildTime > mTempBuildTimeTarget)
                mEachTimeMinus = Math.Max(1u, (mTempBuildTime - mTempBuildTimeTarget) / 70);
            else
                mEachTimeMinus = 0;
        }
    }
    #endregion

    #region getter, setter
    /// <summary>
    /// Write-only access to the static return UI that BtnCloseClick and GetGuildData reopen.
    /// </summary>
    public EUi UiToReturn
    {
        set { mUiToReturn = value; }
    }
    #endregion
}
