/*
 * Shows a confirmation box for a shop sale: a title, a text, the player's coins and two fragment
 * counts before and after the sale, and up to ten card heads. A caller adds cards with
 * SetShowCard, then calls a ShowMessage overload, which stores the texts, the amount and one
 * callback before showing the box. OnShow(true) fills the labels and sizes the layout to the card
 * count. OK runs the stored callback, both buttons hide the box, and OnShow(false) destroys the
 * instance.
 */
using UnityEngine;
using System;

public class UI_ShopMsgBox : UISingleton<UI_ShopMsgBox>
{
    /// <summary>
    /// Background Y scale and info group Y position for three layouts, indexed by UpdateShowCard: 0
    /// for no cards, 1 for one row of up to five cards, 2 for six to ten.
    /// </summary>
    private static readonly float[] IMGBG_HEIGHT = { 450.0f, 530.0f, 640.0f };
    private static readonly float[] INFO_POSY = { 80.0f, 0.0f, -110.0f };
    /// <summary>
    /// Card X positions by card count: row n-1 holds the n slots, 105 units apart and centred on
    /// zero. For example, three cards sit at -105, 0 and 105, and unused columns are zero.
    /// </summary>
    private static readonly float[,] CARD_POSX = { {0.0f,0.0f,0.0f,0.0f,0.0f}, 
                                                       {-52.5f,52.5f,0.0f,0.0f,0.0f}, 
                                                        {-105f,0.0f,105f,0.0f,0.0f}, 
                                                       {-157.5f,-52.5f,52.5f,157.5f,0.0f}, 
                                                       {-210,-105,0,105f,210f}, };
    /// <summary>
    /// Size of mShowCardAy; OnLoadComplete finds the slots as panCard0 to panCard9.
    /// </summary>
    private const int MAX_CARD_NUM = 10;

    private string  mTitleStr;
    private string  mInfoStr;
    private int         mAddMoney; 
    
    private UILabel mLblInfo;
    private UILabel mlblTitle;
    private UILabel mLblMoney;
    private UILabel mLblNewMoney;
    private UILabel[] mLblFragmentAy;
    private UILabel[] mLblNewFragmentAy;

    private GameObject mImgBgObj;
    private GameObject mGrpInfoObj;
    private GameObject[] mGrpFragmentObjAy;
    private GameObject[] mShowCardAy = new GameObject[MAX_CARD_NUM];
    private GameObject mGrpCardList;

    // 用以儲存要出貨的卡片資料
    BetterList<TSimpleCardData> mCardDataList = new BetterList<TSimpleCardData>();

    System.Action mFuncOk;
    /// <summary>
    /// Three-argument alternative to mFuncOk, called with mPra1 to mPra3 on OK.
    /// </summary>
    System.Action<int, int, int> mThreePraFuncOk;
    int mPra1;
    int mPra2;
    int mPra3;

    void UpdateInfo()
    {
        mlblTitle.text = mTitleStr;
        mLblInfo.text = mInfoStr;
        mLblMoney.text = GData.mRoleData.Coin.ToString("#,0");
        // Preview of the coins after the sale. For example, 1200 coins and an mAddMoney of 300
        // show 1,200 and 1,500 with the #,0 format.
        mLblNewMoney.text = ((int)(GData.mRoleData.Coin) + mAddMoney).ToString("#,0");
        mLblFragmentAy[0].text = GData.mFragmentNumAy[0].ToString("#,0");
        mLblFragmentAy[1].text = GData.mFragmentNumAy[1].ToString("#,0");

        // The fragment rows show only when the sale adds coins; otherwise both groups are hidden
        // and their new-value labels keep their old text.
        if (mAddMoney > 0)
        {
            GameObjectUtil.SetGobjActive(mGrpFragmentObjAy[0], true);
            GameObjectUtil.SetGobjActive(mGrpFragmentObjAy[1], true);
            // Fragment kinds 1 and 2 from GetAddFragment map to label slots 0 and 1.
            mLblNewFragmentAy[0].text = ((int)(GData.mFragmentNumAy[0]) + GetAddFragment(1)).ToString("#,0");
            mLblNewFragmentAy[1].text = ((int)(GData.mFragmentNumAy[1]) + GetAddFragment(2)).ToString("#,0");

        }
        else
        {
            GameObjectUtil.SetGobjActive(mGrpFragmentObjAy[0], false);
            GameObjectUtil.SetGobjActive(mGrpFragmentObjAy[1], false);
        }
    }

    void UpdateShowCard()
    {
        // An empty list, or more than MAX_CARD_NUM cards, uses the short layout with the card list
        // hidden.
        if ((mCardDataList.Count <= 0) || (mCardDataList.Count > MAX_CARD_NUM))
        {
            GameObjectUtil.SetGobjActive(mGrpCardList, false);
            TransformUtil.SetLocalScaleY(mImgBgObj.transform, IMGBG_HEIGHT[0]);
            TransformUtil.SetLocalPositionY(mGrpInfoObj.transform, INFO_POSY[0]);

        }
        else if (mCardDataList.Count <= 5)
        {
            GameObjectUtil.SetGobjActive(mGrpCardList, true);
            TransformUtil.SetLocalScaleY(mImgBgObj.transform, IMGBG_HEIGHT[1]);
            TransformUtil.SetLocalPositionY(mGrpInfoObj.transform, INFO_POSY[1]);
            SetShowCardPos(mCardDataList.Count);

        }
        
        else if (mCardDataList.Count <= MAX_CARD_NUM)
        {
            GameObjectUtil.SetGobjActive(mGrpCardList,true);
            TransformUtil.SetLocalScaleY(mImgBgObj.transform, IMGBG_HEIGHT[2]);
            TransformUtil.SetLocalPositionY(mGrpInfoObj.transform, INFO_POSY[2]);
            SetShowCardPos(mCardDataList.Count);
        }
    }

    /// <summary>
    /// Activates and fills the first cardNum slots from mCardDataList and hides the rest. X
    /// positions come from CARD_POSX only for five cards or fewer, so with six to ten cards the
    /// slots keep their scene positions.
    /// </summary>
    void SetShowCardPos(int cardNum)
    {

        for (int i = 0; i < MAX_CARD_NUM; i++)
        {
            if (i < cardNum && cardNum > 0)
            {
                if (i < 5 && cardNum <= 5)
                {
                    TransformUtil.SetLocalPositionX(mShowCardAy[i].transform, CARD_POSX[cardNum - 1, i]);

                }
                GameObjectUtil.SetGobjActive(mShowCardAy[i], true);
                GCardSys.SetCardHead(mShowCardAy[i], mCardDataList[i].cardId, mCardDataList[i].cardRank);
                
                
            }
            else
            {
                GameObjectUtil.SetGobjActive(mShowCardAy[i],false);
            }
                
        }
    }

    /// <summary>
    /// Sums the fragments of kind aId that GCardSys gives for selling each card's id and rank, over
    /// every card in mCardDataList; the UInt32 total is cast to int.
    /// </summary>
    private int GetAddFragment(UInt16 aId)
    {
        UInt32 addFraAll = 0;

        for (int cardIdx = 0; cardIdx < mCardDataList.Count; cardIdx++)
        {
            addFraAll += GCardSys.GetCardSellFragment(mCardDataList[cardIdx].cardId, mCardDataList[cardIdx].cardRank, aId);
        }
         
        return (int)addFraAll;
    }

    /// <summary>
    /// Only one callback is set at a time, because each ShowMessage overload clears the other; the
    /// box closes after the callback runs.
    /// </summary>
    private void BtnOkClick()
    {
        if (mFuncOk != null) 
        { 
            mFuncOk();
        }
        else if(mThreePraFuncOk != null)
        {
            mThreePraFuncOk(mPra1,mPra2,mPra3);
        }
            
        Show(false);
    }

    private void BtnNoClick()
    {
        Show(false);
    }

    protected override void OnLoadComplete()
    {
        UILayer l = this.gameObject.GetComponent<UILayer>();
        if (l != null)
        {
            l.Kind = UILayer.LayerKind.Top;
        }
        
        // The button handlers are bound by method name, so renaming BtnOkClick or BtnNoClick means
        // changing these strings too.
        AddBtnEvent(ResName + "/grpMoneyInfo/btnOk", "BtnOkClick");
        AddBtnEvent(ResName + "/grpMoneyInfo/btnNo", "BtnNoClick");

        mlblTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/lblTitle");
        mLblInfo = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMoneyInfo/lblInfo");
        mLblMoney = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMoneyInfo/grpCoin/lblMoney");
        mLblNewMoney = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMoneyInfo/grpCoin/lblNewMoney");

        mLblFragmentAy = new UILabel[2];
        mLblFragmentAy[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMoneyInfo/grpFragment_1/lblFragment");
        mLblFragmentAy[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMoneyInfo/grpFragment_2/lblFragment");
        mLblNewFragmentAy = new UILabel[2];
        mLblNewFragmentAy[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMoneyInfo/grpFragment_1/lblNewFragment");
        mLblNewFragmentAy[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/grpMoneyInfo/grpFragment_2/lblNewFragment");

        mGrpFragmentObjAy = new GameObject[2];
        mGrpFragmentObjAy[0] = GameObject.Find(ResName + "/grpMoneyInfo/grpFragment_1");
        mGrpFragmentObjAy[1] = GameObject.Find(ResName + "/grpMoneyInfo/grpFragment_2");

        mImgBgObj = this.gameObject.FindChildGameObjectByName("imgBg");
        mGrpInfoObj = this.gameObject.FindChildGameObjectByName("grpMoneyInfo");
        mGrpCardList = this.gameObject.FindChildGameObjectByName("grpCardList");
        
        // Relies on the scene naming panCard0 to panCard9 under grpCardList; GameObject.Find only
        // finds active objects.
        for (int i = 0; i < mShowCardAy.Length; i++)
        {
            mShowCardAy[i] = GameObject.Find(ResName + "/grpCardList/panCard" + i.ToString());
        }
      }

    protected override void OnShow(bool isShow)
    {
        if (!isShow)
        {
            DestroyInst();
        }
        else
        {
            UpdateInfo();
            UpdateShowCard();
        }
    }


    public void ShowMessage(string titleStr, string infoStr,int addMoney, System.Action funcOk)
    {
        

        mFuncOk = funcOk;
        mThreePraFuncOk = null;
        mTitleStr = titleStr;
        mInfoStr = infoStr;
        mAddMoney = addMoney;
      
        Show(true);
    }

    public void ShowMessage(string titleStr, string infoStr, int addMoney, System.Action<int, int,int> funcOk, int praV1, int praV2, int praV3)
    {
        

        mFuncOk = null;
        mThreePraFuncOk = funcOk;
        mPra1 = praV1;
        mPra2 = praV2;
        mPra3 = praV3;
        mTitleStr = titleStr;
        mInfoStr = infoStr;
        mAddMoney = addMoney;
       

        Show(true);
    }

    /// <summary>
    /// UpdateShowCard and GetAddFragment read this list in OnShow(true), so cards must be added
    /// before the box is shown.
    /// </summary>
    public void SetShowCard(UInt16 cardId, UInt16  cardLv, Byte cardrank)
    {
        TSimpleCardData simpleCardData = new TSimpleCardData(true);

        simpleCardData.cardId = cardId;
        simpleCardData.cardRank = cardrank;

        mCardDataList.Add(simpleCardData);
        
    }

}
