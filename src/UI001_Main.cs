/*
 * Main hub screen. When shown it copies role stats, loads the saved terrain, starts at most one
 * newbie guide step and refreshes the mission, alert and love-letter indicators. Hiding it tears
 * down its companion UIs, the emit manager, terrain resources and its own instance. Each button
 * wired in OnLoadComplete passes IsCanClickMainUi first, and several hide this screen before
 * opening another. Value-change notices arrive through AddScroll, which queues ScrollObj clones of
 * a hidden template; PlayScroll starts one per tick, and each clone rises, fades and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class UI001_Main:UISingleton<UI001_Main>
{
	/// <summary>
	/// One floating value-change notice. The constructor clones the template under the container at
	/// once, and StartScroll later animates it.
	/// </summary>
	public class ScrollObj
	{
		private bool mIsStart;
		private UISlicedSprite mBackSprite;
		private UISprite mEmitSprite;
		private UILabel mPlusLabel;
		private UILabel mMinusLabel;
		/// <summary>
		/// Target of the 1.6 s rise: from the start at (0,-75,0) the clone travels 275 units up.
		/// </summary>
		private Vector3 mEndPos=new Vector3(0,200,0);
		public GameObject mScrollObj;
		/// <summary>
		/// Needs this screen loaded, since it reads mScrollModel and mScrollContain from the
		/// singleton.
		/// </summary>
		public ScrollObj(EmitType type,int val)
		{
			mScrollObj=GameObject.Instantiate(MonoSingleton<UI001_Main>.Inst.mScrollModel)as GameObject;
			mScrollObj.transform.parent = MonoSingleton<UI001_Main>.Inst.mScrollContain.transform;
			mScrollObj.transform.localPosition=new Vector3(0,-75,0);
			mScrollObj.transform.localScale=Vector3.one;
			GameObjectUtil.SetGobjActive(mScrollObj ,true);
			mBackSprite=GameObjectUtil.FindChildGameObjectByName(mScrollObj,"S0").GetComponent<UISlicedSprite>();
			mEmitSprite=GameObjectUtil.FindChildGameObjectByName(mScrollObj,"S1").GetComponent<UISprite>();
			mPlusLabel = GameObjectUtil.FindChildGameObjectByName(mScrollObj,"L0").GetComponent<UILabel>();
			mMinusLabel = GameObjectUtil.FindChildGameObjectByName(mScrollObj,"L1").GetComponent<UILabel>();
			mEmitSprite.spriteName=GetIconSpriteName(type);
			// Positive values show the plus label and anything else shows the minus label with the
			// magnitude: 12 gives "+ 12", -5 gives "- 5" and 0 gives "- 0".
			if(val > 0)
			{
				GameObjectUtil.SetGobjActive (mPlusLabel.gameObject, true);
				GameObjectUtil.SetGobjActive (mMinusLabel.gameObject, false);
				mPlusLabel.text = "+ "+val;
			}
			else
			{
				GameObjectUtil.SetGobjActive(mPlusLabel.gameObject,false);
				GameObjectUtil.SetGobjActive(mMinusLabel.gameObject,true);
				mMinusLabel.text="- "+Mathf.Abs(val);
			}
		}
		public void StartScroll ()
		{
			// Guards against a second tween and fade coroutine being started on the same clone.
			if(mIsStart)
				return;
			mIsStart = true;
			// The rise lasts 1.6 s and EndScroll destroys the clone when it finishes. The fades
			// start at 0.8 s and last 0.8 s, so both end together.
			HOTween.To(mScrollObj.transform,1.6f, new TweenParms().Prop("localPosition",mEndPos)
			                                    	  .OnComplete(EndScroll));
			CoroutineManager.StartCoroutineEx(MidScroll());
		}
		IEnumerator MidScroll()
		{
			// Waits the shared 0.8 s, the first half of the rise, then fades all four widgets to
			// transparent.
			yield return UI001_Main.mWaitMidScr;
			HOTween.To(mBackSprite,0.8f,new TweenParms().Prop("alpha",0));
			HOTween.To(mEmitSprite,0.8f,new TweenParms().Prop("alpha",0));
			HOTween.To(mPlusLabel,0.8f,new TweenParms().Prop("alpha",0));
			HOTween.To (mMinusLabel,0.8f,new TweenParms().Prop("alpha",0));
		}
		private void EndScroll()
		{
			GameObject.Destroy(mScrollObj);
		}
		/// <summary>
		/// Maps each EmitType to its icon sprite; any type not listed gets an empty name.
		/// </summary>
		string GetIconSpriteName(EmitType type)
		{
			switch(type)
			{
			case EmitType.Art:
				return "C1UI_098";
			case EmitType.Charm:
				return "C1UI_101";
			case EmitType.Coupon:
				return "C1UI_047";
			case EmitType.Energy:
				return "C1UI_046";
			case EmitType.Exp:
				return "C1UI_045";
			case EmitType.Gem:
				return "C1UI_048";
			case EmitType.Liter:
				return "C1UI_096";
			case EmitType.Money:
				return "C1UI_044";
			case EmitType.Other:
				return "C1UI_100";
			case EmitType.Physic:
				return "C1UI_099";
			case EmitType.Tech:
				return "C1UI_097";
			case EmitType.Guild1:
				return "C1UI_285a";
			case EmitType.Guild2:
				return "C1UI_285b";
			case EmitType.Guild3:
				return "C1UI_285c";
			default:
				return string.Empty;
			}
		}
	}
	/// <summary>
	/// Static so it can be set before this screen exists. OnShow passes a nonzero value to
	/// PhoneRing, and nothing here resets it.
	/// </summary>
	public static byte mIsNewMission = 0;
	/// <summary>
	/// Index of the next queued notice that PlayScroll will start.
	/// </summary>
	int mSCObjCount;
	public UILabel mCoinL;
	public UILabel mGemL;
	public UILabel mLVL;
	public UILabel mExpL;
	public UILabel mActRecL;
	public UILabel mDateRecL;
	public UIFilledSprite mFilledS;
	public UILabel[] mDateEngy=new UILabel[2];
	public UILabel[] mActEgyL=new UILabel[2];
	UILabel mMapL;
	UISprite mMapS;
	UILabel mMissionNum;
	public int mEnergy;
	public int mExp;
	public int mLv;
	public int mCoin;
	public int mGem;
	public GameObject mScrollContain;
	public GameObject mScrollModel;
	GameObject mAniNewMission;
	GameObject mAniMissionDone;
	GameObject mAniSpMission;
	GameObject mAniAlert;
	GameObject mAniActAlert;
	GameObject mEftObj;
	EffectPos mEffPos;
	GameObject mBtnLoveLetter;
	/// <summary>
	/// Notices that have been created; entries stay until PlayScroll clears the list after starting
	/// all of them.
	/// </summary>
	List<ScrollObj> mSCObjList=new List<ScrollObj>();
	/// <summary>
	/// A single WaitForSeconds shared by every ScrollObj's MidScroll.
	/// </summary>
	public static WaitForSeconds mWaitMidScr = new WaitForSeconds(0.8f);
	/// <summary>
	/// Character index (relation slot plus one) that ChkLoveLetter sets and LoveLetter opens.
	/// </summary>
	byte mNowLoveLetterCharIdx;
	/// <summary>
	/// Set by LoginShow and cleared at the end of the next OnShow(true), so only that show skips
	/// ChkCanGetGQuestReward.
	/// </summary>
	bool mIsLoginShow;
	private void Awake()
	{
		UiMask = false;
	}
	private void Mail()
	{
		if(!IsCanClickMainUi())
			return;
		GFunction.ChkNewbieProcess();
		// Show(false) runs OnShow(false), which destroys this singleton, so leaving for another
		// screen tears the main UI down.
		Show(false);
		MonoSingleton<UI006_Mission>.Inst.OpenMission();
	}
	private void Activity()
	{
		if(!IsCanClickMainUi()) return;
		// Sends request 16,0 and starts waiting on the matching 16,0 reply.
		MonoSingleton<Com_Socket>.Inst.SendMsg(16,0);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16,0);
	}
	private void Map()
	{
		if(!IsCanClickMainUi()) return;
		//-----切圖-----//
		if(MonoSingleton<SMS>.Inst.CurTerrain == ETerrain.School)
		{
			MonoSingleton<SMS>.Inst.LoadTerrain(ETerrain.Shop,ENewCamEffect.FadeIn);
		}
		else if(MonoSingleton<SMS>.Inst.CurTerrain == ETerrain.Shop)
			MonoSingleton<SMS>.Inst.LoadTerrain(ETerrain.School,ENewCamEffect.FadeIn);
		// Runs right after the load request, so the icon follows whatever CurTerrain SMS reports
		// at this point. On terrains other than School and Shop nothing was loaded above.
		ChgMapIcon();
	}
	private void Menu()
	{
		if(!IsCanClickMainUi()) return;
		GFunction.ChkNewbieProcess();
		Show (false);
		MonoSingleton<UI001_Menu>.Inst.OpenMenu(0);
	}
	private void Explo()
	{
		if(!IsCanClickMainUi()) return;
		//-----切到副本-----//
		Show(false);
		GFunction.ChkNewbieProcess();
		MonoSingleton<UI004_Story>.Inst.OpenStory();
	}
	private void CardSpin()
	{
		if(!IsCanClickMainUi()) return;
		GFunction.ChkNewbieProcess();
		Show(false);
		MonoSingleton<UI009_Cashapon>.Inst.OpenGaSha();
	}
	private void BuyAct()
	{
		if(!IsCanClickMainUi()) return;
		// BuyAct (button B4) and BuyDate (B5) open the same energy UI and differ only in mode 1 or
		// 2.
		MonoSingleton<UI011_Energy>.Inst.OpUI(1);
	}
	private void BuyDate()
	{
		if(!IsCanClickMainUi()) return;
		MonoSingleton<UI011_Energy>.Inst.OpUI(2);
	}
	private void BuyGem()
	{
		if(!IsCanClickMainUi()) return;
		// APK builds open the Android prepaid UI; other builds open the store with SuccessAct as
		// its callback.
		if (GDefine._IsAPK)
			MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.Main);
		else
			MonoSingleton<UI009_Prepaid>.Inst.OpenStore(SuccessAct);
	}
	private void SuccessAct()
	{
		// Mutes music and hides this screen, which through OnShow(false) also destroys it.
		MonoSingleton<AudioSys>.Inst.MuteMusic(true);
		Show(false);
	}
	///--------------------------INNER FUNCTION-----------------------
	private void ChgMapIcon()
	{
		// Only School and Shop change the icon; other terrains keep the previous sprite and text.
		// localScale sets the sprite's drawn size here.
		switch(MonoSingleton<SMS>.Inst.CurTerrain)
		{
		case ETerrain.School:
			mMapS.spriteName = "C1UI_011";
			mMapL.text = GFunction.GetCommStr(16);
			mMapS.gameObject.transform.localScale=new Vector3(88,104,0);
			break;
		case ETerrain.Shop:
			mMapS.spriteName = "C1UI_008";
			mMapL.text = GFunction.GetCommStr(15);
			mMapS.gameObject.transform.localScale=new Vector3(114,80,0);
			break;
		}
	}
	
	private void DestroyRelativeUI()
	{
		// Each companion UI is hidden and then destroyed, and only when it already exists.
		if(MonoSingleton<UI014_CommSelect>.IsExist)
		{
			MonoSingleton<UI014_CommSelect>.Inst.Show(false);
			MonoSingleton<UI014_CommSelect>.DestroyInst();
		}
		if(MonoSingleton<UI016_Club>.IsExist)
		{
			MonoSingleton<UI016_Club>.Inst.Show(false);
			MonoSingleton<UI016_Club>.DestroyInst();
		}
		if(MonoSingleton<UI001_Timebar>.IsExist)
		{
			MonoSingleton<UI001_Timebar>.Inst.Show(false);
			MonoSingleton<UI001_Timebar>.DestroyInst();
		}
		if(MonoSingleton<UI001_MissionHint>.IsExist)
		{
			MonoSingleton<UI001_MissionHint>.Inst.Show(false);
			MonoSingleton<UI001_MissionHint>.DestroyInst();
		}

	}
	bool IsCanClickMainUi()
	{
		// Clicks are refused while a camera effect runs, while any UI mask is counted, or while a
		// terrain is loading.
		return (!MonoSingleton<CameraEff>.Inst.IsEffing && GData.mUiMaskCount<=0 && !MonoSingleton<SMS>.Inst.mIsTerrainLoading );
	}
	private void PlayScroll()
	{
		// Runs every 0.33 s once AddScroll starts it, and each tick starts one queued notice. With
		// two queued, tick 1 starts [0], tick 2 starts [1] and tick 3 resets the index and clears
		// the list. The repeating call then idles on this empty check until the screen is hidden.
		if(mSCObjList.Count == 0)
			return;
		if(mSCObjList.Count>0 && mSCObjCount<mSCObjList.Count)
		{
			mSCObjList[mSCObjCount].StartScroll();
			mSCObjCount++;
		}
		else if(mSCObjCount >= mSCObjList.Count)
		{
			// Clearing only drops the references; each clone destroys itself in EndScroll.
			mSCObjCount=0;
			mSCObjList.Clear();
		}
	}
	void PlaySpEvtAvg()
	{
		MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.Avg,EUi.Main);
	}
	void LoveLetter()
	{
		if(!IsCanClickMainUi()) return;
		// Opens character info only when the stored index passes ChkCharacterIdx.
		if(GFunction.ChkCharacterIdx(mNowLoveLetterCharIdx))
		{
			Show(false);
			MonoSingleton<UI013_CharInfo>.Inst.OpenCharInfo(mNowLoveLetterCharIdx);
			LoadingEff.LoadingClear(null);
		}
	}
	void ChkLoveLetter()
	{
		// Scans relation slots 0 to 5. The first slot in love state 1 shows the button and stores
		// slot+1, so slot 2 gives index 3. With none, the button is hidden and the old index stays
		// as it was.
		for(int i=0;i<6;i++)
		{
			if(GData.mRelation.relationAy[i].fallInLoveStat == 1)
			{
				GameObjectUtil.SetGobjActive(mBtnLoveLetter,true);
				mNowLoveLetterCharIdx = (byte)(i+1);
				break;
			}
			else
				GameObjectUtil.SetGobjActive(mBtnLoveLetter,false);
		}
	}
	protected override void OnLoadComplete ()
	{
		// The layer is set to Bottom only when the object carries a UILayer.
		UILayer _layer = gameObject.GetComponent<UILayer>();
		if(_layer != null)
		{
			_layer.Kind = UILayer.LayerKind.Bottom;
		}
		mFilledS=ComponentUtil.GetComponent<UIFilledSprite>   ("UI001_Main/F0");
		mCoinL = ComponentUtil.GetComponent <UILabel>         ("UI001_Main/L0");
		mLVL   = ComponentUtil.GetComponent <UILabel>         ("UI001_Main/L1");
		mExpL  = ComponentUtil.GetComponent <UILabel>         ("UI001_Main/L2");
		mGemL  = ComponentUtil.GetComponent <UILabel>         ("UI001_Main/B6/L0");
		mMapL  = ComponentUtil.GetComponent <UILabel>         ("UI001_Main/B1/L0");
		mActRecL    = ComponentUtil.GetComponent <UILabel>    ("UI001_Main/B4/L5");
		mDateRecL   = ComponentUtil.GetComponent <UILabel>    ("UI001_Main/B5/L5");
		mMissionNum = ComponentUtil.GetComponent <UILabel>    ("UI001_Main/B0/L1");
		mActEgyL[0] = ComponentUtil.GetComponent <UILabel>    ("UI001_Main/B4/L0");
		mActEgyL[1] = ComponentUtil.GetComponent <UILabel>    ("UI001_Main/B4/L1");
		mDateEngy[0]= ComponentUtil.GetComponent <UILabel>    ("UI001_Main/B5/L0");
		mDateEngy[1]= ComponentUtil.GetComponent <UILabel>    ("UI001_Main/B5/L1");
		mMapS       = ComponentUtil.GetComponent <UISprite>   ("UI001_Main/B1/S0");
		mScrollModel   = GameObjectUtil.FindChildGameObjectByName(gameObject,"ScrollModel");
		// The template stays inactive; ScrollObj clones it and activates each copy.
		GameObjectUtil.SetGobjActive(mScrollModel,false);
		mScrollContain = GameObjectUtil.FindChildGameObjectByName(gameObject,"Contain");

		mEffPos        = ComponentUtil.GetComponent<EffectPos>("UI001_Main/Center");

		AddBtnEvent("UI001_Main/B0","Mail");
		AddBtnEvent("UI001_Main/B1","Map");
		AddBtnEvent("UI001_Main/B2","Menu");
		AddBtnEvent("UI001_Main/B3","Explo");
		AddBtnEvent("UI001_Main/B4","BuyAct");
		AddBtnEvent("UI001_Main/B5","BuyDate");
		AddBtnEvent("UI001_Main/B6","BuyGem");
		AddBtnEvent("UI001_Main/B7","CardSpin");
		AddBtnEvent(ResName+"/B8","Activity");
		AddBtnEvent(ResName+"/B9","LoveLetter");
		mBtnLoveLetter = GameObject.Find(ResName+"/B9");
		// These indicators start hidden; ChkLoveLetter, ChkNeedAlert and PhoneRing turn them on as
		// the state requires.
		GameObjectUtil.SetGobjActive(mBtnLoveLetter,false);
		mAniActAlert    = GameObject.Find(ResName+"/B8/S0");
		GameObjectUtil.SetGobjActive(mAniActAlert,false);
		mAniNewMission  = GameObject.Find(ResName+"/B0/grpAni/aniNewMission");
		GameObjectUtil.SetGobjActive(mAniNewMission,false);
		mAniMissionDone = GameObject.Find(ResName+"/B0/grpAni/aniMissionDone");
		GameObjectUtil.SetGobjActive(mAniMissionDone,false);
		mAniSpMission   = GameObject.Find(ResName+"/B0/grpAni/aniSpMission");
		GameObjectUtil.SetGobjActive(mAniSpMission,false);
		mAniAlert = GameObject.Find(ResName+"/B2/S1");
		GameObjectUtil.SetGobjActive(mAniAlert,false);

	}
	protected override void OnShow (bool show)
	{
		if(show)
		{
			// Cached copies of role stats. UpdateAllValue refreshes the same five values without
			// the UI refresh call.
			mLv   = GData.mRoleData.LV;
			mCoin = (int)GData.mRoleData.Coin;
			mGem  = (int)GData.mRoleData.Gem;
			mExp  = (int)GData.mRoleData.Exp;
			mEnergy = GData.mRoleData.CurAct;
			GUIUpdateMag.RefreshMainUI();
			///------Terrain---//
			MonoSingleton<SMS>.Inst.LoadTerrain(GData.mNowLocation,ENewCamEffect.FadeIn);
			ChgMapIcon();
			//---Newbie---//
			if(!GMissionMgr.ChkMissionClear(ENewbieGuide.Story) &&
			   GData.mExploSav[0].Done == 0)
			{
				// The first matching branch picks the guide, in the order Story, Date, DrawCard,
				// Finish and Mission. Story needs the Story mission uncleared and the first
				// exploration entry not done.
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Story);
			}
			else if(GMissionMgr.ChkMissionClear(ENewbieGuide.Story) &&
					!GMissionMgr.ChkMissionClear(ENewbieGuide.Date))
			{
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Date);
			}
			else if(GMissionMgr.ChkMissionClear(ENewbieGuide.Date) &&
					!GMissionMgr.ChkMissionClear(ENewbieGuide.DrawCard) &&
					GData.mMachine[0].Coupon>0 &&
					GData.mRoleBagData.bagVolume*50 > GFunction.GetBagCardNum())
			{
				// DrawCard also needs a coupon on machine 0 and bag room: bagVolume 2 allows 100
				// cards, so 99 in the bag passes and 100 does not.
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.DrawCard);
			}
			else if(GMissionMgr.ChkMissionClear(ENewbieGuide.DrawCard) &&
			        !GMissionMgr.ChkMissionClear(ENewbieGuide.Finish))
			{
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Finish);	
			}
			else if(GMissionMgr.ChkMissionClear(ENewbieGuide.Reward) &&
					!GMissionMgr.ChkMissionClear(ENewbieGuide.Mission))
			{
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Mission);
			}
			else 
			{
				// The Reward guide starts only when no newbie UI exists, DrawCard is cleared and
				// Reward is not. The daily UI opens either way in this branch.
				if(!MonoSingleton<UI_Newbie>.IsExist &&
				   !GMissionMgr.ChkMissionClear(ENewbieGuide.Reward) && 
			           GMissionMgr.ChkMissionClear(ENewbieGuide.DrawCard))
				{
					MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Reward);
				}
				MonoSingleton<UI001_Daily>.Inst.OpUI();
				
			}
			
			UpdateMissionNum();
			MonoSingleton<EmitManager>.Inst.LoadEmit();
			if(mIsNewMission != 0)
			{
				PhoneRing(mIsNewMission);
			}
			ChkHasMissionDone();
			ChkNeedAlert();
			ChkLoveLetter();
			MonoSingleton<UI001_MissionHint>.Inst.Show(true);
			GData.mNowActId = 0;
			// ChkCanGetGQuestReward runs only when the daily UI does not exist, this is not the
			// login show and TimeLimitTutorial returns false.
			if(!MonoSingleton<UI001_Daily>.IsExist &&
			   !mIsLoginShow &&
			   !GFunction.TimeLimitTutorial())
			{
				GFunction.ChkCanGetGQuestReward();
			}
			mIsLoginShow = false;
		}
		else
		{
			// Hiding is a full teardown. Pending scroll and event invokes are cancelled, companion
			// UIs, the emit manager, the effect and terrain resources are released, and this
			// singleton destroys itself.
			CancelInvoke("PlayScroll");
			CancelInvoke("PlaySpEvtAvg");
			DestroyRelativeUI();
			MonoSingleton<EmitManager>.DestroyInst();
			mEffPos.EndEff();
			MonoSingleton<SMS>.Inst.DestroyRes();
			MonoSingleton<UI001_Main>.DestroyInst();
		}
	}
	public void UpdateMissionNum()
	{
		// mMissionNum is null until OnLoadComplete runs, so calls before loading change nothing.
		if(mMissionNum != null)
		 	mMissionNum.text = GMissionMgr.GetMissionRoleNum().ToString();
	}
	/// Club升等effect
	public void ShowClubLvUp()
	{
		// PlayEff's return serves as the delay in seconds, and the next reward fires 0.5 s before
		// it ends: a return of 3.0 gives 2.5.
		Invoke("EndClubLvUp",mEffPos.PlayEff(2010)-0.5f);
	}
	public void EndClubLvUp()
	{
		UI022_Reward.GoNextReward();
	}
	public void PhoneRing(byte ringType)
	{
		// Type 1 shows the new-mission ring and hides the special one, 3 does the reverse, and 2
		// adds the done ring without touching the others. Any other value does nothing.
		if(ringType == 1)
		{
			GameObjectUtil.SetGobjActive(mAniNewMission,true);
			GameObjectUtil.SetGobjActive(mAniSpMission,false);
		}
		if(ringType == 2)
		{
			GameObjectUtil.SetGobjActive(mAniMissionDone,true);
		}
		if(ringType == 3)
		{
			GameObjectUtil.SetGobjActive(mAniSpMission,true);
			GameObjectUtil.SetGobjActive(mAniNewMission,false);
		}
	}
	public void ChkHasMissionDone()
	{
		// Stops at the first finished mission; this method only ever turns the done ring on.
		for(int i=0;i<GData.mRoleMissionAy.Length;i++)
		{
			if(GMissionMgr.ChkMissionDone((byte)i))
			{
				PhoneRing(2);
				break;
			}
		}
	}
	public void AddScroll(EmitType type,int val)
	{
		// The clone is visible at once at its start position but only moves when PlayScroll
		// reaches it.
		ScrollObj scObj = new ScrollObj(type, val);
		mSCObjList.Add(scObj);
		if(!IsInvoking("PlayScroll"))
		{
			// The first tick comes after 0.1 s and then one every 0.33 s; the IsInvoking check
			// keeps a single repeating call.
			InvokeRepeating("PlayScroll",0.1f, 0.33f);
		}
	}
	public void ChkNeedAlert()
	{
		// The menu alert shows when any of these is pending, while the activity alert separately
		// follows mIsActTime.
		if(GAchMgr.ChkCanClearAch() != 0 ||
		   GData.mUnReadFriendInvite > 0 ||
	   	   GData.mUnReadMail > 0 ||
		   GData.mUnReadPackage > 0 ||
		   GData.mAlertFlag > 0)
		{
			GameObjectUtil.SetGobjActive(mAniAlert,true);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mAniAlert,false);
		}
		if(GData.mIsActTime > 0)
		{
			GameObjectUtil.SetGobjActive(mAniActAlert,true);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mAniActAlert,false);
		}
	}
	public void PlaySpEvt()
	{
		if(MonoSingleton<UI014_CommSelect>.IsExist)
		{
			MonoSingleton<UI014_CommSelect>.Inst.IsLocked = true;
		}
		// Locks the selection UI first if it is open, then plays the AVG once the time PlayEff
		// returns for effect 2021 has passed; hiding cancels it.
		Invoke("PlaySpEvtAvg",mEffPos.PlayEff(2021));
	}
	public void PlayBonusEff(byte bonusVal)
	{
		// Only 2, 3 and 4 play an effect (2022 to 2024); other values do nothing.
		if(bonusVal == 2)
		{
			mEffPos.PlayEff(2022);
		}
		else if(bonusVal == 3)
		{
			mEffPos.PlayEff(2023);
		}
		else if(bonusVal == 4)
		{
			mEffPos.PlayEff(2024);
		}
	}
	public void UpdateAllValue()
	{
		mLv   = GData.mRoleData.LV;
		mCoin = (int)GData.mRoleData.Coin;
		mGem  = (int)GData.mRoleData.Gem;
		mExp  = (int)GData.mRoleData.Exp;
		mEnergy = GData.mRoleData.CurAct;
	}
	public void LoginShow()
	{
		// Must be set before Show(true), since OnShow reads the flag and then clears it.
		mIsLoginShow = true;
		Show(true);
	}
}
