/*
 * Bridges the game to an Android payment and login layer through the Unity player activity, and
 * settles purchases with the game server. Login and Pay call Java methods on the current activity,
 * and the public *Event handlers take result strings and raise the static events. Once the first
 * enabled instance has subscribed, ProcessPay parses a pay success and saves it to 168Order.xml.
 * ContinuePay, ReSend or ProcessUnfinishedPay later load that file and post it with ProcessOrder.
 * The file is deleted only for server replies 0, 1 and 2 or an empty order ID, so other outcomes
 * leave it for a retry.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;
public class GDaldarioConnector : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance that reaches Start while GDefine._Is168 is true; later
	/// instances never replace it.
	/// </summary>
	private static GDaldarioConnector mConnector;
	private static Dictionary<string, int> es;
	/// <summary>
	/// Member ID from the last login success. Until one arrives it stays empty, and Pay then builds
	/// the order suffix from the timestamp alone.
	/// </summary>
	private static string mMemberID = string.Empty;
	public static event Action<string> OnLoginSuccess;
	public static event Action<string> OnLoginFail;
	public static event Action<string> OnPaySuccess;
	public static event Action<string> OnPayFail;
	public static GDaldarioConnector Connector
	{
		get
		{
			return GDaldarioConnector.mConnector;
		}
	}
	public static string MemberID
	{
		get
		{
			return GDaldarioConnector.mMemberID;
		}
	}
	/// <summary>
	/// When the flag is off, only this component is destroyed, not its GameObject. The registration
	/// guard keeps a second instance from subscribing ProcessPay and PayFailed again, so one pay
	/// result is handled once.
	/// </summary>
	private void Start()
	{
		if (!GDefine._Is168)
		{
			UnityEngine.Object.Destroy(this);
			return;
		}
		if (GDaldarioConnector.mConnector == null)
		{
			GDaldarioConnector.mConnector = this;
			GDaldarioConnector.OnPaySuccess += new Action<string>(this.ProcessPay);
			GDaldarioConnector.OnPayFail += new Action<string>(this.PayFailed);
		}
	}
	public static void Login()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				androidJavaObject.Call("Login", new object[]
				{
					string.Empty
				});
			}
		}
	}
	public static void Pay(string productName, string productInfo, float price)
	{
		// The sortable "s" format is yyyy-MM-ddTHH:mm:ss. Dropping every non-digit leaves the 14
		// digits yyyyMMddHHmmss, which are appended to the member ID to form the last call
		// argument.
		string text = Regex.Replace(DateTime.Now.ToString("s"), "[^0-9]", string.Empty);
		// The nested try/finally blocks dispose the activity and then the class handle, even if
		// the Java call throws.
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		try
		{
			AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
			try
			{
				androidJavaObject.Call("Pay", new object[]
				{
					productName,
					productInfo,
					null,
					price,
					"TWD",
					GDaldarioConnector.mMemberID + text
				});
			}
			finally
			{
				if (androidJavaObject != null)
				{
					((IDisposable)androidJavaObject).Dispose();
				}
			}
		}
		finally
		{
			if (androidJavaClass != null)
			{
				((IDisposable)androidJavaClass).Dispose();
			}
		}
	}
	/// <summary>
	/// Stores the message as the member ID before raising OnLoginSuccess, so subscribers already
	/// see it through MemberID.
	/// </summary>
	public void LoginSuccessEvent(string iMessage)
	{
		D.log("P168LoginSuccess, MemberID = " + iMessage, new object[0]);
		GDaldarioConnector.mMemberID = iMessage;
		if (GDaldarioConnector.OnLoginSuccess != null)
		{
			GDaldarioConnector.OnLoginSuccess(iMessage);
		}
	}
	public void LoginFailEvent(string iMessage)
	{
		UnityEngine.Debug.Log("LoginFail: " + iMessage);
		if (GDaldarioConnector.OnLoginFail != null)
		{
			GDaldarioConnector.OnLoginFail(iMessage);
		}
	}
	public void PaySuccessEvent(string iMessage)
	{
		UnityEngine.Debug.Log("PaySuccess: " + iMessage);
		if (GDaldarioConnector.OnPaySuccess != null)
		{
			GDaldarioConnector.OnPaySuccess(iMessage);
		}
	}
	public void PayFailEvent(string iMessage)
	{
		UnityEngine.Debug.Log("PayFail: " + iMessage);
		if (GDaldarioConnector.OnPayFail != null)
		{
			GDaldarioConnector.OnPayFail(iMessage);
		}
	}
	public void PayFailed(string iMessage)
	{
		UnityEngine.Debug.Log(iMessage);
		MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage("失敗", "交易失敗");
	}
	public void MsgLog(string iMessage)
	{
		D.log(iMessage, new object[0]);
	}
	public bool CheckExistOrder()
	{
		DaldarioOrder daldarioOrder = GXmlSaveLoad<DaldarioOrder>.LoadXml("168Order.xml");
		return !(daldarioOrder.orderId == string.Empty) && daldarioOrder.orderId != null;
	}
	public void ReSend()
	{
		D.log("ReSend", new object[0]);
		CoroutineManager.StartCoroutineEx(this.ProcessUnfinishedPay());
	}
	/// <summary>
	/// Coroutine form of ContinuePay: it yields until ProcessOrder finishes, so a caller chaining
	/// on it knows the retry is over.
	/// </summary>
	public IEnumerator ProcessUnfinishedPay()
	{
		D.log("ProcessUnfinishedPay", new object[0]);
		DaldarioOrder aOrder = GXmlSaveLoad<DaldarioOrder>.LoadXml("168Order.xml");
		if (aOrder.orderId == string.Empty)
		{
			GXmlSaveLoad<DaldarioOrder>.DeleteXML("168Order.xml");
			yield break;
		}
		yield return CoroutineManager.StartCoroutineEx(this.ProcessOrder(aOrder, true));
		yield break;
	}
	/// <summary>
	/// Handles a pay success through OnPaySuccess. The message must hold at least six
	/// comma-separated fields (order ID, trans ID, item-change flag, pay name, amount, payment ID);
	/// extra fields are ignored. Nothing is sent here; ContinuePay and ReSend later post the saved
	/// file.
	/// </summary>
	public void ProcessPay(string iMessage)
	{
		DaldarioOrder daldarioOrder = default(DaldarioOrder);
		string[] array = iMessage.Split(new char[]
		{
			','
		});
		// With fewer fields no order is saved, and any earlier file stays as it was.
		if (array.Length < 6)
		{
			return;
		}
		daldarioOrder.orderId = array[0];
		daldarioOrder.transId = array[1];
		// Any text other than "true", in any letter case, gives false.
		daldarioOrder.itemChange = (array[2].ToLower() == "true");
		daldarioOrder.payName = array[3];
		// A non-numeric amount or payment ID makes Convert throw, and then nothing is saved.
		daldarioOrder.amount = Convert.ToDouble(array[4]);
		daldarioOrder.paymentId = Convert.ToInt32(array[5]);
		daldarioOrder.packageName = "YOUR_PACKAGE_NAME";
		GXmlSaveLoad<DaldarioOrder>.SaveXML("168Order.xml", daldarioOrder);
	}
	/// <summary>
	/// Starts ProcessOrder without waiting for it; an empty saved order ID only removes the file.
	/// </summary>
	public void ContinuePay()
	{
		DaldarioOrder daldarioOrder = GXmlSaveLoad<DaldarioOrder>.LoadXml("168Order.xml");
		if (daldarioOrder.orderId == string.Empty)
		{
			GXmlSaveLoad<DaldarioOrder>.DeleteXML("168Order.xml");
		}
		else
		{
			CoroutineManager.StartCoroutineEx(this.ProcessOrder(daldarioOrder, true));
		}
	}
	/// <summary>
	/// Posts one order to GDefine.MoneyURL as a form body of uid, serverno, flow, message (the
	/// order as JSON) and hash, then maps the reply to keeping or deleting 168Order.xml. Passing
	/// iNotify as false suppresses every message box but leaves the file handling unchanged.
	/// </summary>
	public IEnumerator ProcessOrder(DaldarioOrder iOrder, bool iNotify)
	{
		LoadingEff.LoadingStart(null);
		string aOrderJson = JsonConvert.SerializeObject(iOrder);
		string aJson = aOrderJson;
		string aKey = "YOUR_PAYMENT_KEY";
		string aUid = GPlayerPrefs.AccountName;
		string aServerno = GData.mServerNO.ToString();
		string aFlow = GData.mServerFlow.ToString();
		// The hash input is uid, serverno, flow and the JSON in posting order, followed by the
		// key, with no separators; the result is lowercased.
		string aHash = StringUtil.ToMD5(aUid + aServerno + aFlow + aJson + aKey).ToLower();
		string aUrl = GDefine.MoneyURL;
		D.log(aUrl, new object[0]);
		UnityEngine.Debug.Log("uid=" + aUid + "&serverno=" + aServerno + "&flow=" + aFlow + "&message=" + aJson + "&hash=" + aHash);
		WWW aWWW = new WWW(aUrl, StringUtil.ToByteArray(string.Concat(new string[]
		{
			"uid=",
			aUid,
			"&serverno=",
			aServerno,
			"&flow=",
			aFlow,
			"&message=",
			aJson,
			"&hash=",
			aHash
		})));
		UnityEngine.Debug.Log(aWWW.url);
		yield return aWWW;
		LoadingEff.LoadingEnd(null);
		// A transport error leaves the saved order in place for a later retry.
		if (aWWW.error != null && aWWW.error != string.Empty)
		{
			if (iNotify)
			{
				MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052), GFunction.GetCommStr(10056));
			}
			if (aWWW.error == "couldn't connect to host")
			{
				UnityEngine.Debug.Log(aWWW.error);
			}
			else
			{
				UnityEngine.Debug.Log(aWWW.error);
			}
		}
		else if (aWWW.text == string.Empty || aWWW.text.Substring(0, 1) == "<")
		{
			// Reached for an empty reply or one starting with '<'. The || stops at the empty test,
			// so Substring never sees an empty string. The saved order is kept.
			if (iNotify)
			{
				MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052), GFunction.GetCommStr(10053));
				D.log("訊息是空的", new object[0]);
			}
		}
		else
		{
			string aResult = aWWW.text;
			// Replies 0, 1 and 2 delete the saved order. Replies 3, 4 and any other text keep it,
			// so ContinuePay or ReSend will post it again.
			switch (aResult)
			{
			case "0":
				D.log("Suscess", new object[0]);
				GXmlSaveLoad<DaldarioOrder>.DeleteXML("168Order.xml");
				break;
			case "1":
				D.log("1: 購買資料有誤", new object[0]);
				if (iNotify)
				{
					MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052), GFunction.GetCommStr(10053));
				}
				GXmlSaveLoad<DaldarioOrder>.DeleteXML("168Order.xml");
				break;
			case "2":
				D.log("2: 此訂單已存在", new object[0]);
				GXmlSaveLoad<DaldarioOrder>.DeleteXML("168Order.xml");
				break;
			case "3":
				D.log("3: 伺服器維護中", new object[0]);
				if (iNotify)
				{
					MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10053), GFunction.GetCommStr(10055));
				}
				break;
			case "4":
				D.log("4: 儲值失敗", new object[0]);
				if (iNotify)
				{
					MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10053), GFunction.GetCommStr(10055));
				}
				break;
			default:
				D.log(aResult, new object[0]);
				if (iNotify)
				{
					MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10052), GFunction.GetCommStr(10053));
				}
				break;
			}
		}
		yield break;
	}
}
