/*
 * Refreshes the bag screen's counters and lock marks, and repeats a pending request. UpdateCardNum
 * and UpdateMoney write label text from GData. ReSend either resends a message built from the
 * newbie bag and card indices or reruns DoUpdate, depending on mIsSend. SetLock finds the selected
 * card among the visible slots and toggles its "S9" child.
 */
using System;
using UnityEngine;
using libx;
//!카드정보 
public partial class UI003_Bag : UISingleton<UI003_Bag>
{
    public void UpdateCardNum()
    {
        // In these four states both the count panel and the cost panel are hidden.
        if (mUIState == 5 || mUIState == 8 || mUIState == 1 || mUIState == 17)
        {
            GameObjectUtil.SetGobjActive(mGrpCardNumObj, false);
            GameObjectUtil.SetGobjActive(mGrpCardCostObj, false);
        }
        else
        {
            // Only these slots, in state 4, show the selected cards' cost against the level's
            // MaxCost. Every other case shows the card count.
            if (mUIState == 4 && (mEqCardIdx == 1 || mEqCardIdx == 2 || mEqCardIdx == 6 || mEqCardIdx == 14 || mEqCardIdx == 15))
            {
                GameObjectUtil.SetGobjActive(mGrpCardNumObj, false);
                GameObjectUtil.SetGobjActive(mGrpCardCostObj, true);
                
                mLNowCost.text = GetSelectCardCost().ToString();
                mLMaxCost.text = GFunction.GetLvUpData(GData.mRoleData.LV).MaxCost.ToString();
            }
            else
            {
                GameObjectUtil.SetGobjActive(mGrpCardNumObj, true);
                GameObjectUtil.SetGobjActive(mGrpCardCostObj, false);

                // Capacity is 50 cards per bagVolume unit, so bagVolume 3 shows 150.
                mLblMaxCardNum.text = (GData.mRoleBagData.bagVolume * 50).ToString();
                mLblCardNum.text = GFunction.GetBagCardNum().ToString();
            }
        }
    }

    public void UpdateMoney()
    {
        mLblMoney.text = GData.mRoleData.Coin.ToString("#,0"); ;
        mLblTotalSellVal.text = "(+"+ GetTotalSellPrice().ToString("#,0") +")";
    }

    public void ReSend()
    {
        if (mIsSend == 1)
        {
            Com_Socket.Inst.Push<byte>(mNewbieBagIdx);
            Com_Socket.Inst.Push<byte>(mNewbieCardIdx);
            Com_Socket.Inst.Push<byte>(mEqCardIdx);
            // Both indices are 1-based, so bag 1, card 1 reads RoleBagAy[0].CardDataAy[0]. The
            // pushed fields must come before SendMsg, in this order.
            Com_Socket.Inst.Push<ushort>(GData.mRoleBagData.RoleBagAy[mNewbieBagIdx - 1].CardDataAy[mNewbieCardIdx - 1].cardId);
            
            Com_Socket.Inst.SendMsg(5, 1);

            GWaitSvrMgr.Inst.StartWaitServer(5, 1);
        }
        else if (mIsSend == 20)
        {
            DoUpdate();
        }
    }

    public void SetLock(bool b)
    {
        UInt16 selCardIdx = 0;

        // In states 6, 9 and 18 the most recently multi-selected card is used. Otherwise the last
        // single selection is used.
        if (mSelectCardIdxList1.Count > 0 && ( mUIState == 6 || mUIState == 9 || mUIState == 18 ))
        {
            selCardIdx = mSelectCardIdxList1[mSelectCardIdxList1.Count - 1];
        }
        else
        {
            selCardIdx = mLastSelIdx;
        }
        
        
        // Scans the 15 visible slots. The break stops the scan after the first slot holding that
        // index.
        for( int i = 0; i < 15; i++)
        {
            if (selCardIdx == mSelCardIdx[i])
            {
                GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mGCard[i], "S9"), b);
                if (b == true)
                {
                    if (mUIState == 2 || mUIState == 7 || mUIState == 10 || mUIState == 19)
                    {
                        if (mSelectCardIdxList.Count > 0)
                        {
                            mSelectCardIdxList.Clear();
                        }
                        SetBagCards();
                        SetNormalInfo(selCardIdx);
                    }
                }
                break;
            }
        }
    
    }

    public void RefreshCardInfo()
    {
        SetNormalInfo(mLastSelIdx);
    }
}
