/*
 * Runs a screen of six character quest slots that players start, wait on, speed up and collect.
 * OnLoadComplete finds each slot's widgets by hierarchy path, wires their buttons and fills the
 * quest-kind picker texts; OnShow then redraws every slot from GData. Update ticks each slot's
 * countdown every frame, and when a quest's time runs out it marks the quest finished and swaps in
 * the finish button. Help and finish clicks open a shared message panel through a coroutine, and
 * its confirm buttons send socket messages. mNowSelCharIdx is the shared selection: a 1-based
 * character index whose slot is charIdx-1, with 0 meaning none.
 */
using System;
using System.Collections;
using UnityEngine;

public class UI026_GuildQuest : UISingleton<UI026_GuildQuest>
{
	/// <summary>
	/// Widget references for one slot plus that slot's picked quest kind, which is 0-based on the
	/// client side; entries are edited in place through mItemSetAy[i] because a struct copy would
	/// not change the array.
	/// </summary>
	private struct TOneItem
	{
		public GameObject btnHelpObj, btnSpeedObj, btnFinishObj;
		public GameObject grpTimeObj;
		public UILabel lblTime, lblName, lblPoint, lblRelationHint, lblQstKindSel;
		public UIButton btnQstKindSel;
		public UISlicedSprite imgRelationStat;
		public byte nowSelQstKind;

		/// <summary>
		/// boolFlag is never read; the constructor only resets every reference to null and the kind
		/// to 0.
		/// </summary>
		public TOneItem(bool boolFlag)
		{
			btnHelpObj = null;
			btnSpeedObj = null;
			btnFinishObj = null;
			grpTimeObj = null;
			lblTime = null;
			lblName = null;
			lblPoint = null;
			lblRelationHint = null;
			lblQstKindSel = null;
			btnQstKindSel = null;
			imgRelationStat = null;
			nowSelQstKind = 0;
		}
	}

	/// <summary>
	/// Message ids are base + (charIdx-1)*10 + a random 0..4, so character 3 gets one of
	/// 36020..36024 here and one of 36025..36029 for finishing.
	/// </summary>
	private const ushort GETQST_MSG_STRID  = 36000;	//교감 퀘스트를 가져오는 메시지.
	private const ushort FINISH_MSG_STRID  = 36005;	//교감 퀘스트를 완료하는 메시지.

	/// 인덱스0은 공백임.
	private static readonly ushort[] CHAR_CARD_ID = { 0, 10001, 10101,
													  10201, 10301,
													  10401, 10601 };

	private UILabel mLblSacPoint;
	/// <summary>
	/// Filled from GData.mSelfGuildResAy[0..2] in UpdateUI.
	/// </summary>
	private UILabel[] mLblGuildResAy = new UILabel[3];

	/// <summary>
	/// Slot i belongs to character i+1; the loops below index GData.mGuildQuestAy by slot without
	/// always checking range, so that array needs at least six entries.
	/// </summary>
	private TOneItem[] mItemSetAy = new TOneItem[6];

	/// <summary>
	/// mBlockObj and mQstMsgObj are always shown and hidden together as the modal quest message
	/// panel.
	/// </summary>
	private GameObject mBlockObj, mQstMsgObj;
	private GameObject mBtnGetQstObj, mBtnCancelObj, mBtnGetRewardObj;

	private UITexture mImgCharPic;
	private UILabel mLblMsg;
	private GameObject mLblHintObj;

	/// 현재 선택된 캐릭터의 인덱스.
	private byte mNowSelCharIdx = 0;

	/// 교감 퀘스트 종류 선택 버튼 클릭할 때 보여줄 문자열 배열.
	private string[] mQstKindSelStrAy = new string[0];


	/// <summary>
	/// UpdateTime returns early for any slot whose time group is hidden, so only running quests
	/// cost work each frame.
	/// </summary>
	private void Update()
	{
		for ( int i = 0; i < mItemSetAy.Length; i++ ) {
			UpdateTime(i);
		}
	}


	/// UI를 닫음.
	private void Close()
	{
		this.Show(false);

		MonoSingleton<UI026_GuildQuest>.DestroyInst();
	}


	///	관련된 다른 UI들을 파괴.
	private void DestroyRelatedUI()
	{
		if ( MonoSingleton<UI026_GuildInfo>.IsExist )
			MonoSingleton<UI026_GuildInfo>.DestroyInst();
	}


	/// UI 갱신.
	private void UpdateUI()
	{
		for ( int i = 0; i < mItemSetAy.Length; i++ ) {
			UpdateButton(i);
			UpdateTime(i);
			UpdateRelation(i);
			UpdateQstKindSel(i);

			// UpdateTime only ever hides the time group, so it is switched back on here for a
			// running quest; since UpdateTime ran first, the label text appears from the next
			// Update.
			if ( GData.mGuildQuestAy[i].qstTime > GFunction.GetRealTimeTotalSecs() ) {
				GameObjectUtil.SetGobjActive(mItemSetAy[i].grpTimeObj, true);
			}
		}

		mLblSacPoint.text = GData.SacPoint.ToString();

		for ( int i = 0; i < mLblGuildResAy.Length; i++ ) {
			// The "#,0" format adds group separators, e.g. 12345 becomes "12,345" in an English
			// culture.
			mLblGuildResAy[i].text = GData.mSelfGuildResAy[i].ToString("#,0");
		}
	}


	/// 교감 퀘스트 관련 시간 갱신.
	private void UpdateTime(int itemIdx)
	{
		if ( !GFunction.ChkIdxInAyRange(itemIdx, GData.mGuildQuestAy) )
			return;

		if ( mItemSetAy[itemIdx].grpTimeObj == null ||
			 !mItemSetAy[itemIdx].grpTimeObj.activeSelf ||
			 mItemSetAy[itemIdx].lblTime == null ) {
			return;
		}

		// qstTime != 0 tells a quest that just expired from an empty slot, and zeroing it makes
		// the finish switch happen once; after that the hidden group makes later calls return
		// early.
		if ( GData.mGuildQuestAy[itemIdx].qstTime <= GFunction.GetRealTimeTotalSecs() ) {
			mItemSetAy[itemIdx].lblTime.text = GFunction.GetSimpleTime(0);
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].grpTimeObj, false);

			if ( GData.mGuildQuestAy[itemIdx].qstTime != 0 ) {
				GData.mGuildQuestAy[itemIdx].finishFlag = true;
				GData.mGuildQuestAy[itemIdx].qstTime = 0;

				UpdateButton(itemIdx);
			}
		} else {
			// This branch only runs when qstTime is later than now, so the difference is positive
			// before the uint cast, e.g. 1000 - 940 gives 60 seconds.
			mItemSetAy[itemIdx].lblTime.text =
				GFunction.GetSimpleTime((uint)(GData.mGuildQuestAy[itemIdx].qstTime - GFunction.GetRealTimeTotalSecs()));
		}
	}


	/// 퀘 주문, 완료, 간단히 하기, 선호도 보여주는 버튼 갱신.
	private void UpdateButton(int itemIdx)
	{
		if ( !GFunction.ChkIdxInAyRange(itemIdx, GData.mGuildQuestAy) )
			return;

		// Priority is finished, then running, then idle, so a finished quest shows only the finish
		// button even if its time were still ahead.
		if ( GData.mGuildQuestAy[itemIdx].finishFlag ) {
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnFinishObj, true);
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnSpeedObj, false);
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnHelpObj, false);
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].lblRelationHint.gameObject, false);
			mItemSetAy[itemIdx].btnQstKindSel.isEnabled = false;
		} else if ( GData.mGuildQuestAy[itemIdx].qstTime > GFunction.GetRealTimeTotalSecs() ) {
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnFinishObj, false);
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnSpeedObj, true);
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnHelpObj, false);
			GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].lblRelationHint.gameObject, false);
			mItemSetAy[itemIdx].btnQstKindSel.isEnabled = false;
		} else {
			// Idle slot: below NORMAL relation the hint replaces the help button and the kind
			// selector is hidden outright rather than disabled.
			if ( GFunction.GetCharRelationRank((byte)(itemIdx+1)) < (byte)GConst.E_RELATION_STAT.NORMAL ) {
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnFinishObj, false);
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnSpeedObj, false);
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnHelpObj, false);
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].lblRelationHint.gameObject, true);
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnQstKindSel.gameObject, false);
			} else {
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnFinishObj, false);
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnSpeedObj, false);
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].btnHelpObj, true);
				GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].lblRelationHint.gameObject, false);
				mItemSetAy[itemIdx].btnQstKindSel.isEnabled = true;
			}
		}
	}


	/// 선호도 갱신.
	private void UpdateRelation(int itemIdx)
	{
		if ( !GFunction.ChkIdxInAyRange(itemIdx, GData.mGuildQuestAy) )
			return;

		// A rank outside the picture table falls back to entry 0.
		byte stat = GFunction.GetCharRelationRank((byte)(itemIdx + 1));

		if ( GFunction.ChkIdxInAyRange(stat, GConst.RELATION_STAT_PIC_AY) ) {
			mItemSetAy[itemIdx].imgRelationStat.spriteName = GConst.RELATION_STAT_PIC_AY[stat];
		} else {
			mItemSetAy[itemIdx].imgRelationStat.spriteName = GConst.RELATION_STAT_PIC_AY[0];
		}
	}


	private void UpdateQstKindSel(int itemIdx)
	{
		if ( !GFunction.ChkIdxInAyRange(itemIdx, GData.mGuildQuestAy) )
			return;

		// GData stores the kind 1-based; qstKind-1 is computed as int, so 0 clamps to 0 and 2
		// becomes 1.
		mItemSetAy[itemIdx].nowSelQstKind =
			((GData.mGuildQuestAy[itemIdx].qstKind-1) < 0) ? (byte)0 : (byte)(GData.mGuildQuestAy[itemIdx].qstKind - 1);

		mItemSetAy[itemIdx].lblQstKindSel.text =
			GFunction.GetExtraTime1(GFunction.GetGuildQstTimeSec(mItemSetAy[itemIdx].nowSelQstKind));
	}


	/// UI들 초기 표시.
	private void InitUI()
	{
		for ( int i = 0; i < mItemSetAy.Length; i++ ) {
			// The sixth slot takes name id 10007 instead of 10006; the other slots use 10001+i.
			if ( i == 5 ) {
				mItemSetAy[i].lblName.text = GFunction.GetCharacterName(10007);
			} else {
				mItemSetAy[i].lblName.text = GFunction.GetCharacterName((ushort)(10001 + i));
			}
		}

		GameObjectUtil.SetGobjActive(mQstMsgObj, false);
		GameObjectUtil.SetGobjActive(mBlockObj, false);

		// For example, nine cost entries give three kinds, and picker entries 0..2 each show that
		// kind's duration text.
		Array.Resize(ref mQstKindSelStrAy, GData.mGuildQstCostAy.Length / 3);	//나누기 3은 3개를 한 묶음으로 사용하기 때문임.
		for ( int i = 0; i < mQstKindSelStrAy.Length; i++ ) {
			mQstKindSelStrAy[i] = GFunction.GetExtraTime1(GFunction.GetGuildQstTimeSec(i));
		}
	}


	/// 사랑도 표시를 갱신.
	/// charIdx = 0이면 6명 모두임.
	private void UpdateLovePoint(byte charIdx)
	{
		// charIdx 0 redraws all six slots; any other value is 1-based and maps to slot charIdx-1
		// when ChkCharacterIdx accepts it.
		if ( charIdx == 0 ) {
			for ( int i = 0; i < mItemSetAy.Length; i++ ) {
				mItemSetAy[i].lblPoint.text = GData.mGuildQuestAy[i].lovePoint.ToString();
			}
		} else if ( GFunction.ChkCharacterIdx(charIdx) ) {
			mItemSetAy[charIdx-1].lblPoint.text = GData.mGuildQuestAy[charIdx-1].lovePoint.ToString();
		}
	}


	/// <summary>
	/// Returns true only if three checks pass in order: relation rank at least NORMAL, no other
	/// character's quest still running, and enough SacPoint for the slot's picked kind; isShowMsg
	/// decides whether a failing check shows its message box.
	/// </summary>
	private bool ChkCanGetGuildQuest(byte charIdx, bool isShowMsg)
	{
		if ( !GFunction.ChkCharacterIdx(charIdx) )
			return false;

		if ( GFunction.GetCharRelationRank(charIdx) < (byte)GConst.E_RELATION_STAT.NORMAL ) {
			if ( isShowMsg ) {
				GFunction.ShowMessageBox(
					string.Format(GFunction.GetCommStr((int)GConst.STR_IDX.STRID_35039), //대성당의 사제들과 일정 이상 호감도가 올라가야 합니다.
								  GFunction.GetCharacterName(GFunction.GetCharacterNpcId(charIdx)),
								  GFunction.GetRelationRankStr((byte)GConst.E_RELATION_STAT.NORMAL, true)));
			}

			return false;
		}

		// The asking character's own slot is skipped, so only another character's unexpired quest
		// blocks the request.
		for ( int i = 0; i < GData.mGuildQuestAy.Length; i++ ) {
			//완료시간이 지나지 않았다면...
			if ( i != (charIdx-1) && GData.mGuildQuestAy[i].qstTime > GFunction.GetRealTimeTotalSecs() ) {
				if ( isShowMsg ) {
					GFunction.ShowMessageBox(
						(ushort)GConst.STR_IDX.STRID_35040); //대성당의 사제가 동시에 두 건 이상 급한 일을 부탁할 수는 없습니다.
				}

				return false;
			}
		}

		// Cost is looked up with the slot's 0-based picked kind, the same value the confirm
		// message later sends as kind+1.
		if ( GData.SacPoint < GFunction.GetGuildQstCostSacPoint(mItemSetAy[charIdx-1].nowSelQstKind) ) {
			if ( isShowMsg ) {
				GFunction.ShowMessageBox(
					string.Format(GFunction.GetCommStr((int)GConst.STR_IDX.STRID_35042), //성물이 부족합니다. 성물: {0:#,0}
								  GFunction.GetGuildQstCostSacPoint(mItemSetAy[charIdx-1].nowSelQstKind)));
			}

			return false;
		}

		return true;
	}


	/// 교감 퀘스트 종류 선택.
	private void SelQstKind(int qstKind)
	{
		// Called back by the combobox with the picked row; mNowSelCharIdx was set by
		// BtnQstKindSelClick just before the picker opened.
		if ( GFunction.ChkCharacterIdx(mNowSelCharIdx) &&
			 GFunction.ChkIdxInAyRange(qstKind, mQstKindSelStrAy) ) {

			mItemSetAy[mNowSelCharIdx-1].nowSelQstKind = (byte)qstKind;
		}
	}


	/// 현재 선택된 캐릭터의 사진 로드.
	private IEnumerator LoadCharPic()
	{
		// CHAR_CARD_ID is indexed by the 1-based character index, so its entry 0 is never read.
		if ( GFunction.ChkCharacterIdx(mNowSelCharIdx) ) {
			string picstr = GCardSys.GetCardPicName(CHAR_CARD_ID[mNowSelCharIdx], 1, true);

			yield return GCardSys.SetTexture(mImgCharPic, picstr);
		}
	}


	/// 교감 퀘스트 주문시 메시지를 보여줌.
	private IEnumerator ShowGetQstMsg(byte charIdx)
	{
		LoadingEff.LoadingStart(null);

		// Set before LoadCharPic, which reads it, and left set so the confirm button knows the
		// character.
		mNowSelCharIdx = charIdx;

		yield return this.LoadCharPic();

		GameObjectUtil.SetGobjActive(mBlockObj, true);
		GameObjectUtil.SetGobjActive(mQstMsgObj, true);
		GameObjectUtil.SetGobjActive(mBtnCancelObj, true);
		GameObjectUtil.SetGobjActive(mBtnGetQstObj, true);
		GameObjectUtil.SetGobjActive(mBtnGetRewardObj, false);
		GameObjectUtil.SetGobjActive(mLblHintObj, false);

		// Next(65535) yields 0..65534 and %5 maps it to 0..4; for character 2 the id is
		// 36010..36014.
		ushort strid = (ushort)(GETQST_MSG_STRID + (charIdx-1)*10 + (GData.mRandomSeed.Next(65535) % 5)); //5개의 메시지 중 하나 선택.
		mLblMsg.text = GFunction.GetCommStr(strid) + "\n\n";
		// The cost and duration lines use the slot's current picker choice, matching what
		// BtnSureHelpClick will send.
		mLblMsg.text += GFunction.GetCommStr((int)GConst.STR_IDX.STRID_30473) +
						 GFunction.GetGuildQstCostSacPoint(mItemSetAy[charIdx-1].nowSelQstKind).ToString() + "\n";
		mLblMsg.text += GFunction.GetCommStr((int)GConst.STR_IDX.STRID_35044) +
						GFunction.GetExtraTime1(GFunction.GetGuildQstTimeSec(mItemSetAy[charIdx-1].nowSelQstKind));

		LoadingEff.LoadingEnd(null);
	}


	/// 교감 퀘스트 완료 보상을 받을 때 메시지를 보여줌.
	private IEnumerator ShowGetRewardMsg(byte charIdx)
	{
		LoadingEff.LoadingStart(null);

		mNowSelCharIdx = charIdx;

		yield return this.LoadCharPic();

		GameObjectUtil.SetGobjActive(mBlockObj, true);
		GameObjectUtil.SetGobjActive(mQstMsgObj, true);
		GameObjectUtil.SetGobjActive(mBtnCancelObj, false);
		GameObjectUtil.SetGobjActive(mBtnGetQstObj, false);
		GameObjectUtil.SetGobjActive(mBtnGetRewardObj, true);
		// Unlike the request panel, the reward panel shows the hint and only the reward button, so
		// it cannot be cancelled from here.
		GameObjectUtil.SetGobjActive(mLblHintObj, true);

		ushort strid = (ushort)(FINISH_MSG_STRID + (charIdx-1)*10 + (GData.mRandomSeed.Next(65535) % 5)); //5개의 메시지 중 하나 선택.
		mLblMsg.text = GFunction.GetCommStr(strid) + "\n\n";

		// The reward uses the kind stored in GData for the running quest, converted to 0-based,
		// not the slot's picker choice.
		byte qstkind = ((GData.mGuildQuestAy[charIdx-1].qstKind-1) < 0) ?
						(byte)0 : (byte)(GData.mGuildQuestAy[charIdx-1].qstKind - 1);
		mLblMsg.text += GFunction.GetCommStr((int)GConst.STR_IDX.STRID_35045) + //보상 사랑도: +
						GFunction.GetGuildQstRewardLovePoint(qstkind).ToString();

		LoadingEff.LoadingEnd(null);
	}


	/// 교감 퀘스트 관련 버튼.
	private void BtnQstKindSelClick(GameObject gObj)
	{
		// Button names end in "_N", with N the 1-based character index built in OnLoadComplete;
		// the name must contain '_' for element [1] to exist.
		string[] objNamePice = gObj.name.Split(new char[] { '_' });
		int charIdx;

		if ( int.TryParse(objNamePice[1], out charIdx) &&
			 GFunction.ChkCharacterIdx((byte)charIdx) ) {

			mNowSelCharIdx = (byte)charIdx;

			// The picker writes the chosen text into the slot's label and reports the row index to
			// SelQstKind.
			MonoSingleton<UI001_Combobox>.Inst.ShowStrPicker(
				mItemSetAy[charIdx-1].lblQstKindSel, new Action<int>(SelQstKind), mQstKindSelStrAy);
		}
	}


	/// 이 화면을 닫고 UI026_GuildInfo을 보여줌.
	private void BtnCloseClick()
	{
		// Close also destroys this singleton, so the info screen is shown first.
		MonoSingleton<UI026_GuildInfo>.Inst.Show(true);

		Close();
	}


	/// 메인 화면으로 돌아감.
	private void BtnMainClick()
	{
		// Going to the main screen also destroys the guild info screen, unlike the close button.
		MonoSingleton<UI001_Main>.Inst.Show(true);

		this.DestroyRelatedUI();
		Close();
	}


	/// 도와주기 버튼 클릭.
	private void BtnHelpClick(GameObject gObj)
	{
		string[] objNamePice = gObj.name.Split(new char[] { '_' });
		int charIdx;

		if ( int.TryParse(objNamePice[1], out charIdx) &&
			 GFunction.ChkCharacterIdx((byte)charIdx) &&
			 this.ChkCanGetGuildQuest((byte)charIdx, true) ) {

			// Eligibility is checked here with messages, and again at confirm time in case state
			// changed while the panel was open.
			CoroutineManager.StartCoroutineEx(this.ShowGetQstMsg((byte)charIdx));
		}
	}


	/// 도와주기 메시지가 표시된 상태에서 확인 버튼 클릭.
	private void BtnSureHelpClick()
	{
		if ( GFunction.ChkCharacterIdx(mNowSelCharIdx) &&
			 this.ChkCanGetGuildQuest(mNowSelCharIdx, true) ) {
			// Payload for message 18/5 is the character byte then the kind byte; the panel stays
			// open and mNowSelCharIdx stays set, and SetQstKindToGData needs it to be set, so it
			// must run before CloseQstMsg.
			MonoSingleton<Com_Socket>.Inst.Push<byte>(mNowSelCharIdx);

			//클라이언트는 0부터, 서버는 1부터 퀘스트 종류를 쓰므로 서버 기준에 맞춤.
			MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(mItemSetAy[mNowSelCharIdx-1].nowSelQstKind + 1));
			MonoSingleton<Com_Socket>.Inst.SendMsg(18, 5);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 5);
		}
	}


	/// 교감 퀘스트 완료 버튼 클릭.
	private void BtnFinishClick(GameObject gObj)
	{
		string[] objNamePice = gObj.name.Split(new char[] { '_' });
		int charIdx;

		if ( int.TryParse(objNamePice[1], out charIdx) &&
			 GFunction.ChkCharacterIdx((byte)charIdx) ) {

			CoroutineManager.StartCoroutineEx(this.ShowGetRewardMsg((byte)charIdx));
		}
	}


	/// 교감 퀘스트 완료 버튼 메시지가 표시된 상태에서 확인 버튼 클릭.
	private void BtnSureFinishClick()
	{
		// Message 18/6 carries only the character index, with no further client-side check.
		if ( GFunction.ChkCharacterIdx(mNowSelCharIdx) ) {
			MonoSingleton<Com_Socket>.Inst.Push<byte>(mNowSelCharIdx);
			MonoSingleton<Com_Socket>.Inst.SendMsg(18, 6);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 6);
		}
	}


	/// 취소 버튼 클릭.
	private void BtnCancelClick()
	{
		CloseQstMsg();
	}


	/// 간단히 하기 버튼 클릭.
	private void BtnSpeedClick(GameObject gObj)
	{
		string[] objNamePice = gObj.name.Split(new char[] { '_' });
		int charIdx;
		int price = 0;
		int itemCode = 0;

		if ( int.TryParse(objNamePice[1], out charIdx) &&
			 GFunction.ChkCharacterIdx((byte)charIdx) ) {

			mNowSelCharIdx = (byte)charIdx;

			// Uses the GData kind, 1-based: kind 2 costs mGemPriceAy[6] with item code 21, and any
			// kind other than 1..3 leaves price and code at 0.
			switch ( GData.mGuildQuestAy[charIdx-1].qstKind ) {
				case 1: price = GData.mGemPriceAy[4]; itemCode = 19; break;
				case 2: price = GData.mGemPriceAy[6]; itemCode = 21; break;
				case 3: price = GData.mGemPriceAy[7]; itemCode = 22; break;
			}

			// The message box hands price, itemCode and 0 back to BtnSureSpeedClick as its three
			// ints when confirmed.
			GFunction.ShowMessageBox(
				string.Format(GFunction.GetCommStr((int)GConst.STR_IDX.STRID_35070), price),
				new Action<int, int, int>(BtnSureSpeedClick), price, itemCode, 0);
		}
	}


	/// 간단히 하기 버튼 확인 후 처리.
	private void BtnSureSpeedClick(int gemPrice, int itemCode, int unUseVal3)
	{
		// Gems are checked only on confirm, so the balance is read at the moment of sending.
		if ( GData.mRoleData.Gem < gemPrice ) {
			GFunction.ShowMessageBox((ushort)GConst.STR_IDX.NEED_MORE_GEMSTONE);
			return;
		}

		// Payload order for message 14/14 is item code as ushort, price as uint, then the
		// character byte.
		MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)itemCode);
		MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)gemPrice);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mNowSelCharIdx);
		MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 14);

		// The speed flow uses no message panel, so the selection is cleared here instead of in
		// CloseQstMsg.
		mNowSelCharIdx = 0;
	}


	/// Init
	protected override void OnLoadComplete()
	{
		AddBtnEvent(this.ResName + "/btnClose", "BtnCloseClick");
		AddBtnEvent(this.ResName + "/btnMain", "BtnMainClick");

		mLblSacPoint = ComponentUtil.GetComponent<UILabel>(this.ResName + "/grpInfo/lblSacPoint");

		string panName;

		//퀘스트 항목 설정.
		for ( int i = 0; i < mItemSetAy.Length; i++ ) {
			// Slots live under grp1..grp6, and their buttons carry the "_N" suffix that the click
			// handlers parse back into a character index.
			panName = this.ResName + "/panList/grp" + (i+1).ToString();
			// Resets the entry before its fields are filled one by one below.
			mItemSetAy[i] = new TOneItem(true);

			mItemSetAy[i].btnFinishObj = GameObject.Find(panName + "/btnFinish_" + (i+1).ToString());
			AddBtnEvent(mItemSetAy[i].btnFinishObj, "BtnFinishClick");

			mItemSetAy[i].btnHelpObj = GameObject.Find(panName + "/btnHelp_" + (i+1).ToString());
			AddBtnEvent(mItemSetAy[i].btnHelpObj, "BtnHelpClick");

			mItemSetAy[i].btnSpeedObj = GameObject.Find(panName + "/btnSpeed_" + (i+1).ToString());
			AddBtnEvent(mItemSetAy[i].btnSpeedObj, "BtnSpeedClick");

			mItemSetAy[i].btnQstKindSel = ComponentUtil.GetComponent<UIButton>(panName + "/btnKindSel_" + (i+1).ToString());
			// The selector is kept as a UIButton for isEnabled and is wired by path for its click.
			AddBtnEvent(panName + "/btnKindSel_" + (i+1).ToString(), "BtnQstKindSelClick");

			mItemSetAy[i].grpTimeObj = GameObject.Find(panName + "/grpTime");
			mItemSetAy[i].lblTime = ComponentUtil.GetComponent<UILabel>(panName + "/grpTime/lblTime");

			mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(panName + "/lblName");
			mItemSetAy[i].lblPoint = ComponentUtil.GetComponent<UILabel>(panName + "/lblPoint");
			mItemSetAy[i].lblRelationHint = ComponentUtil.GetComponent<UILabel>(panName + "/lblRelationHint");
			mItemSetAy[i].lblQstKindSel = ComponentUtil.GetComponent<UILabel>(panName + "/btnKindSel_" + (i+1).ToString() + "/lblKindSel");
			mItemSetAy[i].imgRelationStat = ComponentUtil.GetComponent<UISlicedSprite>(panName + "/imgLoveStat");
		}

		//길드 자원 설정.
		panName = this.ResName + "/grpInfo/grpCrystal";
		for ( int i = 0; i < mLblGuildResAy.Length; i++ ) {
			mLblGuildResAy[i] = ComponentUtil.GetComponent<UILabel>(panName + "/lblResNum" + (i+1).ToString());
		}

		mBlockObj = GameObject.Find(this.ResName + "/panBlock");
		mQstMsgObj = GameObject.Find(this.ResName + "/grpQstMsg");
		mBtnGetQstObj = GameObject.Find(this.ResName + "/grpQstMsg/panMsg/btnGetQuest");
		AddBtnEvent(mBtnGetQstObj, "BtnSureHelpClick");
		mBtnCancelObj = GameObject.Find(this.ResName + "/grpQstMsg/panMsg/btnCancel");
		AddBtnEvent(mBtnCancelObj, "BtnCancelClick");
		mBtnGetRewardObj = GameObject.Find(this.ResName + "/grpQstMsg/panMsg/btnGetReward");
		AddBtnEvent(mBtnGetRewardObj, "BtnSureFinishClick");

		mImgCharPic = ComponentUtil.GetComponent<UITexture>(this.ResName + "/grpQstMsg/imgCharPic");
		mLblMsg = ComponentUtil.GetComponent<UILabel>(this.ResName + "/grpQstMsg/panMsg/lblMsg");
		mLblHintObj = GameObject.Find(this.ResName + "/grpQstMsg/panMsg/lblHint");

		//UI 초기화.
		this.InitUI();
	}


	/// 화면이 보일 때 표시를 갱신.
	protected override void OnShow(bool isShow)
	{
		// Hiding changes nothing; each show redraws buttons, timers, relation sprites, kind labels
		// and all love points.
		if ( isShow ) {
			this.UpdateUI();
			UpdateLovePoint(0);
		}
	}


	/// <summary>
	/// Only sends message 18/7 and starts waiting for the reply; it does not show the screen
	/// itself.
	/// </summary>
	public static void OpenGuildQuest()
	{
		MonoSingleton<Com_Socket>.Inst.SendMsg(18, 7);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 7);
	}


	/// 사랑도 표시를 갱신.
	/// charIdx = 0이면 6명 모두임.
	public void RefreshLovePoint(byte charIdx)
	{
		this.UpdateLovePoint(charIdx);
	}


	public void RefreshUI()
	{
		// Redraws first, then calls GData.ChkAddGuildRes.
		this.UpdateUI();
		GData.ChkAddGuildRes();
	}


	public void CloseQstMsg()
	{
		// Clearing the selection ends both the request and reward flows; the next help or finish
		// click sets it again.
		mNowSelCharIdx = 0;

		GameObjectUtil.SetGobjActive(mBlockObj, false);
		GameObjectUtil.SetGobjActive(mQstMsgObj, false);
	}


	public void SetQstKindToGData()
	{
		if ( GFunction.ChkCharacterIdx(mNowSelCharIdx) ) {
			// Converts back to the 1-based GData form, so picker row 0 is stored as qstKind 1; it
			// does nothing when no character is selected.
			GData.mGuildQuestAy[mNowSelCharIdx-1].qstKind = (byte)(mItemSetAy[mNowSelCharIdx-1].nowSelQstKind + 1);
		}
	}

}
