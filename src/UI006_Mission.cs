/*
 * Shows the player's mission mailbox: a list of mission buttons on the left and the selected
 * mission's text, sender, tips and reward slots on the right. DoUpdateList rebuilds the buttons
 * from GData.mRoleMissionAy and records, in mRealMissionIdxAy, which mission slot each button
 * shows. Every later step (selection, reward display, finishing, clearing new flags) reads that
 * map. Selecting a button goes through DoSelMission, which fills the detail pane and sets
 * mIsSelEvtMission so Update keeps an event mission's countdown fresh. Finishing a mission only
 * sends a request to the server; the list is rebuilt when something calls UpdateList.
 */
using System;
using UnityEngine;

public class UI006_Mission : UISingleton<UI006_Mission> 
{
	#region 定義
	
	#region UI 物件宣告
	//ui物件命名
	//1. type是控件種類, 如lbl-label, sld-slider, img-sprite, pan-panel, btn-button，grp-basic panel, chk-checkbox, pop-popuplist, int-input, sco-scrollview, wgt-widget等.
	//2. name是該控件處理的邏輯名稱
	
	private UILabel mLblMailTitle;
	private UILabel mLblMissionInfo;
	private UILabel mLblSender;
	private UILabel mLblTips;
	private UIButton mBtnFinish;
	private UIDraggablePanel mDragPanList;
	private GameObject[] mBtnMailAy = new GameObject[GConst.ROLE_MISSION_MAX];
	private UISlicedSprite[] mImgBtnPic = new UISlicedSprite[GConst.ROLE_MISSION_MAX];
	private UILabel[] mLblMailAy = new UILabel[GConst.ROLE_MISSION_MAX];
	private GameObject[] mImgMailBgAy = new GameObject[GConst.ROLE_MISSION_MAX];
	private UISprite[] mImgMailStateAy = new UISprite[GConst.ROLE_MISSION_MAX];
	private GameObject[] mRewardObjAy = new GameObject[GConst.COL_REWARD_MAX];
	/// <summary>
	/// Sprite names indexed by the byte value of GMissionMgr.GetMissionState, so only state values
	/// 0 to 2 have an entry.
	/// </summary>
	private static readonly string[] STATE_PIC_STR_AY = 
	{
		"C0UI_031",
		"C0UI_029",
		"C0UI_030",
	};
	/// <summary>
	/// Button index of the current selection; -1 means nothing has been selected since the instance
	/// was created.
	/// </summary>
	private int mLastSelMailIdx = -1;
	/// <summary>
	/// Maps each button index to the GData.mRoleMissionAy slot it shows; 0 marks a button with no
	/// mission.
	/// </summary>
	private byte[] mRealMissionIdxAy = new byte[GConst.ROLE_MISSION_MAX];//實際GData mission idx
	/// <summary>
	/// Kept so DoShowRewardInfo can look up the selected mission's rewards when a reward button is
	/// clicked.
	/// </summary>
	private ushort mNowSelMissionId;
	private bool mIsSelEvtMission;
	/// <summary>
	/// Set when the previous selection fell off the end of a shorter list, so the next rebuild can
	/// move it forward again.
	/// </summary>
	private bool mLastSelLast;//上次是否已選最後項目
	#endregion

	#endregion

	void Update()
	{		
		// Runs every frame while an event mission is selected, so its remaining-time line counts
		// down live.
		if (mIsSelEvtMission)
		{
			DoUpdateMissionInfo(mLastSelMailIdx);
		}
	}

	void DoUpdateList() 
	{
		ClearInfo();
		
		int aIdx = 0;
		// Walks the mission slots from the highest index down to 1 and packs the non-empty ones
		// into consecutive buttons, so the newest slot appears at the top.
		for (int j = GConst.ROLE_MISSION_MAX; j >= 1; j--)
		{
			if(GData.mRoleMissionAy[j].missionId != 0)
			{
				GameObjectUtil.SetGobjActive(mBtnMailAy[aIdx], true);
				mLblMailAy[aIdx].text = GMissionMgr.GetMissionName(GData.mRoleMissionAy[j].missionId);
				// The state icon is resized to the sprite's inner size, because the atlas sprites
				// for each state can differ in size.
				mImgMailStateAy[aIdx].spriteName = STATE_PIC_STR_AY[(byte)GMissionMgr.GetMissionState((byte)j)];
				mImgMailStateAy[aIdx].gameObject.transform.localScale = new Vector3(mImgMailStateAy[aIdx].sprite.inner.width, mImgMailStateAy[aIdx].sprite.inner.height, 1);
				mRealMissionIdxAy[aIdx] = (byte)j;
				
				// Mission ids of 1001 and above are event missions and get their own font, outline
				// colour and button sprite.
				if(GData.mRoleMissionAy[j].missionId >= 1001)
				{
					mLblMailAy[aIdx].color = GConst.EVT_MISSION_FONT_CLR;
					mLblMailAy[aIdx].effectColor = GConst.EVT_MISSION_BORDER_CLR;
					mImgBtnPic[aIdx].spriteName = "C0BTN_007a";
				}
				else
				{
					mLblMailAy[aIdx].color = GConst.NORMAL_MISSION_FONT_CLR;
					mLblMailAy[aIdx].effectColor = GConst.NORMAL_MISSION_BORDER_CLR;
					mImgBtnPic[aIdx].spriteName = "C0BTN_007";
				}
				aIdx++;
				if(aIdx >= mBtnMailAy.Length)
				{
					break;
				}
			}
		}//for j(GData.mRoleMissionAy.Length)
		
		ClearList(aIdx);
		
		//選取信件
		if (aIdx > 0)
		{
			// Example: button 3 was selected and the list shrank to 3 entries, so button 2 was
			// picked and the flag set; on a later rebuild with 4 entries, 2 + 1 < 4, so button 3
			// is picked again.
			if (mLastSelLast
				&& mLastSelMailIdx + 1< aIdx)
			{
				DoSelMission(mLastSelMailIdx + 1);
				mLastSelLast = false;
			}
			else
			{
				mLastSelLast = false;
				if(mLastSelMailIdx < 0)
				{
					DoSelMission(0);
				}
				
				// A selection still inside the list is reapplied so its detail pane matches the
				// fresh data; one past the end steps back by one and sets mLastSelLast.
				if (mLastSelMailIdx == 0 || mLastSelMailIdx < aIdx)
				{
					DoSelMission(mLastSelMailIdx);
				}
				else 
				{
					DoSelMission(mLastSelMailIdx - 1);
					mLastSelLast = true;
				}
			}
		}
		
	}//DoUpdateList()

	/// <summary>
	/// Refreshes only one button's state icon, using the slot recorded for that button.
	/// </summary>
	void DoUpdateList(int mailIdx)
	{
		if (mailIdx >= 0 && mailIdx < mBtnMailAy.Length)
		{
			byte aIdx = mRealMissionIdxAy[mailIdx];
			mImgMailStateAy[mailIdx].spriteName = STATE_PIC_STR_AY[(int)(byte)GMissionMgr.GetMissionState((byte)aIdx)];
			mImgMailStateAy[mailIdx].gameObject.transform.localScale = new Vector3(mImgMailStateAy[mailIdx].sprite.inner.width, mImgMailStateAy[mailIdx].sprite.inner.height, 1);
		}
	}//DoUpdateList(int mailIdx)
	
	//更新信件的任務資訊
	void DoUpdateMissionInfo(int mailIdx)
	{
		if (mailIdx >= 0 && mailIdx < mBtnMailAy.Length)
		{
			byte aIdx = mRealMissionIdxAy[mailIdx];
			if (GMissionMgr.ChkMissionIdx(aIdx))
			{
				ushort missionId = GData.mRoleMissionAy[aIdx].missionId;
				if(0 == missionId)
				{
					return;
				}
				
				mLblMissionInfo.text = GMissionMgr.GetMissionInfo(missionId);
				if(missionId >= 1001)
				{
					// Remaining time is the stored deadline minus the current real-time seconds,
					// clamped at 0; for example 1000 − 940 gives 60 seconds. The info text is
					// rebuilt from GetMissionInfo first, so the time line is replaced each frame
					// rather than added again.
					int t = (int)(GData.mRoleMissionAy[aIdx].limitLastTime - GFunction.GetRealTimeTotalSecs());
					if (t < 0)
					{
						t = 0;
					}
					mLblMissionInfo.text += "\n" + string.Format(GFunction.GetCommStr(35027), GFunction.GetExtraTime((uint)t));
				}
			}
		}
	}//DoUpdateMissionInfo(int mailIdx)

	void ClearList(int btnCount)
	{
		// With four or fewer buttons the draggable list is scrolled back to its start.
		if (btnCount <= 4)
		{
			mDragPanList.ResetPosition();
		}
		
		for (int j = 0; j < mBtnMailAy.Length; j++)
		{
			if (j >= btnCount)
			{
				GameObjectUtil.SetGobjActive(mBtnMailAy[j], false);
				mRealMissionIdxAy[j] = 0;
			}
			// Every selection highlight except the current selection is hidden, including those on
			// buttons that stay visible.
			if (j != mLastSelMailIdx)
			{
				GameObjectUtil.SetGobjActive(mImgMailBgAy[j], false);
			}
		}
	}

	void ClearInfo()
	{
		mLblMailTitle.text = string.Empty;
		mLblMissionInfo.text = string.Empty;
		mLblSender.text = string.Empty;
		mLblTips.text = string.Empty;
		mBtnFinish.isEnabled = false;
		// UpdateReward fills slots only when the looked-up data has a nonzero missionId; otherwise
		// its last loop blanks every reward slot.
		UpdateReward(0);
	}


	void DoSelMission(int mailIdx)
	{
		// The detail pane is cleared first, so an index that is out of range or points to a
		// rejected slot leaves the pane empty.
		ClearInfo();
		int missionIdx = 0;
		
		if (GFunction.ChkIdxInAyRange(mailIdx, mRealMissionIdxAy))
		{
			missionIdx = mRealMissionIdxAy[mailIdx];
		}
		else
		{
			return;
		}
		
		if (GMissionMgr.ChkMissionIdx(missionIdx))
		{
			// Viewing a mission clears its new flag; DoUpdateList(mailIdx) then redraws that
			// button's state icon.
			GData.mRoleMissionAy[missionIdx].isNew = false;
			DoUpdateList(mailIdx);
			ushort missionId = GData.mRoleMissionAy[missionIdx].missionId;
			mNowSelMissionId = missionId;
			
			//舊按鈕貼圖復原
			if (mLastSelMailIdx != mailIdx
				&& GFunction.ChkIdxInAyRange(mLastSelMailIdx, mBtnMailAy))
			{
				GameObjectUtil.SetGobjActive(mImgMailBgAy[mLastSelMailIdx], false);
			}
			GameObjectUtil.SetGobjActive(mImgMailBgAy[mailIdx], true);
			mLastSelMailIdx = mailIdx;
			
			mLblMailTitle.text = GMissionMgr.GetMissionName(missionId);
			mLblMissionInfo.text = GMissionMgr.GetMissionInfo(missionId);
			mLblSender.text = GMissionMgr.GetMissionSenderName(missionId);
			// The tips lookup takes the slot index, while the other lookups take the mission id.
			mLblTips.text = GMissionMgr.GetMissionTips(missionIdx);
			// The finish button is usable only when the mission state is Done.
			if (GMissionMgr.GetMissionState((byte)missionIdx) != EMissionState.Done)
			{
				mBtnFinish.isEnabled = false;
			}
			else 
			{
				mBtnFinish.isEnabled = true;
			}
			
			//是否為活動任務
			if(missionId >= 1001)
			{
				mIsSelEvtMission = true;
			}
			else
			{
				mIsSelEvtMission = false;
			}
			
			UpdateReward(missionId);
		}
	}//DoSelMission(int mailIdx)

	/// <summary>
	/// Fills reward slots in this order: experience, coin, then each reward item with a nonzero
	/// kind; the remaining slots are set to kind 0. Example: experience and coin both nonzero plus
	/// one item fills slots 0 to 2 and blanks the rest.
	/// </summary>
	void UpdateReward(ushort missionId)
	{
		TMissionData missionData = GMissionMgr.GetMissionData(missionId);
		int aIdx = 0;
		
		if(missionData.missionId != 0)
		{
			if(missionData.rewardExp != 0)
			{
				GFunction.SetReward(mRewardObjAy[aIdx], (byte)ERewardKind.Exp, missionData.rewardExp, 0);
				aIdx++;
			}
			if(missionData.rewardMoney != 0)
			{
				GFunction.SetReward(mRewardObjAy[aIdx], (byte)ERewardKind.Coin, missionData.rewardMoney, 0);
				aIdx++;
			}
			for(int j = 0; j < missionData.rewardItem.Length; j++)
			{
				if(missionData.rewardItem[j].rewardKind != 0)
				{
					GFunction.SetReward(mRewardObjAy[aIdx], missionData.rewardItem[j].rewardKind, missionData.rewardItem[j].rewardPraAy[0], missionData.rewardItem[j].rewardPraAy[1]);
					aIdx++;
				}
				// Once every slot is filled, the method returns early, so no blanking is needed.
				if(aIdx >= mRewardObjAy.Length)
				{
					return;
				}
			}
		}
		
		while(aIdx < mRewardObjAy.Length)
		{
			GFunction.SetReward(mRewardObjAy[aIdx], 0, 0, 0);
			aIdx++;
		}
	}//UpdateReward(ushort missionId)

	/// <summary>
	/// Called on close so every mission the list showed loses its new mark, not only the ones the
	/// player selected.
	/// </summary>
	void ClearMissionNewState()
	{
		for (int j = 0; j < mBtnMailAy.Length; j++)
		{
			byte aIdx = mRealMissionIdxAy[j];
			if (GMissionMgr.ChkMissionIdx(aIdx))
			{
				GData.mRoleMissionAy[aIdx].isNew = false;
			}
		}
	}//ClearMissionNewState()

	/// <summary>
	/// aIdx indexes the mission's rewardItem array; only map-card and role-card rewards open the
	/// card info window, and a role card passes both reward parameters.
	/// </summary>
	void DoShowRewardInfo(int aIdx)
	{
		TMissionData missionData = GMissionMgr.GetMissionData(mNowSelMissionId);
		if(missionData.missionId != 0 && GFunction.ChkIdxInAyRange(aIdx, missionData.rewardItem))
		{
			if(missionData.rewardItem[aIdx].rewardKind == (byte)ERewardKind.MapCard)
			{
				UI002_CardInfo.Inst.SetData((ushort)missionData.rewardItem[aIdx].rewardPraAy[0]);
			}
			else if(missionData.rewardItem[aIdx].rewardKind == (byte)ERewardKind.RoleCard)
			{
				UI002_CardInfo.Inst.SetData((ushort)missionData.rewardItem[aIdx].rewardPraAy[0], (ushort)missionData.rewardItem[aIdx].rewardPraAy[1]);
			}
		}
	}

	//是否可領取獎勵(背包空間是否足夠)
	bool ChkCanGetReward(ushort missionId)
	{
		TMissionData missionData = GMissionMgr.GetMissionData(missionId);
		int needSpaceNum = 0;
		if(missionData.missionId != 0)
		{
			for(int j = 0; j < missionData.rewardItem.Length; j++)
			{
				if(missionData.rewardItem[j].rewardKind != 0)
				{
					if(missionData.rewardItem[j].rewardKind == (byte)ERewardKind.MapCard
						|| missionData.rewardItem[j].rewardKind == (byte)ERewardKind.RoleCard)
					{
						needSpaceNum++;
					}
				}
			}
		}
		
		return (needSpaceNum == 0 || GFunction.ChkBagHasSpace(needSpaceNum));
	}//ChkCanGetReward(ushort missionId)

	#region UI event
	public void OpenMission()
	{
		// The window is not shown directly; OpenUI is passed to LoadingEff.LoadingClear as its
		// callback.
		LoadingEff.LoadingClear(OpenUI);
	}
	
	void OpenUI()
	{
		Show(true);
	}
	
	void BtnCloseClick() 
	{
		// New flags are cleared before hiding, while mRealMissionIdxAy still maps the shown
		// buttons.
		ClearMissionNewState();
		Show(false);
		UI001_Main.Inst.Show(true);
		DestroyInst();
	}

	void BtnMailClick(GameObject gObj)
	{
		// Button names are "btnMail" followed by a 1-based number; for example "btnMail3" becomes
		// 2. Clicking the button that is already selected does nothing.
		string btnId = gObj.name.Substring(7);
		int aIdx;
		if(int.TryParse(btnId, out aIdx))
		{
			aIdx--;
			if (mLastSelMailIdx != aIdx)
			{
				DoSelMission(aIdx);
			}
		}
	}

	void BtnFinishClick()
	{
		//更新任務狀態，領取獎勵
		byte missionIdx = 0;
		if (GFunction.ChkIdxInAyRange(mLastSelMailIdx, mRealMissionIdxAy))
		{
			missionIdx = mRealMissionIdxAy[mLastSelMailIdx];
		}
		else
		{
			return;
		}
		
		ushort missionId = 0;
		if (GMissionMgr.ChkMissionIdx(missionIdx))
		{
			missionId = GData.mRoleMissionAy[missionIdx].missionId;
		}
		else
		{
			return;
		}
		
		// If the bag lacks room for the card rewards, the click is dropped without sending
		// anything.
		if (!ChkCanGetReward(missionId))
		{
			return;
		}

		if (GMissionMgr.ChkMissionDone(missionIdx))
		{
			// The slot index (byte) is pushed before the mission id (ushort); the server message
			// is read in this push order.
			Com_Socket.Inst.Push<byte>(missionIdx);
			Com_Socket.Inst.Push<ushort>(missionId);
			Com_Socket.Inst.SendMsg((byte)EMsgType.Func, (byte)EFuncMsg.Func_FinishMission);
			GWaitSvrMgr.Inst.StartWaitServer((byte)EMsgType.Func, (byte)EFuncMsg.Func_FinishMission);
		}
	}//BtnFinishClick()

	void BtnRewardClick(GameObject gObj)
	{
		//顯示獎勵資訊
		string idxStr = gObj.name.Substring(9);
		int aIdx;
		if(int.TryParse(idxStr, out aIdx))
		{
			aIdx = aIdx - 3;
			DoShowRewardInfo(aIdx);
		}
	}
	#endregion

	#region override
	protected override void OnLoadComplete()
	{
		AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
		AddBtnEvent(ResName + "/grpMissionInfo/panReward/btnFinish", "BtnFinishClick");

		mBtnFinish = ComponentUtil.GetComponent<UIButton>(ResName + "/grpMissionInfo/panReward/btnFinish");
		
		//panMissionList
		string uiName = string.Empty;
		// Buttons btnMail1 to btnMailN in the prefab are stored at array index j − 1, the same
		// 0-based index that BtnMailClick works out from the name.
		for (int j = 1; j <= GConst.ROLE_MISSION_MAX; j++)
		{
			uiName = "btnMail" + j.ToString();
			AddBtnEvent(ResName + "/panMissionList/" + uiName, "BtnMailClick");
			mBtnMailAy[j - 1] = GameObject.Find(ResName + "/panMissionList/" + uiName);
			mImgBtnPic[j - 1] = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/panMissionList/" + uiName + "/Background");
			mImgMailBgAy[j - 1] = GameObject.Find(ResName + "/panMissionList/" + uiName + "/imgSel");
			mImgMailStateAy[j - 1] = ComponentUtil.GetComponent<UISprite>(ResName + "/panMissionList/" + uiName + "/imgState");
			mLblMailAy[j - 1] = ComponentUtil.GetComponent<UILabel>(ResName + "/panMissionList/" + uiName + "/lblName");
		}
		
		//grpMissionInfo
		for (int j = 1; j <= GConst.COL_REWARD_MAX; j++)
		{
			uiName = "btnReward" + j.ToString();
			AddBtnEvent(ResName + "/grpMissionInfo/panReward/" + uiName, "BtnRewardClick");
			mRewardObjAy[j - 1] = GameObject.Find(ResName + "/grpMissionInfo/panReward/" + uiName);
		}
		
		mDragPanList = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/panMissionList");
		mLblMailTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMissionInfo/panInfo/lblMailTitle");
		mLblMissionInfo = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMissionInfo/panInfo/lblMissionInfo");
		mLblSender = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMissionInfo/panInfo/lblSender");
		mLblTips = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMissionInfo/panInfo/lblTips");

		// Opening the mission window clears the main screen's new-mission marker.
		UI001_Main.mIsNewMission = 0;
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow == true) 
		{
			DoUpdateList();
			// The list is rebuilt on every show, so it reflects missions that changed while the
			// window was closed.
			GFunction.ChkNewbie();
		} 
		else 
		{
			// Hiding also closes and destroys any card info popup opened from a reward.
			if (UI002_CardInfo.IsExist)
			{
				UI002_CardInfo.Inst.Show(false);
				UI002_CardInfo.DestroyInst();
			}
		}
	}
	#endregion

	public void UpdateList()
	{
		// Public refresh for outside callers; it does nothing while the window is hidden.
		if (Visible)
		{
			DoUpdateList();
		}
	}
}
