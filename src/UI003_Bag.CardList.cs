/*
 * Builds the bag screen's card list, lays one page of it onto fifteen card slots, and keeps the
 * slot markers and selections in step with the current mUIState. SetmSortData fills mSortData from
 * the bags, and the equipped and support helpers append entries with BagIdx 0. SetCard then
 * reorders slots through GetCardIdx and writes into mSelCardIdx, for each slot, a 1-based
 * mSortData index or 0 for an empty slot. Clicks read mSelCardIdx to update mSelectCardIdxList,
 * mSelectCardIdxList1 and the last-clicked indices. SetCardBeSelected redraws the markers from
 * those fields, so it has to run after they change; sell totals and the shop box read the same
 * 1-based indices.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class UI003_Bag : UISingleton<UI003_Bag>
{
	/// <summary>
	/// Selects the list entry that holds the card in equipped slot mEqCardIdx, which is 1-based
	/// over CardDataAy, so mEqCardIdx 3 reads CardDataAy[2]. A value outside 1..19, or an empty
	/// slot with cardSNum 0, leaves no selection and no equipped mark, but the markers are still
	/// redrawn.
	/// </summary>
	private void CheckEqedCard()
	{
		mNowEqCardIdx = 0;
		mSelectCardIdxList.Clear();

		if (mEqCardIdx < 1 ||
			mEqCardIdx > 19 ||
			GData.mRoleEqCardData.CardDataAy[mEqCardIdx - 1].cardSNum == 0)
		{
			SetCardBeSelected();
			return;
		}

		// Entries are matched by cardSNum, not by card id. The first match wins and is stored
		// 1-based, so list entry 0 becomes index 1. When nothing matches, mLastClickCardIdx keeps
		// its previous value.
		for (ushort i = 0; i < mSortData.Count; i++)
		{
			TCardmSortData sortData = mSortData[i];
			if (sortData.Card.cardSNum == GData.mRoleEqCardData.CardDataAy[mEqCardIdx - 1].cardSNum)
			{
				mLastClickCardIdx = (ushort)(i + 1);
				mSelectCardIdxList.Add(mLastClickCardIdx);
				SetNormalInfo(mLastClickCardIdx);
				mNowEqCardIdx = mLastClickCardIdx;
				break;
			}
		}
		SetCardBeSelected();
	}

	/// <summary>
	/// Selects the list entry holding the support card at the position UI003_CardSupport reports.
	/// Support positions are numbered from 20, so NowEqPos 20 reads supportCardAy[0]; this agrees
	/// with AddmSortDataEqSupport, which stores EqPos as index + 19. When ChkIdxInAyRange rejects
	/// the position, nothing is selected, but the markers are still redrawn.
	/// </summary>
	private void CheckSupCard()
	{
		mNowSupCardIdx = 0;
		mSelectCardIdxList.Clear();

		int supportPos = MonoSingleton<UI003_CardSupport>.Inst.NowEqPos - 20;

		if (GFunction.ChkIdxInAyRange(supportPos, GData.mRoleEqSupportData.supportCardAy))
		{
			for (int i = 0; i < mSortData.Count; i++)
			{
				TCardmSortData sortData = mSortData[i];
				if (sortData.Card.cardSNum == GData.mRoleEqSupportData.supportCardAy[supportPos].cardSNum)
				{
					mLastClickCardIdx = (ushort)(i + 1);
					mSelectCardIdxList.Add(mLastClickCardIdx);
					SetNormalInfo(mLastClickCardIdx);
					mNowSupCardIdx = mLastClickCardIdx;
					break;
				}
			}
		}
		SetCardBeSelected();
	}

	/// <summary>
	/// Returns true when the card about to be equipped shares its npcId with one of the other three
	/// slots among CardDataAy indices 0, 1, 13 and 14. The slot being replaced (mEqCardIdx - 1) is
	/// left out, so mEqCardIdx 14 checks indices 0, 1 and 14. The method returns false outside
	/// states 4 and 1, and for any other mEqCardIdx.
	/// </summary>
	private bool CheckSameNpc(ushort cardid)
	{
		if (mUIState == 4 || mUIState == 1)		// 장착(출발OR귀환), 친구장착
		{
			TCardData NewCard = GCardSys.GetCardData(cardid);
			TCardData EqCard;

			// 장착된카드
			if (mEqCardIdx == 1)
			{
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[1].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[13].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[14].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
			}
			else if (mEqCardIdx == 2)
			{
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[0].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[13].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[14].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
			}
			else if (mEqCardIdx == 14)
			{
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[0].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[1].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[14].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
			}
			else if (mEqCardIdx == 15)
			{
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[0].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[13].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
				EqCard = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[1].cardId);
				if (EqCard.npcId == NewCard.npcId) { return true; }
			}

		}

		return false;
	}

	/// <summary>
	/// Maps a display position 1..15 to a 1-based slot number for the current mCardHeadKind. Kinds
	/// 2 to 5 shift positions by 3, 6, 9 or 12 and wrap past 15. For kind 3, position 1 becomes
	/// slot 7 and position 10 becomes 10 - 9 = 1. Kind 1 and any unlisted kind return idx
	/// unchanged, and 0 passes through every case unchanged.
	/// </summary>
	byte GetCardIdx(byte idx)
	{
		switch (mCardHeadKind)
		{
			case 1:
				break;

			case 2: // 희귀도
				if (idx >= 1 && idx < 4)
					idx += 3;
				else if (idx >= 4 && idx < 7)
					idx += 3;
				else if (idx >= 7 && idx < 10)
					idx += 3;
				else if (idx >= 10 && idx < 13)
					idx += 3;
				else if (idx >= 13)
					idx -= 12;
				break;

			case 3: // 공격력
				if (idx >= 1 && idx < 4)
					idx += 6;
				else if (idx >= 4 && idx < 7)
					idx += 6;
				else if (idx >= 7 && idx < 10)
					idx += 6;
				else if (idx >= 10 && idx < 13)
					idx -= 9;
				else if (idx >= 13)
					idx -= 9;
				break;

			case 4: // 종류
				if (idx >= 1 && idx < 4)
					idx += 9;
				else if (idx >= 4 && idx < 7)
					idx += 9;
				else if (idx >= 7 && idx < 10)
					idx -= 6;
				else if (idx >= 10 && idx < 13)
					idx -= 6;
				else if (idx >= 13)
					idx -= 6;
				break;

			case 5: // 등급
				if (idx >= 1 && idx < 4)
					idx += 12;
				else if (idx >= 4 && idx < 7)
					idx -= 3;
				else if (idx >= 7 && idx < 10)
					idx -= 3;
				else if (idx >= 10 && idx < 13)
					idx -= 3;
				else if (idx >= 13)
					idx -= 3;
				break;
		}

		return idx;
	}

	/// <summary>
	/// For PK states 13 to 16, finds the list entry matching mPKActSetCardData[state - 13] and
	/// makes it the last-clicked card. An equipped entry (BagIdx 0) matches when EqPos + 1 equals
	/// the set entry's idx; a bag entry must match both bagidx and Idx. The scan does not stop, so
	/// a later match overrides an earlier one, and mLastClickCardIdx keeps its old value when
	/// nothing matches.
	/// </summary>
	private void GetPKActEqCardIdx()
	{
		switch (mUIState)
		{
			case 13:
				for (ushort i = 0; i < mSortData.Count; i++)
				{
					TCardmSortData sortData = mSortData[i];
					if (sortData.Card.cardId == GData.mPKActSetCardData[0].cardid)
					{
						if (mSortData[i].BagIdx == 0)
						{
							if (mSortData[i].EqPos + 1 == GData.mPKActSetCardData[0].idx)
							{
								mLastClickCardIdx = (ushort)(i + 1);
								// Skips the bag test, which an entry with BagIdx 0 could not pass
								// anyway.
								continue;
							}
						}

						if (mSortData[i].BagIdx != 0)
						{
							if (mSortData[i].BagIdx == GData.mPKActSetCardData[0].bagidx)
							{
								if (mSortData[i].Idx == GData.mPKActSetCardData[0].idx)
								{
									mLastClickCardIdx = (ushort)(i + 1);
								}
							}
						}
					}
				}
				break;
			case 14:
				for (ushort i = 0; i < mSortData.Count; i++)
				{
					TCardmSortData sortData = mSortData[i];
					if (sortData.Card.cardId == GData.mPKActSetCardData[1].cardid)
					{
						if (mSortData[i].BagIdx == 0)
						{
							if (mSortData[i].EqPos + 1 == GData.mPKActSetCardData[1].idx)
							{
								mLastClickCardIdx = (ushort)(i + 1);
								continue;
							}
						}

						if (mSortData[i].BagIdx != 0)
						{
							if (mSortData[i].BagIdx == GData.mPKActSetCardData[1].bagidx)
							{
								if (mSortData[i].Idx == GData.mPKActSetCardData[1].idx)
								{
									mLastClickCardIdx = (ushort)(i + 1);
								}
							}
						}
					}
				}
				break;
			case 15:
				for (ushort i = 0; i < mSortData.Count; i++)
				{
					TCardmSortData sortData = mSortData[i];
					if (sortData.Card.cardId == GData.mPKActSetCardData[2].cardid)
					{
						if (mSortData[i].BagIdx == 0)
						{

							if (mSortData[i].EqPos + 1 == GData.mPKActSetCardData[2].idx)
							{
								mLastClickCardIdx = (ushort)(i + 1);
								continue;
							}
						}

						if (mSortData[i].BagIdx != 0)
						{
							if (mSortData[i].BagIdx == GData.mPKActSetCardData[2].bagidx)
							{
								if (mSortData[i].Idx == GData.mPKActSetCardData[2].idx)
								{
									mLastClickCardIdx = (ushort)(i + 1);
								}
							}
						}
					}
				}
				break;
			// State 16 only compares bag entries, so an equipped entry is never picked here.
			case 16:
				for (ushort i = 0; i < mSortData.Count; i++)
				{
					TCardmSortData sortData = mSortData[i];
					if (sortData.Card.cardId == GData.mPKActSetCardData[3].cardid)
					{
						if (mSortData[i].BagIdx != 0)
						{
							if (mSortData[i].BagIdx == GData.mPKActSetCardData[3].bagidx)
							{
								if (mSortData[i].Idx == GData.mPKActSetCardData[3].idx)
								{
									mLastClickCardIdx = (ushort)(i + 1);
								}
							}
						}
					}
				}
				break;
			// Other states return before SetNormalInfo, leaving the info panel as it was.
			default:
				return;
		}

		// Index 0 means no card, so the info panel is refreshed only for a real entry.
		if (mLastClickCardIdx != 0)
		{
			SetNormalInfo(mLastClickCardIdx);
		}


	}

	/// <summary>
	/// Fills the fifteen slots with the page of mSortData from mTopCardIdx to mLastCardIdx, both
	/// 1-based. It then restores the PK selection, redraws the markers and places the add-card
	/// button.
	/// </summary>
	private void SetCard()
	{
		// i is the 0-based list position of the page's first card. Because mLastCardIdx is
		// 1-based, i < mLastCardIdx means list position i + 1 is still on the page.
		ushort i = (ushort)(mTopCardIdx - 1);
		byte idx = 0;
		for (byte k = 1; k <= 15; k++)
		{
			// Position k goes to slot idx through the sort-dependent remapping, so slot arrays are
			// indexed with idx - 1 while the list advances in plain order.
			idx = GetCardIdx(k);                                     // 변경되는 카드 정렬 순서

			if (i < mLastCardIdx && mSortData.Count > 0)
			{
				GCardSys.SetCard(mGCard[idx - 1], mSortData[i].Card);
				GameObject o = GameObjectUtil.FindChildGameObjectByName(mGCard[idx - 1], "S9");
				// The S9 child is shown only for cards whose serial number is in mLockList.
				GameObjectUtil.SetGobjActive(o, GData.mLockList.Contains(mSortData[i].Card.cardSNum));
				// The 1-based list index lets click handlers and SetCardBeSelected map a slot back
				// to mSortData; the else branch writes 0 to mark an empty slot.
				mSelCardIdx[idx - 1] = (ushort)(i + 1);
				mGCard[idx - 1].gameObject.SetActive(true);
			}
			else
			{
				mGCard[idx - 1].gameObject.SetActive(false);
				mSelCardIdx[idx - 1] = 0;
			}

			i++;
		}

		GetPKActEqCardIdx();

		SetCardBeSelected();

		// In state 0 the add-card button follows the last card when that card is on the current
		// page. Its page position is mLastCardIdx - mTopCardIdx + 1, so top 1 and last 7 give
		// position 7.
		if (mUIState == 0 && mLastCardIdx >= mTopCardIdx && mLastCardIdx - mTopCardIdx + 1 <= 15)
		{
			idx = GetCardIdx((byte)(mLastCardIdx - mTopCardIdx + 1));

			// A last index divisible by 3 sends the button to x -380, 258 units below that card's
			// mGGCard slot. Otherwise the button sits 180 units to the right at the same y, as
			// with last 7, where 7 % 3 is 1.
			if (mLastCardIdx % 3 == 0)
			{
				TransformUtil.SetLocalPositionX(mGAddCard.transform, -380);
				TransformUtil.SetLocalPositionY(mGAddCard.transform, mGGCard[idx - 1].transform.localPosition.y - 258);
			}
			else
			{
				TransformUtil.SetLocalPositionX(mGAddCard.transform, mGGCard[idx - 1].transform.localPosition.x + 180);
				TransformUtil.SetLocalPositionY(mGAddCard.transform, mGGCard[idx - 1].transform.localPosition.y);
			}
			mGAddCard.SetActive(true);
		}
		else
			mGAddCard.SetActive(false);
	}

	/// <summary>
	/// Redraws the selected, equipped, now-selected and backing markers on each of Def.INT_15 slots
	/// from the selection fields for the current mUIState; unlisted states leave the markers as
	/// they are. Slots are compared through mSelCardIdx, so SetCard must already have filled it for
	/// the current page.
	/// </summary>
	private void SetCardBeSelected()
	{
		switch (mUIState)
		{
			// These states show one choice: only the first entry of mSelectCardIdxList lights the
			// three selection markers, and the equipped marker stays off.
			case 1: // 친구 선택 OK
			case 5:
			case 8:
			case 12:
			case 17:
				for (int i = 0; i < Def.INT_15; i++)
				{
					if (mSelectCardIdxList.Count > 0 && mSelectCardIdxList[0] == mSelCardIdx[i])
					{
						mSCardSelected[i].gameObject.SetActive(true);
						mSCardEqed[i].gameObject.SetActive(false);
						mSCardNowSelected[i].gameObject.SetActive(true);
						mSCardNowSelectedBack[i].gameObject.SetActive(true);
					}
					else
					{
						mSCardSelected[i].gameObject.SetActive(false);
						mSCardEqed[i].gameObject.SetActive(false);
						mSCardNowSelected[i].gameObject.SetActive(false);
						mSCardNowSelectedBack[i].gameObject.SetActive(false);
					}
				}
				break;

			// Entries with BagIdx 0 come from equipped data, so the equipped marker shows on them,
			// while the now-selected marker follows mLastClickCardIdx.
			case 0: //일반
			case 11:
				for (int i = 0; i < Def.INT_15; i++)
				{
					mSCardEqed[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mSortData[mSelCardIdx[i] - 1].BagIdx == 0);
					mSCardSelected[i].gameObject.SetActive(false);
					mSCardNowSelectedBack[i].gameObject.SetActive(false);
					mSCardNowSelected[i].gameObject.SetActive(mLastClickCardIdx == mSelCardIdx[i]);
				}
				break;

			// Multi-select states mark a slot as selected when its index appears anywhere in
			// mSelectCardIdxList, as in state 3, where up to 10 cards can be picked.
			case 2:
			case 3:	// 판매
			case 7:
				for (int i = 0; i < Def.INT_15; i++)
				{
					mSCardEqed[i].gameObject.SetActive(false);

					{
						bool isInSelectedList = false;
						for (int j = 0; j < mSelectCardIdxList.Count; j++)
						{
							if (mSelectCardIdxList.Count > 0 && mSelectCardIdxList[j] == mSelCardIdx[i])
							{
								isInSelectedList = true;
								break;
							}
						}

						mSCardSelected[i].gameObject.SetActive(isInSelectedList);
					}
					mSCardNowSelectedBack[i].gameObject.SetActive(false);
					mSCardNowSelected[i].gameObject.SetActive(mLastClickCardIdx == mSelCardIdx[i]);
				}
				break;

			// The equipped marker sits on mNowEqCardIdx, which CheckEqedCard sets and a second
			// click on that card clears. The selected marker sits on the single chosen card, and
			// UpdateCardNum runs after all slots are drawn.
			case 4:
				for (int i = 0; i < Def.INT_15; i++)
				{
					mSCardEqed[i].gameObject.SetActive(mNowEqCardIdx != 0 && mNowEqCardIdx == mSelCardIdx[i]);
					mSCardSelected[i].gameObject.SetActive(mSelectCardIdxList.Count > 0 && mSelectCardIdxList[0] == mSelCardIdx[i]);
					mSCardNowSelectedBack[i].gameObject.SetActive(false);
					mSCardNowSelected[i].gameObject.SetActive(mLastClickCardIdx == mSelCardIdx[i]);
				}
				UpdateCardNum();
				break;

			// Main-card states read mLastClickCardIdx1, set by UpdateMainCardClick and
			// EvoMainCardClick, instead of mLastClickCardIdx.
			case 6: // 잡교배합 - 먹잇감카드
				for (int i = 0; i < Def.INT_15; i++)
				{
					mSCardEqed[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mSortData[mSelCardIdx[i] - 1].BagIdx == 0);
					mSCardSelected[i].gameObject.SetActive(mLastClickCardIdx1 == mSelCardIdx[i]);
					mSCardNowSelectedBack[i].gameObject.SetActive(false);
					mSCardNowSelected[i].gameObject.SetActive(mLastClickCardIdx1 == mSelCardIdx[i]);
				}
				break;

			case 9:
			case 18:
				for (int i = 0; i < Def.INT_15; i++)
				{
					mSCardEqed[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mSortData[mSelCardIdx[i] - 1].BagIdx == 0);
					mSCardSelected[i].gameObject.SetActive(mLastClickCardIdx1 == mSelCardIdx[i]);
					mSCardNowSelectedBack[i].gameObject.SetActive(false);
					// With no main card chosen, the now-selected marker stays hidden even if
					// mLastClickCardIdx1 still matches a slot.
					if (mSelectCardIdxList1.Count == 0)
					{
						mSCardNowSelected[i].gameObject.SetActive(false);
					}
					else
					{
						mSCardNowSelected[i].gameObject.SetActive(mLastClickCardIdx1 == mSelCardIdx[i]);
					}

				}
				break;
			// Both markers follow mLastClickCardIdx. The mSelCardIdx[i] != 0 test keeps empty
			// slots unmarked while the last click is 0.
			case 10:
			case 19:
				for (int i = 0; i < Def.INT_15; i++)
				{
					mSCardEqed[i].gameObject.SetActive(false);
					mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					mSCardNowSelectedBack[i].gameObject.SetActive(false);
					mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
				}
				break;

			// PK states 13 to 16 each read their own mPKActSetCardData entry, 0 to 3. A set entry
			// with bagidx 0 points at an equipped card, matched by EqPos + 1 and cardId; otherwise
			// bagidx, Idx and cardId must all match. A cardid of 0 marks nothing in either branch.
			case 13:
				for (int i = 0; i < Def.INT_15; i++)
				{
					bool isEquiped = false;
					if (GData.mPKActSetCardData[0].cardid > 0 && GData.mPKActSetCardData[0].bagidx == 0)
					{
						if (mSelCardIdx[i] != 0)
						{
							if (GData.mPKActSetCardData[0].idx == mSortData[mSelCardIdx[i] - 1].EqPos + 1)
							{
								if (GData.mPKActSetCardData[0].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
								{
									isEquiped = true;
								}
							}
						}
					}
					else
					{
						if (mSelCardIdx[i] != 0 && GData.mPKActSetCardData[0].cardid > 0)
						{
							if (GData.mPKActSetCardData[0].idx == mSortData[mSelCardIdx[i] - 1].Idx)
							{
								if (GData.mPKActSetCardData[0].bagidx == mSortData[mSelCardIdx[i] - 1].BagIdx)
								{
									if (GData.mPKActSetCardData[0].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
										isEquiped = true;
								}
							}
						}
					}

					// Both branches set the same values, so being first in mSelectCardIdxList does
					// not change how the slot is drawn.
					if (mSelectCardIdxList.Count > 0 && mSelectCardIdxList[0] == mSelCardIdx[i])
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					else
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					mSCardNowSelectedBack[i].gameObject.SetActive(false);

				}
				break;

			case 14:
				for (int i = 0; i < Def.INT_15; i++)
				{
					bool isEquiped = false;
					if (GData.mPKActSetCardData[1].cardid > 0 && GData.mPKActSetCardData[1].bagidx == 0)
					{
						if (mSelCardIdx[i] != 0)
						{
							if (GData.mPKActSetCardData[1].idx == mSortData[mSelCardIdx[i] - 1].EqPos + 1)
							{
								if (GData.mPKActSetCardData[1].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
								{
									isEquiped = true;
								}
							}
						}
					}
					else
					{
						if (mSelCardIdx[i] != 0 && GData.mPKActSetCardData[1].cardid > 0)
						{
							if (GData.mPKActSetCardData[1].idx == mSortData[mSelCardIdx[i] - 1].Idx)
							{
								if (GData.mPKActSetCardData[1].bagidx == mSortData[mSelCardIdx[i] - 1].BagIdx)
								{
									if (GData.mPKActSetCardData[1].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
									{
										isEquiped = true;
									}
								}
							}
						}
					}
					if (mSelectCardIdxList.Count > 0 && mSelectCardIdxList[0] == mSelCardIdx[i])
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					else
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					mSCardNowSelectedBack[i].gameObject.SetActive(false);

				}
				break;

			case 15:
				for (int i = 0; i < Def.INT_15; i++)
				{
					bool isEquiped = false;
					if (GData.mPKActSetCardData[2].cardid > 0 && GData.mPKActSetCardData[2].bagidx == 0)
					{
						if (mSelCardIdx[i] != 0)
						{
							if (GData.mPKActSetCardData[2].idx == mSortData[mSelCardIdx[i] - 1].EqPos + 1)
							{
								if (GData.mPKActSetCardData[2].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
								{
									isEquiped = true;
								}
							}
						}
					}
					else
					{
						if (mSelCardIdx[i] != 0 && GData.mPKActSetCardData[2].cardid > 0)
						{
							if (GData.mPKActSetCardData[2].idx == mSortData[mSelCardIdx[i] - 1].Idx)
							{
								if (GData.mPKActSetCardData[2].bagidx == mSortData[mSelCardIdx[i] - 1].BagIdx)
								{
									if (GData.mPKActSetCardData[2].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
									{
										isEquiped = true;
									}
								}
							}
						}
					}

					if (mSelectCardIdxList.Count > 0 && mSelectCardIdxList[0] == mSelCardIdx[i])
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					else
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					mSCardNowSelectedBack[i].gameObject.SetActive(false);

				}
				break;

			case 16:
				for (int i = 0; i < Def.INT_15; i++)
				{
					bool isEquiped = false;
					if (GData.mPKActSetCardData[3].cardid > 0 && GData.mPKActSetCardData[3].bagidx == 0)
					{
						if (mSelCardIdx[i] != 0)
						{
							if (GData.mPKActSetCardData[3].idx == mSortData[mSelCardIdx[i] - 1].EqPos + 1)
							{
								if (GData.mPKActSetCardData[3].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
								{
									isEquiped = true;
								}
							}
						}
					}
					else
					{
						if (mSelCardIdx[i] != 0 && GData.mPKActSetCardData[3].cardid > 0)
						{
							if (GData.mPKActSetCardData[3].idx == mSortData[mSelCardIdx[i] - 1].Idx)
							{
								if (GData.mPKActSetCardData[3].bagidx == mSortData[mSelCardIdx[i] - 1].BagIdx)
								{
									if (GData.mPKActSetCardData[3].cardid == mSortData[mSelCardIdx[i] - 1].Card.cardId)
									{
										isEquiped = true;
									}
								}
							}
						}
					}


					if (mSelectCardIdxList.Count > 0 && mSelectCardIdxList[0] == mSelCardIdx[i])
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					else
					{
						mSCardSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
						mSCardEqed[i].gameObject.SetActive(isEquiped);
						mSCardNowSelected[i].gameObject.SetActive(mSelCardIdx[i] != 0 && mLastClickCardIdx == mSelCardIdx[i]);
					}
					mSCardNowSelectedBack[i].gameObject.SetActive(false);

				}
				break;
			// The equipped marker shows only on an equipped entry whose EqPos + 1 equals the
			// support position being edited, and only while mNowSupCardIdx is set, so a second
			// click on that card removes it.
			case 20: // 어시스트선택팝업
				for (int i = 0; i < Def.INT_15; i++)
				{
					mSCardEqed[i].gameObject.SetActive(mNowSupCardIdx != 0 && mSelCardIdx[i] != 0 && mSortData[mSelCardIdx[i] - 1].BagIdx == 0 && (mSortData[mSelCardIdx[i] - 1].EqPos + 1) == MonoSingleton<UI003_CardSupport>.Inst.NowEqPos);
					mSCardSelected[i].gameObject.SetActive(mSelectCardIdxList.Count > 0 && mSelectCardIdxList[0] == mSelCardIdx[i]);
					mSCardNowSelectedBack[i].gameObject.SetActive(false);
					mSCardNowSelected[i].gameObject.SetActive(mLastClickCardIdx == mSelCardIdx[i]);
				}
				break;
			default:
				break;
		}


	}

	// /// //////////////////////// /// ////////////////////////////////////////////
	// 판별 함수들                     
	// ///////////////////////////////////////////////////////////////////////////    
	// 판매가격 Get
	private uint GetTotalSellPrice()
	{
		// Adds GCardSys.GetCardSellPrice for each selected list index, skipping 0 and treating the
		// rest as 1-based into mSortData. Selecting indices 2 and 5 sums the prices for
		// mSortData[1] and mSortData[4].
		ushort idx = 0;
		uint price = 0;
		for (int i = 0; i < mSelectCardIdxList.Count; i++)
		{
			idx = mSelectCardIdxList[i];
			if (idx <= 0)
			{
				continue;
			}

			price += GCardSys.GetCardSellPrice(mSortData[idx - 1].Card.cardId);
		}
		return price;
	}

    // 조각 판매 가격 Get
    private uint GetTotalSellFragment(ushort aId)
    {
        // Walks the selection like GetTotalSellPrice but sums GCardSys.GetCardSellFragment,
        // passing each card's id and rank with aId unchanged.
        ushort idx = 0;
        uint price = 0;
        for (int i = 0; i < mSelectCardIdxList.Count; i++)
        {
            idx = mSelectCardIdxList[i];
            if (idx <= 0)
            {
                continue;
            }

            price += GCardSys.GetCardSellFragment(mSortData[idx - 1].Card.cardId, mSortData[idx - 1].Card.rank, aId);
        }
        return price;
    }


	// 상점 메시지박스에 판매카를 넘김
	private void SetSellCardToMsgBox()
	{
		// Hands each selected card's id, ranklv and rank to UI_ShopMsgBox in selection order,
		// skipping 0 indices.
		ushort idx = 0;
		for (int i = 0; i < mSelectCardIdxList.Count; i++)
		{
			idx = mSelectCardIdxList[i];
			if (idx <= 0)
			{
				continue;
			}

			MonoSingleton<UI_ShopMsgBox>.Inst.SetShowCard(mSortData[idx - 1].Card.cardId, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank);
		}
	}

	// /// //////////////////////////////////////////////////////////////////////////////
	// 버튼 클릭 형식별 함수들
	// ///////////////////////////////////////////////////////////////////////////////////////

	// 카드 UI Click (15개)
	private void B_ShowCardClick(object obj)
	{
		// Handles a click on the slots named CARD1 to CARD15 and ignores any other name. The slot
		// number is turned into a list index through mSelCardIdx, so the remapped slot order is
		// already taken into account.
		string nameStr = ((GameObject)obj).name;

		byte idx = 0;
		ushort selectIdx = 0;

		switch (nameStr)
		{
			case "CARD1": idx = 1; break;
			case "CARD2": idx = 2; break;
			case "CARD3": idx = 3; break;
			case "CARD4": idx = 4; break;
			case "CARD5": idx = 5; break;
			case "CARD6": idx = 6; break;
			case "CARD7": idx = 7; break;
			case "CARD8": idx = 8; break;
			case "CARD9": idx = 9; break;
			case "CARD10": idx = 10; break;
			case "CARD11": idx = 11; break;
			case "CARD12": idx = 12; break;
			case "CARD13": idx = 13; break;
			case "CARD14": idx = 14; break;
			case "CARD15": idx = 15; break;
			default:
				return;
		}
		selectIdx = mSelCardIdx[idx - 1];	// mSelCardIdx : 카드리스트에서 카드를 선택했을 때 세팅되는 배열(Ex: mSelCardIdx[0] = 1  -> 카드리스트 1번 카드를 선택했다.)
											// selectIdx   : mSortData의 index

		if (selectIdx == 0)
		{
			return;
		}

		// During the story guide, clicks are dropped at steps 5 and 8; at other steps in states 6
		// and 7, the guide advances before the click is handled.
		if (MonoSingleton<UI_Newbie>.IsExist
			&& MonoSingleton<UI_Newbie>.Inst.NewbieGuide == ENewbieGuide.Story)
		{
			if (MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 5)
			{
				return;
			}
			else if (MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 8)
			{
				return;
			}
			else if (mUIState == 6
				|| mUIState == 7)
			{
				GFunction.ChkNewbieProcess();
				GFunction.ChkNewbie();
			}
		}

		// mLastSelIdx records every accepted click, even one that the state handler then declines
		// to add.
		mLastSelIdx = selectIdx;

		switch (mUIState)
		{
			case 6:				// 잠교배합 - 먹잇감카드
				UpdateMainCardClick(selectIdx);
				break;

			case 7:				// 잠교배합 - 밑밥카드
				UpdateEatCardClick(selectIdx);
				break;

			case 9:
			case 18:
				EvoMainCardClick(selectIdx);
				break;

			case 10:
			case 19:
				EvoEatCardClick(selectIdx);
				break;
			default:									// 그 외 처리

				// A click on a card already in the list removes it. Otherwise state 4 and the
				// single-choice states replace the list with this card, state 3 appends up to 10
				// cards, and states without a case here add nothing.
				if (mSelectCardIdxList.Contains(selectIdx))
				{
					mSelectCardIdxList.Remove(selectIdx);
				}
				else
				{
					switch (mUIState)
					{
						case 4:
							GFunction.ChkNewbieProcess();
							GFunction.ChkNewbie();
							mSelectCardIdxList.Clear();
							mSelectCardIdxList.Add(selectIdx);
							break;

						case 0:
						case 2:
						case 11:
						case 12:
						case 13:
						case 14:
						case 15:
						case 16:
						case 20: // 어시스트선택팝업
							mSelectCardIdxList.Clear();
							mSelectCardIdxList.Add(selectIdx);
							break;

						case 3:				// 판매
							// With 10 already selected, the card is not added, but it still
							// becomes the last clicked and its info is shown.
							if (mSelectCardIdxList.Count < 10)
							{
								mSelectCardIdxList.Add(selectIdx);
							}
							break;
					}
				}

				// A second click on the last-clicked card undoes the state's mark. State 4 drops
				// the equipped mark if it is on this card, PK states clear the last click, and
				// state 20 drops the support mark; other states keep the card as last clicked.
				if (mLastClickCardIdx == selectIdx)
				{
					if (mUIState == 4 &&
						mNowEqCardIdx == mLastClickCardIdx)
					{
						mNowEqCardIdx = 0;
					}
					else if (mUIState == 13 ||
						mUIState == 14 ||
						mUIState == 15 ||
						mUIState == 16)
					{
						mLastClickCardIdx = 0;

					}
					else if (mUIState == 20 && mNowSupCardIdx == mLastClickCardIdx)
					{
						mNowSupCardIdx = 0;
					}
				}
				else
				{
					mLastClickCardIdx = selectIdx;
				}

				// The info panel shows the clicked card even when the click removed it from the
				// selection.
				SetNormalInfo(selectIdx);

				SetCardBeSelected();    // 카드 선택에 따른 표시 방식
				break;
		}
	}

	// 메인 카드 선택
	private void UpdateMainCardClick(ushort idx)
	{
		if (!mSelectCardIdxList1.Contains(idx))
		{
			mSelectCardIdxList1.Clear();									// #메인 카드 선택: 이미 선택한 카드를 선택했을 때는 선택을 상제하지 않음
			mSelectCardIdxList1.Add(idx);
		}

		// mLastClickCardIdx1 drives the main-card markers in SetCardBeSelected for states 6, 9 and
		// 18.
		mLastClickCardIdx1 = idx;
		SetNormalInfo(idx);
		SetCardBeSelected();
	}

	// 재료 카드 선택
	private void UpdateEatCardClick(ushort idx)
	{
		// Toggles a material card in mSelectCardIdxList, capped at 9 cards. When the list is full,
		// a new card is not added but still becomes the last clicked.
		if (mSelectCardIdxList.Contains(idx))
		{
			mSelectCardIdxList.Remove(idx);
		}
		else
		{
			if (mSelectCardIdxList.Count < 9)
			{
				mSelectCardIdxList.Add(idx);
			}
		}
		mLastClickCardIdx = idx;
		SetNormalInfo(idx);
		SetCardBeSelected();
	}

	// 개화 메인 카드 선택
	private void EvoMainCardClick(ushort idx)
	{
		// Works like UpdateMainCardClick for the evolution states 9 and 18: one main card in
		// mSelectCardIdxList1, which a repeat click keeps.
		if (!mSelectCardIdxList1.Contains(idx))
		{
			mSelectCardIdxList1.Clear();
			mSelectCardIdxList1.Add(idx);
		}

		mLastClickCardIdx1 = idx;
		SetNormalInfo(idx);
		SetCardBeSelected();
	}

	// 개화 밑밥 카드 선택
	private void EvoEatCardClick(ushort idx)
	{
		// Replaces mSelectCardIdxList with this card unless it is already listed, so a repeat
		// click does not toggle the material off.
		if (!mSelectCardIdxList.Contains(idx))
		{
			mSelectCardIdxList.Clear();
			mSelectCardIdxList.Add(idx);
		}
		mLastClickCardIdx = idx;
		SetNormalInfo(idx);
		SetCardBeSelected();
	}


	/////////////////////// 

	private void SetmSortData()
	{
		// Rebuilds mSortData from scratch out of bagVolume bags of 50 slots each. It keeps
		// non-empty cards that pass CheckCardKind and CheckCardIsOk for the current state.
		mSortData.Clear();

		TBagCardData card;
		TCardData cardData;
		TCardmSortData tCardmSortData;

		for (byte i = 1; i <= GData.mRoleBagData.bagVolume; i++)
		{
			for (byte j = 1; j <= 50; j++)
			{
				card = GData.mRoleBagData.RoleBagAy[i - 1].CardDataAy[j - 1];
				if (card.cardId != 0 && CheckCardKind(card) && CheckCardIsOk(card))			// 소유카드의 종류가 UIState에 맞는지 체크
				{
					cardData = GCardSys.GetCardData(card.cardId);

					tCardmSortData.EqPos = 0;					// 장착된 상태인지 보유리스트상태인지 판단
					// Bag numbers start at 1, so BagIdx 0 elsewhere can mark an equipped or
					// support entry; Idx is the 1-based slot within that bag.
					tCardmSortData.BagIdx = i;
					tCardmSortData.Idx = j;
					tCardmSortData.ListIdx = 0;
					tCardmSortData.rare = cardData.cardRarity;

					tCardmSortData.power = GCardSys.GetCardAtk(cardData, card.ranklv, card.rank);
					tCardmSortData.kind = cardData.cardKind;
					tCardmSortData.Card = card;
					// TCardmSortData fields are assigned without new, which the language allows
					// only for a struct, so each Add stores its own copy.
					mSortData.Add(tCardmSortData);
				}
			}
		}

		// Bag entries are ordered by SortListBySN before AddmSortDataBonusCard and SortListByIsEq
		// run on the list.
		mSortData.Sort(SortListBySN);

		AddmSortDataBonusCard();
		SortListByIsEq();

		// In state 9, an empty list shows message 20053 and calls B_UpRank, returning before the
		// page bounds are reset.
		if(mUIState == 9 && mSortData.Count == 0)
		{
			GFunction.ShowMessageBox((ushort)20053);	// 카드가 없다는 메세지.
			B_UpRank();
			return;
		}

		// The view starts at list indices 1 to 15, or fewer for a shorter list. An empty list
		// gives mLastCardIdx 0, so SetCard hides every slot and the add-card button.
		mTopCardIdx = 1;

		if (mSortData.Count > 15)
		{
			mLastCardIdx = 15;
		}
		else
		{
			mLastCardIdx = (ushort)mSortData.Count;
		}
	}

	/// <summary>
	/// Appends support cards that pass the same checks. EqPos is index + 19 so that EqPos + 1
	/// equals the support position used by UI003_CardSupport: index 0 gives EqPos 19 and position
	/// 20. BagIdx 0 marks these entries as not coming from a bag.
	/// </summary>
	private void AddmSortDataEqSupport()
	{
		TCardmSortData tCardmSortData;
		TCardData cardData;

		for (int i = 0; i < GData.mRoleEqSupportData.supportCardAy.Length; i++)
		{
			if (GData.mRoleEqSupportData.supportCardAy[i].cardId != 0)
			{
				cardData = GCardSys.GetCardData(GData.mRoleEqSupportData.supportCardAy[i].cardId);
				if (CheckCardKind(GData.mRoleEqSupportData.supportCardAy[i]) && CheckCardIsOk(GData.mRoleEqSupportData.supportCardAy[i]))
				{
					tCardmSortData.EqPos = (byte)(i + 20 - 1);
					tCardmSortData.BagIdx = 0;
					tCardmSortData.Idx = 0;
					tCardmSortData.ListIdx = 0;
					tCardmSortData.rare = cardData.cardRarity;
					tCardmSortData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqSupportData.supportCardAy[i].ranklv, GData.mRoleEqSupportData.supportCardAy[i].rank);
					tCardmSortData.kind = cardData.cardKind;
					tCardmSortData.Card = GData.mRoleEqSupportData.supportCardAy[i];
					mSortData.Add(tCardmSortData);
				}
			}
		}
	}

	/// <summary>
	/// Appends equipped cards with EqPos set to their CardDataAy index, so EqPos + 1 is the 1-based
	/// slot compared with mPKActSetCardData idx and NowEqPos. The entries are appended without
	/// sorting.
	/// </summary>
	private void AddmSortDataEq()
	{
		TCardmSortData tCardmSortData;
		TCardData cardData;

		for (byte i = 0; i < GData.mRoleEqCardData.CardDataAy.Length; i++)
		{
			if (GData.mRoleEqCardData.CardDataAy[i].cardId != 0)
			{
				cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[i].cardId);
				if (CheckCardKind(GData.mRoleEqCardData.CardDataAy[i]) && CheckCardIsOk(GData.mRoleEqCardData.CardDataAy[i]))
				{
					tCardmSortData.EqPos = i;
					tCardmSortData.BagIdx = 0;
					tCardmSortData.Idx = 0;
					tCardmSortData.ListIdx = 0;
					tCardmSortData.rare = cardData.cardRarity;
					tCardmSortData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[i].ranklv, GData.mRoleEqCardData.CardDataAy[i].rank);
					tCardmSortData.kind = cardData.cardKind;
					tCardmSortData.Card = GData.mRoleEqCardData.CardDataAy[i];
					mSortData.Add(tCardmSortData);
				}
			}
		}
	}
}
