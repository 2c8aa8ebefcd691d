/*
 * Shows a clock effect on the top UI layer for a number of seconds, then hides itself and calls
 * one stored callback with its stored argument.
 */
using UnityEngine;
using System;

public class UI001_Timebar : UISingleton<UI001_Timebar> {
	private float cAniClockTime = 1.0f;

	private ParticleSystem mEffClock;
	private Action<int> mEndFunc;
	private int mEndFuncPra1;

	private void DoEndFunc() {
		// The callback is cleared before it runs, so a callback that reopens the bar keeps its new
		// callback.
		Action<int> func = mEndFunc;
		mEndFunc = null;
        mEffClock.Clear(true);
        mEffClock.Stop(true);
		Show(false);
		if(func != null) {
			func(mEndFuncPra1);
		}
	}

	protected override void OnLoadComplete() {
		ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Top;
		mEffClock = ComponentUtil.GetComponent<ParticleSystem>(ResName + "/aniClock/Ef7005");
	}

	protected override void OnShow(bool isShow) {
		if(isShow) {
			mEffClock.Play();
		}
	}

	//=== 公開方法 ===
	public void OpenTimeBar(int targetTime, Action<int> endFunc, int funcPra1 = 0) {
		// One second per unit: 5 runs 5 s, and 0 or a negative value runs 1 s.
		float ani_Time = targetTime * cAniClockTime;
		if(ani_Time <= 0.0f)
			ani_Time = cAniClockTime;
		mEndFunc = endFunc;
		mEndFuncPra1 = funcPra1;
		Show(true);
		// Cancelling first makes a reopen restart the timer instead of firing twice.
		CancelInvoke("DoEndFunc");
		Invoke("DoEndFunc", ani_Time);
	}
}
