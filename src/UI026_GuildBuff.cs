/*
 * Runs a guild buff shop screen. It lists every buff that the guild's built levels unlock, two
 * cards per row, in a hand-made scroll list that reuses six row objects as a ring, and sends a
 * purchase request for the selected card. OnLoadComplete finds the widgets, measures row spacing
 * from the first three rows and fills mShowDataList through GetShowData. OnShow resets the scroll
 * state and draws rows through ShowList. Update watches the panel's clip range, moves the ring
 * index and the data index one row at a time and redraws, and while a buff is selected it
 * refreshes the visible cards every frame.
 */
using System;
using System.Linq;
using UnityEngine;
/*--------------------
 * UI026_GuildBuff
 * U026_GuildBuff
--------------------*/
public class UI026_GuildBuff : UISingleton<UI026_GuildBuff>
{
    //系統變數
    private const int MAX_OBJ_NUM = 6;              // 自製捲動清單，有幾個物件在捲動
    /// <summary>
    /// ShowList stops after five rows, so one of the six sets in the ring is not redrawn by a pass
    /// and can be reused while scrolling.
    /// </summary>
    private const int MAX_SHOW_NUM = 5;             // 自製捲動清單，最多出現幾個物件
    // 清單Y軸高度
    private float cItemSetTop;
    /// <summary>
    /// Measured in OnLoadComplete as the distance from set 1 to set 2. It is used as the row step
    /// when a row opens a new category header.
    /// </summary>
    private float cGapWithTitle;        // 上面是標題，這個是同物件數的columns
    /// <summary>
    /// Measured as the distance from set 0 to set 1. It is the row step when the row shares the
    /// previous row's category.
    /// </summary>
    private float cGapNoTitle;
    // 清單與物件控制, 已取得
    private TItemSet[] mItemSetAy = new TItemSet[MAX_OBJ_NUM];  //可捲動的物件，會隨著不同系統多寡.
    // 清單與物件控制, 抓取與表格物件
    private BetterList<ushort> mShowDataList = new BetterList<ushort>();
    /// <summary>
    /// Update compares its clipRange.y from frame to frame to tell the scroll direction.
    /// </summary>
    private UIPanel mPanItemList;                      //自製捲動清單，偷抓panel
    /// <summary>
    /// Used here only by OnShow, to jump back to the top.
    /// </summary>
    private UIDraggablePanel mDragPanItemList;         //自製捲動清單，偷抓panel
    /// <summary>
    /// ShowRes fills these from GData.mSelfGuildResAy, one label per resource index 0..2.
    /// </summary>
    private UILabel[] mLblResAy = new UILabel[3];        //公會基本資訊 - 目前公會金額
    private UILabel mLblSacPoint;      //公會基本資訊 - 目前公會貢獻值
    // 本次資訊
    private int mNowFstItemSetIdx = 0;       //現在最上方第一個物件的idx.
    /// <summary>
    /// Index in mShowDataList of the top row's left card. It starts at 0 and moves by 2, so it
    /// stays even.
    /// </summary>
    private int mNowFstIdxInData = 0;        //現在最上方第一個物件，最上方第一張所在的位置.
    //捲動清單位置
    private float mTempPosY = 0;

    // 清單捲動
    private float mClipLastY = 0;
    /// <summary>
    /// Clip y at which the current top row counts as aligned. Each ring shift moves it by one row
    /// height, so scrollPosY is always measured from the current top row.
    /// </summary>
    private float mClipY = 0;
    // 已選物件
    private int mNoewSelItemID = 0;            //現在點選的是哪一個物件
    /// <summary>
    /// 0 means nothing is selected. While it is non-zero, Update refreshes every visible card each
    /// frame.
    /// </summary>
    private ushort mNowSelBuildID = 0;         //現在點選的增益編號
    //物件集結構
    private struct TItemSet
    {
        public GameObject grpItem;
        public GameObject grpCateTitle;
        public UILabel lblCateTitle;
        /// <summary>
        /// The left and right card of the row. The constructor allocates both.
        /// </summary>
        public TOneItem[] itemAy;
        //建構子
        public TItemSet(bool boolFlag)
        {
            grpItem = null;
            grpCateTitle = null;
            lblCateTitle = null;
            // Because TOneItem is a struct held in an array, OnLoadComplete can assign
            // itemAy[j].field in place without copying the element back.
            itemAy = new TOneItem[2];
            itemAy[0] = new TOneItem(true);
            itemAy[1] = new TOneItem(true);
        }
    }
    //單一物件結構
    private struct TOneItem
    {
        public GameObject oneItemObj;
        public UILabel lblBuffName;
        public UILabel lblBuffInfo;
        public UILabel lblPrice;
        public UITexture imgBuff;
        public GameObject panUsingObj;
        public GameObject imgSelObj;
        /// <summary>
        /// Set when the card is drawn. Selection and refresh read it later, and it keeps the last
        /// drawn ID while the card is hidden.
        /// </summary>
        public ushort buildID;
        //建構子
        public TOneItem(bool boolFlag)
        {
            oneItemObj = null;
            lblBuffName = null;
            lblBuffInfo = null;
            lblPrice = null;
            imgBuff = null;
            panUsingObj = null;
            imgSelObj = null;
            buildID = 0;
        }
    }

    //UI事件
    private void Update()
    {
        // Row recycling for the scroll list. Crossing half a row downward, or the top row's upper
        // edge upward, shifts the six-set ring by one row and redraws it.
        if (mPanItemList != null)
        {
            //此卡片高度.
            int tempCardHeight;
            //目前捲軸高度與 捲動軸剛開時的高度 的高度差(負值)
            float scrollPosY = mPanItemList.clipRange.y - mClipY;
            //往下捲動
            if (mPanItemList.clipRange.y < mClipLastY)
            {
                //目前捲軸位置比較上一個捲到更下面(高度更小||Y值更小)       (y位置是 +、0、-上去的)
                //取得現在第一個物件 grpCateTitle 是否顯示，來判斷高度.
                if (mItemSetAy[mNowFstItemSetIdx].grpCateTitle.activeSelf) { tempCardHeight = -(int)cGapWithTitle; }
                else { tempCardHeight = -(int)cGapNoTitle; }
                //目前捲動高度與 捲動高度差 大於 第一個物件高度的 一半(下移動高度) 並且 所要顯示的物件 絕對沒有到尾巴
                if (scrollPosY <= tempCardHeight / 2 && mNowFstIdxInData + (6 * 2 - 2) < mShowDataList.Count)
                {
                    //下一點點需要用到的資料 2個.
                    mNowFstIdxInData += 2;
                    //UI事件
                    mNowFstItemSetIdx = mNowFstItemSetIdx + 1;
                    // Wraps the ring forward: slot 5 is followed by slot 0.
                    if (mNowFstItemSetIdx >= MAX_OBJ_NUM) { mNowFstItemSetIdx = 0; }
                    // ShowList leaves the top row's y alone, so the top row stays where the new
                    // top set already sits.
                    mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
                    //列表顯示更新
                    ShowList();
                    // tempCardHeight is negative, so this lowers the reference by one row.
                    // Example: if cGapNoTitle is 121, the shift triggers at scrollPosY <= -60
                    // (integer division), and the reference then moves by -121. With 14 entries,
                    // shifting stops once mNowFstIdxInData reaches 4, because 4 + 10 is not less
                    // than 14.
                    mClipY = mClipY + tempCardHeight;                    
                }
            }
            //往上捲動
            else if (mPanItemList.clipRange.y > mClipLastY)
            {
                //現在高度高於上一個高度(Y值大於上一個Y值)
                //取得第一個物件 grpCateTitle 是否顯示，來判斷高度.
                //物件取決於自己以及下一個gameObject 若自己物件以及顯示則無法改變.
                if (mItemSetAy[mNowFstItemSetIdx].grpCateTitle.activeSelf) { tempCardHeight = -(int)cGapWithTitle; }
                else { tempCardHeight = -(int)cGapNoTitle; }
                // Steps back as soon as the first row's top comes into view.
                if (scrollPosY >= 0)
                {
                    // Starts from the top set's y plus one row gap, which is where the row above
                    // it must be placed. The gap is chosen by the current top row's header state.
                    mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItem.transform.localPosition.y;
                    // The existing header state picks the gap: a titled top row sits cGapWithTitle
                    // below the row above it.
                    if (mItemSetAy[mNowFstItemSetIdx].grpCateTitle.activeSelf) { mTempPosY += cGapWithTitle; }
                    else { mTempPosY += cGapNoTitle; }
                    //需要顯示的第一個圖表>=0
                    if (mNowFstIdxInData - 2 >= 0)
                    {                        
                        //下一點點需要用到的資料 2個.
                        mNowFstIdxInData -= 2;
                        //UI事件
                        mNowFstItemSetIdx = mNowFstItemSetIdx - 1;
                        // Wraps the ring backward: slot 0 is preceded by slot 5.
                        if(mNowFstItemSetIdx<0){mNowFstItemSetIdx = MAX_OBJ_NUM-1;}
                        //列表顯示更新
                        ShowList();
                        // Subtracting a negative height raises the reference by one row, which
                        // mirrors the downward case.
                        mClipY = mClipY - tempCardHeight;
                    }
                    //當第一個要顯示的卡是零的時候，將mClipY 歸零，以利最上方會被填補.
                    if (mNowFstIdxInData == 0) { mClipY = -1; }
                }
            }            
            // The next frame compares against this value. An unchanged value runs neither branch.
            mClipLastY = mPanItemList.clipRange.y;
        }
        //指標更新//所挑選的卡需要動態的更新資料
        if (mNowSelBuildID != 0)
        {
            // Rewrites the in-use marks, the selection highlight and the info text on all active
            // cards.
            UpdateBuildBuff();
        }
    }
    /// <summary>
    /// Hides the screen, empties the data list and destroys the instance, so the next instance
    /// rebuilds its list through GetShowData.
    /// </summary>
    private void Close()
    {
        // Hides the screen first.
        Show(false);
        // Empties mShowDataList.
        mShowDataList.Release();
        // Destroys this screen's instance.
        MonoSingleton<UI026_GuildBuff>.DestroyInst();
    }
    //自製捲動清單，屬於畫面一開始的初始設定.
    private void GetShowData()
    {
        //產生一個id
        int tempID = 0;
        //計算目前已追加幾個增益.
        for (int i = 1; i < GData.mSelfBuildAy.Length; ++i)
        {
            // IDs are category*100 + level, covering every level up to the current built level.
            // Slot 0 of mSelfBuildAy is skipped. Example: category 2 at level 3 gives 201, 202,
            // 203.
            for (int j = 1; j <= GData.mSelfBuildAy[i].buildLv; ++j)
            {
                tempID = i * 100 + j;
                // IDs that ChkBuildID rejects are left out.
                if (GFunction.ChkBuildID((ushort)tempID)){ mShowDataList.Add((ushort)tempID); }
            }
            // Pads each category to an even count so the next category starts a new row. Example:
            // 201, 202, 203 becomes 201, 202, 203, 0. ChkBuildID rejects 0, so ShowOneItemSet
            // hides that card.
            if (mShowDataList.Count % 2 != 0) { mShowDataList.Add(0); }     //show 2 card one time, should fix every title with even cost.
        }
        //設定初始化的選項
        if (mShowDataList.Count > 0){mNowSelBuildID = mShowDataList[0];}
    }   
    //顯示指定的範圍內容
    private void ShowList()
    {
        //初始化要自行設定的變數 不可動用全域變數 ，自行設定抓出來使用.        
        int tempShowItemSetCount = 0;
        // Drawing starts at the ring slot of the top row and wraps past slot 5.
        int tempSetIdx = mNowFstItemSetIdx;
        //初始化計算變數
        byte tempPreCate = 0;
        // Holds the row's category, or 0 when the row continues the previous category. A 0 hides
        // the header.
        byte tempShowCate = 0;
                
        //設定表格資訊內容，以 mFirstIdxInData 作為起始點
        for (int i = mNowFstIdxInData; i < mShowDataList.Count ; i+=2)
        {
            //初始時需先定位出第一個Y軸(mTempPosY)，且tempPreCate兩個variable不做使用
            if (i == 0)
            {
                // Data index 0 is the first row of the whole list, so it always gets a header and
                // the top y.
                tempShowCate = (byte)(mShowDataList[i] / 100);
                mTempPosY = cItemSetTop;
            }
            else
            {                
                // Compares against the previous row's right card. A padding 0 gives category 0, so
                // the next category still gets a header. Example: for [101,102,201,0,301,302], the
                // rows at indexes 2 and 4 both get headers.
                tempPreCate = (byte)(mShowDataList[i - 1] / 100);
                tempShowCate = (byte)(mShowDataList[i] / 100);
                //設定title是否要顯示
                if (tempShowCate == tempPreCate) { tempShowCate = 0; }
                //只有不一樣個(該head的內容都相同)重定義後來的位置.
                if (i != mNowFstIdxInData)
                {//設定後移位置
                    // Only rows after the top one step down. A row carrying a header sits a larger
                    // gap below the previous row.
                    if (tempShowCate == 0) { mTempPosY = mTempPosY - cGapNoTitle; }
                    else{mTempPosY = mTempPosY - cGapWithTitle;}
                }
                
            }
            //[0][1]
            ShowOneItemSet(tempSetIdx, tempShowCate, mTempPosY, true, new ushort[] { mShowDataList[i], mShowDataList[i + 1] });
            //idx換到下一個
            tempSetIdx++;
            // Wraps the ring slot the same way Update does.
            if (tempSetIdx >= MAX_OBJ_NUM) { tempSetIdx = 0; }
            //總數
            tempShowItemSetCount++;
            //已經顯示了指定個數的物件
            if (tempShowItemSetCount >= MAX_SHOW_NUM){ break; }            
        }       
    }
    //單一個物件顯示卡片內容
    private void ShowOneItemSet(int aIdx, byte showTitleCate, float posY, Boolean isSetY, params ushort[] buildIdAy)
    {
        //關掉和打開的可能性暫時不大.
        GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpItem, true);
        //設定列表位置問題
        if (isSetY) { 
            // ShowList, the only caller shown, always passes true.
            TransformUtil.SetLocalPositionY(mItemSetAy[aIdx].grpItem.transform, posY); 
        }
        //在相同組別中輪出不同建築
        for (int i = 0; i < buildIdAy.Length; ++i)
        {
            // IDs that ChkBuildID rejects, including the 0 padding, hide the card.
            if(GFunction.ChkBuildID(buildIdAy[i]))
            {
                //物件顯示
                GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].itemAy[i].oneItemObj, true);
                mItemSetAy[aIdx].itemAy[i].buildID = buildIdAy[i];
                // The texture is loaded by a coroutine, so it may appear a few frames after the
                // labels.
                CoroutineManager.StartCoroutineEx(GCardSys.SetTexture(mItemSetAy[aIdx].itemAy[i].imgBuff, GFunction.GetBuildBuffPicName(buildIdAy[i])));
                mItemSetAy[aIdx].itemAy[i].lblBuffName.text = GFunction.GetBuildBuffName(buildIdAy[i]);
                mItemSetAy[aIdx].itemAy[i].lblPrice.text = GFunction.GetBuildBuffSummPrice(buildIdAy[i]).ToString();
                mItemSetAy[aIdx].itemAy[i].lblBuffInfo.text = GFunction.GetBuildBuffEffInfo(buildIdAy[i]);
                // The in-use panel follows ChkBuildBuffIsSumm for this ID.
                GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].itemAy[i].panUsingObj, GFunction.ChkBuildBuffIsSumm(buildIdAy[i]));
                // The highlight follows the selected ID rather than the slot, so it stays on the
                // right card after the ring scrolls.
                GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].itemAy[i].imgSelObj, mNowSelBuildID == buildIdAy[i]);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].itemAy[i].oneItemObj, false);
            }
            
        }
        //設定打開的種類title
        if ( GFunction.ChkBuildGrpIdx(showTitleCate) && showTitleCate !=0)
        {
            // A header needs a non-zero category that ChkBuildGrpIdx accepts.
            GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpCateTitle, true);
            // The title is the group name looked up from the row's left card.
            mItemSetAy[aIdx].lblCateTitle.text = GFunction.GetBuildGrpName(buildIdAy[0],false);
        }
        else { GameObjectUtil.SetGobjActive(mItemSetAy[aIdx].grpCateTitle, false); }
    }
    //單一物件顯示卡片內容
    private void RefreshOneItem(int setIdx, int itemIdx)
    {
        // Uses the ID stored at draw time and updates only the parts that can change between
        // draws: in use, selected, and info. Name, price and texture are left as they are.
        ushort tempBuildID = mItemSetAy[setIdx].itemAy[itemIdx].buildID;
        //更新使用建築部分
        GameObjectUtil.SetGobjActive(mItemSetAy[setIdx].itemAy[itemIdx].panUsingObj, GFunction.ChkBuildBuffIsSumm(tempBuildID));
        // Redraws the selection highlight for this card.
        GameObjectUtil.SetGobjActive(mItemSetAy[setIdx].itemAy[itemIdx].imgSelObj, mNowSelBuildID == tempBuildID);
        // Redraws the info text.
        mItemSetAy[setIdx].itemAy[itemIdx].lblBuffInfo.text = GFunction.GetBuildBuffEffInfo(tempBuildID);
    }
    //顯示強化晶礦
    private void ShowRes()
    {
        // Fills the three resource labels.
        for(int i =0 ; i<3; ++i) {
           // Each label shows its resource count.
           mLblResAy[i].text = GData.mSelfGuildResAy[i].ToString();
            }
        // Shows the contribution points, which BtnSummBuffClick compares with the price.
        mLblSacPoint.text = GData.SacPoint.ToString();
    }
    //離開時，銷毀相關畫面
    private void DestroyRelatedUI()
    {
        // Removes the guild info screen, if one exists, when leaving straight to the main screen.
        if (MonoSingleton<UI026_GuildInfo>.IsExist){ MonoSingleton<UI026_GuildInfo>.DestroyInst(); }
    }

    //按鍵事件
    private void BtnCloseClick()
    {
        // Brings the guild info screen back before this screen is destroyed.
        MonoSingleton<UI026_GuildInfo>.Inst.Show(true);
        // Closes this screen.
        Close();
    }
    /// <summary>
    /// Goes to the main screen.
    /// </summary>
    private void BtnMainClick()
    {
        // Shows the main screen.
        MonoSingleton<UI001_Main>.Inst.Show(true);
        // Removes the guild info screen.
        DestroyRelatedUI();
        // Closes this screen.
        Close();
    }
    /// <summary>
    /// Runs when a card is clicked.
    /// </summary>
    private void BtnBuffClick(GameObject gObj)
    {
        //設定編號
        string[] tempAy = gObj.name.Split('_');
        // Holds the slot number parsed from the clicked object's name.
        int tempID = 0;
        // Names follow "Buff_n" with n = set*2 + card, so n/2 is the set and n%2 the card.
        // Example: Buff_7 is set 3, right card.
        if (int.TryParse(tempAy[1], out tempID))
        {
            // Keeps the old slot so its highlight can be cleared after the new selection is
            // stored.
            int tempIdx = mNoewSelItemID;
            // Stores the new slot.
            mNoewSelItemID = tempID;
            // The selected ID is read from the card drawn in that slot.
            mNowSelBuildID = mItemSetAy[mNoewSelItemID / 2].itemAy[mNoewSelItemID % 2].buildID;
            // Redraws the old slot so its highlight is removed.
            RefreshOneItem(tempIdx / 2, tempIdx % 2);
            // Redraws the new slot so its highlight is shown.
            RefreshOneItem(mNoewSelItemID / 2, mNoewSelItemID % 2);
        }
    }
    /// <summary>
    /// Runs when the buy button is clicked.
    /// </summary>
    private void BtnSummBuffClick()
    {
        // With an empty list there is nothing to buy.
        if (mShowDataList.Count > 0)
        {
            // The purchase uses the currently selected ID.
            ushort tempBuildID = mNowSelBuildID;
            // Holds the formatted warning text.
            string tempStr = string.Empty;
            //檢查資源是否夠
            if (GFunction.GetBuildBuffSummPrice(tempBuildID) <= GData.SacPoint)
            {
                //檢查是否相同增益效果的公會建築
                if (GFunction.ChkSameEffGuildBuff(tempBuildID))
                {
                    // The ID is handed to the message box together with SureGetBuff, so confirming
                    // sends that ID.
                    GFunction.ShowMessageBox(GFunction.GetCommStr(30482), SureGetBuff, tempBuildID, 0, 0);    //提示檢查是否相同增益效果的公會建築
                }
                //檢查現在裝得滿不滿
                else if (GFunction.ChkGuildBuffFull() != 0)
                {
                    // A non-zero result from ChkGuildBuffFull is a buff ID, and its name is
                    // formatted into the warning. A result of 0 means there is room.
                    tempStr = string.Format(GFunction.GetCommStr(30483), GFunction.GetBuildBuffName(GFunction.ChkGuildBuffFull()));
                    // Confirming this warning still sends the purchase.
                    GFunction.ShowMessageBox(tempStr, SureGetBuff, tempBuildID, 0, 0);
                }
                else
                {   //一切都沒問題，就請求
                    // No warning is needed, so the request goes out at once.
                    SureGetBuff(tempBuildID,0,0);
                }
            }
            else
            {
                // Shown when the price exceeds GData.SacPoint.
                GFunction.ShowMessageBox(30486);
            }
        }
    }
    /// <summary>
    /// Sends the purchase request for one buff ID.
    /// </summary>
    private void SureGetBuff(int buildID, int praV1, int praV2)
    {
        // The ID is pushed before SendMsg so it goes out as the payload of message 18/2.
        MonoSingleton<Com_Socket>.Inst.Push((ushort)buildID);
        // Sends message 18/2.
        MonoSingleton<Com_Socket>.Inst.SendMsg(18, 2);
        // Waits on the same code pair as the message sent.
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 2);
    }

    //主控
    protected override void OnLoadComplete()         //首先執行的程式.
    {
        // UI事件
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        // Wires the main screen button.
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");
        //購買增益
        AddBtnEvent(ResName + "/btnOK", "BtnSummBuffClick");
        // 清單與物件控制, 已取得
        //可捲動物件取得: 輸入pack後有取得
        string tempStr = string.Empty;
        // Button index across the ring, matching the "Buff_n" names that BtnBuffClick parses.
        int tempBtnIdx = 0;
        //設定6個物件進來.
        for (int i = 0; i < mItemSetAy.Length; ++i)
        {
            // The six sets are found by name, grpBuff0 to grpBuff5.
            tempStr = ResName + "/panItemList/grpBuff" + i;
            // Creates the set so its two card entries exist before the fields are filled.
            mItemSetAy[i] = new TItemSet(true);
            // Finds the row object.
            mItemSetAy[i].grpItem = GameObject.Find(tempStr);
            // Finds the category header object.
            mItemSetAy[i].grpCateTitle = GameObject.Find(tempStr + "/grpCateTitle");
            // Finds the header label.
            mItemSetAy[i].lblCateTitle = ComponentUtil.GetComponent<UILabel>(tempStr + "/grpCateTitle/lblCateTitle");
            //每一個物件有兩個buff
            for(int j=0; j <2 ; ++j){
                // Example: set 2, card 1 gives button index 5.
                tempBtnIdx = i*2+j;
                tempStr = ResName + "/panItemList/grpBuff" + i + "/Buff_" + tempBtnIdx;
                // Every card uses the same click handler, which tells cards apart by name.
                AddBtnEvent(tempStr, "BtnBuffClick");
                // Finds the card object.
                mItemSetAy[i].itemAy[j].oneItemObj = GameObject.Find(tempStr);
                // Finds the name label.
                mItemSetAy[i].itemAy[j].lblBuffName = ComponentUtil.GetComponent<UILabel>(tempStr+"/lblBuffName");
                // Finds the info label.
                mItemSetAy[i].itemAy[j].lblBuffInfo = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblBuffInfo");
                // Finds the price label.
                mItemSetAy[i].itemAy[j].lblPrice = ComponentUtil.GetComponent<UILabel>(tempStr + "/lblPrice");
                // Finds the buff image.
                mItemSetAy[i].itemAy[j].imgBuff = ComponentUtil.GetComponent<UITexture>(tempStr+"/imgBuff");
                // Finds the in-use panel.
                mItemSetAy[i].itemAy[j].panUsingObj = GameObject.Find(tempStr + "/panUsing");
                // Finds the selection highlight.
                mItemSetAy[i].itemAy[j].imgSelObj = GameObject.Find(tempStr + "/S1");
            }
            // Sets stay hidden until ShowList activates them.
            GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItem,false);
        }
        tempStr = ResName + "/panItemList";
        // Looks up the scroll list panel.
        mPanItemList = ComponentUtil.GetComponent<UIPanel>(tempStr);        //自製捲動清單
        // Looks up the draggable panel.
        mDragPanItemList = ComponentUtil.GetComponent<UIDraggablePanel>(tempStr);//自製捲動清單
        //一般資訊列表
        tempStr = ResName + "/grpInfo";
        // Labels lblNum1 to lblNum3 map to array slots 0 to 2.
        for (int i=1; i<=3; ++i)
        {
            // Fills one resource label slot.
            mLblResAy[i - 1] = ComponentUtil.GetComponent<UILabel>(tempStr + "/grpCrystal/lblNum" + i);     //公會基本資訊 - 目前公會金額
        }
        // Looks up the contribution point label.
        mLblSacPoint = ComponentUtil.GetComponent<UILabel>(tempStr+"/lblSacPoint");    //公會基本資訊 - 目前公會貢獻值
        //自製捲動清單初始化設定:
        cItemSetTop = mItemSetAy[0].grpItem.transform.localPosition.y;      //第一個摵捲軸設定.              
        // The gaps are measured from the scene layout, so the prefab must place set 1 one plain
        // row below set 0.
        cGapNoTitle = Mathf.Abs(mItemSetAy[1].grpItem.transform.localPosition.y - mItemSetAy[0].grpItem.transform.localPosition.y);    //第一個捲軸設定
        // The prefab must also place set 2 one titled row below set 1.
        cGapWithTitle = Mathf.Abs(mItemSetAy[2].grpItem.transform.localPosition.y - mItemSetAy[1].grpItem.transform.localPosition.y);    //第一個捲軸有標題的時候，後移
        //資料初始化
        GetShowData();
    }

    //每次開啟與關閉，需要變更的元件設定
    protected override void OnShow(Boolean isShow)
    {
        // Every opening starts from the top of the list.
        if (isShow) {
            // 本次資訊初始化
            mNowFstIdxInData = 0;         //現在最上方第一張圖是哪個.
            // Points at the first slot of the ring.
            mNowFstItemSetIdx = 0;        //指向現在最上方的第一個item.
            // 自製捲動清單，初始化數值.  第一個摵捲軸設定
            mTempPosY = cItemSetTop;
            //每次打開都跳到最上面.
            mDragPanItemList.ResetPosition();   //設定捲動清單 設到最上方.
            //目前捲動區域的初始化參照.
            mClipLastY = mPanItemList.clipRange.y;
            // The baseline is read after ResetPosition, so scrollPosY starts at 0.
            mClipY = mClipLastY;
            //更新資料
            ShowList();
            // Refreshes the resource labels.
            ShowRes();
        }
    }
    //打開的需求.
    public void OpenBuildBuff()
    {
        // Only asks the server. The screen is shown later by ReceiveBuildBuff.
        MonoSingleton<Com_Socket>.Inst.SendMsg(18, 3);
        // Waits on the same code pair as the request.
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 3);
    }
    //取得公會增益的資料做更新動作
    public void ReceiveBuildBuff()
    {
        // Shows this screen.
        Show(true);
        // Hides the guild info screen.
        MonoSingleton<UI026_GuildInfo>.Inst.Show(false);
    }
    //更新公會增益
    public void UpdateBuildBuff()
    {
        //所挑選的卡需要動態的更新資料 所以在UPDATE()裏面執行.
        for (int i = 0; i < mItemSetAy.Length; ++i)
        {
            // Each set has two cards.
            for (int j = 0; j < 2; ++j)
            {
                // Hidden sets and hidden cards are skipped.
                if (mItemSetAy[i].grpItem.activeSelf == true && mItemSetAy[i].itemAy[j].oneItemObj.activeSelf == true)
                {
                    //指標
                    RefreshOneItem(i, j);
                }
            }
        }
    }
    //資源更新
    public void UpdateRes()
    {
        // Redraws the resource labels.
        ShowRes();
    }
}
