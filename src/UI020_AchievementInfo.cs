/*
 * Shows one achievement category as a scrolling list with a detail panel for the selected entry,
 * and sends the reward claim to the server. OpenAchInfo snapshots the category into mShowDataList
 * and shows the screen; OnShow then resets the scroll state and draws the title, rows and detail.
 * The list is virtualized: nine row objects are recycled as a ring, and at most seven of them are
 * filled from the data. Update shifts that window by one entry whenever the panel's clip offset
 * moves a full row past a baseline. Row clicks move the selection and refill the detail panel,
 * whose finish button is enabled only for achievements that are done and not yet claimed.
 */
using UnityEngine;

public class UI020_AchievementInfo : UISingleton<UI020_AchievementInfo> {
    /// <summary>
    /// Row objects in the ring. This is more than MAX_SHOW_NUM, so spare rows exist beyond the
    /// visible window when it shifts.
    /// </summary>
    private const int MAX_OBJ_NUM = 9;
    private const int MAX_SHOW_NUM = 7;

    private struct TOneItem {
        public GameObject grpItemObj;
        public UISprite imgDone;
        public UISprite imgSel;
        public UILabel lblName;

        public GameObject grpBar;
        public UILabel lblNow;
        public UILabel lblTarget;
        public UIFilledSprite imgBar;

        /// <summary>
        /// Index into mShowDataList that this row last displayed, or -1 before any. BtnItemClick
        /// reads it to turn a row click into a selection.
        /// </summary>
        public int dataIdx;

        public TOneItem(bool boolFlag) {
            grpItemObj = null;
            imgDone = null;
            imgSel = null;
            lblName = null;

            grpBar = null;
            lblNow = null;
            lblTarget = null;
            imgBar = null;

            dataIdx = -1;
        }
    }

    /// <summary>
    /// Snapshot of one achievement, taken in SetShowData. Name and progress numbers stay as
    /// captured until SetShowData runs again.
    /// </summary>
    private struct TShowData {
        public ushort achId;
        public string achName;
        public uint nowNum;
        public uint targetNum;
        public bool isShowBar;

        public TShowData(bool boolFlag) {
            achId = 0;
            achName = string.Empty;
            nowNum = 0;
            targetNum = 0;
            isShowBar = false;
        }
    }

    private struct TInfoSet {
        public UIButton btnFinish;
        public UILabel lblName;
        public UILabel lblInfo;

        /// <summary>
        /// Three reward slots, matching the reward_0 to reward_2 objects bound in OnLoadComplete.
        /// </summary>
        public GameObject[] rewardObj;

        public TInfoSet(bool boolFlag) {
            btnFinish = null;
            lblName = null;
            lblInfo = null;

            rewardObj = new GameObject[3];
        }
    }

    /// <summary>
    /// Y of row 0 and the spacing between rows, both measured from the scene layout in
    /// OnLoadComplete.
    /// </summary>
    private float cItemSetTop = 0.0f;
    private float cGap = 0.0f;
    private UILabel mLblAchCate = null;
    private UIPanel mPanItemList = null;
    private UIDraggablePanel mDragPanItemList = null;

    private TOneItem[] mItemSetAy = new TOneItem[MAX_OBJ_NUM];
    private TInfoSet mInfoSet;

    private BetterList<TShowData> mShowDataList = null;

    private int mNowAchCate;
    private int mNowSelDataIdx = 0;
    private ushort mNowSelAchId = 0;

    private int mLastClickItemSet = 0;
    /// <summary>
    /// Data index shown in the top row and the ring slot that holds it. Update advances both
    /// together, and each wraps only the slot index.
    /// </summary>
    private int mNowFstIdxInData = 0;
    private int mNowFstItemSetIdx = 0;
    /// <summary>
    /// Y position at which ShowList places the top row.
    /// </summary>
    private float mTempPosY = 0.0f;
    /// <summary>
    /// Clip y from the previous frame, used to tell scroll direction, and the baseline clip y at
    /// which the current window was set.
    /// </summary>
    private float mClipLastY = 0.0f;
    private float mClipY = 0.0f;

    void Update() {
        if (mPanItemList != null) {
            int gap = -(int)cGap;

            // Clip movement since the baseline. With cGap 100, gap is -100, so a drop to 100 below
            // the baseline advances one entry.
            float nowClipYDropInt = mPanItemList.clipRange.y - mClipY;
            if (mPanItemList.clipRange.y < mClipLastY) {
                if (nowClipYDropInt <= gap) {
                    // Advances only while entries remain past the seven shown. With 10 entries the
                    // first index can reach 3, showing entries 3 to 9.
                    if (mNowFstIdxInData + MAX_SHOW_NUM < mShowDataList.Count) {
                        mNowFstIdxInData++;
                        mNowFstItemSetIdx++;
                        if (mNowFstItemSetIdx >= MAX_OBJ_NUM) {
                            mNowFstItemSetIdx = 0;
                        }
                        // The new top slot was already placed one row below the old top, so its
                        // current y becomes the new top position.
                        mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItemObj.transform.localPosition.y;

                        ShowList();
                        // Lowers the baseline by one row, so the next shift needs another full row
                        // of movement. Only one shift happens per frame.
                        mClipY += gap;
                    }
                }
            } else if (mPanItemList.clipRange.y > mClipLastY) {
                // Moving back shifts as soon as the top row's upper edge comes into view, since
                // ShowList fills only downward from the top row.
                if (nowClipYDropInt >= 0) {
                    if (mNowFstIdxInData > 0) {
                        // The new top goes one row above the current top row.
                        mTempPosY = mItemSetAy[mNowFstItemSetIdx].grpItemObj.transform.localPosition.y;
                        mTempPosY += cGap;
                        mNowFstIdxInData--;
                        mNowFstItemSetIdx--;
                        if (mNowFstItemSetIdx < 0) {
                            mNowFstItemSetIdx = MAX_OBJ_NUM - 1;
                        }

                        ShowList();
                        // gap is negative, so this raises the baseline by one row.
                        mClipY -= gap;
                    }
                }
            }
            // Updated every frame, so only this frame's direction of movement decides which branch
            // runs.
            mClipLastY = mPanItemList.clipRange.y;
        }
    }

    /// <summary>
    /// Rebuilds the snapshot for mNowAchCate, reusing the list object. An invalid category leaves
    /// the list empty, and the detail panel then shows the cleared state.
    /// </summary>
    void SetShowData() {
        if (mShowDataList == null) {
            mShowDataList = new BetterList<TShowData>();
        } else {
            mShowDataList.Clear();
        }

        if (GAchMgr.ChkAchCate(mNowAchCate) == false) {
            return;
        }

        TShowData showData;

        for (int i = 0; i < GData.mAchIdCateListAy[mNowAchCate].Count; i++) {
            showData = new TShowData(true);
            showData.achId = GData.mAchIdCateListAy[mNowAchCate][i];
            showData.achName = GAchMgr.GetAchName(showData.achId);
            showData.nowNum = GAchMgr.GetAchNowNum(showData.achId);
            showData.targetNum = GAchMgr.GetAchTargetNum(showData.achId);
            showData.isShowBar = GAchMgr.ChkAchIsShowBar(showData.achId);

            mShowDataList.Add(showData);
        }
    }

    void ShowList() {
        // OpenAchInfo fills data before Show(true), so this skip only delays drawing until OnShow
        // calls ShowList.
        if (Visible == false) {
            return;
        }

        int showNum = 0;

        int itemIdx = mNowFstItemSetIdx;
        float nowPosY = mTempPosY;
        // Fills up to seven entries downward from the top. The slot index wraps, so a top slot of
        // 7 uses slots 7, 8, 0, 1, 2, 3, 4. Slots not reached keep their previous content and are
        // not hidden here.
        for (int dataIndx = mNowFstIdxInData; dataIndx < mShowDataList.Count; dataIndx++) {
            ShowOneItem(itemIdx, dataIndx, nowPosY);

            nowPosY -= cGap;

            itemIdx++;
            if (itemIdx >= MAX_OBJ_NUM) {
                itemIdx = 0;
            }

            showNum++;
            if (showNum >= MAX_SHOW_NUM) {
                break;
            }
        }
    }

    void ShowOneItem(int itemIdx, int dataIdx, float posY) {
        if (mShowDataList.Count <= 0) {
            return;
        }

        // An out-of-range data index hides the row, which is how the tail past the last entry gets
        // hidden.
        if (dataIdx >= 0 && mShowDataList.Count > dataIdx) {
            uint nNowNum = mShowDataList[dataIdx].nowNum;
            uint nTatgetNum = mShowDataList[dataIdx].targetNum;
            ushort achIdTemp = mShowDataList[dataIdx].achId;

            GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].grpItemObj, true);

            // A posY of exactly 0 leaves the row where it is.
            if (posY != 0.0f) {
                TransformUtil.SetLocalPositionY(mItemSetAy[itemIdx].grpItemObj.transform, posY);
            }

            mItemSetAy[itemIdx].lblName.text = mShowDataList[dataIdx].achName;

            if (mShowDataList[dataIdx].isShowBar == true) {
                GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].grpBar, true);

                mItemSetAy[itemIdx].lblNow.text = nNowNum.ToString();
                mItemSetAy[itemIdx].lblTarget.text = nTatgetNum.ToString();
                // Fill is the progress ratio capped at 1. For example, 3 of 5 gives 0.6, and 7 of
                // 5 gives 1.
                mItemSetAy[itemIdx].imgBar.fillAmount = UnityEngine.Mathf.Min(1.0f, nNowNum / (float)nTatgetNum);
            } else {
                GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].grpBar, false);
            }

            // Selection is matched by data index, so the highlight follows the selected entry to
            // whichever slot redraws it.
            if (dataIdx == mNowSelDataIdx) {
                GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].imgSel.gameObject, true);
            } else {
                GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].imgSel.gameObject, false);
            }

            // Done mark is queried live from GAchMgr, unlike the snapshot numbers above.
            if (GAchMgr.ChkAchClear(achIdTemp) == true) {
                GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].imgDone.gameObject, true);
            } else {
                GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].imgDone.gameObject, false);
            }

            mItemSetAy[itemIdx].dataIdx = dataIdx;
        } else {
            GameObjectUtil.SetGobjActive(mItemSetAy[itemIdx].grpItemObj, false);
        }
    }

    void ResetForm() {
        // Resets the drag panel before reading clipRange, so both baselines match the reset scroll
        // position.
        mDragPanItemList.ResetPosition();

        mNowSelDataIdx = 0;
        mLastClickItemSet = 0;
        mNowFstIdxInData = 0;
        mNowFstItemSetIdx = 0;
        mTempPosY = cItemSetTop;
        mClipLastY = mPanItemList.clipRange.y;
        mClipY = mClipLastY;

        // Hides all nine rows so ShowList activates only those that have data.
        ClearList();
    }

    void ShowTitle() {
        int strId = 0;
        // Category 0 uses string 30133. Categories 1 to 5 use 30137 plus the category, so category
        // 2 gives 30139. Any other value passes 0.
        switch (mNowAchCate) {
            case 0:
            strId = 30133;
            break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            strId = 30137 + mNowAchCate;
            break;
        }

        mLblAchCate.text = GFunction.GetCommStr(strId);
    }

    void ShowInfo() {
        if (GAchMgr.ChkAchCate(mNowAchCate) == true) {
            if (mNowSelDataIdx >= 0 && mNowSelDataIdx < mShowDataList.Count) {
                // Stored here for BtnRewardClick, which works from the last achievement shown in
                // the panel.
                mNowSelAchId = mShowDataList[mNowSelDataIdx].achId;

                if (GAchMgr.ChkAchId(mNowSelAchId) == true) {
                    mInfoSet.lblName.text = GAchMgr.GetAchName(mNowSelAchId);
                    mInfoSet.lblInfo.text = GAchMgr.GetAchTips(mNowSelAchId);

                    // Finish is enabled only when the achievement is done and its reward not yet
                    // claimed.
                    if (GAchMgr.ChkAchDone(mNowSelAchId) == true && GAchMgr.ChkAchClear(mNowSelAchId) == false) {
                        mInfoSet.btnFinish.isEnabled = true;
                    } else {
                        mInfoSet.btnFinish.isEnabled = false;
                    }

                    ShowReward(mNowSelAchId);

                    return;
                }
            }
        }

        ClearInfo();
    }

    void ShowReward(ushort achId) {
        if (GAchMgr.ChkAchId(achId) == true) {
            // An achId of 0 in the returned data is treated as not found.
            TAchData achData = GAchMgr.GetAchData(achId);
            if (achData.achId != 0) {
                // Reads reward entries 0 to 2, so each reward array needs at least three entries.
                // Kind 0 renders an empty slot.
                for (int i = 0; i < mInfoSet.rewardObj.Length; i++) {
                    if (achData.achFinRewardAy[i].rewardKind != 0) {
                        GFunction.SetReward(mInfoSet.rewardObj[i], achData.achFinRewardAy[i].rewardKind, achData.achFinRewardAy[i].rewardPraAy[0], achData.achFinRewardAy[i].rewardPraAy[1]);
                    } else {
                        GFunction.SetReward(mInfoSet.rewardObj[i], 0, 0, 0);
                    }
                }
                return;
            }
        }

        ClearReward();
    }

    void ClearInfo() {
        // Shows placeholder string 30165 when there is no valid selection.
        mInfoSet.lblInfo.text = GFunction.GetCommStr(30165);
        mInfoSet.lblName.text = string.Empty;

        ClearReward();
    }

    void ClearReward() {
        for (int i = 0; i < 3; i++) {
            GFunction.SetReward(mInfoSet.rewardObj[i], 0, 0, 0);
        }

        // Every path through ClearInfo or ClearReward also disables the finish button.
        mInfoSet.btnFinish.isEnabled = false;
    }

    void ClearList() {
        for (int i = 0; i < mItemSetAy.Length; i++) {
            GameObjectUtil.SetGobjActive(mItemSetAy[i].grpItemObj, false);
        }
    }

    /// <summary>
    /// Counts rewards of kinds 3 and 4, the kinds BtnRewardClick opens in the card info view, and
    /// asks the bag for that many free slots. For example, two such rewards require space for 2.
    /// With none, or with unknown data, it returns true without asking.
    /// </summary>
    bool ChkCanGetReward(ushort achId) {
        TAchData achData = GAchMgr.GetAchData(achId);
        int useCardSlot = 0;

        if (achData.achId != 0) {
            for (int i = 0; i < achData.achFinRewardAy.Length; i++) {
                if (achData.achFinRewardAy[i].rewardKind != 0) {
                    if (achData.achFinRewardAy[i].rewardKind == 3 || achData.achFinRewardAy[i].rewardKind == 4) {
                        useCardSlot++;
                    }
                }
            }
        }

        if (useCardSlot == 0) {
            return true;
        } else {
            return GFunction.ChkBagHasSpace(useCardSlot);
        }
    }
    #region Btn & Event Callback

    void BtnCloseClick() {
        Show(false);
        // Hides this view without destroying it, so reopening reuses the bound objects. The
        // overview's OnShow refreshes its counts.
        MonoSingleton<UI020_Achievement>.Inst.Show(true);
    }
    void BtnMainClick() {
        Show(false);

        if (MonoSingleton<UI020_Achievement>.IsExist) {
            MonoSingleton<UI020_Achievement>.DestroyInst();
        }

        MonoSingleton<UI001_Main>.Inst.Show(true);

        // Destroys this instance last, after the overview is gone and the main screen is shown.
        MonoSingleton<UI020_AchievementInfo>.DestroyInst();
    }

    void BtnItemClick(GameObject gObj) {
        // Row buttons are named btnItem_N, and N is the ring slot. For example, btnItem_4 selects
        // whatever slot 4 is showing.
        string[] idxStr = gObj.name.Split('_');
        int item;

        if (int.TryParse(idxStr[1], out item) == true) {
            // Clicking the already selected entry does nothing.
            if (mNowSelDataIdx != mItemSetAy[item].dataIdx) {
                GameObjectUtil.SetGobjActive(mItemSetAy[mLastClickItemSet].imgSel.gameObject, false);
                GameObjectUtil.SetGobjActive(mItemSetAy[item].imgSel.gameObject, true);

                mNowSelDataIdx = mItemSetAy[item].dataIdx;
                mLastClickItemSet = item;

                ShowInfo();
            }
        }
    }

    void BtnRewardClick(GameObject gObj) {
        string[] idxStr = gObj.name.Split('_');
        int item;

        // Reward objects are named reward_N, and N indexes achFinRewardAy. Kind 4 passes one
        // parameter to the card info view, kind 3 passes two, and other kinds do nothing.
        if (int.TryParse(idxStr[1], out item) == true) {
            if (GAchMgr.ChkAchId(mNowSelAchId) == true) {
                TAchData achData = GAchMgr.GetAchData(mNowSelAchId);
                if (achData.achId != 0) {
                    if (GFunction.ChkIdxInAyRange<TRewardData>(item, achData.achFinRewardAy) == true) {
                        if (achData.achFinRewardAy[item].rewardKind == 4) {
                            MonoSingleton<UI002_CardInfo>.Inst.SetData((ushort)achData.achFinRewardAy[item].rewardPraAy[0]);
                        } else if (achData.achFinRewardAy[item].rewardKind == 3) {
                            MonoSingleton<UI002_CardInfo>.Inst.SetData((ushort)achData.achFinRewardAy[item].rewardPraAy[0], (ushort)achData.achFinRewardAy[item].rewardPraAy[1]);
                        }
                    }
                }
            }
        }
    }

    void BtnFinishClick() {
        if (GAchMgr.ChkAchCate(mNowAchCate) == true) {
            // Repeats the validity checks from ShowInfo because the data may have changed since
            // the button was enabled. A lack of bag space returns silently.
            if (mNowSelDataIdx >= 0 && mNowSelDataIdx < mShowDataList.Count) {
                ushort idTemp = mShowDataList[mNowSelDataIdx].achId;
                if (GAchMgr.ChkAchId(idTemp) == true) {
                    if (ChkCanGetReward(idTemp) == false) {
                        return;
                    }

                    if (GAchMgr.ChkAchDone(idTemp) == true && GAchMgr.ChkAchClear(idTemp) == false) {
                        // Pushes the achievement id as the payload before sending the command,
                        // then waits for the server reply. No local state changes here.
                        MonoSingleton<Com_Socket>.Inst.Push<ushort>(idTemp);
                        MonoSingleton<Com_Socket>.Inst.SendMsg((int)Cmd.SCREEN_CODE, (int)ScreenCmd.GET_ACH_REWARD);
                        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((int)Cmd.SCREEN_CODE, (int)ScreenCmd.GET_ACH_REWARD);
                    }
                }
            }
        }
    }

    #endregion
    protected override void OnLoadComplete() {
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");

        mLblAchCate = ComponentUtil.GetComponent<UILabel>(ResName + "/lblAchCate");

        string path = string.Empty;

        // The _N suffixes on row and button names are what BtnItemClick parses, so the names must
        // match the ring slot.
        for (int i = 0; i < MAX_OBJ_NUM; ++i) {
            mItemSetAy[i] = new TOneItem(true);

            path = ResName + "/panItemList/grpItem_" + i.ToString();
            mItemSetAy[i].grpItemObj = GameObject.Find(path);

            path = path + "/btnItem_" + i.ToString();
            AddBtnEvent(path, "BtnItemClick");
            mItemSetAy[i].imgDone = ComponentUtil.GetComponent<UISprite>(path + "/imgDone");
            mItemSetAy[i].imgSel = ComponentUtil.GetComponent<UISprite>(path + "/imgSel");
            mItemSetAy[i].lblName = ComponentUtil.GetComponent<UILabel>(path + "/lblName");

            mItemSetAy[i].grpBar = GameObject.Find(path + "/grpBar");
            mItemSetAy[i].imgBar = ComponentUtil.GetComponent<UIFilledSprite>(path + "/grpBar/imgBar");
            mItemSetAy[i].lblNow = ComponentUtil.GetComponent<UILabel>(path + "/grpBar/grpLabel/lblNow");
            mItemSetAy[i].lblTarget = ComponentUtil.GetComponent<UILabel>(path + "/grpBar/grpLabel/lblTarget");
        }

        path = ResName + "/grpInfo";
        AddBtnEvent(path + "/btnFinish", "BtnFinishClick");
        mInfoSet = new TInfoSet(true);
        mInfoSet.btnFinish = ComponentUtil.GetComponent<UIButton>(path + "/btnFinish");
        mInfoSet.lblInfo = ComponentUtil.GetComponent<UILabel>(path + "/lblAchInfo");
        mInfoSet.lblName = ComponentUtil.GetComponent<UILabel>(path + "/lblAchName");
        for (int i = 0; i < 3; i++) {
            path = ResName + "/grpInfo/reward_" + i.ToString();
            mInfoSet.rewardObj[i] = GameObject.Find(path);
            AddBtnEvent(mInfoSet.rewardObj[i], "BtnRewardClick");
        }

        // Measured from slots 0 and 1 as laid out in the scene. For example, y values 200 and 100
        // give a top of 200 and a gap of 100.
        cItemSetTop = mItemSetAy[0].grpItemObj.transform.localPosition.y;
        cGap = UnityEngine.Mathf.Abs(mItemSetAy[1].grpItemObj.transform.localPosition.y - mItemSetAy[0].grpItemObj.transform.localPosition.y);

        path = ResName + "/panItemList";
        mPanItemList = ComponentUtil.GetComponent<UIPanel>(path);
        mDragPanItemList = ComponentUtil.GetComponent<UIDraggablePanel>(path);
    }

    protected override void OnShow(bool isShow) {
        if (isShow == true) {
            // ResetForm must run before ShowList because it sets the top index, slot and position
            // that ShowList draws from.
            ResetForm();
            ShowTitle();
            ShowList();
            ShowInfo();
        } else {
            // Hiding this view also closes and destroys any open card info popup.
            if (MonoSingleton<UI002_CardInfo>.IsExist) {
                MonoSingleton<UI002_CardInfo>.Inst.Show(false);
                MonoSingleton<UI002_CardInfo>.DestroyInst();
            }
        }
    }

    public void OpenAchInfo(int achCate) {
        if (GAchMgr.ChkAchCate(achCate) == true) {
            mNowAchCate = achCate;

            // Category 0's entries come from the clearable-achievement list, so that list is
            // reloaded before the snapshot is taken.
            if (mNowAchCate == 0) {
                GData.LoadCanClearAchIdList();
            }

            SetShowData();

            // The snapshot must exist before Show(true), because OnShow draws from it. An invalid
            // category leaves both screens unchanged.
            Show(true);

            MonoSingleton<UI020_Achievement>.Inst.Show(false);
        }
    }

    /// <summary>
    /// Redraws rows and the detail panel from the existing snapshot without calling SetShowData, so
    /// progress numbers stay as captured. Done marks and the finish button are queried again.
    /// </summary>
    public void UpdateList(){
        ShowList();
        ShowInfo();
    }
}
