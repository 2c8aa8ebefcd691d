/*
 * Keeps a scrolling list of the player's friends from GData.mFriendListAy, plus a top row for the
 * player, and handles per-friend and all-friends greetings. Ten row objects are reused as a ring:
 * Update watches the clip offset of the draggable panel and, once the list moves two rows past
 * mClipY, moves the first data and ring indices by one. It then calls ShowList to redraw up to
 * eight rows from mTempPosY downward. OnShow rebuilds the list from GData each time and resets the
 * scroll only after ResetAndShow has set mIsReset. The socket methods let server replies redraw
 * the whole list or a single friend.
 */
using UnityEngine;

//UI017 好友
//好友系統-好友列表畫面 
public class UI017_FriendsList : UISingleton<UI017_FriendsList>
{
    //const
    const int MAX_OBJ_NUM = 10;
    const int MAX_SHOW_NUM = 8;
    /// <summary>
    /// Y of row object 0 as placed in the scene, read in OnLoadComplete; ResetForm uses it as the
    /// first row's position.
    /// </summary>
    float cItemSetTop;
    /// <summary>
    /// Distance between row objects 0 and 1, read from the scene in OnLoadComplete; for rows at y 0
    /// and -80 this is 80.
    /// </summary>
    float cGap;
    //最高位置是-150了
    float cCLipYTop = -150;
    //component
    private UIPanel mPanItemList;
    private UIDraggablePanel mDragPanItemList;
    [HideInInspector]
    public UIButton mBtnSayHelloAll;
    [HideInInspector]
    public GameObject mInviteAlertObj;
    [HideInInspector]
    public GameObject mHelloAlertObj;
    [HideInInspector]
    public EffectPos mEffHelloAllReward;
    //var
    /// <summary> item群元件資料 </summary>
    private struct TOneItemSet
    {
        public GameObject grpItem;
        public UITexture imgHead;
        public UIButton btnCard;
        public UIButton btnHello;
        public UISlicedSprite imgOnlineStat;
        public UILabel lblName;
        public UILabel lblLevel;
        public EffectPos effReward;
        public UILabel lblNum; 
        public UILabel lblMaxNum;
        public UILabel lblSchoolId;
        public int dataIdx;

        public TOneItemSet(bool boolFlag)
        {
            grpItem = null;
            imgHead = null;
            btnCard = null;
            btnHello = null;
            imgOnlineStat = null;
            lblName = null;
            lblLevel = null;
            effReward = null;
            lblNum = null;
            lblMaxNum = null;
            lblSchoolId = null;
            dataIdx = -1;
        }
    }
    /// <summary>
    /// Row for the player's own head, name, level and friend counts; its button and per-friend
    /// fields stay unused.
    /// </summary>
    private TOneItemSet mTopItemSet = new TOneItemSet(true);
    /// <summary>
    /// Ring of reused row objects; more than MAX_SHOW_NUM so rows can be repositioned off-screen
    /// while scrolling.
    /// </summary>
    private TOneItemSet[] mItemSetAy = new TOneItemSet[MAX_OBJ_NUM];
    /// <summary>
    /// 存放資料的Buffer, Data放TPlayerId
    /// </summary>
    BetterList<byte> mShowDataList;
    /// <summary> 顯示中的datalist最前一元素的idx </summary>
    int mNowFstIdxInData;
    /// <summary> 顯示中的itemset最前一元素的idx </summary>
    int mNowFstItemSetIdx;
    /// <summary> 上一個消失Obj的Y </summary>
    float mTempPosY;
    /// <summary>
    /// clipRange.y from the previous frame, compared each Update to tell the drag direction.
    /// </summary>
    float mClipLastY;
    /// <summary> 設定值: clip的setting裏的clipRange的Y的值 </summary>
    float mClipY;
    /// <summary> 需要Reset畫面 </summary>
    bool mIsReset;

    #region MonoBehaviors

    /// <summary>
    /// Drives the recycling of rows while dragging: it reacts only when clipRange.y moved since the
    /// last frame, and at most one row shifts per frame.
    /// </summary>
    void Update()
    {
        if (mPanItemList != null)
        {
            // cGap is a positive row height, so gap is negative. For example, with cGap 80 a drag
            // down triggers at an offset of -160 or less, and a drag up triggers at 0 or more.
            int gap = -(int)cGap;
            // How far the clip has moved from the position at which the current first row was set;
            // starts at -150 after ResetForm.
            float offset = mPanItemList.clipRange.y - mClipY;

            //為正向拉, 目標為取下面，而上方拋棄
            if (mPanItemList.clipRange.y < mClipLastY)
            {
                //量相對於新的IdxRange」為 -80*2, 表示已下降達2個w-set高度了("起始至最後" - "當前")
                if (offset <= gap * 2 && mNowFstIdxInData + MAX_SHOW_NUM < mShowDataList.Count)
                {
                    // Scrolling down: stops once the last data entry is already within the eight
                    // shown rows.
                    mNowFstIdxInData++;
                    mNowFstItemSetIdx++;
                    if (mNowFstItemSetIdx >= MAX_OBJ_NUM)
                    {
                        mNowFstItemSetIdx = 0;
                    }
                    // The next ring slot is already placed one row below the old first row, so its
                    // current y becomes the start of the redraw.
                    mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
                    ShowList();
                    // Moves the trigger point down one row; with mClipY -150 and cGap 80 the next
                    // step fires at -310 and this sets mClipY to -230.
                    mClipY += gap;
                }
            }
            //為負yt向拉, 目標為取上面，而下方拋棄
            else if (mPanItemList.clipRange.y > mClipLastY)
            {
                // Scrolling up: fires as soon as the clip returns to mClipY, and never goes above
                // data index 0.
                if (offset >= 0 && mNowFstIdxInData > 0)
                {
                    // The new first row goes one cGap above the current first row, which may be a
                    // slot currently showing another row.
                    mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
                    mTempPosY += cGap;
                    mNowFstIdxInData--;
                    mNowFstItemSetIdx--;
                    if (mNowFstItemSetIdx < 0)
                    {
                        // Wraps from slot 0 back to slot 9 of the ring.
                        mNowFstItemSetIdx = MAX_OBJ_NUM - 1;
                    }
                    ShowList();
                    // Raises the trigger point by one row, undoing the downward step.
                    mClipY -= gap;
                }
            }
            mClipLastY = mPanItemList.clipRange.y;
        }
    }
    #endregion
    #region logical functions

    /// <summary>
    /// 取得要顯示的照片
    /// </summary>
    void GetShowData()
    {
        //Data隨時更新，故要每次重load.
        if (mShowDataList == null)
        {
            mShowDataList = new BetterList<byte>();
        }
        else
        {
            mShowDataList.Clear();
        }
        // Starts at index 1, so array entry 0 is never listed; entries with plId 0 are left out as
        // empty.
        for (int i = 1; i < GData.mFriendListAy.Length; ++i)
        {
            if (GData.mFriendListAy[i].plId != 0)
            {
                mShowDataList.Add((byte)i);
            }
        }
    }
    /// <summary>
    /// 尊重既有元件群，重設其值
    /// </summary>
    void ShowList()
    {
        if (!Visible)
        {
            return;
        }
        //有可能顯示中的itemset的數量沒有比MaxShowNum還多
        int showNum = 0;
        int aIdx = mNowFstItemSetIdx;
        float posY = mTempPosY;
        for (int i = mNowFstIdxInData; i < mShowDataList.Count; ++i)
        {
            ShowOneItem(aIdx, i, posY);
            posY -= cGap;
            aIdx++;
            if (aIdx >= MAX_OBJ_NUM)
            {
                aIdx = 0;
            }
            showNum++;
            if (showNum >= MAX_SHOW_NUM)
            {
                break;
            }
        }
    }
    /// <summary>
    /// 把指定data的好友 放到 上列好友itemset[yyy]上,
    ///   若posY不為0(表示有指定UI位置),則一併設置
    /// </summary>
    void ShowOneItem(int aIdx, int dataIdx, float posY)
    {
        byte pIdx = mShowDataList[dataIdx];
        if (GFunction.ChkFriendIdx(pIdx))
        {
            GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpItem, true);
            if (posY != 0)
            {
                TransformUtil.SetLocalPositionY(mItemSetAy[aIdx].grpItem.transform, posY);
            }

            mItemSetAy[aIdx].lblLevel.text = GData.mFriendListAy[pIdx].plLevel.ToString();
                        mItemSetAy[aIdx].lblName.text = GFunction.GetPlayerNameFromCache(GData.mFriendListAy[pIdx].plId);
            GCardSys.SetHeadTex(mItemSetAy[aIdx].imgHead,GData.mFriendListAy[pIdx].plPic,(byte)GData.mFriendListAy[pIdx].plPicLv);
            mItemSetAy[aIdx].imgOnlineStat.spriteName = GConst.ONLINE_STAT_PIC[GData.mFriendListAy[pIdx].plOnlineStat];
            if (!GFunction.ChkCanSayHello(pIdx))
            {
                mItemSetAy[aIdx].btnHello.isEnabled = false;
            }
            else
            {
                mItemSetAy[aIdx].btnHello.isEnabled = true;
            }
            // Any non-zero online state greys the card button and head; state 0 shows them in
            // white.
            if(GData.mFriendListAy[pIdx].plOnlineStat!= 0)
            {
                mItemSetAy[aIdx].btnCard.defaultColor = GConst.CLR_GRAY;
                mItemSetAy[aIdx].imgHead.color = GConst.CLR_GRAY;
                mItemSetAy[aIdx].btnCard.UpdateColor(true, true);
            }
            else
            {
                mItemSetAy[aIdx].btnCard.defaultColor = GConst.CLR_WHITE;
                mItemSetAy[aIdx].imgHead.color = GConst.CLR_WHITE;
                mItemSetAy[aIdx].btnCard.UpdateColor(true, true);

            }
            // The reward effect is stopped only when the slot now shows a different entry, so an
            // effect playing on the same friend's row keeps running.
            if (mItemSetAy[aIdx].dataIdx != (byte)dataIdx)
            {
                mItemSetAy[aIdx].effReward.EndEff();
            }
            mItemSetAy[aIdx].dataIdx = (byte)dataIdx;
        }
    }
    /// <summary>
    /// 顯示itemSetTop
    /// </summary>
    void ShowTopItem()
    {
        mTopItemSet.lblLevel.text = GData.mRoleData.LV.ToString();
        mTopItemSet.lblName.text = GFunction.GetCharacterName(1);
        GCardSys.SetHeadTex(mTopItemSet.imgHead,GData.mRoleData.HeadTexID,(byte)GData.mRoleData.HeadTexLV);
    }
    /// <summary>
    /// 顯示好友人數，這個因不在Show()內，雖不會經常更新，但也不會使畫面不同調
    /// </summary>
    void ShowFriendNum()
    {
        mTopItemSet.lblNum.text = mShowDataList.Count.ToString();
    }
    /// <summary>
    /// 初始畫面
    /// </summary>
    void ResetForm()
    {
        mDragPanItemList.ResetPosition();
        //离开画面时会有缓动，不能等待缓动完成去做reset，不然设置值会去了managed-strict,因此专门设置一个变数标记
        mNowFstIdxInData = 0;
        mNowFstItemSetIdx = 0;
        mTempPosY = cItemSetTop;

        // Taken after ResetPosition so Update does not read the reset as a drag on the next frame.
        mClipLastY = mPanItemList.clipRange.y;
        mClipY = cCLipYTop;
    }
    /// <summary>
    /// 清空 ItemSet以防止無聊的Bug.  #因為資料先把隱藏了，所以銷毀Form不會連坐
    /// </summary>
    void ClearItemSet()
    {
        for (int i = 0; i < mItemSetAy.Length; ++i)
        {
            GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
        }
    }
    /// <summary>
    /// 給予按鈕是否Enable的值，最好在每次ShowList()一併執行
    /// </summary>
    void UpdateBtnSayHelloAll()
    {
        mBtnSayHelloAll.isEnabled = GFunction.ChkCanSayHello();
    }
    /// <summary>
    /// 銷毀相關UI///
    /// </summary>
    private void DestroyRelativeUI()
    {
        if (UI017_FriendsSearch.IsExist)
        {
            UI017_FriendsSearch.DestroyInst();
        }
        if (UI017_HelloMsgBox.IsExist)
        {
            UI017_HelloMsgBox.DestroyInst();
        }
        if (UI017_SocialInfo.IsExist)
        {
            UI017_SocialInfo.DestroyInst();
        }
        if (UI017_FriendsInvite.IsExist)
        {
            UI017_FriendsInvite.DestroyInst();
        }
    }
    /// <summary>
    /// Shows the invite-list alert only while there are unread friend invites.
    /// </summary>
    void ChkAlert()
    {
        if (GData.mUnReadFriendInvite > 0)
        {
            GameObjectUtil.SetGobjActive(mInviteAlertObj, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mInviteAlertObj, false);
        }
    }
    #endregion
    #region button event functions

    /// <summary>
    /// 關閉按鈕，回到Menu畫面
    /// </summary>
    void BtnCloseClick()
    {
        DestroyRelativeUI();
        this.Show(false);
        UI001_Menu.Inst.OpenMenu(0);
        UI017_FriendsList.DestroyInst();
    }
    /// <summary>
    /// Main按鈕，回到Main畫面
    /// </summary>
    void BtnMainClick()
    {
        DestroyRelativeUI();
        this.Show(false);
        UI001_Main.Inst.Show(true);
        UI017_FriendsList.DestroyInst();
    }
    /// <summary>
    /// 問候記錄按鈕，打開問候記錄視窗
    /// </summary>
    void BtnHelloRecordClick()
    {
        UI017_HelloMsgBox.Inst.OpenHelloMsgBox();
    }
    /// <summary>
    /// 邀請清單按鈕，打開邀請清單
    /// </summary>
    void BtnInviteListClick()
    {
        UI017_FriendsInvite.Inst.OpenInviteList();
    }
    /// <summary>
    /// 一鍵問候按鈕，對除了自己外未問候的好友順序發送問候
    /// </summary>
    void BtnSayHelloAllClick()
    {
        uint emGet=0;
        for (int i = 1; i < GData.mFriendListAy.Length; ++i)
        {
            if (GData.mFriendListAy[i].plId != 0
                && GFunction.ChkCanSayHello((byte)i))
            {
                // Message body is the friend's array index as a byte followed by the player id as
                // a uint.
                MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)i);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mFriendListAy[i].plId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(15, 9);

                GMissionMgr.UpdateMissionCond(19, 0);
                GData.mFriendListAy[i].sayHelloToday = 1;
                emGet++;
            }
        }
        ShowList();
        UpdateBtnSayHelloAll();
        mEffHelloAllReward.PlayRewardLbl(ERewardKind.Energy, emGet, 0);
    }
    /// <summary>
    /// 逐一打招呼
    /// </summary>
    /// <param name="gObj"></param>
    void BtnEachHelloClick(GameObject gObj)
    {
        string[] aryName = gObj.name.Split('_');
        int idx;
        if (int.TryParse(aryName[1], out idx) && GFunction.ChkIdxInAyRange<TOneItemSet>(idx, mItemSetAy))
        {
            int clickDataIdx = mItemSetAy[idx].dataIdx;
            byte pIdx = mShowDataList[clickDataIdx];
            if (GFunction.ChkCanSayHello(pIdx))
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(pIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mFriendListAy[pIdx].plId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(15, 9);

                GMissionMgr.UpdateMissionCond(19, 0);
                GData.mFriendListAy[pIdx].sayHelloToday = 1;
                ShowList();
                UpdateBtnSayHelloAll();
                // The effect plays on the clicked row, with an amount of 1 for one greeting.
                mItemSetAy[idx].effReward.PlayRewardLbl(ERewardKind.Energy, 1, 0);

            }
        }
    }
    /// <summary>
    /// 搜尋好友按鈕，打開好友搜尋畫面
    /// </summary>
    void BtnSearchClick()
    {
        UI017_FriendsSearch.Inst.OpenFriendsSearch();
    }

    /// <summary>
    /// tp的id卡片
    /// </summary>
    /// <param name="gObj"></param>
    void BtnCardClick(GameObject gObj)
    {
        string[] aryName = gObj.name.Split('_');
        int idx;
        if (int.TryParse(aryName[1], out idx) && GFunction.ChkIdxInAyRange<TOneItemSet>(idx, mItemSetAy))
        {
            int clickDataIdx = mItemSetAy[idx].dataIdx;
            // Guards against a slot whose dataIdx points past a data list that has since shrunk.
            if (clickDataIdx < mShowDataList.Count)
            {
                byte pIdx = mShowDataList[clickDataIdx];
                if (GFunction.ChkFriendIdx(pIdx))
                {
                    uint uTar = GData.mFriendListAy[pIdx].plId;
                    if (uTar != 0)
                    {
                        UI017_SocialInfo.Inst.OpenInfoCard(uTar, EUi.FriendList);
                    }
                    else
                    {
                        // A friend entry whose plId is 0 gets a message box instead of an info
                        // card.
                        GFunction.ShowMessageBox(30117);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clicking top self image.
    /// </summary>
    void BtnSelfCardClick()
    {
        UI017_SocialInfo.Inst.OpenInfoCard(GData.mRolePlId, EUi.FriendList);
    }
    #endregion
    #region MyRegion
    /// <summary>
    /// Looks up every control by scene path and wires the button handlers by method name. Rows are
    /// hidden until the first ShowList. The row spacing is read last, from the placed positions of
    /// rows 0 and 1, so the scene layout sets cItemSetTop and cGap.
    /// </summary>
    protected override void OnLoadComplete()
    {
        string tarPath = ResName + @"/grpFuncButton";
        AddBtnEvent(ResName + @"/panTitle/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + @"/panTitle/btnMain", "BtnMainClick");
        AddBtnEvent(tarPath + @"/btnHelloRecord", "BtnHelloRecordClick");
        AddBtnEvent(tarPath + @"/btnInviteList", "BtnInviteListClick");
        AddBtnEvent(tarPath + @"/btnSayHello", "BtnSayHelloAllClick");
        AddBtnEvent(tarPath + @"/btnSearch", "BtnSearchClick");
        mBtnSayHelloAll = ComponentUtil.GetComponent<UIButton>(tarPath + @"/btnSayHello");

        mInviteAlertObj = GameObject.Find(tarPath + @"/btnInviteList/aniAlert");
        mHelloAlertObj = GameObject.Find(tarPath + @"/btnHelloRecord/aniAlert");
        mEffHelloAllReward = ComponentUtil.GetComponent<EffectPos>(tarPath + @"/btnSayHello/EffectPos");
        GameObjectUtil.SetGobjActive(mHelloAlertObj, false);

        tarPath = ResName + @"/panItemList/grpItemTop";
        mTopItemSet = new TOneItemSet(true);
        mTopItemSet.imgHead = ComponentUtil.GetComponent<UITexture>(tarPath + @"/btnCard/imgHead");
        mTopItemSet.lblName = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblName");
        mTopItemSet.lblLevel = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblLevel");
        mTopItemSet.lblNum = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblNum");
        mTopItemSet.lblMaxNum = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblMaxNum");
        // The maximum friend count shown is fixed at 30, the same limit UI017_FriendsSearch checks
        // before adding.
        mTopItemSet.lblMaxNum.text = 30.ToString();
        mTopItemSet.lblSchoolId = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblSchoolId");
        mTopItemSet.lblSchoolId.text = GData.mRolePlId.ToString();
        AddBtnEvent(tarPath + @"/btnCard", "BtnSelfCardClick");

        for (int i = 0; i < MAX_OBJ_NUM; ++i)
        {
            tarPath = ResName + @"/panItemList/grpItem_" + i;
            mItemSetAy[i] = new TOneItemSet(true);
            mItemSetAy[i].grpItem = GameObject.Find(tarPath);
            mItemSetAy[i].imgHead = ComponentUtil.GetComponent<UITexture>(tarPath + @"/btnCard_" + i + @"/imgHead");
            mItemSetAy[i].btnCard = ComponentUtil.GetComponent<UIButton>(tarPath + @"/btnCard_" + i);
            mItemSetAy[i].btnHello = ComponentUtil.GetComponent<UIButton>(tarPath + @"/btnHello_" + i);
            mItemSetAy[i].effReward = ComponentUtil.GetComponent<EffectPos>(tarPath + @"/btnHello_" + i + @"/EffectPos");
            AddBtnEvent(tarPath + @"/btnHello_" + i, "BtnEachHelloClick");
            mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblName");
            mItemSetAy[i].lblLevel = ComponentUtil.GetComponent<UILabel>(tarPath + @"/lblLevel");
            mItemSetAy[i].imgOnlineStat = ComponentUtil.GetComponent<UISlicedSprite>(tarPath + @"/imgOnlineStat");
            AddBtnEvent(tarPath + @"/btnCard_" + i, "BtnCardClick");//放於此之後讓其他物件廣播

            GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
        }
        mPanItemList = ComponentUtil.GetComponent<UIPanel>(ResName + @"/panItemList");
        mDragPanItemList = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + @"/panItemList");
        cItemSetTop = mItemSetAy[0].grpItem.transform.localPosition.y;
        cGap = Mathf.Abs(mItemSetAy[1].grpItem.transform.localPosition.y - mItemSetAy[0].grpItem.transform.localPosition.y);

    }
    /// <summary>
    /// On each show the friend data is reloaded and all rows redrawn; the scroll position is kept
    /// unless mIsReset was set.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow == true)
        {
            if (mIsReset)
            {
                ResetForm();
                mIsReset = false;
            }

            // Hide all rows before ShowList so slots no longer holding data stay hidden.
            ClearItemSet();
            GetShowData();
            ShowList();
            ShowTopItem();
            ShowFriendNum();
            UpdateBtnSayHelloAll();

            mDragPanItemList.SimulateDrag(Vector3.zero);
            ChkAlert();
            // Starts the friend newbie guide while that guide mission is not yet cleared.
            if (!GMissionMgr.ChkMissionClear(ENewbieGuide.Friend))
            {
                UI_Newbie.Inst.Guide(ENewbieGuide.Friend);
            }
        }
    }
    #endregion
    #region socket functions
    //Server返回後選擇preload或直接執行OnLoad()監聽自動Show()
    public void ResetAndShow()
    {
        mIsReset = true;
        this.Show(true);
        if (UI001_Menu.IsExist)
        {
            UI001_Menu.Inst.DestroyUI();
        }
    }
    /// <summary>
    /// The first open asks the server for the friend list and waits for it; later opens show the
    /// cached data at once.
    /// </summary>
    public void OpenFriendList()
    {
        if (!GData.mIsEverGetFriendList)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg(15, 5);
            GWaitSvrMgr.Inst.StartWaitServer(15, 5);
        }
        else
        {
            ResetAndShow();
        }
    }
    /// <summary>
    /// With plId 0 the whole list is rebuilt from the top. Otherwise only the shown row holding
    /// that player is redrawn, and nothing happens if that player is not on screen.
    /// </summary>
    public void UpdateShowData(uint plId = 0)
    {
        if (Visible)
        {
            //連鎖性
            if (plId == 0)
            {
                ResetForm();
                ClearItemSet();
                GetShowData();
                ShowList();
                UpdateBtnSayHelloAll();
            }
            else
            {
                //單一物件
                for (int i = 0; i < mItemSetAy.Length; ++i)
                {
                    int showDataIdx = mItemSetAy[i].dataIdx;
                    // Slots not yet filled keep dataIdx -1 and are skipped.
                    if (showDataIdx >= 0 && showDataIdx < mShowDataList.Count)
                    {
                        byte atIdx = mShowDataList[showDataIdx];
                        //確認 新資料 受影響的 對應的player資料的 id是否和 顯示中的 里面相同.
                        if (GFunction.ChkFriendIdx(atIdx)
                            && plId == GData.mFriendListAy[atIdx].plId)
                        {
                            ShowOneItem(i, showDataIdx, 0);
                            break;
                        }
                        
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
    /// <summary>
    /// Update thing after sayHello by search id.
    /// </summary>
    public void RefreshBtnSayHello()
    {
        ShowList();
        UpdateBtnSayHelloAll();
    }
    #endregion
}
