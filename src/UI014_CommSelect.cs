/*
 * Lets the player pick one of up to three study or work actions in a group and sends the choice to
 * the server. OpenUi stores the mode and group, then shows the panel. OnShow unlocks it, loads the
 * group's action ids into mSelectIdAy, labels and arranges the buttons, draws reward icons and
 * fills the stat labels. Each slot has a selectable button and a non-selectable twin; DoUpdateUi
 * activates one of them from the player's requirements and action points. A selectable click opens
 * a time bar whose callback sends the request and updates mission conditions. A non-selectable
 * click explains why instead. UpdateUi and UpdateStat refresh only while the panel is visible, and
 * IsLocked can block all selection clicks.
 */
using System;
using UnityEngine;

public class UI014_CommSelect : UISingleton<UI014_CommSelect>
{
    /// <summary>
    /// One button's widgets. Each slot holds two of these, the selectable and the non-selectable
    /// variant. imgLockObj is looked up only for the non-selectable variant.
    /// </summary>
    private struct TOneButtonSet
    {
        public GameObject btnObj;
        public UILabel lblInfo;
        public UILabel lblCost;
        public UISprite imgIcon;
        public GameObject imgLockObj;

        public TOneButtonSet(bool boolFlag)
        {
            btnObj = null;
            lblInfo = null;
            lblCost = null;
            imgIcon = null;
            imgLockObj = null;
        }
    }

    /// <summary>
    /// The constructor allocates three-element arrays, matching the grpReward1 to grpReward3
    /// objects looked up per slot in OnLoadComplete.
    /// </summary>
    private struct TRewardSet
    {
        public GameObject[] rewardObjAy;
        public UISprite[] imgRewardAy;
        public UISprite[] imgAddRangeAy;
        public GameObject rewardMoney;
        public UILabel lblMoney;

        public TRewardSet(bool boolFlag)
        {
            rewardObjAy = new GameObject[3];
            imgRewardAy = new UISprite[3];
            imgAddRangeAy = new UISprite[3];
            rewardMoney = null;
            lblMoney = null;
        }
    }

    /// <summary>
    /// Index 0 and 1 are used for work (selectable, non-selectable) and index 2 and 3 for study
    /// (selectable, non-selectable).
    /// </summary>
    private static readonly string[] IMG_ICON_PIC_NAME_AY = new string[] { "C1UI_112a", "C1UI_112b", "C1UI_113a", "C1UI_113b" };

    private UILabel mLblTitle;
    /// <summary>
    /// Set by OpenUi before showing; OnShow passes it back through SetUpByUiMode.
    /// </summary>
    private ECommSelUiMode mNowUiMode;
    /// <summary>
    /// The group number passed to OpenUi, narrowed to byte or ushort for the GFunction lookups.
    /// </summary>
    private int mNowGroup;
    /// <summary>
    /// Reset to false on every show. Only the IsLocked setter raises it.
    /// </summary>
    private bool mIsLocked;
    private TOneButtonSet[] mBtnSelAy = new TOneButtonSet[3];
    private TOneButtonSet[] mBtnNoSelAy = new TOneButtonSet[3];
    private TRewardSet[] mRewardSetAy = new TRewardSet[3];
    /// <summary>
    /// Labels for stats 1 to 6; stat n goes in element n - 1.
    /// </summary>
    private UILabel[] mLblStatAy = new UILabel[6];
    /// <summary>
    /// Action id per slot. A value of 0 means an empty slot, which every loop skips.
    /// </summary>
    private int[] mSelectIdAy = new int[3];


    void DoClose()
    {
        Show(false);
    }


    /// <summary>
    /// Zeroes the ids so that any slot the group lookup leaves unfilled counts as empty. It uses
    /// mBtnSelAy.Length, which is 3, the same as mSelectIdAy.
    /// </summary>
    void ClearUi()
    {
        for (int i = 0; i < mBtnSelAy.Length; i++)
        {
            mSelectIdAy[i] = 0;
        }
    }


    /// <summary>
    /// The checks run in order: the lock, then room for one bag item, then enough action points. If
    /// the bag is full the click does nothing here. If action points fall short, the energy panel
    /// opens with argument 1.
    /// </summary>
    void DoSelect(int selIdx)
    {
        if (mIsLocked)
        {
            return;
        }

        if (GFunction.ChkBagHasSpace(1))
        {
            switch (mNowUiMode)
            {
                case ECommSelUiMode.Study:
                    if (GFunction.ChkActEnough(GFunction.GetStudyNeedAct((ushort)mSelectIdAy[selIdx])))
                    {
                        // The slot's id is handed to the time bar, so the callback receives the id
                        // that was clicked even if mSelectIdAy changes later.
                        MonoSingleton<UI001_Timebar>.Inst.OpenTimeBar(0, new Action<int>(DoStudyOk), mSelectIdAy[selIdx]);
                    }
                    else
                    {
                        MonoSingleton<UI011_Energy>.Inst.OpUI(1);
                    }
                    break;
                case ECommSelUiMode.Work:
                    if (GFunction.ChkActEnough(GFunction.GetWorkNeedAct((ushort)mSelectIdAy[selIdx])))
                    {
                        MonoSingleton<UI001_Timebar>.Inst.OpenTimeBar(0, new Action<int>(DoWorkOk), mSelectIdAy[selIdx]);
                    }
                    else
                    {
                        MonoSingleton<UI011_Energy>.Inst.OpUI(1);
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// A slot is non-selectable either because requirements fail or because action points are
    /// short. This tells the two apart the same way DoUpdateUi chose them: a failed requirement
    /// shows the hint, otherwise the energy panel opens.
    /// </summary>
    void DoNoSelect(int selIdx)
    {
        if (mIsLocked)
        {
            return;
        }

        switch (mNowUiMode)
        {
            case ECommSelUiMode.Study:
                if (!GFunction.ChkPlayerCanStudy((ushort)mSelectIdAy[selIdx]))
                {
                    ShowStudyHint((ushort)mSelectIdAy[selIdx]);
                }
                else
                {
                    MonoSingleton<UI011_Energy>.Inst.OpUI(1);
                }
                break;
            case ECommSelUiMode.Work:
                if (!GFunction.ChkPlayerCanWork((ushort)mSelectIdAy[selIdx]))
                {
                    ShowWorkHint((ushort)mSelectIdAy[selIdx]);
                }
                else
                {
                    MonoSingleton<UI011_Energy>.Inst.OpUI(1);
                }
                break;
        }
    }


    /// <summary>
    /// Builds the requirement text starting from common string 30346. Every nonzero requirement in
    /// the array except its last entry is appended as stat name plus value. Values the player does
    /// not reach are wrapped between COLOR_AY[1] and NGUI's "[-]" end tag. For example,
    /// requirements 3 and 5 for stats 1 and 3, with player values 4 and 2, give name1 "3", a
    /// separator, then name3 with a colored "5". A record with aId 0 shows no message box.
    /// </summary>
    void ShowStudyHint(ushort studyId)
    {
        string tempMsg = GFunction.GetCommStr(30346);
        string tempTitle = GFunction.GetStudyName(studyId);
        TWorkStudyClientData tempData = GFunction.GetStudyData(studyId);
        if (tempData.aId != 0)
        {
            int tempCount = 0;
            for (int i = 0; i < tempData.needStPowerAy.Length - 1; i++)
            {
                if (tempData.needStPowerAy[i] != 0)
                {
                    if (tempCount != 0)
                    {
                        // tempCount puts the full-width separator only before the second and later
                        // requirements.
                        tempMsg += "；";
                    }

                    if (GFunction.GetPlayerStPower(i + 1) >= tempData.needStPowerAy[i])
                    {
                        tempMsg = tempMsg + GFunction.GetStPowerName(i + 1) + tempData.needStPowerAy[i].ToString();
                    }
                    else
                    {
                        tempMsg = tempMsg + GFunction.GetStPowerName(i + 1) + GConst.COLOR_AY[1] + tempData.needStPowerAy[i].ToString() + "[-]";
                    }
                    tempCount++;
                }
            }

            // Index 6 is handled outside the loop. Its sign picks common string 30069 (positive)
            // or 30068 (negative), always colored.
            if (tempData.needStPowerAy[6] != 0)
            {
                if (tempData.needStPowerAy[6] > 0)
                {
                    tempMsg = tempMsg + GConst.COLOR_AY[1] + GFunction.GetCommStr(30069) + "[-]";
                }
                else
                {
                    tempMsg = tempMsg + GConst.COLOR_AY[1] + GFunction.GetCommStr(30068) + "[-]";
                }
            }
            GFunction.ShowMessageBox(tempTitle, tempMsg);
        }
    }


    /// <summary>
    /// Builds the text exactly like ShowStudyHint, but with the work intro string 30061 and work
    /// data.
    /// </summary>
    void ShowWorkHint(ushort workId)
    {
        string tempMsg = GFunction.GetCommStr(30061);
        string tempTitle = GFunction.GetWorkName(workId);
        TWorkStudyClientData tempData = GFunction.GetWorkData(workId);
        if (tempData.aId != 0)
        {
            int tempCount = 0;
            for (int i = 0; i < tempData.needStPowerAy.Length - 1; i++)
            {
                if (tempData.needStPowerAy[i] != 0)
                {
                    if (tempCount != 0)
                    {
                        tempMsg += "；";
                    }

                    if (GFunction.GetPlayerStPower(i + 1) >= tempData.needStPowerAy[i])
                    {
                        tempMsg = tempMsg + GFunction.GetStPowerName(i + 1) + tempData.needStPowerAy[i].ToString();
                    }
                    else
                    {
                        tempMsg = tempMsg + GFunction.GetStPowerName(i + 1) + GConst.COLOR_AY[1] + tempData.needStPowerAy[i].ToString() + "[-]";
                    }
                    tempCount++;
                }
            }

            if (tempData.needStPowerAy[6] != 0)
            {
                if (tempData.needStPowerAy[6] > 0)
                {
                    tempMsg = tempMsg + GConst.COLOR_AY[1] + GFunction.GetCommStr(30069) + "[-]";
                }
                else
                {
                    tempMsg = tempMsg + GConst.COLOR_AY[1] + GFunction.GetCommStr(30068) + "[-]";
                }
            }
            GFunction.ShowMessageBox(tempTitle, tempMsg);
        }
    }


    void DoStudyOk(int studyId)
    {
        // The id is pushed before SendMsg so it travels as that message's payload; study uses
        // message (9, 2).
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)studyId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(9, 2);
        // Records mission condition 2 with the study id, then waits for the server reply.
        GMissionMgr.UpdateMissionCond(2, (uint)studyId);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(3, 0);
    }


    void DoWorkOk(int workId)
    {
        // Same order as DoStudyOk, but work uses message (9, 1).
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)workId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(9, 1);
        // Work updates two mission conditions: 3 with the work id and 15 with 0.
        GMissionMgr.UpdateMissionCond(3, (uint)workId);
        GMissionMgr.UpdateMissionCond(15, 0u);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(3, 0);
    }


    void SetUpByUiMode(ECommSelUiMode uiMode, int praValue)
    {
        // Clears first because the group lookup may fill fewer than three slots.
        ClearUi();
        mNowUiMode = uiMode;
        mNowGroup = praValue;

        switch (mNowUiMode)
        {
            case ECommSelUiMode.Study:
                mLblTitle.text = GFunction.GetStudyGrpName((ushort)mNowGroup);
                GFunction.GetStudyIdByGroup((byte)mNowGroup, ref mSelectIdAy);
                // Both button variants get the same name and cost text. Empty slots keep their old
                // text.
                for (int i = 0; i < mSelectIdAy.Length; i++)
                {
                    if (mSelectIdAy[i] == 0)
                    {
                        continue;
                    }
                    mBtnSelAy[i].lblInfo.text = GFunction.GetStudyName((ushort)mSelectIdAy[i]);
                    mBtnSelAy[i].lblCost.text = GFunction.GetStudyNeedAct((ushort)mSelectIdAy[i]).ToString();
                    mBtnNoSelAy[i].lblInfo.text = GFunction.GetStudyName((ushort)mSelectIdAy[i]);
                    mBtnNoSelAy[i].lblCost.text = GFunction.GetStudyNeedAct((ushort)mSelectIdAy[i]).ToString();
                }
                break;
            case ECommSelUiMode.Work:
                mLblTitle.text = GFunction.GetWorkGrpName((ushort)mNowGroup);
                GFunction.GetWorkIdByGroup((byte)mNowGroup, ref mSelectIdAy);
                for (int i = 0; i < mSelectIdAy.Length; i++)
                {
                    if (mSelectIdAy[i] == 0)
                    {
                        continue;
                    }
                    mBtnSelAy[i].lblInfo.text = GFunction.GetWorkName((ushort)mSelectIdAy[i]);
                    mBtnSelAy[i].lblCost.text = GFunction.GetWorkNeedAct((ushort)mSelectIdAy[i]).ToString();
                    mBtnNoSelAy[i].lblInfo.text = GFunction.GetWorkName((ushort)mSelectIdAy[i]);
                    mBtnNoSelAy[i].lblCost.text = GFunction.GetWorkNeedAct((ushort)mSelectIdAy[i]).ToString();
                }
                break;
        }

        // Once ids and labels are set, chooses which variant of each slot is visible.
        DoUpdateUi();
    }


    /// <summary>
    /// Each non-empty slot ends in one of three states. If requirements fail, the non-selectable
    /// button shows with its lock. If requirements pass and action points suffice, the selectable
    /// button shows. If requirements pass but action points fall short, the non-selectable button
    /// shows without the lock. Empty slots keep their previous state.
    /// </summary>
    void DoUpdateUi()
    {
        switch (mNowUiMode)
        {
            case ECommSelUiMode.Study:
                for (int i = 0; i < mSelectIdAy.Length; i++)
                {
                    if (mSelectIdAy[i] == 0)
                    {
                        continue;
                    }

                    if (!GFunction.ChkPlayerCanStudy((ushort)mSelectIdAy[i]))
                    {
                        GameObjectUtil.SetGobjActive(mBtnSelAy[i].btnObj, false);
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].btnObj, true);
                        mBtnNoSelAy[i].imgIcon.spriteName = IMG_ICON_PIC_NAME_AY[3];
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].imgLockObj, true);
                    }
                    else if (GFunction.ChkActEnough(GFunction.GetStudyNeedAct((ushort)mSelectIdAy[i])))
                    {
                        GameObjectUtil.SetGobjActive(mBtnSelAy[i].btnObj, true);
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].btnObj, false);
                        mBtnSelAy[i].imgIcon.spriteName = IMG_ICON_PIC_NAME_AY[2];
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(mBtnSelAy[i].btnObj, false);
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].btnObj, true);
                        mBtnNoSelAy[i].imgIcon.spriteName = IMG_ICON_PIC_NAME_AY[3];
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].imgLockObj, false);
                    }
                }
                break;
            case ECommSelUiMode.Work:
                for (int i = 0; i < mSelectIdAy.Length; i++)
                {
                    if (mSelectIdAy[i] == 0)
                    {
                        continue;
                    }

                    if (!GFunction.ChkPlayerCanWork((ushort)mSelectIdAy[i]))
                    {
                        GameObjectUtil.SetGobjActive(mBtnSelAy[i].btnObj, false);
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].btnObj, true);
                        mBtnNoSelAy[i].imgIcon.spriteName = IMG_ICON_PIC_NAME_AY[1];
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].imgLockObj, true);
                    }
                    else if (GFunction.ChkActEnough(GFunction.GetWorkNeedAct((ushort)mSelectIdAy[i])))
                    {
                        GameObjectUtil.SetGobjActive(mBtnSelAy[i].btnObj, true);
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].btnObj, false);
                        mBtnSelAy[i].imgIcon.spriteName = IMG_ICON_PIC_NAME_AY[0];
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(mBtnSelAy[i].btnObj, false);
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].btnObj, true);
                        mBtnNoSelAy[i].imgIcon.spriteName = IMG_ICON_PIC_NAME_AY[1];
                        GameObjectUtil.SetGobjActive(mBtnNoSelAy[i].imgLockObj, false);
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Fills each slot's three reward icons from its study or work data, and hides all three when
    /// the record's aId is 0.
    /// </summary>
    void DoShowReward()
    {
        int rewardIdx = 0;
        TWorkStudyClientData tempData;

        switch (mNowUiMode)
        {
            case ECommSelUiMode.Study:
                for (int i = 0; i < mRewardSetAy.Length; i++)
                {
                    tempData = GFunction.GetStudyData((ushort)mSelectIdAy[i]);
                    if (tempData.aId == 0)
                    {
                        GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[0], false);
                        GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[1], false);
                        GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[2], false);
                    }
                    else
                    {
                        rewardIdx = 0;
                        // Walks stats 1 to 7 and places each nonzero reward in the next free icon.
                        // The amount picks the range sprite: below 0 gives ADDRANGE index 0, 1 to
                        // 2 gives index 1, 3 to 5 gives index 2, and 6 or more gives index 3.
                        // Rewards of 2, 0, -1, 4 for stats 1 to 4 fill the icons as stat 1/index
                        // 1, stat 3/index 0, stat 4/index 2, then the loop stops because all three
                        // are used.
                        for (int stIdx = 1; stIdx <= 7; stIdx++)
                        {
                            if (tempData.rewardStPower[stIdx - 1] != 0)
                            {
                                GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[rewardIdx], true);
                                mRewardSetAy[i].imgRewardAy[rewardIdx].spriteName = GConst.STPOWER_PIC_NAME[stIdx];
                                if (tempData.rewardStPower[stIdx - 1] < 0)
                                {
                                    mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[0];
                                }
                                else if (tempData.rewardStPower[stIdx - 1] >= 6)
                                {
                                    mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[3];
                                }
                                else if (tempData.rewardStPower[stIdx - 1] >= 3)
                                {
                                    mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[2];
                                }
                                else
                                {
                                    mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[1];
                                }
                                rewardIdx++;
                            }

                            if (rewardIdx >= mRewardSetAy[i].rewardObjAy.Length)
                            {
                                break;
                            }
                            // Study rewards show no money, so the money group is hidden on each
                            // step that has not already left the loop.
                            GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardMoney, false);
                        }

                        // Hides whichever reward icons were not filled.
                        for (; rewardIdx < mRewardSetAy[i].rewardObjAy.Length; rewardIdx++)
                        {
                            GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[rewardIdx], false);
                        }
                    }
                }
                break;
            case ECommSelUiMode.Work:
                for (int i = 0; i < mRewardSetAy.Length; i++)
                {
                    tempData = GFunction.GetWorkData((ushort)mSelectIdAy[i]);
                    if (tempData.aId == 0)
                    {
                        GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[0], false);
                        GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[1], false);
                        GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[2], false);
                    }
                    else
                    {
                        rewardIdx = 0;
                        // Money above 0 is shown with a plus sign and grouping, so 12500 becomes
                        // "+12,500" under a comma-grouping culture.
                        if (tempData.rewardMoney > 0)
                        {
                            GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardMoney, true);
                            mRewardSetAy[i].lblMoney.text = "+" + tempData.rewardMoney.ToString("#,0");
                        }
                        else
                        {
                            GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardMoney, false);
                        }

                        // Work shows only stat 7, read from element 6, using the same range
                        // thresholds as study.
                        if (tempData.rewardStPower[6] != 0)
                        {
                            GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[rewardIdx], true);
                            mRewardSetAy[i].imgRewardAy[rewardIdx].spriteName = GConst.STPOWER_PIC_NAME[7];
                            if (tempData.rewardStPower[6] < 0)
                            {
                                mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[0];
                            }
                            else if (tempData.rewardStPower[6] >= 6)
                            {
                                mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[3];
                            }
                            else if (tempData.rewardStPower[6] >= 3)
                            {
                                mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[2];
                            }
                            else
                            {
                                mRewardSetAy[i].imgAddRangeAy[rewardIdx].spriteName = GConst.ADDRANGE_PIC_NAME[1];
                            }
                            rewardIdx++;
                        }

                        for (; rewardIdx < mRewardSetAy[i].rewardObjAy.Length; rewardIdx++)
                        {
                            GameObjectUtil.SetGobjActive(mRewardSetAy[i].rewardObjAy[rewardIdx], false);
                        }
                    }
                }
                break;
        }
    }


    /// <summary>
    /// An aId that ChkStPower accepts, other than 7, updates only label aId - 1. Otherwise aId 0
    /// refreshes all six labels, and any other value does nothing.
    /// </summary>
    void DoShowStat(int aId)
    {
        if (GFunction.ChkStPower(aId) && aId != 7)
        {
            mLblStatAy[aId - 1].text = GFunction.GetPlayerStPower(aId).ToString();
        }
        else if (aId == 0)
        {
            for (int i = 1; i <= 6; i++)
            {
                mLblStatAy[i - 1].text = GFunction.GetPlayerStPower(i).ToString();
            }
        }
    }



    //-----------------------------------------------------------
    //按鈕事件
    //-----------------------------------------------------------
    void BtnCloseClick()
    {
        DoClose();
    }

    /// <summary>
    /// These fixed handlers exist because AddBtnEvent binds by method name. The names built with
    /// string.Format in OnLoadComplete must match them.
    /// </summary>
    void BtnSel1Click()
    {
        DoSelect(0);
    }

    void BtnSel2Click()
    {
        DoSelect(1);
    }

    void BtnSel3Click()
    {
        DoSelect(2);
    }

    void BtnNoSel1Click()
    {
        DoNoSelect(0);
    }

    void BtnNoSel2Click()
    {
        DoNoSelect(1);
    }

    void BtnNoSel3Click()
    {
        DoNoSelect(2);
    }


    /// <summary>
    /// Slot n's widgets live under grp{n}: btnSel{n}, btnNoSel{n}, grpReward1 to grpReward3 and
    /// grpMoney.
    /// </summary>
    protected override void OnLoadComplete()
    {
        // 按鈕設定
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");

        // 共用欄位
        mLblTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/lblTitle");

        string tempResName = string.Empty;
        string tempFuncName = string.Empty;
        for (int i = 0; i < mBtnSelAy.Length; i++)
        {
            mBtnSelAy[i] = new TOneButtonSet(true);
            tempResName = ResName + "/grp" + (i + 1).ToString() + "/btnSel" + (i + 1).ToString();
            tempFuncName = string.Format("BtnSel{0}Click", i + 1);
            mBtnSelAy[i].btnObj = GameObject.Find(tempResName);
            AddBtnEvent(tempResName, tempFuncName);
            mBtnSelAy[i].lblInfo = ComponentUtil.GetComponent<UILabel>(tempResName + "/lblInfo");
            mBtnSelAy[i].lblCost = ComponentUtil.GetComponent<UILabel>(tempResName + "/lblNum");
            mBtnSelAy[i].imgIcon = ComponentUtil.GetComponent<UISprite>(tempResName + "/imgIcon");

            mBtnNoSelAy[i] = new TOneButtonSet(true);
            tempResName = ResName + "/grp" + (i + 1).ToString() + "/btnNoSel" + (i + 1).ToString();
            tempFuncName = string.Format("BtnNoSel{0}Click", i + 1);
            mBtnNoSelAy[i].btnObj = GameObject.Find(tempResName);
            AddBtnEvent(tempResName, tempFuncName);
            mBtnNoSelAy[i].lblInfo = ComponentUtil.GetComponent<UILabel>(tempResName + "/lblInfo");
            mBtnNoSelAy[i].lblCost = ComponentUtil.GetComponent<UILabel>(tempResName + "/lblNum");
            mBtnNoSelAy[i].imgIcon = ComponentUtil.GetComponent<UISprite>(tempResName + "/imgIcon");
            mBtnNoSelAy[i].imgLockObj = GameObject.Find(tempResName + "/imgLock");

            mRewardSetAy[i] = new TRewardSet(true);
            for (int j = 0; j < mRewardSetAy[i].rewardObjAy.Length; j++)
            {
                tempResName = ResName + "/grp" + (i + 1).ToString() + "/grpReward" + (j + 1).ToString();
                mRewardSetAy[i].rewardObjAy[j] = GameObject.Find(tempResName);
                mRewardSetAy[i].imgRewardAy[j] = ComponentUtil.GetComponent<UISprite>(tempResName + "/imgReward");
                mRewardSetAy[i].imgAddRangeAy[j] = ComponentUtil.GetComponent<UISprite>(tempResName + "/imgAddRange");
            }
            mRewardSetAy[i].rewardMoney = GameObject.Find(ResName + "/grp" + (i + 1).ToString() + "/grpMoney");
            mRewardSetAy[i].lblMoney = ComponentUtil.GetComponent<UILabel>(ResName + "/grp" + (i + 1).ToString() + "/grpMoney/LabelCoin");
        }

        // Stat labels are suffixed 0 to 5, so element i maps to path grpStat + i.
        tempResName = ResName + "/grpStat/grpStat";
        for (int i = 0; i < mLblStatAy.Length; i++)
        {
            mLblStatAy[i] = ComponentUtil.GetComponent<UILabel>(tempResName + i.ToString());
        }
    }


    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // The order matters: the ids must be loaded by SetUpByUiMode before DoShowReward reads
            // them.
            mIsLocked = false;
            SetUpByUiMode(mNowUiMode, mNowGroup);
            DoShowReward();
            DoShowStat(0);
            // Starts the study/work guide until that guide's mission is cleared.
            if (!GMissionMgr.ChkMissionClear(ENewbieGuide.StudyWork))
            {
                MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.StudyWork);
            }
        }
        else
        {
            // Closing the panel refreshes the sign board.
            GData.RefreshSignBoard();
        }
    }


    /// <summary>
    /// 外部打開
    /// </summary>
    public void OpenUi(ECommSelUiMode uiMode, int praValue)
    {
        // Both values are stored before Show because OnShow rebuilds the panel from them.
        mNowUiMode = uiMode;
        mNowGroup = praValue;
        Show(true);
    }


    /// <summary>
    /// Does nothing while hidden, because the next OnShow rebuilds everything.
    /// </summary>
    public void UpdateUi()
    {
        if (Visible)
        {
            DoUpdateUi();
        }
    }


    /// <summary>
    /// Updates the stat labels, then recomputes which button of each slot is shown.
    /// </summary>
    public void UpdateStat(int aId)
    {
        if (Visible)
        {
            DoShowStat(aId);
            DoUpdateUi();
        }
    }


    /// <summary>
    /// Write-only. While true, both selection and non-selection clicks return at once; each show
    /// resets it to false.
    /// </summary>
    public bool IsLocked
    {
        set
        {
            mIsLocked = value;
        }
    }
}
