/*
 * Shows one obtained card over a particle effect and reports back when the player dismisses it.
 * ShowCard stores the card and callback and shows the panel. OnShow draws the card hidden,
 * schedules AniEnd and loads the effect. The effect's load callback starts the coroutine that
 * reveals the card once the effect timer has run. The dismiss area only becomes active in AniEnd,
 * and CloseUI ignores clicks until then.
 */
using UnityEngine;
using System;


using System.Collections;
using System.Collections.Generic;


public class UI_GetCard : UISingleton<UI_GetCard>
{
	TBagCardData mCardData;
	GameObject mEftObj;
	GameObject mCardObj;
	GameObject mTouchObj;
	/// <summary>
	/// Set from the loaded effect's particle duration after each load, so it sets the dismiss delay
	/// of the next showing. A 0.8 s effect gives 0.8 s, and a 3 s effect is capped to 1.5 s.
	/// </summary>
	float mEffTime = 1.5f;
	Action mCallBack;
	void CloseUI()
	{
		if (mTouchObj.activeSelf)
		{
			Show(false);
			mTouchObj.SetActive(false);
			CancelInvoke("AniEnd");
			CoroutineManager.StopAllCoroutineEx();

			mCallBack();
		}		
	}	

	IEnumerator ShowCardProcess()
	{ 
		yield return new WaitForSeconds(GFunction.GetEftTimer(mEftObj));
		mCardObj.SetActive(true);
		LoadingEff.LoadingEnd(null);
	}

	void RMSLoadEft(string efname)
	{
		if (mEftObj != null) Destroy(mEftObj);

		MonoSingleton<RMS>.Inst.LoadEx(efname, delegate(UnityEngine.Object obj) {
			mEftObj = Instantiate(obj) as GameObject;		
			var parStyle = mEftObj.GetComponent<ParticleSystem>();
			mEftObj.transform.parent = this.gameObject.transform;
			mEftObj.transform.localScale = Vector3.one;
			mEftObj.transform.localPosition = Vector3.zero;
			mEftObj.transform.SetLocalPositionZ(-14.1f);
			CoroutineManager.StartCoroutineEx(ShowCardProcess());

			if (parStyle != null)
				mEffTime = parStyle.duration;
			else
				mEffTime = 1.5f;
		});
	}
	
	void AniEnd()
	{
		mTouchObj.SetActive(true);
	}

	protected override void OnLoadComplete() 
	{
		var layer = this.gameObject.GetComponent<UILayer>();
		if (layer != null)
			layer.Kind = UILayer.LayerKind.Top;


		mCardObj = this.gameObject.FindChildGameObjectByName("C0");
		mTouchObj = this.gameObject.FindChildGameObjectByName("Touch");
		mTouchObj.SetActive(false);
		this.gameObject.GetComponent<UILayer>().mPK = UILayer.LayerKind.Top;
		AddBtnEvent(ResName + "/Shield", "CloseUI");
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			GCardSys.SetCard(mCardObj, mCardData.cardId, mCardData.ranklv, false, mCardData.rank);
			mCardObj.SetActive(false);
			if (mEffTime != 0)
				Invoke("AniEnd", Mathf.Min(mEffTime, 1.5f));
			else
				Invoke("AniEnd", 1.5f);
			
			RMSLoadEft("Ef2003");
		}
	
	}

	public void ShowCard(TBagCardData cd, Action callback)
	{
		mCallBack = callback;
		mCardData = cd;
		Show(true);
	}
}
