/*
 * Shows the gacha machine and plays its roll before handing over to the card result panel. Roll
 * loads two effects. When the first one loads, a tween moves the picture up and a timer starts for
 * that effect's duration; the tween's completion and the timer both call RollEnd. RollEnd shows
 * UI009_CashaponInfo and destroys this panel.
 */
using UnityEngine;
using PaperioNetwork;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UI009_GashaponMachine : UISingleton<UI009_GashaponMachine>
{
	//--------------------------------------------------------------------------------
	// Private Value
	//--------------------------------------------------------------------------------
	private Vector3 mEndPos = new Vector3(0f, 85f, 0f);

	private bool mIsRolled;
	private GameObject mPic;
	private BoxCollider mBtnRollObj;

	//--------------------------------------------------------------------------------
	// Private Function Area
	//--------------------------------------------------------------------------------

	//------------------------------------------
	// BtnEvent Function Area
	//------------------------------------------
	private void Roll()
	{
		// mIsRolled and the disabled collider block repeat presses while the effects load.
		if(mIsRolled)
		{
			return;
		}

		mIsRolled = true;
		mBtnRollObj.enabled = false;

		MonoSingleton<RMS>.Inst.LoadEx("Ef5001", (Object obj) =>
			{
				GameObject go = Instantiate(obj) as GameObject;
				ParticleSystem p = go.GetComponent<ParticleSystem>();

				go.transform.parent = gameObject.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;

				// Moves mPic to mEndPos over two seconds with an elastic ease.
				HOTween.To(mPic.transform, 2f, new TweenParms().Prop("localPosition", mEndPos).Ease(EaseType.EaseOutElastic).OnComplete(RollEnd));
				Invoke("RollEnd", p.duration);
			});

		MonoSingleton<RMS>.Inst.LoadEx("Ef5004", (Object obj) =>
			{
				GameObject go = Instantiate(obj) as GameObject;

				go.transform.parent = gameObject.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3(0f, 0f, 150f);
			});

		GFunction.ChkNewbieProcess();
		GFunction.ChkNewbie();
	}

	private void RollEnd()
	{
		// UI009_CashaponInfo builds whichever screen its mCardInfoKind already names.
		MonoSingleton<UI009_CashaponInfo>.Inst.Show(true);
		Show(false);
		MonoSingleton<UI009_GashaponMachine>.DestroyInst();
	}
	//--------------------------------------------------------------------------------
	// Event Function Area
	//--------------------------------------------------------------------------------
	protected override void OnLoadComplete()
	{
		mPic = GameObjectUtil.FindChildGameObjectByName(gameObject, "S1");
		
		AddBtnEvent(ResName + "/B0", "Roll");
		mBtnRollObj = ComponentUtil.GetComponent<BoxCollider>(ResName + "/B0");
	}

	protected override void OnShow(bool isShow)
	{
		if(isShow)
		{
			GFunction.ChkNewbie();
		}
	}
}
