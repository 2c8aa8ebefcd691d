/*
 * Shows the pending friend requests held in a static list, reusing a pool of nine row objects that
 * draw up to seven entries at a time while the player scrolls. OpenInviteList either asks the
 * server for the list or, while the refresh timer is still running, just reopens the form;
 * ReceiveInviteList parses the reply into the list and shows the form. Update watches the clip y
 * of the scroll panel and, after each gap of movement, moves the first drawn entry and its pool
 * slot by one row, then calls ShowList to redraw. Yes, No and card buttons turn the clicked
 * object's name back into a pool slot, use that slot's dataIdx to find the entry, and then send an
 * agree or reject reply or open an info card.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI017_FriendsInvite : UISingleton<UI017_FriendsInvite>
{
    /// <summary>
    /// Two more pool slots than drawn rows, so slot indices wrap around modulo nine as the list
    /// scrolls.
    /// </summary>
    const int MAX_OBJ_NUM = 9;
    const int MAX_SHOW_NUM = 7;
    /// <summary>
    /// Both are measured in OnLoadComplete: the local y of slot 0, and the vertical distance
    /// between slot 0 and slot 1.
    /// </summary>
    float cItemSetTop;
    float cGap;

    UIDraggablePanel mDragPanel;
    UIPanel mPanItemList;
    TOneItemSet[] mItemSetAy = new TOneItemSet[MAX_OBJ_NUM];

    UILabel mLblMaxNum;
    UILabel mLblNowNum;

    static List<TFriendClientData> mShowDataList = null;

    /// <summary>
    /// Index in mShowDataList of the first drawn entry, the pool slot that draws it, and the local
    /// y that ShowList gives that slot.
    /// </summary>
    int mNowFstIdxInData;
    int mNowFstItemSetIdx;
    float mTempPosY;

    /// <summary>
    /// mClipLastY is the clip y from the previous frame and gives the scroll direction; mClipY is
    /// the reference clip y from which the next shift threshold is measured.
    /// </summary>
    float mClipLastY;
    float mClipY;
    /// <summary>
    /// Game seconds when the list was last requested; 0 means a new request is allowed.
    /// </summary>
    static uint mNowGameSec;

    #region Unity
    void Update()
    {
        if (mPanItemList != null)
        {
            // Example: with cGap 100 this is -100, so a downward shift needs the clip y to be 200
            // below mClipY.
            int MOVE_DOWN_OFFSET = -(int)(cGap);
            float clipDistY = mPanItemList.clipRange.y - mClipY;
            if (mPanItemList.clipRange.y < mClipLastY) //往下移動
            {
                // With mClipY 0, a shift happens at clip y -200, and mClipY then becomes -100, so
                // the next shift happens at -300.
                if (clipDistY <= MOVE_DOWN_OFFSET * 2)
                {
                    // Shifts only while entries remain below the seven drawn rows.
                    if (mNowFstIdxInData + MAX_SHOW_NUM < mShowDataList.Count)
                    {
                        mNowFstIdxInData++;
                        mNowFstItemSetIdx++;
                        if (mNowFstItemSetIdx >= MAX_OBJ_NUM)
                        {
                            mNowFstItemSetIdx = 0;
                        }
                        // The slot that becomes first keeps its current y, and ShowList places the
                        // next six slots a gap apart below it.
                        mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
                        ShowList();
                        mClipY += MOVE_DOWN_OFFSET;
                    }
                }
            }
            else if (mPanItemList.clipRange.y > mClipLastY) //往上移動
            {
                // Moving up, the shift happens as soon as the clip y is back at or above the
                // reference.
                if (clipDistY >= 0)
                {
                    if (mNowFstIdxInData > 0)
                    {
                        // The new first slot is placed one gap above the slot that was first
                        // before.
                        mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
                        mTempPosY += cGap;
                        mNowFstIdxInData--;
                        mNowFstItemSetIdx--;
                        if (mNowFstItemSetIdx < 0)
                        {
                            mNowFstItemSetIdx = MAX_OBJ_NUM - 1;
                        }
                        ShowList();
                        mClipY -= MOVE_DOWN_OFFSET;
                    }
                }
            }
            // Stored every frame so that the next frame can compare against it and tell the
            // direction.
            mClipLastY = mPanItemList.clipRange.y;
        }
    }
    #endregion

    #region Show Info On Form
    /// <summary>
    /// Reads a count byte, then for each entry a uint id, three ushorts (picture, picture level,
    /// level) and an online-state byte; the static list is reused and cleared.
    /// </summary>
    void GetShowData(TByteArray aMsg)
    {
        if (mShowDataList != null)
        {
            mShowDataList.Clear();
        }
        else
        {
            mShowDataList = new List<TFriendClientData>();
        }

        TFriendClientData tempClientData;
        byte maxNum = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);

        for (int i = 0; i < maxNum; i++)
        {
            // Each entry is inserted at the front, so the last parsed entry is drawn first.
            tempClientData = new TFriendClientData(true);
            tempClientData.plId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
            tempClientData.plPic = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            tempClientData.plPicLv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            tempClientData.plLevel = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            tempClientData.plOnlineStat = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
            // Keeps the entry's position in the server's order; the reply handlers send this value
            // plus one.
            tempClientData.tempIdx = (byte)i;
            // A state past the end of ONLINE_STAT_PIC becomes off, so ShowOneItem can index that
            // table.
            if ((tempClientData.plOnlineStat < 0) || (tempClientData.plOnlineStat >= GConst.ONLINE_STAT_PIC.Length))
            {
                tempClientData.plOnlineStat = (byte)EOnlineStat.eOff;
            }

            //密友申請這邊理論上會以上線的排序做排列
            mShowDataList.Insert(0, tempClientData);

            // Stops early if the buffer runs out before the count is reached.
            if (aMsg.Index >= aMsg.Size)
                break;
        }
    }

    /// <summary>
    /// Draws from mNowFstIdxInData downward in steps of cGap, wrapping the slot index; for example,
    /// starting at slot 8 it uses slots 8, 0, 1 through 5. It never hides slots, so callers run
    /// ClearItemSet first when entries were removed.
    /// </summary>
    void ShowList()
    {
        if (!Visible) return;

        int showNum = 0;
        int itemIdx = mNowFstItemSetIdx;
        float tempY = mTempPosY;

        for (int i = mNowFstIdxInData; i < mShowDataList.Count; i++)
        {
            ShowOneItem(itemIdx, i, tempY);

            tempY -= cGap;
            itemIdx++;
            if (itemIdx >= MAX_OBJ_NUM) itemIdx = 0;

            showNum++;
            if (showNum >= MAX_SHOW_NUM) break;
        }
    }

    void ShowOneItem(int itemIdx, int dataIdx, float posY)
    {
        // A posY of 0 means the row keeps its place; UpdateShowData uses this to refresh a row
        // where it stands.
        if (posY != 0f)
        {
            TransformUtil.SetLocalPositionY(mItemSetAy[itemIdx].grpItem.transform, posY);
        }
        mItemSetAy[itemIdx].grpItem.SetGobjActive(true);
        mItemSetAy[itemIdx].lblName.text = GFunction.GetPlayerNameFromCache(mShowDataList[dataIdx].plId);
        mItemSetAy[itemIdx].imgOnlineStat.spriteName = GConst.ONLINE_STAT_PIC[mShowDataList[dataIdx].plOnlineStat];
        GCardSys.SetHeadTex(mItemSetAy[itemIdx].imgPlayer, mShowDataList[dataIdx].plPic,
            (byte)mShowDataList[dataIdx].plPicLv);
        // Any state other than on grays both the card button and the portrait.
        if (mShowDataList[dataIdx].plOnlineStat != (byte)EOnlineStat.eOn)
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
        mItemSetAy[itemIdx].lblLevel.text = mShowDataList[dataIdx].plLevel.ToString();
        // Lets the button handlers and UpdateShowData map this slot back to its entry.
        mItemSetAy[itemIdx].dataIdx = dataIdx;
    }

    /// <summary>
    /// Clears the stored request time once ChkTimeOut reports that 10 has passed, then allows a
    /// refresh only when the time is 0.
    /// </summary>
    bool ChkCanRefresh()
    {
        if (mNowGameSec != 0)
        {
            if (GFunction.ChkTimeOut(mNowGameSec, 10))
            {
                mNowGameSec = 0;
            }
        }
        return (mNowGameSec == 0);
    }

    void ShowFriendNum()
    {
        mLblNowNum.text = GData.FriendsNum.ToString();
    }

    /// <summary>
    /// Puts the first entry in slot 0 at the top and sets both clip references to the current clip
    /// y, so Update sees no movement.
    /// </summary>
    void ResetForm()
    {
        mDragPanel.ResetPosition();
        mNowFstIdxInData = 0;
        mNowFstItemSetIdx = 0;
        mTempPosY = cItemSetTop;
        mClipLastY = mPanItemList.clipRange.y;
        mClipY = mClipLastY;
    }

    void ClearItemSet()
    {
        for (int i = 0; i < mItemSetAy.Length; i++)
        {
            mItemSetAy[i].grpItem.SetGobjActive(false);
        }
    }
    #endregion

    #region Destroy UI
    /// <summary>
    /// Destroys the other friend-screen singletons, but only those that exist.
    /// </summary>
    void DestroyRelativeUI()
    {
        if (MonoSingleton<UI017_FriendsSearch>.IsExist)
        {
            MonoSingleton<UI017_FriendsSearch>.DestroyInst();
        }
        if (MonoSingleton<UI017_HelloMsgBox>.IsExist)
        {
            MonoSingleton<UI017_HelloMsgBox>.DestroyInst();
        }
        if (MonoSingleton<UI017_SocialInfo>.IsExist)
        {
            MonoSingleton<UI017_SocialInfo>.DestroyInst();
        }
        if (MonoSingleton<UI017_FriendsList>.IsExist)
        {
            MonoSingleton<UI017_FriendsList>.DestroyInst();
        }
    }
    #endregion

    #region On Click
    void BtnCloseClick()
    {
        Show(false);
        MonoSingleton<UI017_FriendsList>.Inst.OpenFriendList();
    }

    /// <summary>
    /// Unlike BtnCloseClick, this tears down the friend screens and this instance and then returns
    /// to the main UI.
    /// </summary>
    void BtnMainClick()
    {
        DestroyRelativeUI();
        Show(false);
        MonoSingleton<UI001_Main>.Inst.Show(true);
        MonoSingleton<UI017_FriendsInvite>.DestroyInst();
    }

    void BtnNoClick(GameObject gObj)
    {
        // For example, "btnNO_3" splits so that name[1] is "3", which is the pool slot.
        string[] name = gObj.name.Split('_'); //因為btnCard和btnYes是兄弟物件所以名字是btnCard_x和btnYes_x
        int itemIdx;
        if (int.TryParse(name[1], out itemIdx))
        {
            if (GFunction.ChkIdxInAyRange<TOneItemSet>(itemIdx, mItemSetAy))
            {
                int dataIdx = mItemSetAy[itemIdx].dataIdx;
                uint starterId = mShowDataList[dataIdx].plId;
                byte sortIdx = mShowDataList[dataIdx].tempIdx;
                // The message holds the stored order index plus one (for example, 0 is sent as 1),
                // then the requester's id, under the reject action.
                MonoSingleton<Com_Socket>.Inst.Push<byte>(sortIdx += 1);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(starterId);
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MSG_TYPE.MSG_TYPE_FRD, (byte)FriendAction.REPLY_REJECT);

                //不然會出現重複選同一個的問題
                mShowDataList.RemoveAt(dataIdx);
                // The entry has been removed and later indices have shifted, so every slot is
                // hidden and the rows are redrawn; then a zero-length drag is simulated on the
                // panel.
                ClearItemSet();
                ShowList();
                mDragPanel.SimulateDrag(Vector3.zero);
            }
        }
    }

    void BtnYesClick(GameObject gObj)
    {
        // The friend cap is 30, the same value shown in mLblMaxNum; at the cap, message 30123 is
        // shown and nothing is sent.
        if (GData.FriendsNum >= 30)
        {
            GFunction.ShowMessageBox(30123);
            return;
        }

        string[] name = gObj.name.Split('_'); //因為btnCard和btnYes是兄弟物件所以名字是btnCard_x和btnYes_x
        int itemIdx;
        if (int.TryParse(name[1], out itemIdx))
        {
            if (GFunction.ChkIdxInAyRange<TOneItemSet>(itemIdx, mItemSetAy))
            {
                int dataIdx = mItemSetAy[itemIdx].dataIdx;
                uint starterId = mShowDataList[dataIdx].plId;
                byte sortIdx = mShowDataList[dataIdx].tempIdx;
                MonoSingleton<Com_Socket>.Inst.Push<byte>(sortIdx += 1);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(starterId);
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MSG_TYPE.MSG_TYPE_FRD, (byte)FriendAction.REPLY_AGREE);
                // The entry stays in the list here; DelInvitePlayer removes an entry by player id.
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MSG_TYPE.MSG_TYPE_FRD, (byte)FriendAction.REPLY_AGREE);
            }
        }
    }

    void BtnCardClick(GameObject gObj)
    {
        string[] name = gObj.name.Split('_'); //因為btnCard和btnYes是兄弟物件所以名字是btnCard_x和btnYes_x
        int itemIdx;
        if (int.TryParse(name[1], out itemIdx))
        {
            if (GFunction.ChkIdxInAyRange<TOneItemSet>(itemIdx, mItemSetAy))
            {
                int dataIdx = mItemSetAy[itemIdx].dataIdx;
                uint starterId = mShowDataList[dataIdx].plId;
                // An id of 0 shows message 30117 instead of opening an info card.
                if (starterId != 0)
                {
                    MonoSingleton<UI017_SocialInfo>.Inst.OpenInfoCard(starterId, EUi.FriendInvite);
                }
                else
                {
                    GFunction.ShowMessageBox(GFunction.GetCommStr(30117));
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Binds slot i to the objects under grpItem_i; its button names end in _i, which is the suffix
    /// the click handlers parse back.
    /// </summary>
    protected override void OnLoadComplete()
    {

        //Create Item And Get Item Config
        string resStr = string.Empty;
        for (int i = 0; i < MAX_OBJ_NUM; i++)
        {
            resStr = ResName + "/panItemList/grpItem_" + i;
            mItemSetAy[i] = new TOneItemSet(true);
            mItemSetAy[i].grpItem = GameObject.Find(resStr);
            mItemSetAy[i].imgOnlineStat = ComponentUtil.GetComponent<UISlicedSprite>(resStr + "/imgOnlineStat");
            mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(resStr + "/lblName");
            mItemSetAy[i].lblLevel = ComponentUtil.GetComponent<UILabel>(resStr + "/lblLevel");
            mItemSetAy[i].imgPlayer = ComponentUtil.GetComponent<UITexture>(resStr + "/btnCard_" + i + "/imgPlayer");
            mItemSetAy[i].btnCard = ComponentUtil.GetComponent<UIButton>(resStr + "/btnCard_" + i);
            AddBtnEvent(resStr + "/btnCard_" + i, "BtnCardClick");
            AddBtnEvent(resStr + "/btnNO_" + i, "BtnNoClick");
            AddBtnEvent(resStr + "/btnYES_" + i, "BtnYesClick");
        }
        cItemSetTop = mItemSetAy[0].grpItem.transform.localPosition.y; ;

        // The gap is the absolute y distance between slots 0 and 1, and scrolling assumes that
        // every slot is spaced the same way.
        float gap2Y = Mathf.Abs(mItemSetAy[0].grpItem.transform.localPosition.y - mItemSetAy[1].grpItem.transform.localPosition.y);
        cGap = gap2Y;

        //Save Resource
        resStr = ResName + "/grpInfo";

        mLblMaxNum = ComponentUtil.GetComponent<UILabel>(resStr + "/lblMaxNum");
        mLblNowNum = ComponentUtil.GetComponent<UILabel>(resStr + "/lblNowNum");
        mLblMaxNum.text = 30.ToString();

        resStr = ResName + "/panItemList";
        mDragPanel = ComponentUtil.GetComponent<UIDraggablePanel>(resStr);
        mPanItemList = ComponentUtil.GetComponent<UIPanel>(resStr);

        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");
    }

    /// <summary>
    /// Each time the form is shown, it scrolls back to the top and redraws from the first entry.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ResetForm();
            ClearItemSet();
            ShowList();
            ShowFriendNum();
        }
    }

    #region Net Receive
    /// <summary>
    /// Fills the list from the server reply, then shows this form and hides the friend list.
    /// </summary>
    public void ReceiveInviteList(TByteArray aMsg)
    {
        GetShowData(aMsg);
        Show(true);
        MonoSingleton<UI017_FriendsList>.Inst.Show(false);
    }
    #endregion

    #region Open UI
    public void OpenInviteList()
    {
        if (ChkCanRefresh())
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MSG_TYPE.MSG_TYPE_FRD, (byte)FriendAction.CHECKREQUEST);
            // Stores the send time, so that until ChkCanRefresh allows another request, reopening
            // reuses the cached list.
            mNowGameSec = (GData.mGame_Sec);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MSG_TYPE.MSG_TYPE_FRD, (byte)FriendAction.CHECKREQUEST);
        }
        else
        {
            Show(true);
            MonoSingleton<UI017_FriendsList>.Inst.Show(false);
        }
    }
    #endregion

    #region Public Method
    /// <summary>
    /// A plId of 0 means a full reset and redraw; any other id redraws in place each slot whose
    /// entry has that id, and the range check skips slots whose dataIdx is still -1 or stale.
    /// </summary>
    public void UpdateShowData(uint plId)
    {
        if (plId == 0)
        {
            ResetForm();
            ClearItemSet();
            ShowList();
            ShowFriendNum();
        }
        else
        {
            int dataIdx = 0;
            for (int i = 0; i < mItemSetAy.Length; i++)
            {
                dataIdx = mItemSetAy[i].dataIdx;
                if ((dataIdx >= 0) && (dataIdx < mShowDataList.Count))
                {
                    if (plId == mShowDataList[dataIdx].plId)
                    {
                        ShowOneItem(i, dataIdx, 0f);
                    }
                }
            }
        }
    }

    public void UpdateFriendsNum()
    {
        ShowFriendNum();
    }

    /// <summary>
    /// Removes only the first entry with a matching id, then hides all slots and redraws like the
    /// reject handler does.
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

    /// <summary>
    /// Widget references for one pooled row; the bool argument is ignored, and the constructor
    /// nulls every reference and sets dataIdx to -1, which means no entry.
    /// </summary>
    struct TOneItemSet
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
}
