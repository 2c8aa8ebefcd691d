/*
 * A scrolling picker that shows numbers or strings in a draggable NGUI panel. It uses a fixed pool
 * of ten row objects and lays out eight of them at a time. The public Show*Picker methods store
 * the output label and an optional callback, build mShowDataList and call Show, and OnShow resets
 * the scroll state and lays out the rows. Update watches the panel's clip position and moves the
 * first row by one step, in both the pool and the data, so the list scrolls without end. Tapping
 * the centred row writes its text to the output label, reports the choice and closes the picker.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI001_Combobox : UISingleton<UI001_Combobox>
{
    #region Private

    #region Const

    private const int MAX_OBJ_NUM = 10;     // 物件总数
    private const int MAX_SHOW_NUM = 8;     // 画面显示物件数
    #endregion

    #region Variable 

    #region 一般变量
    /// <summary>
    /// One pooled row: its object, its label, and the index in the caller's input array of the
    /// value it currently shows.
    /// </summary>
    private struct TOneItem
    {
        public GameObject oneItem;
        public UILabel lblItemVal;
        public int itemIdx;

        public TOneItem(bool boolFlag)
        {
            oneItem = null;
            lblItemVal = null;
            itemIdx = 0;
        }
    }

    private struct TShowData
    {
        public string showStr;
        public int itemIdx;
    
        public TShowData(bool boolFlag)
        {
            showStr = string.Empty;
            itemIdx = 0;
        }
    }

    private TOneItem[] mItemAy = new TOneItem[MAX_OBJ_NUM];
    /// <summary>
    /// Short inputs are repeated until there are at least eight entries, so the same input element
    /// can appear several times.
    /// </summary>
    private List<TShowData> mShowDataList = new List<TShowData>();

    #endregion

    #region 基础设定
    /// <summary>
    /// Layout measured once in OnLoadComplete; each opening uses it to restore the panel.
    /// </summary>
    private float cItemTop;
    private float cGap;
    private float cPanItemTop;
    private Vector4 cInitClipRange;
    #endregion
    
    #region Obj
    private UIPanel mPanItemList;
    private UIDraggablePanel mDragPanItemList;
    private UICenterOnChild mPanCenter;
    private UILabel mLblOutput;
    #endregion

    #region CallBack
    private System.Action<int> mCallBackFunc;
    private int mFuncPra1;
    private bool mIsSelfPra;
    #endregion

    #region for 移动
    /// <summary>
    /// The pool slot now at the top of the list and the data entry it shows; both wrap around.
    /// </summary>
    private int mNowFstItemSetIdx;
    private int mNowFstIdxInData;
    private float mTempPosY;
    /// <summary>
    /// mClipLastY is the previous frame's clip y and only tells the scroll direction; mClipY is the
    /// clip y at which the rows were last shifted.
    /// </summary>
    private float mClipLastY;
    private float mClipY;
    #endregion

    #region ChgPivot
    private bool mChgPivot;
    #endregion

    #endregion

    #region Function
    #region Update
    // 检查位置重新设定资料
    private void Update()
    {
        if (mPanItemList != null)
        {
            // cGap is a positive row distance, so gap is one row downward in clip y. With cGap 60,
            // gap / 2 is -30 in integer division, so the rows shift once the clip has dropped 30
            // below mClipY.
            int gap = -(int)cGap;
            float sub = mPanItemList.clipRange.y - mClipY;

            if (mPanItemList.clipRange.y <= mClipLastY)
            {
                if (sub <= gap / 2)
                {
                    mNowFstIdxInData++;
                    mNowFstItemSetIdx++;

                    if (mNowFstIdxInData >= mShowDataList.Count)
                    {
                        mNowFstIdxInData = 0;
                    }
                    
                    if (mNowFstItemSetIdx >= MAX_OBJ_NUM)
                    {
                        mNowFstItemSetIdx = 0;
                    }

                    // The new top row restarts at the current y of the next pool slot, and mClipY
                    // moves one row, so the next shift needs another full row of scrolling.
                    mTempPosY = mItemAy[mNowFstItemSetIdx].oneItem.transform.localPosition.y;
                    ShowList();
                    mClipY += gap;
                }
            }
            else
            {
                // Steps back as soon as the first row's top comes into view: ShowList fills only
                // downward from the first slot, so a later step leaves the top rows empty.
                if (sub >= 0)
                {
                    // The row coming back in is placed one gap above the current top slot.
                    mTempPosY = mItemAy[mNowFstItemSetIdx].oneItem.transform.localPosition.y;
                    mTempPosY += cGap;

                    mNowFstIdxInData--;
                    mNowFstItemSetIdx--;

                    if (mNowFstIdxInData < 0)
                    {
                        mNowFstIdxInData = mShowDataList.Count - 1;
                    }

                    if (mNowFstItemSetIdx < 0)
                    {
                        mNowFstItemSetIdx = MAX_OBJ_NUM - 1;
                    }

                    ShowList();
                    mClipY -= gap;
                }
            }

            mClipLastY = mPanItemList.clipRange.y;
        }
    }
    #endregion

    #region SetShowDataList
    /// <summary>
    /// 设定有显示数据的List
    /// </summary>
    /// <param name="inputValAy">显示值资料</param>
    private void SetShowDataList(int[] inputValAy)
    {
        mShowDataList.Clear();

        if (inputValAy.Length == 0)
        {
            return;
        }

        int maxLen = inputValAy.Length;
        // Starting two entries before the end puts the input's first element in the third row when
        // there are at least two inputs. For example, {1,2,3} starts at index 1 and produces
        // 2,3,1,2,3,1,2,3,1.
        int i = inputValAy.Length - 2;

        if (i < 0)
        {
            i = 0;
        }

        // The count is checked only after whole passes over the input, so the list length is a
        // multiple of the input length; ten inputs give exactly ten entries.
        for (int ix = 0; ix < MAX_SHOW_NUM; )
        {
            for (int i2 = 0; i2 < maxLen; i2++)
            {
                TShowData one = new TShowData(true);

                one.showStr = inputValAy[i].ToString();
                one.itemIdx = i;
                mShowDataList.Add(one);

                i++;
                ix++;

                if (i > maxLen - 1)
                {
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// 设定有显示数据的List
    /// </summary>
    /// <param name="inputStrAy">显示值资料</param>
    private void SetShowDataList(string[] inputStrAy)
    {
        // Builds the same sequence as the int overload; a null or empty array leaves the list
        // empty.
        mShowDataList.Clear();

        if (inputStrAy == null || inputStrAy.Length == 0)
        {
            return;
        }
        
        int maxLen = inputStrAy.Length;
        int i = inputStrAy.Length - 2;

        if (i < 0)
        {
            i = 0;
        }

        for (int ix = 0; ix < MAX_SHOW_NUM; )
        {
            for (int i2 = 0; i2 < maxLen; i2++)
            {
                TShowData one = new TShowData(true);

                one.showStr = inputStrAy[i];
                one.itemIdx = i;
                mShowDataList.Add(one);

                i++;
                ix++;

                if (i > maxLen - 1)
                {
                    i = 0;
                }
            }
        }
    }
    #endregion

    #region ShowList
    /// <summary>
    /// 显示Item
    /// </summary>
    private void ShowList()
    {
        if (mShowDataList.Count <= 0)
        {
            return;
        }

        int ix = 0;
        // Lays out eight rows from mTempPosY downward, one cGap apart, wrapping the pool index at
        // ten and the data index at the list length. Callers set mTempPosY to the top row's y
        // first.
        int i = mNowFstItemSetIdx;
        int i2 = mNowFstIdxInData;

        for ( ; ix < MAX_SHOW_NUM; )
        {
            ShowOneItem(i, i2);
            mTempPosY -= cGap;

            i++;

            if (i >= MAX_OBJ_NUM)
            {
                i = 0;
            }

            ix++;

            if (ix >= MAX_SHOW_NUM)
            {
                break;
            }

            i2++;

            if (i2 >= mShowDataList.Count)
            {
                i2 = 0;
            }
        }
    }

    private void ShowOneItem(int aIdx, int dataIdx)
    {
        // The row keeps its input index so that a tap can report which input element was chosen.
        mItemAy[aIdx].lblItemVal.text = mShowDataList[dataIdx].showStr;
        mItemAy[aIdx].itemIdx = mShowDataList[dataIdx].itemIdx;

        GameObjectUtil.SetGobjActive(mItemAy[aIdx].oneItem, true);

        TransformUtil.SetLocalPositionY(mItemAy[aIdx].oneItem.transform, mTempPosY);
    }
    #endregion

    #region PanClick
    /// <summary>
    /// 关闭画面
    /// </summary>
    private void PanCloseClick()
    {
        Show(false);
    }

    /// <summary>
    /// 设定选中的数值
    /// </summary>
    private void PanSetItemValueClick(GameObject gObj)
    {
        // gObj is the tapped row passed by the button message. A tap on a row that is not centred
        // only scrolls it to the centre; only a tap on the centred row selects it.
        if (mPanCenter.centeredObject != gObj)
        {
            mPanCenter.ReCenter(gObj.transform);
            return;
        }

        // Rows are named item_N in OnLoadComplete, so the text after the underscore is the pool
        // slot index.
        string[] ary = gObj.name.Split('_');
        int selIdx;

        if (int.TryParse(ary[1], out selIdx))
        {
            if (mLblOutput != null)
            {
                if (GFunction.ChkIdxInAyRange(selIdx, mItemAy))
                {
                    mLblOutput.text = mItemAy[selIdx].lblItemVal.text;

                    if (mCallBackFunc != null)
                    {
                        if (mIsSelfPra)
                        {
                            mCallBackFunc(mFuncPra1);
                        }
                        else
                        {
                            // The callback gets the index in the input array, not the value shown:
                            // with ShowIntPickerEx(label, cb, 1, 5), picking "4" reports 3. The
                            // funcPra1 overload always reports funcPra1 instead.
                            mCallBackFunc(mItemAy[selIdx].itemIdx);
                        }
                    }
                }

                Show(false);
            }
        }
    }
    #endregion

    #region ChangePivot
    /// <summary>
    /// 切换Pivot
    /// </summary>
    private void ChangePivot()
    {
        // A Left pivot lasts for one opening because mChgPivot is cleared here; other openings
        // return to Center. Labels are moved only when the pivot actually changes.
        UIWidget.Pivot chgPivot = UIWidget.Pivot.Center; 

        if (mChgPivot)
        {
            chgPivot = UIWidget.Pivot.Left;
            mChgPivot = false;
        }

        if (mItemAy[0].lblItemVal.pivot == chgPivot)
        {
            return;
        }

        for (int i = 0; i < mItemAy.Length; i++)
        {
            mItemAy[i].lblItemVal.pivot = chgPivot;

            if (chgPivot == UIWidget.Pivot.Left)
            {
                mItemAy[i].lblItemVal.transform.localPosition = new Vector3(-245, -7, 0);
            }
            else
            {
                mItemAy[i].lblItemVal.transform.localPosition = new Vector3(0, -7, 0);
            }
        }
    }
    #endregion

    #endregion

    #region Override
    protected override void OnLoadComplete()
    {
        // Places the picker in the Top band of UILayer, so it is drawn in front of Normal windows.
        ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Top;
        string panStr = ResName + "/panItemList";

        mPanItemList = ComponentUtil.GetComponent<UIPanel>(panStr);
        mDragPanItemList = ComponentUtil.GetComponent<UIDraggablePanel>(panStr);
        mPanCenter = ComponentUtil.GetComponent<UICenterOnChild>(panStr);

        AddBtnEvent(ResName + "/" + ResName, "PanCloseClick");

        // The prefab must have item_0 to item_9 under panItemList, each with an lblItem label.
        // Every row gets the select handler and stays hidden until ShowList lays it out.
        for (int i = 0; i < MAX_OBJ_NUM; i++)
        {
            // 取得所有往上移动的物件
            mItemAy[i] = new TOneItem(true);
            mItemAy[i].oneItem = GameObject.Find(panStr + "/item_" + i.ToString());
            mItemAy[i].lblItemVal = ComponentUtil.GetComponent<UILabel>(panStr + "/item_" + i.ToString() + "/lblItem");

            // 设定OnClick Event
            AddBtnEvent(panStr + "/item_" + i.ToString(), "PanSetItemValueClick");
            GameObjectUtil.SetGobjActive(mItemAy[i].oneItem, false);
        }

        // 纪录一些基本值
        cPanItemTop = mPanItemList.gameObject.transform.localPosition.y;
        cInitClipRange = mPanItemList.clipRange;

        cItemTop = mItemAy[0].oneItem.transform.localPosition.y;            // item_0的设定的Y
        // The spacing between item_0 and item_1 in the prefab sets the row gap and so the scroll
        // step.
        cGap = Mathf.Abs(mItemAy[1].oneItem.transform.localPosition.y - mItemAy[0].oneItem.transform.localPosition.y);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            // Each opening restarts at the first data entry and restores the panel, clip range and
            // reference positions, so Update does not react to scrolling left over from an earlier
            // opening.
            mNowFstIdxInData = 0;
            mNowFstItemSetIdx = 0;
            mTempPosY = cItemTop;

            mDragPanItemList.ResetPosition();
            TransformUtil.SetLocalPositionY(mPanItemList.transform, cPanItemTop);
            mPanItemList.clipRange = cInitClipRange;
            mClipLastY = mPanItemList.clipRange.y;
            mClipY = mClipLastY;

            ShowList();

            ChangePivot();
        }
        else
        {
            // Callback state is cleared on close, so each opening must pass its callback again;
            // ShowIntPicker opens without one.
            mCallBackFunc = null;
            mFuncPra1 = 0;
            mIsSelfPra = false;
        }
    }
    #endregion
    #endregion

    #region Public
    // 有数值资料参数
    // 设定参数,显示画面
    public void ShowIntPicker(UILabel lblText, params int[] inputValAy)
    {
        mLblOutput = lblText;
        SetShowDataList(inputValAy);
        Show(true);
    }

    public void ShowIntPickerEx(UILabel lblText, int iFrom, int iTo)
    {
        if (iTo < iFrom)
        {
            return;
        }
        
        mLblOutput = lblText;
        int[] inputValAy = new int[iTo - iFrom + 1];

        for (int i = 0; i < inputValAy.Length; i++)
        {
            inputValAy[i] = iFrom + i;
        }
        
        SetShowDataList(inputValAy);
        Show(true);
    }

    public void ShowIntPickerEx(UILabel lblText, System.Action<int> callBackFunc, int iFrom, int iTo)
    {
        mCallBackFunc = callBackFunc;
        mFuncPra1 = 0;
        mIsSelfPra = false;
        ShowIntPickerEx(lblText, iFrom, iTo);
    }

    public void ShowIntPickerEx(UILabel lblText, System.Action<int> callBackFunc, int funcPra1, int iFrom, int iTo)
    {
        mCallBackFunc = callBackFunc;
        mFuncPra1 = funcPra1;
        mIsSelfPra = true;
        ShowIntPickerEx(lblText, iFrom, iTo);
    }

    public void ShowStrPicker(UILabel lblText, System.Action<int> callBackFunc, string[] inputStrAy)
    {
        if (inputStrAy == null)
        {
            return;
        }

        mCallBackFunc = callBackFunc;

        mLblOutput = lblText;
        SetShowDataList(inputStrAy);
        Show(true);
    }

    public void ShowStrPicker(UILabel lblText, System.Action<int> callBackFunc, string[] inputStrAy, bool chgpivot)
    {
        if (inputStrAy == null)
        {
            return;
        }

        mCallBackFunc = callBackFunc;

        mLblOutput = lblText;
        SetShowDataList(inputStrAy);
        // Set before Show so that the ChangePivot call inside OnShow sees it.
        mChgPivot = chgpivot;
        Show(true);
    }
    #endregion
}
