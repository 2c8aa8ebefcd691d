using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exchange shop: items traded for the items each exchange needs, while the exchange is open, and
/// exchange codes typed in (14,42). Opening asks which exchanges are open (14,40) and the reply
/// shows the screen. An exchange has a count limit (GFunction.GetExchangeLimitNowNum: daily for ids
/// 1001..1010, kept for 2001..2010).
/// </summary>
public class UI024_Exchange : UISingleton<UI024_Exchange>
{
    /// <summary>
    /// One exchange row; rows past item_0 are clones placed ROW_GAP lower each.
    /// </summary>
    private struct TOneItem
    {
        public GameObject gObj;
        public UILabel lblName;
        public UILabel lblTime;
        public UILabel lblLimit;
        public GameObject getObj;
        public GameObject[] needObjAy;
        public UIButton btnExchange;
    }

    private const float ROW_GAP = 200.0f;

    private UIDraggablePanel mPanList;
    private UIInput mEdtCode;
    private List<TOneItem> mItemList = new List<TOneItem>();
    /// <summary>
    /// Indexes into GData.mExchangeDataAy of the rows shown, in row order.
    /// </summary>
    private List<int> mShowDataIdxList = new List<int>();

    /// <summary>
    /// Seconds until the exchange closes; 0 when it is closed or not open at all.
    /// </summary>
    private uint GetRemainSec(ushort exchangeId)
    {
        double endTime;
        if (GData.mExchangeEndTimeDic.TryGetValue(exchangeId, out endTime))
        {
            double nowSec = GFunction.GetRealTimeTotalSecs();
            if (endTime > nowSec)
            {
                return (uint)(endTime - nowSec);
            }
        }
        return 0;
    }

    private TOneItem GetItem(int idx)
    {
        while (mItemList.Count <= idx)
        {
            int i = mItemList.Count;
            TOneItem item = new TOneItem();
            // BtnExchangeClick reads the row index from the button name.
            item.gObj = GameObjectUtil.CloneListRow(mItemList[0].gObj, i, ROW_GAP, "btnExchange");
            item.btnExchange = GameObjectUtil.FindChildGameObjectByName(item.gObj, "btnExchange_" + i.ToString()).GetComponent<UIButton>();
            item.lblName = GameObjectUtil.FindChildGameObjectByName(item.gObj, "lblName").GetComponent<UILabel>();
            item.lblTime = GameObjectUtil.FindChildGameObjectByName(item.gObj, "lblTime").GetComponent<UILabel>();
            item.lblLimit = GameObjectUtil.FindChildGameObjectByName(item.gObj, "lblLimit").GetComponent<UILabel>();
            item.getObj = GameObjectUtil.FindChildGameObjectByName(item.gObj, "rewardGet");
            item.needObjAy = new GameObject[mItemList[0].needObjAy.Length];
            for (int j = 0; j < item.needObjAy.Length; j++)
            {
                item.needObjAy[j] = GameObjectUtil.FindChildGameObjectByName(item.gObj, "need_" + j.ToString());
            }
            mItemList.Add(item);
        }
        return mItemList[idx];
    }

    /// <summary>
    /// Lists the exchanges open now, in table order.
    /// </summary>
    private void ShowList()
    {
        mShowDataIdxList.Clear();
        for (int i = 0; i < GData.mExchangeDataAy.Length; i++)
        {
            if (GetRemainSec(GData.mExchangeDataAy[i].Id) > 0)
            {
                mShowDataIdxList.Add(i);
            }
        }

        int row = 0;
        for (; row < mShowDataIdxList.Count; row++)
        {
            TExchangeData exData = GData.mExchangeDataAy[mShowDataIdxList[row]];
            TOneItem item = GetItem(row);
            GameObjectUtil.SetGobjActive(item.gObj, true);

            item.lblName.text = GFunction.GetExchangeTitle(exData.Id);
            item.lblTime.text = GFunction.GetExtraTime(GetRemainSec(exData.Id));

            // -1: no limit.
            int nowNum = GFunction.GetExchangeLimitNowNum(exData.Id);
            if (nowNum >= 0)
            {
                item.lblLimit.text = nowNum.ToString() + "/" + exData.LimitNum.ToString();
            }
            else
            {
                item.lblLimit.text = string.Empty;
            }

            GFunction.SetReward(item.getObj, exData.GetItem.rewardKind, exData.GetItem.rewardPraAy[0], exData.GetItem.rewardPraAy[1]);
            for (int j = 0; j < item.needObjAy.Length; j++)
            {
                if (j < exData.NeedItemAy.Length && exData.NeedItemAy[j].Item.rewardKind != 0)
                {
                    GameObjectUtil.SetGobjActive(item.needObjAy[j], true);
                    GFunction.SetReward(item.needObjAy[j], exData.NeedItemAy[j].Item.rewardKind, exData.NeedItemAy[j].Item.rewardPraAy[0], exData.NeedItemAy[j].Item.rewardPraAy[1]);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(item.needObjAy[j], false);
                }
            }

            item.btnExchange.isEnabled = (nowNum != 0);
        }
        for (; row < mItemList.Count; row++)
        {
            GameObjectUtil.SetGobjActive(mItemList[row].gObj, false);
        }
        mPanList.ResetPosition();
    }

    /// <summary>
    /// Repeats every second while the screen shows; an exchange that closed leaves the list.
    /// </summary>
    private void ShowTime()
    {
        for (int row = 0; row < mShowDataIdxList.Count; row++)
        {
            uint remainSec = GetRemainSec(GData.mExchangeDataAy[mShowDataIdxList[row]].Id);
            if (remainSec == 0)
            {
                ShowList();
                return;
            }
            mItemList[row].lblTime.text = GFunction.GetExtraTime(remainSec);
        }
    }

    #region UI事件

    private void BtnCloseClick()
    {
        Show(false);
        MonoSingleton<UI001_Menu>.Inst.OpenMenu(1);
        MonoSingleton<UI024_Exchange>.DestroyInst();
    }

    private void BtnMainClick()
    {
        Show(false);
        MonoSingleton<UI001_Main>.Inst.Show(true);
        MonoSingleton<UI024_Exchange>.DestroyInst();
    }

    /// <summary>
    /// Buttons are "btnExchange_" + row. The server checks the needed items and answers with the
    /// result and the rewards (14,41).
    /// </summary>
    private void BtnExchangeClick(GameObject gObj)
    {
        string[] strAy = gObj.name.Split('_');
        int row;
        if (strAy.Length < 2 || !int.TryParse(strAy[1], out row) || row < 0 || row >= mShowDataIdxList.Count)
        {
            return;
        }

        TExchangeData exData = GData.mExchangeDataAy[mShowDataIdxList[row]];
        // The count is used up until its reset.
        if (GFunction.GetExchangeLimitNowNum(exData.Id) == 0)
        {
            return;
        }

        // A card needs a free bag slot.
        if ((exData.GetItem.rewardKind == (byte)ERewardKind.RankCard || exData.GetItem.rewardKind == (byte)ERewardKind.NormalCard)
            && !GFunction.ChkBagHasSpace(1))
        {
            return;
        }

        MonoSingleton<Com_Socket>.Inst.Push<ushort>(exData.Id);
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 41);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 41);
    }

    /// <summary>
    /// Sends the typed exchange code; the reply (14,42) tells whether it was taken, and what it
    /// gives arrives on its own.
    /// </summary>
    private void BtnCodeClick()
    {
        string code = mEdtCode.text.Trim();
        if (code == string.Empty)
        {
            return;
        }

        MonoSingleton<Com_Socket>.Inst.Push<string>(code);
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 42);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 42);
    }

    #endregion

    protected override void OnLoadComplete()
    {
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");

        mEdtCode = ComponentUtil.GetComponent<UIInput>(ResName + "/grpCode/edtCode");
        AddBtnEvent(ResName + "/grpCode/btnCode", "BtnCodeClick");

        // Row 0 is in the layout; the other rows are cloned from it when needed.
        mPanList = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/panList");
        string path = ResName + "/panList/item_0";
        TOneItem item = new TOneItem();
        item.gObj = GameObject.Find(path);
        item.lblName = ComponentUtil.GetComponent<UILabel>(path + "/lblName");
        item.lblTime = ComponentUtil.GetComponent<UILabel>(path + "/lblTime");
        item.lblLimit = ComponentUtil.GetComponent<UILabel>(path + "/lblLimit");
        item.getObj = GameObject.Find(path + "/rewardGet");
        // Nine needed-item slots, as TExchangeData.NeedItemAy.
        item.needObjAy = new GameObject[9];
        for (int i = 0; i < item.needObjAy.Length; i++)
        {
            item.needObjAy[i] = GameObject.Find(path + "/grpNeed/need_" + i.ToString());
        }
        item.btnExchange = ComponentUtil.GetComponent<UIButton>(path + "/btnExchange_0");
        AddBtnEvent(path + "/btnExchange_0", "BtnExchangeClick");
        mItemList.Add(item);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ShowList();
            if (!IsInvoking("ShowTime"))
            {
                InvokeRepeating("ShowTime", 1.0f, 1.0f);
            }
        }
        else
        {
            CancelInvoke("ShowTime");
        }
    }

    /// <summary>
    /// Asks which exchanges are open; the reply (14,40) shows the screen.
    /// </summary>
    public void OpenExchange()
    {
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 40);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 40);
    }

    /// <summary>
    /// Counts or the open exchanges changed.
    /// </summary>
    public void UpdateShowData()
    {
        // Before the layout is loaded there is nothing to redraw; OnShow draws it all.
        if (!IsLoaded)
        {
            return;
        }

        ShowList();
    }
}
