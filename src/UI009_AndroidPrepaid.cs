using UnityEngine; 

using System.Xml.Serialization;

public class UI009_AndroidPrepaid : UISingleton<UI009_AndroidPrepaid>  {

    const int LIST_BG_OFFSET = 48;
    const int LIST_BG_TOPY = 170;

    int ITEM_DISY;
    GameObject    mItemModel0;
    GameObject    mItemModel1;

    UILabel        mLblPlCrystal;
    UIInput mInpCardNum;
    UIInput mInpPassWord;
    GameObject mPanSelect;
    GameObject mPanPrePaid;
    GameObject mPicListBg;
    UISlicedSprite mBannerBg;
    UIDraggablePanel mDragPanPrePaid;

    Transform mGrpRateList;
    BetterList<TRateListItem> mItemList = new BetterList<TRateListItem>();
    int lastSelIdx = 0;

    EUi mBackUi = EUi.PrePaid;

    struct TRateListItem
    {
        public GameObject itemObj;
        public UILabel lblPoint;       
        public UILabel lblCrystal;

        public TRateListItem(bool boolFlag)
        {
            itemObj = null;
            lblPoint = null;
            lblCrystal = null;
        }
    }

    void SetUpRateList(int selIdx)
    {
        if (selIdx >= GData.mMyCardValueDicAy.Count)
            return;

        if (GData.mMyCardValueDicAy[selIdx].Count <= 0) return;
        ChangePage(1);

        if (lastSelIdx != selIdx + 1)
        {
            lastSelIdx = selIdx + 1;

            SetInput();

            int cnt = 0;
            foreach (ushort point in GData.mMyCardValueDicAy[selIdx].Keys)
            {
                if (mItemList.Count <= cnt) AllocMore();
                GameObjectUtil.SetGobjActive(mItemList[cnt].itemObj, true);
                mItemList[cnt].lblPoint.text = point.ToString();
                mItemList[cnt].lblCrystal.text = GData.mMyCardValueDicAy[selIdx][point].ToString();

                cnt++;
            }

            float ysize = Mathf.Abs(mItemList[cnt - 1].itemObj.transform.localPosition.y) + LIST_BG_OFFSET - LIST_BG_TOPY;
            TransformUtil.SetLocalScaleY(mPicListBg.transform, ysize);

            if (cnt < mItemList.Count)
            {
                for (int i = cnt; i < mItemList.Count; i++)
                {
                    GameObjectUtil.SetGobjActive(mItemList[i].itemObj, false);
                }
                    
            }
        }

        mDragPanPrePaid.ResetPosition();
    }
        
    void AllocMore()
    {
        TRateListItem newItem = new TRateListItem(true);

        int idx = mItemList.Count;

        if (idx % 2 == 0) //use model0
        {
            newItem.itemObj = (GameObject)GameObject.Instantiate(mItemModel0);
            newItem.itemObj.transform.parent = mGrpRateList;
            newItem.itemObj.transform.localScale = Vector3.one;
            newItem.itemObj.transform.localPosition = mItemModel0.transform.localPosition;
        }
        else
        {
            newItem.itemObj = (GameObject)GameObject.Instantiate(mItemModel1);
            newItem.itemObj.transform.parent = mGrpRateList;
            newItem.itemObj.transform.localScale = Vector3.one;
            newItem.itemObj.transform.localPosition = mItemModel1.transform.localPosition;
        }

        float ypos = mItemModel0.transform.localPosition.y - ((idx/2)*ITEM_DISY);
        TransformUtil.SetLocalPositionY(newItem.itemObj.transform, ypos);

        newItem.itemObj.name = "item" + idx.ToString();
        GameObjectUtil.SetGobjActive(newItem.itemObj, true);

        newItem.lblCrystal = ComponentUtil.GetComponent<UILabel>(ResName + "/panPrePaid/grpRateList/item" + idx.ToString() + "/lblCrystal");
        newItem.lblPoint = ComponentUtil.GetComponent<UILabel>(ResName + "/panPrePaid/grpRateList/item" + idx.ToString() + "/lblPoint");

        mItemList.Add(newItem);
    }

    void CloseUI()
    {
        Show(false);

        MonoSingleton<UI009_AndroidPrepaid>.DestroyInst();
    }

    int SetInput()
    {
        switch(lastSelIdx)
        {
            case 1:
            case 3:
                mInpCardNum.maxChars = 10;
                mInpPassWord.maxChars = 10;
                return 10;
            case 2:
                mInpCardNum.maxChars = 16;
                mInpPassWord.maxChars = 16;
                return 16;
        }

        return 0;
    }

    bool ChkInput()
    {
        if (mInpCardNum.text.Length != SetInput()|| 
            mInpPassWord.text.Length != SetInput())
        {
            GFunction.ShowMessageBox(30319);
            return false;
        }

        return true;
    }

    void SetBanner()
    {
        if (GData.mIsFirstPurchase > 0)
            mBannerBg.spriteName = "C1UI_243";
        else
            mBannerBg.spriteName = "C1UI_243a";
    }

    void ChangePage(int aIdx)
    {
        if (aIdx == 0)
        {
            GameObjectUtil.SetGobjActive(mPanSelect, true);
            GameObjectUtil.SetGobjActive(mPanPrePaid, false);
            SetBanner();
        }
        else
        {
            GameObjectUtil.SetGobjActive(mPanSelect, false);
            GameObjectUtil.SetGobjActive(mPanPrePaid, true);
        }
    }

    #region - BtnEvent -
    void BtnBackClick()
    {
        if (mPanPrePaid.activeSelf)
        {
            ChangePage(0);
        }
        else if (mBackUi == EUi.PrePaid)
        {
            MonoSingleton<UI009_Prepaid>.Inst.OpenStore(CloseUI);        
        }
        else if (mBackUi != EUi.None)                
        {             
            GFunction.DoOpenUi(mBackUi);
            CloseUI();
        }
    }

    void BtnSelectClick(GameObject gObj)
    {
        string[] names = gObj.name.Split('_');
        int idx = 0;
        if (int.TryParse(names[1], out idx) && idx > 0)
        {
            BtnClearClick();
            SetUpRateList(idx - 1);
        }
    }

    void BtnClearClick()
    {                
        mInpCardNum.text = string.Empty;
        mInpCardNum.label.text = string.Empty;
        mInpPassWord.text = string.Empty;
        mInpPassWord.label.text = string.Empty;
    }

    void BtnOkClick()
    {
        if (ChkInput())
        {
            if (GData.mIsFirstPurchase == 1)
                GFunction.ShowMessageBox(GFunction.GetCommStr(30318), BtnOkSure);
            else
                BtnOkSure();
        }            
    }

    void BtnOkSure()
    {
        if (mInpCardNum.text == string.Empty)
        {
            GFunction.ShowMessageBox(30311);
            return;
        }
        if (lastSelIdx != 0 && mInpPassWord.text == string.Empty)
        {
            GFunction.ShowMessageBox(30312);
            return;
        }
                
        MonoSingleton<Com_Socket>.Inst.Push(mInpCardNum.text);  				
        if(lastSelIdx != 0)    MonoSingleton<Com_Socket>.Inst.Push(mInpPassWord.text);  		
        
        MonoSingleton<Com_Socket>.Inst.Push((ushort)lastSelIdx);
        
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 20);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 20);
    }
    #endregion

    protected override void OnLoadComplete()
    {
        AddBtnEvent(ResName + "/btnBack", "BtnBackClick");

        if (GDefine._Area == EArea.China)
        {
            AddBtnEvent(ResName + "/panSelect/btnSelect_1", "BtnSelectClick");
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(gameObject, "btnSelect_2"), false);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(gameObject, "btnSelect_3"), false);
        }
        else
        {
            AddBtnEvent(ResName + "/panSelect/btnSelect_1", "BtnSelectClick");
            AddBtnEvent(ResName + "/panSelect/btnSelect_2", "BtnSelectClick");
            AddBtnEvent(ResName + "/panSelect/btnSelect_3", "BtnSelectClick");
        }
        AddBtnEvent(ResName + "/panPrePaid/grpInput/btnClear", "BtnClearClick");
        AddBtnEvent(ResName + "/panPrePaid/grpInput/btnOk", "BtnOkClick");

        mInpCardNum = ComponentUtil.GetComponent<UIInput>(ResName + "/panPrePaid/grpInput/inpCardNum");
        mInpPassWord = ComponentUtil.GetComponent<UIInput>(ResName + "/panPrePaid/grpInput/inpPassWord");

        mLblPlCrystal = ComponentUtil.GetComponent<UILabel>(ResName + "/panPoint/lblPlCrystal");

        mGrpRateList = ComponentUtil.GetComponent<Transform>(ResName + "/panPrePaid/grpRateList");

        mPicListBg = GameObject.Find(ResName + "/panPrePaid/grpRateList/picListBg");

        mBannerBg = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/panSelect/picBanner");

        mItemModel0 = GameObject.Find(ResName + "/panPrePaid/grpRateList/item0");
        mItemModel1 = GameObject.Find(ResName + "/panPrePaid/grpRateList/item1");

        GameObject item2 = GameObject.Find(ResName + "/panPrePaid/grpRateList/item2");

        ITEM_DISY = (int)(mItemModel0.transform.localPosition.y - item2.transform.localPosition.y);

        for (int i = 0; i < 4; i++)
        {
            TRateListItem newItem = new TRateListItem(true);
            newItem.itemObj = GameObject.Find(ResName + "/panPrePaid/grpRateList/item" + i.ToString());
            newItem.lblCrystal = ComponentUtil.GetComponent<UILabel>(ResName + "/panPrePaid/grpRateList/item" + i.ToString() + "/lblCrystal");
            newItem.lblPoint = ComponentUtil.GetComponent<UILabel>(ResName + "/panPrePaid/grpRateList/item" + i.ToString() + "/lblPoint");

            mItemList.Add(newItem);
        }

        mPanSelect = GameObject.Find(ResName + "/panSelect");
        mPanPrePaid = GameObject.Find(ResName + "/panPrePaid");

        mDragPanPrePaid = mPanPrePaid.GetComponent<UIDraggablePanel>();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ChangePage(0);
            UpdatePlCrystal();
        }
    }

    public void OpenUI(EUi backUI)
    {

        if (GDefine._Area == EArea.China)
        {

#if UNITY_ANDROID

            string uid = GPlayerPrefs.AccountName;
            string serno = GData.mServerNO.ToString();
            string flow = GData.mServerFlow.ToString();
            string channel = "sakura";
            if (GMissionMgr.ChkMissionClear(280))
                channel = "facebook";

            //Json 제작
            string productJson = "{'gametype':" + 6 + ",'serverno':" + serno + ",'flow':" + flow + "}";
            string product = WWW.EscapeURL(productJson, System.Text.Encoding.UTF8);
            D.log(product);

            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("StartBilling", "BILLING_APP_ID", uid, product, channel);
                }
            }
#endif
        }
        else
        {
            mBackUi = backUI;

            GFunction.DoOpenUi(mBackUi, false);

            Show(true);
        }
        
        
    }

    public void UpdatePlCrystal()
    {
        mLblPlCrystal.text = GData.mRoleData.Gem.ToString("#,0");
    }
}
