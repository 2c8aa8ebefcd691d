/*
 * Shows the gem products the player can buy and starts a purchase. OnLoadComplete clones one row
 * per product from a template and names each clone by its index, so BuyIn can map a clicked button
 * back to its product. OnShow asks the server for the product list (only when _Is168 is off) and
 * fills names and prices through SetProduct. SetBonus then fills the bonus labels, the banner and
 * the gem total, so the rows must already exist. Payment goes through GDaldarioConnector.Pay when
 * _Is168 is on and through GStoreKitManager.Buy otherwise, with a confirmation box first on a
 * first purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>內購儲值抽卡點數畫面</summary>
public class UI009_Prepaid : UISingleton<UI009_Prepaid>
{
	/// <summary>儲值商品數量</summary>
	private int ItemNum
	{
		// Sets how many rows OnLoadComplete builds, and so how many entries mItemList has. It is
		// the IAP dictionary's entry count for Taiwan with _Is168 on Android, and the ProductID
		// length in every other case.
		get
		{
			if ((int)GDefine._Area == (int)EArea.Taiwan && GDefine._Is168 && Application.platform == RuntimePlatform.Android)
				return GData.mMyCardValueDicAy[(int)EDeduction.IAP].Count;

			return GDefine.ProductID.Length;
		}
	}
	//---TOP---
	/// <summary>取得商品 花費金額 購買數量</summary>
	private ushort[] mP168Price = new ushort[5];
	/// <summary>嬋果商品索引</summary>
	private int mCurProductIdx;

	/// <summary>單品item</summary>
	private struct Item { public UILabel NameL, BonusL, PriceL; public GameObject BonusObj, BtnObj; public Item(bool boolFlag) { NameL = null; BonusL = null; PriceL = null; BonusObj = null; BtnObj = null; } }
	/// <summary>
	/// One entry per built row. The list index equals the row button's name.
	/// </summary>
	private List<Item> mItemList = new List<Item>();

	private UISlicedSprite mBanner;
	private UILabel mGemL;
	private GameObject mList, mMyCard;
	private GameObject mItemModel;

	/// <summary>
	/// Gem count parsed in BuyIn and passed to GStoreKitManager.Buy by FirstPurchase.
	/// </summary>
	private double mGemNum;

	/// <summary>
	/// Per-product bonus stored by SetBonus and indexed like mItemList. BuyIn reads it, so SetBonus
	/// must run before any row can be bought.
	/// </summary>
	private ushort[] mBonusNum;
	public Action mSuccessAct;

    //---Button---

	/// <summary>關閉畫面</summary>
	private void CloseUI()
	{
		// Returns to the first of these screens that exists, checked in this order, then unmutes
		// music and destroys this singleton.
		if (MonoSingleton<UI004_Explore>.IsExist)
			MonoSingleton<UI004_Explore>.Inst.Show(true);
		else if (MonoSingleton<UI023_BossExplore>.IsExist)
			MonoSingleton<UI023_BossExplore>.Inst.Show(true);
		else if (MonoSingleton<UI009_Cashapon>.IsExist)
			MonoSingleton<UI009_Cashapon>.Inst.OpenGaSha();
		else
			MonoSingleton<UI001_Main>.Inst.Show(true);

		MonoSingleton<AudioSys>.Inst.MuteMusic(false);
		Show(false);
		MonoSingleton<UI009_Prepaid>.DestroyInst();
	}

	/// <summary>首次儲值</summary>
	private void FirstPurchase()
	{
		if (GDefine._Is168)
		{
			// The text after the first 'm' in the product ID is the gem count used in the payment
			// description. If there is no 'm', no payment is made.
			string[] strAy = GDefine.ProductID[mCurProductIdx].Split('m');
			if (strAy.Length > 1)
				GDaldarioConnector.Pay(GDefine.ProductID[mCurProductIdx], string.Format(GFunction.GetCommStr(ECS.s10129), strAy[1]), mP168Price[mCurProductIdx]);
		}
		else
			GStoreKitManager.Buy(mCurProductIdx, mGemNum);
	}

	/// <summary>購買</summary>
	private void BuyIn(GameObject go)
	{
		// With an order still pending, a box offers to resend that order and no new purchase
		// starts.
		if (GDefine._Is168 && GDaldarioConnector.Connector.CheckExistOrder())
		{
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(ECS.s10053), GFunction.GetCommStr(ECS.s10060), GDaldarioConnector.Connector.ReSend);
			return;
		}

		// Button names are row indices set in OnLoadComplete, so parsing the name recovers the
		// product index.
		ushort idx = 0;
		if (ushort.TryParse(go.name, out idx))
			mCurProductIdx = idx;

		string str = string.Empty;
		// Gem count text comes from the product ID when _Is168 is on, otherwise from the digits of
		// the store title. For example, the title "120 Gems" gives "120" and num 120. If the text
		// is not a number or is above 65535, num stays 0.
		if (GDefine._Is168)
		{
			string[] strAy = GDefine.ProductID[idx].Split('m');
			str = strAy[1];
		}
		else
			str = System.Text.RegularExpressions.Regex.Replace(GStoreKitManager.Products[idx].title, "[^0-9]", string.Empty);

		ushort num = 0;
		ushort.TryParse(str, out num);

		mGemNum = num;

		// The first-purchase box shows the base amount and base plus bonus. For example, 120 with
		// a bonus of 120 shows 240. Accepting the box calls FirstPurchase.
		if (IsFirstPurchase())  // 第一次儲值彈窗
			MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(ECS.s10051), str, num + mBonusNum[idx]), FirstPurchase);
		else if (GDefine._Is168)  // 嬋果無彈窗
			GDaldarioConnector.Pay(GDefine.ProductID[idx], string.Format(GFunction.GetCommStr(ECS.s10129), str), mP168Price[idx]);
		else  // 平台彈窗
			GStoreKitManager.Buy(idx, num);
	}

	private void B_MyCard()
	{
		MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.PrePaid);
	}

	/// <summary>設置商品信息--名字、價格</summary>
	private void SetProduct()
	{
		//嬋果信方式
		if (GDefine._Is168)
		{
			// With _Is168 on, the list stays at x 0 and the MyCard button is hidden.
			TransformUtil.SetLocalPositionX(mList.transform, 0);
			GameObjectUtil.SetGobjActive(mMyCard, false);

			int i = 0;
			// Rows are filled in the dictionary's key order. Each key is the TWD price and its
			// value is the gem count shown.
			foreach (ushort price in GData.mMyCardValueDicAy[(int)EDeduction.IAP].Keys)
			{
				mItemList[i].NameL.text = GData.mMyCardValueDicAy[(int)EDeduction.IAP][price] + " " + GFunction.GetCommStr(ECS.s30309);
				mItemList[i].PriceL.text = "TWD " + price.ToString("#,0");
				mP168Price[i] = price;
				i++;
			}

			// An all-zero bonus array is passed, so each row shows a bonus only on a first
			// purchase, and then it shows the base amount alone.
			SetBonus(new ushort[GData.mMyCardValueDicAy[(int)EDeduction.IAP].Count]);
		}
		else
		{
			// Japan hides the MyCard button and keeps the list at x 0. Other areas shift the list
			// left by 80 and show the button.
			if (GDefine._Area == EArea.Japan)
			{
				TransformUtil.SetLocalPositionX(mList.transform, 0);
				GameObjectUtil.SetGobjActive(mMyCard, false);
			}
			else
			{
				TransformUtil.SetLocalPositionX(mList.transform, -80);
				GameObjectUtil.SetGobjActive(mMyCard, true);
			}

			//平台商品方式
			for (int i = 0; i < GStoreKitManager.Products.Count; i++)
			{
				// The name is the title text before the first '(': "120 Gems (App)" becomes "120
				// Gems ". The store's price string is shown as given.
				string[] str = GStoreKitManager.Products[i].title.Split('(');
				mItemList[i].NameL.text = str[0];
				mItemList[i].PriceL.text = GStoreKitManager.Products[i].price;
			}
		}
	}

	/// <summary>切換儲值獎勵橫幅</summary>
	private void SwitchBanner()
	{
		if (IsFirstPurchase())
			mBanner.spriteName = "C1UI_243";
		else
			mBanner.spriteName = "C1UI_243a";
	}

    /// <summary>是否首次儲值</summary>
    private bool IsFirstPurchase()
    {
        // Any positive mIsFirstPurchase counts as a first purchase. This choice drives the banner,
        // the bonus display and the confirmation box.
        if (GData.mIsFirstPurchase > 0)
            return true;

        return false;
    }

	protected override void OnLoadComplete()
	{
		mList = GameObjectUtil.FindChildGameObjectByName(gameObject, "G2");
		mItemModel = GameObjectUtil.FindChildGameObjectByName(gameObject, "ItemModel");

		for (int i = 0; i < ItemNum; i++)
		{
			Item item = new Item(true);

			item.BtnObj = UnityEngine.Object.Instantiate(mItemModel) as GameObject;
			item.BtnObj.transform.parent = mList.transform;
			// Rows stack downward every 135 units starting at -60, so row 2 sits at -330.
			item.BtnObj.transform.localPosition = new Vector3(0, (-135 * i) - 60, 0);
			item.BtnObj.transform.localScale = new Vector3(1, 1, 1);
			// BuyIn parses this name back into the product index.
			item.BtnObj.name = i.ToString();

			item.NameL = GameObjectUtil.FindChildGameObjectByName(item.BtnObj, "L0").GetComponent<UILabel>();
			item.BonusL = GameObjectUtil.FindChildGameObjectByName(item.BtnObj, "L1").GetComponent<UILabel>();
			item.PriceL = GameObjectUtil.FindChildGameObjectByName(item.BtnObj, "L2").GetComponent<UILabel>();
			item.BonusObj = GameObjectUtil.FindChildGameObjectByName(item.BtnObj, "S1");
			// The bonus badge stays hidden until SetBonus decides whether to show it.
			GameObjectUtil.SetGobjActive(item.BonusObj, false);

			AddBtnEvent(item.BtnObj, "BuyIn");

			mItemList.Add(item);
		}

		// SetProduct later shows or hides this button depending on area and mode.
		mMyCard = GameObjectUtil.FindChildGameObjectByName(gameObject, "B2");
		AddBtnEvent(mMyCard, "B_MyCard");

		mGemL = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/L2");
		AddBtnEvent(ResName + "/B1", "CloseUI");

		mBanner = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/S2");
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			// Only outside _Is168 is a product-list request sent and a server wait started. With
			// _Is168 on, SetProduct builds the zero bonus array itself.
			if (!GDefine._Is168) // 嬋果在這邊不需要取得server是否享有Bonus
			{
				MonoSingleton<Com_Socket>.Inst.SendMsg(ECmd.StoreKit, (byte)EStoreKit.ProductList);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(ECmd.StoreKit, (byte)EStoreKit.ProductList);
			}
			// Names and prices are filled right away, without waiting for the server reply.
			SetProduct();

			if (mSuccessAct != null)
			{
				// The callback runs once and is then cleared, so a later show does not run it
				// again.
				mSuccessAct();
				mSuccessAct = null;
			}
			
		}
	}

	/// <summary>設置儲值禮設定 </summary>
	/// <param name="bonus">ushort[] 對應getProductList的ProductList區段，設定為 0 => no bonus </param>
	public void SetBonus(ushort[] bonus)
	{
		mBonusNum = new ushort[bonus.Length];
		mBonusNum = bonus;
		
		// Each row takes one of three looks. On a first purchase it shows base plus bonus, for
		// example 120 + 30 = "150". Otherwise a positive bonus shows the bonus alone, and a zero
		// bonus hides the badge. The name label moves up 20 whenever the badge shows. bonus.Length
		// must not exceed mItemList.Count.
		for (int i = 0; i < bonus.Length; i++)
		{
			if (IsFirstPurchase())
			{
				ushort num = 0;
				string str = string.Empty;
				if (GDefine._Is168)
				{
					string[] strAy = GDefine.ProductID[i].Split('m');
					if (strAy.Length > 1)
						str = strAy[1];
				}
				else
					str = System.Text.RegularExpressions.Regex.Replace(GStoreKitManager.Products[i].title, "[^0-9]", string.Empty);

				// If the amount does not parse, the label keeps its old text but the badge is
				// still shown.
				if (ushort.TryParse(str, out num))
					mItemList[i].BonusL.text = (num + mBonusNum[i]).ToString("#,0");

				GameObjectUtil.SetGobjActive(mItemList[i].BonusObj, true);
				TransformUtil.SetLocalPositionY(mItemList[i].NameL.gameObject.transform, 20);
			}
			else if (bonus[i] > 0)
			{
				mItemList[i].BonusL.text = mBonusNum[i].ToString("#,0");
				GameObjectUtil.SetGobjActive(mItemList[i].BonusObj, true);
				TransformUtil.SetLocalPositionY(mItemList[i].NameL.gameObject.transform, 20);
			}
			else
			{
				mItemList[i].BonusL.text = string.Empty;
				GameObjectUtil.SetGobjActive(mItemList[i].BonusObj, false);
				TransformUtil.SetLocalPositionY(mItemList[i].NameL.gameObject.transform, 0);
			}
		}

		// Banner and gem total refresh after every row is set.
		SwitchBanner();
		mGemL.text = GData.mRoleData.Gem.ToString("#,0");
	}

	/// <summary>外部打開商店</summary>
	public void OpenStore(Action act)
	{
		// Stores the callback for OnShow. Show is called here only when _Is168 is on; otherwise
		// only the product list is requested.
		mSuccessAct = act;

		if (GDefine._Is168)
			Show(true);
		else
			GStoreKitManager.RequstPuductList();
	}
}
