/*
 * Builds the settings screen. Once the layout loads, buttons and sliders are wired by name to the
 * handlers here, and the labels show the stored audio, battle-skip and notification choices. Audio
 * toggles and slider moves write to AudioSys, while the battle-skip and notification toggles flip
 * GPlayerPrefs flags and then refresh their labels. Region checks on GDefine._Area rearrange or
 * hide buttons. Outside China, the binding button starts a Facebook login whose success sets
 * mIsSendBinding, and ChkSendBinding later sends the token. Item codes and binding requests go out
 * through Com_Socket, each followed by a GWaitSvrMgr wait on the same protocol pair.
 */
using UnityEngine;

using System.Xml;



/// <summary>
/// 設置フォーム
/// </summary>
public class UI021_Setting : UISingleton<UI021_Setting>
{
    #region「Twitter設置」

    ////アクセストークンを保存する変数名
    private const string TOKEN = "auth_key";
    private const string TOKEN_SECRET = "auth_secret_key";

    #endregion

    #region メンバー変数

    /// <summary>
    /// Binding button, found in OnLoadComplete. Its click target and position depend on region, and
    /// ChkBindingBtn shows or hides it on every show.
    /// </summary>
    private GameObject mBinding = null;

    /// <summary>
    /// Labels filled from GData in OnShow. mLGetItemCode holds the code that B_GetItem sends and is
    /// cleared on each show.
    /// </summary>
    private UILabel mLInviteCode = null;
    private UILabel mLInvitedNum = null;			//招待済み人数
    private UILabel mLGetItemCode = null;
    /// <summary>
    /// Set only after a successful Facebook login and cleared at the start of SendFBBinding, so one
    /// login leads to at most one binding request through ChkSendBinding.
    /// </summary>
    private bool mIsSendBinding = false;

    /// <summary>
    /// Index 0 is BGM and 1 is SE. Each slider calls SetBGM or SetSE by name when moved.
    /// </summary>
    private UISlider[] mSlider = new UISlider[2];
    /// <summary>
    /// Value labels: 0 BGM, 1 SE, 2 battle skip, 3 notifications, each showing ON or OFF.
    /// </summary>
    private UILabel[] mLabel = new UILabel[4];
    #endregion

    private void CopyInviteCodeClick( )
    {
    }

    /// <summary>
    /// UIを閉じる
    /// </summary>
    private void CloseUI()
    {
        // Returns to the menu with tab 1, then hides and releases this singleton.
        MonoSingleton<UI001_Menu>.Inst.OpenMenu( 1 );
        Show( false );
        MonoSingleton<UI021_Setting>.DestroyInst();
    }

    /// <summary>
    /// ON/OFF切り替え
    /// </summary>
    private void BGMSwitch()
    {
        // Any nonzero volume counts as on. For example, a slider left at 0.3 toggles to 0, and 0
        // toggles back to a fixed 0.5, not to the earlier level.
        if ( MonoSingleton<AudioSys>.Inst.BGMVol > 0 )
        {
            MonoSingleton<AudioSys>.Inst.BGMVol = 0;
            mLabel[0].text = "OFF";
        }
        else
        {
            MonoSingleton<AudioSys>.Inst.BGMVol = 0.5f;
            mLabel[0].text = "ON";
        }
        // Pushes the new volume back to the slider so its position matches the label the toggle
        // just set.
        mSlider[0].sliderValue = MonoSingleton<AudioSys>.Inst.BGMVol;
        mSlider[0].ForceUpdate( );
    }

    private void SESwitch()
    {
        // Same toggle as BGMSwitch for sound effects, using slot 1 of the slider and label arrays.
        if ( MonoSingleton<AudioSys>.Inst.SEVol > 0 )
        {
            MonoSingleton<AudioSys>.Inst.SEVol = 0;
            mLabel[1].text = "OFF";
        }
        else
        {
            MonoSingleton<AudioSys>.Inst.SEVol = 0.5f;
            mLabel[1].text = "ON";
        }
        mSlider[1].sliderValue = MonoSingleton<AudioSys>.Inst.SEVol;
        mSlider[1].ForceUpdate( );
    }

    private void SkipBattleSwitch()
    {
        // Flips the stored flag first, then SetSkipBattle redraws the label from the new value.
        GPlayerPrefs.IsBattleSkip = !GPlayerPrefs.IsBattleSkip;
        SetSkipBattle( );
    }

    private void NotifySwitch()
    {
        // The stored flag is negative (true means notifications off), so SetNotifySwitch shows OFF
        // when it is true.
        GPlayerPrefs.IsNotifyOFF = !GPlayerPrefs.IsNotifyOFF;
        SetNotifySwitch( );
    }


    /// <summary>
    /// BGM設置
    /// </summary>
    private void SetBGM()
    {
        // Called by slider 0 on change. The label reads OFF only at exactly 0, so any small
        // positive value shows ON.
        MonoSingleton<AudioSys>.Inst.BGMVol = mSlider[0].sliderValue;
        if ( MonoSingleton<AudioSys>.Inst.BGMVol == 0f )
        {
            mLabel[0].text = "OFF";
        }
        else
        {
            mLabel[0].text = "ON";
        }
    }

    /// <summary>
    /// SE設置
    /// </summary>
    private void SetSE()
    {
        // Slider 1 callback, with the same rule as SetBGM: OFF only at exactly 0.
        MonoSingleton<AudioSys>.Inst.SEVol = mSlider[1].sliderValue;
        if ( MonoSingleton<AudioSys>.Inst.SEVol == 0f )
        {
            mLabel[1].text = "OFF";
        }
        else
        {
            mLabel[1].text = "ON";
        }
    }

    private void SetSkipBattle()
    {
        if ( GPlayerPrefs.IsBattleSkip )
        {
            mLabel[2].text = "ON";
        }
        else
        {
            mLabel[2].text = "OFF";
        }
    }

    private void SetNotifySwitch()
    {
        // Inverted relative to SetSkipBattle: a true IsNotifyOFF flag gives the OFF label.
        if ( GPlayerPrefs.IsNotifyOFF )
        {
            mLabel[3].text = "OFF";
        }
        else
        {
            mLabel[3].text = "ON";
        }
    }

    /// <summary>
    /// メインにもどる
    /// </summary>
    private void B_Main()
    {
        // Unlike CloseUI, this goes straight to the main screen rather than the menu.
        MonoSingleton<UI001_Main>.Inst.Show( true );
        Show( false );
        MonoSingleton<UI021_Setting>.DestroyInst();
    }

    /// <summary>
    /// 招待報酬情報
    /// </summary>
    private void B_InviteRewardInfo()
    {
        GAndroidKit.ShowWebPage( string.Empty, "http://sk.gameportal.example/number" );
    }

    /// <summary>
    /// アイテム獲得
    /// </summary>
    private void B_GetItem()
    {
        // An empty code sends nothing. Otherwise the code string is pushed as the message body
        // before SendMsg.
        if ( mLGetItemCode.text == string.Empty )
        {
            return;
        }
        MonoSingleton<Com_Socket>.Inst.Push<string>( mLGetItemCode.text );
        MonoSingleton<Com_Socket>.Inst.SendMsg( ( byte )ECommProtocol.E_OtherSys, ( byte )EOtherSysProtocol.E_GetItem );
        // Registers a wait for the reply on the same protocol and sub-protocol pair just sent.
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer( ( byte )ECommProtocol.E_OtherSys, ( byte )EOtherSysProtocol.E_GetItem );
    }

    /// <summary>
    /// お問合せ
    /// </summary>
    private void B_CallService()
    {
        GAndroidKit.ShowWebPage( string.Empty, "http://sk.gameportal.example/report" );
    }

    /// <summary>
    /// 公式HP
    /// </summary>
    private void B_Official()
    {
        GAndroidKit.ShowWebPage( string.Empty, "http://sk.gameportal.example" );
    }

    /// <summary>
    /// FB連携
    /// </summary>
    private void B_FBBinding()
    {
        // Once mission E_280 is clear the button does nothing, matching ChkBindingBtn hiding it in
        // that state.
        if ( GMissionMgr.ChkMissionClear( ( ushort )EMissionType.E_280 ) )
        {
            return;
        }

        // Any open session or stored token is dropped first, so LogIn below starts from a
        // logged-out state.
        if ( GFacebook.Inst.IsLoggedIn() || GFacebook.Inst.AccessToken != string.Empty )
        {
            GFacebook.Inst.LogOut();
        }

        LoadingEff.LoadingStart( null );

        // Both handlers are attached together and each removes both, so whichever fires first
        // leaves no subscription behind for the next attempt.
        FacebookManager.sessionOpenedEvent += FBLoginSuccessed;
        FacebookManager.loginFailedEvent += FBLoginFailed;
        GFacebook.Inst.LogIn();
    }

    private void FBLoginSuccessed()
    {
        LoadingEff.LoadingEnd( null );

        FacebookManager.sessionOpenedEvent -= FBLoginSuccessed;
        FacebookManager.loginFailedEvent -= FBLoginFailed;

        // The token is stored here but not sent. The request goes out only when ChkSendBinding
        // later sees mIsSendBinding.
        GFacebook.Inst.SetAccessToken();
        mIsSendBinding = true;
        D.log( "AccessToken set" );
    }

    private void FBLoginFailed( Prime31.P31Error error )
    {
        D.log( error.message );

        LoadingEff.LoadingEnd( null );

        FacebookManager.sessionOpenedEvent -= FBLoginSuccessed;
        FacebookManager.loginFailedEvent -= FBLoginFailed;

        // Shows the shared error title and login-failed text from the common string table.
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage( GFunction.GetCommStr( ( short )ECommTextCategory.TITLE_ERR ), GFunction.GetCommStr( ( short )ECommTextCategory.MSG_LOGIN_FAILED ) );
    }

    private void SendFBBinding()
    {
        // Cleared before the checks, so a skipped send still consumes the pending request.
        mIsSendBinding = false;
        if ( GFacebook.Inst.AccessToken == string.Empty || GMissionMgr.ChkMissionClear( ( ushort )EMissionType.E_280 ) )
        {
            return;
        }
        D.log( "SendFBBinding" );
        // Message body order is the SNS type byte, then the token string. The reply is awaited
        // under E_Binding.
        MonoSingleton<Com_Socket>.Inst.Push<byte>( ( byte )ESnsType.E_FaceBook );
        MonoSingleton<Com_Socket>.Inst.Push<string>( GFacebook.Inst.AccessToken );
        MonoSingleton<Com_Socket>.Inst.SendMsg( ( byte )ECommProtocol.E_OtherSys, ( byte )EOtherSysProtocol.E_Binding );
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer( ( byte )ECommProtocol.E_OtherSys, ( byte )EOtherSysProtocol.E_Binding );
    }

    /// <summary>
    /// shared_prefsからKey情報を読み込み
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private string GetTwitterToken( string key )
    {
        string path = string.Empty;
        // Reads a fixed preferences file. The root element must be named map, and each child
        // carries its key in the name attribute.
        path = @"data/data/jp.co.samplestudio.rakuou/shared_prefs/Twitter_Preferences.xml";
        XmlDocument xml = new XmlDocument();
        // With no resolver, external references in the file are not fetched while loading.
        xml.XmlResolver = null;
        //xmlファイル読み込み
        xml.Load( path );
        Debug.Log( @"InnerXml loaded" );
        var nl = xml.SelectSingleNode( "map" ).ChildNodes;

        // Returns the text of the first child whose name matches key, or an empty string when none
        // does.
        foreach ( XmlElement xe in nl )
        {
            if ( xe.GetAttribute( "name" ) == key )
            {
                return xe.InnerText;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// ヘルプ
    /// </summary>
    private void B_Help()
    {
        GAndroidKit.ShowWebPage( string.Empty, "http://sk.guide.gameportal.example/" );
    }

    private void B_Fans()
    {
        GAndroidKit.ShowWebPage( string.Empty, "https://www.facebook.com/ExampleFanPage" );
    }

    private void B_News()
    {
        MonoSingleton<UI001_News>.Inst.OpenNews( );
    }

    #region Unityイベント

    protected override void OnLoadComplete()
    {
        // Handlers are bound by method-name strings, so renaming any handler here requires
        // updating these strings.
        AddBtnEvent( ResName + "/B0", "CloseUI" );

        AddBtnEvent( ResName + "/P1/G1/B2", "BGMSwitch" );		//BGMオン切替
        AddBtnEvent( ResName + "/P1/G1/B3", "SESwitch" );				//SEオン切替
        AddBtnEvent( ResName + "/Bmain", "B_Main" );			//メインにもどる
        AddBtnEvent( ResName + "/P1/G1/B9", "SkipBattleSwitch" );
        AddBtnEvent( ResName + "/P1/G1/B11", "NotifySwitch" );

        // Label paths sit under the matching toggle buttons, so mLabel indices line up with
        // BGMSwitch, SESwitch, SkipBattleSwitch and NotifySwitch.
        mLabel[0] = ComponentUtil.GetComponent<UILabel>( ResName + "/P1/G1/B2/L0" );
        mLabel[1] = ComponentUtil.GetComponent<UILabel>( ResName + "/P1/G1/B3/L0" );
        mLabel[2] = ComponentUtil.GetComponent<UILabel>( ResName + "/P1/G1/B9/L0" );
        mLabel[3] = ComponentUtil.GetComponent<UILabel>( ResName + "/P1/G1/B11/L0" );

        mSlider[0] = ComponentUtil.GetComponent<UISlider>( ResName + "/P1/G1/Slider0" );
        mSlider[0].eventReceiver = gameObject;
        mSlider[0].functionName = "SetBGM";
        // Initial slider positions come from GPlayerPrefs, not from AudioSys.
        mSlider[0].sliderValue = GPlayerPrefs.BGMVol;

        mSlider[1] = ComponentUtil.GetComponent<UISlider>( ResName + "/P1/G1/Slider1" );
        mSlider[1].eventReceiver = gameObject;
        mSlider[1].functionName = "SetSE";
        mSlider[1].sliderValue = GPlayerPrefs.SEVol;
        //ボタンセットー
        SetSkipBattle();
        SetNotifySwitch();

        mLInviteCode = ComponentUtil.GetComponent<UILabel>( ResName + "/P1/G1/G1/L0Num" );
        AddBtnEvent( ResName + "/P1/G1/G1/L0Num", "CopyInviteCodeClick" );

        mLInvitedNum = ComponentUtil.GetComponent<UILabel>( ResName + "/P1/G1/G1/L1NumNow" );
        mLGetItemCode = ComponentUtil.GetComponent<UILabel>( ResName + "/P1/G1/G2/I1/Label" );

        mBinding = GameObject.Find( ResName + "/P1/G1/B4" );

        AddBtnEvent( ResName + "/P1/G1/G1/B0", "B_InviteRewardInfo" );			//招待報酬情報
        AddBtnEvent( ResName + "/P1/G1/G2/B0", "B_GetItem" );			//アイテム獲得
        AddBtnEvent( ResName + "/P1/G1/B5", "B_Official" );					//公式HP
        AddBtnEvent( ResName + "/P1/G1/B6", "B_CallService" );			//お問合せ

        AddBtnEvent( ResName + "/P1/G1/B10", "B_News" ); // お知らせ

        AddBtnEvent( ResName + "/P1/G1/B8", "B_Fans" );			//Fan情報

        // In Japan, the binding button calls the handler named B_TwitterBinding, B7 is hidden and
        // B8 takes B7's place.
        if ( GDefine._Area == EArea.Japan )
        {
            //連携
            AddBtnEvent( mBinding, "B_TwitterBinding" );

            GameObject go = GameObject.Find( ResName + "/P1/G1/B7" );
            GameObjectUtil.SetGobjActive( go, false );
            if ( !GMissionMgr.ChkMissionClear( ( ushort )EMissionType.E_280 ) )
            {
                // While mission E_280 is not clear, the binding button takes B8's spot. This must
                // run before the next line moves B8, because it copies B8's original position.
                mBinding.transform.localPosition = GameObject.Find( ResName + "/P1/G1/B8" ).transform.localPosition;
            }
            GameObject.Find( ResName + "/P1/G1/B8" ).transform.localPosition = go.transform.localPosition;
        }
        else
            if ( GDefine._Area == EArea.China )
            {
                // In China, B5 and B10 move to fixed heights, and B6, B7 and B8 are hidden.
                TransformUtil.SetLocalPositionY( GameObjectUtil.FindChildGameObjectByName( gameObject, "B5" ).transform, -752f );
                TransformUtil.SetLocalPositionY( GameObjectUtil.FindChildGameObjectByName( gameObject, "B10" ).transform, -852f );
                GameObjectUtil.SetGobjActive( GameObjectUtil.FindChildGameObjectByName( gameObject, "B6" ), false );
                GameObjectUtil.SetGobjActive( GameObjectUtil.FindChildGameObjectByName( gameObject, "B7" ), false );
                GameObjectUtil.SetGobjActive( GameObjectUtil.FindChildGameObjectByName( gameObject, "B8" ), false );
            }
            else
            {
                //連携
                AddBtnEvent( mBinding, "B_FBBinding" );

                AddBtnEvent( ResName + "/P1/G1/B7", "B_Help" );			//ヘルプ
            }
    }

    protected override void OnShow( bool isShow )
    {
        if ( isShow )
        {
            // Refreshed on every show, so values changed while the screen was hidden appear the
            // next time it opens.
            mLInviteCode.text = GData.mInviteCode;			//招待番号
            mLInvitedNum.text = GData.mInvitedTimes.ToString( );	//招待済み人数
            mLGetItemCode.text = string.Empty;			//アイテム獲得コード
            ChkBindingBtn();
        }
    }
    #endregion

    public void ChkSendBinding()
    {
        // No binding is sent in China, where ChkBindingBtn keeps the binding button hidden.
        if ( GDefine._Area == EArea.China )
        {
            return;
        }
        D.log( "IsSendBinding:" + mIsSendBinding );
        if ( mIsSendBinding )
        {
            SendFBBinding();
        }
    }

    public void ChkBindingBtn()
    {
        if ( GDefine._Area != EArea.China )
        {
            // Visible outside China only while mission E_280 is not clear.
            GameObjectUtil.SetGobjActive( mBinding, !GMissionMgr.ChkMissionClear( ( ushort )EMissionType.E_280 ) );
        }
        else
        {
            GameObjectUtil.SetGobjActive( mBinding, false );
        }
    }
}
