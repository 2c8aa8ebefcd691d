/*
 * Replays a battle already resolved by BattleSys on a field of FightCardNum card slots per side:
 * slots 1 to FightCardNum are the own side and the rest the enemy's. OnShow runs SetLoadBG, which
 * shows both portraits and starts SetDefaultSetting to lay out cards and load textures.
 * StartBattle resets the counters and starts DoNextStep, an mBattleStep state machine whose intro
 * states show friend, helper and combo effects. State 18 loads step mStep into mStepData and
 * mCardData for DoBattleStep and DoBattleStepEff, which play it in phases chained by Invoke and
 * HOTween OnComplete, then load the next. State 19 shows the outcome, and button handlers route
 * rewards and close the screen.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class UI005_Battle : UISingleton<UI005_Battle> {
	//Panel1 : BG img
	//Panel2 : gLCard(3),gRCard(3) ,additem
	//Panel3 : Role status(Role head img,HPbar,HP label,Card img)
	//Panel4 : Round Num
	private const float mOneHitTime = 0.3f;
	/// <summary>
	/// Value the round counter label is reset to at setup and whenever a card dies or times out. It
	/// drops by one each time the own active card attacks or casts.
	/// </summary>
	private const byte mRoundMaxNum = 30;
	//Panel5 : Skill additem
	//Panel6 : timer1(Btn Enable),touch Event
	//Panel7 : Loadingimg
	//Panel8 : additem
	[ReadOnlyAttribute("LinkObject")] private UITexture mTBG;
	[ReadOnlyAttribute("LinkObject")] private GameObject mGTouch;
	[ReadOnlyAttribute("LinkObject")] private GameObject mGReplay;
	[ReadOnlyAttribute("LinkObject")] private GameObject mGSkip;
	[ReadOnlyAttribute("LinkObject")] private UILabel mLRoundNum;
	/// <summary>
	/// State of the DoNextStep machine: 0–16 intro and helper cards, 20–23 combo display, 17
	/// fighter markers, 18 battle steps, 19 outcome screen. It stays at 18 for the whole playback,
	/// because the step handlers change it only on result steps.
	/// </summary>
	[ReadOnlyAttribute("Local")] private byte mBattleStep;
	/// <summary>
	/// Centre positions of the two active cards: index 0 is the own side (left, x -250) and 1 is
	/// the enemy (right, x 250). They are set in OnLoadComplete.
	/// </summary>
	[ReadOnlyAttribute("Local")] private Vector3[] mFightCardsPos = new Vector3[2];
	/// <summary>
	/// Parking spots for benched cards (x ±900). On a time-out the active card slides back here.
	/// </summary>
	[ReadOnlyAttribute("Local")] private Vector3[] mDefaultCardsPos = new Vector3[2];
	[ReadOnlyAttribute("Local")] private Vector3[] mDefaultHCardsPos = new Vector3[2];
	/// <summary>
	/// Helper cards slide in from mDefaultHCardsPos (x ±900) to these points (x ±200) and then back
	/// out.
	/// </summary>
	[ReadOnlyAttribute("Local")] private Vector3[] mTargetHCardsPos = new Vector3[2];
	[ReadOnlyAttribute("Local")] private Vector3[] mDefaultGSkillPos = new Vector3[2];
	/// <summary>
	/// Start points of the two damage-number panels. SetDamageText moves each panel from here
	/// toward mTargetLDamPos, 10 units further out.
	/// </summary>
	[ReadOnlyAttribute("Local")] private Vector3[] mDefaultLDamPos = new Vector3[2];
	[ReadOnlyAttribute("Local")] private Vector3[] mTargetLDamPos = new Vector3[2];
	[ReadOnlyAttribute("Local")] private Vector3[] mDefaultEffpos = new Vector3[2];
	/// <summary>
	/// Waypoints of the friend-help animation: [0] panel start at x -800, [1] panel end at -580,
	/// [2] card start at 0, [3] card after its fade-in at 654, [4] card exit at 1380.
	/// </summary>
	[ReadOnlyAttribute("Local")] private Vector3[] mFCardsPos = new Vector3[5];
	/// <summary>
	/// Index of the BattleSys step currently loaded into mStepData. Step 0 holds the initial card
	/// state read during setup, and playback starts by incrementing this to 1.
	/// </summary>
	[ReadOnlyAttribute("Local")] private ushort mStep;
	/// <summary>
	/// Phase counters for the multi-phase step kinds. mAtkEffStep drives Attack, UseSkillMiss and
	/// TimeOutMiss, and mAtkSkillStep drives UseSkill and TimeOut. DoBattleStep resets the relevant
	/// counter to 0 before the first phase.
	/// </summary>
	[ReadOnlyAttribute("Local")] private byte mAtkEffStep;
	[ReadOnlyAttribute("Local")] private byte mAtkSkillStep;
	/// <summary>
	/// Slot (byte1) of the last UseSkill step. Phase 2 of the following UseSkillMiss step compares
	/// it with its own byte1 to decide whether a replacement card enters.
	/// </summary>
	[ReadOnlyAttribute("Local")] private byte mUseSkillIdx;
	/// <summary>
	/// These hold the per-hit damage and display time for the right and left damage labels. Because
	/// SetDamageText forces its count to 1, they always equal the whole damage and the whole time.
	/// </summary>
	[ReadOnlyAttribute("Local")] private uint mRDamageText;
	[ReadOnlyAttribute("Local")] private float mRDamageTime;
	[ReadOnlyAttribute("Local")] private uint mLDamageText;
	[ReadOnlyAttribute("Local")] private float mLDamageTime;
	[ReadOnlyAttribute("Local")] private byte mNowRoundNum;
	/// <summary>
	/// Set once the rewards are handed to UI022_Reward. EndBattle then returns at once, so the
	/// result is not routed a second time.
	/// </summary>
	[ReadOnlyAttribute("Local")] private bool mIsSetRewardUI;
	[ReadOnlyAttribute("Panel5")] private UITexture mTFriendCard;
	[ReadOnlyAttribute("Panel5")] private GameObject mGFriendPanel;
	/// <summary>
	/// Filled by SetFriendData from the opening FriendHelp steps. mIsFriendHelp decides at state 0
	/// whether DoNextStep plays the friend-card states 1–4 or jumps to 5.
	/// </summary>
	[ReadOnlyAttribute("Local")] private ushort mFriendId;
	[ReadOnlyAttribute("Local")] private ushort mFriendCardId;
	[ReadOnlyAttribute("Local")] private bool mIsFriendHelp;
	/// <summary>
	/// Becomes true at the end of the first SetLoadBG. Later OnShow(true) calls skip the loading
	/// portraits and only rerun SetDefaultSetting(true).
	/// </summary>
	[ReadOnlyAttribute("Local")] private bool mIsDoLoad;
	/// <summary>
	/// Read from GPlayerPrefs.IsBattleSkip in OnLoadComplete. When it is true, SetDefaultSetting
	/// skips the layout and schedules GetSkipEffData; ReplayBattle clears it before calling
	/// BattleSys.LoadData.
	/// </summary>
	[ReadOnlyAttribute("Local")] private bool mIsSkipBattle;
	/// <summary>
	/// Holds byte1 of the last UnionEff step handled; a different byte1 starts a new union-buff
	/// block. StartBattle resets it to 0, so the first UnionEff step always starts a block.
	/// </summary>
	[ReadOnlyAttribute("Local")] private byte mTempFighterIdx;
	/// <summary>
	/// Duration of the opening effect of the current union block. EndUnionBuff runs this long after
	/// the last consecutive UnionEff step.
	/// </summary>
	[ReadOnlyAttribute("Local")] private float mTempTime;
	/// <summary>
	/// One helper card object per side, reused for re-battle cards, helper cards and time-out help
	/// cards.
	/// </summary>
	[ReadOnlyAttribute("Local")] private GameObject[] mGHCard = new GameObject[2];
	/// <summary>
	/// Small HP bar of every slot, at index slot minus 1: own slots first, then enemy slots.
	/// </summary>
	[ReadOnlyAttribute("Local")] private UIFilledSprite[] mSHp = new UIFilledSprite[BattleSys.FightCardNum * 2];
	/// <summary>
	/// Large HP bar of each side's active card, tweened by ChangeHp(1) and ChangeHp(2).
	/// </summary>
	[ReadOnlyAttribute("Local")] private UIFilledSprite[] mSNowHp = new UIFilledSprite[2];
	[ReadOnlyAttribute("Local")] private UIPanel[] mPCard = new UIPanel[BattleSys.FightCardNum * 2];
	/// <summary>
	/// Effect anchor on each slot's card, indexed like mPCard. Death, escape, buff and combo
	/// effects play here.
	/// </summary>
	[ReadOnlyAttribute("Local")] private EffectPos[] mEPCards = new EffectPos[BattleSys.FightCardNum * 2];
	[ReadOnlyAttribute("Local")] private GameObject[] mGSkill = new GameObject[2];
	[ReadOnlyAttribute("Local")] private UILabel[] mLSkill = new UILabel[2];
	[ReadOnlyAttribute("Local")] private UITexture[] mTRoleHead = new UITexture[BattleSys.FightCardNum * 2];
	[ReadOnlyAttribute("Local")] private UITexture[] mTCard = new UITexture[BattleSys.FightCardNum * 2];
	[ReadOnlyAttribute("Local")] private UISlicedSprite[] mCardPropSprite = new UISlicedSprite[BattleSys.FightCardNum * 2];
	[ReadOnlyAttribute("Local")] private UILabel[] mLDamage = new UILabel[2];
	[ReadOnlyAttribute("Local")] private UILabel[] mLHp = new UILabel[2];
	/// <summary>
	/// Per-side marker sprite placed under the active card's head icon. It is hidden when that card
	/// dies.
	/// </summary>
	[ReadOnlyAttribute("Local")] private UISprite[] mSHead = new UISprite[2];
	[ReadOnlyAttribute("Local")] private UIPanel[] mPDamage = new UIPanel[2];
	[ReadOnlyAttribute("Local")] private UILabel[] mLBuff = new UILabel[2];
	/// <summary>
	/// Holds Panel1 to Panel7 at indexes 0 to 6. Index 5 (Panel6) holds the touch layer and the end
	/// and replay buttons, and index 6 (Panel7) holds the loading portraits.
	/// </summary>
	[ReadOnlyAttribute("Local")] private UIPanel[] mPanels = new UIPanel[7];
	/// <summary>
	/// Damage-number fonts indexed by GetPropertyCounter's result: [0] is the damage label's own
	/// font, and [1] and [2] are taken from the ArtFont5 and ArtFont6 labels.
	/// </summary>
	[ReadOnlyAttribute("Local")] private UIFont[] mFont = new UIFont[3];
	/// <summary>
	/// Hit-effect anchors, 0 and 1 on the left and 2 and 3 on the right. SetRandomEffPos or the
	/// counter-attack phases reposition them for each hit.
	/// </summary>
	[ReadOnlyAttribute("Local")] private EffectPos[] mEPEff = new EffectPos[4];
	

	/// <summary>
	/// Per-slot card state (ID, NowHp, MaxHp, Rank) passed by ref to every BattleSys.GetData call;
	/// empty slots have ID 0. HP bars and labels read NowHp/MaxHp from here, so they follow the
	/// most recently loaded step.
	/// </summary>
	[ReadOnlyAttribute("Local")] private BattleSys.TAllCardData mCardData = new BattleSys.TAllCardData(true);
	/// <summary>
	/// Current step record: kind plus generic byte, ushort and uint fields whose meaning depends on
	/// kind. For Attack, byte1 is the moving card's slot, byte2 the target slot, byte3 the attack
	/// result, uint1 the damage and uint2 the target's HP afterwards.
	/// </summary>
	[ReadOnlyAttribute("Local")] private BattleSys.TBattleStepData mStepData = new BattleSys.TBattleStepData(true);
	/// <summary>
	/// Screen-level effect anchors: [0] in Panel3 (intro, cast and tag effects), [1] in Panel2.5
	/// (skill and time-out effects), [2] and [3] in the damage panels, [4] in Panel6 (outcome
	/// effect).
	/// </summary>
	[ReadOnlyAttribute("Local")] private EffectPos[] mEffPos = new EffectPos[5];
	/// <summary>
	/// Helper card id per side, found by SetHCardData in the AddHelp steps before the first action.
	/// A value of 0 means none, and DoNextStep then skips that side's helper states.
	/// </summary>
	[ReadOnlyAttribute("Local")] private ushort[] mHCardId = new ushort[2];
	/// <summary>
	/// Re-battle card id per side from the ReBattleHelp steps, handled the same way in states 5–10.
	/// </summary>
	[ReadOnlyAttribute("Local")] private ushort[] mReBattleCardId = new ushort[2];
	/// <summary>
	/// 1-based slot of each side's active card: [0] lies in 1..FightCardNum and [1] above
	/// FightCardNum. Arrays are always indexed with mFighterIdx[x]-1.
	/// </summary>
	[ReadOnlyAttribute("Local")] private byte[] mFighterIdx = new byte[2];
	/// <summary>
	/// [0] counts the living own cards. After GetNextFighterIdx(2), [1] holds FightCardNum plus the
	/// number of living enemy cards, which is why the checks compare it with FightCardNum rather
	/// than with 0.
	/// </summary>
	[ReadOnlyAttribute("Local")] private byte[] mFighterNum = new byte[2];
	[ReadOnlyAttribute("Panel7")] private UITexture[] mTLoadingRole = new UITexture[2];
    [ReadOnlyAttribute("Panel7")] private UILabel[] mLoadingName = new UILabel[2];
    /// <summary>
    /// Background ids that PvP-type battles pick from at random in SetDefaultSetting. The index is
    /// mRandomSeed.Next(ushort.MaxValue) modulo the array length.
    /// </summary>
    private static readonly int[] BGPIC_ID = new int[] {
        2, 6, 12, 13, 15, 24, 39, 41, 50, 54, 58, 64, 72, 76, 79, 82, 1006
    };

    /// <summary>
    /// Property badge sprite names, indexed directly by cardProperty in SetDefaultSetting, so a
    /// property must lie between 0 and 5.
    /// </summary>
    private static readonly string[] PROP_SPRITE_NAME = new string[] {
								"C1UI_161s", "C1UI_161as", "C1UI_161bs", "C1UI_161cs", "C1UI_161ds", "C1UI_161es"};
	/// <summary>
	/// Phase of the current combo for SetComboBuff: 0 shows the name, 1 the first effect and 2 the
	/// second. mComboIdx moves to the next combo only when a call leaves mComboKind back at 0.
	/// </summary>
	[ReadOnlyAttribute("Local")] private int mComboKind;
	[ReadOnlyAttribute("Local")] private int mComboIdx;
	/// <summary>
	/// Cover image per slot that SetComboHintCover lights for cards in a combo: indexes 0–4 are on
	/// the left and 5–9 on the right.
	/// </summary>
	[ReadOnlyAttribute("Panel4_C")] private GameObject[] mImgComboHintAy = new GameObject[BattleSys.FightCardNum * 2];

	#region //SkipBattle
	/// <summary>
	/// Skip button handler that jumps straight to the outcome. CancelInvoke stops every pending
	/// Invoke chain, panels 0–4 stay on while 5 and 6 go off, and all effects end. mBattleStep 19
	/// then makes DoNextStep show the result of the step BattleSys returns for index
	/// ushort.MaxValue.
	/// </summary>
	public void SkipBattle(){
		LoadingEff.LoadingStart(null);
		CancelInvoke();
		for(int i=0;i<7;i++){
			GameObjectUtil.SetGobjActive(mPanels[i].gameObject,i<5);
		}
		for(int i=0;i<5;i++){
			mEffPos[i].EndEff();
		}
		for(int i=0;i<BattleSys.FightCardNum*2;i++){
			mEPCards[i].EndEff();		
		}
		for(int i=0;i<4;i++){
			mEPEff[i].EndEff();		
		}
		mBattleStep=19;
		BattleSys.GetData(ushort.MaxValue,ref mStepData,ref mCardData);
		LoadingEff.LoadingEnd(null);
		DoNextStep();
	}
	#endregion

	#region //ReplayBattle
	/// <summary>
	/// Replay button handler; it hides the outcome effect and the touch layer. With skipping on, it
	/// turns skipping off and calls BattleSys.LoadData. Otherwise it shows the loading effect and
	/// reruns SetDefaultSetting(true), which resets the field but keeps the current background.
	/// </summary>
	private void ReplayBattle(){
		mEffPos[4].EndEff();
		GameObjectUtil.SetGobjActive(mGTouch,false);
		if(mIsSkipBattle){
			mIsSkipBattle=false;
			BattleSys.LoadData();
		}else{
			LoadingEff.LoadingStart(null);
			CoroutineManager.StartCoroutineEx(SetDefaultSetting(true));
		}
	}
	#endregion

	#region //CloseUI
	//Call UI 004_explore

	private void CloseUI(){
		// Hides this screen and returns control to the first caller screen found, checked in this
		// order: explore (which receives the outcome in mStepData.byte1), boss challenge, boss
		// explore, PvP, cheer PvP and PK ranking act. The singleton is destroyed afterwards
		// whichever branch ran.
		Show(false);
		if(MonoSingleton<UI004_Explore>.IsExist){
			MonoSingleton<UI004_Explore>.Inst.EndBattle(mStepData.byte1);
		}
		else if(BattleSys.BattleKind==(byte)BattleSys.battle_kind.BattleKindBossChallenge
		&& MonoSingleton<UI023_BossChallenge>.IsExist){
			MonoSingleton<UI023_BossChallenge>.Inst.Show(true);		
		}
		else if(MonoSingleton<UI023_BossExplore>.IsExist){
			MonoSingleton<UI023_BossExplore>.Inst.EndBattle(mStepData.byte1,BattleSys.BattleKind);		
		}
		else if(BattleSys.BattleKind==(byte)BattleSys.battle_kind.BattleKindPVP
		&& MonoSingleton<UI023_PK>.IsExist){
			MonoSingleton<UI023_PK>.Inst.Show(true);		
		}
		else if(BattleSys.BattleKind==(byte)BattleSys.battle_kind.BattleKindCheerPVP
		&& MonoSingleton<UI025_CheerPK>.IsExist){
			MonoSingleton<UI025_CheerPK>.Inst.Show(true);		
		}else if(BattleSys.BattleKind==(byte)BattleSys.battle_kind.BattleKindPkAct
		&& MonoSingleton<UI023_PKRankAct>.IsExist){
			MonoSingleton<UI023_PKRankAct>.Inst.Show(true);
		}
		MonoSingleton<UI005_Battle>.DestroyInst();
	}

	//Call UI023_PK
	public void  CloseUI1(){
		// Close path that EndBattle uses for PvP and PK ranking act results. It shows the caller
		// screen again before hiding this one, then clears the loading effect and destroys the
		// singleton.
		if(BattleSys.BattleKind==(byte)BattleSys.battle_kind.BattleKindPVP
		&& MonoSingleton<UI023_PK>.IsExist){
			MonoSingleton<UI023_PK>.Inst.Show(true);		
		}else if(BattleSys.BattleKind==(byte)BattleSys.battle_kind.BattleKindPkAct
		&& MonoSingleton<UI023_PKRankAct>.IsExist){
			MonoSingleton<UI023_PKRankAct>.Inst.Show(true);		
		}
		Show(false);
		LoadingEff.LoadingClear(null);
		MonoSingleton<UI005_Battle>.DestroyInst();
	}
	#endregion
	#region //SetEndUI
	
	/// <summary>
	/// Reached on a normal win. With rewards, each one is registered with UI022_Reward and CloseUI
	/// becomes the dialog's callback; with none, CloseUI runs at once.
	/// </summary>
	private void SetEndUI(){
		GameObjectUtil.SetGobjActive(mGTouch,false);
		GameObjectUtil.SetGobjActive(mGReplay,false);
		mEffPos[4].EndEff();
		//啟動22UI並設定獎勵物品種類
		int icount=0;
		icount=BattleSys.Reward.Count;
		if(icount>0){
			// Set before the dialog opens, so EndBattle does nothing from here on.
			mIsSetRewardUI=true;
			for(int i=0;i<BattleSys.Reward.Count;i++){
				// Each reward passes its kind plus the id and count read from rewardPraAy at the
				// IDX_ID and IDX_NUM positions.
				UI022_Reward.SetReward(BattleSys.Reward[i].rewardKind,BattleSys.Reward[i].rewardPraAy[(int)UI022_Reward.REWARD_NPC_PRA.IDX_ID],BattleSys.Reward[i].rewardPraAy[(int)UI022_Reward.REWARD_NPC_PRA.IDX_NUM]);
				if(BattleSys.Reward[i].rewardKind==(int)UI022_Reward.REWARD_KIND.REWARD_NPC){
					//獲得同伴時拿掉角色卡片
					GCardSys.GetCard((ushort)BattleSys.Reward[i].rewardPraAy[(int)UI022_Reward.REWARD_NPC_PRA.IDX_ID],(ushort)UI022_Reward.CARD_TYPE.TYPE_CHARACTER);
				}
			}
			UI022_Reward.SetCallBack(CloseUI);
			UI022_Reward.OpenReward();
		}else{
			CloseUI();
		}

	}
	#endregion
	#region //SetRandomEffPos
	/// <summary>
	/// Gives each side's pair of hit anchors one shared random position within -60..59 of its
	/// default on x and y, since int Random.Range excludes the maximum. For example, the left
	/// default (-188, 29) with offsets 10 and -20 gives (-178, 9, -40).
	/// </summary>
	private void SetRandomEffPos(){
		Vector3 temp=new Vector3(0,0,0);
		temp.x=mDefaultEffpos[0].x+Random.Range(-60,60);
		temp.y=mDefaultEffpos[0].y+Random.Range(-60,60);
		temp.z=mDefaultEffpos[0].z;
		mEPEff[0].transform.localPosition=temp;
		mEPEff[1].transform.localPosition=temp;
		
		temp.x=mDefaultEffpos[1].x+Random.Range(-60,60);
		temp.y=mDefaultEffpos[1].y+Random.Range(-60,60);
		temp.z=mDefaultEffpos[1].z;
		mEPEff[2].transform.localPosition=temp;
		mEPEff[3].transform.localPosition=temp;
	}
	#endregion
	
	#region //DoNextStep
	/// <summary>
	/// Intro and playback state machine keyed on mBattleStep. Each state plays its animation, sets
	/// the next state, and either recurses at once or reschedules itself with Invoke after the
	/// effect's duration. Invoke resolves methods by their string name, so renaming DoNextStep,
	/// DoBattleStep, DoBattleStepEff or EndUnionBuff breaks the chain without a compile error.
	/// </summary>
	private void DoNextStep(){
		switch(mBattleStep){
		case 0:
			//play start eff
			float t=mEffPos[0].PlayEff(GetEffNum(14,1));
			// Without friend help, the friend-card states 1–4 are skipped.
			if(mIsFriendHelp){
				mBattleStep++;
			}else{
				mBattleStep=5;
			}
			// The wait is a fixed 2.5 s, whatever duration the start effect returned in t.
			Invoke("DoNextStep",2.5f);
			break;
		case 1:
			mEffPos[0].PlayEff(GetEffNum(15,1));
			GameObjectUtil.SetGobjActive(mGFriendPanel.gameObject,true);
			mTFriendCard.alpha=0;
			// The card fades in while travelling from x 0 to 654 in 0.48 s, and the panel takes
			// 1.6 s to slide from -800 to -580. The next state fires after the card's 0.48 s.
			HOTween.To(mTFriendCard,0.48f,new TweenParms().Prop("alpha",1f));
			HOTween.To(mGFriendPanel.transform,1.6f,new TweenParms().Prop("localPosition",mFCardsPos[1]));
			t=0.48f;
			HOTween.To(mTFriendCard.transform,t,new TweenParms().Prop("localPosition",mFCardsPos[3]));
			mBattleStep++;
			Invoke("DoNextStep",t);
			break;
		case 2:
			// Holds the card in place for 0.64 s before it fades out and exits toward x 1380.
			t=0.64f;
			mBattleStep++;
			Invoke("DoNextStep",t);
			break;
		case 3:
			t=0.48f;
			HOTween.To(mTFriendCard,0.48f,new TweenParms().Prop("alpha",0));
			HOTween.To(mTFriendCard.transform,t,new TweenParms().Prop("localPosition",mFCardsPos[4]));
			mBattleStep++;
			Invoke("DoNextStep",t);
			break;
		case 4:
			// SetBuffEff returns the duration of the effect it played, or 0 when the card's mark
			// matches no effect group, and that duration becomes the wait.
			t=SetBuffEff(0,mFriendCardId);
			mBattleStep++;
			Invoke("DoNextStep",t);
			break;
		case 5:
			// Card id 0 makes SetBuffEff only hide that side's buff label and reset its alpha,
			// which clears what the previous state showed.
			SetBuffEff(0,0);
			// Each helper block (5–7, 8–10, 11–13, 14–16) slides the side's card in to x ±200 over
			// 0.5 s and waits for the tag effect. It then slides the card back over mOneHitTime
			// and shows its buff. A zero id jumps straight to the next block.
			if(mReBattleCardId[0]!=0){
				GameObjectUtil.SetGobjActive(mGHCard[0],true);
				t=mEffPos[0].PlayEff(GetEffNum(16,1));
				GCardSys.SetCard(mGHCard[0],mReBattleCardId[0]);
				HOTween.To(mGHCard[0].transform,0.5f,new TweenParms().Prop("localPosition",mTargetHCardsPos[0]));
				mBattleStep++;
				Invoke("DoNextStep",t);
			}else{//next
				mBattleStep=8;
				DoNextStep();
			}
			break;
		case 6:
			HOTween.To(mGHCard[0].transform,mOneHitTime,new TweenParms().Prop("localPosition",mDefaultHCardsPos[0]));
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		case 7:
			t=SetBuffEff(0,mReBattleCardId[0]);
			mBattleStep++;
			Invoke("DoNextStep",t);

			break;
		case 8:
			SetBuffEff(0,0);
			SetBuffEff(1,0);
			if(mReBattleCardId[1]!=0){
				GameObjectUtil.SetGobjActive(mGHCard[1],true);
				t=mEffPos[0].PlayEff(GetEffNum(16,2));
				GCardSys.SetCard(mGHCard[1],mReBattleCardId[1]);
				HOTween.To(mGHCard[1].transform,0.5f,new TweenParms().Prop("localPosition",mTargetHCardsPos[1]));
				mBattleStep++;
				Invoke("DoNextStep",t);
			}else{//next
				mBattleStep=11;
				DoNextStep();
			}
			break;
		case 9:
			HOTween.To(mGHCard[1].transform,mOneHitTime,new TweenParms().Prop("localPosition",mDefaultHCardsPos[1]));
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		case 10:
			t=SetBuffEff(1,mReBattleCardId[1]);
			mBattleStep++;
			Invoke("DoNextStep",t);
			break;
		case 11:
			SetBuffEff(0,0);
			if(mHCardId[0]!=0){
				GameObjectUtil.SetGobjActive(mGHCard[0],true);
				t=mEffPos[0].PlayEff(GetEffNum(16,1));
				GCardSys.SetCard(mGHCard[0],mHCardId[0]);
				HOTween.To(mGHCard[0].transform,0.5f,new TweenParms().Prop("localPosition",mTargetHCardsPos[0]));
				mBattleStep++;
				Invoke("DoNextStep",t);
			}else{//next
				mBattleStep=14;
				DoNextStep();
			}
			break;
		case 12:
			HOTween.To(mGHCard[0].transform,mOneHitTime,new TweenParms().Prop("localPosition",mDefaultHCardsPos[0]));
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		case 13:
			t=SetBuffEff(0,mHCardId[0]);
			mBattleStep++;
			Invoke("DoNextStep",t);
			break;
		case 14:
			SetBuffEff(0,0);
			SetBuffEff(1,0);
			if(mHCardId[1]!=0){
				GameObjectUtil.SetGobjActive(mGHCard[1],true);
				t=mEffPos[0].PlayEff(GetEffNum(16,2));
				GCardSys.SetCard(mGHCard[1],mHCardId[1]);
				HOTween.To(mGHCard[1].transform,0.5f,new TweenParms().Prop("localPosition",mTargetHCardsPos[1]));
				mBattleStep++;
				Invoke("DoNextStep",t);
			}
			else{//next
				// Without an enemy helper card the intro continues with the combo display at state
				// 20, the same state that 16 leads to.
				mBattleStep=20;
				DoNextStep();
			}
			break;
		case 15:
			HOTween.To(mGHCard[1].transform,mOneHitTime,new TweenParms().Prop("localPosition",mDefaultHCardsPos[1]));
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		case 16:
			t=SetBuffEff(1,mHCardId[1]);
			mBattleStep=20;
			Invoke("DoNextStep",t);
			break;
		case 17:
			SetBuffEff(0,0);
			SetBuffEff(1,0);
			// Places each side's marker under its active card's head icon at y -160. mFighterIdx
			// is 1-based, hence the -1.
			mSHead[0].transform.localPosition=mTRoleHead[mFighterIdx[0]-1].transform.localPosition;
			TransformUtil.SetLocalPositionY(mSHead[0].transform,-160);
			mSHead[1].transform.localPosition=mTRoleHead[mFighterIdx[1]-1].transform.localPosition;
			TransformUtil.SetLocalPositionY(mSHead[1].transform,-160);
			for(int i=0;i<2;i++){
				GameObjectUtil.SetGobjActive(mSHead[i].gameObject,true);
				GameObjectUtil.SetGobjActive(mPDamage[i].gameObject,false);
			}
			mPDamage[0].transform.localPosition=mDefaultLDamPos[0];
			mPDamage[1].transform.localPosition=mDefaultLDamPos[1];
			mBattleStep++;
			// Recurses straight into state 18 to start the battle steps.
			DoNextStep();
			break;
		case 18:
			// State 18 is entered only once, from 17. After that, each finished step increments
			// mStep and calls DoBattleStep itself until a result step moves mBattleStep to 19. If
			// GetData reports failure, nothing is scheduled.
			mStep++;
			if(BattleSys.GetData(mStep, ref mStepData, ref mCardData)){
				DoBattleStep();					
			}			
			break;
		case 19:
			// Of panels 1–5, only mPanels[5] (Panel6, with the touch layer and buttons) stays on.
			// The background panel 0 and the loading panel 6 are left as they are.
			for(int i=1;i<6;i++){
				GameObjectUtil.SetGobjActive(mPanels[i].gameObject,(i==5));
			}
			GameObjectUtil.SetGobjActive(mGTouch,true);
			t=0;
			// byte1 of the result step picks the outcome effect (GetEffNum kind 17): 1 is an own
			// win, 2 an enemy win and 0 a draw. The machine stops here, and the buttons take over.
			t= mEffPos[4].PlayEff(GetEffNum(17,mStepData.byte1));
			
			break;
		case 20:
			SetBuffEff(0,0);
			SetBuffEff(1,0);
			// An empty own combo list goes straight to the enemy list at state 22, with the combo
			// counters reset.
			if(BattleSys.mSelfCmoboList.Count ==0)//no combo
			{
				mBattleStep=22; 
				mComboIdx=0;
				mComboKind=0;
				DoNextStep();
			}
			else
			{
				mBattleStep=21;
				// Plays a point effect on the own active card first, then shows the combos in
				// state 21 after that effect's duration.
				t=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(19,1));
				Invoke("DoNextStep",t);
			}			
			break;
		case 21:
			SetBuffEff(0,0);
			SetBuffEff(1,0);
			// Each pass shows one phase of the current combo, and mComboIdx advances only when
			// SetComboBuff resets mComboKind to 0. For example, a combo with two effects takes
			// three passes (name, effect 1, effect 2), each waiting for its effect's duration.
			if(BattleSys.mSelfCmoboList.Count == 0 ||mComboIdx >=BattleSys.mSelfCmoboList.Count)//show combo terminal
			{
				mBattleStep=22; 
				mComboIdx=0;
				mComboKind=0;
				// Resets the counters so the enemy list starts at its first combo, and clears the
				// hint covers.
				SetComboHintCover(0,0);
				DoNextStep();
			}
			else{
				t=SetComboBuff(BattleSys.mSelfCmoboList[mComboIdx],mComboKind,0);
				if(mComboKind==0){
					mComboIdx++; 
				}
				Invoke("DoNextStep",t);
			}
			break;
		case 22:
			SetBuffEff(0,0);
			SetBuffEff(1,0);
			// After the enemy combos, or if there are none, the intro ends at state 17 with the
			// fighter markers.
			if(BattleSys.mEnemyComboList.Count ==0)//no combo
			{mBattleStep=17; 
				SetComboHintCover(0,0);
				DoNextStep();
			}
			else
			{
				mBattleStep=23;
				t=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(19,1));
				Invoke("DoNextStep",t);
			}			
			break;
		case 23:
			SetBuffEff(0,0);
			SetBuffEff(1,0);
			if(BattleSys.mEnemyComboList.Count ==0 || mComboIdx >=BattleSys.mEnemyComboList.Count)//no combo
			{
				mBattleStep=17; 
				SetComboHintCover(0,0);
				DoNextStep();
			}
			else
			{
				// whoCombo 1 places the labels, effects and covers on the enemy side.
				t=SetComboBuff(BattleSys.mEnemyComboList[mComboIdx],mComboKind,1);
				if(mComboKind==0){
					mComboIdx++; 
				}
				Invoke("DoNextStep",t);
			}			
			break;

		}
	}
	#endregion
	#region //DoBattleStep
	/// <summary>
	/// Dispatches the step in mStepData by kind. Phased kinds reset their counter to 0 and enter
	/// DoBattleStepEff. Result kinds raise mBattleStep from 18 to 19 and reach the outcome after
	/// mOneHitTime.
	/// </summary>
	private void DoBattleStep(){
		switch(mStepData.kind){
		case (byte)BattleSys.battle_kind.BattleKindGetRival:
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		case (byte)BattleSys.battle_kind.BattleKindAttack:
			mAtkEffStep=0;
			// The round counter drops only when byte1 is the own active card, so it counts own
			// actions.
			if(mStepData.byte1==mFighterIdx[0]){
				mNowRoundNum--;
				mLRoundNum.text=mNowRoundNum.ToString();
			}
			DoBattleStepEff();			
			break;
		case (byte)BattleSys.battle_kind.BattleKindUseSkill:
			mAtkSkillStep=0;
			if(mStepData.byte1==mFighterIdx[0]){
				mNowRoundNum--;
				mLRoundNum.text=mNowRoundNum.ToString();
			}
			DoBattleStepEff();
			break;
		case (byte)BattleSys.battle_kind.BattleKindUseSkillMiss:
			mAtkSkillStep=0;
			mAtkEffStep=0;
			DoBattleStepEff();
			break;
		case (byte)BattleSys.battle_kind.BattleKindAttackMiss:
			mAtkEffStep=0;
			DoBattleStepEff();
			break;
		case (byte)BattleSys.battle_kind.BattleKindChangeHp:
			DoBattleStepEff();
			break;
		case (byte)BattleSys.battle_kind.BattleKindKill:
			DoBattleStepEff();
			break;
		case (byte)BattleSys.battle_kind.BattleKindTimeOut:
			mAtkSkillStep=0;
			DoBattleStepEff();
			break;
		case (byte)BattleSys.battle_kind.BattleKindPkResult:
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		case (byte)BattleSys.battle_kind.BattleKindTimeOutMiss:
			mAtkEffStep=0;
			DoBattleStepEff();
			break;
		case (byte)BattleSys.battle_kind.BattleKindCheerPkResult:
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		// Nothing is loaded or scheduled for these kinds.
		case (byte)BattleSys.battle_kind.BattleKindShowTeam:
		case (byte)BattleSys.battle_kind.BattleKindShowUnionSkill:
			break;
		case (byte)BattleSys.battle_kind.BattleKindUnionEff:
			// A further UnionEff step for the same fighter goes straight to DoBattleStepEff. The
			// first one for a new fighter plays effect kind 18 and continues after that effect's
			// duration.
			if(mTempFighterIdx==mStepData.byte1){
				DoBattleStepEff();	
			}else{
				Invoke("DoBattleStepEff",mEffPos[0].PlayEff(GetEffNum(18,1)));
			}
			break;
		case (byte)BattleSys.battle_kind.BattleKindGvGResult:
		case (byte)BattleSys.battle_kind.BattleKindPkActResult:
			mBattleStep++;
			Invoke("DoNextStep",mOneHitTime);
			break;
		default:
			// Kinds not listed here, such as the AddHelp, FriendHelp and ReBattleHelp steps the
			// intro already showed, are skipped: the next step is loaded and dispatched at once,
			// with no delay.
			mStep++;
			BattleSys.GetData(mStep, ref mStepData, ref mCardData);
			DoBattleStep();
			break;
		}
	}
	#endregion

	/// <summary>
	/// Jolts the whole screen with four yoyo loops of 0.06 s toward (-30, -30). An even loop count
	/// with Yoyo ends back at the start position, and z is forced to 0.
	/// </summary>
	private void Shake(){
		HOTween.To(transform,0.06f,new TweenParms().Prop("localPosition",new Vector3(transform.localPosition.x-30,transform.localPosition.y-30,0)).Loops(4,LoopType.Yoyo));
	}

	#region //DoBattleStepEff
	/// <summary>
	/// Plays one phase of the current step and arranges the next. Phased kinds advance mAtkEffStep
	/// or mAtkSkillStep and re-enter through Invoke or a tween's OnComplete, and the last phase
	/// increments mStep, loads that step and calls DoBattleStep. Slot numbers are 1-based, and
	/// slots above FightCardNum are enemy cards, which decides left or right for every effect,
	/// label and bar.
	/// </summary>
	private void DoBattleStepEff(){
		float timer;
		float tempTime=0;
		Vector3 pos;
		double temphp,tempMaxhp;
		byte times=0;  

		switch(mStepData.kind){
		case (byte)BattleSys.battle_kind.BattleKindAttack:
			switch(mAtkEffStep){
			case 0:
				// Counter-attack path (phases 0, 2, 3 …). The moving card rushes 800 past the own
				// centre spot when the target is an enemy, for example from x -250 to 550. The
				// small attack effect plays at the target's spot.
				if(mStepData.byte3==(byte)BattleSys.attack_result.ATKTargetRespond){//counter
					if(mStepData.byte2>BattleSys.FightCardNum){
						pos=new Vector3(mFightCardsPos[0].x+800,mFightCardsPos[0].y,mFightCardsPos[0].z-40);
						mEPEff[2].transform.localPosition=mFightCardsPos[1];
						mEPEff[2].PlayEff(GetEffNum(1,2));
					}else{
						pos=new Vector3(mFightCardsPos[1].x-800,mFightCardsPos[1].y,mFightCardsPos[1].z-40);
						mEPEff[0].transform.localPosition=new Vector3(-250,0,0);
						mEPEff[0].PlayEff(GetEffNum(1,1));
					}
					mAtkEffStep=2;
					HOTween.To(mPCard[mStepData.byte1-1].transform,0.2f,new TweenParms().Prop("localPosition",pos).OnComplete(DoBattleStepEff));
				}else{
					// Normal path (phases 0, 1, 3 …). The card lunges toward the centre by a
					// random 150–399 units, since int Random.Range excludes 400. For example, a
					// mod of 200 takes the own card from x -250 to -50 in 0.08 s.
					float mod=Random.Range(150,400);
					if(mStepData.byte1<=BattleSys.FightCardNum){					
						pos =new Vector3(mFightCardsPos[0].x+mod,mFightCardsPos[0].y,mFightCardsPos[0].z-20);
					}else{					
						pos =new Vector3(mFightCardsPos[1].x-mod,mFightCardsPos[1].y,mFightCardsPos[1].z-20);					
					}
					mAtkEffStep=1;
					HOTween.To(mPCard[mStepData.byte1-1].transform,0.08f,new TweenParms().Prop("localPosition",pos).OnComplete(DoBattleStepEff));
				}
				break;
			case 2:
				//eff
				if(mStepData.byte2>BattleSys.FightCardNum){					
					// After rushing through, the card snaps to 500 outside its own centre spot (x
					// -750 on the left) and slides back in over 0.2 s.
					pos=new Vector3(mFightCardsPos[0].x-500,mFightCardsPos[0].y,mFightCardsPos[0].z);
					mPCard[mStepData.byte1-1].transform.localPosition=pos;
					HOTween.To(mPCard[mStepData.byte1-1].transform,0.2f,new TweenParms().Prop("localPosition",mFightCardsPos[0]));
				}else{
					pos=new Vector3(mFightCardsPos[1].x+500,mFightCardsPos[1].y,mFightCardsPos[1].z);
					mPCard[mStepData.byte1-1].transform.localPosition=pos;
					HOTween.To(mPCard[mStepData.byte1-1].transform,0.2f,new TweenParms().Prop("localPosition",mFightCardsPos[1]));
				}				
				// uint2 is the target's HP after the hit and uint1 the damage; MaxHp comes from
				// the target slot byte2.
				temphp=mStepData.uint2;
				tempMaxhp=mCardData.AllCardData[mStepData.byte2-1].MaxHp;

				// The hit count drawn here only gates the continuation in this counter phase (it
				// is at least 1). Phase 1 also uses it to choose the crit effect.
				GetRandomDamageTimes(ref tempTime,ref times);
				if(mStepData.byte3 != (byte)BattleSys.attack_result.ATKTargetEscape)
				{
					// The range check keeps byte2-1 inside mSHp. The bar is the HP ratio, for
					// example 300 of 1200 gives 0.25.
					if((mStepData.byte2>0) && (mStepData.byte2 <= BattleSys.FightCardNum*2))
					{
						mSHp[mStepData.byte2-1].fillAmount=(float)(temphp/tempMaxhp);
					}
					if(mStepData.byte2>BattleSys.FightCardNum){
						mEPEff[3].transform.localPosition=mFightCardsPos[1];
						mEPEff[3].PlayEff(GetEffNum(2,2));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.05f,new TweenParms().Prop("localPosition",new Vector3(mTCard[mStepData.byte2-1].transform.localPosition.x-30,mTCard[mStepData.byte2-1].transform.localPosition.y-30,0)).Loops(4,LoopType.Yoyo));
						
						// showkind 1 grows the number to 170 in 0.6 of its time. ChangeHp(2)
						// tweens the enemy's large bar from mCardData, not from uint2.
						SetDamageText(1,mStepData.uint1,times,tempTime,1);
						mLHp[1].text=temphp.ToString();
						ChangeHp(2);
					}else{
						mEPEff[1].transform.localPosition=mFightCardsPos[0];
						mEPEff[1].PlayEff(GetEffNum(2,1));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.05f,
						new TweenParms().Prop("localPosition",
						new Vector3(mTCard[mStepData.byte2-1].transform.localPosition.x-30,
						mTCard[mStepData.byte2-1].transform.localPosition.y-30,0)).Loops(4,LoopType.Yoyo));
						SetDamageText(0,mStepData.uint1,times,tempTime,1);
						mLHp[0].text=temphp.ToString();
						ChangeHp(1);
					}
					SetCardState(ref mTCard[mStepData.byte2-1],(byte)(CARD_STATE.Red));
				}else{
					 // Escape: times becomes 1 so the continuation below still runs. The target
					 // bounces to scale 410 and 300 units outward and back (two yoyo loops) while
					 // MISS shows.
					 times=1;
					if(mStepData.byte2>BattleSys.FightCardNum){//Escape
						mEPCards[mStepData.byte2-1].PlayEff(GetEffNum(3,2));
						SetDamageText(1,0,times,mOneHitTime,0);
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localScale",new Vector3(410,410,0)).Loops(2,LoopType.Yoyo));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localPosition",new Vector3(mTCard[mStepData.byte2-1].transform.localPosition.x+300,mTCard[mStepData.byte2-1].transform.localPosition.y,0)).Loops(2,LoopType.Yoyo));
					}else{
						mEPCards[mStepData.byte2-1].PlayEff(GetEffNum(3,1));
						SetDamageText(0,0,times,mOneHitTime,0);
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localScale",new Vector3(410,410,0)).Loops(2,LoopType.Yoyo));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localPosition",new Vector3(mTCard[mStepData.byte2-1].transform.localPosition.x-300,mTCard[mStepData.byte2-1].transform.localPosition.y,0)).Loops(2,LoopType.Yoyo));
					}
				}
				// times is at least 1 on every path, so phase 3 always follows: 0.8 s after a
				// counter, or mOneHitTime after a normal hit.
				if(times>0){

					mAtkEffStep=3;
					Invoke("DoBattleStepEff",0.8f);

				}
				break;
			// The card returns to its spot in 0.05 s while the hit effects fire at the randomized
			// anchors. The crit effect variant follows the random hit count of 1, 3 or 5.
			case 1://move back
				if(mStepData.byte1<=BattleSys.FightCardNum){					
					pos=new Vector3(mFightCardsPos[0].x,mFightCardsPos[0].y,mFightCardsPos[0].z);
				}else{					
					pos=new Vector3(mFightCardsPos[1].x,mFightCardsPos[1].y,mFightCardsPos[1].z);
				}
				HOTween.To(mPCard[mStepData.byte1-1].transform,0.05f,new TweenParms().Prop("localPosition",pos));

				temphp=mStepData.uint2;
				tempMaxhp=mCardData.AllCardData[mStepData.byte2-1].MaxHp;

				//attack eff
				SetRandomEffPos();
				GetRandomDamageTimes(ref tempTime,ref times);
				if(mStepData.byte3!=(byte)BattleSys.attack_result.ATKTargetEscape){
					if((mStepData.byte2>0)&&(mStepData.byte2<=BattleSys.FightCardNum*2)){
						mSHp[mStepData.byte2-1].fillAmount=(float)(temphp/tempMaxhp);
					}
					if(mStepData.byte2>BattleSys.FightCardNum){
						switch(times){
						case 1:
							mEPEff[2].PlayEff(GetEffNum(4,2));
							break;
						case 3:
							mEPEff[2].PlayEff(GetEffNum(5,2));
							break;
						case 5:
							mEPEff[2].PlayEff(GetEffNum(6,2));
							break;
						}
						
						mEPEff[3].PlayEff(GetEffNum(2,2));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.05f,
						new TweenParms().Prop("localPosition",
						new Vector3(mTCard[mStepData.byte2-1].transform.localPosition.x-40,
						mTCard[mStepData.byte2-1].transform.localPosition.y-40,0)).Loops(4,LoopType.Yoyo));
						SetDamageText(1,mStepData.uint1,times,tempTime,0);
						mLHp[1].text=temphp.ToString();
						ChangeHp(2);
					}else{
						switch(times){
						case 1:
							mEPEff[0].PlayEff(GetEffNum(4,1));
							break;
						case 3:
							mEPEff[0].PlayEff(GetEffNum(5,1));
							break;
						case 5:
							mEPEff[0].PlayEff(GetEffNum(6,1));
							break;
						}
						mEPEff[1].PlayEff(GetEffNum(2,1));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.05f,
						new TweenParms().Prop("localPosition",new Vector3(
						mTCard[mStepData.byte2-1].transform.localPosition.x-40,
						mTCard[mStepData.byte2-1].transform.localPosition.y-40,0)).Loops(4,LoopType.Yoyo));
						SetDamageText(0,mStepData.uint1,times,tempTime,0);
						mLHp[0].text=temphp.ToString();
						ChangeHp(1);
					}
					SetCardState(ref mTCard[mStepData.byte2-1],(byte)(CARD_STATE.Red));					
				}else{
					times=1;
					if(mStepData.byte2>BattleSys.FightCardNum){
						mEPCards[mStepData.byte2-1].PlayEff(GetEffNum(3,2));
						SetDamageText(1,0,1,mOneHitTime,0);//img
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localScale",new Vector3(410,410,0)).Loops(2,LoopType.Yoyo));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localPosition",new Vector3(mTCard[mStepData.byte2-1].transform.localPosition.x+300,mTCard[mStepData.byte2-1].transform.localPosition.y,0)).Loops(2,LoopType.Yoyo));
					}else{
						mEPCards[mStepData.byte2-1].PlayEff(GetEffNum(3,1));
						SetDamageText(0,0,1,mOneHitTime,0);//img
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localScale",new Vector3(410,410,0)).Loops(2,LoopType.Yoyo));
						HOTween.To(mTCard[mStepData.byte2-1].transform,0.2f,new TweenParms().Prop("localPosition",new Vector3(mTCard[mStepData.byte2-1].transform.localPosition.x-300,mTCard[mStepData.byte2-1].transform.localPosition.y,0)).Loops(2,LoopType.Yoyo));
					}
				}
				if(times>0){
			
					mAtkEffStep=3;
					Invoke("DoBattleStepEff",mOneHitTime);

				}

				break;
			// Clears the red tint. A target left at 0 HP that did not escape goes through the
			// death phases 4–6; anything else goes straight to phase 7.
			case 3://card red
				SetCardState(ref mTCard[mStepData.byte2-1],(byte)(CARD_STATE.Normal));
				temphp=mStepData.uint2;

				if(mStepData.byte3!=(byte)BattleSys.attack_result.ATKTargetEscape && temphp==0){
					mAtkEffStep++;
					Invoke("DoBattleStepEff",mOneHitTime);
				}else{
					mAtkEffStep=7;
					Invoke("DoBattleStepEff",mOneHitTime);
				}
				break;
			case 4:
				// Death: the card turns gray and fades from alpha 1 to 0 over 1 s. The death
				// effect plays only if the target is a side's active card, and the round counter
				// restarts at mRoundMaxNum.
				SetCardState(ref mTCard[mStepData.byte2-1],(byte)(CARD_STATE.Gray));
				mTCard[mStepData.byte2-1].alpha=1;
				HOTween.To(mTCard[mStepData.byte2-1],1f,new TweenParms().Prop("alpha",0));
				//dead
				if(mFighterIdx[0]==mStepData.byte2){
					mEPCards[mStepData.byte2-1].PlayEff(GetEffNum(7,1));
				}else if(mFighterIdx[1]==mStepData.byte2){
					mEPCards[mStepData.byte2-1].PlayEff(GetEffNum(7,2));
				}

				mNowRoundNum=mRoundMaxNum;
				mLRoundNum.text=mNowRoundNum.ToString();
				mAtkEffStep++;
				Invoke("DoBattleStepEff",1.5f);
				break;
			case 5:
				// Hides the dead card. If it was an active card, its head icon turns gray and
				// GetNextFighterIdx picks the next living card below it, also updating
				// mFighterNum.
				SetCardState(ref mTCard[mStepData.byte2-1],(byte)(CARD_STATE.UnVisiable));
				for(int i=0;i<2;i++){
					GameObjectUtil.SetGobjActive(mPDamage[i].gameObject,false);
				}

				if(mFighterIdx[0]==mStepData.byte2){
					SetCardState(ref mTRoleHead[mStepData.byte2-1],(byte)(CARD_STATE.Gray));
					GameObjectUtil.SetGobjActive(mSHead[0].gameObject,false);
					GetNextFighterIdx(1);
				}else if(mFighterIdx[1]==mStepData.byte2){
					SetCardState(ref mTRoleHead[mStepData.byte2-1],(byte)(CARD_STATE.Gray));
					GameObjectUtil.SetGobjActive(mSHead[1].gameObject,false);
					GetNextFighterIdx(2);
				}

				// A replacement slides in (phase 6) only if the defeated side still has a living
				// card. An own attacker hitting an enemy needs mFighterNum[1] above FightCardNum;
				// an enemy attacker needs a target slot above 1 and mFighterNum[0] above 0.
				// Otherwise phase 7 finishes the step.
				if(((mStepData.byte1<=BattleSys.FightCardNum)&&(mStepData.byte2> BattleSys.FightCardNum)&&(mFighterNum[1]>BattleSys.FightCardNum))||
				   ((mStepData.byte1> BattleSys.FightCardNum)&&(mStepData.byte2>1)&&(mFighterNum[0]>0))){
					mAtkEffStep++;
				}else{
					mAtkEffStep=7;
				}
				Invoke("DoBattleStepEff",0.1f);
                break;
			case 6:
				
				// The counter advances first, so both the direct call made when the side has no
				// card left and the tween's OnComplete land in phase 7.
				mAtkEffStep++;
				if(mStepData.byte2<=BattleSys.FightCardNum){
					if(mFighterNum[0]==0){
						DoBattleStepEff();
						return;
					}
					// Shows the new active card's HP, moves the marker under its head icon, and
					// slides the card from its parking spot to the centre over 0.2 s.
					mLHp[0].text=mCardData.AllCardData[mFighterIdx[0]-1].NowHp.ToString();
					TransformUtil.SetLocalPositionX(mSHead[0].transform,mTRoleHead[mFighterIdx[0]-1].transform.localPosition.x);
					GameObjectUtil.SetGobjActive(mSHead[0].gameObject,true);
					HOTween.To(mPCard[mFighterIdx[0]-1].transform,0.2f,new TweenParms().Prop("localPosition",mFightCardsPos[0]).OnComplete(DoBattleStepEff));
					ChangeHp(1);
				}else{
					if(mFighterNum[1]==0){
						DoBattleStepEff();
						return;
					}
					mLHp[1].text=mCardData.AllCardData[mFighterIdx[1]-1].NowHp.ToString();
					TransformUtil.SetLocalPositionX(mSHead[1].transform,mTRoleHead[mFighterIdx[1]-1].transform.localPosition.x);
					GameObjectUtil.SetGobjActive(mSHead[1].gameObject,true);
					HOTween.To(mPCard[mFighterIdx[1]-1].transform,0.2f,new TweenParms().Prop("localPosition",mFightCardsPos[1]).OnComplete(DoBattleStepEff));
					ChangeHp(2);
				}
				break;
			case 7:
				// Normal restores the colour and alpha but leaves a card hidden in phase 5
				// inactive. The next step is then dispatched at once.
				SetCardState(ref mTCard[mStepData.byte2-1],(byte)(CARD_STATE.Normal));
				mStep++;
				BattleSys.GetData(mStep, ref mStepData, ref mCardData);
				DoBattleStep();
				break;
			}
			break;
		// HP change outside an attack: byte1 is the slot and uint1 its new HP. The small bar
		// always updates, but the HP label updates only for the side's active card. The large bar
		// is tweened from mCardData in either case.
		case (byte)BattleSys.battle_kind.BattleKindChangeHp:
			temphp=mStepData.uint1;
			tempMaxhp=mCardData.AllCardData[mStepData.byte1-1].MaxHp;
			if((mStepData.byte1>0)&&(mStepData.byte1<=BattleSys.FightCardNum*2)){
				mSHp[mStepData.byte1-1].fillAmount=(float)(temphp/tempMaxhp);
			}
			if(mStepData.byte1>BattleSys.FightCardNum){
				if(mStepData.byte1==mFighterIdx[1]){
					mLHp[1].text=temphp.ToString();
				}
				ChangeHp(2);
			}else{
				if(mStepData.byte1==mFighterIdx[0]){
					mLHp[0].text=temphp.ToString();
				}
				ChangeHp(1);
			}
			// The next step is loaded now and dispatched 0.2 s later.
			mStep++;
			BattleSys.GetData(mStep, ref mStepData, ref mCardData);
			Invoke("DoBattleStep",0.2f);
			break;
		// Only refreshes the active card's HP label from mCardData; the next step follows in 0.2
		// s.
		case (byte)BattleSys.battle_kind.BattleKindKill:
			temphp=mCardData.AllCardData[mStepData.byte1-1].NowHp;

			if(mStepData.byte1>BattleSys.FightCardNum){
				if(mStepData.byte1==mFighterIdx[1])
				{			
					mLHp[1].text=temphp.ToString();
				}
			}else{
				if(mStepData.byte1==mFighterIdx[0])
				{
					mLHp[0].text=temphp.ToString();
				}

			}
			mStep++;
			BattleSys.GetData(mStep, ref mStepData, ref mCardData);
			Invoke("DoBattleStep",0.2f);
			break;
		case (byte)BattleSys.battle_kind.BattleKindUseSkill:
			// Cast phases: 0 enlarges the card to 614; 1 plays the cast effect and slides the
			// skill-name banner to the centre over 1 s; 2 returns the banner and shrinks the card
			// to 512; 3 plays the skill effect and then the next step.
			for(int i=0;i<2;i++){
				GameObjectUtil.SetGobjActive(mPDamage[i].gameObject,false);
			}
			// Recorded for the replacement check in a following UseSkillMiss step.
			mUseSkillIdx=mStepData.byte1;
			tempTime=0;
			switch(mAtkSkillStep){
			case 0://skill scale
				mAtkSkillStep++;
				HOTween.To(mTCard[mStepData.byte1-1].transform,mOneHitTime,new TweenParms().Prop("localScale",new Vector3(614,614,0)).OnComplete(DoBattleStepEff));
				break;
			case 1://skill card---move!

				tempTime=mEffPos[0].PlayEff(GetEffNum(8,1));

				mAtkSkillStep++;
				if(mStepData.byte1<=BattleSys.FightCardNum){				
					 HOTween.To(mGSkill[0].transform,1f,new TweenParms().Prop("localPosition",new Vector3(0,0,0)));
					mLSkill[0].text=GCardSys.GetSkillName(mStepData.ushort1);
				}else{					
					 HOTween.To(mGSkill[1].transform,1f,new TweenParms().Prop("localPosition",new Vector3(0,0,0)));
					mLSkill[1].text=GCardSys.GetSkillName(mStepData.ushort1);
				}
				Invoke("DoBattleStepEff",1f);
				break;
			case 2://skill back
				if(mStepData.byte1<=BattleSys.FightCardNum){				
					 mGSkill[0].transform.localPosition=mDefaultGSkillPos[0];
					mLSkill[0].text="";
				}else{					
					mGSkill[1].transform.localPosition=mDefaultGSkillPos[1];
					mLSkill[1].text="";
				}
				HOTween.To(mTCard[mStepData.byte1-1].transform,0.2f,new TweenParms().Prop("localScale",new Vector3(512,512,0)));
				mAtkSkillStep++;
				Invoke("DoBattleStepEff",0.2f);
				break;
			case 3://skill eff
				// Phase 3 chooses the skill effect from the skill kind (1 or 2) and the card's
				// property; the last argument is 2 for an own card and 1 for an enemy card. A
				// skill id of 0 or any other kind leaves tempTime at 0, so the shake and the next
				// step fire without delay.
				TSkillData tempSkill = GCardSys.GetSkillData(mStepData.ushort1);
				TCardData tempCard = GCardSys.GetCardData(mCardData.AllCardData[mStepData.byte1-1].ID);
				if(tempSkill.skillId != 0)
				{
					if(mStepData.byte1<=BattleSys.FightCardNum){					
						if(tempSkill.kind == 1)
						{ tempTime=mEffPos[1].PlayEff(BattleSys.GetSkillEffId(1,tempCard.cardProperty,2)); }
						else if(tempSkill.kind == 2)
						{ tempTime=mEffPos[1].PlayEff(BattleSys.GetSkillEffId(2,tempCard.cardProperty,2)); }
					}else{					
						if(tempSkill.kind == 1)
						{ tempTime=mEffPos[1].PlayEff(BattleSys.GetSkillEffId(1,tempCard.cardProperty,1)); }
						else if(tempSkill.kind == 2)
						{ tempTime=mEffPos[1].PlayEff(BattleSys.GetSkillEffId(2,tempCard.cardProperty,1)); }
					}
				}
				mStep++;
				BattleSys.GetData(mStep, ref mStepData, ref mCardData);

				// For example, a 2 s effect shakes the screen at 1.2 s and dispatches the next
				// step at 2 s.
				Invoke("Shake",tempTime*0.6f);

				Invoke("DoBattleStep",tempTime);
				break;
			}
			break;
		case (byte)BattleSys.battle_kind.BattleKindUseSkillMiss:
			switch(mAtkEffStep){
			// Aftermath on the side opposite byte1: byte1 above FightCardNum refreshes the own
			// cards, graying the head icons of dead slots and resetting living cards to normal. If
			// that side's active card is now at 0 HP, the death phases 1–3 run. Otherwise the next
			// step follows after mOneHitTime.
			case 0://cards select
				if(mStepData.byte1>BattleSys.FightCardNum){
					for(int i=0;i<BattleSys.FightCardNum;i++){
						if(mCardData.AllCardData[i].ID>0){
							if(mCardData.AllCardData[i].NowHp==0){
								SetCardState(ref mTRoleHead[i],(byte)(CARD_STATE.Gray));
							}else{
								SetCardState(ref mTCard[i],(byte)(CARD_STATE.Normal));
							}
						}
					}
					if(mCardData.AllCardData[mFighterIdx[0]-1].NowHp==0){
						mAtkEffStep++;
						Invoke("DoBattleStepEff",mOneHitTime);
					}else{
						mStep++;
						BattleSys.GetData(mStep, ref mStepData, ref mCardData);
						Invoke("DoBattleStep",mOneHitTime);
					}
				}else{
					for(int i=BattleSys.FightCardNum;i<BattleSys.FightCardNum*2;i++){
						if(mCardData.AllCardData[i].ID>0){
							if(mCardData.AllCardData[i].NowHp==0){
								SetCardState(ref mTRoleHead[i],(byte)(CARD_STATE.Gray));
							}else{
								SetCardState(ref mTCard[i],(byte)(CARD_STATE.Normal));
							}
						}
					}
					if(mCardData.AllCardData[mFighterIdx[1]-1].NowHp==0){
						mAtkEffStep++;
						Invoke("DoBattleStepEff",mOneHitTime);
					}else{
						mStep++;
						BattleSys.GetData(mStep, ref mStepData, ref mCardData);
						Invoke("DoBattleStep",mOneHitTime);
					}
				}
				break;
			// Death of the affected side's active card, played the same way as attack phase 4.
			case 1://card dead eff
				if(mStepData.byte1>BattleSys.FightCardNum){
					SetCardState(ref mTCard[mFighterIdx[0]-1],(byte)(CARD_STATE.Gray));
					mTCard[mFighterIdx[0]-1].alpha=1;
					HOTween.To(mTCard[mFighterIdx[0]-1],1f,new TweenParms().Prop("alpha",0));
					mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(7,1));//dead eff
				}else{
					SetCardState(ref mTCard[mFighterIdx[1]-1],(byte)(CARD_STATE.Gray));
					mTCard[mFighterIdx[1]-1].alpha=1;
					HOTween.To(mTCard[mFighterIdx[1]-1],1f,new TweenParms().Prop("alpha",0));
					mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(7,2));
				}
				mNowRoundNum=mRoundMaxNum;
				mLRoundNum.text=mNowRoundNum.ToString();
				mAtkEffStep++;
				Invoke("DoBattleStepEff",1.5f);
				break;
			case 2:
				if(mStepData.byte1>BattleSys.FightCardNum){
					SetCardState(ref mTCard[mFighterIdx[0]-1],(byte)(CARD_STATE.UnVisiable));
					GameObjectUtil.SetGobjActive(mSHead[0].gameObject,false);
					GetNextFighterIdx(1);
				}else{
					SetCardState(ref mTCard[mFighterIdx[1]-1],(byte)(CARD_STATE.UnVisiable));
					GameObjectUtil.SetGobjActive(mSHead[1].gameObject,false);
					GetNextFighterIdx(2);
				}
				for(int i=0;i<2;i++){
					GameObjectUtil.SetGobjActive(mPDamage[i].gameObject,false);
				}
				// A replacement enters only if mUseSkillIdx and byte1 are on the same side and the
				// other side still has a living card. Otherwise phase 4 loads the next step.
				if(((mUseSkillIdx<=BattleSys.FightCardNum)&&(mStepData.byte1<=BattleSys.FightCardNum)&&(mFighterNum[1]>BattleSys.FightCardNum))||
				   ((mUseSkillIdx>BattleSys.FightCardNum)&&(mStepData.byte1>BattleSys.FightCardNum)&&(mFighterNum[0]>0))){
					mAtkEffStep++;
				}else{//Do Next Step
					mAtkEffStep=4;
				}
				Invoke("DoBattleStepEff",0.2f);
				break;
			case 3:
				//change pos
				mAtkEffStep++;
				if(mStepData.byte1>BattleSys.FightCardNum){
					if(mFighterNum[0]==0){
						DoBattleStepEff();
						return;
					}
					mLHp[0].text=mCardData.AllCardData[mFighterIdx[0]-1].NowHp.ToString();
					TransformUtil.SetLocalPositionX(mSHead[0].transform,mTRoleHead[mFighterIdx[0]-1].transform.localPosition.x);
					GameObjectUtil.SetGobjActive(mSHead[0].gameObject,true);
					HOTween.To(mPCard[mFighterIdx[0]-1].transform,mOneHitTime,new TweenParms().Prop("localPosition",mFightCardsPos[0]).OnComplete(DoBattleStepEff));
					ChangeHp(1);
				}else{
					if(mFighterNum[1]==0){
						DoBattleStepEff();
						return;
					}
					mLHp[1].text=mCardData.AllCardData[mFighterIdx[1]-1].NowHp.ToString();
					TransformUtil.SetLocalPositionX(mSHead[1].transform,mTRoleHead[mFighterIdx[1]-1].transform.localPosition.x);
					GameObjectUtil.SetGobjActive(mSHead[1].gameObject,true);
					HOTween.To(mPCard[mFighterIdx[1]-1].transform,mOneHitTime,new TweenParms().Prop("localPosition",mFightCardsPos[1]).OnComplete(DoBattleStepEff));
					ChangeHp(2);	
				}
				break;
			case 4:
				
				mStep++;
				BattleSys.GetData(mStep, ref mStepData, ref mCardData);
				DoBattleStep();
				break;
			}
			break;
		// Here byte1 is the slot whose HP is shown, byte2 the attack result, uint1 the damage and
		// uint2 the HP afterwards. The damage text, label and large bar change only for a side's
		// active card, while the small bar and red tint apply to any slot.
		case (byte)BattleSys.battle_kind.BattleKindAttackMiss:
			temphp=mStepData.uint2;
			tempMaxhp=mCardData.AllCardData[mStepData.byte1-1].MaxHp;

			SetRandomEffPos();			
			if(mStepData.byte2!=(byte)BattleSys.attack_result.ATKTargetEscape){
				if((mStepData.byte1>0)&&(mStepData.byte1<=BattleSys.FightCardNum*2)){
					mSHp[mStepData.byte1-1].fillAmount=(float)(temphp/tempMaxhp);
				}
				if(mStepData.byte1>BattleSys.FightCardNum){
					if(mStepData.byte1==mFighterIdx[1]){
						SetDamageText(1,mStepData.uint1,1,mOneHitTime,1);
						mLHp[1].text=temphp.ToString();
						ChangeHp(2);
					}
				}else{
					if(mStepData.byte1==mFighterIdx[0]){	
						SetDamageText(0,mStepData.uint1,1,mOneHitTime,1);
						mLHp[0].text=temphp.ToString();
						ChangeHp(1);
					}
				}
				SetCardState(ref mTCard[mStepData.byte1-1],(byte)CARD_STATE.Red);
			}else{
				// An escape shows MISS on byte1's side without touching HP.
				if(mStepData.byte1>BattleSys.FightCardNum){
					SetDamageText(1,0,1,mOneHitTime,0);
				}else{
					SetDamageText(0,0,1,mOneHitTime,0);
				}
			}
			// The next step is loaded before the 0.1 s delay, and DoBattleStep dispatches it
			// so its sub-step counters start from 0.
			mStep++;
			BattleSys.GetData(mStep, ref mStepData, ref mCardData);
			Invoke("DoBattleStep",0.1f);
			break;
		case (byte)BattleSys.battle_kind.BattleKindTimeOut:
			// Help card on a time-out: 0 grows the helper card from scale 0.1 to 1 at the side's
			// centre spot over 0.7 s with effect kind 9. Phase 1 waits 0.5 s. Phase 2 shows the
			// card's buff and hides the helper for the buff's duration. Phase 3 clears the buff
			// and dispatches the next step.
			switch(mAtkSkillStep){
			case 0://help card show
				mAtkSkillStep++;
				if(mStepData.byte1>BattleSys.FightCardNum){
					timer=mEffPos[1].PlayEff(GetEffNum(9,2));
					GCardSys.SetCard(mGHCard[1],mStepData.ushort1);
					mGHCard[1].transform.localPosition=mFightCardsPos[1];
					mGHCard[1].transform.localScale=new Vector3(0.1f,0.1f,1);
					GameObjectUtil.SetGobjActive(mGHCard[1],true);
					HOTween.To(mGHCard[1].transform,0.7f,new TweenParms().Prop("localScale",new Vector3(1,1,1)));
				}else{
					timer=mEffPos[0].PlayEff(GetEffNum(9,1));
					GCardSys.SetCard(mGHCard[0],mStepData.ushort1);
					mGHCard[0].transform.localPosition=mFightCardsPos[0];
					mGHCard[0].transform.localScale=new Vector3(0.1f,0.1f,1);
					GameObjectUtil.SetGobjActive(mGHCard[0],true);
					HOTween.To(mGHCard[0].transform,0.7f,new TweenParms().Prop("localScale",new Vector3(1,1,1)));
				}
				Invoke("DoBattleStepEff",0.7f);
				break;
			case 1:
				if(mStepData.byte1>BattleSys.FightCardNum){
					GameObjectUtil.SetGobjActive(mGHCard[1],true);
				}else{
					GameObjectUtil.SetGobjActive(mGHCard[0],false);
				}
				mAtkSkillStep++;
				Invoke("DoBattleStepEff",0.5f);
				break;
			case 2://buff
				mAtkSkillStep++;
				if(mStepData.byte1>BattleSys.FightCardNum){
					timer=SetBuffEff(1,mStepData.ushort1);
					GameObjectUtil.SetGobjActive(mGHCard[1],false);
				}else{
					timer=SetBuffEff(0,mStepData.ushort1);
					GameObjectUtil.SetGobjActive(mGHCard[0],false);
				}
				Invoke("DoBattleStepEff",timer);
				break;
			case 3:
				if(mStepData.byte1>BattleSys.FightCardNum){
					SetBuffEff(1,0);
				}else{
					SetBuffEff(0,0);
				}
				mStep++;
				BattleSys.GetData(mStep, ref mStepData, ref mCardData);
				DoBattleStep();
				break;
			}
			break;
		case (byte)BattleSys.battle_kind.BattleKindTimeOutMiss:
			// Card leaving on a time-out: 0 plays the level effect for 0.8 s. Phase 1 grays it,
			// slides the side's active card off to its parking spot over 0.6 s and resets the
			// round counter. Phase 2 hides it, 3 brings in a replacement and 4 loads the next
			// step.
			switch(mAtkEffStep){
			case 0:
				if(mStepData.byte1>BattleSys.FightCardNum){
					SetCardState(ref mTCard[mStepData.byte1-1],(byte)CARD_STATE.Normal);
					mEffPos[1].PlayEff(GetEffNum(10,2));
				}else{
					SetCardState(ref mTCard[mStepData.byte1-1],(byte)CARD_STATE.Normal);
					mEffPos[1].PlayEff(GetEffNum(10,1));
				}
				mAtkEffStep++;
				Invoke("DoBattleStepEff",0.8f);
				break;
			case 1:
				mAtkEffStep++;
				SetCardState(ref mTCard[mStepData.byte1-1],(byte)CARD_STATE.Gray);
				if(mStepData.byte1<=BattleSys.FightCardNum){		
					HOTween.To(mPCard[mFighterIdx[0]-1].transform,0.6f,new TweenParms().Prop("localPosition",mDefaultCardsPos[0]).OnComplete(DoBattleStepEff));
				}else{					
					HOTween.To(mPCard[mFighterIdx[1]-1].transform,0.6f,new TweenParms().Prop("localPosition",mDefaultCardsPos[1]).OnComplete(DoBattleStepEff));
				}
				mNowRoundNum=mRoundMaxNum;
				mLRoundNum.text=mNowRoundNum.ToString();
				break;
			case 2:
				SetCardState(ref mTCard[mStepData.byte1-1],(byte)CARD_STATE.UnVisiable);
				// Zeroing NowHp in mCardData makes GetNextFighterIdx treat this slot as dead.
				mCardData.AllCardData[mStepData.byte1-1].NowHp = 0;
				if(mFighterIdx[0]==mStepData.byte1){
					mSNowHp[0].fillAmount=0;
					SetCardState(ref mTRoleHead[mStepData.byte1-1],(byte)(CARD_STATE.Gray));
					GameObjectUtil.SetGobjActive(mSHead[0].gameObject,false);
					
					GetNextFighterIdx(1);
				}else if(mFighterIdx[1]==mStepData.byte1){
					mSNowHp[1].fillAmount=0;
					SetCardState(ref mTRoleHead[mStepData.byte1-1],(byte)(CARD_STATE.Gray));
					GameObjectUtil.SetGobjActive(mSHead[1].gameObject,false);
					GetNextFighterIdx(2);
				}
				
				// Goes to phase 3 when either byte1 is above FightCardNum+1 with a living enemy
				// card counted, or byte1 is above 1 with a living own card. Otherwise it skips to
				// phase 4.
				if(((mStepData.byte1>BattleSys.FightCardNum+1)&&(mFighterNum[1]>BattleSys.FightCardNum))||
				   ((mStepData.byte1>1)&&(mFighterNum[0]>0))){
					mAtkEffStep++;
				}else{
					mAtkEffStep=4;
				}
				Invoke("DoBattleStepEff",0.1f);
				break;
			case 3:
				mAtkEffStep++;
				
				if(mStepData.byte1<=BattleSys.FightCardNum){
					if(mFighterNum[0]==0){
						DoBattleStepEff();
						return;
					}
					mLHp[0].text=mCardData.AllCardData[mFighterIdx[0]-1].NowHp.ToString();
					TransformUtil.SetLocalPositionX(mSHead[0].transform,mTRoleHead[mFighterIdx[0]-1].transform.localPosition.x);
					GameObjectUtil.SetGobjActive(mSHead[0].gameObject,true);
					HOTween.To(mPCard[mFighterIdx[0]-1].transform,0.2f,new TweenParms().Prop("localPosition",mFightCardsPos[0]).OnComplete(DoBattleStepEff));
					ChangeHp(1);
				}else{
					if(mFighterNum[1]==0){
						DoBattleStepEff();
						return;
					}
					mLHp[1].text=mCardData.AllCardData[mFighterIdx[1]-1].NowHp.ToString();
					TransformUtil.SetLocalPositionX(mSHead[1].transform,mTRoleHead[mFighterIdx[1]-1].transform.localPosition.x);
					GameObjectUtil.SetGobjActive(mSHead[1].gameObject,true);
					HOTween.To(mPCard[mFighterIdx[1]-1].transform,0.2f,new TweenParms().Prop("localPosition",mFightCardsPos[1]).OnComplete(DoBattleStepEff));
					ChangeHp(2);
				}
				break;
			case 4:
				SetCardState(ref mTCard[mStepData.byte1-1],(byte)(CARD_STATE.Normal));
				mStep++;
				BattleSys.GetData(mStep, ref mStepData, ref mCardData);
				DoBattleStep();
				break;
			}
			break;
		case (byte)BattleSys.battle_kind.BattleKindUnionEff:
			// A union block is a run of consecutive UnionEff steps. The first step for a new
			// fighter clears the left buff label, plays effect kind 11 on the own active card and
			// keeps its duration. Each step appends one buff line, and the run ends by scheduling
			// EndUnionBuff after that duration.
			if(mTempFighterIdx!=mStepData.byte1){
				mLBuff[0].text="";
				mTempFighterIdx=mStepData.byte1;
				mTempTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(11,1));
			}
			SetUnionBuff(mStepData.ushort1);
			mStep++;
			BattleSys.GetData(mStep, ref mStepData, ref mCardData);
			if(mStepData.kind==(byte)BattleSys.battle_kind.BattleKindUnionEff){
				DoBattleStep();
			}else{//end
				Invoke("EndUnionBuff",mTempTime);
			}
			break;
		}
	}
	 /// <summary>
	 /// Hides the left buff label and dispatches the non-UnionEff step that the last union step
	 /// already loaded.
	 /// </summary>
	 void EndUnionBuff(){
		SetBuffEff(0,0);
		DoBattleStep();
	}
	#endregion

	#region //EndBattle
	/// <summary>
	/// End button handler; it does nothing once rewards have been routed. mStepData still holds the
	/// result step, and its kind picks the route. PvP and PK ranking act results close back to
	/// their screens; cheer PvP and guild results hand over to their screens and send a server
	/// request; other kinds close according to the win kind.
	/// </summary>
	private void EndBattle(){//show message
		if(mIsSetRewardUI){return;}
		GameObjectUtil.SetGobjActive(mGTouch,true);
		GameObjectUtil.SetGobjActive(mGReplay,true);
		// A PvP result shows its message only when byte2 is non-zero. Either way the friend-match
		// index resets to -1 before closing.
		if(mStepData.kind ==(byte)BattleSys.battle_kind.BattleKindPkResult){
			//Show pk result message
			if(mStepData.byte2!=0){
				MonoSingleton<UI023_PK>.Inst.ShowPKMessage(mStepData.byte1,mStepData.ushort1,mStepData.ushort2,mStepData.ushort3,mStepData.ushort4);
				// With byte1 equal to 1, the opponent whose id equals uint1 is removed from
				// GData.mPkRoleList (first match only).
				if(mStepData.byte1==1){
					for(int i=0;i<GData.mPkRoleList.Count;i++){
						if(GData.mPkRoleList[i].id==mStepData.uint1){
							GData.mPkRoleList.RemoveAt(i);
							break;
						}
					}
				}
			}
			GData.mNowPkFriendIdx=-1;
			CloseUI1();
		}else if(mStepData.kind ==(byte)BattleSys.battle_kind.BattleKindCheerPkResult){
			//Show General Pk Result message
			MonoSingleton<UI025_CheerPK>.Inst.ShowBattleMsg(mStepData.byte1,mStepData.uint1,mStepData.byte2,mStepData.byte3);
			//party info		/Reward Info
			MonoSingleton<Com_Socket>.Inst.SendMsg(16,32);
			// The request 16/32 just sent is paired with a server wait on the same pair. This
			// branch leaves the battle screen open.
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16,32);
		}else if(mStepData.kind ==(byte)BattleSys.battle_kind.BattleKindGvGResult){
			MonoSingleton<UI026_GuildBattle>.Inst.SetResult(mStepData.byte1,mStepData.uint1,mStepData.byte2,mStepData.byte3,mStepData.ushort1);
			// The guild screen's mActKind is pushed before sending 16/40, and the wait then starts
			// on the same pair.
			MonoSingleton<Com_Socket>.Inst.Push(MonoSingleton<UI026_GuildBattle>.Inst.mActKind);
			MonoSingleton<Com_Socket>.Inst.SendMsg(16,40);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16,40);
		}else if(mStepData.kind==(byte)BattleSys.battle_kind.BattleKindPkActResult){
			MonoSingleton<UI023_PKRankAct>.Inst.SetPkMsg(mStepData.byte1,mStepData.uint1,mStepData.byte2,mStepData.uint2,mStepData.byte3);
			CloseUI1();
		}else{
			// WinKindNormal goes through the reward dialog, while NormalLose and Special close at
			// once. Any other win kind leaves the screen as it is.
			if(mStepData.byte1==(byte)BattleSys.win_kind.WinKindNormal){
				SetEndUI();
			}else if(mStepData.byte1==(byte)BattleSys.win_kind.WinKindNormalLose
					||mStepData.byte1==(byte)BattleSys.win_kind.WinKindSpecial){
				CloseUI();
			}
		}
	}
	#endregion
	#region //get??
	/// <summary>
	/// Draws the visual hit count from int Random.Range(1, 4), which yields 1, 2 or 3 with equal
	/// odds, mapped to 1, 3 or 5 hits. time is always mOneHitTime. The count only chooses the crit
	/// effect, because SetDamageText forces its own count to 1.
	/// </summary>
	private void GetRandomDamageTimes(ref float time,ref byte times){
		times=1;
		int i = Random.Range(1,4);
		if(i==3){
			times = 5;
		}else if(i==2){
			times = 3;
		}else{
			 times = 1;
		}

		time=mOneHitTime;
	}
	//byte kind byte targetside
	//tartget01 self/enemy
	private int GetEffNum(byte kind,byte target){
		int tempId=0;
		switch(kind){
		case 1:
			if(target==1){
				tempId=(int)BattleSys.util_eff.S_SmallATKSelf;
			}else if(target==2){
				tempId=(int)BattleSys.util_eff.S_SmallATKEnemy;
			}
			break;
		case 2:
			tempId=(int)BattleSys.card_eff.S_FlashBoom;
			break;
		case 3:
			if(target==1){
				tempId=(int)BattleSys.card_eff.S_CardHitSelf;
			}else if(target==2){
				tempId=(int)BattleSys.card_eff.S_CardHitEnemy;
			}
			break;
		case 4:
			tempId=(int)BattleSys.util_eff.S_SmallCritNormal;
			break;
		case 5:
			tempId=(int)BattleSys.util_eff.S_SmallCritThree;
			break;
		case 6:
			tempId=(int)BattleSys.util_eff.S_SmallCritFive;
			break;
		case 7:
			if(target==1){
				tempId=(int)BattleSys.card_eff.S_CardDeathSelf;
			}else if(target==2){
				tempId=(int)BattleSys.card_eff.S_CardDeathEnemy;
			}
			break;
		case 8:
			tempId=(int)BattleSys.util_eff.S_CastSkillSmall;
			break;
		case 9:
			if(target==1){
				tempId=(int)BattleSys.util_eff.S_SmallSkillSelf;
			}else if(target==2){
				tempId=(int)BattleSys.util_eff.S_SmallSkillEnemy;
			}
			break;
		case 10:
			if(target==1){
				tempId=(int)BattleSys.card_eff.S_Level02Self;
			}else if(target==2){
				tempId=(int)BattleSys.card_eff.S_Level02Enemy;
			}
			break;
		case 11:
			tempId=(int)BattleSys.util_eff.S_BattleTxtA;
			break;
		case 12:
			tempId=(int)BattleSys.util_eff.S_BattleTxtB;
			break;
		case 13:
			tempId=(int)BattleSys.util_eff.S_BattleTxtC;
			break;
		case 14:
			tempId=(int)BattleSys.util_eff.S_NewBattlePVP;
			break;
		case 15:
			tempId=(int)BattleSys.util_eff.S_PVPTitle;
			break;
		case 16:
			if(target==1){
				tempId=(int)BattleSys.util_eff.S_BattleTagSelf;
			}else if(target==2){
				tempId=(int)BattleSys.util_eff.S_BattleTagEnemy;
			}
			break;
		case 17:
			if(target==1){
				tempId=(int)BattleSys.util_eff.S_BattleVicSelf;
			}else if(target==0){
				tempId=(int)BattleSys.util_eff.S_BattleDraw;
			}else if(target==2){
				tempId=(int)BattleSys.util_eff.S_BattleVicEnemy;
			}
			break;
		case 18:
			tempId=(int)BattleSys.util_eff.S_RefringForSelf;
			break;
		case 19:
			tempId=(int)BattleSys.util_eff.S_RefringtestPoint;
			break;
		}
		return tempId;
	}

	//攻擊順序 1我方 2敵方
	private void GetNextFighterIdx(byte kind){
		// Recounts a side's living cards (non-zero ID, NowHp above 0) and moves that side's active
		// slot down to the nearest living card below it. If the slot is already the lowest or
		// nothing below is alive, the index stays. For example, own active slot 3 with slot 2 dead
		// and slot 1 alive gives mFighterIdx[0] = 1.
		switch(kind){
		case 1:
			
			mFighterNum[0]=0;
			for(byte i=0;i<BattleSys.FightCardNum;i++){
					//個數先判斷
				if(mCardData.AllCardData[i].ID!=0 && mCardData.AllCardData[i].NowHp>0){
					mFighterNum[0]++;
				}
			}
			if(mFighterIdx[0]>1){
				for(int i=mFighterIdx[0]-2;i>=0;i--){
					if(mCardData.AllCardData[i].ID!=0 && mCardData.AllCardData[i].NowHp>0){
						mFighterIdx[0]=(byte)(i+1);
						break;
					}
				}
			}
			break;
		case 2:
			// The enemy count starts at FightCardNum rather than 0, so two living enemy cards give
			// FightCardNum+2.
			mFighterNum[1]=BattleSys.FightCardNum;
			for(byte i=BattleSys.FightCardNum;i<BattleSys.FightCardNum*2;i++){
				if(mCardData.AllCardData[i].ID!=0 && mCardData.AllCardData[i].NowHp>0){
					mFighterNum[1]++;
				}
			}
			if(mFighterIdx[1]>BattleSys.FightCardNum+1){
				for(int i=mFighterIdx[1]-2;i>=BattleSys.FightCardNum;i--){
					if(mCardData.AllCardData[i].ID!=0 && mCardData.AllCardData[i].NowHp>0){
						mFighterIdx[1]=(byte)(i+1);
						break;
					}
				}
			}
			
			break;
		}
		
	}
	//_1 _2
	private byte GetPropertyCounter(byte side){
		// Compares the two active cards' properties on a cycle of five (5 is followed by 1) and
		// returns an mFont index for side 0 (left) or 1 (right). The result is 0 if either
		// property is 0, they are equal, or they are not adjacent. It is 2-side if the enemy's
		// property is one step after the own, and 1+side if the own is one step after the enemy's.
		// For example, own 2 and enemy 3 give 2 on the left and 1 on the right.
		TCardData tempTeamCard = GCardSys.GetCardData(mCardData.AllCardData[mFighterIdx[0]-1].ID);
		TCardData tempEnemyCard = GCardSys.GetCardData(mCardData.AllCardData[mFighterIdx[1]-1].ID);
		byte teamTempProperty = tempTeamCard.cardProperty;
		byte enemyTempProperty = tempEnemyCard.cardProperty;
		if(teamTempProperty == 0 || enemyTempProperty ==0 || enemyTempProperty == teamTempProperty)
		{ 	return 0; }
		
		// Byte subtraction wraps, so temp is 1 only if the enemy property is exactly one higher.
		// The 5-to-1 pair is tested separately.
		byte temp = (byte)(enemyTempProperty - teamTempProperty);
		if(temp==1 || (enemyTempProperty ==1  && teamTempProperty==5)){
			return (byte)(2-side);	
		}else if((teamTempProperty-enemyTempProperty)==1 ||
		         (teamTempProperty ==5 && enemyTempProperty ==1)){
			return (byte)(1+side);	
		}
		return 0; 
	}


	#endregion
	#region //Set Damage Text
	/// <summary>
	/// Sets the damage text.
	/// </summary>
	/// <param name="kind">Kind. 0 point current</param>
	/// <param name="damage">Damage.</param>
	/// <param name="count">Count.</param>
	/// <param name="t">The time.</param>
	private void SetDamageText(byte kind,uint damage,byte count,float t,byte showkind){
		// Overriding count with 1 makes the shown number the full damage and the animation time
		// the full t.
		count = 1;
		string strNum = "";
		// The font index comes from GetPropertyCounter, so the number's font follows the property
		// matchup of the two active cards.
		byte propertyCounter = this.GetPropertyCounter(kind);
		// kind 0 uses the left (own) label and panel, otherwise the right ones. A damage of 0
		// shows MISS instead of a number.
		if(kind == 0)
		{
			mLDamageTime=t/count;
			mLDamageText=damage/count;
			strNum = "";

			if(damage==0)
			{  	strNum = "MISS";	}
			else
			{	strNum="-" + mLDamageText;		}
			mLDamage[0].font = mFont[propertyCounter];
			// Each call moves the panel back to mDefaultLDamPos before tweening, so a new hit
			// restarts the motion. The panel drifts 10 units beyond mTargetLDamPos, for example to
			// x -330 on the left.
			mLDamage[0].text = "";

			GameObjectUtil.SetGobjActive(mPDamage[0].gameObject,true);
			mPDamage[0].transform.localPosition=mDefaultLDamPos[0];
			
			HOTween.To(mPDamage[0].transform,mLDamageTime,new TweenParms().Prop("localPosition",new Vector3(mTargetLDamPos[0].x-10,mTargetLDamPos[0].y,mTargetLDamPos[0].z)).Ease(EaseType.EaseOutCirc));
			mLDamage[0].text = strNum;
			// The scale starts at 60 and grows to 110 (showkind 0, over 0.8 t) or 170 (showkind 1,
			// over 0.6 t), and the panel hides 0.1 s after t. For example, with t = 0.3 and
			// showkind 1 the number reaches 170 at 0.18 s and hides at 0.4 s.
			TransformUtil.SetLocalScaleX(mLDamage[0].transform,60);
			TransformUtil.SetLocalScaleY(mLDamage[0].transform,60);
			
			if(showkind==0){
				HOTween.To(mLDamage[0].transform,mLDamageTime*0.8f,new TweenParms().Prop("localScale",new Vector3(110,110,0)).Ease(EaseType.EaseInCirc));
			}else  if(showkind==1){
				HOTween.To(mLDamage[0].transform,mLDamageTime*0.6f,new TweenParms().Prop("localScale",new Vector3(170,170,0)).Ease(EaseType.EaseInCirc));
			}
			Invoke("DeleteLDamageText",mLDamageTime+0.1f);
		}else{
			 mRDamageTime=t/count;
			mRDamageText=damage/count;
			strNum = "";
			if(damage==0)
			{  	strNum = "MISS";	}
			else
			{	strNum="-" + mRDamageText;		}

			mLDamage[1].font = mFont[propertyCounter];
			mLDamage[1].text = "";
			GameObjectUtil.SetGobjActive(mPDamage[1].gameObject,true);
			mPDamage[1].transform.localPosition=mDefaultLDamPos[1];
			HOTween.To(mPDamage[1].transform,mRDamageTime,new TweenParms().Prop("localPosition",new Vector3(mTargetLDamPos[1].x+10,mTargetLDamPos[1].y,mTargetLDamPos[1].z)).Ease(EaseType.EaseOutCirc));
			mLDamage[1].text = strNum;
			TransformUtil.SetLocalScaleX(mLDamage[1].transform,60);
			TransformUtil.SetLocalScaleY(mLDamage[1].transform,60);
			if(showkind==0){
				HOTween.To(mLDamage[1].transform,mRDamageTime*0.8f,new TweenParms().Prop("localScale",new Vector3(110,110,0)).Ease(EaseType.EaseInCirc));
			}else  if(showkind==1){
				HOTween.To(mLDamage[1].transform,mRDamageTime*0.6f,new TweenParms().Prop("localScale",new Vector3(170,170,0)).Ease(EaseType.EaseInCirc));
			}
			Invoke("DeleteRDamageText",mRDamageTime+0.1f);
		}
	}
	/// <summary>
	/// Scheduled by SetDamageText to hide the right damage panel; DeleteLDamageText does the same
	/// for the left.
	/// </summary>
	private void DeleteRDamageText(){
		GameObjectUtil.SetGobjActive(mPDamage[1].gameObject,false);
	}
	private void DeleteLDamageText(){
		GameObjectUtil.SetGobjActive(mPDamage[0].gameObject,false);
	}
	#endregion
	#region //buff eff
	private string GetBuffEffText(ushort cardid)
	{
		return GCardSys.GetCardEffInfo(cardid);
	}
	/// <summary>
	/// Shows the buff text of a card's second mark (cardMarkAy[1]) and returns the duration of the
	/// effect it plays, for the caller to wait on. kind is the side using the card (0 own, 1
	/// enemy), and card id 0 only hides that side's label. The effect id range chooses effect kind
	/// 11, 12 or 13. targetKind 0 or 1 shows on the user's side and 2–4 on the opposite side;
	/// anything else shows nothing and returns 0.
	/// </summary>
	private float SetBuffEff(byte kind,ushort cardid)
	{
		float tempTime =0;
		if(cardid == 0){
			GameObjectUtil.SetGobjActive(mLBuff[kind].gameObject,false);
			mLBuff[kind].alpha = 1;
		}else{
			TCardData tempCardData = GCardSys.GetCardData(cardid);
			TCardMark2Data tempMark2 = GCardSys.GetMark2Data(tempCardData.cardMarkAy[1]);
			
			if(tempMark2.effId1>=(byte)UI011_AbilityList.ABILITY_KIND.PT_ATK_BUFF && tempMark2.effId1<= (byte)UI011_AbilityList.ABILITY_KIND.PT_MATK_DEBUFF){
				switch(tempMark2.targetKind){
				case 0:
				case 1:
					if(kind==0)
					{tempTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(11,1));}
					else
					{tempTime=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(11,1));}
					mLBuff[kind].text=GetBuffEffText(cardid);
					GameObjectUtil.SetGobjActive(mLBuff[kind].gameObject,true);
					mLBuff[kind].alpha = 1;
					break;
				case 2:
				case 3:
				case 4:
					if(kind==0)
					{
						tempTime=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(11,1));
						mLBuff[1].text=GetBuffEffText(cardid);
						GameObjectUtil.SetGobjActive(mLBuff[1].gameObject,true);
						mLBuff[1].alpha = 1;
					}
					else
					{
						tempTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(11,1));
						mLBuff[0].text=GetBuffEffText(cardid);
						GameObjectUtil.SetGobjActive(mLBuff[0].gameObject,true);
						mLBuff[0].alpha = 1;
					}
					break;
				}
			}else if(tempMark2.effId1>=(byte)UI011_AbilityList.ABILITY_KIND.TEK_ATK_ADD_PER && tempMark2.effId1<= (byte)UI011_AbilityList.ABILITY_KIND.TEC_CRIT_RATE_DEC_PER){
				switch(tempMark2.targetKind){
				case 0:
				case 1:
					if(kind==0)
					{tempTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(12,1));}
					else
					{tempTime=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(12,1));}
					mLBuff[kind].text=GetBuffEffText(cardid);
					GameObjectUtil.SetGobjActive(mLBuff[kind].gameObject,true);
					mLBuff[kind].alpha = 1;
					break;
				case 2:
				case 3:
				case 4:
					if(kind==0)
					{
						tempTime=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(12,1));
						mLBuff[1].text=GetBuffEffText(cardid);
						GameObjectUtil.SetGobjActive(mLBuff[1].gameObject,true);
						mLBuff[1].alpha = 1;
					}
					else
					{
						tempTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(12,1));
						mLBuff[0].text=GetBuffEffText(cardid);
						GameObjectUtil.SetGobjActive(mLBuff[0].gameObject,true);
						mLBuff[0].alpha = 1;
					}
					break;
				}
			}else if(tempMark2.effId1==(byte)UI011_AbilityList.ABILITY_KIND.TEC_HARM_INCR_DEC){
				switch(tempMark2.targetKind){
				case 0:
				case 1:
					if(kind==0)
					{tempTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(13,1));}
					else
					{tempTime=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(13,1));}
					mLBuff[kind].text=GetBuffEffText(cardid);
					GameObjectUtil.SetGobjActive(mLBuff[kind].gameObject,true);
					mLBuff[kind].alpha = 1;
					break;
				case 2:
				case 3:
				case 4:
					if(kind==0)
					{
						tempTime=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(13,1));
						mLBuff[1].text=GetBuffEffText(cardid);
						GameObjectUtil.SetGobjActive(mLBuff[1].gameObject,true);
						mLBuff[1].alpha = 1;
					}
					else
					{
						tempTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(13,1));
						mLBuff[0].text=GetBuffEffText(cardid);
						GameObjectUtil.SetGobjActive(mLBuff[0].gameObject,true);
						mLBuff[0].alpha = 1;
					}
					break;
				}
			}

		}


		return tempTime;
	}
	/// <summary>
	/// Waits delayTime, then tweens the alpha of the given object to 0 over fadeTime; HOTween
	/// resolves the alpha property on whatever object is passed.
	/// </summary>
	IEnumerator FadeOutObject(object gObj, float delayTime,float fadeTime){
		yield return new WaitForSeconds(delayTime);
		HOTween.To(gObj,fadeTime,new TweenParms().Prop("alpha",0f));		
	}
	// 0 is fly top
	private float SetComboBuff(ushort comboID,int comboKind,int whoCombo)
	{		
		// Shows one phase of a combo for side whoCombo and returns the played effect's duration.
		// Phase 0 shows the combo's name (UNKNOWN if it has no text) and its hint covers; phase 1
		// shows the first effect of the combo's mark and phase 2 the second. mComboKind goes 0→1,
		// then 1→2 (or 1→0 without a second effect), then 2→0. An id missing from mComboDataDic
		// returns 0 and leaves mComboKind unchanged.
		if(GData.mComboDataDic.ContainsKey(comboID)){
			float tempFlyBuffTime = 0;
			if(comboKind == 0)
			{
				//text
				string tempStr;
				if(GData.mComboStrDic.ContainsKey(comboID))
				{					
				    tempStr=GData.mComboStrDic[comboID].textStr;
				}else{
					tempStr="UNKNOWN";
				}
				tempFlyBuffTime=mEPCards[mFighterIdx[whoCombo]-1].PlayEff(GetEffNum(11,1));
				if(whoCombo==0){
					mLBuff[0].text=tempStr;
					GameObjectUtil.SetGobjActive(mLBuff[0].gameObject,true);
					mLBuff[0].alpha = 1;
					// The text fades starting at 60 % of the effect time and over 20 % of it; for
					// example, a 2 s effect fades from 1.2 s to 1.6 s.
					CoroutineManager.StartCoroutineEx(FadeOutObject(mLBuff[0], tempFlyBuffTime*0.6f,tempFlyBuffTime*0.2f));				
				}else{
					mLBuff[1].text=tempStr;
					GameObjectUtil.SetGobjActive(mLBuff[1].gameObject,true);
					mLBuff[1].alpha = 1;
					CoroutineManager.StartCoroutineEx(FadeOutObject(mLBuff[1], tempFlyBuffTime*0.6f,tempFlyBuffTime*0.2f));	
				}
				mComboKind = 1;

				SetComboHintCover(comboID,whoCombo);
			}else
			{
				TCardMark2Data tempComboAct = GCardSys.GetMark2Data(GData.mComboDataDic[comboID].mark2ID);
				string  buffStr = "";
				// Effect ids outside both ranges keep the default group 11.
				byte eff_group = 11;
				if(mComboKind==1){
					// The mark's two parameters are divided by 100 before they are formatted into
					// the effect name's template.
					buffStr = string.Format(GCardSys.GetMark2EffName((byte)tempComboAct.effId1),
					                        (tempComboAct.pra1Ay[(byte)GCardSys.CARD_MARK2_PRA.IDX_A1] / 100),
					                        (tempComboAct.pra1Ay[(byte)GCardSys.CARD_MARK2_PRA.IDX_A2] / 100));
					if(tempComboAct.effId1>=(byte)UI011_AbilityList.ABILITY_KIND.PT_ATK_BUFF 
					   && tempComboAct.effId1<= (byte)UI011_AbilityList.ABILITY_KIND.PT_MATK_DEBUFF){
						eff_group = 11;
					}else if(tempComboAct.effId1>=(byte)UI011_AbilityList.ABILITY_KIND.TEK_ATK_ADD_PER 
					         && tempComboAct.effId1<= (byte)UI011_AbilityList.ABILITY_KIND.TEC_CRIT_RATE_DEC_PER){
						eff_group = 12;
					}
				}else
				{
					buffStr = string.Format(GCardSys.GetMark2EffName((byte)tempComboAct.effId2),
					                        (tempComboAct.pra2Ay[(byte)GCardSys.CARD_MARK2_PRA.IDX_A1] / 100),
					                        (tempComboAct.pra2Ay[(byte)GCardSys.CARD_MARK2_PRA.IDX_A2] / 100));

					if(tempComboAct.effId2>=(byte)UI011_AbilityList.ABILITY_KIND.PT_ATK_BUFF 
					   && tempComboAct.effId2<= (byte)UI011_AbilityList.ABILITY_KIND.PT_MATK_DEBUFF){
						eff_group = 11;
					}else if(tempComboAct.effId2>=(byte)UI011_AbilityList.ABILITY_KIND.TEK_ATK_ADD_PER 
					         && tempComboAct.effId2<= (byte)UI011_AbilityList.ABILITY_KIND.TEC_CRIT_RATE_DEC_PER){
						eff_group = 12;
					}
					
				}
				// targetKind 0, 1 or 5 shows on the combo owner's side and 2–4 on the opposite
				// side. Other values show nothing and return 0, but the phase still advances.
				switch(tempComboAct.targetKind){
				case 0://card
				case 1:
				case 5:
					mLBuff[whoCombo].text=buffStr;
					GameObjectUtil.SetGobjActive(mLBuff[whoCombo].gameObject,true);
					mLBuff[whoCombo].alpha = 1;
					tempFlyBuffTime=mEPCards[mFighterIdx[whoCombo]-1].PlayEff(GetEffNum(eff_group,1));
					CoroutineManager.StartCoroutineEx(FadeOutObject(mLBuff[whoCombo], tempFlyBuffTime*0.6f,tempFlyBuffTime*0.2f));	
					break;
				case 2://pt
				case 3:
				case 4:
					if(whoCombo==0){
						mLBuff[1].text=buffStr;
						GameObjectUtil.SetGobjActive(mLBuff[1].gameObject,true);
						mLBuff[1].alpha = 1;
						tempFlyBuffTime=mEPCards[mFighterIdx[1]-1].PlayEff(GetEffNum(eff_group,1));
						CoroutineManager.StartCoroutineEx(FadeOutObject(mLBuff[1], tempFlyBuffTime*0.6f,tempFlyBuffTime*0.2f));	
					}else{
						mLBuff[0].text=buffStr;
						GameObjectUtil.SetGobjActive(mLBuff[0].gameObject,true);
						mLBuff[0].alpha = 1;
						tempFlyBuffTime=mEPCards[mFighterIdx[0]-1].PlayEff(GetEffNum(eff_group,1));
						CoroutineManager.StartCoroutineEx(FadeOutObject(mLBuff[0], tempFlyBuffTime*0.6f,tempFlyBuffTime*0.2f));
					}
					break;
				}
				if(mComboKind==1 && tempComboAct.effId2==0)
				{						
					mComboKind=0;							
				}else if(mComboKind==1)
				{
					mComboKind=2;							
				}else if(mComboKind==2)
				{
					mComboKind=0;
				}
			}
			
			return tempFlyBuffTime;
		}
		return 0;
	}
	/// <summary>
	/// Hides all covers; comboID 0 stops there. For a known combo, each non-zero item lights the
	/// first matching card on whoCombo's side. comboKind 0 matches the card's original npc id, and
	/// other kinds match the card ID.
	/// </summary>
	private void SetComboHintCover(ushort comboID,int whoCombo)
	{
		for(int i=0;i<mImgComboHintAy.Length;i++)
		{GameObjectUtil.SetGobjActive(mImgComboHintAy[i],false);}
		if(comboID == 0){
			return;
		}
		if(GData.mComboDataDic.ContainsKey(comboID))
		{
			TComboData tempData = GData.mComboDataDic[comboID];

			for(int j=0;j < tempData.comboItemAy.Length;j++)
			{
				if(tempData.comboItemAy[j].itemId != 0)
				{
					// whoCombo 0 scans slots 0..FightCardNum-1, and 1 scans
					// FightCardNum..2*FightCardNum-1.
					int all_index =  whoCombo * BattleSys.FightCardNum;
					int all_length = all_index + BattleSys.FightCardNum;
					for(int i=all_index;i<all_length;i++)
					{
						if(mCardData.AllCardData[i].ID >0){
							if(tempData.comboKind == 0){		
								TCardData tempCardData =	GCardSys.GetCardData(mCardData.AllCardData[i].ID);
								// Skips a slot whose card lookup returns a different card id.
								if(tempCardData.cardId!= mCardData.AllCardData[i].ID){continue;}
								if(tempData.comboItemAy[j].itemId == GFunction.GetOriNpcId(tempCardData.npcId))
								{
									GameObjectUtil.SetGobjActive(mImgComboHintAy[i],true);
									break;	
								}
							}else
							{	
								if(tempData.comboItemAy[j].itemId == mCardData.AllCardData[i].ID)
								{
									GameObjectUtil.SetGobjActive(mImgComboHintAy[i],true);
									break;	
								}
							}
						}
					}
				}

			}
		}
	}
	/// <summary>
	/// Appends one line to the left buff label for marks whose first effect id lies in 31–40 with
	/// targetKind 0. A mark with id 0 adds an empty line. The lines accumulate until UnionEff
	/// clears the label for a new fighter.
	/// </summary>
	private void SetUnionBuff(ushort mark2idx)
	{
		TCardMark2Data tempMark2 = GCardSys.GetMark2Data(mark2idx);
		if(tempMark2.effId1>=31 && tempMark2.effId1<=40 && tempMark2.targetKind==0){
			string buffStr = "";
			if(tempMark2.markId!=0 && tempMark2.effId1!=0){
				buffStr += string.Format(GCardSys.GetMark2EffName((byte)tempMark2.effId1),
				                         (tempMark2.pra1Ay[(byte)GCardSys.CARD_MARK2_PRA.IDX_A1] / 100),
				                         (tempMark2.pra1Ay[(byte)GCardSys.CARD_MARK2_PRA.IDX_A2] / 100));
			}
			mLBuff[0].text += buffStr + "\n";
			GameObjectUtil.SetGobjActive(mLBuff[0].gameObject,true);
		}
	}
	#endregion

	/// <summary>
	/// kind 0 sets every small bar at once (hiding bars of empty slots) plus both large bars and HP
	/// labels. Kinds 1 and 2 tween only the own or the enemy large bar over 0.2 s. Every value is
	/// NowHp/MaxHp from mCardData; for example, 450 of 1800 gives 0.25.
	/// </summary>
	private void ChangeHp(byte kind){
		switch(kind){
		case 0:
			for(int i=0;i<BattleSys.FightCardNum*2;i++){
				if(mCardData.AllCardData[i].ID>0){
					mSHp[i].fillAmount=mCardData.AllCardData[i].NowHp/(float)mCardData.AllCardData[i].MaxHp;
					GameObjectUtil.SetGobjActive(mSHp[i].gameObject,true);
				}else{
					GameObjectUtil.SetGobjActive(mSHp[i].gameObject,false);
				}
			}
			mSNowHp[0].fillAmount=mCardData.AllCardData[mFighterIdx[0]-1].NowHp/(float)mCardData.AllCardData[mFighterIdx[0]-1].MaxHp;
			mSNowHp[1].fillAmount=mCardData.AllCardData[mFighterIdx[1]-1].NowHp/(float)mCardData.AllCardData[mFighterIdx[1]-1].MaxHp;
			mLHp[0].text=mCardData.AllCardData[mFighterIdx[0]-1].NowHp.ToString();
			mLHp[1].text=mCardData.AllCardData[mFighterIdx[1]-1].NowHp.ToString();
			break;
		case 1:
			HOTween.To(mSNowHp[0],0.2f,new TweenParms().Prop("fillAmount",mCardData.AllCardData[mFighterIdx[0]-1].NowHp/(float)mCardData.AllCardData[mFighterIdx[0]-1].MaxHp));
			break;
		case 2:
			HOTween.To(mSNowHp[1],0.2f,new TweenParms().Prop("fillAmount",mCardData.AllCardData[mFighterIdx[1]-1].NowHp/(float)mCardData.AllCardData[mFighterIdx[1]-1].MaxHp));
			break;
		}
	}

	/// <summary>
	/// Resets the field to the battle's initial state. With replay false it first loads a
	/// background: a random one for PvP-type battles, otherwise the explore or boss explore
	/// screen's current one. Unless skipping, it ends effects, reads step 0, resets cards and HP,
	/// parks benched cards, scans the opening steps and loads textures. When skipping, it only
	/// schedules GetSkipEffData after 1 s.
	/// </summary>
	private IEnumerator SetDefaultSetting (bool replay) {
			if (!replay) {
				mTBG.mainTexture = null;
				if (BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindPVP ||
						BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindCheerPVP ||
						BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindGvG ||
						BattleSys.BattleKind == (int)BattleSys.battle_kind.BattleKindPkAct) {
										// For example, if Next returns 40, the pick is BGPIC_ID[40
										// % 17], index 6.
										string bgname = GFunction.GetAvgBgFileName (BGPIC_ID [GData.mRandomSeed.Next (ushort.MaxValue) % BGPIC_ID.Length]);
											yield return GCardSys.SetTexture (mTBG, bgname);
				} else if (MonoSingleton<UI004_Explore>.IsExist) {
						if (MonoSingleton<UI004_Explore>.Inst.CurBGName != string.Empty) {
								yield return GCardSys.SetTexture (mTBG, MonoSingleton<UI004_Explore>.Inst.CurBGName);
						}
				} else if (MonoSingleton<UI023_BossExplore>.IsExist) {
						if (MonoSingleton<UI023_BossExplore>.Inst.CurBGName != string.Empty) {
								yield return GCardSys.SetTexture (mTBG, MonoSingleton<UI023_BossExplore>.Inst.CurBGName);
						}
				}
			}
			if (!mIsSkipBattle) {
					for (int i=0; i<mEffPos.Length; i++) {
					mEffPos [i].EndEff ();
					}
					for (int i=0; i<mEPCards.Length; i++) {
					mEPCards [i].EndEff ();	
					}
					for (int i=0; i<mEPEff.Length; i++) {
					mEPEff [i].EndEff ();	
					}
					BattleSys.GetData (0, ref mStepData, ref mCardData);
					// Copying lets GetNextFighterIdx change the local slots during playback, while
					// a replay starts again from BattleSys's values.
					System.Array.Copy (BattleSys.FighterIdx, mFighterIdx, 2);
					System.Array.Copy (BattleSys.FighterNum, mFighterNum, 2);
					for (int i=0; i<BattleSys.FightCardNum*2; i++) {
							GameObjectUtil.SetGobjActive (mSHp [i].gameObject, true);
							SetCardState (ref mTCard [i], (byte)(CARD_STATE.Visible));
							SetCardState (ref mTCard [i], (byte)(CARD_STATE.Normal));
							// Each slot's HP is reset from BattleSys.GetOrgNowHP, replacing
							// whatever step 0 filled in.
							mCardData.AllCardData [i].NowHp = BattleSys.GetOrgNowHP (i);
							if (mCardData.AllCardData [i].ID > 0) {
									ushort tempCardID = mCardData.AllCardData [i].ID;
									TCardData tempCardData = GCardSys.GetCardData (tempCardID);
									byte tempProp = tempCardData.cardProperty;
									GameObjectUtil.SetGobjActive (mCardPropSprite [i].gameObject, true);
									// The badge sprite is picked by the card's property; empty
									// slots hide the badge.
									mCardPropSprite [i].spriteName = PROP_SPRITE_NAME [tempProp];
							} else {
								GameObjectUtil.SetGobjActive (mCardPropSprite [i].gameObject, false);
							}
							if (mCardData.AllCardData [i].ID > 0 && mCardData.AllCardData [i].NowHp == 0) {
									SetCardState (ref mTRoleHead [i], (byte)(CARD_STATE.Gray));
							} else {
									SetCardState (ref mTRoleHead [i], (byte)(CARD_STATE.Normal));
							}
					}
					// Only each side's active card sits at its centre spot, and the rest wait at
					// the parking spots. Each side's HP label starts with its active card's HP.
					for (int i=0; i<=BattleSys.FightCardNum-1; i++) {
							if (i == mFighterIdx [0] - 1) {//my
									TransformUtil.SetLocalPositionX (mPCard [i].transform, mFightCardsPos [0].x);
									TransformUtil.SetLocalPositionY (mPCard [i].transform, mFightCardsPos [0].y);//3
									TransformUtil.SetLocalPositionZ (mPCard [i].transform.transform, mFightCardsPos [0].z);
									mLHp [0].text = mCardData.AllCardData [i].NowHp.ToString ();
							} else {
									TransformUtil.SetLocalPositionX (mPCard [i].transform, mDefaultCardsPos [0].x);
									TransformUtil.SetLocalPositionY (mPCard [i].transform, mDefaultCardsPos [0].y);
									TransformUtil.SetLocalPositionZ (mPCard [i].transform.transform, mDefaultCardsPos [0].z);
							}
					}
					for (int i=BattleSys.FightCardNum; i<=BattleSys.FightCardNum*2-1; i++) {
							if (i == mFighterIdx [1] - 1) {
									TransformUtil.SetLocalPositionX (mPCard [i].transform, mFightCardsPos [1].x);
									TransformUtil.SetLocalPositionY (mPCard [i].transform, mFightCardsPos [1].y);//3
									TransformUtil.SetLocalPositionZ (mPCard [i].transform.transform, mFightCardsPos [1].z);
									mLHp [1].text = mCardData.AllCardData [i].NowHp.ToString ();
							} else {
									TransformUtil.SetLocalPositionX (mPCard [i].transform, mDefaultCardsPos [1].x);
									TransformUtil.SetLocalPositionY (mPCard [i].transform, mDefaultCardsPos [1].y);
									TransformUtil.SetLocalPositionZ (mPCard [i].transform.transform, mDefaultCardsPos [1].z);
							}
					}
					for (int i=0; i<2; i++) {
							TransformUtil.SetLocalPositionX (mGHCard [i].transform, mDefaultHCardsPos [i].x);
							TransformUtil.SetLocalPositionX (mGSkill [i].transform, mDefaultGSkillPos [i].x);	
							mLSkill [i].text = "";
							GameObjectUtil.SetGobjActive (mSHead [i].gameObject, false);
							GameObjectUtil.SetGobjActive (mLBuff [i].gameObject, false);
							mLDamage [i].text = "";
							mLBuff [i].text = "";
					}
					// ChangeHp(0) runs before the scans below, because SetHCardData, SetFriendData
					// and SetReBattleCardData all call GetData with these same mStepData and
					// mCardData buffers.
					ChangeHp (0);
					SetHCardData ();
					SetFriendData ();
					SetReBattleCardData ();
					// Textures load one after another, and the round counter and effect data
					// follow only once they are all done.
					yield	return SetCard ();	
					mNowRoundNum = mRoundMaxNum;
					mLRoundNum.text = mNowRoundNum.ToString ();
					yield return BattleSys.GetEffData ();
			} else {
					// With skipping on, no layout is done here; BattleSys's skip effect data loads
					// after 1 s.
					Invoke ("GetSkipEffData", 1f);
			}
	}

	/// <summary>
	/// Invoke target that runs BattleSys.GetSkipEffData as a coroutine.
	/// </summary>
	private void GetSkipEffData () {
		CoroutineManager.StartCoroutineEx (BattleSys.GetSkipEffData ());
	}

	/// <summary>
	/// Portrait for the own side, decided by the first non-empty own slot. A player-kind card uses
	/// the role's head texture and level, and other cards use their own picture at their rank. With
	/// no own card it falls back to the role's head.
	/// </summary>
	private string GetSelfPic () {
		TCardData tempCardData;
		for (int i=0; i<BattleSys.FightCardNum; i++) {
			if (mCardData.AllCardData [i].ID != 0) {
				tempCardData = GCardSys.GetCardData (mCardData.AllCardData [i].ID);
				if (tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER) {//use RoleData set Head pic
					tempCardData = GCardSys.GetCardData (GData.mRoleData.HeadTexID);
					return GCardSys.GetCardPicName (tempCardData.picId, GData.mRoleData.HeadTexLV, true);
				} else {
					return GCardSys.GetCardPicName (tempCardData.picId, mCardData.AllCardData [i].Rank, true);
				}
			}
		}
		tempCardData = GCardSys.GetCardData (GData.mRoleData.HeadTexID);
		return GCardSys.GetCardPicName (tempCardData.picId, GData.mRoleData.HeadTexLV, true);
	}

	#region //Set Loading img
	/// <summary>
	/// Loading screen: hides panels 0–5, reads step 0, resolves the own and enemy portrait names
	/// for the battle kind and loads both. It then sets names and rank nicks and shows Panel7 with
	/// a camera fade-in. Finally it marks mIsDoLoad and starts SetDefaultSetting(false).
	/// </summary>
	private IEnumerator SetLoadBG()
	{
		for(int i=0;i<6;i++)
		{
			GameObjectUtil.SetGobjActive(mPanels[i].gameObject,false);
		}
		string pathname = "";
		string pathname1 = "";	
		BattleSys.GetData(0,ref mStepData,ref mCardData);	
		TCardData tempCardData;
		if(BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindCheerPVP)
		{
			// Cheer PvP takes the own portrait from GData.mMyTeamData at the 1-based
			// mSelfInPKActTeamIdx. The enemy portrait comes from card index 5, using the rival
			// team's head data when that card is player-kind.
			tempCardData = GCardSys.GetCardData(mCardData.AllCardData[GData.mSelfInPKActTeamIdx-1].ID);
            if (tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER){
				tempCardData = GCardSys.GetCardData(GData.mMyTeamData[GData.mSelfInPKActTeamIdx-1].HeadID);
				pathname =GCardSys.GetCardPicName(tempCardData.picId,(byte)GData.mMyTeamData[GData.mSelfInPKActTeamIdx-1].HeadLv,true);
			}else{
				pathname =GCardSys.GetCardPicName(tempCardData.picId,GData.mMyTeamData[GData.mSelfInPKActTeamIdx-1].Rank,true);
			}

			tempCardData = GCardSys.GetCardData(mCardData.AllCardData[5].ID);
			if (tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER){
				tempCardData = GCardSys.GetCardData(GData.mRivalTeamData.HeadID);
				pathname1 =GCardSys.GetCardPicName(tempCardData.picId,(byte)GData.mRivalTeamData.HeadLv,true);
			}else{
				pathname1 =GCardSys.GetCardPicName(tempCardData.picId,(byte)mCardData.AllCardData[5].Rank,true);
			}
		}else if(BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindPVP)
		{
			pathname= GetSelfPic();
			// The PvP opponent is the mPkRoleList entry whose idx equals mNowPKRoleIdx, otherwise
			// the friend match when mNowPkFriendIdx is within UI023_PK's friend list. If neither
			// applies, the enemy portrait name stays empty.
			if(GData.mNowPKRoleIdx>0){
				for(int i=0;i<GData.mPkRoleList.Count;i++){
					if(GData.mPkRoleList[i].idx==GData.mNowPKRoleIdx){
						tempCardData=GCardSys.GetCardData(GData.mPkRoleList[i].plid);
						pathname1=GCardSys.GetCardPicName(tempCardData.picId, GData.mPkRoleList[i].pllv, true);
						break;
					}
				}
			}else if(GData.mNowPkFriendIdx >-1 && GData.mNowPkFriendIdx<MonoSingleton<UI023_PK>.Inst.mFriendsPKRoleList.Count){
				tempCardData=GCardSys.GetCardData(MonoSingleton<UI023_PK>.Inst.mFriendsPKRoleList[GData.mNowPkFriendIdx].plid);
				pathname1=GCardSys.GetCardPicName(tempCardData.picId,  MonoSingleton<UI023_PK>.Inst.mFriendsPKRoleList[GData.mNowPkFriendIdx].pllv, true);
			}
		}else if(BattleSys.BattleKind==(int)BattleSys.battle_kind.BattleKindPkAct && MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx!=-1){
			pathname= GetSelfPic();
			if(GFunction.ChkIdxInAyRange(MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx, GData.mPkRoleListAy)){
				tempCardData=GCardSys.GetCardData(GData.mPkRoleListAy[MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx].headID);
						pathname1=GCardSys.GetCardPicName(tempCardData.picId, GData.mPkRoleListAy[MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx].headLv, true);
			}

		}else if(BattleSys.BattleKind ==(byte)BattleSys.battle_kind.BattleKindGvG){
			pathname= GetSelfPic();
			tempCardData= GCardSys.GetCardData(BattleSys.mEnemyHeadID);
			pathname1=GCardSys.GetCardPicName(tempCardData.picId, BattleSys.mEnemyHeadLV, true);
		}else{
			// Other battles use the picture of the first non-empty enemy slot at its rank.
			pathname = GetSelfPic();
			for(int i=BattleSys.FightCardNum;i<BattleSys.FightCardNum*2;i++)
			{
				if(mCardData.AllCardData[i].ID > 0)
				{
					tempCardData = GCardSys.GetCardData(mCardData.AllCardData[i].ID);
					pathname1=GCardSys.GetCardPicName(tempCardData.picId,mCardData.AllCardData[i].Rank,true);
					break;
				}
			}
		}
		yield return  GCardSys.SetTexture(mTLoadingRole[0],pathname);
		yield return GCardSys.SetTexture(mTLoadingRole[1],pathname1);
		mLoadingName[0].text = GFunction.GetCharacterName(1);
		mLoadingName[1].text = BattleSys.EnemyName;	
        SetNick();
		GameObjectUtil.SetGobjActive(mPanels[6].gameObject,true);
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn,0,null);
		// Set before SetDefaultSetting starts, so a later OnShow(true) only resets the field.
		mIsDoLoad=true;
		CoroutineManager.StartCoroutineEx(SetDefaultSetting(false));		
	}
	#endregion
	#region//NickBanner
    GameObject mMyNickObj;
    GameObject mEnemyNickObj;
	
    UILabel mLblMyNickName;
    UILabel mLblEnemyNickName;
	
    UISprite mImgMyNick;
    UISprite mImgEnemyNick;
	/// <summary>
	/// Rank nickname banners appear only in PvP, cheer PvP, guild and PK ranking act battles. Each
	/// side's badge sprite name is built from GConst.NICK_PIC_ID at the nick id, and the badge
	/// shows only if the id is non-zero and in range. The nickname label is set either way.
	/// </summary>
	void SetNick(){
		if (BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindPVP ||
						BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindCheerPVP ||
						BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindGvG ||
						BattleSys.BattleKind == (int)BattleSys.battle_kind.BattleKindPkAct) {
			GameObjectUtil.SetGobjActive(mMyNickObj,true);
			GameObjectUtil.SetGobjActive(mEnemyNickObj,true);
			if(BattleSys.mEnemyRankNickID==0 || !GFunction.ChkIdxInAyRange(BattleSys.mEnemyRankNickID,GConst.NICK_PIC_ID)){
				GameObjectUtil.SetGobjActive(mImgEnemyNick.gameObject,false);
			}else{
				GameObjectUtil.SetGobjActive(mImgEnemyNick.gameObject,true);
				mImgEnemyNick.spriteName="C1UI_30"+GConst.NICK_PIC_ID[BattleSys.mEnemyRankNickID];
			}
			mLblEnemyNickName.text=GFunction.GetPkRankNickName(BattleSys.mEnemyRankNickID);
			if(GData.mPkRankNickID==0 || !GFunction.ChkIdxInAyRange(GData.mPkRankNickID,GConst.NICK_PIC_ID)){
				GameObjectUtil.SetGobjActive(mImgMyNick.gameObject,false);
			}else{
				GameObjectUtil.SetGobjActive(mImgMyNick.gameObject,true);
				mImgMyNick.spriteName="C1UI_30"+GConst.NICK_PIC_ID[GData.mPkRankNickID];
			}
			mLblMyNickName.text=GFunction.GetPkRankNickName(GData.mPkRankNickID);
		}else{
			GameObjectUtil.SetGobjActive(mMyNickObj,false);
			GameObjectUtil.SetGobjActive(mEnemyNickObj,false);
		}
	}
		#endregion
	/// <summary>
	/// Normal resets the colour to white and alpha to 1, while Gray and Red change only the colour.
	/// UnVisiable and Visible toggle the GameObject, so a hidden card needs Visible, not Normal, to
	/// reappear, as SetDefaultSetting does.
	/// </summary>
	private void SetCardState (ref UITexture obj, byte kind) {
		switch (kind) {
		case (byte)CARD_STATE.Normal:
			obj.alpha = 1.0f;
			obj.color = new Color (1, 1, 1);
			break;
		case (byte)CARD_STATE.Gray:
			obj.color = new Color (0.2f, 0.2f, 0.2f);
			break;
		case (byte)CARD_STATE.Red:
			obj.color = new Color (0.96f, 0.31f, 0.31f);
			break;
		case (byte)CARD_STATE.UnVisiable:
			GameObjectUtil.SetGobjActive (obj.gameObject, false);
			break;
		case (byte)CARD_STATE.Visible:
			GameObjectUtil.SetGobjActive (obj.gameObject, true);
			break;
		}
	}

	/// <summary>
	/// Loads each slot's card picture and head icon in turn, one texture at a time. The source
	/// depends on the battle kind and on player-kind cards, which use role or team head data
	/// instead of the card's own picture. Empty slots only get a fixed head texture.
	/// </summary>
	private IEnumerator SetCard () {
		string picFilename = "";
		string pathname = "";
		TCardData tempCardData;
		for (int i=0; i<BattleSys.FightCardNum*2; i++) {
			if (mCardData.AllCardData [i].ID > 0) {
				tempCardData = GCardSys.GetCardData (mCardData.AllCardData [i].ID);
				// Cheer PvP takes the own slots from GData.mMyTeamData by slot index. Enemy
				// player-kind cards use mRivalTeamData for the first enemy slot and
				// mRivalTeamHeadID/mRivalTeamLv for the next two.
				if (BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindCheerPVP) {
					if (i < BattleSys.FightCardNum) {
						tempCardData = GCardSys.GetCardData (GData.mMyTeamData[i].CardId);
						if (tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER) {
							tempCardData = GCardSys.GetCardData (GData.mMyTeamData[i].HeadID);
							picFilename = GCardSys.GetCardPicName (tempCardData.picId, (byte)GData.mMyTeamData [i].HeadLv, true);
							pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, (byte)GData.mMyTeamData [i].HeadLv);			
						} else {
							picFilename = GCardSys.GetCardPicName (tempCardData.picId, GData.mMyTeamData [i].Rank, true);
							pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, GData.mMyTeamData [i].Rank);			
						}
					} else {
						tempCardData = GCardSys.GetCardData (mCardData.AllCardData [i].ID);
						if (tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER) {
							if (i == BattleSys.FightCardNum) {
								tempCardData = GCardSys.GetCardData (GData.mRivalTeamData.HeadID);
								picFilename = GCardSys.GetCardPicName (tempCardData.picId, (byte)GData.mRivalTeamData.HeadLv, true);
								pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, (byte)GData.mRivalTeamData.HeadLv);
							} else if (i - (BattleSys.FightCardNum + 1) < 2) {
								tempCardData = GCardSys.GetCardData (GData.mRivalTeamHeadID [i - (BattleSys.FightCardNum + 1)]);
								picFilename = GCardSys.GetCardPicName (tempCardData.picId, (byte)GData.mRivalTeamLv [i - (BattleSys.FightCardNum + 1)], true);
								pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, (byte)GData.mRivalTeamLv [i - (BattleSys.FightCardNum + 1)]);
							}
						} else {
							picFilename = GCardSys.GetCardPicName (tempCardData.picId, (byte)mCardData.AllCardData [i].Rank, true);
							pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, (byte)mCardData.AllCardData [i].Rank);			
						}
					}
				} else {
					// For other kinds, an own player-kind card uses the role's head. An enemy
					// player-kind card uses the PvP opponent, PvP friend, PK ranking act selection
					// or guild enemy head, checked in that order. Every other card uses its
					// picture at its rank.
					if (i < BattleSys.FightCardNum && tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER) {
						tempCardData = GCardSys.GetCardData (GData.mRoleData.HeadTexID);
						picFilename = GCardSys.GetCardPicName (tempCardData.picId, GData.mRoleData.HeadTexLV, true);
						pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, GData.mRoleData.HeadTexLV);			
					} else if (i >= BattleSys.FightCardNum && tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER && BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindPVP && GData.mNowPKRoleIdx > 0) {
						for (int j=0; j<GData.mPkRoleList.Count; j++) {
							if (GData.mPkRoleList [j].idx == GData.mNowPKRoleIdx) {
								tempCardData = GCardSys.GetCardData (GData.mPkRoleList [j].plid);
								picFilename = GCardSys.GetCardPicName (tempCardData.picId, GData.mPkRoleList [j].pllv, true);
								pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, GData.mPkRoleList [j].pllv);			
								break;
							}
						}
					} else if (i >= BattleSys.FightCardNum && tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER && BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindPVP && GData.mNowPkFriendIdx > -1) {
						if (GData.mNowPkFriendIdx < MonoSingleton<UI023_PK>.Inst.mFriendsPKRoleList.Count) {
							tempCardData = GCardSys.GetCardData (MonoSingleton<UI023_PK>.Inst.mFriendsPKRoleList [GData.mNowPkFriendIdx].plid);
							picFilename = GCardSys.GetCardPicName (tempCardData.picId, MonoSingleton<UI023_PK>.Inst.mFriendsPKRoleList [GData.mNowPkFriendIdx].pllv, true);
							pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, MonoSingleton<UI023_PK>.Inst.mFriendsPKRoleList [GData.mNowPkFriendIdx].pllv);			
						}
					} else if (i >= BattleSys.FightCardNum && tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER && BattleSys.BattleKind == (int)BattleSys.battle_kind.BattleKindPkAct && MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx != -1) {
						if (GFunction.ChkIdxInAyRange (MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx, GData.mPkRoleListAy)) {
							tempCardData = GCardSys.GetCardData (GData.mPkRoleListAy [MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx].headID);
							picFilename = GCardSys.GetCardPicName (tempCardData.picId, GData.mPkRoleListAy [MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx].headLv, true);
							pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, GData.mPkRoleListAy [MonoSingleton<UI023_PKRankAct>.Inst.mNowSelIdx].headLv);			
						}
					} else if (i >= BattleSys.FightCardNum && tempCardData.cardKind == (byte)GFunction.CHARACTER_CARD_KIND.CC_KIND_PLAYER && BattleSys.BattleKind == (byte)BattleSys.battle_kind.BattleKindGvG) {
						tempCardData = GCardSys.GetCardData (BattleSys.mEnemyHeadID);
						picFilename = GCardSys.GetCardPicName (tempCardData.picId, BattleSys.mEnemyHeadLV, true);
						pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, BattleSys.mEnemyHeadLV);			
					} else {
						picFilename = GCardSys.GetCardPicName (tempCardData.picId, mCardData.AllCardData [i].Rank, true);
						pathname = GCardSys.GetCardHeadPicName (tempCardData.picId, mCardData.AllCardData [i].Rank);			
					}
				}
				//set field headpic
				yield return GCardSys.SetTexture (mTCard [i], picFilename);
				if (i < BattleSys.FightCardNum) {
					yield return GCardSys.SetTexture (mTRoleHead [i], pathname);	
				} else {
					yield return GCardSys.SetTexture (mTRoleHead [i], pathname);
				}
			} else {
				yield	return GCardSys.SetTexture (mTRoleHead [i], "00001-1s");
			}
		}
	}

	#region //Set Info
	//Get Needed CardData ready ,may need some delay
	private void SetHCardData () {
		// Scans the steps from 1 up to the first Attack or UseSkill and records the AddHelp card
		// ids: byte1 below 4 fills the own entry and anything else the enemy's. A later AddHelp on
		// the same side overwrites an earlier one.
		mHCardId [0] = 0;
		mHCardId [1] = 0;
		for (ushort i=1; i<=BattleSys.StepNum; i++) {
			BattleSys.GetData (i, ref mStepData, ref mCardData);
			if (mStepData.kind == (byte)BattleSys.battle_kind.BattleKindAddHelp) {
				if (mStepData.byte1 < 4) {
					mHCardId [0] = mStepData.ushort1;
				} else {
					mHCardId [1] = mStepData.ushort1;
				}
				
			} else if (mStepData.kind == (byte)BattleSys.battle_kind.BattleKindAttack || mStepData.kind == (byte)BattleSys.battle_kind.BattleKindUseSkill) {
				return;
			}
		}
	}
	/// <summary>
	/// Same scan for FriendHelp. It records the friend id and card id, loads the friend texture
	/// with ushort2 cut to a byte as the level, and puts the panel and card at their first
	/// waypoints.
	/// </summary>
	private void SetFriendData () {
		GameObjectUtil.SetGobjActive (mGFriendPanel.gameObject, false);
		mIsFriendHelp = false;
		for (ushort i=1; i<=BattleSys.StepNum; i++) {
			BattleSys.GetData (i, ref mStepData, ref mCardData);
			if (mStepData.kind == (byte)BattleSys.battle_kind.BattleKindFriendHelp) {
					mIsFriendHelp = true;
					mFriendId = mStepData.ushort1;
					byte tempLv = (byte)mStepData.ushort2;
					mFriendCardId = mStepData.ushort3;
					GCardSys.SetTexture (mTFriendCard, mFriendId, tempLv, true);
					mGFriendPanel.transform.localPosition = mFCardsPos [0];
					mTFriendCard.transform.localPosition = mFCardsPos [2];
			} else if (mStepData.kind == (byte)BattleSys.battle_kind.BattleKindAttack || mStepData.kind == (byte)BattleSys.battle_kind.BattleKindUseSkill) {
					return;
			}
				
		}
	}
	/// <summary>
	/// Same scan for ReBattleHelp ids, split on byte1 below 4 as in SetHCardData.
	/// </summary>
	private void SetReBattleCardData () {
		mReBattleCardId [0] = 0;
		mReBattleCardId [1] = 0;
		for (ushort i=1; i<=BattleSys.StepNum; i++) {
			BattleSys.GetData (i, ref mStepData, ref mCardData);
			if (mStepData.kind == (byte)BattleSys.battle_kind.BattleKindReBattleHelp) {
					if (mStepData.byte1 < 4) {
							mReBattleCardId [0] = mStepData.ushort1;

					} else {
							mReBattleCardId [1] = mStepData.ushort1;
					}					
			} else if (mStepData.kind == (byte)BattleSys.battle_kind.BattleKindAttack || mStepData.kind == (byte)BattleSys.battle_kind.BattleKindUseSkill) {
					return;
			}
		}
	}
	/// <summary>
	/// Begins playback. CancelInvoke drops anything still scheduled, the step, combo and union
	/// counters reset, the skip button appears, panels below Panel5 turn on and the intro machine
	/// starts.
	/// </summary>
	public void StartBattle () {
		CancelInvoke ();
		mBattleStep = (byte)BattleStartStep.BattleBegin;
		mTempFighterIdx = 0;
		mStep = 0;
		mComboIdx = 0;
		mComboKind = 0;
		GameObjectUtil.SetGobjActive (mGSkip, true);
		for (int i=0; i<7; i++) {
			GameObjectUtil.SetGobjActive (mPanels [i].gameObject, (i < (byte)BattlePanel.Panel5));
		}
		LoadingEff.LoadingEnd (null);
		DoNextStep ();
		for (int i=0; i<mImgComboHintAy.Length; i++) {
			GameObjectUtil.SetGobjActive (mImgComboHintAy [i], false);
		}
		// Combo fade-outs tween the buff labels to alpha 0, so their alpha is restored here.
		mLBuff[0].alpha = 1;
		mLBuff[1].alpha = 1;
	}
	#endregion

	#region obj
	/// <summary>
	/// Binds every widget by hierarchy path, adds EffectPos components to the card and hit anchors,
	/// and sets the layout constants. It wires Bskip, BEndBattle and Breplay to SkipBattle,
	/// EndBattle and ReplayBattle by name. The slot arrays fill indexes 0–9, first the GL (own)
	/// paths and then the GR (enemy) paths, five per side.
	/// </summary>
	protected override void OnLoadComplete () {
		mGHCard [0] = GameObject.Find ("UI005_Battle/Panel4/GLHCard/UI_Card");
		mGHCard [1] = GameObject.Find ("UI005_Battle/Panel4/GRHCard/UI_Card");
		mSHp [0] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GLHps/S_HpL1");
		mSHp [1] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GLHps/S_HpL2");
		mSHp [2] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GLHps/S_HpL3");
		mSHp [3] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GLHps/S_HpL4");
		mSHp [4] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GLHps/S_HpL5");
		mSHp [5] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GRHps/S_HpL1");
		mSHp [6] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GRHps/S_HpL2");
		mSHp [7] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GRHps/S_HpL3");
		mSHp [8] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GRHps/S_HpL4");
		mSHp [9] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GRHps/S_HpL5");
		mSNowHp [0] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GLHps/S_HpL0");
		mSNowHp [1] = ComponentUtil.GetComponent<UIFilledSprite> ("UI005_Battle/Panel3/GRHps/S_HpL0");
		mPCard [0] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GLCards/PCard1");
		mPCard [1] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GLCards/PCard2");
		mPCard [2] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GLCards/PCard3");
		mPCard [3] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GLCards/PCard4");
		mPCard [4] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GLCards/PCard5");
		mPCard [5] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GRCards/PCard1");
		mPCard [6] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GRCards/PCard2");
		mPCard [7] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GRCards/PCard3");
		mPCard [8] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GRCards/PCard4");
		mPCard [9] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GRCards/PCard5");
		mEPCards [0] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/PCard1/GEffect");
		mEPCards [1] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/PCard2/GEffect");
		mEPCards [2] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/PCard3/GEffect");
		mEPCards [3] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/PCard4/GEffect");
		mEPCards [4] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/PCard5/GEffect");
		mEPCards [5] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/PCard1/GEffect");
		mEPCards [6] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/PCard2/GEffect");
		mEPCards [7] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/PCard3/GEffect");
		mEPCards [8] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/PCard4/GEffect");
		mEPCards [9] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/PCard5/GEffect");
		mEPEff [0] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/GEffect1");
		mEPEff [1] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/GEffect2");
		mEPEff [2] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/GEffect1");
		mEPEff [3] = ComponentUtil.AddComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/GEffect2");
		mGSkill [0] = GameObject.Find ("UI005_Battle/Panel5/G1");
		mGSkill [1] = GameObject.Find ("UI005_Battle/Panel5/G2");
		mLSkill [0] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel5/G1/Label");
		mLSkill [1] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel5/G2/Label");
		mTCard [0] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GLCards/PCard1/S1");
		mTCard [1] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GLCards/PCard2/S1");
		mTCard [2] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GLCards/PCard3/S1");
		mTCard [3] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GLCards/PCard4/S1");
		mTCard [4] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GLCards/PCard5/S1");
		mTCard [5] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GRCards/PCard1/S1");
		mTCard [6] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GRCards/PCard2/S1");
		mTCard [7] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GRCards/PCard3/S1");
		mTCard [8] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GRCards/PCard4/S1");
		mTCard [9] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel2/GRCards/PCard5/S1");
		mTRoleHead [0] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSLRoleHead/S1");
		mTRoleHead [1] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSLRoleHead/S2");
		mTRoleHead [2] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSLRoleHead/S3");
		mTRoleHead [3] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSLRoleHead/S4");
		mTRoleHead [4] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSLRoleHead/S5");
		mTRoleHead [5] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSRRoleHead/S1");
		mTRoleHead [6] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSRRoleHead/S2");
		mTRoleHead [7] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSRRoleHead/S3");
		mTRoleHead [8] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSRRoleHead/S4");
		mTRoleHead [9] = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel3/GSRRoleHead/S5");
		mCardPropSprite [0] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GLHps/S4");
		mCardPropSprite [1] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GLHps/S5");
		mCardPropSprite [2] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GLHps/S6");
		mCardPropSprite [3] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GLHps/S7");
		mCardPropSprite [4] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GLHps/S8");
		// The right-side property badges are bound in reverse order, S11 down to S7.
		mCardPropSprite [5] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GRHps/S11");
		mCardPropSprite [6] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GRHps/S10");
		mCardPropSprite [7] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GRHps/S9");
		mCardPropSprite [8] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GRHps/S8");
		mCardPropSprite [9] = ComponentUtil.GetComponent<UISlicedSprite> ("UI005_Battle/Panel3/GRHps/S7");

		for(int i=0;i<mImgComboHintAy.Length;i++)
		{
			if(i<5){
				mImgComboHintAy[i]=GameObject.Find(ResName+"/Panel3/GSLRoleHead/panCover/imgCover"+(i+1));
			}else{
				mImgComboHintAy[i]=GameObject.Find(ResName+"/Panel3/GSRRoleHead/panCover/imgCover"+(i-4));
			}
		}

		mLDamage [0] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel2/GLCards/Panel/Label");
		mLDamage [1] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel2/GRCards/Panel/Label");
		// The order of mFont must match GetPropertyCounter's results 0, 1 and 2.
		mFont [0] = mLDamage [0].font;
		UILabel tempLabel = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel2/Font/ArtFont5");
		mFont [1] = tempLabel.font;
		tempLabel = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel2/Font/ArtFont6");
		mFont [2] = tempLabel.font;
		mLHp [0] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel3/GLHps/Label");
		mLHp [1] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel3/GRHps/Label");
		mSHead [0] = ComponentUtil.GetComponent<UISprite> ("UI005_Battle/Panel3/GSLRoleHead/Panel/S4");
		mSHead [1] = ComponentUtil.GetComponent<UISprite> ("UI005_Battle/Panel3/GSRRoleHead/Panel/S4");
		mPDamage [0] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GLCards/Panel");
		mPDamage [1] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2/GRCards/Panel");
		mLBuff [0] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel2/GLCards/Label");
		mLBuff [1] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel2/GRCards/Label");
		mPanels [0] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel1");
		mPanels [1] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel2");
		mPanels [2] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel3");
		mPanels [3] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel4");
		mPanels [4] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel5");
		mPanels [5] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel6");
		mPanels [6] = ComponentUtil.GetComponent<UIPanel> ("UI005_Battle/Panel7");
		mTBG = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel1/G1");
		mGTouch = GameObject.Find ("UI005_Battle/Panel6/TOUCH");
		mGReplay = GameObject.Find ("UI005_Battle/Panel6/Breplay");
		mGSkip = GameObject.Find ("UI005_Battle/Panel4/Bskip");
		mLRoundNum = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel4/L1");
		mTLoadingRole[0]=ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel7/Player/img");
		mTLoadingRole[1]=ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel7/Enemy/img");
		mTFriendCard = ComponentUtil.GetComponent<UITexture> ("UI005_Battle/Panel5/G3/G1/S1");
		mGFriendPanel = GameObject.Find ("UI005_Battle/Panel5/G3/G1");
		mLoadingName [0] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel7/Player/Label");
		mLoadingName [1] = ComponentUtil.GetComponent<UILabel> ("UI005_Battle/Panel7/Enemy/Label");
        mMyNickObj = GameObject.Find(ResName + "/Panel7/Player/grpPkRankNick");
        mEnemyNickObj = GameObject.Find(ResName + "/Panel7/Enemy/grpPkRankNick");
        mLblMyNickName = ComponentUtil.GetComponent<UILabel>(ResName + "/Panel7/Player/grpPkRankNick/lblNickName");
        mLblEnemyNickName = ComponentUtil.GetComponent<UILabel>(ResName + "/Panel7/Enemy/grpPkRankNick/lblNickName");
        mImgMyNick = ComponentUtil.GetComponent<UISprite>(ResName + "/Panel7/Player/grpPkRankNick/imgNick");
        mImgEnemyNick = ComponentUtil.GetComponent<UISprite>(ResName + "/Panel7/Enemy/grpPkRankNick/imgNick");
		
		// The active cards sit at x ±250; benched cards park at ±900 and helper cards stop at
		// ±200.
		mFightCardsPos[0]=new Vector3(-250,-3,0);
		mFightCardsPos[1]=new Vector3(250,-3,0);
		
		mTargetHCardsPos[0]=new Vector3(-200,0,0);
		mTargetHCardsPos[1]=new Vector3(200,0,0);
		mDefaultCardsPos[0]=new Vector3(-900,-3,0);
		mDefaultCardsPos[1]=new Vector3(900,-3,0);
		mDefaultHCardsPos[0]=new Vector3(-900,0,0);
		mDefaultHCardsPos[1]=new Vector3(900,0,0);
		mDefaultLDamPos[0]=new Vector3(-230,140,-20);
		mDefaultLDamPos[1]=new Vector3(230,140,-20);
		mTargetLDamPos[0]=new Vector3(-320,200,-20);
		mTargetLDamPos[1]=new Vector3(320,200,-20);
		mDefaultEffpos[0]=new Vector3(-188,29,-40);
		mDefaultEffpos[1]=new Vector3(188,29,-40);
		mFCardsPos[0]=new Vector3(-800,0,0);
		mFCardsPos[1]=new Vector3(-580,0,0);
		mFCardsPos[2]=new Vector3(0,0,0);
		mFCardsPos[3]=new Vector3(654,0,0);
		mFCardsPos[4]=new Vector3(1380,0,0);
		
		mEffPos [0] = ComponentUtil.GetComponent<EffectPos> ("UI005_Battle/Panel3/EffectItem");
		mEffPos [1] = ComponentUtil.GetComponent<EffectPos> ("UI005_Battle/Panel2.5/EffectItem");
		mEffPos [2] = ComponentUtil.GetComponent<EffectPos> ("UI005_Battle/Panel2/GLCards/Panel/EffectItem");
		mEffPos [3] = ComponentUtil.GetComponent<EffectPos> ("UI005_Battle/Panel2/GRCards/Panel/EffectItem");
		mEffPos [4] = ComponentUtil.GetComponent<EffectPos> ("UI005_Battle/Panel6/EffectItem");
		AddBtnEvent ("UI005_Battle/Panel4/Bskip", "SkipBattle");
		AddBtnEvent ("UI005_Battle/Panel6/BEndBattle", "EndBattle");
		AddBtnEvent ("UI005_Battle/Panel6/Breplay", "ReplayBattle");
		// The skip button stays hidden until StartBattle shows it.
		GameObjectUtil.SetGobjActive(mGSkip,false);
		mIsSkipBattle=GPlayerPrefs.IsBattleSkip;
	}
	#endregion

	#region show
	/// <summary>
	/// The first show hides the first open caller screen found, in the listed order, and starts
	/// SetLoadBG. Later shows only rerun SetDefaultSetting(true). Hiding calls
	/// RMSPreLoadMgr.ClearResObjs.
	/// </summary>
	protected override void OnShow (bool show) {
		if (show) {
			if (!mIsDoLoad) {
				if (MonoSingleton<UI004_Explore>.IsExist) {
						MonoSingleton<UI004_Explore>.Inst.Show (false);
				} else if (MonoSingleton<UI023_BossChallenge>.IsExist) {
						MonoSingleton<UI023_BossChallenge>.Inst.Show (false);
				} else if (MonoSingleton<UI023_BossExplore>.IsExist) {
						MonoSingleton<UI023_BossExplore>.Inst.Show (false);
				} else if (MonoSingleton<UI023_PK>.IsExist) {
						MonoSingleton<UI023_PK>.Inst.Show (false);
				} else if (MonoSingleton<UI025_CheerPK>.IsExist) {
						MonoSingleton<UI025_CheerPK>.Inst.Show (false);
				} else if (MonoSingleton<UI026_GuildBattle>.IsExist) {
						MonoSingleton<UI026_GuildBattle>.Inst.Show (false);
				}else if (MonoSingleton<UI023_PKRankAct>.IsExist) {
						MonoSingleton<UI023_PKRankAct>.Inst.Show (false);
				}

				CoroutineManager.StartCoroutineEx(SetLoadBG()); 
			}
			else
			{
				CoroutineManager.StartCoroutineEx(SetDefaultSetting(true));		
			}
		}else{
			RMSPreLoadMgr.ClearResObjs();
		}

	}
	#endregion
}
