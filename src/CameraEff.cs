/*
 * Draws full-screen camera transitions with IMGUI over the main camera's viewport: a black fade,
 * ten venetian-blind strips, or a single sweeping bar. A public StartEff overload stores one end
 * callback and its arguments. The private overload then clamps the duration, and InitByEffType
 * resets the progress state. Each repaint in OnGUI advances the overall timer and, for blinds, the
 * staggered per-strip timers. DrawByEffType then draws from mFadeValue or mEffValAy, and when the
 * overall timer runs out the chosen callback fires once.
 */
using UnityEngine;

public class CameraEff : MonoSingleton<CameraEff> {
	private float mNowTime;
	private float mEffTime = 1f;
	
	private ENewCamEffect mEffType;
	
	private Texture2D mWhiteTex;
	private Color mWhiteColor = new Color(1, 1, 1, 1);
	private Color mBlackColor = new Color(0, 0, 0, 1);
	
	private bool mIsStart;
	private bool mIsUpdateEffValAy;
	
	private float mFadeValue;
	private float mFadeFrom;
	private float mFadeTo = 1f;
	
	private float mGap;
	private float mNowRectWidth;
	private float mNowRectLeft;
	
	private float[] mEffTimeAy = new float[16];
	private float[] mEffValAy = new float[16];
	
	private Rect mOffset;
	
	private float mGapTime;
	private float mNowGapTime;
	private int mCountFrom;
	private int mCountTo;
	
	private byte mEndFuncType;
	private System.Action mFuncEndFade;
	private System.Action<int> mFuncEndFade1;
	private System.Action<int, int> mFuncEndFade2;
	
	private int mPra1;
	private int mPra2;
	
	void Start() {
		// Viewport rect in pixels, grown by one pixel on every side so the cover overlaps the
		// viewport edges.
		mOffset = new Rect(Screen.width * Com_MainCam.mInst.mCam.rect.x -1, Screen.height * Com_MainCam.mInst.mCam.rect.y -1, Screen.width * Com_MainCam.mInst.mCam.rect.width + 2, Screen.height * Com_MainCam.mInst.mCam.rect.height + 2);
	}

	/// <summary>
	/// OnGUI can run several times per frame; only the repaint call advances the timers by Time.deltaTime.
	/// </summary>
	void OnGUI() {
		if (mIsStart && Event.current.type == EventType.Repaint) {
			UpdateFadeValue();
			
			if (mIsUpdateEffValAy) {
				UpdateEffValAy();
			}
		}
		
		// Drawing does not depend on mIsStart. An Out effect ends at mFadeValue 1 and keeps
		// covering the screen every frame, while an In effect ends at 0 and stops drawing.
		if (mFadeValue > 0) {
			DrawByEffType();
		}
	}
	
	private void DrawRect(float rectLeft, float rectTop, float rectWidth, float rectHeight) {
		// Zero or negative sizes draw nothing, for example a blind strip whose value is still 0.
		if (rectWidth <= 0 || rectHeight <= 0) {
			return;
		}
		
		GUI.color = mBlackColor;
		GUI.DrawTexture(new Rect(rectLeft, rectTop, rectWidth, rectHeight), WhiteTex);
		GUI.color = mWhiteColor;
	}
	
	private void DrawRect(float rectLeft, float rectTop, float rectWidth, float rectHeight, Color rectClr) {
		if (rectWidth <= 0 || rectHeight <= 0) {
			return;
		}
		
		GUI.color = rectClr;
		GUI.DrawTexture(new Rect(rectLeft, rectTop, rectWidth, rectHeight), WhiteTex);
		GUI.color = mWhiteColor;
	}
	
	private void DrawByEffType() {
		switch(mEffType) {
			case ENewCamEffect.FadeOut:
			case ENewCamEffect.FadeIn:
				// Fades use only the alpha channel, so mFadeValue 0.25 gives a quarter-opaque
				// black cover.
				DrawRect(mOffset.x, mOffset.y, mOffset.width, mOffset.height, new Color(0, 0, 0, mFadeValue));
				break;
			case ENewCamEffect.VenetianBlindOut:
				// Only the first ten of the sixteen strip values are drawn, and each strip grows
				// from the left edge of its slot of width mGap.
				for (int i = 0; i < 10; ++i) {
					mNowRectWidth = mGap * mEffValAy[i];
					
					DrawRect(mGap * i + mOffset.x, mOffset.y, mNowRectWidth, mOffset.height);
				}
				
				break;
			case ENewCamEffect.VenetianBlindIn:
				for (int i = 0; i < 10; ++i) {
					mNowRectWidth = mGap * mEffValAy[i];
					// Here strips are pinned to the right edge of their slot: with mGap 100 and
					// value 0.25, a strip is 25 wide and starts 75 into the slot.
					mNowRectLeft = mGap * (1f - mEffValAy[i]) + mOffset.x;
					
					DrawRect(mGap * i + mNowRectLeft, mOffset.y, mNowRectWidth, mOffset.height);
				}
				
				break;
			case ENewCamEffect.SimpleBlackOut:
				mNowRectWidth = mOffset.width * mFadeValue;
				
				DrawRect(mOffset.x, mOffset.y, mNowRectWidth, mOffset.height);
				
				break;
			case ENewCamEffect.SimpleBlackIn:
				mNowRectWidth = mOffset.width * mFadeValue;
				// Like the inward blinds but with one bar, pinned to the right edge and shrinking
				// toward it as mFadeValue falls to 0.
				mNowRectLeft = mOffset.width * (1f - mFadeValue) + mOffset.x;
				
				DrawRect(mNowRectLeft, mOffset.y, mNowRectWidth, mOffset.height);
				
				break;
			// Square effects draw nothing, though their timers still run and the end callback
			// still fires.
			case ENewCamEffect.SquareOut:
				break;
			case ENewCamEffect.SquareIn:
				break;
			default:
				break;
		}
	}
	
	private void UpdateFadeValue() {
		// On timeout the value snaps to its end value, leaving no rounding behind. Only the
		// delegate chosen by mEndFuncType is called; delegates stored by earlier calls of other
		// overloads are ignored.
		if (GFunction.ChkTimeOut(ref mNowTime, Time.deltaTime, mEffTime) == true) {
			mIsStart = false;
			mFadeValue = mFadeTo;
			
			if (mEndFuncType == 0) {
				if (mFuncEndFade != null) {
					mFuncEndFade();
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
		else {
			float timeDif = mFadeTo - mFadeFrom;
			// Linear progress, for example a fade-in over 1 s at mNowTime 0.25 gives 1 + 0.25 × (0
			// − 1) = 0.75.
			mFadeValue = mFadeFrom + (mNowTime / mEffTime) * timeDif;
		}
	}
	
	private void UpdateEffValAy() {
		// A new strip joins the running window every fifth of mGapTime, and mCountTo is capped at
		// the array length.
		if (GFunction.ChkTimeOut(ref mNowGapTime, Time.deltaTime, mGapTime / 5) == true) {
			mCountTo = Mathf.Min(++mCountTo, mEffTimeAy.Length);
		}
		
		float timeDif = mFadeTo - mFadeFrom;
		
		// Strips in [mCountFrom, mCountTo) each run their own timer of length mGapTime. A finished
		// strip is set to its end value, and the window start moves past it.
		for (int i = mCountFrom; i < mCountTo; ++i) {
			if (GFunction.ChkTimeOut(ref mEffTimeAy[i], Time.deltaTime, mGapTime) == true) {
				mEffValAy[i] = mFadeTo;
				mCountFrom = i + 1;
			}
			else {
				mEffValAy[i] = mFadeFrom + (mEffTimeAy[i] / mGapTime) * timeDif;
			}
		}
	}
	
	private Texture2D WhiteTex {
		get {
			// Unity's bool conversion also treats a destroyed texture as missing, so the texture
			// is rebuilt on demand. HideAndDontSave keeps it out of the hierarchy and out of saved
			// scenes.
			if (!mWhiteTex) {
				mWhiteTex = new Texture2D(1, 1);
				
				mWhiteTex.SetPixel(0, 0, mWhiteColor);
				mWhiteTex.Apply();
				
				mWhiteTex.hideFlags = HideFlags.HideAndDontSave;
			}
			return mWhiteTex;
		}
	}
	
	private void StartEff(ENewCamEffect effType, float effTime) {
		// Durations up to 1 s, including the default 0, become 1 s; for example 0.5 becomes 1,
		// while 3 stays 3.
		if (effTime > 1f) {
			mEffTime = effTime;
		}
		else {
			mEffTime = 1f;
		}
		
		mEffType = effType;
		
		InitByEffType();
	}
	
	private void InitOut() {
		mFadeValue = 0f;
		mFadeFrom = 0f;
		mFadeTo = 1f;
	}
	
	private void InitIn() {
		mFadeValue = 1f;
		mFadeFrom = 1f;
		mFadeTo = 0f;
	}
	
	private void InitByEffType() {
		mIsUpdateEffValAy = false;
		
		switch(mEffType) {
			case ENewCamEffect.FadeOut:
				InitOut();
				break;
			case ENewCamEffect.FadeIn:
				InitIn();
				break;
			case ENewCamEffect.VenetianBlindOut:
				InitOut();
				// Strip width is a tenth of the camera's share of the screen width, plus half a
				// pixel: a 1000-pixel screen with a full-width camera gives 100.5. With mEffTime
				// 3.2, mGapTime is 1 s, so a new strip starts every 0.2 s.
				mGap = (Screen.width / 10f) * Com_MainCam.mInst.mCam.rect.width + 0.5f;
				mGapTime = mEffTime / 3.2f;
				
				mIsUpdateEffValAy = true;
				break;
			case ENewCamEffect.VenetianBlindIn:
				InitIn();
				mGap = (Screen.width / 10f) * Com_MainCam.mInst.mCam.rect.width + 0.5f;
				mGapTime = mEffTime / 3.2f;
				
				mIsUpdateEffValAy = true;
				break;
			case ENewCamEffect.SimpleBlackOut:
				InitOut();
				break;
			case ENewCamEffect.SimpleBlackIn:
				InitIn();
				break;
			case ENewCamEffect.SquareOut:
				InitOut();
				break;
			case ENewCamEffect.SquareIn:
				InitIn();
				break;
			default:
				// An unlisted type returns before the timers are reset, so nothing starts.
				return;
		}
		
		// All sixteen strips restart at the start value. Strips not yet started therefore show
		// nothing on Out and full cover on In.
		for (int i = 0; i < mEffValAy.Length; ++i) {
			mEffValAy[i] = mFadeFrom;
			mEffTimeAy[i] = 0;
		}
		
		mIsStart = true;
		mNowTime = 0f;
		mNowGapTime = 0f;
		mCountTo = 0;
		mCountFrom = 0;
	}
	
	public void StartEff(ENewCamEffect effType, float effTime = 0f, System.Action endFunc = null) {
		mFuncEndFade = endFunc;
		mEndFuncType = 0;
		
		// Inside the class, this two-argument call binds to the private overload, which needs no
		// default arguments. Callers outside the class can reach only the public overloads.
		StartEff(effType, effTime);
	}
	
	public void StartEff(ENewCamEffect effType, float effTime, System.Action<int> endFunc, int funcPra) {
		mFuncEndFade1 = endFunc;
		mPra1 = funcPra;
		mEndFuncType = 1;
		
		StartEff(effType, effTime);
	}
	
	public void StartEff(ENewCamEffect effType, float effTime, System.Action<int, int> endFunc, int funcPra1, int funcPra2) {
		mFuncEndFade2 = endFunc;
		mPra1 = funcPra1;
		mPra2 = funcPra2;
		mEndFuncType = 2;
		
		StartEff(effType, effTime);
	}

	public bool IsEffing {
		get {
			// Stays true after an Out effect finishes, because the screen remains covered until an
			// In effect brings mFadeValue back to 0.
			return (mIsStart || (mFadeValue > 0f));
		}
	}
}
