/*
 * Shows the level-up popup. On show, it compares the level-up table at the new and previous level
 * to fill before/after values, enabling only the rows whose values rose. Closing is blocked for
 * one second until CountDown sets mClosable. CloseUI then hides the popup, runs the stored
 * callback once and destroys the singleton. ShowLvUp shows the popup only when mWait is set;
 * otherwise it skips straight to running the callback.
 */
using UnityEngine;


/// <summary>
/// レベルアップ
/// </summary>
public class UI022_LvUp : UISingleton<UI022_LvUp>
{
    #region メンバー変数
    //0 LV 1+ 2上限行動力 3+ 4上限つづき時間 5+ 6所持可能アイテム数 7+
    //8所持可能カードコスト 9+
    private UILabel[] mLabel = new UILabel[10];
    /// <summary>
    /// Rows: 0 max time, 1 item capacity and 3 card cost, all hidden until OnShow enables them. Row
    /// 2 appears when closing becomes allowed.
    /// </summary>
    private GameObject[] mGO = new GameObject[4];

    /// <summary>
    /// Must be true before ShowLvUp for the popup to appear. Otherwise ShowLvUp destroys it and
    /// only runs the callback.
    /// </summary>
    public bool mWait = false;
    /// <summary>
    /// False on each new instance, so CloseUI ignores taps until CountDown runs.
    /// </summary>
    private bool mClosable;

    private System.Action mCallBack = null;
    #endregion

    /// <summary>
    /// カウントダウン
    /// </summary>
    private void CountDown()
    {
        //チュートリアル中
        if ( MonoSingleton<UI_Newbie>.IsExist && MonoSingleton<UI_Newbie>.Inst.Visible == true )
        {
            // During the tutorial the shield is lowered so the player can tap to close.
            MonoSingleton<UI_Newbie>.Inst.OpenShield( false );
        }
        mClosable = true;

        mGO[2].SetActive( true );
    }

    /// <summary>
    /// UIを閉じる
    /// </summary>
    private void CloseUI()
    {
        if ( mClosable )
        {
            Show( false );
            if ( mCallBack != null )
            {
                mCallBack.Invoke( );
                mCallBack = null;
            }
            // At tutorial step E_015, the next tutorial step is checked after the popup closes and
            // its callback has run.
            if ( MonoSingleton<UI_Newbie>.IsExist && MonoSingleton<UI_Newbie>.Inst.mCurStepNum == ( int )ENewbieStep.E_015 )
            {
                GFunction.ChkNewbie( );
            }

            MonoSingleton<UI022_LvUp>.DestroyInst( );
        }
    }

    private void DestroyUI()
    {
        if ( mCallBack != null )
        {
            mCallBack.Invoke( );
            mCallBack = null;
        }
        MonoSingleton<UI022_LvUp>.DestroyInst( );
    }

    protected override void OnLoadComplete()
    {
        UILayer ui_layer = gameObject.GetComponent<UILayer>( );
        if ( ui_layer != null )
        {
            ui_layer.Kind = UILayer.LayerKind.Top;
        }

        // Children named L0 to L9 and G0 to G3 map to the array indices.
        for ( int i = 0; i < mLabel.Length; ++i )
        {
            mLabel[i] = GameObjectUtil.FindChildGameObjectByName( gameObject, "L" + i ).GetComponent<UILabel>( );
        }
        for ( int i = 0; i < mGO.Length; ++i )
        {
            mGO[i] = GameObjectUtil.FindChildGameObjectByName( gameObject, "G" + i );
            mGO[i].SetActive( false );
        }

        AddBtnEvent( ResName + "/S0", "CloseUI" );
    }

    protected override void OnShow( bool show )
    {
        if ( show )
        {
            ushort lv = GData.mRoleData.LV;
            // lv is widened to int here, so level 0 gives -1 and level 1 gives 0, and both skip
            // the comparison rows.
            if ( ( lv - 1 ) > 0 )
            {
                mLabel [0].text = ( lv - 1 ).ToString( );
                mLabel [1].text = lv.ToString( );
                // The old value is the current max minus the table increase. For example, current
                // 60 with table values 60 at this level and 55 at the previous one shows 55 and
                // 60.
                mLabel [2].text = ( GData.mRoleData.MaxAct
                                    - ( GData.mLvUpDataDic [lv].MaxAct - GData.mLvUpDataDic [( ushort )( lv - 1 )].MaxAct ) ).ToString( );
                mLabel [3].text = GData.mRoleData.MaxAct.ToString( );
                if ( GData.mLvUpDataDic [lv].MaxDate > GData.mLvUpDataDic [( ushort )( lv - 1 )].MaxDate )
                {
                    mLabel [4].text = ( GData.mRoleData.MaxDate
                                        - ( GData.mLvUpDataDic [lv].MaxDate - GData.mLvUpDataDic [( ushort )( lv - 1 )].MaxDate ) ).ToString( );
                    mLabel [5].text = GData.mRoleData.MaxDate.ToString( );
                    mGO [0].SetActive( true );
                }
                if ( GData.mLvUpDataDic [lv].MaxCost > GData.mLvUpDataDic [( ushort )( lv - 1 )].MaxCost )
                {
                    mLabel[8].text = GData.mLvUpDataDic [( ushort )( lv - 1 )].MaxCost.ToString( );
                    mLabel[9].text = GData.mLvUpDataDic [lv].MaxCost.ToString( );
                    mGO[3].SetActive( true );
                }
                // Only levels 30 and 75 show the capacity row, at 50 per bag volume step. For
                // example, volume 3 shows 100 then 150.
                if ( lv == 30 || lv == 75 )
                {
                    mLabel[6].text = ( ( GData.mRoleBagData.bagVolume - 1 ) * 50 ).ToString( );
                    mLabel[7].text = ( GData.mRoleBagData.bagVolume * 50 ).ToString( );
                    mGO[1].SetActive( true );
                }
            }
            // Closing is enabled one second after showing, whether or not any rows were filled.
            Invoke( "CountDown", 1 );
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void ShowLvUp()
    {
        if ( mWait )
        {
            Show( true );
        }
        else
        {
            // When not waiting, the callback still runs, so callers chained through it keep going.
            DestroyUI();
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void ShowLvUp( System.Action callback )
    {
        mCallBack = callback;

        if ( mWait )
        {
            Show( true );
        }
        else
        {
            DestroyUI();
        }
    }
}
