/*
 * Shows a card-collection screen with two states: a scrolling list of collections (panel G1) and
 * the card grid of one selected collection (panel G2). The list reuses ten row objects. Update
 * watches the panel's clip range, and while dragging it moves the top or bottom pair of rows to
 * the other end, then rebinds all rows to the next window of collection keys. Progress comes from
 * bitfields in GData. SetCollectData builds a per-card table of collection keys, and
 * SetCollectData2 derives each collection's owned and total counts and whether its reward can be
 * claimed. OnShow must run before the list or card views are used, because it builds that table
 * and resets the scroll state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI018_CardCollection : UISingleton<UI018_CardCollection>
{
    #region Private member
    /// <summary>
    /// 1 = collection list (G1), 2 = card grid (G2); the back button and SetUIPanel, ResetUI and
    /// SetForm all branch on it.
    /// </summary>
    private byte mUIState;
    private UILabel mLTitle;
    private UIButton mBReward;

    private UnityEngine.GameObject[] mGPanel = new GameObject[2];
    private UnityEngine.GameObject[] mGCollection = new GameObject[10];
    /// <summary>
    /// Local positions of the ten rows captured on load, restored by ResetUI to undo the shifts
    /// made by MovePackge.
    /// </summary>
    private Vector3[] mGPos = new Vector3[10];
    private UILabel[] mLCollectionName = new UILabel[10];
    private UILabel[] mLNowNum = new UILabel[10];
    private UILabel[] mLMaxNum = new UILabel[10];
    private UISprite[] mSFinished = new UISprite[10];
    private UISprite[] mSKind = new UISprite[10];
    private UISprite[] mSSelected = new UISprite[10];
    private UISlicedSprite[] mSBack = new UISlicedSprite[10];
    private UnityEngine.GameObject[] mGReward = new UnityEngine.GameObject[10];
    /// <summary>
    /// Maps a physical row (index 0..9) to the collection key bound to it; 0 means the row is
    /// hidden and ignores clicks.
    /// </summary>
    private byte[] mSelIdx = new byte[10];
    private UnityEngine.GameObject[] mGCard = new UnityEngine.GameObject[10];
    private UISlicedSprite[] mSCardGeted = new UISlicedSprite[10];

    private UIPanel mPanel;
    private UIDraggablePanel mDP;
    /// <summary>
    /// Clip range from the previous frame; Update compares against it to tell the drag direction.
    /// </summary>
    private Vector4 mClipRange;
    /// <summary>
    /// Clip y at which the current window of keys was bound; it moves by 195 for each two-row
    /// shift.
    /// </summary>
    private float mTopClipY;
    /// <summary>
    /// Last collection key currently bound; mTopIdx..mLastIdx spans at most ten keys.
    /// </summary>
    private ushort mLastIdx = 0;
    private ushort mTopIdx = 0;
    private UnityEngine.GameObject mGScrollBox;
    /// <summary>
    /// Rotation state 1..5 used by GetPackgeIdx; each step shifts the logical-to-physical row
    /// mapping by two.
    /// </summary>
    private byte mHeadKind;
    /// <summary>
    /// Currently selected collection key, used by the reward button, the card grid and the
    /// highlight.
    /// </summary>
    private ushort mSelectIdx = 0;

    // 蒐集卡片索引表
    private List<ushort> mCollectFlagIdxTableData;

    /// <summary>
    /// Per-collection progress; entry key-1 belongs to collection key.
    /// </summary>
    private List<TCollectData> mCollectData = new List<TCollectData>();

    struct TCollectData
    {
        public ushort Max;
        public ushort Now;
        public bool IsCanGet;

        /// <summary>
        /// The parameter is ignored; every field starts at zero or false.
        /// </summary>
        public TCollectData(bool boolFlag)
        {
            Max = 0;
            Now = 0;
            IsCanGet = false;
        }
    }
    #endregion

    #region Button event
    void B_Main()
    {
        mCollectFlagIdxTableData = null;
        mCollectData.Clear();

        MonoSingleton<UI001_Main>.Inst.Show(true);

        Show(false);
        MonoSingleton<UI018_CardCollection>.DestroyInst();
    }

    void B_Back()
    {
        switch(mUIState)
        {
            case 1:
                MonoSingleton<UI001_Menu>.Inst.OpenMenu(1);

                Show(false);
                mCollectFlagIdxTableData = null;
                mCollectData.Clear();
                MonoSingleton<UI018_CardCollection>.DestroyInst();
                break;
            // Returning from the card grid skips ResetUI, so the list keeps its scroll position,
            // row rotation and selection.
            case 2:
                mUIState = 1;
                SetUIPanel();
                SetForm();
                break;

        }
    }

    void B_Reward()
    {
        if (GData.mCollectDataDic.ContainsKey(mSelectIdx))
        {
            // When the bag is full the request is not sent.
            if (GFunction.ChkBagIsFull(true))
            {
                return;
            }


            // The selected key is pushed before the message is sent, and the wait is keyed to the
            // same two codes.
            MonoSingleton<Com_Socket>.Inst.Push((ushort)mSelectIdx);
            MonoSingleton<Com_Socket>.Inst.SendMsg(5, 41);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(5, 41);
        }
    }

    void B_Egg()
    {
        MonoSingleton<UI009_Cashapon>.Inst.ShowCashapon(true);

        Show(false);
        MonoSingleton<UI018_CardCollection>.DestroyInst();
    }

    void B_Info()
    {
        // ResetUI in state 2 hides all ten card slots before SetCard shows only those of the
        // selected collection.
        mUIState = 2;
        SetUIPanel();
        ResetUI();
        SetForm();
    }
    #endregion

    #region UI setting
    void SetUIPanel()
    {
        switch (mUIState)
        {
            case 1:
                mGPanel[0].gameObject.SetActive(true);
                mGPanel[1].gameObject.SetActive(false);
                break;
            case 2:
                mGPanel[1].gameObject.SetActive(true);
                mGPanel[0].gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// In state 1 this restores the list to its first window: rows return to their loaded
    /// positions, the rotation goes back to 1, the first collection is selected, and keys
    /// 1..min(Count,10) are bound, e.g. Count 7 gives mLastIdx 7. Progress is rebuilt first because
    /// the reward button reads mCollectData[0].
    /// </summary>
    void ResetUI()
    {
        switch (mUIState)
        {
            case 1:
                for(byte i=0; i<10; i++)
                {
                    TransformUtil.SetLocalPositionX(mGCollection[i].transform, mGPos[i].x);
                    TransformUtil.SetLocalPositionY(mGCollection[i].transform, mGPos[i].y);
                    TransformUtil.SetLocalPositionZ(mGCollection[i].transform, mGPos[i].z);
                }

                mDP.ResetPosition();
                TransformUtil.SetLocalPositionY(mPanel.transform, 0f);
                mTopClipY = 0f;
                TransformUtil.SetLocalPositionY(mGScrollBox.transform, 0f);
                mHeadKind = 1;
                mSelectIdx = 1;
                mTopIdx = 1;
                if (GData.mCollectDataDic.Count > 10)
                {
                    mLastIdx = 10;
                }
                else
                {
                    mLastIdx = (ushort)GData.mCollectDataDic.Count;
                }

                SetCollectData2();
                mBReward.isEnabled = mCollectData[0].IsCanGet;
                break;
            case 2:
                for(byte i=0; i<10; i++)
                    mGCard[i].gameObject.SetActive(false);
                break;
        }
        
    }

    void SetForm()
    {
        switch (mUIState)
        {
            case 1:
                SetPackge();

                mLTitle.text = GFunction.GetCommStr(20085);
                break;
            case 2:
                SetCard();

                mLTitle.text = GFunction.GetCommStr(20086);
                break;
        }
    }
    
    /// <summary>
    /// Converts a logical row (1..10, top to bottom) into a physical row number under the current
    /// rotation: the result is ((idx-1) + 2*(mHeadKind-1)) mod 10 + 1. For example, with mHeadKind
    /// 3, slot 1 gives 5 and slot 7 gives 1.
    /// </summary>
    byte GetPackgeIdx(byte idx)
    {
        switch(mHeadKind)
        {
            case 1:
                break;
            case 2:
                if (idx >= 1 && idx < 3)
                    idx += 2;
                else if (idx >= 3 && idx < 5)
                    idx += 2;
                else if (idx >= 5 && idx < 7)
                    idx += 2;
                else if (idx >= 7 && idx < 9)
                    idx += 2;
                else if (idx >= 9)
                    idx -= 8;
                break;
            case 3:
                if (idx >= 1 && idx < 3)
                    idx += 4;
                else if (idx >= 3 && idx < 5)
                    idx += 4;
                else if (idx >= 5 && idx < 7)
                    idx += 4;
                else if (idx >= 7 && idx < 9)
                    idx -= 6;
                else if (idx >= 9)
                    idx -= 6;
                break;
            case 4:
                if (idx >= 1 && idx < 3)
                    idx += 6;
                else if (idx >= 3 && idx < 5)
                    idx += 6;
                else if (idx >= 5 && idx < 7)
                    idx -= 4;
                else if (idx >= 7 && idx < 9)
                    idx -= 4;
                else if (idx >= 9)
                    idx -= 4;
                break;
            case 5:
                if (idx >= 1 && idx < 3)
                    idx += 8;
                else if (idx >= 3 && idx < 5)
                    idx -= 2;
                else if (idx >= 5 && idx < 7)
                    idx -= 2;
                else if (idx >= 7 && idx < 9)
                    idx -= 2;
                else if (idx >= 9)
                    idx -= 2;
                break;
        }
        return idx;
    }

    /// <summary>
    /// Kind 1 (dragged up) moves the two top logical rows 1000 units down and increments the
    /// rotation, so those objects become logical rows 9 and 10. Kind 2 does the reverse with rows 9
    /// and 10. The scroll box moves 195 units along with them.
    /// </summary>
    void MovePackge(byte kind)
    {
        switch(kind)
        {
            case 1:
                for(byte i=1; i<=2; i++)
                {
                    byte iIdx = (byte)(GetPackgeIdx(i) - 1);
                    // Start with mHeadKind 1: physical rows 1 and 2 drop below the list, and after
                    // the increment GetPackgeIdx(9) returns 1.
                    TransformUtil.SetLocalPositionY(mGCollection[iIdx].transform, mGCollection[iIdx].transform.localPosition.y - 1000f);
                }
                TransformUtil.SetLocalPositionY(mGScrollBox.transform, mGScrollBox.transform.localPosition.y - 195f);
                mHeadKind++;
                if (mHeadKind > 5)
                    mHeadKind = 1;
                break;
            case 2:
                for (byte i = 9; i <= 10; i++)
                {
                    byte iIdx = (byte)(GetPackgeIdx(i) - 1);
                    TransformUtil.SetLocalPositionY(mGCollection[iIdx].transform, mGCollection[iIdx].transform.localPosition.y + 1000f);
                }
                TransformUtil.SetLocalPositionY(mGScrollBox.transform, mGScrollBox.transform.localPosition.y + 195f);
                mHeadKind--;
                if (mHeadKind < 1)
                    mHeadKind = 5;
                break;
        }
        
    }

    /// <summary>
    /// Binds logical rows 1..10 to keys mTopIdx onward. Rows past mLastIdx are hidden and marked
    /// empty in mSelIdx, and the highlight follows mSelectIdx wherever it lands.
    /// </summary>
    void SetPackge()
    {
        ushort cIdx = mTopIdx;
        byte iIdx = 0;
        for(byte i= 1; i<=10; i++)
        {
            iIdx = GetPackgeIdx(i);

            if (cIdx <= mLastIdx)
            {
                SetPackgeData(iIdx, cIdx);
                mSelIdx[iIdx - 1] = (byte)cIdx;
                mGCollection[iIdx - 1].gameObject.SetActive(true);
            }
            else
            {
                mGCollection[iIdx - 1].gameObject.SetActive(false);
                mSelIdx[iIdx - 1] = 0;
            }

            mSSelected[iIdx - 1].gameObject.SetActive(mSelectIdx == cIdx);
            cIdx++;
        }
        
    }

    /// <summary>
    /// idx is a physical row 1..10 and dataidx a collection key; keys missing from the dictionary
    /// leave the row as it was.
    /// </summary>
    void SetPackgeData(byte idx, ushort dataidx)
    {
        //idx =1..10
        if (GData.mCollectDataDic.ContainsKey(dataidx))
        {
            mLCollectionName[idx - 1].text = GFunction.GetCollectStr(GData.mCollectDataDic[dataidx].id);
            mLMaxNum[idx - 1].text = mCollectData[dataidx - 1].Max.ToString();
            mLNowNum[idx - 1].text = mCollectData[dataidx - 1].Now.ToString();
            // Bit key-1 of mCCollectReward marks a reward already claimed and shows the finished
            // mark.
            int iGet = GFunction.GetBit_n(GData.mCCollectReward, dataidx - 1);
            mSFinished[idx - 1].gameObject.SetActive(iGet == 1);
            if (GFunction.ChkIdxInAyRange(GData.mCollectDataDic[dataidx].kind, GConst.CARD_KIND_PIC_AY))
            {
                mSKind[idx - 1].spriteName = GConst.CARD_KIND_PIC_AY[GData.mCollectDataDic[dataidx].kind];
            }
            GFunction.SetReward(mGReward[idx - 1], GData.mCollectDataDic[dataidx].rewardkind, GData.mCollectDataDic[dataidx].pra1, GData.mCollectDataDic[dataidx].pra2);
            // A fully collected set gets the alternate background sprite.
            if (mCollectData[dataidx - 1].Max == mCollectData[dataidx - 1].Now)
            {
                mSBack[idx - 1].spriteName = "C1UI_020a";
            }
            else
            {              
                mSBack[idx - 1].spriteName = "C1UI_020";
            }           
        }
    }

    /// <summary>
    /// Adds each key once per non-zero card id in its ten slots. For example, a collection 1 with
    /// three cards and a collection 2 with two give [1,1,1,2,2], so collection 2 owns card bits 3
    /// and 4.
    /// </summary>
    void SetCollectData()
    {
        mCollectFlagIdxTableData = new List<ushort>(600);
        for (ushort i = 1; i <= GData.mCollectDataDic.Count; i++)
        {
            if (GData.mCollectDataDic.ContainsKey(i))
            {
                for (byte j = 0; j < 10; j++)
                {
                    if (GData.mCollectDataDic[i].cardid[j] != 0)
                    {
                        mCollectFlagIdxTableData.Add(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks collections and cards in the same order as SetCollectData, so the running idx lines up
    /// with the card bit index. A collection is claimable only when every card is owned and its
    /// reward bit is still 0.
    /// </summary>
    void SetCollectData2()
    {
        byte max = 0;
        byte now = 0;
        int idx = 0;
        int iGet = 0;
        mCollectData.Clear();
        for (ushort c = 1; c <= GData.mCollectDataDic.Count; c++)
        {
            max = 0;
            now = 0;

            if (GData.mCollectDataDic.ContainsKey(c))
            {
                for (byte j = 0; j < 10; j++)
                {
                    if (GData.mCollectDataDic[c].cardid[j] != 0)
                    {
                        iGet = GFunction.GetBit_n(GData.mCardCollect, idx);
                        if (iGet == 1)
                        {
                            now++;
                        }
                        max++;
                        idx++;
                    }
                }
                iGet = GFunction.GetBit_n(GData.mCCollectReward, c - 1);
                TCollectData data = new TCollectData();
                data.IsCanGet = (max == now && iGet == 0);
                data.Max = max;
                data.Now = now;
                mCollectData.Add(data);
            }          
        }
    }
    #endregion

    #region Package button event
    /// <summary>
    /// Row objects are named G1-1..G1-10, which give the physical row; the key bound to that row
    /// becomes the selection. Empty rows and re-clicks on the selected row change nothing.
    /// </summary>
    void B_PackgeClick(object obj)
    {
        string name = ((GameObject)obj).name;
        byte idx = 0;
        byte sidx = 0;
        switch (name)
        {
            case "G1-1":
                idx = 1;
                break;
            case "G1-2":
                idx = 2;
                break;
            case "G1-3":
                idx = 3;
                break;
            case "G1-4":
                idx = 4;
                break;
            case "G1-5":
                idx = 5;
                break;
            case "G1-6":
                idx = 6;
                break;
            case "G1-7":
                idx = 7;
                break;
            case "G1-8":
                idx = 8;
                break;
            case "G1-9":
                idx = 9;
                break;
            case "G1-10":
                idx = 10;
                break;
            default:
                return;
        }

        sidx = mSelIdx[idx - 1];

        if (sidx == 0)
            return;
        if (mSelectIdx == sidx)
            return;

        mSelectIdx = sidx;
        byte iIdx = 0;
        // All rows are rechecked because the old highlight can sit on any physical row.
        for (byte i = 1; i <= 10; i++)
        {
            iIdx = GetPackgeIdx(i);
            mSSelected[iIdx - 1].gameObject.SetActive(mSelectIdx == mSelIdx[iIdx - 1]);
        }

        if ((mSelectIdx == 0) || (mCollectData[mSelectIdx-1].IsCanGet == false))
        { 
            mBReward.isEnabled = false;
        }
        else
        { 
            mBReward.isEnabled = true;
        }
    }

    #endregion

    #region Card button event
    /// <summary>
    /// Card objects Card0..Card9 map to slot 0..9 of the selected collection's card id list.
    /// </summary>
    void B_CardClick(object obj)
    {
        string name = ((GameObject)obj).name;
        byte idx = 0;
        if (!GData.mCollectDataDic.ContainsKey(mSelectIdx))
            return;
        switch (name)
        {
            case "Card0":
                idx = 0;
                break;
            case "Card1":
                idx = 1;
                break;
            case "Card2":
                idx = 2;
                break;
            case "Card3":
                idx = 3;
                break;
            case "Card4":
                idx = 4;
                break;
            case "Card5":
                idx = 5;
                break;
            case "Card6":
                idx = 6;
                break;
            case "Card7":
                idx = 7;
                break;
            case "Card8":
                idx = 8;
                break;
            case "Card9":
                idx = 9;
                break;
            default:
                return;
        }
        
        // The overlay is active for cards not yet owned, so clicks on them do not open the info
        // window.
        if (mSCardGeted[idx].gameObject.activeSelf)
        {
            return;
        }
        if (GData.mCollectDataDic[mSelectIdx].cardid[idx] != 0)
        {
            MonoSingleton<UI002_CardInfo>.Inst.SetData(GData.mCollectDataDic[mSelectIdx].cardid[idx]);
        }
    }

    /// <summary>
    /// Scans the ascending per-card table for the selected key. Each match shows the next card
    /// slot, with an overlay where its bit in mCardCollect is 0. The scan stops at the first larger
    /// key.
    /// </summary>
    void SetCard()
    {
        byte cardIdx = 0;
        for(int i = 0; i < mCollectFlagIdxTableData.Count; i++)
        {
            if(mCollectFlagIdxTableData[i] == 0)
            {
                break;
            }

            if(mCollectFlagIdxTableData[i] == mSelectIdx)
            {
                mGCard[cardIdx].gameObject.SetActive(true);
                mSCardGeted[cardIdx].gameObject.SetActive(GFunction.GetBit_n(GData.mCardCollect, i) == 0);
                GCardSys.SetCard(mGCard[cardIdx], GData.mCollectDataDic[mSelectIdx].cardid[cardIdx]);
                cardIdx++;
            }
            else if(mCollectFlagIdxTableData[i] > mSelectIdx)
            {
                break;
            }
        }

    }
    #endregion



    void Update()
    {
        if (mPanel != null)
        {
            // A falling clip y means the list is being dragged up toward later collections.
            if (mPanel.clipRange.y < mClipRange.y)
            {
                //DragUp
                if (mPanel.clipRange.y - mTopClipY < -300f && GData.mCollectDataDic.Count > mLastIdx)
                {
                    //重刷
                    mTopIdx += 2;
                    if ((GData.mCollectDataDic.Count - mLastIdx) >= 2)
                    {
                        mLastIdx = (ushort)(mTopIdx + 9);
                    }
                    else
                    {
                        mLastIdx = (ushort)GData.mCollectDataDic.Count;
                    }
                    MovePackge(1);
                    SetPackge();
                    mTopClipY -= 195;
                }
            }
            else if (mPanel.clipRange.y > mClipRange.y)
            {
                //DragDown
                if (mPanel.clipRange.y - mTopClipY > -160f && mTopIdx > 2)
                {
                    //重刷
                    mTopIdx -= 2;
                    mLastIdx = (ushort)(mTopIdx + 9);
                    MovePackge(2);
                    SetPackge();
                    mTopClipY += 195;
                }
            }
            // Stored every frame so the next frame measures only new movement.
            mClipRange = mPanel.clipRange;
        }
    }

    /// <summary>
    /// Recomputes progress while the list is showing. If the selected collection is still
    /// claimable, it only enables the button and returns without redrawing. Otherwise it disables
    /// the button and rebinds the rows, which refreshes their counts and finished marks.
    /// </summary>
    public void ReloadUI()
    {
        if (mUIState == 1)
        {
            SetCollectData2();
            if (mSelectIdx != 0)
            {
                if (mCollectData[mSelectIdx - 1].IsCanGet == true)
                {
                    mBReward.isEnabled = true;
                    return;
                }
            }
            mBReward.isEnabled = false;
        
            SetUIPanel();
            SetForm();
        }
    }

    #region override
    /// <summary>
    /// Finds every widget by its full hierarchy path and wires the buttons. The ten row positions
    /// recorded here are the baseline that ResetUI restores.
    /// </summary>
    protected override void OnLoadComplete()
    {
        string objName = string.Empty;
        mGPanel[0] = GameObject.Find("UI018_CardCollection/G1");
        mGPanel[1] = GameObject.Find("UI018_CardCollection/G2");

        mPanel = ComponentUtil.GetComponent<UIPanel>("UI018_CardCollection/G1/G1");
        mDP = ComponentUtil.GetComponent<UIDraggablePanel>("UI018_CardCollection/G1/G1");
        for (int i = 0; i < 10; i++)
        {
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString();
            mGCollection[i] = GameObject.Find(objName);
            mGPos[i] = mGCollection[i].transform.localPosition;
            AddBtnEvent(objName, "B_PackgeClick");
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/L0";
            mLCollectionName[i] = ComponentUtil.GetComponent<UILabel>(objName);
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/L4NOW";
            mLNowNum[i] = ComponentUtil.GetComponent<UILabel>(objName);
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/L4MAX";
            mLMaxNum[i] = ComponentUtil.GetComponent<UILabel>(objName);
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/S2";
            mSFinished[i] = ComponentUtil.GetComponent<UISprite>(objName);
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/S1";
            mSKind[i] = ComponentUtil.GetComponent<UISprite>(objName);
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/S3";
            mSSelected[i] = ComponentUtil.GetComponent<UISprite>(objName);
            mGReward[i] = GameObject.Find("UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/reward");
            objName = "UI018_CardCollection/G1/G1/G1-" + (i + 1).ToString() + "/Panel/S0";
            mSBack[i] = ComponentUtil.GetComponent<UISlicedSprite>(objName);
        }
        mGScrollBox = GameObject.Find("UI018_CardCollection/G1/G1/ScrollBox");

        mLTitle = ComponentUtil.GetComponent<UILabel>("UI018_CardCollection/L0");

        AddBtnEvent("UI018_CardCollection/Bmain", "B_Main");
        AddBtnEvent("UI018_CardCollection/B0", "B_Back");
        AddBtnEvent("UI018_CardCollection/G1/B3", "B_Reward");
        AddBtnEvent("UI018_CardCollection/G1/B2", "B_Egg");
        AddBtnEvent("UI018_CardCollection/G1/B1", "B_Info");

        mBReward = ComponentUtil.GetComponent<UIButton>("UI018_CardCollection/G1/B3");

        for (int i = 0; i < 10; i++)
        {
            objName = "UI018_CardCollection/G2/Card" + i.ToString();
            mGCard[i] = GameObject.Find(objName);
            AddBtnEvent(objName, "B_CardClick");
            objName = "UI018_CardCollection/G2/Card" + i.ToString() + "/P0/S5";
            mSCardGeted[i] = ComponentUtil.GetComponent<UISlicedSprite>(objName);
        }
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // The per-card table is built only once per instance; the leaving buttons null it
            // before destroying.
            if (mCollectFlagIdxTableData == null)
            {
                SetCollectData();
            }
            mUIState = 1;
            SetUIPanel();
            ResetUI();
            SetForm();
        }
        else
        {
            // Hiding this screen also closes and destroys an open card info window.
            if(MonoSingleton<UI002_CardInfo>.IsExist)
            {
                MonoSingleton<UI002_CardInfo>.Inst.Show(false);
                MonoSingleton<UI002_CardInfo>.DestroyInst();
            }
        }
    }
    #endregion
}
