/*
 * Lists guilds fetched from the server, lets a player without a guild join or create one, and
 * opens guild details by ID or by row. The fetched list, the time of the last fetch and the window
 * to return to are static, so they outlive DestroyInst. A reopen within the refresh limit
 * therefore reuses the cached list instead of asking again. OpenGuildSearch chooses between
 * fetching and showing, ReceiveGuildList parses a reply and shows the window, and ShowList fills
 * up to MAX_OBJ_NUM fixed rows, row i always showing list entry i.
 */
using UnityEngine;

public class UI026_GuildSearch : UISingleton<UI026_GuildSearch>
{
    #region Data structure
    /// <summary>
    /// One guild as read from the list reply; the bool constructor zeroes every field.
    /// </summary>
    private struct TGuildSearchData
    {
        public uint guildID;
        public ushort guildIcon;
        public ushort guildLv;
        public ushort memberNum;
        
        public TGuildSearchData(bool boolFlag)
        {
            guildID     = 0;
            guildIcon   = 0;
            guildLv     = 0;
            memberNum   = 0;
        }
    };

    /// <summary>
    /// Cached components of one on-screen row, filled once in OnLoadComplete.
    /// </summary>
    private struct TOneItemSet
    {
        public GameObject grpObj;
        public UIButton btnAdd;
        public UISprite imgIcon;
        public UILabel lblName;
        public UILabel lblLv;
        public UILabel lblNowMember;
        public UILabel lblMaxMember;

        public TOneItemSet(bool boolFlag)
        {
            grpObj = null;
            btnAdd = null;
            imgIcon = null;
            lblName = null;
            lblLv = null;
            lblNowMember = null;
            lblMaxMember = null;
        }
    };
    #endregion

    #region Private variables
    /// <summary>
    /// Number of rows on screen, also passed as the expiry limit in ChkCanRefresh.
    /// </summary>
    private const int MAX_OBJ_NUM   = 10;

    private UIInput mEdtSearch;
    private UIDraggablePanel mDragPanel;
    private UIInput mEdtSetupName;

    private GameObject mGrpSetupObj;
    private GameObject mBtnSetupObj;

    private static BetterList<TGuildSearchData> mSearchList = new BetterList<TGuildSearchData>();
    /// <summary>
    /// Game-time stamp of the last list request; 0 means a new request is allowed.
    /// </summary>
    private static uint mNowGameSec = 0;
    private static EUi mUiReturn = EUi.None;    

    private TOneItemSet[] mShowItemAy = new TOneItemSet[MAX_OBJ_NUM];
    #endregion

    #region Private methods
    /// <summary>
    /// 關閉
    /// </summary>
    private void Close()
    {
        Show(false);
        UISingleton<UI026_GuildSearch>.DestroyInst();
    }

    /// <summary>
    /// 接收封包取得公會清單後更新資料
    /// </summary>
    private void GetShowData(TByteArray aMsg)
    {
        // The reply starts with a count byte, so at most 255 entries follow. Entries with guild ID
        // 0 are read but dropped, so mSearchList can be shorter than the count and later entries
        // move up.
        byte size = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg); // 資料列表數量

        mSearchList.Clear();
        for (int i = 0; i < size; ++i)
        {
            var oneGuildData = new TGuildSearchData(true);
            oneGuildData = MonoSingleton<Com_Socket>.Inst.Get<TGuildSearchData>(oneGuildData, ref aMsg);            
            if (oneGuildData.guildID != 0)
            {
                mSearchList.Add(oneGuildData);
            }
        }
    }

    /// <summary>
    /// 依已抓取之搜尋資訊顯示一次界面
    /// </summary>
    private void ShowList()
    {        
        // 需顯示數目內
        for (int i = 0; i < mShowItemAy.Length; ++i)
        {
            // Rows beyond the list size are hidden, and entries past MAX_OBJ_NUM never get a row.
            if (i < mSearchList.Count)
            {
                GameObjectUtil.SetGobjActive(mShowItemAy[i].grpObj, true);
                ShowOneItem( i );
            }
            else
            {
                GameObjectUtil.SetGobjActive(mShowItemAy[i].grpObj, false);
            }
        }        
    }

    /// <summary>
    /// 顯示單一筆資料
    /// </summary>
    private void ShowOneItem(int itemIdx)
    {
        if (GFunction.ChkIdxInAyRange(itemIdx, mShowItemAy))
        {
            mShowItemAy[itemIdx].imgIcon.spriteName     = GFunction.GetGuildIconName( mSearchList[itemIdx].guildIcon );
            mShowItemAy[itemIdx].lblLv.text             = mSearchList[itemIdx].guildLv.ToString();
            mShowItemAy[itemIdx].lblMaxMember.text      = GFunction.GetGuildMaxMember( mSearchList[itemIdx].guildLv ).ToString();
            mShowItemAy[itemIdx].lblNowMember.text      = mSearchList[itemIdx].memberNum.ToString();
            mShowItemAy[itemIdx].lblName.text           = GFunction.GetGuildNameFromCache(mSearchList[itemIdx].guildID);

            // Players already in a guild get no join button; otherwise it is re-enabled, undoing
            // the disable that BtnAddGuildClick applies after a join request.
            if (GData.mGuildID != 0)
            {
                GameObjectUtil.SetGobjActive(mShowItemAy[itemIdx].btnAdd.gameObject, false);
            }
            else
            {
                mShowItemAy[itemIdx].btnAdd.isEnabled = true;
                GameObjectUtil.SetGobjActive(mShowItemAy[itemIdx].btnAdd.gameObject, true);                
            }
        }
    }

    /// <summary>
    /// 檢查可否重新抓取公會搜尋清單
    /// </summary>
    private bool ChkCanRefresh()
    {
        //超過10秒表示資料已過期需重抓
        if (mNowGameSec != 0)
        {
            // A nonzero stamp is cleared once ChkTimeOut reports it against MAX_OBJ_NUM, which
            // lets the next open fetch again.
            if (GFunction.ChkTimeOut(mNowGameSec, MAX_OBJ_NUM))
            {
                //需重新下封包
                mNowGameSec = 0;
            }
        }
        
        return (mNowGameSec == 0) ;
    }

    /// <summary>
    /// 檢查可否建立公會
    /// </summary>
    private bool ChkCanSetup()
    {
        // 等級檢查
        if (GData.mRoleData.LV < 20) return false;

        // 桑格爾檢查
        if (GData.mRoleData.Coin < 300000) return false;

        // 檢查各屬性戰力
        for (int i = 1; i <= 6; ++i)
        {
            // All six values from GetPlayerStPower must reach 300; level 25 with 350000 coins
            // still fails if one of them is 299.
            int stPower = GFunction.GetPlayerStPower(i, false);
            if( stPower < 300 )
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 關閉公會訊息界面,公會成員清單界面
    /// </summary>
    private void DestroyRelatedUI()
    {
        if (UISingleton<UI026_GuildInfo>.IsExist)
            UISingleton<UI026_GuildInfo>.DestroyInst();

        if (UISingleton<UI026_MemberList>.IsExist)
            UISingleton<UI026_MemberList>.DestroyInst();
    }

    /// <summary>
    /// 界面-關閉
    /// </summary>
    private void BtnCloseClick()
    {
        // Opens the window recorded in mUiReturn before this one is destroyed.
        GFunction.DoOpenUi(mUiReturn);
        Close();
    }

    /// <summary>
    /// 界面-回首頁
    /// </summary>
    private void BtnMainClick()
    {
        MonoSingleton<UI001_Main>.Inst.Show(true);
        // Also removes the guild info and member list windows if they exist.
        DestroyRelatedUI();
        Close();
    }
    
    /// <summary>
    /// 搜尋
    /// </summary>
    private void BtnSearchClick()
    {
        uint gID;
        // Text that is not a valid uint, such as letters, a minus sign or a too-large number,
        // shows message 30433; a parsed 0 is ignored without a message.
        if (uint.TryParse(mEdtSearch.text, out gID))
        {
            if (gID != 0)
            {
                UISingleton<UI026_GuildInfo>.Inst.OpenGuildInfo(gID, EUi.GuildSearch);
            }
        }
        else
        {
            GFunction.ShowMessageBox(30433);
        }
    }

    /// <summary>
    /// 建立公會
    /// </summary>
    private void BtnSetupClick()
    {
        // 已有公會不提供建立公會機能
        if (GData.mGuildID == 0)
        {
            // Clears the name field each time the panel opens.
            mEdtSetupName.text = string.Empty;
            GameObjectUtil.SetGobjActive(mGrpSetupObj, true);
        }
    }

    /// <summary>
    /// 確認要花費金錢，建立公會
    /// </summary>
    private void SureSetup()
    {
        // Runs as the confirm callback from BtnOkClick and repeats its checks, so request 18,34
        // with the name is sent only if they still pass when confirmed. ChkDirtyStr returning true
        // is the passing case.
        if (mEdtSetupName.text != string.Empty)
        {
            if (GFunction.ChkDirtyStr(mEdtSetupName.text))
            {
                if (ChkCanSetup())
                {
                    MonoSingleton<Com_Socket>.Inst.Push<string>(mEdtSetupName.text);
                    MonoSingleton<Com_Socket>.Inst.SendMsg(18, 34);
                    MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 34);
                }
                else
                {
                    GFunction.ShowMessageBox(30440);
                }
            }
            else
            {
                GFunction.ShowMessageBox(30439);
            }
        }
        else
        {
            GFunction.ShowMessageBox(30437);
        }
    }

    /// <summary>
    /// 開啟公會設置頁面
    /// </summary>
    private void BtnOkClick()
    {
        if (mEdtSetupName.text != string.Empty)
        {
            if (GFunction.ChkDirtyStr(mEdtSetupName.text))
            {
                if (ChkCanSetup())
                {
                    // Nothing is sent yet; the confirm box calls SureSetup.
                    GFunction.ShowMessageBox(GFunction.GetCommStr(30441), SureSetup);
                }
                else
                {
                    GFunction.ShowMessageBox(30440);
                }
            }
            else
            {
                GFunction.ShowMessageBox(30439);
            }
        }
        else
        {
            GFunction.ShowMessageBox(30437);
        }
    }

    /// <summary>
    /// 不建立公會，關閉公會建立設定畫面
    /// </summary>
    private void BtnNoClick()
    {
        GameObjectUtil.SetGobjActive(mGrpSetupObj, false);
    }

    /// <summary>
    /// 顯示公會訊息
    /// </summary>
    private void BtnGuildClick( GameObject gObj )
    {
        // Buttons are named btnGuild_0 to btnGuild_9, so the part after '_' is the row index,
        // which equals the list index; indices outside the list are ignored.
        string[] sAy = gObj.name.Split('_');
        int idx = 0;
        if (int.TryParse(sAy[1], out idx))
        {
            if( ( idx >= 0 ) && ( idx < mSearchList.Count ) )
            {
                UISingleton<UI026_GuildInfo>.Inst.OpenGuildInfo(mSearchList[idx].guildID, EUi.GuildSearch );
            }
        }        
    }

    /// <summary>
    /// 直接加入公會
    /// </summary>
    private void BtnAddGuildClick( GameObject gObj )
    {
        string[] subStrAy = gObj.name.Split( '_' );
        int idx;
        if( int.TryParse( subStrAy[1], out idx ) )
        {
            // 要拿取指定的公會資料為主
            if( ( idx >= 0 ) && ( idx < mSearchList.Count ) )
            {
                // Row idx shows mSearchList[idx], so the same index picks the guild ID to send and
                // the row whose add button is greyed out afterwards.
                MonoSingleton<Com_Socket>.Inst.Push<uint>( mSearchList[ idx ].guildID );                
                MonoSingleton<Com_Socket>.Inst.SendMsg( 18, 33 );
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer( 18, 33 );

                // 按下申請後鍵值變灰。
                mShowItemAy[ idx ].btnAdd.isEnabled = false;
            }
        }
    }
    #endregion

    #region protected methods
    protected override void OnLoadComplete()
    {
        # region button event
        // 臨時公會界面內之關閉按鈕
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");

        // 臨時公會界面內之回首頁按鈕
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");

        //tempory  公會界面內之創建公會按鈕
        mBtnSetupObj = GameObject.Find(ResName + "/btnSetup");
        AddBtnEvent(mBtnSetupObj, "BtnSetupClick");

        // 公會搜尋列-搜尋按鈕
        string sPrefix = ResName + "/grpSearchBar";
        AddBtnEvent(sPrefix + "/btnSearch", "BtnSearchClick");
        mEdtSearch = ComponentUtil.GetComponent<UIInput>(sPrefix + "/edtIdInput");

        // 每個Cell的按鈕、物件
        mDragPanel = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/panItemList");
        for (int i = 0; i < mShowItemAy.Length; ++i)
        {
            // Row objects and their buttons carry the index as a suffix, which the click handlers
            // parse back.
            sPrefix = ResName + "/panItemList/grpItem_" + i.ToString();
            mShowItemAy[i] = new TOneItemSet(true);
            mShowItemAy[i].grpObj = GameObject.Find(sPrefix);
            AddBtnEvent(sPrefix + "/btnGuild_" + i.ToString(), "BtnGuildClick");
            AddBtnEvent(sPrefix + "/btnAdd_" + i.ToString(), "BtnAddGuildClick");

            mShowItemAy[i].btnAdd   = ComponentUtil.GetComponent<UIButton>(sPrefix + "/btnAdd_" + i.ToString());
            mShowItemAy[i].imgIcon  = ComponentUtil.GetComponent<UISprite>(sPrefix + "/btnGuild_" + i.ToString() + "/S1");
            mShowItemAy[i].lblLv    = ComponentUtil.GetComponent<UILabel>(sPrefix + "/lblLevel");
            mShowItemAy[i].lblName  = ComponentUtil.GetComponent<UILabel>(sPrefix + "/lblName");
            mShowItemAy[i].lblMaxMember = ComponentUtil.GetComponent<UILabel>(sPrefix + "/lblMemberMax");
            mShowItemAy[i].lblNowMember = ComponentUtil.GetComponent<UILabel>(sPrefix + "/lblMemberNow");
        }

        // 自創公會公申請按鈕，公會設置面板關閉按鈕
        AddBtnEvent(ResName + "/panSetup/btnOk", "BtnOkClick");
        AddBtnEvent(ResName + "/panSetup/btnNo", "BtnNoClick");

        // 自創公會面板(名稱輸入界面)
        mGrpSetupObj = GameObject.Find(ResName + "/panSetup");
        mEdtSetupName = ComponentUtil.GetComponent<UIInput>(ResName + "/panSetup/edtGuildName");
        # endregion
    }
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // Each show clears the search box, closes the setup panel, scrolls the list back to
            // its start and shows the setup button only to players without a guild.
            mEdtSearch.text = string.Empty;
            GameObjectUtil.SetGobjActive(mGrpSetupObj, false);
            mDragPanel.ResetPosition();      

            if( GData.mGuildID == 0 )
            {
                GameObjectUtil.SetGobjActive( mBtnSetupObj, true );
            }
            else
            {
                GameObjectUtil.SetGobjActive( mBtnSetupObj, false );
            }

            ShowList();
        }
    }
    #endregion

    #region public methods
    /// <summary>
    /// 開啟公會搜尋界面，要做兩個動作，一個是依有無在公會秀出公會創建按鈕，一個是秀出列表
    /// </summary>
    public void OpenGuildSearch(EUi uiReturn)
    {
        // When a fetch is allowed, request 18,30 goes out and the stamp is set to the current game
        // seconds; the window is then shown by ReceiveGuildList, not here. Otherwise the cached
        // list is shown at once.
        mUiReturn = uiReturn;

        // 比對時間與上次抓取時間是否有超過10秒
        if (ChkCanRefresh())
        {
            // 進來後需要去server抓取列表
            MonoSingleton<Com_Socket>.Inst.SendMsg(18, 30);
            mNowGameSec = GData.mGame_Sec;
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 30);
        }
        else
        {
            Show(true);
            GFunction.DoOpenUi(mUiReturn, false);
        }
    }

    /// <summary>
    /// 接收封包取得公會清單
    /// </summary>
    public void ReceiveGuildList(TByteArray aMsg)
    {
        GetShowData(aMsg);
        Show(true);
        GFunction.DoOpenUi(mUiReturn, false);
    }

    /// <summary>
    /// 收到有關公會ID更名時更新
    /// </summary>
    public void UpdateShowData(uint guildID)
    {
        // Acts only while visible: guild ID 0 redraws every row, and any other ID redraws just the
        // first row holding that guild, which re-reads its cached name.
        if (Visible)
        {
            if (guildID == 0)
            {                
              ShowList();
            }
            else
            {
                for (int i = 0; i < mSearchList.Count; ++i)
                {
                    if (mSearchList[i].guildID == guildID)
                    {
                        // 顯示名稱
                        ShowOneItem(i);
                        break;
                    }
                }
            }
        }
    }
    #endregion
}
