/*
 * Collects the cards the bag screen sorts, orders and lays them out, and switches which panels are
 * visible. AddmSortDataBonusCard adds the currently equipped card to mSortData according to
 * mUIState, with BagIdx 0. SortListByIsEq then pulls every BagIdx 0 entry to the front. The static
 * comparers are for List.Sort. Each one orders a primary key from high to low, or from low to high
 * in the "Down" forms, then breaks ties by cardId and then cardSNum, both from high to low. The
 * other methods reset or scroll the pool of 15 card objects, refresh the evolution and enhancement
 * slots, and run the enhancement tween.
 */
using UnityEngine;
using Holoville.HOTween;

public partial class UI003_Bag : UISingleton<UI003_Bag> {
	private void AddmSortDataBonusCard() {
		// mUIState decides which equipped card, if any, joins the list. States 20 and 4 add one
		// card here. The states grouped at 40 hand off to two other adders. The states grouped at
		// 28, and any state not listed, add nothing.
		switch(mUIState) {
		case 20:
			// NowEqPos is offset by 20 in this state. For example, NowEqPos 22 gives support slot
			// tPos 2, and the entry's EqPos becomes 21.
			int tPos = MonoSingleton<UI003_CardSupport>.Inst.NowEqPos - 20;
			// The range check keeps a bad NowEqPos from indexing outside supportCardAy. An empty
			// slot, with cardId 0, is skipped.
			if (GFunction.ChkIdxInAyRange<TBagCardData>(tPos, GData.mRoleEqSupportData.supportCardAy)) {
				if (GData.mRoleEqSupportData.supportCardAy[tPos].cardId != 0) {
					TCardData tCardData = GCardSys.GetCardData(GData.mRoleEqSupportData.supportCardAy[tPos].cardId);
					// A lookup that comes back with cardId 0 ends the method without adding an
					// entry.
					if (tCardData.cardId == 0)
						return;
					TCardmSortData tmp;
					tmp.EqPos = (byte)(MonoSingleton<UI003_CardSupport>.Inst.NowEqPos - 1);
					// BagIdx 0 marks the entry as equipped rather than held in the bag.
					// SortListByIsEq relies on this to move it to the front.
					tmp.BagIdx = 0;
					tmp.Idx = 0;
					tmp.ListIdx = 0;
					tmp.rare = tCardData.cardRarity;
					// Power is computed from the card's base data plus this instance's rank level
					// and rank, so two copies of the same cardId can differ.
					tmp.power = GCardSys.GetCardAtk(tCardData, GData.mRoleEqSupportData.supportCardAy[tPos].ranklv, GData.mRoleEqSupportData.supportCardAy[tPos].rank);
					tmp.kind = tCardData.cardKind;
					tmp.Card = GData.mRoleEqSupportData.supportCardAy[tPos];
					mSortData.Add(tmp);
				}
			}
			break;
		case 1:
		case 2:
		case 3:
		case 5:
		case 7:
		case 8:
		case 10:
		case 12:
		case 17:
		case 19:

			break;
		case 0:
		case 6:
		case 9:
		case 11:
		case 13:
		case 14:
		case 15:
		case 16:
		case 18:
			AddmSortDataEq();
			AddmSortDataEqSupport();
			break;
		case 4:
			// Unlike state 20 there is no range check here. mEqCardIdx must be at least 1 and no
			// larger than CardDataAy's length, or the index throws.
			if (GData.mRoleEqCardData.CardDataAy[mEqCardIdx - 1].cardId != 0) {
				TCardData tCardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[mEqCardIdx - 1].cardId);
				if (tCardData.cardId == 0)
					return;
				TCardmSortData tmp;
				tmp.EqPos = (byte)(mEqCardIdx - 1);
				tmp.BagIdx = 0;
				tmp.Idx = 0;
				tmp.ListIdx = 0;
				tmp.rare = tCardData.cardRarity;
				tmp.power = GCardSys.GetCardAtk(tCardData, GData.mRoleEqCardData.CardDataAy[mEqCardIdx - 1].ranklv, GData.mRoleEqCardData.CardDataAy[mEqCardIdx - 1].rank);
				tmp.kind = tCardData.cardKind;
				tmp.Card = GData.mRoleEqCardData.CardDataAy[mEqCardIdx - 1];
				mSortData.Add(tmp);
			}
			break;
		}
	}
	
	/// <summary>
	/// This is an insertion pass. Each entry with BagIdx 0 is lifted out, everything before it
	/// shifts right by one, and it lands at index 0. The other entries keep their relative order,
	/// but the BagIdx 0 entries end up in reverse order. For example, [A(5), B(0), C(3), D(0)]
	/// becomes [B, A, C, D] and then [D, B, A, C]. This is quadratic in the worst case. Call it
	/// after List.Sort, or the sort would undo it.
	/// </summary>
	private void SortListByIsEq() {
		for(int i = 0; i < mSortData.Count; ++i) {
			if(mSortData[i].BagIdx == 0) {
				TCardmSortData tmp = mSortData[i];
				// The shift covers only indices 0 to i-1. Index i+1 is untouched, so the loop can
				// move on to i+1 without skipping anything.
				for(int j = i; j > 0; --j) {
					mSortData[j] = mSortData[j - 1];
				}
				mSortData[0] = tmp;
			}
		}
	}
	/// <summary>
	/// This sorts by cardSNum alone, from high to low, with no further tie-break. Equal serials
	/// compare as 0.
	/// </summary>
	private static int SortListBySN(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = P1.Card.cardSNum;
		uint p2Value = P2.Card.cardSNum;
		if(p1Value > p2Value)
			return -1;
		else if(p1Value < p2Value)
			return 1;
		else
			return 0;
	}
	
	/// <summary>
	/// The comparer returns -1 when P1's key is larger, so List.Sort puts higher rarity first.
	/// Equal rarity falls back to a higher cardId and then a higher cardSNum.
	/// </summary>
	private static int SortListByRare(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = P1.rare;
		uint p2Value = P2.rare;
		if(p1Value > p2Value)
			return -1;
		else if(p1Value < p2Value)
			return 1;
		else {
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Only the rarity comparison is flipped, so rarity runs from low to high. The cardId and
	/// cardSNum tie-breaks stay from high to low, as in every other comparer.
	/// </summary>
	private static int SortListByRareDown(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = P1.rare;
		uint p2Value = P2.rare;
		if(p1Value > p2Value)
			return 1;
		else if(p1Value < p2Value)
			return -1;
		else {
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// This uses the power cached in the entry when it was built, not a fresh calculation. It
	/// orders from high to low, with the shared cardId then cardSNum tie-break.
	/// </summary>
	private static int SortListByPower(TCardmSortData P1, TCardmSortData P2) {
		int p1Value = P1.power;
		int p2Value  = P2.power;
		if(p1Value > p2Value)
			return -1;
		else if(p1Value < p2Value)
			return 1;
		else {
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Power runs from low to high. Ties still go to the higher cardId, then the higher cardSNum.
	/// </summary>
	private static int SortListByPowerDown(TCardmSortData P1, TCardmSortData P2) {
		int p1Value = P1.power;
		int p2Value  = P2.power;
		if(p1Value > p2Value)
			return 1;
		else if(p1Value < p2Value)
			return -1;
		else {
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// This orders by the card instance's ranklv from high to low. It reads the card itself, not a
	/// cached field on the entry.
	/// </summary>
	private static int SortListByLv(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = P1.Card.ranklv;
		uint p2Value = P2.Card.ranklv;
		if(p1Value > p2Value)
			return -1;
		else if(p1Value < p2Value)
			return 1;
		else{
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// ranklv runs from low to high. The tie-breaks stay from high to low.
	/// </summary>
	private static int SortListByLvDown(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = P1.Card.ranklv;
		uint p2Value = P2.Card.ranklv;
		if(p1Value > p2Value)
			return 1;
		else if(p1Value < p2Value)
			return -1;
		else{
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// This orders by the cached kind value from high to low, with the shared tie-breaks.
	/// </summary>
	private static int SortListByKind(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = P1.kind;
		uint p2Value = P2.kind;
		if(p1Value > p2Value)
			return -1;
		else if(p1Value < p2Value)
			return 1;
		else{
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Price is not cached on the entry. Every comparison calls GCardSys.GetCardData twice, so a
	/// sort of n entries does on the order of n log n lookups.
	/// </summary>
	private static int SortListByPrice(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = GCardSys.GetCardData(P1.Card.cardId).price;
		uint p2Value = GCardSys.GetCardData(P2.Card.cardId).price;
		if(p1Value > p2Value)
			return -1;
		else if(p1Value < p2Value)
			return 1;
		else{
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Price runs from low to high. The tie-breaks stay from high to low.
	/// </summary>
	private static int SortListByPriceDown(TCardmSortData P1, TCardmSortData P2) {
		uint p1Value = GCardSys.GetCardData(P1.Card.cardId).price;
		uint p2Value = GCardSys.GetCardData(P2.Card.cardId).price;
		if(p1Value > p2Value)
			return 1;
		else if(p1Value < p2Value)
			return -1;
		else{
			if(P1.Card.cardId > P2.Card.cardId) {
				return -1;
			} else if(P1.Card.cardId < P2.Card.cardId) {
				return 1;
			} else {
				if(P1.Card.cardSNum > P2.Card.cardSNum) {
					return -1;
				}
				else if(P1.Card.cardSNum < P2.Card.cardSNum) {
					return 1;
				} else {
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// Element is not compared by its raw value. ChangeWeight remaps it so the element chosen in
	/// the bag instance's mPriority ranks highest. Rarity, read from the card data rather than the
	/// entry, breaks ties, then cardId, then cardSNum.
	/// </summary>
	private static int SortListByProperty(TCardmSortData P1, TCardmSortData P2) {
		uint p1Property = 0;
		uint p2Property = 0;
		uint p1Rarity = 0;
		uint p2Rarity = 0;

	//p1
		TCardData tCardData = GCardSys.GetCardData(P1.Card.cardId);
		p1Property = tCardData.cardProperty;
		p1Rarity = tCardData.cardRarity;
		// Although this comparer is static, it reads mPriority from the singleton instance, so
		// changing mPriority between comparisons within a single sort would make the ordering
		// inconsistent.
		ChangeWeight(MonoSingleton<UI003_Bag>.Inst.mPriority, ref p1Property);
	//p2
		tCardData = GCardSys.GetCardData(P2.Card.cardId);
		p2Property = tCardData.cardProperty;
		p2Rarity = tCardData.cardRarity;
		ChangeWeight(MonoSingleton<UI003_Bag>.Inst.mPriority, ref p2Property);

	//Sort
		if(p1Property > p2Property){
			return -1;
		}else if(p1Property < p2Property){
			return 1;
		}else{
			if(p1Rarity > p2Rarity){
				return -1;
			}else if(p1Rarity < p2Rarity){
				return 1;
			}else{
			//Pri1
				if(P1.Card.cardId > P2.Card.cardId) {
					return -1;
				} else if(P1.Card.cardId < P2.Card.cardId) {
					return 1;
				} else {
				//Pri2
					if(P1.Card.cardSNum > P2.Card.cardSNum) {
						return -1;
					}
					else if(P1.Card.cardSNum < P2.Card.cardSNum) {
						return 1;
					} else {
						return 0;
					}
				}
			}//Rarity>Rarity
		}//Property>Property
	}

	/// <summary>
	/// This remaps a raw element value to a weight from 0 to 5. The priority element gets 5, and
	/// the rest follow in the cycle Earth, Water, Fire, Wind, Thunder, counting down. For example,
	/// with priority Fire, Wind becomes 4, Thunder 3, Earth 2 and Water 1. A value that matches no
	/// branch, or a priority outside these six cases, leaves num unchanged.
	/// </summary>
	private static void ChangeWeight(CardProperty priority, ref uint num) {
		if (priority == CardProperty.Earth) {
			// The branches form an else-if chain, so each input is remapped once. A newly written
			// weight is never tested again against a later branch.
			if (num == (byte)CardProperty.Earth) {
				num = 5;
			}else if (num == (byte)CardProperty.Water) {
				num = 4;
			}else if (num == (byte)CardProperty.Fire) {
				num = 3;
			}else if (num == (byte)CardProperty.Wind) {
				num = 2;
			}else if (num == (byte)CardProperty.Thunder) {
				num = 1;
			}else if (num == 0) {
				num = 0;
			}
		}else if (priority == CardProperty.Water) {
			if (num == (byte)CardProperty.Earth) {
				num = 1;
			}else if (num == (byte)CardProperty.Water) {
				num = 5;
			}else if (num == (byte)CardProperty.Fire) {
				num = 4;
			}else if (num == (byte)CardProperty.Wind) {
				num = 3;
			}else if (num == (byte)CardProperty.Thunder) {
				num = 2;
			}else if (num == 0) {
				num = 0;
			}
		}else if (priority == CardProperty.Fire) {
			if (num == (byte)CardProperty.Earth) {
				num = 2;
			}else if (num == (byte)CardProperty.Water) {
				num = 1;
			}else if (num == (byte)CardProperty.Fire) {
				num = 5;
			}else if (num == (byte)CardProperty.Wind) {
				num = 4;
			}else if (num == (byte)CardProperty.Thunder) {
				num = 3;
			}else if (num == 0) {
				num = 0;
			}
		}else if (priority == CardProperty.Wind) {
			if (num == (byte)CardProperty.Earth) {
				num = 3;
			}else if (num == (byte)CardProperty.Water) {
				num = 2;
			}else if (num == (byte)CardProperty.Fire) {
				num = 1;
			}else if (num == (byte)CardProperty.Wind) {
				num = 5;
			}else if (num == (byte)CardProperty.Thunder) {
				num = 4;
			}else if (num == 0) {
				num = 0;
			}
		}else if (priority == CardProperty.Thunder) {
			if (num == (byte)CardProperty.Earth) {
				num = 4;
			}else if (num == (byte)CardProperty.Water) {
				num = 3;
			}else if (num == (byte)CardProperty.Fire) {
				num = 2;
			}else if (num == (byte)CardProperty.Wind) {
				num = 1;
			}else if (num == (byte)CardProperty.Thunder) {
				num = 5;
			}else if (num == 0) {
				num = 0;
			}
		}else if (priority == 0) {
			if (num == 0) {
				num = 5;
			}else if (num == (byte)CardProperty.Earth) {
				num = 4;
			}else if (num == (byte)CardProperty.Water) {
				num = 3;
			}else if (num == (byte)CardProperty.Fire) {
				num = 2;
			}else if (num == (byte)CardProperty.Wind) {
				num = 1;
			}else if (num == (byte)CardProperty.Thunder) {
				num = 0;
			}
		}
	}

	/// <summary>
	/// This returns all 15 pooled card objects to their stored home positions and resets the
	/// scroller and clip offset. mCardHeadKind goes back to 1, the state MoveCard starts from. It
	/// assumes mGGCard and mGGCardPos each hold at least 15 entries.
	/// </summary>
	private void SetCardPanel() {
		for(int i = 0; i < 15; ++i) {
			TransformUtil.SetLocalPositionX(mGGCard[i].transform, mGGCardPos[i].x);
			TransformUtil.SetLocalPositionY(mGGCard[i].transform, mGGCardPos[i].y);
			TransformUtil.SetLocalPositionZ(mGGCard[i].transform, mGGCardPos[i].z);
		}
		this.mDP.ResetPosition();
		TransformUtil.SetLocalPositionY(this.mPCardsPanel.transform, 0);
		this.mTopClipY = 0;
		mCardHeadKind = 1;
	}
	
	/// <summary>
	/// This recycles one row of three pooled cards. Kind 1 moves the row at display slots 1 to 3
	/// down by 1300 and steps mCardHeadKind forward. Kind 2 moves the row at slots 13 to 15 up by
	/// 1300 and steps it back. Any other kind does nothing.
	/// </summary>
	private void MoveCard(byte kind) {
		switch(kind) {
		case 1:
			byte tmpIdx;
			for(byte i = 1; i <= 3; ++i) {
				// GetCardIdx takes a 1-based display slot and returns a 1-based pool index, hence
				// the minus 1 before indexing mGGCard.
				tmpIdx = (byte)(GetCardIdx(i) - 1);
				TransformUtil.SetLocalPositionY(mGGCard[tmpIdx].transform, mGGCard[tmpIdx].transform.localPosition.y - 1300);
			}
			// The 260 step times the five values mCardHeadKind cycles through equals the 1300 row
			// jump. The scroll box follows the recycled row by one step.
			TransformUtil.SetLocalPositionY(mGScrollBox.transform, mGScrollBox.transform.localPosition.y - 260);
			++mCardHeadKind;
			// mCardHeadKind wraps within 1 to 5, so it goes 5, then 1, when moving forward.
			if(mCardHeadKind > 5)
				mCardHeadKind = 1;
			break;
		case 2:
			for(byte i = 13; i <= 15; ++i) {
				tmpIdx = (byte)(GetCardIdx(i) - 1);
				TransformUtil.SetLocalPositionY(mGGCard[tmpIdx].transform, mGGCard[tmpIdx].transform.localPosition.y + 1300);
			}
			TransformUtil.SetLocalPositionY(mGScrollBox.transform, mGScrollBox.transform.localPosition.y + 260);
			--mCardHeadKind;
			// When moving back it goes 1, then 5, mirroring the forward wrap.
			if(mCardHeadKind < 1)
				mCardHeadKind = 5;
			break;
		}
	}

	/// <summary>
	/// This refreshes the evolution slots from mEvoMainCard and mEvoEatedCard, then updates the
	/// success rate, cost and shield count.
	/// </summary>
	private void SetEvolution() {
		if(mEvoMainCard.Card.cardId != 0) {
			mGEvoMainCard.gameObject.SetActive(true);
			GCardSys.SetCard(mGEvoMainCard, mEvoMainCard.Card);
		} else {
			mGEvoMainCard.gameObject.SetActive(false);
			// Without a main card, the consumed card is cleared as well. Because this happens
			// before the check below, the consumed slot is hidden in the same call, and the eat
			// button stays disabled.
			mEvoEatedCard = new TCardmSortData(true);
			mBtnEvoEat.isEnabled = false;
		}
		if(mEvoEatedCard.Card.cardId != 0) {
			mGEvoEatedCard.gameObject.SetActive(true);
			GCardSys.SetCard(mGEvoEatedCard, mEvoEatedCard.Card);
		} else {
			mGEvoEatedCard.gameObject.SetActive(false);
		}
		// The button is enabled again whenever a main card exists. The earlier branch only ever
		// disables it.
		if (mEvoMainCard.Card.cardId != 0) {
			mBtnEvoEat.isEnabled = true;
		}
		SetSucRate();
		SetEvoMoney();
		mLShieldNum.text = GData.mRoleData.Shield.ToString();
	}
	/// <summary>
	/// This refreshes the enhancement view, with the main card plus up to 9 consumed-card heads
	/// taken from mSelectCardList.
	/// </summary>
	private void SetUpdate() {
		if(mSelectMainCard.Card.cardId != 0) {
			mGUpdateCard.gameObject.SetActive(true);
			GCardSys.SetCard(mGUpdateCard, mSelectMainCard.Card);
		} else {
			mGUpdateCard.gameObject.SetActive(false);
		}
		// Each of the 9 slots is hidden unless the list has an entry at that index with a nonzero
		// cardId. The continue skips the hide for filled slots. Entries beyond the ninth are not
		// shown.
		for(int i = 0; i < 9; ++i) {
			if(i < mSelectCardList.Count) {
				TCardmSortData tmp = mSelectCardList[i];
				if(tmp.Card.cardId != 0) {
					mGEatedCard[i].gameObject.SetActive(true);
					GCardSys.SetCardHead(mGEatedCard[i], mSelectCardList[i].Card);
					continue;
				}
			}
			mGEatedCard[i].gameObject.SetActive(false);
		}
		SetUpdateMoney();
	}
	/// <summary>
	/// This switches panel visibility for display mode idx. Every call first clears both last-click
	/// indices and refreshes the card count. An idx with no case gets only that reset. mPPanel[4]
	/// is never touched here.
	/// </summary>
	private void SetShowPanel(byte idx) {
		//重置
		mLastClickCardIdx = 0;
		mLastClickCardIdx1 = 0;
		UpdateCardNum();
		switch(idx) {
		case 0:
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(true);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(false);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20010);
			ClearNormalInfo();
			// Mode 0 also clears the checkbox, so returning to the bag does not carry the option
			// over.
			mCkbUseNonBomb.isChecked = false;
			GameObjectUtil.SetGobjActive(mBtnMain, true);
			break;
		case 1:
			LoadingEff.LoadingClear(null);
			mPUI[0].gameObject.SetActive(false);
			mPUI[1].gameObject.SetActive(true);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(false);
			mPPanel[2].gameObject.SetActive(false);
			mPPanel[3].gameObject.SetActive(false);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20014);
			GameObjectUtil.SetGobjActive(mBtnMain, true);
			mGOrder.SetActive(false);
			mGOtherCard.SetActive(false);
			// The setting guide starts only after the story step is cleared and while the setting
			// step is not.
			if(GMissionMgr.ChkMissionClear(ENewbieGuide.Story) && !GMissionMgr.ChkMissionClear(ENewbieGuide.Setting))
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Setting);
			break;
		case 2:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
		case 16:
		case 20:
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(true);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20011);
			ClearNormalInfo();
			GameObjectUtil.SetGobjActive(mBtnMain, false);
			break;

		case 3:
			LoadingEff.LoadingClear(null);
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(false);
			mPPanel[5].gameObject.SetActive(true);
			mPPanel[6].gameObject.SetActive(false);
			mGCardInfo[4].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(30148);
			ClearNormalInfo();
			ClearRecycleInfo();
			GameObjectUtil.SetGobjActive(mBtnMain, true);
			break;
		case 4:
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(true);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20011);
			ClearNormalInfo();

			GameObjectUtil.SetGobjActive(mBtnMain, false);
			break;
		case 5:
			mCkbUseNonBomb.isChecked = false;
			LoadingEff.LoadingClear(null);
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(false);
			mPPanel[2].gameObject.SetActive(false);
			mPPanel[3].gameObject.SetActive(false);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(true);
			mGUpdateUI[0].gameObject.SetActive(true);
			mGUpdateUI[1].gameObject.SetActive(false);
			mGUpdateUI[2].gameObject.SetActive(false);
			mGUpdateUI[3].gameObject.SetActive(false);
			mGUpdateUI[4].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20012);
			mLUpdateMoney[0].text = "0";
			// The "#,0" format adds group separators and drops decimals. For example, 12345 is
			// shown as "12,345".
			mLUpdateMoney[1].text = GData.mRoleData.Coin.ToString("#,0");
			mLUpdateMoney[2].text = GData.mRoleData.Coin.ToString("#,0");
			ClearNormalInfo();
			GameObjectUtil.SetGobjActive(mBtnMain, true);
			// The strengthen guide runs only between clearing the reward step and clearing the
			// strengthen step.
			if(GMissionMgr.ChkMissionClear(ENewbieGuide.Reward) && !GMissionMgr.ChkMissionClear(ENewbieGuide.Strengthen))
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Strengthen);
			break;
		case 6:
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(true);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20011);
			GameObjectUtil.SetGobjActive(mBtnMain, false);
			break;
		case 7:
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(true);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20011);
			GameObjectUtil.SetGobjActive(mBtnMain, false);
			break;
		case 8:
		case 17:
			LoadingEff.LoadingClear(null);
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(false);
			mPPanel[2].gameObject.SetActive(false);
			mPPanel[3].gameObject.SetActive(false);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(true);
			mGUpdateUI[0].gameObject.SetActive(false);
			mGUpdateUI[1].gameObject.SetActive(false);
			mGUpdateUI[2].gameObject.SetActive(false);
			mGUpdateUI[3].gameObject.SetActive(true);
			mGUpdateUI[4].gameObject.SetActive(false);
			mLEvoMoney[0].text = "0";
			mLEvoMoney[1].text = GData.mRoleData.Coin.ToString("#,0");
			mLEvoMoney[2].text = GData.mRoleData.Coin.ToString("#,0");
			mLEvoItemInfo.text = string.Format(GFunction.GetCommStr(30270),GData.mGemPriceAy[0]);
			mLblEvoFailCount.text = GData.mEvolutionFail.ToString();
			// Modes 8 and 17 share this layout. Only mode 8 shows the fail counter, and the
			// success object also requires mEvolutionFail to equal exactly 10.
			GameObjectUtil.SetGobjActive(mEvoFailObj, idx == 8);
			GameObjectUtil.SetGobjActive(mEvoSuccessObj, (idx == 8) && (GData.mEvolutionFail == 10));
			ClearNormalInfo();
			GameObjectUtil.SetGobjActive(mBtnMain, true);
			// This branch checks mUIState, not idx. If idx is 8 or 17 but mUIState differs, the
			// hint, the title and the update-button visibility are left as they were.
			if(mUIState == 8) {
				if(GMissionMgr.ChkMissionClear(ENewbieGuide.Reward) && !GMissionMgr.ChkMissionClear(ENewbieGuide.Evolution))
					MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Evolution);
				mLblEvoHint.text = GFunction.GetCommStr(30268);
				mLTitle.text = GFunction.GetCommStr(20013);
				GameObjectUtil.SetGobjActive(mBtnUpdateObj, true);
			}
			else if(mUIState == 17) {
				mLblEvoHint.text = GFunction.GetCommStr(30369);
				mLTitle.text = GFunction.GetCommStr(30365);
				GameObjectUtil.SetGobjActive(mBtnUpdateObj, false);
			}
			break;
		case 9:
		case 18:
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(true);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text = GFunction.GetCommStr(20011);
			GameObjectUtil.SetGobjActive(mBtnMain, false);
			break;
		case 10:
		case 19:
			mPUI[0].gameObject.SetActive(true);
			mPUI[1].gameObject.SetActive(false);
			mPPanel[0].gameObject.SetActive(false);
			mPPanel[1].gameObject.SetActive(true);
			mPPanel[2].gameObject.SetActive(true);
			mPPanel[3].gameObject.SetActive(true);
			mPPanel[5].gameObject.SetActive(false);
			mPPanel[6].gameObject.SetActive(false);
			mLTitle.text =  GFunction.GetCommStr(20011);
			GameObjectUtil.SetGobjActive(mBtnMain, false);
			break;
		}
	}

	/// <summary>
	/// This drives the enhancement result animation. Kind 1 snaps the main and consumed cards back
	/// to their start positions and the smaller scale. Kind 2 swaps in mNewUpdateCard and tweens
	/// everything larger over 0.3 seconds. Call kind 1 first so that kind 2 grows from a known
	/// state.
	/// </summary>
	private void SetUpdateMainCardObj(byte kind) {
		switch(kind) {
		case 1:
			mGUpdateEffMCard.transform.localPosition = new Vector3(0f,0f,0f);
			for(byte i = 0; i < 9; ++i) {
				mGEatedEffCard[i].transform.localPosition = this.mEatedCardPos[i];
				mEPCards[i].transform.localPosition = this.mEatedCardPos[i];
			}
			mPUpdateObj[0].transform.localScale = new Vector3(0.625f, 0.625f, 1f);
			// clipRange is set through a zero-length HOTween tween, giving an instant assignment
			// by property name. The target clip is 204 by 320.
			HOTween.To(mPUpdateObj[1], 0f, new TweenParms().Prop("clipRange", new Vector4(0, 0, 204f, 320f)));

			mPUpdateObj[2].transform.localScale = new Vector3(0.625f, 0.625f, 1f);
			mTUpdateObj.transform.localScale = new Vector3(320f, 320f, 1f);
			break;
		case 2:
			GCardSys.SetCard(mGUpdateEffCard, mNewUpdateCard);
			// All four targets grow by about 10 percent together. The scale goes from 0.625 to
			// 0.687, the clip from 204x320 to 224x352, and the texture from 320 to 352.
			HOTween.To(mPUpdateObj[0].transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0.687f, 0.687f, 1f)));
			HOTween.To(mPUpdateObj[1], 0.3f, new TweenParms().Prop("clipRange", new Vector4(0, 0, 224f, 352f)));
			
			HOTween.To(mPUpdateObj[2].transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0.687f, 0.687f, 1f)));
			HOTween.To(mTUpdateObj.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(352f, 352f, 1f)));
			break;
		}
	}
}
