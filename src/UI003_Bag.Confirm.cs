public partial class UI003_Bag : UISingleton <UI003_Bag> {
	
	/// <summary>
	/// Runs the confirm action for the current mUIState. Selections are 1-based indices into
	/// mSortData, with 0 meaning no pick, so each entry is read as mSortData[i - 1]. Depending on
	/// the state, it shows a confirm box whose callback sends the request (DoSendGift, DoRecycle,
	/// DoUpdate, DoEvo), sends a socket message directly, or copies a picked card back into a
	/// working field and returns to the parent state.
	/// </summary>
	void B_Ok () {
		byte bag_idx = 0;
		byte idx = 0;
		ushort list_idx = 0;
		string str = string.Empty;
		switch (mUIState) {
		case 0:
			break;
		case 1:
			break;
		case 2: // 結晶送人
			// Exactly one card must be selected. For example, list_idx 3 reads the third sorted
			// entry, whose card name fills the message template.
			if (mSelectCardIdxList.Count != 1)
				return;
			
			list_idx = mSelectCardIdxList [0];
			if (list_idx <= 0)
				return;
			
			str = GFunction.GetCommStr (30070);
			
			str = string.Format (str, GCardSys.GetCardName (mSortData [list_idx - 1].Card.cardId));
			// Nothing is sent here; the gift goes out only if the user confirms and DoSendGift
			// runs.
			GFunction.ShowMessageBox (str, DoSendGift);
			break;
		case 3: // 結晶分解
			if (mSelectCardIdxList.Count <= 0)
				return;
			
			// Only indices in 1..mSortData.Count are counted, and any others are skipped. For
			// example, the list {2, 0, 99} with 5 sorted entries gives count 1, and a count of 0
			// aborts before any box is shown.
			int count = 0;
			bool yellow = false;
			for (int i = 0; i < mSelectCardIdxList.Count; i ++) {
				list_idx = mSelectCardIdxList [i];
				if (list_idx <= 0)
					continue;
				
				if (list_idx > mSortData.Count)
					continue;
				
				count ++;
				var temp = this.mSortData [list_idx - 1];
				// A card with rarity 3 or higher sets yellow, which appends an extra coloured
				// warning to the message.
				if (GCardSys.GetCardRarity (temp.Card.cardId) >= 3)
					yellow = true;
			}
			
			if (count <= 0)
				return;

			// The argument order must match the placeholders in text 30071: total price, card
			// count, then a name and amount for fragment type 1 and then for fragment type 2.
			str = string.Format (GFunction.GetCommStr (30071), GetTotalSellPrice (), count,
				GFunction.GetFragmentName (1), GetTotalSellFragment (1),
			    GFunction.GetFragmentName (2), GetTotalSellFragment (2));

			if (yellow)
				str += "[FF8086]" + GFunction.GetCommStr (30072) + "[-]";

			// The cards are handed to the shop box before ShowMessage; DoRecycle runs only on
			// confirm.
			SetSellCardToMsgBox ();
			MonoSingleton <UI_ShopMsgBox>.Inst.ShowMessage (
				GFunction.GetCommStr (30148),
				str, (int)GetTotalSellPrice (), DoRecycle);
			break;
		case 4: // 子塔(卡片裝備)
			// There are three paths. With one card selected, it is equipped into slot mEqCardIdx.
			// With none selected and mNowEqCardIdx nonzero, ChangeEqCard runs. Otherwise, the card
			// in slot mEqCardIdx is removed to a free bag position.
			if (mSelectCardIdxList.Count == 1) { // 可以裝備
				list_idx = mSelectCardIdxList [0];

				if (list_idx == 0)
					return;

				bag_idx = mSortData [list_idx - 1].BagIdx;
				idx = mSortData [list_idx - 1].Idx;

				// A duplicate is rejected before the cost check and before anything is sent.
				if (CheckSameNpc(this.mSortData [list_idx- 1].Card.cardId))
				{				                              
					GFunction.ShowMessageBox(20052);
					return;
				}

				// An entry with no bag position does not send message 5,1 and goes through
				// ChangeEqCard instead.
				if (bag_idx == 0 || idx == 0) { // 空位
					ChangeEqCard ();
				} else {
					// The selection's total cost must not exceed MaxCost for the player's level,
					// otherwise the step aborts with a message.
					ushort total_cost = GetSelectCardCost ();
					TLvUpData data = GFunction.GetLvUpData( GData.mRoleData.LV );
					if ( total_cost > data.MaxCost ) {
						MonoSingleton <UI_MsgBox1Btn>.Inst.ShowMessage (GFunction.GetCommStr (20118));
						return;
					}
					// Message 5,1 carries bag index, position in bag, target slot and card id, in
					// that order. Bag arrays are 1-based here, hence RoleBagAy[bag_idx -
					// 1].CardDataAy[idx - 1]. StartWaitServer is called with the same ids right
					// after the send.
					MonoSingleton <Com_Socket>.Inst.Push ((byte) bag_idx);
					MonoSingleton <Com_Socket>.Inst.Push ((byte) idx);
					MonoSingleton <Com_Socket>.Inst.Push ((byte) this.mEqCardIdx);
					MonoSingleton <Com_Socket>.Inst.Push ((ushort) GData.mRoleBagData.RoleBagAy [bag_idx - 1].CardDataAy [idx - 1].cardId);
					MonoSingleton <Com_Socket>.Inst.SendMsg (5, 1);
					MonoSingleton <GWaitSvrMgr>.Inst.StartWaitServer (5, 1);

					GFunction.ChkNewbieProcess();
					// Records the request kind, the same number as the message sub-id, together
					// with the bag position just sent.
					mIsSend = 1;
					mNewbieBagIdx = bag_idx;
					mNewbieCardIdx = idx;
				}
			} else if (mNowEqCardIdx != 0) {
				ChangeEqCard ();
			} else {
				// If slot mEqCardIdx holds no card (cardId 0), there is nothing to remove, so
				// ChangeEqCard handles it.
				if (GData.mRoleEqCardData.CardDataAy [mEqCardIdx - 1].cardId == 0) {
					ChangeEqCard ();
					return;
				}

				// Removing a card needs a free bag position; a zero in either out value is treated
				// as a full bag.
				GFunction.GetBagEmptyPos (out bag_idx, out idx);
				if (bag_idx == 0 || idx == 0) {
					GFunction.ShowMessageBox (GFunction.GetCommStr (10010), GFunction.GetCommStr (30194));
					return;
				}

				// Slot 6 is refused here before anything is sent.
				if (mEqCardIdx == 6) {
					GFunction.ShowMessageBox (20054);
					return;
				}
				
				// Message 5,2 uses a different order from 5,1: source slot and card id first, then
				// destination bag index and position.
				MonoSingleton <Com_Socket>.Inst.Push ((byte) this.mEqCardIdx);
				MonoSingleton <Com_Socket>.Inst.Push ((ushort) GData.mRoleEqCardData.CardDataAy [mEqCardIdx - 1].cardId);
				MonoSingleton <Com_Socket>.Inst.Push ((byte) bag_idx);
				MonoSingleton <Com_Socket>.Inst.Push ((byte) idx);
				MonoSingleton <Com_Socket>.Inst.SendMsg (5, 2);
				MonoSingleton <GWaitSvrMgr>.Inst.StartWaitServer (5, 2);
			}
			break;
		case 5: // 實作-升級
			// The checks run in this order: a main card is picked (ListIdx 0 means none), at least
			// one material is picked, Coin covers mMoney, and the main card is not at full level.
			// The first failure shows its message and returns.
			if (mSelectMainCard.ListIdx == 0) {
				MonoSingleton <UI_MsgBox1Btn>.Inst.ShowMessage (GFunction.GetCommStr (20055));
				return;
			}
			if (mSelectCardList.Count == 0) {
				MonoSingleton <UI_MsgBox1Btn>.Inst.ShowMessage (GFunction.GetCommStr (20056));
				return;
			}
			if (mMoney > GData.mRoleData.Coin) {
				MonoSingleton <UI_MsgBox1Btn>.Inst.ShowMessage (GFunction.GetCommStr (31));
				return;
			}
			// 升級
			if (GCardSys.CheckCardLvIsFull(mSelectMainCard.Card)) {
				// For a full-level main card, rank 5 uses a template with only the name; other
				// ranks also pass the rank.
				if(mSelectMainCard.Card.rank == 5){
					MonoSingleton <UI_MsgBox1Btn>.Inst.ShowMessage (
						string.Format(GFunction.GetCommStr(20151) 
                             ,GCardSys.GetCardName(mSelectMainCard.Card.cardId)));
				}else{
					MonoSingleton <UI_MsgBox1Btn>.Inst.ShowMessage (
						string.Format(GFunction.GetCommStr(20107) 
                             ,GCardSys.GetCardName(mSelectMainCard.Card.cardId)
                             ,mSelectMainCard.Card.rank));
				}
				return;
			}

			// The warning is appended before string.Format, so the appended text is formatted too;
			// mMoney fills the template's first placeholder.
			str = GFunction.GetCommStr (20087);
			
			// 黃卡
			yellow = false;
			// The loop stops at the first material with rarity 3 or higher; one such card is
			// enough for the warning.
			for (int i = 0; i < mSelectCardList.Count; i++)
			{
				var bagcard = mSelectCardList [i];
				if (GCardSys.GetCardRarity (bagcard.Card.cardId) >= 3)
				{
					yellow = true;
					break;
				}
			}

			if (yellow)
				str += "[FF8086]" + GFunction.GetCommStr (20121) + "[-]";
			
			str = string.Format (str, mMoney);
			
			MonoSingleton <UI_MsgBox2Btn>.Inst.ShowMessage (str, DoUpdate);
			break;
		case 6: // 實作-升級選擇主卡
			// The first entry of mSelectCardIdxList1 becomes the main card, with its position
			// fields and card copied from mSortData. An empty list keeps the earlier main card.
			if (mSelectCardIdxList1.Count > 0)
			{
				byte eqPos = 0;
				bag_idx = this.mSortData [mSelectCardIdxList1[0] - 1].BagIdx;
				idx = this.mSortData [mSelectCardIdxList1[0] - 1].Idx;
				eqPos = this.mSortData [mSelectCardIdxList1[0] - 1].EqPos;
				
				this.mSelectMainCard.EqPos = eqPos;
				this.mSelectMainCard.BagIdx = bag_idx;
				this.mSelectMainCard.Idx = idx;
				this.mSelectMainCard.ListIdx = mSelectCardIdxList1[0];
				this.mSelectMainCard.Card = this.mSortData [mSelectCardIdxList1[0] - 1].Card;
			}

			this.mUIState = 5;
			SetShowPanel (this.mUIState);
			// Dropping the last back entry pairs with the Add made when B_SelectMain or
			// B_SelectEated opened this picker.
			this.mBackUiList.RemoveAt (this.mBackUiList.Count - 1);

			SetUpdate ();

            GFunction.ChkNewbieProcess();
			GFunction.ChkNewbie();
			break;
		case 7: //實作-升級-選擇素材卡
			// mSelectCardList is rebuilt from the current selection each time. Each entry gets
			// BagIdx, Idx, ListIdx and Card, while EqPos keeps whatever the (true) constructor
			// gave it.
			TCardmSortData card_data2 = new TCardmSortData(true);
			// 清空-素材
			this.mSelectCardList.Clear ();
			// 存素材
			for (int i = 0; i < mSelectCardIdxList.Count; i++)
			{
				bag_idx = this.mSortData [mSelectCardIdxList[i] - 1].BagIdx;
				idx = this.mSortData [mSelectCardIdxList[i] - 1].Idx;
				
				card_data2.BagIdx = bag_idx;
				card_data2.Idx = idx;
				card_data2.ListIdx = mSelectCardIdxList[i];
				
				card_data2.Card = this.mSortData [mSelectCardIdxList[i] - 1].Card;
				this.mSelectCardList.Add (card_data2);
			}
			
			this.mUIState = 5;
			SetShowPanel (this.mUIState);
			this.mBackUiList.RemoveAt (this.mBackUiList.Count - 1);

			SetUpdate ();

			GFunction.ChkNewbieProcess();
			GFunction.ChkNewbie();
			break;
		case 8:
		// States 8 and 17 share the same validation; mUIState only changes the templates used and
		// whether the rank warning is added.
		case 17:// 實作-超越進化(17->8)
			if (mEvoMainCard.Card.cardId == 0) {
				GFunction.ShowMessageBox (20055);
				return;
			}

			if (mEvoEatedCard.Card.cardId == 0) {
				GFunction.ShowMessageBox (20056);
				return;
			}

			if (mMoney > GData.mRoleData.Coin) {
				GFunction.ShowMessageBox (31);
				return;
			}

			// The protected path applies only when the box is ticked and GetSucRate is below 100.
			// A Shield is tried first, then gems against mGemPriceAy[0]; with neither, no confirm
			// is shown. DoEvo repeats this order, so the two must stay in step.
			if (mCkbUseNonBomb.isChecked && GetSucRate () < 100) {
				if (GData.mRoleData.Shield > 0) { // 有免爆符
					if(mUIState == 8) {
						str = GFunction.GetCommStr (20089);
					}else{
						str = GFunction.GetCommStr (30367);
					}
					str = string.Format (str, mMoney);
					
					// Only in state 8, extra text is added when the eaten card's rank is higher
					// than the main card's.
					if (mUIState == 8 
					    && this.mEvoEatedCard.Card.rank > this.mEvoMainCard.Card.rank)
						str += GFunction.GetCommStr (20119);
					
					MonoSingleton <UI_MsgBox2Btn>.Inst.ShowMessage (str, DoEvo);
				} else if (GData.mRoleData.Gem >= GData.mGemPriceAy [0]) { // 沒有免爆符有足夠寶石數
					if(mUIState == 8) {
						str = GFunction.GetCommStr (20090);
					}else{
						str = GFunction.GetCommStr (30368);
					}
					str = string.Format (str, GData.mGemPriceAy [0], mMoney);
					
					if (mUIState == 8
					    && this.mEvoEatedCard.Card.rank > this.mEvoMainCard.Card.rank)
						str += GFunction.GetCommStr (20119);
					
					MonoSingleton <UI_MsgBox2Btn>.Inst.ShowMessage (str, DoEvo);
				} else {
					GFunction.ShowMessageBox (20059);
				}
			} else {
				if ( mUIState == 8 ) {
					// In state 8, mEvolutionFail of 10 or more switches to a different template;
					// both templates take mMoney.
					if ( GData.mEvolutionFail >= 10 ) {
						str = string.Format (GFunction.GetCommStr (10150), mMoney);
					} else {
						str = string.Format (GFunction.GetCommStr (20088), mMoney);
					}
					
					if (this.mEvoEatedCard.Card.rank > this.mEvoMainCard.Card.rank)
						str += GFunction.GetCommStr (20119);
				} else {
					str = string.Format (GFunction.GetCommStr (30366), mMoney);
				}
				
				MonoSingleton <UI_MsgBox2Btn>.Inst.ShowMessage (str, DoEvo);
			}
			break;
		case 9:
		case 18:// 實作-超越進化-選擇主卡(18->9)
			// After copying the main card, the material picks are cleared. This matters because
			// the state 10 and 19 checks in CheckCardIsOk compare candidates against mEvoMainCard,
			// so material chosen for an older main card is dropped.
			if (mSelectCardIdxList1.Count > 0)
			{
				byte eqPos = 0;
				bag_idx = this.mSortData [mSelectCardIdxList1[0] - 1].BagIdx;
				idx = this.mSortData [mSelectCardIdxList1[0] - 1].Idx;
				eqPos = this.mSortData [mSelectCardIdxList1[0] - 1].EqPos;
				
				this.mEvoMainCard.EqPos = eqPos;
				this.mEvoMainCard.BagIdx = bag_idx;
				this.mEvoMainCard.Idx = idx;
				this.mEvoMainCard.ListIdx = mSelectCardIdxList1[0];
				this.mEvoMainCard.Card = this.mSortData [mSelectCardIdxList1[0] - 1].Card;
			}
			this.mSelectCardIdxList.Clear ();

			// 清空-吃掉
			this.mEvoEatedCard = new TCardmSortData (true);
		
			// Subtracting 1 returns 9 to 8 and 18 to 17, undoing the +1 in B_SelectMain.
			this.mUIState -= 1;
			SetShowPanel (this.mUIState);
			this.mBackUiList.RemoveAt (this.mBackUiList.Count - 1);

			SetEvolution ();
			break;
		case 10:
		case 19:// 實作-超越進化-選擇吃掉卡
			if (mSelectCardIdxList.Count > 0)
			{
				byte eqPos = 0;
				bag_idx = this.mSortData [mSelectCardIdxList[0] - 1].BagIdx;
				idx = this.mSortData [mSelectCardIdxList[0] - 1].Idx;
				eqPos = this.mSortData [mSelectCardIdxList[0] - 1].EqPos;
				
				this.mEvoEatedCard.EqPos = eqPos;
				this.mEvoEatedCard.BagIdx = bag_idx;
				this.mEvoEatedCard.Idx = idx;
				this.mEvoEatedCard.ListIdx = mSelectCardIdxList[0];
				this.mEvoEatedCard.Card = this.mSortData [mSelectCardIdxList[0] - 1].Card;
			}
			
			// Subtracting 2 returns 10 to 8 and 19 to 17, undoing the +2 in B_SelectEated.
			this.mUIState -= 2;
			SetShowPanel (this.mUIState);
			this.mBackUiList.RemoveAt (this.mBackUiList.Count - 1);
	
			SetEvolution ();
			break;
		case 11: // 實作-裝備卡片
			if (mSelectCardIdxList.Count != 1)
				return;
			
			list_idx = mSelectCardIdxList [0];
			if (list_idx <= 0)
				return;
			
			// Message 2,4 carries bag index, then position, then card id. A card with BagIdx 0
			// sends EqPos + 1 as its position, since EqPos is 0-based; bag cards send Idx.
			MonoSingleton <Com_Socket>.Inst.Push ((byte) mSortData [list_idx - 1].BagIdx);
			if (mSortData [list_idx - 1].BagIdx == 0) {
				MonoSingleton <Com_Socket>.Inst.Push ((byte) (mSortData [list_idx - 1].EqPos + 1));
			} else {
				MonoSingleton <Com_Socket>.Inst.Push ((byte) mSortData [list_idx - 1].Idx);
			}
			MonoSingleton <Com_Socket>.Inst.Push ((ushort) mSortData [list_idx - 1].Card.cardId);
			MonoSingleton<Com_Socket>.Inst.SendMsg (2, 4);
			
			// The local role data is updated right after the send, without waiting for a reply,
			// and then the view goes back.
			GData.mRoleData.HeadTexID = mSortData [list_idx - 1].Card.cardId;
			GData.mRoleData.HeadTexLV = mSortData [list_idx - 1].Card.rank;
			
			B_Back ();
			break;
		case 12: // 實作-結晶修改
			break;
		case 13: // 實作-裝備經驗卡
		case 14: // 實作-支援武器
		case 15: // 實作-支援防具
		case 16: // 實作-支援飾品
		{
			// States 13 to 16 map to 0 to 3, which is sent as the first byte of message 16,36.
			var temp = (byte) 0;
			switch (mUIState)
			{
			case 13:
				temp = 0;
				break;
			case 14:
				temp = 1;
				break;
			case 15:
				temp = 2;
				break;
			case 16:
				temp = 3;
				break;
			}

			// The card comes from mLastClickCardIdx, not from mSelectCardIdxList, and uses the
			// same position encoding as state 11.
			if (mLastClickCardIdx != 0)
			{
				list_idx = mLastClickCardIdx;
				MonoSingleton <Com_Socket>.Inst.Push ((byte) temp);
				MonoSingleton <Com_Socket>.Inst.Push ((byte) mSortData [list_idx - 1].BagIdx);
				if (mSortData [list_idx - 1].BagIdx == 0) {
					MonoSingleton <Com_Socket>.Inst.Push ((byte) (mSortData [list_idx - 1].EqPos + 1));
				} else {
					MonoSingleton <Com_Socket>.Inst.Push ((byte) mSortData [list_idx - 1].Idx);
				}
				MonoSingleton <Com_Socket>.Inst.Push ((ushort) mSortData [list_idx - 1].Card.cardId);
				MonoSingleton <Com_Socket>.Inst.SendMsg (16, 36);
				MonoSingleton <GWaitSvrMgr>.Inst.StartWaitServer(16, 36);
			}
			else
			{
				// With no clicked card, type 0 is refused; types 1 to 3 send the same message with
				// zero bag, position and card id.
				if (temp == 0)
				{
					GFunction.ShowMessageBox(20054);
					return;
				}
				MonoSingleton <Com_Socket>.Inst.Push ((byte) temp);
				MonoSingleton <Com_Socket>.Inst.Push ((byte) 0);
				MonoSingleton <Com_Socket>.Inst.Push ((byte) 0);
				MonoSingleton <Com_Socket>.Inst.Push ((byte) 0);
				MonoSingleton <Com_Socket>.Inst.Push ((ushort) 0);
				MonoSingleton <Com_Socket>.Inst.SendMsg (16, 36);
				MonoSingleton <GWaitSvrMgr>.Inst.StartWaitServer(16, 36);
			}
			break;
		}
		case 20:
			// 邀請好友布置隊伍
			if (mSelectCardIdxList.Count == 1) { // 可以裝備
				list_idx = mSelectCardIdxList [0];
				
				if (list_idx == 0)
					return;

				// A card with no bag position opens UI003_CardSupport instead of sending anything.
				if(mSortData[list_idx - 1].BagIdx == 0 || mSortData[list_idx - 1].Idx == 0)
				{
					MonoSingleton<UI003_CardSupport>.Inst.Show(true);
					this.Show (false);
					return;
				}

				MonoSingleton <Com_Socket>.Inst.Push ((byte) mSortData [list_idx - 1].BagIdx);
				MonoSingleton <Com_Socket>.Inst.Push ((byte) mSortData [list_idx - 1].Idx);
				// The target slot is UI003_CardSupport's NowEqPos rather than mEqCardIdx.
				MonoSingleton <Com_Socket>.Inst.Push ((byte) MonoSingleton<UI003_CardSupport>.Inst.NowEqPos);
				MonoSingleton <Com_Socket>.Inst.Push ((ushort) mSortData [list_idx - 1].Card.cardId);
				MonoSingleton <Com_Socket>.Inst.SendMsg (5, 1);
				MonoSingleton <GWaitSvrMgr>.Inst.StartWaitServer(5, 1);
			} else {
				// 支援卡片
				if (mNowSupCardIdx == 0) {
					// Subtracting 20 turns NowEqPos into a supportCardAy index; for example, 22
					// gives index 2. Because of the ushort cast, values below 20 wrap to large
					// numbers before the range check.
					list_idx = (ushort) (MonoSingleton<UI003_CardSupport>.Inst.NowEqPos - 20);
					if (GFunction.ChkIdxInAyRange<TBagCardData> (list_idx, GData.mRoleEqSupportData.supportCardAy)
					    && GData.mRoleEqSupportData.supportCardAy [list_idx].cardId != 0) {
						GFunction.GetBagEmptyPos (out bag_idx, out idx);
						if (bag_idx == 0 || idx == 0) {
							GFunction.ShowMessageBox (GFunction.GetCommStr (10010), GFunction.GetCommStr (30194));
							return;
						}
						
						// This uses the same 5,2 layout as the slot removal in state 4, with
						// NowEqPos as the source slot.
						MonoSingleton <Com_Socket>.Inst.Push ((byte) MonoSingleton<UI003_CardSupport>.Inst.NowEqPos);
						MonoSingleton <Com_Socket>.Inst.Push ((ushort) GData.mRoleEqSupportData.supportCardAy [list_idx].cardId);
						MonoSingleton <Com_Socket>.Inst.Push ((byte) bag_idx);
						MonoSingleton <Com_Socket>.Inst.Push ((byte) idx);
						MonoSingleton <Com_Socket>.Inst.SendMsg (5, 2);
						MonoSingleton <GWaitSvrMgr>.Inst.StartWaitServer(5, 2);
						return;
					}
				}
					
				// Every path that sends nothing ends by returning to UI003_CardSupport.
				MonoSingleton <UI003_CardSupport>.Inst.Show(true);
				this.Show (false);
			}
			break;
		}
	}
	
	/// <summary>
	/// This is the confirm callback for state 5. A main card with BagIdx 0 gets Idx = EqPos + 1,
	/// and this is written into mSelectMainCard itself. The payload is the main card's bag,
	/// position and id, then one such triple per material; the material count is implied by the
	/// message length.
	/// </summary>
	void DoUpdate () {
		if (mSelectMainCard.BagIdx == 0)
		{
			mSelectMainCard.Idx = (byte)(mSelectMainCard.EqPos + 1);
		}
		// 主卡
		MonoSingleton <Com_Socket>.Inst.Push ((byte) mSelectMainCard.BagIdx);
		MonoSingleton <Com_Socket>.Inst.Push ((byte) mSelectMainCard.Idx);
		MonoSingleton <Com_Socket>.Inst.Push ((ushort) mSelectMainCard.Card.cardId);
		
		// 素材
		for (int i = 0; i < mSelectCardList.Count; i++)
		{
			MonoSingleton <Com_Socket>.Inst.Push ((byte) mSelectCardList [i].BagIdx);
			MonoSingleton <Com_Socket>.Inst.Push ((byte) mSelectCardList [i].Idx);
			MonoSingleton <Com_Socket>.Inst.Push ((ushort) mSelectCardList [i].Card.cardId);
		}
		
		MonoSingleton <Com_Socket>.Inst.SendMsg (5, 20);
		MonoSingleton <GWaitSvrMgr>.Inst.StartWaitServer(5, 20);
		// mIsSend is set to 20, matching the sub-id of message 5,20.
		mIsSend = 20;
	}
	
	/// <summary>
	/// The shield and gem checks from B_Ok are run again here at confirm time instead of reusing
	/// B_Ok's result. SendEvoOKMsg1 is the Shield path, SendEvoOKMsg2 the gem path, and
	/// SendEvoOKMsg the unprotected path.
	/// </summary>
	void DoEvo () {
		if (mCkbUseNonBomb.isChecked && GetSucRate () < 100) {
			if (GData.mRoleData.Shield > 0) { // 有免爆符
				SendEvoOKMsg1();
			} else if (GData.mRoleData.Gem >= GData.mGemPriceAy [0]) { // 沒有免爆符有足夠寶石數
				SendEvoOKMsg2();
			} else {
				MonoSingleton <UI_MsgBox1Btn>.Inst.ShowMessage (GFunction.GetCommStr (20059));
			}
		} else {
			SendEvoOKMsg();
		}
	}
	
	/// <summary>
	/// Opens the main-card picker: state 5 goes to 6, and 8 or 17 go up by 1, pushing the back
	/// entry that the confirm later removes. SetBagCards runs before the search so that the
	/// previous main card is found by cardSNum in the refreshed mSortData and highlighted at its
	/// 1-based index i + 1.
	/// </summary>
	void B_SelectMain () {
		// 新手引導
		GFunction.ChkNewbieProcess();
		GFunction.ChkNewbie();
		
		if (mUIState == 5) { // 升級
			this.mUIState = 6;
			this.mBackUiList.Add (EUi.CardUpdate);
			SetShowPanel (this.mUIState);
			SetBagCards ();
			
			if (mSelectMainCard.Card.cardId != 0) {
				for (int i = 0; i < mSortData.Count; i++) {
					TCardmSortData card_data = this.mSortData [i];
					if (card_data.Card.cardSNum == mSelectMainCard.Card.cardSNum) {
						this.mLastClickCardIdx1 = (ushort)(i + 1);
						SetNormalInfo (this.mLastClickCardIdx1);
						break;
					}
				}
			}
		} else if (mUIState == 8 || mUIState == 17) { // 進化 -> 選擇主卡
			this.mUIState += 1;
			this.mBackUiList.Add (EUi.CardEvo);
			SetShowPanel (this.mUIState);
			SetBagCards ();
			
			if (mEvoMainCard.Card.cardId != 0) {
				for (int i = 0; i < mSortData.Count; i++) {
					TCardmSortData card_data = this.mSortData [i];
					if (card_data.Card.cardSNum == mEvoMainCard.Card.cardSNum) {
						this.mLastClickCardIdx1 = (ushort)(i + 1);
						SetNormalInfo (this.mLastClickCardIdx1);
						break;
					}
				}
			}
		}
		
		SetCardBeSelected ();
	}
	
	/// <summary>
	/// Opens the material picker: state 5 goes to 7, and mSelectCardIdxList is refilled from the
	/// stored ListIdx values so earlier materials show as selected. For evolution, the state goes
	/// up by 2 and the current eaten card is found by cardSNum into mLastClickCardIdx, unlike the
	/// main picker, which uses mLastClickCardIdx1.
	/// </summary>
	void B_SelectEated () {
		if (mUIState == 5) { // 升級
			this.mUIState = 7;
			this.mBackUiList.Add (EUi.CardUpdate);
			SetShowPanel (this.mUIState);
			ClearNormalInfo ();
			SetBagCards ();
			mSelectCardIdxList.Clear ();
			for (int i = 0; i < mSelectCardList.Count; i++) {
				mSelectCardIdxList.Add (mSelectCardList [i].ListIdx);
			}
			SetCardBeSelected ();
			
			GFunction.ChkNewbieProcess();
			GFunction.ChkNewbie();
		} else if (mUIState == 8 || mUIState == 17) { // 進化 -> 選擇素材卡
			this.mUIState += 2;
			this.mBackUiList.Add (EUi.CardEvo);
			SetShowPanel (this.mUIState);
			ClearNormalInfo ();
			SetBagCards ();
			
			if (mEvoEatedCard.Card.cardId != 0) {
				for (int i = 0; i < mSortData.Count; i++) {
					TCardmSortData card_data = this.mSortData [i];
					if (card_data.Card.cardSNum == mEvoEatedCard.Card.cardSNum) {
						this.mLastClickCardIdx = (ushort)(i + 1);
						SetNormalInfo (this.mLastClickCardIdx);
						break;
					}
				}
			}
			
			SetCardBeSelected ();
		}
	}
	
	/// <summary>
	/// Both evolution picks are reset before entering state 8, so every evolution flow starts with
	/// no main card and no material.
	/// </summary>
	void B_UpRank () { // 超越進化
		// 清空超越進化的數據
		mEvoMainCard = new TCardmSortData (true);
		mEvoEatedCard = new TCardmSortData (true);
		this.mBackUiList.Add (EUi.CardUpdate);
		this.mUIState = 8;
		SetShowPanel (8);
		SetData ();
	}
	
	#region Props

	/// <summary>
	/// Filters bag cards by cardKind for the current state. In state 4 the slot mEqCardIdx decides
	/// the kind; for example, slot 7 accepts only kind 5, and an unlisted slot accepts nothing.
	/// States not handled below, such as 3 or 5, accept every kind.
	/// </summary>
	private bool CheckCardKind (TBagCardData card) {

		TCardData card_data = GCardSys.GetCardData (card.cardId);

		if (mUIState == 4) {
			switch (this.mEqCardIdx) {
			case 1:
			case 2:
			case 14:
			case 15:
				return card_data.cardKind == 1;
			case 3: 
			case 4:
			case 5:
			case 16:
			case 17:
				return card_data.cardKind == 3;
			case 6:
				return card_data.cardKind == 2;
			case 7:
			case 8:
			case 9:
			case 18:
			case 19:
				return card_data.cardKind == 5;
			case 10:
				return card_data.cardKind == 4;
			case 11:
				return card_data.cardKind == 8;
			case 12:
				return card_data.cardKind == 9;
			case 13:
				return card_data.cardKind == 10;
			default:
				return false;
			}
		}

		if (mUIState == 2) {
			return card_data.cardKind == 6;
		}
		
		if (mUIState == 6 || mUIState == 10 || mUIState == 9) { // 武將和隊員
			return card_data.cardKind == 1 || card_data.cardKind == 2;
		}
		
		if (mUIState == 7) { // 同名卡
			// State 7 tests bit 1 of cardFlag instead of the card kind.
			return GFunction.GetBit0_7 (card_data.cardFlag, 1) == 1;
		}

		if (mUIState == 11) { // 武將和隊員和士官
			return card_data.cardKind == 1 || card_data.cardKind == 4;
		}

		if (mUIState == 13) { // 經驗卡
			return card_data.cardKind == 1 || card_data.cardKind == 2;
		}
		if (mUIState == 14) { // 武器
			return card_data.cardKind == 3;
		}
		if (mUIState == 15) { // 防具
			return card_data.cardKind == 5;
		}
		if (mUIState == 16) { // 飾品
			return card_data.cardKind == 4;
		}
		if (mUIState == 18) { // 認知增進-吃掉素材的卡(與進化與飾品以外 + 進化卡稀有度以下)
			return card_data.cardKind == 1 || card_data.cardKind == 2 || card_data.cardKind == 3; 
		}
		if (mUIState == 19) { // 認知增進-選擇升滿的卡 <稀有度高於進化卡 + (同系別 || (與進化卡片不同系列 + 已解認知增進))
			return card_data.cardKind == 11;
		}
		if (mUIState == 20) { // 邀請好友布置隊伍
			if( MonoSingleton<UI003_CardSupport>.Inst.IsWeaponCard ){
				// 武器防具檢查
				return card_data.cardKind == 2;
			}else{
				return card_data.cardKind == 1;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Second filter after CheckCardKind, applying rules that depend on the current picks. Some
	/// cases return their result directly, others break out to the final true, and states with no
	/// case accept the card.
	/// </summary>
	bool CheckCardIsOk (TBagCardData bagcard) {
		int eq_type = 0;

		switch (mUIState) {
		case 4:
			#region 遊樂園布置裝備卡片

			switch (mEqCardIdx) {
			case 1:
			case 2:
			case 14:
			case 15:
				// Slots 1, 2, 14 and 15 map to eq_type 2 to 5, while slot 6 uses type 1, for the
				// same-card check.
				if (mEqCardIdx == 1) {
					eq_type = 2;
				} else if (mEqCardIdx == 2) {
					eq_type = 3;
				} else if (mEqCardIdx == 14) {
					eq_type = 4;
				} else {
					eq_type = 5;
				}
				if (GCardSys.CheckIsSuperEvo (bagcard.cardId)
						|| GFunction.ChkHasSamSupCard (eq_type, bagcard.cardId)) {
					return false;
				} 
				break;
			case 6:
				if (GFunction.ChkHasSamSupCard (1, bagcard.cardId)) {
					return false;
				}
				break;
			}
			#endregion
			break;
		case 6:
			#region 升級 - 選擇主卡
			if (GCardSys.CheckIsSuperEvo (bagcard.cardId)) {
				return false;
			} 
			if (GCardSys.CheckCardLvIsFull (bagcard)) {
				return false;
			} 
			// A card already chosen as material cannot become the main card, matched by cardSNum;
			// state 7 applies the reverse rule.
			var data1 = mSelectCardList;
			for (int i = 0; i < data1.Count; i ++) {
				TCardmSortData card_data = data1 [i];
				if (card_data.Card.cardSNum == bagcard.cardSNum){
					return false;
				}
			}
			#endregion
			break;
		case 2:
		case 3:
		// 鎖定卡片
			if (GData.mLockList.Contains (bagcard.cardSNum))
				return false;
			break;
		case 7: // 升級 - 同名卡
			// 已經在被選擇的主卡
			if (this.mSelectMainCard.Card.cardId != 0
			    && this.mSelectMainCard.Card.cardSNum == bagcard.cardSNum)
				return false;
			
			// 鎖定卡片
			if (GData.mLockList.Contains (bagcard.cardSNum))
				return false;
			
			break;
		case 9: // 超越進化 - 選擇主卡
			// A card of rank 5 or higher, or the current eaten card, cannot be chosen as the main
			// card.
			if(bagcard.rank >= 5) return false;

			if (this.mEvoEatedCard.Card.cardSNum == bagcard.cardSNum)
				return false;
			break;
		case 10: // 超越進化 - 選擇素材卡
			// 已經在被選擇的主卡
			if (this.mEvoMainCard.Card.cardId != 0
			    && this.mEvoMainCard.Card.cardSNum == bagcard.cardSNum)
				return false;

			// 鎖定卡片
			if (GData.mLockList.Contains (bagcard.cardSNum))
				return false;

			// A candidate is accepted only if it has the main card's cardId, or if it passes
			// CheckIsSuperEvo with a rarity index at least the main card's. For example, a main at
			// index 2 accepts a candidate at index 3 but rejects one at index 1.
			var main_card = GCardSys.GetCardData (mEvoMainCard.Card.cardId);
			int main_rarity = GCardSys.GetRarityIdx(main_card.cardRarity);
			var eat_card = GCardSys.GetCardData (bagcard.cardId);
			int eat_rarity = GCardSys.GetRarityIdx(eat_card.cardRarity);

			// 是否為認知增進目標材料
			return this.mEvoMainCard.Card.cardId == bagcard.cardId
					|| (GCardSys.CheckIsSuperEvo (bagcard.cardId) && main_rarity <= eat_rarity);
		case 13: // 實作-裝備經驗卡
			// 判斷素材是不是解除認知增進的
			if (GCardSys.CheckIsSuperEvo (bagcard.cardId))
				return false;
			break;
		case 15: // 實作-裝備防具
			// 檢查防具卡尚未被裝備於隊伍
			if (GFunction.ChkIsEquipedCard (bagcard.cardSNum))
				return false;
			break;
		case 18: // 認知增進-吃掉素材的卡(與進化與飾品以外 + 進化卡稀有度以下)
			// 解除認知增進的卡無法吃掉素材
			if (GCardSys.CheckIsSuperEvo (bagcard.cardId))
				return false;
			// The eaten card itself is excluded. Kinds 1 and 2 need minusCost below
			// DOWN_COST_LIMIT for their rarity; for example, with a limit of 3, minusCost 2 passes
			// and 3 fails. Kind 3 always passes, and any other kind fails.
			if (this.mEvoEatedCard.Card.cardSNum != bagcard.cardSNum) {
				if((GCardSys.GetCardKind(bagcard.cardId) == 1 ||
				    GCardSys.GetCardKind(bagcard.cardId) == 2)){
    				// 降成本限制
    				return bagcard.minusCost < GConst.DOWN_COST_LIMIT[GCardSys.GetCardRarity (bagcard.cardId)];
            	}else if(GCardSys.GetCardKind(bagcard.cardId) == 3){
					return true;
				}
			}
			return false;
		case 19: // 認知增進-選擇增進的卡
			// 已經在被選擇的主卡
			if (this.mEvoMainCard.Card.cardId != 0
			    && this.mEvoMainCard.Card.cardSNum == bagcard.cardSNum)
				return false;
			
			// 鎖定卡片
			if (GData.mLockList.Contains (bagcard.cardSNum))
				return false;

			// 判斷卡片系別與目標系別是否相同
			if(this.mEvoMainCard.Card.cardId != 0) {
				// The returned cardId is compared to confirm that a record for the main card was
				// found. A kind 1 or 2 main card needs a kind 11 card that passes CheckIsDownCost.
				// Otherwise the candidate must be kind 11 without down-cost and have a
				// cardMarkAy[1] different from the main card's mark3id.
				var card_data = GCardSys.GetCardData (mEvoMainCard.Card.cardId);
				if(card_data.cardId == mEvoMainCard.Card.cardId){
					if(card_data.cardKind == 1
                       || card_data.cardKind == 2){
						return GCardSys.GetCardKind (bagcard.cardId) == 11
								&& GCardSys.CheckIsDownCost(bagcard.cardId);
					}else{
						// 不同系別
						if(GCardSys.GetCardKind (bagcard.cardId) == 11
							&& !GCardSys.CheckIsDownCost(bagcard.cardId)){
							// 是否已有該系別認知增進
							card_data = GCardSys.GetCardData (bagcard.cardId);
							if(card_data.cardId == bagcard.cardId){
								return this.mEvoMainCard.Card.mark3id != card_data.cardMarkAy[1];
							}
						}
					}
				}
			}
			return false;
		case 20: // 邀請好友布置隊伍
			// 同名卡檢查
			return !MonoSingleton<UI003_CardSupport>.Inst.ChkHasSameEqCard (bagcard.cardId)
				   && !GCardSys.CheckIsSuperEvo (bagcard.cardId);
		}

		return true;
	}

	#endregion
}
