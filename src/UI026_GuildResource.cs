/*
 * Lets a guild member donate three kinds of guild resource. The window shows the player's own
 * holdings, the guild's totals and the contribution points from GData, and each donate button
 * checks the typed amount before sending it to the server. UpdateInfo redraws the figures from
 * GData. The close, main and convert buttons each hide and destroy this window before moving to
 * another one.
 */
using UnityEngine;

public class UI026_GuildResource : UISingleton<UI026_GuildResource>
{
    private UILabel[] mLblSelfGuildResAy = new UILabel[3]; // 個人公會資源
    private UILabel[] mLblGuildResAy     = new UILabel[3]; // 目前公會資源
    private UIInput[] mEdtNumToSacAy     = new UIInput[3]; // 欲上繳資源數量
    private UILabel   mLblSacPoint       = null;           // 貢獻點數

    /// <summary>
    /// 顯示更新
    /// </summary>
    private void ShowInfo()
    {
        for (int i = 0; i < 3; ++i)
        {
            mLblSelfGuildResAy[i].text = GData.mSelfGuildResAy[i].ToString("#,0");
            mLblGuildResAy[i].text     = GData.mTempGuildData.guildResAy[i].ToString("#,0");
        }
        mLblSacPoint.text = GData.SacPoint.ToString();
    }

    /// <summary>
    /// 關閉
    /// </summary>
    private void Close()
    {
        Show(false);
        UISingleton<UI026_GuildResource>.DestroyInst();
    }

    /// <summary>
    /// 關閉公會訊息界面
    /// </summary>
    private void DestroyRelatedUI()
    {
        if (UISingleton<UI026_GuildInfo>.IsExist)
            UISingleton<UI026_GuildInfo>.DestroyInst();
    }

    /// <summary>
    /// 捐獻資源
    /// </summary>
    private void BtnSacClick(GameObject gObj)
    {
        // Buttons are named btnSac_1 to btnSac_3, so splitting on '_' gives the 1-based resource
        // number; idx - 1 indexes the arrays while idx itself is sent. An empty input field does
        // nothing.
        string[] sAy = gObj.name.Split('_');
        int idx = 0;
        if (int.TryParse(sAy[1], out idx))
        {
            if (mEdtNumToSacAy[idx - 1].text != string.Empty)
            {
                // 輸入值
                int inputValue = StringUtil.ToInt(mEdtNumToSacAy[idx - 1].text);

                // 檢查值
                if ((inputValue > GData.mSelfGuildResAy[idx - 1]) || (inputValue <= 0))
                {
                    GFunction.ShowMessageBox(30470);
                    return;                    
                }
                
                // Reached only for an amount from 1 up to the player's own holding of that
                // resource; with 300 held, 500 or 0 stop above with message 30470. The request
                // carries the resource number as a byte and the amount as a uint.
                MonoSingleton<Com_Socket>.Inst.Push<byte>( (byte)idx );
                MonoSingleton<Com_Socket>.Inst.Push<uint>( (uint)inputValue );
                MonoSingleton<Com_Socket>.Inst.SendMsg( 18, 43 );
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer( 18, 43 );
            }
        }
    }

    /// <summary>
    /// 界面-關閉
    /// </summary>
    private void BtnCloseClick()
    {
        // Hides and destroys this window, then shows the guild info window again.
        Close();
        UISingleton<UI026_GuildInfo>.Inst.Show(true);
    }

    /// <summary>
    /// 界面-回首頁
    /// </summary>
    private void BtnMainClick()
    {
        // Also destroys the guild info window, when one exists, before the main window appears.
        Close();
        DestroyRelatedUI();
        UISingleton<UI001_Main>.Inst.Show(true);
    }

    /// <summary>
    /// 兌換點數
    /// </summary>
    private void BtnConverClick()
    {
        Close();
        UISingleton<UI026_GuildConvert>.Inst.Show(true);
    }

    protected override void OnLoadComplete()
    {
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");
        AddBtnEvent(ResName + "/btnConvert", "BtnConverClick");
        
        mLblSacPoint = ComponentUtil.GetComponent<UILabel>(ResName + "/grpInfo/lblSacPoint");

        // Runs 1 to 3 because the UI paths use 1-based suffixes; the arrays are filled at i - 1.
        for (int i = 1; i <= 3; ++i)
        {
            AddBtnEvent(ResName + "/panList/grp" + i.ToString() + "/btnSac_" + i.ToString(), "BtnSacClick");
            mLblSelfGuildResAy[i - 1] = ComponentUtil.GetComponent<UILabel>(ResName + "/grpInfo/grpCrystal/lblResNum" + i.ToString());
            mLblGuildResAy[i - 1] = ComponentUtil.GetComponent<UILabel>(ResName + "/panList/grp" + i.ToString() + "/lblGuildRes");
            mEdtNumToSacAy[i - 1] = ComponentUtil.GetComponent<UIInput>(ResName + "/panList/grp" + i.ToString() + "/edtInput");
        }
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ShowInfo();
        }
    }

    public void UpdateInfo()
    {
        ShowInfo();
    }
}
