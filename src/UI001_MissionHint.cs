/*
 * Queues short mission hints and shows them one at a time with fade-in and fade-out tweens.
 * AddMissionHint appends to a static list capped at 20. It shows the UI if the main UI exists and
 * no hint is running. OnShow then starts a chain in which ShowMissionHint and CloseMissionHint
 * schedule each other through Invoke until the list is empty. Hiding cancels the chain and
 * releases the list.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 提示遊戲任務的UI
/// </summary>
public class UI001_MissionHint : UISingleton<UI001_MissionHint>
{
	private UILabel mLblMissionHint;			//提示任務的文字
	private UISlicedSprite mImgMissionHint;		//提示文字的背景
	
	//最大的可以堆疊數量，避免GC問題
	private const int MAX_HINT_NUM = 20;
	
	/// <summary>
	/// Static, so queued hints and the running flag outlive the UI instance.
	/// </summary>
	private static BetterList<string> mMissionHintList = new BetterList<string>();
	
	
	//是否正在顯示文字
	private static bool mIsShowMissionHint = false;
	
	void Awake()
	{
		UiMask = false;
	}
	
	/// <summary>
	/// 顯示提示文字
	/// </summary>
	void ShowMissionHint()
	{
		if(mMissionHintList.Count <= 0)
		{
			mIsShowMissionHint = false;
			return;
		}
		
		// Takes the oldest queued hint first.
		mLblMissionHint.text = mMissionHintList[0];
		mMissionHintList.RemoveAt(0);
		
		HOTween.To(mLblMissionHint , 0.3f , new TweenParms().Prop("alpha" , 1));
		HOTween.To(mImgMissionHint , 0.3f , new TweenParms().Prop("alpha" , 1));
		
		// Each hint takes a 0.3 s fade-in, starts closing at 1 s, fades out for 0.3 s, and the
		// next hint starts at 1.6 s.
		Invoke("CloseMissionHint" , 1f);
		
		mIsShowMissionHint = true;
	}
	
	/// <summary>
	/// 關閉提示文字
	/// </summary>
	void CloseMissionHint()
	{
		HOTween.To(mLblMissionHint , 0.3f , new TweenParms().Prop("alpha" , 0));
		HOTween.To(mImgMissionHint , 0.3f , new TweenParms().Prop("alpha" , 0));
		
		// The 0.6 s delay lets the 0.3 s fade-out finish before the next text appears.
		Invoke("ShowMissionHint" , 0.6f);
	}
	
	#region 事件
	
	protected override void OnLoadComplete()
	{
		UILayer mUILayer = this.gameObject.GetComponent<UILayer>();
		if(mUILayer != null)
		{
			mUILayer.Kind = UILayer.LayerKind.Top;
		}
		
		mLblMissionHint = ComponentUtil.GetComponent<UILabel>(ResName + "/lblMissionHint");
		mImgMissionHint = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/imgMissionHint");
		
		mLblMissionHint.alpha = 0;
		mImgMissionHint.alpha = 0;
	}
	
	protected override void OnShow(bool isShow)
	{
		if(isShow)
		{
			mLblMissionHint.alpha = 0;
			mImgMissionHint.alpha = 0;
			ShowMissionHint();
		}
		else
		{
			CancelInvoke();
			mIsShowMissionHint = false;
			mMissionHintList.Release();
		}
	}
	
	#endregion
	
	/// <summary>
	/// 加入提示字串
	/// </summary>
	/// <param name="hintStr">提示的訊息</param>
	public static void AddMissionHint(string hintStr)
	{
		//如果正在顯示劇情則不顯示
		if(MonoSingleton<UI006_Mission>.IsExist)
		{
			// Hints added while the mission UI exists are dropped, not queued.
			return;
		}
		
		if (mMissionHintList.Count >= MAX_HINT_NUM)
		{
			// With 20 already queued the oldest is dropped, so a 21st hint pushes out the first.
			mMissionHintList.RemoveAt(0);
		}
		
		mMissionHintList.Add(hintStr);
		
		if (MonoSingleton<UI001_Main>.IsExist && !mIsShowMissionHint)
		{
			UI001_MissionHint.Inst.Show(true);
		}
	}
}
