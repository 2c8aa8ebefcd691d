using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PK duel screen. The menu asks for the opponent list (16,21) and the reply shows this screen.
/// Pages: the server's opponents (GData.mPkRoleList), friends and guild members
/// (mFriendsPKRoleList), and the rewards of the PKReward table bought with win times. A fight
/// (16,24) plays as a battle (7,1); the battle's result step calls ShowPKMessage and shows this
/// screen again.
/// </summary>
public class UI023_PK : UISingleton<UI023_PK>
{
    private enum EPage
    {
        Enemy,
        Friend,
        Reward
    };

    /// <summary>
    /// One opponent row; rows past item_0 are clones placed ROLE_ROW_GAP lower each.
    /// </summary>
    private struct TRoleItem
    {
        public GameObject gObj;
        public UILabel lblName;
        public UILabel lblPower;
        public UITexture imgHead;
    }

    /// <summary>
    /// One reward row with up to three rewards (TPKRewardData kind1..kind3).
    /// </summary>
    private struct TRewardItem
    {
        public GameObject gObj;
        public UILabel lblCost;
        public GameObject[] rewardObjAy;
        public UIButton btnGet;
    }

    private const float ROLE_ROW_GAP = 120.0f;
    private const float REWARD_ROW_GAP = 130.0f;
    /// <summary>
    /// Item index of the opponent-list refresh in the shop's price (14,13) and buy (14,14)
    /// messages; the price comes back through BuyPkRefresh.
    /// </summary>
    private const ushort ITEM_PK_REFRESH = 10;
    /// <summary>
    /// CommonStr: "refresh the opponents for {0} gems?".
    /// </summary>
    private const int STR_BUY_REFRESH = 35101;

    /// <summary>
    /// Friends and guild members as duel opponents, in list order; GData.mNowPkFriendIdx indexes
    /// it while such a fight plays. idx is 0 for them.
    /// </summary>
    public List<TPKRoleData> mFriendsPKRoleList = new List<TPKRoleData>();

    private EPage mPage = EPage.Enemy;
    private uint mRefreshPrice = 0;

    private UILabel mLblPkTimes;
    private UILabel mLblWinTimes;
    private UILabel mLblRefreshTime;
    private GameObject mGrpList;
    private GameObject mGrpReward;
    private UIDraggablePanel mPanList;
    private UIDraggablePanel mPanReward;
    private List<TRoleItem> mRoleItemList = new List<TRoleItem>();
    private List<TRewardItem> mRewardItemList = new List<TRewardItem>();
    /// <summary>
    /// Reward ids in row order, as the reward page shows them.
    /// </summary>
    private List<ushort> mRewardIdList = new List<ushort>();

    private GameObject mPanResult;
    private UILabel mLblResult;
    private UILabel mLblSelfPower;
    private UILabel mLblEnemyPower;
    private UILabel mLblAddWinTimes;
    private UILabel mLblResultWinTimes;
    /// <summary>
    /// The last fight's result, kept until the player closes it, since it arrives while the battle
    /// screen covers this one.
    /// </summary>
    private bool mIsShowResult = false;
    private byte mResultIsWin;
    private ushort mResultSelfPower;
    private ushort mResultEnemyPower;
    private ushort mResultAddWinTimes;
    private ushort mResultWinTimes;

    private List<TPKRoleData> GetRoleList()
    {
        if (mPage == EPage.Friend)
        {
            return mFriendsPKRoleList;
        }
        return GData.mPkRoleList;
    }

    /// <summary>
    /// Seconds left until the opponent list can be refreshed for free.
    /// </summary>
    private uint GetRefreshRemainSec()
    {
        double nowSec = GFunction.GetRealTimeTotalSecs();
        if (GData.mPkRefreshTime > nowSec)
        {
            return (uint)(GData.mPkRefreshTime - nowSec);
        }
        return 0;
    }

    private TRoleItem GetRoleItem(int idx)
    {
        while (mRoleItemList.Count <= idx)
        {
            int i = mRoleItemList.Count;
            TRoleItem item = new TRoleItem();
            // BtnFightClick reads the row index from the button name.
            item.gObj = GameObjectUtil.CloneListRow(mRoleItemList[0].gObj, i, ROLE_ROW_GAP, "btnFight");
            item.lblName = GameObjectUtil.FindChildGameObjectByName(item.gObj, "lblName").GetComponent<UILabel>();
            item.lblPower = GameObjectUtil.FindChildGameObjectByName(item.gObj, "lblPower").GetComponent<UILabel>();
            item.imgHead = GameObjectUtil.FindChildGameObjectByName(item.gObj, "imgHead").GetComponent<UITexture>();
            mRoleItemList.Add(item);
        }
        return mRoleItemList[idx];
    }

    private TRewardItem GetRewardItem(int idx)
    {
        while (mRewardItemList.Count <= idx)
        {
            int i = mRewardItemList.Count;
            TRewardItem item = new TRewardItem();
            item.gObj = GameObjectUtil.CloneListRow(mRewardItemList[0].gObj, i, REWARD_ROW_GAP, "btnGet");
            item.btnGet = GameObjectUtil.FindChildGameObjectByName(item.gObj, "btnGet_" + i.ToString()).GetComponent<UIButton>();
            item.lblCost = GameObjectUtil.FindChildGameObjectByName(item.gObj, "lblCost").GetComponent<UILabel>();
            item.rewardObjAy = new GameObject[3];
            for (int j = 0; j < item.rewardObjAy.Length; j++)
            {
                item.rewardObjAy[j] = GameObjectUtil.FindChildGameObjectByName(item.gObj, "reward_" + j.ToString());
            }
            mRewardItemList.Add(item);
        }
        return mRewardItemList[idx];
    }

    private void ShowInfo()
    {
        mLblPkTimes.text = GData.mPkTimes.ToString() + "/" + GConst.PKTIMES_LIMIT.ToString();
        mLblWinTimes.text = GData.mPkWinTimes.ToString();
        ShowRefreshTime();
    }

    /// <summary>
    /// Repeats every second while the screen shows.
    /// </summary>
    private void ShowRefreshTime()
    {
        uint remainSec = GetRefreshRemainSec();
        if (remainSec > 0)
        {
            mLblRefreshTime.text = GFunction.GetSimpleTime(remainSec);
        }
        else
        {
            mLblRefreshTime.text = string.Empty;
        }
    }

    private void ShowRoleList()
    {
        List<TPKRoleData> roleList = GetRoleList();
        int i = 0;
        for (; i < roleList.Count; i++)
        {
            TRoleItem item = GetRoleItem(i);
            GameObjectUtil.SetGobjActive(item.gObj, true);
            item.lblName.text = GFunction.GetPlayerNameFromCache(roleList[i].id);
            // Friends carry no power; their power stays 0 and is not shown.
            if (roleList[i].power != 0)
            {
                item.lblPower.text = GFunction.GetCommStr(20126) + "：" + roleList[i].power.ToString();
            }
            else
            {
                item.lblPower.text = string.Empty;
            }
            GCardSys.SetHeadTex(item.imgHead, roleList[i].plid, (byte)roleList[i].pllv);
        }
        for (; i < mRoleItemList.Count; i++)
        {
            GameObjectUtil.SetGobjActive(mRoleItemList[i].gObj, false);
        }
        mPanList.ResetPosition();
    }

    private void ShowRewardList()
    {
        mRewardIdList.Clear();
        foreach (ushort id in GData.mPkRewardDataDic.Keys)
        {
            mRewardIdList.Add(id);
        }
        mRewardIdList.Sort();

        int i = 0;
        for (; i < mRewardIdList.Count; i++)
        {
            TPKRewardData rewardData = GFunction.GetPkRewardData(mRewardIdList[i]);
            TRewardItem item = GetRewardItem(i);
            GameObjectUtil.SetGobjActive(item.gObj, true);
            item.lblCost.text = rewardData.cost.ToString();
            GFunction.SetReward(item.rewardObjAy[0], rewardData.kind1, rewardData.pra1, rewardData.pra2);
            GFunction.SetReward(item.rewardObjAy[1], rewardData.kind2, rewardData.pra3, rewardData.pra4);
            GFunction.SetReward(item.rewardObjAy[2], rewardData.kind3, rewardData.pra5, rewardData.pra6);
            item.btnGet.isEnabled = (GData.mPkWinTimes >= rewardData.cost);
        }
        for (; i < mRewardItemList.Count; i++)
        {
            GameObjectUtil.SetGobjActive(mRewardItemList[i].gObj, false);
        }
        mPanReward.ResetPosition();
    }

    private void ShowPage()
    {
        GameObjectUtil.SetGobjActive(mGrpList, mPage != EPage.Reward);
        GameObjectUtil.SetGobjActive(mGrpReward, mPage == EPage.Reward);
        if (mPage == EPage.Reward)
        {
            ShowRewardList();
        }
        else
        {
            ShowRoleList();
        }
    }

    private void ShowResult()
    {
        GameObjectUtil.SetGobjActive(mPanResult, mIsShowResult);
        if (!mIsShowResult)
        {
            return;
        }
        if (mResultIsWin == 1)
        {
            mLblResult.text = GFunction.GetCommStr(20100);
        }
        else
        {
            mLblResult.text = GFunction.GetCommStr(20101);
        }
        mLblSelfPower.text = mResultSelfPower.ToString();
        mLblEnemyPower.text = mResultEnemyPower.ToString();
        mLblAddWinTimes.text = "+" + mResultAddWinTimes.ToString();
        mLblResultWinTimes.text = mResultWinTimes.ToString();
    }

    /// <summary>
    /// Friends first (the friend array is read from index 1), then guild members who are not
    /// friends; the player is left out.
    /// </summary>
    private void BuildFriendsList()
    {
        mFriendsPKRoleList.Clear();
        List<uint> idList = new List<uint>();
        TPKRoleData roleData;

        if (GData.mIsEverGetFriendList)
        {
            for (int i = 1; i < GData.mFriendListAy.Length; i++)
            {
                if (GData.mFriendListAy[i].plId != 0 && !idList.Contains(GData.mFriendListAy[i].plId))
                {
                    roleData = new TPKRoleData(true);
                    roleData.id = GData.mFriendListAy[i].plId;
                    roleData.plid = GData.mFriendListAy[i].plPic;
                    roleData.pllv = GData.mFriendListAy[i].plPicLv;
                    mFriendsPKRoleList.Add(roleData);
                    idList.Add(roleData.id);
                }
            }
        }

        if (GData.mGuildID != 0)
        {
            for (int i = 0; i < GData.mGuildMemberList.Count; i++)
            {
                TFriendClientData member = GData.mGuildMemberList[i].commonData;
                if (member.plId != 0 && member.plId != GData.mRolePlId && !idList.Contains(member.plId))
                {
                    roleData = new TPKRoleData(true);
                    roleData.id = member.plId;
                    roleData.plid = member.plPic;
                    roleData.pllv = member.plPicLv;
                    mFriendsPKRoleList.Add(roleData);
                    idList.Add(roleData.id);
                }
            }
        }
    }

    private void DoBuyPkRefresh()
    {
        if (mRefreshPrice > GData.mRoleData.Gem)
        {
            GFunction.ShowMessageBox((ushort)102);
            return;
        }
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(ITEM_PK_REFRESH);
        MonoSingleton<Com_Socket>.Inst.Push<uint>(mRefreshPrice);
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 14);
    }

    #region UI事件

    private void BtnCloseClick()
    {
        Show(false);
        MonoSingleton<UI001_Menu>.Inst.OpenMenu(0);
        MonoSingleton<UI023_PK>.DestroyInst();
    }

    private void BtnMainClick()
    {
        Show(false);
        MonoSingleton<UI001_Main>.Inst.Show(true);
        MonoSingleton<UI023_PK>.DestroyInst();
    }

    private void BtnEnemyClick()
    {
        mPage = EPage.Enemy;
        ShowPage();
    }

    /// <summary>
    /// Asks for the friend and guild member lists the first time; their replies call
    /// RefreshFriendsPK while this screen shows.
    /// </summary>
    private void BtnFriendClick()
    {
        mPage = EPage.Friend;
        if (!GData.mIsEverGetFriendList)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg(15, 5);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(15, 5);
        }
        if (GData.mGuildID != 0 && GData.mGuildMemberList.Count <= 0)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg(18, 45);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 45);
        }
        BuildFriendsList();
        ShowPage();
    }

    private void BtnRewardClick()
    {
        mPage = EPage.Reward;
        ShowPage();
    }

    /// <summary>
    /// Free once the refresh time has passed; before that the refresh is bought, its price asked
    /// first (BuyPkRefresh).
    /// </summary>
    private void BtnRefreshClick()
    {
        if (GetRefreshRemainSec() == 0)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg(16, 21);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 21);
        }
        else
        {
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(ITEM_PK_REFRESH);
            MonoSingleton<Com_Socket>.Inst.SendMsg(14, 13);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 13);
        }
    }

    /// <summary>
    /// Buttons are "btnFight_" + row. The request carries the list version, the opponent's list
    /// idx (0 for a friend) and the opponent's id; the battle report (7,1) answers it.
    /// </summary>
    private void BtnFightClick(GameObject gObj)
    {
        if (GData.mPkTimes <= 0)
        {
            MonoSingleton<UI011_Energy>.Inst.OpUI((int)UI011_Energy.EType.PVP);
            return;
        }

        string[] strAy = gObj.name.Split('_');
        int idx;
        List<TPKRoleData> roleList = GetRoleList();
        if (strAy.Length < 2 || !int.TryParse(strAy[1], out idx) || idx < 0 || idx >= roleList.Count)
        {
            return;
        }

        TPKRoleData roleData = roleList[idx];
        if (mPage == EPage.Friend)
        {
            GData.mNowPKRoleIdx = 0;
            GData.mNowPkFriendIdx = idx;
        }
        else
        {
            GData.mNowPKRoleIdx = roleData.idx;
            GData.mNowPkFriendIdx = -1;
        }

        MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mPkDataVer);
        MonoSingleton<Com_Socket>.Inst.Push<byte>(roleData.idx);
        MonoSingleton<Com_Socket>.Inst.Push<uint>(roleData.id);
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 24);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
    }

    /// <summary>
    /// Buttons are "btnGet_" + row. The reply (16,23) lists the rewards; the win times come down by
    /// the cost through the stat update.
    /// </summary>
    private void BtnGetClick(GameObject gObj)
    {
        string[] strAy = gObj.name.Split('_');
        int idx;
        if (strAy.Length < 2 || !int.TryParse(strAy[1], out idx) || idx < 0 || idx >= mRewardIdList.Count)
        {
            return;
        }

        TPKRewardData rewardData = GFunction.GetPkRewardData(mRewardIdList[idx]);
        if (rewardData.id == 0 || GData.mPkWinTimes < rewardData.cost)
        {
            return;
        }

        // Card rewards each need a free bag slot.
        int cardNum = 0;
        byte[] kindAy = new byte[] { rewardData.kind1, rewardData.kind2, rewardData.kind3 };
        for (int i = 0; i < kindAy.Length; i++)
        {
            if (kindAy[i] == (byte)ERewardKind.RankCard || kindAy[i] == (byte)ERewardKind.NormalCard)
            {
                cardNum++;
            }
        }
        if (cardNum > 0 && !GFunction.ChkBagHasSpace(cardNum))
        {
            return;
        }

        MonoSingleton<Com_Socket>.Inst.Push<ushort>(rewardData.id);
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 22);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 23);
    }

    private void BtnResultOkClick()
    {
        mIsShowResult = false;
        ShowResult();
    }

    #endregion

    protected override void OnLoadComplete()
    {
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");
        AddBtnEvent(ResName + "/grpTab/btnEnemy", "BtnEnemyClick");
        AddBtnEvent(ResName + "/grpTab/btnFriend", "BtnFriendClick");
        AddBtnEvent(ResName + "/grpTab/btnReward", "BtnRewardClick");

        string path = ResName + "/grpInfo";
        mLblPkTimes = ComponentUtil.GetComponent<UILabel>(path + "/lblPkTimes");
        mLblWinTimes = ComponentUtil.GetComponent<UILabel>(path + "/lblWinTimes");
        mLblRefreshTime = ComponentUtil.GetComponent<UILabel>(path + "/lblRefreshTime");
        AddBtnEvent(path + "/btnRefresh", "BtnRefreshClick");

        // Row 0 of each list is in the layout; the other rows are cloned from it when needed.
        mGrpList = GameObject.Find(ResName + "/grpList");
        mPanList = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/grpList/panList");
        path = ResName + "/grpList/panList/item_0";
        TRoleItem roleItem = new TRoleItem();
        roleItem.gObj = GameObject.Find(path);
        roleItem.lblName = ComponentUtil.GetComponent<UILabel>(path + "/lblName");
        roleItem.lblPower = ComponentUtil.GetComponent<UILabel>(path + "/lblPower");
        roleItem.imgHead = ComponentUtil.GetComponent<UITexture>(path + "/imgHead");
        AddBtnEvent(path + "/btnFight_0", "BtnFightClick");
        mRoleItemList.Add(roleItem);

        mGrpReward = GameObject.Find(ResName + "/grpReward");
        mPanReward = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/grpReward/panList");
        path = ResName + "/grpReward/panList/item_0";
        TRewardItem rewardItem = new TRewardItem();
        rewardItem.gObj = GameObject.Find(path);
        rewardItem.lblCost = ComponentUtil.GetComponent<UILabel>(path + "/lblCost");
        rewardItem.rewardObjAy = new GameObject[3];
        for (int i = 0; i < rewardItem.rewardObjAy.Length; i++)
        {
            rewardItem.rewardObjAy[i] = GameObject.Find(path + "/reward_" + i.ToString());
        }
        rewardItem.btnGet = ComponentUtil.GetComponent<UIButton>(path + "/btnGet_0");
        AddBtnEvent(path + "/btnGet_0", "BtnGetClick");
        mRewardItemList.Add(rewardItem);

        path = ResName + "/panResult";
        mPanResult = GameObject.Find(path);
        mLblResult = ComponentUtil.GetComponent<UILabel>(path + "/lblResult");
        mLblSelfPower = ComponentUtil.GetComponent<UILabel>(path + "/lblSelfPower");
        mLblEnemyPower = ComponentUtil.GetComponent<UILabel>(path + "/lblEnemyPower");
        mLblAddWinTimes = ComponentUtil.GetComponent<UILabel>(path + "/lblAddWinTimes");
        mLblResultWinTimes = ComponentUtil.GetComponent<UILabel>(path + "/lblWinTimes");
        AddBtnEvent(path + "/btnOk", "BtnResultOkClick");
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ShowInfo();
            ShowPage();
            ShowResult();
            if (!IsInvoking("ShowRefreshTime"))
            {
                InvokeRepeating("ShowRefreshTime", 1.0f, 1.0f);
            }
        }
        else
        {
            CancelInvoke("ShowRefreshTime");
        }
    }

    /// <summary>
    /// The shop's answer to the refresh price question (14,13 item 10): asks the player to pay.
    /// </summary>
    public void BuyPkRefresh(uint price)
    {
        mRefreshPrice = price;
        GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(STR_BUY_REFRESH), price), DoBuyPkRefresh);
    }

    /// <summary>
    /// The friend or guild member list arrived.
    /// </summary>
    public void RefreshFriendsPK()
    {
        BuildFriendsList();
        if (IsLoaded && Visible && mPage == EPage.Friend)
        {
            ShowRoleList();
        }
    }

    /// <summary>
    /// The result step of a duel's battle report, called while the battle screen is up; the result
    /// panel shows with this screen.
    /// </summary>
    public void ShowPKMessage(byte isWin, ushort selfPower, ushort enemyPower, ushort addWinTimes, ushort winTimes)
    {
        mIsShowResult = true;
        mResultIsWin = isWin;
        mResultSelfPower = selfPower;
        mResultEnemyPower = enemyPower;
        mResultAddWinTimes = addWinTimes;
        mResultWinTimes = winTimes;

        if (IsLoaded)
        {
            ShowResult();
        }
    }

    /// <summary>
    /// playerId 0 redraws the page; another id only writes that player's name, once the name
    /// cache has it.
    /// </summary>
    public void UpdateShowData(uint playerId)
    {
        // Before the layout is loaded there is nothing to write; OnShow draws it all.
        if (!IsLoaded)
        {
            return;
        }

        if (playerId == 0)
        {
            ShowPage();
            return;
        }

        if (mPage == EPage.Reward)
        {
            return;
        }

        List<TPKRoleData> roleList = GetRoleList();
        for (int i = 0; i < roleList.Count && i < mRoleItemList.Count; i++)
        {
            if (roleList[i].id == playerId)
            {
                mRoleItemList[i].lblName.text = GFunction.GetPlayerNameFromCache(playerId);
            }
        }
    }

    /// <summary>
    /// PK times, win times or the rewards changed.
    /// </summary>
    public void UpdateUI()
    {
        if (!IsLoaded)
        {
            return;
        }

        ShowInfo();
        ShowPage();
    }
}
