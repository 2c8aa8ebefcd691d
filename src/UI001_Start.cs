/*
 * Runs the title-screen login. It picks which login buttons to show from the saved account, the
 * area and the build flags. It runs the chosen sign-in (device id, GFacebook, GDaldarioConnector
 * or a manual login screen) and lets the player pick a game server from a scrollable list. Each
 * click handler records the method in mLogInType and calls Connect; the public ChkLogin later
 * reads mLogInType to send the matching login request, so the type must be set first.
 * OnLoadComplete must fill the button and server-row references before OnShow or ShowLogIn use
 * them.
 */
using System;
using System.Xml; 
using UnityEngine;
using Prime31;
using Holoville.HOTween;
using Ionic.Zlib;
 
public class UI001_Start : UISingleton<UI001_Start> {
	private const string TOKEN = "auth_key";
    private const string TOKEN_SECRET = "auth_secret_key";
	/// <summary>
	/// Vertical spacing between server rows: item_1's y minus item_0's y, added once per row when
	/// extra rows are cloned.
	/// </summary>
	private float mDisY;
	/// <summary>
	/// Set true by a completed GFacebook or GDaldarioConnector sign-in and false when they fail; in
	/// the _Is168 build ShowLogIn hides the Daldario button while it is true.
	/// </summary>
	private bool mIsLogInSuccess;
    private bool mOnTweetLogin;
	/// <summary>
	/// Slots as wired in OnLoadComplete: 0 device-id login, 1 GFacebook, 2 Daldario, 3 the TWLogin
	/// handler.
	/// </summary>
	private GameObject []mLogInBtn	= new GameObject[4];
	private GameObject mTouchScreen, mSelfLogIn, mBtnShowSvrList, mPanSvrList;
	private GameObject mUserContractObj;
	private UIDraggablePanel mPanDrag;
	/// <summary>
	/// One entry per server row, sized to the larger of four and the server count.
	/// </summary>
	private TOneItem[] mSvrItemList;
	public string mTempFBId = string.Empty;
	/// <summary>
	/// ChkLogin dispatches on this value, so handlers set it before calling Connect.
	/// </summary>
	public LogInType mLogInType;
//> CO.Versus.UI.LoginUI ================================================
    private void Connect() {
        // Only opens the game socket; the login request itself is chosen by ChkLogin from
        // mLogInType.
        Com_Socket.Inst.SocketConnect(GDefine.GAME_SERVER_IP, 5169);
    }

    private void OpenLogin() {
        UI001_Login.Inst.Show(true);
        CameraEff.Inst.StartEff(ENewCamEffect.FadeIn, 0.0f);
        // CloseUI destroys this singleton instance, so nothing here should run after OpenLogin.
        CloseUI();
    }

	private void HideAllBtn() {
		GameObjectUtil.SetGobjActive(mLogInBtn[0], false);		
		GameObjectUtil.SetGobjActive(mLogInBtn[1], false);
		GameObjectUtil.SetGobjActive(mLogInBtn[2], false);
		GameObjectUtil.SetGobjActive(mLogInBtn[3], false);
		GameObjectUtil.SetGobjActive(mTouchScreen, false);		
		GameObjectUtil.SetGobjActive(mSelfLogIn, false);
	}

	private void TouchScreenClick() {
		mLogInType = LogInType.TouchScreen;
		Connect();
	}
	
	private void TouchScreen() {
		GFunction.AutoLogin();
	}

	private void SelfLogIn() {
		HideAllBtn();
		// A touch-screen login that fell back here keeps its type, so ChkLogin still takes the
		// auto-login path; any other type, including UDID from the empty-device-id fallback,
		// becomes Self.
		if(mLogInType != LogInType.TouchScreen)
			mLogInType = LogInType.Self;
        // If a camera effect is already running, no second fade-out is started and the login
        // screen opens at once instead of waiting for the fade callback.
        if (!CameraEff.Inst.IsEffing)
            CameraEff.Inst.StartEff(ENewCamEffect.FadeOut, 0.0f, OpenLogin);
        else
            OpenLogin();
	}

	private void BtnChgSvrClick() {
		// The server number is applied before the list closes; ShowLogIn then restores the
		// buttons.
		GData.ChangeServeNO(GetNowSelSvrNO());
		GameObjectUtil.SetGobjActive(mPanSvrList, false);
		ShowLogIn(true);
	}

	/// <summary>
	/// Returns the first visible, checked row whose number is still in GData.mServerDataDic, and
	/// scrolls the list to it. A checked row missing from the dictionary is passed over, and with
	/// no match the result is server 1.
	/// </summary>
	private ushort GetNowSelSvrNO() {
		for(int i = 0;i < mSvrItemList.Length;i++)
			if(mSvrItemList[i].oneItem.activeSelf && mSvrItemList[i].cbxChk.isChecked) {
				SetPanDragRelativePos(i);
				if(GData.mServerDataDic.ContainsKey(mSvrItemList[i].servNO))
					return mSvrItemList[i].servNO;
			}
		return 1;
	}

	private void SetPanDragRelativePos(int aIdx) {
		// Only lists longer than the four visible rows scroll. Rows 0-3 pin to the top, the last
		// four pin to the bottom, and the others map to index over count; with 10 servers, row 4
		// gives 0.4, row 5 gives 0.5 and rows 6-9 give 1.0.
		if(GData.mServerDataDic.Count > 4) {
			if(aIdx <= 3)
				mPanDrag.relativePositionOnReset.y = 0.0f;
			else if(aIdx >= GData.mServerDataDic.Count - 4)
				mPanDrag.relativePositionOnReset.y = 1.0f;
			else
				mPanDrag.relativePositionOnReset.y = aIdx / (float)GData.mServerDataDic.Count;
		}
	}

	private void ShowSvrListClick() {
		GameObjectUtil.SetGobjActive(mPanSvrList, true);
		// ResetPosition applies relativePositionOnReset, so the list opens scrolled to the row
		// chosen by SetPanDragRelativePos.
		mPanDrag.ResetPosition();
	}

	private void SetSvrList() {
		int i = 0;
		// Rows follow the dictionary's enumeration order, and only the row for GData.mServerNO is
		// checked; mSvrItemList was sized from the same dictionary in OnLoadComplete.
		foreach(ushort key in GData.mServerDataDic.Keys) {
			mSvrItemList[i].lblName.text = GData.mServerDataDic[key].gsName;
			mSvrItemList[i].servNO = key;
			if(key == GData.mServerNO) {
				mSvrItemList[i].cbxChk.isChecked = true;
				SetPanDragRelativePos(i);
			}
			else
				mSvrItemList[i].cbxChk.isChecked = false;
			GameObjectUtil.SetGobjActive(mSvrItemList[i].oneItem, true);
			i++;
		}
		// When there are fewer than four servers, the leftover scene rows are hidden.
		for(int j = i;j < mSvrItemList.Length;j++)
			GameObjectUtil.SetGobjActive(mSvrItemList[j].oneItem, false);

		mPanDrag.ResetPosition();
	}

	private void ChkShowBtnSvrSel() {
		if(GData.mServerDataDic.Count <= 1)
			GameObjectUtil.SetGobjActive(mBtnShowSvrList, false);
		else
			GameObjectUtil.SetGobjActive(mBtnShowSvrList, true);
	}

	private void ChkShowSvrList() {
		// The list opens by itself only when there is more than one server and no saved account
		// name or password.
		if(GData.mServerDataDic.Count <= 1)
			GameObjectUtil.SetGobjActive(mPanSvrList, false);
		else if(GPlayerPrefs.AccountName == string.Empty || GPlayerPrefs.Password == string.Empty)
			GameObjectUtil.SetGobjActive(mPanSvrList, true);
		else
			GameObjectUtil.SetGobjActive(mPanSvrList, false);
	}

	private void B_ShowContract() {
		GAndroidKit.ShowWebPage(string.Empty, "http://policy.example/Policy/sk.htm");
	}

	private void B_DenyContract() {
		// Declining the contract fades out and then quits the application.
		CameraEff.Inst.StartEff(ENewCamEffect.FadeOut, 0.0f, QuitGame);
	}

	private void B_AgreeContract() {
		// Stored in player prefs, so ShowLogIn stops showing the contract panel on later starts.
		GPlayerPrefs.IsAgreeContract = true;
		GameObjectUtil.SetGobjActive(mUserContractObj, false);
	}

    // 退出游戏
	private void QuitGame() {
		Application.Quit();
	}
//< CO.UI.LoginUI ================================================	
//> CO.Versus.UI.LoginUI ================================================
    private string DeviceUniqueIdentifier {
        get {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
    private void UDIDLoginClick() {
        mLogInType = LogInType.UDID;
        Connect();
    }

    private void UDIDLogin() {
        mLogInType = LogInType.UDID;
        HideAllBtn();
        // The device identifier is the login key; if it is empty, the code falls back to the
        // manual login screen.
        if (DeviceUniqueIdentifier != string.Empty) {
            GFunction.UDIDLogin(DeviceUniqueIdentifier);
        }
        else {
            SelfLogIn();
        }
    }

    private void FBLogin() {
        // Any existing session or token is dropped first, so LogIn starts from a fresh session.
        if (GFacebook.Inst.IsLoggedIn() || GFacebook.Inst.AccessToken != string.Empty)
            GFacebook.Inst.LogOut();
        mLogInType = LogInType.FB;
        HideAllBtn();
        // Both handlers are added on each attempt and both are removed in FBLoginSuccess and in
        // FBLoginFailed, so repeated attempts do not stack subscriptions.
        FacebookManager.sessionOpenedEvent += FBLoginSuccess;
        FacebookManager.loginFailedEvent += FBLoginFailed;
        GFacebook.Inst.LogIn();
    }

    private void FBLoginSuccess() {
        D.log("FBLoginSuccess");
        FacebookManager.sessionOpenedEvent -= FBLoginSuccess;
        FacebookManager.loginFailedEvent -= FBLoginFailed;
        // A session alone is not enough: the user id comes from GetInfo, and only GetFBIDSuccess
        // stores it and connects.
        GFacebook.Inst.onGetInfoSuccess += GetFBIDSuccess;
        GFacebook.Inst.SetAccessToken();	
        CoroutineManager.StartCoroutineEx(GFacebook.Inst.GetInfo());
    }

    private void FBLoginFailed(P31Error error) {
        mIsLogInSuccess = false;
        FacebookManager.sessionOpenedEvent -= FBLoginSuccess;
        FacebookManager.loginFailedEvent -= FBLoginFailed;
        ShowLogIn(true);
    }

    private void GetFBIDSuccess() {
        D.log("GetFBIDSuccess");
        mIsLogInSuccess = true;
        GFacebook.Inst.onGetInfoSuccess -= GetFBIDSuccess;
        // ChkLogin sends mTempFBId for LogInType.FB and sends nothing while it is empty.
        mTempFBId = GFacebook.Inst.mSelfData.Uid;
        Connect();
    }

    private void P168Login() {
        mLogInType = LogInType.Daldario;
        // Unlike FBLogin, this does not hide the buttons until success; each callback removes both
        // handlers.
        GDaldarioConnector.OnLoginFail += P168LoginFail;
        GDaldarioConnector.OnLoginSuccess += P168LogInSuccessed;
        GDaldarioConnector.Login();
    }

    private void P168LogInSuccessed(string msg) {
        D.log("DaldarioLogInSuccessed");
        mIsLogInSuccess = true;
        HideAllBtn();
        GDaldarioConnector.OnLoginFail -= P168LoginFail;
        GDaldarioConnector.OnLoginSuccess -= P168LogInSuccessed;
        Connect();
    }

    private void P168LoginFail(string iMessage) {
        mIsLogInSuccess = false;
        GDaldarioConnector.OnLoginFail -= P168LoginFail;
        GDaldarioConnector.OnLoginSuccess -= P168LogInSuccessed;
        // The message is comma-separated, with the error code in the second field; a message whose
        // second field is E003 shows string 10133 under title 10130. A message with fewer than two
        // fields, or a code not listed, shows nothing.
        string[] s = iMessage.Split(new char[] { ',' });
        if (s.Length < 2) return; // ERROR
        switch (s[1]) {
            case "E001": // LOGIN_FULL
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10130), GFunction.GetCommStr(10131));
                break;
            case "E002": // ALREADY_LOGIN
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10130), GFunction.GetCommStr(10132));
                break;
            case "E003": // LOGIN_TIMEOUT
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10130), GFunction.GetCommStr(10133));
                break;
            case "E006": // BANK_ACCOUNT_LOCKED
            case "E007": // ACCOUNT_LOCKED
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10130), GFunction.GetCommStr(10134));
                break;
            case "E008": // USERNAME_NOT_EXIST
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10130), GFunction.GetCommStr(10135));
                break;
            case "E009": // INVALID_USERNAME
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10130), GFunction.GetCommStr(10136));
                break;
            case "E010": // INVALID_PASSWORD
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10130), GFunction.GetCommStr(10137));
                break;
        }
    }
//< CO.Versus.UI.LoginUI ================================================
//> CO.Versus.UI.LoginUI ================================================
    private string GetTwitterToken(string key) {
        string path = string.Empty;
        path = "data/data/com.example.game/shared_prefs/Twitter_Preferences.xml";
        XmlDocument document = new XmlDocument();
        // A null resolver stops Load from fetching external DTDs or entities that the file
        // references.
        document.XmlResolver = null;
        document.Load(path);
        // Expects a root element named map whose children carry a name attribute. It returns the
        // inner text of the first child whose name equals key, or an empty string; Load throws if
        // the file cannot be read.
        var sels = document.SelectSingleNode("map").ChildNodes;
        foreach(XmlElement item in sels) {
            if(item.GetAttribute("name") == key)
                return item.InnerText;
        }
        return string.Empty;
    }
//< CO.Versus.UI.LoginUI ================================================	
	//===========自動調用方法===========
	protected override void OnLoadComplete() {
		// Names map to slots out of order: B5 is slot 2 and B6 is slot 3, while B2 and B3 are the
		// touch-screen and manual-login buttons.
		mLogInBtn[0] = GameObjectUtil.FindChildGameObjectByName(gameObject, "B0");
		mLogInBtn[1] = GameObjectUtil.FindChildGameObjectByName(gameObject, "B1");
		mLogInBtn[2] = GameObjectUtil.FindChildGameObjectByName(gameObject, "B5");
		mLogInBtn[3] = GameObjectUtil.FindChildGameObjectByName(gameObject, "B6");
		mTouchScreen = GameObjectUtil.FindChildGameObjectByName(gameObject, "B2");
		mSelfLogIn = GameObjectUtil.FindChildGameObjectByName(gameObject, "B3");
		mBtnShowSvrList = GameObjectUtil.FindChildGameObjectByName(gameObject, "B4");
		mPanSvrList = GameObjectUtil.FindChildGameObjectByName(gameObject, "panSvrSel");
		mPanDrag = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/panSvrSel/panSvrList");

		UILabel lblVer = ComponentUtil.GetComponent<UILabel>(ResName + "/lblVer");
		if(lblVer != null)
			lblVer.text = "Ver 1.1.4";

		// Handlers are bound by method name string, so renaming a handler method also requires
		// changing the string here.
		AddBtnEvent(mLogInBtn[0], "UDIDLoginClick");
		AddBtnEvent(mLogInBtn[1], "FBLogin");
		AddBtnEvent(mLogInBtn[2], "P168Login");
		AddBtnEvent(mLogInBtn[3], "TWLogin");
		AddBtnEvent(mTouchScreen, "TouchScreenClick");
		AddBtnEvent(mSelfLogIn, "SelfLogIn");
		AddBtnEvent(mBtnShowSvrList, "ShowSvrListClick");
		AddBtnEvent(ResName + "/panSvrSel/btnChgSvr", "BtnChgSvrClick");
		if(GData.mServerDataDic.Count > 4)
			mSvrItemList = new TOneItem[GData.mServerDataDic.Count];
		else
			mSvrItemList = new TOneItem[4];
		int i = 0;
		// The first four rows already exist in the scene. Each checkbox gets the drag panel as
		// radio root, so checking one row unchecks the others.
		for(;i < 4;i++) {
			mSvrItemList[i].oneItem = GameObject.Find(ResName + "/panSvrSel/panSvrList/item_" + i.ToString());
			mSvrItemList[i].lblName = ComponentUtil.GetComponent<UILabel>(ResName + "/panSvrSel/panSvrList/item_" + i.ToString() + "/lblName");
			mSvrItemList[i].cbxChk = ComponentUtil.GetComponent<UICheckbox>(ResName + "/panSvrSel/panSvrList/item_" + i.ToString() + "/cbxChk");
			mSvrItemList[i].cbxChk.radioButtonRoot = mPanDrag.gameObject.transform;
		}
		mDisY = mSvrItemList[1].oneItem.transform.localPosition.y - mSvrItemList[0].oneItem.transform.localPosition.y;
		if(GData.mServerDataDic.Count > 4) {
			for(i = 4;i < GData.mServerDataDic.Count;i++) {
				// Extra rows clone item_0, are reparented to the drag panel and are placed one
				// mDisY past the previous row; row 4 sits at row 3's y plus mDisY. The clone is
				// renamed item_i before its label and checkbox are looked up by a path that
				// depends on that name.
				mSvrItemList[i].oneItem = Instantiate(mSvrItemList[0].oneItem) as GameObject;
				mSvrItemList[i].oneItem.transform.parent = mPanDrag.gameObject.transform;
				mSvrItemList[i].oneItem.transform.localPosition = Vector3.zero;
				TransformUtil.SetLocalPositionY(mSvrItemList[i].oneItem.transform, mSvrItemList[i - 1].oneItem.transform.localPosition.y + mDisY);
				mSvrItemList[i].oneItem.name = "item_" + i.ToString();
				// Setting the parent keeps the world scale and changes the local scale, so the
				// local scale is reset to one.
				mSvrItemList[i].oneItem.transform.localScale = Vector3.one;
				mSvrItemList[i].lblName = ComponentUtil.GetComponent<UILabel>(ResName + "/panSvrSel/panSvrList/item_" + i.ToString() + "/lblName");
				mSvrItemList[i].cbxChk = ComponentUtil.GetComponent<UICheckbox>(ResName + "/panSvrSel/panSvrList/item_" + i.ToString()+ "/cbxChk");
				mSvrItemList[i].cbxChk.radioButtonRoot = mPanDrag.gameObject.transform;
			}
		}
		SetSvrList();
		mUserContractObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "P0");

		AddBtnEvent(ResName + "/P0/B0", "B_ShowContract");
		AddBtnEvent(ResName + "/P0/B1", "B_DenyContract");
		AddBtnEvent(ResName + "/P0/B2", "B_AgreeContract");
	}
    protected override void OnShow(bool show) {
    	// Skipped while mOnTweetLogin is set; otherwise every button is hidden and then re-enabled
    	// from the current state.
    	if(show && !mOnTweetLogin) {
	    	HideAllBtn();
	    	ShowLogIn(true);
		    ChkShowBtnSvrSel();
			ChkShowSvrList();
		}
	}
	//===========論遊戲方法===========
	public void ShowLogIn(bool show) {
		// The contract panel shows only in the Japan area, until the player agrees.
		GameObjectUtil.SetGobjActive(mUserContractObj, (int)GDefine._Area == (int)EArea.Japan && GPlayerPrefs.IsAgreeContract == false);

		if(GDefine._Debug)
			GameObjectUtil.SetGobjActive(mSelfLogIn, true);

		// The _Is168 build offers only the Daldario button. Other builds show first-login options
		// when no account name is saved, and only the touch-screen button once one is saved.
		if(GDefine._Is168)
			GameObjectUtil.SetGobjActive(mLogInBtn[2], !mIsLogInSuccess);
		else {
			if(GPlayerPrefs.AccountName == string.Empty) {
                // In China the device-id button is moved to the fixed position (0, -180).
                if(GDefine._Area == EArea.China)
                    mLogInBtn[0].transform.localPosition = new Vector3(0, -180, 0f);
				GameObjectUtil.SetGobjActive(mLogInBtn[0], true);
				// The GFacebook button is hidden in Japan and China; slot 3 shows only in Japan.
				if(GDefine._Area == EArea.Japan || GDefine._Area == EArea.China)
					GameObjectUtil.SetGobjActive(mLogInBtn[1], false);
				else
					GameObjectUtil.SetGobjActive(mLogInBtn[1], true);
				GameObjectUtil.SetGobjActive(mLogInBtn[3], GDefine._Area == EArea.Japan);
				GameObjectUtil.SetGobjActive(mTouchScreen, false);		
			}
			else {
				GameObjectUtil.SetGobjActive(mLogInBtn[0], false);		
				GameObjectUtil.SetGobjActive(mLogInBtn[1], false);
				GameObjectUtil.SetGobjActive(mLogInBtn[3], false);
				GameObjectUtil.SetGobjActive(mTouchScreen, true);				
			}
		}
	}

	//*********開啟關閉各種畫面
	public void CloseUI(){
		// Hides the screen, then destroys the singleton instance.
		Show(false);
        DestroyInst();
	}

	/// <summary>
	/// Returns true when a login request was started for mLogInType. FB with an empty mTempFBId
	/// returns false, and Daldario without a MemberID shows its button again and returns false.
	/// Types without a case, such as Self, do nothing and return false.
	/// </summary>
	public bool ChkLogin() {
		bool result = false;
		switch(mLogInType) {
			case LogInType.FB:
				if(mTempFBId != string.Empty) {
					GFunction.FBLogin(mTempFBId);
					result = true;
				}
				break;
			case LogInType.UDID:
				// UDIDLogin may fall back to the manual login screen and is still counted as
				// handled.
				UDIDLogin();
				result = true;
				break;
			case LogInType.TouchScreen:
				TouchScreen();
				result = true;
				break;
			case LogInType.Daldario:
				if(GDaldarioConnector.MemberID != string.Empty) {
					GFunction.P168Login(GDaldarioConnector.MemberID);
					result = true;
				}
				else
					GameObjectUtil.SetGobjActive(mLogInBtn[2], true);
				break;
		}

		return result;
	}

	/// <summary>
	/// Holds one server row. As a struct, its fields are assigned directly on the array element
	/// through mSvrItemList[i]; copying an element into a local first would change only the copy.
	/// </summary>
	private struct TOneItem {
		public GameObject oneItem;
		public UILabel lblName;
		public UICheckbox cbxChk;
		public ushort servNO;

		private TOneItem(bool boolFlag) {
			oneItem = null;
			lblName = null;
			cbxChk = null;
			servNO = 0;
		}
	}
}
