/*
 * Shows a scrollable list of players awaiting a yes or no answer, along with the guild's current
 * and maximum member counts. OpenMemberInvite requests the list from the server at most once per
 * throttle window. The reply is parsed by ReceiveMemberInvite into a static list. Update watches
 * the panel's clip range and shifts a window of up to seven rows through that list, reusing nine
 * row objects as a ring. The YES and NO buttons send the chosen player's id and wire position back
 * to the server, and NO also drops the row locally.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI026_MemberInvite : UISingleton<UI026_MemberInvite>
{
    #region Var.

    #region <<< - Const - >>>

    /// <summary>
    /// Row objects form a ring: ShowList fills at most MAX_SHOW_NUM consecutive slots starting at
    /// mNowFstItemSetIdx, wrapping back to slot 0 after slot MAX_OBJ_NUM - 1.
    /// </summary>
    private const int MAX_OBJ_NUM = 9;
    private const int MAX_SHOW_NUM = 7;
    /// <summary>
    /// Both values are measured in OnLoadComplete from the layout of slots 0 and 1, so they are 0
    /// until the form has loaded.
    /// </summary>
    private float cItemSetTop = 0;
    private float cGap = 0;

    #endregion

    /// <summary>
    /// Widgets of one reusable row; dataIdx is the index into mShowDataList the row currently
    /// shows, and -1 until it has been drawn.
    /// </summary>
    private struct TOneItemSet
    {
        public GameObject grpItem;
        public UITexture imgPlayer;
        public UILabel lblName;
        public UILabel lblLevel;
        public UISlicedSprite imgOnlineStat;
        public UIButton btnCard;
        public int dataIdx;

        public TOneItemSet(bool boolFlag)
        {
            grpItem = null;
            imgPlayer = null;
            lblName = null;
            lblLevel = null;
            imgOnlineStat = null;
            btnCard = null;
            dataIdx = -1;
        }
    }

    private UIDraggablePanel mDragPanel = null;
    private UIPanel mPanItemList = null;
    private UILabel mLblMaxNum = null;
    private UILabel mLblNowNum = null;

    private TOneItemSet[] mItemSetAy = new TOneItemSet[MAX_OBJ_NUM];

    /// <summary>
    /// mNowFstIdxInData is the first visible entry of mShowDataList, and mNowFstItemSetIdx is the
    /// ring slot that draws it; Update always moves the two together.
    /// </summary>
    private int mNowFstIdxInData = 0;
    private int mNowFstItemSetIdx = 0;
    /// <summary>
    /// Local y at which ShowList places the first visible row; each following row goes cGap lower.
    /// </summary>
    private float mTempPosY = 0;
    /// <summary>
    /// mClipLastY is the clip y seen on the previous frame, used to tell the scroll direction;
    /// mClipY is the reference the scroll distance is measured from, moved one row per shift.
    /// </summary>
    private float mClipLastY = 0;
    private float mClipY = 0;

    /// <summary>
    /// Static, so the throttle set by OpenMemberInvite outlives DestroyInst of this form; 0 means
    /// no request is being throttled.
    /// </summary>
    private static uint mNowGameSec = 0;
    #endregion

    #region <<< - MonoBehaviour func - >>>

    /// <summary>
    /// Static, so after the form is destroyed and reopened inside the throttle window, the
    /// previously received list is shown again without a new request.
    /// </summary>
    static List<TFriendClientData> mShowDataList = null;

    /// <summary>
    /// Each frame, compares the panel's clip y with the last frame's value and shifts the visible
    /// window by at most one row per frame.
    /// </summary>
    void Update()
    {
        if (mPanItemList != null)
        {
            // Example with rows 100 apart: cGapInt is -100, so moving toward lower y needs rX <=
            // -200 before the window moves forward one row.
            int cGapInt = -(int)cGap;
            float rX = mPanItemList.clipRange.y - mClipY;

            if (mPanItemList.clipRange.y < mClipLastY)
            {
                if (rX <= cGapInt * 2)
                {
                    // Forward shifts stop once the last entry is inside the window. For example,
                    // with 10 entries and 7 shown, the first visible index stops at 3.
                    if (mNowFstIdxInData + MAX_SHOW_NUM < mShowDataList.Count)
                    {
                        mNowFstIdxInData++;
                        mNowFstItemSetIdx++;
                        if (mNowFstItemSetIdx >= MAX_OBJ_NUM)
                            mNowFstItemSetIdx = 0;

                        // The new first slot was already drawn one row below the old one, so its
                        // current y becomes the anchor, and ShowList redraws the window from
                        // there.
                        mTempPosY = mItemSetAy[mNowFstItemSetIdx].
                            grpItem.transform.localPosition.y;

                        ShowList();

                        // Moves the reference down one row, so the next forward shift needs
                        // another full row of scrolling.
                        mClipY += cGapInt;
                    }
                }
            }
            else if (mPanItemList.clipRange.y > mClipLastY)
            {
                // Backward shifts happen as soon as the clip y is back at or above mClipY.
                if (rX >= 0)
                {
                    if (mNowFstIdxInData > 0)
                    {
                        // The previous slot in the ring is placed one gap above the current first
                        // row; after the decrement, slot 0 wraps to slot 8.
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

            // Recorded after both branches, so a frame with no movement changes nothing.
            mClipLastY = mPanItemList.clipRange.y;
        }
    }

    #endregion

    #region <<< - Memeber func - >>>

    #region <<< - Protocol func - >>>

    /// <summary>
    /// Reads a one-byte count, then for each player a uint id, three ushorts for picture, picture
    /// level and level, and one byte of online status. The static list is rebuilt each time rather
    /// than replaced.
    /// </summary>
    private void GetShowData(TByteArray aMsg)
    {
        if (mShowDataList != null)
        {
            mShowDataList.Clear();
        }
        else
        {
            mShowDataList = new List<TFriendClientData>();
        }

        TFriendClientData rData;

        byte aCnt = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);

        for (int i = 0; i < aCnt; i++)
        {
            rData = new TFriendClientData(true);

            rData.plId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
            rData.plPic = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            rData.plPicLv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            rData.plLevel = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            rData.plOnlineStat = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
            // Remembers the player's position in the message; BtnNoClick and BtnYesClick send it
            // back with 1 added.
            rData.tempIdx = (byte)i;

            // Any status with no matching sprite in ONLINE_STAT_PIC becomes 3, so the lookup in
            // ShowOneItem stays in range.
            if ((rData.plOnlineStat < 0) ||
                (rData.plOnlineStat >= GConst.ONLINE_STAT_PIC.Length))
                rData.plOnlineStat = 3;

            // Inserting at the front reverses the order: the last player in the message is shown
            // first.
            mShowDataList.Insert(0, rData);

            // Stops early if the buffer runs out before the announced count is reached.
            if (aMsg.Index >= aMsg.Size)
                break;
        }
    }

    #endregion

    #region <<< - Func - >>>

    /// <summary>
    /// Redraws up to MAX_SHOW_NUM rows from the current window anchor. Slots beyond the end of the
    /// data keep their previous active state; callers that shrink the list call ClearItemSet first.
    /// </summary>
    private void ShowList()
    {
        // Does nothing while hidden; OnShow calls it again once the form becomes visible.
        if (!Visible)
            return;

        int rCnt = 0;

        int rItemSetIdx = mNowFstItemSetIdx;
        float rPosY = mTempPosY;

        for (int rDataIdx = mNowFstIdxInData; rDataIdx < mShowDataList.Count; rDataIdx++)
        {
            ShowOneItem(rItemSetIdx, rDataIdx, rPosY);

            rPosY -= cGap;

            rItemSetIdx++;
            if (rItemSetIdx >= MAX_OBJ_NUM)
                rItemSetIdx = 0;

            rCnt++;
            if (rCnt >= MAX_SHOW_NUM)
                break;
        }
    }

    private void ShowOneItem(int itemIdx, int dataIdx, float posY)
    {
        // A posY of 0 means keep the row where it is; UpdateShowData relies on this to refresh a
        // row in place.
        if (posY != 0)
            TransformUtil.SetLocalPositionY(mItemSetAy[itemIdx].
                grpItem.transform, posY);

        GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].grpItem, true);

        mItemSetAy[itemIdx].lblName.text =
            GFunction.GetPlayerNameFromCache(mShowDataList[dataIdx].plId);

        mItemSetAy[itemIdx].imgOnlineStat.spriteName =
            GConst.ONLINE_STAT_PIC[mShowDataList[dataIdx].plOnlineStat];

        GCardSys.SetHeadTex(mItemSetAy[itemIdx].imgPlayer,
            mShowDataList[dataIdx].plPic, (byte)mShowDataList[dataIdx].plPicLv);

        // Any status other than 0 grays both the card button and the portrait.
        if (mShowDataList[dataIdx].plOnlineStat != 0)
        {
            mItemSetAy[itemIdx].btnCard.defaultColor = GConst.CLR_GRAY;
            mItemSetAy[itemIdx].imgPlayer.color = GConst.CLR_GRAY;
        }
        else
        {
            mItemSetAy[itemIdx].btnCard.defaultColor = GConst.CLR_WHITE;
            mItemSetAy[itemIdx].imgPlayer.color = GConst.CLR_WHITE;
        }

        mItemSetAy[itemIdx].btnCard.UpdateColor(true, true);

        mItemSetAy[itemIdx].lblLevel.text =
            mShowDataList[dataIdx].plLevel.ToString();

        // Links the slot to its entry so that button handlers and UpdateShowData can find the
        // player.
        mItemSetAy[itemIdx].dataIdx = dataIdx;
    }

    /// <summary>
    /// Clears the static timestamp once GFunction.ChkTimeOut reports it expired, so a new request
    /// is allowed only after that.
    /// </summary>
    private bool ChkCanRefresh()
    {
        if ((mNowGameSec != 0) &&
            (GFunction.ChkTimeOut(mNowGameSec, 10)))
            mNowGameSec = 0;

        return mNowGameSec == 0;
    }

    private void ShowMemberNum()
    {
        mLblNowNum.text = GData.mSelfGuildData.guildMemberNum.ToString();
        mLblMaxNum.text = GFunction.GetGuildMaxMember(
            GData.mSelfGuildData.guildLv).ToString();
    }

    /// <summary>
    /// Puts the window back at the first entry and the top slot, and takes the panel's current clip
    /// y as the new scroll reference. It needs OnLoadComplete to have set cItemSetTop and the panel
    /// references first.
    /// </summary>
    private void ResetForm()
    {
        mDragPanel.ResetPosition();

        mNowFstIdxInData = 0;
        mNowFstItemSetIdx = 0;
        mTempPosY = cItemSetTop;
        mClipLastY = mPanItemList.clipRange.y;
        mClipY = mClipLastY;

        ClearItemSet();
    }

    private void ClearItemSet()
    {
        for (int i = 0; i < mItemSetAy.Length; i++)
        {
            GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
        }
    }

    /// <summary>
    /// Destroys the other guild and social forms if they exist, so that returning to the main
    /// screen leaves none of them behind.
    /// </summary>
    private void DestroyRelativeUI()
    {
        if (MonoSingleton<UI017_SocialInfo>.IsExist)
        {
            MonoSingleton<UI017_SocialInfo>.DestroyInst();
        }

        if (MonoSingleton<UI026_GuildInfo>.IsExist)
        {
            MonoSingleton<UI026_GuildInfo>.DestroyInst();
        }

        if (MonoSingleton<UI026_MemberList>.IsExist)
        {
            MonoSingleton<UI026_MemberList>.DestroyInst();
        }
    }
    #endregion

    #region <<< - Btn event - >>>

    /// <summary>
    /// Returns to the member list and destroys this form; the static data and throttle remain.
    /// </summary>
    void BtnCloseClick()
    {
        Show(false);
        MonoSingleton<UI026_MemberList>.Inst.Show(true);

        MonoSingleton<UI026_MemberInvite>.DestroyInst();
    }

    void BtnMainClick()
    {
        DestroyRelativeUI();
        Show(false);
        MonoSingleton<UI001_Main>.Inst.Show(true);

        MonoSingleton<UI026_MemberInvite>.DestroyInst();
    }

    /// <summary>
    /// The clicked object's name carries the slot number after the first underscore, for example
    /// "btnNO_3" gives slot 3, which leads to the data entry through dataIdx.
    /// </summary>
    void BtnNoClick(GameObject gObj)
    {
        string[] rSplitStr = gObj.name.Split('_');
        int rItemIdx;

        if (int.TryParse(rSplitStr[1], out rItemIdx))
        {
            if (GFunction.ChkIdxInAyRange(rItemIdx, mItemSetAy))
            {
                int rDataIdx = mItemSetAy[rItemIdx].dataIdx;
                uint rPlId = mShowDataList[rDataIdx].plId;
                byte rTempIdx = mShowDataList[rDataIdx].tempIdx;

                MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(rTempIdx + 1));
                MonoSingleton<Com_Socket>.Inst.Push<uint>(rPlId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(18, 38);

                // Unlike YES, NO removes the entry right away and redraws from the same window
                // position without waiting for a reply.
                mShowDataList.RemoveAt(rDataIdx);
                ClearItemSet();
                ShowList();

                // A zero-length simulated drag on the panel after the list has shrunk.
                mDragPanel.SimulateDrag(Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Sends the same payload as BtnNoClick under a different message id and starts the server
    /// wait. The row stays in the list here; DelInvitePlayer is what removes a player by id.
    /// </summary>
    void BtnYesClick(GameObject gObj)
    {
        string[] rSplitStr = gObj.name.Split('_');
        int rItemIdx;

        if (int.TryParse(rSplitStr[1], out rItemIdx))
        {
            if (GFunction.ChkIdxInAyRange(rItemIdx, mItemSetAy))
            {
                int rDataIdx = mItemSetAy[rItemIdx].dataIdx;
                uint rPlId = mShowDataList[rDataIdx].plId;
                byte rTempIdx = mShowDataList[rDataIdx].tempIdx;

                MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(rTempIdx + 1));
                MonoSingleton<Com_Socket>.Inst.Push<uint>(rPlId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(18, 37);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 37);
            }
        }
    }

    /// <summary>
    /// An id of 0 has no info card to open, so a message box is shown instead.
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
                uint rPlId = mShowDataList[rDataIdx].plId;

                if (rPlId != 0)
                {
                    MonoSingleton<UI017_SocialInfo>.Inst.
                        OpenInfoCard(rPlId, EUi.MemberInvite);
                }
                else
                    GFunction.ShowMessageBox(GFunction.GetCommStr(30117));
            }
        }
    }
    #endregion

    #region <<< - Oth event - >>>
    /// <summary>
    /// Binds the nine row slots and their buttons by scene path, then the count labels and the
    /// scroll panel, and ends with ResetForm.
    /// </summary>
    protected override void OnLoadComplete()
    {
        string rStrPath = string.Empty;

        #region <<< Item set >>>

        for (int i = 0; i < MAX_OBJ_NUM; i++)
        {
            rStrPath = ResName + "/panItemList/grpItem_" + i;

            mItemSetAy[i] = new TOneItemSet(true);
            mItemSetAy[i].grpItem = GameObject.Find(rStrPath);

            mItemSetAy[i].imgOnlineStat = ComponentUtil.GetComponent<UISlicedSprite>(
                rStrPath + "/imgOnlineStat");
            mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(
                rStrPath + "/lblName");
            mItemSetAy[i].lblLevel = ComponentUtil.GetComponent<UILabel>(
                 rStrPath + "/lblLevel");
            mItemSetAy[i].imgPlayer = ComponentUtil.GetComponent<UITexture>(
                rStrPath + "/btnCard_" + i + "/imgPlayer");
            mItemSetAy[i].btnCard = ComponentUtil.GetComponent<UIButton>(
                rStrPath + "/btnCard_" + i);

            AddBtnEvent(rStrPath + "/btnCard_" + i, "BtnCardClick");
            AddBtnEvent(rStrPath + "/btnNO_" + i, "BtnNoClick");
            AddBtnEvent(rStrPath + "/btnYES_" + i, "BtnYesClick");
        }

        // The row spacing is taken from the first two slots' positions, so the prefab must lay out
        // at least two slots a fixed distance apart.
        cItemSetTop = mItemSetAy[0].grpItem.transform.localPosition.y;
        cGap = Mathf.Abs(mItemSetAy[1].grpItem.transform.localPosition.y -
            mItemSetAy[0].grpItem.transform.localPosition.y);
        #endregion

        #region <<< Info >>>
        rStrPath = ResName + "/grpInfo";

        mLblMaxNum = ComponentUtil.GetComponent<UILabel>(rStrPath + "/lblMaxNum");
        mLblNowNum = ComponentUtil.GetComponent<UILabel>(rStrPath + "/lblNowNum");
        #endregion

        rStrPath = ResName + "/panItemList";

        mDragPanel = ComponentUtil.GetComponent<UIDraggablePanel>(rStrPath);
        mPanItemList = ComponentUtil.GetComponent<UIPanel>(rStrPath);

        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");

        ResetForm();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ShowList();
            ShowMemberNum();

            // Clears bit 0 of GData.mAlertFlag, which UI026_MemberList reads to show the alert
            // image on its button for this form.
            GFunction.SetBit0_7(ref GData.mAlertFlag, 0, 0);
        }
    }
    #endregion

    #region <<< - Out func - >>>

    /// <summary>
    /// The new data is parsed before Show(true), so the OnShow redraw uses it; the window position
    /// is not reset here.
    /// </summary>
    public void ReceiveMemberInvite(TByteArray aMsg)
    {
        GetShowData(aMsg);

        Show(true);

        MonoSingleton<UI026_MemberList>.Inst.Show(false);
    }

    /// <summary>
    /// Inside the throttle window no request is sent, and the form just reappears with the static
    /// list from the last reply.
    /// </summary>
    public void OpenMemberInvite()
    {
        if (ChkCanRefresh())
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg(18, 36);
            mNowGameSec = GData.mGame_Sec;
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 36);
        }
        else
        {
            Show(true);
            MonoSingleton<UI026_MemberList>.Inst.Show(false);
        }
    }

    /// <summary>
    /// An id of 0 rebuilds the whole view from the first entry. Any other id redraws every visible
    /// slot showing that player, in place.
    /// </summary>
    public void UpdateShowData(uint plId)
    {
        if (plId == 0)
        {
            ResetForm();
            ShowList();
            ShowMemberNum();
        }
        else
        {
            int rDataIdx = 0;

            for (int i = 0; i < mItemSetAy.Length; i++)
            {
                rDataIdx = mItemSetAy[i].dataIdx;

                if ((rDataIdx >= 0) && (rDataIdx < mShowDataList.Count))
                {
                    if (plId == mShowDataList[rDataIdx].plId)
                    {
                        ShowOneItem(i, rDataIdx, 0);
                    }
                }
            }
        }
    }

    public void UpdateMemberNum()
    {
        ShowMemberNum();
    }

    /// <summary>
    /// Removes only the first entry with this id, then redraws the same way BtnNoClick does; an
    /// unknown id changes nothing.
    /// </summary>
    public void DelInvitePlayer(uint playerId)
    {
        for (int i = 0; i < mShowDataList.Count; i++)
        {
            if (mShowDataList[i].plId == playerId)
            {
                mShowDataList.RemoveAt(i);
                ClearItemSet();
                ShowList();

                mDragPanel.SimulateDrag(Vector3.zero);
                break;
            }
        }
    }
    #endregion

    #endregion
}
