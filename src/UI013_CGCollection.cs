/*
 * Shows an album of collected CG images for one character at a time, six to a page, with a
 * full-size view and a replay of the linked AVG scene for each collected entry. OnLoadComplete
 * wires the buttons, reads the collection bits into mCollect and calls SetChar. Selecting another
 * character calls SetChar again, which sizes the reused page list in SetPage, updates the arrows,
 * and has each CGPage fill its six slots. Slot and button objects are renamed to global CG
 * indices, and the click handlers parse those names back. Small textures load asynchronously, and
 * LoadingEff.LoadingEnd fires either when the texture matching mLastIdx arrives or when a page has
 * nothing to load.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI013_CGCollection : UISingleton<UI013_CGCollection>
{
    const int DISTANCE = 900;       //滑动距离
    private const float PICNUM = 6f;       //每页CG数
    /// <summary>
    /// Selected character index. It indexes the seven-entry button arrays and is the key into
    /// GData.mCGDataDic. OpenCharInfo and SelChar set it.
    /// </summary>
    private byte mCharSelIdx = 0;

    //page資訊
    private int mCurPageIdx = 0;
    /// <summary>
    /// Pages the current character needs. This can be lower than mPageList.Count, because pages
    /// built for an earlier character are kept and hidden.
    /// </summary>
    private int mCurMaxPageNum = 0;
    /// <summary>
    /// Written by CGPage.SetCG to the highest collected global CG index on that page, or -1 when
    /// the page has none. SetSmallCG ends loading when that index's texture arrives.
    /// </summary>
    private int mLastIdx = 0;

    //CG收集資訊
    private int[] mCollect = new int[120];

    //元件紀錄
    private Transform mContainer = null;                    //存放CG圖示的container
    /// <summary>
    /// Template cloned once per page by the CGPage constructor.
    /// </summary>
    private GameObject mAlbumModel = null;                  //CG page物件
    private UnityEngine.GameObject[] mSelLight = new UnityEngine.GameObject[7];         //角色按鈕選取燈
    private UnityEngine.GameObject[] mArrow = new UnityEngine.GameObject[2];            //左右箭頭
    private UIButton[] mBtn = new UIButton[7];              //角色button
    private UISlicedSprite[] mCharSp = new UISlicedSprite[7];      //角色背景圖
    private UITexture mBigCG = null;                        //CG大圖
    private UICenterOnChild mCenter = null;                 //UICenterOnChild(控制CG左右滑動)

    /// <summary>
    /// Pages created so far, shared by every character. The list grows as needed and never shrinks.
    /// </summary>
    private List<CGPage> mPageList = new List<CGPage>();

    private int CGNum {
        get { return GData.mCGDataDic[mCharSelIdx].CGNoAy.Length; }
    }

    private int TotalPageNum {
        get { return mPageList.Count; }
    }

    //set CG頁面資訊
    private void SetChar()
    {
        // SetPage must run first so that mPageList holds at least mCurMaxPageNum pages before they
        // are indexed below. SetArrow also reads the mCurMaxPageNum that SetPage sets.
        SetPage();

        SetArrow();

        for (int i = 0; i < mCurMaxPageNum; i++) {
            // Page i covers global indices i*6 to i*6+5, matching the names its constructor gave
            // the slots.
            mPageList[i].SetCG(i);
        }
        // With no CG there is no page whose SetCG ends the loading.
        if (mCurMaxPageNum == 0) {
            LoadingEff.LoadingEnd();
        }
    }

    //set大CG圖
    private void SetBigCG(byte btnidx)
    {
        // btnidx is a global CG index parsed from a slot name. Uncollected entries do nothing. The
        // big image is shown only inside the load callback, once the texture exists, and
        // CloseBigCG hides it again.
        if (btnidx >= CGNum) {
            return;
        }

        if (ChkHasCG(btnidx)) {
            RMS.Inst.LoadEx(GetCGName(btnidx), (obj) =>
            {
                mBigCG.mainTexture = obj as Texture;
                GameObjectUtil.SetGobjActive(mBigCG.gameObject, true);
            });
        }
    }

    //播放AVG
    private void PlayAVG(byte btnidx)
    {
        if (btnidx >= CGNum) {
            return;
        }

        if (ChkHasCG(btnidx)) {
            // Hands the selected character's NPC id and the entry's AVGNo to the AVG screen in
            // Memory mode, passing EUi.Collection, and then hides this screen.
            UI012_AvgMode.Inst.mTempNpcId = GFunction.GetCharacterNpcId(mCharSelIdx);
            UI012_AvgMode.Inst.SetAvgData(GData.mCGDataDic[mCharSelIdx].CGNoAy[btnidx].AVGNo, EAvgType.Memory, new int[] { mCharSelIdx });
            UI012_AvgMode.Inst.Play(EAvgUiMode.Avg, EUi.Collection);
            Show(false);
        }
    }

    //set小CG
    private void SetSmallCG(int pageidx, int texidx, byte cgidx)
    {
        // Captures the character at request time. If the user switches character before the load
        // finishes, the callback drops the texture so it cannot land on a page now showing another
        // character.
        byte charIdx = mCharSelIdx;
        RMS.Inst.LoadEx(GetCGName(cgidx), (obj) =>
        {
            if (charIdx != mCharSelIdx) {
                return;
            }
            mPageList[pageidx].SetCG(texidx, obj as Texture);

            //如果最後一個texture讀好了，loadingEnd
            if (cgidx == mLastIdx) {
                LoadingEff.LoadingEnd();
            }
        });
    }

    //更新CG收集資訊
    private void UpdateCollect()
    {
        // Called once in OnLoadComplete, so the album reflects the collection as it was when the
        // screen loaded.
        for(int i = 0; i < mCollect.Length; i++) {
            mCollect[i] = GFunction.GetBit_n(GData.mCGCollect,i);
        }
    }

    //判斷是否已經取得此CG
    private bool ChkHasCG(byte idx)
    {
        // idx is a position in the character's CG list, and GetCGIdx maps it to a collection slot.
        // For example, an entry with CGNo 5 is checked at mCollect[4]. The length test comes
        // first, so an out-of-range idx returns false instead of throwing.
        if (idx < GData.mCGDataDic[mCharSelIdx].CGNoAy.Length && mCollect[GetCGIdx(idx)] == 1) {
            return true;
        }
        else {
            return false;
        }
    }

    //取得CG名稱
    private string GetCGName(byte idx)
    {
        return "CG" + StringUtil.PadLeftZero(GetCGNo(idx), 4);
    }

    //得到CG編號
    private int GetCGNo(byte idx)
    {
        return GData.mCGDataDic[mCharSelIdx].CGNoAy[idx].CGNo;
    }

    //得到CG下標，方便對應collect中的編號
    private int GetCGIdx(byte idx)
    {
        // Converts a CG number to a collection index, so CGNo 1 maps to mCollect[0].
        return GData.mCGDataDic[mCharSelIdx].CGNoAy[idx].CGNo - 1;
    }

    //獲得CG文字敘述
    private string GetCGStr(byte idx)
    {
        // Out-of-range indices yield an empty description rather than an exception.
        if (idx < GData.mCGDataDic[mCharSelIdx].CGNoAy.Length) {
            return GFunction.GetCommStr(GData.mCGDataDic[mCharSelIdx].CGNoAy[idx].StrID);
        }
        else{
            return string.Empty;
        }
    }

    //設定page數
    private void SetPage()
    {
        // PICNUM is a float, so the division is not truncated. For example, 13 CGs give 13/6 =
        // 2.17, which rounds up to 3 pages, and 0 CGs give 0 pages.
        float tempNum = Mathf.Ceil((float)CGNum / PICNUM);
        mCurMaxPageNum = (int)tempNum;

        // Pages are never destroyed; when enough exist the extras are hidden and the view snaps
        // back to page 0, and otherwise the existing pages are shown and the missing ones created.
        if (TotalPageNum > 0 && TotalPageNum >= mCurMaxPageNum) {
            if (mCenter.centeredObject != mPageList[0].mInst.transform) {
                mCenter.ReCenter(mPageList[0].mInst.transform);
            }
            for (int i = TotalPageNum - 1; i >= mCurMaxPageNum; i--) {
                GameObjectUtil.SetGobjActive(mPageList[i].mInst, false);
            }
            for (int i = mCurMaxPageNum - 1; i >= 0; i--) {
                GameObjectUtil.SetGobjActive(mPageList[i].mInst, true);
            }
            return;
        }

        // Here more pages are needed than exist. Every existing page is shown, and new ones are
        // appended with their own index so their slot names continue the global numbering.
        for (int i = 0; i < TotalPageNum; i++) {
            GameObjectUtil.SetGobjActive(mPageList[i].mInst, true);
        }
        for (int i = TotalPageNum; i < mCurMaxPageNum; i++) {
            CGPage page = new CGPage(i);
            mPageList.Add(page);
        }
    }

    //滑動結束
    private void OnSlideFinish()
    {
        // Runs after a swipe settles. It finds which page is centered and updates mCurPageIdx and
        // the arrows only when the page actually changed.
        for (int i = 0; i < TotalPageNum; i++) {
            //if是指centeredObject是在page[i]
            if (mCenter.centeredObject == mPageList[i].mInst) {
                //相同page則不做事
                if (mCurPageIdx == i) {
                    return;
                }
                //不相同page改變page idx
                mCurPageIdx = i;
                //set左右箭頭圖
                SetArrow();
                return;
            }
        }
    }

    //改變箭頭圖
    private void SetArrow()
    {
        // Shows both arrows, then hides the left one on the first page and the right one on the
        // last page. A single page hides both. With 3 pages, page 1 keeps both arrows and page 2
        // loses the right arrow.
        for( int i = 0; i < mArrow.Length; i++) {
            UnityEngine.GameObject cGo = mArrow[i];
            GameObjectUtil.SetGobjActive(cGo, true);
        }

        if(mCurPageIdx == 0) {
            GameObjectUtil.SetGobjActive(mArrow[0], false);
            if(mCurMaxPageNum == 1) {
                GameObjectUtil.SetGobjActive(mArrow[1], false);
            }
        }
        else if (mCurPageIdx == mCurMaxPageNum - 1) {
            GameObjectUtil.SetGobjActive(mArrow[1], false);
        }
    }

    //關閉ui
    private void B_CloseUI()
    {
        // Returns to the profile of the selected character, using 1 when the index is 0. The
        // screen then destroys itself so the next open rebuilds it. UnloadUnusedAssets releases
        // the textures the album loaded.
        if(mCharSelIdx > 0) {
            UI013_CharInfo.Inst.OpenCharInfo(mCharSelIdx);
        }
        else {
            UI013_CharInfo.Inst.OpenCharInfo(1);
        }
        Show(false);
        UI013_CGCollection.DestroyInst();

        Resources.UnloadUnusedAssets();
    }

    //大廳
    private void B_Main()
    {
        // Tears down the other profile screens if they exist before showing the main screen and
        // destroying this one.
        if (UI013_LoveInfo.IsExist) {
            UI013_LoveInfo.DestroyInst();
        }
        if (UI013_CharInfo.IsExist) {
            UI013_CharInfo.DestroyInst();
        }
        UI001_Main.Inst.Show(true);
        Show(false);
        UI013_CGCollection.DestroyInst();
    }

    //角色選擇
    private void SelChar(UnityEngine.GameObject go)
    {
        byte idx;
        // Character buttons are named by their index, 0 to 6. Reselecting the current character is
        // ignored so nothing reloads. LoadingStart here is balanced by the LoadingEnd calls
        // reached from SetChar.
        if (byte.TryParse(go.name, out idx)) {
            if (mCharSelIdx == idx) {
                return;
            }
            LoadingEff.LoadingStart();

            //set燈
            GameObjectUtil.SetGobjActive(mSelLight[mCharSelIdx].gameObject, false);
            mCharSelIdx = idx;
            GameObjectUtil.SetGobjActive(mSelLight[mCharSelIdx].gameObject, true);

            SetChar();
        }
    }

    //CG選擇
    private void SelCG(UnityEngine.GameObject go)
    {
        byte idx = 0;
        // Slot objects carry their global CG index as their name. For example, page 1 slot 2 is
        // named "8".
        if (byte.TryParse(go.name, out idx)) {
            SetBigCG(idx);
        }
    }

    //播放AVG
    private void B_PlayAVG(UnityEngine.GameObject go)
    {
        byte idx = 0;
        // Play buttons are named "B" plus the global index. Splitting "B8" on 'B' gives "" and
        // "8", so t[1] holds the index.
        string[] t = go.name.Split('B');
        if (t.Length >= 2 && byte.TryParse(t[1], out idx)) {
            PlayAVG(idx);
        }
    }

    //關小CG
    private void CloseBigCG()
    {
        GameObjectUtil.SetGobjActive(mBigCG.gameObject, false);
    }

    protected override void OnLoadComplete()
    {
        mContainer = GameObject.Find(ResName + "/CGPanel").GetComponent<Transform>();
        mAlbumModel = GameObject.Find(ResName + "/AlbumModel");

        mCenter = ComponentUtil.GetComponent<UICenterOnChild>(ResName + "/CGPanel");
        // Hooked so that the arrows and mCurPageIdx follow swipes.
        mCenter.onFinished = OnSlideFinish;

        mArrow[0] = GameObject.Find(ResName + "/LeftBtn");
        mArrow[1] = GameObject.Find(ResName + "/RightBtn");
       
        // Every one of the seven character buttons routes to SelChar, which reads the index back
        // from the button name.
        for (int i = 0; i < 7; i++) {
            GameObject btn = GameObject.Find(ResName + "/CharBtn/" + i);
           
            AddBtnEvent(btn, "SelChar");

            mBtn[i] = btn.GetComponent<UIButton>();
            mSelLight[i] = GameObjectUtil.FindChildGameObjectByName(btn, "S0");
            // All lights start off, and the selected one is lit after this loop.
            GameObjectUtil.SetGobjActive(mSelLight[i].gameObject, false);
            mCharSp[i] = GameObjectUtil.FindChildGameObjectByName(btn, "Background").GetComponent<UISlicedSprite>();
        }

        AddBtnEvent(ResName + "/CloseBtn", "B_CloseUI");
        AddBtnEvent(ResName + "/BigCG", "CloseBigCG");
        AddBtnEvent(ResName + "/Bmain", "B_Main");

        mBigCG = ComponentUtil.GetComponent<UITexture>(ResName + "/BigCG");
        GameObjectUtil.SetGobjActive(mBigCG.gameObject, false);

        // Must precede SetChar, because ChkHasCG reads mCollect while the pages fill.
        UpdateCollect();

        // Buttons 1 to 6 whose relation value is 0 get a different background and are disabled.
        // Button 0 is never locked here.
        for(int i = 1; i <= 6; i++) {
            if(GFunction.GetCharRelation((byte)i, false) == 0) {
                mCharSp[i].spriteName = "C1UI_234";
                mBtn[i].isEnabled = false;
            }
        }

        // mCharSelIdx holds whatever OpenCharInfo stored before Show.
        GameObjectUtil.SetGobjActive(mSelLight[mCharSelIdx], true);
        //set鎖定緩衝
        LoadingEff.LoadingStart();

        SetChar();
    }


	protected override void OnShow(bool show)
	{
	
	}

    public void OpenCharInfo(byte idx)
    {
        // Stored before Show so the index is already in place when the album is built.
        mCharSelIdx = idx;
        Show(true);
    }

    /// <summary>
    /// CG圖集
    /// 每頁有6張小CG
    /// </summary>
    public class CGPage
    {
        /// <summary>
        /// Slots per page. It must equal PICNUM, since page counts and slot names both assume six.
        /// </summary>
        private const int CGNUM = 6;

        public GameObject mInst;

        private GameObject[] mText = new GameObject[CGNUM];      //名稱
        private GameObject[] mDefault = new GameObject[CGNUM];   //預設黑圖
        private GameObject[] mBtn = new GameObject[CGNUM];      //播放AVG按鈕
        private UILabel[] mLbl = new UILabel[CGNUM];            //名稱rabel
        private UITexture[] mSmallCG = new UITexture[CGNUM];       //小CG

        /// <summary>
        /// Clones the template under the container, offset idx*960 on x so that pages sit side by
        /// side for UICenterOnChild. Each slot and play button is renamed to its global index
        /// idx*6+i; for example, page 2 slot 3 becomes "15" and "B15". The handlers parse these
        /// names. Slots and buttons stay hidden until SetCG runs.
        /// </summary>
        public CGPage(int idx)
        {
            mInst = Object.Instantiate(UI013_CGCollection.Inst.mAlbumModel) as GameObject;
            mInst.transform.parent = UI013_CGCollection.Inst.mContainer;
            mInst.transform.localScale = Vector3.one;
            mInst.transform.localPosition = new Vector3(0, 0, 0);
            TransformUtil.SetLocalPositionX(mInst.transform, idx * 960);

            mInst.name = idx.ToString();

            for (int i = 0; i < CGNUM; i++) {
                mDefault[i] = GameObjectUtil.FindChildGameObjectByName(mInst, "Default" + i);

                mBtn[i] = GameObjectUtil.FindChildGameObjectByName(mInst, "B" + i);
                mBtn[i].name = "B" + (idx * CGNUM + i);
                GameObjectUtil.SetGobjActive(mBtn[i], false);
                UI013_CGCollection.Inst.AddBtnEvent(mBtn[i], "B_PlayAVG");

                mText[i] = GameObjectUtil.FindChildGameObjectByName(mInst, "Text" + i);
                mLbl[i] = GameObjectUtil.FindChildGameObjectByName(mText[i], "Label").GetComponent<UILabel>();

                mSmallCG[i] = GameObjectUtil.FindChildGameObjectByName(mInst, "" + i).GetComponent<UITexture>();
                UI013_CGCollection.Inst.AddBtnEvent(mSmallCG[i].gameObject, "SelCG");
                mSmallCG[i].gameObject.name = (idx * CGNUM + i).ToString();
                GameObjectUtil.SetGobjActive(mSmallCG[i].gameObject, false);
            }
        }

        public void SetCG(int pidx)
        {
            // The first pass records the highest collected global index on this page, because
            // later slots overwrite earlier ones. For example, page 1 with entries 7 and 9
            // collected gives mLastIdx 9, and a page with none gives -1.
            UI013_CGCollection.Inst.mLastIdx = -1;
            //設定最後的idx，方便檢查最後一個CG是否讀好
            for (int i = 0; i < CGNUM; i++) {
                byte idx;
                if (byte.TryParse(mSmallCG[i].gameObject.name, out idx) && UI013_CGCollection.Inst.ChkHasCG(idx)) {
                    UI013_CGCollection.Inst.mLastIdx = idx;
                }
            }

            for (int i = 0; i < CGNUM; i++) {
                //大於等於CG數，關閉圖片、文字區塊
                if ((pidx * CGNUM + i) >= UI013_CGCollection.Inst.CGNum) {
                    GameObjectUtil.SetGobjActive(mText[i], false);
                    GameObjectUtil.SetGobjActive(mBtn[i], false);
                    GameObjectUtil.SetGobjActive(mDefault[i], false);
                    GameObjectUtil.SetGobjActive(mSmallCG[i].gameObject, false);
                    //如果是最後一個且沒有下一個CG，讀取結束
                    if (i == CGNUM - 1 && UI013_CGCollection.Inst.mLastIdx < 0) {
                        LoadingEff.LoadingEnd();
                    }
                }
                else {
                    GameObjectUtil.SetGobjActive(mText[i], true);
                    byte idx = 0;
                    if (byte.TryParse(mSmallCG[i].gameObject.name, out idx)) {
                        // The label number is one-based, so global index 8 shows "#9".
                        mLbl[i].text = "#" + (idx + 1);
                    }

                    //如果已收集到CG
                    if (UI013_CGCollection.Inst.ChkHasCG(idx)) {
                        // The texture loads asynchronously. The placeholder stays until SetCG(int,
                        // Texture) swaps it out.
                        UI013_CGCollection.Inst.SetSmallCG(pidx, i, idx);
                        mLbl[i].text = mLbl[i].text + "  " + UI013_CGCollection.Inst.GetCGStr(idx);
                        GameObjectUtil.SetGobjActive(mBtn[i], true);
                    }
                    //如果還沒收集到CG, set defalt圖
                    else {
                        GameObjectUtil.SetGobjActive(mDefault[i], true);
                        GameObjectUtil.SetGobjActive(mBtn[i], false);
                        GameObjectUtil.SetGobjActive(mSmallCG[i].gameObject, false);
                        //如果是最後一個且沒有下一個CG，讀取結束
                        if (i == CGNUM - 1 && UI013_CGCollection.Inst.mLastIdx < 0) {
                            LoadingEff.LoadingEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// idx here is a slot position on this page, 0 to 5, not a global CG index.
        /// </summary>
        public void SetCG(int idx, Texture t)
        {
            GameObjectUtil.SetGobjActive(mSmallCG[idx].gameObject, true);
            mSmallCG[idx].mainTexture = t;
            GameObjectUtil.SetGobjActive(mDefault[idx], false);
        }
    }
}
