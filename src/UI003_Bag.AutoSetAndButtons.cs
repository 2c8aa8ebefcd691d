/*
 * Runs the bag screen's buttons: automatic equipping, cycling the sort mode, switching into the
 * equip, sell and upgrade panels, showing card details and sending a chosen card as a gift.
 * B_AutoSet reads the equipped-card array and every bag slot from GData. It builds up to three
 * candidate lists for the slot group picked by mEqCardKind, sorts them, and sends one equip
 * request for each slot whose best candidate differs from the card already there. The panel
 * methods share mUIState, mBackUiList and the selection lists, and reset the selection before
 * SetShowPanel and SetData redraw. B_Sort maps mUIState, and in state 4 the mEqCardIdx that
 * B_AutoSet also writes, to an entry of GData.mBagSortIdx and cycles that entry.
 */
using System;
using System.Collections.Generic;

public partial class UI003_Bag : UISingleton<UI003_Bag>
{
	/// <summary>
	/// Picks the best bag card for each of up to three equip slots in the group chosen by
	/// mEqCardKind and asks the server to equip it. Three parallel tracks (first, second, third)
	/// each hold a candidate list, the slot's current serial number, the equip position sent to the
	/// server, and a flag set when the top candidate only ties the old one. Kind 4 fills only the
	/// first track. Kind 5 fills all three tracks by card kinds 8, 9 and 10, with no support-card
	/// or cost checks.
	/// </summary>
	private void B_AutoSet()
	{
		List<UI003_Bag.TCardmSortData> firstList = new List<UI003_Bag.TCardmSortData>();
		List<UI003_Bag.TCardmSortData> secondList = new List<UI003_Bag.TCardmSortData>();
		List<UI003_Bag.TCardmSortData> thirdList = new List<UI003_Bag.TCardmSortData>();
		TBagCardData bagCard = default(TBagCardData);
		UI003_Bag.TCardmSortData bagSortData = default(UI003_Bag.TCardmSortData);
		// A track that a kind does not use keeps position 0, but its list also stays empty, so
		// that 0 is never sent.
		byte firstPos = 0;
		byte secondPos = 0;
		byte thirdPos = 0;
		// Serial numbers of the cards now in each slot, read even when the slot is empty. They are
		// compared with the winner's serial so an unchanged slot sends nothing, and a zero value
		// turns the tie check off.
		uint firstSNum = 0u;
		uint secondSNum = 0u;
		// Reused for every list to hold the power or rarity found at index 0 before that list is
		// sorted.
		uint oldValue = 0u;
		uint thirdSNum = 0u;
		bool firstSame = false;
		bool secondSame = false;
		bool thirdSame = false;
		// Seeds each track from a fixed entry of CardDataAy, and the position pushed later is
		// always that array index plus one; kind 1 reads entries 5, 2 and 6 and uses positions 6,
		// 3 and 7. A value outside 1-7 matches no case here or in the bag scan, so every list
		// stays empty and nothing is sent.
		switch (this.mEqCardKind)
		{
		case 1:
		{
			// Only Card, rare and power are filled for the equipped card, with power from
			// GetCardAtk using the entry's rank level and rank.
			UI003_Bag.TCardmSortData slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[5];
			TCardData cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[5].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[5].ranklv, GData.mRoleEqCardData.CardDataAy[5].rank);
			firstSNum = slotData.Card.cardSNum;
			firstPos = 6;
			// Only a filled slot joins its list, so the current card competes with bag cards from
			// index 0; for an empty slot, index 0 goes to the first bag candidate instead.
			if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
			{
				firstList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[2];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[2].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[2].ranklv, GData.mRoleEqCardData.CardDataAy[2].rank);
			secondSNum = slotData.Card.cardSNum;
			secondPos = 3;
			if (GData.mRoleEqCardData.CardDataAy[2].cardId != 0)
			{
				secondList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[6];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[6].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[6].ranklv, GData.mRoleEqCardData.CardDataAy[6].rank);
			thirdSNum = slotData.Card.cardSNum;
			thirdPos = 7;
			if (GData.mRoleEqCardData.CardDataAy[6].cardId != 0)
			{
				thirdList.Add(slotData);
			}
			break;
		}
		case 2:
		{
			UI003_Bag.TCardmSortData slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[0];
			TCardData cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[0].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[0].ranklv, GData.mRoleEqCardData.CardDataAy[0].rank);
			firstSNum = slotData.Card.cardSNum;
			firstPos = 1;
			if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
			{
				firstList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[3];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[3].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[3].ranklv, GData.mRoleEqCardData.CardDataAy[3].rank);
			secondSNum = slotData.Card.cardSNum;
			secondPos = 4;
			if (GData.mRoleEqCardData.CardDataAy[3].cardId != 0)
			{
				secondList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[7];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[7].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[7].ranklv, GData.mRoleEqCardData.CardDataAy[7].rank);
			thirdSNum = slotData.Card.cardSNum;
			thirdPos = 8;
			if (GData.mRoleEqCardData.CardDataAy[7].cardId != 0)
			{
				thirdList.Add(slotData);
			}
			break;
		}
		case 3:
		{
			UI003_Bag.TCardmSortData slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[1];
			TCardData cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[1].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[1].ranklv, GData.mRoleEqCardData.CardDataAy[1].rank);
			firstSNum = slotData.Card.cardSNum;
			firstPos = 2;
			if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
			{
				firstList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[4];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[4].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[4].ranklv, GData.mRoleEqCardData.CardDataAy[4].rank);
			secondSNum = slotData.Card.cardSNum;
			secondPos = 5;
			if (GData.mRoleEqCardData.CardDataAy[4].cardId != 0)
			{
				secondList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[8];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[8].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[8].ranklv, GData.mRoleEqCardData.CardDataAy[8].rank);
			thirdSNum = slotData.Card.cardSNum;
			thirdPos = 9;
			if (GData.mRoleEqCardData.CardDataAy[8].cardId != 0)
			{
				thirdList.Add(slotData);
			}
			break;
		}
		// Kind 4 has a single slot, entry 9 at position 10.
		case 4:
		{
			UI003_Bag.TCardmSortData slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[9];
			TCardData cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[9].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[9].ranklv, GData.mRoleEqCardData.CardDataAy[9].rank);
			firstSNum = slotData.Card.cardSNum;
			firstPos = 10;
			if (GData.mRoleEqCardData.CardDataAy[9].cardId != 0)
			{
				firstList.Add(slotData);
			}
			break;
		}
		case 5:
		{
			UI003_Bag.TCardmSortData slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[10];
			TCardData cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[10].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[10].ranklv, GData.mRoleEqCardData.CardDataAy[10].rank);
			firstSNum = slotData.Card.cardSNum;
			firstPos = 11;
			if (GData.mRoleEqCardData.CardDataAy[10].cardId != 0)
			{
				firstList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[11];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[11].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[11].ranklv, GData.mRoleEqCardData.CardDataAy[11].rank);
			secondSNum = slotData.Card.cardSNum;
			secondPos = 12;
			if (GData.mRoleEqCardData.CardDataAy[11].cardId != 0)
			{
				secondList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[12];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[12].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[12].ranklv, GData.mRoleEqCardData.CardDataAy[12].rank);
			thirdSNum = slotData.Card.cardSNum;
			thirdPos = 13;
			if (GData.mRoleEqCardData.CardDataAy[12].cardId != 0)
			{
				thirdList.Add(slotData);
			}
			break;
		}
		// Kinds 6 and 7 split entries 13-18: kind 6 takes 13, 15 and 17 (positions 14, 16, 18) and
		// kind 7 takes 14, 16 and 18 (positions 15, 17, 19).
		case 6:
		{
			UI003_Bag.TCardmSortData slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[13];
			TCardData cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[13].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[13].ranklv, GData.mRoleEqCardData.CardDataAy[13].rank);
			firstSNum = slotData.Card.cardSNum;
			firstPos = 14;
			if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
			{
				firstList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[15];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[15].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[15].ranklv, GData.mRoleEqCardData.CardDataAy[15].rank);
			secondSNum = slotData.Card.cardSNum;
			secondPos = 16;
			if (GData.mRoleEqCardData.CardDataAy[15].cardId != 0)
			{
				secondList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[17];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[17].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[17].ranklv, GData.mRoleEqCardData.CardDataAy[17].rank);
			thirdSNum = slotData.Card.cardSNum;
			thirdPos = 18;
			if (GData.mRoleEqCardData.CardDataAy[17].cardId != 0)
			{
				thirdList.Add(slotData);
			}
			break;
		}
		case 7:
		{
			UI003_Bag.TCardmSortData slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[14];
			TCardData cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[14].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[14].ranklv, GData.mRoleEqCardData.CardDataAy[14].rank);
			firstSNum = slotData.Card.cardSNum;
			firstPos = 15;
			if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
			{
				firstList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[16];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[16].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[16].ranklv, GData.mRoleEqCardData.CardDataAy[16].rank);
			secondSNum = slotData.Card.cardSNum;
			secondPos = 17;
			if (GData.mRoleEqCardData.CardDataAy[16].cardId != 0)
			{
				secondList.Add(slotData);
			}
			slotData = new UI003_Bag.TCardmSortData(true);
			slotData.Card = GData.mRoleEqCardData.CardDataAy[18];
			cardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[18].cardId);
			slotData.rare = cardData.cardRarity;
			slotData.power = GCardSys.GetCardAtk(cardData, GData.mRoleEqCardData.CardDataAy[18].ranklv, GData.mRoleEqCardData.CardDataAy[18].rank);
			thirdSNum = slotData.Card.cardSNum;
			thirdPos = 19;
			if (GData.mRoleEqCardData.CardDataAy[18].cardId != 0)
			{
				thirdList.Add(slotData);
			}
			break;
		}
		}
		byte usedCost = 0;
		// Scans every bag from 1 to bagVolume and all 50 card positions in each. BagIdx and Idx
		// are stored 1-based, as the equip request pushes them, while the array reads subtract
		// one.
		for (byte bagIdx = 1; bagIdx <= GData.mRoleBagData.bagVolume; bagIdx++)
		{
			for (byte cardIdx = 1; cardIdx <= 50; cardIdx++)
			{
				bagCard = GData.mRoleBagData.RoleBagAy[bagIdx - 1].CardDataAy[cardIdx - 1];
				TCardData bagCardData = GCardSys.GetCardData(bagCard.cardId);
				// Empty positions (cardId 0) are skipped, though GetCardData has already been
				// called for them.
				if (bagCard.cardId != 0)
				{
					// bagSortData is one variable refilled for every bag card, with EqPos and
					// ListIdx reset to 0 and BagIdx, Idx, rarity, power, kind and card copied in.
					bagSortData.EqPos = 0;
					bagSortData.BagIdx = bagIdx;
					bagSortData.Idx = cardIdx;
					bagSortData.ListIdx = 0;
					bagSortData.rare = bagCardData.cardRarity;
					bagSortData.power = GCardSys.GetCardAtk(bagCardData, bagCard.ranklv, bagCard.rank);
					bagSortData.kind = bagCardData.cardKind;
					bagSortData.Card = bagCard;
					// Routes the card into the lists of the current slot group. Each list tests a
					// different card kind, so within one group a card lands in at most one list.
					switch (this.mEqCardKind)
					{
					case 1:
						// A true result breaks out of the whole switch, so this card is kept out
						// of all three lists, not just the first.
						if (GFunction.ChkHasSamSupCard(1, bagCard.cardId))
						{
							break;
						}
						// Kind 1 fills its first slot (entry 5) with card kind 2 and does not
						// check CheckSameNpc or CheckIsSuperEvo.
						if (bagCardData.cardKind == 2)
						{
							// Cost budget: entries 0, 1, 5, 13 and 14 share the MaxCost of the
							// role's level. The sum leaves out the entry being replaced, so its
							// cost is freed for the candidate. Example: MaxCost 30 with the other
							// four summing 22 lets a candidate costing 8 in (30 - 22 = 8 >= 8) and
							// drops one costing 9.
							usedCost = 0;
							if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
							}
							if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
							}
							if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
							}
							if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
							}
							if (GFunction.GetLvUpData(GData.mRoleData.LV).MaxCost - (uint)usedCost >= GCardSys.GetCardCost(bagCard))
							{
								firstList.Add(bagSortData);
							}
						}
						// Kind 3 cards go to the second list with no cost check. Kind 5 cards go
						// to the third only when CheckItemIsAutoSet accepts their card id.
						if (bagCardData.cardKind == 3)
						{
							secondList.Add(bagSortData);
						}
						if (bagCardData.cardKind == 5 && CheckItemIsAutoSet(bagCardData.cardId))
						{
							thirdList.Add(bagSortData);
						}
						break;
					case 2:
						// mEqCardIdx is set to the first track's position (1, 2, 14 or 15 in the
						// four main cases), which B_Sort maps to sort entry 3. It is written only
						// while a non-empty bag card is handled, so an empty bag leaves it
						// unchanged, and kind 1 never writes it.
						this.mEqCardIdx = 1;
						if (GFunction.ChkHasSamSupCard(2, bagCard.cardId))
						{
							break;
						}
						// Kinds 2, 3, 6 and 7 take card kind 1 for the first slot, leaving out
						// cards for which CheckSameNpc or CheckIsSuperEvo is true. They then run
						// the same cost check over a different set of four other entries.
						if (bagCardData.cardKind == 1 && !CheckSameNpc(bagCard.cardId) && !GCardSys.CheckIsSuperEvo(bagCard.cardId))
						{
							usedCost = 0;
							if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
							}
							if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
							}
							if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
							}
							if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
							}
							if (GFunction.GetLvUpData(GData.mRoleData.LV).MaxCost - (uint)usedCost >= GCardSys.GetCardCost(bagCard))
							{
								firstList.Add(bagSortData);
							}
						}
						if (bagCardData.cardKind == 3)
						{
							secondList.Add(bagSortData);
						}
						if (bagCardData.cardKind == 5 && CheckItemIsAutoSet(bagCardData.cardId))
						{
							thirdList.Add(bagSortData);
						}
						break;
					case 3:
						this.mEqCardIdx = 2;
						if (GFunction.ChkHasSamSupCard(3, bagCard.cardId))
						{
							break;
						}
						if (bagCardData.cardKind == 1 && !CheckSameNpc(bagCard.cardId) && !GCardSys.CheckIsSuperEvo(bagCard.cardId))
						{
							usedCost = 0;
							if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
							}
							if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
							}
							if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
							}
							if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
							}
							if (GFunction.GetLvUpData(GData.mRoleData.LV).MaxCost - (uint)usedCost >= GCardSys.GetCardCost(bagCard))
							{
								firstList.Add(bagSortData);
							}
						}
						if (bagCardData.cardKind == 3)
						{
							secondList.Add(bagSortData);
						}
						if (bagCardData.cardKind == 5 && CheckItemIsAutoSet(bagCardData.cardId))
						{
							thirdList.Add(bagSortData);
						}
						break;
					case 4:
						// Kind 4 has no exclusion or cost check, so any card of kind 4 qualifies.
						if (bagCardData.cardKind == 4)
						{
							firstList.Add(bagSortData);
						}
						break;
					// Kind 5 sends card kinds 8, 9 and 10 to the first, second and third lists,
					// filling entries 10, 11 and 12, with no other check.
					case 5:
						if (bagCardData.cardKind == 8)
						{
							firstList.Add(bagSortData);
						}
						if (bagCardData.cardKind == 9)
						{
							secondList.Add(bagSortData);
						}
						if (bagCardData.cardKind == 10)
						{
							thirdList.Add(bagSortData);
						}
						break;
					case 6:
						this.mEqCardIdx = 14;
						if (GFunction.ChkHasSamSupCard(4, bagCard.cardId))
						{
							break;
						}
						if (bagCardData.cardKind == 1 && !CheckSameNpc(bagCard.cardId) && !GCardSys.CheckIsSuperEvo(bagCard.cardId))
						{
							usedCost = 0;
							if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
							}
							if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
							}
							if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
							}
							if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
							}
							if (GFunction.GetLvUpData(GData.mRoleData.LV).MaxCost - (uint)usedCost >= GCardSys.GetCardCost(bagCard))
							{
								firstList.Add(bagSortData);
							}
						}
						if (bagCardData.cardKind == 3)
						{
							secondList.Add(bagSortData);
						}
						if (bagCardData.cardKind == 5 && CheckItemIsAutoSet(bagCardData.cardId))
						{
							thirdList.Add(bagSortData);
						}
						break;
					case 7:
						this.mEqCardIdx = 15;
						if (GFunction.ChkHasSamSupCard(5, bagCard.cardId))
						{
							break;
						}
						if (bagCardData.cardKind == 1 && !CheckSameNpc(bagCard.cardId) && !GCardSys.CheckIsSuperEvo(bagCard.cardId))
						{
							usedCost = 0;
							if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
							}
							if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
							}
							if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
							}
							if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
							{
								usedCost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
							}
							if (GFunction.GetLvUpData(GData.mRoleData.LV).MaxCost - (uint)usedCost >= GCardSys.GetCardCost(bagCard))
							{
								firstList.Add(bagSortData);
							}
						}
						if (bagCardData.cardKind == 3)
						{
							secondList.Add(bagSortData);
						}
						if (bagCardData.cardKind == 5 && CheckItemIsAutoSet(bagCardData.cardId))
						{
							thirdList.Add(bagSortData);
						}
						break;
					}
				}
			}
		}
		// Sorts each track and notes whether the winner only ties the value at index 0 before
		// sorting. The main kinds sort the first list with SortListByPower, the second with
		// SortListByRare and the third with SortListByRareDown; kinds 4 and 5 use SortListByRare
		// for every list.
		switch (this.mEqCardKind)
		{
		case 1:
		case 2:
		case 3:
		case 6:
		case 7:
			if (firstList.Count > 0)
			{
				// Example: the equipped card has power 1200 and a bag card also has 1200. After
				// sorting, the top power is 1200, so firstSame is true and no swap is sent,
				// whichever card sorted first. The check compares values, not cards, and counts
				// only when firstSNum is non-zero.
				oldValue = (uint)firstList[0].power;
				firstList.Sort(new Comparison<UI003_Bag.TCardmSortData>(UI003_Bag.SortListByPower));
				firstSame = (firstSNum != 0u && (int)oldValue == firstList[0].power);
			}
			else
			{
				firstSame = false;
			}
			if (secondList.Count > 0)
			{
				oldValue = secondList[0].rare;
				secondList.Sort(new Comparison<UI003_Bag.TCardmSortData>(UI003_Bag.SortListByRare));
				secondSame = (secondSNum != 0u && oldValue == secondList[0].rare);
			}
			else
			{
				secondSame = false;
			}
			if (thirdList.Count > 0)
			{
				oldValue = thirdList[0].rare;
				thirdList.Sort(new Comparison<UI003_Bag.TCardmSortData>(UI003_Bag.SortListByRareDown));
				thirdSame = (thirdSNum != 0u && oldValue == thirdList[0].rare);
			}
			else
			{
				thirdSame = false;
			}
			break;
		case 4:
			if (firstList.Count > 0)
			{
				oldValue = firstList[0].rare;
				firstList.Sort(new Comparison<UI003_Bag.TCardmSortData>(UI003_Bag.SortListByRare));
				firstSame = (firstSNum != 0u && oldValue == firstList[0].rare);
			}
			else
			{
				firstSame = false;
			}
			break;
		case 5:
			if (firstList.Count > 0)
			{
				oldValue = firstList[0].rare;
				firstList.Sort(new Comparison<UI003_Bag.TCardmSortData>(UI003_Bag.SortListByRare));
				firstSame = (firstSNum != 0u && oldValue == firstList[0].rare);
			}
			else
			{
				firstSame = false;
			}
			if (secondList.Count > 0)
			{
				oldValue = secondList[0].rare;
				secondList.Sort(new Comparison<UI003_Bag.TCardmSortData>(UI003_Bag.SortListByRare));
				secondSame = (secondSNum != 0u && oldValue == secondList[0].rare);
			}
			else
			{
				secondSame = false;
			}
			if (thirdList.Count > 0)
			{
				oldValue = thirdList[0].rare;
				thirdList.Sort(new Comparison<UI003_Bag.TCardmSortData>(UI003_Bag.SortListByRare));
				thirdSame = (thirdSNum != 0u && oldValue == thirdList[0].rare);
			}
			else
			{
				thirdSame = false;
			}
			break;
		}
		// Sends at most one equip request per track, and only when the top card's serial differs
		// from the slot's and is not a tie. Each request pushes bag index, card index, slot
		// position and card id in that order, then calls SendMsg(5, 1) and waits on the same code.
		// Up to three requests can go out back to back.
		if (firstList.Count > 0)
		{
			UI003_Bag.TCardmSortData firstBest = firstList[0];
			if (firstBest.Card.cardSNum != firstSNum && !firstSame)
			{
				MonoSingleton<Com_Socket>.Inst.Push<byte>(firstList[0].BagIdx);
				MonoSingleton<Com_Socket>.Inst.Push<byte>(firstList[0].Idx);
				MonoSingleton<Com_Socket>.Inst.Push<byte>(firstPos);
				Com_Socket firstSocket = MonoSingleton<Com_Socket>.Inst;
				UI003_Bag.TCardmSortData firstCard = firstList[0];
				firstSocket.Push<ushort>(firstCard.Card.cardId);
				MonoSingleton<Com_Socket>.Inst.SendMsg(5, 1);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5, 1);
			}
		}
		if (secondList.Count > 0)
		{
			// bagSortData is reused here only to hold the second list's top entry.
			bagSortData = secondList[0];
			if (bagSortData.Card.cardSNum != secondSNum && !secondSame)
			{
				MonoSingleton<Com_Socket>.Inst.Push<byte>(secondList[0].BagIdx);
				MonoSingleton<Com_Socket>.Inst.Push<byte>(secondList[0].Idx);
				MonoSingleton<Com_Socket>.Inst.Push<byte>(secondPos);
				Com_Socket secondSocket = MonoSingleton<Com_Socket>.Inst;
				UI003_Bag.TCardmSortData secondCard = secondList[0];
				secondSocket.Push<ushort>(secondCard.Card.cardId);
				MonoSingleton<Com_Socket>.Inst.SendMsg(5, 1);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5, 1);
			}
		}
		if (thirdList.Count > 0)
		{
			UI003_Bag.TCardmSortData thirdBest = thirdList[0];
			if (thirdBest.Card.cardSNum != thirdSNum && !thirdSame)
			{
				MonoSingleton<Com_Socket>.Inst.Push<byte>(thirdList[0].BagIdx);
				MonoSingleton<Com_Socket>.Inst.Push<byte>(thirdList[0].Idx);
				MonoSingleton<Com_Socket>.Inst.Push<byte>(thirdPos);
				Com_Socket thirdSocket = MonoSingleton<Com_Socket>.Inst;
				UI003_Bag.TCardmSortData thirdCard = thirdList[0];
				thirdSocket.Push<ushort>(thirdCard.Card.cardId);
				MonoSingleton<Com_Socket>.Inst.SendMsg(5, 1);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5, 1);
			}
		}
	}

	/// <summary>
	/// Opens the equip panel: pushes Bag onto the back list, switches to state 1, shows the panel,
	/// and sets mEqCardKind to 1 ahead of SetData.
	/// </summary>
	private void B_Eq()
	{
		this.mBackUiList.Add(EUi.Bag);
		this.mUIState = 1;
		this.SetShowPanel((byte)this.mUIState);
		this.mEqCardKind = 1;
		this.SetData();
	}

	/// <summary>
	/// Cycles the sort mode of the list now shown. It maps mUIState, and in state 4 the slot in
	/// mEqCardIdx, to an index into GData.mBagSortIdx. It then advances that entry, clears every
	/// selection and redraws through DoSort.
	/// </summary>
	private void B_Sort()
	{
		// Ignored while the story newbie guide is on step 4 or 7.
		if (MonoSingleton<UI_Newbie>.IsExist && MonoSingleton<UI_Newbie>.Inst.NewbieGuide == ENewbieGuide.Story && (MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 4u || MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 7u))
		{
			return;
		}
		byte b = 0;
		// A state with no case returns before anything changes. States 9 and 18 share entry 11,
		// and 10 and 19 share entry 12; state 20 picks 1 or 3 from UI003_CardSupport.IsWeaponCard.
		switch (this.mUIState)
		{
		case 0:
			b = 0;
			break;
		case 2:
			b = 7;
			break;
		case 3:
			b = 8;
			break;
		case 4:
			// Slot positions map to entries by group: 1, 2, 14 and 15 to 3; 3, 4, 5, 16 and 17 to
			// 2; 6 to 1; 7, 8, 9, 18 and 19 to 4; 10 to 5; 11-13 to 6. Any other mEqCardIdx leaves
			// b at 0, so entry 0 is cycled.
			switch (this.mEqCardIdx)
			{
			case 1:
			case 2:
			case 14:
			case 15:
				b = 3;
				break;
			case 3:
			case 4:
			case 5:
			case 16:
			case 17:
				b = 2;
				break;
			case 6:
				b = 1;
				break;
			case 7:
			case 8:
			case 9:
			case 18:
			case 19:
				b = 4;
				break;
			case 10:
				b = 5;
				break;
			case 11:
			case 12:
			case 13:
				b = 6;
				break;
			}
			break;
		case 6:
			b = 9;
			break;
		case 7:
			b = 10;
			break;
		case 9:
		case 18:
			b = 11;
			break;
		case 10:
		case 19:
			b = 12;
			break;
		case 11:
			b = 13;
			break;
		case 13:
			b = 14;
			break;
		case 14:
			b = 15;
			break;
		case 15:
			b = 16;
			break;
		case 16:
			b = 17;
			break;
		case 20:
			if (MonoSingleton<UI003_CardSupport>.Inst.IsWeaponCard)
			{
				b = 1;
			}
			else
			{
				b = 3;
			}
			break;
		default:
			return;
		}
		// Each entry wraps back to 1 after its last mode: 13 modes for the first group, 3 for the
		// second and 15 for entry 8. Example: entry 8 at 15 becomes 1, and at 7 it becomes 8. A
		// value of 0, or one above the limit, is just incremented.
		switch (b)
		{
		case 0:
		case 1:
		case 3:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			if (GData.mBagSortIdx[b] == 13)
			{
				GData.mBagSortIdx[b] = 1;
			}
			else
			{
				GData.mBagSortIdx[b] += 1;
			}
			break;
		case 2:
		case 4:
		case 5:
		case 6:
		case 7:
		case 15:
		case 16:
		case 17:
			if (GData.mBagSortIdx[b] == 3)
			{
				GData.mBagSortIdx[b] = 1;
			}
			else
			{
				GData.mBagSortIdx[b] += 1;
			}
			break;
		case 8:
			if (GData.mBagSortIdx[b] == 15)
			{
				GData.mBagSortIdx[b] = 1;
			}
			else
			{
				GData.mBagSortIdx[b] += 1;
			}
			break;
		default:
			return;
		}
		// The click and selection values are 1-based indexes into mSortData (see B_Info and
		// DoSendGift), so they are reset before DoSort runs.
		this.mSelectCardList.Clear();
		this.mSelectCardIdxList.Clear();
		this.mSelectCardIdxList1.Clear();
		this.mLastClickCardIdx = 0;
		this.mLastClickCardIdx1 = 0;
		this.ClearNormalInfo();
		this.DoSort();
	}

	/// <summary>
	/// Enters sell mode (state 3) with an empty selection, pushes Bag onto the back list, then
	/// shows the panel and refills it with SetBagCards.
	/// </summary>
	private void B_Sell()
	{
		this.mUIState = 3;
		this.mSelectCardIdxList.Clear();
		this.mBackUiList.Add(EUi.Bag);
		this.SetShowPanel((byte)this.mUIState);
		this.SetBagCards();
	}

	/// <summary>
	/// Enters the upgrade panel (state 5) with the main card and every selection reset. Bag goes
	/// onto the back list only when coming from state 0. Label 0 shows "0", and labels 1 and 2 both
	/// show the current coin with group separators, e.g. 1234567 as 1,234,567 in a culture using
	/// commas.
	/// </summary>
	private void B_Update()
	{
		this.mSelectMainCard = new UI003_Bag.TCardmSortData(true);
		this.mSelectCardList.Clear();
		this.mSelectCardIdxList.Clear();
		this.mSelectCardIdxList1.Clear();
		this.mLastClickCardIdx = 0;
		this.mLastClickCardIdx1 = 0;
		if (this.mUIState == 0)
		{
			this.mBackUiList.Add(EUi.Bag);
		}
		this.mUIState = 5;
		this.SetShowPanel((byte)this.mUIState);
		this.SetData();
		this.mLUpdateMoney[0].text = "0";
		this.mLUpdateMoney[1].text = GData.mRoleData.Coin.ToString("#,0");
		this.mLUpdateMoney[2].text = GData.mRoleData.Coin.ToString("#,0");
	}

	/// <summary>
	/// Same refresh as B_Update, but it keeps mSelectMainCard, and after drawing it runs
	/// ChkNewbieProcess and then ChkNewbie.
	/// </summary>
	private void OpUpdateUI()
	{
		this.mSelectCardList.Clear();
		this.mSelectCardIdxList.Clear();
		this.mSelectCardIdxList1.Clear();
		this.mLastClickCardIdx = 0;
		this.mLastClickCardIdx1 = 0;
		if (this.mUIState == 0)
		{
			this.mBackUiList.Add(EUi.Bag);
		}
		this.mUIState = 5;
		this.SetShowPanel((byte)this.mUIState);
		this.SetData();
		this.mLUpdateMoney[0].text = "0";
		this.mLUpdateMoney[1].text = GData.mRoleData.Coin.ToString("#,0");
		this.mLUpdateMoney[2].text = GData.mRoleData.Coin.ToString("#,0");
		GFunction.ChkNewbieProcess();
		GFunction.ChkNewbie();
	}

	/// <summary>
	/// Shows details for the last clicked card. States 6, 9 and 18 use the second tracker,
	/// mLastClickCardIdx1, and show nothing when it is 0; other states use mLastClickCardIdx. Both
	/// are 1-based into mSortData, so 3 means mSortData[2].
	/// </summary>
	private void B_Info()
	{
		byte b = this.mUIState;
		switch (b)
		{
		case 6:
		case 9:
		case 18:
			if (this.mLastClickCardIdx1 != 0)
			{
				UI002_CardInfo cardInfo = MonoSingleton<UI002_CardInfo>.Inst;
				UI003_Bag.TCardmSortData tCardmSortData = this.mSortData[this.mLastClickCardIdx1 - 1];
				cardInfo.SetData(tCardmSortData.Card);
				return;
			}
			break;
		default:
			if (this.mLastClickCardIdx != 0)
			{
				MonoSingleton<UI002_CardInfo>.Inst.SetData(this.mSortData[this.mLastClickCardIdx - 1].Card);
			}
			break;
		}
	}

	/// <summary>
	/// Sends the one selected bag card as a gift for the character index held by UI012_AvgMode,
	/// then leaves the bag. Nothing happens unless exactly one card is selected and its index is
	/// non-zero.
	/// </summary>
	private void DoSendGift()
	{
		byte bagIdx = 0;
		byte cardIdx = 0;
		ushort num = 0;
		if (this.mSelectCardIdxList.Count != 1)
		{
			return;
		}
		num = this.mSelectCardIdxList[0];
		if (num <= 0)
		{
			return;
		}
		// A selected index of 5 reads mSortData[4], whose BagIdx and Idx locate the card in the
		// bag.
		bagIdx = this.mSortData[num - 1].BagIdx;
		cardIdx = this.mSortData[num - 1].Idx;
		// Push order is character index, bag index, card index, card id, all before SendMsg(11, 7)
		// and the wait on the same code.
		MonoSingleton<Com_Socket>.Inst.Push<byte>(MonoSingleton<UI012_AvgMode>.Inst.CharIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(bagIdx);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(cardIdx);
		Com_Socket inst = MonoSingleton<Com_Socket>.Inst;
		UI003_Bag.TCardmSortData tCardmSortData = this.mSortData[num - 1];
		inst.Push<ushort>(tCardmSortData.Card.cardId);
		MonoSingleton<Com_Socket>.Inst.SendMsg(11, 7);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 7);
		// Once the request is sent, the bag hides, the avg-mode view and its background are shown,
		// and DestroyInst is called on the bag singleton as the last step.
		this.Show(false);
		MonoSingleton<UI012_AvgMode>.Inst.Show(true);
		MonoSingleton<UI012_AvgModeBg>.Inst.Show(true);
		MonoSingleton<UI003_Bag>.DestroyInst();
	}
}
