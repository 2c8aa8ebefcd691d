/*
 * Shows one two-button confirmation at a time, with no queue: every ShowMessage overload
 * overwrites fields of the single mCurMsgContent and shows it. mOkActPraNum records which OK
 * delegate the last overload set, and DoOK calls only that one, passing the stored integer values.
 * After either button the content is cleared and the box hidden. The one exception is that DoOK
 * leaves both alone, once, when mNextMsg is true.
 */
using UnityEngine;
using System;


public class UI_MsgBox2Btn : UISingleton<UI_MsgBox2Btn>
{	
	private UILabel mMsg;
	private UILabel mTitle;
	/// <summary>
	/// 1 selects okActOnePra, 3 selects okActThreePra, and any other value selects the
	/// parameterless okAct.
	/// </summary>
	private byte mOkActPraNum = 0;
	
	struct MsgContent
	{
		public string title;	
		public string msg;
		public Action okAct;
		public Action<int> okActOnePra;
		public Action<int, int, int> okActThreePra;
		public Action cancelAct;
		public int praValue1;
		public int praValue2;
		public int praValue3;
	}
	
	MsgContent mCurMsgContent;
	/// <summary>
	/// When true at the end of DoOK, the box stays open with whatever content the OK callback or
	/// other code put in place, and the flag is reset for the next press.
	/// </summary>
	public bool mNextMsg = false;
	
	void OnDestroy()
	{
		ClearMsg();
	}
	
	/// <summary>
	/// Runs after each button press and on destroy, so fields an overload does not set, such as the
	/// title in overloads without one, start empty rather than carrying over from the previous
	/// message.
	/// </summary>
	void ClearMsg()
	{
		mCurMsgContent.title = string.Empty;
		mCurMsgContent.msg = string.Empty;
		mCurMsgContent.okAct = null;
		mCurMsgContent.okActOnePra = null;
		mCurMsgContent.okActThreePra = null;
		mCurMsgContent.cancelAct = null;
		mCurMsgContent.praValue1 = 0;
		mCurMsgContent.praValue2 = 0;
		mCurMsgContent.praValue3 = 0;
		mOkActPraNum = 0;

	}
	
	void DoOK()
	{
		if(mOkActPraNum == 1)
		{
			if(mCurMsgContent.okActOnePra != null)
				mCurMsgContent.okActOnePra(mCurMsgContent.praValue1);
		}
		else if (mOkActPraNum == 3)
		{
			if(mCurMsgContent.okActThreePra != null)
				mCurMsgContent.okActThreePra(mCurMsgContent.praValue1, mCurMsgContent.praValue2, mCurMsgContent.praValue3);
		}
		else
		{
			if(mCurMsgContent.okAct != null)
				mCurMsgContent.okAct();
		}
		
		if(mNextMsg)
		{
			mNextMsg = false;
		}
		else
		{
			ClearMsg();
			Show(false);
		}
	}

	void DoCancel()
	{
		if(mCurMsgContent.cancelAct != null)
			mCurMsgContent.cancelAct();

		ClearMsg();
		Show(false);
	}
	
	protected override void OnLoadComplete() 
	{
		var layer = this.gameObject.GetComponent<UILayer>();
		if (layer != null)
			layer.Kind = UILayer.LayerKind.Top;
		
		mMsg = ComponentUtil.GetComponent<UILabel>(ResName + "/L0");
		mMsg.text = string.Empty;	
		
		mTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/L1");
		mTitle.text = string.Empty;	
		
		AddBtnEvent(ResName + "/B1", "DoCancel");
		AddBtnEvent(ResName + "/B0", "DoOK");
	}
	
	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			mTitle.text = mCurMsgContent.title;
			mMsg.text = mCurMsgContent.msg;
		}
	}
	
	public void ShowMessage(string msg, Action okAct)
	{
		// With a null cancel this resolves to the (string, Action, Action) overload, so Cancel
		// only hides the box.
		ShowMessage(msg, okAct, null);
	}
	
	public void ShowMessage(string showMsg, Action<int> okAct, int praValue)
	{
		mCurMsgContent.msg = showMsg;
		mCurMsgContent.okActOnePra = okAct;
		// Cancel is cleared for one-parameter messages. okActOnePra is set without clearing okAct
		// or okActThreePra, which mOkActPraNum makes unreachable.
		mCurMsgContent.cancelAct = null;
		mCurMsgContent.praValue1 = praValue;
		mOkActPraNum = 1;
		Show(true);
	}
	
	public void ShowMessage(string showMsg, Action<int, int, int> okAct, Action cancelAct, int praV1, int praV2, int praV3)
	{
		mCurMsgContent.msg = showMsg;
		mCurMsgContent.okActThreePra = okAct;
		mCurMsgContent.cancelAct = cancelAct;
		mCurMsgContent.praValue1 = praV1;
		mCurMsgContent.praValue2 = praV2;
		mCurMsgContent.praValue3 = praV3;
		mOkActPraNum = 3;
		Show(true);
	}
	
	public void ShowMessage(string showMsg, Action okAct, Action cancelAct)
	{
		mCurMsgContent.msg = showMsg;
		mCurMsgContent.okAct = okAct;
		mCurMsgContent.cancelAct = cancelAct;
		mOkActPraNum = 0;
		Show(true);
	}
	
	public void ShowMessage(string title, string msg, Action okAct)
	{
		ShowMessage(title, msg, okAct, null);
	}
	
	public void ShowMessage(string title, string showMsg, Action<int> okAct, int praValue)
	{
		mCurMsgContent.title = title;
		mCurMsgContent.msg = showMsg;
		mCurMsgContent.okActOnePra = okAct;
		mCurMsgContent.cancelAct = null;
		mCurMsgContent.praValue1 = praValue;
		mOkActPraNum = 1;
		Show(true);
	}
	
	public void ShowMessage(string title, string showMsg, Action<int, int, int> okAct, Action cancelAct, int praV1, int praV2, int praV3)
	{
		mCurMsgContent.title = title;
		mCurMsgContent.msg = showMsg;
		mCurMsgContent.okActThreePra = okAct;
		mCurMsgContent.cancelAct = cancelAct;
		mCurMsgContent.praValue1 = praV1;
		mCurMsgContent.praValue2 = praV2;
		mCurMsgContent.praValue3 = praV3;
		mOkActPraNum = 3;
		Show(true);
	}
	
	public void ShowMessage(string title, string showMsg, Action okAct, Action cancelAct)
	{
		mCurMsgContent.title = title;
		mCurMsgContent.msg = showMsg;
		mCurMsgContent.okAct = okAct;
		mCurMsgContent.cancelAct = cancelAct;
		mOkActPraNum = 0;
		Show(true);
	}
}
