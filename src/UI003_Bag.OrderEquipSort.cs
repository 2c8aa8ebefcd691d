/*
 * Runs the bag screen's card-order panel, equipped-card views, cost totals, state routing,
 * card-list paging and sorting. The order panel unlocks three to five positions by role level and
 * marks each position with the 1-based button pressed for it, filling from the last position
 * backward. It draws markers from mSetOrder and mIsSetOrder and pushes a complete order to the
 * socket. mUIState picks which refresh SetData runs, and in DoSort which saved sort choice and
 * which card kind filter are used. Update pages a 15-card window through mSortData as the list
 * scrolls, using mTopCardIdx, mLastCardIdx and mTopClipY, which DoSort(kind, idx) resets.
 */
using UnityEngine;

using System;

public partial class UI003_Bag : UISingleton<UI003_Bag>
{
    private void B_CloseOrder()
    {
        mGOrder.SetActive(false);
    }
    /// <summary>
    /// Opens the order panel and rebuilds its state from scratch, so any unsaved selection from an
    /// earlier visit is lost.
    /// </summary>
    private void B_Order()
    {
        mGOrder.SetActive(true);
        // Example: level 20 gives 3 positions, level 40 gives 4, and level 50 or more gives 5,
        // because the two checks add up.
        mOrderNum = 3;
        if(GData.mRoleData.LV >= 35)
            mOrderNum++;
        if (GData.mRoleData.LV >= 50)
            mOrderNum++;

        // mSetOrder is indexed by position and holds a 1-based button number, or 0 if empty.
        // mIsSetOrder is indexed by button and holds 1 once that button has been used. Both start
        // zeroed.
        mSetOrder = new byte[mOrderNum];
        mIsSetOrder = new byte[mOrderNum];

        byte[] tempOrder = new byte[5];
        // The saved order is copied, so the default below is written into the copy and the stored
        // data is left as it is.
        Array.Copy(GData.mRoleEqCardData.CardOrderAy,tempOrder,5);
        // A zero first entry is read as "nothing saved", and a default of 1..mOrderNum is built.
        // Example: with mOrderNum 4, idx runs 1..5 and tempOrder becomes {1,2,3,4,0}.
        if(GData.mRoleEqCardData.CardOrderAy[0] == 0)
        {
            byte idx = 0;
            for(int i = 0;i<5;++i)
            {
                idx++;
                if(i > mOrderNum - 1)
                {
                    tempOrder[i] = 0;
                }
                else
                {
                    tempOrder[i] = idx;
                }
            }
        }

        // Only unlocked positions show a pressable button. This keeps DoOrder's button index below
        // mOrderNum, the length of mIsSetOrder. Locked positions show the other sprite and
        // background instead.
        for(int i =0;i<5;++i)
        {
            if(i < mOrderNum)
            {
                mSNowOrder[i].gameObject.SetActive(false);
                mBNewOrderBtn[i].gameObject.SetActive(true);
                mGNewOrderBtnBg[i].gameObject.SetActive(false);
            }
            else
            {
                mTNewOrder[i].spriteName = GConst.REWARD_PIC_STR_AY[0];

                mSNowOrder[i].gameObject.SetActive(true);
                mBNewOrderBtn[i].gameObject.SetActive(false);
                mGNewOrderBtnBg[i].gameObject.SetActive(true);
            }
        }
        
        // Display position to equipped slot: position 0 shows CardDataAy[5], then [0], [1], [13],
        // [14]. These are the same five slots that GetEqCardCost sums.
        ushort[] tempCardID = new ushort[5];
        byte rank = 1;
        for (int i = 0; i < 5; ++i)
        {
            switch (i)
            {
                case 0:
                    tempCardID[i] = GData.mRoleEqCardData.CardDataAy[5].cardId;
                    rank = GData.mRoleEqCardData.CardDataAy[5].rank;
                    break;
                case 1:
                    tempCardID[i] = GData.mRoleEqCardData.CardDataAy[0].cardId;
                    rank = GData.mRoleEqCardData.CardDataAy[0].rank;
                    break;
                case 2:
                    tempCardID[i] = GData.mRoleEqCardData.CardDataAy[1].cardId;
                    rank = GData.mRoleEqCardData.CardDataAy[1].rank;
                    break;
                case 3:
                    tempCardID[i] = GData.mRoleEqCardData.CardDataAy[13].cardId;
                    rank = GData.mRoleEqCardData.CardDataAy[13].rank;
                    break;
                case 4:
                    tempCardID[i] = GData.mRoleEqCardData.CardDataAy[14].cardId;
                    rank = GData.mRoleEqCardData.CardDataAy[14].rank;
                    break;
                default:
                    return;
            }

            // A cardId of 0 means the slot is empty, so its head image is hidden rather than
            // drawn.
            if (tempCardID[i] == 0)
            {
                mTNowOrder[i].gameObject.SetActive(false);
            }
            else
            {
                mTNowOrder[i].gameObject.SetActive(true);
                GCardSys.SetHeadTex(mTNowOrder[i], tempCardID[i], rank);
            }
        }

        // Every unlocked position starts from the saved or default order. The buttons it holds are
        // marked as used. Once the order is full, the next press in DoOrder clears it first.
        for (int i = 0; i < mOrderNum; ++i)
        {
            // An unlocked position whose slot is empty keeps its head object but is made fully
            // transparent.
            if (tempCardID[i] != 0)
            {
                mTNowOrder[i].alpha = 255;
            }
            else
            {
                mTNowOrder[i].alpha = 0;
            }

            mSetOrder[i] = tempOrder[i];
            // A saved number outside 1..mOrderNum still lands in mSetOrder but does not mark a
            // button. Example: a saved 5 with only 4 unlocked is skipped by SetNowOrder and makes
            // B_SaveOrder return until the order is cleared.
            if (tempOrder[i] != 0 && tempOrder[i] <= mOrderNum)
                mIsSetOrder[tempOrder[i] - 1] = 1;
        }

        SetNowOrder();
    }
    /// <summary>
    /// Redraws the markers and enables saving only when every unlocked position holds a button.
    /// Example: mOrderNum 3 and mSetOrder {2,0,1} show marker 1 with position 0's frame and marker
    /// 0 with position 2's frame, and saving stays disabled.
    /// </summary>
    private void SetNowOrder()
    {
        bool isComplete = true;
        // All markers are hidden first, so a button that was cleared loses its marker.
        for(int i = 0; i < mOrderNum;++i)
        {
            mTNewOrder[i].alpha = 0;
        }
        for(byte i = 0; i < mOrderNum;++i)
        {
            if (mSetOrder[i] == 0)
            {
                isComplete = false;
                continue;
            }
            // This guards the marker index, because mTNewOrder is indexed by button number minus
            // one.
            if (mSetOrder[i] - 1 >= mOrderNum)
                continue;

            // Markers are indexed by button, not by position. The frame picture tells which
            // position that button was given.
            mTNewOrder[mSetOrder[i] - 1].spriteName = GConst.ORDER_FRAME_PIC_AY[GetOrderFramePicIdx(i)];
            mTNewOrder[mSetOrder[i] - 1].alpha = 255;
        }
        mBSaveOrder.isEnabled = isComplete;
    }
    /// <summary>
    /// Maps a position to a frame picture index so that the last position always gets 4. The result
    /// equals idx + (5 - mOrderNum). Example: with 3 positions, 0,1,2 map to 2,3,4.
    /// </summary>
    private byte GetOrderFramePicIdx(byte idx)
    {
        switch(mOrderNum)
        {
            case 3:
                switch(idx)
                {
                    case 0:
                        return 2;
                    case 1:
                        return 3;
                    case 2:
                        return 4;
                }
                break;
            case 4:
                switch(idx)
                {
                    case 0:
                        return 1;
                    case 1:
                        return 2;
                    case 2:
                        return 3;
                    case 3:
                        return 4;
                }
                break;
            case 5:
                switch(idx)
                {
                    case 0:
                        return 0;
                    case 1:
                        return 1;
                    case 2:
                        return 2;
                    case 3:
                        return 3;
                    case 4:
                        return 4;
                }
                break;
        }
        // A count other than 3 to 5, or an index past the count, falls through to picture 0.
        return 0;
    }
    /// <summary>
    /// True when no unlocked position is 0. Any empty position returns false at once.
    /// </summary>
    private bool IsOrderFull()
    {
        for (int i = mOrderNum - 1; i >= 0; --i)
        {
            if (mSetOrder[i] == 0)
                return false;
        }
        return true;
    }
    //依按下的順序按鈕填入空的順序位置
    private void DoOrder(int btnIdx)
    {
        // Pressing a button while the order is full starts a fresh order with that button, instead
        // of being ignored.
        if (IsOrderFull())
            B_ClearOrder();
        // A button already in the order is ignored, so no number appears twice.
        if (mIsSetOrder[btnIdx] == 1)
            return;

        // Fills the last empty position, so presses build the order from the end. Example: with 3
        // positions all empty, pressing button 2 gives {0,0,2}, then button 1 gives {0,1,2}.
        for (int i = mOrderNum - 1; i >= 0; --i)
        {
            if (mSetOrder[i] == 0)
            {
                mSetOrder[i] = (byte)(btnIdx + 1);
                break;
            }
        }
        mIsSetOrder[btnIdx] = 1;
        SetNowOrder();
    }
    /// <summary>
    /// The five button handlers pass a zero-based button index. Buttons past mOrderNum are hidden
    /// by B_Order.
    /// </summary>
    private void B_DoOrder1()
    {
        DoOrder(0);
    }
    private void B_DoOrder2()
    {
        DoOrder(1);
    }
    private void B_DoOrder3()
    {
        DoOrder(2);
    }
    private void B_DoOrder4()
    {
        DoOrder(3);
    }
    private void B_DoOrder5()
    {
        DoOrder(4);
    }
    /// <summary>
    /// Sends the order as mOrderNum bytes in position order, followed by message (5, 3). The save
    /// button is enabled only once SetNowOrder finds every position filled.
    /// </summary>
    private void B_SaveOrder()
    {
        for (int i = 0; i < mOrderNum; ++i)
        {
            // Each value must be a button number from 1 to mOrderNum. The first bad value stops
            // the method before SendMsg.
            if (mSetOrder[i] < 1 || mSetOrder[i] > mOrderNum)
                return;
            MonoSingleton<Com_Socket>.Inst.Push<byte>(mSetOrder[i]);
        }
        MonoSingleton<Com_Socket>.Inst.SendMsg(5, 3);
    }
    /// <summary>
    /// New arrays come zeroed, so every position and button is freed. SetNowOrder then hides all
    /// markers and disables saving.
    /// </summary>
    private void B_ClearOrder()
    {
        mSetOrder = new byte[mOrderNum];
        mIsSetOrder = new byte[mOrderNum];
        SetNowOrder();
    }
    private void B_EvoInfo()
    {
        GameObjectUtil.SetGobjActive(mEvoInfoObj, true);
    }
    private void B_CloseEvoInfo()
    {
        GameObjectUtil.SetGobjActive(mEvoInfoObj, false);
    }
    //目前選取的卡的[總成本和]
    private ushort GetSelectCardCost()
    {
        // Total cost if the selected list card took the slot in mEqCardIdx: the selected card's
        // cost plus the other four of the five equipped slots. Example: with mEqCardIdx 6, a
        // selected cost of 8 and others of 5, 4, 0 and 3 give 20.
        ushort cost = 0;
        // mSelectCardIdxList holds 1-based positions in mSortData, hence the -1. The Count check
        // keeps the position inside the list.
        if(mSelectCardIdxList.Count > 0 && mSortData.Count >= mSelectCardIdxList[0])
        {
            cost += GCardSys.GetCardCost(mSortData[mSelectCardIdxList[0] - 1].Card);
        }
        // mEqCardIdx is read as a 1-based slot number: 6 leaves out CardDataAy[5], 1 leaves out
        // [0], 2 leaves out [1], 14 leaves out [13] and 15 leaves out [14]. Any other value adds
        // only the selected card.
        if (mEqCardIdx == 6)
        {
            if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
            if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
            if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
            if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
        }
        else if (mEqCardIdx == 1)
        {
            if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
            if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
            if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
            if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
        }
        else if (mEqCardIdx == 2)
        {
            if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
            if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
            if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
            if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
        }
        else if (mEqCardIdx == 14)
        {
            if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
            if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
            if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
            if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
        }
        else if (mEqCardIdx == 15)
        {
            if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
            if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
            if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
            if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
                cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
        }
        return cost;
    }

    //目前裝備的卡的總成本
    private ushort GetEqCardCost()
    {
        // Adds the costs of the five equipped slots used by the order panel. An empty slot (cardId
        // 0) adds nothing.
        ushort cost = 0;
        if (GData.mRoleEqCardData.CardDataAy[0].cardId != 0)
            cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[0]);
        if (GData.mRoleEqCardData.CardDataAy[1].cardId != 0)
            cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[1]);
        if (GData.mRoleEqCardData.CardDataAy[5].cardId != 0)
            cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[5]);
        if (GData.mRoleEqCardData.CardDataAy[13].cardId != 0)
            cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[13]);
        if (GData.mRoleEqCardData.CardDataAy[14].cardId != 0)
            cost += GCardSys.GetCardCost(GData.mRoleEqCardData.CardDataAy[14]);
        return cost;
    }

    //強化！動畫直接處理完
    public void ChangeEqCard()
    {
        // When another panel is showing, its entry is dropped from the end of the back list before
        // returning to panel 1, so going back does not return to it.
        if (mUIState != 1)
        {
            mBackUiList.RemoveAt(mBackUiList.Count - 1);
            mUIState = 1;
            SetShowPanel(1);
        }
        // Slots 10 to 13 are shown in mGEqOtherCard by SetEQCard kinds 4 and 5, and are refreshed
        // through B_OtherCard here.
        if(mEqCardIdx >= 10 && mEqCardIdx <= 13)
        {
            B_OtherCard();
        }
        else
        {
            SetEQCard(mEqCardKind);
        }
    }
    //動畫播放完做的強化  
    public void UpdateCard(byte kind, TBagCardData oldcard, TBagCardData newcard)
    {
        mUpdateKind = kind;
        mOldUpdateCard = oldcard;
        mNewUpdateCard = newcard;
        LoadEffData();
    }

    //動畫播完做的進化
    public void EvoCard(byte kind, TBagCardData oldcard, TBagCardData newcard)
    {
        mEvoKind = kind;
        mOldEvoCard = oldcard;
        mNewEvoCard = newcard;
        LoadEvoEffData();
    }

    /// <summary>
    /// Rebuilds the card list only for states that show a card list. Any other state leaves the
    /// list and the scroll position as they are.
    /// </summary>
    public void SetBagCards()
    {   
        if (mUIState == 0 || mUIState == 2 || mUIState == 3 || mUIState == 4 || mUIState == 6 || mUIState == 7 || mUIState == 9 ||
            mUIState == 10 || mUIState == 11 || mUIState == 13 || mUIState == 14 || mUIState == 15 || mUIState == 16 || 
            mUIState == 18 || mUIState == 19 || mUIState == 20)
        {
            // The scroll box goes back to the top before the list is rebuilt, so that Update's
            // paging offsets start from a known place.
            TransformUtil.SetLocalPositionY(mGScrollBox.transform, 0.0f);
            SetmSortData();
            SetCardPanel();
            SetCard();
            DoSort();
        }

    }

    //控制裝備卡牌
    public void SetEQCard(byte kind)
    {
        // Fills the equipment view for one kind. It writes the cost labels, resets the stat labels
        // to "-", hides all five kind panels and shows the three slot frames empty before filling
        // them.
        SetEQCardinfo(kind);

        mLNowEqCost.text = GetEqCardCost().ToString();
        // The maximum cost comes from the level-up data for the role's current level.
        mLMaxEqCost.text = GFunction.GetLvUpData(GData.mRoleData.LV).MaxCost.ToString();
        mLText[0].text = "-";
        mLText[1].text = "-";

        for (int i = 0; i < 5; ++i)
        {
            mPEqSelectKind[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < 3; ++i)
        {
            mGEqCardObj[i].gameObject.SetActive(true);
            mGEqCard[i].gameObject.SetActive(false);
        }

        TCardData tempCard;
        //確認裝備卡片是什樣子的
        for (int i = 0; i < GData.mRoleEqCardData.CardDataAy.Length; ++i)
        {
            // i + 1 below is the 1-based slot number, and each kind lists its own slots.
            TBagCardData tCardData = GData.mRoleEqCardData.CardDataAy[i];
            if (tCardData.cardId != 0)
            {
                // Kind 1 uses slots 6, 3, 7; kind 2 uses 1, 4, 8; kind 3 uses 2, 5, 9; kind 6 uses
                // 14, 16, 18; kind 7 uses 15, 17, 19. These fill mGEqCard 0 to 2. The kind panel
                // appears once any slot is filled.
                switch (kind)
                {
                    case 1:
                        mPEqSelectKind[0].gameObject.SetActive(true);
                        switch ((i + 1))
                        {
                            case 6:
                                GCardSys.SetCard(mGEqCard[0], tCardData);
                                mGEqCard[0].gameObject.SetActive(true);

                                tempCard = GCardSys.GetCardData(tCardData.cardId);

                                // Only the card in the first frame sets the HP and attack labels.
                                // If that slot is empty, the labels keep their "-".
                                mLText[0].text = GCardSys.GetCardHP(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                mLText[1].text = GCardSys.GetCardAtk(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                break;
                            case 3:
                                GCardSys.SetCard(mGEqCard[1], tCardData);
                                mGEqCard[1].gameObject.SetActive(true);
                                break;
                            case 7:
                                GCardSys.SetCard(mGEqCard[2], tCardData);
                                mGEqCard[2].gameObject.SetActive(true);
                                break;
                        }
                        break;
                    case 2:
                        mPEqSelectKind[1].gameObject.SetActive(true);
                        switch ((i + 1))
                        {
                            case 1:
                                GCardSys.SetCard(mGEqCard[0], tCardData);
                                mGEqCard[0].gameObject.SetActive(true);

                                tempCard = GCardSys.GetCardData(tCardData.cardId);
                                mLText[0].text = GCardSys.GetCardHP(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                mLText[1].text = GCardSys.GetCardAtk(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                break;
                            case 4:
                                GCardSys.SetCard(mGEqCard[1], tCardData);
                                mGEqCard[1].gameObject.SetActive(true);
                                break;
                            case 8:
                                GCardSys.SetCard(mGEqCard[2], tCardData);
                                mGEqCard[2].gameObject.SetActive(true);
                                break;
                        }
                        break;
                    case 3:
                        mPEqSelectKind[2].gameObject.SetActive(true);
                        switch ((i + 1))
                        {
                            case 2:
                                GCardSys.SetCard(mGEqCard[0], tCardData);
                                mGEqCard[0].gameObject.SetActive(true);

                                tempCard = GCardSys.GetCardData(tCardData.cardId);
                                mLText[0].text = GCardSys.GetCardHP(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                mLText[1].text = GCardSys.GetCardAtk(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                break;
                            case 5:
                                GCardSys.SetCard(mGEqCard[1], tCardData);
                                mGEqCard[1].gameObject.SetActive(true);
                                break;
                            case 9:
                                GCardSys.SetCard(mGEqCard[2], tCardData);
                                mGEqCard[2].gameObject.SetActive(true);
                                break;
                        }
                        break;
                    // Kinds 4 and 5 fill mGEqOtherCard (slot 10, then slots 11 to 13) and turn on
                    // no kind panel.
                    case 4:
                        switch ((i + 1))
                        {
                            case 10:
                                GCardSys.SetCard(mGEqOtherCard[0], tCardData);
                                mGEqOtherCard[0].gameObject.SetActive(true);
                                break;
                        }
                        break;
                    case 5:
                        switch ((i + 1))
                        {
                            case 11:
                                GCardSys.SetCard(mGEqOtherCard[1], tCardData);
                                mGEqOtherCard[1].gameObject.SetActive(true);
                                break;
                            case 12:
                                GCardSys.SetCard(mGEqOtherCard[2], tCardData);
                                mGEqOtherCard[2].gameObject.SetActive(true);
                                break;
                            case 13:
                                GCardSys.SetCard(mGEqOtherCard[3], tCardData);
                                mGEqOtherCard[3].gameObject.SetActive(true);
                                break;
                        }
                        break;
                    case 6:
                        mPEqSelectKind[3].gameObject.SetActive(true);
                        switch ((i + 1))
                        {
                            case 14:
                                GCardSys.SetCard(mGEqCard[0], tCardData);
                                mGEqCard[0].gameObject.SetActive(true);

                                tempCard = GCardSys.GetCardData(tCardData.cardId);
                                mLText[0].text = GCardSys.GetCardHP(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                mLText[1].text = GCardSys.GetCardAtk(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                break;
                            case 16:
                                GCardSys.SetCard(mGEqCard[1], tCardData);
                                mGEqCard[1].gameObject.SetActive(true);
                                break;
                            case 18:
                                GCardSys.SetCard(mGEqCard[2], tCardData);
                                mGEqCard[2].gameObject.SetActive(true);
                                break;
                        }
                        break;
                    case 7:
                        mPEqSelectKind[4].gameObject.SetActive(true);
                        switch ((i + 1))
                        {
                            case 15:
                                GCardSys.SetCard(mGEqCard[0], tCardData);
                                mGEqCard[0].gameObject.SetActive(true);

                                tempCard = GCardSys.GetCardData(tCardData.cardId);
                                mLText[0].text = GCardSys.GetCardHP(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                mLText[1].text = GCardSys.GetCardAtk(tempCard, tCardData.ranklv, tCardData.rank).ToString();
                                break;
                            case 17:
                                GCardSys.SetCard(mGEqCard[1], tCardData);
                                mGEqCard[1].gameObject.SetActive(true);
                                break;
                            case 19:
                                GCardSys.SetCard(mGEqCard[2], tCardData);
                                mGEqCard[2].gameObject.SetActive(true);
                                break;
                        }
                        break;
                }
            }
        }     
    }

    /// <summary>
    /// Opens the equipment view on kind 1. The back list gets mTempBackUI, plus the bag when that
    /// is the menu, so going back passes through the bag.
    /// </summary>
    public void OpenEq()
    {
        mBackUiList.Clear();
        mBackUiList.Add(mTempBackUI);
        if (mTempBackUI == EUi.Menu)
        {
            mBackUiList.Add(EUi.Bag);
        }
        mUIState = 1;
        mEqCardKind = 1;
        Show(true);
    }

    /// <summary>
    /// Sets the state and resets its selection data before Show.
    /// </summary>
    public void OpenBag(byte uiState, EUi BackUI)
    {
        mBackUiList.Clear();
        // An EUi value of 0 is left out of the back list.
        if(BackUI != 0)
            mBackUiList.Add(BackUI);
        mUIState = uiState;
        switch(mUIState)
        {
            case 1:
                mEqCardKind = 1;
                break;
            case 5:
            case 18:
            case 19:
                // Each state group starts from a new empty selection, so nothing is carried over
                // from an earlier opening.
                mSelectMainCard = new TCardmSortData(true);
                mSelectCardList.Clear();
                break;
            case 8:
            case 17:
                mEvoMainCard = new TCardmSortData(true);
                mEvoEatedCard = new TCardmSortData(true);
                break;
            case 13:
            case 14:
            case 15:
            case 16:
                mSelectMainCard = new TCardmSortData(true);
                mSelectCardList.Clear();
                // The PK states preset the main card's bag position and card id from GData.
                mSelectMainCard.BagIdx = GData.mPKActEqCardBagIdx;
                mSelectMainCard.Idx = GData.mPKActEqCardIdx;
                mSelectMainCard.Card.cardId = GData.mPKActEqCardCardID;
                break;
        }
        Show(true);
    }

    /// <summary>
    /// Routes the current state to its refresh: list states rebuild the list, state 1 shows
    /// equipment, 5 shows the update view, and 8 and 17 the evolution view. Other states do nothing
    /// here.
    /// </summary>
    public void SetData()
    {
        switch (mUIState)
        {
            case 0:
            case 2:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 20:
                mLastClickCardIdx = 0;
                SetBagCards();
                // State 20 runs CheckSupCard after the list is built.
                if (mUIState == 20)
                    CheckSupCard();
                break;
            case 1:
                mLastClickCardIdx = 0;
                SetEQCard(mEqCardKind);
                break;
            case 5:
                SetUpdate();
                break;
            case 8:
            case 17:
                SetEvolution();
                break;
        }
    }

    /// <summary>
    /// Pages the 15-card window by three cards whenever the panel's clip range moves far enough
    /// past mTopClipY. It compares clip y with last frame's value to find the scroll direction.
    /// </summary>
    void Update()
    {
        if (mPCardsPanel != null)
        {
            if (mPCardsPanel.clipRange.y < mClipRange.y)
            {
                // A falling clip y means scrolling down the list. The window moves down only once
                // the offset from mTopClipY passes -560 and cards remain past mLastCardIdx.
                if (mPCardsPanel.clipRange.y - mTopClipY < -560.0f)
                {
                    if ((mSortData.Count > mLastCardIdx))
                    {
                        mTopCardIdx += 3;

                        // Example: Count 40, window 1 to 15 gives top 4 and last 18. With Count
                        // 16, the check 16 >= 18 fails, so last is 16.
                        if (mSortData.Count >= mLastCardIdx + 3)
                            mLastCardIdx = (ushort)(mTopCardIdx + 15 - 1);
                        else
                            mLastCardIdx = (ushort)mSortData.Count;
                        MoveCard(1);
                        SetCard();
                        // A shift of 260 with thresholds of -560 and -300 blocks bouncing. An
                        // offset of -561 becomes -301 after the shift, which does not trigger the
                        // upward check.
                        mTopClipY -= 260.0f;
                    }
                }
            }
            else if (mPCardsPanel.clipRange.y > mClipRange.y)
            {
                // Scrolling up moves the window back once the offset rises above -300, but not
                // above the first row (mTopCardIdx > 3).
                if (mPCardsPanel.clipRange.y - mTopClipY > -300.0f)
                {
                    if (mTopCardIdx > 3)
                    {
                        mTopCardIdx -= 3;
                        // After moving up, the window is always a full 15 cards. Example: top 4 to
                        // 1 gives last 15.
                        mLastCardIdx = (ushort)(mTopCardIdx + 15 - 1);
                        MoveCard(2);
                        SetCard();
                        mTopClipY += 260.0f;
                    }
                }
            }
            // Stored every frame, so the direction test compares against the previous frame.
            mClipRange = mPCardsPanel.clipRange;
        }     
    }
    //取得目前依哪種條件排列
    private void DoSort()
    {
        // Picks two indices from the state: showUiIdx chooses the saved sort choice and its group,
        // and showUiNextIdx is the card kind passed to DoSort(kind, idx). Unknown states return
        // without rebuilding.
        byte showUiIdx = 0;
        byte showUiNextIdx = 0;
        byte sortIdx = 0;
        switch (mUIState)
        {
            case 0:
                showUiIdx = 0;
                showUiNextIdx = 1;
                break;
            case 4:
                // An mEqCardIdx not listed leaves both indices at 0. Kind 0 makes DoSort(kind,
                // idx) clear the list without refilling it.
                switch(mEqCardIdx)
                {
                    case 1:
                    case 2:
                    case 14:
                    case 15:
                        showUiIdx = 3;
                        showUiNextIdx = 2;
                        break;
                    case 3:
                    case 4:
                    case 5:
                    case 16:
                    case 17:
                        showUiIdx = 2;
                        showUiNextIdx = 4;
                        break;
                    case 6:
                        showUiIdx = 1;
                        showUiNextIdx = 3;
                        break;
                    case 7:
                    case 8:
                    case 9:
                    case 18:
                    case 19:
                        showUiIdx = 4;
                        showUiNextIdx = 6;
                        break;
                    case 10:
                        showUiIdx = 5;
                        showUiNextIdx = 5;
                        break;
                    case 11:
                    case 12:
                    case 13:
                        showUiIdx = 6;
                        showUiNextIdx = 7;
                        break;
                }
                break;
            case 2:
                showUiIdx = 7;
                showUiNextIdx = 8;
                break;
            case 3:
                showUiIdx = 8;
                showUiNextIdx = 1;
                break;
            case 6:
                showUiIdx = 9;
                showUiNextIdx = 1;
                break;
            case 7:
                showUiIdx = 10;
                showUiNextIdx = 1;
                break;
            case 9:
            case 18:
                showUiIdx = 11;
                showUiNextIdx = 1;
                break;
            case 10:
            case 19:
                showUiIdx = 12;
                showUiNextIdx = 1;
                break;
            case 11:
                showUiIdx = 13;
                showUiNextIdx = 1;
                break;
            case 13:
                showUiIdx = 14;
                showUiNextIdx = 9;
                break;
            case 14:
                showUiIdx = 15;
                showUiNextIdx = 4;
                break;
            case 15:
                showUiIdx = 16;
                showUiNextIdx = 6;
                break;
            case 16:
                showUiIdx = 17;
                showUiNextIdx = 5;
                break;
            case 20:
                // The support screen reads a different saved sort choice for weapon cards than for
                // other cards.
                if (MonoSingleton<UI003_CardSupport>.Inst.IsWeaponCard)
                    showUiIdx = 1;
                else
                    showUiIdx = 3;
                showUiNextIdx = 1;
                break;
            default:
                return;
        }
        switch (showUiIdx)
        {
            case 0:
            case 1:
            case 3:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                // GData.mBagSortIdx holds a 1-based choice per showUiIdx. That choice selects an
                // entry in one of three mSortKind groups, which gives the sort rule number for
                // DoSort(idx).
                sortIdx = mSortKind[0][GData.mBagSortIdx[showUiIdx]-1];
                break;
            case 2:
            case 4:
            case 5:
            case 6:
            case 7:
            case 15:
            case 16:
            case 17:
                sortIdx = mSortKind[1][GData.mBagSortIdx[showUiIdx]-1];
                break;
            case 8:
                sortIdx = mSortKind[2][GData.mBagSortIdx[showUiIdx]-1];
                break;
            default:
                return;
        }
        DoSort(showUiNextIdx,sortIdx);
    }
    //將裝備卡背包依指定順序排列
    private void DoSort(byte idx)
    {
        // Sorts mSortData in place by the rule number and sets the label text. An unknown number
        // leaves the order unchanged and blanks the label.
        switch(idx)
        {
            case 1://依照最後獲得排列
                mSortData.Sort(SortListBySN);
                mLSortKind.text = GFunction.GetCommStr(20002);
                break;
            case 2://依照稀有度高到低
                mSortData.Sort(SortListByRare);
                mLSortKind.text = GFunction.GetCommStr(20003);
                break;
            case 3://依照稀有度低到高
                mSortData.Sort(SortListByRareDown);
                mLSortKind.text = GFunction.GetCommStr(20004);
                break;
            case 4://依照能力高到低
                mSortData.Sort(SortListByPower);
                mLSortKind.text = GFunction.GetCommStr(20005);
                break;
            case 5://依照能力低到高
                mSortData.Sort(SortListByPowerDown);
                mLSortKind.text = GFunction.GetCommStr(20006);
                break;
            case 6://依照等級高到低
                mSortData.Sort(SortListByLv);
                mLSortKind.text = GFunction.GetCommStr(20007);
                break;
            case 7://依照等級低到高
                mSortData.Sort(SortListByLvDown);
                mLSortKind.text = GFunction.GetCommStr(20008);
                break;
            case 8://依照價格升冪
                mSortData.Sort(SortListByPrice);
                mLSortKind.text = GFunction.GetCommStr(20116);
                break;
            case 9://依照價格降冪
                mSortData.Sort(SortListByPriceDown);
                mLSortKind.text = GFunction.GetCommStr(20117);
                break;
            case 10://依土屬性最高的到低
                // The six element cases share SortListByProperty and differ only in the mPriority
                // value set just before the sort.
                mPriority = CardProperty.Earth;
                mSortData.Sort(SortListByProperty);
                mLSortKind.text = GFunction.GetCommStr(10219);
                break;
            case 11://依水屬性最高的到低
                mPriority = CardProperty.Water;
                mSortData.Sort(SortListByProperty);
                mLSortKind.text = GFunction.GetCommStr(10220);
                break;
            case 12://依火屬性最高的到低
                mPriority = CardProperty.Fire;
                mSortData.Sort(SortListByProperty);
                mLSortKind.text = GFunction.GetCommStr(10221);
                break;
            case 13://依風屬性最高的到低
                mPriority = CardProperty.Wind;
                mSortData.Sort(SortListByProperty);
                mLSortKind.text = GFunction.GetCommStr(10222);
                break;
            case 14://依雷屬性最高的到低
                mPriority = CardProperty.Thunder;
                mSortData.Sort(SortListByProperty);
                mLSortKind.text = GFunction.GetCommStr(10223);
                break;
            case 15://依無屬性最高的到低
                mPriority = CardProperty.None;
                mSortData.Sort(SortListByProperty);
                mLSortKind.text = GFunction.GetCommStr(10224);
                break;
            default:
                mLSortKind.text = string.Empty;
                break;
        }               
    }

    /// <summary>
    /// Rebuilds mSortData from the bag for kinds 1 to 9, sorts it, then resets the paging window to
    /// the top. Any other kind leaves the list empty, but the window and cards are still reset.
    /// </summary>
    public void DoSort(byte kind, byte idx)
    {
        //清空
        mSortData.Clear();
        switch (kind)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                {
                    TBagCardData tBagCardData;
                    TCardmSortData tCardmSortData;
                    TCardData tCardData;
                    // Scans 20 bags of 50 cards each with 1-based counters, and stores them as
                    // BagIdx and Idx.
                    for (byte i = 1; i <= 20; ++i)
                    {
                        for (byte j = 1; j <= 50; ++j)
                        {
                            tBagCardData = GData.mRoleBagData.RoleBagAy[i - 1].CardDataAy[j - 1];
                            tCardData = GCardSys.GetCardData(tBagCardData.cardId);
                            // Only non-empty cards that pass both checks are kept. The card data
                            // is fetched before the cardId test, so empty entries are looked up
                            // too.
                            if (tBagCardData.cardId != 0 && CheckCardKind(tBagCardData) && CheckCardIsOk(tBagCardData))
                            {
                                // The local is a struct (its fields are assigned without new), so
                                // each Add stores a separate copy and reusing it is fine.
                                tCardmSortData.EqPos = 0;
                                tCardmSortData.BagIdx = i;
                                tCardmSortData.Idx = j;
                                tCardmSortData.ListIdx = 0;
                                tCardmSortData.rare = tCardData.cardRarity;
                                tCardmSortData.power = GCardSys.GetCardAtk(tCardData, tBagCardData.ranklv, tBagCardData.rank);
                                tCardmSortData.kind = tCardData.cardKind;
                                tCardmSortData.Card = tBagCardData;
                                mSortData.Add(tCardmSortData);
                            }
                        }
                    }
                }
                // Extra cards are added and the equip ordering is applied only after the chosen
                // sort.
                DoSort(idx);
                AddmSortDataBonusCard();
                SortListByIsEq();
                break;
        }
        TransformUtil.SetLocalPositionY(mGScrollBox.transform, 0.0f);
        mCardHeadKind = 1;
        mTopCardIdx = 1;
        // The window starts at card 1 and covers up to 15 cards, matching the top + 15 - 1 width
        // that Update keeps while paging.
        if (mSortData.Count > 15)
        {
            mLastCardIdx = 15;
        }
        else
        {
            mLastCardIdx = (ushort)mSortData.Count;
        }
        SetCard();
        SetCardPanel();
    }
}
