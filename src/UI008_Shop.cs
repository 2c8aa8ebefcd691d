/*
 * Shows the shop as a scrolling list of rows, with SHOP_SHOW_COL_NUM card cells per row, grouped
 * by card category. GetShopShowData turns GData.mShopAy into a flat cell list: categories are kept
 * together and each is padded to an even count, so a row never mixes categories. Only MAX_OBJ_NUM
 * row objects exist; Update watches the panel's clip position and, as the list scrolls, shifts the
 * first shown data row and the ring index of the row object that shows it. ShowList then lays out
 * up to MAX_SHOW_NUM rows from those two values. Buying goes from BtnBuyClick through a confirm
 * box to DoBtnBuy, which sends the request.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class UI008_Shop : UISingleton<UI008_Shop>
{
	#region 定義
	/// <summary>
	/// One card cell of a row. itemShowData caches what the cell last showed, so ShowOneItemSet can
	/// skip relabelling when the card has not changed.
	/// </summary>
	private struct TOneItem
	{
		//物件
		public GameObject oneItem;
		public UILabel lblItemName;
		public UILabel lblItemInfo;
		public UILabel lblPrice;
		public UILabel lblNum;
		public GameObject panCard;
		
		//資料
		public TShopShowData itemShowData;

		/// <summary>
		/// The bool parameter is never read; the constructor only gives every field a start value.
		/// </summary>
		public TOneItem(bool boolFlag)
		{
			oneItem = null;
			lblItemName = null;
			lblItemInfo = null;
			lblPrice = null;
			lblNum = null;
			panCard = null;
			itemShowData = new TShopShowData(true);
		}
	}
	private struct TItemSet
	{
		//物件
		public GameObject grpItem;
		public GameObject grpCateTitle;
		public UILabel lblCateTitle;
		public TOneItem[] itemAy;
		
		public TItemSet(bool boolFlag)
		{
			grpItem = null;
			grpCateTitle = null;
			lblCateTitle = null;
			// Allocates SHOP_SHOW_COL_NUM cells and sets entries 0 and 1 explicitly.
			itemAy = new TOneItem[GConst.SHOP_SHOW_COL_NUM];
			itemAy[0] = new TOneItem(true);
			itemAy[1] = new TOneItem(true);
		}
	}
	private struct TShopShowData
	{
		/// <summary>
		/// dataIdx is the 0-based index into GData.mShopAy; a cardId of 0 marks an empty padding
		/// cell.
		/// </summary>
		public ushort dataIdx;
		public ushort cardId;
		
		public TShopShowData(bool boolFlag)
		{
			dataIdx = 0;
			cardId = 0;
		}
	}
	
	/// <summary>
	/// Size of the row object pool; one more than the rows ShowList lays out, so a row can be
	/// reused without disturbing the visible ones.
	/// </summary>
	private const int MAX_OBJ_NUM = 6;
	private const int MAX_SHOW_NUM = 5;
	
	/// <summary>
	/// Top Y position and the two row spacings, measured from the prefab in OnLoadComplete; a row
	/// with a category title needs the larger gap.
	/// </summary>
	private float cItemSetTop;
	private float cGapWithTitle;
	private float cGapNoTitle;
	
	private UIPanel mPanItemList;
	private UIDraggablePanel mDragPanItemList;
	private UILabel mLblCardNum;
	private UILabel mLblMaxCardNum;
	private UILabel mLblMoney;
	
	private TItemSet[] mItemSetAy = new TItemSet[MAX_OBJ_NUM];
	private List<TShopShowData> mShopShowDataList = new List<TShopShowData>();
	/// <summary>
	/// Ring index into mItemSetAy of the row object that shows the first visible data row.
	/// </summary>
	private int mNowFstItemSetIdx;
	/// <summary>
	/// Index in mShopShowDataList of the first visible row's first cell; it always moves in steps
	/// of SHOP_SHOW_COL_NUM.
	/// </summary>
	private int mNowFstIdxInData;
	/// <summary>
	/// Running Y position where ShowOneItemSet places the next row.
	/// </summary>
	private float mTempPosY;
	/// <summary>
	/// Clip Y from the previous frame, used only to tell which way the list moved.
	/// </summary>
	private float mClipLastY;
	/// <summary>
	/// Reference clip Y for the current first row; distFromTopY measures scrolling from this point.
	/// </summary>
	private float mClipY;
	#endregion
	
	void Update()
	{
		if (mPanItemList != null)
		{
			int itemSetGap;
			float distFromTopY = mPanItemList.clipRange.y - mClipY;
			
			// A falling clip Y is handled as dragging upward. Example: a no-title gap of 120 gives
			// itemSetGap −120, so once the clip has moved 60 below mClipY the first row advances
			// by one and mClipY moves down by 120 to match.
			if (mPanItemList.clipRange.y < mClipLastY)
			{
				//往上拉
				if (mItemSetAy[mNowFstItemSetIdx].grpCateTitle.activeSelf)
				{
					itemSetGap = -(int)cGapWithTitle;
				}
				else
				{
					itemSetGap = -(int)cGapNoTitle;
				}
				
				if (distFromTopY <= itemSetGap / 2
				    && mNowFstIdxInData + MAX_SHOW_NUM * 2 < mShopShowDataList.Count)
				{
					mNowFstIdxInData += GConst.SHOP_SHOW_COL_NUM;
					mNowFstItemSetIdx++;
					if (mNowFstItemSetIdx >= MAX_OBJ_NUM)
					{
						mNowFstItemSetIdx = 0;
					}
					// The new first row keeps its current Y, and ShowList lays the following rows
					// out below it.
					mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
					ShowList();
					mClipY += itemSetGap;
				}
			}
			else if (mPanItemList.clipRange.y > mClipLastY)
			{
				//往下滑
				if (mItemSetAy[mNowFstItemSetIdx].grpCateTitle.activeSelf)
				{
					itemSetGap = -(int)cGapWithTitle;
				}
				else
				{
					itemSetGap = -(int)cGapNoTitle;
				}
				
				// Steps back as soon as the first row's top comes into view; mTempPosY is placed
				// one row above the current first row.
				if (distFromTopY >= 0)
				{
					mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;//在設定要show出來的上個itemSet , pos Y
					if (mItemSetAy[mNowFstItemSetIdx].grpCateTitle.activeSelf)
					{
						mTempPosY += cGapWithTitle;
					}
					else
					{
						mTempPosY += cGapNoTitle;
					}
					
					// At data index 0 there is no earlier row, so only the reference is reset.
					if (mNowFstIdxInData - GConst.SHOP_SHOW_COL_NUM >= 0)
					{
						mNowFstIdxInData -= GConst.SHOP_SHOW_COL_NUM;
						mNowFstItemSetIdx--;
						if (mNowFstItemSetIdx < 0)
						{
							mNowFstItemSetIdx = MAX_OBJ_NUM - 1;
						}
						ShowList();
						mClipY -= itemSetGap;
					}
					if (mNowFstIdxInData == 0)
					{
						mClipY = -1;
					}
				}
			}
			
			// Stored every frame, so only movement since the last frame sets the direction.
			mClipLastY = mPanItemList.clipRange.y;
		}//if (mPanItemList != null)
	}
	
	void GetShopShowData()
	{
		List<TShopShowData> tmpCardList = new List<TShopShowData>();
		int kindFilterIdx;
		if (mShopShowDataList == null)
		{
			mShopShowDataList = new List<TShopShowData>();
		}
		else
		{
			mShopShowDataList.Clear();
		}
		
		// Categories run from Equip to Max inclusive, and the whole shop array is scanned once per
		// category, so the cells come out grouped by category in shop order within each group.
		for (kindFilterIdx = (byte)ECardCate.Equip; 
		     kindFilterIdx <= (byte)ECardCate.Max; 
		     kindFilterIdx++)
		{
			tmpCardList.Clear();
			int j = 0;
			for (;j < GData.mShopAy.Length;j++)
			{
				TCardData cardData = GCardSys.GetCardData(GData.mShopAy[j]);
				if (GCardSys.ChkCardCate(cardData.cardKind)
					&& cardData.cardKind == kindFilterIdx)//過濾出此類道具
				{
					TShopShowData tmpCard = new TShopShowData(true);
					tmpCard.dataIdx = (ushort)j;
					tmpCard.cardId = GData.mShopAy[j];
					tmpCardList.Add(tmpCard);
				}
			}
			j = 0;
			for (;j < tmpCardList.Count;j++)
			{
				mShopShowDataList.Add(tmpCardList[j]);
			}
			// Example: 3 equip cards become 3 cells plus 1 empty cell, which is 2 rows. This keeps
			// every category starting a new row and the list length even, which ShowList relies on
			// when it reads cell j + 1.
			if (tmpCardList.Count % 2 != 0)//若非偶數個, 補一格空物件
			{
				mShopShowDataList.Add(new TShopShowData(true));
			}
		}
	}
	
	//列表呈現
	void ShowList()
	{
		int showItemNum = 0;
		int usedItemSetNum = mNowFstItemSetIdx;//參與show item區塊的item數
		byte lastCate = (byte)ECardCate.None;
		byte showTitleCate = (byte)ECardCate.None;
		
		// Each pass lays out one row from cells j and j + 1 and places it in the next row object
		// of the ring, stopping after MAX_SHOW_NUM rows or at the end of the data.
		for (int j = mNowFstIdxInData;j < mShopShowDataList.Count;j += GConst.SHOP_SHOW_COL_NUM)
		{
			if (j == 0)
			{
				// The row at data index 0 always shows a title and resets the layout to the top
				// position.
				showTitleCate = GCardSys.GetCardKind(mShopShowDataList[j].cardId);
				mTempPosY = cItemSetTop;//一開始要show的第一個itemSet , pos Y
			}
			else
			{
				lastCate = GCardSys.GetCardKind(mShopShowDataList[j - 1].cardId);
				showTitleCate = GCardSys.GetCardKind(mShopShowDataList[j].cardId);
				// A row shows a title only when its first card's kind differs from the cell just
				// before it.
				if (showTitleCate == lastCate)
				{
					showTitleCate = (byte)ECardCate.None;
				}
				
				// The first row of this layout stays at mTempPosY as set by the caller; each later
				// row steps down by the gap that matches whether it has a title.
				if (j != mNowFstIdxInData)
				{
					//不是第一筆itemSet數值
					if (showTitleCate == (byte)ECardCate.None)
					{
						mTempPosY -= cGapNoTitle;
					}
					else
					{
						mTempPosY -= cGapWithTitle;
					}
				}
			}
			
			ShowOneItemSet(usedItemSetNum, showTitleCate, 
			               mShopShowDataList[j], mShopShowDataList[j + 1]);
			usedItemSetNum++;
			if (usedItemSetNum >= MAX_OBJ_NUM)
			{
				usedItemSetNum = 0;
			}
			
			showItemNum++;
			if (showItemNum >= MAX_SHOW_NUM)
			{
				break;
			}
		}
	}//ShowList()
	
	//顯示一組商品, per組最多顯示2個, 有title的顯示title
	void ShowOneItemSet(int aIdx, byte showTitleCate, 
	                    params TShopShowData[] itemDataAy)
	{
		// Needs exactly one data entry per column; any other count leaves the row untouched.
		if (itemDataAy.Length != GConst.SHOP_SHOW_COL_NUM)
		{
			return;
		}
		GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpItem, true);
		TransformUtil.SetLocalPositionY(mItemSetAy[aIdx].grpItem.transform, mTempPosY);
		for (int j = 0; j < itemDataAy.Length; j++)
		{
			if (itemDataAy[j].cardId != 0)
			{
				GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].itemAy[j].oneItem, true);
				// Labels are rewritten only when a different card moves into the cell; this resets
				// the quantity to "1" and shows the unit price with thousands separators, so a
				// reused cell with the same card keeps the quantity the player chose.
				if (itemDataAy[j].cardId != mItemSetAy[aIdx].itemAy[j].itemShowData.cardId)
				{
					mItemSetAy[aIdx].itemAy[j].lblItemName.text = GCardSys.GetCardName(itemDataAy[j].cardId);
					mItemSetAy[aIdx].itemAy[j].lblItemInfo.text = GCardSys.GetCardInfo(itemDataAy[j].cardId);
					mItemSetAy[aIdx].itemAy[j].lblNum.text = "1";
					mItemSetAy[aIdx].itemAy[j].lblPrice.text = GCardSys.GetCardPrice(itemDataAy[j].cardId).ToString("#,0");
					GCardSys.SetCardHead(mItemSetAy[aIdx].itemAy[j].panCard, itemDataAy[j].cardId, 1);
					
					mItemSetAy[aIdx].itemAy[j].itemShowData.cardId = itemDataAy[j].cardId;
					mItemSetAy[aIdx].itemAy[j].itemShowData.dataIdx = itemDataAy[j].dataIdx;
				}
			}
			else 
			{
				GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].itemAy[j].oneItem, false);
			}
		}//for j
		
		//顯示title
		if (GCardSys.ChkCardCate(showTitleCate))
		{
			GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpCateTitle, true);
			mItemSetAy[aIdx].lblCateTitle.text = GCardSys.GetCardCateName(showTitleCate);
		}
		else 
		{
			GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpCateTitle, false);
		}
	}//ShowOneItemSet(showData)
	
	//購買商品
	void DoBtnBuy(int aIdx, int cardId, int buyNum)
	{
		// aIdx is the 1-based shop index (dataIdx + 1 from BtnBuyClick); the buy is sent only if
		// that shop entry still holds the same card. Index, card id and quantity are pushed as
		// ushorts in this order.
		if (cardId != 0
		    && aIdx > 0
		    && GData.mShopAy[aIdx - 1] == cardId)
		{
			//aIdx從1開始
			Com_Socket.Inst.Push<ushort>((ushort)aIdx); 
			Com_Socket.Inst.Push<ushort>((ushort)cardId);
			Com_Socket.Inst.Push<ushort>((ushort)buyNum);
			Com_Socket.Inst.SendMsg((byte)EMsgType.Shop, 
			                        (byte)EFuncMsg.Func_Buy);
			GWaitSvrMgr.Inst.StartWaitServer((byte)EMsgType.Shop, 
			                                 (byte)EFuncMsg.Func_Buy);
		}
	}
	
	//修正購買數量相對應的金額顯示
	void UpdateItemSellVal(int itemId)
	{
		int itemSellNum = 0;
		// itemId is the number embedded in the button name: row object index × SHOP_SHOW_COL_NUM +
		// column; with 2 columns, 7 gives row 3, column 1.
		int itemSetIdx = itemId / GConst.SHOP_SHOW_COL_NUM;
		int itemIdx = itemId % GConst.SHOP_SHOW_COL_NUM;
		if (GFunction.ChkIdxInAyRange(itemSetIdx, mItemSetAy)
		    && GFunction.ChkIdxInAyRange(itemIdx, mItemSetAy[itemSetIdx].itemAy)
		    && int.TryParse(mItemSetAy[itemSetIdx].itemAy[itemIdx].lblNum.text, out itemSellNum))
		{
			// The price shown becomes unit price × the chosen quantity, parsed back from the
			// quantity label.
			mItemSetAy[itemSetIdx].itemAy[itemIdx].lblPrice.text 
				= (GCardSys.GetCardPrice(mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.cardId) * itemSellNum).ToString("#,0");
		}
	}
	
	#region UI event
	void BtnBuyClick(GameObject gObj)
	{
		//btnBuy_
		if (gObj == null)
		{
			return;
		}
		
		// Button names look like "btnBuy_N"; N is split out and turned into a row and a column the
		// same way as in UpdateItemSellVal.
		string[] uiNameAy = gObj.name.Split(new char[]{'_'});
		string msgStr = string.Empty;
		uint cost = 0;
		int itemSetIdx;
		int itemIdx;
		
		int itemId;//修正資料Id
		if(int.TryParse(uiNameAy[1], out itemId))
		{
			itemSetIdx = itemId / GConst.SHOP_SHOW_COL_NUM;
			itemIdx = itemId % GConst.SHOP_SHOW_COL_NUM;
			
			int buyNum;
			// Needs a real card, a readable quantity and bag room for that many cards; if any
			// check fails, nothing is shown.
			if (mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.cardId != 0
			    && int.TryParse(mItemSetAy[itemSetIdx].itemAy[itemIdx].lblNum.text, out buyNum)
			    && GFunction.ChkBagHasSpace(buyNum))
			{
				//確認是否金額足夠
				if (GCardSys.ChkBuyCardMoneyEnough(mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.cardId, buyNum))
				{
					cost = GCardSys.GetCardPrice(mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.cardId, (uint)buyNum);
					
					ushort showCardId = mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.cardId;
					msgStr = string.Format(GFunction.GetCommStr(32), 
					                       cost,
					                       GCardSys.GetCardRarityStr(showCardId),
					                       GCardSys.GetCardName(showCardId),
					                       buyNum);
					// The confirm box gets the cost as a negative amount and DoBtnBuy as the
					// callback, with the 1-based shop index, card id and quantity.
					GFunction.ShowShopMsgBox(GFunction.GetCommStr(30149), msgStr, -(int)cost, DoBtnBuy, 
					                         mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.dataIdx + 1, 
					                         mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.cardId, 
					                         buyNum);
				}
				else 
				{
					GFunction.ShowMessageBox((ushort)EMessage.Label_LackMoney);
				}
			}//if cardId != 0
		}//if int.TryParse(uiNameAy[1], out itemId)
	}//BtnBuyClick(GameObject gObj)
	
	void BtnItemInfoClick(GameObject gObj)
	{
		//btnItem_
		if (gObj == null)
		{
			return;
		}
		
		string[] uiNameAy = gObj.name.Split(new char[]{'_'});
		int itemSetIdx;
		int itemIdx;
		int modNum;
		if (int.TryParse(uiNameAy[1], out modNum))
		{
			//修正資料Id
			itemSetIdx = modNum / GConst.SHOP_SHOW_COL_NUM;
			itemIdx = modNum % GConst.SHOP_SHOW_COL_NUM;
			UI002_CardInfo.Inst.SetData(mItemSetAy[itemSetIdx].itemAy[itemIdx].itemShowData.cardId);
		}
	}//BtnItemInfoClick(GameObject gObj)
	
	void BtnNumSelClick(GameObject gObj)
	{
		//btnNumSel
		if (gObj == null)
		{
			return;
		}
		
		string[] uiNameAy = gObj.name.Split(new char[]{'_'});
		int itemSetIdx;
		int itemIdx;
		int modNum;
		if (int.TryParse(uiNameAy[1], out modNum))
		{
			//修正資料Id
			itemSetIdx = modNum / GConst.SHOP_SHOW_COL_NUM;
			itemIdx = modNum % GConst.SHOP_SHOW_COL_NUM;
			// Opens a number picker limited to 1 to 10 that writes into the cell's quantity label;
			// UpdateItemSellVal gets the button number so the price can be refreshed.
			UI001_Combobox.Inst.ShowIntPickerEx(mItemSetAy[itemSetIdx].itemAy[itemIdx].lblNum, 
			                                    UpdateItemSellVal, modNum, 1, 10);
		}
	}//BtnNumSelClick(GameObject gObj)
	
	void BtnCloseClick()
	{
		Show(false);
		// Close goes back to the menu; the Main button goes back to the main screen. Both destroy
		// this instance.
		UI001_Menu.Inst.OpenMenu(0);
		DestroyInst();
	}
	
	void BtnMainClick()
	{
		Show(false);
		UI001_Main.Inst.Show(true);
		DestroyInst();
	}
	#endregion
	#region override
	protected override void OnLoadComplete()
	{
		string uiName = string.Empty;
		
		// Puts the shop on the bottom UI layer.
		ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Bottom;
		//grpItemList
		uiName = ResName + "/panItemList";
		mPanItemList = ComponentUtil.GetComponent<UIPanel>(uiName);
		mDragPanItemList = ComponentUtil.GetComponent<UIDraggablePanel>(uiName);
		
		//grpInfo
		uiName = ResName + "/grpInfo";
		mLblCardNum = ComponentUtil.GetComponent<UILabel>(uiName + "/lblCardNum");
		mLblMaxCardNum = ComponentUtil.GetComponent<UILabel>(uiName + "/lblMaxCardNum");
		mLblMoney = ComponentUtil.GetComponent<UILabel>(uiName + "/lblMoney");
		
		
		//panItemList
		int modNum = 0;
		for (int j = 0; j < MAX_OBJ_NUM; j++)
		{
			uiName = ResName + "/panItemList/grpItem" + j.ToString();
			mItemSetAy[j] = new TItemSet(true);
			//init
			mItemSetAy[j].grpItem = GameObject.Find(uiName);
			mItemSetAy[j].grpCateTitle = GameObject.Find(uiName + "/grpCateTitle");
			mItemSetAy[j].lblCateTitle = ComponentUtil.GetComponent<UILabel>(uiName + "/grpCateTitle/lblCateTitle");
			
			for (int k = 0; k < GConst.SHOP_SHOW_COL_NUM; k++)
			{
				uiName = ResName + "/panItemList/grpItem" + j.ToString() + "/item" + k.ToString();
				// modNum numbers the cells across the pool and is built into each button's name,
				// so the click handlers can recover the row and column by division and remainder.
				modNum = j * GConst.SHOP_SHOW_COL_NUM + k;
				
				mItemSetAy[j].itemAy[k].oneItem = GameObject.Find(uiName);
				mItemSetAy[j].itemAy[k].panCard = GameObject.Find(uiName + "/btnItem_" + modNum + "/panCard");
				mItemSetAy[j].itemAy[k].lblItemInfo = ComponentUtil.GetComponent<UILabel>(uiName + "/lblItemInfo");
				mItemSetAy[j].itemAy[k].lblItemName = ComponentUtil.GetComponent<UILabel>(uiName + "/lblItemName");
				mItemSetAy[j].itemAy[k].lblNum = ComponentUtil.GetComponent<UILabel>(uiName + "/btnNumSel_" + modNum + "/lblNum");
				mItemSetAy[j].itemAy[k].lblPrice = ComponentUtil.GetComponent<UILabel>(uiName + "/lblPrice");
				
				AddBtnEvent(uiName + "/btnBuy_" + modNum, "BtnBuyClick");
				AddBtnEvent(uiName + "/btnItem_" + modNum, "BtnItemInfoClick");
				AddBtnEvent(uiName + "/btnNumSel_" + modNum, "BtnNumSelClick");
			}
			
			// All pool rows start hidden; ShowList turns on the rows it uses.
			GameObjectUtil.SetGobjActive(mItemSetAy[j].grpItem, false);
		}//for j
		
		//btn
		AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
		AddBtnEvent(ResName + "/btnMain", "BtnMainClick");
		
		//record dataAy, pos
		cItemSetTop = mItemSetAy[0].grpItem.transform.localPosition.y;//第一個itemSet , pos Y
		// Gaps are measured from the prefab: rows 0 to 1 give the no-title spacing and rows 1 to 2
		// the with-title spacing, as absolute differences.
		cGapNoTitle = Mathf.Abs(mItemSetAy[1].grpItem.transform.localPosition.y - mItemSetAy[0].grpItem.transform.localPosition.y);
		cGapWithTitle = Mathf.Abs(mItemSetAy[2].grpItem.transform.localPosition.y - mItemSetAy[1].grpItem.transform.localPosition.y);
		
		// The cell list is built once when loading, not on each show.
		GetShopShowData();
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow == true) 
		{
			mNowFstIdxInData = 0;
			mNowFstItemSetIdx = 0;
			mTempPosY = cItemSetTop;
			// The panel is reset before its clip Y is read, so mClipLastY and mClipY both start
			// from the top position.
			mDragPanItemList.ResetPosition();
			mClipLastY = mPanItemList.clipRange.y;
			mClipY = mClipLastY;
			
			ShowList();
			UpdateMoney();
			UpdateCardNum();
		} 
		else 
		{
			if (UI002_CardInfo.IsExist)
			{
				UI002_CardInfo.Inst.Show(false);
				UI002_CardInfo.DestroyInst();
			}
		}
	}
	#endregion
	
	public void UpdateMoney()
	{
		mLblMoney.text = GData.mRoleData.Coin.ToString("#,0");
	}
	
	public void UpdateCardNum()
	{
		// Capacity shown is bagVolume × 50; for example a volume of 3 shows 150.
		mLblMaxCardNum.text = (GData.mRoleBagData.bagVolume * 50).ToString();
		mLblCardNum.text = GFunction.GetBagCardNum().ToString();
	}
}
