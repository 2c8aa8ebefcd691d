/*
 * A coupon shop for the current gacha machine, offering packs of 1, 5 and 10 coupons at the
 * machine's gem prices. OnShow fills in prices, icons and titles, or closes at once when the
 * machine's Consume is not positive. A buy button either confirms the purchase and sends it to the
 * server, or, when gems run short, opens a top-up screen.
 */
using UnityEngine;
using PaperioNetwork;
using Holoville.HOTween;

public class UI009_CashaponShop : UISingleton<UI009_CashaponShop>
{
	//--------------------------------------------------------------------------------
	// Private Value
	//--------------------------------------------------------------------------------
	private int mCurSelIdx;
	private uint[]	mPrice			= new uint[3];
	private UILabel[]	mPriceL			= new UILabel[3];
	private UILabel[]	mTitleL			= new UILabel[3];
	private UISlicedSprite[]	mCouponS			= new UISlicedSprite[3];
	private GameObject[]	mBuyBtn			= new GameObject[3];
	//--------------------------------------------------------------------------------
	// Private Function Area
	//--------------------------------------------------------------------------------
	private void CloseUI()
	{
		Show(false);
		MonoSingleton<UI009_CashaponShop>.DestroyInst();
	}

	private byte GetCouponNum(int idx)
	{
		// Index 0 gives 1; other indexes give idx*5, so 1 gives 5 and 2 gives 10.
		if(idx == 0)
		{
			return 1;
		}
		else
		{
			return (byte)(idx * 5);
		}
	}

	private bool ChkGemEnough(int idx)
	{
		if(GData.mRoleData.Gem >= mPrice[idx])
		{
			return true;
		}

		return false;
	}

	private void BuyCouponOk()
	{
		TMachine machineData = MonoSingleton<UI009_Cashapon>.Inst.CurMachine;

		// Message 14,1 is built in this order: machine key, machine number, SN, coupon count,
		// price. The code then waits for the server.
		MonoSingleton<Com_Socket>.Inst.Push<ushort>		(machineData.MachineKey);
		MonoSingleton<Com_Socket>.Inst.Push<byte>		(machineData.MachineNO);
		MonoSingleton<Com_Socket>.Inst.Push<uint>		(machineData.SN);
		MonoSingleton<Com_Socket>.Inst.Push<byte>		(GetCouponNum(mCurSelIdx));
		MonoSingleton<Com_Socket>.Inst.Push<uint>		(mPrice[mCurSelIdx]);
		MonoSingleton<Com_Socket>.Inst.SendMsg			(14, 1);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer	(3, 0);
	}

	private void BuyIn(GameObject go)
	{
		for(int i = 0; i < mBuyBtn.Length; ++i)
		{
			// The button's index doubles as the pack index.
			if(go == mBuyBtn[i])
			{
				mCurSelIdx = i;

				if(ChkGemEnough(i))
				{
					string _cap					= GFunction.GetCommStr(10011);
					string _message				= string.Format(GFunction.GetCommStr(10013), mPrice[i], string.Empty, GetCouponNum(mCurSelIdx));

					MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(_cap, _message, BuyCouponOk);
				}
				else
				{
					// APK builds open the Android top-up screen, which returns to the gacha if
					// that screen still exists and to the main screen otherwise; the shop then
					// closes.
					if(GDefine._IsAPK)
					{
						if(MonoSingleton<UI009_Cashapon>.IsExist)
						{
							MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.Cashapon);
						}
						else
						{
							MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.Main);
						}
							Show(false);
							MonoSingleton<UI009_CashaponShop>.DestroyInst();				
					}
					else
					{
						// Other builds open the store and call SuccessAct on success, which hides
						// the gacha and closes the shop.
						MonoSingleton<UI009_Prepaid>.Inst.OpenStore(SuccessAct);
					}
				}

				break;
			}
		}
	}

	private void SuccessAct()
	{
		MonoSingleton<UI009_Cashapon>.Inst.Show(false);
		Show(false);
		MonoSingleton<UI009_CashaponShop>.DestroyInst();
	}

	//--------------------------------------------------------------------------------
	// Event Function Area
	//--------------------------------------------------------------------------------
	protected override void OnLoadComplete()
	{
		for(int i = 0; i < mPrice.Length; ++i)
		{
			mPriceL[i]			= ComponentUtil.GetComponent<UILabel>					(ResName + "/G" + i + "/L1");
			mCouponS[i]			= ComponentUtil.GetComponent<UISlicedSprite>			(ResName + "/G" + i + "/S1");
			mTitleL[i]			= ComponentUtil.GetComponent<UILabel>					(ResName + "/G" + i + "/L0");
			mBuyBtn[i]			= GameObject.Find										(ResName + "/G" + i + "/B0");

			AddBtnEvent			(mBuyBtn[i], "BuyIn");
		}
		
		AddBtnEvent				(ResName + "/B0", "CloseUI");
	}

	protected override void OnShow(bool isShow)
	{
		if(isShow)
		{
			TMachineData machineData = MonoSingleton<UI009_Cashapon>.Inst.CurMachineData;

			// Closes immediately when Consume is zero or less.
			if(machineData.Consume <= 0)
			{
				CloseUI();
				return;			
			}

			// Price order matches GetCouponNum: 1, 5, then 10 coupons.
			mPrice[0] = machineData.GemCost_1;
			mPrice[1] = machineData.GemCost_5;
			mPrice[2] = machineData.GemCost_10;

			for(int i = 0; i < mCouponS.Length; i++)
			{
				mCouponS[i].spriteName	= MonoSingleton<UI009_Cashapon>.Inst.CurMachineData.IconName;
				mPriceL[i].text				= mPrice[i].ToString();
				mTitleL[i].text 			= string.Format(GFunction.GetCommStr(30232), GetCouponNum(i));
			}
		}
	}
}
