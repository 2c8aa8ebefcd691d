/*
 * Handles the bag screen's recycle action and its card detail panel. DoRecycle writes the selected
 * entries into one socket message, starts a wait for the server's reply, reports mission progress,
 * then clears the selection and blanks both info areas. mSelectCardIdxList holds 1-based positions
 * into mSortData, and 0 marks an empty slot. SetNormalInfo uses the same 1-based index to pick one
 * of the mGCardInfo panels by card kind and fill its labels.
 */
using P31;
using UnityEngine;
using Com.Game;
using System;

public partial class UI003_Bag : UISingleton<UI003_Bag>
{
	/// <summary>
	/// 進行回收
	/// </summary>
	private void DoRecycle()
	{
#region 送出Server訊息
		byte bagIdx = byte.MinValue;
		byte idx = byte.MinValue;
		ushort cardIdx = 0;
		ushort card;
		int _count = 0;

		// Nothing is sent when the list is empty.
		if (mSelectCardIdxList.Count <= 0)
		{
			return;
		}

		// This first pass counts non-zero entries so the count byte can go ahead of the records. A
		// list holding only zeros also sends nothing.
		for (int _index = 0; _index < mSelectCardIdxList.Count; ++_index)
		{
			cardIdx = mSelectCardIdxList[_index];

			if (cardIdx <= 0)
			{
				continue;
			}

			++_count;
		}

		if (_count <= 0)
		{
			return;
		}

		// Message layout is one count byte, then per card a bag index byte, a slot index byte and
		// a ushort card id. For example, three selected cards push 1 + 3 × 4 = 13 bytes.
		MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)_count);
		
		for (int _index = 0; _index < mSelectCardIdxList.Count; ++_index)
		{
			cardIdx = mSelectCardIdxList[_index];

			if (cardIdx == 0)
			{
				continue;
			}

			// Subtract 1 because selection entries are 1-based positions into mSortData.
			bagIdx = mSortData[cardIdx - 1].BagIdx;
			idx = mSortData[cardIdx - 1].Idx;

			card = mSortData[cardIdx - 1].Card.cardId;
			
			MonoSingleton<Com_Socket>.Inst.Push<byte>(bagIdx);
			MonoSingleton<Com_Socket>.Inst.Push<byte>(idx);
			MonoSingleton<Com_Socket>.Inst.Push<ushort>(card);
		}

		// Push only buffers values, so every Push must come before SendMsg.
		MonoSingleton<Com_Socket>.Inst.SendMsg(5, 31);

		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5, 6);
		// This must run before the Clear below, because it reads the same selection list.
		ChkRecycleMission();

		mSelectCardIdxList.Clear();

		// Resetting the last click and refreshing highlights keeps the grid from showing cards
		// that were just sent for recycling.
		mLastClickCardIdx = 0;

		SetCardBeSelected();
		// ClearNormalInfo sets the fragment label to "0" and ClearRecycleInfo then sets it to
		// empty, so after a recycle the label ends up blank.
		ClearNormalInfo();
		ClearRecycleInfo();
#endregion
	}

	/// <summary>
	/// For each non-zero selection entry, this passes the card id to GMissionMgr.UpdateMissionCond
	/// with 20. An entry listed twice is reported twice.
	/// </summary>
	private void ChkRecycleMission()
	{
		int _index = 0;
		int cardIdx = 0;
		int cardId = 0;

		for (; _index < mSelectCardIdxList.Count; ++_index)
		{
			cardIdx = mSelectCardIdxList[_index];
			if (cardIdx == 0)
			{
				continue;
			}

			var sort = mSortData[cardIdx - 1];
			cardId = sort.Card.cardId;
			GMissionMgr.UpdateMissionCond(20, (uint)cardId);
		}
	}

	/// <summary>
	/// 清除回收資訊
	/// </summary>
	private void ClearRecycleInfo()
	{
		mLblCardSellVal.text = "0";
		mLblCardFragmentVal.text = string.Empty;
		// The fragment icon is hidden through alpha 0 rather than by deactivating it, which
		// matches how SetNormalInfo shows it.
		mImgFragmentPic.alpha = 0.0f;
		mLblTotalSellVal.text = "(+0)";

		// After the sell labels are reset, the money display is refreshed.
		UpdateMoney();
	}

	/// <summary>
	/// 清除顯示資訊
	/// </summary>
	private void ClearNormalInfo()
	{
		// Panel 3 is the only one left active, so it is the view shown when no card is chosen.
		mGCardInfo[0].gameObject.SetActive(false);
		mGCardInfo[1].gameObject.SetActive(false);
		mGCardInfo[2].gameObject.SetActive(false);
		mGCardInfo[3].gameObject.SetActive(true);
		mGCardInfo[4].gameObject.SetActive(false);

		mLCardLv.text = "1";
		mLCardHp.text = "0";
		mLCardPower.text = "0";
		mLCardMark2.text = string.Empty;
		mLCardSkill.text = string.Empty;

		mLCardInfo[0].text = string.Empty;
		mLCardInfo[1].text = string.Empty;
		mLCardInfo[2].text = string.Empty;
		mLCardInfo[3].text = string.Empty;

		mLblCardName.text = string.Empty;
		mLblCardSellVal.text = "0";
		mLblCardFragmentVal.text = "0";
	}

	/// <summary>
	/// 設定顯示資訊
	/// </summary>
	private void SetNormalInfo(ushort idx)
	{
		#region 檢查卡片有效
		// When mSortData is empty, only panel 4 is left active and idx is never read.
		if (mSortData.Count < 1)
		{
			mLblCardName.text = string.Empty;

			for (int _index = 0; _index < mGCardInfo.Length; ++_index)
			{
				GameObjectUtil.SetGobjActive(mGCardInfo[_index], (_index == 4));
			}
			return;
		}
		#endregion
		ushort rank = 0;
		ushort rankLv = 0;
		
		TCardData card;
		TCardMark2Data mark2Data;

		// idx must lie between 1 and mSortData.Count, because it is used 1-based.
		TCardmSortData sortData = mSortData[idx - 1];

		card =  GCardSys.GetCardData(sortData.Card.cardId);

		TCardmSortData sortData1 = mSortData[idx - 1];
		// LvGetRankLv splits ranklv into rank and rankLv through its ref arguments. rank becomes
		// the left side of the "rank/max" level text, and rankLv is passed to GetCardMaxLV.
		GCardSys.LvGetRankLv(sortData1.Card.ranklv, ref rank, ref rankLv);

		mLblCardName.text = GCardSys.GetCardName(card.cardId);

		// cardKind selects the panel: kinds 1 and 2 use panel 0 with stats, kinds 3, 4, 5, 8, 9,
		// 10 and 11 use panel 1 with mark text, and every other kind uses panel 2 with description
		// text. In all three cases panel 4 is shown unless mUIState is 3.
		switch (card.cardKind)
		{
			case 1:
			case 2:
				mGCardInfo[0].gameObject.SetActive(true);
				mGCardInfo[1].gameObject.SetActive(false);
				mGCardInfo[2].gameObject.SetActive(false);
				mGCardInfo[3].gameObject.SetActive(false);
				if (mUIState != 3)
				{
					mGCardInfo[4].gameObject.SetActive(true);
				}
				else
				{
					mGCardInfo[4].gameObject.SetActive(false);
				}

				// Only the listed states fill the stat labels, and any other state keeps the
				// previous text. The branches differ only in that state 7 also calls
				// SetUpdateMoney.
				switch (mUIState)
				{
					case 0:
					case 2:
					case 3:
					case 4:
					case 11:
					case 12:
					case 20:
						mLCardLv.text = rank.ToString() + "/" + GCardSys.GetCardMaxLV(mSortData[idx - 1].Card, (byte)rankLv).ToString();
						mLCardHp.text = GCardSys.GetCardHP(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardPower.text = GCardSys.GetCardAtk(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardMark2.text = GCardSys.GetMark2Name(mSortData[idx - 1].Card.mark2id);
						mLCardSkill.text = GCardSys.GetSkillName(card.cardSkill);
						GCardSys.SetStarInfo(mGGroupStar, card);
						break;
					case 6:
					case 13:
					case 14:
					case 15:
					case 16:
						mLCardLv.text = rank.ToString() + "/" + GCardSys.GetCardMaxLV(mSortData[idx - 1].Card, (byte)rankLv).ToString();
						mLCardHp.text = GCardSys.GetCardHP(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardPower.text = GCardSys.GetCardAtk(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardMark2.text = GCardSys.GetMark2Name(mSortData[idx - 1].Card.mark2id);
						mLCardSkill.text = GCardSys.GetSkillName(card.cardSkill);
						GCardSys.SetStarInfo(mGGroupStar, card);
						break;
					case 7:
						mLCardLv.text = rank.ToString() + "/" + GCardSys.GetCardMaxLV(mSortData[idx - 1].Card, (byte)rankLv).ToString();
						mLCardHp.text = GCardSys.GetCardHP(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardPower.text = GCardSys.GetCardAtk(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardMark2.text = GCardSys.GetMark2Name(mSortData[idx - 1].Card.mark2id);
						mLCardSkill.text = GCardSys.GetSkillName(card.cardSkill);
						GCardSys.SetStarInfo(mGGroupStar, card);
						SetUpdateMoney();
						break;
					case 9:
					case 18:
						mLCardLv.text = rank.ToString() + "/" + GCardSys.GetCardMaxLV(mSortData[idx - 1].Card, (byte)rankLv).ToString();
						mLCardHp.text = GCardSys.GetCardHP(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardPower.text = GCardSys.GetCardAtk(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardMark2.text = GCardSys.GetMark2Name(mSortData[idx - 1].Card.mark2id);
						mLCardSkill.text = GCardSys.GetSkillName(card.cardSkill);
						GCardSys.SetStarInfo(mGGroupStar, card);
						break;
					case 10:
					case 19:
						mLCardLv.text = rank.ToString() + "/" + GCardSys.GetCardMaxLV(mSortData[idx - 1].Card, (byte)rankLv).ToString();
						mLCardHp.text = GCardSys.GetCardHP(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardPower.text = GCardSys.GetCardAtk(card, mSortData[idx - 1].Card.ranklv, mSortData[idx - 1].Card.rank).ToString();
						mLCardMark2.text = GCardSys.GetMark2Name(mSortData[idx - 1].Card.mark2id);
						mLCardSkill.text = GCardSys.GetSkillName(card.cardSkill);
						GCardSys.SetStarInfo(mGGroupStar, card);
						break;
				}
				break;
			case 3:
			case 4:
			case 5:
			case 8:
			case 9:
			case 10:
			case 11:
				mGCardInfo[0].gameObject.SetActive(false);
				mGCardInfo[1].gameObject.SetActive(true);
				mGCardInfo[2].gameObject.SetActive(false);
				mGCardInfo[3].gameObject.SetActive(false);
				if (mUIState != 3)
				{
					mGCardInfo[4].gameObject.SetActive(true);
				}
				else
				{
					mGCardInfo[4].gameObject.SetActive(false);
				}

				// Only the second entry of cardMarkAy is used to look up the mark data.
				mark2Data = GCardSys.GetMark2Data(card.cardMarkAy[1]);

				mLCardInfo[0].text = GCardSys.GetMark2TargetStr(mark2Data.markId);
				mLCardInfo[1].text = GCardSys.GetMark2UseKindStr(mark2Data.markId);
				mLCardInfo[2].text = GCardSys.GetCardEffInfo(mSortData[idx - 1].Card);
				break;
			default:
				mGCardInfo[0].gameObject.SetActive(false);
				mGCardInfo[1].gameObject.SetActive(false);
				mGCardInfo[2].gameObject.SetActive(true);
				mGCardInfo[3].gameObject.SetActive(false);
				if (mUIState != 3)
				{
					mGCardInfo[4].gameObject.SetActive(true);
				}
				else
				{
					mGCardInfo[4].gameObject.SetActive(false);
				}

				// This branch fills only mLCardInfo[3], so the other info labels keep whatever
				// they held before.
				mLCardInfo[3].text = GCardSys.GetCardInfo(mSortData[idx - 1].Card.cardId);
				break;
		}

		// Sell figures are filled only in state 3. "#,0" adds group separators according to
		// culture, so 12345 becomes "12,345".
		if (mUIState == 3)
		{
			mLblCardSellVal.text = GCardSys.GetCardSellPrice(card.cardId).ToString("#,0");
			// When fragmentKind is 0, no fragment amount applies, so the label is blanked and the
			// icon is made transparent.
			if (card.fragmentKind != 0)
			{
				mLblCardFragmentVal.text = GCardSys.GetCardSellFragment(card.cardId, mSortData[idx - 1].Card.rank, card.fragmentKind).ToString("#,0");
				mImgFragmentPic.alpha = 1.0f;
				mImgFragmentPic.spriteName = GFunction.GetFragmentPic(card.fragmentKind);
			}
			else
			{
				mLblCardFragmentVal.text = string.Empty;
				mImgFragmentPic.alpha = 0.0f;
			}
			// The total comes from GetTotalSellPrice and is wrapped as "(+N)", matching the "(+0)"
			// set by ClearRecycleInfo.
			mLblTotalSellVal.text = "(+" + GetTotalSellPrice().ToString("#,0") + ")";
		}
	}
}
