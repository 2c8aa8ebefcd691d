/*
 * Keeps a list of single-button messages and shows the newest one. Pressing OK runs that message's
 * action, drops the message and shows whatever is then last in the list. When no message would
 * remain, it clears the list and hides instead. Each ShowMessage overload fills the shared
 * mCurMsgContent and appends a copy of the struct, so overloads without a title reuse the previous
 * title.
 */
using UnityEngine;
using System;



public class UI_MsgBox1Btn : UISingleton<UI_MsgBox1Btn>
{

	private UILabel mTitle;
	private UILabel mMsg;

	struct MsgContent
	{
		public string title;
		public string msg;
		public Action okAct;
	}

	MsgContent mCurMsgContent;
	BetterList<MsgContent> mDataList = new BetterList<MsgContent>();


	void OnDestroy()
	{
		ClearMsg();
	}

	void ClearMsg()
	{
		mDataList.Clear();

		mCurMsgContent.title = string.Empty;
		mCurMsgContent.msg = string.Empty;
		mCurMsgContent.okAct = null;

	}

	void DoOK()
	{
		// The message being closed; its okAct may add the next one on top.
		int shown = mDataList.Count - 1;
		if (mDataList.Count > 0 && mDataList[mDataList.Count - 1].okAct != null)
			mDataList[mDataList.Count - 1].okAct();

		// Unity's overloaded comparison makes this false if the component was destroyed while
		// okAct ran.
		if (this  != null)
		{
			if (mDataList.Count > 1)
			{
				Show(false);
				// Example: the list [A, B] gives shown 1. If B's okAct pushes C, the list becomes
				// [A, B, C], B is taken out, and Show(true) displays C; otherwise A is displayed
				// again.
				mCurMsgContent = mDataList[shown];
				mDataList.Remove(mCurMsgContent);
				Show(true);
			}
			else
			{
				ClearMsg();
				Show(false);
			}
		}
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
		
		AddBtnEvent(ResName + "/B0", "DoOK");
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			mCurMsgContent = mDataList[mDataList.Count - 1];
			mTitle.text = mCurMsgContent.title;
			mMsg.text = mCurMsgContent.msg;
		}
	}


	public void ShowMessage(string msg)
	{
		mCurMsgContent.msg = msg;
		mCurMsgContent.okAct = null;
		mDataList.Add(mCurMsgContent);
		Show(true);
	}

	public void ShowMessage(string msg, Action okAct)
	{
		mCurMsgContent.msg = msg;
		mCurMsgContent.okAct = okAct;
		mDataList.Add(mCurMsgContent);
		Show(true);
	}

	public void ShowMessage(string title, string msg)
	{
		mCurMsgContent.title = title;
		mCurMsgContent.msg = msg;
		mCurMsgContent.okAct = null;
		mDataList.Add(mCurMsgContent);
		Show(true);
	}

	public void ShowMessage(string title, string msg, Action okAct)
	{
		mCurMsgContent.title = title;
		mCurMsgContent.msg = msg;
		mCurMsgContent.okAct = okAct;
		mDataList.Add(mCurMsgContent);
		Show(true);
	}
}
