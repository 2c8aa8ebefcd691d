/*
 * Shows the guild's member list: a fixed top row for the player's own data and guild limits, plus
 * a scrolling list of members read from GData.mGuildMemberList. OpenMemberList asks the server for
 * fresh data at most once per throttle window, and otherwise just reopens. Update moves a window
 * of up to eight rows through the list, reusing ten row objects as a ring in the same way as the
 * invite form. Other forms can trigger a redraw through UpdateShowData, or through IsReset for the
 * next time the list is shown.
 */
using UnityEngine;

public class UI026_MemberList : UISingleton<UI026_MemberList>
{
    #region Var.

    #region <<< - Const - >>>

    /// <summary>
    /// ShowList fills at most MAX_SHOW_NUM consecutive ring slots from mNowFstItemSetIdx, wrapping
    /// back to slot 0 after slot MAX_OBJ_NUM - 1.
    /// </summary>
    private const int MAX_OBJ_NUM = 10;
    private const int MAX_SHOW_NUM = 8;
    private float cItemSetTop = 0;
    private float cGap = 0;
    /// <summary>
    /// ResetForm sets mClipY to this fixed value instead of the panel's current clip y, so Update
    /// measures the scroll thresholds from it after every reset.
    /// </summary>
    private float cCLipYTop = -150f;

    #endregion

    /// <summary>
    /// Widgets of one row. The sub-leader and member count labels are bound only for the top row;
    /// list rows leave them null.
    /// </summary>
    private struct TOneItem
    {
        public GameObject grpItem;
        public UITexture imgHead;
        public UILabel lblName;
        public UILabel lblSacPoint;
        public UILabel lblTotalSac;
        public UILabel lblRank;
        public UIButton btnCard;
        public UISlicedSprite imgOnlineStat;
        public UILabel lblSubLeaderMax;
        public UILabel lblSubLeaderNow;
        public UILabel lblMemberMax;
        public UILabel lblMemberNow;
        public int dataIdx;

        public TOneItem(bool boolFlag)
        {
            grpItem = null;
            imgHead = null;
            lblName = null;
            lblSacPoint = null;
            lblTotalSac = null;
            lblRank = null;
            btnCard = null;
            imgOnlineStat = null;
            lblSubLeaderMax = null;
            lblSubLeaderNow = null;
            lblMemberMax = null;
            lblMemberNow = null;
            dataIdx = 0;
        }
    }

    /// <summary>
    /// The player's own row, filled by ShowTopItem from role and guild data rather than from the
    /// member list.
    /// </summary>
    private TOneItem mTopItemSet = new TOneItem(true);
    private TOneItem[] mItemSetAy = new TOneItem[MAX_OBJ_NUM];
    private UIPanel mPanItemList = null;
    private UIDraggablePanel mDragPanItemList = null;

    private GameObject mBtnQuitObj = null;
    private GameObject mBtnRegNotifyObj = null;
    private GameObject mImgNotifyAlertObj = null;

    /// <summary>
    /// First visible member index and the ring slot that draws it; Update always shifts them
    /// together.
    /// </summary>
    private int mNowFstIdxInData = 0;
    private int mNowFstItemSetIdx = 0;
    /// <summary>
    /// mTempPosY anchors the first visible row, with each later row cGap lower. mClipLastY gives
    /// the scroll direction, and mClipY is the scroll reference moved one row per shift.
    /// </summary>
    private float mTempPosY = 0;
    private float mClipLastY = 0;
    private float mClipY = 0;

    /// <summary>
    /// Set from outside through IsReset; OnShow then re-sorts and resets before drawing, and
    /// ResetForm clears it.
    /// </summary>
    private bool mIsReset = false;

    /// <summary>
    /// Static, so the request throttle survives DestroyInst of this form; 0 means a new request may
    /// be sent.
    /// </summary>
    private static uint mNowGameSec = 0;
    #endregion

    #region <<< - MonoBehaviour func - >>>
    /// <summary>
    /// Each frame, shifts the visible window by at most one row, driven by the change in the
    /// panel's clip y.
    /// </summary>
    void Update()
    {
        if (mPanItemList != null)
        {
            // With rows 100 apart, cGapInt is -100, so scrolling toward lower y needs rX <= -200
            // before the window moves forward one member.
            int cGapInt = -(int)cGap;
            float rX = mPanItemList.clipRange.y - mClipY;

            if (mPanItemList.clipRange.y < mClipLastY)
            {
                if (rX <= cGapInt * 2)
                {
                    // Stops forward shifting once the last member is in view. For example, 12
                    // members with 8 shown limit the first index to 4.
                    if (mNowFstIdxInData + MAX_SHOW_NUM < GData.mGuildMemberList.Count)
                    {
                        mNowFstIdxInData++;
                        mNowFstItemSetIdx++;
                        if (mNowFstItemSetIdx >= MAX_OBJ_NUM)
                            mNowFstItemSetIdx = 0;

                        // The slot that becomes first already sits one row below the old first
                        // row, so its y is taken as the new anchor.
                        mTempPosY = mItemSetAy[mNowFstItemSetIdx].
                            grpItem.transform.localPosition.y;

                        ShowList();

                        // Moves the reference down one row, so each further shift needs another
                        // full row of scrolling.
                        mClipY += cGapInt;
                    }
                }
            }
            else if (mPanItemList.clipRange.y > mClipLastY)
            {
                // Scrolling back shifts as soon as the clip y is at or above the reference again.
                if (rX >= 0)
                {
                    if (mNowFstIdxInData > 0)
                    {
                        // The slot before the current first in the ring goes one gap higher; after
                        // the decrement, slot 0 wraps to slot 9.
                        mTempPosY = mItemSetAy[mNowFstItemSetIdx].
                            grpItem.transform.localPosition.y;
                        mTempPosY += cGap;

                        mNowFstIdxInData--;
                        mNowFstItemSetIdx--;
                        if (mNowFstItemSetIdx < 0)
                            mNowFstItemSetIdx = MAX_OBJ_NUM - 1;

                        ShowList();
                        mClipY -= cGapInt;
                    }
                }
            }

            // Updated every frame, so direction is judged frame to frame.
            mClipLastY = mPanItemList.clipRange.y;
        }
    }
    #endregion

    #region <<< - Memeber func - >>>

    /// <summary>
    /// Hides and destroys this form; the static throttle timestamp remains.
    /// </summary>
    private void Close()
    {
        Show(false);
        MonoSingleton<UI026_MemberList>.DestroyInst();
    }

    private void DestroyRelatedUI()
    {
        if (MonoSingleton<UI026_GuildInfo>.IsExist)
        {
            MonoSingleton<UI026_GuildInfo>.DestroyInst();
        }
    }

    /// <summary>
    /// Clears the static timestamp once GFunction.ChkTimeOut reports it expired; a true result
    /// allows a fresh server request.
    /// </summary>
    private bool ChkCanRefresh()
    {
        if ((mNowGameSec != 0) &&
            (GFunction.ChkTimeOut(mNowGameSec, MAX_OBJ_NUM)))
            mNowGameSec = 0;

        return mNowGameSec == 0;
    }

    /// <summary>
    /// Draws up to MAX_SHOW_NUM members from the window anchor, placing each next slot cGap lower.
    /// Slots past the end of the data keep their previous active state unless ClearItemSet ran
    /// first.
    /// </summary>
    private void ShowList()
    {
        // Does nothing while hidden; OnShow redraws after the form becomes visible.
        if (!Visible)
            return;

        int rCnt = 0;

        int rItemSetIdx = mNowFstItemSetIdx;
        float rPosY = mTempPosY;

        for (int rDataIdx = mNowFstIdxInData; rDataIdx < GData.mGuildMemberList.Count; rDataIdx++)
        {
            ShowOneItem(rItemSetIdx, rDataIdx, rPosY, true);

            rPosY -= cGap;

            rItemSetIdx++;
            if (rItemSetIdx >= MAX_OBJ_NUM)
                rItemSetIdx = 0;

            rCnt++;
            if (rCnt >= MAX_SHOW_NUM)
                break;
        }
    }

    /// <summary>
    /// Fills one ring slot from one member entry. isSetPost is false when a row is refreshed in
    /// place and must not move; slot indexes outside the ring are ignored.
    /// </summary>
    private void ShowOneItem(int aIdx, int dataIdx, float posY, bool isSetPost)
    {
        if (GFunction.ChkIdxInAyRange(aIdx, mItemSetAy))
        {
            if (isSetPost)
            {
                TransformUtil.SetLocalPositionY(mItemSetAy[aIdx].
                    grpItem.transform, posY);
            }

            GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpItem, true);

            GCardSys.SetHeadTex(mItemSetAy[aIdx].imgHead,
                GData.mGuildMemberList[dataIdx].commonData.plPic, 
                (byte)(GData.mGuildMemberList[dataIdx].commonData.plPicLv));

            mItemSetAy[aIdx].lblName.text =
                GFunction.GetPlayerNameFromCache(
                    GData.mGuildMemberList[dataIdx].commonData.plId);

            // The rank text is wrapped in corner brackets, and its wording depends on both the
            // guild id and the member's rank.
            mItemSetAy[aIdx].lblRank.text = "【" +
                GFunction.GetGuildRankStr(GData.mGuildID,
                GData.mGuildMemberList[dataIdx].guildRank) + "】";

            // The "#,0" format groups thousands, so 12345 shows as "12,345" with the current
            // culture's separator.
            mItemSetAy[aIdx].lblSacPoint.text =
                GData.mGuildMemberList[dataIdx].sacPoint.ToString("#,0");

            mItemSetAy[aIdx].lblTotalSac.text =
                    GData.mGuildMemberList[dataIdx].totalSacPoint.ToString("#,0");

            mItemSetAy[aIdx].imgOnlineStat.spriteName =
                GConst.ONLINE_STAT_PIC[GData.mGuildMemberList[dataIdx].commonData.plOnlineStat];

            // Any online status other than 0 grays the card button and the portrait.
            if (GData.mGuildMemberList[dataIdx].commonData.plOnlineStat != 0)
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

            // Records which member the slot shows, for BtnCardClick and UpdateShowData.
            mItemSetAy[aIdx].dataIdx = dataIdx;
        }
    }

    /// <summary>
    /// Fills the top row from the player's own role and guild data, then picks which function
    /// buttons are shown from GData.mGuildRank.
    /// </summary>
    private void ShowTopItem()
    {
        mTopItemSet.lblName.text = GFunction.GetCharacterName(1);

        GCardSys.SetHeadTex(mTopItemSet.imgHead,
            GData.mRoleData.HeadTexID, (byte)GData.mRoleData.HeadTexLV);

        mTopItemSet.lblRank.text =
            GFunction.GetGuildRankStr(GData.mGuildID, GData.mGuildRank);

        mTopItemSet.lblSacPoint.text = GData.SacPoint.ToString("#,0");
        
        mTopItemSet.lblTotalSac.text = GData.mTotalSacPoint.ToString("#,0");

        mTopItemSet.lblSubLeaderMax.text = GFunction.GetGuildMaxSubLeader(
            GData.mSelfGuildData.guildLv).ToString();

        mTopItemSet.lblSubLeaderNow.text = GFunction.GetGuildNowSubLeader().ToString();

        mTopItemSet.lblMemberMax.text = GFunction.GetGuildMaxMember(
            GData.mSelfGuildData.guildLv).ToString();

        mTopItemSet.lblMemberNow.text = GData.mSelfGuildData.guildMemberNum.ToString();

        // The quit button is hidden only when GData.mGuildRank is 1.
        if (GData.mGuildRank == 1)
        {
            GameObjectUtil.SetGobjActive(mBtnQuitObj, false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mBtnQuitObj, true);
        }

        // When the rank is 0 the invite button is hidden; otherwise it is shown, with its alert
        // image active while bit 0 of GData.mAlertFlag is set, a bit UI026_MemberInvite clears
        // when it is shown.
        if (GData.mGuildRank == 0)
        {
            GameObjectUtil.SetGobjActive(mBtnRegNotifyObj, false);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mImgNotifyAlertObj,
                (GFunction.GetBit0_7(GData.mAlertFlag, 0) > 0));
            GameObjectUtil.SetGobjActive(mBtnRegNotifyObj, true);
        }
    }

    private void ClearItemSet()
    {
        for (int i = 0; i < mItemSetAy.Length; i++)
        {
            GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
        }
    }

    /// <summary>
    /// Puts the panel back at its start, hides every slot and anchors the window at the first
    /// member. It needs the panel references and cItemSetTop from OnLoadComplete.
    /// </summary>
    private void ResetForm()
    {
        mDragPanItemList.ResetPosition();
        ClearItemSet();

        mNowFstIdxInData = 0;
        mNowFstItemSetIdx = 0;
        mTempPosY = cItemSetTop;
        mClipLastY = mPanItemList.clipRange.y;
        mClipY = cCLipYTop;

        mIsReset = false;
    }
    #endregion

    #region <<< - Btn event - >>>

    /// <summary>
    /// If GData.mTempGuildData holds another guild, this asks UI026_GuildInfo to open the player's
    /// own guild; only the other branch shows the loaded guild info and closes this form here.
    /// </summary>
    void BtnCloseClick()
    {
        if (GData.mTempGuildData.guildID != GData.mGuildID)
        {
            MonoSingleton<UI026_GuildInfo>.Inst.OpenGuildInfo(GData.mGuildID, EUi.Menu1);
        }
        else
        {
            MonoSingleton<UI026_GuildInfo>.Inst.Show(true);
            MonoSingleton<UI026_GuildInfo>.Inst.UiToReturn = EUi.Menu1;

            Close();
        }
    }
    /// <summary>
    /// Shows the main screen and destroys this form and the guild info form.
    /// </summary>
    void BtnMainClick()
    {
        MonoSingleton<UI001_Main>.Inst.Show(true);

        DestroyRelatedUI();
        Close();
    }

    /// <summary>
    /// The slot number comes after the first underscore of the button's name, as in "btnCard_4";
    /// the slot's dataIdx then selects the member.
    /// </summary>
    void BtnCardClick(GameObject gObj)
    {
        string[] rSplitStr = gObj.name.Split('_');
        int rItemIdx;

        if (int.TryParse(rSplitStr[1], out rItemIdx))
        {
            if (GFunction.ChkIdxInAyRange(rItemIdx, mItemSetAy))
            {
                int rDataIdx = mItemSetAy[rItemIdx].dataIdx;

                uint rPlId = GData.mGuildMemberList[rDataIdx].commonData.plId;

                // An id of 0 has no info card, so a message box is shown instead.
                if (rPlId != 0)
                {
                    MonoSingleton<UI017_SocialInfo>.Inst.
                        OpenInfoCard(rPlId, EUi.GuildMember);
                }
                else
                    GFunction.ShowMessageBox(GFunction.GetCommStr(30117));
            }
        }
    }

    void BtnSelfClick()
    {
        MonoSingleton<UI017_SocialInfo>.Inst.OpenInfoCard(GData.mRolePlId, EUi.GuildMember);
    }

    void BtnGuildSearchClick()
    {
        MonoSingleton<UI026_GuildSearch>.Inst.OpenGuildSearch(EUi.GuildMember);
    }

    /// <summary>
    /// Asks for confirmation first; the quit request is sent only from the message box callback.
    /// </summary>
    void BtnQuitGuildClick()
    {
        GFunction.ShowMessageBox(GFunction.GetCommStr(30522) + "\n" + GFunction.GetCommStr(30544),
            SureQuitGuild);
    }

    void SureQuitGuild()
    {
        MonoSingleton<Com_Socket>.Inst.SendMsg(18, 39);
    }

    /// <summary>
    /// Hands off to the invite form, which sends its own throttled request or reopens with cached
    /// data.
    /// </summary>
    void BtnRegNotifyClick()
    {
        MonoSingleton<UI026_MemberInvite>.Inst.OpenMemberInvite();
    }
    #endregion

    #region <<< - Oth event - >>>
    /// <summary>
    /// Binds the title and function buttons, the top row, the ten list slots and the scroll panel,
    /// then measures the row spacing and ends with ResetForm.
    /// </summary>
    protected override void OnLoadComplete()
    {
        string rStrPath = ResName + "/panTitle";

        AddBtnEvent(rStrPath + "/btnClose", "BtnCloseClick");
        AddBtnEvent(rStrPath + "/btnMain", "BtnMainClick");


        rStrPath = ResName + "/grpFuncButton";

        AddBtnEvent(rStrPath + "/btnGuildSearch", "BtnGuildSearchClick");

        mBtnQuitObj = GameObject.Find(rStrPath + "/btnQuitGuild");
        AddBtnEvent(mBtnQuitObj, "BtnQuitGuildClick");

        mBtnRegNotifyObj = GameObject.Find(rStrPath + "/btnRegNotify");
        AddBtnEvent(mBtnRegNotifyObj, "BtnRegNotifyClick");
        mImgNotifyAlertObj = GameObject.Find(rStrPath + "/btnRegNotify/aniAlert");

        #region <<< Top item set >>>

        rStrPath = ResName + "/panItemList/grpItemTop";
        
        // The top row's card opens the player's own info card through BtnSelfClick instead of
        // BtnCardClick.
        AddBtnEvent(rStrPath + "/btnCard", "BtnSelfClick");

        mTopItemSet.imgHead = ComponentUtil.GetComponent<UITexture>(
            rStrPath + "/btnCard/imgHead");
        mTopItemSet.lblName = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/lblName");
        mTopItemSet.lblSacPoint = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/lblSacPoint");
        mTopItemSet.lblTotalSac = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/lblSacPoint2");
        mTopItemSet.lblRank = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/lblRank");
        mTopItemSet.lblSubLeaderMax = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/grpSubLeader/lblMaxNum");
        mTopItemSet.lblSubLeaderNow = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/grpSubLeader/lblNum");
        mTopItemSet.lblMemberMax = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/grpMember/lblMaxNum");
        mTopItemSet.lblMemberNow = ComponentUtil.GetComponent<UILabel>(
            rStrPath + "/grpMember/lblNum");

        #endregion

        for (int i = 0; i < mItemSetAy.Length; i++)
        {
            rStrPath = ResName + "/panItemList/grpItem_" + i;

            mItemSetAy[i] = new TOneItem(true);
            mItemSetAy[i].grpItem = GameObject.Find(rStrPath);

            mItemSetAy[i].imgHead = ComponentUtil.GetComponent<UITexture>(
                rStrPath + "/btnCard_" + i + "/imgHead");
            mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(
                rStrPath + "/lblName");
            mItemSetAy[i].lblSacPoint = ComponentUtil.GetComponent<UILabel>(
                 rStrPath + "/lblSacPoint");
            mItemSetAy[i].lblTotalSac = ComponentUtil.GetComponent<UILabel>(
                rStrPath + "/lblSacPoint2");
            mItemSetAy[i].lblRank = ComponentUtil.GetComponent<UILabel>(
                rStrPath + "/lblRank");
            mItemSetAy[i].btnCard = ComponentUtil.GetComponent<UIButton>(
                rStrPath + "/btnCard_" + i);

            AddBtnEvent(mItemSetAy[i].btnCard.gameObject, "BtnCardClick");

            mItemSetAy[i].imgOnlineStat = ComponentUtil.GetComponent<UISlicedSprite>(
                rStrPath + "/imgOnlineStat");

            // Slots start hidden, and ShowList activates only the ones it fills.
            GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
        }

        mPanItemList = ComponentUtil.GetComponent<UIPanel>(ResName + "/panItemList");
        mDragPanItemList = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/panItemList");

        // The row spacing comes from the first two slots, so at least two slots must be laid out a
        // fixed distance apart in the prefab.
        cItemSetTop = mItemSetAy[0].grpItem.transform.localPosition.y;
        cGap = Mathf.Abs(mItemSetAy[1].grpItem.transform.localPosition.y -
            mItemSetAy[0].grpItem.transform.localPosition.y);

        ResetForm();
    }

    /// <summary>
    /// Redraws the top row every time the form is shown. The list is re-sorted and the window reset
    /// only when IsReset was set beforehand; otherwise the previous scroll position is kept.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ShowTopItem();

            if (mIsReset)
            {
                GData.ReSortGuildMemberList();
                ResetForm();
            }

            ShowList();
        }
    }
    #endregion

    #region <<< - Out func - >>>

    /// <summary>
    /// Only switches screens; this class reads member data from GData.mGuildMemberList and never
    /// writes it.
    /// </summary>
    public void ReceiveMemberList()
    {
        Show(true);
        MonoSingleton<UI026_GuildInfo>.Inst.Show(false);
    }

    /// <summary>
    /// Inside the throttle window no request is sent, and the form reappears with the member data
    /// already in GData.
    /// </summary>
    public void OpenMemberList()
    {
        if (ChkCanRefresh())
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg(18, 45);
            mNowGameSec = GData.mGame_Sec;
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 45);
        }
        else
        {
            Show(true);
            MonoSingleton<UI026_GuildInfo>.Inst.Show(false);
        }
    }

    /// <summary>
    /// Ignored while hidden. An id of 0 re-sorts and rebuilds from the first member; any other id
    /// redraws only the first visible slot showing that player, without moving it.
    /// </summary>
    public void UpdateShowData(uint plId)
    {
        if (Visible)
        {
            if (plId == 0)
            {
                GData.ReSortGuildMemberList();
                ResetForm();
                ShowList();
            }
            else
            {
                int rDataIdx = 0;

                for (int i = 0; i < mItemSetAy.Length; i++)
                {
                    rDataIdx = mItemSetAy[i].dataIdx;

                    if ((rDataIdx >= 0) && (rDataIdx < GData.mGuildMemberList.Count) &&
                        (GData.mGuildMemberList[rDataIdx].commonData.plId == plId))
                    {
                        ShowOneItem(i, rDataIdx, 0, false);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Write-only flag telling the next OnShow to re-sort the member list and reset the view.
    /// </summary>
    public bool IsReset
    {
        set
        {
            mIsReset = value;
        }
    }
    #endregion
}
