/*
 * Runs the main menu as a two-page panel, C0 and C1, that a UICenterOnChild swipes between, and
 * each button either opens another UI or first asks the server. OpenMenu records the wanted page,
 * clears preloaded resources and shows the menu once the loading effect clears. OnShow then
 * recenters on that page and refreshes the alert badges. OnLoadComplete has to run first, because
 * it caches the page indicators, arrows, pages and badges that onFinished, ChgPage and
 * ChkNeedAlert use. Most buttons open their target and then destroy the menu, while the
 * server-backed ones only send a request and start waiting.
 */
using UnityEngine;
using SurvivalCardEx;

public class UI001_Menu : UISingleton<UI001_Menu>
{
    /// <summary>
    /// Menu pages (OpenMenu's argument) by the button they hold.
    /// </summary>
    public enum BTN_KIND
    {
        /// <summary>Page C1, which holds the Achievement button.</summary>
        ACHIEVEMENT = 1,
    }

    /// <summary>
    /// Page index to recenter on when shown. OpenMenu stores 0 for an out-of-range argument, and
    /// with 0 OnShow makes no ReCenter call.
    /// </summary>
    private byte mGoToPage = 0;

    /// <summary>
    /// Badge objects that ChkNeedAlert switches on and off.
    /// </summary>
    private GameObject mAniAchAlert = null;
    private GameObject mAniFriendAlert = null;
    private GameObject mAniMailAlert = null;
    /// <summary>
    /// Looked up in OnLoadComplete at a path that depends on the area's button layout.
    /// </summary>
    private GameObject mAniGuildAlert = null;

    /// <summary>
    /// Left and right arrow objects, named L and R, of which SetLR shows exactly one.
    /// </summary>
    private GameObject[] mLRObj = new GameObject[2];

    private UICenterOnChild mCenter = null;
    private GameObject[] mContent = new GameObject[2];
    /// <summary>
    /// Page indicator sprites named 0 and 1. The one for the centered page is white and the other
    /// is gray.
    /// </summary>
    private UISprite[] mSp = new UISprite[2];

    /// <summary>
    /// Hides the menu before destroying its singleton instance. Most button handlers call this
    /// after opening their target UI.
    /// </summary>
    public void DestroyUI()
    {
        this.Show(false);
        UI001_Menu.DestroyInst();
    }

    /// <summary>
    /// Callback from the centering component. Any centered page not named C0 is treated as C1. On
    /// C0 the left arrow is hidden and the right one shown, and on C1 it is the reverse.
    /// </summary>
    void onFinished()
    {
        if(mCenter.centeredObject.name.Equals("C0"))
        {
            mSp[0].color = Color.white;
            mSp[1].color = Color.gray;
            SetLR(false);
        }
        else
        {
            mSp[0].color = Color.gray;
            mSp[1].color = Color.white;
            SetLR(true);
        }
    }

    /// <summary>
    /// Sets every badge from the current global counters. OnShow calls this on each show.
    /// </summary>
    public void ChkNeedAlert()
    {
        //成就提示
        if (GAchMgr.ChkCanClearAch() != 0)
        {
            GameObjectUtil.SetGobjActive(mAniAchAlert, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mAniAchAlert, false);
        }

        if (GData.mUnReadFriendInvite > 0)
        {
            GameObjectUtil.SetGobjActive(mAniFriendAlert, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mAniFriendAlert, false);
        }

        // The mail badge lights when either unread mail or unread packages are nonzero.
        GameObjectUtil.SetGobjActive(mAniMailAlert, GData.mUnReadMail != 0 || GData.mUnReadPackage != 0);

        // The guild badge comes from the shared alert flag, read through GetBit0_7 at position 0.
        GameObjectUtil.SetGobjActive(mAniGuildAlert, GFunction.GetBit0_7(GData.mAlertFlag, 0) > 0);
    }

    private void ChgPage(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        int page;
        // The clicked indicator's name is its page index, so buttons 0 and 1 recenter on C0 and
        // C1. A non-numeric or out-of-range name does nothing.
        if (int.TryParse(go.name, out page) == false)
        {
            return;
        }

        if (GFunction.ChkIdxInAyRange(page, mContent))
        {
            mCenter.ReCenter(this.mContent[page].transform);
        }
    }

    /// <summary>
    /// True shows L and hides R, and false does the opposite.
    /// </summary>
    private void SetLR(bool l)
    {
        GameObjectUtil.SetGobjActive(mLRObj[0] , l);
        GameObjectUtil.SetGobjActive(mLRObj[1] , !l);
    }

    #region UI 事件區
    //關閉選單鈕
    private void Close()
    {
        CoroutineManager.StopAllCoroutineEx();//關閉所有協程
        // Returns to the main UI before tearing the menu down.
        UI001_Main.Inst.Show(true);
        DestroyUI();
    }

    //角色資訊鈕
    private void PlayerInfo()
    {
        UI010_PlayerInfo.Inst.Show(true);
        DestroyUI();
    }

    //裝備背包鈕
    private void Bag()
    {
        // Runs the newbie progress check before opening the bag in mode 0.
        GFunction.ChkNewbieProcess();

        UI003_Bag.Inst.OpenBag(0, EUi.Menu);
        DestroyUI();
    }

    private void Relation()
    {
        UI013_LoveInfo.Inst.Show(true);
        DestroyUI();
    }

    private void Friend()
    {
        // Opens the friend list over the menu without destroying the menu.
        UI017_FriendsList.Inst.OpenFriendList();
    }

    private void Shop()
    {
        UI008_Shop.Inst.Show(true);
        DestroyUI();
    }

    private void Mail()
    {
        // When the role's package count is above the number of packages held locally, the list is
        // requested from the server and the menu stays open. The mailbox opens only when the local
        // list is not short.
        if (GData.mRoleData.Pack > GData.mPackgeDataList.Count)
        {
            Com_Socket.Inst.SendMsg(eMsgSrc.eGlobal, (byte)eMsg.Gb_CheckPackge);
            //開啟等待Server結果
            GWaitSvrMgr.Inst.StartWaitServer(eMsgSrc.eGlobal, (byte)eMsg.Gb_CheckPackge);
        }
        else
        { 
            UI019_MailBox.Inst.OpUI(1);
            DestroyUI();
        }
    }

    //強化塔鈕
    private void PowerUp()
    {
        UI003_Bag.Inst.OpenBag(5, EUi.Menu);//後端強化塔是5 ,跴伺服器才會載資料
        DestroyUI();
    }

    //進化塔鈕
    private void Evolution()
    {
        UI003_Bag.Inst.OpenBag(8, EUi.Menu);//2014-9-24 後端 進化塔是8 ,跴伺服器才會載資料
        DestroyUI();
    }

    //圖鑑
    private void Collect()
    {
        UI018_CardCollection.Inst.Show(true);
        DestroyUI();
    }

    //成就
    private void Achievement()
    {
        UI020_Achievement.Inst.Show(true);
        DestroyUI();
    }

    //決鬥按鈕
    private void PK()
    {
        // The PK enum value doubles as the minimum level. Below it, common string 10023 is
        // formatted with that level and nothing else happens.
        if (GData.mRoleData.LV < (byte)eSystemMode.PK)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(10023), (byte)eSystemMode.PK));
            return;
        }

        // With a refresh time of 0 the enemy list is requested and the menu stays open. Any other
        // value opens the PK UI directly.
        if (GData.mPkRefreshTime == 0)
        {
            Com_Socket.Inst.SendMsg(eMsgSrc.eDuel, (byte)eMsg.Du_GetEnemyInfoList);

            //開啟等待Server結果
            GWaitSvrMgr.Inst.StartWaitServer(eMsgSrc.eDuel, (byte)eMsg.Du_GetEnemyInfoList);
        }
        else
        {
            UI023_PK.Inst.Show(true);
            DestroyUI();
        }
    }

    //設定設定鈕
    private void Setting()
    {
        //送相關系統資訊送給Server取Cookies和Ｔoken
        Com_Socket.Inst.SendMsg(eMsgSrc.eUser, (byte)eMsg.Us_GetLoginToken);

        //開啟等待Server結果
        GWaitSvrMgr.Inst.StartWaitServer(eMsgSrc.eUser, (byte)eMsg.Us_GetLoginToken);
    }

    //條碼交換按鈕
    private void Exchange()
    {
        UI024_Exchange.Inst.OpenExchange();
    }

    //公會按鈕
    private void OpenGuild()
    {
        // Guild ID 0 opens the guild search, and any other ID opens that guild's info. Either way
        // the menu stays.
        if (GData.mGuildID == 0)
            UI026_GuildSearch.Inst.OpenGuildSearch(EUi.Menu1);
        else
            UI026_GuildInfo.Inst.OpenGuildInfo(GData.mGuildID, EUi.Menu1);
    }
    #endregion

    protected override void OnLoadComplete()
    {
        this.mSp[0] = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "0").GetComponent<UISprite>();
        this.mSp[1] = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "1").GetComponent<UISprite>();
        // Indicator 1 starts gray, matching a start on C0.
        this.mSp[1].color = Color.gray;

        this.mLRObj[0] = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "L");
        this.mLRObj[1] = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "R");

        this.mCenter = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Menu").GetComponent<UICenterOnChild>();
        // Hooked here so that indicator colours and arrows follow every centering.
        this.mCenter.onFinished = onFinished;
        // The page order in mContent must match the indicator names, since ChgPage, OpenMenu and
        // OnShow index it by page number.
        this.mContent[0] = GameObject.Find(ResName + "/Menu/C0");
        this.mContent[1] = GameObject.Find(ResName + "/Menu/C1");

        this.mAniAchAlert = GameObject.Find(ResName + "/Menu/C1/B2/S1");
        this.mAniFriendAlert = GameObject.Find(ResName + "/Menu/C0/B7/S1");
        this.mAniMailAlert = GameObject.Find(ResName + "/Menu/C1/B0/S1");


        AddBtnEvent("UI001_Menu/B0", "Close");
        AddBtnEvent("UI001_Menu/Menu/C0/B0", "PlayerInfo");
        AddBtnEvent("UI001_Menu/Menu/C0/B1", "Bag");
        AddBtnEvent("UI001_Menu/Menu/C0/B2", "Relation");
        AddBtnEvent("UI001_Menu/Menu/C0/B3", "PK");
        AddBtnEvent("UI001_Menu/Menu/C0/B4", "PowerUp");
        AddBtnEvent("UI001_Menu/Menu/C0/B5", "Evolution");
        AddBtnEvent("UI001_Menu/Menu/C0/B6", "Shop");
        AddBtnEvent("UI001_Menu/Menu/C0/B7", "Friend");
        AddBtnEvent("UI001_Menu/Menu/C1/B0", "Mail");
        AddBtnEvent("UI001_Menu/Menu/C1/B1", "Collect");
        AddBtnEvent("UI001_Menu/Menu/C1/B2", "Achievement");
        AddBtnEvent("UI001_Menu/Menu/C1/B3", "Setting");
        AddBtnEvent("UI001_Menu/Menu/C1/B4", "Exchange");

        // Taiwan gets an extra ranking button at C1/B5, which shifts NewEvolution and the guild
        // button one slot along. The guild badge path shifts with them.
        if (GDefine._Area == EArea.Taiwan)
        {
            AddBtnEvent("UI001_Menu/Menu/C1/B5", "OpenRankingUrl");
            AddBtnEvent("UI001_Menu/Menu/C1/B6", "NewEvolution");
            AddBtnEvent("UI001_Menu/Menu/C1/B7", "OpenGuild");
            this.mAniGuildAlert = GameObject.Find(ResName + "/Menu/C1/B7/S1");
        }
        else
        {
            AddBtnEvent("UI001_Menu/Menu/C1/B5", "NewEvolution");
            AddBtnEvent("UI001_Menu/Menu/C1/B6", "OpenGuild");
            this.mAniGuildAlert = GameObject.Find(ResName + "/Menu/C1/B6/S1");
        }
        // Both indicators share ChgPage, which reads the page from the clicked object's name.
        AddBtnEvent(ResName + "/0", "ChgPage");
        AddBtnEvent(ResName + "/1", "ChgPage");
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // The index was already range-checked by OpenMenu.
            if (this.mGoToPage != 0)
                this.mCenter.ReCenter(this.mContent[this.mGoToPage].transform);

            this.ChkNeedAlert();

            // The left arrow starts hidden, and both arrows change again when onFinished runs.
            GameObjectUtil.SetGobjActive(this.mLRObj[0], false);

            // During the newbie tutorial, the newbie check runs and dragging on the tutorial's B1
            // object is turned off.
            if (UI_Newbie.IsExist)
            {
                GFunction.ChkNewbie();
                GameObject.Find("UI_Newbie/B1").GetComponent<UIDragPanelContents>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Pages outside mContent fall back to 0. For example, passing BTN_KIND.ACHIEVEMENT stores 1
    /// and shows C1. Showing waits for LoadingEff.LoadingClear to call DoOpenMenu.
    /// </summary>
    public void OpenMenu(byte openPage)
    {
        if (GFunction.ChkIdxInAyRange(openPage, mContent))
            this.mGoToPage = openPage;
        else
            this.mGoToPage = 0;

        RMSPreLoadMgr.ClearResObjs();

        LoadingEff.LoadingClear(this.DoOpenMenu);
    }

    void DoOpenMenu()
    {
        this.Show(true);
    }

    void OpenRankingUrl()
    {
        // Opens the ranking page only in the Taiwan area, the only layout that binds this handler.
        if (GDefine._Area == EArea.Taiwan)
        {
           GFunction.OpenURL("http://ranking.example/Ranking",false);
        }
    }
    void NewEvolution()
    {
        // Only sends the task check and waits. Opening the bag is left to the public
        // SureOpenNewEvo.
        Com_Socket.Inst.SendMsg(eMsgSrc.eTask, (byte)eMsg.Tsk_CheckTask4);
        //開啟等待Server結果
        GWaitSvrMgr.Inst.StartWaitServer(eMsgSrc.eTask, (byte)eMsg.Tsk_CheckTask4);
    }
    public void SureOpenNewEvo()
    {
        // Opens the bag in mode 17 and then closes the menu.
        UI003_Bag.Inst.OpenBag(17, EUi.Menu);
        DestroyUI();
    }

}
