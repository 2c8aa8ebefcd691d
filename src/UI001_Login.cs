/*
 * Login screen. On load it caches the account, password and server-address labels and wires button
 * B0 to Connect. On show it prefills the saved credentials and, outside debug, hides the server
 * controls. Connect and ChgSvr open the socket, and DoLogin checks both fields before pushing the
 * login message onto the socket and waiting for the server's answer.
 */
using System.Text.RegularExpressions;
using UnityEngine;



public class UI001_Login:UISingleton<UI001_Login>
{
	private GameObject mBtnSrv;
	private GameObject mInputSrv;
	private UILabel mACLabel;
	private UILabel mPWLabel;
	private UILabel mIPLabel;
	private UILabel[] mErrorLabel=new UILabel[2];
	private void Connect() {
        // Debug builds use the typed address when it is not empty, and otherwise the fixed game
        // server IP. The port is the fixed one in both cases.
        if (GDefine._Debug && mIPLabel.text != string.Empty)
        {
			MonoSingleton<Com_Socket>.Inst.SocketConnect(mIPLabel.text, GDefine.GAME_SERVER_PORT);
		}
		else 
		{
            MonoSingleton<Com_Socket>.Inst.SocketConnect(GDefine.GAME_SERVER_IP, GDefine.GAME_SERVER_PORT);
		}
	}
	/// <summary>
	/// Debug accepts any non-empty text. Otherwise the pattern needs a letter or digit first, then
	/// 3 to 15 word characters, so 4 to 16 in total: "ab12" passes, while "abc" is too short and
	/// "_abc" starts wrong.
	/// </summary>
	bool IsAlphaNumeric(string str)
	{
		if(GDefine._Debug)
			return str!=string.Empty;
		else
			return str!=string.Empty && Regex.IsMatch(str, @"^[a-zA-Z0-9]\w{3,15}$")?true:false;
	}
	private void ChgSvr()
	{
        // Unlike Connect, this uses the typed address in any build and does nothing when it is
        // empty.
        if (mIPLabel.text != string.Empty)
        {
			MonoSingleton<Com_Socket>.Inst.SocketConnect(mIPLabel.text, GDefine.GAME_SERVER_PORT);
		}
	}
	protected override void OnLoadComplete ()
	{
		mBtnSrv = GameObjectUtil.FindChildGameObjectByName(gameObject,"B1");
		mInputSrv = GameObjectUtil.FindChildGameObjectByName(gameObject,"I2");
		AddBtnEvent("UI001_Login/B0","Connect");
		// The server button starts hidden on load in every build, so only OnShow's debug path
		// leaves its visibility untouched.
		GameObjectUtil.SetGobjActive(mBtnSrv,false);
		mACLabel = ComponentUtil.GetComponent<UILabel>("UI001_Login/I0/Label");
		mPWLabel = ComponentUtil.GetComponent<UILabel>("UI001_Login/I1/Label");
		mIPLabel = mInputSrv.GetComponentInChildren<UILabel>();
		mErrorLabel[0]=ComponentUtil.GetComponent<UILabel>("UI001_Login/L2");
		mErrorLabel[1]=ComponentUtil.GetComponent<UILabel>("UI001_Login/L3");
	}
	protected override void OnShow (bool show)
	{
		if(show)
		{
			// Both error labels get common string 10061 on show, and DoLogin clears each one once
			// its field passes.
			mErrorLabel[0].text=GFunction.GetCommStr(10061);
			mErrorLabel[1].text=GFunction.GetCommStr(10061);
			mACLabel.text=GPlayerPrefs.AccountName;
			mPWLabel.text=GPlayerPrefs.Password;
			if(!GDefine._Debug)
			{
				GameObjectUtil.SetGobjActive(mBtnSrv,false);
				GameObjectUtil.SetGobjActive(mInputSrv,false);
			}
		}
	}
	public void CloseUI()
	{
		Show(false);
		MonoSingleton<UI001_Login>.DestroyInst();
	}
	public void DoLogin()
	{
		// The account is checked before the password. The first failure sets its error label and
		// returns, so nothing is pushed or sent.
		if(!IsAlphaNumeric(mACLabel.text))
		{
			mErrorLabel[0].text=GFunction.GetCommStr(10061);
			return;
		}
		else
			mErrorLabel[0].text=string.Empty;
		if(!IsAlphaNumeric(mPWLabel.text))
		{
			mErrorLabel[1].text=GFunction.GetCommStr(10061);
			return;
		}
		else
			mErrorLabel[1].text=string.Empty;
		// The fields are pushed in exactly this order and then sent together as message 1,1, so
		// reordering them changes the message body.
		MonoSingleton<Com_Socket>.Inst.Push<int> (10131);
		MonoSingleton<Com_Socket>.Inst.Push<uint> (GData.mCheckCode);
		MonoSingleton<Com_Socket>.Inst.Push<string> (mACLabel.text);
		MonoSingleton<Com_Socket>.Inst.Push<string> (mPWLabel.text);
		MonoSingleton<Com_Socket>.Inst.Push<byte> ((byte)1);
		MonoSingleton<Com_Socket>.Inst.Push<byte> ((byte)0);
		MonoSingleton<Com_Socket>.Inst.Push<byte> ((byte)0);
		MonoSingleton<Com_Socket>.Inst.SendMsg (1,1);
		// The wait ends on the login result 1,0 (NetMsg_001_000), as GFunction.AutoLogin's does.
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer (1,0);
	}
}
