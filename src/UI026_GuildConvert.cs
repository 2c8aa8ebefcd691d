/*
 * Runs a panel that converts six kinds of StPower into guild resources and shows the current
 * amounts. OnLoadComplete binds the buttons and looks up the inputs and labels by their paths.
 * OnShow and UpdateInfo fill the labels from GData and GFunction. Each convert button checks its
 * input, pushes the kind and amount to Com_Socket, sends message 18/1 and starts the server wait.
 * Closing destroys this singleton, and the main button also destroys the related guild panels.
 */
using UnityEngine;
using Global;

public class UI026_GuildConvert : UISingleton< UI026_GuildConvert > {

    private UILabel mLblSacPoint;
    /// <summary>
    /// One input per kind; slot i - 1 belongs to the layout group type{i}, for i from 1 to 6.
    /// </summary>
    private UIInput[] mEdtConvertAy = new UIInput[6];
    private UILabel[] mLblStPowerAy = new UILabel[6];
    private UILabel[] mLblSelfGuildResAy = new UILabel[3];

    private void Close() {
        Show( false );
        MonoSingleton< UI026_GuildConvert >.DestroyInst();
    }

    private void DestroyRelatedUI() {
        if( MonoSingleton< UI026_GuildInfo >.IsExist == true ) {
            MonoSingleton< UI026_GuildInfo >.DestroyInst();
        }

        if( MonoSingleton< UI026_GuildResource >.IsExist == true ) {
            MonoSingleton< UI026_GuildResource >.DestroyInst();
        }
    }

    private void ShowInfo() {
        // The loops count from 1 because GetPlayerStPower takes the 1-based kind; the array slot
        // is i - 1.
        for( int i = 1; i <= mLblSelfGuildResAy.Length; ++i ) {
            mLblSelfGuildResAy[i - 1].text = GData.mSelfGuildResAy[i - 1].ToString( "#,0" );
        }

        for( int i = 1; i <= mLblStPowerAy.Length; ++i ) {
            mLblStPowerAy[i - 1].text = GFunction.GetPlayerStPower( i ).ToString();
        }

        mLblSacPoint.text = GData.SacPoint.ToString( "#,0" );
    }

    //---------------------------------------------------------------------------------
    // 按钮事件

    private void BtnCloseClick() {
        Close();
        // Goes back to the guild resource panel after this panel is destroyed.
        MonoSingleton< UI026_GuildResource >.Inst.Show( true );
    }

    private void BtnMainClick() {
        Close();
        DestroyRelatedUI();
        MonoSingleton< UI001_Main >.Inst.Show( true );
    }

    private void BtnConvert( GameObject gObj ) {
        // A button named "btnConvert_3" splits into "btnConvert" and "3", so idx is 3 and uses
        // input slot 2.
        string[] keyAy = gObj.name.Split( new char[]{ '_' } );
        int idx;
        if( int.TryParse( keyAy[1], out idx ) == true && GFunction.ChkStPower( idx ) == true ) {
            // GUILD_STP_CONVERT_TARGET maps the kind to a 1-based guild resource slot.
            if( GData.mSelfGuildResAy[GConst.GUILD_STP_CONVERT_TARGET[idx] - 1] >= 1000000 ) {  // 资源多余100万后不能转化
                GFunction.ShowMessageBox( 30519 );
                return;
            }

            // An empty input does nothing and shows no message.
            if( mEdtConvertAy[idx - 1].text != string.Empty ) {
                int num = StringUtil.ToInt( mEdtConvertAy[idx - 1].text );
                // The amount must be from 1 up to the player's current StPower of this kind; 0 or
                // anything above it shows message 30471.
                if( num <= GFunction.GetPlayerStPower( idx ) && num > 0 ) {
                    // Kind and amount are pushed in this order, each cast to ushort, before
                    // SendMsg.
                    MonoSingleton< Com_Socket >.Inst.Push( ( ushort )idx );
                    MonoSingleton< Com_Socket >.Inst.Push( ( ushort )num );
                    MonoSingleton< Com_Socket >.Inst.SendMsg( 18, 1 );
                    MonoSingleton< GWaitSvrMgr >.Inst.StartWaitServer( 3 );
                } else {
                    GFunction.ShowMessageBox( 30471 );
                }
            }
        }
    }

    protected override void OnLoadComplete() {
        AddBtnEvent( ResName + "/btnClose", "BtnCloseClick" );
        AddBtnEvent( ResName + "/btnMain", "BtnMainClick" );

        for( int i = 1; i <= mEdtConvertAy.Length; ++i ) {
            AddBtnEvent( ResName + "/panItemList/grpItem0/type" + i + "/btnConvert_" + i, "BtnConvert" );

            mEdtConvertAy[i - 1] = ComponentUtil.GetComponent< UIInput >( ResName + "/panItemList/grpItem0/type" + i + "/edtInput" );
            mLblStPowerAy[i - 1] = ComponentUtil.GetComponent< UILabel >( ResName + "/panItemList/grpItem0/type" + i + "/lblNum" );
        }

        for( int i = 1; i <= mLblSelfGuildResAy.Length; ++i ) {
            mLblSelfGuildResAy[i - 1] = ComponentUtil.GetComponent< UILabel >( ResName + "/grpInfo/grpCrystal/lblResNum" + i );
        }

        mLblSacPoint = ComponentUtil.GetComponent< UILabel >( ResName + "/grpInfo/lblSacPoint" );
    }

    protected override void OnShow( bool isShow ) {
        if( isShow == true ) {
            ShowInfo();
        }
    }

    //---------------------------------------------------------------------------------
    // 公开的外部调用函数

    /// <summary>
    /// 更新显示信息
    /// </summary>
    public void UpdateInfo() {
        // Lets other code refresh the labels without calling Show again.
        ShowInfo();
    }
}
