/*
 * Shows a floating "+amount" reward label built from a prefab cached by PreLoadRewardLbl.
 * PlayRewardLbl instantiates the prefab under a target and fills in the kind and values before
 * Start runs. Start then finds the child widgets, and Play sets the sprite and text. After
 * FADE_TIME the three widgets tween their alpha to 0, and Update destroys the label once
 * ChkTimeOut reports EFF_TIME since mStartSec.
 */
using UnityEngine;
using System.Collections;

public class EffectRewardLabel : MonoBehaviour {
	public static Object mRewardLblObj = null;
	
	private const int EFF_TIME = 2;
	private const float FADE_TIME = 1.5f;
	/// <summary>
	/// One WaitForSeconds is shared by all labels, since it holds only the delay.
	/// </summary>
	public static WaitForSeconds mWaitSec = new WaitForSeconds(FADE_TIME);
	
	private UILabel mLblAddValue;
	private UISprite mPicReward;
	private UISprite mPicBg;
	private uint mStartSec;
	
	public ERewardKind mRewardKind;
	public uint mPra1;
	public uint mPra2;
	
	public static IEnumerator PreLoadRewardLbl() {
		ResObj resObj = new ResObj();
		
		// Loads only on the first call; later calls keep the cached prefab.
		if (mRewardLblObj == null) {
			yield return RMS.Inst.LoadEx("RewardLabel", resObj, null, null);
			
			mRewardLblObj = resObj.Obj;
			resObj.DelObj();
		}
	}
	
	void Start() {
		mLblAddValue = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "lblAddValue").GetComponent<UILabel>();
		mPicReward = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "picItem").GetComponent<UISprite>();
		mPicBg = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "picBg").GetComponent<UISprite>();
		
		Play();
	}

	void Update() {
		// mStartSec stays 0 until Play succeeds, so a label that never played is not timed out
		// here.
		if (mStartSec > 0 && GFunction.ChkTimeOut(mStartSec, EFF_TIME) == true) {
			Destroy(base.gameObject);
		}
	}
	
	void OnDisable() {
		Destroy(base.gameObject);		
	}
	
	private void Play() {
		switch(mRewardKind) {
			case ERewardKind.Money:
			case ERewardKind.Exp:
			case ERewardKind.Cash:
			case ERewardKind.GachaTicket:
			case ERewardKind.NoBoomTicket:
			case ERewardKind.DateGachaTicket:
				mPicReward.spriteName = GConst.REWARD_PIC_STR_AY[(int)mRewardKind];
				mLblAddValue.text = "+" + mPra1.ToString();
				break;
			case ERewardKind.EnergyCan:
			case ERewardKind.DateEnergyCan:
				string energyCanPicStr = string.Empty;
				
				// For energy cans, mPra1 indexes the picture table and mPra2 is the amount shown.
				// Event gacha tickets use the pair the same way.
				if (mRewardKind == ERewardKind.EnergyCan) {
					energyCanPicStr = GConst.REWARD_ENERGYCAN_PIC_AY[mPra1]; 
				}
				else {
					energyCanPicStr = GConst.REWARD_DATAENERGY_PIC_AY[mPra1]; 
				}
				
				mPicReward.spriteName = energyCanPicStr;
				mLblAddValue.text = "+" + mPra2.ToString();
				break;
			case ERewardKind.Energy:
				mPicReward.spriteName = "C1UI_046";
				
				mLblAddValue.text = "+" + mPra1.ToString();
				break;
			case ERewardKind.EventGachaTicket:
				mPicReward.spriteName = GFunction.GetGachaPic(mPra1);
				
				mLblAddValue.text = "+" + mPra2.ToString();
				break;
			default:
				// An unlisted kind removes the label at once without starting the fade.
				Destroy(base.gameObject);
				return;
		}
		
		mStartSec = GData.mGame_Sec;
		
		StartCoroutine(StartFade());
	}
	
	private IEnumerator StartFade() {
		yield return mWaitSec;
		
		// Each widget fades over FADE_TIME / 3 = 0.5 s, so the fade ends 1.5 + 0.5 = 2 s after
		// Play, the same as EFF_TIME.
		Holoville.HOTween.HOTween.To(mPicReward, FADE_TIME / 3, new Holoville.HOTween.TweenParms().Prop("alpha", 0));
		Holoville.HOTween.HOTween.To(mLblAddValue, FADE_TIME / 3, new Holoville.HOTween.TweenParms().Prop("alpha", 0));
		Holoville.HOTween.HOTween.To(mPicBg, FADE_TIME / 3, new Holoville.HOTween.TweenParms().Prop("alpha", 0));
	}
	
	public static GameObject PlayRewardLbl(ERewardKind rewardKind, uint rewardPra1, uint rewardPra2, GameObject gObj) {
		if (gObj != null && mRewardLblObj != null) {
			GameObject rewardLblObj = Instantiate(mRewardLblObj) as GameObject;
			EffectRewardLabel erl = rewardLblObj.GetComponent<EffectRewardLabel>();
			rewardLblObj.transform.parent = gObj.transform;
			rewardLblObj.transform.localPosition = new Vector3(0, 0, -5);
			rewardLblObj.transform.localScale = Vector3.one;
			rewardLblObj.transform.localEulerAngles = Vector3.zero;
			
			if (erl != null) {
				erl.mRewardKind = rewardKind;
				erl.mPra1 = rewardPra1;
				erl.mPra2 = rewardPra2;
			}
			
			return rewardLblObj;			
		}
		
		// Returns null when no target is given or the prefab has not been preloaded.
		return null;
	}
}
