/*
 * Plays the upgrade animation on the bag screen for a chosen main card and the cards it consumes.
 * OpenUpdateEff swaps the two update panels and shows the main card. It then picks which of nine
 * consumed-card slots to show from the count of mSelectCardList, fills each shown slot with its
 * card's head texture, starts that slot's effect and bobs the slot with HOTween. It reads
 * mSelectMainCard, mSelectCardList and the parallel arrays mGEatedEffCard, mGEatedEffPic, mEPCards
 * and mEatedCardPos. It ends with one closing effect and schedules CloseEffEatedCard at 3 seconds
 * and ChangeMCardSize at 4.5 seconds through Invoke.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public partial class UI003_Bag : UISingleton<UI003_Bag>
{

	/// <summary>
	/// Does its work in a single call and does not wait: the tweens, effects and both delayed calls
	/// all run on later frames. Slot arrays are indexed from 0 to 8 and mEPCards up to 9, so
	/// mEPCards needs ten entries while mGEatedEffCard, mGEatedEffPic and mEatedCardPos each need
	/// nine.
	/// </summary>
	private void OpenUpdateEff()
	{
		// SetUpdateMainCardObj is called with 1 before the count is checked. Its change therefore
		// stays in place even when the selection is empty and the switch returns early.
		SetUpdateMainCardObj(1);
		// Panel 0 is hidden and panel 1 is shown. This also happens for an empty selection, which
		// then leaves panel 1 up with the slots in whatever state an earlier call left them.
		mGUpdateUI[0].gameObject.SetActive(false);
		mGUpdateUI[1].gameObject.SetActive(true);
		// When Idx is 0, SetCard is skipped and the effect card keeps whatever it last showed. Any
		// other Idx copies the main card's data onto it.
		if (mSelectMainCard.Idx != 0)
		{
			GCardSys.SetCard(mGUpdateEffCard, mSelectMainCard.Card);
		}
		// The count alone picks the layout. List entry k always goes to the k-th shown slot,
		// counting slots in ascending order. A count above 9 matches no case, so no slot changes,
		// but the closing effect and both delayed calls still run below.
		switch (mSelectCardList.Count)
		{
			// An empty selection returns here. This skips the closing effect and both Invokes, so
			// neither delayed method is scheduled.
			case 0:
				return;
			// One card uses slot 0 only. Every case sets all nine slots explicitly, so a slot
			// shown by an earlier call with a different count is hidden again instead of
			// lingering.
			case 1:
				mGEatedEffCard[0].gameObject.SetActive(true);
				mGEatedEffCard[1].gameObject.SetActive(false);
				mGEatedEffCard[2].gameObject.SetActive(false);
				mGEatedEffCard[3].gameObject.SetActive(false);
				mGEatedEffCard[4].gameObject.SetActive(false);
				mGEatedEffCard[5].gameObject.SetActive(false);
				mGEatedEffCard[6].gameObject.SetActive(false);
				mGEatedEffCard[7].gameObject.SetActive(false);
				mGEatedEffCard[8].gameObject.SetActive(false);
				// Slot 0 shows the head texture of the only selected card, looked up by its
				// cardId.
				GCardSys.SetHeadTex(mGEatedEffPic[0], mSelectCardList[0].Card.cardId);
				// Effect IDs follow the slot index, not the list position: slot i plays the
				// UP_EAT_E constant numbered i + 1. For example, slot 0 plays E1 and slot 5 plays
				// E6 in every case.
				mEPCards[0].PlayEff(EFFID.UP_EAT_E1);
				// HOTween.To moves from the current localPosition to the stored slot position
				// lowered by 20 on y. A stored (0, 100, 0) gives a target of (0, 80, 0). Four
				// 0.75-second Yoyo loops go down, up, down and up, ending back where they started
				// after 3 seconds, the same delay used for CloseEffEatedCard.
				HOTween.To(mGEatedEffCard[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				// The slot's effect object gets the same target and timing so it bobs in step with
				// the card. Because the target is a localPosition, the two line up only while both
				// transforms share the same parent space.
				HOTween.To(mEPCards[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				break;
			// Two cards use slots 1 and 6: the first list entry goes to slot 1 and the second to
			// slot 6.
			case 2:
				mGEatedEffCard[0].gameObject.SetActive(false);
				mGEatedEffCard[1].gameObject.SetActive(true);
				mGEatedEffCard[2].gameObject.SetActive(false);
				mGEatedEffCard[3].gameObject.SetActive(false);
				mGEatedEffCard[4].gameObject.SetActive(false);
				mGEatedEffCard[5].gameObject.SetActive(false);
				mGEatedEffCard[6].gameObject.SetActive(true);
				mGEatedEffCard[7].gameObject.SetActive(false);
				mGEatedEffCard[8].gameObject.SetActive(false);
				// mGEatedEffPic is indexed by slot, matching mGEatedEffCard, while mSelectCardList
				// is indexed by selection order.
				GCardSys.SetHeadTex(mGEatedEffPic[1], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[6], mSelectCardList[1].Card.cardId);
				// Slot 1 plays E2 and slot 6 plays E7, keeping the rule that the effect number is
				// the slot index plus one.
				mEPCards[1].PlayEff(EFFID.UP_EAT_E2);
				mEPCards[6].PlayEff(EFFID.UP_EAT_E7);
				// The cards are tweened first and their effects second; the order does not matter,
				// since each tween runs on its own transform.
				HOTween.To(mGEatedEffCard[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				break;
			// Three cards use slots 2, 5 and 8, taken in list order.
			case 3:
				mGEatedEffCard[0].gameObject.SetActive(false);
				mGEatedEffCard[1].gameObject.SetActive(false);
				mGEatedEffCard[2].gameObject.SetActive(true);
				mGEatedEffCard[3].gameObject.SetActive(false);
				mGEatedEffCard[4].gameObject.SetActive(false);
				mGEatedEffCard[5].gameObject.SetActive(true);
				mGEatedEffCard[6].gameObject.SetActive(false);
				mGEatedEffCard[7].gameObject.SetActive(false);
				mGEatedEffCard[8].gameObject.SetActive(true);
				// List entries 0, 1 and 2 land in slots 2, 5 and 8.
				GCardSys.SetHeadTex(mGEatedEffPic[2], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[5], mSelectCardList[1].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[8], mSelectCardList[2].Card.cardId);
				// The effects E3, E6 and E9 belong to slots 2, 5 and 8.
				mEPCards[2].PlayEff(EFFID.UP_EAT_E3);
				mEPCards[5].PlayEff(EFFID.UP_EAT_E6);
				mEPCards[8].PlayEff(EFFID.UP_EAT_E9);
				// Each shown slot gets one card tween and one effect tween, both 0.75 seconds per
				// loop, so all six finish together after 3 seconds.
				HOTween.To(mGEatedEffCard[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[8].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[8].x, mEatedCardPos[8].y - 20, mEatedCardPos[8].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[8].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[8].x, mEatedCardPos[8].y - 20, mEatedCardPos[8].z)).Loops(4, LoopType.Yoyo));
				break;
			// Four cards use slots 0, 2, 5 and 7. Slot 1, which the two-card layout uses, stays
			// hidden here.
			case 4:
				mGEatedEffCard[0].gameObject.SetActive(true);
				mGEatedEffCard[1].gameObject.SetActive(false);
				mGEatedEffCard[2].gameObject.SetActive(true);
				mGEatedEffCard[3].gameObject.SetActive(false);
				mGEatedEffCard[4].gameObject.SetActive(false);
				mGEatedEffCard[5].gameObject.SetActive(true);
				mGEatedEffCard[6].gameObject.SetActive(false);
				mGEatedEffCard[7].gameObject.SetActive(true);
				mGEatedEffCard[8].gameObject.SetActive(false);
				// List entries 0 to 3 go to slots 0, 2, 5 and 7, in that order.
				GCardSys.SetHeadTex(mGEatedEffPic[0], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[2], mSelectCardList[1].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[5], mSelectCardList[2].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[7], mSelectCardList[3].Card.cardId);
				// Only the four shown slots play an effect. A hidden slot's effect object is
				// neither started nor moved in this call.
				mEPCards[0].PlayEff(EFFID.UP_EAT_E1);
				mEPCards[2].PlayEff(EFFID.UP_EAT_E3);
				mEPCards[5].PlayEff(EFFID.UP_EAT_E6);
				mEPCards[7].PlayEff(EFFID.UP_EAT_E8);
				// All eight tweens use the same offset and loop settings, so every shown card
				// reaches its lowest point at the same moment.
				HOTween.To(mGEatedEffCard[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				break;
			// Five cards use slots 0, 1, 2, 5 and 6. Slots 3, 4, 7 and 8 are hidden.
			case 5:
				mGEatedEffCard[0].gameObject.SetActive(true);
				mGEatedEffCard[1].gameObject.SetActive(true);
				mGEatedEffCard[2].gameObject.SetActive(true);
				mGEatedEffCard[3].gameObject.SetActive(false);
				mGEatedEffCard[4].gameObject.SetActive(false);
				mGEatedEffCard[5].gameObject.SetActive(true);
				mGEatedEffCard[6].gameObject.SetActive(true);
				mGEatedEffCard[7].gameObject.SetActive(false);
				mGEatedEffCard[8].gameObject.SetActive(false);
				// Entry 3 goes to slot 5 and entry 4 to slot 6, because slots 3 and 4 are skipped
				// at this count.
				GCardSys.SetHeadTex(mGEatedEffPic[0], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[1], mSelectCardList[1].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[2], mSelectCardList[2].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[5], mSelectCardList[3].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[6], mSelectCardList[4].Card.cardId);
				// The effects are E1, E2, E3, E6 and E7, matching the five shown slots.
				mEPCards[0].PlayEff(EFFID.UP_EAT_E1);
				mEPCards[1].PlayEff(EFFID.UP_EAT_E2);
				mEPCards[2].PlayEff(EFFID.UP_EAT_E3);
				mEPCards[5].PlayEff(EFFID.UP_EAT_E6);
				mEPCards[6].PlayEff(EFFID.UP_EAT_E7);
				// The ten tweens below cover the five cards and their five effect objects, one
				// pair per shown slot.
				HOTween.To(mGEatedEffCard[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				break;
			// Six cards use the five-card slots plus slot 7. Slots 3, 4 and 8 stay hidden.
			case 6:
				mGEatedEffCard[0].gameObject.SetActive(true);
				mGEatedEffCard[1].gameObject.SetActive(true);
				mGEatedEffCard[2].gameObject.SetActive(true);
				mGEatedEffCard[3].gameObject.SetActive(false);
				mGEatedEffCard[4].gameObject.SetActive(false);
				mGEatedEffCard[5].gameObject.SetActive(true);
				mGEatedEffCard[6].gameObject.SetActive(true);
				mGEatedEffCard[7].gameObject.SetActive(true);
				mGEatedEffCard[8].gameObject.SetActive(false);
				// Entry 5 is the only one added compared with five cards, and it goes to slot 7.
				GCardSys.SetHeadTex(mGEatedEffPic[0], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[1], mSelectCardList[1].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[2], mSelectCardList[2].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[5], mSelectCardList[3].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[6], mSelectCardList[4].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[7], mSelectCardList[5].Card.cardId);
				// Slot 7 plays E8, which follows the slot index plus one rule.
				mEPCards[0].PlayEff(EFFID.UP_EAT_E1);
				mEPCards[1].PlayEff(EFFID.UP_EAT_E2);
				mEPCards[2].PlayEff(EFFID.UP_EAT_E3);
				mEPCards[5].PlayEff(EFFID.UP_EAT_E6);
				mEPCards[6].PlayEff(EFFID.UP_EAT_E7);
				mEPCards[7].PlayEff(EFFID.UP_EAT_E8);
				// Twelve tweens run: one for each of the six shown cards and one for each of their
				// effects.
				HOTween.To(mGEatedEffCard[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				break;
			// Seven cards fill slots 0 to 6 in order. Slots 3 and 4 are shown only from this count
			// upward.
			case 7:
				mGEatedEffCard[0].gameObject.SetActive(true);
				mGEatedEffCard[1].gameObject.SetActive(true);
				mGEatedEffCard[2].gameObject.SetActive(true);
				mGEatedEffCard[3].gameObject.SetActive(true);
				mGEatedEffCard[4].gameObject.SetActive(true);
				mGEatedEffCard[5].gameObject.SetActive(true);
				mGEatedEffCard[6].gameObject.SetActive(true);
				mGEatedEffCard[7].gameObject.SetActive(false);
				mGEatedEffCard[8].gameObject.SetActive(false);
				// From this count on, list entry k goes to slot k, so the slot index equals the
				// list index.
				GCardSys.SetHeadTex(mGEatedEffPic[0], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[1], mSelectCardList[1].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[2], mSelectCardList[2].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[3], mSelectCardList[3].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[4], mSelectCardList[4].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[5], mSelectCardList[5].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[6], mSelectCardList[6].Card.cardId);
				// E4 and E5 are played only by the layouts for seven or more cards, since only
				// those layouts show slots 3 and 4.
				mEPCards[0].PlayEff(EFFID.UP_EAT_E1);
				mEPCards[1].PlayEff(EFFID.UP_EAT_E2);
				mEPCards[2].PlayEff(EFFID.UP_EAT_E3);
				mEPCards[3].PlayEff(EFFID.UP_EAT_E4);
				mEPCards[4].PlayEff(EFFID.UP_EAT_E5);
				mEPCards[5].PlayEff(EFFID.UP_EAT_E6);
				mEPCards[6].PlayEff(EFFID.UP_EAT_E7);
				// Fourteen tweens start in this case. All of them finish after the same 3 seconds,
				// however many slots are shown.
				HOTween.To(mGEatedEffCard[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[3].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[3].x, mEatedCardPos[3].y - 20, mEatedCardPos[3].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[4].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[4].x, mEatedCardPos[4].y - 20, mEatedCardPos[4].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[3].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[3].x, mEatedCardPos[3].y - 20, mEatedCardPos[3].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[4].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[4].x, mEatedCardPos[4].y - 20, mEatedCardPos[4].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				break;
			// Eight cards fill slots 0 to 7. Slot 8 is the only one hidden.
			case 8:
				mGEatedEffCard[0].gameObject.SetActive(true);
				mGEatedEffCard[1].gameObject.SetActive(true);
				mGEatedEffCard[2].gameObject.SetActive(true);
				mGEatedEffCard[3].gameObject.SetActive(true);
				mGEatedEffCard[4].gameObject.SetActive(true);
				mGEatedEffCard[5].gameObject.SetActive(true);
				mGEatedEffCard[6].gameObject.SetActive(true);
				mGEatedEffCard[7].gameObject.SetActive(true);
				mGEatedEffCard[8].gameObject.SetActive(false);
				// Entries 0 to 7 map directly onto slots 0 to 7.
				GCardSys.SetHeadTex(mGEatedEffPic[0], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[1], mSelectCardList[1].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[2], mSelectCardList[2].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[3], mSelectCardList[3].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[4], mSelectCardList[4].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[5], mSelectCardList[5].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[6], mSelectCardList[6].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[7], mSelectCardList[7].Card.cardId);
				// Slot 8's effect E9 is skipped here, so its effect object stays idle for this
				// count.
				mEPCards[0].PlayEff(EFFID.UP_EAT_E1);
				mEPCards[1].PlayEff(EFFID.UP_EAT_E2);
				mEPCards[2].PlayEff(EFFID.UP_EAT_E3);
				mEPCards[3].PlayEff(EFFID.UP_EAT_E4);
				mEPCards[4].PlayEff(EFFID.UP_EAT_E5);
				mEPCards[5].PlayEff(EFFID.UP_EAT_E6);
				mEPCards[6].PlayEff(EFFID.UP_EAT_E7);
				mEPCards[7].PlayEff(EFFID.UP_EAT_E8);
				// The card tweens come first and the effect tweens follow, repeating the slot
				// order 0 to 7 in both runs.
				HOTween.To(mGEatedEffCard[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[3].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[3].x, mEatedCardPos[3].y - 20, mEatedCardPos[3].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[4].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[4].x, mEatedCardPos[4].y - 20, mEatedCardPos[4].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[3].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[3].x, mEatedCardPos[3].y - 20, mEatedCardPos[3].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[4].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[4].x, mEatedCardPos[4].y - 20, mEatedCardPos[4].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				break;
			// Nine cards fill every slot, with list entry k going to slot k. This is the largest
			// count that has a layout.
			case 9:
				mGEatedEffCard[0].gameObject.SetActive(true);
				mGEatedEffCard[1].gameObject.SetActive(true);
				mGEatedEffCard[2].gameObject.SetActive(true);
				mGEatedEffCard[3].gameObject.SetActive(true);
				mGEatedEffCard[4].gameObject.SetActive(true);
				mGEatedEffCard[5].gameObject.SetActive(true);
				mGEatedEffCard[6].gameObject.SetActive(true);
				mGEatedEffCard[7].gameObject.SetActive(true);
				mGEatedEffCard[8].gameObject.SetActive(true);
				// Each selected card's cardId picks the head texture for the slot of the same
				// index.
				GCardSys.SetHeadTex(mGEatedEffPic[0], mSelectCardList[0].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[1], mSelectCardList[1].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[2], mSelectCardList[2].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[3], mSelectCardList[3].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[4], mSelectCardList[4].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[5], mSelectCardList[5].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[6], mSelectCardList[6].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[7], mSelectCardList[7].Card.cardId);
				GCardSys.SetHeadTex(mGEatedEffPic[8], mSelectCardList[8].Card.cardId);
				// All nine slot effects play, E1 to E9, one for each slot.
				mEPCards[0].PlayEff(EFFID.UP_EAT_E1);
				mEPCards[1].PlayEff(EFFID.UP_EAT_E2);
				mEPCards[2].PlayEff(EFFID.UP_EAT_E3);
				mEPCards[3].PlayEff(EFFID.UP_EAT_E4);
				mEPCards[4].PlayEff(EFFID.UP_EAT_E5);
				mEPCards[5].PlayEff(EFFID.UP_EAT_E6);
				mEPCards[6].PlayEff(EFFID.UP_EAT_E7);
				mEPCards[7].PlayEff(EFFID.UP_EAT_E8);
				mEPCards[8].PlayEff(EFFID.UP_EAT_E9);
				// Eighteen tweens run here, nine for the cards and nine for their effect objects,
				// all on the same 3-second schedule.
				HOTween.To(mGEatedEffCard[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[3].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[3].x, mEatedCardPos[3].y - 20, mEatedCardPos[3].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[4].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[4].x, mEatedCardPos[4].y - 20, mEatedCardPos[4].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mGEatedEffCard[8].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[8].x, mEatedCardPos[8].y - 20, mEatedCardPos[8].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[0].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[0].x, mEatedCardPos[0].y - 20, mEatedCardPos[0].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[1].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[1].x, mEatedCardPos[1].y - 20, mEatedCardPos[1].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[2].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[2].x, mEatedCardPos[2].y - 20, mEatedCardPos[2].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[3].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[3].x, mEatedCardPos[3].y - 20, mEatedCardPos[3].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[4].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[4].x, mEatedCardPos[4].y - 20, mEatedCardPos[4].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[5].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[5].x, mEatedCardPos[5].y - 20, mEatedCardPos[5].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[6].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[6].x, mEatedCardPos[6].y - 20, mEatedCardPos[6].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[7].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[7].x, mEatedCardPos[7].y - 20, mEatedCardPos[7].z)).Loops(4, LoopType.Yoyo));
				HOTween.To(mEPCards[8].transform, 0.75f, new TweenParms().Prop("localPosition", new Vector3(mEatedCardPos[8].x, mEatedCardPos[8].y - 20, mEatedCardPos[8].z)).Loops(4, LoopType.Yoyo));
				break;
		}
		// mEPCards[9] is never used as a slot effect. It plays once for any non-zero count,
		// including counts above 9 that have no layout.
		mEPCards[9].PlayEff(EFFID.UP_EAT_ED);
		// Invoke finds the method by its name on this component, so renaming CloseEffEatedCard
		// without changing this string makes the call fail at runtime instead of at compile time.
		// The 3 seconds equal the four 0.75-second bobbing loops.
		Invoke("CloseEffEatedCard", 3f);
		// ChangeMCardSize fires 1.5 seconds after CloseEffEatedCard. If OpenUpdateEff is called
		// again before both have fired, a second pair is queued, because Invoke does not cancel
		// calls that are still pending.
		Invoke("ChangeMCardSize", 4.5f);
	}
}
