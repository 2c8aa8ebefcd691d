/// <summary>
/// Shows a card's detail window, either for a catalogue card given by id and rank or for an owned
/// bag card, and lets the player enlarge the card, toggle its lock, browse candidate Mark2 entries
/// and request a Mark2 reset. SetData stores which card to show, OnLoadComplete binds the widgets
/// by scene path, and OnShow calls SetCard to fill every label and pick the panel for the card
/// kind. The Mark2 list reuses five slot objects as a ring: B_Info collects the ids, ResetInfoUI
/// resets the ring, and Update shifts the window as the list is dragged. Lock changes are written
/// to a per-server, per-role XML file, and reset requests go out through Com_Socket.
/// </summary>
public class UI002_CardInfo : UISingleton<UI002_CardInfo>
{
    UILabel mLTitle;
    UILabel mLName;
    UILabel mLExp;
    UILabel mLMark;
    UILabel mLMarkInfo;
    UILabel mLSkill;
    UILabel mLSkillInfo;
    UILabel mLInfo;
    UILabel mLInfo1;
    UILabel mLInfo2;
    UILabel mLInfo3;
    UILabel mLInfo4;
    UILabel mLInfo5;
    UILabel mLInfo6;
    UILabel mLInfo7;
    UILabel mLInfo8;
    UILabel mLCost;
    UILabel mLCostTitle;
    /// <summary>
    /// Decorative frames shown only at rarity index 4: slot 0 for kinds 1 and 2, slot 1 for every
    /// other kind.
    /// </summary>
    UnityEngine.GameObject[] mSFrame = new UnityEngine.GameObject[2];
    /// <summary>
    /// Info panels G0, G1 and G3 in slots 0 to 2; slot 3 is never assigned here, so loops over this
    /// array skip null entries.
    /// </summary>
    UnityEngine.GameObject[] mGPanel = new UnityEngine.GameObject[4];
    UnityEngine.GameObject mCard;
    /// <summary>
    /// Nonzero means a catalogue card is shown, and SetCard then takes the catalogue branch and
    /// ignores mShowCard.
    /// </summary>
    ushort mShowCardId;
    ushort mShowCardRank;
    UnityEngine.GameObject mGGroupStar;
    UnityEngine.GameObject mBtnClose;
    UnityEngine.GameObject mCardEff0;
    UnityEngine.GameObject mCardEff1;
    /** 目前開啟哪個UI */
    int mNowPan = -1;
    /// <summary>
    /// Which card effect (0 or 1) was active before enlarging, restored and reset to -1 when the
    /// card shrinks back.
    /// </summary>
    int mNowEff = -1;
    UnityEngine.GameObject mBgS0;
    /// <summary>
    /// Owned card being shown; it is replaced by an empty TBagCardData for catalogue views, and
    /// SetCard only uses it when mShowCardId is 0.
    /// </summary>
    TBagCardData mShowCard = new TBagCardData(true);
    /// <summary>
    /// Card X position captured at load, used to put the card back after the enlarged view.
    /// </summary>
    float mCardOriX;
    /** 縮小時需不需要開啟消耗卡片提示 */
    bool mNeedCost = false;

    // Mark2摺疊資訊
    UnityEngine.GameObject[] mGObj = new UnityEngine.GameObject[5];
    /// <summary>
    /// Local positions of the five Mark2 slots captured at load; ResetInfoUI restores them because
    /// scrolling moves slots by 525 units at a time.
    /// </summary>
    UnityEngine.Vector3[] mGObjPos = new UnityEngine.Vector3[5];
    UIPanel mPanel;
    UIDraggablePanel mDP;
    /// <summary>
    /// Panel clip range from the previous Update, compared each frame to tell which way the list is
    /// being dragged.
    /// </summary>
    UnityEngine.Vector4 mClipRange;
    /// <summary>
    /// Clip Y at which the current top row sits; Update shifts the ring when the clip moves more
    /// than 120 below it or to within 15 of it, and then moves it by 105 to follow the new top row.
    /// </summary>
    float mTopClipY;
    UILabel[] mLMark2Name = new UILabel[5];
    UILabel[] mLMark2Info = new UILabel[5];
    /// <summary>
    /// Every Mark2 id that belongs to one of the shown card's three random groups; the five slots
    /// show a window of this list.
    /// </summary>
    System.Collections.Generic.List<ushort> mMark2IdList = new System.Collections.Generic.List<ushort>();
    /// <summary>
    /// Exclusive end of the visible window as a 0-based index into mMark2IdList, never more than
    /// the list count.
    /// </summary>
    ushort mLastIdx;
    /// <summary>
    /// 1-based index of the first visible Mark2 entry; SetMark2List converts it to 0-based.
    /// </summary>
    ushort mTopIdx;
    UnityEngine.GameObject mGScrollBox;
    /// <summary>
    /// Physical slot (1 to 5) currently at the top of the ring; GetPackgeIdx rotates display
    /// positions by it.
    /// </summary>
    byte mHeadKind;
    UIPanel mPInfo;
    UnityEngine.GameObject mBInfo;
    /// <summary>
    /// Guards Update so the scroll logic runs only while the Mark2 panel is open.
    /// </summary>
    bool mIsShowMark2Info;
    UISlicedSprite mSInfoBack;
    UILabel mLInfoTitle;
    UnityEngine.GameObject mBReset;
    UILabel mLRefresh;
    UnityEngine.GameObject mGResetInfo;
    UnityEngine.GameObject mBtnLock;
    UISlicedSprite mLock;

    #region B_鈕事件
    /// <summary>
    /// Hides the window and then destroys the singleton, so the next SetData call works on a fresh
    /// instance.
    /// </summary>
    void B_Back()
    {
        Show(false);
        MonoSingleton<UI002_CardInfo>.DestroyInst();
    }

    /// <summary>
    /// Toggles the shown card's serial number in GData.mLockList and keeps the bag view's lock icon
    /// in step when that view is open.
    /// </summary>
    void B_Lock()
    {
        if(GData.mLockList.Contains(mShowCard.cardSNum))
        {
            // On the first unlock the flag is set and a message box is shown instead; its confirm
            // callback calls B_Lock again, which now skips this branch and unlocks.
            if(GPlayerPrefs.IsFirstUnLock == false)
            {
                GPlayerPrefs.IsFirstUnLock = true;

                MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(
                GFunction.GetCommStr(10126),
                GFunction.GetCommStr(10128),
                ConfirmLock);
                return;
            }

            GData.mLockList.Remove(mShowCard.cardSNum);

            // Sprite "C1UI_280" is the unlocked icon and "C1UI_279" the locked one, matching the
            // choice SetCard makes on open.
            mLock.spriteName = "C1UI_280";
            if(MonoSingleton<UI003_Bag>.IsExist && MonoSingleton<UI003_Bag>.Inst.Visible)
            {
                MonoSingleton<UI003_Bag>.Inst.SetLock(false);
            }
        }
        else
        {
            if (GPlayerPrefs.IsFirstLock == false)
            {
                GPlayerPrefs.IsFirstLock = true;

                MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(
                GFunction.GetCommStr(10126),
                GFunction.GetCommStr(10127),
                ConfirmLock);
                return;
            }

            GData.mLockList.Add(mShowCard.cardSNum);

            mLock.spriteName = "C1UI_279";
            if (MonoSingleton<UI003_Bag>.IsExist && MonoSingleton<UI003_Bag>.Inst.Visible)
            {
                MonoSingleton<UI003_Bag>.Inst.SetLock(true);
            }
        }

        // The whole lock list is saved after every change, to a file named from the server number
        // and role id, so each role on each server keeps its own list; the first-time prompts
        // return early and save nothing.
        GXmlSaveLoad<System.Collections.Generic.List<uint>>.SaveXML(GData.mServerNO + GData.mRolePlId + "Lock.xml", GData.mLockList);
    }

    /// <summary>
    /// Callback from the first-time lock or unlock prompt; by the time it runs the matching flag is
    /// already true, so B_Lock applies the change.
    /// </summary>
    void ConfirmLock()
    {
        B_Lock();
    }

    // 卡片按了放大
    void CardClick()
    {
        // Reads the quaternion z component: at 0 degrees it is 0, so the card enlarges; after the
        // 90 degree turn it is about 0.707, so the next click shrinks it.
        if (mCard.transform.localRotation.z <= 0.0f)
        {

            // Enlarged view: scale 1.73, shifted to x 1.2 and turned 90 degrees so the card lies
            // sideways across the screen.
            TransformUtil.SetLocalScaleX(mCard.transform, 1.73f);
            TransformUtil.SetLocalScaleY(mCard.transform, 1.73f);
            TransformUtil.SetLocalPositionX(mCard.transform, 1.2f);
            mCard.transform.localEulerAngles = new UnityEngine.Vector3(0.0f, 0.0f, 90.0f);

            // 關掉資訊
            for(int i = 0; i < mGPanel.Length; i++)
            {
                if (mGPanel[i] == null)
                    continue;

                // If more than one panel were active, only the last index is remembered, so only
                // that one comes back on shrink.
                if (mGPanel[i].activeSelf == true)
                {
                    mNowPan = i;
                    GameObjectUtil.SetGobjActive( mGPanel[i], false);
                }
            }

            GameObjectUtil.SetGobjActive(mLTitle.gameObject, false);
            GameObjectUtil.SetGobjActive(mLName.gameObject, false);

            // Cost labels are shown only for kinds 1 and 2, so the flag records whether they have
            // to return when the card shrinks back.
            if(mLCost.gameObject.activeSelf == true)
            {
                mNeedCost = true;
            }

            GameObjectUtil.SetGobjActive(mLCostTitle.gameObject, false);
            GameObjectUtil.SetGobjActive(mLCost.gameObject, false);

            GameObjectUtil.SetGobjActive(mBtnClose, false);

            // 卡片特效
            if (mCardEff0.activeSelf == true)
            {
                mNowEff = 0;
                GameObjectUtil.SetGobjActive(mCardEff0, false);
            }
            else if (mCardEff1.activeSelf == true)
            {
                mNowEff = 1;
                GameObjectUtil.SetGobjActive(mCardEff1, false);
            }

            // 關掉背景、按鈕
            GameObjectUtil.SetGobjActive(mBgS0, false);
            // Lock button is hidden while enlarged and shown again on shrink only when the bag UI
            // exists, the same condition SetCard uses.
            GameObjectUtil.SetGobjActive(mBtnLock, false);
        }
        else
        {
            TransformUtil.SetLocalScaleX(mCard.transform, 1.0f);
            TransformUtil.SetLocalScaleY(mCard.transform, 1.0f);
            // Returns to the X position captured in OnLoadComplete rather than a fixed value.
            TransformUtil.SetLocalPositionX(mCard.transform, mCardOriX);
            mCard.transform.localEulerAngles = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);

            // 開起資訊
            for (int i = 0; i < mGPanel.Length; i++)
            {
                if (mGPanel[i] == null)
                    continue;

                if (mNowPan == i)
                {
                    mNowPan = -1;
                    GameObjectUtil.SetGobjActive(mGPanel[i], true);
                }
            }

            GameObjectUtil.SetGobjActive(mLTitle.gameObject, true);
            GameObjectUtil.SetGobjActive(mLName.gameObject, true);

            if (mNeedCost == true)
            {
                GameObjectUtil.SetGobjActive(mLCostTitle.gameObject, true);
                GameObjectUtil.SetGobjActive(mLCost.gameObject, true);
                mNeedCost = false;
            }

            GameObjectUtil.SetGobjActive(mBtnClose, true);

            // 卡片特效
            if (mNowEff == 0)
            {
                GameObjectUtil.SetGobjActive(mCardEff0, true);
            }
            else if (mNowEff == 1)
            {
                GameObjectUtil.SetGobjActive(mCardEff1, true);
            }

            mNowEff = -1;

            // 開啟背景、按鈕
            GameObjectUtil.SetGobjActive(mBgS0, true);

            // Without a bag UI the lock button stays hidden, matching SetCard.
            if (MonoSingleton<UI003_Bag>.IsExist == true)
            {
                GameObjectUtil.SetGobjActive(mBtnLock, true);
            }
        }
    }

    /* 關閉摺疊資訊 */
    void B_CloseInfo()
    {
        // Clearing the flag stops Update from driving the Mark2 scroll list.
        mPInfo.gameObject.SetActive(false);
        mIsShowMark2Info = false;
    }

    /* Mark2摺疊資訊 */
    void B_Info()
    {
        // The list is rebuilt on every open, so the ids always come from the card shown now.
        mMark2IdList.Clear();
        TCardData cardBase = new TCardData(true);
        mPInfo.gameObject.SetActive(true);
        mIsShowMark2Info = true;

        // 將mark2ID撈出來存起來
        if (mShowCardId != 0)
        {
            // Same source choice as SetCard: catalogue id first, else the owned card's id; if both
            // are 0 the default TCardData groups are used.
            cardBase = GCardSys.GetCardData(mShowCardId);
        }
        else if (mShowCard.cardId != 0)
        {
            cardBase = GCardSys.GetCardData(mShowCard.cardId);
        }

        // A Mark2 entry is listed once when its group equals any of the card's three random
        // groups.
        foreach (System.Collections.Generic.KeyValuePair<ushort, TCardMark2Data> item in GData.mCardMark2DataDic)
        {
            if (item.Value.markGroup == cardBase.card2RndGroup1)
            {
                mMark2IdList.Add(item.Value.markId);
            }
            else if (item.Value.markGroup == cardBase.card2RndGroup2)
            {
                mMark2IdList.Add(item.Value.markId);
            }
            else if (item.Value.markGroup == cardBase.card2RndGroup3)
            {
                mMark2IdList.Add(item.Value.markId);
            }

            // Ends the scan at the first entry whose group is above all three card groups, which
            // assumes the dictionary yields entries in ascending group order; otherwise later
            // matches would be missed.
            if (cardBase.card2RndGroup1 < item.Value.markGroup
                && cardBase.card2RndGroup2 < item.Value.markGroup
                && cardBase.card2RndGroup3 < item.Value.markGroup)
            {
                break;
            }
        }

        // The ring must be reset after the list is rebuilt, because ResetInfoUI sizes the window
        // from mMark2IdList.Count.
        ResetInfoUI();

        // 設定畫面
        if (mShowCardId != 0)
        {
            SetInfoUI(1);
        }
        else if (mShowCard.cardId != 0)
        {
            SetInfoUI(2);
        }
    }

    /// <summary>
    /// Sends a request built from a ushort 13 on channel 14, sub 13 and waits for the server reply;
    /// ResetMark builds the separate 14, 14 message.
    /// </summary>
    void B_Reset()
    {
        // 重置Mark2
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(13);
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 13);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 13);
    }
    #endregion

    #region  方法
    /* 顯示ShopMark2剩餘重置次數 */
    void SetInfoUI(byte kind)
    {
        // Kind 1 uses a 480 tall background at y 36 and hides the reset controls; kind 2 uses 550
        // tall at y 0 and shows them. Any other kind changes only the counter.
        switch (kind)
        {
            case 1:
                TransformUtil.SetLocalScaleY(mSInfoBack.transform, 480.0f);
                TransformUtil.SetLocalPositionY(mSInfoBack.transform, 36.0f);
                mLInfoTitle.text = GFunction.GetCommStr(20144);
                mBReset.SetActive(false);
                mGResetInfo.SetActive(false);
                break;

            case 2:
                TransformUtil.SetLocalScaleY(mSInfoBack.transform, 550.0f);
                TransformUtil.SetLocalPositionY(mSInfoBack.transform, 0.0f);
                mLInfoTitle.text = GFunction.GetCommStr(20145);
                mBReset.SetActive(true);
                mGResetInfo.SetActive(true);
                break;
        }

        // Remaining reset count is written for both kinds even when its group is hidden.
        mLRefresh.text = GData.mResetMark2.ToString();
    }
    #endregion

    #region Mark2摺疊資訊
    /// <summary>
    /// Puts the five slots back to their load positions, resets the drag panel and scroll box, and
    /// starts the ring with physical slot 1 on top.
    /// </summary>
    void ResetInfoUI()
    {
        for(int i=0; i < mGObj.Length; i++)
        {
            TransformUtil.SetLocalPositionX(mGObj[i].transform, mGObjPos[i].x);
            TransformUtil.SetLocalPositionY(mGObj[i].transform, mGObjPos[i].y);
            TransformUtil.SetLocalPositionZ(mGObj[i].transform, mGObjPos[i].z);
        }

        mDP.ResetPosition();
        TransformUtil.SetLocalPositionY(mPanel.transform, 0.0f);
        // 18 is the starting top-row clip Y that Update's 120 and 15 thresholds are measured from.
        mTopClipY = 18.0f;
        TransformUtil.SetLocalPositionY(mGScrollBox.transform, 0.0f);
        mHeadKind = 1;

        mTopIdx = 1;
        // Window end is at most 5: 8 ids give mLastIdx 5, 3 ids give 3, and 0 ids hide every slot
        // in SetMark2List.
        if(mMark2IdList.Count > mGObj.Length)
        {
            mLastIdx = 5;
        }
        else
        {
            mLastIdx = (ushort)mMark2IdList.Count;
        }
        SetMark2List();
    }
    #endregion

    #region 卡片
    /* 設定GComCard圖 */
    void SetCard()
    {
        // damage and probability are filled by GetSkillDamPro and shown divided by 100 with
        // integer division, so 1250 shows as 12.
        ushort damage = 0;
        ushort probability = 0;
        TCardMark2Data mark2Data;
        TCardData cardBase = new TCardData(true);
        TSkillData tSkill;

        // Catalogue branch: everything is read from the card template at rank 1, with experience
        // "0" and the Mark2 name "???".
        if (mShowCardId != 0)    // 顯示GCardSys的卡片訊息
        {
            cardBase = GCardSys.GetCardData(mShowCardId);
            GCardSys.GetSkillDamPro(cardBase.cardSkill, 1, ref damage, ref probability);
            // Catalogue cards always read Mark2 slot 1 of cardMarkAy.
            mark2Data = GCardSys.GetMark2Data(cardBase.cardMarkAy[1]);    // ALL都用1(LV1)

            GCardSys.SetCard(mCard, mShowCardId, 1, true, (byte)mShowCardRank);

            mLTitle.text = GCardSys.GetCardName(cardBase.cardId);
            if (GDefine._Debug)
            {
                mLTitle.text = mLTitle.text + "【" + cardBase.cardId.ToString() + "】";
            }

            switch (cardBase.cardKind)
            {
                case 1:   // 師傅
                    mLName.text = "【" + GCardSys.GetCardCateName(cardBase.cardKind)
                        + "/" + GFunction.GetCommStr(cardBase.cardProperty + 20108) + "】"
                        + GFunction.GetCharacterName(cardBase.npcId);
                    mLCost.text = GCardSys.GetCardCost(mShowCardId).ToString();
                    break;

                case 2:   // 技能
                    mLName.text = "【" + GCardSys.GetCardCateName(cardBase.cardKind)
                        + "/" + GFunction.GetCommStr(cardBase.cardProperty + 20108) + "】";
                    mLCost.text = GCardSys.GetCardCost(mShowCardId).ToString();
                    break;

                default:
                    mLName.text = "【" + GCardSys.GetCardCateName(cardBase.cardKind) + "】";
                    break;
            }

            // Experience and Mark2 fields are placeholders, since a catalogue card has no owned
            // progress or rolled Mark2.
            mLExp.text = "0";
            mLMark.text = "???";
            mLMarkInfo.text = string.Empty;
            tSkill = GCardSys.GetSkillData(cardBase.cardSkill);
            if (tSkill.kind == 1)
            {
                mLSkill.text = GCardSys.GetSkillName(cardBase.cardSkill) + GFunction.GetCommStr(20104);
            }
            else if (tSkill.kind == 2)
            {
                mLSkill.text = GCardSys.GetSkillName(cardBase.cardSkill) + GFunction.GetCommStr(20105);
            }

            mLSkillInfo.text = string.Format(GFunction.GetCommStr(20001), damage / 100, probability / 100);
            mLInfo.text = GCardSys.GetCardInfo(cardBase.cardId);

            mLInfo2.text = GCardSys.GetMark2TargetStr(cardBase.cardMarkAy[1]);
            mLInfo3.text = GCardSys.GetMark2UseKindStr(cardBase.cardMarkAy[1]);
            mLInfo4.text = (mark2Data.useRate / 100).ToString() + "%";
            mLInfo5.text = GCardSys.GetCardEffInfo(mShowCardId);
            mLInfo6.text = cardBase.useNum.ToString();
            mLInfo7.text = GCardSys.GetCardInfo(cardBase.cardId);
            mLInfo8.text = mLInfo7.text;
            GCardSys.SetStarInfo(mGGroupStar, cardBase);
            // 任何卡片都開啟查看Mark2
            mBInfo.SetActive(true);
        }
        else if (mShowCard.cardId != 0)   // 顯示TCardData卡片訊息
        {
            cardBase = GCardSys.GetCardData(mShowCard.cardId);
            GCardSys.GetSkillDamPro(cardBase.cardSkill, mShowCard.rank, ref damage, ref probability);

            // Kinds 5 and 11 take Mark2 from the template's slot 1; every other kind uses the
            // card's own mark2id.
            if (cardBase.cardKind == 5 || cardBase.cardKind == 11)
            {
                mark2Data = GCardSys.GetMark2Data(cardBase.cardMarkAy[1]);
            }
            else
            {
                mark2Data = GCardSys.GetMark2Data(mShowCard.mark2id);
            }

            GCardSys.SetCard(mCard, mShowCard, true);

            mLTitle.text = GCardSys.GetCardName(cardBase.cardId);
            if (GDefine._Debug)
            {
                mLTitle.text = mLTitle.text + "【" + cardBase.cardId.ToString() + "】";
            }

            switch (cardBase.cardKind)
            {
                case 1:       // 師傅
                    mLName.text = "【" + GCardSys.GetCardCateName(cardBase.cardKind)
                        + "/" + GFunction.GetCommStr(cardBase.cardProperty + 20108) + "】"
                        + GFunction.GetCharacterName(cardBase.npcId);
                    // With a cost reduction the number is wrapped in colour 10 and closed by the
                    // "[-]" tag; without one it is plain text.
                    mLCost.text = (mShowCard.minusCost > 0 ? GConst.COLOR_AY[10] : string.Empty) + GCardSys.GetCardCost(mShowCard).ToString()
                        + (mShowCard.minusCost > 0 ? "[-]" : string.Empty);
                    mBInfo.SetActive(true);
                    break;
                case 2:       // 技能
                    mLName.text = "【" + GCardSys.GetCardCateName(cardBase.cardKind)
                        + "/" + GFunction.GetCommStr(cardBase.cardProperty + 20108) + "】";
                    mLCost.text = (mShowCard.minusCost > 0 ? GConst.COLOR_AY[10] : string.Empty) + GCardSys.GetCardCost(mShowCard).ToString()
                        + (mShowCard.minusCost > 0 ? "[-]" : string.Empty);
                    mBInfo.SetActive(true);
                    break;
                default:
                    mLName.text = "【" + GCardSys.GetCardCateName(cardBase.cardKind) + "】";
                    // The Mark2 info button is shown only for kinds 1 and 2 here, unlike the
                    // catalogue branch which shows it for every kind.
                    mBInfo.SetActive(false);
                    break;
            }

            // A full-level card shows "MAX"; otherwise it shows current experience over what its
            // rank level needs, such as "30/120".
            if (GCardSys.CheckCardLvIsFull(mShowCard) == true)
            {
                mLExp.text = "MAX";
            }
            else
            {
                int cardLvNeedExp = GCardSys.GetCardLvNeedExp(mShowCard.ranklv);
                mLExp.text = mShowCard.exp.ToString() + "/" + cardLvNeedExp.ToString();
            }

            mLMark.text = GCardSys.GetMark2Name(mark2Data.markId);

            mLMarkInfo.text = string.Format(GCardSys.GetMark2EffName((byte)mark2Data.effId1), mark2Data.pra1Ay[0] / 100, mark2Data.pra1Ay[1] / 100);
            // A second effect line is added only when effId2 is nonzero; each parameter is divided
            // by 100 with integer division.
            if (mark2Data.effId2 != 0)
            {
                mLMarkInfo.text = mLMarkInfo.text + "\n" + string.Format(GCardSys.GetMark2EffName((byte)mark2Data.effId2), mark2Data.pra2Ay[0] / 100, mark2Data.pra2Ay[1] / 100);
            }
            tSkill = GCardSys.GetSkillData(cardBase.cardSkill);
            if (tSkill.kind == 1)
            {
                mLSkill.text = GCardSys.GetSkillName(cardBase.cardSkill) + GFunction.GetCommStr(20104);
            }
            else if (tSkill.kind == 2)
            {
                mLSkill.text = GCardSys.GetSkillName(cardBase.cardSkill) + GFunction.GetCommStr(20105);
            }

            mLSkillInfo.text = string.Format(GFunction.GetCommStr(20001), damage / 100, probability / 100);
            mLInfo.text = GCardSys.GetCardInfo(cardBase.cardId);

            mLInfo2.text = GCardSys.GetMark2TargetStr(mark2Data.markId);
            mLInfo3.text = GCardSys.GetMark2UseKindStr(mark2Data.markId);
            mLInfo4.text = (mark2Data.useRate / 100).ToString() + "%";
            // 裝備跟訓練器不一樣
            if (cardBase.cardKind == 3)
            {
                mLInfo5.text = GCardSys.GetCardEffInfo(mShowCard);
            }
            else
            {
                mLInfo5.text = GCardSys.GetCardEffInfo(mShowCard.cardId);
            }
            mLInfo6.text = mShowCard.usenum.ToString();
            mLInfo7.text = GCardSys.GetCardInfo(cardBase.cardId);
            mLInfo8.text = mLInfo7.text;

            //Star
            GCardSys.SetStarInfo(mGGroupStar, cardBase);
        }

        // Chooses the panel for the final kind: kinds 1 and 2 use G0 with cost, 5 uses G1 with the
        // L5 and L10 labels, 3, 4 and 8 to 11 use G1 without them, anything else uses G3.
        switch (cardBase.cardKind)
        {
            case 1:   // 師傅
            case 2:   // 技能

                mGPanel[0].gameObject.SetActive(true);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(false);

                mLCostTitle.gameObject.SetActive(true);
                mLCost.gameObject.SetActive(true);

                break;

            case 5:   // 服裝
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(true);
                mGPanel[2].gameObject.SetActive(false);

                mLInfo1.gameObject.SetActive(true);
                mLInfo6.gameObject.SetActive(true);

                mLCostTitle.gameObject.SetActive(false);
                mLCost.gameObject.SetActive(false);
                break;

            case 3:
            case 4:
            case 8:
            case 9:
            case 10:
            case 11:
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(true);
                mGPanel[2].gameObject.SetActive(false);

                mLInfo1.gameObject.SetActive(false);
                mLInfo6.gameObject.SetActive(false);

                mLCostTitle.gameObject.SetActive(false);
                mLCost.gameObject.SetActive(false);
                break;

            default:
                mGPanel[0].gameObject.SetActive(false);
                mGPanel[1].gameObject.SetActive(false);
                mGPanel[2].gameObject.SetActive(true);

                mLCostTitle.gameObject.SetActive(false);
                mLCost.gameObject.SetActive(false);
                break;
        }

        // 稀有度是4才有裝飾框
        if (GCardSys.GetRarityIdx(cardBase.cardRarity) == 4)
        {
            mSFrame[0].SetActive(cardBase.cardKind == 1 || cardBase.cardKind == 2);
            mSFrame[1].SetActive(!(cardBase.cardKind == 1 || cardBase.cardKind == 2));
        }
        else
        {
            mSFrame[0].SetActive(false);
            mSFrame[1].SetActive(false);
        }

        // Each refresh closes the Mark2 panel and stops its scroll handling.
        mPInfo.gameObject.SetActive(false);
        mIsShowMark2Info = false;

        // The lock button is only meaningful when the bag UI exists; otherwise it is hidden, and
        // CardClick keeps it hidden on shrink too.
        if(MonoSingleton<UI003_Bag>.IsExist == true)
        {
            if (GData.mLockList.Contains(mShowCard.cardSNum))
            {
                mLock.spriteName = "C1UI_279";
            }
            else
            {
                mLock.spriteName = "C1UI_280";
            }
        }
        else
        {
            GameObjectUtil.SetGobjActive(mBtnLock, false);
        }
    }
    #endregion

    #region 開啟介面
    /// <summary>
    /// Catalogue view at rank 1; mShowCard is cleared so SetCard takes the catalogue branch.
    /// </summary>
    public void SetData(ushort cardid)
    {
        mShowCardId = cardid;
        mShowCardRank = 1;
        mShowCard = new TBagCardData(true);

        Show(true);
    }

    public void SetData(ushort cardId, ushort cardRank)
    {
        mShowCardId = cardId;
        mShowCardRank = cardRank;

        if (mShowCardRank < 0)
        {
            mShowCardRank = 1;
        }

        // Clears any owned card so the catalogue id decides what SetCard shows.
        mShowCard = new TBagCardData(true);

        Show(true);
    }

    /// <summary>
    /// Owned-card view; zeroing the catalogue id makes SetCard and B_Info use mShowCard.
    /// </summary>
    public void SetData(TBagCardData card)
    {
        mShowCardId = 0;
        mShowCardRank = 0;
        mShowCard = card;

        Show(true);
    }
    #endregion

    #region 重置Mark2
    /* 送封包 */
    public void ResetMark(byte kind)
    {
        // Finds where the owned card sits and sends its location with the reset request; nothing
        // is sent when no card is set or its serial number is not found.
        if (mShowCard.cardId != 0)
        {
            // Equipped cards are sent as bag 0 with a 1-based slot, so index 0 goes as slot 1.
            for (int i = 0; i < GData.mRoleEqCardData.CardDataAy.Length; ++i)
            {
                if (GData.mRoleEqCardData.CardDataAy[i].cardSNum == mShowCard.cardSNum)
                {
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)13);
                    MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mBuyResetMark2Cost);
                    MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)0);
                    MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(i + 1));
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mShowCard.cardId);
                    MonoSingleton<Com_Socket>.Inst.Push<byte>(kind);
                    MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
                    MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 14);
                    return;
                }
            }

            // Support cards are sent as bag 0 with slot 20 plus their index, so support index 2
            // goes as 22.
            for (int t = 0; t < GData.mRoleEqSupportData.supportCardAy.Length; ++t)
            {
                if (GData.mRoleEqSupportData.supportCardAy[t].cardSNum == mShowCard.cardSNum)
                {
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)13);
                    MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mBuyResetMark2Cost);
                    MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)0);
                    MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(20 + t));                        //編制會從20開始
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mShowCard.cardId);
                    MonoSingleton<Com_Socket>.Inst.Push<byte>(kind);
                    MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
                    MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 14);
                    return;
                }
            }

            // Bag cards are sent with 1-based bag and slot numbers: bag 0, slot 3 goes as 1 and 4.
            for (int w = 0; w < GData.mRoleBagData.bagVolume; ++w)
            {
                for (int n = 0; n < GData.mRoleBagData.RoleBagAy[w].CardDataAy.Length; ++n)
                {
                    if (GData.mRoleBagData.RoleBagAy[w].CardDataAy[n].cardSNum == mShowCard.cardSNum)
                    {
                        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)13);
                        MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mBuyResetMark2Cost);
                        MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(w + 1));                        //背包是從1開始
                        MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(n + 1));
                        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mShowCard.cardId);
                        MonoSingleton<Com_Socket>.Inst.Push<byte>(kind);
                        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
                        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 14);
                        break;
                    }
                }
            }
        }
    }
    #endregion

    #region Mark2摺疊資訊
    /* 移動Mark2Info */
    void MoveMark2Info(byte kind)
    {
        byte obj;
        switch (kind)
        {
            case 1:
                // Forward step: the slot at display position 1 moves 525 (five rows of 105) down
                // to become the last row, and the head moves to the next slot, wrapping 5 to 1.
                obj = (byte)(GetPackgeIdx(1)-1);
                TransformUtil.SetLocalPositionY(mGObj[obj].transform, mGObj[obj].transform.localPosition.y - 525.0f);
                ++mHeadKind;
                if (mHeadKind > 5)
                {
                    mHeadKind = 1;
                }
                break;
            case 2:
                // Backward step: the slot at display position 5 moves 525 up to become the first
                // row, and the head moves back, wrapping 1 to 5.
                obj = (byte)(GetPackgeIdx(5) - 1);
                TransformUtil.SetLocalPositionY(mGObj[obj].transform, mGObj[obj].transform.localPosition.y + 525.0f);
                --mHeadKind;
                if (mHeadKind < 1)
                {
                    mHeadKind = 5;
                }
                break;
        }
    }

    /* 計算object位置idx */
    byte GetPackgeIdx(byte idx)
    {
        byte[] newOrder = new byte[] { 1, 2, 3, 4, 5 };
        switch (mHeadKind)
        {
            case 1:
                newOrder = new byte[] { 1, 2, 3, 4, 5 };
                break;
            case 2:
                newOrder = new byte[] { 2, 3, 4, 5, 1 };
                break;
            case 3:
                newOrder = new byte[] { 3, 4, 5, 1, 2 };
                break;
            case 4:
                newOrder = new byte[] { 4, 5, 1, 2, 3 };
                break;
            case 5:
                newOrder = new byte[] { 5, 1, 2, 3, 4 };
                break;
        }

        return newOrder[idx-1];
    }

    /* 設定Mark2List */
    void SetMark2List()
    {
        // Converts the 1-based top index to 0-based and walks the five display positions; with
        // mTopIdx 3 and mLastIdx 7, ids 2 to 6 fill positions 1 to 5.
        ushort idx = (ushort)(mTopIdx - 1);
        byte demoIdx = 0;
        for (byte i = 1; i <= 5; ++i)
        {
            demoIdx = GetPackgeIdx(i);
            // Positions past the window end are hidden, so a list shorter than five leaves
            // trailing slots off.
            if (idx < mLastIdx)
            {
                SetMark2Data(demoIdx, idx);

                mGObj[demoIdx - 1].gameObject.SetActive(true);
            }
            else
            {
                mGObj[demoIdx - 1].gameObject.SetActive(false);
            }

            ++idx;
        }
    }

    /* 更新Mark2數值 */
    void SetMark2Data(byte idx, ushort dataidx)
    {
        TCardMark2Data cardMark2;

        cardMark2 = GCardSys.GetMark2Data(mMark2IdList[dataidx]);
        mLMark2Name[idx-1].text = GCardSys.GetMark2Name(mMark2IdList[dataidx]);
        if (GDefine._Debug)
        {
            mLMark2Name[idx-1].text = mLMark2Name[idx-1].text + "【" + mMark2IdList[dataidx] + "】";
        }

        mLMark2Info[idx - 1].text = string.Format(GCardSys.GetMark2EffName((byte)cardMark2.effId1), cardMark2.pra1Ay[0] / 100, cardMark2.pra1Ay[1] / 100);
        if (cardMark2.effId2 != 0)
        {
            mLMark2Info[idx-1].text = mLMark2Info[idx-1].text + "\n" + string.Format(GCardSys.GetMark2EffName((byte)cardMark2.effId2), cardMark2.pra2Ay[0] / 100, cardMark2.pra2Ay[1] / 100);
        }
    }
    #endregion

    #region override的函式
    void Update()
    {
        // Runs only while the Mark2 panel is open, and compares this frame's clip Y with the last
        // frame's to find the drag direction.
        if (mPanel != null && mIsShowMark2Info == true)
        {
            // 限制最多5個Mark2，運用滑動顯示
            if (mPanel.clipRange.y < mClipRange.y)
            {
                // Dragged forward: once the clip is more than 120 below the top row and more ids
                // remain, the window advances by one. From mTopClipY 18, clip Y -103 gives -121,
                // so it shifts and mTopClipY becomes -87.
                if (mPanel.clipRange.y - mTopClipY < -120.0f && mMark2IdList.Count > mLastIdx)
                {
                    ++mTopIdx;
                    ++mLastIdx;
                    MoveMark2Info(1);
                    SetMark2List();
                    mTopClipY -= 105.0f;
                }
            }
            else if (mPanel.clipRange.y > mClipRange.y)
            {
                // Dragged back: once the clip comes within 15 of the top row and the window is not
                // at the start, it moves back one. With mTopClipY -87, clip Y -101 gives -14, so
                // it shifts and mTopClipY returns to 18.
                if (mPanel.clipRange.y - mTopClipY > -15.0f && mTopIdx > 1)
                {
                    --mTopIdx;
                    --mLastIdx;
                    MoveMark2Info(2);
                    SetMark2List();
                    mTopClipY += 105.0f;
                }
            }
            // 位置綁定
            TransformUtil.SetLocalPositionY(mGScrollBox.transform, mPanel.clipRange.y);
            mClipRange = mPanel.clipRange;
        }
    }
    protected override void OnLoadComplete()
    {
        // The layer follows mShowCardId at load time: a catalogue view goes on the Top layer, an
        // owned-card view on Normal.
        if (mShowCardId != 0)
        {
            ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Top;
        }
        else
        {
            ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Normal;
        }

        mLTitle = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/L1");
        mLName = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/L2");
        mLExp = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G0/L4");
        mLMark = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G0/L5");
        mLMarkInfo = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G0/L6");
        mLSkill = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G0/L7");
        mLSkillInfo = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G0/L8");
        mLInfo = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G0/L9");
        mLInfo1 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G1/L5");
        mLInfo2 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G1/L6");
        mLInfo3 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G1/L7");
        mLInfo4 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G1/L8");
        mLInfo5 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G1/L9");
        mLInfo6 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G1/L10");
        mLInfo7 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G3/L1");
        mLInfo8 = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/G1/L11");
        mSFrame[0] = UnityEngine.GameObject.Find("UI002_CardInfo/UI_Card/P0/S5");
        mSFrame[1] = UnityEngine.GameObject.Find("UI002_CardInfo/UI_Card/P0/S6");
        mGPanel[0] = UnityEngine.GameObject.Find("UI002_CardInfo/G0");
        mGPanel[1] = UnityEngine.GameObject.Find("UI002_CardInfo/G1");
        mGPanel[2] = UnityEngine.GameObject.Find("UI002_CardInfo/G3");
        mCard = UnityEngine.GameObject.Find("UI002_CardInfo/UI_Card");
        AddBtnEvent("UI002_CardInfo/UI_Card", "CardClick");
        // Captured once here; CardClick returns the card to this X when it shrinks.
        mCardOriX = mCard.transform.localPosition.x;
        mGGroupStar = UnityEngine.GameObject.Find("UI002_CardInfo/G0/grpStar");
        mLCostTitle = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/L3");
        mLCost = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/L3num");
        AddBtnEvent("UI002_CardInfo/B0", "B_Back");
        mBtnClose = UnityEngine.GameObject.Find("UI002_CardInfo/B0");
        mCardEff0 = UnityEngine.GameObject.Find("UI002_CardInfo/UI_Card/P0/S5");
        mCardEff1 = UnityEngine.GameObject.Find("UI002_CardInfo/UI_Card/P0/S6");
        mBgS0 = UnityEngine.GameObject.Find("UI002_CardInfo/S0");

        // 資訊介面
        mPInfo = ComponentUtil.GetComponent<UIPanel>("UI002_CardInfo/Panel");
        mBInfo = UnityEngine.GameObject.Find("UI002_CardInfo/G0/B0");
        AddBtnEvent("UI002_CardInfo/B0", "B_Back");
        AddBtnEvent("UI002_CardInfo/Panel/btnClose", "B_CloseInfo");
        AddBtnEvent("UI002_CardInfo/G0/B0", "B_Info");
        mPanel = ComponentUtil.GetComponent<UIPanel>("UI002_CardInfo/Panel/List");
        mDP = ComponentUtil.GetComponent<UIDraggablePanel>("UI002_CardInfo/Panel/List");
        mGScrollBox = UnityEngine.GameObject.Find("UI002_CardInfo/Panel/List/ScrollBox");
        mSInfoBack = ComponentUtil.GetComponent<UISlicedSprite>("UI002_CardInfo/Panel/S0");
        mLInfoTitle = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/Panel/L0");
        mBReset = UnityEngine.GameObject.Find("UI002_CardInfo/Panel/GrpHide/btnRe");
        mLRefresh = ComponentUtil.GetComponent<UILabel>("UI002_CardInfo/Panel/GrpHide/grp/num");
        mGResetInfo = UnityEngine.GameObject.Find("UI002_CardInfo/Panel/GrpHide");
        AddBtnEvent("UI002_CardInfo/Panel/GrpHide/btnRe", "B_Reset");

        mBtnLock = UnityEngine.GameObject.Find("UI002_CardInfo/btnLock");
        mLock = ComponentUtil.GetComponent<UISlicedSprite>("UI002_CardInfo/btnLock/Lock");

        AddBtnEvent("UI002_CardInfo/btnLock", "B_Lock");

        // new摺疊資訊
        string demoPath;
        // Binds the five ring slots Grp1 to Grp5 and records their starting positions, which
        // ResetInfoUI restores.
        for (int i = 0; i < 5; ++i)
        {
            demoPath = "UI002_CardInfo/Panel/List/Grp" + (i + 1).ToString();
            mGObj[i] = UnityEngine.GameObject.Find(demoPath);
            mGObjPos[i] = mGObj[i].transform.localPosition;
            mLMark2Name[i] = ComponentUtil.GetComponent<UILabel>(demoPath + "/L1");
            mLMark2Info[i] = ComponentUtil.GetComponent<UILabel>(demoPath + "/L2");
        }
    }
    protected override void OnShow(bool show)
    {
        // Labels are filled only when showing; hiding leaves them as they are.
        if (show)
        {
            // 初始卡片
            SetCard();
        }
    }
    protected override void OnDestroyInst()
    {
        // Clears the loading effect when the singleton is destroyed, which B_Back triggers after
        // hiding.
        LoadingEff.LoadingClear(null);
    }
    #endregion
}
