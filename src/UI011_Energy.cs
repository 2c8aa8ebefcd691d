/*
 * Runs an energy top-up window with three modes: action energy, date energy, and duel (PK) tokens,
 * plus a fourth mode that hides every panel. OpUI records the mode and asks the server for the gem
 * price of each item the player has no card for, plus the max-raise price in modes 1 and 2. Each
 * reply arrives through SetKindCost, which stores the price. The window is shown once the number
 * of replies equals the number of requests, or at once if nothing was requested. OnShow then calls
 * SetData to fill the labels. The button handlers either spend an owned card or, after a gem check
 * and a confirm box, buy one with the stored price, then close the window.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class UI011_Energy : UISingleton<UI011_Energy>
{
    /// <summary>
    /// Kinds OpUI opens with: 1 action, 2 date, 3 duel energy.
    /// </summary>
    public enum EType
    {
        PVP = 3,
    }

    /// <summary>
    /// Count labels by slot: 0–2 are the three action cards, 3–4 the two date cards, 5 shows
    /// PKCard[1] and 6 shows PKCard[0]. Slot 5 sits under the G3/G0 button, which B_UseEnergy6
    /// handles, and B_UseEnergy6 also works on PKCard[1].
    /// </summary>
    private UILabel[] mLNums = new UILabel[7];
    /// <summary>
    /// Two labels in the G4 area: index 0 shows how many max raises have been used and index 1
    /// shows the limit.
    /// </summary>
    private UILabel[] mLBonusNums = new UILabel[2];
    private UIButton mGBtnBonus;

    /// <summary>
    /// Panels G1..G4 are found in OnLoadComplete and fill slots 0–3; SetData switches them on and
    /// off by mode.
    /// </summary>
    private GameObject[] mGPanel = new GameObject[5];

    /// <summary>
    /// Current mode from OpUI: 1 action, 2 date, 3 PK, 4 all panels hidden. SetData and B_AddMax
    /// switch on it.
    /// </summary>
    private byte mUIKind;

    /// <summary>
    /// Gem prices by kind2 - 1, as written by SetKindCost. Indices 0–2 are the three action refills
    /// and index 3 is the action max raise. A refill price is only requested when that card's count
    /// is 0, so the use handlers read it only in that case.
    /// </summary>
    private uint[] mActEnergyCost = new uint[4];
    /// <summary>
    /// Indices 0–1 are the two date refills and index 2 is the date max raise.
    /// </summary>
    private uint[] mDateEnergyCost = new uint[3];
    /// <summary>
    /// Index 0 is read by B_UseEnergy7 (command 11) and index 1 by B_UseEnergy6 (command 12).
    /// </summary>
    private uint[] mPKEnergyCost = new uint[2];

    /// <summary>
    /// Extra amount shown in the max-raise confirm text: index 0 for action, index 1 for date. It
    /// is set only by a reply with kind2 4 (action) or kind2 3 (date).
    /// </summary>
    private uint[] mAddMaxBonus = new uint[2];

    /// <summary>
    /// Index 0 is the max-raise count used so far and index 1 is the limit. SetData turns the raise
    /// button on only while index 0 is below index 1.
    /// </summary>
    private byte[] mActEnergyCount = new byte[2];
    private byte[] mDateEnergyCount = new byte[2];

    private byte mEnergyKind;
    private byte mEnergyKind2;
    /// <summary>
    /// Replies counted so far by SetKindCost and requests sent by GetEnergyCost. OpUI sets both to
    /// 0 before a new round of requests, and the window opens when the two are equal.
    /// </summary>
    private byte mGetCostCount;
    private byte mNeedCostCount;

    #region 页面函数

    /// <summary>
    /// Hides the window and then releases the singleton instance.
    /// </summary>
    void B_Back()
    {
        Show(false);
        DestroyInst();
    }

    /// <summary>
    /// Builds the max-raise confirm text from price and bonus for the current mode and passes the
    /// matching purchase method as the confirm callback. Modes 3 and 4 do nothing here; SetData
    /// hides the G4 area that holds this button in those modes.
    /// </summary>
    void B_AddMax()
    {
        string str = string.Empty;
        switch (mUIKind)
        {
            case 1:
                str = String.Format(GFunction.GetCommStr(20071), mActEnergyCost[3], (String.Format(GFunction.GetCommStr(20083), mAddMaxBonus[0].ToString())));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyMax);
                break;
            case 2:
                str = String.Format(GFunction.GetCommStr(20071), mDateEnergyCost[2], (String.Format(GFunction.GetCommStr(20084), mAddMaxBonus[1].ToString())));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyDateMax);
                break;
        }
    }

    /// <summary>
    /// Fills the panel for the current mode from GData.mRoleData. A card count of 0 turns its label
    /// red to show that the button will offer a gem purchase instead of using a card.
    /// </summary>
    private void SetData()
    {
        switch (mUIKind)
        {
            case 1:
                mGPanel[0].gameObject.SetActive(true);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(false);
                mGPanel[3].gameObject.SetActive(true);

                // Action cards fill label slots 0–2, one for each EgyCard entry.
                for (byte i = 0; i < 3; i++)
                {
                    mLNums[i].text = GData.mRoleData.EgyCard[i].ToString();
                    if (GData.mRoleData.EgyCard[i] == 0)
                    {
                        mLNums[i].color = new Color(255.0f, 0, 0);
                    }
                    else
                    {
                        mLNums[i].color = new Color(255.0f, 255.0f, 255.0f);
                    }
                }

                mLBonusNums[0].text = mActEnergyCount[0].ToString();
                mLBonusNums[1].text = mActEnergyCount[1].ToString();

                // Example: with 2 raises used and a limit of 5, the button is enabled; at 5 of 5
                // it is disabled.
                mGBtnBonus.isEnabled = mActEnergyCount[0] < mActEnergyCount[1];

                break;
            case 2:
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(true);
                mGPanel[2].gameObject.SetActive(false);
                mGPanel[3].gameObject.SetActive(true);

                // Date cards fill label slots 3 and 4, so the index is offset by 3.
                for (byte i = 0; i < 2; i++)
                {
                    mLNums[i + 3].text = GData.mRoleData.DateCard[i].ToString();
                    if (GData.mRoleData.DateCard[i] == 0)
                    {
                        mLNums[i + 3].color = new Color(255.0f, 0, 0);
                    }
                    else
                    {
                        mLNums[i + 3].color = new Color(255.0f, 255.0f, 255.0f);
                    }
                }

                mLBonusNums[0].text = mDateEnergyCount[0].ToString();
                mLBonusNums[1].text = mDateEnergyCount[1].ToString();

                mGBtnBonus.isEnabled = mDateEnergyCount[0] < mDateEnergyCount[1];
                break;
            // PK mode hides the max-raise area G4, so B_AddMax cannot be reached from this mode.
            case 3:
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(true);
                mGPanel[3].gameObject.SetActive(false);

                mLNums[5].text = GData.mRoleData.PKCard[1].ToString();
                if (GData.mRoleData.PKCard[1] == 0)
                {
                    mLNums[5].color = new Color(255.0f, 0, 0);
                }
                else
                {
                    mLNums[5].color = new Color(255.0f, 255.0f, 255.0f);
                }

                mLNums[6].text = GData.mRoleData.PKCard[0].ToString();
                if (GData.mRoleData.PKCard[0] == 0)
                {
                    mLNums[6].color = new Color(255.0f, 0, 0);
                }
                else
                {
                    mLNums[6].color = new Color(255.0f, 255.0f, 255.0f);
                }
                break;
            // Mode 4 hides all four panels and leaves the labels as they were.
            case 4:
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(false);
                mGPanel[3].gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Maps an (energy kind, item) pair to the command code for a price request. Action maps 1→4,
    /// 2→5, 3→6 and max→8. Date maps 1→2, 2→3 and max→7. PK maps 1→11 and 2→12. These are the same
    /// codes that the BuyEnergyPt methods and the max-raise methods send when buying.
    /// </summary>
    private void GetEnergyCost(byte energykind, byte kind)
    {
        ushort cmd = 0;
        switch (energykind)
        {
            case 1:
                switch (kind)
                {
                    case 1:
                        cmd = 4;
                        break;
                    case 2:
                        cmd = 5;
                        break;
                    case 3:
                        cmd = 6;
                        break;
                    case 4:
                        cmd = 8;
                        break;
                }
                break;
            case 2:
                switch (kind)
                {
                    case 1:
                        cmd = 2;
                        break;
                    case 2:
                        cmd = 3;
                        break;
                    case 3:
                        cmd = 7;
                        break;
                }
                break;
            case 3:
                switch (kind)
                {
                    case 1:
                        cmd = 11;
                        break;
                    case 2:
                        cmd = 12;
                        break;
                }
                break;
        }
        // A pair not in the table leaves cmd at 0. Nothing is sent and the request count stays the
        // same, so the window is not left waiting for a reply.
        if (cmd != 0)
        {
            Com_Socket.Inst.Push(cmd);
            Com_Socket.Inst.SendMsg(14, 13);
            GWaitSvrMgr.Inst.StartWaitServer(14, 13);
            // Each request sent raises the count that SetKindCost must reach before the window is
            // shown.
            mNeedCostCount++;
        }
    }

    /// <summary>
    /// 购买行动力
    /// </summary>
    private void BuyEnergyPt1()
    {
        // Buy message 14/14: the item code (the same code used for its price request) followed by
        // the price that is stored on the client.
        Com_Socket.Inst.Push((UInt16)4);
        Com_Socket.Inst.Push((UInt32)mActEnergyCost[0]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);

        // The window closes right after sending and does not wait for the server's answer.
        Show(false);
        DestroyInst();
    }

    private void BuyEnergyPt2()
    {
        Com_Socket.Inst.Push((ushort)5);
        Com_Socket.Inst.Push((uint)mActEnergyCost[1]);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);
        Com_Socket.Inst.SendMsg(14, 14);

        Show(false);
        DestroyInst();
    }

    private void BuyEnergyPt3()
    {
        Com_Socket.Inst.Push((UInt16)6);
        Com_Socket.Inst.Push((UInt32)mActEnergyCost[2]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);

        Show(false);
        DestroyInst();
    }

    /// <summary>
    /// 购买体力药水
    /// </summary>
    private void BuyEnergyPt4()
    {
        Com_Socket.Inst.Push((UInt16)2);
        Com_Socket.Inst.Push((UInt32)mDateEnergyCost[0]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);

        Show(false);
        DestroyInst();

    }

    private void BuyEnergyPt5()
    {
        Com_Socket.Inst.Push((UInt16)3);
        Com_Socket.Inst.Push((UInt32)mDateEnergyCost[1]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);

        Show(false);
        DestroyInst();
    }

    private void BuyEnergyPt6()
    {
        Com_Socket.Inst.Push((UInt16)12);
        Com_Socket.Inst.Push((UInt32)mPKEnergyCost[1]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);

        Show(false);
        DestroyInst();

    }

    private void BuyEnergyPt7()
    {
        Com_Socket.Inst.Push((UInt16)11);
        Com_Socket.Inst.Push((UInt32)mPKEnergyCost[0]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);

        Show(false);
        DestroyInst();
    }

    private void BuyEnergyPt8()
    {

    }

    private void BuyEnergyPt9()
    {

    }


    #region 使用道具
    /// <summary>
    /// Action item 1 handler. It first refuses when current action energy is already at its
    /// maximum. Otherwise it uses a card if the player owns one, or offers a gem purchase if not.
    /// </summary>
    void B_UseEnergy1()
    {
        if (GData.mRoleData.CurAct >= GData.mRoleData.MaxAct)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20099));
            return;
        }

        // With no card, the gem balance is checked against the fetched price. Too few gems shows
        // an error message. Enough gems opens a confirm box that runs BuyEnergyPt1, so nothing is
        // bought until the player confirms.
        if (GData.mRoleData.EgyCard[0] == 0)
        {
            if (GData.mRoleData.Gem < mActEnergyCost[0])
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102) + string.Format(GFunction.GetCommStr(20150), mActEnergyCost[0], GFunction.GetCommStr(20061)));
            }
            else
            {
                string str = String.Format(GFunction.GetCommStr(20071), mActEnergyCost[0], GFunction.GetCommStr(20061));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyPt1);
            }
        }
        else
        {
            // Use-card message 14/12 takes three bytes: the energy kind (1 action, 2 date, 3 PK),
            // the card index starting at 1, and then 1. B_UseEnergy2 to B_UseEnergy7 follow the
            // same pattern.
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.SendMsg(14, 12);
            GWaitSvrMgr.Inst.StartWaitServer(14, 12);

            Show(false);
            DestroyInst();
        }
    }

    void B_UseEnergy2()
    {
        if (GData.mRoleData.CurAct >= GData.mRoleData.MaxAct)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20099));
            return;
        }

        if (GData.mRoleData.EgyCard[1] == 0)
        {
            if (GData.mRoleData.Gem < mActEnergyCost[1])
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102) + string.Format(GFunction.GetCommStr(20150), mActEnergyCost[1], GFunction.GetCommStr(20062)));
            }
            else
            {
                string str = String.Format(GFunction.GetCommStr(20071), mActEnergyCost[1], GFunction.GetCommStr(20062));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyPt2);
            }
        }
        else
        {
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.Push((byte)2);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.SendMsg(14, 12);
            GWaitSvrMgr.Inst.StartWaitServer(14, 12);

            Show(false);
            DestroyInst();
        }
    }

    void B_UseEnergy3()
    {
        if (GData.mRoleData.CurAct >= GData.mRoleData.MaxAct)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20099));
            return;
        }

        if (GData.mRoleData.EgyCard[2] == 0)
        {
            if (GData.mRoleData.Gem < mActEnergyCost[2])
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102) + string.Format(GFunction.GetCommStr(20150), mActEnergyCost[2], GFunction.GetCommStr(20063)));
            }
            else
            {
                string str = String.Format(GFunction.GetCommStr(20071), mActEnergyCost[2], GFunction.GetCommStr(20063));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyPt3);
            }
        }
        else
        {
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.Push((byte)3);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.SendMsg(14, 12);
            GWaitSvrMgr.Inst.StartWaitServer(14, 12);

            Show(false);
            DestroyInst();
        }
    }

    /// <summary>
    /// Date items check Date against MaxDate instead of the action energy values. Apart from that,
    /// they follow the same card-or-buy flow as the action handlers.
    /// </summary>
    void B_UseEnergy4()
    {
        if (GData.mRoleData.Date >= GData.mRoleData.MaxDate)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20099));
            return;
        }

        if (GData.mRoleData.DateCard[0] == 0)
        {
            if (GData.mRoleData.Gem < mDateEnergyCost[0])
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102) + string.Format(GFunction.GetCommStr(20150), mDateEnergyCost[0], GFunction.GetCommStr(20064)));
            }
            else
            {
                string str = String.Format(GFunction.GetCommStr(20071), mDateEnergyCost[0], GFunction.GetCommStr(20064));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyPt4);
            }
        }
        else
        {
            Com_Socket.Inst.Push((byte)2);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.SendMsg(14, 12);
            GWaitSvrMgr.Inst.StartWaitServer(14, 12);

            Show(false);
            DestroyInst();
        }
    }

    void B_UseEnergy5()
    {
        if (GData.mRoleData.Date >= GData.mRoleData.MaxDate)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20099));
            return;
        }

        if (GData.mRoleData.DateCard[1] == 0)
        {
            if (GData.mRoleData.Gem < mDateEnergyCost[1])
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102) + string.Format(GFunction.GetCommStr(20150), mDateEnergyCost[1], GFunction.GetCommStr(20065)));
            }
            else
            {
                string str = String.Format(GFunction.GetCommStr(20071), mDateEnergyCost[1], GFunction.GetCommStr(20065));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyPt5);
            }
        }
        else
        {
            Com_Socket.Inst.Push((byte)2);
            Com_Socket.Inst.Push((byte)2);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.SendMsg(14, 12);
            GWaitSvrMgr.Inst.StartWaitServer(14, 12);

            Show(false);
            DestroyInst();
        }
    }

    //瞬间回复
    void B_UseEnergy6()
    {
        // PK handlers do not compare against a role maximum. They refuse once GData.mPkTimes
        // reaches 20.
        if (GData.mPkTimes >= 20)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20099));
            return;
        }

        // This button works on PKCard[1] and mPKEnergyCost[1]. Its purchase sends command 12, and
        // its card use sends index 2.
        if (GData.mRoleData.PKCard[1] == 0)
        {
            if (GData.mRoleData.Gem < mPKEnergyCost[1])
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102) + string.Format(GFunction.GetCommStr(20150), mPKEnergyCost[1], GFunction.GetCommStr(20103)));
            }
            else
            {
                string str = String.Format(GFunction.GetCommStr(20071), mPKEnergyCost[1], GFunction.GetCommStr(20103));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyPt6);
            }
        }
        else
        {
            Com_Socket.Inst.Push((byte)3);
            Com_Socket.Inst.Push((byte)2);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.SendMsg(14, 12);
            GWaitSvrMgr.Inst.StartWaitServer(14, 12);

            Show(false);
            DestroyInst();
        }
    }

    //满星回复
    void B_UseEnergy7()
    {
        if (GData.mPkTimes >= 20)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20099));
            return;
        }

        if (GData.mRoleData.PKCard[0] == 0)
        {
            if (GData.mRoleData.Gem < mPKEnergyCost[0])
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102) + string.Format(GFunction.GetCommStr(20150), mPKEnergyCost[0], GFunction.GetCommStr(20103)));
            }
            else
            {
                string str = String.Format(GFunction.GetCommStr(20071), mPKEnergyCost[0], GFunction.GetCommStr(20103));
                UI_MsgBox2Btn.Inst.ShowMessage(str, BuyEnergyPt7);
            }
        }
        else
        {
            Com_Socket.Inst.Push((byte)3);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.Push((byte)1);
            Com_Socket.Inst.SendMsg(14, 12);
            GWaitSvrMgr.Inst.StartWaitServer(14, 12);

            Show(false);
            DestroyInst();
        }
    }

    void B_UseEnergy8()
    {

    }

    void B_UseEnergy9()
    {

    }

    #endregion

    #region 购买上限
    /// <summary>
    /// Confirm callback for the action max raise. The gem balance is checked again at confirm time.
    /// Unlike the item purchases, this callback leaves the window open after sending.
    /// </summary>
    void BuyEnergyMax()
    {
        if (mActEnergyCost[3] > GData.mRoleData.Gem)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102));
            return;
        }

        // Code 8 is the same code GetEnergyCost uses to request this price.
        Com_Socket.Inst.Push((ushort)8);
        Com_Socket.Inst.Push((uint)mActEnergyCost[3]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);
    }

    void BuyDateMax()
    {
        if (mDateEnergyCost[2] > GData.mRoleData.Gem)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102));
            return;
        }

        // Date max raise uses code 7, sent together with the price stored at mDateEnergyCost[2].
        Com_Socket.Inst.Push((ushort)7);
        Com_Socket.Inst.Push((uint)mDateEnergyCost[2]);
        Com_Socket.Inst.SendMsg(14, 14);
        GWaitSvrMgr.Inst.StartWaitServer(14, 14);

    }

    #endregion

    #endregion

    #region 公有函数
    /// <summary>
    /// kind:1.行动力2.体力3.pk
    /// kind2:kind1为1时分别为1.1分钟恢复1点行动力2.恢复10点行动力3.恢复20点行动力4.购买上限
    ///       kind1为2时分别为1.恢复10点体力2.恢复20点体力
    ///       kind1为3时分别为1.满星PK令2.瞬间回复PK令
    /// </summary>
    public void SetKindCost(byte kind, byte kind2, uint cost, uint bonus, byte now, byte max)
    {
        // Handles one price reply. The reply is counted before it is stored, so a kind that
        // matches no case still counts toward opening the window.
        mGetCostCount++;
        switch (kind)
        {
            case 1:
                // kind2 starts at 1, so kind2 - 1 gives the array slot. A kind2 of 0, or one past
                // the array length (5 for action, 4 for date, 3 for PK), throws
                // IndexOutOfRangeException.
                mActEnergyCost[kind2 - 1] = cost;
                // The bonus and the raise counts are only present on the max-raise reply, which is
                // kind2 4 for action and kind2 3 for date.
                if (kind2 == 4)
                {
                    mAddMaxBonus[0] = bonus;
                    mActEnergyCount[0] = now;
                    mActEnergyCount[1] = max;
                }
                break;
            case 2:
                mDateEnergyCost[kind2 - 1] = cost;
                if (kind2 == 3)
                {
                    mAddMaxBonus[1] = bonus;
                    mDateEnergyCount[0] = now;
                    mDateEnergyCount[1] = max;
                }
                break;
            case 3:
                mPKEnergyCost[kind2 - 1] = cost;
                break;
        }


        // Example: in mode 1 with only EgyCard[1] at 0, two requests go out (item 2 and the max
        // raise). The window shows when the second reply brings the count to 2.
        if (mGetCostCount == mNeedCostCount)
        {
            Show(true);
        }
    }

    /// <summary>
    /// Entry point for opening the window in a given mode. It resets both counters and then sends
    /// the price requests. The window is shown later, from SetKindCost or from the check at the end
    /// of this method.
    /// </summary>
    public void OpUI(byte kind)
    {
        mUIKind = kind;
        mGetCostCount = 0;
        mNeedCostCount = 0;
        switch (kind)
        {
            case 1:
                // Only items with a card count of 0 need a price, because an owned card is used
                // instead of gems.
                for (byte i = 0; i < 3; i++)
                {
                    if ((GData.mRoleData.EgyCard[i] == 0))
                    {
                        GetEnergyCost(1, (byte)(i + 1));
                    }
                }
                // The max-raise price is always requested in action mode, so mode 1 always waits
                // for at least one reply.
                GetEnergyCost(1, 4);
                break;
            case 2:
                for (byte i = 0; i < 2; i++)
                {
                    if ((GData.mRoleData.DateCard[i] == 0))
                    {
                        GetEnergyCost(2, (byte)(i + 1));
                    }
                }
                GetEnergyCost(2, 3);
                break;
            // PK mode has no max raise. If both PK card counts are non-zero, no requests go out.
            case 3:
                for (byte i = 0; i < 2; i++)
                {
                    if ((GData.mRoleData.PKCard[i] == 0))
                    {
                        GetEnergyCost(3, (byte)(i + 1));
                    }
                }
                break;
            case 4:
                break;
        }

        // Covers modes that sent nothing, such as mode 4 or mode 3 with both cards owned. In those
        // modes no reply will come, so the window is shown here.
        if (mNeedCostCount == 0)
        {
            Show(true);
        }
    }
    #endregion

    #region 重载函数

    /// <summary>
    /// Runs when the window loads. It puts the layer on top, looks up labels, panels and the raise
    /// button by hierarchy path, and binds button paths to handlers.
    /// </summary>
    protected override void OnLoadComplete()
    {
        #region 组件初始化

        UILayer layer = base.gameObject.GetComponent<UILayer>();
        if (layer != null)
        {
            layer.Kind = UILayer.LayerKind.Top;
        }

        #region 字段
        // Paths follow the panel layout: G1 holds the action items, G2 the date items, G3 the PK
        // items and G4 the max-raise area. Each L2 is an item's count label.
        mLNums[0] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G1/G0/L2");
        mLNums[1] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G1/G1/L2");
        mLNums[2] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G1/G2/L2");
        mLNums[3] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G2/G0/L2");
        mLNums[4] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G2/G1/L2");
        mLNums[5] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G3/G0/L2");
        mLNums[6] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G3/G1/L2");

        mLBonusNums[0] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G4/L3");
        mLBonusNums[1] = ComponentUtil.GetComponent<UILabel>("UI011_Energy/G4/L5");

        mGPanel[0] = GameObject.Find("UI011_Energy/G1");
        mGPanel[1] = GameObject.Find("UI011_Energy/G2");
        mGPanel[2] = GameObject.Find("UI011_Energy/G3");
        mGPanel[3] = GameObject.Find("UI011_Energy/G4");

        mGBtnBonus = ComponentUtil.GetComponent<UIButton>("UI011_Energy/G4/B1");
        #endregion

        #region 按钮事件监听

        // Handlers are bound by name string, and each string matches a method name in this class.
        // Renaming a handler means changing its string here as well.
        AddBtnEvent("UI011_Energy/G1/G0/B0", "B_UseEnergy1");
        AddBtnEvent("UI011_Energy/G1/G1/B0", "B_UseEnergy2");
        AddBtnEvent("UI011_Energy/G1/G2/B0", "B_UseEnergy3");
        AddBtnEvent("UI011_Energy/G2/G0/B0", "B_UseEnergy4");
        AddBtnEvent("UI011_Energy/G2/G1/B0", "B_UseEnergy5");
        AddBtnEvent("UI011_Energy/G3/G0/B0", "B_UseEnergy6");
        AddBtnEvent("UI011_Energy/G3/G1/B0", "B_UseEnergy7");
        
        AddBtnEvent("UI011_Energy/B0", "B_Back");
        AddBtnEvent("UI011_Energy/G4/B1", "B_AddMax");
        #endregion

        #endregion
    }

    /// <summary>
    /// The labels are refreshed on every show, so values from GData.mRoleData are read when the
    /// window opens and not when it loads.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            SetData();
        }
    }
    #endregion
}
