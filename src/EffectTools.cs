/*
 * Draws full-screen color overlays through Unity's immediate-mode GUI and runs short
 * self-destroying screen effects. CameraFade is a singleton whose Fade calls store a callback and
 * its arguments and then call StartFade to reset the timer. On each Repaint, OnGUI advances the
 * overlay alpha and stretches a tinted 1x1 white texture over the screen, and the chosen callback
 * runs once the time is up. FadeEft fades a black overlay to transparent and then destroys its
 * object. TwirlEft and VortexEft shrink a swirl angle each step until they destroy themselves.
 */
using UnityEngine;

public class CameraFade : MonoSingleton<CameraFade>
{
	private float mFadeTime = 1.0f;
	private float mFadeTo = 1.0f; //The fade value to reach
	private Color mFadeColor = new Color(0f,0f,0f,1); //The fade color
	
	private float mNowTime;
	private float mFadeValue;
	private float mFadeFrom;	//The fade value to fade from
	private Texture2D mWhiteTex;
	private bool mIsStart;
	private Color mWhiteColor = new Color(1, 1, 1, 1); //The Texture color
	/// <summary>
	/// Picks which callback slot runs at the end: 0 for the plain action, 1 for the one-int action
	/// with mPra1, 2 for the two-int action with mPra1 and mPra2; slots not picked keep old
	/// delegates but are ignored.
	/// </summary>
	private byte mEndFuncType;
	private System.Action mFuncEndFade = null;
	private System.Action<int> mFuncEndFade1;
	private System.Action<int, int> mFuncEndFade2;
	private int mPra1 = 0;
	private int mPra2 = 0;

	void OnGUI() 
	{
		if (mIsStart && Event.current.type == EventType.Repaint) {
			// The fade advances inside OnGUI, only on the Repaint event, which comes once per frame.
			UpdateFadeValue() ;
		}
		// Zero or below draws nothing, so a finished FadeIn hides the overlay; the alpha comes
		// from mFadeValue, not from mFadeColor's own alpha.
		if(mFadeValue <= 0f) return;
		
		Color color = new Color(mFadeColor.r, mFadeColor.g, mFadeColor.b, mFadeValue);
		GUI.color = color;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GetWhiteTex()) ;
		// Restores white so GUI drawn later in the same pass is not tinted.
		GUI.color = mWhiteColor;
	}
	
	void UpdateFadeValue()
	{
		// mNowTime goes by reference with the frame delta and duration; on time-out the value
		// snaps to the target and the callback runs once, because mIsStart is cleared.
		if(GFunction.ChkTimeOut(ref mNowTime, Time.deltaTime, mFadeTime))
		{
			mIsStart = false ;
			mFadeValue = mFadeTo ;
			if (mEndFuncType == 0) {
				if (mFuncEndFade != null) {
					mFuncEndFade() ;
				}
			}
			else if (mEndFuncType == 1) {
				if (mFuncEndFade1 != null) {
					mFuncEndFade1(mPra1);
				}
			}
			else if (mEndFuncType == 2) {
				if (mFuncEndFade2 != null) {
					mFuncEndFade2(mPra1, mPra2);
				}
			}
		}
		else
		{
			// Linear by elapsed fraction: a FadeOut from 0 to 1 over 2 seconds at mNowTime 0.5
			// gives 0 + (0.5/2)*1 = 0.25.
			float dFadeDis = mFadeTo - mFadeFrom;
			mFadeValue = mFadeFrom + (mNowTime/mFadeTime)*dFadeDis ;
		}
	}
	
	Texture2D GetWhiteTex()
	{
		if( mWhiteTex == null ) {
			mWhiteTex = new Texture2D(1, 1) ;
			mWhiteTex.SetPixel(0, 0, mWhiteColor ) ;
			mWhiteTex.Apply() ;
			mWhiteTex.hideFlags = HideFlags.HideAndDontSave;
		}
		
		return mWhiteTex ;
	}

	void StartFade(float fadeFrom, float fadeTo, float dTime)
	{
		// A zero or negative duration falls back to 1 second, which also keeps the division by
		// mFadeTime above away from zero.
		if (dTime > 0) {
			mFadeTime = dTime ;
		}
		else {
			mFadeTime = 1.0f ;
		}
		
		mFadeValue = fadeFrom ;
		mFadeFrom = fadeFrom ;
		mFadeTo = fadeTo ;
		mIsStart = true ;
		mNowTime = 0 ;
	}
	
	public void FadeIn(float dTime, System.Action endFunc)
	{
		mFuncEndFade = endFunc ;
		mEndFuncType = 0;
		StartFade(1.0f, 0, dTime) ;
	}
	
	public void FadeOut(float dTime, System.Action endFunc)
	{
		mFuncEndFade = endFunc ;
		mEndFuncType = 0;
		StartFade(0, 1.0f, dTime) ;
	}

	public void FadeOut(float dTime, System.Action<int> endFunc, int funcPra)
	{
		mFuncEndFade1 = endFunc;
		mPra1 = funcPra;
		mEndFuncType = 1;
		StartFade(0, 1.0f, dTime);
	}

	public void FadeOut(float dTime, System.Action<int, int> endFunc, int funcPra1, int funcPra2)
	{
		mFuncEndFade2 = endFunc;
		mPra1 = funcPra1;
		mPra2 = funcPra2;
		mEndFuncType = 2;
		StartFade(0, 1.0f, dTime);
	}

	public bool IsFading
	{
		get
		{
			// Stays true after a finished FadeOut because the value remains 1; only a completed
			// FadeIn to 0 makes it false.
			return mIsStart || mFadeValue > 0;
		}
	}
}


#region Hit Effect
public class FadeEft : MonoBehaviour {
	GUIStyle mBackgroundStyle = new GUIStyle();
	Texture2D mFadeTexture;
	Color mCurrentScreenOverlayColor; 
	Color mTargetScreenOverlayColor; 
	Color mDeltaColor ; 
	bool mIsFade;

	void Awake(){
		mFadeTexture = new Texture2D(1,1);
		mBackgroundStyle.normal.background = mFadeTexture;
		mCurrentScreenOverlayColor = new Color(0.0f,0.0f,0.0f,1.0f);
		mFadeTexture.SetPixel(0,0,mCurrentScreenOverlayColor);
		mFadeTexture.Apply();
		
		mTargetScreenOverlayColor = new Color(0.0f,0.0f,0.0f,0.0f);
		// Per-second step: alpha drops from 1 to 0 at 0.5 per second, so the fade takes about 2
		// seconds.
		mDeltaColor = (mTargetScreenOverlayColor-mCurrentScreenOverlayColor)/2.0f;
		mIsFade=true;
	}
	
	void OnGUI() {
		if (mCurrentScreenOverlayColor != mTargetScreenOverlayColor && mIsFade){
			if (Event.current.type == EventType.Repaint){
				// Ends once the remaining alpha gap is under one frame's step; with deltaTime
				// 0.016 the step is 0.008, so alpha below 0.008 destroys the whole object.
				if (Mathf.Abs(mCurrentScreenOverlayColor.a-mTargetScreenOverlayColor.a) < Mathf.Abs(mDeltaColor.a)*Time.deltaTime){
					Destroy(this.gameObject);
				}else{
					mCurrentScreenOverlayColor+=mDeltaColor*Time.deltaTime;
					mFadeTexture.SetPixel(0,0,mCurrentScreenOverlayColor);
					mFadeTexture.Apply();
				}
			}
			if (mCurrentScreenOverlayColor.a>0){
				GUI.depth = -1000;
				GUI.Label(new Rect(-10,-10,Screen.width+10,Screen.height+10),mFadeTexture, mBackgroundStyle);
			}
		}
	}
}
#endregion

#region Hit Effect
public class TwirlEft : MonoBehaviour {
	TwirlEffect mTEft ;
	void Start(){
		mTEft = this.GetComponent<TwirlEffect>();
	}
	
	void Update () {
		// Reduced once per rendered frame, so the effect's length depends on frame rate; needs a
		// TwirlEffect on the same object.
		mTEft.angle-=10f;
		if (mTEft.angle<0f)
			Destroy(this.gameObject);
	}
}

public class VortexEft : ImageEffectBase
{
	Vector2 mRadius = new Vector2(1f,1f) ;
	float mAngle = 360f ;
	Vector2 mCenter = new Vector2(0.5f,0.5f) ;
	
	void FixedUpdate () {
		// From 360 at 10 per physics step, the angle first goes below zero on the 37th step (360 -
		// 370 = -10).
		mAngle-=10f;
		if (mAngle<0f)
			Destroy(this.gameObject);
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// Uses the current angle, centered at screen middle (0.5, 0.5), with the material from
		// ImageEffectBase.
		ImageEffects.RenderDistortion (material, source, destination, mAngle, mCenter, mRadius);
	}
}
#endregion
