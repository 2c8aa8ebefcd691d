/*
 * Queues rewards from missions, explorations, achievements, exchanges or direct calls in a static
 * list, granting cards through GCardSys as they are queued, and shows up to five of them in one
 * popup. OpenReward shows the popup when anything is queued. A tap or an empty queue calls
 * GoNextReward, which hides the popup and clears the queue. It then steps through pending
 * level-up, club level-up and card displays before running the callback from SetCallBack. Level-up
 * and card displays receive GoNextReward as their callback, so the chain resumes after each.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 報酬
/// </summary>
public class UI022_Reward : UISingleton<UI022_Reward>
{
    /// <summary>
    /// Indexes into TRewardData.rewardPraAy of a reward that gives a card.
    /// </summary>
    public enum REWARD_NPC_PRA
    {
        IDX_ID = 0,
        IDX_NUM = 1,
    }

    /// <summary>
    /// Reward kinds UI005_Battle checks: a companion comes as a card, the kind ChkGetCard also
    /// hands to GCardSys.GetCard.
    /// </summary>
    public enum REWARD_KIND
    {
        REWARD_NPC = (int)ERewardKind.NormalCard,
    }

    /// <summary>
    /// Second argument of GCardSys.GetCard (the card's rank) for a companion card: 1, as
    /// ChkGetCard passes for a plain card.
    /// </summary>
    public enum CARD_TYPE
    {
        TYPE_CHARACTER = 1,
    }

    #region メンバー変数

    /// <summary>
    /// Five display slots named reward1 to reward5. Rewards beyond the fifth are queued but not
    /// shown.
    /// </summary>
    private GameObject[] mRewardObjAy = new GameObject[5];

    /// <summary>
    /// Static so rewards can be queued before the popup exists. Cleared when the popup is hidden.
    /// </summary>
    private static List<TRewardData> mRewardDataAy = new List<TRewardData>( );
    /// <summary>
    /// 表示後のコールバック
    /// </summary>
    private static Action mCallBack = null;
    /// <summary>
    /// Set from outside through IsLvUp and IsClubUp, and cleared by GoNextReward as each display
    /// starts.
    /// </summary>
    private static bool mIsLvUp = false;
    private static bool mIsClubUp = false;

    #endregion

    /// <summary>
    /// 報酬表示
    /// </summary>
    private void ShowReward()
    {
        for ( int i = 0; i < mRewardObjAy.Length; ++i )
        {
            // Slots past the queued count are reset with kind 0 but still activated. For example,
            // two rewards fill slots 0 and 1 and blank the other three.
            if ( i < mRewardDataAy.Count )
            {
                TRewardData rData = mRewardDataAy [i];
                GFunction.SetReward( mRewardObjAy [i], rData.rewardKind, rData.rewardPraAy [0], rData.rewardPraAy [1] );
            }
            else
            {
                GFunction.SetReward( mRewardObjAy [i], 0, 0, 0 );
            }
            GameObjectUtil.SetGobjActive( mRewardObjAy [i], true );
        }
    }

    /// <summary>
    /// 報酬追加
    /// </summary>
    private static void AddReward( byte rewardKind, uint praOne, uint praTwo )
    {
        // NONE kinds are dropped, so callers may pass empty entries unfiltered.
        if ( rewardKind == ( byte )ERewardKind.NONE )
        {
            return;
        }
        TRewardData rData = new TRewardData( true );
        rData.rewardKind = rewardKind;
        rData.rewardPraAy [0] = praOne;
        rData.rewardPraAy [1] = praTwo;

        mRewardDataAy.Add( rData );
    }

    private static void ChkGetCard( byte rewardKind, uint praOne, uint praTwo )
    {
        if ( rewardKind == ( byte )ERewardKind.CARD )
        {
            // A plain card is granted with 1 as the second argument, while a random card passes
            // praTwo instead.
            GCardSys.GetCard( ( ushort )praOne, ( ushort )( 1 ) );
        }
        else if ( rewardKind == ( byte )ERewardKind.CARD_RANDOM )
        {
            GCardSys.GetCard( ( ushort )praOne, ( ushort )( praTwo ) );
        }
    }

    private void ScreenClick()
    {
        GoNextReward( );
    }

    #region Unityイベント

    protected override void OnLoadComplete()
    {
        UILayer ui_layer = gameObject.GetComponent<UILayer>( );
        if ( ui_layer != null )
        {
            ui_layer.Kind = UILayer.LayerKind.Top;
        }

        // The full-screen object under the root takes the tap that advances to the next display.
        AddBtnEvent( ResName + "/" + ResName, "ScreenClick" );
        string goName = string.Empty;
        for ( int i = 0; i < mRewardObjAy.Length; ++i )
        {
            goName = ResName + "/panTween/reward" + ( i + 1 );
            mRewardObjAy [i] = GameObject.Find( goName );
            GameObjectUtil.SetGobjActive( mRewardObjAy [i], false );
        }
    }

    protected override void OnShow( bool isShow )
    {
        if ( isShow )
        {
            ShowReward( );
        }
        else
        {
            // Hiding clears the queue, so rewards are shown once and GoNextReward leaves the list
            // empty.
            mRewardDataAy.Clear( );
        }
    }
    #endregion

    public static void SetMissionReward( ushort missionId )
    {
        TMissionData mis_data = GMissionMgr.GetMissionData( missionId );
        // Mission data whose missionId is 0 queues nothing.
        if ( mis_data.missionId != 0 )
        {
            if ( mis_data.rewardExp != 0 )
            {
                // Experience and money each become their own entry, with the amount in the first
                // parameter.
                AddReward( ( byte )ERewardKind.EP, mis_data.rewardExp, 0 );
            }
            if ( mis_data.rewardMoney != 0 )
            {
                AddReward( ( byte )ERewardKind.MONEY, mis_data.rewardMoney, 0 );
            }
            for ( int i = 0; i < mis_data.rewardItem.Length; ++i )
            {
                if ( mis_data.rewardItem [i].rewardKind != ( byte )ERewardKind.NONE )
                {
                    AddReward( mis_data.rewardItem [i].rewardKind, mis_data.rewardItem [i].rewardPraAy [0], mis_data.rewardItem [i].rewardPraAy [1] );
                    // Cards are granted here at queue time, not when the popup is shown or closed.
                    ChkGetCard( mis_data.rewardItem [i].rewardKind, mis_data.rewardItem [i].rewardPraAy [0], mis_data.rewardItem [i].rewardPraAy [1] );
                }
            }
        }
    }

    public static void SetExploReward( uint rewardExp, uint rewardMoney, TRewardData[] rewardData )
    {
        if ( rewardExp > 0 )
        {
            AddReward( ( byte )ERewardKind.EP, rewardExp, 0 );
        }
        if ( rewardMoney > 0 )
        {
            AddReward( ( byte )ERewardKind.MONEY, rewardMoney, 0 );
        }

        for ( int i = 0; i < rewardData.Length; ++i )
        {
            if ( rewardData [i].rewardKind > 0 )
            {
                // Entries are queued as given, without going through AddReward.
                mRewardDataAy.Add( rewardData [i] );
                ChkGetCard( rewardData [i].rewardKind, rewardData [i].rewardPraAy[0], rewardData [i].rewardPraAy[1] );
            }
        }
    }

    public static void SetAchReward( ushort achId )
    {
        TAchData ach_data = GAchMgr.GetAchData( achId );
        if ( ach_data.achId != 0 )
        {
            for ( int i=0; i < ach_data.achFinRewardAy.Length; ++i )
            {
                // Entries with kind 0 are skipped before both queueing and card granting.
                if ( ach_data.achFinRewardAy[i].rewardKind != 0 )
                {
                    AddReward( ach_data.achFinRewardAy[i].rewardKind, ach_data.achFinRewardAy [i].rewardPraAy [0], ach_data.achFinRewardAy [i].rewardPraAy [1] );
                    ChkGetCard( ach_data.achFinRewardAy [i].rewardKind, ach_data.achFinRewardAy [i].rewardPraAy [0], ach_data.achFinRewardAy [i].rewardPraAy [1] );
                }
            }
        }
    }

    public static void SetExchangeReward( ushort exchangeId )
    {
        int exchangeIdx = GFunction.GetExchangeDataIdx( exchangeId );
        // The index is checked before use, so an exchange id that fails the check queues nothing.
        if ( GFunction.ChkExchangeDataIdx( exchangeIdx ) )
        {
            AddReward( GData.mExchangeDataAy [exchangeIdx].GetItem.rewardKind, GData.mExchangeDataAy [exchangeIdx].GetItem.rewardPraAy[0], GData.mExchangeDataAy [exchangeIdx].GetItem.rewardPraAy[1] );
            ChkGetCard( GData.mExchangeDataAy [exchangeIdx].GetItem.rewardKind, GData.mExchangeDataAy [exchangeIdx].GetItem.rewardPraAy [0], GData.mExchangeDataAy [exchangeIdx].GetItem.rewardPraAy [1] );
        }
    }

    public static void SetReward( byte rewardKind, uint praOne, uint praTwo )
    {
        // Only queues for display. Unlike the other setters, it does not call ChkGetCard.
        AddReward( rewardKind, praOne, praTwo );
    }

    public static void SetCallBack( Action callBack )
    {
        // Stored statically and run once by GoNextReward when no other display is pending. A later
        // call replaces it.
        mCallBack = callBack;
    }

    /// <summary>
    /// 表示
    /// </summary>
    public static void OpenReward()
    {
        if ( mRewardDataAy.Count > 0 )
        {
            MonoSingleton<UI022_Reward>.Inst.Show( true );
        }
        else
        {
            // With nothing queued, the chain of follow-up displays starts at once.
            GoNextReward( );
        }
    }

    /// <summary>
    /// 次の表示に移動
    /// </summary>
    public static void GoNextReward()
    {
        // Hiding before destroying clears the queue through OnShow.
        if ( MonoSingleton<UI022_Reward>.IsExist )
        {
            MonoSingleton<UI022_Reward>.Inst.Show( false );
            MonoSingleton<UI022_Reward>.DestroyInst( );
        }

        //レベルアップ表示
        if ( mIsLvUp )
        {
            mIsLvUp = false;
            // mWait must be set before ShowLvUp or the popup is skipped. GoNextReward is passed as
            // its callback, so the chain resumes after it closes.
            MonoSingleton<UI022_LvUp>.Inst.mWait = true;
            MonoSingleton<UI022_LvUp>.Inst.ShowLvUp( GoNextReward );
        }
        else
            if ( mIsClubUp )
            {
                mIsClubUp = false;
                // This branch passes no callback, so GoNextReward is not re-entered from here and
                // mCallBack stays set.
                MonoSingleton<UI001_Main>.Inst.ShowClubLvUp( );
            }
            else
                if ( GCardSys.IsNeedShowCard() )
                {
                    // Card display also returns to GoNextReward, repeating until GCardSys reports
                    // nothing left to show.
                    GCardSys.ShowCard( GoNextReward );
                }
                else if ( mCallBack != null )
                {
                    // Cleared after running so the final callback fires once per SetCallBack.
                    mCallBack( );
                    mCallBack = null;
                }
    }

    #region Property

    public static bool IsLvUp
    {
        get
        {
            return mIsLvUp;
        }
        set
        {
            mIsLvUp = value;
        }
    }

    public static bool IsClubUp
    {
        get
        {
            return mIsClubUp;
        }
        set
        {
            mIsClubUp = value;
        }
    }

    #endregion

}
