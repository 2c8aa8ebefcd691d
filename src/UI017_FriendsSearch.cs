/*
 * Shows up to ten suggested players sent by the server and lets the player view a card, send a
 * friend request, or look up a player by id. OpenFriendsSearch asks the server for a new list only
 * once ChkCanRefresh allows it; otherwise it reshows the last list. ReceiveSuggestionList reads
 * the reply into the static list, shows this screen and hides the friends list. Row slot i always
 * shows list entry i.
 */
using UnityEngine;
using System.Collections.Generic;

//UI017 好友
//好友系統-好友搜尋畫面 

public class UI017_FriendsSearch : UISingleton<UI017_FriendsSearch>
{
    //const
    const int MAX_OBJ_NUM = 10;
    //component
    private UIInput mEditInput;
    private UILabel mLblMaxNum;
    private UILabel mLblNowNum;
    private UIDraggablePanel mDragPanel;
    //var
    /// <summary> item群元件資料 </summary>
    private struct TOneItemSet
    {
        public GameObject grpItem;
        public GameObject btnAdd;
        public UITexture imgHead;
        public UIButton btnCard; 
        public UILabel lblLevel;
        public UILabel lblName;
        public UISlicedSprite imgOnlineStat;

        public int dataIdx;

        public TOneItemSet(bool boolFlag)
        {
            grpItem = null;
            btnAdd = null;
            imgHead = null;
            btnCard = null;
            lblLevel = null;
            lblName = null;
            imgOnlineStat = null;

            dataIdx = -1;
        }
    }
    private TOneItemSet[] mItemSetAy = new TOneItemSet[MAX_OBJ_NUM];
    /// <summary>
    /// 存放資料的Buffer
    /// </summary>
    static List<TFriendClientData> mShowDataList = null;

    /// <summary>
    /// Game second of the last request; 0 means a new request may be sent.
    /// </summary>
    private static uint mNowGameSec;
    #region MonoBehaviors

    #endregion
    #region logical functions
    /// <summary>
    /// 取得送達的資料，商店等比複數存放資料都用以下方法存放
    /// </summary>
    void GetShowData(TByteArray aMsg)
    {
        if (mShowDataList == null)
        {
            mShowDataList = new List<TFriendClientData>();
        }
        else
        {
            mShowDataList.Clear();
        }
        TFriendClientData tmpData;
        byte num = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        for (int i = 0; i < num; ++i)
        {
            tmpData = new TFriendClientData(true);
            tmpData.plId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
            tmpData.plPic = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            tmpData.plPicLv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            tmpData.plLevel = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            tmpData.plOnlineStat = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
            // An online state outside the ONLINE_STAT_PIC range is replaced with 3 before being
            // used as an index into it.
            if (tmpData.plOnlineStat < 0 || tmpData.plOnlineStat >= GConst.ONLINE_STAT_PIC.Length)
            {
                tmpData.plOnlineStat = 3;
            }
            mShowDataList.Add(tmpData);
        }
    }
    /// <summary>
    /// 放置資料到物件上
    /// </summary>
    void ShowList()
    {
        for (int i = 0; i < mItemSetAy.Length; ++i)
        {
            if (i >= mShowDataList.Count)
            {
                GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
            }
            else
            {
                ShowOneItem(i);
            }
        }
    }
    /// <summary>
    /// 把指定data的好友 放到 上列好友itemSet[aIdx]上.
    /// </summary>
    void ShowOneItem(int aIdx)
    {
        UILabel plLevelContent = mItemSetAy[aIdx].lblLevel;
        TFriendClientData fc = mShowDataList[aIdx];
        plLevelContent.text = fc.plLevel.ToString();
        mItemSetAy[aIdx].lblName.text = GFunction.GetPlayerNameFromCache(mShowDataList[aIdx].plId);
        GCardSys.SetHeadTex(mItemSetAy[aIdx].imgHead,mShowDataList[aIdx].plPic,(byte)mShowDataList[aIdx].plPicLv);
        mItemSetAy[aIdx].imgOnlineStat.spriteName = GConst.ONLINE_STAT_PIC[mShowDataList[aIdx].plOnlineStat];
        if (mShowDataList[aIdx].plOnlineStat != 0)
        {
            mItemSetAy[aIdx].btnCard.defaultColor = GConst.CLR_GRAY;
            mItemSetAy[aIdx].imgHead.color = GConst.CLR_GRAY;
        }
        else
        {
            mItemSetAy[aIdx].btnCard.defaultColor = GConst.CLR_WHITE;
            mItemSetAy[aIdx].imgHead.color = GConst.CLR_WHITE;
        }
        mItemSetAy[aIdx].btnCard.UpdateColor(true, true);

        // Slot and data index are the same here, so dataIdx always equals the slot number.
        mItemSetAy[aIdx].dataIdx = (byte)aIdx;
        GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpItem, true);
        // Turns the add button back on, since BtnAddClick hides it after a request.
        GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].btnAdd, true);
    }
    /// <summary>
    /// 確認可否Refresh. 每次搜尋要間隔恰當的時間
    /// </summary>
    bool ChkCanRefresh()
    {
        if (mNowGameSec != 0 && GFunction.ChkTimeOut(mNowGameSec, 10))
        {
            mNowGameSec = 0;
        }
        return mNowGameSec == 0;
    }
    /// <summary>
    /// 重新顯示好友總數
    /// </summary>
    void ShowFriendNum()
    {
        mLblNowNum.text = GData.FriendsNum.ToString();
    }
    /// <summary>
    /// 銷毀相關UI///
    /// </summary>
    private void DestroyRelativeUI()
    {
        if (UI017_FriendsInvite.IsExist)
        {
            UI017_FriendsInvite.DestroyInst();
        }
        if (UI017_HelloMsgBox.IsExist)
        {
            UI017_HelloMsgBox.DestroyInst();
        }
        if (UI017_SocialInfo.IsExist)
        {
            UI017_SocialInfo.DestroyInst();
        }
        if (UI017_FriendsList.IsExist)
        {
            UI017_FriendsList.DestroyInst();
        }
    }
    #endregion
    #region button event functions

    /// <summary>
    /// 關閉按鈕，回到FriendList畫面
    /// </summary>
    void BtnCloseClick()
    {
        // Returns through OpenFriendList, which either fetches the friend list or shows the cached
        // one.
        this.Show(false);
        UI017_FriendsList.Inst.OpenFriendList();
    }



    /// <summary>
    /// Main按鈕，回到Main畫面
    /// </summary>
    void BtnMainClick()
    {
        DestroyRelativeUI();
        this.Show(false);
        UI001_Main.Inst.Show(true);
        UI017_FriendsSearch.DestroyInst();
    }
    /// <summary>
    /// 卡片按鈕，按下出現資訊
    /// </summary>
    void BtnCardClick(GameObject gObj)
    {
        string[] aryName = gObj.name.Split('_');
        int idx;
        if (int.TryParse(aryName[1], out idx) && GFunction.ChkIdxInAyRange<TOneItemSet>(idx, mItemSetAy))
        {
            int clickDataIdx = mItemSetAy[idx].dataIdx;
            if (clickDataIdx < mShowDataList.Count)
            {
                uint uTar = mShowDataList[clickDataIdx].plId;
                if (uTar != 0)
                {
                    UI017_SocialInfo.Inst.OpenInfoCard(uTar, EUi.FriendSearch);
                }
                else
                {
                    GFunction.ShowMessageBox(GFunction.GetCommStr(30117));
                }
            }
        }
        //else do nothing
    }
    /// <summary>
    /// 搜尋新增好友按鈕
    /// </summary>
    /// <param name="gObj"></param>
    void BtnAddClick(GameObject gObj)
    {
        // Refused while the player already has 30 friends, the same maximum shown in lblMaxNum.
        if (GData.FriendsNum >= 30)
        {
            GFunction.ShowMessageBox(30123);
            return;
        }
        string[] aryName = gObj.name.Split('_');
        int idx;
        if (int.TryParse(aryName[1], out idx) && GFunction.ChkIdxInAyRange<TOneItemSet>(idx, mItemSetAy))
        {
            // Hides the add button at once so the same player cannot be requested twice;
            // ShowOneItem shows it again.
            GameObjectUtil.SetGobjActive(mItemSetAy[idx].btnAdd, false);
            // Indexes the data by slot number, which matches because slot i shows entry i.
            if (mShowDataList[idx].plId > 0)
            {
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mShowDataList[idx].plId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(15, 2);
                GMissionMgr.UpdateMissionCond(18, 0);
            }
        }
    }
    /// <summary>
    /// 搜尋ID按鈕，查詢送出就是正式搜尋不應下一次一送了
    /// </summary>
    void BtnSearchClick()
    {
        // Non-numeric input shows a message box; a parsed id of 0 does nothing.
        uint enterUInt;
        if (uint.TryParse(mEditInput.text, out enterUInt))
        {
            if (enterUInt != 0)
            {
                UI017_SocialInfo.Inst.OpenInfoCard(enterUInt, EUi.FriendSearch);
            }
        }
        else
        {
            GFunction.ShowMessageBox(30096);
        }
    }
    #endregion
    #region MyRegion
    protected override void OnLoadComplete()
    {
        string tarPath = ResName;
        AddBtnEvent(tarPath + @"/btnClose", "BtnCloseClick");
        AddBtnEvent(tarPath + @"/btnMain", "BtnMainClick");
        tarPath = ResName + @"/grpSearchBar";
        AddBtnEvent(tarPath + @"/btnSearch", "BtnSearchClick");
        mEditInput = ComponentUtil.GetComponent<UIInput>(tarPath + @"/edtIdInput");
        mLblMaxNum = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblMaxNum");
        mLblMaxNum.text = 30.ToString();
        mLblNowNum = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblNowNum");

        tarPath = ResName + @"/panItemList";
        mDragPanel = ComponentUtil.GetComponent<UIDraggablePanel>(tarPath);

        for (int i = 0; i < mItemSetAy.Length; ++i)
        {
            tarPath = ResName + @"/panItemList/grpItem_" + i;
            mItemSetAy[i] = new TOneItemSet(true);
            mItemSetAy[i].grpItem = GameObject.Find(tarPath);
            mItemSetAy[i].imgHead = ComponentUtil.GetComponent<UITexture>(tarPath + @"/btnCard_" + i + @"/imgPlayer");
            mItemSetAy[i].btnCard = ComponentUtil.GetComponent<UIButton>(tarPath + @"/btnCard_" + i);
            mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblName");
            mItemSetAy[i].lblLevel = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblLevel");
            mItemSetAy[i].imgOnlineStat = ComponentUtil.GetComponent<UISlicedSprite>(tarPath + @"/imgOnlineStat");
            AddBtnEvent(tarPath + @"/btnCard_" + i, "BtnCardClick");//放於此之後讓其他物件廣播
            AddBtnEvent(tarPath + @"/btnAdd_" + i, "BtnAddClick");
            mItemSetAy[i].btnAdd = GameObject.Find(tarPath + @"/btnAdd_" + i);
        }
    }
        /// <summary>
        /// Each show clears the id input, scrolls to the top and redraws from the stored list.
        /// </summary>
        protected override void OnShow(bool isShow)
    {
        if (isShow == true)
        {
            mEditInput.text = string.Empty;
            mDragPanel.ResetPosition();
            ShowList();
            ShowFriendNum();
        }
    }
    #endregion
    #region socket functions
    public void ReceiveSuggestionList(TByteArray aMsg)
    {
        GetShowData(aMsg);
        this.Show(true);
        UI017_FriendsList.Inst.Show(false);
    }
    public void OpenFriendsSearch()
    {
        if (ChkCanRefresh())
        {
            // Stamps the request time so further opens within the timeout reuse the list without
            // asking the server.
            MonoSingleton<Com_Socket>.Inst.SendMsg(15, 6);
            mNowGameSec = GData.mGame_Sec;
            GWaitSvrMgr.Inst.StartWaitServer(15, 6);
        }
        else
        {
            this.Show(true);
            UI017_FriendsList.Inst.Show(false);
        }
    }
    /// <summary>
    /// With plId 0 every row is redrawn; otherwise only the first shown row holding that player is.
    /// </summary>
    public void UpdateShowData(uint plId)
    {
        if (Visible)
        {
            //連鎖性
            if (plId == 0)
            {
                ShowList();
            }
            else
            {
                //單一物件
                for (int i = 0; i < mShowDataList.Count && i < mItemSetAy.Length; ++i)
                {
                    if (mShowDataList[i].plId == plId)
                    {
                        ShowOneItem(i);
                        break;
                    }
                }
            }
        }
    }
    public void UpdateFriendsNum()
    {
        if (Visible)
        {
            ShowFriendNum();
        }
    }
    #endregion
}
