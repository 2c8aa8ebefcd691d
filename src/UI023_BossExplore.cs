#define DEBUG_LEVEL_WARN
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Singleton screen: StartAct picks the starting stage from saved progress and shows it, and
/// B_Return, B_Main and the reset path in Finish destroy the instance.
/// </summary>
public class UI023_BossExplore : UISingleton<UI023_BossExplore>
{
	//BossExploGUI---------------------------
    private ushort mActID;
    /// <summary>
    /// 活動編號
    /// </summary>
    public ushort ActID
    {
        get { return mActID; }
        set { mActID = value; }
    }

	private ushort mExploId;
    /// <summary>
    /// 冒險編號
    /// </summary>
    public ushort ExploID
    {
        get { return mExploId; }
        set { mExploId = value; }
    }

    /// <summary>
    /// Name of the background last requested by DeployPath or SetBG; SetBG compares against it so
    /// the same background is not faded and reloaded again.
    /// </summary>
    public string CurBGName
    {
        get { return mCurBGName; }
    }
	
    /// <summary>
    /// Set by SetAct from the activity kind and used as the index into GData.mExploSav, so SetAct
    /// (run when the stage menu opens) must come before any ExploSav read or SetFinish write.
    /// </summary>
    private ActType m_ActType;

    //GameObject-----------------------------
    private ExploPage m_Page;

    /// <summary>
    /// Pages G0, G1 and G2 bound in OnLoadComplete; ChgPage switches the first two by ExploPage
    /// value, while G2 is hidden by KingSpeak and shown again by RecoverPage.
    /// </summary>
    private GameObject[] m_PageObj = new GameObject[3];

    /// <summary>
    /// Stage buttons LVBtn0..LVBtn7, one per offset from GetFirstChId; DeployPath shows only the
    /// first num of them.
    /// </summary>
    private GameObject[] m_BtnObj = new GameObject[8];
	
    /// <summary>
    /// Dots join consecutive buttons, so eight buttons need at most seven dots.
    /// </summary>
    private GameObject[] m_DotObj = new GameObject[7];
	
    /// <summary>
    /// S1 child of each stage button, shown when GFunction.ChkHasKing is true for that button's
    /// stage id.
    /// </summary>
    private GameObject[] m_BtnLightObj = new GameObject[8];

    /// <summary>
    /// Layout from GFunction.GetExploBtnPos: entries 0..7 are button positions and 8..14 are dot
    /// positions, matching the 8 + 7 reads in DeployPath.
    /// </summary>
    private Vector3[] m_PathVec = new Vector3[15];

    /// <summary>
    /// Path id of the loaded layout; it starts at 0 and DeployPath only computes 1..12, so the
    /// first DeployPath always loads positions.
    /// </summary>
    private byte m_PathID;
	
    public bool mChkMark;
    private GameObject mChallengeBtn;

    private UISlicedSprite[] m_BtnSp = new UISlicedSprite[8];
    /// <summary>
    /// Highlight that is reparented under the selected stage button; SetGo treats a tap on the
    /// button that already holds it as entering that stage.
    /// </summary>
    private UISlicedSprite mGoLight;
	
    /// <summary>
    /// ReSend acts on 1, 2, 5, 160 and 161, and only while mEvent is Explo; 1, 2 and 5 are repeated
    /// only on the main page.
    /// </summary>
    public byte mIsSend;   // 0:無需再送必要的請求, 1:上次送出手動探索結果給server沒有收到回應, 2:上次送出逃跑給server沒有收到回應, 5:上次送出戰鬥給server沒有收到回應,160:退出冒險,161:按下挑戰, 10: 花費體力
	/// <summary>
	/// Read by Finish while a reset is pending: nonzero closes this screen with a message instead
	/// of restarting at the first stage.
	/// </summary>
	public byte mNeedConsume;   //通關後，還需消耗體力的冒險(1)
    /// <summary>
    /// Current event; ChgEventUI sets it before DoEvent runs, SetCardInfo and DelEf branch on it,
    /// and ReSend and SetFinish act only while it is Explo.
    /// </summary>
    public BossExploEvent mEvent = BossExploEvent.Explo;
    /// <summary>
    /// Pending stage clear stored by SetFinish when Finish can't start at once; CheckFin,
    /// ShowCardEnd and OnShow consume it by switching to Finish, and B_DoExplo refuses to explore
    /// while it is set.
    /// </summary>
    private bool mIsFin;
	/// <summary>
	/// Set by the two bag buttons before this screen hides; OnShow clears it and leaves mEvent
	/// unchanged instead of resetting it.
	/// </summary>
	private bool m_KeepStatus;

    /// <summary>
    /// Filled by SetCardInfo from cardId != 0; ShowBattleCard uses slots 0..4 for the battle cards
    /// and DelEf uses slots 1..4 for king cards C1..C4.
    /// </summary>
    private bool[] mShow = new bool[5]; // 是否顯示卡牌
	private bool m_Fading;      
	/// <summary>
	/// Set by a Reset reply in DealMsg; the next Finish clears it and zeroes the saved Done.
	/// </summary>
	private bool m_Reset;
    /// <summary>
    /// Escape flag from Battle and King replies; 1 shows the escape buttons in DelEf and in
    /// DoEvent's Fail case.
    /// </summary>
    private byte mCanEscape;
    private uint mREXP;     // 全通獎勵經驗
    private uint mRCoin;    // 全通獎勵金幣
    private uint mECoin;   // 事件獎勵金幣數量
    private uint mFriendID;    // 協助對象的玩家ID

    /// <summary>
    /// Collider and background of the explore button (G1/G3) and of the fail-page fight button
    /// (G1/G1/B0).
    /// </summary>
    private BoxCollider[] mExploBtnColli = new BoxCollider[2];
    /// <summary>
    /// DoEvent activates the slot at (int)mEvent, so each event that reaches that line must have an
    /// enum value inside these five slots.
    /// </summary>
    private GameObject[] mExploObj = new GameObject[5]; // 冒險，戰鬥，王者，失敗,金幣 五個事件＋特效
    // 王者事件專案
    private GameObject[] mKingProceObj = new GameObject[6];
    private GameObject mFailObj;
    private GameObject mContinueObj;
    /// <summary>
    /// Current particle effect; while it is non-null most button handlers return early, and
    /// RMSLoadEft destroys it before loading another.
    /// </summary>
    private GameObject mEftObj;
    // 戰鬥
    private GameObject[] mBattleProceObj = new GameObject[2];

    // 卡牌
    private GameObject[] mNCard = new GameObject[5];
    /// <summary>
    /// King layout cards: slot 0 gets the king's texture and slots 1..4 regular card visuals.
    /// </summary>
    private GameObject[] mKCard = new GameObject[5];

    /// <summary>
    /// Escape button on the fail page, shown when mCanEscape is 1.
    /// </summary>
    private GameObject mFailEscapeObj;

    // 按鈕
    private GameObject[] mExploBtnObj = new GameObject[4];    //探索，逃走，爆衝，回家
    private UISlicedSprite[] mExploBtnSp = new UISlicedSprite[2];
    /// <summary>
    /// Energy cost labels on the explore button and the fail-page fight button; SetConsume writes
    /// the same stage cost to both.
    /// </summary>
    private UILabel[] mConsumeL = new UILabel[2];
	
    // 等級文字
    private GameObject mKingLvObj;
    private GameObject mStoryTObj;
    private UILabel mSpeakL;
    private UILabel mLvL;
    private UILabel mStoryL;   //故事頁的故事文字

    //獎勵
    private TRewardData[] mReward;

    //好友的協助
    private byte mHelpRes;    // 0:無法取得 1:NPC 2:玩家
    /// <summary>
    /// Helper slot sent with fight and revive requests; 255 means no helper, and then neither this
    /// nor mHelpID is pushed, so the payload is shorter.
    /// </summary>
    private byte mHelpIdx;
    private uint mHelpID;
    private GameObject mHelpObj;
    private GameObject mHelpImgObj;
    private UILabel mHelpLVL;
    private UILabel mHelpNameL;
    private UITexture mHelpImg;

    /// <summary>
    /// Player helper from the last Battle or King reply; UpdateFriendName refreshes the name label
    /// when that player's name arrives.
    /// </summary>
    private TFriendHelpData mHelpData;
    public System.Collections.Generic.List<TBagCardData> mCollectList = new System.Collections.Generic.List<TBagCardData>();
    /// <summary>
    /// Candidates for the helper picker; entry k pairs with mInputStrAy[k + 1].
    /// </summary>
    public System.Collections.Generic.List<TFriendHelpData> FriendHelpList = new System.Collections.Generic.List<TFriendHelpData>();
    /// <summary>
    /// Slot 0 is the NPC choice that SelectHelp handles as index 0. The array starts empty, so it
    /// must be replaced by one holding at least FriendHelpList.Count + 1 entries before SetHelpList
    /// writes into it.
    /// </summary>
    public string[] mInputStrAy = new string[0];   //揪人清單

    // 特效移動
    private bool mMove;
    private bool mUp;
    private bool mIn;

    // 背景
    private UITexture mBG;
    /// <summary>
    /// Holds the same texture as mBG and is cross-faded in by StartFade during the explore zoom; it
    /// starts at alpha 0.
    /// </summary>
    private UITexture mSecondBG;
    private string mCurBGName;

    //UI資訊
    public UIFilledSprite mEXPBarS;
    private UILabel mMidL;
    /// <summary>
    /// Slot 0 is the stage title from GetActChStr, 1 the activity name and 2 the progress percent.
    /// </summary>
    private UILabel[] mInfoL = new UILabel[3];
    /// <summary>
    /// Current and required explore progress for the selected stage.
    /// </summary>
    private UILabel[] mProgL = new UILabel[2];
    /// <summary>
    /// Counts of the two continue-fight card kinds, shown on the fail page.
    /// </summary>
    private UILabel[] mContinueL = new UILabel[2];
    public UILabel mCoinL;
    public UILabel mGemL;
    public UILabel mLVL;
    public UILabel mExpL;
    public UILabel mActRecL;
    public UILabel[] mActEgyL = new UILabel[2];

    public EffectPos mEftPos;

	// true:直接戰鬥;false:useCard戰鬥
	public bool mIsFailReBattle;
    // ====================================================================================

    //----BossExploGUI----------------
    private TExploSav ExploSav
    {
        // Progress slot for the current activity type; the index is valid only after SetAct has
        // set m_ActType.
        get
        {
            return GData.mExploSav[(int)m_ActType];
        }

    }

    private TActivityData ActivityData
    {
        // Looked up on every access; Parameter[0] is the first stage id of this activity's run of
        // stages.
        get
        {
            return GFunction.GetActivityData(mActID);
        }
    }
    
    private int StageNum 
    {
        // Recomputed by GetSgNum on every read, so a loop that uses it as its bound rescans the
        // dictionary on each pass.
        get
        {
            return GetSgNum();
        }
    }

    private ushort MinSgID
    {
        get
        {
            return (ushort)ActivityData.Parameter[0];
        }
    }

    private ushort MaxSgID
    {
        // Eight consecutive ids: with Parameter[0] = 1001 the stages run 1001..1008, matching the
        // eight stage buttons.
        get
        {
            return (ushort)(ActivityData.Parameter[0] + 7u);
        }
    }

    //----Method----------------------
    // -----------------觸控事件------------------------------------
    private void ChgPage(ExploPage page)
    {
        // Only pages 0 and 1 are switched here; page 2 stays as it is and is handled by KingSpeak
        // and RecoverPage.
        for (int i = 0; i < 2; ++i)
        {
            GameObjectUtil.SetGobjActive(m_PageObj[i], false);
        }
        m_Page = page;
        GameObjectUtil.SetGobjActive(m_PageObj[(int)m_Page], true);
		
		// On the main page the cost and background are refreshed, then the current event is
		// replayed so its UI group appears.
		if(m_Page == ExploPage.MainExplo)
		{
            SetConsume();
            SetBG();
			ChgEventUI(mEvent);
		}
		else if(m_Page == ExploPage.StageMenu)
		{
            // SetAct has to run first because it sets m_ActType, which ExploSav reads in
            // SetExploInfo and DeployPath.
            SetAct();
            SetGoLight();
            SetExploInfo();
            DeployPath();
			
        	GameObjectUtil.SetGobjActive(mHelpObj, false);
            // Back on the menu, the next entry into the main page starts from a plain explore
            // event.
            mEvent = BossExploEvent.Explo;
		}
    }

    private void SetConsume()
    {
        // Every label gets the NeedEgy of the currently selected stage.
        for (int i = 0; i < mConsumeL.Length; ++i)
        {
            var obj = mConsumeL[i];
            var d = GFunction.GetExploData(mExploId);
            obj.text = d.NeedEgy.ToString();
        }
    }

    /// <summary>
    /// 將GoLight放在被選冒險關卡的子物件下
    /// </summary>
    private void SetGoLight()
    {
        // Offset of the selected stage from the first, e.g. first 1001 and selected 1003 give 2,
        // so GoLight moves under LVBtn2; zero or a negative offset uses button 0.
        int check = mExploId - GetFirstChId();
        if (check > 0)
        {
            mGoLight.gameObject.transform.parent = m_BtnObj[check].transform;
        }
        else
        {
            mGoLight.gameObject.transform.parent = m_BtnObj[0].transform;
        }
        mGoLight.gameObject.transform.localPosition = Vector3.zero;
        // The scale is local to the new parent button, so it is reset after each reparenting.
        mGoLight.gameObject.transform.localScale = new Vector3(100f, 100f, 1f);
    }

    private void Forbidden()
    {
        // Shown for a Fail reply; closing the box calls ReturnToActMenu.
        string Str = GFunction.GetCommStr(10016);
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(Str, ReturnToActMenu);
    }

    private void ReturnToActMenu()
    {
        // OB_CtrlEvent is sent and awaited; mIsSend 160 lets ReSend repeat it if no answer
        // arrives.
        MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CtrlEvent);
        GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CtrlEvent);
        mIsSend = 160;     // 不再需要再送了
    }

    // -----------------設定資訊----
    private void SetExploInfo()
    {
        mInfoL[1].text = GFunction.GetActivityStr(mActID, ActivityStrKind.Name);
        // With a single stage no per-stage title is shown.
        if (StageNum > 1)
        {
            mInfoL[0].text = GetActChStr(mExploId);
        }
        else 
        { 
            mInfoL[0].text = string.Empty; 
        }
        // Passing the saved progress leaves it unchanged for an uncleared stage; a cleared stage
        // shows full progress.
        UpdateExploProgress(mExploId, ExploSav.CurExpo);
    }

    //設定BtnObj
    private void DeployPath()
    {
        // num counts the cleared stages plus the next one (see GetExploBtnNum); zero means there
        // is no stage data, and the layout is left as it was.
        int num = GetExploBtnNum(GetFirstChId());
        if (num == 0)
        {
            return;
        }
        for (int i = 0; i < num; ++i)
        {
            GameObjectUtil.SetGobjActive(m_BtnObj[i], true);
            GameObjectUtil.SetGobjActive(m_BtnLightObj[i], GFunction.ChkHasKing((ushort)(GetFirstChId() + i)));
        }
        for (int i = num; i < m_BtnObj.Length; ++i)
        {
            GameObjectUtil.SetGobjActive(m_BtnObj[i], false);
        }
        // num buttons are linked by num - 1 dots, e.g. num 3 shows dots 0 and 1 and hides dots
        // 2..6.
        for (int i = 0; i < num - 1; ++i)
        {
            GameObjectUtil.SetGobjActive(m_DotObj[i], true);
        }
        for (int i = num - 1; i < 7; ++i)
        {
            GameObjectUtil.SetGobjActive(m_DotObj[i], false);
        }
        for (int i = 0; i < num; ++i)
        {
            m_BtnSp[i].spriteName = "C1BTN_015";	//藍色
        }

        //最後一個藍色會是「下一個」的冒險關卡則改變顏色
        if ((GetFirstChId() + num - 1) > ExploSav.Done)
        {
            m_BtnSp[num - 1].spriteName = "C1BTN_014";
        }

        //讀取ExploPath
        byte PathID = (byte)(GetFirstChId() / StageNum % 12 + 1);   //冒險獨有的路徑
        // Button positions and dot rotations are reloaded only when the path id changes.
        if (m_PathID != PathID)
        {
            m_PathID = PathID;
            m_PathVec = GFunction.GetExploBtnPos(m_PathID);
            var RotVec = GFunction.GetExploDotRot(m_PathID);
            for (int i = 0; i < m_BtnObj.Length; ++i)
            {
                m_BtnObj[i].transform.localPosition = m_PathVec[i];
            }
            for (int i = 0; i < m_DotObj.Length; ++i)
            {
                m_DotObj[i].transform.localPosition = m_PathVec[i + m_BtnObj.Length];
                m_DotObj[i].transform.rotation = Quaternion.Euler(0, 0, RotVec[i]);
            }
        }

        // The menu background comes from a name id derived from the activity, not from the
        // selected stage; SetBG switches to the stage's own background on the main page.
        mCurBGName = GFunction.GetExploStage(GetActSgNameId());
        MonoSingleton<RMS>.Inst.LoadEx(mCurBGName,
        delegate (UnityEngine.Object obj)
        {
            mBG.mainTexture = obj as Texture;
            mSecondBG.mainTexture = obj as Texture;
        });
    }

    private void SetGo(GameObject obj)
    {
        // Tapping the button that already holds GoLight enters that stage; tapping any other
        // button only selects it.
        if (mGoLight.gameObject.transform.parent.gameObject == obj)
        {
            mEvent = BossExploEvent.Explo;
            ChgPage(ExploPage.MainExplo);
			return;
        }

        // GetSelBtnIdx returns 0 for an object that is not a stage button, which selects the first
        // stage.
        mExploId = (ushort)(GetSelBtnIdx(obj) + GetFirstChId());
        SetExploInfo();

        SetGoLight();
    }

    private int GetSelBtnIdx(GameObject obj)
    {
        for (int i = 0; i < m_BtnObj.Length; ++i)
        {
            if (m_BtnObj[i] == obj) { return i; }
        }
        return 0;
    }

    //獲取BossStage的首頁ID
    private int GetFirstChId()
    {
        return (int)ActivityData.Parameter[0];
    }

    //獲取該BossEvent包含的關卡數目
    private int GetSgNum()
    {
        // Scans offsets 7 down to 0 and returns the highest offset present plus one, e.g. ids
        // 1001..1005 in the dictionary give 5; a null dictionary or no matching ids give 0.
        for (int i = 7; i >= 0; --i)
        {
            if (GData.mExploDataDic != null)
            {
                if (GData.mExploDataDic.ContainsKey((ushort)(GetFirstChId() + i)))
                {
                    return i + 1;
                }
            }               
        }
        return 0;
    }

    private int GetExploBtnNum(int fid)
    {
        // Counts up to and including the first stage past Done, e.g. fid 1001 and Done 1002: 1001
        // and 1002 are cleared, 1003 is not, so 3. Done 0 gives 1, and if all are cleared the
        // result is StageNum.
        for (int i = 0; i < StageNum; ++i)
        {
            if (fid + i > ExploSav.Done) { return i + 1; }
        }
        return StageNum;
    }

    //TopLabel的名稱
    private string GetActChStr(ushort eid)
    {
        // e.g. eid 1003 gives 3 % 8 = 3 and string 10036, while eid 1008 gives 0 and takes the
        // other branch, string 10041; remainders 1..7 map to 10034..10040.
        int num = (eid % 1000) % 8;
        if (num > 0) { return GFunction.GetCommStr(num + 10033); }
        return GFunction.GetCommStr(num + 10041);
    }

    private ushort GetActSgNameId()
    {
        // e.g. Parameter[0] = 1001 gives 1001 / 10 + 1 = 101; values above 20000 use a fixed id
        // instead.
        if (ActivityData.Parameter[0] > 20000) //還魂劇情
        {
            return 1401;
        }
        return (ushort)(ActivityData.Parameter[0] / 10 + 1);
    }

    //--------換UI-------------
    private void ChgEventUI(BossExploEvent exploe)
    {
        // Every event group is hidden first; DoEvent later shows the one for the new event.
        for (int i = 0; i < mExploObj.Length; ++i)
        {
            GameObjectUtil.SetGobjActive(mExploObj[i], false);
        }
        mEvent = exploe;
        // Finish skips the reward window and plays at once; the other events wait for UI022_Reward
        // to call LvUpEnd.
        if (mEvent == BossExploEvent.Finish)
        {
            DoEvent();
            return;
        }

        UI022_Reward.SetCallBack(LvUpEnd);
        UI022_Reward.OpenReward();
    }

    private void LvUpEnd()
    {
        // Runs after the reward window: checks guild resources, then plays the event.
        GData.ChkAddGuildRes();
        DoEvent();
    }

    private void DoEvent()
    {
        // Finish, Coin and Card return before the last line, so their mExploObj groups are not
        // activated here.
        switch(mEvent)
        {
            case BossExploEvent.King:
                KingSpeak();
                break;
            case BossExploEvent.Battle:
                DoBattle();
                break;
            case BossExploEvent.Finish:
                // Restores the page hidden during a king event and plays the effect whose name
                // DelEf checks for "2008" to open the stage reward.
                RecoverPage();
				RMSLoadEft("Ef2008");
                return;
            case BossExploEvent.Story:
                SetStory();
                break;
            case BossExploEvent.Coin:
                // DelEf clears this coin label again when the effect ends.
                mMidL.text = "+ " + mECoin;
				RMSLoadEft("Ef2001");
                GUIUpdateMag.RefreshActivityUI();
                return;
            case BossExploEvent.Card:
                // Nothing to show: DealMsg already handed the card to GCardSys.GetCard.
                return;
            case BossExploEvent.Fail:
                GameObjectUtil.SetGobjActive(mFailEscapeObj, (mCanEscape == 1));

                // With both revive prices at 0 only the plain fail view is offered; otherwise the
                // continue view shows the counts of both continue-fight card kinds.
                if ((BattleSys.RevivePrice == 0) && (BattleSys.PowerRevivePrice == 0))
                {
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

                // Helpers exist only outside Boss activities; the panel shows the help result the
                // battle itself reported.
                if (m_ActType != ActType.Boss)
                {
                    SetHelp(BattleSys.mHelpResult, BattleSys.mFriendHelpData);
                    mHelpObj.transform.localPosition = new Vector3(125f, 180f, 0f);
                    GameObjectUtil.SetGobjActive(mHelpObj, true);
                }
                break;
        }
        GameObjectUtil.SetGobjActive(mExploObj[(int)mEvent], true);
    }

    private void SetBG()
    {
        // The background changes only when the stage maps to a different name; the fade to 0.1
        // ends in ChgBGEnd, which loads the new texture and fades back to full.
        if (mCurBGName != GFunction.GetExploStage(mExploId))
        {
            mCurBGName = GFunction.GetExploStage(mExploId);
            HOTween.To(mBG, 0.8f, new TweenParms().Prop("alpha", 0.1f).OnComplete(ChgBGEnd));
        }
    }

    private void ChgBGEnd()
    {
        // mSecondBG takes the new texture too, so the next explore cross-fade starts from the same
        // picture.
        MonoSingleton<RMS>.Inst.LoadEx(mCurBGName, delegate (UnityEngine.Object obj) 
        {
            mBG.mainTexture = obj as Texture;
            HOTween.To(mBG, 0.8f, new TweenParms().Prop("alpha", 1));
            mSecondBG.mainTexture = mBG.mainTexture;
        });
    }

    private void DoBattle()
    {
        // Fight and escape buttons and the five enemy cards stay hidden until the battle effect is
        // done: ShowBattleCard reveals the cards after the effect timer and DelEf shows the
        // buttons.
        for (int i = 0; i < 2; ++i)
        {
            GameObjectUtil.SetGobjActive(mBattleProceObj[i], false);
        }
        for (int i = 0; i < 5; ++i)
        {
            GameObjectUtil.SetGobjActive(mNCard[i], false);
        }
        RMSLoadEft("Ef2002");
    }

    private void SetHelp(byte helpres, TFriendHelpData helpdata)
    {
        // helpres 0 means no helper (slot 255, so nothing extra is pushed with a fight), 1 an NPC
        // helper (slot 0, id 0) and 2 the player in helpdata; any other value leaves the fields
        // unchanged.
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

    //for揪人下拉選單的OnSelect
    private void SelectHelp(int itemidx)
    {
        // Picker index 0 is the NPC entry; an index k of 1 or more maps to FriendHelpList[k - 1].
        if (itemidx == 0)
        {
            mHelpIdx = 0;
            mHelpID = 0;
            mHelpNameL.text = GFunction.GetCommStr(10085);
            mHelpLVL.text = string.Empty;
            GameObjectUtil.SetGobjActive(mHelpImgObj, false);
            return;
        }

        --itemidx;
        GCardSys.SetHeadTex(mHelpImg, FriendHelpList[itemidx].Pic, (byte)FriendHelpList[itemidx].PicLv);
        mHelpNameL.text = GFunction.GetPlayerNameFromCache(FriendHelpList[itemidx].FriendID);
        mHelpLVL.text = string.Format(GFunction.GetCommStr(10083), FriendHelpList[itemidx].LV);
        mHelpIdx = FriendHelpList[itemidx].Idx;
        mHelpID = FriendHelpList[itemidx].FriendID;
        GameObjectUtil.SetGobjActive(mHelpImgObj, true);
    }

    // -----------------設定-----------------
    private void B_SetCard()
    {
        if ((GWaitSvrMgr.Inst.IsWaitServer) || (mEftObj != null))
        {
            return;
        }
        // Opens the bag in mode 1 and sets m_KeepStatus so OnShow resumes the current event when
        // this screen returns.
        m_KeepStatus = true;
		MonoSingleton<UI003_Bag>.Inst.OpenBag(1, EUi.Activity);
		
		Show(false);
    }

    // -----------------爆衝-----------------
    private void B_PowerUp()
    {
        if ((GWaitSvrMgr.Inst.IsWaitServer) || (mEftObj != null))
        {
            return;
        }
        // Same as B_SetCard but opens the bag in mode 0.
        m_KeepStatus = true;
		MonoSingleton<UI003_Bag>.Inst.OpenBag(0, EUi.Activity);
		
		Show(false);
    }

    // -----------------回前一頁-------------
    private void B_Return()
    {
        if ((GWaitSvrMgr.Inst.IsWaitServer) || (mEftObj != null))
        {
            return;
        }

        // From the main page this goes back to the stage menu; from the menu it leaves for the
        // activity screen and destroys this instance.
        if (m_Page == ExploPage.MainExplo)
        {
            ChgPage(ExploPage.StageMenu);
        }
        else
        {
            MonoSingleton<UI023_Activity>.Inst.Show(true);
            Show(false);
            MonoSingleton<UI023_BossExplore>.DestroyInst();
        }
    }

    // ----------------探索------------------
    private void B_DoExplo()
    {
        // The stage cost is checked against current energy; a shortage opens the energy UI and
        // nothing else happens.
        if (GData.mRoleData.CurAct < GFunction.GetExploData(mExploId).NeedEgy)
        {
            MonoSingleton<UI011_Energy>.Inst.OpUI(1);
            return;
        }
		
		// A full bag or a pending Finish blocks exploring.
		if(GFunction.ChkBagIsFull(true) || mIsFin)
		{
			return;
		}
		
        // Only the animation and the server wait start here; StopMove sends the request itself
        // once the zoom reaches its fade point.
        GameObjectUtil.SetGobjActive(mExploObj[(int)BossExploEvent.Explo], false);

        mMove = true;
        mUp = true;
        mIn = true;
		
		uint Exp = GFunction.GetExploData(mExploId).Exp;
		
		// Exp preview: if slot 12 of the equipped cards is filled and its second mark has effId1
		// 225, that mark's first parameter is added, e.g. base 40 plus 10 shows 50.
		if(GData.mRoleEqCardData.CardDataAy[12].cardId != 0)
		{
			TCardData BCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[12].cardId);
			TCardMark2Data CardMD2 = GCardSys.GetMark2Data(BCard.cardMarkAy[1]);
			if(CardMD2.effId1 == 225)
			{
				Exp = Exp + CardMD2.pra1Ay[0];
			}
		}
		
        mEftPos.PlayRewardLbl(ERewardKind.Exp, Exp, 0);
		
		GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.ExploCtrl, 1);
    }


    /// <summary>
    /// Called from FixedUpdate when mBG's width hits 1381: mSecondBG restarts at 841 x 561 and
    /// fades in while mBG fades out over one second.
    /// </summary>
    private void StartFade()
    {
        //前景擴大
        mSecondBG.transform.localScale = new Vector3(841f, 561f, 1f);
        mBG.alpha = 1f;
        mSecondBG.alpha = 0f;
        HOTween.To(mSecondBG, 1f, new TweenParms().Prop("alpha", 1));
        HOTween.To(mBG, 1f, new TweenParms().Prop("alpha", 0).
            OnComplete(FadeEnd));
        // Invoke looks up StopMove by name, so renaming that method breaks this call without a
        // compile error.
        Invoke("StopMove", 0.4f);
    }

    private void StopMove()
    {
        // Payload is the stage id followed by ExploGo; mIsSend 1 lets ReSend repeat it.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploGo);
		
		mIsSend = 1;	// 送出探索封包1
		
        // Clearing mIn stops the zoom of both backgrounds, and resetting the positions removes the
        // shake offset.
        mIn = false;
        mMove = false;
        //去除晃動
        mBG.transform.localPosition = new Vector3(0f, 0f, 1f);
        mSecondBG.transform.localPosition = new Vector3(0f, 0f, 1f); 
    }

    private void FadeEnd()
    {
        // Puts mBG back at its base 961 x 641 size and full alpha and hides mSecondBG, ready for
        // the next zoom.
        mBG.transform.localScale = new Vector3(961f, 641f, 1f);
        mBG.alpha = 1f;
        mSecondBG.alpha = 0f;
    }

    /// <summary>
    /// Each step below happens once per fixed update, so the animation speed follows the physics
    /// timestep.
    /// </summary>
    void FixedUpdate()
    {
        if (mIn)
        {
            Vector3 v3 = mBG.transform.localScale;
            Vector3 v3_2 = mSecondBG.transform.localScale;
            // mBG grows by 6 x 4 per step while its width is at most 1501; from the base 961 it
            // reaches 1381 after 70 steps (961 + 6 × 70), which fires StartFade, so the width has
            // to start at a value that reaches 1381 in steps of 6.
            if (v3.x <= 1501f)
            {
                v3.x += 6f;
                v3.y += 4f;
                mBG.transform.localScale = v3;
                if (v3.x == 1381f)
                {
                    StartFade();
                }
            }
            // After StartFade resets it to 841, mSecondBG grows to 961 in 20 steps and then stops.
            if (v3_2.x < 961f)
            {
                v3_2.x += 6f;
                v3_2.y += 4f;
                mSecondBG.transform.localScale = v3_2;
            }
        }
        if (mMove)
        {
            Vector3 v3 = mBG.transform.localPosition;
            // The shake moves 3 units per step and turns once y passes 20 or -20; starting from 0
            // it rises to 21 in 7 steps, then falls to -21.
            if (mUp)
            {
                v3.y += 3f;
                mBG.transform.localPosition = v3;
                mSecondBG.transform.localPosition = v3;
                if (v3.y > 20f)
                {
                    mUp = false;
                }
            }
            else
            {
                v3.y -= 3f;
                mBG.transform.localPosition = v3;
                mSecondBG.transform.localPosition = v3;
                if (v3.y < -20f)
                {
                    mUp = true;
                }
            }
        }
    }

    private void WaitEvent()
    {
        ChgEventUI(BossExploEvent.Explo);
    }
    public void EndBattle(byte result, byte kind)
    {
        // result 0 is a loss. A kind-3 loss during a king event goes back to a plain explore event
        // and requests OB_CardEx without showing the screen; any other loss becomes Fail and a win
        // returns to Explo.
        if (result == 0)
        {
            if (kind == 3)
            {
                // 被救了
                if (mEvent == BossExploEvent.King)
                {
                    // 戰勝王者後獲得協助，把王者狀態改為一般關卡
                    mEvent = BossExploEvent.Explo;
                    MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
                    GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
                    return;
                }
            }
            mEvent = BossExploEvent.Fail;
        }
        else
        {
            mEvent = BossExploEvent.Explo;
        }
        // OnShow then redraws the page and keeps a Fail event instead of resetting it.
        Show(true);
    }

    public void ChkSkip(byte result)
    {
        // Only result 1 acts; a skipped king first brings back the page that KingSpeak hid.
        if (result == 1)
        {
            if (mEvent == BossExploEvent.King)
            {
                RecoverPage();
            }
			
			GameObjectUtil.SetGobjActive(mHelpObj, false);
	        GameObjectUtil.SetGobjActive(mKingLvObj, false);
			ChgEventUI(BossExploEvent.Explo);
        }
    }

    /// <summary>
    /// 設定卡牌資訊
    /// </summary>
    /// <param name="c1"></param>
    /// <param name="c2"></param>
    /// <param name="c3"></param>
    /// <param name="c4"></param>
    /// <param name="c5"></param>
    private void SetCardInfo(TBagCardData c1, TBagCardData c2, TBagCardData c3, TBagCardData c4, TBagCardData c5)
    {
        // Branches on mEvent, so DealMsg calls ChgEventUI first to set Battle or King.
        if (mEvent == BossExploEvent.King)
        {
            GCardSys.SetTexture(mKCard[0], c1, true);
            GCardSys.SetCard(mKCard[1], c2);
            GCardSys.SetCard(mKCard[2], c3);
            GCardSys.SetCard(mKCard[3], c4);
            GCardSys.SetCard(mKCard[4], c5);
            // Only Boss activities show a level, taken from the king card's rank.
            if (m_ActType == ActType.Boss)
            {
                mLvL.text = "Lv. " + c1.ranklv;
                GameObjectUtil.SetGobjActive(mKingLvObj, true);
            }
        }
        else if (mEvent == BossExploEvent.Battle)
        {
            GCardSys.SetCard(mNCard[0], c1);
            GCardSys.SetCard(mNCard[1], c2);
            GCardSys.SetCard(mNCard[2], c3);
            GCardSys.SetCard(mNCard[3], c4);
            GCardSys.SetCard(mNCard[4], c5);
        }

        //檢查是否要顯示感嘆號與卡牌
        for (int i = 0; i < mShow.Length; ++i) 
        { 
            mShow[i] = true; 
        }
        if (c1.cardId == 0) { mShow[0] = false; }
        if (c2.cardId == 0) { mShow[1] = false; }
        if (c3.cardId == 0) { mShow[2] = false; }
        if (c4.cardId == 0) { mShow[3] = false; }
        if (c5.cardId == 0) { mShow[4] = false; }
    }
	
    /// <summary>
    /// 戰鬥
    /// </summary>
    private void B_Fight()
    {
        // Energy is checked only when fighting again from the Fail page.
        if (mEvent == BossExploEvent.Fail)
        {
            if (GData.mRoleData.CurAct < GFunction.GetExploData(mExploId).NeedEgy)
            {
                MonoSingleton<UI011_Energy>.Inst.OpUI(1);
                return;
            }
        }
		
		if(GFunction.ChkBagIsFull(true))
		{
			return;
		}
		
        // Payload is the stage id, then the helper slot and id unless the slot is 255.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        if (mHelpIdx != 255)
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
            MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
        }
        MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploFight);
        GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.Battle, 1);
		
		// mIsSend 5 lets ReSend repeat the fight request, which it does only while the main explore
		// page is idle in the Explo event, as UI004_Explore.ReSend does.
		mIsSend = 5;	// 送出戰鬥確認封包
    }

    private void B_Escape()
    {
        // Sends the stage id with ExploEscape and waits on ExploCtrl 2; mIsSend 2 lets ReSend
        // repeat it.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploEscape);
        GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.ExploCtrl, 2);
		
		mIsSend = 2;	// 送出逃跑封包
    }

    /// <summary>
    /// King的對話
    /// </summary>
    private void KingSpeak()
    {
        // Page G2 with its four buttons and all king controls are hidden while the king effect
        // plays; DelEf reveals the controls, and RecoverPage brings the page back from ChkSkip,
        // the Finish event or OnShow.
        GameObjectUtil.SetGobjActive(m_PageObj[2], false);
        for (int i = 0; i < 4; ++i)
        {
            GameObjectUtil.SetGobjActive(mExploBtnObj[i], false);
        }
        for (int i = 0; i < 6; ++i)
        {
            GameObjectUtil.SetGobjActive(mKingProceObj[i], false);
        }
        RMSLoadEft("Ef2006");
        mSpeakL.text = GFunction.GetExploKingText(mExploId);
    }

    private IEnumerator ShowBattleCard(bool[] show, float time)
    {
        // The show array is the same mShow instance, so the reveal uses whatever SetCardInfo
        // stored before the wait ended.
        yield return new WaitForSeconds(time);
        for (int i = 0; i < 5; ++i)
        {
            GameObjectUtil.SetGobjActive(mNCard[i], show[i]);
        }
    }

    public void SetFinish(ushort eid, uint exp, uint coin, TRewardData[] rd)
    {
        // Done becomes eid and progress resets to 0. Finish starts now only while idle in Explo
        // with no level-up window; with a visible level-up window the reward callback becomes
        // CheckFin, and in every other case mIsFin waits for CheckFin, ShowCardEnd or OnShow.
        GData.mExploSav[(int)m_ActType].Done = eid;
        GData.mExploSav[(int)m_ActType].CurExpo = 0;
        mREXP = exp;
        mRCoin = coin;
        mReward = rd;
        if ((mEvent == BossExploEvent.Explo) && (!MonoSingleton<UI022_LvUp>.IsExist))
        {
            ChgEventUI(BossExploEvent.Finish);
        }
        else if ((MonoSingleton<UI022_LvUp>.IsExist) && MonoSingleton<UI022_LvUp>.Inst.Visible)
        {
            mIsFin = true;
            UI022_Reward.SetCallBack(CheckFin);
        }
        else
        {
            mIsFin = true;
        }
    }

    private void Finish()
    {
        // Runs when the stage reward window closes, as arranged in DelEf.
        if (mEftObj)
        {
            GameObject.Destroy(mEftObj);
        }
        // Moves to the next stage if it lies within the eight-stage range and has data, e.g. 1003
        // becomes 1004 when 1004 exists, while 1008 stays.
        if (mExploId < MaxSgID && GFunction.GetExploData((ushort)(mExploId + 1)).Id > 0)
        {
            ++mExploId;
        }
		
        MonoSingleton<AudioSys>.Inst.PlayMusic(GDefine.EAudio.Home);
        // A pending reset zeroes Done; with mNeedConsume set the screen closes with a message,
        // otherwise play restarts at the first stage.
        if (m_Reset)
        {
            m_Reset = false;
            GData.mExploSav[(int)m_ActType].Done = 0;
            if (mNeedConsume > 0)
            {
                MonoSingleton<UI023_Activity>.Inst.Show(true);
                Show(false);
                MonoSingleton<UI023_BossExplore>.DestroyInst();
                GFunction.ShowMessageBox(10182);
                return;
            }
            else
            {
                mExploId = (ushort)GetFirstChId();
            }
        }

        SetExploInfo();
        mEvent = BossExploEvent.Explo;
        ChgPage(ExploPage.MainExplo);
    }

    public void ShowCardEnd()
    {
        // Same decision as CheckFin, taken after a card window ends.
        if (mIsFin)
        {
            mIsFin = false;
            ChgEventUI(BossExploEvent.Finish);
        }
        else { ChgEventUI(BossExploEvent.Explo); }
    }

    private void ShowEf(uint money)
    {
        // The amount is shown by DoEvent's Coin case.
        mECoin = money;
        ChgEventUI(BossExploEvent.Coin);
    }

    #region -----RMS區-------
    private void RMSLoadEft(string efname)
    {
        // Only one effect lives at a time.
        if (mEftObj != null) { Destroy(mEftObj); }
        MonoSingleton<RMS>.Inst.LoadEx(efname,
        delegate (UnityEngine.Object obj)
        {
            // The effect is parented to this singleton; the battle effect, whose name contains
            // "2002", also schedules the card reveal after GFunction.GetEftTimer and sits at z -8
            // in front.
            mEftObj = Instantiate(obj) as GameObject;
            ParticleSystem ps = mEftObj.GetComponent<ParticleSystem>();
            mEftObj.transform.parent = MonoSingleton<UI023_BossExplore>.Inst.transform;
            mEftObj.transform.localScale = Vector3.one;
            if (efname.Contains("2002"))
            {
                CoroutineManager.StartCoroutineEx(ShowBattleCard(mShow, GFunction.GetEftTimer(mEftObj)));
                mEftObj.transform.localPosition = new Vector3(0f, 0f, -8f);
            }
            else
            { mEftObj.transform.localPosition = Vector3.zero; }
            // DelEf runs after the particle system's duration, again looked up by name.
            Invoke("DelEf", ps.duration);
        });
    }

    private void DelEf()
    {
        if (mEftObj)
        {
            // The Finish effect opens the stage reward with Finish as its close callback and stops
            // here.
            if (mEftObj.name.Contains("2008"))
            {
                UI022_Reward.SetExploReward(mREXP, mRCoin, mReward);
                UI022_Reward.SetCallBack(Finish);
                UI022_Reward.OpenReward();
                GUIUpdateMag.RefreshActivityUI();
                Destroy(mEftObj);
                return;
            }
            else { Destroy(mEftObj); }
        }

        // Battle: the fight button always, escape only if allowed, and the helper panel at its
        // battle position outside Boss activities.
        if (mEvent == BossExploEvent.Battle)
        {
			GameObjectUtil.SetGobjActive(mBattleProceObj[0], true);
            GameObjectUtil.SetGobjActive(mBattleProceObj[1], (mCanEscape == 1));
            mHelpObj.transform.localPosition = new Vector3(125f, 180f, 0f);

            if (m_ActType != ActType.Boss)
            {
                GameObjectUtil.SetGobjActive(mHelpObj, true);
            }
        }
        else if (mEvent == BossExploEvent.King)
        {
            // King: button 0 always, button 1 if escape is allowed, and slots 2..5 follow
            // mShow[1..4] so cards C1..C4 appear only for real cards.
            for (int i = 0; i < 6; ++i)
            {
                if (i > 1)
                {
                    GameObjectUtil.SetGobjActive(mKingProceObj[i], mShow[i - 1]);
                }
                else if (i == 1)
                {
                    GameObjectUtil.SetGobjActive(mKingProceObj[1], (mCanEscape == 1));
                }
                else
                {
                    GameObjectUtil.SetGobjActive(mKingProceObj[i], true);
                }
            }
            mHelpObj.transform.localPosition = new Vector3(140f, 235f, 0f);

            if (m_ActType != ActType.Boss)
            {
                GameObjectUtil.SetGobjActive(mHelpObj, true);
            }
        }
        else if (mEvent == BossExploEvent.Coin)
        {
            // Coin and every other event end at once through CheckFin, which returns to Explo or
            // starts a pending Finish.
            mMidL.text = string.Empty;
            CheckFin();
        }
        else { CheckFin(); }
    }

    private void CheckFin()
    {
        if (mIsFin)
        {
            mIsFin = false;
            ChgEventUI(BossExploEvent.Finish);
        }
        else { ChgEventUI(BossExploEvent.Explo); }
    }

    #endregion

    /// <summary>
    /// For an uncleared stage (eid above Done) the server's progress is stored and shown, e.g. 3 of
    /// NeedExplo 8 gives 0.375, shown as 37.50; a cleared stage shows full progress.
    /// </summary>
    public void UpdateExploProgress(ushort eid, ushort progress)
    {
        float PrgPer = 0;
        TExploData data = GFunction.GetExploData(eid);

        if (eid > ExploSav.Done)
        {
            GData.mExploSav[(int)m_ActType].CurExpo = progress;
            // The float cast keeps the ratio from being truncated by integer division.
            PrgPer = ExploSav.CurExpo / (float)data.NeedExplo;
            mProgL[0].text = ExploSav.CurExpo.ToString();
        }
        else
        {
            PrgPer = 1;
            mProgL[0].text = data.NeedExplo.ToString();
        }
        mInfoL[2].text = (PrgPer * 100f).ToString("F2");
        mProgL[1].text = data.NeedExplo.ToString();
    }


    private void RecoverPage()
    {
        GameObjectUtil.SetGobjActive(m_PageObj[2], true);
        for (int i = 0; i < 4; ++i)
        {
            GameObjectUtil.SetGobjActive(mExploBtnObj[i], true);
        }
    }


    private void SetAct()
    {

        // ActKind 1, 3..5, 7..10, 12..14 and 18..20 set m_ActType; any other kind leaves the
        // previous type in place.
        switch (ActivityData.ActKind)
        {
            case 1: //BOSS
                m_ActType = ActType.Boss;
                break;
            case 3: //活動1
                m_ActType = ActType.ACT1;
                break;
            case 4: //活動2
                m_ActType = ActType.ACT2;
                break;
            case 5: //活動3
                m_ActType = ActType.ACT3;
                break;
            case 7: //活動1
                m_ActType = ActType.ACT4;
                break;
            case 8: //活動2
                m_ActType = ActType.ACT5;
                break;
            case 9: //活動3
                m_ActType = ActType.ACT6;
                break;
            case 10: //活動1
                m_ActType = ActType.ACT7;
                break;
            case 12: //活動1(合資)
                m_ActType = ActType.GACT1;
                break;
            case 13: //活動2(合資)
                m_ActType = ActType.GACT2;
                break;
            case 14: //活動3(合資)
                m_ActType = ActType.GACT3;
                break;
            case 18: //活動1
                m_ActType = ActType.ACT8;
                break;
            case 19: //活動2
                m_ActType = ActType.ACT9;
                break;
            case 20: //活動3
                m_ActType = ActType.ACT10;
                break;
        }
        // Kinds above Boss hide the challenge button; otherwise the challenge state is requested
        // and mIsSend 161 lets ReSend repeat it.
        if (ActivityData.ActKind > (byte)GDefine.EActivityKind.Boss)
        {
            GameObjectUtil.SetGobjActive(mChallengeBtn, false);
        }
        else
        {
            mChkMark = true;
            MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
            GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
        mIsSend = 161;
            GameObjectUtil.SetGobjActive(mChallengeBtn, true);
        }
    }

    private void BuyRevive()
    {
        // With enough gems the revive request goes out: NewReBattle, price, stage id and the
        // helper fields unless the slot is 255. Otherwise the box shows the shortfall, e.g. price
        // 50 with 30 gems shows 20, and confirming goes to BuyGemOk.
        if (GData.mRoleData.Gem >= BattleSys.RevivePrice)
        {
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)GDefine.ERole.NewReBattle);
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)BattleSys.RevivePrice);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)GDefine.EProc.Role, (byte)14);
            GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.Battle, 1);      
			mIsFailReBattle = true;
        }
        else
        {
            MonoSingleton<UI_MsgBox2Btn>.Inst.mNextMsg = true;
            string TitleStr = GFunction.GetCommStr(10008);
            string ContentStr = string.Format(GFunction.GetCommStr(10005), (BattleSys.RevivePrice - GData.mRoleData.Gem));
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(TitleStr, ContentStr, BuyGemOk);
        }
    }

    private void BuyPowerRevive()
    {
        // Same flow as BuyRevive, using the power revive code and price.
        if (GData.mRoleData.Gem >= BattleSys.PowerRevivePrice)
        {
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)GDefine.ERole.PowerReBattle);
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)BattleSys.PowerRevivePrice);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)GDefine.EProc.Role, (byte)14);
            GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.Battle, 1);       
			mIsFailReBattle = true; 
        }
        else
        {
            MonoSingleton<UI_MsgBox2Btn>.Inst.mNextMsg = true;
            string TitleStr = GFunction.GetCommStr(10008);
            string ContentStr = string.Format(GFunction.GetCommStr(10005), (BattleSys.PowerRevivePrice - GData.mRoleData.Gem));
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(TitleStr, ContentStr, BuyGemOk);
        }
    }

    /// <summary>
    /// 購買Gem的確認按鈕
    /// </summary>
    private void BuyGemOk()
    {
        // APK builds open the Android store UI; others open the prepaid store with SuccessAct,
        // which hides this screen.
        if (GDefine._IsAPK)
        {
            MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.BossExplore);
        }
        else
        {
            MonoSingleton<UI009_Prepaid>.Inst.OpenStore(SuccessAct);
        }
    }

    /// <summary>
    /// 故事事件
    /// </summary>
    private void SetStory()
    {
        // max is one past the last entry with a card, so the random pick is drawn from Next(0,
        // max) and skips trailing entries without a card, e.g. cards at 0..2 and none at 3..4 give
        // max 3.
        int max = 0;    //符合題材的劇情數
        var data = GFunction.GetExploContent(mExploId);

        for (int i = data.Length - 1; i >= 0; --i)
        {
            if (data[i].CardID > 0)
            {
                max = i + 1;
                break;
            }
        }

        int rd = GData.mRandomSeed.Next(0, max);
        mStoryL.text = data[rd].Cotent;
        GCardSys.SetTexture(mStoryTObj, data[rd].CardID, 1, true);
    }

    /// <summary>
    /// 取得ExploSav
    /// </summary>
    /// <returns></returns>
    private TExploSav GetExploSav()
    {
        // StartAct uses this before SetAct has run; an unmatched kind is logged and gets a new
        // TExploSav(true), whose Done then decides the starting stage.
        if (ActivityData.ActKind == (byte)GDefine.EActivityKind.Boss)
        {
            return GData.mExploSav[2];
        }
        else if (ActivityData.ActKind > 2 && ActivityData.ActKind < 6)   //3, 4, 5
        {
            return GData.mExploSav[ActivityData.ActKind];
        }
        else if (ActivityData.ActKind > 6 && ActivityData.ActKind < 11)  //7, 8, 9, 10  -1 = 6, 7, 8, 9
        {
            return GData.mExploSav[ActivityData.ActKind - 1];
        }
        else if (ActivityData.ActKind > 11 && ActivityData.ActKind < 15)  //12, 13, 14  +4 = 16, 17, 18
        {
            return GData.mExploSav[ActivityData.ActKind + 4];
        }
        else if (ActivityData.ActKind > 17 && ActivityData.ActKind < 21)  //18, 19, 20 +1 = 19, 20, 21
        {
            return GData.mExploSav[ActivityData.ActKind + 1];
        }

        D.log("ActKind error: " + ActivityData.ActKind);
        return new TExploSav(true);
    }

    /// <summary>
    /// 挑戰王者
    /// </summary>
    private void B_Challenge()
    {
        // Same request as the challenge check in SetAct; mIsSend 161 lets ReSend repeat it.
        MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
        GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
		
		mIsSend = 161;	// 還需再送
    }

    /// <summary>
    /// 購買體力
    /// </summary>
    private void B_BuyAct()
    {
        // Blocked while waiting for the server, while an effect plays, or while a reward or card
        // window exists.
        if ((GWaitSvrMgr.Inst.IsWaitServer) || (mEftObj != null) || MonoSingleton<UI022_Reward>.IsExist ||
            MonoSingleton<UI_GetCard>.IsExist)
        {
            return;
        }
        MonoSingleton<UI011_Energy>.Inst.OpUI(1);
    }

    //購買Gem(購寶珠)
    private void B_BuyGem()
    {
        if ((GWaitSvrMgr.Inst.IsWaitServer) || (mEftObj != null) || MonoSingleton<UI022_Reward>.IsExist ||
            MonoSingleton<UI_GetCard>.IsExist)
        {
            return;
        }
        if (GDefine._IsAPK)
        {
            MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.BossExplore);
        }
        else
        {
            MonoSingleton<UI009_Prepaid>.Inst.OpenStore(SuccessAct);
        }
    }

    private void SuccessAct()
    {
        Show(false);
    }

    //回到活動首頁
    private void B_Main()
    {
        // Leaves for the main UI and destroys this instance.
        if ((GWaitSvrMgr.Inst.IsWaitServer) || (mEftObj != null))
        {
            return;
        }
        MonoSingleton<UI001_Main>.Inst.Show(true);
        Show(false);
        MonoSingleton<UI023_BossExplore>.DestroyInst();
    }

    private void B_HelpList()
    {
        // mHelpRes 0 means no helper is available, so no friend list is requested.
        if (mHelpRes == 0)
        {
            return;
        }
        //揪人
        MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploFriendList);
        GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploFriendList);
    }

    private void B_Ok()
    {
        // Story OK button: returns to Explo or starts a pending Finish.
        CheckFin();
    }

    /// <summary>
    /// 無限制續戰
    /// </summary>
    private void B_Revive()
    {
        // Uses a continue-fight card if one is left (payload ERvCard_Max, ERvCard_FightCnt,
        // EBR_ReBattle, stage id, helper fields); otherwise a confirm box offers the gem revive at
        // RevivePrice through BuyRevive.
        if (GData.mContinueFightCard[0] > 0)
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)GDefine.ERvCard.ERvCard_Max);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)GDefine.ERvCard.ERvCard_FightCnt);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)GDefine.ERebattleReson.EBR_ReBattle);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)GDefine.EProc.Role, (byte)GDefine.ERole.rvUseFightCard);
            GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.Battle, 1);
        }
        else
        {
            string Str = string.Format(GFunction.GetCommStr(20071), BattleSys.RevivePrice, GFunction.GetCommStr(10116));
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(Str, BuyRevive);
        }
    }


    /// <summary>
    /// 爆衝續戰
    /// </summary>
    private void B_PowerRevive()
    {
        // Same as B_Revive but spends the power continue-fight card and falls back to
        // BuyPowerRevive at PowerRevivePrice.
        if (GData.mContinueFightCard[1] > 0)
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)GDefine.ERvCard.ERvCard_Max);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)GDefine.ERvCard.ERvCard_PowerfightCnt);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)GDefine.ERebattleReson.EBR_ReBattle);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
            if (mHelpIdx != 255)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)GDefine.EProc.Role, (byte)GDefine.ERole.rvUseFightCard);
            GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.Battle, 1);
        }
        else
        {
            string Str = string.Format(GFunction.GetCommStr(20071), BattleSys.PowerRevivePrice, GFunction.GetCommStr(10117));
            MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(Str, BuyPowerRevive);
        }
    }
    
    //---------------------GUI--------------------------

    protected override void OnLoadComplete()
    {
        // Binds scene objects by hierarchy path; handlers are given by method name strings, so
        // renaming a handler means updating these calls.
        for (int i = 0; i < m_PageObj.Length; ++i)
        {
            m_PageObj[i] = GameObject.Find("UI023_BossExplore/G" + i);
        }
        for (int i = 0; i < m_BtnObj.Length; ++i)
        {
            m_BtnObj[i] = GameObject.Find("UI023_BossExplore/G0/LVBtn" + i);
            AddBtnEvent("UI023_BossExplore/G0/LVBtn" + i, "SetGo");
            m_BtnSp[i] = GameObjectUtil.FindChildGameObjectByName(m_BtnObj[i], "S0").GetComponent<UISlicedSprite>();
            m_BtnLightObj[i] = GameObject.Find("UI023_BossExplore/G0/LVBtn" + i + "/S1");
        }
        for (int i = 0; i < m_DotObj.Length; ++i)
        {
            m_DotObj[i] = GameObject.Find("UI023_BossExplore/G0/Dot" + i);
        }
        mGoLight = ComponentUtil.GetComponent<UISlicedSprite>("UI023_BossExplore/G0/GoBtn");

        mChallengeBtn = GameObject.Find("UI023_BossExplore/G0/B0");
        AddBtnEvent(mChallengeBtn, "B_Challenge");
        // The challenge button's S1 mark starts hidden; SetExclamationMark turns it on.
        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mChallengeBtn, "S1"), false);

        //G1----------------------------------------------------
        for (int i = 0; i < mExploObj.Length; ++i)
        {
            mExploObj[i] = GameObject.Find("UI023_BossExplore/G1/G" + i);
        }

        for (int i = 0; i < mKCard.Length; ++i)
        {
            mKCard[i] = GameObject.Find("UI023_BossExplore/G1/G2/C" + i);
        }

        for (int i = 0; i < mNCard.Length; ++i)
        {
            mNCard[i] = GameObject.Find("UI023_BossExplore/G1/G0/C" + i);
        }

        //G2---------------------------------------------------
        mExploBtnObj[0] = GameObject.Find("UI023_BossExplore/G2/B3");
        mExploBtnObj[1] = GameObject.Find("UI023_BossExplore/G2/B4");
        mExploBtnObj[2] = GameObject.Find("UI023_BossExplore/G2/B6");
        mExploBtnObj[3] = GameObject.Find("UI023_BossExplore/G2/Bmain");

        //G1-------------------------------------------------------
        mBattleProceObj[0] = GameObject.Find("UI023_BossExplore/G1/G0/B0");
        mBattleProceObj[1] = GameObject.Find("UI023_BossExplore/G1/G0/B1");
        AddBtnEvent(mBattleProceObj[1], "B_Escape");

        mKingProceObj[0] = GameObject.Find("UI023_BossExplore/G1/G2/B0");
        mKingProceObj[1] = GameObject.Find("UI023_BossExplore/G1/G2/B1");
        mKingProceObj[2] = GameObject.Find("UI023_BossExplore/G1/G2/C1");
        mKingProceObj[3] = GameObject.Find("UI023_BossExplore/G1/G2/C2");
        mKingProceObj[4] = GameObject.Find("UI023_BossExplore/G1/G2/C3");
        mKingProceObj[5] = GameObject.Find("UI023_BossExplore/G1/G2/C4");

        mHelpObj = GameObject.Find("UI023_BossExplore/G1/G6");
        mStoryTObj = GameObject.Find("UI023_BossExplore/G1/G4/T0");

        mHelpNameL = GameObjectUtil.FindChildGameObjectByName(mHelpObj, "Label").GetComponent<UILabel>();
        mHelpLVL = GameObjectUtil.FindChildGameObjectByName(mHelpObj, "Label2").GetComponent<UILabel>();
        mHelpImgObj = GameObjectUtil.FindChildGameObjectByName(mHelpObj, "Img");
        mHelpImg = GameObjectUtil.FindChildGameObjectByName(mHelpImgObj, "imgHead").GetComponent<UITexture>();
        AddBtnEvent(mHelpObj, "B_HelpList");
        GameObjectUtil.SetGobjActive(mHelpObj, false);

        mSpeakL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G1/G2/L0");
        mStoryL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G1/G4/L0");
        mKingLvObj = GameObject.Find("UI023_BossExplore/G1/G2/LV");
        mLvL = GameObjectUtil.FindChildGameObjectByName(mKingLvObj, "L1").GetComponent<UILabel>();
        GameObjectUtil.SetGobjActive(mKingLvObj, false);

        // The explore button, also the source of mExploBtnColli[0], mExploBtnSp[0] and
        // mConsumeL[0].
        AddBtnEvent("UI023_BossExplore/G1/G3", "B_DoExplo");
        var colliTmp = GameObject.Find("UI023_BossExplore/G1/G3");
        mExploBtnColli[0] = colliTmp.gameObject.GetComponent<BoxCollider>();
        mExploBtnSp[0] = GameObjectUtil.FindChildGameObjectByName(colliTmp.gameObject, "Background").GetComponent<UISlicedSprite>();
        mConsumeL[0] = GameObjectUtil.FindChildGameObjectByName(colliTmp.gameObject, "L0").GetComponent<UILabel>();

        // B_Fight is bound to the battle, fail and king fight buttons, and B_Escape to all three
        // escape buttons.
        AddBtnEvent("UI023_BossExplore/G1/G0/B0", "B_Fight");
        AddBtnEvent("UI023_BossExplore/G1/G1/B0", "B_Fight");

        mContinueObj = GameObject.Find("UI023_BossExplore/G1/G1/Continue");
        colliTmp = GameObjectUtil.FindChildGameObjectByName(mContinueObj, "B0");
        mContinueL[0] = GameObjectUtil.FindChildGameObjectByName(colliTmp, "L2").GetComponent<UILabel>();
        AddBtnEvent(colliTmp, "B_Revive");

        colliTmp = GameObjectUtil.FindChildGameObjectByName(mContinueObj, "B1");
        mContinueL[1] = GameObjectUtil.FindChildGameObjectByName(colliTmp, "L2").GetComponent<UILabel>();
        AddBtnEvent(colliTmp, "B_PowerRevive");
		
        mFailObj = GameObject.Find("UI023_BossExplore/G1/G1/Fail");
        colliTmp = GameObject.Find("UI023_BossExplore/G1/G1/B0");
        mExploBtnColli[1] = colliTmp.gameObject.GetComponent<BoxCollider>();
        mExploBtnSp[1] = GameObjectUtil.FindChildGameObjectByName(colliTmp.gameObject, "Background").GetComponent<UISlicedSprite>();
        mConsumeL[1] = GameObjectUtil.FindChildGameObjectByName(colliTmp.gameObject, "L1").GetComponent<UILabel>();

        mFailEscapeObj = GameObject.Find("UI023_BossExplore/G1/G1/B1");
        AddBtnEvent(mFailEscapeObj, "B_Escape");

        AddBtnEvent("UI023_BossExplore/G1/G2/B0", "B_Fight");
        AddBtnEvent("UI023_BossExplore/G1/G2/B1", "B_Escape");

        AddBtnEvent("UI023_BossExplore/G1/G4/B0", "B_Ok");

        for (int i = 0; i < 3; ++i)
        {
            mInfoL[i] = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/L" + i);
        }

        mProgL[0] = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/G0/L8NOW");
        mProgL[1] = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/G0/L8MAX");
        mMidL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G1/L0");
        mGemL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/B1/L0");
        mCoinL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/L4");
        mLVL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/L5");
        mExpL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/L6");
        mActRecL = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/B0/L5");
        mActEgyL[0] = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/B0/L0");
        mActEgyL[1] = ComponentUtil.GetComponent<UILabel>("UI023_BossExplore/G2/B0/L1");
        mEXPBarS = ComponentUtil.GetComponent<UIFilledSprite>("UI023_BossExplore/G2/F1");

        mBG = ComponentUtil.GetComponent<UITexture>("UI023_BossExplore/BG");
        mSecondBG = ComponentUtil.GetComponent<UITexture>(ResName + "/SBG");
        // mSecondBG starts invisible and appears only during the explore cross-fade.
        mSecondBG.alpha = 0f;
        mEftPos = ComponentUtil.GetComponent<EffectPos>(ResName + "/G2/EffectPos");

        AddBtnEvent("UI023_BossExplore/G2/B0", "B_BuyAct");
        AddBtnEvent("UI023_BossExplore/G2/B1", "B_BuyGem");
        AddBtnEvent(mExploBtnObj[0], "B_SetCard");
        AddBtnEvent(mExploBtnObj[1], "B_Return");
        AddBtnEvent(mExploBtnObj[2], "B_PowerUp");
        AddBtnEvent(mExploBtnObj[3], "B_Main");
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // RecoverPage undoes any page hiding left over from a king event before the page is
            // redrawn.
            CoroutineManager.StartCoroutineEx(RMSPreLoadMgr.PreLoadEffect(2005));
            RecoverPage();
            // A clear that SetFinish stored while the screen was hidden is played now as Finish.
            if (mIsFin)
            {
                mIsFin = false;
                mEvent = BossExploEvent.Finish;
            }
            else
            {
				// Returning from the bag keeps the event; otherwise a Fail event set by EndBattle
				// survives and anything else resets to Explo.
				if(m_KeepStatus)
				{
					m_KeepStatus = false;
				}
				else if(mEvent != BossExploEvent.Fail)
				{
					mEvent = BossExploEvent.Explo;
				}
                GData.ChkAddGuildRes();
            }
			
			mIsFailReBattle = false;
			
            // The page is redrawn last, once mEvent is settled, because ChgPage replays the event
            // on the main page.
            ChgPage(m_Page);
			GUIUpdateMag.RefreshActivityUI();
        }
        else
        {
            // Hiding drops the current effect and the helper and king level panels.
            if (mEftObj)
            {
                GameObject.Destroy(mEftObj);
            }
            GameObjectUtil.SetGobjActive(mHelpObj, false);
            GameObjectUtil.SetGobjActive(mKingLvObj, false);
        }
    }
	
	/// <summary>
    /// 調到該卡牌專案
    /// </summary>
    public void StartAct(ushort actid)
    {
        // A different id is logged and then adopted.
        if (mActID != actid)
        {
            D.log("ActID Conflict");
            mActID = actid;
        }

        TExploSav Sav = GetExploSav();
        // Nothing cleared starts at the first stage; a cleared stage below the last that has a
        // next one starts at the next; otherwise play stays on Done. e.g. first 1001 and Done 1003
        // give 1004 if it has data, while Done 1008 stays 1008.
        if (Sav.Done == 0)
        {
            ExploID = MinSgID;  //本冒險專案的最小關卡ID
        }
        else if (Sav.Done > 0 && Sav.Done < MaxSgID && GFunction.GetExploData((ushort)(Sav.Done + 1)).Id > 0)
        {
            ExploID = (ushort)(Sav.Done + 1);  //完全版才會有這個if，最大關卡ID
        }
        else
        {
            ExploID = Sav.Done;
        }
		
		Show(true);
    }
	
    public void UpdateFriendName(uint plId)
    {
        // Called when a player's name arrives; it updates the helper label if that label shows
        // this player, otherwise it refreshes the player's picker entry.
        if (mHelpData.FriendID == plId)
        {
            mHelpNameL.text = GFunction.GetPlayerNameFromCache(mHelpData.FriendID);
            return;
        }
        if (BattleSys.mFriendHelpData.FriendID == plId)
        {
            mHelpNameL.text = GFunction.GetPlayerNameFromCache(BattleSys.mFriendHelpData.FriendID);
            return;
        }
        if (mInputStrAy.Length > 0 && FriendHelpList.Count > 0)
        {
            for (int i = FriendHelpList.Count - 1; i >= 0; --i)
            {
                if (FriendHelpList[i].FriendID == plId)
                {
                    // Entry i + 1 matches FriendHelpList[i]: "LV. n" padded to 10 characters, then
                    // the name.
                    mInputStrAy[i + 1] = ("LV. " + FriendHelpList[i].LV).PadRight(10, ' ') + GFunction.GetPlayerNameFromCache(FriendHelpList[i].FriendID);
                    break;
                }
            }
            // The picker opens only once no friend entry is null or empty.
            for (int i = mInputStrAy.Length - 1; i > 0; --i)
            {
                if (mInputStrAy[i] == null)
                {
                    return;
                }
                else if (mInputStrAy[i] == string.Empty)
                {
                    return;
                }
            }
            MonoSingleton<UI001_Combobox>.Inst.ShowStrPicker(mHelpNameL, SelectHelp, mInputStrAy, true);
        }
    }
	
	/// <summary>
    /// 再送一次miss的封包
    /// </summary>
	public void ReSend()
	{
		// Nothing is repeated unless the screen is idle in the Explo event.
		if (mIsSend > 0 && mEvent == BossExploEvent.Explo)
        {
            if (m_Page == ExploPage.MainExplo)
            {
                // Explore, escape and fight are repeated only from the main page, each with its
                // original payload.
                if (mIsSend == 1)
                {
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                    MonoSingleton<Com_Socket>.Inst.SendMsg((byte)GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploGo);
					GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploGo);
                }
                if (mIsSend == 2)
                {
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                    MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploEscape);
					GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploEscape);
                }
                else if (mIsSend == 5)
                {
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>(mExploId);
                    if (mHelpIdx != 255)
                    {
                        MonoSingleton<Com_Socket>.Inst.Push<byte>(mHelpIdx);
                        MonoSingleton<Com_Socket>.Inst.Push<uint>(mHelpID);
                    }
                    MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.ExploCtrl, (byte)GDefine.EExploCtrl.ExploFight);
                    GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.Battle, 1);
                }
            }

            // The activity-level requests are repeated from either page.
            if (mIsSend == 160)
            {
                MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CtrlEvent);
                GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CtrlEvent);
            }
            else if (mIsSend == 161)
            {
                MonoSingleton<Com_Socket>.Inst.SendMsg(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
                GWaitSvrMgr.Inst.StartWaitServer(GDefine.EProc.OBCtrl, (byte)GDefine.EOBType.OB_CardEx);
            }
        }
	}
	
	/// <summary>
    /// 設定協助清單
    /// </summary>
    public void SetHelpList()
    {
        // An empty cached name gets no level prefix, and any empty entry keeps the picker closed;
        // UpdateFriendName fills such entries later and opens it.
        if (FriendHelpList.Count > 0)
        {
            for (int i = 0; i < FriendHelpList.Count; ++i)
            {
                mInputStrAy[i + 1] = GFunction.GetPlayerNameFromCache(FriendHelpList[i].FriendID);
                if (mInputStrAy[i + 1] != string.Empty)
                {
                    mInputStrAy[i + 1] = ("LV. " + FriendHelpList[i].LV).PadRight(10, ' ') + mInputStrAy[i + 1];
                }
            }
            for (int i = 1; i < mInputStrAy.Length; ++i)
            {
                if (mInputStrAy[i] == string.Empty)
                {
                    return;
                }
            }
            MonoSingleton<UI001_Combobox>.Inst.ShowStrPicker(mHelpNameL, SelectHelp, mInputStrAy, true);
        }
    }

    /// <summary>
    /// 顯示驚嘆號
    /// </summary>
    public void SetExclamationMark()
    {
        // Reads BossNum from the challenge screen singleton and then destroys that instance.
        if (MonoSingleton<UI023_BossChallenge>.Inst.BossNum > 0)
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mChallengeBtn, "S1"), true);
        }
        else
        { 
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mChallengeBtn, "S1"), false); 
        }
        MonoSingleton<UI023_BossChallenge>.DestroyInst();
    }

    public void DealMsg( ushort eid, TByteArray aMsg )
    {
        // Fields are read in order: progress (ushort), result (byte), then data specific to the
        // result, so each case must read exactly what the server wrote in that order.
        ushort Prog = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
        //顯示進度
        UpdateExploProgress( eid, Prog );

        byte Res = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        switch ( Res )
        {
            case (byte)GDefine.EExplo.Explo:
                ChgEventUI( BossExploEvent.Explo );
                break;
            case (byte)GDefine.EExplo.Battle:
                // Five cards, then outside Boss activities the help result and, for a player
                // helper, its data, then the escape flag.
                TBagCardData kc1 = new TBagCardData(true), kc2 = new TBagCardData(true), kc3 = new TBagCardData(true); 
                TBagCardData kc4 = new TBagCardData(true), kc5 = new TBagCardData(true);
                kc1.GetData( ref aMsg );
                kc2.GetData( ref aMsg );
                kc3.GetData( ref aMsg );
                kc4.GetData( ref aMsg );
                kc5.GetData( ref aMsg );
                if ( m_ActType != ActType.Boss )
                {
                    mHelpRes = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                    if ( mHelpRes == (byte)GDefine.EHelpRes.Player )
                    {
						mHelpData = new TFriendHelpData(true);
                        mHelpData = MonoSingleton<Com_Socket>.Inst.Get<TFriendHelpData>(mHelpData, ref aMsg);
                    }
                    SetHelp( mHelpRes, mHelpData );
                }
                mCanEscape = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);

                // ChgEventUI sets mEvent to Battle before SetCardInfo, which picks the card set by
                // mEvent.
                ChgEventUI( BossExploEvent.Battle );
                SetCardInfo( kc1, kc2, kc3, kc4, kc5 );
                break;
            case (byte)GDefine.EExplo.King:
                TBagCardData c1 = new TBagCardData( true ), c2 = new TBagCardData( true ), c3 = new TBagCardData( true );
                TBagCardData c4 = new TBagCardData( true ), c5 = new TBagCardData( true );
                c1.GetData( ref aMsg );
                c2.GetData( ref aMsg );
                c3.GetData( ref aMsg );
                c4.GetData( ref aMsg );
                c5.GetData( ref aMsg );
                if ( m_ActType != ActType.Boss )
                {
                    mHelpRes = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                    if ( mHelpRes == (byte)GDefine.EHelpRes.Player )
                    {
						mHelpData = new TFriendHelpData(true);
                        mHelpData = MonoSingleton<Com_Socket>.Inst.Get<TFriendHelpData>(mHelpData, ref aMsg);
                    }
                    SetHelp( mHelpRes, mHelpData );
                }
                mCanEscape = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                ChgEventUI( BossExploEvent.King );
                SetCardInfo( c1, c2, c3, c4, c5 );
                break;
            case (byte)GDefine.EExplo.Card:
                TBagCardData card = new TBagCardData( true );
                card.GetData( ref aMsg );
                // The card is added here; the Card event itself shows nothing more.
                GCardSys.GetCard( card );
                ChgEventUI( BossExploEvent.Card );
                break;
            case (byte)GDefine.EExplo.Money:
                uint money = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
                ShowEf( money );
                break;
            case (byte)GDefine.EExplo.Story:
                ChgEventUI( BossExploEvent.Story );
                break;
            case (byte)GDefine.EExplo.Boss:
                break;
            // Reset only records the flag and the consume byte; Finish applies them after the next
            // clear.
            case (byte)GDefine.EExplo.Reset:
                m_Reset = true;
                mNeedConsume = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                break;
            case (byte)GDefine.EExplo.Fail:
                Forbidden();
                break;
            default:
                ChgEventUI( BossExploEvent.Explo );
                break;
        }
        // Every reply except Fail counts toward the EMG_GoList mission goal.
        if ( Res != (byte)GDefine.EExplo.Fail )
        {
            GMissionMgr.UpdateMissionCond( (byte)GDefine.EMissionGoal.EMG_GoList, 0 );
        }
    }
}
