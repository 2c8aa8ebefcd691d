/*
 * Runs the exploration screen, which has two pages. The stage menu lays out one chapter of stage
 * buttons along a path. The exploration page sends each step to the server and plays the reply
 * back as an event. Tapping a stage moves a highlight onto it; tapping the highlighted stage again
 * opens the exploration page. B_DoExplo starts a zoom-and-bob background animation in FixedUpdate,
 * whose StopMove sends the walk request. DealMsg reads the reply and routes it through ChgEventUI,
 * the reward window callback, DoEvent, a loaded particle effect and DelEf, which ends in CheckFin
 * (back to idle or into the finish flow). The shared state is mExploId, mPage and mEvent, plus
 * mIsSend, which remembers the last request so ReSend can repeat it.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// mPage and mEvent survive hiding and are re-applied by ChgPage in OnShow, so whatever they hold
/// when the screen is hidden decides what the player sees on return.
/// </summary>
public class UI004_Explore : UISingleton<UI004_Explore>
{
    #region 介面物件

    /// <summary>
    /// Page roots G0..G2, indexed by ExploPage; ChgPage shows exactly one of them.
    /// </summary>
    GameObject[] mPageObj = new GameObject[3];
    /// <summary>
    /// Chapter slide arrows: index 0 appears when a later chapter is reachable, index 1 when an
    /// earlier chapter exists (see ChkSlide).
    /// </summary>
    GameObject[] mSlideObj = new GameObject[2];
    /// <summary>
    /// Stage buttons along the path; DeployPath shows only as many as GetExploBtnNum returns for
    /// the current chapter.
    /// </summary>
    GameObject[] mBtnObj = new GameObject[8];
    /// <summary>
    /// Path markers between buttons, one fewer than the buttons shown, so seven slots serve eight
    /// buttons.
    /// </summary>
    GameObject[] mDotObj = new GameObject[7];
    /// <summary>
    /// Per-button overlay, shown when GFunction.ChkHasKing is true for that stage id.
    /// </summary>
    GameObject[] mBtnLightObj = new GameObject[8];
    /// <summary>
    /// Layout positions: the first eight entries place mBtnObj and the next seven place mDotObj,
    /// which is why the dot loop reads index j + mBtnObj.Length.
    /// </summary>
    Vector3[] mPathVec = new Vector3[15];
    /// <summary>
    /// Sprite of each stage button; DeployPath swaps its spriteName according to whether the stage
    /// id is at or below ExploSav.Done.
    /// </summary>
    UISlicedSprite[] mBtnSp = new UISlicedSprite[8];
    /// <summary>
    /// Selection highlight, reparented under the selected button; SetGo compares its parent with
    /// the tapped button to tell a first tap from a confirming tap.
    /// </summary>
    UISlicedSprite mGoLight;

    /// <summary>
    /// Code of the last request sent: 1 walk, 2 escape, 5 fight, 7 card-collection query, 9 gift; 6
    /// is the AVG-end case repeated by ReSend. DealMsg, ShowCardEnd and hiding the screen reset it
    /// to 0.
    /// </summary>
    public byte mIsSend;
    /// <summary>
    /// Current event; DoEvent also uses it as the index into mExploObj, so the enum order must
    /// match the G1/G0..G5 panels.
    /// </summary>
    public ExploEvent mEvent = ExploEvent.Explo;
    /// <summary>
    /// Choice sent with the AVG-end request in ReSend; DealMsg clears it on every reply.
    /// </summary>
    public byte mAVGSelID = 0;
    /// <summary>
    /// AVG-end parameters indexed by EGuildEndToDo; ReSend pushes DisId, Status and AvgId from
    /// here.
    /// </summary>
    public int[] mEndToDoPra = new int[(int)EGuildEndToDo.PraCount];

    public UILabel mCoinL, mGemL, mLVL, mExpL, mActRecL;
    public UILabel[] mActEgyL = new UILabel[2];
    public EffectPos mEftPos;
    public UIFilledSprite mEXPBarS;
    /// <summary>
    /// True once a revive purchase has been sent; OnShow clears it each time the screen is shown.
    /// </summary>
    public bool mIsFailReBattle;

    /// <summary>
    /// Set by SetFinish when the stage-clear reply arrives while another event or a level-up window
    /// is still on screen. CheckFin, ShowCardEnd and OnShow read it, clear it and switch to the
    /// Finish event instead of returning to idle.
    /// </summary>
    bool mIsFin = false;
    /// <summary>
    /// True when AVG data arrived during a battle or a defeat; EndBattle plays the AVG after a win
    /// and clears the flag.
    /// </summary>
    bool mAVGOnWait = false;
    /// <summary>
    /// Set before opening the bag screen, so the next OnShow leaves mEvent unchanged instead of
    /// resetting it to Explo.
    /// </summary>
    bool mKeepStatus = false;
    bool mHasMainBattle = false;
    bool mFading = false;

    #region 戰鬥中

    /// <summary>
    /// One flag per enemy card, false when that card id is 0; ShowBattleCard and the king buttons
    /// in DelEf read it.
    /// </summary>
    bool[] mShow = new bool[5];
    /// <summary>
    /// AVG parameters stored by SetAVG and forwarded by PlayAVG. OnShow treats mWaitToGo values 1
    /// and 2 as "keep the AVG event and clear the wait".
    /// </summary>
    byte mSt, mWaitToGo;
    /// <summary>
    /// mHelpRes is the helper result from the server (0, 1 or 2). mHelpIdx 255 means the helper
    /// index and id are left out of fight and revive requests. mCanEscape 1 enables the escape
    /// buttons.
    /// </summary>
    byte mHelpRes = 0, mHelpIdx = 0, mCanEscape = 0;
    ushort mDisID, mAVGId;
    BoxCollider[] mExploBtnColli = new BoxCollider[2];
    /// <summary>
    /// Finish rewards from SetFinish (mREXP, mRCoin), coins from a treasure event (mECoin) and the
    /// player id offered in a friend event (mFriendID).
    /// </summary>
    uint mREXP, mRCoin, mECoin, mFriendID;

    /// <summary>
    /// Event panels G1/G0..G5; index 5 is the walk button, hidden when a walk starts.
    /// </summary>
    GameObject[] mExploObj = new GameObject[6];
    /// <summary>
    /// King-branch controls: [0] fight, [1] escape, [2..5] cards C1..C4, which DelEf shows
    /// according to mShow[1..4].
    /// </summary>
    GameObject[] mKingProceObj = new GameObject[6];
    GameObject[] mBattleProceObj = new GameObject[2];
    /// <summary>
    /// Card slots of the normal battle (mNCard) and the king branch (mKCard); SetCardInfo fills
    /// whichever set matches mEvent.
    /// </summary>
    GameObject[] mNCard = new GameObject[5];
    GameObject[] mKCard = new GameObject[5];
    GameObject mFailObj, mContinueObj;
    GameObject mEftObj;
    GameObject mStoryT;
    GameObject mFailEscapeObj, mHelpObj, mHelpImgObj;
    uint mHelpID = 0;
    UISlicedSprite[] mExploBtnSp = new UISlicedSprite[2];
    UILabel[] mContinueL = new UILabel[2];
    UILabel[] mFriendL = new UILabel[2];
    UILabel[] mConsumeL = new UILabel[2];
    UITexture mFriendT;
    UILabel mStoryL;
    UILabel mSpeakL;
    UILabel mHelpLVL, mHelpNameL;
    /// <summary>
    /// Helper picker entries. Index 0 is the "no friend" choice and index i + 1 mirrors
    /// FriendHelpList[i]. The array must hold at least FriendHelpList.Count + 1 entries before
    /// SetHelpList or UpdateFriendName write into it.
    /// </summary>
    public string[] mInputStrAy = new string[0];
    public List<TBagCardData> mCollectList = new List<TBagCardData>();
    UITexture mHelpImg;
    TRewardData[] mReward;

    /// <summary>
    /// Friends offered as battle helpers; SelectHelp reads the entry at picker index minus one.
    /// </summary>
    public List<TFriendHelpData> FriendHelpList = new List<TFriendHelpData>();
    TFriendHelpData mHelpData;

    #endregion 戰鬥中

    #endregion 介面物件
    #region 區域變數

    /// <summary>
    /// Selected stage id; most page, path and request code derives from it.
    /// </summary>
    ushort mExploId;
    ExploPage mPage;
    /// <summary>
    /// Path layout (1..12) last applied; buttons and markers are repositioned only when DeployPath
    /// computes a different value. It starts at 0, so the first call always positions them.
    /// </summary>
    byte mPathID;
    /// <summary>
    /// mIn drives the background zoom, mMove the vertical bob, and mUp the current bob direction;
    /// FixedUpdate reads all three.
    /// </summary>
    bool mMove, mUp, mIn;
    /// <summary>
    /// mCardS are silhouettes marking how many collectible cards a stage has; mCardT are the heads
    /// of cards already collected.
    /// </summary>
    GameObject[] mCardS = new GameObject[5];
    GameObject[] mCardT = new GameObject[5];
    /// <summary>
    /// Bottom buttons on G2 (main, deck, return, power-up); KingSpeak hides them and RecoverPage
    /// shows them again.
    /// </summary>
    GameObject[] mExploBtnObj = new GameObject[4];
    /// <summary>
    /// Gift button, shown only when every collectible card of the stage is collected and bit 0 of
    /// the collection byte is clear.
    /// </summary>
    GameObject mBGift;
    /// <summary>
    /// Two background textures that crossfade during a walk; ChgBGEnd and DeployPath keep both on
    /// the same image.
    /// </summary>
    UITexture mBG, mSecondBG;
    UILabel mMidL;
    UILabel[] mInfoL = new UILabel[3];
    UILabel[] mProgL = new UILabel[2];
    string mCurBGName;

    #endregion 區域變數
    #region 屬性

    public ushort ExploID { get { return mExploId; } set { mExploId = value; } }
    public string CurBGName { get { return mCurBGName; } }
    public ExploType ExploType { get; set; }
    /// <summary>
    /// Save record for the current ExploType. Stage ids up to Done are treated as cleared; CurExpo
    /// is the walk progress of the stage after them.
    /// </summary>
    TExploSav ExploSav
    {
        get
        {
            return GData.mExploSav[(int)ExploType];
        }
    }
    /// <summary>
    /// Stages per chapter page: a fixed 8 for missions; for other types it is read from the stage
    /// names by GetSgNum, which depends on mExploId, so the value can change whenever mExploId
    /// does.
    /// </summary>
    int StageNum
    {
        get
        {
            if (ExploType == ExploType.Mission)
                return 8;
            else
                return GetSgNum();
        }
    }
    /// <summary>
    /// Lowest stage id of the current type; Af types index the per-type table by their offset from
    /// ExploType.Af0.
    /// </summary>
    ushort MinID
    {
        get
        {
            if (ExploType == ExploType.Main)
                return GData.mMinStoryID;
            else if (ExploType == ExploType.Mission)
                return GData.mMinExploID;
            else
                return GData.mMinAfID[(int)ExploType - (int)ExploType.Af0];
        }
    }
    /// <summary>
    /// Highest stage id of the current type, resolved the same way as MinID.
    /// </summary>
    ushort MaxID
    {
        get
        {
            if (ExploType == ExploType.Main)
                return GData.mMaxStoryID;
            else if (ExploType == ExploType.Mission)
                return GData.mMaxExploID;
            else
                return GData.mMaxAfID[(int)ExploType - (int)ExploType.Af0];
        }
    }

    #endregion 屬性
    #region 換頁方法

    void ChgPage(ExploPage page)
    {
        // Every page root is hidden first, so only the page chosen below stays visible.
        for (int i = 0; i < (int)ExploPage.Count; i++)
            GameObjectUtil.SetGobjActive(mPageObj[i], false);

        mPage = page;

        GameObjectUtil.SetGobjActive(mPageObj[(int)mPage], true);

        // The exploration page refreshes the energy cost and background, then replays mEvent
        // through ChgEventUI, which restores the event the player left on.
        if (mPage == ExploPage.MainExplo)
        {
            SetConsume();
            SetExploBG();
            ChgEventUI(mEvent);
        }
        else if (mPage == ExploPage.StageMenu)
        {
            // The highlight is placed first, then the stage info and the path; DeployPath relies
            // on mExploId already pointing into the chapter to be shown.
            SetGoLight();
            SetExploInfo();
            DeployPath();
            GameObjectUtil.SetGobjActive(mHelpObj, false);

            GFunction.ChkNewbieProcess();
            GFunction.ChkNewbie();

            // Leaving for the stage menu drops any pending event, so the next entry to the
            // exploration page starts idle.
            mEvent = ExploEvent.Explo;
        }
    }


    void SetConsume()
    {
        // Both labels show the same energy cost: index 0 sits on the walk button and index 1 on
        // the fail-panel fight button.
        for (int i = 0; i < mConsumeL.Length; i++)
        {
            UILabel label = mConsumeL[i];
            
            TExploData ExploData = GFunction.GetExploData(mExploId);
            label.text = ExploData.NeedEgy.ToString();
        }
    }

    void SetGoLight()
    {
        // Offset of the selected stage inside its chapter; a zero or negative offset falls back to
        // the first button.
        int idx = mExploId - GetFirstChId();
        if (idx > 0)
            mGoLight.gameObject.transform.parent = mBtnObj[idx].transform;
        else
            mGoLight.gameObject.transform.parent = mBtnObj[0].transform;

        // After reparenting, the highlight is recentred on its new button and given a fixed local
        // scale.
        mGoLight.gameObject.transform.localPosition = Vector3.zero;
        mGoLight.gameObject.transform.localScale = new Vector3(100, 100, 1);

    }

    void DisableBtn(GameObject btn)
    {
        GameObjectUtil.SetGobjActive(btn, false);
    }

    #endregion 換頁方法

    #region 滑動關卡

    public void SlideStage(float distance)       //面-1 面+1
    {
        // Swipes are ignored outside the stage menu, while hidden, or while the energy window
        // exists.
        if (mPage != ExploPage.StageMenu || Visible == false || MonoSingleton<UI011_Energy>.IsExist)
            return;
        ushort lastExploID = mExploId;
        // A swipe beyond 40 units to the left moves to the next chapter, one beyond 40 to the
        // right moves to the previous one; shorter swipes do nothing.
        if (distance < -40)                             //+1
        {
            int nextChId = GetFirstChId() + StageNum;
            // The next chapter must exist and must start no later than Done + 1, the first stage
            // not yet cleared.
            if (nextChId > MaxID || nextChId > ExploSav.Done + 1)
                return;
            else
                mExploId = (ushort)nextChId;

        }
        else if (distance > 40)
        {
            // ChkPrivious moves mExploId to the first stage of the previous chapter, or returns
            // false on the first chapter.
            if (ChkPrivious() == false)
                return;
        }
        else
            return;

        // Moves from the chapter's first stage to its last reachable one. Example with 8 stages
        // per chapter: mExploId 9 and Done 12 gives 12 ≥ 16 false, so 9 + (12 − 9 + 1) = 13, the
        // first uncleared stage. With Done 20 it gives 9 + 7 = 16.
        if (ExploSav.Done >= mExploId + StageNum - 1)
            mExploId += (ushort)(StageNum - 1);
        else
            mExploId += (ushort)(ExploSav.Done - mExploId + 1);
        // The result is clamped to the type's id range; if nothing changed, the page is not
        // redrawn.
        if (mExploId > MaxID)
            mExploId = MaxID;
        if (mExploId < MinID)
            mExploId = MinID;

        if (mExploId == lastExploID)
            return;

        // Same redraw order as on entering the menu: info, path, then highlight.
        SetExploInfo();
        DeployPath();
        SetGoLight();

    }
    #endregion 滑動關卡
    #region 接收伺服器-關卡介紹

    public void UpdateCardCollect(ushort eid, byte gc)
    {
        // The reply is cached even for another stage, so SetExploInfo can reuse it without asking
        // the server again.
        GData.mLastExploID = eid;
        GData.mLastCardByte = gc;
        if (eid != mExploId)
            return;
        // Bits 1..eNum of gc mark collected cards. Example with eNum 3 and gc bits 1–3 set: all
        // three heads are shown, and with bit 0 clear the gift button appears.
        for (int i = 0; i < mCardT.Length; i++)
            GameObjectUtil.SetGobjActive(mCardT[i], false);

        int eNum = GetCollectCardNum(mExploId);
        int collecteNum = 0;
        for (int j = 1; j <= eNum; j++)
        {
            if (GFunction.GetBit0_7(gc, j) > 0)
            {
                GameObjectUtil.SetGobjActive(mCardT[j - 1], true);
                GCardSys.SetCardHead(mCardT[j - 1], GFunction.GetExploData(mExploId).CollectCard[j - 1], 1);
                collecteNum++;
            }
        }
        // The gift is offered only when every card is collected and bit 0 is still clear.
        if (collecteNum == eNum && GFunction.GetBit0_7(gc, 0) == 0)
            GameObjectUtil.SetGobjActive(mBGift, true);
        else
            GameObjectUtil.SetGobjActive(mBGift, false);
    }
    void Forbidden()
    {
        // Shown for server result 255; confirming the message returns to the stage menu.
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10016), ReturnToStage);
    }
    void ReturnToStage()
    {
        ChgPage(ExploPage.StageMenu);
    }
    void SetExploInfo()
    {
        // All revealed card heads are hidden first, so a stage with fewer cards does not keep
        // heads from the previous one.
        int eNum = GetCollectCardNum(mExploId);
        for (int i = 0; i < mCardT.Length; i++)
            GameObjectUtil.SetGobjActive(mCardT[i], false);

        // Uses the cached collection byte when it belongs to this stage; otherwise queries the
        // server, whose reply calls UpdateCardCollect.
        if (GData.mLastExploID == mExploId)
            UpdateCardCollect(GData.mLastExploID, GData.mLastCardByte);
        else
            AskCardCollect();

        // Silhouettes show how many collectible cards exist, whether collected or not.
        for (int j = 0; j < eNum; j++)              //強制顯示前幾個
        {
            GameObjectUtil.SetGobjActive(mCardS[j], true);
        }
        for (int i = eNum; i < mCardT.Length; i++)
            GameObjectUtil.SetGobjActive(mCardS[i], false);

        mInfoL[0].text = GFunction.GetExploName(mExploId);
        mInfoL[1].text = GetExploChapter(mExploId);

        // Progress is passed from the save, so UpdateExploProgress only writes it back for stages
        // not yet cleared.
        UpdateExploProgress(mExploId, GData.mExploSav[(int)ExploType].CurExpo);
    }

    void AskCardCollect()
    {
        // Request 10/7 carries only the stage id; mIsSend 7 lets ReSend repeat it after a
        // connection failure.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(10, 7);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 4);
        mIsSend = 7;
    }

    void DeployPath()
    {
        // The button count includes the cleared stages of the chapter plus the first uncleared
        // one. It is 0 only when StageNum is 0, which GetSgNum yields for names without a hyphen.
        int num = GetExploBtnNum(GetFirstChId());
        if (num == 0)
            return;

        for (int i = 0; i < num; i++)
        {
            GameObjectUtil.SetGobjActive(mBtnObj[i], true);
            GameObjectUtil.SetGobjActive(mBtnLightObj[i], GFunction.ChkHasKing((ushort)(GetFirstChId() + i)));
        }

        for (int i = num; i < mBtnObj.Length; i++)
            GameObjectUtil.SetGobjActive(mBtnObj[i], false);

        // Markers join consecutive buttons, so num buttons use num − 1 markers and the rest are
        // hidden.
        for (int i = 0; i < num - 1; i++)
            GameObjectUtil.SetGobjActive(mDotObj[i], true);

        for (int i = num - 1; i < mDotObj.Length; i++)
            GameObjectUtil.SetGobjActive(mDotObj[i], false);

        ushort bgNameID = 0;
        // Missions mark every shown button as cleared, then switch the last one when its id is
        // past Done; the background comes from the 80-stage block.
        if (ExploType == ExploType.Mission)
        {
            for (int i = 0; i < num; i++)
            {
                mBtnSp[i].spriteName = "C1BTN_015";
            }
            if (GetFirstChId() + num - 1 > ExploSav.Done)
                mBtnSp[num - 1].spriteName = "C1BTN_014";

            bgNameID = GetExploSgNameId();
        }
        else if (ExploType == ExploType.Main)
        {
            // Main-story buttons use one sprite pair for stages with a king and another for plain
            // stages, chosen by comparing each id with Done.
            for (int i = 0; i < num; i++)
            {
                if (GFunction.GetExploData((ushort)(GetFirstChId() + i)).KingId != 0)
                {
                    if (ExploSav.Done >= GetFirstChId() + i)
                        mBtnSp[i].spriteName = "C1BTN_015";
                    else
                        mBtnSp[num - 1].spriteName = "C1BTN_014";
                }
                else
                {
                    if (ExploSav.Done >= GetFirstChId() + i)
                        mBtnSp[i].spriteName = "C1BTN_011";
                    else
                    {
                        mBtnSp[i].spriteName = "C1BTN_010";
                    }
                }
            }
            bgNameID = GetStorySgNameId();
        }
        else
        {
            // Other types use the plain cleared/uncleared pair, and their background id is the
            // type's offset from Af0 plus one.
            for (int i = 0; i < num; i++)
            {
                if (ExploSav.Done >= GetFirstChId() + i)
                    mBtnSp[i].spriteName = "C1BTN_011";
                else
                {
                    mBtnSp[i].spriteName = "C1BTN_010";
                }
            }
            bgNameID = (ushort)((int)ExploType - (int)ExploType.Af0 + 1);
        }

        // Layout index cycles 1..12 by chapter. Example: first id 17 with 8 stages gives 17 / 8 =
        // 2, 2 % 12 + 1 = 3.
        byte pathid = (byte)(GetFirstChId() / StageNum % 12 + 1);
        if (mPathID != pathid)
        {
            mPathID = pathid;
            // GetExploBtnPos must return at least 15 positions and GetExploDotRot at least 7
            // angles for the loops below.
            mPathVec = GFunction.GetExploBtnPos(mPathID);
            short[] dotRot = GFunction.GetExploDotRot(mPathID);

            for (int j = 0; j < mBtnObj.Length; j++)
            {
                mBtnObj[j].transform.localPosition = mPathVec[j];
            }

            for (int j = 0; j < mDotObj.Length; j++)
            {
                mDotObj[j].transform.localPosition = mPathVec[j + mBtnObj.Length];
                mDotObj[j].transform.rotation = Quaternion.Euler(0, 0, dotRot[j]);
            }
        }

        mCurBGName = GFunction.GetExploStage(bgNameID);
        // Loaded asynchronously; both textures receive the image when the load completes, so the
        // crossfade pair stays matched.
        MonoSingleton<RMS>.Inst.LoadEx(mCurBGName, (UnityEngine.Object obj) =>
        {
            mBG.mainTexture = obj as Texture;
            mSecondBG.mainTexture = obj as Texture;
        });

        // Arrows are re-evaluated last because they depend on the chapter just laid out.
        ChkSlide();
    }
    void ChkSlide()
    {
        for (int i = 0; i < mSlideObj.Length; i++)
            GameObjectUtil.SetGobjActive(mSlideObj[i], false);

        // The arrow towards earlier chapters appears when the id just before this chapter is still
        // within range.
        ushort prevID = (ushort)(GetFirstChId() - 1);
        if (prevID >= MinID)
            GameObjectUtil.SetGobjActive(mSlideObj[1], true);

        // The arrow towards later chapters needs the next chapter's first id to exist and to be at
        // most Done + 1.
        ushort nextID = (ushort)(GetFirstChId() + StageNum);
        if (nextID <= MaxID)
            if (nextID <= ExploSav.Done + 1)
                GameObjectUtil.SetGobjActive(mSlideObj[0], true);
    }


    #endregion 接收伺服器-關卡介紹

    #region 關卡方法
    void SetGo(GameObject obj)
    {
        GFunction.ChkNewbieProcess();
        // A second tap on the highlighted button, or any tap during the tutorial, opens the
        // exploration page for the selected stage.
        if (mGoLight.gameObject.transform.parent.gameObject == obj ||
            MonoSingleton<UI_Newbie>.IsExist)
        {
            mEvent = ExploEvent.Explo;
            ChgPage(ExploPage.MainExplo);
        }
        else
        {
            // A first tap on another button only selects it: the stage id is the button index plus
            // the chapter's first id.
            mExploId = (ushort)(GetSelBtnIdx(obj) + GetFirstChId());
            SetExploInfo();
            SetGoLight();
        }
    }

    #endregion 關卡方法

    #region id來源方法

    bool ChkPrivious()
    {
        ushort firstChId = (ushort)GetFirstChId();
        // Stepping to the last id of the previous chapter and asking GetFirstChId again yields
        // that chapter's first id.
        if (firstChId - 1 >= MinID)
        {
            mExploId = (ushort)(firstChId - 1);
            mExploId = (ushort)GetFirstChId();
            return true;
        }
        return false;
    }

    int GetSgNum()
    {
        // Names are "chapter-stage". The scan finds the first later id in a higher chapter and
        // returns the stage number of the id before it, i.e. this chapter's last stage number.
        // Example: ids named 3-1..3-6 then 4-1 give 6.
        int tSgId = GetSgID(GData.mExploDataDic[mExploId].Name);
        for (int i = mExploId + 1; i <= MaxID; i++)
        {
            if (GData.mExploDataDic.ContainsKey((ushort)i))
            {
                int tid = GetSgID(GData.mExploDataDic[(ushort)i].Name);
                if (tid > tSgId)
                    return GetSgNO(GData.mExploDataDic[(ushort)(i - 1)].Name);
            }
        }

        // With no later chapter, the stage number of the MaxID entry is used; that entry must
        // exist in the dictionary.
        return GetSgNO(GData.mExploDataDic[MaxID].Name);
    }

    int GetSgID(string name)
    {
        // Returns the number before the first hyphen; a name without a hyphen gives 0, and a
        // non-numeric part makes int.Parse throw.
        string[] nameAy = name.Split('-');
        if (nameAy.Length < 2)      //高塔
            return 0;
        else
            return int.Parse(nameAy[0]);
    }

    int GetSgNO(string name)
    {
        // Returns the number after the first hyphen, or 0 for a name without a hyphen.
        string[] nameAy = name.Split('-');
        if (nameAy.Length < 2)      //高塔
            return 0;
        return int.Parse(nameAy[1]);
    }

    int GetSelBtnIdx(GameObject obj)
    {
        for (int i = 0; i < mBtnObj.Length; i++)
            if (mBtnObj[i] == obj)
                return i;

        // A button not in the list maps to index 0.
        return 0;
    }

    int GetMFID()
    {
        // Walks downward from the stage until it meets a lower chapter number and returns the id
        // just above it. Missing ids are skipped, and the result falls back to MinID.
        if (GData.mExploDataDic.ContainsKey(mExploId))
        {
            int tSgId = GetSgID(GData.mExploDataDic[mExploId].Name);
            for (int i = mExploId - 1; i >= MinID; i--)
            {
                if (GData.mExploDataDic.ContainsKey((ushort)i))
                {
                    int tid = GetSgID(GData.mExploDataDic[(ushort)i].Name);
                    if (tSgId > tid)
                        return i + 1;
                }
            }
        }

        return MinID;
    }
    int GetFirstChId()
    {
        // Missions use fixed blocks of StageNum ids counted from MinID. Example with MinID 1 and 8
        // per block: id 13 gives 13 % 8 = 5, so 13 / 8 * 8 + 1 = 9; id 16 gives remainder 0, so 16
        // − 8 + 1 = 9.
        if (ExploType == ExploType.Mission)
        {
            int diff = 0;
            if (mExploId - MinID + 1 <= StageNum)
                return MinID;
            else
            {
                diff = (mExploId - MinID + 1) % StageNum;
                if (diff == 0)
                    return mExploId - StageNum + 1;
                else
                    return ((mExploId - MinID + 1) / StageNum * StageNum + MinID);
            }
        }
        // Other types follow chapter names, so their chapters can differ in size.
        return GetMFID();
    }

    int GetExploBtnNum(int fchid)
    {
        // Stops at the first uncleared stage and counts it. Example: first id 9 and Done 11 give 4
        // buttons (9, 10, 11, 12).
        for (int i = 0; i < StageNum; i++)
            if (fchid + i > ExploSav.Done)
                return i + 1;

        return StageNum;
    }

    int GetCollectCardNum(ushort exploid)
    {
        int eNum = 0;
        // Counts the positive card ids among the first CollectCrdLen collectible slots of the
        // stage.
        for (int i = 0; i < ExploLimit.CollectCrdLen; i++)
        {
            if (GFunction.GetExploData(exploid).CollectCard[i] > 0)
                eNum++;
        }
        return eNum;
    }
    string GetExploChapter(ushort exploid)
    {
        // Returns the raw name, for example "3-2", or an empty string when the id is unknown.
        if (GData.mExploDataDic.ContainsKey(exploid))
            return GData.mExploDataDic[exploid].Name;
        else
            return string.Empty;
    }

    ushort GetExploSgNameId()
    {
        // Every 80 mission ids from MinID share one background id. Example: MinID + 85 gives 85 /
        // 80 + 201 = 202.
        return (ushort)((mExploId - MinID) / 80 + 201);
    }

    ushort GetStorySgNameId()
    {
        // Main-story background id is the chapter number plus 100; the stage must exist in the
        // dictionary.
        return (ushort)(GetSgID(GData.mExploDataDic[mExploId].Name) + 100);
    }
    #endregion id來源方法

    #region 事件進度方法
    void ChgEventUI(ExploEvent exploe)
    {
        // All event panels are hidden before the new event decides which one to show.
        for (int i = 0; i < mExploObj.Length; i++)
            GameObjectUtil.SetGobjActive(mExploObj[i], false);

        mEvent = exploe;
        // Finish plays at once; every other event first opens the reward window, and LvUpEnd runs
        // the event once that window reports back.
        if (mEvent == ExploEvent.Finish)
            DoEvent();
        else
        {
            UI022_Reward.SetCallBack(LvUpEnd);
            UI022_Reward.OpenReward();
        }
    }
    void LvUpEnd()
    {        
        // AVG is skipped here because its effect and playback are driven by RMSLoadEft and DelEf.
        if (mEvent != ExploEvent.AVG)
        {
            GData.ChkAddGuildRes();
            DoEvent();
        }
    }

    #region 事件

    void DoEvent()
    {
        // Each case either prepares a panel and falls through to show mExploObj[mEvent], or
        // returns when the event has no panel of its own.
        switch (mEvent)
        {
            case ExploEvent.Fail:
                SetFaileEscapeBtn();
                break;
            case ExploEvent.Story:
                SetStory();
                break;
            case ExploEvent.Friend:
                break;
            case ExploEvent.King:
                KingSpeak();
                break;
            case ExploEvent.Battle:
                DoBattle();
                break;
            case ExploEvent.Finish:
                RecoverPage();
                RMSLoadEft("Ef2008");
                return;
            case ExploEvent.Coin:
                mMidL.text = string.Format("+ {0}", mECoin);
                RMSLoadEft("Ef2001");
                GUIUpdateMag.RefreshExploUI();
                return;
            case ExploEvent.Card:
                return;
            case ExploEvent.AVG:
                return;
        }
        GameObjectUtil.SetGobjActive(mExploObj[(int)mEvent], true);

        // While the tutorial is at step 16 or earlier, an idle exploration page moves the tutorial
        // step to match the stage progress. Example: CurExpo 1 at step 2 becomes step 3.
        if (MonoSingleton<UI_Newbie>.IsExist &&
            mPage == ExploPage.MainExplo &&
            mEvent == ExploEvent.Explo &&
            MonoSingleton<UI_Newbie>.Inst.mCurStepNum <= 16)
        {
            if (ExploSav.Done >= GData.mMinStoryID)
                MonoSingleton<UI_Newbie>.Inst.mCurStepNum = 16;
            else if (ExploSav.CurExpo < 2)
            {
                MonoSingleton<UI_Newbie>.Inst.mCurStepNum += ExploSav.CurExpo;
            }
            else if (ExploSav.CurExpo == 2)
                MonoSingleton<UI_Newbie>.Inst.mCurStepNum = 4;
            else if (ExploSav.CurExpo == 3)
            {
                // At CurExpo 3, the jump depends on whether the third equipped card slot already
                // holds a card.
                if (GData.mRoleEqCardData.CardDataAy[2].cardId != 0)
                    MonoSingleton<UI_Newbie>.Inst.mCurStepNum = 11;
                else
                    MonoSingleton<UI_Newbie>.Inst.mCurStepNum = 5;
            }
            else if (ExploSav.CurExpo == 4)
                MonoSingleton<UI_Newbie>.Inst.mCurStepNum = 13;
            else if (ExploSav.CurExpo == 5 && GFunction.GetBit0_7(GData.mLastCardByte,0)==0)
                MonoSingleton<UI_Newbie>.Inst.mCurStepNum = 14;
            else if (ExploSav.CurExpo == 5 && GFunction.GetBit0_7(GData.mLastCardByte, 0) > 0)
                MonoSingleton<UI_Newbie>.Inst.mCurStepNum = 15;

            GFunction.ChkNewbie();
        }
    }

    #endregion 事件

    #region BG

    void SetExploBG()
    {
        // Missions pick the background by stage id and fade only when the name changes. The fade
        // drops alpha to 0.1 over 0.8 s, then ChgBGEnd swaps the image.
        if (ExploType == ExploType.Mission)
        {
            if (mCurBGName != GFunction.GetExploStage(mExploId))
            {
                mCurBGName = GFunction.GetExploStage(mExploId);
                HOTween.To(mBG, 0.8f, new TweenParms().
                   Prop("alpha", 0.1f).OnComplete(ChgBGEnd));
            }
        }
        else
            ChgBG();
    }

    void ChgBGEnd()
    {
        // Loads the name chosen before the fade, fades back to full alpha, and copies the texture
        // to the second layer so the next walk crossfade starts from the same image.
        MonoSingleton<RMS>.Inst.LoadEx(mCurBGName, (UnityEngine.Object obj) =>
        {
            mBG.mainTexture = obj as Texture;
            HOTween.To(mBG, 0.8f, new TweenParms().
           Prop("alpha", 1));

            mSecondBG.mainTexture = mBG.mainTexture;
        });
    }

    #endregion BG
    #region 事件進度 - 戰鬥
    void DoBattle()
    {
        // Buttons and cards stay hidden while the battle effect plays: ShowBattleCard reveals the
        // cards after the effect timer, and DelEf shows the buttons.
        for (int i = 0; i < mBattleProceObj.Length; i++)
            GameObjectUtil.SetGobjActive(mBattleProceObj[i], false);

        for (int i = 0; i < mNCard.Length; i++)
            GameObjectUtil.SetGobjActive(mNCard[i], false);

        RMSLoadEft("Ef2002");
    }

    public void SetHelp(byte helpres, TFriendHelpData helpdata)
    {
        // Result 0 stores helper index 255 so requests carry no helper fields. Result 1 stores
        // index 0 (the no-friend choice). Result 2 shows the friend from helpdata. Any other value
        // leaves the panel as it was.
        if (helpres == 0)
        {
            mHelpIdx = 255;
            mHelpID = 0;
            mHelpNameL.text = GFunction.GetCommStr(10084);
            mHelpLVL.text = string.Empty;
            GameObjectUtil.SetGobjActive(mHelpImgObj, false);
        }
        else if (helpres == 1)
        {
            mHelpIdx = 0;
            mHelpID = 0;
            mHelpNameL.text = GFunction.GetCommStr(10085);
            mHelpLVL.text = string.Empty;
            GameObjectUtil.SetGobjActive(mHelpImgObj, false);
        }
        else if (helpres == 2)
        {
            mHelpIdx = helpdata.Idx;
            mHelpID = helpdata.FriendID;
            mHelpNameL.text = GFunction.GetPlayerNameFromCache(helpdata.FriendID);
            mHelpLVL.text = string.Format(GFunction.GetCommStr(10083), helpdata.LV);
            GCardSys.SetHeadTex(mHelpImg, helpdata.Pic, (byte)helpdata.PicLv);
            GameObjectUtil.SetGobjActive(mHelpImgObj, true);
        }
    }

    void SelectHelp(int itemidx)
    {
        // Picker index 0 is the no-friend entry; other indices are shifted down by one to reach
        // FriendHelpList.
        if (itemidx == 0)
        {
            mHelpIdx = 0;
            mHelpID = 0;
            mHelpNameL.text = GFunction.GetCommStr(10085);
            mHelpLVL.text = string.Empty;
            GameObjectUtil.SetGobjActive(mHelpImgObj, false);
        }
        else
        {
            itemidx--;
            GCardSys.SetHeadTex(mHelpImg, FriendHelpList[itemidx].Pic, (byte)FriendHelpList[itemidx].PicLv);
            mHelpNameL.text = GFunction.GetPlayerNameFromCache(FriendHelpList[itemidx].FriendID);
            mHelpLVL.text = string.Format(GFunction.GetCommStr(10083), FriendHelpList[itemidx].LV);
            mHelpIdx = FriendHelpList[itemidx].Idx;
            mHelpID = FriendHelpList[itemidx].FriendID;
            GameObjectUtil.SetGobjActive(mHelpImgObj, true);
        }
    }
    #region 前往牌組
    void B_SetCard()
    {
        // Blocked while a server reply is pending or an effect is still playing.
        if (MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer || mEftObj != null)
            return;
        // During the story tutorial the deck button works only at step 6.
        if (MonoSingleton<UI_Newbie>.IsExist &&
            MonoSingleton<UI_Newbie>.Inst.NewbieGuide == ENewbieGuide.Story &&
            MonoSingleton<UI_Newbie>.Inst.mCurStepNum != 6)
            return;
        if (MonoSingleton<UI_Newbie>.IsExist &&
            MonoSingleton<UI_Newbie>.Inst.NewbieGuide == ENewbieGuide.Fail)
        {
            GFunction.ChkNewbie();
        }
        // Keeps mEvent intact across the trip to the bag screen; OnShow consumes this flag.
        mKeepStatus = true;
        MonoSingleton<UI003_Bag>.Inst.OpenBag(1, EUi.Explore);
        Show(false);
    }
    #endregion 前往牌組
    #region 強化
    void B_PowerUp()
    {
        if (MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer || mEftObj != null)
            return;
        // Power-up is unavailable during any tutorial.
        if (MonoSingleton<UI_Newbie>.IsExist)
            return;
        mKeepStatus = true;
        MonoSingleton<UI003_Bag>.Inst.OpenBag(0, EUi.Explore);
        Show(false);
    }
    #endregion 強化
    #region 基本回首頁
    void B_Return()
    {
        if (MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer || mEftObj != null)
            return;
        // On the exploration page this returns to the stage menu; on the stage menu it closes this
        // screen, opens the story screen and destroys this singleton instance.
        if (mPage == ExploPage.MainExplo)
            ChgPage(ExploPage.StageMenu);
        else
        {
            Show(false);
            MonoSingleton<UI004_Story>.Inst.OpenStory();
            MonoSingleton<UI004_Explore>.DestroyInst();
        }
    }
    #endregion 基本回首頁
    #region 繼續無法挑戰
    void B_DoExplo()
    {
        // Not enough energy opens the energy window instead of walking.
        if (GData.mRoleData.CurAct < GFunction.GetExploData(mExploId).NeedEgy)
        {
            MonoSingleton<UI011_Energy>.Inst.OpUI(1);
            return;
        }
        if (GFunction.ChkBagIsFull(true))
            return;
        // A stage-clear result not yet handled blocks new walks.
        if (mIsFin)
            return;
        GameObjectUtil.SetGobjActive(mExploObj[5], false);
        // Starts the zoom and bob in FixedUpdate; the walk request itself is sent later, from
        // StopMove.
        mMove = true;
        mUp = true;
        mIn = true;

        // Previewed experience is the stage's base value, plus pra1Ay[0] when the card in equipped
        // slot 12 has a second mark whose effId1 is 225.
        uint exp = GFunction.GetExploData(mExploId).Exp;
        if (GData.mRoleEqCardData.CardDataAy[12].cardId != 0)
        {
            TCardData card = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[12].cardId);
            TCardMark2Data mark2 = GCardSys.GetMark2Data(card.cardMarkAy[1]);

            if (mark2.effId1 == 225)
                exp += mark2.pra1Ay[0];
        }

        mEftPos.PlayRewardLbl(ERewardKind.Exp, exp, 0);

        GFunction.ChkNewbieProcess();
        // The wait starts now, while the matching request 10/1 leaves in StopMove after the
        // animation.
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 1);
    }

    void SetFaileEscapeBtn()
    {
        // Starts the fail tutorial guide when that tutorial mission is not yet cleared.
        if (!GMissionMgr.ChkMissionClear(ENewbieGuide.Fail))
            MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Fail);

        //如果沒有無空翻身GEM
        if (BattleSys.RevivePrice == 0 && BattleSys.PowerRevivePrice == 0)
        {
            // With both revive prices at 0 only the plain fail panel is shown; otherwise the
            // continue panel shows how many of each revive item remain.
            GameObjectUtil.SetGobjActive(mFailObj, true);
            GameObjectUtil.SetGobjActive(mContinueObj, false);
        }
        else
        {
            mContinueL[0].text = GData.mContinueFightCard[0].ToString();
            mContinueL[1].text = GData.mContinueFightCard[1].ToString();
            GameObjectUtil.SetGobjActive(mContinueObj, true);
            GameObjectUtil.SetGobjActive(mFailObj, false);
        }
        GameObjectUtil.SetGobjActive(mFailEscapeObj, mCanEscape == 1);
        // The helper panel repeats the helper from the battle that was lost, at the position used
        // for the fail layout.
        SetHelp(BattleSys.mHelpResult, BattleSys.mFriendHelpData);
        mHelpObj.transform.localPosition = new Vector3(125, 180, 0);
        GameObjectUtil.SetGobjActive(mHelpObj, true);
    }

    #endregion 繼續無法挑戰
    #region 挑戰
    void StartFade()
    {
        // The second layer starts smaller and fades in while the main layer fades out; StopMove
        // fires 0.4 s in, before the one-second fade ends.
        mSecondBG.transform.localScale = new Vector3(841, 561, 1);
        mBG.alpha = 1;
        mSecondBG.alpha = 0;
        HOTween.To(mSecondBG, 1f, new TweenParms().
            Prop("alpha", 1));
        HOTween.To(mBG, 1f, new TweenParms().
            Prop("alpha", 0).OnComplete(FadeEnd));
        Invoke("StopMove", 0.4f);
    }

    void StopMove()
    {

        // Walk request 10/1 with the stage id; mIsSend 1 allows ReSend to repeat it.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(10, 1);
        mIsSend = 1;

        // Stops the zoom and bob and recentres both layers.
        mIn = false;
        mMove = false;
        mBG.transform.localPosition = new Vector3(0, 0, 1);
        mSecondBG.transform.localPosition = new Vector3(0, 0, 1);
    }

    void FadeEnd()
    {
        // Restores the main layer to the base size FixedUpdate starts from, so the next walk zooms
        // from 961 again.
        mBG.transform.localScale = new Vector3(961, 641, 1);
        mBG.alpha = 1;
        mSecondBG.alpha = 0;
    }

    void FixedUpdate()
    {
        if (mIn)
        {
            // Each physics step adds 6 × 4 to the main layer while its width is at most 1501. From
            // 961 it reaches exactly 1381 after 70 steps, which starts the fade; a different
            // starting width would never hit 1381.
            Vector3 tmp = mBG.transform.localScale;
            Vector3 tmp2 = mSecondBG.transform.localScale;

            if (tmp.x <= 1501)
            {
                tmp.x += 6;
                tmp.y += 4;
                mBG.transform.localScale = tmp;

                if (tmp.x == 1381)
                {
                    StartFade();
                }
            }
            // The second layer grows from the 841 set in StartFade until it reaches 961, which
            // takes 20 steps.
            if (tmp2.x < 961)
            {
                tmp2.x += 6;
                tmp2.y += 4;
                mSecondBG.transform.localScale = tmp2;
            }
        }
        if (mMove)
        {
            Vector3 tmp = mBG.transform.localPosition;

            // Bob moves both layers 3 units per step and reverses past +20 and below −20.
            if (mUp)
            {
                tmp.y += 3;
                mBG.transform.localPosition = tmp;
                mSecondBG.transform.localPosition = tmp;
                if (tmp.y > 20)
                {
                    mUp = false;
                }
            }
            else
            {
                tmp.y -= 3;
                mBG.transform.localPosition = tmp;
                mSecondBG.transform.localPosition = tmp;
                if (tmp.y < -20)
                {
                    mUp = true;
                }
            }
        }
    }
    #endregion 挑戰
    #region AVG
    void ChkLVbfAVG()
    {
        // The Ef2012 load switches mEvent to AVG, and DelEf then plays the AVG.
        RMSLoadEft("Ef2012");
    }

    void SetAVG(ushort disid, byte st, ushort avgid, byte wg)
    {
        mDisID = disid;
        mSt = st;
        mAVGId = avgid;
        mWaitToGo = wg;

        // During a battle or defeat the AVG waits for EndBattle; during an AVG it continues at
        // once; otherwise the reward window comes first and its callback plays the effect.
        if (mEvent == ExploEvent.Battle || mEvent == ExploEvent.Fail)
            mAVGOnWait = true;
        else if (mEvent == ExploEvent.AVG)
        {
            MonoSingleton<UI012_AvgMode>.Inst.CommGoNext();
            PlayAVG();
        }
        else
        {
            UI022_Reward.SetCallBack(ChkLVbfAVG);
            UI022_Reward.OpenReward();
        }
    }

    void PlayAVG()
    {
        // The four values are handed on as display stage, status, AVG id and wait flag.
        MonoSingleton<UI012_AvgMode>.Inst.SetAvgData(mAVGId, EAvgType.MainStory, new int[] { mDisID, mSt, mAVGId, mWaitToGo });
        // A running AVG continues with the next entry; otherwise AVG mode starts and this screen
        // hides until it returns.
        if (MonoSingleton<UI012_AvgMode>.Inst.IsPlaying)
            MonoSingleton<UI012_AvgMode>.Inst.PlayNext();
        else
        {
            MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.Avg, EUi.Explore);
            Show(false);
        }
    }
    #endregion AVG
    #endregion 事件
    #endregion 事件進度方法
    #region 回到UI時處理

    public void EndBattle(byte result)
    {
        // A loss keeps the Fail event, which OnShow does not reset, so the fail panel reappears.
        if (result == 0)    //輸了
        {
            GameObjectUtil.SetGobjActive(mFailEscapeObj, mCanEscape == 1);
            mEvent = ExploEvent.Fail;
            Show(true);
        }
        else
        {
            if (mAVGOnWait)
            {
                // A win with an AVG waiting plays it now instead of returning to idle.
                ChgEventUI(ExploEvent.AVG);
                mAVGOnWait = false;
                PlayAVG();
            }
            else
            {
                mEvent = ExploEvent.Explo;
                Show(true);
            }
        }
    }

    public void ChkSkip(byte result)
    {
        switch (result)
        {
            // Result 0 disables every escape button; result 1 restores the page after a king
            // event, hides the helper and returns to idle.
            case 0:
                DisableBtn(mKingProceObj[1]);
                DisableBtn(mBattleProceObj[1]);
                DisableBtn(mFailEscapeObj);
                break;
            case 1:
                if (mEvent == ExploEvent.King)
                    RecoverPage();
                GameObjectUtil.SetGobjActive(mHelpObj, false);
                ChgEventUI(ExploEvent.Explo);
                break;
        }
    }

    void RecoverPage()
    {
        // Undoes KingSpeak by showing G2 and the bottom buttons again.
        GameObjectUtil.SetGobjActive(mPageObj[2], true);
        for (int i = 0; i < mExploBtnObj.Length; i++)
            GameObjectUtil.SetGobjActive(mExploBtnObj[i], true);
    }

    void SetCardInfo(TBagCardData c1, TBagCardData c2, TBagCardData c3, TBagCardData c4, TBagCardData c5)
    {
        // Reads mEvent to choose the slot set, so DealMsg sets the event before calling this. The
        // king's first card uses a texture view; the rest use card views.
        if (mEvent == ExploEvent.King)
        {
            GCardSys.SetTexture(mKCard[0], c1, true);
            GCardSys.SetCard(mKCard[1], c2);
            GCardSys.SetCard(mKCard[2], c3);
            GCardSys.SetCard(mKCard[3], c4);
            GCardSys.SetCard(mKCard[4], c5);
        }
        else if (mEvent == ExploEvent.Battle)
        {
            GCardSys.SetCard(mNCard[0], c1);
            GCardSys.SetCard(mNCard[1], c2);
            GCardSys.SetCard(mNCard[2], c3);
            GCardSys.SetCard(mNCard[3], c4);
            GCardSys.SetCard(mNCard[4], c5);
        }

        // A card id of 0 marks an empty enemy slot that stays hidden.
        for (int i = 0; i < mShow.Length; i++)
            mShow[i] = true;

        if (c1.cardId == 0)
            mShow[0] = false;
        if (c2.cardId == 0)
            mShow[1] = false;
        if (c3.cardId == 0)
            mShow[2] = false;
        if (c4.cardId == 0)
            mShow[3] = false;
        if (c5.cardId == 0)
            mShow[4] = false;

    }


    #region 戰鬥中 - 挑戰
    void B_Fight()
    {
        // Energy is checked only when retrying from the fail panel.
        if (mEvent == ExploEvent.Fail)
        {
            if (GData.mRoleData.CurAct < GFunction.GetExploData(mExploId).NeedEgy)
            {
                MonoSingleton<UI011_Energy>.Inst.OpUI(1);
                return;
            }
        }
        if (GFunction.ChkBagIsFull(true))
            return;
        // Fight request 10/5: stage id, then helper index and id unless the index is 255.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        if (mHelpIdx != 255)
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
            MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
        }
        MonoSingleton<Com_Socket>.Inst.SendMsg(10, 5);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
        mIsSend = 5;

        GFunction.ChkNewbieProcess();
        if (MonoSingleton<UI_Newbie>.IsExist)
            MonoSingleton<UI_Newbie>.Inst.OpenShield(false);
    }

    #endregion 戰鬥中 - 挑戰
    #region 戰鬥中 - 逃走
    void B_Escape()
    {
        // Escape request 10/2 with the stage id; mIsSend 2 lets ReSend repeat it.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(10, 2);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 2);
        mIsSend = 2;
    }
    #endregion 戰鬥中 - 逃走

    #region 國王分支 對話
    void KingSpeak()
    {
        // Hides G2 and the bottom buttons for the king dialogue; RecoverPage shows them again.
        GameObjectUtil.SetGobjActive(mPageObj[2], false);
        for (int i = 0; i < mExploBtnObj.Length; i++)
            GameObjectUtil.SetGobjActive(mExploBtnObj[i], false);

        for (int i = 0; i < mKingProceObj.Length; i++)
            GameObjectUtil.SetGobjActive(mKingProceObj[i], false);

        RMSLoadEft("Ef2006");
        mSpeakL.text = GFunction.GetExploKingText(mExploId);
    }
    #endregion 國王分支 對話
    #region 戰鬥中協助排程
    System.Collections.IEnumerator ShowBattleCard(bool[] show, float time)
    {
        // Waits for the battle effect, then shows each normal card slot according to its flag.
        yield return new WaitForSeconds(time);

        for (int j = 0; j < show.Length; j++)
            GameObjectUtil.SetGobjActive(mNCard[j], show[j]);
    }
    #endregion 戰鬥中協助排程

    #region 接收到伺服器給與獎勵
    public void SetFinish(ushort eid, uint exp, uint coin, TRewardData[] rd)
    {
        // The cleared id becomes Done and progress resets to 0 before the flow decides when to
        // show the finish.
        GData.mExploSav[(int)ExploType].Done = eid;
        GData.mExploSav[(int)ExploType].CurExpo = 0;
        mREXP = exp;
        mRCoin = coin;
        mReward = rd;

        // Idle with no level-up window, or inside an AVG, finishes at once. A visible level-up
        // window defers through the reward callback, and any other state sets mIsFin for CheckFin,
        // ShowCardEnd or OnShow.
        if ((mEvent == ExploEvent.Explo && !MonoSingleton<UI022_LvUp>.IsExist) || mEvent == ExploEvent.AVG)
            ChgEventUI(ExploEvent.Finish);
        else if (MonoSingleton<UI022_LvUp>.IsExist &&
            MonoSingleton<UI022_LvUp>.Inst.Visible)
        {
            mIsFin = true;
            UI022_Reward.SetCallBack(CheckFin);

        }
        else
        {
            mIsFin = true;
        }
    }

    void Finish()
    {
        MonoSingleton<AudioSys>.Inst.PlayMusic(2);
        if (mEftObj)
            Destroy(mEftObj);

        // Clearing the stage whose Done value is 1020 shows a message first; AfterMsg runs when it
        // is confirmed.
        if (ExploSav.Done == 1020)
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10022), AfterMsg);
        else
            AfterMsg();
    }

    void AfterMsg()
    {
        // Advances to the next stage only below MaxID and only when data with a non-zero Id exists
        // for it; then returns to an idle exploration page.
        if (mExploId < MaxID)
        {
            if (GFunction.GetExploData((ushort)(mExploId + 1)).Id > 0)
                mExploId++;
        }
        SetExploInfo();
        mEvent = ExploEvent.Explo;
        ChgPage(ExploPage.MainExplo);
    }
    #endregion 接收到伺服器給與獎勵

    #region 訊息
    #region 交友通知
    //同意
    void B_Accept()
    {
        // Accept sends request 15/2 with the offered player id; both choices then continue through
        // CheckFin.
        MonoSingleton<Com_Socket>.Inst.Push<uint>(mFriendID);
        MonoSingleton<Com_Socket>.Inst.SendMsg(15, 2);
        CheckFin();
    }
    //拒絕
    void B_Decline()
    {
        // Declining sends nothing and only continues the event flow.
        CheckFin();
    }

    void UpdateFInfo(uint fid, ushort cardid, ushort cardlv, string fname, string gname)
    {
        // The offered player id is kept for B_Accept; the name label joins fname and gname with no
        // separator.
        mFriendID = fid;
        GCardSys.SetTexture(mFriendT, cardid, (byte)cardlv, true);
        mFriendL[0].text = fname + gname;
    }
    #endregion 交友通知
    #region 劇情
    void SetStory()
    {
        int num = 0;
        TExploContent[] content = GFunction.GetExploContent(mExploId);

        // num is one past the last content entry with a card, so the random pick below stays
        // within entries up to that card.
        for (int i = content.Length - 1; i >= 0; i--)
            if (content[i].CardID > 0)
            {
                num = i + 1;
                break;
            }

        int rnd = GData.mRandomSeed.Next(0, num);
        mStoryL.text = content[rnd].Cotent;
        GCardSys.SetTexture(mStoryT, content[rnd].CardID, 1, true);
    }
    #endregion 劇情
    #region OK
    void B_Ok()
    {
        CheckFin();
    }
    #endregion OK
    #region 特效

    public void ShowCardEnd()
    {
        // Clears the pending request and continues to the finish when one was deferred, otherwise
        // back to idle.
        mIsSend = 0;
        if (mIsFin)
        {
            mIsFin = false;
            ChgEventUI(ExploEvent.Finish);
        }
        else
            ChgEventUI(ExploEvent.Explo);
    }
    void ShowEf(uint money)
    {
        mECoin = money;
        ChgEventUI(ExploEvent.Coin);
    }

    void RMSLoadEft(string efname)
    {
        // Only one effect exists at a time; a new load destroys the previous one.
        if (mEftObj != null)
            Destroy(mEftObj);

        MonoSingleton<RMS>.Inst.LoadEx(efname, (UnityEngine.Object obj) =>
        {
            // Instantiated objects carry the prefab name with a clone suffix, so the name checks
            // here and in DelEf still match.
            mEftObj = Instantiate(obj) as GameObject;
            ParticleSystem p = mEftObj.GetComponent<ParticleSystem>();
            mEftObj.transform.parent = this.gameObject.transform;
            mEftObj.transform.localScale = Vector3.one;


            // The battle effect sits in front at z −8 and starts the card reveal after
            // GetEftTimer's delay.
            if (efname.Contains("2002"))
            {
                CoroutineManager.StartCoroutineEx(ShowBattleCard(mShow, GFunction.GetEftTimer(mEftObj)));

                mEftObj.transform.localPosition = new Vector3(0, 0, -8);
            }
            else
            {
                mEftObj.transform.localPosition = Vector3.zero;
            }

            // Loading the AVG effect switches the event to AVG, so DelEf plays the AVG afterwards.
            if ((mEftObj).name.Contains("2012"))
            {
                ChgEventUI(ExploEvent.AVG);
            }

            // DelEf runs after the particle system's duration and decides what follows the effect.
            Invoke("DelEf", p.duration);
        });
    }

    void DelEf()
    {
        if (mEftObj)
        {
            // The finish effect opens the reward window with Finish as its callback and skips the
            // event routing below.
            if (mEftObj.name.Contains("2008"))
            {
                UI022_Reward.SetExploReward(mREXP, mRCoin, mReward);
                UI022_Reward.SetCallBack(Finish);
                UI022_Reward.OpenReward();
                GUIUpdateMag.RefreshExploUI();
                Destroy(mEftObj);
                return;
            }
            else
                Destroy(mEftObj);
        }

        // After the effect: AVG plays, Battle shows fight/escape and the helper, King shows its
        // buttons, and any other event continues through CheckFin.
        if (mEvent == ExploEvent.AVG)
        {
            if (MonoSingleton<UI_Newbie>.IsExist)
                MonoSingleton<UI_Newbie>.Inst.OpenShield(false);
            PlayAVG();
        }
        else if (mEvent == ExploEvent.Battle)
        {
            GameObjectUtil.SetGobjActive(mBattleProceObj[0], true);
            GameObjectUtil.SetGobjActive(mBattleProceObj[1], mCanEscape == 1);

            if (MonoSingleton<UI_Newbie>.IsExist
                && MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 12)
            {
                GFunction.ChkNewbie();
            }

            mHelpObj.transform.localPosition = new Vector3(125, 180, 0);
            GameObjectUtil.SetGobjActive(mHelpObj, true);
        }
        else if (mEvent == ExploEvent.King)
        {
            // King buttons: index 0 is always shown, index 1 follows the escape flag, and indices
            // 2..5 follow mShow[1..4].
            for (int i = 0; i < mKingProceObj.Length; i++)
            {
                if (i > 1)
                    GameObjectUtil.SetGobjActive(mKingProceObj[i], mShow[i - 1]);
                else if (i == 1)
                    GameObjectUtil.SetGobjActive(mKingProceObj[1], mCanEscape == 1);
                else
                    GameObjectUtil.SetGobjActive(mKingProceObj[i], true);
            }
            mHelpObj.transform.localPosition = new Vector3(140, 235, 0);
            GameObjectUtil.SetGobjActive(mHelpObj, true);
        }
        else
        {
            if (mEvent == ExploEvent.Coin)
                mMidL.text = string.Empty;
            CheckFin();
        }
    }

    void CheckFin()
    {
        // A deferred stage clear takes priority over returning to idle.
        if (mIsFin)
        {
            mIsFin = false;
            ChgEventUI(ExploEvent.Finish);
        }
        else
            ChgEventUI(ExploEvent.Explo);
    }

    #endregion 特效
    #region 特別: 關卡介紹

    void B_Gift()
    {
        // Same busy guard as the other buttons, plus a bag-capacity check before claiming.
        if (MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer || mEftObj != null)
            return;
        if (GFunction.ChkBagIsFull(true))
            return;
        // Gift request 10/9; the button hides at once so it cannot be sent twice, and mIsSend 9
        // allows a resend.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(10, 9);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5, 8);
        mIsSend = 9;
        GameObjectUtil.SetGobjActive(mBGift, false);

        GFunction.ChkNewbieProcess();

    }
    #endregion 特別: 關卡介紹
    #endregion 訊息
    #endregion 回到UI時處理
    #region 資料接伺服器方法


    void UpdateExploProgress(ushort eid, ushort progress)
    {
        float per = 0;

        // Stage data is read for mExploId, not eid, so the display always follows the selected
        // stage.
        TExploData explodata = GFunction.GetExploData(mExploId);
        // For an uncleared stage the reported progress is written into the save. Example: 3 of 8
        // needed walks shows "37.50".
        if (mExploId > ExploSav.Done)
        {
            GData.mExploSav[(int)ExploType].CurExpo = progress;
            per = ExploSav.CurExpo / (float)explodata.NeedExplo;
            mProgL[0].text = ExploSav.CurExpo.ToString();
        }
        else
        {
            // A cleared stage shows full progress. On the exploration page, non-mission types also
            // record replay progress in ReID/ReExplo, and the label shows ReExplo when it belongs
            // to this stage.
            mProgL[0].text = explodata.NeedExplo.ToString();
            if (ExploType != ExploType.Mission)
            {
                if (mPage == ExploPage.MainExplo)
                {
                    GData.mExploSav[(int)ExploType].ReID = eid;
                    GData.mExploSav[(int)ExploType].ReExplo = progress;
                }
                if (ExploSav.ReID == mExploId)
                {
                    mProgL[0].text = ExploSav.ReExplo.ToString();
                }
            }
            per = 1.0f;
        }

        // Percentage is shown with two decimals; a cleared stage shows 100.00.
        mInfoL[2].text = (per * 100).ToString("F2");
        mProgL[1].text = explodata.NeedExplo.ToString();
    }

    void ChgBG()
    {
        // Missions change background in SetExploBG instead; here the image follows walk progress.
        if (ExploType != ExploType.Mission)
        {
            TMainStageBG[] bgData = GFunction.GetMainStageBG(mExploId);
            string tbgName = string.Empty;
            ushort progress = 0;

            // Progress comes from CurExpo for an uncleared stage, from ReExplo when replaying this
            // stage, and is 0 otherwise.
            if (mExploId > ExploSav.Done)
                progress = ExploSav.CurExpo;
            else if (ExploSav.ReID == mExploId)
                progress = ExploSav.ReExplo;

            // Picks the highest tier whose Times is reached and whose Name is not "0". Example:
            // Times 0/5/10 named A/"0"/C with progress 7 skips tier 1 and picks A.
            for (int i = bgData.Length - 1; i >= 0; i--)
            {
                if (progress >= bgData[i].Times)
                    if (bgData[i].Name != "0")
                    {
                        tbgName = bgData[i].Name;
                        break;
                    }
            }

            // With no tier matched, the first tier's name is used.
            if (tbgName.Equals(string.Empty))
                tbgName = bgData[0].Name;

            if (mCurBGName != tbgName)
            {
                mCurBGName = tbgName;
                HOTween.To(mBG, 0.8f, new TweenParms().
                    Prop("alpha", 0.1f).OnComplete(ChgBGEnd));                              
            }
        }
    }
    #endregion 資料接伺服器方法
    #region 復活

    void BuyRevive()    //復活 //無空翻身
    {
        // With enough gems, request 14/14 carries kind 16, the price, the stage id and the
        // optional helper fields; otherwise a message shows the gem shortfall and offers the
        // store.
        if (GData.mRoleData.Gem >= BattleSys.RevivePrice)
        {
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)16);
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)BattleSys.RevivePrice);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
            mIsFailReBattle = true;
        }
        else
        {
            MonoSingleton<UI_MsgBox2Btn>.Inst.mNextMsg = true;
            string tstr1 = GFunction.GetCommStr(10008);
            string tstr2 = string.Format(GFunction.GetCommStr(10005), BattleSys.RevivePrice - GData.mRoleData.Gem);
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(tstr1, tstr2, BuyGemOk);
        }
    }

    void BuyPowerRevive() //無空怪力
    {
        // Same layout as BuyRevive with kind 17 and the power revive price.
        if (GData.mRoleData.Gem >= BattleSys.PowerRevivePrice)
        {
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)17);
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)BattleSys.PowerRevivePrice);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
            mIsFailReBattle = true;
        }
        else
        {
            MonoSingleton<UI_MsgBox2Btn>.Inst.mNextMsg = true;
            string tstr1 = GFunction.GetCommStr(10008);
            string tstr2 = string.Format(GFunction.GetCommStr(10005), BattleSys.PowerRevivePrice - GData.mRoleData.Gem);
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(tstr1, tstr2, BuyGemOk);
        }
    }

    void BuyGemOk()
    {
        // Platform flag _IsAPK chooses between the two purchase screens.
        if (GDefine._IsAPK)
            MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.Explore);
        else
            MonoSingleton<UI009_Prepaid>.Inst.OpenStore(SuccessAct);
    }
    #endregion 復活
    #region 全域事件

    void B_BuyAct()
    {
        // Ignored while busy, during the tutorial, or while the reward or card-get windows exist.
        if (MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer || mEftObj != null ||
            MonoSingleton<UI_Newbie>.IsExist || MonoSingleton<UI022_Reward>.IsExist
            || MonoSingleton<UI_GetCard>.IsExist)
            return;
        MonoSingleton<UI011_Energy>.Inst.OpUI(1);
    }
    void B_BuyGem()
    {
        if (MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer || mEftObj != null ||
            MonoSingleton<UI_Newbie>.IsExist || MonoSingleton<UI022_Reward>.IsExist
            || MonoSingleton<UI_GetCard>.IsExist)
            return;
        if (GDefine._IsAPK)
            MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.Explore);
        else
            MonoSingleton<UI009_Prepaid>.Inst.OpenStore(SuccessAct);

    }
    void SuccessAct()
    {
        Show(false);
    }

    void B_Main()
    {
        if (MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer || mEftObj != null)
            return;
        // At tutorial step 17 the main-menu tap advances the tutorial before this screen is
        // destroyed.
        if (MonoSingleton<UI_Newbie>.IsExist &&
            MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 17)
        {
            GFunction.ChkNewbie();
        }
        MonoSingleton<UI001_Main>.Inst.Show(true);
        Show(false);
        MonoSingleton<UI004_Explore>.DestroyInst();
    }

    void B_HelpList()
    {
        // Does nothing when the last encounter reported helper result 0; otherwise requests the
        // helper list with 10/10.
        if (mHelpRes == 0)
            return;

        MonoSingleton<Com_Socket>.Inst.SendMsg(10, 10);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 10);
    }

    #endregion 全域事件

    void B_Revive()
    {
        // With a stored continue item, request 14/12 uses it: bytes 4, 1, 1, the stage id and the
        // optional helper fields. Without one, the player is offered a gem revive through
        // BuyRevive.
        if (GData.mContinueFightCard[0] > 0)
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>(4);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg(14, 12);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
        }
        else    //復活
        {
            string tstr = string.Format(GFunction.GetCommStr(20071),
                BattleSys.RevivePrice, GFunction.GetCommStr(10116));
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(tstr, BuyRevive);
        }


    }

    void B_PowerRevive()
    {
        // Same as B_Revive with item kind 2 and the second continue count; without one, it offers
        // BuyPowerRevive.
        if (GData.mContinueFightCard[1] > 0)
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>(4);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(2);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg(14, 12);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
        }
        else  //無空怪力
        {
            string tstr = string.Format(GFunction.GetCommStr(20071),
                BattleSys.PowerRevivePrice, GFunction.GetCommStr(10117));
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(tstr, BuyPowerRevive);
        }
    }

    protected override void OnLoadComplete()
    {
        #region 基本

        // Objects are looked up by hierarchy path, so renaming nodes in the prefab breaks these
        // lookups.
        for (int i = 0; i < mPageObj.Length; i++)
            mPageObj[i] = GameObject.Find("UI004_Explore/G" + i);

        for (int i = 0; i < mBtnObj.Length; i++)            //Go按鈕
        {
            mBtnObj[i] = GameObject.Find("UI004_Explore/G0/LVBtn" + i);
            // Handlers are bound by method-name string, so renaming a handler method also means
            // changing the string passed here.
            AddBtnEvent("UI004_Explore/G0/LVBtn" + i, "SetGo");
            mBtnSp[i] = GameObjectUtil.FindChildGameObjectByName(mBtnObj[i], "S0").GetComponent<UISlicedSprite>();
            mBtnLightObj[i] = GameObject.Find("UI004_Explore/G0/LVBtn" + i + "/S1");
        }

        for (int i = 0; i < mDotObj.Length; i++)            //里程碑
        {
            mDotObj[i] = GameObject.Find("UI004_Explore/G0/Dot" + i);
        }
        for (int i = 0; i < mSlideObj.Length; i++)          //關卡滑動
        {
            mSlideObj[i] = GameObject.Find("UI004_Explore/G0/B" + i);
        }
        mGoLight = ComponentUtil.GetComponent<UISlicedSprite>("UI004_Explore/G0/GoBtn");

        for (int i = 0; i < mExploObj.Length; i++)          //事件總集
            mExploObj[i] = GameObject.Find("UI004_Explore/G1/G" + i);

        for (int i = 0; i < mKCard.Length; i++)            //King分支撲克牌
            mKCard[i] = GameObject.Find("UI004_Explore/G1/G4/C" + i);

        for (int i = 0; i < mNCard.Length; i++)            //正常分支撲克牌
            mNCard[i] = GameObject.Find("UI004_Explore/G1/G0/C" + i);

        mExploBtnObj[0] = GameObject.Find("UI004_Explore/G2/B2");
        mExploBtnObj[1] = GameObject.Find("UI004_Explore/G2/B3");
        mExploBtnObj[2] = GameObject.Find("UI004_Explore/G2/B4");
        mExploBtnObj[3] = GameObject.Find("UI004_Explore/G2/B6");
        #endregion 基本
        #region 功能

        mBattleProceObj[0] = GameObject.Find("UI004_Explore/G1/G0/B0");
        mBattleProceObj[1] = GameObject.Find("UI004_Explore/G1/G0/B1");

        mKingProceObj[0] = GameObject.Find("UI004_Explore/G1/G4/B0");
        mKingProceObj[1] = GameObject.Find("UI004_Explore/G1/G4/B1");
        mKingProceObj[2] = GameObject.Find("UI004_Explore/G1/G4/C1");
        mKingProceObj[3] = GameObject.Find("UI004_Explore/G1/G4/C2");
        mKingProceObj[4] = GameObject.Find("UI004_Explore/G1/G4/C3");
        mKingProceObj[5] = GameObject.Find("UI004_Explore/G1/G4/C4");

        for (int i = 0; i < mCardT.Length; i++)             //關卡介紹
        {
            mCardT[i] = GameObject.Find("UI004_Explore/G2/G1/P" + i);
            mCardS[i] = GameObject.Find("UI004_Explore/G2/G0/S" + i);
        }

        mProgL[0] = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/G0/L8NOW");
        mProgL[1] = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/G0/L8MAX");

        mMidL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G1/L0");

        mGemL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/B1/L0");
        mCoinL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/L4");
        mLVL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/L5");
        mExpL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/L6");

        mActRecL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/B0/L5");

        mActEgyL[0] = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/B0/L0");
        mActEgyL[1] = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/B0/L1");

        mEXPBarS = ComponentUtil.GetComponent<UIFilledSprite>("UI004_Explore/G2/F1");
        #endregion 功能
        #region 關卡資料

        mFailObj = GameObject.Find("UI004_Explore/G1/G1/Fail");
        GameObject tmp = GameObject.Find("UI004_Explore/G1/G1/B0");
        // The fail-panel fight button supplies the second cost label used by SetConsume.
        mExploBtnColli[1] = tmp.gameObject.GetComponent<BoxCollider>();
        mExploBtnSp[1] = GameObjectUtil.FindChildGameObjectByName(tmp.gameObject, "Background").GetComponent<UISlicedSprite>();
        mConsumeL[1] = GameObjectUtil.FindChildGameObjectByName(tmp.gameObject, "L1").GetComponent<UILabel>();
        mFailEscapeObj = GameObject.Find("UI004_Explore/G1/G1/B1");

        mContinueObj = GameObject.Find("UI004_Explore/G1/G1/Continue");
        tmp = GameObjectUtil.FindChildGameObjectByName(mContinueObj, "B0");
        mContinueL[0] = GameObjectUtil.FindChildGameObjectByName(tmp, "L2").GetComponent<UILabel>();
        AddBtnEvent(tmp, "B_Revive");

        tmp = GameObjectUtil.FindChildGameObjectByName(mContinueObj, "B1");
        mContinueL[1] = GameObjectUtil.FindChildGameObjectByName(tmp, "L2").GetComponent<UILabel>();
        AddBtnEvent(tmp, "B_PowerRevive");

        mStoryT = GameObject.Find("UI004_Explore/G1/G3/T0");
        mHelpObj = GameObject.Find("UI004_Explore/G1/G6");
        mHelpNameL = GameObjectUtil.FindChildGameObjectByName(mHelpObj, "Label").GetComponent<UILabel>();
        mHelpLVL = GameObjectUtil.FindChildGameObjectByName(mHelpObj, "Label2").GetComponent<UILabel>();
        mHelpImgObj = GameObjectUtil.FindChildGameObjectByName(mHelpObj, "Img");
        mHelpImg = GameObjectUtil.FindChildGameObjectByName(mHelpImgObj, "imgHead").GetComponent<UITexture>();
        AddBtnEvent(mHelpObj, "B_HelpList");
        GameObjectUtil.SetGobjActive(mHelpObj, false);
        mFriendT = ComponentUtil.GetComponent<UITexture>("UI004_Explore/G1/G2/T0");
        mFriendL[0] = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G1/G2/L0");
        mFriendL[1] = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G1/G2/L1");

        mStoryL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G1/G3/L0");
        mSpeakL = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G1/G4/L0");
        #endregion 關卡資料
        #region 關卡事件

        AddBtnEvent("UI004_Explore/G1/G5", "B_DoExplo");
        tmp = GameObject.Find("UI004_Explore/G1/G5");
        mExploBtnColli[0] = tmp.gameObject.GetComponent<BoxCollider>();
        mExploBtnSp[0] = GameObjectUtil.FindChildGameObjectByName(tmp.gameObject, "Background").GetComponent<UISlicedSprite>();
        // The walk button supplies the first cost label used by SetConsume.
        mConsumeL[0] = GameObjectUtil.FindChildGameObjectByName(tmp.gameObject, "L0").GetComponent<UILabel>();

        AddBtnEvent("UI004_Explore/G1/G0/B0", "B_Fight");
        AddBtnEvent("UI004_Explore/G1/G0/B1", "B_Escape");
        AddBtnEvent("UI004_Explore/G1/G1/B0", "B_Fight");
        AddBtnEvent(mFailEscapeObj, "B_Escape");
        AddBtnEvent("UI004_Explore/G1/G2/B0", "B_Accept");
        AddBtnEvent("UI004_Explore/G1/G2/B1", "B_Decline");
        AddBtnEvent("UI004_Explore/G1/G3/B0", "B_Ok");
        AddBtnEvent("UI004_Explore/G1/G4/B0", "B_Fight");
        AddBtnEvent("UI004_Explore/G1/G4/B1", "B_Escape");
        #endregion 關卡事件
        #region 平常界面

        for (int i = 0; i < mInfoL.Length; i++)
            mInfoL[i] = ComponentUtil.GetComponent<UILabel>("UI004_Explore/G2/L" + i);

        mBG = ComponentUtil.GetComponent<UITexture>("UI004_Explore/BG");
        mSecondBG = ComponentUtil.GetComponent<UITexture>(ResName + "/SBG");
        // The second background starts fully transparent; only StartFade makes it visible.
        mSecondBG.alpha = 0;

        mEftPos = ComponentUtil.GetComponent<EffectPos>(ResName + "/G2/EffectPos");
        AddBtnEvent("UI004_Explore/G2/B0", "B_BuyAct");
        AddBtnEvent("UI004_Explore/G2/B1", "B_BuyGem");
        AddBtnEvent("UI004_Explore/G2/B5", "B_Gift");
        AddBtnEvent(mExploBtnObj[0], "B_Main");
        AddBtnEvent(mExploBtnObj[1], "B_SetCard");
        AddBtnEvent(mExploBtnObj[2], "B_Return");
        AddBtnEvent(mExploBtnObj[3], "B_PowerUp");

        mBGift = GameObject.Find("UI004_Explore/G2/B5");
        GameObjectUtil.SetGobjActive(mBGift, false);
        #endregion 平常界面
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // On show, the page is restored and mEvent is either kept or reset before ChgPage
            // replays it.
            CoroutineManager.StartCoroutineEx(RMSPreLoadMgr.PreLoadEffect(2005));
            RecoverPage();
            // A deferred stage clear is played at once as the Finish event, dropping any pending
            // AVG wait.
            if (mIsFin)
            {
                mIsFin = false;
                mWaitToGo = 0;
                mEvent = ExploEvent.Finish;
            }
            else
            {
                TExploData ExploData = GFunction.GetExploData(mExploId);
                // Returning from the bag keeps the event as it was.
                if (mKeepStatus)
                    mKeepStatus = false;
                else if (mEvent == ExploEvent.AVG && mWaitToGo > 0 && mWaitToGo < 3)
                {
                    mWaitToGo = 0;
                }
                else if (mEvent == ExploEvent.AVG && MonoSingleton<UI_Newbie>.IsExist)
                {
                    // In the tutorial an AVG is kept only at step 13 with CurExpo 3, at step 16
                    // with CurExpo 5, or when the stage is one walk short of NeedExplo.
                    bool keepAVG =
                        (MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 13 && ExploSav.CurExpo == 3) ||
                        (MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 16 && ExploSav.CurExpo == 5) ||
                        (mExploId > ExploSav.Done && ExploSav.CurExpo + 1 == ExploData.NeedExplo);
                    if (!keepAVG)
                    {
                        mEvent = ExploEvent.Explo;
                        GData.ChkAddGuildRes();
                    }
                }
                else if (mEvent != ExploEvent.Fail)
                {
                    // Outside the tutorial the same one-walk-short rule keeps an AVG; every other
                    // non-Fail event resets to Explo.
                    bool keepAVG = mEvent == ExploEvent.AVG &&
                        mExploId > ExploSav.Done &&
                        ExploSav.CurExpo + 1 == ExploData.NeedExplo;
                    if (!keepAVG)
                    {
                        mEvent = ExploEvent.Explo;
                        GData.ChkAddGuildRes();
                    }
                }
            }
            mIsFailReBattle = false;
            ChgPage(mPage);
            GUIUpdateMag.RefreshExploUI();
        }
        else
        {
            // Hiding drops the effect and the pending request code, so ReSend will not repeat a
            // request after the screen is left.
            if (mEftObj)
                Destroy(mEftObj);
            mIsSend = 0;
            GameObjectUtil.SetGobjActive(mHelpObj, false);
        }
    }



    #region 訊息授理

    public void UpdateFComment(uint fid, string comment)
    {
        // An empty comment is replaced by a default text.
        if (comment.Equals(string.Empty))
            mFriendL[1].text = GFunction.GetCommStr(30124);
        else
            mFriendL[1].text = comment;
    }

    public void UpdateFriendName(uint plId)
    {
        // Updates the helper label when the newly cached name belongs to the current helper or the
        // battle helper. Otherwise it fills the matching picker entry and opens the picker once
        // every entry after index 0 has text.
        if (mHelpData.FriendID == plId)
            mHelpNameL.text = GFunction.GetPlayerNameFromCache(mHelpData.FriendID);
        else if (BattleSys.mFriendHelpData.FriendID == plId)
            mHelpNameL.text = GFunction.GetPlayerNameFromCache(BattleSys.mFriendHelpData.FriendID);
        else if (mInputStrAy.Length > 0 && FriendHelpList.Count > 0)
        {
            for (int i = FriendHelpList.Count - 1; i >= 0; i--)
            {
                if (FriendHelpList[i].FriendID == plId)
                {
                    mInputStrAy[i + 1] = "Lv. " + FriendHelpList[i].LV + "－" +
                        GFunction.GetPlayerNameFromCache(FriendHelpList[i].FriendID);
                    break;
                }
            }

            for (int i = mInputStrAy.Length - 1; i > 0; i--)
            {
                if (mInputStrAy[i] == null || mInputStrAy[i] == string.Empty)
                    return;
            }
            MonoSingleton<UI001_Combobox>.Inst.ShowStrPicker(mHelpNameL, SelectHelp, mInputStrAy, true);
            
        }
    }

    /// <summary>
    /// 網路不通時重送
    /// </summary>
    public void ReSend()
    {
        // Resends only while the exploration page is idle, repeating the message recorded in
        // mIsSend with the same wait codes as the first send.
        if (mIsSend > 0 && mPage == ExploPage.MainExplo && mEvent == ExploEvent.Explo)
        {
            if (mIsSend == 1)
            {
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(10, mIsSend);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, mIsSend);
            }
            else if (mIsSend == 2)
            {
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(10, mIsSend);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, mIsSend);
            }
            else if (mIsSend == 5)
            {
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                if (mHelpIdx != 255)
                {
                    MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                    MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
                }
                MonoSingleton<Com_Socket>.Inst.SendMsg(10, 5);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
            }
            else if (mIsSend == 7)
            {
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(10, 7);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 4);
            }
            else if (mIsSend == 9)
            {
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                MonoSingleton<Com_Socket>.Inst.SendMsg(10, 9);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5, 8);
            }
        }
        else if (mIsSend == 6 && mPage == ExploPage.MainExplo && mEvent == ExploEvent.AVG)
        {
            // The AVG-end resend uses the stored EGuildEndToDo values and the selection.
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[(int)EGuildEndToDo.DisId]);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mEndToDoPra[(int)EGuildEndToDo.Status]);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[(int)EGuildEndToDo.AvgId]);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(mAVGSelID);
            MonoSingleton<Com_Socket>.Inst.SendMsg(10, 6);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 1);
        }
    }

    public void SetHelpList()
    {
        // Entries whose names are already cached get a "Lv. N－name" prefix. If any entry is still
        // empty, the picker waits for UpdateFriendName to complete the list.
        if (FriendHelpList.Count > 0)
        {

            for (int i = 0; i < FriendHelpList.Count; i++)
            {
                mInputStrAy[i + 1] = GFunction.GetPlayerNameFromCache(FriendHelpList[i].FriendID);
                if (mInputStrAy[i + 1]!=string.Empty)
                    mInputStrAy[i + 1] = "Lv. " + FriendHelpList[i].LV + "－" + mInputStrAy[i + 1];
            }
            for (int i = 1; i < mInputStrAy.Length; i++)
            {
                if (mInputStrAy[i] == string.Empty)
                    return;
            }

            MonoSingleton<UI001_Combobox>.Inst.ShowStrPicker(mHelpNameL, SelectHelp, mInputStrAy, true);
        }
    }

    /// <summary>
    /// 處理伺服器回傳的走訪結果
    /// </summary>
    public void DealMsg(ushort eid, TByteArray aMsg)
    {
        // Reply layout: a ushort progress, a result byte, then a payload that depends on the
        // result; fields must be read in exactly this order.
        mIsSend = 0;
        mAVGSelID = 0;
        ushort progress = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
        UpdateExploProgress(eid, progress);
        ChgBG();

        byte res = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        switch (res)
        {
            // Result 0 only returns to idle after the walk.
            case 0:  //純前往走訪
                ChgEventUI(ExploEvent.Explo);
                break;
            case 1:  //戰鬥
                // Battle payload: five cards, a helper result byte, helper data only when that
                // byte is 2, then an escape flag.
                TBagCardData fcard1 = new TBagCardData(true);
                TBagCardData fcard2 = new TBagCardData(true);
                TBagCardData fcard3 = new TBagCardData(true);
                TBagCardData fcard4 = new TBagCardData(true);
                TBagCardData fcard5 = new TBagCardData(true);
                fcard1.GetData(ref aMsg);
                fcard2.GetData(ref aMsg);
                fcard3.GetData(ref aMsg);
                fcard4.GetData(ref aMsg);
                fcard5.GetData(ref aMsg);
                mHelpRes = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                if (mHelpRes == 2)
                {
                    mHelpData = new TFriendHelpData(true);
                    mHelpData = MonoSingleton<Com_Socket>.Inst.Get<TFriendHelpData>(mHelpData, ref aMsg);
                }
                mCanEscape = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                SetHelp(mHelpRes, mHelpData);
                // The event is set before SetCardInfo because that method picks the card slots
                // from mEvent.
                ChgEventUI(ExploEvent.Battle);
                SetCardInfo(fcard1, fcard2, fcard3, fcard4, fcard5);
                break;
            case 2:   //國王分支
                TBagCardData kcard1 = new TBagCardData(true);
                TBagCardData kcard2 = new TBagCardData(true);
                TBagCardData kcard3 = new TBagCardData(true);
                TBagCardData kcard4 = new TBagCardData(true);
                TBagCardData kcard5 = new TBagCardData(true);
                kcard1.GetData(ref aMsg);
                kcard2.GetData(ref aMsg);
                kcard3.GetData(ref aMsg);
                kcard4.GetData(ref aMsg);
                kcard5.GetData(ref aMsg);
                mHelpRes = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                if (mHelpRes == 2)
                {
                    mHelpData = new TFriendHelpData(true);
                    mHelpData = MonoSingleton<Com_Socket>.Inst.Get<TFriendHelpData>(mHelpData, ref aMsg);
                }
                mCanEscape = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                SetHelp(mHelpRes, mHelpData);
                ChgEventUI(ExploEvent.King);
                SetCardInfo(kcard1, kcard2, kcard3, kcard4, kcard5);
                break;
            case 3:   //卡片
                TBagCardData pcard = new TBagCardData(true);
                pcard.GetData(ref aMsg);
                // The new card is handed to the card system; the Card event shows no panel, and
                // ShowCardEnd continues the flow.
                GCardSys.GetCard(pcard);
                ChgEventUI(ExploEvent.Card);
                break;
            case 4:   //寶物
                // Treasure payload is a coin amount, shown by the coin effect.
                uint coin = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
                ShowEf(coin);
                break;
            case 5: //交友
                uint fid = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
                ushort cardid = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                ushort cardlv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                string fname = MonoSingleton<Com_Socket>.Inst.Get<string>(ref aMsg);
                string gname = MonoSingleton<Com_Socket>.Inst.Get<string>(ref aMsg);
                UpdateFInfo(fid, cardid, cardlv, fname, gname);
                ChgEventUI(ExploEvent.Friend);
                break;
            case 6:  //解謎
                ChgEventUI(ExploEvent.Story);
                break;
            case 7:    //AVG劇情
                ushort disStage = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                byte status = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                ushort avgid = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                byte waitToGo = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                SetAVG(disStage, status, avgid, waitToGo);
                break;
            case 8:// 訪客
                // Visitor payload has the same layout as a battle and plays as a normal battle.
                TBagCardData vCard1 = new TBagCardData(true);
                TBagCardData vCard2 = new TBagCardData(true);
                TBagCardData vCard3 = new TBagCardData(true);
                TBagCardData vCard4 = new TBagCardData(true);
                TBagCardData vCard5 = new TBagCardData(true);
                vCard1.GetData(ref aMsg);
                vCard2.GetData(ref aMsg);
                vCard3.GetData(ref aMsg);
                vCard4.GetData(ref aMsg);
                vCard5.GetData(ref aMsg);
                mHelpRes = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                if (mHelpRes == 2)
                {
                    mHelpData = new TFriendHelpData(true);
                    mHelpData = MonoSingleton<Com_Socket>.Inst.Get<TFriendHelpData>(mHelpData, ref aMsg);
                }
                mCanEscape = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                SetHelp(mHelpRes, mHelpData);
                ChgEventUI(ExploEvent.Battle);
                SetCardInfo(vCard1, vCard2, vCard3, vCard4, vCard5);
                break;
            case 9://抽獎
                break;
            case 255://無法登入
                Forbidden();
                break;
        }
        // Every result except 255 counts one walk towards the total-walk mission condition.
        if (res != 255)
            GMissionMgr.UpdateMissionCond((byte)GMissionCond.TotalWalk, 0); //目標總共走訪
    }

    #endregion 訊息授理
}
