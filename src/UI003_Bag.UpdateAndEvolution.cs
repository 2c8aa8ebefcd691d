/*
 * Drives the bag screen's card upgrade and evolution flows, from cost and success-rate display
 * through the server request to the result animation and result panel. Preloading runs as a
 * coroutine that fades the camera out, then a callback fades it back in and starts the effect
 * sequence. The sequences are chained with Unity Invoke timers and HOTween tweens, and each ends
 * in OpUpdateEndUI or OpEvoEndUI. The skip buttons cancel the pending Invoke calls and jump
 * straight to the end screen. mUIState selects the variant: 5 for upgrade, 8 and 17 for the two
 * evolution screens.
 */
#define USE_BATCH
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using SETTING = UI003_BagST;
using Holoville.HOTween;

public partial class UI003_Bag : UISingleton<UI003_Bag>
{
	#region -- PublicFunciton -- 
	//強化放大Main Card
	private void ChangeMCardSize()
	{
		// Shows the main card object in mode 2, then waits 0.3 s so that display change happens
		// before the move tween starts.
		SetUpdateMainCardObj(2);

		// Invoke looks the method up by its string name, so renaming MoveMainCard silently stops
		// this call; B_QuitUpdateEff cancels it by the same name.
		Invoke ("MoveMainCard",0.3f);
		
	}

	private void MoveMainCard()
	{
		// Two Yoyo loops of 0.75 s move the card to y -20 and back, 1.5 s in all; OnComplete then
		// opens the result panel, which B_QuitUpdateEff can also open early.
		HOTween.To(mGUpdateEffMCard.transform,0.75f,new TweenParms().Prop("localPosition",new Vector3(0,-20,0))
		           .Loops(2,LoopType.Yoyo ).OnComplete(OpUpdateEndUI));
	}

	//強化EatedCard
	private void CloseEffEatedCard()
	{
		// Hides a fixed nine eaten-card effect objects, so mGEatedEffCard must hold at least nine
		// entries.
		for(int i =0 ; i < 9 ; i++)
		{
			mGEatedEffCard[i].gameObject.SetActive(false);
		}
	}

	//設定強化需要金額
	private void SetUpdateMoney()
	{
		// Reset first, because the total is built up in the loop below.
		mMoney = 0;

		// Each selected card adds the main card's upgrade Money, so the cost is that Money times
		// the selection count; for example 3 cards at 500 give 1,500, and an empty selection gives
		// 0.
		for(int i = 0 ; i < mSelectCardList.Count ; i++)
		{
			TCardUpdateData tcardData = GCardSys.GetCardUpdateData(mSelectMainCard.Card.cardId);
			mMoney += tcardData.Money;
		}

		// The "#,0" format adds thousands separators and shows no decimals.
		mLUpdateMoney[0].text = mMoney.ToString("#,0");
		
		mLUpdateMoney[1].text = GData.mRoleData.Coin.ToString("#,0");

		// Slot 2 shows coins left after paying, or a leading "-" and the shortfall; cost 1,500
		// against 1,000 coins shows "-500".
		if(mMoney > GData.mRoleData.Coin)
		{
			mLUpdateMoney[2].text = "-" + (mMoney - GData.mRoleData.Coin).ToString("#,0");
		}
		else
		{
			mLUpdateMoney[2].text = (GData.mRoleData.Coin - mMoney).ToString("#,0");
		}

		// With nothing to pay, the remainder and slot 3 are hidden.
		mLUpdateMoney[2].gameObject.SetActive(mMoney != 0);
		mLUpdateMoney[3].gameObject.SetActive(mMoney != 0);
	}

	//設定進化需要金額
	private void SetEvoMoney()
	{
		mMoney = 0;
		
		// Cost applies only once both the main and eaten card are chosen, and is ten times the
		// main card's upgrade Money; the labels follow the same layout as SetUpdateMoney.
		if(mEvoMainCard.Card.cardId != 0 && mEvoEatedCard.Card.cardId != 0)
		{
			TCardUpdateData tcardData = GCardSys.GetCardUpdateData(mEvoMainCard.Card.cardId);
			mMoney += tcardData.Money * 10;
		}
		
		mLEvoMoney[0].text = mMoney.ToString("#,0");
		
		mLEvoMoney[1].text = GData.mRoleData.Coin.ToString("#,0");
		
		if(mMoney > GData.mRoleData.Coin)
		{
			mLEvoMoney[2].text = "-" + (mMoney - GData.mRoleData.Coin).ToString("#,0");
		}
		else
		{
			mLEvoMoney[2].text = (GData.mRoleData.Coin - mMoney).ToString("#,0");
		}

		mLEvoMoney[2].gameObject.SetActive(mMoney != 0);
		mLEvoMoney[3].gameObject.SetActive(mMoney != 0);
	}

	//獲得進化成功率
	private float GetSucRate()
	{
		// Returns 0 unless both evolution cards are chosen and the screen state is 8 or 17.
		if(mEvoMainCard.Card.cardId != 0 && mEvoEatedCard.Card.cardId != 0)
		{
			// State 8 rate = rank factor times rarity factor, capped at 100.
			if(mUIState == 8)
			{
				float rateRare =1.0f ;
				float rateRank =0f;
			
				// The rarity bonus applies only when the eaten card passes CheckIsSuperEvo, and
				// only when it is rarer than the main card. A gap of 1 to 4 rarity indexes gives
				// 1.4, 1.6, 1.8 or 2.0, and any larger gap keeps 1.0.
				if(GCardSys.CheckIsSuperEvo(mEvoEatedCard.Card.cardId))
				{
					TCardData mainCData = GCardSys.GetCardData(mEvoMainCard.Card.cardId);
					int rarity =  GCardSys.GetRarityIdx(mainCData.cardRarity);

					TCardData eatedCData = GCardSys.GetCardData(mEvoEatedCard.Card.cardId);


					int eatrarity  = GCardSys.GetRarityIdx(eatedCData.cardRarity);

					if(rarity >= eatrarity)
					{
						rateRare =1.0f;
					}
					else
					{
						if(eatrarity - rarity == 1)
						{
							rateRare =1.4f;
						}
						else if(eatrarity - rarity == 2)
						{
							rateRare =1.6f;
						}
						else if(eatrarity - rarity == 3)
						{
							rateRare =1.8f;
						}
						else if(eatrarity - rarity == 4)
						{
							rateRare =2.0f;
						}
					}

				}

				ushort mainCardRank = 0 ;
				ushort eatedCardRank = 0 ;

				mainCardRank = mEvoMainCard.Card.rank;
				
				eatedCardRank = mEvoEatedCard.Card.rank;
				// An eaten card of equal or higher rank gives 100. Each rank it lacks lowers this
				// to 50, 25 or 5, and four or more give 0.
				if(mainCardRank <= eatedCardRank)
				{
					rateRank = 100f;
				}
				else
				{
					if(mainCardRank - eatedCardRank == 1)
					{
						rateRank = 50f;
					}
					else if(mainCardRank - eatedCardRank == 2)
					{
						rateRank = 25f;
					}
					else if(mainCardRank - eatedCardRank == 3)
					{
						rateRank = 5f;
					}
					else
					{
						rateRank = 0f;
					}

				}

				// Example: main rank 5, eaten rank 3 gives 25; a super-evo eaten card two rarity
				// indexes higher gives 25 × 1.6 = 40.
				rateRank *= rateRare;

				// The cap also forces 100 once GData.mEvolutionFail reaches 10, whatever the
				// cards.
				if(rateRank > 100f || GData.mEvolutionFail >= 10)
				{
					rateRank = 100f;
				}
				return rateRank;
			}

			else if(mUIState == 17)
			{
				// State 17 reads the rate from the eaten card's second mark entry plus
				// mNewEvoBonusRate, divided by 100. Each lookup is checked by comparing the
				// returned id with the one asked for.
				TCardData card =  GCardSys.GetCardData(mEvoEatedCard.Card.cardId);
				if(card.cardId == mEvoEatedCard.Card.cardId)
				{
					TCardMark2Data mark2 =  GCardSys.GetMark2Data(card.cardMarkAy[1]);
					if(mark2.markId == card.cardMarkAy[1])
					{
						return (mark2.useRate + mNewEvoBonusRate)  / 100;
					}

				}

			}
		}
		return 0f;
	}
	
	//進化成功率標示
	private void SetSucRate()
	{
		if(mEvoMainCard.Card.cardId != 0 && mEvoEatedCard.Card.cardId != 0)
		{
			// Plain ToString prints the float unformatted; the two companion rate labels show only
			// while a rate exists.
			mLEvoSucRate.text =  GetSucRate().ToString();
			
			mLEvoRate[0].gameObject.SetActive(true);
			mLEvoRate[1].gameObject.SetActive(true);
		}
		else
		{
			mLEvoSucRate.text = string.Empty;
			mLEvoRate[0].gameObject.SetActive(false);
			mLEvoRate[1].gameObject.SetActive(false);
		}
	}
	
	//送進化訊息
	private void SendEvoOKMsg()
	{
		// An equipped main card (BagIdx 0) is addressed by its equipment slot plus one instead of
		// its bag index.
		if(mEvoMainCard.BagIdx == 0)
		{
			mEvoMainCard.Idx = (byte)(mEvoMainCard.EqPos+1);
		}

		// The push order (main bag, index, id, then eaten bag, index, id, then a mode byte) is the
		// message layout. It must match what the server reads for message 5,21.
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoMainCard.BagIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoMainCard.Idx);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(mEvoMainCard.Card.cardId);
		
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoEatedCard.BagIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoEatedCard.Idx);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(mEvoEatedCard.Card.cardId);
		
		// The three send methods differ only in this last byte: 0 here, 1 and 2 in the variants
		// below.
		MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
		MonoSingleton<Com_Socket>.Inst.SendMsg(5,21);	


		// Starts waiting for the reply to the same message pair just sent.
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5,21);

	}


	//送進化訊息1
	private void SendEvoOKMsg1()
	{
		if(mEvoMainCard.BagIdx == 0)
		{
			mEvoMainCard.Idx = (byte)(mEvoMainCard.EqPos+1);
		}

		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoMainCard.BagIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoMainCard.Idx);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(mEvoMainCard.Card.cardId);
		
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoEatedCard.BagIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoEatedCard.Idx);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(mEvoEatedCard.Card.cardId);
		
		MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
		MonoSingleton<Com_Socket>.Inst.SendMsg(5,21);	


		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5,21);

	}
	//送進化訊息2
	private void SendEvoOKMsg2()
	{
		if(mEvoMainCard.BagIdx == 0)
		{
			mEvoMainCard.Idx = (byte)(mEvoMainCard.EqPos+1);
		}

		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoMainCard.BagIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoMainCard.Idx);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(mEvoMainCard.Card.cardId);
		
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoEatedCard.BagIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mEvoEatedCard.Idx);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(mEvoEatedCard.Card.cardId);
		
		MonoSingleton<Com_Socket>.Inst.Push<byte>(2);
		MonoSingleton<Com_Socket>.Inst.SendMsg(5,21);	


		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5,21);

	}

	private void SetEvoCardObj1()
	{
		// Swaps update panel 3 for panel 4, where the evolution animation plays.
		mGUpdateUI[3].gameObject.SetActive(false);
		mGUpdateUI[4].gameObject.SetActive(true);


		// Clones the eaten-card template under mTmpCardParent as a temporary card.
		// mGEvoCardObjs[1] then points at that clone's UI_Card child, which OpEvoEndUI later
		// checks and touches.
		mTmpCard = GameObject.Instantiate(mGEvoCards[1]) as GameObject;
		mTmpCard.transform.parent = mTmpCardParent.transform;
		mTmpCard.transform.localScale = Vector3.one;
		mTmpCard.transform.localPosition = new Vector3(200,20,-5);
		mGEvoCardObjs[1] = GameObjectUtil.FindChildGameObjectByName(mTmpCard,"UI_Card");



		GCardSys.SetCard(mGEvoCardObjs[0],mEvoMainCard.Card);
		GCardSys.SetCard(mGEvoCardObjs[1],mEvoEatedCard.Card);




		// The main card starts at x -200 and the clone at x 200, and both slide to x 0 over 1.5 s;
		// z -1 and -5 keep their draw order.
		mGEvoCards[0].transform.localPosition = new Vector3(-200,20,-1);
		mEPEvoCards[0].PlayEff(4002);
		GameObjectUtil.FindChildGameObjectByName(mTmpCard,"EffectItem").GetComponent<EffectPos>().PlayEff(4002);

		HOTween.To(mGEvoCards[0].transform,1.5f,new TweenParms().Prop("localPosition",new Vector3(0,20,-1)));
		HOTween.To(mTmpCard.transform,1.5f,new TweenParms().Prop("localPosition",new Vector3(0,20,-5)));
	}

	private void SetEvoCardObj2()
	{
		// Success path at 1.6 s: the main card display switches to the evolved card.
		GCardSys.SetCard(mGEvoCardObjs[0],mNewEvoCard);
	}

	private void SetEvoCardObj3()
	{
		// Success path at 2.5 s: the temporary card also shows the evolved card, with its effect.
		GCardSys.SetCard(mTmpCard,mNewEvoCard);
		mEPEvoCards[2].PlayEff(4003);
	}

	private void SetEvoCardObj4()
	{
		// Failure path at 2.5 s: unless the checkbox is ticked, the temporary card plays an effect
		// and its named R, S and L parts fade to alpha 0 over 1.5 s.
		if(!mCkbUseNonBomb.isChecked)
		{

			GameObjectUtil.FindChildGameObjectByName(mTmpCard,"EffectItem").GetComponent<EffectPos>().PlayEff(4004);

			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"R0").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"R1").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"R2").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"R3").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"R4").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"S0").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"S1").GetComponent<UITexture>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"S2").GetComponent<UISlicedSprite>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"S3").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"S4").GetComponent<UISprite>(),1.5f,new TweenParms().Prop("alpha",0));
			
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"L0").GetComponent<UILabel>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"L1").GetComponent<UILabel>(),1.5f,new TweenParms().Prop("alpha",0));
			HOTween.To(GameObjectUtil.FindChildGameObjectByName(mTmpCard,"L2").GetComponent<UILabel>(),1.5f,new TweenParms().Prop("alpha",0));
		}

		// In every case both cards slide back out to x -200 and 200.
		HOTween.To(mGEvoCards[0].transform,1.5f,new TweenParms().Prop("localPosition",new Vector3(-200,20,-1)));
		HOTween.To(mTmpCard.transform,1.5f,new TweenParms().Prop("localPosition",new Vector3(200,20,-5)));

	}
	//開啟進化特效1
	private void OpenEvoEff()
	{
		// Timeline: cards slide together now. mEvoKind 1 swaps at 1.6 s and 2.5 s; kind 0 fades
		// and separates at 2.5 s. Both open the result panel at 5 s, and any other kind schedules
		// nothing after the slide.
		SetEvoCardObj1();
		
		if(mEvoKind == 1)
		{
			Invoke("SetEvoCardObj2",1.6f);
			Invoke("SetEvoCardObj3",2.5f);
			Invoke("OpEvoEndUI",5f);
		}
		else if(mEvoKind == 0)
		{
			Invoke("SetEvoCardObj4",2.5f);
			Invoke("OpEvoEndUI",5f);
		}
	}
	//開啟更新完成特效
	private void OpUpdateEndUI()
	{
		// Swaps panel 1 for the result panel 2 and its upgrade half.
		mGUpdateUI[1].gameObject.SetActive(false);
		mGUpdateUI[2].gameObject.SetActive(true);

		mGUpdateEnd[0].gameObject.SetActive(true);
		mGUpdateEnd[1].gameObject.SetActive(false);

		// Kind 1 and kind 2 show opposite result markers; kind 2 also plays the HP effect.
		switch(mUpdateKind)
		{
		case 1:
			mSUpdateKind1.SetActive(false);
			mLUpdateKind2.gameObject.SetActive(true);
			break;
		case 2:
			mEPHP.PlayEff(3012);
			mSUpdateKind1.SetActive(true);
			mLUpdateKind2.gameObject.SetActive(false);
			break;
		}

		ushort oldCardRank = 0;
		ushort oldCardLv = 0;
		ushort newCardLank = 0;


		mLUdateText[1].text = string.Empty;
		// Splits a combined rank-level value into level and rank through the ref arguments.
		GCardSys.LvGetRankLv(mOldUpdateCard.ranklv ,ref oldCardLv , ref oldCardRank);

		TCardData cardData;


		int needExp = GCardSys.GetCardLvNeedExp(mOldUpdateCard.ranklv);
		
		// The percentage uses integer division and truncates; for example, exp 30 with 120 needed
		// shows "(25%)".
		mLUdateText[2].text = "RANK " + oldCardRank.ToString() + "\nLV. " + oldCardLv.ToString() + "(" + ((mOldUpdateCard.exp * 100)/ (uint)needExp).ToString() + "%)";

		// oldCardLv is reused here and now holds the new card's level.
		GCardSys.LvGetRankLv(mNewUpdateCard.ranklv ,ref oldCardLv , ref newCardLank);
		// A card at full level shows MAX and a full bar; otherwise the bar fills by exp over the
		// entry in GData.mCardExpDataDic for its rank-level.
		if( GCardSys.CheckCardLvIsFull(mNewUpdateCard))
		{
			mLUdateText[3].text = "RANK " + newCardLank.ToString() + "\nLV. " + oldCardLv.ToString() + "(" + "MAX" + ")";
			mSExp.fillAmount = 1;
		}
		else
		{
			needExp = GCardSys.GetCardLvNeedExp(mNewUpdateCard.ranklv);
			mLUdateText[3].text = "RANK " + newCardLank.ToString() + "\nLV. " + oldCardLv.ToString() + "(" + ((mNewUpdateCard.exp * 100)/ (uint)needExp).ToString() + "%)";
			mSExp.fillAmount =  ((float)(mNewUpdateCard.exp) / GData.mCardExpDataDic[mNewUpdateCard.ranklv]); 	
		}


		cardData= GCardSys.GetCardData(mOldUpdateCard.cardId);
		mLUdateText[4].text = GCardSys.GetCardHP(cardData,mOldUpdateCard.ranklv, mOldUpdateCard.rank).ToString();
		mLUdateText[6].text = GCardSys.GetCardAtk(cardData,mOldUpdateCard.ranklv, mOldUpdateCard.rank).ToString();

		cardData= GCardSys.GetCardData(mNewUpdateCard.cardId);
		
		mLUdateText[0].text = GCardSys.GetCardName(cardData.cardId);
		mLUdateText[5].text = GCardSys.GetCardHP(cardData,mNewUpdateCard.ranklv, mNewUpdateCard.rank).ToString();
		mLUdateText[7].text = GCardSys.GetCardAtk(cardData,mNewUpdateCard.ranklv, mNewUpdateCard.rank).ToString();

		GCardSys.SetCard(mGUpdateEndCard,mNewUpdateCard,true);   

		// The selected main card becomes the upgraded card, so a further upgrade starts from the
		// new values.
		mSelectMainCard.Card = mNewUpdateCard;
		
		// On a rank-up the flower effect moves to the new rank's slot: x = 97 - 27 × (rank - 1),
		// so rank 3 sits at x 43.
		if(newCardLank > oldCardRank )
		{
			mEPFlower.transform.SetLocalPositionX(97 + -27 * (newCardLank-1));
			mEPFlower.transform.SetLocalPositionY(253);
			mEPFlower.PlayEff(3014);
		}

	}

	//開啟進化完成特效
	private void OpEvoEndUI()
	{
		// The checkbox is cleared before the guard, so it resets even when no temporary card was
		// ever built.
		mCkbUseNonBomb.isChecked = false;

		// Without a cloned evolution card nothing was animated, and the method stops here.
		if(mGEvoCardObjs[1] == null)
		{
			return;
		}

		Destroy(mTmpCard);
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"R0").GetComponent<UISprite>().alpha = 254;
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"R1").GetComponent<UISprite>().alpha = 254;
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"R2").GetComponent<UISprite>().alpha = 254;
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"R3").GetComponent<UISprite>().alpha = 254;
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"R4").GetComponent<UISprite>().alpha = 254;
		
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"S0").GetComponent<UISprite>().alpha = 254;
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"S1").GetComponent<UITexture>().alpha = 254;
		GameObjectUtil.FindChildGameObjectByName(mGEvoCardObjs[1],"S2").GetComponent<UISlicedSprite>().alpha = 254;


		// Shows result panel 2 in its evolution half and hides the animation panel 4.
		mGUpdateUI[3].gameObject.SetActive(false);
		mGUpdateUI[2].gameObject.SetActive(true);
		mGUpdateUI[4].gameObject.SetActive(false);
		mGUpdateEnd[0].gameObject.SetActive(false);
		mGUpdateEnd[1].gameObject.SetActive(true);

		ushort attVal = 0;
		ushort damVal = 0;
		TCardData cardData;

		// Kind 0 shows a failure message chosen by screen state. Kind 1 shows success, with state
		// 8 also placing the flower at the new rank's slot, using the same formula as the upgrade
		// result.
		switch(mEvoKind)
		{
		case 0:
			mSUpdateKind1.SetActive(false);
			mLUpdateKind2.gameObject.SetActive(true);
			mEPEvoOk.gameObject.SetActive(false);
			mLEvoFail.gameObject.SetActive(true);
			if(mUIState == 8)
			{
				mLEvoFail.text = GFunction.GetCommStr(30370);
			}else{
				mLEvoFail.text = GFunction.GetCommStr(30371);
			}
			break;
		case 1:
			mEPHP.PlayEff(3012);
			mSUpdateKind1.SetActive(true);
			mLUpdateKind2.gameObject.SetActive(false);
			mEPEvoOk.gameObject.SetActive(true);
			mLEvoFail.gameObject.SetActive(false);

			if(mUIState == 8)
			{
				mEvoEffPic.spriteName = GConst.EF_EVO_PIC[0];
				mEPEvoOk.PlayEff(4001);
				mEPFlower.transform.SetLocalPositionX(97 + -27 * (mNewEvoCard.rank-1));
				mEPFlower.transform.SetLocalPositionY(253);
				mEPFlower.PlayEff(4005);
			}
			else
			{
				mEvoEffPic.spriteName = GConst.EF_EVO_PIC[1];
				mEPEvoOk.PlayEff(4006);
			}

			break;
		} 

		GCardSys.SetCard(mGUpdateEndCard,mNewEvoCard,true);

		cardData= GCardSys.GetCardData(mNewEvoCard.cardId);
		
		mLEvoEndText[0].text = GFunction.GetCharacterName(cardData.npcId);

		// State 8 compares HP, attack and skill values of the new and old card in all four hint
		// groups. Skill values are divided by 100 with integer division, so 1,250 shows 12.
		if(mUIState == 8)
		{
			GameObjectUtil.SetGobjActive(mEvoHintGroup[0] , true);
			GameObjectUtil.SetGobjActive(mEvoHintGroup[1] , true);
			GameObjectUtil.SetGobjActive(mEvoHintGroup[2] , true);
			GameObjectUtil.SetGobjActive(mEvoHintGroup[3] , true);

			mEvoGrpTitle.text = "HP";

			if(mEvoKind == 0)
			{
				mLEvoEndText[1].text = string.Empty;
			}
			else if(mEvoKind == 1)
			{
				mLEvoEndText[1].text = GFunction.GetCommStr(20149);
			}

			mLEvoEndText[5].text = GCardSys.GetCardHP(cardData,mNewEvoCard.ranklv,mNewEvoCard.rank).ToString();
			mLEvoEndText[7].text = GCardSys.GetCardAtk(cardData,mNewEvoCard.ranklv,mNewEvoCard.rank).ToString();

			mLEvoEndText[8].text = GCardSys.GetSkillName(cardData.cardSkill);

			GCardSys.GetSkillDamPro(cardData.cardSkill,mNewEvoCard.rank,ref attVal,ref damVal);

			mLEvoEndText[3].text = (attVal/100).ToString();
			mLEvoEndText[10].text = (damVal/100).ToString();
			
			// cardData is reloaded for the pre-evolution card so the left-hand columns show the
			// old values.
			cardData= GCardSys.GetCardData(mOldEvoCard.cardId);

			mLEvoEndText[4].text = GCardSys.GetCardHP(cardData,mOldEvoCard.ranklv,mOldEvoCard.rank).ToString();
			mLEvoEndText[6].text = GCardSys.GetCardAtk(cardData,mOldEvoCard.ranklv,mOldEvoCard.rank).ToString();

			GCardSys.GetSkillDamPro(cardData.cardSkill,mOldEvoCard.rank,ref attVal,ref damVal);
			mLEvoEndText[2].text = (attVal/100).ToString();
			mLEvoEndText[9].text = (damVal/100).ToString();
				
		}
		else
		{
			// Other states show only the first hint group. Cards of kind 3 compare their effect
			// value under a title taken from the first four characters of a common string; other
			// cards compare cost.
			GameObjectUtil.SetGobjActive(mEvoHintGroup[0] , true);
			GameObjectUtil.SetGobjActive(mEvoHintGroup[1] , false);
			GameObjectUtil.SetGobjActive(mEvoHintGroup[2] , false);
			GameObjectUtil.SetGobjActive(mEvoHintGroup[3] , false);

			mLEvoEndText[1].text = string.Empty;
			if(GCardSys.GetCardKind(mNewEvoCard.cardId) == 3)
			{
				mEvoGrpTitle.text = GFunction.GetCommStr(30180).Substring(0,4);
				mLEvoEndText[5].text = GCardSys.GetCardEffInfo(mNewEvoCard).ToString();
				mLEvoEndText[4].text = GCardSys.GetCardEffInfo(mOldEvoCard).ToString();
			}else{
				mEvoGrpTitle.text = "COST";
				mLEvoEndText[5].text = GCardSys.GetCardCost(mNewEvoCard).ToString();
				mLEvoEndText[4].text = GCardSys.GetCardCost(mOldEvoCard).ToString();
			}			
		}

	}


	private void B_QuitUpdateEnd()
	{
		// Leaving the result screen returns to the state's own screen. State 17 clears both
		// evolution slots, records CardUpdate in the back list and rebuilds panel 17.
		if(mUIState == 5)
		{
			OpUpdateUI();
		}
		else if(mUIState == 8)
		{
			B_UpRank();
		}
		else if(mUIState == 17)
		{
			mEvoMainCard = new TCardmSortData(true);
			mEvoEatedCard = new TCardmSortData(true); 
			mBackUiList.Add(EUi.CardUpdate);
			mUIState = 17;
			SetShowPanel(17); 
			SetData();
		}

		// Called after every branch, including states with no branch.
		GData.ChkAddGuildRes ();
		
	}

	private void B_QuitUpdateEff()
	{
		// Cancels the pending upgrade timers by name and stops all ten card effects, so mEPCards
		// needs at least ten entries. It then opens the result at once, so skipping and a natural
		// finish end on the same screen.
		CancelInvoke("CloseEffEatedCard");
		CancelInvoke("ChangeMCardSize");
		CancelInvoke("MoveMainCard");

		mEPCards[0].EndEff();
		mEPCards[1].EndEff();
		mEPCards[2].EndEff();
		mEPCards[3].EndEff();
		mEPCards[4].EndEff();
		mEPCards[5].EndEff();
		mEPCards[6].EndEff();
		mEPCards[7].EndEff();
		mEPCards[8].EndEff();
		mEPCards[9].EndEff();

		OpUpdateEndUI();
	}

	private void B_QuitEvoEff()
	{

		// Cancels every pending step of the evolution timeline before jumping to the result, so no
		// late step runs on the result screen.
		CancelInvoke("SetEvoCardObj2");
		CancelInvoke("SetEvoCardObj3");
		CancelInvoke("SetEvoCardObj4");
		CancelInvoke("OpEvoEndUI");


		mEPEvoCards[0].EndEff();
		mEPEvoCards[1].EndEff();
		mEPEvoCards[2].EndEff();
		OpEvoEndUI();
	}

	private void LoadEvoEffData() 
	{
		// The loading indicator started here is ended by FadeInAndEvoEff once preloading and the
		// fade-out finish.
		LoadingEff.LoadingStart();
		CoroutineManager.StartCoroutineEx(GetEvoEffData());
	}
	
	private void LoadEffData()
	{
		LoadingEff.LoadingStart();
		CoroutineManager.StartCoroutineEx(GetEffData());
	}

	private void SetEQCardinfo(byte kind)
	{
		// Unlisted kinds keep all six values empty, blanking the labels and sprites; kind 4 fills
		// only the first slot.
		string strL1 =  string.Empty ;
		string strL2 =  string.Empty ;
		string strL3 =  string.Empty ;
		
		string strS1 =  string.Empty ;
		string strS2 =  string.Empty ;
		string strS3 =  string.Empty ;
		
		switch(kind)
		{
			case 1:
				strL1 = GCardSys.GetCardCateName(2);
				strL2 = GCardSys.GetCardCateName(3);
				strL3 = GCardSys.GetCardCateName(5);
				strS1 = "C1UI_037";
				strS2 = "C1UI_038";
				strS3 = "C1UI_039";
				break;
			case 2:
			case 3:
			case 6:
			case 7:
				strL1 = GCardSys.GetCardCateName(1);
				strL2 = GCardSys.GetCardCateName(3);
				strL3 = GCardSys.GetCardCateName(5);
				strS1 = "C1UI_182";
				strS2 = "C1UI_038";
				strS3 = "C1UI_039";
				break;
			case 4:
				strL1 = GCardSys.GetCardCateName(4);
				strS1 = "C1UI_040";
				break;
			case 5:
				strL1 = GCardSys.GetCardCateName(8);
				strL2 = GCardSys.GetCardCateName(9);
				strL3 = GCardSys.GetCardCateName(10);
				strS1 = "C1UI_179";
				strS2 = "C1UI_179";
				strS3 = "C1UI_179";
				break;
        }
		
		mLCard[0].text =  strL1;
		mLCard[1].text =  strL2;
		mLCard[2].text =  strL3;
		mSCard[0].spriteName =  strS1;
		mSCard[1].spriteName =  strS2;
		mSCard[2].spriteName =  strS3;
	}

	private IEnumerator GetEvoEffData()
	{
		// Preloads each evolution effect id in order, then the evolved card's large texture,
		// before fading out; FadeInAndEvoEff runs as the fade-out callback.
		for(int i=0;i<mEvoEffID.Length;i++)
		{
			yield return RMSPreLoadMgr.PreLoadEffect(mEvoEffID[i]);
		}

		yield return RMSPreLoadMgr.PreLoadBigCardTex(mNewEvoCard.cardId, mNewEvoCard.rank);
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0.0f, FadeInAndEvoEff);
	}
	private void FadeInAndEvoEff () 
	{
		// Fades back in and starts the evolution animation in the same call, then clears the
		// loading indicator that LoadEvoEffData showed.
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0.0f);
		OpenEvoEff();

		LoadingEff.LoadingEnd();
	} 

	/// <summary>
	/// 實際載入特效在此。主要是預先把預定用到的特效先 load 起來。
	/// </summary>
	/// <returns>IEnumerator.</returns>
	private IEnumerator GetEffData() 
	{
		
		// Same sequence as GetEvoEffData, but with the upgrade effect ids and the upgraded card's
		// texture.
		for(int i=0;i<mUpdateEffID.Length;i++)
		{
			yield return RMSPreLoadMgr.PreLoadEffect(mUpdateEffID[i]);
		}

		yield return RMSPreLoadMgr.PreLoadBigCardTex(mNewUpdateCard.cardId, mNewUpdateCard.rank); 
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0.0f, FadeInAndUpdateEff);
	}
	
	private void FadeInAndUpdateEff () 
	{
		// Fades back in, starts the upgrade animation and clears the loading indicator that
		// LoadEffData showed.
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0.0f);
		OpenUpdateEff();
		LoadingEff.LoadingEnd();
	} 
	#endregion -- PublicFunciton --

}
