/*
 * A daily sign-in reward window with ten reward slots. SetData stores the first gift id, the
 * number of claims due and the current claim index. Opening the window, and pressing its button
 * while claims remain, sends a Gift Get request and advances the index locally before redrawing.
 * Once no claims remain, the button closes the window and destroys the singleton.
 */
using UnityEngine;

public class UI001_Daily : UISingleton<UI001_Daily>
{
    #region Variable

    //显示的奖励
    private GameObject[] mReward = new GameObject[10];
    private UISprite[] mSRewardOked = new UISprite[10];
    private UISprite[] mSRewardOk = new UISprite[10];
    private GameObject mNowReward;

    /// <summary>
    /// Static, so ReSend works without an instance; only the value 1 triggers a resend.
    /// </summary>
    private static byte mIsSend = 0;

    private ushort mStartId;
    private ushort mNeedIdx;
    private ushort mNowIdx;
    private ushort mShowIdx;
    #endregion

    #region Function

    #region Logic
    //返回
    private void B_Back()
    {
        if (mNeedIdx > mNowIdx)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)ECommand.Gift, (byte)EGift.Get);
            //领取之前先会退数据，已免领取失败造成假象
            SetData(mStartId, mNeedIdx, (ushort)(mNowIdx + 1));
            SetForm();
        }
        else
        {
            Show(false);
            MonoSingleton<UI001_Daily>.DestroyInst();
        }
    }

    //设定显示内容
    private void SetForm()
    {
        mNowReward.gameObject.SetActive(false);

        // All slots are hidden first, so slots whose gift data has id 0 stay empty; slot i shows
        // gift mStartId + i.
        for (byte i = 0; i < 10; i++)
        {
            mSRewardOked[i].gameObject.SetActive(false);
            mSRewardOk[i].gameObject.SetActive(false);
            mReward[i].gameObject.SetActive(false);
        }

        TDailyGiftData aGift;

        for (byte i = 0; i < 10; i++)
        {
            aGift = GFunction.GetGiftData((byte)(i + mStartId));
            if (aGift.id != 0)
            {
                SetItem(i, aGift.rewardkind, aGift.rewardpra1, aGift.rewardpra2);
            }
        }
    }

    /// <param name="idx">位置；0-9</param>
    /// <param name="kind">类型</param>
    private void SetItem(byte idx, byte kind, uint pra1, uint pra2)
    {
        GameObjectUtil.SetGobjActive(mReward[idx], true);
        GFunction.SetReward(mReward[idx], kind, pra1, pra2);

        // mShowIdx is 1-based, so slot idx matches when mShowIdx equals idx + 1. That slot is
        // marked as just claimed and copied into the large reward display; lower slots are marked
        // as already claimed.
        if (mShowIdx == idx + 1)
        {
            mSRewardOk[idx].gameObject.SetActive(true);
            GameObjectUtil.SetGobjActive(mNowReward, true);
            GFunction.SetReward(mNowReward, kind, pra1, pra2);
        }
        else if (mShowIdx > idx + 1)
        {
            mSRewardOked[idx].gameObject.SetActive(true);
        }
    }

    #endregion

    #region Public
    public void OpUI()
    {
        // A start id of 0 means there is no sign-in data, so the instance is destroyed without
        // showing; when Pack is 60 a message box appears first.
        if (mStartId != 0)
        {
            Show(true);
        }
        else
        {
            if (GData.mRoleData.Pack == 60)
            {
                MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(20095));
            }

            MonoSingleton<UI001_Daily>.DestroyInst();
        }
    }

    public void SetData(ushort startid, ushort neewidx, ushort nowidx)
    {
        mStartId = startid;
        mNeedIdx = neewidx;
        mNowIdx = nowidx;

        // Maps the claim index to a 1-based slot among the ten: nowidx 13 gives (12 % 10) + 1 = 3.
        // nowidx 0 gives -1 % 10 + 1 = 0 in int arithmetic, so no slot is highlighted.
        mShowIdx = (ushort)(((nowidx - 1) % 10) + 1);
    }

    public static void ReSend()
    {
        if (mIsSend == 1)
        {
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)ECommand.Gift, (byte)EGift.Show);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)ECommand.Gift, (byte)EGift.Show);
        }
    }

    #endregion

    #region Override
    protected override void OnLoadComplete()
    {
        //取得各元件
        for (int i = 0; i < 10; i++)
        {
            mSRewardOk[i] = ComponentUtil.GetComponent<UISprite>("UI001_Daily/G" + (i + 1).ToString() + "/Panel/S1");
            mSRewardOked[i] = ComponentUtil.GetComponent<UISprite>("UI001_Daily/G" + (i + 1).ToString() + "/Panel/S0");
            mReward[i] = GameObject.Find("UI001_Daily/G" + (i + 1).ToString() + "/reward");
        }
        mNowReward = GameObject.Find("UI001_Daily/getReward");
        AddBtnEvent("UI001_Daily/B1", "B_Back");
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // Opening the window itself claims one reward: the request is sent and the index
            // advances before drawing.
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)ECommand.Gift, (byte)EGift.Get);
            //领取之前先写入数据，已免领取失败造成假象
            SetData(mStartId, mNeedIdx, (ushort)(mNowIdx + 1));
            SetForm();
        }
        else
        {
            // 教学中每日签到领奖后,初始化
            if (GFunction.TimeLimitTutorial())
            {
                MonoSingleton<UI_Newbie>.Inst.mOnLoadCompleteEvent += GFunction.PostFBPlayingAsk;
                MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.TimeLimit);
            }
            else
            {
                GFunction.PostFBPlayingAsk();
            }
        }
    }
    #endregion

    #endregion

    #region property

    public static byte IsSend
    {
        set { mIsSend = value; }
    }

    #endregion
}
