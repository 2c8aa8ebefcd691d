using UnityEngine;
using System.Collections.Generic;

public class UI019_MailBox : UISingleton<UI019_MailBox>
{ 
    private const byte Max_TitleText_Num = 15;
    private const byte Max_InfoText_Num = 250;

    /// <summary>
    /// Besides the values in the trailing note, 6 means a compose view opened through
    /// SendMailToSomeone(id, true) and 7 means a compose view opened from a mail's content by
    /// B_BackMail; SetUIPanel, ResetUI, SetForm, B_Back and MailOK all switch on this value, so a
    /// new state needs a case in each of them.
    /// </summary>
    private byte mUIState = 0; //目前UI狀態 1:訊息 2:郵件 3:封包內容 4:郵件內容 5:新郵件

    private UILabel mLTitle = null; //訊息/郵件標題
    /// <summary>
    /// Index 0 is the list panel (G1), 1 the content panel (G2) and 2 the compose panel (G3), as
    /// bound in OnLoadComplete; SetUIPanel keeps exactly one of them active for states 1 to 6.
    /// </summary>
    private GameObject[] mGPanel = new GameObject[3]; //介面拆分3部分

    //第一部分:封包、郵件欄
    private UIPanel mPCardsPanel = null;
    private UIDraggablePanel mDP = null; //控制scrollbar
    /// <summary>
    /// Clip range of mPCardsPanel from the previous frame; Update compares the current clip y
    /// against it to tell whether the list is being scrolled up or down.
    /// </summary>
    private Vector4 mClipRange = new Vector4();
    /// <summary>
    /// Clip y at which the current window's top entry sits; it moves by 141 for every one-entry
    /// shift in Update and goes back to 0 in ResetUI.
    /// </summary>
    private float mTopClipY = 0.0f;
    /// <summary>
    /// Exclusive end of the shown window as a count of list positions: SetPackge and SetMail fill a
    /// row only while the 0-based position is below it. With 10 entries, mTopPackgeIdx 3 and this
    /// value 8, positions 2 to 7 are shown.
    /// </summary>
    private ushort mLastPackgeIdx = 0; //最下方封包編號
    /// <summary>
    /// 1-based list position shown in the top row; SetPackge and SetMail start at mTopPackgeIdx -
    /// 1, and Update never lowers it below 1.
    /// </summary>
    private ushort mTopPackgeIdx = 0; //最上方封包編號
    /// <summary>
    /// Six row objects reused as a ring; which one is at the top depends on mCardHeadKind, not on
    /// the array index.
    /// </summary>
    private GameObject[] mGMail = new GameObject[6];
    /// <summary>
    /// Local positions of the rows as found at load time, restored by ResetUI so the ring starts
    /// again with row 1 on top.
    /// </summary>
    private Vector3[] mGMailPos = new Vector3[6];
    private GameObject mGScrollBox = null;
    private UILabel[] mLFromName = new UILabel[6];
    private UILabel[] mLPackageTitle = new UILabel[6];
    private UICheckbox[] mBMailSelect = new UICheckbox[6];
    private UISprite[] mSMailRead = new UISprite[6];
    private UISprite[] mSMailData = new UISprite[6];
    private UITexture[] mTMailData = new UITexture[6];
    private GameObject[] mGMailData = new GameObject[6];
    /// <summary>
    /// Index 0 is the notice-list button (B3, B_SysMsg), 1 the mail-list button (B1, B_FriendMsg)
    /// and 2 the new-mail button (B2, B_NewMail); SetUIPanel shows the button for the other list
    /// and the new-mail button only on the mail list.
    /// </summary>
    private GameObject[] mGPackageBtn = new GameObject[3];
    /// <summary>
    /// Ring head from 1 to 6: the row object (seat) that is visually at the top. GetPackgeIdx turns
    /// a logical row number into a seat with it, and MovePackge advances or rewinds it by one with
    /// wrap-around.
    /// </summary>
    private byte mCardHeadKind = 0;
    /// <summary>
    /// Per seat (array index = seat - 1), the 1-based list position that seat currently shows, or 0
    /// when the seat is hidden; click and checkbox handlers read it to find the entry behind a row.
    /// </summary>
    private byte[] mSelPackgeIdx = new byte[6];
    /// <summary>
    /// Checked notices keyed by the entry's idx, so a selection survives the entry scrolling out of
    /// view; DeleteMsg sends every value in it.
    /// </summary>
    private Dictionary<byte, TMailPackgeData> mSelectPackgeIdxList = new Dictionary<byte, TMailPackgeData>();
    /// <summary>
    /// Checked mails keyed by entry idx, used the same way as mSelectPackgeIdxList in the mail
    /// list.
    /// </summary>
    private Dictionary<byte, TMailMsgData> mSelectMailIdxList = new Dictionary<byte, TMailMsgData>();
    private UILabel mLNum = null; //目前封包/郵件數量
    /// <summary>
    /// Holds the entry's idx field, not its list position, because that is the key of
    /// mPackageDataDic and mMailDataDic; 0 means nothing is open, and DeletePack and DeleteMail
    /// reset it when the open entry is deleted.
    /// </summary>
    private byte mSelectPackageIdx = 0; //這次要查詢的封包編號
    private UILabel mLMaxNum = null;
    /// <summary>
    /// Player ids whose cached name came back empty; while any remain, mail rows cannot be opened,
    /// and UpdateShowData redraws once the last one is removed.
    /// </summary>
    private List<uint> mNameIdNotOkList = new List<uint>();

    //第二部分:封包/郵件內容
    private struct TPackgeData
    {
        public uint ReceiverId;
        public uint PackageSN;
        public uint MailerId;
        /// <summary>
        /// Stored as an offset that SetPackInfo shows with 2000 added.
        /// </summary>
        public byte Year;
        public byte Month;
        public byte Day;
        public byte Hour;
        public byte Min;
        public byte Sec;
        public byte Flag;
        public ushort TitleKind;
        public ushort Pra1;
        public ushort Pra2;
        public byte Kind;
        /// <summary>
        /// Every byte left in the message after the header fields; SetPackInfo and B_RewardClick
        /// parse it by Kind: one TBagCardData for Kind 1, a counted list of rewards for Kinds 2 and
        /// 3.
        /// </summary>
        public TByteArray Data;
        /// <summary>
        /// The bool argument is not read; the constructor only gives every field a starting value,
        /// with Data set to an empty TByteArray.
        /// </summary>
        public TPackgeData(bool boolFlag)
        {
            ReceiverId = 0;
            PackageSN = 0;
            MailerId = 0;
            Year = 0;
            Month = 0;
            Day = 0;
            Hour = 0;
            Min = 0;
            Sec = 0;
            Flag = 0;
            TitleKind = 0;
            Pra1 = 0;
            Pra2 = 0;
            Kind = 0;
            Data = new TByteArray(0);
        }
    }
    /// <summary>
    /// Cached content of one player mail, keyed in mMailDataDic by the entry's idx; plPic is copied
    /// from the list entry in AddMail rather than read from the message.
    /// </summary>
    private struct TMailData
    {
        public uint PackageSN;
        public uint MailerId;
        public byte Year;
        public byte Month;
        public byte Day;
        public byte Hour;
        public byte Min;
        public byte Sec;
        public string Title;
        public string Info;
        public ushort plPic;
        public TMailData(bool boolFlag)
        {
            PackageSN = 0;
            MailerId = 0;
            Year = 0;
            Month = 0;
            Day = 0;
            Hour = 0;
            Min = 0;
            Sec = 0;
            Title = string.Empty;
            Info = string.Empty;
            plPic = 0;
        }
    }
    /// <summary>
    /// Notice content already received, keyed by entry idx; B_PackgeClick opens the content view
    /// directly when the key is present and sends a request otherwise, and DeletePack drops
    /// entries.
    /// </summary>
    private Dictionary<byte, TPackgeData> mPackageDataDic = new Dictionary<byte, TPackgeData>();
    /// <summary>
    /// Mail content already received, keyed by entry idx and handled like mPackageDataDic through
    /// AddMail and DeleteMail.
    /// </summary>
    private Dictionary<byte, TMailData> mMailDataDic = new Dictionary<byte, TMailData>();
    private UILabel[] mLInfoRewardNum = new UILabel[5];
    private GameObject[] mGInfoReward = new GameObject[5];
    /// <summary>
    /// Index 0 is the get-reward button (G2/G0/B2, B_GetReward) and 1 the reply button (G2/G0/B3,
    /// B_BackMail); SetPackInfo and SetMailInfo show at most one of them.
    /// </summary>
    private GameObject[] mGInfoBtn = new GameObject[2];
    private UILabel mLInfoTitle = null; //郵件內容的標題
    private UILabel mLInfoFromName = null; //郵件內容的寄件者
    private UILabel mLInfoYear = null;
    private UILabel mLInfoMonth = null;
    private UILabel mLInfoDay = null;
    private UILabel mLInfoHour = null;
    private UILabel mLInfoMin = null;
    private UILabel mLInfo = null; //郵件內容的附言
    private UISprite mSPackData = null;
    private UITexture mTPackData = null;

    //其他
    private GameObject mBtnMainObj = null;

    //第三部分:新郵件
    private UILabel mLMailTitle = null; //新郵件標題
    private UILabel mLMailToName = null; //新郵件接收者(好友)
    private UILabel mLMailInfo = null; //新郵件附言
    /// <summary>
    /// One recipient choice for the compose view; an id of 0 is used for the society-contribution
    /// entry that GetShowDataList adds for guild ranks 1 and 2.
    /// </summary>
    private struct TFriendListData
    {
        public uint id;
        public string name;
        public TFriendListData(bool boolFlag)
        {
            id = 0;
            name = string.Empty;
        }
    }
    /// <summary>
    /// Index into TFriendListIdxData for the chosen recipient, or -1 for none; B_SendMail sends
    /// nothing unless it lies inside that list.
    /// </summary>
    private int mToMailerIdx = 0; //好友清單Idx
    /// <summary>
    /// Recipient choices keyed by player id; since it is keyed by id, a guild member who is also a
    /// friend appears once, with the friend label.
    /// </summary>
    private Dictionary<uint, TFriendListData> mFriendDataDic = new Dictionary<uint, TFriendListData>();
    /// <summary>
    /// Recipient ids in the order GetShowDataList added them; mToMailerIdx and the picker index
    /// from SelectFriend are positions in this list.
    /// </summary>
    private List<uint> TFriendListIdxData = new List<uint>();
    /// <summary>
    /// Recipient to preselect when composing; B_NewMail sets it to 0, and GetShowDataList marks the
    /// entry with this id as chosen.
    /// </summary>
    private uint mToMailerId = 0; //本次新信件要寄的人(來源ScoialInfo)

    /// <summary>
    /// Replaces the whole selection of the active list with every entry in GData; Dictionary.Add
    /// throws if two entries share an idx. Other states change nothing but still refresh the
    /// checkboxes.
    /// </summary>
    private void B_SelectAll()
    {
        if (mUIState == 1) //封包全選
        {
            mSelectPackgeIdxList.Clear();
            for (int i = 0; i < GData.mPackgeDataList.Count; i++)
            {
                mSelectPackgeIdxList.Add(GData.mPackgeDataList[i].idx, GData.mPackgeDataList[i]);
            }
        }
        else if (mUIState == 2) //郵件全選
        {
            mSelectMailIdxList.Clear();
            for (int j = 0; j < GData.mMailDataList.Count; j++)
            {
                mSelectMailIdxList.Add(GData.mMailDataList[j].idx, GData.mMailDataList[j]);
            }
        }
        SetPackageBeSelected();
    }

    /// <summary>
    /// Hides this screen and destroys the singleton instance, so the next open starts from a fresh
    /// load and empty caches.
    /// </summary>
    private void B_Main()
    {
        MonoSingleton<UI001_Main>.Inst.Show(true);
        this.Show(false);
        MonoSingleton<UI019_MailBox>.DestroyInst();
    }

    /// <summary>
    /// Walks one level back from the current view: a list returns to the menu and destroys this
    /// instance, a content view returns to its list, and each compose state has its own exit. State
    /// 5 goes back to the mail list, 6 to the social info screen, 7 to the mail content it was
    /// opened from.
    /// </summary>
    private void B_Back()
    {
        switch (mUIState)
        {
            case 1:
            case 2:
                this.Show(false);
                MonoSingleton<UI001_Menu>.Inst.OpenMenu((int)EUi.MailBox);
                MonoSingleton<UI019_MailBox>.DestroyInst();
                break;
                //訊息單一封包
            case 3:
                mUIState = 1;
                SetUIPanel();
                SetForm();
                break;
                //郵件單一封包
            case 4:
                mUIState = 2;
                SetUIPanel();
                SetForm();
                break;
                //從新郵件畫面離開
            case 5:
                // Any non-empty title, recipient or body label counts as unsaved input; the
                // matching exit method is given to the two-button box as its callback instead of
                // being run directly.
                if (mLMailTitle.text != string.Empty ||
                    mLMailToName.text != string.Empty ||
                    mLMailInfo.text != string.Empty)
                {
                    MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_OutEdit), LeaveNewMail);
                }
                else
                {
                    LeaveNewMail();
                }
                break;
                //從social info的新信畫面離開
            case 6:
                if (mLMailTitle.text != string.Empty ||
                    mLMailToName.text != string.Empty ||
                    mLMailInfo.text != string.Empty)
                {
                    MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_OutEdit), CloseNewMail);
                }
                else
                {
                    CloseNewMail();
                }
                break;
                //郵件單一封包內容new
            case 7:
                if (mLMailTitle.text != string.Empty ||
                    mLMailToName.text != string.Empty ||
                    mLMailInfo.text != string.Empty)
                {
                    MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_OutEdit), LeaveBackMail);
                }
                else
                {
                    LeaveBackMail();
                }
                break;
        }
    }

    /// <summary>
    /// No ResetUI here, so the mail list reopens at its previous scroll window and ring head.
    /// </summary>
    private void LeaveNewMail()
    {
        mUIState = 2;
        SetUIPanel();
        SetForm();
    }

    /// <summary>
    /// Hands control back to the social info screen and destroys this instance, the exit for state
    /// 6.
    /// </summary>
    private void CloseNewMail()
    {
        this.Show(false);
        MonoSingleton<UI017_SocialInfo>.Inst.Show(true);
        MonoSingleton<UI019_MailBox>.DestroyInst();
    }

    /// <summary>
    /// Returns to the mail content view; mSelectPackageIdx still holds the mail that was being
    /// answered, so SetMailInfo redraws it.
    /// </summary>
    private void LeaveBackMail()
    {
        mUIState = 4;
        SetUIPanel();
        SetForm();
    }

    /// <summary>
    /// Switches to the notice list with ResetUI, so the view starts at the top with no selection.
    /// </summary>
    private void B_SysMsg()
    {
        mUIState = 1;
        SetUIPanel();
        ResetUI();
        SetForm();
    }

    /// <summary>
    /// GData.mRoleData.Mail is compared with the number of mails loaded; while it is larger the
    /// list is requested from the server and the view does not change. Only when the loaded list is
    /// at least that long does the mail list open with a reset scroll.
    /// </summary>
    private void B_FriendMsg()
    {
        if (GData.mRoleData.Mail > GData.mMailDataList.Count)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.SPackgeSlim_Req);
        }
        else
        {
            mUIState = 2;
            SetUIPanel();
            ResetUI();
            SetForm();
        }
    }

    /// <summary>
    /// Packet layout is a byte count followed by an (idx, sn) pair per selected entry, pushed in
    /// that order before SendMsg; an empty selection sends a count of 0. The wait is started with
    /// the same command and sub-command as the request.
    /// </summary>
    private void DeleteMsg()
    {
        switch (mUIState)
        {
            case 1:
                // The count is cast to byte, so the wire field holds the selection size modulo
                // 256.
                MonoSingleton<Com_Socket>.Inst.Push(((byte)mSelectPackgeIdxList.Count));
                foreach (KeyValuePair<byte, TMailPackgeData> kvp in mSelectPackgeIdxList)
                {
                    MonoSingleton<Com_Socket>.Inst.Push(kvp.Value.idx);
                    MonoSingleton<Com_Socket>.Inst.Push(kvp.Value.sn);
                }
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.BackUpPackge_Req);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.BackUpPackge_Req);
                break;

            case 2:
                MonoSingleton<Com_Socket>.Inst.Push(((byte)mSelectMailIdxList.Count));
                foreach (KeyValuePair<byte, TMailMsgData> kvp in mSelectMailIdxList)
                {
                    MonoSingleton<Com_Socket>.Inst.Push(kvp.Value.idx);
                    MonoSingleton<Com_Socket>.Inst.Push(kvp.Value.sn);
                }
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.MMsgDel_Req);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.MMsgDel_Req);
                break;
        }
    }

    /// <summary>
    /// Asks for confirmation first and passes DeleteMsg as the box's callback.
    /// </summary>
    private void B_DeleteMsg()
    {
        MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_BackUpPackge_Check), DeleteMsg);
    }

    /// <summary>
    /// mFriendDataDic is filled by GetShowDataList, which SetForm calls for the mail list, so the
    /// check uses the recipients from the last time that list was drawn. With none, a message is
    /// shown and the view stays.
    /// </summary>
    private void B_NewMail()
    {
        if (mFriendDataDic.Count == 0)
        {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_NoFriends));
            return;
        }
        mUIState = 5;
        mToMailerId = 0;
        SetUIPanel();
        ResetUI();
        SetForm();
    }

    private void B_GetReward()
    {
        // The bag counts as full only when the card count equals exactly 50 per unit of bagVolume;
        // with bagVolume 2 that is 100 cards. Then a dialog offers to open the bag through
        // OpenBagOk instead of claiming.
        if (GFunction.GetBagCardNum() == GData.mRoleBagData.bagVolume * 50)
        {
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_CashShop_ConvertCash_OOSpace),
                GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_CashShop_SpellCash), OpenBagOk);
        }
        else
        {
            // The claim request carries the entry's idx and its PackageSN from the cache; with no
            // cached content nothing is sent.
            if (mPackageDataDic.ContainsKey(mSelectPackageIdx))
            {
                MonoSingleton<Com_Socket>.Inst.Push(mSelectPackageIdx);
                MonoSingleton<Com_Socket>.Inst.Push(mPackageDataDic[mSelectPackageIdx].PackageSN);
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.SPackgeGetReward_Req);
            }
        }
    }

    /// <summary>
    /// SendMailToSomeone shows the compose view in state 5 with the sender preselected; the state
    /// is then set to 7 so B_Back and MailOK return to this mail's content rather than to the list.
    /// </summary>
    private void B_BackMail()
    {
        if (mMailDataDic.ContainsKey(mSelectPackageIdx))
        {
            SendMailToSomeone(mMailDataDic[mSelectPackageIdx].MailerId);
        }
        mUIState = 7;
    }

    /// <summary>
    /// Sends nothing unless the chosen index is in range and its id is still in mFriendDataDic; the
    /// title must be non-empty, while an empty body is sent as is.
    /// </summary>
    private void B_SendMail()
    {
        if (mToMailerIdx >= 0 && TFriendListIdxData.Count > mToMailerIdx)
        {
            if (mFriendDataDic.ContainsKey(TFriendListIdxData[mToMailerIdx]))
            {
                if (mLMailTitle.text == string.Empty)
                {
                    MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_LackAllInformation));
                    return;
                }
                // The flag byte depends only on whether the id is 0, which GetShowDataList uses
                // for the society-contribution entry; friends and guild members both send 0.
                if (mFriendDataDic[TFriendListIdxData[mToMailerIdx]].id == 0)
                {
                    MonoSingleton<Com_Socket>.Inst.Push((byte)0x01); //member
                }
                else
                {
                    MonoSingleton<Com_Socket>.Inst.Push((byte)0x00); //friend
                }
                // The payload continues with the uint id, the title and the body in that order.
                MonoSingleton<Com_Socket>.Inst.Push(mFriendDataDic[TFriendListIdxData[mToMailerIdx]].id);
                MonoSingleton<Com_Socket>.Inst.Push(mLMailTitle.text);
                MonoSingleton<Com_Socket>.Inst.Push(mLMailInfo.text);
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.SendMMsg_Req);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.SendMMsg_Req);
            }
        }
    }

    /// <summary>
    /// Toggles panels and buttons for the current state. States 3 and 4 leave mGPackageBtn
    /// untouched because the list panel holding them is hidden, and a state with no case here (such
    /// as 7) leaves the last layout in place.
    /// </summary>
    private void SetUIPanel()
    {
        switch (mUIState)
        {
            case 1: //訊息-封包列表
                mGPanel[0].gameObject.SetActive(true);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(false);
                mGPackageBtn[0].gameObject.SetActive(false);
                mGPackageBtn[1].gameObject.SetActive(true);
                mGPackageBtn[2].gameObject.SetActive(false);
                GameObjectUtil.SetGobjActive(mBtnMainObj, true);
                break;
            case 2://郵件-封包列表
                mGPanel[0].gameObject.SetActive(true);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(false);
                mGPackageBtn[0].gameObject.SetActive(true);
                mGPackageBtn[1].gameObject.SetActive(false);
                mGPackageBtn[2].gameObject.SetActive(true);
                GameObjectUtil.SetGobjActive(mBtnMainObj, true);
                break;
            case 3://訊息-封包內容
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(true);
                mGPanel[2].gameObject.SetActive(false);
                GameObjectUtil.SetGobjActive(mBtnMainObj, true);
                break;
            case 4://郵件-封包內容
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(true);
                mGPanel[2].gameObject.SetActive(false);
                GameObjectUtil.SetGobjActive(mBtnMainObj, true);
                break;
            case 5://新郵件
            case 6:
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(true);
                // The main-menu button is hidden only while composing.
                GameObjectUtil.SetGobjActive(mBtnMainObj, false);
                break;
        }
    }

    /// <summary>
    /// Puts the list back at its first entry: rows return to their load-time positions, the drag
    /// panel, clip tracking and scroll box reset, the ring head becomes 1 and the window becomes
    /// positions 1 to min(count, 6). For example, 4 entries give mLastPackgeIdx 4 and 9 entries
    /// give 6.
    /// </summary>
    private void ResetUI()
    {
        switch (mUIState)
        {
            case 1:
                for (int i = 0; i < 6; i++)
                {
                    TransformUtil.SetLocalPositionX(mGMail[i].transform, mGMailPos[i].x);
                    TransformUtil.SetLocalPositionY(mGMail[i].transform, mGMailPos[i].y);
                    TransformUtil.SetLocalPositionZ(mGMail[i].transform, mGMailPos[i].z);
                }
                mDP.ResetPosition();
                TransformUtil.SetLocalPositionY(mPCardsPanel.transform, 0.0f);
                mTopClipY = 0.0f;
                TransformUtil.SetLocalPositionY(mGScrollBox.transform, 0.0f);
                mCardHeadKind = 1;
                mSelectPackgeIdxList.Clear();
                mSelectPackageIdx = 0;
                mTopPackgeIdx = 1;
                if (GData.mPackgeDataList.Count > 6)
                {
                    mLastPackgeIdx = 6;
                }
                else
                {
                    mLastPackgeIdx = (ushort)GData.mPackgeDataList.Count;
                }
                break;
            case 2:
                for (int i = 0; i < 6; i++)
                {
                    TransformUtil.SetLocalPositionX(mGMail[i].transform, mGMailPos[i].x);
                    TransformUtil.SetLocalPositionY(mGMail[i].transform, mGMailPos[i].y);
                    TransformUtil.SetLocalPositionZ(mGMail[i].transform, mGMailPos[i].z);
                }
                mDP.ResetPosition();
                TransformUtil.SetLocalPositionY(mPCardsPanel.transform, 0.0f);
                mTopClipY = 0.0f;
                TransformUtil.SetLocalPositionY(mGScrollBox.transform, 0.0f);
                mCardHeadKind = 1;
                // This clears the notice selection in the mail-list state as well.
                mSelectPackgeIdxList.Clear();
                mSelectPackageIdx = 0;
                mTopPackgeIdx = 1;
                if (GData.mMailDataList.Count > 6)
                {
                    mLastPackgeIdx = 6;
                }
                else
                {
                    mLastPackgeIdx = (ushort)GData.mMailDataList.Count;
                }
                break;
            case 3: //訊息-封包內容
                break;
            case 4: //郵件-封包內容
                break;
            case 5: //新郵件
            case 6:
                // Entering a compose state clears all three input labels, which is also what
                // B_Back checks to decide whether to ask before leaving.
                mLMailTitle.text = string.Empty;
                mLMailToName.text = string.Empty;
                mLMailInfo.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Fills the visible panel from current data. The count limit label is set to 60 for both
    /// lists. Opening the mail list also rebuilds the recipient list, which B_NewMail relies on.
    /// </summary>
    private void SetForm()
    {
        switch (mUIState)
        {
            case 1: //訊息-封包列表
                SetPackge();
                mLTitle.text = GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_Notice);
                mLNum.text = GData.mPackgeDataList.Count.ToString();
                mLMaxNum.text = 60.ToString();
                break;
            case 2://郵件-封包列表
                SetMail();
                mLTitle.text = GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_Mail);
                mLNum.text = GData.mMailDataList.Count.ToString();
                mLMaxNum.text = 60.ToString();

                GetShowDataList(false);
                break;
            case 3://訊息-封包內容
                SetPackInfo();
                break;
            case 4://郵件-封包內容
                // -1 is set before SetMailInfo; B_BackMail later chooses the recipient through
                // SendMailToSomeone.
                mToMailerIdx = -1;
                SetMailInfo();
                break;
            case 5://新郵件
                mToMailerIdx = -1;
                if (mFriendDataDic.Count > 0)
                {
                    // Picks the first recipient and shows the first name that the dictionary
                    // enumerates; when a preset recipient exists, OnShow and UpdateShowData call
                    // DoMail afterwards and replace this choice.
                    SelectFriend(0);

                    foreach (KeyValuePair<uint, TFriendListData> kvp in mFriendDataDic)
                    {
                        mLMailToName.text = kvp.Value.name;
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the recipient choices in a fixed order: friends, then guild members who are not
    /// already present, then the id-0 society-contribution entry for guild ranks 1 and 2. Each name
    /// gets a bracketed label for its group. The isDoMailer argument is not read.
    /// </summary>
    private void GetShowDataList(bool isDoMailer)
    {
        // Runs first so that ids whose names are missing from the cache are recorded before those
        // names are used below.
        CheckFriendName();
        TFriendListIdxData.Clear();
        mFriendDataDic.Clear();
        mToMailerIdx = -1;
        // One struct is reused for every entry; Dictionary.Add stores a copy, so later changes to
        // iFriend do not alter earlier entries.
        TFriendListData iFriend = new TFriendListData(true);
        // Starts at index 1, so slot 0 of GData.mFriendListAy is never offered; CheckFriendName
        // skips it the same way.
        for (uint i = 1; i < GData.mFriendListAy.Length; i++)
        {
            if (GData.mFriendListAy[i].plId != 0)
            {
                iFriend.id = GData.mFriendListAy[i].plId;
                iFriend.name = GFunction.GetPlayerNameFromCache(GData.mFriendListAy[i].plId) + string.Format(" [{0}]", GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_Friend));
                mFriendDataDic.Add(iFriend.id, iFriend);
                TFriendListIdxData.Add(iFriend.id);
                // When the id equals mToMailerId, that entry becomes the choice and its name fills
                // the recipient label; if none matches, mToMailerIdx stays -1.
                if (iFriend.id == mToMailerId)
                {
                    mToMailerIdx = TFriendListIdxData.Count - 1;
                    mLMailToName.text = iFriend.name;
                }
            }
        }
        if (GData.mGuildID != 0)
        {
            for (int i = 0; i < GData.mGuildMemberList.Count; i++)
            {
                if (GData.mGuildMemberList[i].commonData.plId != 0)
                {
                    iFriend.id = GData.mGuildMemberList[i].commonData.plId;
                    iFriend.name = GFunction.GetPlayerNameFromCache(iFriend.id) + string.Format(" [{0}]", GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_Member));
                    if (!mFriendDataDic.ContainsKey(iFriend.id))
                    {
                        mFriendDataDic.Add(iFriend.id, iFriend);
                        TFriendListIdxData.Add(iFriend.id);
                        if (iFriend.id == mToMailerId)
                        {
                            mToMailerIdx = TFriendListIdxData.Count - 1;
                            mLMailToName.text = iFriend.name;
                        }
                    }
                }
            }
        }
        //社會貢獻
        if (GData.mGuildRank == 1 || GData.mGuildRank == 2)
        {
            // With mToMailerId at 0 this entry matches and becomes the chosen recipient, filling
            // the recipient label as well.
            iFriend.id = 0;
            iFriend.name = GFunction.GetCommStr((ushort)TComStrData.TStrKind.Str_MailBox_SocietyContribution);
            if (!mFriendDataDic.ContainsKey(iFriend.id))
            {
                mFriendDataDic.Add(iFriend.id, iFriend);
                TFriendListIdxData.Add(iFriend.id);
                if (iFriend.id == mToMailerId)
                {
                    mToMailerIdx = TFriendListIdxData.Count - 1;
                    mLMailToName.text = iFriend.name;
                }
            }
        }
    }

    /// <summary>
    /// Opens the bag with EUi.MailBox passed in and hides this screen without destroying it.
    /// </summary>
    private void OpenBagOk()
    {
        MonoSingleton<UI003_Bag>.Inst.OpenBag(0, EUi.MailBox);
        this.Show(false);
    }

    /// <summary>
    /// Maps a logical row (1 = top) to the seat that shows it, rotated by mCardHeadKind; this
    /// equals ((idx - 1 + mCardHeadKind - 1) mod 6) + 1. With mCardHeadKind 3, row 1 is seat 3 and
    /// row 5 is seat 1. idx must be 1 to 6, and a head outside 1 to 6 falls back to no rotation.
    /// </summary>
    private byte GetPackgeIdx(byte idx) //取得的封包順序(共6個封包) 封包編號是1~6
    {
        byte[] iKind1 = new byte[6] { 1, 2, 3, 4, 5, 6 };
        byte[] iKind2 = new byte[6] { 2, 3, 4, 5, 6, 1 };
        byte[] iKind3 = new byte[6] { 3, 4, 5, 6, 1, 2 };
        byte[] iKind4 = new byte[6] { 4, 5, 6, 1, 2, 3 };
        byte[] iKind5 = new byte[6] { 5, 6, 1, 2, 3, 4 };
        byte[] iKind6 = new byte[6] { 6, 1, 2, 3, 4, 5 };
        switch (mCardHeadKind)
        {
            case 1:
                return iKind1[idx - 1];
            case 2:
                return iKind2[idx - 1];
            case 3:
                return iKind3[idx - 1];
            case 4:
                return iKind4[idx - 1];
            case 5:
                return iKind5[idx - 1];
            case 6:
                return iKind6[idx - 1];
        }
        return iKind1[idx - 1];
    }

    /// <summary>
    /// Kind 1 moves the seat at the top 840 units down, so it becomes the bottom of the ring, then
    /// advances the head so the next seat is on top; kind 2 moves the bottom seat 840 up and
    /// rewinds the head. The scroll box shifts 141 per step, the same amount Update applies to
    /// mTopClipY.
    /// </summary>
    private void MovePackge(byte kind) //向上移動
    {
        switch (kind)
        {
            case 1://封包往上滾動
                byte iGetSeat = (byte)(GetPackgeIdx(1) - 1);
                TransformUtil.SetLocalPositionY(mGMail[iGetSeat].transform, mGMail[iGetSeat].transform.localPosition.y - 840.0f);
                TransformUtil.SetLocalPositionY(mGScrollBox.transform, mGScrollBox.transform.localPosition.y - 141.0f);
                mCardHeadKind++;
                // Wraps the head from 6 back to 1, so seven upward steps end where one step does.
                if (mCardHeadKind > 6)
                {
                    mCardHeadKind = 1;
                }
                break;
            case 2: //封包往下滾動
                iGetSeat = (byte)(GetPackgeIdx(6) - 1);
                TransformUtil.SetLocalPositionY(mGMail[iGetSeat].transform, mGMail[iGetSeat].transform.localPosition.y + 840.0f);
                TransformUtil.SetLocalPositionY(mGScrollBox.transform, mGScrollBox.transform.localPosition.y + 141.0f);
                mCardHeadKind--;
                if (mCardHeadKind < 1)
                {
                    mCardHeadKind = 6;
                }
                break;
        }
    }

    /// <summary>
    /// Fills logical rows 1 to 6 from list position mTopPackgeIdx - 1 onward, hiding rows past the
    /// window. With mTopPackgeIdx 3, mLastPackgeIdx 8 and head 3, row 1 is seat 3 and gets 0-based
    /// entry 2, so mSelPackgeIdx[2] becomes 3.
    /// </summary>
    private void SetPackge()
    {
        ushort iIdx = (ushort)(mTopPackgeIdx - 1);
        byte iSeat = 0;

        for (byte i = 1; i <= 6; i++)
        {
            iSeat = GetPackgeIdx(i);
            if (iIdx < mLastPackgeIdx)
            {
                SetPackgeData(iSeat, iIdx);
                // Stores the 1-based position so that 0 can stand for an empty seat.
                mSelPackgeIdx[iSeat - 1] = (byte)(iIdx + 1);
                mGMail[iSeat - 1].gameObject.SetActive(true);
            }
            else
            {
                mGMail[iSeat - 1].gameObject.SetActive(false);
                mSelPackgeIdx[iSeat - 1] = 0;
            }
            iIdx++;
        }
        SetPackageBeSelected();
    }

    /// <summary>
    /// Adds to mNameIdNotOkList every friend (from index 1) and guild member whose cached name is
    /// empty, without adding duplicates; it never removes ids, which only UpdateShowData does.
    /// </summary>
    private void CheckFriendName()
    {
        string iNameStr = string.Empty;
        for (uint j = 1; j < GData.mFriendListAy.Length; j++)
        {
            if (GData.mFriendListAy[j].plId != 0)
            {
                iNameStr = GFunction.GetPlayerNameFromCache(GData.mFriendListAy[j].plId);
                if (iNameStr == string.Empty)
                {
                    if (!mNameIdNotOkList.Contains(GData.mFriendListAy[j].plId))
                    {
                        mNameIdNotOkList.Add(GData.mFriendListAy[j].plId);
                    }
                }
            }
        }
        for (int i = 0; i < GData.mGuildMemberList.Count; i++)
        {
            if (GData.mGuildMemberList[i].commonData.plId != 0)
            {
                iNameStr = GFunction.GetPlayerNameFromCache(GData.mGuildMemberList[i].commonData.plId);
                if (iNameStr == string.Empty)
                {
                    if (!mNameIdNotOkList.Contains(GData.mGuildMemberList[i].commonData.plId))
                    {
                        mNameIdNotOkList.Add(GData.mGuildMemberList[i].commonData.plId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same window walk as SetPackge, but filling rows from GData.mMailDataList through
    /// SetMailData.
    /// </summary>
    private void SetMail()
    {
        ushort iIdx = (ushort)(mTopPackgeIdx - 1);
        byte iSeat = 0;

        for (byte i = 1; i <= 6; i++)
        {
            iSeat = GetPackgeIdx(i);
            if (iIdx < mLastPackgeIdx)
            {
                SetMailData(iSeat, iIdx);
                mSelPackgeIdx[iSeat - 1] = (byte)(iIdx + 1);
                mGMail[iSeat - 1].gameObject.SetActive(true);
            }
            else
            {
                mGMail[iSeat - 1].gameObject.SetActive(false);
                mSelPackgeIdx[iSeat - 1] = 0;
            }
            iIdx++;
        }
        SetPackageBeSelected();
    }

    /// <summary>
    /// idx is the seat (1 to 6) and dataidx the 0-based list position. The title comes from the
    /// string set for tilteid formatted with Pra1 and Pra2, and the sender text is its third
    /// string. Bit 0 of flag toggles the read marker, and bit 1 picks the icon: a card head when
    /// cardid is non-zero, otherwise one of two sprites.
    /// </summary>
    private void SetPackgeData(byte idx, ushort dataidx)
    {
        // The starting value is replaced by the list entry on the next line.
        TMailPackgeData iPackageData = new TMailPackgeData(true);
        iPackageData = GData.mPackgeDataList[dataidx];
        //第一部分
        TTriStrData iData = new TTriStrData(true);
        iData = GFunction.GetMailBoxStr(iPackageData.tilteid);
        mLPackageTitle[idx - 1].text = string.Format(iData.Str1, iPackageData.Pra1, iPackageData.Pra2);
        mLFromName[idx - 1].text = iData.Str3;
        int iFlag = GFunction.GetBit0_7(GData.mPackgeDataList[dataidx].flag, 0);
        mSMailRead[idx - 1].gameObject.SetActive(iFlag != 0);
        int iFlag2 = GFunction.GetBit0_7(GData.mPackgeDataList[dataidx].flag, 1);
        if (iFlag2 > 0)
        {
            if (GData.mPackgeDataList[dataidx].cardid != 0)
            {
                mSMailData[idx - 1].gameObject.SetActive(false);
                mTMailData[idx - 1].gameObject.SetActive(false);
                mGMailData[idx - 1].gameObject.SetActive(true);
                GCardSys.SetCardHead(mGMailData[idx - 1], GData.mPackgeDataList[dataidx].cardid, GData.mPackgeDataList[dataidx].cardlv);
            }
            else
            {
                mSMailData[idx - 1].gameObject.SetActive(true);
                mTMailData[idx - 1].gameObject.SetActive(false);
                mGMailData[idx - 1].gameObject.SetActive(false);
                mSMailData[idx - 1].spriteName = "C1UI_119";
            }
        }
        else
        {
            mSMailData[idx - 1].gameObject.SetActive(true);
            mTMailData[idx - 1].gameObject.SetActive(false);
            mGMailData[idx - 1].gameObject.SetActive(false);
            mSMailData[idx - 1].spriteName = "C1UI_068";
        }
    }

    /// <summary>
    /// Shows the mail's own title and the sender's cached name; an empty name puts the sender id
    /// into mNameIdNotOkList, which blocks opening mails until UpdateShowData clears it. The icon
    /// is always the sender's head texture.
    /// </summary>
    private void SetMailData(byte idx, ushort dataidx)
    {
        mLPackageTitle[idx - 1].text = GData.mMailDataList[dataidx].tilte;
        mLFromName[idx - 1].text = GFunction.GetPlayerNameFromCache(GData.mMailDataList[dataidx].msgerid);
        if (mLFromName[idx - 1].text == string.Empty)
        {
            if (!mNameIdNotOkList.Contains(GData.mMailDataList[dataidx].msgerid))
            {
                mNameIdNotOkList.Add(GData.mMailDataList[dataidx].msgerid);
            }
        }
        int iFlag = GFunction.GetBit0_7(GData.mMailDataList[dataidx].flag, 0);
        mSMailRead[idx - 1].gameObject.SetActive(iFlag != 0);
        mSMailData[idx - 1].gameObject.SetActive(false);
        mTMailData[idx - 1].gameObject.SetActive(true);
        mGMailData[idx - 1].gameObject.SetActive(false);
        GCardSys.SetHeadTex(mTMailData[idx - 1], GData.mMailDataList[dataidx].plPic, (byte)GData.mMailDataList[dataidx].plLv);
    }

    /// <summary>
    /// Turns the clicked button's name into a seat, then into a list position through
    /// mSelPackgeIdx; a hidden seat (0) or any other name does nothing. Cached content opens at
    /// once; otherwise a request with idx and sn is sent and mSelectPackageIdx is set so the reply
    /// can be shown.
    /// </summary>
    private void B_PackgeClick(object obj)
    {
        string name = ((GameObject)obj).name;
        byte iSeat = 0;
        switch (name)
        {
            case "Button1":
                iSeat = 1;
                break;
            case "Button2":
                iSeat = 2;
                break;
            case "Button3":
                iSeat = 3;
                break;
            case "Button4":
                iSeat = 4;
                break;
            case "Button5":
                iSeat = 5;
                break;
            case "Button6":
                iSeat = 6;
                break;
            default:
                return;
        }
        byte tIdx = mSelPackgeIdx[iSeat - 1];
        if (tIdx == 0)
        {
            return;
        }
        if (mUIState == 1) //對應的封包點擊
        {
            // Notice content is keyed by the entry's own idx, as is the mail cache checked in the
            // branch below.
            if (!mPackageDataDic.ContainsKey(GData.mPackgeDataList[tIdx - 1].idx))
            {
                MonoSingleton<Com_Socket>.Inst.Push(GData.mPackgeDataList[tIdx - 1].idx);
                MonoSingleton<Com_Socket>.Inst.Push(GData.mPackgeDataList[tIdx - 1].sn);
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.SPackgeContent_Req);
                mSelectPackageIdx = GData.mPackgeDataList[tIdx - 1].idx;
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.SPackgeContent_Req);
            }
            else
            {
                mSelectPackageIdx = GData.mPackgeDataList[tIdx - 1].idx;
                mUIState = 3;
                SetUIPanel();
                ResetUI();
                SetForm();
            }
        }
        else if (mUIState == 2)
        {
            // No mail opens while any sender name is unresolved.
            if (mNameIdNotOkList.Count != 0)
            {
                return;
            }
            if (!mMailDataDic.ContainsKey(GData.mMailDataList[tIdx - 1].idx))
            {
                MonoSingleton<Com_Socket>.Inst.Push(GData.mMailDataList[tIdx - 1].idx);
                MonoSingleton<Com_Socket>.Inst.Push(GData.mMailDataList[tIdx - 1].sn);
                MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.MailMsgContent_Req);
                mSelectPackageIdx = GData.mMailDataList[tIdx - 1].idx;
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MsgCmd.MsgPack, (byte)MsgSub.MsgPack.MailMsgContent_Req);
            }
            else
            {
                mSelectPackageIdx = GData.mMailDataList[tIdx - 1].idx;
                mUIState = 4;
                SetUIPanel();
                ResetUI();
                SetForm();
            }
        }
    }

    /// <summary>
    /// Works like B_PackgeClick but with Checkbox names: a check adds the entry by idx and an
    /// uncheck removes it, and repeated events for the same state change nothing.
    /// </summary>
    private void OnCheckedClick(bool isChk, GameObject gObj)
    {
        string name = ((GameObject)gObj).name;
        byte iSeat = 0;
        switch (name)
        {
            case "Checkbox1":
                iSeat = 1;
                break;
            case "Checkbox2":
                iSeat = 2;
                break;
            case "Checkbox3":
                iSeat = 3;
                break;
            case "Checkbox4":
                iSeat = 4;
                break;
            case "Checkbox5":
                iSeat = 5;
                break;
            case "Checkbox6":
                iSeat = 6;
                break;
            default:
                return;
        }
        byte tIdx = mSelPackgeIdx[iSeat - 1];
        if (tIdx == 0)
        {
            return;
        }
        if (mUIState == 1) //對應的封包選取
        {
            TMailPackgeData iPackage = GData.mPackgeDataList[tIdx - 1];
            if (isChk)
            {
                if (!mSelectPackgeIdxList.ContainsKey(iPackage.idx))
                {
                    mSelectPackgeIdxList.Add(iPackage.idx, iPackage);
                }
            }
            else
            {
                if (mSelectPackgeIdxList.ContainsKey(iPackage.idx))
                {
                    mSelectPackgeIdxList.Remove(iPackage.idx);
                }
            }
        }
        else if (mUIState == 2)
        {
            TMailMsgData iMail = GData.mMailDataList[tIdx - 1];
            if (isChk)
            {
                if (!mSelectMailIdxList.ContainsKey(iMail.idx))
                {
                    mSelectMailIdxList.Add(iMail.idx, iMail);
                }
            }
            else
            {
                if (mSelectMailIdxList.ContainsKey(iMail.idx))
                {
                    mSelectMailIdxList.Remove(iMail.idx);
                }
            }
        }
        SetPackageBeSelected();
    }

    /// <summary>
    /// Sets each visible checkbox from the selection of the active list. It loops over seats 0 to
    /// min(count, 6) - 1 and reads mSelPackgeIdx for each, so those seats must hold an entry.
    /// </summary>
    private void SetPackageBeSelected()
    {
        byte iLoopNum;
        if (mUIState == 1)
        {
            if (GData.mPackgeDataList.Count >= 6)
            {
                iLoopNum = 6;
            }
            else
            {
                iLoopNum = (byte)GData.mPackgeDataList.Count;
            }
            for (int i = 0; i < iLoopNum; i++)
            {
                mBMailSelect[i].isChecked = mSelectPackgeIdxList.ContainsKey(GData.mPackgeDataList[mSelPackgeIdx[i] - 1].idx);
            }
        }
        else if (mUIState == 2)
        {
            if (GData.mMailDataList.Count >= 6)
            {
                iLoopNum = 6;
            }
            else
            {
                iLoopNum = (byte)GData.mMailDataList.Count;
            }
            for (int i = 0; i < iLoopNum; i++)
            {
                mBMailSelect[i].isChecked = mSelectMailIdxList.ContainsKey(GData.mMailDataList[mSelPackgeIdx[i] - 1].idx);
            }
        }
    }

    /// <summary>
    /// Draws the cached notice for mSelectPackageIdx, or nothing when it is not cached. Title and
    /// body use the first two strings for TitleKind formatted with Pra1 and Pra2; bit 1 of Flag
    /// picks the icon and shows the get-reward button only when set. The reward slots depend on
    /// Kind.
    /// </summary>
    private void SetPackInfo()
    {
        if (mPackageDataDic.ContainsKey(mSelectPackageIdx))
        {
            TPackgeData iPackgeData = new TPackgeData(true);
            iPackgeData = mPackageDataDic[mSelectPackageIdx];
            TTriStrData iData = new TTriStrData(true);
            iData = GFunction.GetMailBoxStr(iPackgeData.TitleKind);
            mLInfoTitle.text = string.Format(iData.Str1, iPackgeData.Pra1, iPackgeData.Pra2);
            mLInfo.text = string.Format(iData.Str2, iPackgeData.Pra1, iPackgeData.Pra2);
            mLInfoFromName.text = iData.Str3;
            mLInfoYear.text = (mPackageDataDic[mSelectPackageIdx].Year + 2000).ToString();
            mLInfoMonth.text = mPackageDataDic[mSelectPackageIdx].Month.ToString();
            mLInfoDay.text = mPackageDataDic[mSelectPackageIdx].Day.ToString();
            mLInfoHour.text = mPackageDataDic[mSelectPackageIdx].Hour.ToString();
            mLInfoMin.text = mPackageDataDic[mSelectPackageIdx].Min.ToString();
            mSPackData.gameObject.SetActive(true);
            mTPackData.gameObject.SetActive(false);
            int iFlag = GFunction.GetBit0_7(mPackageDataDic[mSelectPackageIdx].Flag, 1);
            if (iFlag == 0)
            {
                mSPackData.spriteName = "C1UI_068";
                mGInfoBtn[0].gameObject.SetActive(false);
                mGInfoBtn[1].gameObject.SetActive(false);
            }
            else
            {
                mSPackData.spriteName = "C1UI_119";
                mGInfoBtn[0].gameObject.SetActive(true);
                mGInfoBtn[1].gameObject.SetActive(false);
            }
            switch (mPackageDataDic[mSelectPackageIdx].Kind)
            {
                // Kind 0 has no attachment, so all five reward slots are hidden.
                case 0:
                    for (int i = 0; i < 5; i++)
                    {
                        mGInfoReward[i].gameObject.SetActive(false);
                    }
                    break;
                // Kind 1 holds one card: a ranklv above 1 shows it with reward kind 3 and its
                // rank, otherwise with kind 4 and a count of 1; the other four slots are set to
                // kind 0.
                case 1:
                    for (int i = 0; i < 5; i++)
                    {
                        mGInfoReward[i].gameObject.SetActive(true);
                    }
                    TByteArray iGetMsg = mPackageDataDic[mSelectPackageIdx].Data;
                    TBagCardData iCard = new TBagCardData(true);
                    iCard.GetData(ref iGetMsg);
                    if (iCard.ranklv > 1)
                    {
                        GFunction.SetReward(mGInfoReward[0], 3, iCard.cardId, iCard.rank);
                    }
                    else
                    {
                        GFunction.SetReward(mGInfoReward[0], 4, iCard.cardId, 1);
                    }
                    GFunction.SetReward(mGInfoReward[1], 0, 0, 0);
                    GFunction.SetReward(mGInfoReward[2], 0, 0, 0);
                    GFunction.SetReward(mGInfoReward[3], 0, 0, 0);
                    GFunction.SetReward(mGInfoReward[4], 0, 0, 0);
                    break;
                // Kinds 2 and 3 hold a byte count followed by that many (byte kind, uint id, uint
                // num) records of 9 bytes each; slots past the count get zeros. With a count of 2,
                // two records (18 bytes) are read and slots 2 to 4 are set to 0.
                case 2:
                case 3:
                    for (int i = 0; i < 5; i++)
                    {
                        mGInfoReward[i].gameObject.SetActive(true);
                    }
                    TByteArray iMsg = mPackageDataDic[mSelectPackageIdx].Data;
                    byte iIdKind = 0;
                    uint iId = 0;
                    uint iNum = 0;
                    byte iPageShowNum = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
                    for (int i = 0; i < 5; i++)
                    {
                        if (i < iPageShowNum)
                        {
                            iIdKind = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
                            iId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
                            iNum = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
                        }
                        else
                        {
                            iIdKind = 0;
                            iId = 0;
                            iNum = 0;
                        }
                        GFunction.SetReward(mGInfoReward[i], iIdKind, iId, iNum);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Draws the cached mail for mSelectPackageIdx, or nothing when it is not cached: sender head
    /// texture, reply button on, reward button and all reward slots off.
    /// </summary>
    private void SetMailInfo()
    {
        if (mMailDataDic.ContainsKey(mSelectPackageIdx))
        {
            mLInfoTitle.text = mMailDataDic[mSelectPackageIdx].Title;
            mLInfoFromName.text = GFunction.GetPlayerNameFromCache(mMailDataDic[mSelectPackageIdx].MailerId);
            mLInfoYear.text = (mMailDataDic[mSelectPackageIdx].Year + 2000).ToString();
            mLInfoMonth.text = mMailDataDic[mSelectPackageIdx].Month.ToString();
            mLInfoDay.text = mMailDataDic[mSelectPackageIdx].Day.ToString();
            mLInfoHour.text = mMailDataDic[mSelectPackageIdx].Hour.ToString();
            mLInfoMin.text = mMailDataDic[mSelectPackageIdx].Min.ToString();
            mTPackData.gameObject.SetActive(true);
            mSPackData.gameObject.SetActive(false);
            GCardSys.SetHeadTex(mTPackData, mMailDataDic[mSelectPackageIdx].plPic);
            mGInfoBtn[0].gameObject.SetActive(false);
            mGInfoBtn[1].gameObject.SetActive(true);
            mGInfoReward[0].gameObject.SetActive(false);
            mGInfoReward[1].gameObject.SetActive(false);
            mGInfoReward[2].gameObject.SetActive(false);
            mGInfoReward[3].gameObject.SetActive(false);
            mGInfoReward[4].gameObject.SetActive(false);
            mLInfo.text = mMailDataDic[mSelectPackageIdx].Info;
        }
    }

    /// <summary>
    /// Called by the picker with the chosen position, which is used as an index into
    /// TFriendListIdxData.
    /// </summary>
    private void SelectFriend(int idx)
    {
        mToMailerIdx = idx;
    }

    /// <summary>
    /// Lists the names in the order mFriendDataDic enumerates them and lets the picker write the
    /// choice into mLMailToName and call SelectFriend; with no recipients nothing opens.
    /// </summary>
    private void B_SelectFriend()
    {
        uint iIdx = 0;
        if (mFriendDataDic.Count > 0)
        {
            string[] iPickitem = new string[mFriendDataDic.Count];
            foreach (KeyValuePair<uint, TFriendListData> kvp in mFriendDataDic)
            {
                iPickitem[iIdx] = kvp.Value.name;
                iIdx++;
            }
            MonoSingleton<UI001_Combobox>.Inst.ShowStrPicker(mLMailToName, SelectFriend, iPickitem);
        }
    }

    /// <summary>
    /// Only with a preset recipient, the list is rebuilt so mToMailerIdx and the recipient label
    /// point at that player.
    /// </summary>
    private void DoMail()
    {
        if (mToMailerId != 0)
        {
            GetShowDataList(true);
        }
    }

    /// <summary>
    /// Acts on the reward slot that was clicked in the open notice. Kind 1 shows its single card
    /// whichever slot was tapped. Kinds 2 and 3 read the records in order up to the tapped slot and
    /// open a view by reward kind; a CashProp reward also hides this screen.
    /// </summary>
    private void B_RewardClick(object obj)
    {
        TByteArray iMsg;
        TBagCardData iCard = new TBagCardData(true);
        byte iIdKind;
        uint iId;
        uint iNum;
        byte iPageShowNum;
        byte i;

        switch (mPackageDataDic[mSelectPackageIdx].Kind)
        {
            case 0:
                break;
            case 1:
                iMsg = mPackageDataDic[mSelectPackageIdx].Data;
                iCard = new TBagCardData(true);
                iCard.GetData(ref iMsg);
                MonoSingleton<UI002_CardInfo>.Inst.SetData(iCard);
                break;
            case 2:
            case 3:
                iMsg = mPackageDataDic[mSelectPackageIdx].Data;
                byte iGetTouch = 0;
                // The slot comes from the object name reward1 to reward5 set up in OnLoadComplete;
                // any other name returns without reading.
                string name = ((GameObject)obj).name;
                switch (name)
                {
                    case "reward1":
                        iGetTouch = 0;
                        break;
                    case "reward2":
                        iGetTouch = 1;
                        break;
                    case "reward3":
                        iGetTouch = 2;
                        break;
                    case "reward4":
                        iGetTouch = 3;
                        break;
                    case "reward5":
                        iGetTouch = 4;
                        break;
                    default:
                        return;
                }
                iIdKind = 0;
                iId = 0;
                iNum = 0;
                iPageShowNum = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
                for (i = 0; i < 5; i++)
                {
                    if (i < iPageShowNum)
                    {
                        iIdKind = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
                        iId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
                        iNum = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
                    }
                    else
                    {
                        iIdKind = 0;
                        iId = 0;
                        iNum = 0;
                    }
                    // Records before the tapped slot are still read so that the byte position
                    // reaches its record; kinds other than the three handled do nothing.
                    if (i == iGetTouch)
                    {
                        if (iIdKind == (byte)TSvrAddShowKind.ACard)
                        {
                            MonoSingleton<UI002_CardInfo>.Inst.SetData((ushort)iId, (ushort)iNum);
                        }
                        else if (iIdKind == (byte)TSvrAddShowKind.Card)
                        {
                            MonoSingleton<UI002_CardInfo>.Inst.SetData((ushort)iId);
                        }
                        else if (iIdKind == (byte)TSvrAddShowKind.CashProp)
                        {
                            MonoSingleton<UI009_CashaponInfo>.Inst.ShowRewardBag((byte)iId);
                            this.Show(false);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shifts the list window by at most one entry per frame based on scroll direction. Going down,
    /// a shift happens once the clip y is more than 220 below mTopClipY and entries remain past the
    /// window; going up, once it is less than 79 below and the top is past position 1. From
    /// mTopClipY 0, a clip y of -225 shifts and sets mTopClipY to -141; going back up, -200 is then
    /// 59 below, above -79, so it shifts back to 0.
    /// </summary>
    private void Update()
    {
        if (mPCardsPanel != null)
        {
            if (mPCardsPanel.clipRange.y < mClipRange.y)
            {
                if ((mPCardsPanel.clipRange.y - mTopClipY) < -220.0f)
                {
                    if (mUIState == 1 && GData.mPackgeDataList.Count > mLastPackgeIdx)//上一個送的封包
                    {
                        mTopPackgeIdx++;
                        mLastPackgeIdx++;
                        MovePackge(1);
                        SetPackge();
                        mTopClipY -= 141.0f;
                    }
                    else if (mUIState == 2 && GData.mMailDataList.Count > mLastPackgeIdx)//上一個送的封包
                    {
                        mTopPackgeIdx++;
                        mLastPackgeIdx++;
                        MovePackge(1);
                        SetMail();
                        mTopClipY -= 141.0f;
                    }
                }
            }
            else if (mPCardsPanel.clipRange.y > mClipRange.y)
            {
                if ((mPCardsPanel.clipRange.y - mTopClipY) > -79.0f && mTopPackgeIdx > 1)
                {
                    mTopPackgeIdx--;
                    mLastPackgeIdx--;
                    MovePackge(2);
                    if (mUIState == 1)
                    {
                        SetPackge();
                    }
                    else if (mUIState == 2)
                    {
                        SetMail();
                    }
                    mTopClipY += 141.0f;
                }
            }
            // Saved every frame, so direction is judged against the previous frame only.
            mClipRange = mPCardsPanel.clipRange;
        }
    }

    /// <summary>
    /// Reads a notice content message: byte idx, uint receiver, uint PackageSN, uint mailer, five
    /// date bytes, one discarded byte, byte Flag, ushort TitleKind, Pra1 and Pra2, byte Kind, then
    /// the rest as Data. A message whose idx is already cached is ignored entirely.
    /// </summary>
    public void AddPackage(TByteArray Msg)
    {
        TByteArray iMsg = Msg;
        byte iIdx = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
        if (!mPackageDataDic.ContainsKey(iIdx))
        {
            TPackgeData iPackge = new TPackgeData(true);
            iPackge.ReceiverId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
            iPackge.PackageSN = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
            iPackge.MailerId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
            iPackge.Year = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iPackge.Month = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iPackge.Day = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iPackge.Hour = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iPackge.Min = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            // This byte is read only to move past it, so Sec keeps its starting 0.
            MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iPackge.Flag = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iPackge.TitleKind = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref iMsg);
            iPackge.Pra1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref iMsg);
            iPackge.Pra2 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref iMsg);
            iPackge.Kind = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iPackge.Data = iMsg;
            mPackageDataDic.Add(iIdx, iPackge);
            for (ushort i = 0; i < GData.mPackgeDataList.Count; i++)
            {
                if (GData.mPackgeDataList[i].idx == iIdx)
                {
                    TMailPackgeData iPackageData = GData.mPackgeDataList[i];
                    // Bit 0 of the list entry's flag is set and the entry written back, so
                    // SetPackgeData shows it as read.
                    GFunction.SetBit0_7(ref iPackageData.flag, 0, 1);
                    GData.mPackgeDataList[i] = iPackageData;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reads a mail content message with the same leading layout as AddPackage up to the discarded
    /// byte, followed by title and body strings. Duplicate idx values are ignored; the matching
    /// list entry supplies plPic and is marked read through bit 0 of its flag.
    /// </summary>
    public void AddMail(TByteArray Msg)
    {
        TByteArray iMsg = Msg;
        byte iIdx = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
        if (!mMailDataDic.ContainsKey(iIdx))
        {
            TMailData iMail = new TMailData(true);
            iMail.PackageSN = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
            iMail.MailerId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref iMsg);
            iMail.Year = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iMail.Month = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iMail.Day = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iMail.Hour = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iMail.Min = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            MonoSingleton<Com_Socket>.Inst.Get<byte>(ref iMsg);
            iMail.Title = MonoSingleton<Com_Socket>.Inst.Get<string>(ref iMsg);
            iMail.Info = MonoSingleton<Com_Socket>.Inst.Get<string>(ref iMsg);
            for (int i = 0; i < GData.mMailDataList.Count; i++)
            {
                if (GData.mMailDataList[i].idx == iIdx)
                {
                    iMail.plPic = GData.mMailDataList[i].plPic;
                    TMailMsgData iMailData = GData.mMailDataList[i];
                    GFunction.SetBit0_7(ref iMailData.flag, 0, 1);
                    GData.mMailDataList[i] = iMailData;
                    break;
                }
            }
            mMailDataDic.Add(iIdx, iMail);
        }
    }

    /// <summary>
    /// The cached content is removed only when its PackageSN matches sn, while the open entry and
    /// the checked selection are cleared by idx alone.
    /// </summary>
    public void DeletePack(byte idx, uint sn)
    {
        if (mPackageDataDic.ContainsKey(idx))
        {
            if (mPackageDataDic[idx].PackageSN == sn)
            {
                mPackageDataDic.Remove(idx);
            }
        }
        if (mSelectPackageIdx == idx)
        {
            mSelectPackageIdx = 0;
        }
        if (mSelectPackgeIdxList.ContainsKey(idx))
        {
            mSelectPackgeIdxList.Remove(idx);
        }
    }

    /// <summary>
    /// Same rules as DeletePack, applied to the mail cache and the mail selection.
    /// </summary>
    public void DeleteMail(byte idx, uint sn)
    {
        if (mMailDataDic.ContainsKey(idx))
        {
            if (mMailDataDic[idx].PackageSN == sn)
            {
                mMailDataDic.Remove(idx);
            }
        }
        if (mSelectPackageIdx == idx)
        {
            mSelectPackageIdx = 0;
        }
        if (mSelectMailIdxList.ContainsKey(idx))
        {
            mSelectMailIdxList.Remove(idx);
        }
    }

    /// <summary>
    /// Switches to the notice list and redraws from the top; ResetUI recomputes the same window, so
    /// the window lines above only matter if it changes.
    /// </summary>
    public void ReLoadPackage()
    {
        mTopPackgeIdx = 1;
        if (GData.mPackgeDataList.Count > 6)
        {
            mLastPackgeIdx = 6;
        }
        else
        {
            mLastPackgeIdx = (ushort)GData.mPackgeDataList.Count;
        }
        mUIState = 1;
        SetUIPanel();
        ResetUI();
        SetForm();
    }

    /// <summary>
    /// Switches to the mail list and redraws from the top, the mail counterpart of ReLoadPackage.
    /// </summary>
    public void ReLoadMail()
    {
        mTopPackgeIdx = 1;
        if (GData.mMailDataList.Count > 6)
        {
            mLastPackgeIdx = 6;
        }
        else
        {
            mLastPackgeIdx = (ushort)GData.mMailDataList.Count;
        }
        mUIState = 2;
        SetUIPanel();
        ResetUI();
        SetForm();
    }

    /// <summary>
    /// The state must be set before Show(true), since OnShow draws the view for the current state;
    /// missing friend or guild data is then requested.
    /// </summary>
    public void OpUI(byte uikind)
    {
        mUIState = uikind;
        this.Show(true);
        GetData();
    }

    /// <summary>
    /// The friend list is requested only until GData.mIsEverGetFriendList is set, and guild members
    /// only when in a guild with an empty member list; each request starts a server wait with the
    /// same command pair.
    /// </summary>
    public void GetData()
    {
        if (!GData.mIsEverGetFriendList)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgFriend, (byte)MsgSub.MsgFriend.FriendList_Req);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MsgCmd.MsgFriend, (byte)MsgSub.MsgFriend.FriendList_Req);
        }
        if (GData.mGuildID != 0 && GData.mGuildMemberList.Count <= 0)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)MsgCmd.MsgGuild, (byte)MsgSub.MsgGuild.GuildMemberList_Req);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MsgCmd.MsgGuild, (byte)MsgSub.MsgGuild.GuildMemberList_Req);
        }
    }

    /// <summary>
    /// Sets the state and shows again, which redraws through OnShow; the overload below redraws the
    /// current state.
    /// </summary>
    public void RefreshUI(byte uikind)
    {
        mUIState = uikind;
        this.Show(true);
    }

    public void RefreshUI()
    {
        this.Show(true);
    }

    /// <summary>
    /// Removes one resolved id; when none remain the server wait stops and the current view
    /// redraws, and compose states also rebuild recipients. Removing an id that is not listed
    /// changes nothing, but an already empty list still triggers the redraw.
    /// </summary>
    public void UpdateShowData(uint plId)
    {
        mNameIdNotOkList.Remove(plId);
        if (mNameIdNotOkList.Count == 0)
        {
            MonoSingleton<GWaitSvrMgr>.Inst.StopWaitServer();
            SetForm();
            if (mUIState == 5 || mUIState == 6)
            {
                DoMail();
            }
        }
    }

    /// <summary>
    /// Opens compose state 5 with the given player preset; OnShow runs DoMail afterwards so the
    /// preset wins over SetForm's first choice.
    /// </summary>
    public void SendMailToSomeone(uint id)
    {
        mUIState = 5;
        mToMailerId = id;
        this.Show(true);
        GetData();
    }

    /// <summary>
    /// Same as the overload above, except the state is 6, so B_Back and MailOK return to the social
    /// info screen; the bool argument is not read.
    /// </summary>
    public void SendMailToSomeone(uint id, bool isSocialInfo)
    {
        mUIState = 6;
        mToMailerId = id;
        this.Show(true);
        GetData();
    }

    /// <summary>
    /// Clears the inputs and the recipient lists, then exits by state: 5 to the mail list, 6 to
    /// social info, 7 to the mail content; in any other state the view is left as it is.
    /// </summary>
    public void MailOK()
    {
        mLMailTitle.text = string.Empty;
        mLMailInfo.text = string.Empty;
        mLMailToName.text = string.Empty;
        mToMailerIdx = -1;
        mFriendDataDic.Clear();
        TFriendListIdxData.Clear();
        switch (mUIState)
        {
            case 5:
                LeaveNewMail();
                break;
            case 6:
                CloseNewMail();
                break;
            case 7:
                LeaveBackMail();
                break;
        }
    }

    /// <summary>
    /// Binds every widget by path and wires the buttons. Row n is G1-n with Button n and Checkbox
    /// n, and reward slots are reward1 to reward5; B_PackgeClick, OnCheckedClick and B_RewardClick
    /// rely on these names. The name list and notice cache are cleared here, and each row's
    /// load-time position is saved for ResetUI.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mNameIdNotOkList.Clear();
        mPackageDataDic.Clear();
        string iPath = string.Empty;
        mGPanel[0] = GameObject.Find("UI019_MailBox/G1");
        mGPanel[1] = GameObject.Find("UI019_MailBox/G2");
        mGPanel[2] = GameObject.Find("UI019_MailBox/G3");
        mPCardsPanel = ComponentUtil.GetComponent<UIPanel>("UI019_MailBox/G1/G1");
        mDP = ComponentUtil.GetComponent<UIDraggablePanel>("UI019_MailBox/G1/G1");
        for (int i = 0; i < 6; i++)
        {
            string iMailPath = "UI019_MailBox/G1/G1/G1-" + (i + 1).ToString();
            string iBtnPath = iMailPath + "/Button" + (i + 1).ToString();
            mGMail[i] = GameObject.Find(iMailPath);
            mGMailPos[i] = mGMail[i].transform.localPosition;
            AddBtnEvent(iBtnPath, "B_PackgeClick");
            mLPackageTitle[i] = ComponentUtil.GetComponent<UILabel>(iBtnPath + "/L1");
            mLFromName[i] = ComponentUtil.GetComponent<UILabel>(iBtnPath + "/L2");
            mBMailSelect[i] = ComponentUtil.GetComponent<UICheckbox>(iMailPath + "/Checkbox" + (i + 1).ToString());
            mBMailSelect[i].isChecked = false;
            mBMailSelect[i].onCheckedClick = OnCheckedClick;
            mSMailRead[i] = ComponentUtil.GetComponent<UISprite>(iBtnPath + "/S3");
            mSMailData[i] = ComponentUtil.GetComponent<UISprite>(iBtnPath + "/S1-2");
            mTMailData[i] = ComponentUtil.GetComponent<UITexture>(iBtnPath + "/S1-1");
            mGMailData[i] = GameObject.Find(iBtnPath + "/panCard");
        }
        mGScrollBox = GameObject.Find("UI019_MailBox/G1/G1/ScrollBox");
        mGPackageBtn[0] = GameObject.Find("UI019_MailBox/G1/G0/B3");
        mGPackageBtn[1] = GameObject.Find("UI019_MailBox/G1/G0/B1");
        mGPackageBtn[2] = GameObject.Find("UI019_MailBox/G1/G0/B2");
        mLNum = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G1/L2");
        mLMaxNum = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G1/L4");
        mLTitle = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G1/L1");
        AddBtnEvent("UI019_MailBox/btnMain", "B_Main");
        mBtnMainObj = GameObject.Find(ResName + "/btnMain");
        AddBtnEvent("UI019_MailBox/btnClose", "B_Back");
        AddBtnEvent("UI019_MailBox/G1/G0/B3", "B_SysMsg");
        AddBtnEvent("UI019_MailBox/G1/G0/B1", "B_FriendMsg");
        AddBtnEvent("UI019_MailBox/G1/G0/B0", "B_DeleteMsg");
        AddBtnEvent("UI019_MailBox/G1/G0/B2", "B_NewMail");
        AddBtnEvent("UI019_MailBox/G1/G0/B4", "B_SelectAll");
        for (int i = 0; i < 5; i++)
        {
            iPath = "UI019_MailBox/G2/G4/reward" + (i + 1).ToString();
            mGInfoReward[i] = GameObject.Find(iPath);
            AddBtnEvent(iPath, "B_RewardClick");
            mLInfoRewardNum[i] = ComponentUtil.GetComponent<UILabel>(iPath + "/lblRewardNum");
        }
        mGInfoBtn[0] = GameObject.Find("UI019_MailBox/G2/G0/B2");
        mGInfoBtn[1] = GameObject.Find("UI019_MailBox/G2/G0/B3");
        mSPackData = ComponentUtil.GetComponent<UISprite>("UI019_MailBox/G2/G1/S1-2");
        mTPackData = ComponentUtil.GetComponent<UITexture>("UI019_MailBox/G2/G1/S1-1");
        mLInfoTitle = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G1/L1");
        mLInfoFromName = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G1/L2");
        mLInfoYear = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G2/L4");
        mLInfoMonth = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G2/L6");
        mLInfoDay = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G2/L8");
        mLInfoHour = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G2/L1");
        mLInfoMin = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G2/L3");
        mLInfo = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G2/G3/L0");
        AddBtnEvent("UI019_MailBox/G2/G0/B2", "B_GetReward");
        AddBtnEvent("UI019_MailBox/G2/G0/B3", "B_BackMail");
        mLMailToName = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G3/G1/L1");
        mLMailTitle = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G3/G1/I1/Label");
        mLMailInfo = ComponentUtil.GetComponent<UILabel>("UI019_MailBox/G3/G1/I2/Label");
        AddBtnEvent("UI019_MailBox/G3/B0", "B_SendMail");
        AddBtnEvent("UI019_MailBox/G3/G1/B0", "B_SelectFriend");
    }

    /// <summary>
    /// Each show runs the full SetUIPanel, ResetUI, SetForm sequence, so lists restart at the top;
    /// compose states then run DoMail so a preset recipient replaces the default choice.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            SetUIPanel();
            ResetUI();
            SetForm();
            if (mUIState == 5 || mUIState == 6)
            {
                DoMail();
            }
        }
    }
}
