public partial class UI003_Bag : UISingleton<UI003_Bag>
{
		protected override void OnShow(bool show)
		{
				// Every show or hide resets the card indices, the selection list and the head
				// kind, so state from the previous opening never carries over.
				this.mTopCardIdx = 1;
				this.mLastCardIdx = 0;
				this.mSelectCardIdxList.Clear();
				this.mCardHeadKind = 1;
				if (show)
				{
						// Newbie guide check only runs when the guide manager exists and the story
						// guide is at step 6.
						if (MonoSingleton<UI_Newbie>.IsExist && MonoSingleton<UI_Newbie>.Inst.NewbieGuide == ENewbieGuide.Story && MonoSingleton<UI_Newbie>.Inst.mCurStepNum == 6)
						{
								GFunction.ChkNewbie();
						}
						this.SetShowPanel(this.mUIState);
						this.SetData();
				}
				else
				{
						// On hide, a card info window that is still open is hidden and then
						// destroyed.
						if (MonoSingleton<UI002_CardInfo>.IsExist)
						{
								MonoSingleton<UI002_CardInfo>.Inst.Show(false);
								MonoSingleton<UI002_CardInfo>.DestroyInst();
						}
				}
		}
		public byte UIState
		{
				get
				{
						return this.mUIState;
				}
		}
		private struct TCardShowData
		{
				public string Name;
				public ushort Atk;
				public string RoleSName;
				public string Mark1SName;
				public string Mark2SName;
				public string Mark2Info;
				public string Info;
				public string InfoKind;
				/// <summary>
				/// The bool argument is ignored; it only lets the struct have an explicit
				/// constructor that fills every string with empty.
				/// </summary>
				public TCardShowData(bool boolFlag)
				{
						Name = string.Empty;
						Atk = 0;
						RoleSName = string.Empty;
						Mark1SName = string.Empty;
						Mark2SName = string.Empty;
						Mark2Info = string.Empty;
						Info = string.Empty;
						InfoKind = string.Empty;
				}
		}
		private struct TCardmSortData
		{
				public byte EqPos;
				public byte BagIdx;
				public byte Idx;
				public ushort ListIdx;
				public byte rare;
				public int power;
				public byte kind;
				public TBagCardData Card;
				public TCardmSortData(bool boolFlag)
				{
						EqPos = 0;
						BagIdx = 0;
						Idx = 0;
						ListIdx = 0;
						rare = 0;
						power = 0;
						kind = 0;
						// The nested card gets its own initialised value rather than the default.
						Card = new TBagCardData(true);
				}
		}
		private enum CardProperty
		{
				None,
				Earth,
				Water,
				Fire,
				Wind,
				Thunder,
		}
		/// <summary>
		/// Values rise from Last (0) to First (5).
		/// </summary>
		private enum SortOrder
		{
				Last,
				Fifth,
				Fourth,
				Third,
				Second,
				First,
		}
}
