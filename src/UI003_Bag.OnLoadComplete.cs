/*
 * Runs once the bag screen's prefab has loaded and caches the widgets the other parts of UI003_Bag
 * use. Each widget is looked up by its full hierarchy path with GameObject.Find or
 * ComponentUtil.GetComponent and stored in a field or a fixed-index array. The first group, G1,
 * holds the card list, card detail, sort, sell and upgrade/evolve panels. The second group, G2,
 * holds the equipment slots, the equip-kind tabs, the other-card picker and the battle-order
 * editor. Buttons are tied to handler names passed as strings through AddBtnEvent, and several
 * handlers are shared by more than one button. GameObject.Find only returns active objects, so
 * every lookup runs before the final steps hide the evolve info, fail and success groups and the
 * P6/G1 sell group.
 */
using UnityEngine;

//背包
public partial class UI003_Bag : UISingleton<UI003_Bag>
{
    protected override void OnLoadComplete()
    {
        // Looks up the screen's root through ResName, while most paths below spell out "UI003_Bag"
        // literally. Both forms only reach the same hierarchy while ResName equals that root name.
        ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Bottom;

        mLTitle     = ComponentUtil.GetComponent<UILabel>("UI003_Bag/P4/Panel/L0");
        
        // The two top-level groups: index 0 is G1, the card and bag side, and index 1 is G2, the
        // equipment side.
        mPUI[0]     = GameObject.Find("UI003_Bag/G1");
        mPUI[1]     = GameObject.Find("UI003_Bag/G2");


        mPPanel[0] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P1");
        mPPanel[1] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P2");
        mPPanel[2] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P3");
        mPPanel[3] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P4");
        // Slot 4 is set to null and no P5 panel is fetched, so code that walks mPPanel must allow
        // a null at index 4. Indices 5 and 6 still map to P6 and P7.
        mPPanel[4] = null;
        mPPanel[5] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P6");
        mPPanel[6] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P7");

        // Points to the same P3 object as mPPanel[2]. The draggable panel on the next line is also
        // taken from P3, the scrolling card list.
        mPCardsPanel= ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P3");
        mDP = ComponentUtil.GetComponent<UIDraggablePanel>("UI003_Bag/G1/P3");
       

        // A single scratch string reused for every path below; each assignment overwrites it
        // before the next lookup.
        string id = string.Empty;
        // Fifteen card slots named CARD1 to CARD15, with one-based names and zero-based indices.
        // For example, i = 0 reads CARD1 into index 0, and i = 14 reads CARD15 into index 14.
        for (int i = 0; i < 15; i++)
        {
            id = "UI003_Bag/G1/P3/CARD" + (i + 1);
            mGGCard[i] = GameObject.Find(id);

            // Dereferences the Find result directly, so all fifteen CARD objects must exist and be
            // active when this runs, or a NullReferenceException stops the rest of the setup. The
            // local position is recorded as it stands at load time.
            mGGCardPos[i] = mGGCard[i].transform.localPosition;

            // Registers the click on the slot object itself while id still holds the slot path.
            // The following lines reuse id for the child paths, so this call has to come first.
            AddBtnEvent(id, "B_ShowCardClick");
            id = "UI003_Bag/G1/P3/CARD" + (i + 1) + "/UI_Card";
            mGCard[i] = GameObject.Find(id);

            // The four sprites S5 to S8 under each card's P3 are stored per slot, at the same
            // index as mGCard and mGGCard.
            id = "UI003_Bag/G1/P3/CARD" + (i + 1) + "/UI_Card/P3/S5";
            mSCardEqed[i] = ComponentUtil.GetComponent<UISprite>(id);
            id = "UI003_Bag/G1/P3/CARD" + (i + 1) + "/UI_Card/P3/S6";
            mSCardSelected[i] = ComponentUtil.GetComponent<UISprite>(id);
            id = "UI003_Bag/G1/P3/CARD" + (i + 1) + "/UI_Card/P3/S7";
            mSCardNowSelected[i] = ComponentUtil.GetComponent<UISlicedSprite>(id);
            id = "UI003_Bag/G1/P3/CARD" + (i + 1) + "/UI_Card/P3/S8";
            mSCardNowSelectedBack[i] = ComponentUtil.GetComponent<UISlicedSprite>(id); 
        }
        // The ADD entry in the list; the same path is bound to B_AddCardMAX further down.
        mGAddCard = GameObject.Find("UI003_Bag/G1/P3/ADD");

        mLblCardName = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/lblCardName");

        // Single labels in the P2/G1 detail block. The L6 to L10 names do not follow the order of
        // the fields they fill.
        mLCardLv    = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G1/L8");
        mLCardHp    = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G1/L6");
        mLCardPower = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G1/L7");
        mLCardMark2 = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G1/L9");
        mLCardSkill = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G1/L10");        

        // Three labels come from G2 and the fourth from G3, even though all share the mLCardInfo
        // array.
        mLCardInfo[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G2/L2");
        mLCardInfo[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G2/L4");
        mLCardInfo[2] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G2/L6");
        mLCardInfo[3] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P2/G3/L2");

        mGCardInfo[0] = GameObject.Find("UI003_Bag/G1/P2/G1");
        mGCardInfo[1] = GameObject.Find("UI003_Bag/G1/P2/G2");
        mGCardInfo[2] = GameObject.Find("UI003_Bag/G1/P2/G3");
        mGCardInfo[3] = GameObject.Find("UI003_Bag/G1/P2/G4");
        // Index 4 is the P2/B1 button rather than a group; the same object is bound to B_Info
        // below.
        mGCardInfo[4] = GameObject.Find("UI003_Bag/G1/P2/B1");

        id = "UI003_Bag/G1/P3/ScrollBox";
        mGScrollBox = GameObject.Find(id);

        // The star group inside the P2/G1 detail block.
        mGGroupStar = GameObject.Find("UI003_Bag/G1/P2/G1/grpStar");
        //排序分類
        mLSortKind = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P3/Label");

        //按鈕  全部背景
        AddBtnEvent("UI003_Bag/P4/Panel/B0", "B_Back");
        // The four P1 toolbar buttons. B_Sort and B_Update are also bound to other buttons later,
        // so those handlers serve more than one panel.
        AddBtnEvent("UI003_Bag/G1/P1/B1", "B_Sort");
        AddBtnEvent("UI003_Bag/G1/P1/B2", "B_Update");
        AddBtnEvent("UI003_Bag/G1/P1/B3", "B_Sell");
        AddBtnEvent("UI003_Bag/G1/P1/B4", "B_Eq");
        AddBtnEvent("UI003_Bag/G1/P2/B1", "B_Info");
        AddBtnEvent("UI003_Bag/P4/Panel/Bmain", "B_Main");

        // The same object whose click was just bound to B_Main.
        mBtnMain = GameObject.Find("UI003_Bag/P4/Panel/Bmain");

        
        AddBtnEvent("UI003_Bag/G1/P3/ADD", "B_AddCardMAX");

        //裝備區塊
        id = "UI003_Bag/G2/P2/B8/UI_Card";
        // For each of the three equip slots B8, B9 and B10, the UI_Card child is kept in mGEqCard
        // and the slot object itself in mGEqCardObj, at the same index.
        mGEqCard[0] = GameObject.Find(id);
        id = "UI003_Bag/G2/P2/B9/UI_Card";
        mGEqCard[1] = GameObject.Find(id);
        id = "UI003_Bag/G2/P2/B10/UI_Card";
        mGEqCard[2] = GameObject.Find(id);

        id = "UI003_Bag/G2/P2/B8";
        mGEqCardObj[0] = GameObject.Find(id);
        id = "UI003_Bag/G2/P2/B9";
        mGEqCardObj[1] = GameObject.Find(id);
        id = "UI003_Bag/G2/P2/B10";
        mGEqCardObj[2] = GameObject.Find(id);


        id = "UI003_Bag/G2/P6/B1/UI_Card";
        // The other-card picker P6 has four slots, B1 to B4, stored at indices 0 to 3 both as
        // UI_Card children and as slot objects.
        mGEqOtherCard[0] = GameObject.Find(id);
        id = "UI003_Bag/G2/P6/B2/UI_Card";
        mGEqOtherCard[1] = GameObject.Find(id);
        id = "UI003_Bag/G2/P6/B3/UI_Card";
        mGEqOtherCard[2] = GameObject.Find(id);
        id = "UI003_Bag/G2/P6/B4/UI_Card";
        mGEqOtherCard[3] = GameObject.Find(id);

        id = "UI003_Bag/G2/P6/B1";
        mGEqOtherCardObj[0] = GameObject.Find(id);
        id = "UI003_Bag/G2/P6/B2";
        mGEqOtherCardObj[1] = GameObject.Find(id);
        id = "UI003_Bag/G2/P6/B3";
        mGEqOtherCardObj[2] = GameObject.Find(id);
        id = "UI003_Bag/G2/P6/B4";
        mGEqOtherCardObj[3] = GameObject.Find(id);


        // One panel per equip-kind tab B1 to B5. These match the five buttons bound to B_RoleCard
        // and B_P1Card through B_P4Card; tabs B6 and B7 have no entry here.
        mPEqSelectKind[0] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G2/P4/B1/P1");
        mPEqSelectKind[1] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G2/P4/B2/P1");
        mPEqSelectKind[2] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G2/P4/B3/P1");
        mPEqSelectKind[3] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G2/P4/B4/P1");
        mPEqSelectKind[4] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G2/P4/B5/P1");

        mLText[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G2/P3/L6");
        mLText[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G2/P3/L7");

        // Each equip slot's label and S3 sprite use the same 0 to 2 index as mGEqCard, which maps
        // to B8, B9 and B10.
        mLCard[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G2/P2/B8/Label");
        mLCard[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G2/P2/B9/Label");
        mLCard[2] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G2/P2/B10/Label");

        mSCard[0] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P2/B8/S3");
        mSCard[1] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P2/B9/S3");
        mSCard[2] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P2/B10/S3");




        mLNowEqCost = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G2/P3/L5NOW");
        mLMaxEqCost = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G2/P3/L5MAX");

        // Five battle-order positions. imgPlayerN and BackgroundN+5 share index N-1; for example,
        // index 0 pairs imgPlayer1 with Background6.
        mTNowOrder[0] = ComponentUtil.GetComponent<UITexture>("UI003_Bag/G2/P5/G0/imgPlayer1");
        mTNowOrder[1] = ComponentUtil.GetComponent<UITexture>("UI003_Bag/G2/P5/G0/imgPlayer2");
        mTNowOrder[2] = ComponentUtil.GetComponent<UITexture>("UI003_Bag/G2/P5/G0/imgPlayer3");
        mTNowOrder[3] = ComponentUtil.GetComponent<UITexture>("UI003_Bag/G2/P5/G0/imgPlayer4");
        mTNowOrder[4] = ComponentUtil.GetComponent<UITexture>("UI003_Bag/G2/P5/G0/imgPlayer5");
        mSNowOrder[0] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G0/Background6");
        mSNowOrder[1] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G0/Background7");
        mSNowOrder[2] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G0/Background8");
        mSNowOrder[3] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G0/Background9");
        mSNowOrder[4] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G0/Background10");

        // The background sprite, button and panel of each of the five G1 order buttons share an
        // index. Index 0 is Button1 and Panel1, which is bound to B_DoOrder1.
        mTNewOrder[0] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G1/Button1/Background");
        mTNewOrder[1] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G1/Button2/Background");
        mTNewOrder[2] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G1/Button3/Background");
        mTNewOrder[3] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G1/Button4/Background");
        mTNewOrder[4] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G2/P5/G1/Button5/Background");
        mBNewOrderBtn[0] = ComponentUtil.GetComponent<UIButton>("UI003_Bag/G2/P5/G1/Button1");
        mBNewOrderBtn[1] = ComponentUtil.GetComponent<UIButton>("UI003_Bag/G2/P5/G1/Button2");
        mBNewOrderBtn[2] = ComponentUtil.GetComponent<UIButton>("UI003_Bag/G2/P5/G1/Button3");
        mBNewOrderBtn[3] = ComponentUtil.GetComponent<UIButton>("UI003_Bag/G2/P5/G1/Button4");
        mBNewOrderBtn[4] = ComponentUtil.GetComponent<UIButton>("UI003_Bag/G2/P5/G1/Button5");
        mGNewOrderBtnBg[0] = GameObject.Find("UI003_Bag/G2/P5/G1/Panel1");
        mGNewOrderBtnBg[1] = GameObject.Find("UI003_Bag/G2/P5/G1/Panel2");
        mGNewOrderBtnBg[2] = GameObject.Find("UI003_Bag/G2/P5/G1/Panel3");
        mGNewOrderBtnBg[3] = GameObject.Find("UI003_Bag/G2/P5/G1/Panel4");
        mGNewOrderBtnBg[4] = GameObject.Find("UI003_Bag/G2/P5/G1/Panel5");
        // The same P5/B1 button that is bound to B_SaveOrder below.
        mBSaveOrder = ComponentUtil.GetComponent<UIButton>("UI003_Bag/G2/P5/B1");

        // P5 is the order editor group, and P6, found next, is the other-card picker. Both have
        // btnClose buttons bound further down.
        mGOrder = GameObject.Find("UI003_Bag/G2/P5");

        mGOtherCard = GameObject.Find("UI003_Bag/G2/P6");

        AddBtnEvent("UI003_Bag/G2/P4/B1", "B_RoleCard");
        AddBtnEvent("UI003_Bag/G2/P4/B2", "B_P1Card");
        AddBtnEvent("UI003_Bag/G2/P4/B3", "B_P2Card");
        AddBtnEvent("UI003_Bag/G2/P4/B4", "B_P3Card");
        AddBtnEvent("UI003_Bag/G2/P4/B5", "B_P4Card");
        AddBtnEvent("UI003_Bag/G2/P4/B6", "B_OtherCard");
        AddBtnEvent("UI003_Bag/G2/P4/B7", "B_Support");
        
        AddBtnEvent("UI003_Bag/G2/P6/btnClose", "B_CloseOtherCard");
        // B_SetEqCard is shared by seven buttons: the four picker slots on P6 and the three equip
        // slots on P2. Whatever the handler needs to tell them apart is not given through this
        // call.
        AddBtnEvent("UI003_Bag/G2/P6/B1", "B_SetEqCard");
        AddBtnEvent("UI003_Bag/G2/P6/B2", "B_SetEqCard");
        AddBtnEvent("UI003_Bag/G2/P6/B3", "B_SetEqCard");
        AddBtnEvent("UI003_Bag/G2/P6/B4", "B_SetEqCard");
        AddBtnEvent("UI003_Bag/G2/P3/B1", "B_AutoSet");
        AddBtnEvent("UI003_Bag/G2/P2/B8", "B_SetEqCard");
        AddBtnEvent("UI003_Bag/G2/P2/B9", "B_SetEqCard");
        AddBtnEvent("UI003_Bag/G2/P2/B10", "B_SetEqCard");

        //GG背包 素材篩選
        AddBtnEvent("UI003_Bag/G1/P4/B1", "B_Sort");
        // B_Sort and B_Ok are bound again for the P4 filter group and the P6 sell-confirm group,
        // on top of the P1 and P7 bindings elsewhere.
        AddBtnEvent("UI003_Bag/G1/P4/B2", "B_Ok");

        //PP背包 賣卡確定
        AddBtnEvent("UI003_Bag/G1/P6/G2/B1", "B_Sort");
        AddBtnEvent("UI003_Bag/G1/P6/G2/B2", "B_Ok");

        //SS調整對戰順序
        AddBtnEvent("UI003_Bag/G2/P5/btnClose", "B_CloseOrder");
        // The opening button B0 lives under P4 with the kind tabs, while the close button is
        // inside P5 itself.
        AddBtnEvent("UI003_Bag/G2/P4/B0", "B_Order");
        AddBtnEvent("UI003_Bag/G2/P5/G1/Button1", "B_DoOrder1");
        AddBtnEvent("UI003_Bag/G2/P5/G1/Button2", "B_DoOrder2");
        AddBtnEvent("UI003_Bag/G2/P5/G1/Button3", "B_DoOrder3");
        AddBtnEvent("UI003_Bag/G2/P5/G1/Button4", "B_DoOrder4");
        AddBtnEvent("UI003_Bag/G2/P5/G1/Button5", "B_DoOrder5");
        AddBtnEvent("UI003_Bag/G2/P5/B1", "B_SaveOrder");
        AddBtnEvent("UI003_Bag/G2/P5/B0", "B_ClearOrder");
        


        
        // G1/B0 is the main card in the upgrade list. The upgrade-effect view uses G2/B9 for the
        // same role, and its UI_Card and parent object are kept separately.
        mGUpdateCard = GameObject.Find("UI003_Bag/G1/P7/G1/B0/UI_Card");
        mGUpdateEffCard = GameObject.Find("UI003_Bag/G1/P7/G2/B9/UI_Card");
        mGUpdateEffMCard = GameObject.Find("UI003_Bag/G1/P7/G2/B9");


        
        // Nine material slots, matching the nine buttons later bound to B_SelectEated. The two
        // views are indexed differently: G1 uses B(i+1) and G2 uses B(i). For example, i = 0 reads
        // G1/B1/P0 together with G2/B0.
        for (int i = 0; i < 9; i++)
        {
            id = "UI003_Bag/G1/P7/G1/B" + (i + 1) + "/P0";
            mGEatedCard[i] = GameObject.Find(id);
            id = "UI003_Bag/G1/P7/G2/B" + i + "/Texture";
            mGEatedEffPic[i] = ComponentUtil.GetComponent<UITexture>(id);
            id = "UI003_Bag/G1/P7/G2/B" + i;
            mGEatedEffCard[i] = GameObject.Find(id);
            // Dereferences the Find result directly, so G2/B0 to G2/B8 must all exist and be
            // active. Their starting local positions are saved at matching indices.
            mEatedCardPos[i] = mGEatedEffCard[i].transform.localPosition;
        }

        // The three sub-panels P0, P1 and P2 of the main effect card G2/B9. The texture on the
        // next line comes from P1.
        mPUpdateObj[0] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P7/G2/B9/UI_Card/P0");
        mPUpdateObj[1] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P7/G2/B9/UI_Card/P1");
        mPUpdateObj[2] = ComponentUtil.GetComponent<UIPanel>("UI003_Bag/G1/P7/G2/B9/UI_Card/P2");

        mTUpdateObj = ComponentUtil.GetComponent<UITexture>("UI003_Bag/G1/P7/G2/B9/UI_Card/P1/S1");

        // Indices 0 to 4 map to the P7 subgroups G1 to G5: the upgrade list, the upgrade effect,
        // the result screen, the evolve screen and the evolve effect.
        mGUpdateUI[0] = GameObject.Find("UI003_Bag/G1/P7/G1");
        mGUpdateUI[1] = GameObject.Find("UI003_Bag/G1/P7/G2");
        mGUpdateUI[2] = GameObject.Find("UI003_Bag/G1/P7/G3");
        mGUpdateUI[3] = GameObject.Find("UI003_Bag/G1/P7/G4");
        mGUpdateUI[4] = GameObject.Find("UI003_Bag/G1/P7/G5");
        

        // Indices 0 to 8 map to EffectItem1 to EffectItem9, one per material slot. Index 9 is the
        // effect attached to the main card B9.
        mEPCards[0] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem1");
        mEPCards[1] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem2");
        mEPCards[2] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem3");
        mEPCards[3] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem4");
        mEPCards[4] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem5");
        
        mEPCards[5] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem6");
        mEPCards[6] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem7");
        mEPCards[7] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem8");
        mEPCards[8] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/EffectItem9");

        mEPCards[9] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G2/B9/EffectItem");
        
        mGUpdateEnd[0] = GameObject.Find("UI003_Bag/G1/P7/G3/G1");
        mGUpdateEnd[1] = GameObject.Find("UI003_Bag/G1/P7/G3/G2");

        // The eight result labels are read in pairs from G1 directly and then from its G0, G1 and
        // G2 subgroups, each pair taken as L1 then L3 inside a subgroup.
        mLUdateText[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/L1");
        mLUdateText[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/L4");

        //4行
        mLUdateText[2] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/G0/L1");
        mLUdateText[3] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/G0/L3");

        //5 6行
        mLUdateText[4] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/G1/L1");
        mLUdateText[5] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/G1/L3");

        //7 8行
        mLUdateText[6] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/G2/L1");
        mLUdateText[7] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/G2/L3");

        // F0 is both the fill sprite read here and the object that receives mEPHP below.
        mSExp = ComponentUtil.GetComponent<UIFilledSprite>("UI003_Bag/G1/P7/G3/G1/F0");

        mSUpdateKind1 = GameObject.Find("UI003_Bag/G1/P7/G3/G1/GS3");
        mLUpdateKind2 = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G1/L5");
        mGUpdateEndCard = GameObject.Find("UI003_Bag/G1/P7/G3/UI_Card");

        // Uses ComponentUtil.AddComponent instead of GetComponent, unlike the EffectPos lookups
        // above, and the result is kept in mEPHP.
        mEPHP = ComponentUtil.AddComponent<EffectPos>("UI003_Bag/G1/P7/G3/G1/F0");

        // Index 3 reads L3, which sits between L2 and L4 in name, so the array order differs from
        // the name order.
        mLUpdateMoney[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G1/L2");
        mLUpdateMoney[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G1/L4");
        mLUpdateMoney[2] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G1/L6");
        mLUpdateMoney[3] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G1/L3");


        // The G1 upgrade list binds B0 to B_SelectMain, B1 to B9 to B_SelectEated, B10 to B_UpRank
        // and B11 to B_Ok.
        AddBtnEvent("UI003_Bag/G1/P7/G1/B0", "B_SelectMain");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B1", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B2", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B3", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B4", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B5", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B6", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B7", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B8", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B9", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B10", "B_UpRank");
        AddBtnEvent("UI003_Bag/G1/P7/G1/B11", "B_Ok");

        // These three overlay groups, the result, the upgrade effect and the evolve effect, take
        // clicks on the group object itself.
        AddBtnEvent("UI003_Bag/G1/P7/G3", "B_QuitUpdateEnd");
        AddBtnEvent("UI003_Bag/G1/P7/G2", "B_QuitUpdateEff");
        AddBtnEvent("UI003_Bag/G1/P7/G5", "B_QuitEvoEff");

        // Indices 0 to 2 take the L1num to L3num labels, and index 3 takes the plain L3 label.
        mLEvoMoney[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L1num");
        mLEvoMoney[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L2num");
        mLEvoMoney[2] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L3num");
        mLEvoMoney[3] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L3");

        mLEvoItemInfo = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/G1/Label");
        
        mLEvoEndText[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/L1");
        mLEvoEndText[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/L0");

        // The mLEvoEndText indices do not follow group order: 2 and 3 come from G2, 4 to 7 from G0
        // and G1, 8 from G2 again, and 9 and 10 from G2-2.
        mLEvoEndText[2] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G2/L1-2");
        mLEvoEndText[3] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G2/L3-1");

        mLEvoEndText[4] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G0/L1");
        mLEvoEndText[5] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G0/L3");

        mLEvoEndText[6] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G1/L1");
        mLEvoEndText[7] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G1/L3");
        mLEvoEndText[8] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G2/L0"); 
        mLEvoEndText[9] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G2-2/L1-2");
        mLEvoEndText[10] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G2-2/L3-1");

        mLEvoSucRate = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L5");

        mGEvoMainCard = GameObject.Find("UI003_Bag/G1/P7/G4/B3/UI_Card");
        mGEvoEatedCard = GameObject.Find("UI003_Bag/G1/P7/G4/B4/UI_Card");
        // The button on the evolve material slot B4, whose UI_Card child is read just above.
        mBtnEvoEat = ComponentUtil.GetComponent<UIButton>("UI003_Bag/G1/P7/G4/B4");

        // T1 gets an EffectPos added here, and the sliced sprite on the same T1 is kept later in
        // mEvoEffPic.
        mEPEvoOk = ComponentUtil.AddComponent<EffectPos>("UI003_Bag/G1/P7/G3/G2/T1");
        mLEvoFail = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/L5");

        
        mGEvoCards[0] = GameObject.Find("UI003_Bag/G1/P7/G5/B0");
        mGEvoCards[1] = GameObject.Find("UI003_Bag/G1/P7/G5/B1");

        mGEvoCardObjs[0] = GameObject.Find("UI003_Bag/G1/P7/G5/B0/UI_Card");
        mGEvoCardObjs[1] = GameObject.Find("UI003_Bag/G1/P7/G5/B1/UI_Card");

        mEPEvoCards[0] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G5/B0/EffectItem");
        mEPEvoCards[1] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G5/B1/EffectItem");
        // B0 provides two effect points, EffectItem at index 0 and EffectItem1 at index 2, while
        // B1's effect sits between them at index 1.
        mEPEvoCards[2] = ComponentUtil.GetComponent<EffectPos>("UI003_Bag/G1/P7/G5/B0/EffectItem1");

        // Five sprites R0 to R4 and one sprite S0 under the B1 card's P0, stored at indices 0 to
        // 5.
        mSEvoMainCardObjs[0] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G1/P7/G5/B1/UI_Card/P0/R0");
        mSEvoMainCardObjs[1] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G1/P7/G5/B1/UI_Card/P0/R1");
        mSEvoMainCardObjs[2] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G1/P7/G5/B1/UI_Card/P0/R2");
        mSEvoMainCardObjs[3] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G1/P7/G5/B1/UI_Card/P0/R3");
        mSEvoMainCardObjs[4] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G1/P7/G5/B1/UI_Card/P0/R4");
        mSEvoMainCardObjs[5] = ComponentUtil.GetComponent<UISprite>("UI003_Bag/G1/P7/G5/B1/UI_Card/P0/S0");

        mCkbUseNonBomb = ComponentUtil.GetComponent<UICheckbox>("UI003_Bag/G1/P7/G4/G1/Checkbox");
        // Clears the checkbox every time the screen loads, so its state does not carry over.
        mCkbUseNonBomb.isChecked = false;

        // The same G5 object as mGUpdateUI[4], which contains the two mGEvoCards slots.
        mTmpCardParent = GameObject.Find("UI003_Bag/G1/P7/G5");

        mLShieldNum = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/G1/Button/L7");

        mLEvoRate[0] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L4");
        mLEvoRate[1] = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L6");

        mLblEvoFailCount = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/G3/L7now");

        mEvoInfoObj = GameObject.Find("UI003_Bag/G1/P7/G4/G2");
        mEvoFailObj = GameObject.Find("UI003_Bag/G1/P7/G4/G3");
        mEvoSuccessObj = GameObject.Find("UI003_Bag/G1/P7/G4/S8");

        // Added to the P3 of the result screen's UI_Card, the object also held in mGUpdateEndCard.
        mEPFlower = ComponentUtil.AddComponent<EffectPos>("UI003_Bag/G1/P7/G3/UI_Card/P3");

        mLblEvoHint = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G4/L0");
        mBtnUpdateObj = GameObject.Find("UI003_Bag/G1/P7/G4/B1");

        // The four hint groups are the same G0, G1, G2 and G2-2 whose labels fill mLEvoEndText,
        // and G0/L0 also provides mEvoGrpTitle.
        mEvoHintGroup[0] = GameObject.Find("UI003_Bag/G1/P7/G3/G2/G0");
        mEvoHintGroup[1] = GameObject.Find("UI003_Bag/G1/P7/G3/G2/G1");
        mEvoHintGroup[2] = GameObject.Find("UI003_Bag/G1/P7/G3/G2/G2");
        mEvoHintGroup[3] = GameObject.Find("UI003_Bag/G1/P7/G3/G2/G2-2");

        mEvoGrpTitle = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P7/G3/G2/G0/L0");
        mEvoEffPic = ComponentUtil.GetComponent<UISlicedSprite>("UI003_Bag/G1/P7/G3/G2/T1");

        // The G4 evolve screen reuses B_SelectMain, B_SelectEated, B_Update and B_Ok, the same
        // handlers the upgrade list and the P1 toolbar use.
        AddBtnEvent("UI003_Bag/G1/P7/G4/B3", "B_SelectMain");
        AddBtnEvent("UI003_Bag/G1/P7/G4/B4", "B_SelectEated");
        AddBtnEvent("UI003_Bag/G1/P7/G4/B1", "B_Update");
        AddBtnEvent("UI003_Bag/G1/P7/G4/B2", "B_Ok");

        // The checkbox click goes through the same AddBtnEvent binding as the buttons.
        AddBtnEvent("UI003_Bag/G1/P7/G4/G1/Checkbox", "OnCkbClick");
        AddBtnEvent("UI003_Bag/G1/P7/G4/G1/Button", "B_EvoInfo");
        AddBtnEvent("UI003_Bag/G1/P7/G4/G2/P1/B0", "B_CloseEvoInfo");

        // The three evolve groups are hidden only after everything under them has been looked up.
        // Hiding them earlier would make GameObject.Find on their children return null.
        GameObjectUtil.SetGobjActive(mEvoInfoObj, false);
        GameObjectUtil.SetGobjActive(mEvoFailObj, false);
        GameObjectUtil.SetGobjActive(mEvoSuccessObj, false);
        
        
        //卡片數
        mLblCardNum = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G3/lblCardNum");
        //卡片最大數量
        mLblMaxCardNum = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G3/lblMaxCardNum");
        //金幣
        mLblMoney = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P6/G1/lblMoney");
        // These two groups are located through ResName, while the labels inside them use the
        // literal root path.
        mGrpCardNumObj = GameObject.Find(ResName + "/G3");
        mGrpCardCostObj = GameObject.Find(ResName + "/G4");

        //卡牌 Cost
        mLNowCost = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G4/lblCost");
        mLMaxCost = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G4/lblMaxCost");

        //賣卡價值
        mLblCardSellVal = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P6/G3/lblCardSellVal");
        //總賣出價值
        mLblTotalSellVal = ComponentUtil.GetComponent<UILabel>("UI003_Bag/G1/P6/G1/lblTotalSellVal");
        // Like the group lookups above, these two paths are built from ResName instead of the
        // literal root name.
        mLblCardFragmentVal = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/P6/G3/lblCardFragmentVal");
        mImgFragmentPic = ComponentUtil.GetComponent<UISprite>(ResName + "/G1/P6/G3/S1");

        // Hidden last, because lblMoney and lblTotalSellVal were found under P6/G1 above, and
        // GameObject.Find skips inactive objects.
        GameObjectUtil.SetGobjActive(GameObject.Find("UI003_Bag/G1/P6/G1"), false);
    }
}
