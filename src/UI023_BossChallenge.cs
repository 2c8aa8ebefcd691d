/*
 * Shows a list of bosses with a countdown for each, and lets the player fight them or ask for
 * help, talking to the server through Com_Socket. Boss records are queued with AddBossData, then
 * CreateList makes the next OnShow build the rows through UpdateList. Entry 0 goes into the fixed
 * own-boss panel when it belongs to the current player; every other entry gets a copy of the
 * BossModel template. mBossDataList, mCDLabelList and mSecs share indices, while mFBossList is one
 * lower when the own-boss panel takes index 0. A fight sends the chosen boss, UpdateFightRes
 * stores the outcome, and the next OnShow(true) without a rebuild applies it.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtocolBuffer.Club.Battle;

public class UI023_BossChallenge : UISingleton<UI023_BossChallenge>
{
    bool mIsCreate = false;
    byte mAsked = 0;//1表示已经求助过了
    /// <summary>
    /// Index into mBossDataList of the boss last sent to FightBoss; OnShow uses it to decide which
    /// row receives the stored fight result.
    /// </summary>
    int mCurFightIdx = 0;
    uint mScore = 0;
    /// <summary>
    /// mNowHP and mNowScore are only written by UpdateFightRes and only read by the non-rebuild
    /// branch of OnShow.
    /// </summary>
    uint mNowHP = 0;
    uint mNowScore = 0;
    /// <summary>
    /// Remaining seconds per boss, indexed like mBossDataList and counted down once per second by
    /// CD.
    /// </summary>
    ushort[] mSecs;
    string mDefaultTime = "00：00：00";
    GameObject mMyBossObj;
    GameObject mAskBtn;
    GameObject mFightBtn;
    GameObject mFailObj;
    GameObject mBossModel;
    GameObject mContainer;
    UIFilledSprite mFSprite;
    UILabel mScorelbl;
    /// <summary>
    /// Slots are filled from L0..L4 of the own-boss panel: 0 name, 1 level, 2 countdown, 3 current
    /// HP, 4 max HP.
    /// </summary>
    UILabel[] mMylbl = new UILabel[5];
    /// <summary>
    /// Filled in data order, so CD can use the same index i for the label, mSecs and mBossDataList.
    /// </summary>
    List<UILabel> mCDLabelList = new List<UILabel>();
    List<TBossData> mBossDataList = new List<TBossData>();
    List<GameObject> mFBossList = new List<GameObject>();

    public byte Asked { get { return mAsked; } set { mAsked = value; } }
    public uint Score { get { return mScore; } set { mScore = value; } }
    public int BossNum { get { return mBossDataList.Count; } }

    void UpdateList()
    {
        // Rows from an earlier build are destroyed first, so calling this again does not stack
        // duplicate rows in the container.
        foreach (GameObject go in mFBossList) Destroy(go);
        mFBossList.Clear();
        mCDLabelList.Clear();
        GameObjectUtil.SetGobjActive(mMyBossObj, false);
        // "#,0" adds group separators and keeps at least one digit, so 1234567 becomes "1,234,567"
        // and 0 becomes "0".
        mScorelbl.text = Score.ToString("#,0");
        if (mBossDataList.Count > 0)
        {
            mSecs = new ushort[mBossDataList.Count];
            for (int i = 0; i < mBossDataList.Count; i++)
            {
                // Only index 0 can use the own-boss panel; the player's boss at any other index is
                // drawn as a normal row.
                if (i == 0 && mBossDataList[i].PlayerID == GData.mRolePlId)
                {
                    GameObjectUtil.SetGobjActive(mMyBossObj, true);
                    SetAskBtn();
                    SetMyBossInfo();
                    mCDLabelList.Add(mMylbl[2]);
                }
                else
                {
                    GameObject go = Instantiate(mBossModel) as GameObject;
                    go.transform.parent = mContainer.gameObject.transform;
                    go.transform.localScale = Vector3.one;
                    // Rows are 130 units apart from y = -192, skipping the own-boss slot; with an
                    // own boss, data index 3 lands at -192 - 2*130 = -452.
                    if (mBossDataList[0].PlayerID == GData.mRolePlId) go.transform.localPosition = new Vector3(0, -192 - (i - 1) * 130, 0);
                    else go.transform.localPosition = new Vector3(0, -192 - i * 130, 0);
                    SetBossInfo(go, i);
                    mFBossList.Add(go);
                }
                mSecs[i] = mBossDataList[i].RemainSecs;
                // The IsInvoking guard keeps a single one-second schedule even though this runs
                // once per boss; the first tick fires immediately.
                if (!IsInvoking("CD")) InvokeRepeating("CD", 0, 1);
            }
        }
        else GameObjectUtil.SetGobjActive(mMyBossObj, false);
    }

    void SetAskBtn()
    {
        if (Asked == 0) GameObjectUtil.SetGobjActive(mAskBtn, true);
        else GameObjectUtil.SetGobjActive(mAskBtn, false);
    }

    void SetMyBossInfo()
    {
        uint mNowHp = mBossDataList[0].BossNowHP;
        uint mMaxHp = mBossDataList[0].BossMaxHP;
        mFSprite.fillAmount = (float)mNowHp / mMaxHp;
        mMylbl[0].text = GCardSys.GetCardName(mBossDataList[0].BossID);
        mMylbl[1].text = mBossDataList[0].BossLV.ToString();
        mMylbl[3].text = mNowHp.ToString();
        mMylbl[4].text = mMaxHp.ToString();
        // Runs after SetAskBtn, so an expired own boss also hides the ask button whatever Asked
        // holds.
        if (mBossDataList[0].RemainSecs == 0)
        {
            GameObjectUtil.SetGobjActive(mFailObj, true);
            GameObjectUtil.SetGobjActive(mFightBtn, false);
            GameObjectUtil.SetGobjActive(mAskBtn, false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mFailObj, false);
            GameObjectUtil.SetGobjActive(mFightBtn, true);
        }
    }

    void SetBossInfo(GameObject go, int idx)
    {
        uint mNowHp = mBossDataList[idx].BossNowHP;
        uint mMaxHp = mBossDataList[idx].BossMaxHP;
        GameObjectUtil.FindChildGameObjectByName(go, "FBar").GetComponent<UIFilledSprite>().fillAmount = (float)mNowHp / mMaxHp;
        GameObjectUtil.FindChildGameObjectByName(go, "LName").GetComponent<UILabel>().text = GCardSys.GetCardName(mBossDataList[idx].BossID);
        GameObjectUtil.FindChildGameObjectByName(go, "LLV").GetComponent<UILabel>().text = mBossDataList[idx].BossLV.ToString();
        GameObjectUtil.FindChildGameObjectByName(go, "LNow").GetComponent<UILabel>().text = mNowHp.ToString();
        GameObjectUtil.FindChildGameObjectByName(go, "LMax").GetComponent<UILabel>().text = mMaxHp.ToString();
        GameObjectUtil.FindChildGameObjectByName(go, "LFName").GetComponent<UILabel>().text = GFunction.GetPlayerNameFromCache(mBossDataList[idx].PlayerID);
        // S1 is shown only for a row whose time has already run out.
        if (mBossDataList[idx].RemainSecs > 0) GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, "S1"), false);
        else GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, "S1"), true);
        mCDLabelList.Add(GameObjectUtil.FindChildGameObjectByName(go, "LTime").GetComponent<UILabel>());

        GameObject btn = GameObjectUtil.FindChildGameObjectByName(go, "BFight");
        // The fight button is renamed to its data index so B_FightOtherBoss can recover the boss
        // from the clicked object, and CD can find it by that name.
        btn.name = idx.ToString();
        AddBtnEvent(btn, "B_FightOtherBoss");
    }

    void CD()
    {
        for (int i = 0; i < mBossDataList.Count; i++)
        {
            // The label shows the value before it is decremented: 3 seconds displays 3, 2, 1 on
            // successive ticks, then the default text.
            if (mSecs[i] > 0)
            {
                mCDLabelList[i].text = GFunction.GetFullTime(mSecs[i]);
                mSecs[i]--;
            }
            else
            {
                // Comparing first avoids rewriting the label on every tick after the timer has
                // reached zero.
                if (!mCDLabelList[i].text.Equals(mDefaultTime)) mCDLabelList[i].text = mDefaultTime;
                if (i == 0 && mBossDataList[0].PlayerID == GData.mRolePlId)
                {
                    GameObjectUtil.SetGobjActive(mFailObj, true);
                    GameObjectUtil.SetGobjActive(mFightBtn, false);
                    GameObjectUtil.SetGobjActive(mAskBtn, false);
                }
                else
                {
                    // Data index i maps to row i - 1 when the own-boss panel holds index 0; the
                    // child named i is that row's fight button, renamed in SetBossInfo.
                    if (mBossDataList[0].PlayerID == GData.mRolePlId)
                    {
                        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mFBossList[i - 1], "S1"), true);
                        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mFBossList[i - 1], i.ToString()), false);
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mFBossList[i], "S1"), true);
                        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mFBossList[i], i.ToString()), false);
                    }
                }
            }
        }
    }

    void FightBoss(byte idx)
    {
        // With no own boss in slot 0 the index is raised by one, so the pushed number counts
        // positions as if slot 0 were always the own boss: idx 2 pushes 3 here, but 2 otherwise.
        if (mBossDataList[0].PlayerID != GData.mRolePlId) MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(idx + 1));
        else MonoSingleton<Com_Socket>.Inst.Push<byte>(idx);
        MonoSingleton<Com_Socket>.Inst.Push<uint>(mBossDataList[idx].PlayerID);
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mBossDataList[idx].BossID);
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mBossDataList[idx].BossSN);
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 11);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
    }

    void DestroyUI()
    {
        // The timer is stopped before the lists are cleared, since CD indexes mSecs and
        // mCDLabelList by the data count.
        if (IsInvoking("CD")) CancelInvoke("CD");
        foreach (GameObject go in mFBossList) Destroy(go);
        mFBossList.Clear();
        mCDLabelList.Clear();
        mBossDataList.Clear();
        MonoSingleton<UI023_BossChallenge>.DestroyInst();
    }

    void B_CloseUI()
    {
        MonoSingleton<UI023_BossExplore>.Inst.Show(true);
        Show(false);
        DestroyUI();
    }

    void B_ToMain()
    {
        MonoSingleton<UI001_Main>.Inst.Show(true);
        MonoSingleton<UI023_BossExplore>.DestroyInst();
        Show(false);
        DestroyUI();
    }

    void B_AskForHelp()
    {
        // Asked is set before the message box, so SetAskBtn, when the box invokes it, finds Asked
        // at 1 and hides the button.
        Asked = 1;
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 13);
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10045), SetAskBtn);
    }

    void B_FightMyBoss()
    {
        // Fighting the own boss needs at least 10 energy and another player's boss needs 5; below
        // that the energy window opens instead.
        if (GData.mRoleData.CurAct < 10)
            MonoSingleton<UI011_Energy>.Inst.OpUI(1);//活力药水
        else
        {
            mCurFightIdx = 0;
            FightBoss(0);
        }
    }

    void B_FightOtherBoss(GameObject go)
    {
        if (GData.mRoleData.CurAct < 5)
            MonoSingleton<UI011_Energy>.Inst.OpUI(1);//活力药水
        else
        {
            byte idx = 0;
            // A name that is not a number, such as a button still called "BFight", is ignored.
            if (byte.TryParse(go.name, out idx))
            {
                mCurFightIdx = idx;
                FightBoss(idx);
            }
        }
    }

    void B_Confirm()
    {
        // Stops the countdown and empties the data before asking for a new list, leaving the old
        // rows on screen until a later CreateList rebuilds them.
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 12);
        if (IsInvoking("CD")) CancelInvoke("CD");
        mBossDataList.Clear();
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 10);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 10);
    }

    protected override void OnLoadComplete()
    {
        // Builds the paths L0 to L4 under List/G0, matching the mMylbl slot order.
        for (int i = 0; i < mMylbl.Length; i++) mMylbl[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/List/G0/L" + i);
        mMyBossObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "G0");
        mAskBtn = GameObjectUtil.FindChildGameObjectByName(mMyBossObj, "BAsk");
        mFightBtn = GameObjectUtil.FindChildGameObjectByName(mMyBossObj, "BFight");
        mFailObj = GameObjectUtil.FindChildGameObjectByName(mMyBossObj, "Fail");
        mBossModel = GameObjectUtil.FindChildGameObjectByName(gameObject, "BossModel");
        mContainer = GameObjectUtil.FindChildGameObjectByName(gameObject, "List");
        mFSprite = ComponentUtil.GetComponent<UIFilledSprite>(ResName + "/List/G0/F0");
        mScorelbl = ComponentUtil.GetComponent<UILabel>(ResName + "/List/L0");
        AddBtnEvent(ResName + "/B0", "B_CloseUI");
        AddBtnEvent(ResName + "/B1", "B_ToMain");
        AddBtnEvent(mAskBtn, "B_AskForHelp");
        AddBtnEvent(mFightBtn, "B_FightMyBoss");
        AddBtnEvent(GameObjectUtil.FindChildGameObjectByName(mFailObj, "BConfirm"), "B_Confirm");
    }

    protected override void OnShow(bool show)
    {
        // mIsCreate is set only by CreateList and cleared after one rebuild, so later shows take
        // the other branch and apply the latest fight result instead.
        if (show && mIsCreate)
        {
            UpdateList();
            mIsCreate = false;
        }
        else if (show)
        {
            // The score label now shows the score from the last fight result rather than Score.
            mScorelbl.text = mNowScore.ToString("#,0");
            if (mBossDataList.Count > 0)
            {
                if (mBossDataList[0].PlayerID == GData.mRolePlId && mCurFightIdx == 0)
                {
                    mMylbl[3].text = mNowHP.ToString();
                    mFSprite.fillAmount = (float)mNowHP / mBossDataList[0].BossMaxHP;
                    // mNowHP is unsigned, so this holds only when it is exactly zero.
                    if (mNowHP <= 0)
                    {
                        GameObjectUtil.SetGobjActive(mMyBossObj, false);
                        mCDLabelList.RemoveAt(mCurFightIdx);
                        mBossDataList.RemoveAt(mCurFightIdx);
                        // Shifts the remaining seconds down by one to keep mSecs aligned with the
                        // shortened lists; the array keeps its length and CD reads only as many
                        // entries as remain in the data.
                        System.Array.Copy(mSecs, mCurFightIdx + 1, mSecs, mCurFightIdx, mSecs.Length - mCurFightIdx - 1);
                        // Friend fight buttons were named by data index starting at 1; each drops
                        // by one to match the data that just shifted down.
                        for (int i = 0; i < mFBossList.Count; i++) GameObjectUtil.FindChildGameObjectByName(mFBossList[i], (i + 1).ToString()).name = i.ToString();
                    }
                }
                else
                {
                    // k is the row in mFBossList for the fought boss, one below mCurFightIdx when
                    // the own-boss panel occupies index 0.
                    int k = mCurFightIdx;
                    if (mBossDataList[0].PlayerID == GData.mRolePlId) --k;
                    if (mNowHP <= 0)
                    {
                        // Every fight button is first reset to "BFight" so the renaming loop below
                        // can find each one by that single name after rows shift.
                        for (int i = 0; i < mFBossList.Count; i++)
                        {
                            if (mBossDataList[0].PlayerID == GData.mRolePlId) GameObjectUtil.FindChildGameObjectByName(mFBossList[i], (i + 1).ToString()).name = "BFight";
                            else GameObjectUtil.FindChildGameObjectByName(mFBossList[i], i.ToString()).name = "BFight";
                        }
                        // The row is destroyed by row index k while the data and countdown entries
                        // are removed by data index mCurFightIdx, keeping the two numberings in
                        // step.
                        Destroy(mFBossList[k]);
                        mFBossList.RemoveAt(k);
                        mCDLabelList.RemoveAt(mCurFightIdx);
                        mBossDataList.RemoveAt(mCurFightIdx);
                        System.Array.Copy(mSecs, mCurFightIdx + 1, mSecs, mCurFightIdx, mSecs.Length - mCurFightIdx - 1);

                        // Remaining rows are packed upward at 130-unit steps and their buttons get
                        // the new data index, plus one when the own boss still holds index 0.
                        for (int i = 0; i < mFBossList.Count; i++)
                        {
                            mFBossList[i].transform.localPosition = new Vector3(0, -192 - i * 130, 0);
                            if (mBossDataList[0].PlayerID == GData.mRolePlId) GameObjectUtil.FindChildGameObjectByName(mFBossList[i], "BFight").name = (i + 1).ToString();
                            else GameObjectUtil.FindChildGameObjectByName(mFBossList[i], "BFight").name = i.ToString();
                        }
                    }
                    else
                    {
                        // A surviving boss only has its HP label and bar updated, using the max HP
                        // of the same data entry.
                        GameObjectUtil.FindChildGameObjectByName(mFBossList[k], "LNow").GetComponent<UILabel>().text = mNowHP.ToString();
                        GameObjectUtil.FindChildGameObjectByName(mFBossList[k], "FBar").GetComponent<UIFilledSprite>().fillAmount = (float)mNowHP / mBossDataList[mCurFightIdx].BossMaxHP;
                    }
                }
            }
        }
    }

    public void AddBossData(TBossData data) { mBossDataList.Add(data); }
    /// <summary>
    /// Setting mIsCreate before Show makes OnShow rebuild the rows from the queued data.
    /// </summary>
    public void CreateList() { mIsCreate = true; Show(mIsCreate); }
    /// <summary>
    /// Only clears local data and requests the list again; the rows are rebuilt once data is added
    /// and CreateList is called.
    /// </summary>
    public void RefreshList()
    {
        if (IsInvoking("CD")) CancelInvoke("CD");
        mBossDataList.Clear();
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 10);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 10);
    }
    public void UpdateFightRes(uint nowhp, uint score)
    {
        mNowHP = nowhp;
        mNowScore = score;
    }
    public void UpdateFriendName(uint plId)
    {
        int j = 0;
        for (int i = 0; i < mFBossList.Count; i++)
        {
            // Row i belongs to data index i + 1 when the own boss holds index 0; only the first
            // row whose player matches is renamed.
            if (mBossDataList[0].PlayerID == GData.mRolePlId) j = i + 1;
            else j = i;
            if (plId == mBossDataList[j].PlayerID)
            {
                GameObjectUtil.FindChildGameObjectByName(mFBossList[i], "LFName").GetComponent<UILabel>().text = GFunction.GetPlayerNameFromCache(plId);
                break;
            }
        }//更新玩家姓名
    }
}
