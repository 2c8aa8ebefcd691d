public partial class UI003_Bag : UISingleton<UI003_Bag> {
    /// <summary>
    /// Bag states (OpenBag's first argument, UIState) by the screen that opened them.
    /// </summary>
    public enum SrcUIState
    {
        /// <summary>State 8, the evolution UI001_Menu opens (17 is the new evolution).</summary>
        RankUpCard = 8,
    }

    /// <summary>
    /// Equals the length of the per-slot arrays below (mGCard, mSCardSelected, mGGCardPos and the
    /// others sized 15), which use the literal 15 rather than this constant, so a change here must
    /// be made there too.
    /// </summary>
    private const byte MAX_SHOW_CARD_NUM = 15;
    private const float DEFAULT_CLIPPINGY = -36f;
    private UILabel mLTitle;
    private uint mMoney;
    private UIPanel mPCardsPanel;
    private UIDraggablePanel mDP;
    private UnityEngine.GameObject mGScrollBox;
    private UnityEngine.GameObject mGGroupStar;
    private ushort mLastCardIdx;
    private ushort mTopCardIdx;
    private ushort mLastSelIdx;
    /// <summary>
    /// Current bag mode, which B_Back switches on and SetShowPanel receives; B_SetEqCard sets 4,
    /// and B_Back steps 4 back to 1, 6 and 7 back to 5, 9 and 10 back to 8, and 18 and 19 back to
    /// 17.
    /// </summary>
    private byte mUIState;
    private UnityEngine.Vector4 mClipRange;
    private UILabel mLCardLv;
    private UILabel mLCardHp;
    private UILabel mLCardPower;
    private UILabel mLCardMark2;
    private UILabel mLCardSkill;
    private byte mCardHeadKind;
    private float mTopClipY;
    private bool mIsCancelCard;
    private UISprite mSCancelCard;
    private UnityEngine.GameObject mGAddCard;
    private UILabel mLSortKind;
    private UILabel mLNowCost;
    private UILabel mLMaxCost;
    /// <summary>
    /// Which equip group is being edited: B_RoleCard sets 1, B_P1Card 2, B_P2Card 3, B_P3Card 6 and
    /// B_P4Card 7; B_SetEqCard combines it with the pressed button to pick mEqCardIdx.
    /// </summary>
    private byte mEqCardKind;
    /// <summary>
    /// Slot index chosen in B_SetEqCard; 0 means no slot matched, 10 to 13 come from buttons B1 to
    /// B4, and B_Back uses that 10 to 13 range to reopen the other-card panel instead of the group
    /// view.
    /// </summary>
    private byte mEqCardIdx;
    private ushort mNowEqCardIdx;
    private UILabel mLNowEqCost;
    private UILabel mLMaxEqCost;
    private UnityEngine.GameObject mGOrder;
    private UIButton mBSaveOrder;
    private UnityEngine.GameObject mGOtherCard;
    private UnityEngine.GameObject mGUpdateCard;
    private UI003_Bag.TCardmSortData mSelectMainCard;
    private UnityEngine.GameObject mGUpdateEffCard;
    private UITexture mTUpdateObj;
    private UnityEngine.GameObject mGUpdateEffMCard;
    private TBagCardData mOldUpdateCard;
    private TBagCardData mNewUpdateCard;
    private byte mUpdateKind;
    private UIFilledSprite mSExp;
    private UnityEngine.GameObject mSUpdateKind1;
    private UILabel mLUpdateKind2;
    private UnityEngine.GameObject mGUpdateEndCard;
    private EffectPos mEPHP;
    private UnityEngine.GameObject mGEvoMainCard;
    private UnityEngine.GameObject mGEvoEatedCard;
    private UI003_Bag.TCardmSortData mEvoMainCard;
    private UI003_Bag.TCardmSortData mEvoEatedCard;
    private TBagCardData mOldEvoCard;
    private TBagCardData mNewEvoCard;
    private UILabel mLEvoSucRate;
    private byte mEvoKind;
    private EffectPos mEPEvoOk;
    private UILabel mLEvoFail;
    private UICheckbox mCkbUseNonBomb;
    private UnityEngine.GameObject mTmpCard;
    private UnityEngine.GameObject mTmpCardParent;
    private UILabel mLShieldNum;
    private UIButton mBtnEvoEat;
    private UILabel mLblEvoHint;
    private UILabel mLblEvoFailCount;
    private UnityEngine.GameObject mBtnUpdateObj;
    private UnityEngine.GameObject mEvoInfoObj;
    private UnityEngine.GameObject mEvoFailObj;
    private UnityEngine.GameObject mEvoSuccessObj;
    private UILabel mEvoGrpTitle;
    private UISlicedSprite mEvoEffPic;
    private UILabel mLblCardNum;
    private UILabel mLblMaxCardNum;
    private UILabel mLblMoney;
    private UnityEngine.GameObject mGrpCardNumObj;
    private UnityEngine.GameObject mGrpCardCostObj;
    private UILabel mLblCardSellVal;
    private UILabel mLblTotalSellVal;
    private UILabel mLblCardFragmentVal;
    private UILabel mLblCardName;
    private UISprite mImgFragmentPic;
    private UnityEngine.GameObject mBtnMain;
    private UILabel mLEvoItemInfo;
    private EffectPos mEPFlower;
    private UI003_Bag.CardProperty mPriority;
    private ushort mLastClickCardIdx;
    private ushort mLastClickCardIdx1;
    private ushort mNowSupCardIdx;
    public byte mIsSend;
    public byte mNewbieBagIdx;
    public byte mNewbieCardIdx;
    private UnityEngine.GameObject[] mPUI = new UnityEngine.GameObject[2];
    private UIPanel[] mPPanel = new UIPanel[7];
    private System.Collections.Generic.List<UI003_Bag.TCardmSortData> mSortData = new System.Collections.Generic.List<UI003_Bag.TCardmSortData>();
    /// <summary>
    /// Card slot objects for the visible page; NextNewbie polls the "S1" texture of slot 0 to know
    /// when the first card has been drawn.
    /// </summary>
    private UnityEngine.GameObject[] mGCard = new UnityEngine.GameObject[15];
    private UnityEngine.GameObject[] mGGCard = new UnityEngine.GameObject[15];
    private UISprite[] mSCardSelected = new UISprite[15];
    private UISprite[] mSCardEqed = new UISprite[15];
    private UISlicedSprite[] mSCardNowSelected = new UISlicedSprite[15];
    private UISlicedSprite[] mSCardNowSelectedBack = new UISlicedSprite[15];
    private UnityEngine.Vector3[] mGGCardPos = new UnityEngine.Vector3[15];
    private UILabel[] mLCardInfo = new UILabel[4];
    private UnityEngine.GameObject[] mGCardInfo = new UnityEngine.GameObject[5];
    private ushort[] mSelCardIdx = new ushort[15];
    private UnityEngine.GameObject[] mGEqCard = new UnityEngine.GameObject[3];
    private UnityEngine.GameObject[] mGEqCardObj = new UnityEngine.GameObject[3];
    private UIPanel[] mPEqSelectKind = new UIPanel[5];
    private UILabel[] mLText = new UILabel[2];
    private UILabel[] mLCard = new UILabel[3];
    private UISprite[] mSCard = new UISprite[6];
    private UITexture[] mTNowOrder = new UITexture[5];
    private UISprite[] mSNowOrder = new UISprite[5];
    private UISprite[] mTNewOrder = new UISprite[5];
    private UIButton[] mBNewOrderBtn = new UIButton[5];
    private UnityEngine.GameObject[] mGNewOrderBtnBg = new UnityEngine.GameObject[5];
    private byte[] mSetOrder = new byte[5];
    private byte[] mIsSetOrder = new byte[5];
    private byte mOrderNum = 3;
    private UnityEngine.GameObject[] mGEqOtherCard = new UnityEngine.GameObject[4];
    /// <summary>
    /// Four card views that B_OtherCard fills from role equip slots 9 to 12; the matching
    /// mGEqOtherCard entries are hidden until a card is placed in them.
    /// </summary>
    private UnityEngine.GameObject[] mGEqOtherCardObj = new UnityEngine.GameObject[4];
    private UnityEngine.GameObject[] mGEatedCard = new UnityEngine.GameObject[9];
    private System.Collections.Generic.List<UI003_Bag.TCardmSortData> mSelectCardList = new System.Collections.Generic.List<UI003_Bag.TCardmSortData>();
    private UnityEngine.GameObject[] mGUpdateUI = new UnityEngine.GameObject[5];
    private EffectPos[] mEPCards = new EffectPos[10];
    private UITexture[] mGEatedEffPic = new UITexture[9];
    private UnityEngine.GameObject[] mGEatedEffCard = new UnityEngine.GameObject[9];
    private UIPanel[] mPUpdateObj = new UIPanel[3];
    private UnityEngine.Vector3[] mEatedCardPos = new UnityEngine.Vector3[9];
    private UnityEngine.GameObject[] mGUpdateEnd = new UnityEngine.GameObject[2];
    private UILabel[] mLUdateText = new UILabel[8];
    private UILabel[] mLUpdateMoney = new UILabel[4];
    private UILabel[] mLEvoMoney = new UILabel[4];
    private UILabel[] mLEvoEndText = new UILabel[11];
    private UnityEngine.GameObject[] mGEvoCards = new UnityEngine.GameObject[2];
    private UnityEngine.GameObject[] mGEvoCardObjs = new UnityEngine.GameObject[2];
    private EffectPos[] mEPEvoCards = new EffectPos[3];
    private UISprite[] mSEvoMainCardObjs = new UISprite[6];
    private UILabel[] mLEvoRate = new UILabel[2];
    private UnityEngine.GameObject[] mEvoHintGroup = new UnityEngine.GameObject[4];
    private byte[][] mSortKind = new byte[][] {
        new byte[] { 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13, 14, 15 },
        new byte[] { 1, 2, 3 },
        new byte[] { 3, 2, 1, 8, 9, 4, 5, 6, 7, 10, 11, 12, 13, 14, 15 }
    };
    /// <summary>
    /// Screens to return to: index 0 is where the bag goes back to when it closes, and each
    /// sub-view opened in place appends an entry (B_SetEqCard adds CardSet) that B_Back removes
    /// from the end.
    /// </summary>
    private System.Collections.Generic.List<EUi> mBackUiList = new System.Collections.Generic.List<EUi>();
    private BetterList<ushort> mSelectCardIdxList = new BetterList<ushort>();
    private BetterList<ushort> mSelectCardIdxList1 = new BetterList<ushort>();
    private static int[] mUpdateEffID = new int[] { 3001, 3002, 3003, 3004, 3005, 3006, 3007, 3008, 3009, 3010, 3011, 3012, 3014 };
    private static int[] mEvoEffID = new int[] { 4001, 4002, 4003, 4004, 4005 };
    /// <summary>
    /// Static so the return target outlives this instance; B_Support records it before handing
    /// control to UI003_CardSupport.
    /// </summary>
    private static EUi mTempBackUI = EUi.Menu;
    public UI003_Bag() {
    }
    public static int mNewEvoBonusRate = 0;

    /// <summary>
    /// Destroys each of eight other singleton screens, each only when its IsExist is true; B_Main
    /// calls it before showing the main screen.
    /// </summary>
    private void DestroyRelativeUI() {
        if (MonoSingleton<UI010_PlayerInfo>.IsExist) {
            MonoSingleton<UI010_PlayerInfo>.DestroyInst();
        }
        if (MonoSingleton<UI017_SocialInfo>.IsExist) {
            MonoSingleton<UI017_SocialInfo>.DestroyInst();
        }
        if (MonoSingleton<UI019_MailBox>.IsExist) {
            MonoSingleton<UI019_MailBox>.DestroyInst();
        }
        if (MonoSingleton<UI009_Cashapon>.IsExist) {
            MonoSingleton<UI009_Cashapon>.DestroyInst();
        }
        if (MonoSingleton<UI004_Explore>.IsExist) {
            MonoSingleton<UI004_Explore>.DestroyInst();
        }
        if (MonoSingleton<UI023_BossExplore>.IsExist) {
            MonoSingleton<UI023_BossExplore>.DestroyInst();
        }
        if (MonoSingleton<UI023_PK>.IsExist) {
            MonoSingleton<UI023_PK>.DestroyInst();
        }
        if (MonoSingleton<UI023_PKRankAct>.IsExist) {
            MonoSingleton<UI023_PKRankAct>.DestroyInst();
        }
    }

    /// <summary>
    /// The ushort 9 is pushed before SendMsg(14, 13) is issued, so it is queued ahead of the send;
    /// this method does not handle any reply.
    /// </summary>
    private void B_AddCardMAX() {
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(9);
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 13);
    }

    /// <summary>
    /// Runs the newbie checks, clears the other screens, hides the bag and shows UI001_Main, then
    /// destroys the bag instance last, after it has been hidden.
    /// </summary>
    private void B_Main() {
        GFunction.ChkNewbieProcess();
        GFunction.ChkNewbie();
        DestroyRelativeUI();
        Show(false);
        MonoSingleton<UI001_Main>.Inst.Show(true);
        MonoSingleton<UI003_Bag>.DestroyInst();
    }

    /// <summary>
    /// Reopens the screen the bag came from (mBackUiList[0]); when the list is empty no screen is
    /// opened, and the bag is still hidden and destroyed.
    /// </summary>
    private void CloseAndReturn() {
        Show(false);
        mSelectCardIdxList.Clear();
        if (mBackUiList.Count > 0) {
            GFunction.DoOpenUi(mBackUiList[0]);
        }
        mBackUiList.Clear();
        MonoSingleton<UI003_Bag>.DestroyInst();
    }

    /// <summary>
    /// Leaves the current mode: sub-views go back one step in place and drop the last mBackUiList
    /// entry, while top-level modes reopen an earlier screen and destroy the bag.
    /// </summary>
    private void B_Back() {
        if (MonoSingleton<UI_Newbie>.IsExist && MonoSingleton<UI_Newbie>.Inst.NewbieGuide == ENewbieGuide.Story) {
            // During the story guide, steps 4 and 7 block Back entirely, so the guide cannot be
            // left at those points.
            if (MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 4 || MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 7) {
                return;
            }
        }
        // Running coroutines are stopped before any state change, so none of them keeps acting on
        // the view being left.
        CoroutineManager.StopAllCoroutineEx();
        switch (mUIState) {
            case 0:
                CloseAndReturn();
                break;
            case 1:
                // With more than one entry the bag was entered from another bag view, so it
                // returns to mode 0 in place; otherwise it closes like CloseAndReturn, with an
                // extra newbie check.
                if (mBackUiList.Count > 1) {
                    mUIState = 0;
                    SetShowPanel(mUIState);
                    mSelectCardIdxList.Clear();
                    mBackUiList.RemoveAt(mBackUiList.Count - 1);
                    SetBagCards();
                } else {
                    Show(false);
                    mSelectCardIdxList.Clear();
                    GFunction.ChkNewbieProcess();
                    if (mBackUiList.Count > 0) {
                        GFunction.DoOpenUi(mBackUiList[0]);
                    }
                    mBackUiList.Clear();
                    MonoSingleton<UI003_Bag>.DestroyInst();
                }
                break;
            case 2:
            case 11:
            case 12:
                CloseAndReturn();
                break;
            case 3:
                mUIState = 0;
                SetShowPanel(mUIState);
                LoadingEff.LoadingClear(null);
                mSelectCardIdxList.Clear();
                // Requires at least one entry in mBackUiList, because RemoveAt(Count - 1) throws
                // on an empty list; cases 4, 6, 7, 9, 10, 18 and 19 rely on the same rule.
                mBackUiList.RemoveAt(mBackUiList.Count - 1);
                SetBagCards();
                break;
            case 4:
                mUIState = 1;
                mSelectCardIdxList.Clear();
                SetShowPanel(mUIState);
                mBackUiList.RemoveAt(mBackUiList.Count - 1);
                // Slots 10 to 13 belong to the other-card panel, so that panel is rebuilt; any
                // other slot redraws its equip group through SetEQCard.
                if (mEqCardIdx >= 10 && mEqCardIdx <= 13) {
                    B_OtherCard();
                } else {
                    SetEQCard(mEqCardKind);
                }
                break;
            case 5:
                // If the bag screen itself is in the history, mode 5 returns to the card list and
                // clears the main card and both selection lists; otherwise the first of Menu,
                // Explore or Activity found in the list is opened and the bag is destroyed. If
                // none of those three is present, no screen is opened.
                if (mBackUiList.Contains(EUi.Bag)) {
                    mUIState = 0;
                    SetShowPanel(mUIState);
                    mSelectMainCard = new UI003_Bag.TCardmSortData(true);
                    mSelectCardList.Clear();
                    mSelectCardIdxList.Clear();
                    mSelectCardIdxList1.Clear();
                    mBackUiList.RemoveAt(mBackUiList.Count - 1);
                    SetBagCards();
                } else {
                    if (mBackUiList.Contains(EUi.Menu)) {
                        GFunction.DoOpenUi(EUi.Menu);
                    } else if (mBackUiList.Contains(EUi.Explore)) {
                        GFunction.DoOpenUi(EUi.Explore);
                    } else if (mBackUiList.Contains(EUi.Activity)) {
                        GFunction.DoOpenUi(EUi.Activity);
                    }
                    mSelectMainCard = new UI003_Bag.TCardmSortData(true);
                    mSelectCardList.Clear();
                    mSelectCardIdxList.Clear();
                    mSelectCardIdxList1.Clear();
                    mBackUiList.Clear();
                    Show(false);
                    MonoSingleton<UI003_Bag>.DestroyInst();
                }
                break;
            case 6:
            case 7:
                mUIState = 5;
                SetShowPanel(mUIState);
                mBackUiList.RemoveAt(mBackUiList.Count - 1);
                SetUpdate();
                break;
            case 8:
                // Same split as mode 5, but resetting the evolution main and eaten cards; the else
                // branch reads mBackUiList[0], so it needs a non-empty list.
                if (mBackUiList.Contains(EUi.Bag)) {
                    mUIState = 0;
                    SetShowPanel(mUIState);
                    mEvoMainCard = new UI003_Bag.TCardmSortData(true);
                    mEvoEatedCard = new UI003_Bag.TCardmSortData(true);
                    mBackUiList.RemoveAt(mBackUiList.Count - 1);
                    SetBagCards();
                } else {
                    GFunction.DoOpenUi(mBackUiList[0]);
                    mEvoMainCard = new UI003_Bag.TCardmSortData(true);
                    mEvoEatedCard = new UI003_Bag.TCardmSortData(true);
                    mBackUiList.Clear();
                    Show(false);
                    MonoSingleton<UI003_Bag>.DestroyInst();
                }
                break;
            case 17:
                // Mode 17 always returns to UI001_Menu through OpenMenu(1), whatever mBackUiList
                // holds.
                MonoSingleton<UI001_Menu>.Inst.OpenMenu(1);
                mEvoMainCard = new UI003_Bag.TCardmSortData(true);
                mEvoEatedCard = new UI003_Bag.TCardmSortData(true);
                mBackUiList.Clear();
                Show(false);
                MonoSingleton<UI003_Bag>.DestroyInst();
                break;
            case 9:
            case 10:
                mUIState = 8;
                SetShowPanel(mUIState);
                mBackUiList.RemoveAt(mBackUiList.Count - 1);
                SetEvolution();
                break;
            case 18:
            case 19:
                mUIState = 17;
                SetShowPanel(mUIState);
                mBackUiList.RemoveAt(mBackUiList.Count - 1);
                SetEvolution();
                break;
            case 13:
            case 14:
            case 15:
            case 16:
                GFunction.DoOpenUi(mBackUiList[0]);
                Show(false);
                MonoSingleton<UI003_Bag>.DestroyInst();
                break;
            case 20:
                // Unlike modes 13 to 16, mode 20 only hides the bag and does not destroy the
                // instance.
                GFunction.DoOpenUi(mBackUiList[0]);
                Show(false);
                break;
        }
    }

    /// <summary>
    /// Selects group 1 and is the only group button that also runs the newbie checks after drawing
    /// the group.
    /// </summary>
    private void B_RoleCard() {
        mEqCardKind = 1;
        SetEQCard(mEqCardKind);
        GFunction.ChkNewbieProcess();
        GFunction.ChkNewbie();
    }

    private void B_P1Card() {
        mEqCardKind = 2;
        SetEQCard(mEqCardKind);
    }

    private void B_P2Card() {
        mEqCardKind = 3;
        SetEQCard(mEqCardKind);
    }

    private void B_P3Card() {
        // Group 6 needs role level 35; below it a message is shown with 35 filled into the format
        // string, and mEqCardKind keeps its old value.
        if (GData.mRoleData.LV < 35) {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(10023), 35));
            return;
        }
        mEqCardKind = 6;
        SetEQCard(mEqCardKind);
    }

    private void B_P4Card() {
        // Same gate as B_P3Card, with level 50 for group 7.
        if (GData.mRoleData.LV < 50) {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(10023), 50));
            return;
        }
        mEqCardKind = 7;
        SetEQCard(mEqCardKind);
    }

    private void B_OtherCard() {
        mGOtherCard.gameObject.SetActive(true);
        // All four slots are reset to empty placeholders first, so a slot whose card is gone does
        // not keep an old card on screen.
        for (int i = 0; i < 4; i++) {
            mGEqOtherCardObj[i].gameObject.SetActive(true);
            mGEqOtherCard[i].gameObject.SetActive(false);
        }
        for (int slot = 0; slot < GData.mRoleEqCardData.CardDataAy.Length; slot++) {
            TBagCardData card = GData.mRoleEqCardData.CardDataAy[slot];
            // A cardId of 0 marks an empty equip slot and leaves its placeholder showing.
            if (card.cardId == 0) {
                continue;
            }
            // Maps equip slot s to panel index s - 9; for example slot 10 gives 10 + 1 - 10 = 1,
            // and only slots 9 to 12 land inside 0 to 3.
            int otherIdx = slot + 1 - 10;
            if (otherIdx >= 0 && otherIdx < 4) {
                GCardSys.SetCard(mGEqOtherCard[otherIdx], card);
                mGEqOtherCard[otherIdx].gameObject.SetActive(true);
            }
        }
    }

    private void B_Support() {
        // Records the screen to return to (the first history entry, or Menu when the history is
        // empty); the bag is only hidden, not destroyed.
        if (mBackUiList.Count > 0) {
            mTempBackUI = mBackUiList[0];
        } else {
            mTempBackUI = EUi.Menu;
        }
        MonoSingleton<UI003_CardSupport>.Inst.Show(true);
        Show(false);
    }

    private void B_CloseOtherCard() {
        mGOtherCard.SetActive(false);
    }

    /// <summary>
    /// Turns the pressed button's name into a slot index: B1 to B4 give 10 to 13 for any group, and
    /// B8, B9 and B10 depend on mEqCardKind; for example group 6 with B9 gives 16.
    /// </summary>
    private void B_SetEqCard(object obj) {
        string btnName = ((UnityEngine.GameObject)obj).name;
        mEqCardIdx = 0;
        switch (btnName) {
            case "B1":
                mEqCardIdx = 10;
                break;
            case "B2":
                mEqCardIdx = 11;
                break;
            case "B3":
                mEqCardIdx = 12;
                break;
            case "B4":
                mEqCardIdx = 13;
                break;
            case "B8":
                switch (mEqCardKind) {
                    case 1: mEqCardIdx = 6; break;
                    case 2: mEqCardIdx = 1; break;
                    case 3: mEqCardIdx = 2; break;
                    case 6: mEqCardIdx = 14; break;
                    case 7: mEqCardIdx = 15; break;
                }
                break;
            case "B9":
                switch (mEqCardKind) {
                    case 1: mEqCardIdx = 3; break;
                    case 2: mEqCardIdx = 4; break;
                    case 3: mEqCardIdx = 5; break;
                    case 6: mEqCardIdx = 16; break;
                    case 7: mEqCardIdx = 17; break;
                }
                break;
            case "B10":
                switch (mEqCardKind) {
                    case 1: mEqCardIdx = 7; break;
                    case 2: mEqCardIdx = 8; break;
                    case 3: mEqCardIdx = 9; break;
                    case 6: mEqCardIdx = 18; break;
                    case 7: mEqCardIdx = 19; break;
                }
                break;
        }
        // An unknown button name, or B8 to B10 with an unlisted group, leaves the index at 0, so
        // the mode and the history do not change.
        if (mEqCardIdx != 0) {
            mUIState = 4;
            mBackUiList.Add(EUi.CardSet);
            SetShowPanel(mUIState);
            SetBagCards();
            CheckEqedCard();
            UpdateCardNum();
        }
        GFunction.ChkNewbieProcess();
        // Polls NextNewbie every 0.1 seconds; the newbie advance waits until the card list has
        // drawn its first card.
        InvokeRepeating("NextNewbie", 0.1f, 0.1f);
    }

    private void NextNewbie() {
        // Until slot 0's "S1" texture has been assigned, it returns and the repeat keeps polling;
        // once it is set, the guide advances once and the repeat is cancelled.
        if (GameObjectUtil.FindChildGameObjectByName(mGCard[0], "S1").GetComponent<UITexture>().mainTexture == null) {
            return;
        }
        GFunction.ChkNewbie();
        CancelInvoke("NextNewbie");
    }

    /// <summary>
    /// Returns false only for the five listed card ids, and true for every other id, including 0.
    /// </summary>
    private bool CheckItemIsAutoSet(ushort cardid) {
        if (cardid == 11345 || cardid == 11346 || cardid == 11347 || cardid == 11348 || cardid == 11349) {
            return false;
        }
        return true;
    }
}
