/*
 * Shows one of three card screens, picked by mCardInfoKind when the panel is shown: a machine's
 * card list with odds, the same list for a reward bag looked up by key, or the reveal of cards
 * just drawn. For the reveal, ShowResult builds an effect anchor, an egg and a hidden card for
 * each entry in UI009_Cashapon's obtained list. A chain of timed Invokes then opens them one at a
 * time, with mCurCardIdx tracking progress: BumpNext, then Step1/Step2 or Step3/Step4. Rare cards
 * pause on a big card until it is tapped, and Skip jumps straight to the end. Closing returns to
 * the screen that opened this one and destroys the singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using PaperioNetwork;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UI009_CashaponInfo : UISingleton<UI009_CashaponInfo>
{
	//--------------------------------------------------------------------------------
	// Private Value
	//--------------------------------------------------------------------------------
	private bool mIsSkipped;
	/// <summary>
	/// Key given to ShowRewardBag; SetRewardBag turns it into mRewardBagData when the panel is
	/// shown.
	/// </summary>
	private byte mRewardBagKey;

	/// <summary>
	/// Index of the next drawn card to open. It equals ObtainedNum once every card is open, and
	/// only then does DrawedCardDetail respond.
	/// </summary>
	private int mCurCardIdx;

	/// <summary>
	/// Picks the screen in OnShow and the return path in CloseUI and MachineCardDetail, so it must
	/// be set before Show(true).
	/// </summary>
	public CardInfoKind mCardInfoKind;

	/// <summary>
	/// The P0 to P2 children of the big card, hidden while its entry effect plays in Step1 and
	/// shown again in Step2.
	/// </summary>
	private GameObject[] mCardObj		= new GameObject[3];
	/// <summary>
	/// Templates cloned for each card: 0 is the card, 1 the egg, 2 the effect anchor.
	/// </summary>
	private GameObject[] mModelObj		= new GameObject[3];

	/// <summary>
	/// Cloned cards in creation order. An index here matches a CardID slot on the list screens or
	/// an obtained-list entry in the reveal, and both detail handlers rely on that match.
	/// </summary>
	private List<GameObject> mCardObjList	= new List<GameObject>();
	private List<GameObject> mEggObjList	= new List<GameObject>();

	private GameObject mTouchScrObj;
	private GameObject mSkipBtnObj;
	private GameObject mCloseBtnObj;
	private GameObject mShieldObj;
	private GameObject mContainerObj;
	private GameObject mOddsInfoGroupObj;
	private GameObject mBigCardObj;

	/// <summary>
	/// Index 0 is the big-card entry effect, which gates the touch screen; index 1 is the follow-up
	/// effect.
	/// </summary>
	private ParticleSystem[] mEftParticle = new ParticleSystem[2];

	private List<EffectPos> mEftPosObjList = new List<EffectPos>();

	private UIPanel mListPanel;
	
	private UILabel[] mOddsLabel = new UILabel[5];

	private TMachineData mRewardBagData;
	//--------------------------------------------------------------------------------
	// Private Function Area
	//--------------------------------------------------------------------------------
	private int ObtainedNum
	{
		get
		{
			return MonoSingleton<UI009_Cashapon>.Inst.mObtainedList.Count;
		}
	}

	private TMachineData CurMachineData
	{
		get
		{
			return MonoSingleton<UI009_Cashapon>.Inst.CurMachineData;
		}
	}

	private TBagCardData GetDrawedCardData(int idx)
	{
		if(ObtainedNum > idx)
		{
			return MonoSingleton<UI009_Cashapon>.Inst.mObtainedList[idx];
		}
		else
		{
			// Past the end of the obtained list, a new TBagCardData(true) is returned instead of
			// indexing out of range.
			return new TBagCardData(true);
		}
	}

	private void CloseUI()
	{
		// Gacha screens go back to the gacha and clear the obtained list, so the next draw starts
		// empty. A reward bag returns to the first of these screens that still exists.
		if(mCardInfoKind != CardInfoKind.RewardBag)
		{
			MonoSingleton<UI009_Cashapon>.Inst.OpenGaSha();
			MonoSingleton<UI009_Cashapon>.Inst.mObtainedList.Clear();
		}
		else
		{
			if(MonoSingleton<UI023_PK>.IsExist)
			{
				MonoSingleton<UI023_PK>.Inst.Show(true);
			}
			else if(MonoSingleton<UI023_Activity>.IsExist)
			{
				MonoSingleton<UI023_Activity>.Inst.Show(true);
			}
			else if(MonoSingleton<UI019_MailBox>.IsExist)
			{
				MonoSingleton<UI019_MailBox>.Inst.Show(true);
			}
			else if(MonoSingleton<UI024_Exchange>.IsExist)
			{
				MonoSingleton<UI024_Exchange>.Inst.Show(true);
			}
		}

		Show(false);
		MonoSingleton<UI009_CashaponInfo>.DestroyInst();
	}

	private void B_Main()
	{
		// Tears down the gacha screen as well as this one before showing the main menu.
		if(MonoSingleton<UI009_Cashapon>.IsExist)
		{
			MonoSingleton<UI009_Cashapon>.Inst.Show(false);				
			MonoSingleton<UI009_Cashapon>.DestroyInst();
		}
		
		MonoSingleton<UI001_Main>.Inst.Show(true);
		Show(false);
		MonoSingleton<UI009_CashaponInfo>.DestroyInst();
	}

	private void MachineCardDetail(GameObject go)
	{
		for(int i = 0; i<mCardObjList.Count; ++i)
		{
			// Matches by reference; position i is the CardID slot this object was built from in
			// ProducreCard.
			if(mCardObjList[i] == go)
			{
				if(mCardInfoKind != CardInfoKind.RewardBag)
				{
					MonoSingleton<UI002_CardInfo>.Inst.SetData(MonoSingleton<UI009_Cashapon>.Inst.CurMachineData.CardID[i]);
				}
				else
				{
					MonoSingleton<UI002_CardInfo>.Inst.SetData(mRewardBagData.CardID[i]);
				}

				break;
			}
		}
	}

	private void DrawedCardDetail(GameObject go)
	{
		// Cards can only be inspected after the reveal has finished or been skipped.
		if(mCurCardIdx < ObtainedNum)
		{
			return;
		}

		for(int i = 0; i<mCardObjList.Count; ++i)
		{
			if(mCardObjList[i] == go)
			{
				MonoSingleton<UI002_CardInfo>.Inst.SetData(MonoSingleton<UI009_Cashapon>.Inst.mObtainedList[i]);
				break;
			}
		}
	}

	/// <summary>
	/// One card is centred. Up to five sit in a row at y -55, up to ten in two rows 270 apart, and
	/// more in rows 260 apart, all in five columns 185 wide from x -375. For idx 7 of 10, column 2
	/// gives x -5 and row 1 gives y -170.
	/// </summary>
	private Vector3 GetPos(int idx, int num)
	{
		if(num <= 1)
		{
			return Vector3.zero;
		}
		else if(num <= 5)
		{
			return new Vector3(185 * (idx % 5) - 375, -55f, 0f);
		}
		else if(num <= 10)
		{
			return new Vector3(185 * (idx % 5) - 375, 100 - 270 * (idx / 5), 0f);
		}
		else
		{
			return new Vector3(185 * (idx % 5) - 375, 120 - 260 * (idx / 5), 0f);
		}
	}

	private bool ChkHasCard(ushort cardid)
	{
		// Checks all 50 slots of every bag up to bagVolume.
		for(int i = 1; i <= GData.mRoleBagData.bagVolume; ++i)
		{
			for(int j = 0; j < 50; ++j)
			{	
				if(GData.mRoleBagData.RoleBagAy[i-1].CardDataAy[j].cardId == cardid)
				{
					return true;
				}
			}
		}
		return false;
	}

	private bool ChkRarity(TBagCardData data)
	{
		// A rarity above 60 gets the big-card presentation in BumpNext.
		if(GCardSys.GetCardData(data.cardId).cardRarity > 60)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Tapping the big card ends the rare-card pause, shows the small card and moves on.
	/// </summary>
	private void TouchSkip()
	{
		mBigCardObj.SetActive(false);
		mTouchScrObj.SetActive(false);

		// Cancels a pending AniEnd so it cannot turn the touch screen back on after it was hidden
		// here.
		if(IsInvoking("AniEnd"))
		{
			CancelInvoke("AniEnd");
		}

		mCardObjList[mCurCardIdx].SetActive(true);
		++mCurCardIdx;

		ResetParticle(0);
		ResetParticle(1);

		if(mCurCardIdx < ObtainedNum)
		{
			// Drops any still-pending timed calls so only the new BumpNext chain runs.
			CancelInvoke();
			BumpNext();
		}
		else
		{
			SetCloseBtnTrue();
			mSkipBtnObj.SetActive(false);
		}
	}

	private void SkipAll()
	{
		// Ignored after a skip, and until the last card's S1 texture has been set.
		if(mIsSkipped || GameObjectUtil.FindChildGameObjectByName(mCardObjList[mCardObjList.Count - 1], "S1").GetComponent<UITexture>().mainTexture == null)
		{
			return;
		}

		CancelInvoke();
		mIsSkipped = true;
		mSkipBtnObj.SetActive(false);
		mTouchScrObj.SetActive(false);
		mBigCardObj.SetActive(false);

		// Jumping the index to the end makes the detail handler treat the reveal as finished.
		mCurCardIdx = ObtainedNum;

		ResetParticle(0);
		ResetParticle(1);

		foreach(GameObject go in mCardObjList)
		{
			go.SetActive(true);
		}

		foreach(GameObject go in mEggObjList)
		{
			go.SetActive(false);
		}

		SetCloseBtnTrue();
	}

	/// <summary>
	/// Every end of the reveal (TouchSkip, Step4, SkipAll) comes through here, so
	/// GData.ChkAddGuildRes runs before Close appears.
	/// </summary>
	private void SetCloseBtnTrue()
	{
		GData.ChkAddGuildRes();
		mCloseBtnObj.SetActive(true);
	}

	//------------------------------------------
	// Delay Invoke Function
	//------------------------------------------
	private void AniEnd()
	{
		// Runs when effect 0 ends; enabling the touch screen is what lets the player tap past a
		// rare card.
		mTouchScrObj.SetActive(true);
		ResetParticle(0);
	}

	private void ResetParticle(int idx)
	{
		mEftParticle[idx].Stop();
		// Parks the stopped effect off screen at 1000,1000; ShowParticle moves it back to the
		// origin.
		mEftParticle[idx].gameObject.transform.localPosition = new Vector3(1000f, 1000f, 0f);
	}

	private void ShowParticle(int idx)
	{
		mEftParticle[idx].Play();
		mEftParticle[idx].gameObject.transform.localPosition = Vector3.zero;

		if(idx == 0)
		{
			// Only the entry effect schedules AniEnd, timed to its duration.
			Invoke("AniEnd", mEftParticle[idx].duration);
		}
	}

	private void BumpNext()
	{
		// Effect 5002 was preloaded in OnLoadComplete. The egg at the same index is hidden as it
		// plays.
		mEftPosObjList[mCurCardIdx].PlayEff(5002);
		
		mEggObjList[mCurCardIdx].SetActive(false);

		// Rare cards show the big card at 0.4s and the follow-up effect at 0.8s, then wait for a
		// tap. Other cards open the small card and continue the chain after 0.4s.
		if(ChkRarity(GetDrawedCardData(mCurCardIdx)))
		{
			Invoke("Step1", 0.4f);
			Invoke("Step2", 0.8f);
		}
		else
		{
			Invoke("Step3", 0.4f);
			// Step4 uses the index advanced by Step3 to choose between the next card and the end.
			Invoke("Step4", 0.4f);
		}
	}

	private void Step1()
	{	
		GCardSys.SetCard(mBigCardObj, GetDrawedCardData(mCurCardIdx).cardId);
		mBigCardObj.SetActive(true);
		ShowParticle(0);
		for(int i=0; i<mCardObj.Length; ++i)
		{
			mCardObj[i].SetActive(false);
		}
	}

	private void Step2()
	{
		ShowParticle(1);
		for(int i=0; i<mCardObj.Length; ++i)
		{
			mCardObj[i].SetActive(true);
		}
	}

	private void Step3()
	{
		mCardObjList[mCurCardIdx].SetActive(true);
		++mCurCardIdx;
	}

	private void Step4()
	{
		if(mCurCardIdx < ObtainedNum)
		{
			BumpNext();
		}
		else
		{
			SetCloseBtnTrue();
			mSkipBtnObj.SetActive(false);
		}
	}

	//--------------------------------------------------------------------------------
	// List Create Function
	//--------------------------------------------------------------------------------
	private void ProducreCard(TMachineData data)
	{
		// num is one past the last non-zero CardID, so trailing zeros are dropped while zeros
		// before it still get a card. For CardID {3,0,5,0}, num is 3.
		int num = 0;
		for (int i = data.CardID.Length - 1; i >= 0; i--)
		{
			if (data.CardID[i] > 0)
			{
				num = i + 1;
				break;
			}
		}
		
		for (int i = 0; i < num; i++)
		{
			GameObject newInput = Instantiate(mModelObj[0]) as GameObject;
			
			int row = i / 5;
			int col = i % 5;
			
			newInput.transform.parent = mContainerObj.transform;
			newInput.transform.localScale = Vector3.one;
			newInput.transform.localPosition = new Vector3(185 * col - 375, 75 - 260 * row, 0f);
			AddBtnEvent(newInput, "MachineCardDetail");
			GCardSys.SetCard(newInput, data.CardID[i]);
			mCardObjList.Add(newInput);
		}
	}

	private void ShowDetail()
	{
		mListPanel.clipRange = new Vector4(0f, -64f, 0f, 530f);
		mBigCardObj.SetActive(false);
		mSkipBtnObj.SetActive(false);
		// Integer division by 100, so 2550 is shown as 25.
		mOddsLabel[0].text = (CurMachineData.N_Odds / 100).ToString();
		mOddsLabel[1].text = (CurMachineData.R_Odds / 100).ToString();
		mOddsLabel[2].text = (CurMachineData.SR_Odds / 100).ToString();
		mOddsLabel[3].text = (CurMachineData.SSR_Odds / 100).ToString();
		mOddsLabel[4].text = (CurMachineData.SSSR_Odds / 100).ToString();

		ProducreCard(CurMachineData);
	}

	private void ShowResult()
	{
		// Taller clip than the list screens because the odds group is hidden here.
		mListPanel.clipRange = new Vector4(0, -44f, 0, 560f);
		mOddsInfoGroupObj.SetActive(false);
		mBigCardObj.SetActive(false);
		mCloseBtnObj.SetActive(false);

		ResetParticle(0);
		ResetParticle(1);

		// Each card gets three objects at one spot, added together so index i in the effect, egg
		// and card lists all refer to card i.
		for(int i = 0; i < ObtainedNum; ++i)
		{
			GameObject newInput;

			newInput	= Instantiate(mModelObj[2]) as GameObject;

			newInput.transform.parent = mContainerObj.transform;
			newInput.transform.localScale = new Vector3(1f, 1f, 1f);
			newInput.transform.localPosition = GetPos(i, ObtainedNum) + new Vector3(0f, 0f, -1f);

			mEftPosObjList.Add(newInput.AddComponent<EffectPos>());

			newInput	= Instantiate(mModelObj[1]) as GameObject;

			newInput.transform.parent = mContainerObj.transform;
			newInput.transform.localScale = new Vector3(167f, 167f, 1f);
			newInput.transform.localPosition = GetPos(i, ObtainedNum);

			mEggObjList.Add(newInput);

			newInput            = Instantiate(mModelObj[0]) as GameObject;
			
			// Cards start hidden; TouchSkip, Step3 or SkipAll reveal them.
			newInput.SetActive(false);
			newInput.transform.parent = mContainerObj.transform;
			newInput.transform.localScale = Vector3.one;
			newInput.transform.localPosition = GetPos(i, ObtainedNum);
			AddBtnEvent(newInput, "DrawedCardDetail");
			GCardSys.SetCard(newInput, GetDrawedCardData(i));
			mCardObjList.Add(newInput);
		}
		

		// Starts the reveal chain after one second.
		Invoke("BumpNext", 1f);
	}

	private void SetRewardBag()
	{
		mListPanel.clipRange = new Vector4(0f, -64f, 0f, 530f);
		mBigCardObj.SetActive(false);
		mSkipBtnObj.SetActive(false);
		// Odds and cards come from the machine data for the bag key, not from the current gacha
		// machine.
		mRewardBagData = GFunction.GetMachineData(mRewardBagKey);
		mOddsLabel[0].text = (mRewardBagData.N_Odds / 100).ToString();
		mOddsLabel[1].text = (mRewardBagData.R_Odds / 100).ToString();
		mOddsLabel[2].text = (mRewardBagData.SR_Odds / 100).ToString();
		mOddsLabel[3].text = (mRewardBagData.SSR_Odds / 100).ToString();
		mOddsLabel[4].text = (mRewardBagData.SSSR_Odds / 100).ToString();

		ProducreCard(mRewardBagData);
	}
	//--------------------------------------------------------------------------------
	// Event Function Area
	//--------------------------------------------------------------------------------
	protected override void OnLoadComplete()
	{
		mModelObj [0] = GameObjectUtil.FindChildGameObjectByName(gameObject, "CardModel");
		mModelObj [1] = GameObjectUtil.FindChildGameObjectByName(gameObject, "EggModel");
		mModelObj [2] = GameObjectUtil.FindChildGameObjectByName(gameObject, "EftPosModel");

		mEftParticle[0] = ComponentUtil.GetComponent<ParticleSystem>(ResName + "/Ef2003");
		mEftParticle[1] = ComponentUtil.GetComponent<ParticleSystem>(ResName + "/Ef5003");

		mContainerObj 	= GameObjectUtil.FindChildGameObjectByName(gameObject, "List");

		mSkipBtnObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Skip");
		mTouchScrObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Touch");

		// The touch screen stays off until AniEnd.
		mTouchScrObj.SetActive(false);

		mListPanel = mContainerObj.GetComponent<UIPanel>();
			
		mOddsInfoGroupObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "G0");

		mBigCardObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "C0");

		for(int i = 0; i < mCardObj.Length; ++i)
		{
			mCardObj[i] = GameObjectUtil.FindChildGameObjectByName(mBigCardObj, "P" + i);
		}
		
		for(int i = 0; i < mOddsLabel.Length; ++i)
		{
			mOddsLabel[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L" + i);
		}

		mCloseBtnObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Close");

		AddBtnEvent(ResName + "/Close/B0", "CloseUI");
		// The big card itself is the tap target for TouchSkip.
		AddBtnEvent(ResName + "/C0", "TouchSkip");
		AddBtnEvent(ResName + "/Skip", "SkipAll");
		AddBtnEvent(ResName + "/Close/Bmain", "B_Main");

		CoroutineManager.StartCoroutineEx(RMSPreLoadMgr.PreLoadEffect(5002));
	}

	protected override void OnShow(bool isShow)
	{
		if(isShow)
		{
			if(mCardInfoKind == CardInfoKind.Detail)
			{
				ShowDetail();
			}
			else if(mCardInfoKind == CardInfoKind.Result)
			{
				ShowResult();
			}
			else if(mCardInfoKind == CardInfoKind.RewardBag)
			{
				SetRewardBag();
			}
		}
		else
		{
			if(MonoSingleton<UI002_CardInfo>.IsExist) //카드 뽑기 도중 화면을 닫을시 UI002_CardInfo처리 문제.
			{
				MonoSingleton<UI002_CardInfo>.Inst.Show(false);
				MonoSingleton<UI002_CardInfo>.DestroyInst();
			}
		}
	}

	public void ShowRewardBag(byte key)
	{
		// Kind and key are set before Show(true) because OnShow reads both to build the screen.
		mCardInfoKind = CardInfoKind.RewardBag;
		mRewardBagKey = key;
		Show(true);
	}
}
