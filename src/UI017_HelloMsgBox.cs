/*
 * Shows a scrolling list of players who sent hellos, along with point counters and buttons that
 * either spend points or send hellos back. Server data comes in through ReceiveHelloMsg, which
 * parses it into the static mShowDataList and shows the form; OnShow then resets the scroll state,
 * fills the visible rows and refreshes the counters. The list reuses nine row objects as a ring:
 * Update watches the panel's clip offset, and each time it moves one row height it shifts the
 * first data index and the ring slot, then calls ShowList to rebind and reposition the rows.
 * Button handlers push fields onto Com_Socket and send UI017 requests, and ShowReward later plays
 * the effect for whichever point-spending button was pressed last.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UI017_HelloMsgBox:UISingleton<UI017_HelloMsgBox>
{
	/// <summary>
	/// One reusable row, holding its widgets and the mShowDataList index it currently shows; that
	/// index is -1 while the row is unbound.
	/// </summary>
	private struct TOneItemSet
	{
		public GameObject grpItem;
		public UIButton btnSayHello;
		public UITexture imgPlayer;
		public UILabel lblName;
		public EffectPos effReward;

		public int dataIdx;

		public TOneItemSet(Boolean boolFlag)
		{
			grpItem = null;
			btnSayHello = null;
			imgPlayer = null;
			lblName = null;
			effReward = null;

			dataIdx = -1;
		}
	}

	/// <summary>
	/// One player entry as read from the server; plPic and plPicLv are passed to
	/// GCardSys.SetHeadTex.
	/// </summary>
	private struct TOneData
	{
		public uint plId;
		public ushort plPic;
		public ushort plPicLv;

		public Boolean isChked;

		public TOneData(Boolean boolFlag)
		{
			plId = 0;
			plPic = 0;
			plPicLv = 0;

			isChked = false;
		}
	}

	/// <summary>
	/// Number of row objects in the ring, two more than MAX_SHOW_NUM, so a row is free to move in
	/// at either edge while scrolling.
	/// </summary>
	private const int MAX_OBJ_NUM = 9;

	/// <summary>
	/// cItemSetTop is row 0's Y in the prefab and the start position after ResetForm. cGap is the
	/// distance between rows 0 and 1, which is both the row spacing and one scroll step.
	/// </summary>
	private float cItemSetTop;
	private float cGap;

	UIDraggablePanel mDragPanItemList;
	UIPanel mPanItemList;
	UISlicedSprite imgNormalBg;
	UISlicedSprite imgSpBg;
	UILabel mLblNormalHelloPoint;
	UIButton mBtnSayHelloAll;

	EffectPos mEffReward;
	EffectPos mEffEnergy;

	private const int MAX_SHOW_NUM = 7;

	/// <summary>
	/// mNowFstIdxInData is the first visible entry in mShowDataList; mNowFstItemSetIdx is the ring
	/// slot showing it, always kept within 0 to MAX_OBJ_NUM-1.
	/// </summary>
	int mNowFstIdxInData;
	int mNowFstItemSetIdx;

	/// <summary>
	/// Y at which ShowList places the first visible row.
	/// </summary>
	float mTempPosY;

	private static readonly string[] SP_HELLO_PIC = { 
		"C1UI_148a",
		"C1UI_148b",
		"C1UI_148c",
		"C1UI_148d",
		"C1UI_148e",
		"C1UI_148f",
	};
	
	private static readonly string[] NORMAL_HELLO_PIC = { 
		"C1UI_147b",
		"C1UI_147a",
	};

	private TOneItemSet[] mItemSetAy = new TOneItemSet[9];
	/// <summary>
	/// Static, so the parsed list survives DestroyInst and can be shown again while OpenHelloMsgBox
	/// is throttled.
	/// </summary>
	private static List<TOneData> mShowDataList = new List<TOneData>();

	/// <summary>
	/// mClipLastY is the previous frame's clip Y and tells the drag direction; mClipY is the clip Y
	/// at the last row shift, and the next shift is measured from it.
	/// </summary>
	float mClipLastY;
	float mClipY;

	/// <summary>
	/// 1 for normal, 2 for special, 0 for none; it is set when a Hello request is sent and cleared
	/// by ShowReward.
	/// </summary>
	byte mClickBtnType;

	private static uint mNowGameSec = 0;

//////////////////////////////////////////////////////////
// 實作
//////////////////////////////////////////////////////////

	void Update()
	{
		if (mPanItemList != null)
		{
			// The step is truncated to an int, so if cGap is 100.6 a shift triggers at -100.
			int iGap = (int)-cGap;
			float aActGap = mPanItemList.clipRange.y - mClipY;

			// Worked example: with cGap 100 and mClipY 0, a clip Y of -105 gives aActGap -105,
			// which is at or below -100. If more than seven entries remain past the first index,
			// the window advances one entry and mClipY becomes -100, so the next shift needs
			// another full row.
			if (mPanItemList.clipRange.y < mClipLastY)
			{
// 往上拖
				if (aActGap <= iGap &&
				    mNowFstIdxInData + MAX_SHOW_NUM < mShowDataList.Count)
				{
					mNowFstIdxInData++;
					mNowFstItemSetIdx++;

					if (mNowFstItemSetIdx >= MAX_OBJ_NUM)
					{
						mNowFstItemSetIdx = 0;
					}

					// The new first slot was already placed one row below the old first by the
					// previous ShowList, so its Y is reused; ShowList then moves the slot that
					// scrolled off to the bottom.
					mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;

					ShowList();

					mClipY += iGap;
				}
			}
			else if (mPanItemList.clipRange.y > mClipLastY)
			{
// 往下拖
				if (aActGap >= 0 &&
				   mNowFstIdxInData > 0)
				{
					// The previous entry goes one row above the current first row, in the ring
					// slot just before it, wrapping from 0 to 8.
					mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
					mTempPosY += cGap;

					mNowFstIdxInData--;
					mNowFstItemSetIdx--;

					if (mNowFstItemSetIdx < 0)
					{
						mNowFstItemSetIdx = MAX_OBJ_NUM - 1;
					}

					ShowList();

					mClipY -= iGap;
				}
			}

			// Recorded every frame, so direction is judged frame to frame, separately from mClipY.
			mClipLastY = mPanItemList.clipRange.y;
		}
	}

	/// <summary>
	/// Reads a normal-point byte, a special-point byte and a count byte, then for each entry a uint
	/// id, a ushort picture and a ushort level. Each entry is inserted at the front, so the
	/// message's last entry is listed first.
	/// </summary>
	void GetShowData(TByteArray aMsg)
	{
// 重新建立資料
		GData.mRoleHelloData.unReadHelloNum = 0;

		mShowDataList.Clear();

		GData.mRoleHelloData.normalHelloPoint = Com_Socket.Inst.Get<byte>(ref aMsg);
		GData.mRoleHelloData.spHelloPoint = Com_Socket.Inst.Get<byte>(ref aMsg);

		byte aMsgNum = Com_Socket.Inst.Get<byte>(ref aMsg);
		for (int i = 0; i < aMsgNum; i++)
		{
			TOneData aTemp = new TOneData((Boolean)true);

			aTemp.plId = Com_Socket.Inst.Get<uint>(ref aMsg);
			aTemp.plPic = Com_Socket.Inst.Get<ushort>(ref aMsg);
			aTemp.plPicLv = Com_Socket.Inst.Get<ushort>(ref aMsg);

			aTemp.isChked = false;

			mShowDataList.Insert(0, aTemp);
		}
	}

	void ShowList()
	{
		// Skipped while hidden; OnShow calls it again after ResetForm.
		if (!Visible)
		{
			return;
		}

		int iShowNum = 0;
		int iNowItemSetIdx = mNowFstItemSetIdx;
		float aNowPosY = mTempPosY;

		// Stops at the end of the list or after MAX_SHOW_NUM rows. Each row sits cGap lower than
		// the one before and uses the next ring slot, wrapping from 8 to 0.
		for (int i = mNowFstIdxInData; i < mShowDataList.Count; i++)
		{
			ShowOneItem(iNowItemSetIdx,
			            i,
			            aNowPosY);

			aNowPosY -= cGap;

			iNowItemSetIdx++;

			if (iNowItemSetIdx >= MAX_OBJ_NUM)
			{
				iNowItemSetIdx = 0;
			}

			iShowNum++;
			if (iShowNum >= MAX_SHOW_NUM)
			{
// 已經填滿
				break;
			}
		}
	}

	void ShowOneItem(int itemIdx,
	                 int dataIdx,
	                 float posY)
	{
		// Friend index into GData.mFriendListAy, checked by ChkFriendIdx and ChkCanSayHello below.
		byte chkIdx = GFunction.ChkPlayerIsFriend(mShowDataList[dataIdx].plId);

		GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].grpItem, true);

		// A posY of 0 keeps the row where it is; UpdateShowData passes 0 to redraw a row in place.
		if (posY != 0.0f)
		{
			TransformUtil.SetLocalPositionY(mItemSetAy[itemIdx].grpItem.transform, posY);
		}

		mItemSetAy[itemIdx].lblName.text = GFunction.GetPlayerNameFromCache(mShowDataList[dataIdx].plId);

		GCardSys.SetHeadTex(mItemSetAy[itemIdx].imgPlayer, 
		                    		mShowDataList[dataIdx].plPic,
		                    		(byte)mShowDataList[dataIdx].plPicLv);

		// The button is enabled only when the player resolves to a friend index and ChkCanSayHello
		// allows that index.
		if (GFunction.ChkFriendIdx(chkIdx))
		{
			if (!GFunction.ChkCanSayHello(chkIdx))
			{
				mItemSetAy[itemIdx].btnSayHello.isEnabled = false;
		}
		else
		{
				mItemSetAy[itemIdx].btnSayHello.isEnabled = true;
			}
		}
		else
		{
			mItemSetAy[itemIdx].btnSayHello.isEnabled = false;
		}

		// Ends a running reward effect when the slot now shows a different entry, so the effect
		// does not stay on the wrong player.
		if (mItemSetAy[itemIdx].dataIdx != dataIdx)
		{
			mItemSetAy[itemIdx].effReward.EndEff();
		}

		mItemSetAy[itemIdx].dataIdx = (byte)dataIdx;
	}

	void UpdateUIShow()
	{
		mLblNormalHelloPoint.text = GData.mRoleHelloData.normalHelloPoint.ToString();

		// 30 is the same cost BtnNormalHelloClick requires; sprite index 1 is used at or above it.
		if (GData.mRoleHelloData.normalHelloPoint >= 30)
		{
			imgNormalBg.spriteName = NORMAL_HELLO_PIC[1];
		}
		else
		{
			imgNormalBg.spriteName = NORMAL_HELLO_PIC[0];
		}

		// Special points index SP_HELLO_PIC directly, and any out-of-range value falls back to the
		// first sprite.
		if (GFunction.ChkIdxInAyRange<string>(GData.mRoleHelloData.spHelloPoint, SP_HELLO_PIC))
		{
			imgSpBg.spriteName = SP_HELLO_PIC[GData.mRoleHelloData.spHelloPoint];
		}
		else
		{
			imgSpBg.spriteName = SP_HELLO_PIC[0];
		}

		UpdateBtnSayHelloAll();
	}

	void UpdateBtnSayHelloAll()
	{
		mBtnSayHelloAll.isEnabled = GFunction.ChkCanSayHello();
	}

	void ResetForm()
	{
		// Rewinds the scroll and hides every row, so rows the next ShowList does not fill stay
		// hidden. The indices and clip trackers are reset from the new panel position.
		mDragPanItemList.ResetPosition();

		for (int i = 0; i < mItemSetAy.Length; i++)
		{
			GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
		}

		mNowFstIdxInData = 0;
		mNowFstItemSetIdx = 0;

		mTempPosY = cItemSetTop;

		mClipLastY = mPanItemList.clipRange.y;
		mClipY = mClipLastY;
	}

	bool ChkCanRefresh()
	{
		// The stamp is cleared once GFunction.ChkTimeOut with 10 reports it expired; the method
		// returns true only when no stamp remains.
		if (mNowGameSec != 0 &&
		    GFunction.ChkTimeOut(mNowGameSec, 10))
		{
			mNowGameSec = 0;
		}
		
		return (mNowGameSec == 0);
	}

	#region 按鈕事件

	/// <summary>
	/// Destroys whichever of the other UI017 forms exist; this is used when leaving for the main
	/// screen.
	/// </summary>
	void DestroyRelativeUI()
	{
		if (UI017_FriendsInvite.IsExist)
		{
			UI017_FriendsInvite.DestroyInst();
		}

		if (UI017_FriendsSearch.IsExist)
		{
			UI017_FriendsSearch.DestroyInst();
		}

		if (UI017_SocialInfo.IsExist)
		{
			UI017_SocialInfo.DestroyInst();
		}

		if (UI017_FriendsList.IsExist)
		{
			UI017_FriendsList.DestroyInst();
		}
	}

	void BtnCloseClick()
	{
		Show(false);

		UI017_FriendsList.Inst.OpenFriendList();
	}

	void BtnMainClick()
	{
		// The related forms are destroyed first, then this one is hidden and destroyed only after
		// the main screen is shown.
		DestroyRelativeUI();

		Show(false);

		UI001_Main.Inst.Show(true);

		DestroyInst();
	}

	void BtnNormalHelloClick()
	{
		// Needs 30 normal points. Below that, a message formatted with 30 is shown; otherwise a
		// confirm box is shown, and its callback sends the request.
		if (GData.mRoleHelloData.normalHelloPoint < 30)
		{
			string strMsgBox = string.Format(GFunction.GetCommStr(30120), 30);

			GFunction.ShowMessageBox(strMsgBox);
		}
		else
		{
			GFunction.ShowMessageBox(GFunction.GetCommStr(30122), 
			                         DoNormalHelloClick);
		}
	}

	void DoNormalHelloClick()
	{
		// Mode byte 0 selects a normal hello. mClickBtnType lets ShowReward choose the ticket kind
		// when the reply arrives.
		Com_Socket.Inst.Push<byte>(0);
		Com_Socket.Inst.SendMsg(EProtocol.UI017, EProtocolIdx017.Hello);

		mClickBtnType = 1;
	}

	void BtnSpHelloClick()
	{
		// Same flow as the normal hello, with a threshold of 5 special points.
		if (GData.mRoleHelloData.spHelloPoint < 5)
		{
			string strMsgBox = string.Format(GFunction.GetCommStr(30121), 5);
			
			GFunction.ShowMessageBox(strMsgBox);
		}
		else
		{
			GFunction.ShowMessageBox(GFunction.GetCommStr(30122), 
			                         DoSpHelloClick);
		}
	}
	
	void DoSpHelloClick()
	{
		// Mode byte 1 selects a special hello.
		Com_Socket.Inst.Push<byte>(1);
		Com_Socket.Inst.SendMsg(EProtocol.UI017, EProtocolIdx017.Hello);

		mClickBtnType = 2;
	}

	void BtnSayHelloAllClick()
	{
		uint aGetEnergy = 0;

		// Starts at index 1, so slot 0 of mFriendListAy is never greeted; slots with plId 0 are
		// empty.
		for (int i = 1; i < GData.mFriendListAy.Length; i++)
		{
			if (GData.mFriendListAy[i].plId == 0)
			{
				continue;
			}

			if (GFunction.ChkCanSayHello((byte)i))
			{
				// Each eligible friend gets its own SayHello request with its index and id.
				// sayHelloToday is set locally right away, so the ShowList and button update below
				// reflect it without waiting for the server.
				Com_Socket.Inst.Push<byte>((byte)i);
				Com_Socket.Inst.Push<uint>(GData.mFriendListAy[i].plId);
				Com_Socket.Inst.SendMsg(EProtocol.UI017, EProtocolIdx017.SayHello);

				GMissionMgr.UpdateMissionCond((byte)EMissionCondKind.FriendSayHello, 0);

				GData.mFriendListAy[i].sayHelloToday = 1;

				// One energy is counted per hello sent; for example, three greeted friends show 3
				// on the all-button effect.
				aGetEnergy++;
			}
		}

// 重新顯示畫面
		ShowList();
		UpdateBtnSayHelloAll();

		mEffEnergy.PlayRewardLbl(ERewardKind.Energy, aGetEnergy);
	}

	void BtnEachHelloClick(GameObject gObj)
	{
		// Buttons are named "btnHello_<slot>" in OnLoadComplete, so the part after the underscore
		// is the ring slot. It leads to the row's dataIdx, then the player id, then the friend
		// index.
		string[] aAyName = gObj.name.Split('_');

		int iTempIdx;

		if (int.TryParse(aAyName[1], out iTempIdx) &&
		    GFunction.ChkIdxInAyRange<TOneItemSet>(iTempIdx, mItemSetAy))
		{
			int iNowDataIdx = mItemSetAy[iTempIdx].dataIdx;
			uint aTempPlId = mShowDataList[iNowDataIdx].plId;

			byte aChkIdx = GFunction.ChkPlayerIsFriend(aTempPlId);

			if (GFunction.ChkCanSayHello(aChkIdx))
			{
				Com_Socket.Inst.Push<byte>(aChkIdx);
				Com_Socket.Inst.Push<uint>(aTempPlId);
				Com_Socket.Inst.SendMsg(EProtocol.UI017, EProtocolIdx017.SayHello);
				
				GMissionMgr.UpdateMissionCond((byte)EMissionCondKind.FriendSayHello, 0);
				
				// Marked locally as for the all button; the row's own effect then shows 1 energy.
				GData.mFriendListAy[aChkIdx].sayHelloToday = 1;

				ShowList();
				UpdateBtnSayHelloAll();

// 顯示獲得數值
				mItemSetAy[iTempIdx].effReward.PlayRewardLbl(ERewardKind.Energy, 1);
			}
		}
	}

	#endregion

	protected override void OnLoadComplete()
	{
		mEffReward = ComponentUtil.GetComponent<EffectPos>(ResName + "/EffectPos");

		string gridName = ResName + "/grpFuncBtn";

		imgNormalBg = ComponentUtil.GetComponent<UISlicedSprite>(gridName + "/btnNormalHello/imgNormalBg");
		imgSpBg = ComponentUtil.GetComponent<UISlicedSprite>(gridName + "/btnSpHello/imgSpBg");
		mLblNormalHelloPoint = ComponentUtil.GetComponent<UILabel>(gridName + "/lblNormalHelloPoint");
		
		AddBtnEvent(ResName + "/panTitle/btnClose", "BtnCloseClick");
		AddBtnEvent(ResName + "/panTitle/btnMain", "BtnMainClick");
		
		AddBtnEvent(gridName + "/btnNormalHello", "BtnNormalHelloClick");
		AddBtnEvent(gridName + "/btnSpHello", "BtnSpHelloClick");
		AddBtnEvent(gridName + "/btnSayHello", "BtnSayHelloAllClick");
		mBtnSayHelloAll = ComponentUtil.GetComponent<UIButton>(gridName + "/btnSayHello");
		mEffEnergy = ComponentUtil.GetComponent<EffectPos>(gridName + "/btnSayHello/EffectPos");

		for (int i = 0; i < mItemSetAy.Length; i++)
		{
			// Rows are found by the paths grpItem0 to grpItem8 and stay hidden until ShowList
			// binds them.
			gridName = ResName + "/panItemList/grpItem" + i;

			mItemSetAy[i] = new TOneItemSet((Boolean)true);
			mItemSetAy[i].grpItem = GameObject.Find(gridName);
			mItemSetAy[i].btnSayHello = ComponentUtil.GetComponent<UIButton>(gridName + "/btnHello_" + i);
			AddBtnEvent(gridName + "/btnHello_" + i, "BtnEachHelloClick");
			mItemSetAy[i].imgPlayer = ComponentUtil.GetComponent<UITexture>(gridName + "/imgPlayer");
			mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(gridName + "/lblName");
			mItemSetAy[i].effReward = ComponentUtil.GetComponent<EffectPos>(gridName + "/btnHello_" + i + "/EffectPos");

			GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem, false);
		}
		
		mDragPanItemList = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/panItemList");
		mPanItemList = ComponentUtil.GetComponent<UIPanel>(ResName + "/panItemList");

		// Measured from the prefab, so the scroll step and row spacing follow the layout of rows 0
		// and 1.
		cItemSetTop = mItemSetAy[0].grpItem.transform.localPosition.y;
		cGap = Mathf.Abs(mItemSetAy[1].grpItem.transform.localPosition.y - mItemSetAy[0].grpItem.transform.localPosition.y);
	}

	protected override void OnShow(bool isShow)
	{
		// Hiding does nothing here; showing always rebuilds from the start of the list.
		if (isShow)
		{
			ResetForm();
			
			ShowList();
			
			UpdateUIShow();
		}
	}

	#region 公開方法

	/// <summary>
	/// Handles the GetHello reply: rebuilds the list, shows this form (OnShow fills it) and hides
	/// the friend list.
	/// </summary>
	public void ReceiveHelloMsg(TByteArray aMsg)
	{
		GetShowData(aMsg);

		this.Show(true);

		UI017_FriendsList.Inst.Show(false);
	}

	public void OpenHelloMsgBox()
	{
		// Inside the throttle window the cached list is shown without a request. Otherwise the
		// request is sent, the time is stamped and the wait UI starts; the form opens later
		// through ReceiveHelloMsg.
		if (ChkCanRefresh())
		{
			Com_Socket.Inst.SendMsg(EProtocol.UI017, EProtocolIdx017.GetHello);

			mNowGameSec = GData.mGame_Sec;
			GWaitSvrMgr.Inst.StartWaitServer(EProtocol.UI017, EProtocolIdx017.GetHello);
		}
		else
		{
			this.Show(true);
			
			UI017_FriendsList.Inst.Show(false);
		}
	}

	public void UpdateShowData(uint plId)
	{
		// A plId of 0 rebuilds everything. Any other id redraws in place only the rows bound to
		// that player, skipping rows whose dataIdx is -1 or past the list.
		if (plId == 0)
		{
			ResetForm();
			
			ShowList();
			
			UpdateUIShow();
		}
		else
		{
			for (int i = 0; i < mItemSetAy.Length; i++)
			{
				int iNowDataIdx = mItemSetAy[i].dataIdx;

				if (iNowDataIdx < 0 || iNowDataIdx >= mShowDataList.Count)
				{
					continue;
				}

				if (plId == mShowDataList[iNowDataIdx].plId)
				{
					ShowOneItem(i, 
					            iNowDataIdx,
					            0);
				}
			}
		}
	}

	// 只更新資料顯示
	public void RefreshUIShow()
	{
		ShowList();

		UpdateUIShow();
	}

	// 只更新 Btn 顯示
	public void RefreshBtnSayHello()
	{
		ShowList();

		UpdateBtnSayHelloAll();
	}

	public void ShowReward(uint num)
	{
		// Plays the ticket kind that matches the last button pressed, and nothing when the type is
		// 0. Resetting the type keeps a later reward from reusing it.
		if (mClickBtnType == 1)
		{
			mEffReward.PlayRewardLbl(ERewardKind.GachaTicket, num);
		}
		else if (mClickBtnType == 2)
		{
			mEffReward.PlayRewardLbl(ERewardKind.DateGachaTicket, num);
		}

		mClickBtnType = 0;
	}

	#endregion
}
