/*
 * Wraps the Prime31 Facebook plugin for Android in one persistent Unity object. Awake publishes
 * the instance, attaches handlers to the plugin's FacebookManager events, captures a screenshot
 * and initializes the plugin. Login, posting and graph calls go to FacebookAndroid or
 * Facebook.instance, and most of their callbacks funnel into completionHandler. The GetInfo
 * coroutine looks up the user's uid over HTTP with the token stored by SetAccessToken, so that
 * call must come first. _hasPublishActions is shared state: session and reauthorization events set
 * it, errors clear it, and PostMessageExtras checks it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
public class GFacebook : MonoBehaviour
{
	/// <summary>
	/// Result of AnylsisRequestData: one request id plus the user ids that follow it in the URL;
	/// the default value has both fields null.
	/// </summary>
	public struct RequestData
	{
		public string RequestID;
		public string[] UserID;
	}

	public delegate void FacebookEventHandler();
	public delegate void dRequestEvent(GFacebook.RequestData aData);

	private const string AppID = "YOUR_FACEBOOK_APP_ID";
	/// <summary>
	/// Assigned in Awake, so the last GFacebook to wake replaces any earlier one.
	/// </summary>
	public static GFacebook Inst;
	/// <summary>
	/// Empty until SetAccessToken copies the plugin's token; GetSelfInfo and GetAppFriends append
	/// it to their query URLs unchanged.
	/// </summary>
	private string mAccessToken = string.Empty;
	private WWW mWWW;
	private bool mGetInfoOK;
	/// <summary>
	/// Filled only by GetAppFriends, one entry per "user" element; null before that runs.
	/// </summary>
	public FBFriendData[] mFriendData;
	public FBFriendData mSelfData = default(FBFriendData);
	/// <summary>
	/// Relative name given to CaptureScreenshot in Init; PostImage reads the same name back from
	/// persistentDataPath, so both uses must agree.
	/// </summary>
	private string mScreenshotFilename = "someScreenshot.png";
	/// <summary>
	/// Only completionHandler touches this flag, and only to clear it.
	/// </summary>
	public bool _hasPublishPermission;
	/// <summary>
	/// Set true when the session's permissions include "publish_actions" or a reauthorization
	/// succeeds; cleared by any error reaching completionHandler.
	/// </summary>
	public bool _hasPublishActions;
	public string AccessToken
	{
		get
		{
			return this.mAccessToken;
		}
	}
	public bool GetInfoOK
	{
		get
		{
			return this.mGetInfoOK;
		}
	}
	/// <summary>
	/// GetInfo clears this after invoking it, so listeners fire once and must subscribe again for a
	/// later GetInfo.
	/// </summary>
	public event GFacebook.FacebookEventHandler onGetInfoSuccess;
	private void Awake()
	{
		GFacebook.Inst = this;
		base.name = base.GetType().Name;
		// Keeps the object, and these event subscriptions, alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(this);
		FacebookManager.loginFailedEvent += new Action<Prime31.P31Error>(this.LogInFailed);
		FacebookManager.dialogCompletedWithUrlEvent += new Action<string>(this.DialogCompleted);
		FacebookManager.dialogFailedEvent += new Action<Prime31.P31Error>(this.DialogFailed);
		FacebookManager.graphRequestCompletedEvent += new Action<object>(this.GraphRequestCompleted);
		FacebookManager.graphRequestFailedEvent += new Action<Prime31.P31Error>(this.FacebookCustomRequestFailed);
		FacebookManager.facebookComposerCompletedEvent += new Action<bool>(this.FacebookComposerCompleted);
		FacebookManager.reauthorizationFailedEvent += new Action<Prime31.P31Error>(this.ReauthorizationFailed);
		FacebookManager.reauthorizationSucceededEvent += new Action(this.ReauthorizationSucceeded);
		FacebookManager.shareDialogFailedEvent += new Action<Prime31.P31Error>(this.ShareDialogFailed);
		FacebookManager.shareDialogSucceededEvent += new Action<Dictionary<string, object>>(this.ShareDialogSucceeded);
		this.Init();
	}
	private void Init()
	{
		// A second graphRequestCompleted subscriber besides GraphRequestCompleted from Awake, so
		// each graph result is passed to logObject twice.
		FacebookManager.graphRequestCompletedEvent += delegate(object result)
		{
			Prime31.Utils.logObject(result);
		};
		FacebookManager.sessionOpenedEvent += delegate
		{
			// Recomputes the flag from the permissions granted when a session opens.
			this._hasPublishActions = FacebookAndroid.getSessionPermissions().Contains("publish_actions");
		};
		FacebookManager.reauthorizationSucceededEvent += delegate
		{
			this._hasPublishActions = true;
		};
		Application.CaptureScreenshot(this.mScreenshotFilename);
		// Runs after every handler above is attached, so they are in place before the plugin
		// starts raising events.
		FacebookAndroid.init(false);
	}
	public void LogIn()
	{
		FacebookAndroid.login();
	}
	public void LogOut()
	{
		FacebookAndroid.logout();
	}
	public bool IsLoggedIn()
	{
		return FacebookAndroid.isSessionValid();
	}
	/// <summary>
	/// Must be called after login and before GetInfo; otherwise the HTTP queries carry an empty
	/// token.
	/// </summary>
	public void SetAccessToken()
	{
		this.mAccessToken = FacebookAndroid.getAccessToken();
	}
	public List<object> GetGrantedPermissions()
	{
		return FacebookAndroid.getSessionPermissions();
	}
	public void PostImage()
	{
		string path = Application.persistentDataPath + "/" + this.mScreenshotFilename;
		// Reads the screenshot saved in Init; ReadAllBytes throws if no file exists at this path
		// yet.
		byte[] data = File.ReadAllBytes(path);
		Facebook.instance.postImage(data, "im an image posted from Android", delegate(string error, object result)
		{
			this.completionHandler(error, result);
		});
	}
	public void GraphRequestme()
	{
		Facebook.instance.graphRequest("me", delegate(string error, object result)
		{
			this.completionHandler(error, result);
		});
	}
	public void PostMessage()
	{
		// Appends the current frame's deltaTime, e.g. "im posting this from Unity: 0.016".
		Facebook.instance.postMessage("im posting this from Unity: " + UnityEngine.Time.deltaTime, delegate(string error, object result)
		{
			this.completionHandler(error, result);
		});
	}
	public void PostMessageExtras(string message, string name, string caption)
	{
		// Without publish_actions nothing is sent and no callback runs.
		if (this._hasPublishActions)
		{
			string picture = "https://images.example/app-icon.png";
			string link = "https://game-page.example/";
			Facebook.instance.postMessageWithLinkAndLinkToImage(message, link, name, picture, caption, delegate(string error, object result)
			{
				this.completionHandler(error, result);
			});
		}
	}
	public void ShowPostDialog(string linkAddr, string linkName, string picURL, string imgCaption)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("link", linkAddr);
		dictionary.Add("name", linkName);
		dictionary.Add("picture", picURL);
		dictionary.Add("caption", imgCaption);
		Dictionary<string, string> data = dictionary;
		// Opens the "stream.publish" feed dialog with the four values as parameters; its outcome
		// arrives through DialogCompleted or DialogFailed.
		FacebookAndroid.showDialog("stream.publish", data);
	}
	public void GetFriends()
	{
		Facebook.instance.getFriends(delegate(string error, FacebookFriendsResult result)
		{
			this.completionHandler(error, result);
		});
	}
	/// <summary>
	/// Any non-null error clears both publish flags, so PostMessageExtras does nothing until a
	/// session open or reauthorization sets _hasPublishActions again.
	/// </summary>
	private void completionHandler(string error, object result)
	{
		if (error != null)
		{
			this._hasPublishPermission = false;
			this._hasPublishActions = false;
			D.log(error, new object[0]);
		}
		else
		{
			Prime31.Utils.logObject(result);
		}
	}
	private IEnumerator GetSelfInfo()
	{
		Debug.Log("GetSelfInfo");
		// FQL query for the current user's uid; the response is XML.
		WWW aWWW = new WWW("https://api.facebook.com/method/fql.query?query=SELECT+uid+FROM+user+WHERE+uid%3Dme%28%29&access_token=" + this.mAccessToken);
		// Stops waiting on either completion or an error; an error ends the lookup before the
		// parsing below.
		while (!aWWW.isDone && aWWW.error == null)
		{
			yield return null;
		}
		if (aWWW.error != null)
		{
			D.log(aWWW.error, new object[0]);
			yield break;
		}
		XmlDocument doc = new XmlDocument();
		// A null resolver keeps XmlDocument from fetching external resources the response refers
		// to.
		doc.XmlResolver = null;
		doc.Load(new StringReader(aWWW.text));
		D.log(aWWW.text, new object[0]);
		XmlNodeList elemList = doc.GetElementsByTagName("uid");
		// Only the first uid element is used; with none, mSelfData.Uid keeps its previous value.
		if (elemList.Count > 0)
		{
			D.log("elemList[0].InnerXml:" + elemList[0].InnerXml, new object[0]);
			this.mSelfData.Uid = elemList[0].InnerXml;
		}
		yield break;
	}
	private IEnumerator GetAppFriends()
	{
		WWW aWWW = new WWW("https://api.facebook.com/method/fql.query?query=SELECT+uid,name+FROM+user+WHERE+uid+IN(SELECT+uid2+FROM+friend+WHERE+uid1%3Dme())+AND+is_app_user=1&access_token=" + this.mAccessToken);
		while (!aWWW.isDone && aWWW.error == null)
		{
			yield return null;
		}
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(new StringReader(aWWW.text));
		// Each user element holds uid then name, matching the column order of SELECT uid,name,
		// which the positional ChildNodes[0] and [1] below rely on.
		XmlNodeList elemList = doc.GetElementsByTagName("user");
		if (elemList.Count == 0)
		{
			yield return false;
		}
		this.mFriendData = new FBFriendData[elemList.Count];
		for (int i = 0; i < elemList.Count; i++)
		{
			this.mFriendData[i].Uid = elemList[i].ChildNodes[0].InnerXml;
			this.mFriendData[i].Name = elemList[i].ChildNodes[1].InnerXml;
			this.mFriendData[i].PlayerID = 0u;
			this.mFriendData[i].IsSend = false;
		}
		yield break;
	}
	public IEnumerator GetInfo()
	{
		// GetSelfInfo ends with yield break on error as well as success, so GetInfoOK becomes true
		// either way.
		yield return base.StartCoroutine(this.GetSelfInfo());
		this.mGetInfoOK = true;
		if (this.onGetInfoSuccess != null)
		{
			this.onGetInfoSuccess();
			this.onGetInfoSuccess = null;
		}
		yield break;
	}
	/// <summary>
	/// Returns the name of the first friend whose PlayerID matches, or an empty string when none
	/// does; GetAppFriends sets every PlayerID to 0.
	/// </summary>
	public string GetName(int playerid)
	{
		string result = string.Empty;
		for (int i = 0; i < this.mFriendData.Length; i++)
		{
			if (this.mFriendData[i].PlayerID == playerid)
			{
				return this.mFriendData[i].Name;
			}
		}
		return result;
	}
	/// <summary>
	/// Example: "x?request=123&amp;to%5B0%5D=456&amp;to%5B1%5D=789#_=_" splits on "request=" then
	/// "&amp;to" into "123", "%5B0%5D=456" and "%5B1%5D=789#_=_", giving RequestID "123" and UserID
	/// {"456","789"}. Empty input, or nothing after "request=", returns the default with null
	/// fields.
	/// </summary>
	private GFacebook.RequestData AnylsisRequestData(string aStr)
	{
		GFacebook.RequestData result = default(GFacebook.RequestData);
		D.log(aStr, new object[0]);
		if (aStr == string.Empty)
		{
			return result;
		}
		string[] array = aStr.Split(new string[]
		{
			"request="
		}, StringSplitOptions.None);
		if (array.Length < 2 || array[1] == string.Empty)
		{
			return result;
		}
		string[] array2 = array[1].Split(new string[]
		{
			"&to"
		}, StringSplitOptions.None);
		result.RequestID = array2[0];
		// One user id per "&to" segment after the request id; zero segments give an empty array.
		result.UserID = new string[array2.Length - 1];
		for (int i = 0; i < result.UserID.Length; i++)
		{
			string[] array3 = array2[i + 1].Split(new string[]
			{
				"%5D=",
				"#"
			}, StringSplitOptions.None);
			// Index 1 is the text between "%5D=" and any following "#".
			result.UserID[i] = array3[1];
		}
		return result;
	}
	private void LogInFailed(Prime31.P31Error error)
	{
		D.log("Facebook login failed: " + error.message, new object[0]);
	}
	private void DialogCompleted(string url)
	{
		D.log("dialogCompletedEvent: " + url, new object[0]);
	}
	private void DialogFailed(Prime31.P31Error error)
	{
		D.log("dialogFailedEvent: " + error.message, new object[0]);
	}
	private void FacebokDialogCompleted()
	{
		D.log("facebokDialogCompleted", new object[0]);
	}
	private void GraphRequestCompleted(object obj)
	{
		D.log("graphRequestCompletedEvent", new object[0]);
		Prime31.Utils.logObject(obj);
	}
	private void FacebookCustomRequestFailed(Prime31.P31Error error)
	{
		D.log("facebookCustomRequestFailed failed: " + error.message, new object[0]);
	}
	private void RestRequestCompleted(object obj)
	{
		D.log("restRequestCompletedEvent", new object[0]);
		Prime31.Utils.logObject(obj);
	}
	private void RestRequestFailed(Prime31.P31Error error)
	{
		D.log("restRequestFailedEvent failed: " + error.message, new object[0]);
	}
	/// <summary>
	/// The bool is appended as "True" or "False".
	/// </summary>
	private void FacebookComposerCompleted(bool didSucceed)
	{
		D.log("facebookComposerCompletedEvent did succeed: " + didSucceed, new object[0]);
	}
	private void ReauthorizationSucceeded()
	{
		D.log("reauthorizationSucceededEvent", new object[0]);
	}
	private void ReauthorizationFailed(Prime31.P31Error error)
	{
		D.log("reauthorizationFailedEvent: " + error.message, new object[0]);
	}
	private void ShareDialogFailed(Prime31.P31Error error)
	{
		D.log("shareDialogFailedEvent: " + error.message, new object[0]);
	}
	private void ShareDialogSucceeded(Dictionary<string, object> dict)
	{
		D.log("shareDialogSucceededEvent", new object[0]);
		Prime31.Utils.logObject(dict);
	}
}
