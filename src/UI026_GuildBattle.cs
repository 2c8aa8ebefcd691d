/*
 * Screen for a guild battle activity that compares my guild and an opposing guild across three
 * ways, each with its own score, buff, price and fight button. SetData reads a server reply into
 * the fields and calls Show(true), and OnShow then fills labels, buttons and score bars from that
 * state in a fixed order. Update counts down to a deadline and, once it passes, re-requests data
 * at most once per second. The buttons send socket requests; the server's replies come back
 * through SetData, SetWay, SetResult and SetGuildName.
 */
using UnityEngine;

public class UI026_GuildBattle : UISingleton<UI026_GuildBattle> {
	
	/// <summary>
	/// Values are compared as numbers: mBuffWay against (int)way, and mFightWay against index+1. So
	/// Front=1, Inner=2, Back=3, and 0 means no way.
	/// </summary>
	private enum ThreeWay {
		None,
		Front,
		Inner,
		Back
	}

	private GameObject mResObj;
	private UILabel mTimerL;
	/// <summary>
	/// In mPriceObj, mBtnObj, mBtnSprite and mScoreBarF, index i belongs to child group "G"+i,
	/// which is way i+1.
	/// </summary>
	private GameObject[] mPriceObj = new GameObject[3];
	private GameObject[] mBtnObj = new GameObject[3];
	/// <summary>
	/// Both instances are passed to Socket Get in SetData, and the results are stored back here.
	/// </summary>
	private TGuildWarData mMyGWData = new TGuildWarData(true);
	private TGuildWarData mOpGWData = new TGuildWarData(true);
	private UILabel[] mNameL = new UILabel[3];
	private UILabel[] mRankL = new UILabel[2];
	/// <summary>
	/// In mFrontL, mInnerL and mBackL, slot 0 is my score, 1 is the buff text, 2 is the opponent
	/// score, 3 is the button text and 4 is the price.
	/// </summary>
	private UILabel[] mFrontL = new UILabel[5];
	private UILabel[] mInnerL = new UILabel[5];
	private UILabel[] mBackL = new UILabel[5];
	/// <summary>
	/// Result panel labels: 0 holds win or lose, 1 point, 2 live, 3 kill and 4 item.
	/// </summary>
	private UILabel[] mResL = new UILabel[5];
	private UISlicedSprite[] mBtnSprite = new UISlicedSprite[3];
	private UIFilledSprite[] mScoreBarF = new UIFilledSprite[3];
	
	public ushort mActID;
	public byte mActKind;
	/// <summary>
	/// One-shot flag. SetResult sets it, and the next SetForm shows the result panel and clears it.
	/// </summary>
	private bool mShowRes = false;
	/// <summary>
	/// 1 means the war is running. It picks the timer format, shows the price objects and allows
	/// the paid fight in B_Fight.
	/// </summary>
	private byte mOnWar = 0;
	private byte mBuffWay = 0;
	private byte mBuffPercent = 0;
	private byte mFightWay = 0;
	private bool mIsLast = false;
	/// <summary>
	/// Absolute deadline in real-time seconds, set in SetData as opT + now. It is 0 when the server
	/// sent 0.
	/// </summary>
	private uint mTimeRemain = 0;
	/// <summary>
	/// Earliest second at which Update may send another request.
	/// </summary>
	private uint mReSendSec = 0;

	/// <summary>
	/// Runs only while the timer label exists and is active and no loading is in progress.
	/// </summary>
	void Update(){
		if(mTimerL && !LoadingEff.NowIsLoading && mTimerL.gameObject.activeInHierarchy){
			uint tM = (uint)GFunction.GetRealTimeTotalSecs();
			// The request path is taken once the deadline is strictly past, and also right away
			// when mTimeRemain is 0. For example, with a deadline of 1000: at 1001 it sends and
			// sets mReSendSec to 1002, at 1002 it waits, and at 1003 it sends again.
			if(mTimeRemain < tM){
				mTimerL.text = string.Empty;
				
				if(mReSendSec < tM){
					mReSendSec = (1 + tM);
					if(mIsLast){
						AskActList();
					}else{
						AskGuildBattleInfo();
					}
				}else{
					return;
				}
			}else{
				// This branch guarantees mTimeRemain >= tM, so the subtraction cannot wrap. Format
				// string 10197 is used during war and 10211 otherwise.
				mTimerL.text = string.Format(GFunction.GetCommStr((mOnWar == 1) ? (ushort)10197 : (ushort)10211),GFunction.GetFullTime(mTimeRemain - tM));
			}
		}
	}

	private void SetForm(){
		// The result panel is shown only on the first SetForm after SetResult.
		GameObjectUtil.SetGobjActive(mResObj, mShowRes);
		if(mShowRes){
			mShowRes = !mShowRes;
		}

		mNameL[0].text = GFunction.GetActivityStr(mActID, ActivityStrKind.Name);
		mNameL[1].text = GFunction.GetGuildNameFromCache(mMyGWData.GuildID);
		
		// An opponent GuildID of 99999 shows common string 10210 instead of a cached guild name.
		if(mOpGWData.GuildID == 99999){
			mNameL[2].text = GFunction.GetCommStr(10210);
		}else{
			mNameL[2].text = GFunction.GetGuildNameFromCache(mOpGWData.GuildID);
		}
		
		// A rank of 0 leaves the label blank.
		if(mMyGWData.Rank > 0){
			mRankL[0].text = string.Format(GFunction.GetCommStr(10189), mMyGWData.Rank.ToString());
		}else{
			mRankL[0].text = string.Empty;
		}
		
		if(mOpGWData.Rank > 0){
			mRankL[1].text = string.Format(GFunction.GetCommStr(10189), mOpGWData.Rank.ToString());
		}else{
			mRankL[1].text = string.Empty;
		}
		
		// "#,0" groups thousands, so 12345 shows as "12,345" under a comma-grouping culture.
		mFrontL[0].text = mMyGWData.FrontScore.ToString("#,0");
		mFrontL[1].text = GetBuff(ThreeWay.Front);
		mFrontL[2].text = mOpGWData.FrontScore.ToString("#,0");
		mFrontL[4].text = GetGuildWarPrice();
		
		mInnerL[0].text = mMyGWData.InnerScore.ToString("#,0");
		mInnerL[1].text = GetBuff(ThreeWay.Inner);
		mInnerL[2].text = mOpGWData.InnerScore.ToString("#,0");
		mInnerL[4].text = GetGuildWarPrice();
		
		mBackL[0].text = mMyGWData.BackScore.ToString("#,0");
		mBackL[1].text = GetBuff(ThreeWay.Back);
		mBackL[2].text = mOpGWData.BackScore.ToString("#,0");
		mBackL[4].text = GetGuildWarPrice();
	}
	
	private void SetBtn(){
		mFrontL[3].text = GetBtnStr();
		mInnerL[3].text = GetBtnStr();
		mBackL[3].text = GetBtnStr();
		
		// Price object i is shown only when way i+1 is the chosen way and the war is running.
		for(int i = 0; i < mPriceObj.Length; i++){
			if(mFightWay == (1 + i) && mOnWar == 1){
				GameObjectUtil.SetGobjActive(mPriceObj[i], true);
			}else{
				GameObjectUtil.SetGobjActive(mPriceObj[i], false);
			}
		}

		for(int i = 0; i < mBtnObj.Length; i++){
			// Each pass first resets the collider and sprite, so a disabled state from an earlier
			// call does not stick.
			mBtnObj[i].collider.enabled = true;
			mBtnSprite[i].spriteName = "C0BTN_002";
			// With no way chosen, all three buttons show. Once a way is chosen, only its button
			// shows, and it is greyed and unclickable outside war.
			if(mFightWay == 0){
				GameObjectUtil.SetGobjActive(mBtnObj[i], true);
			}else if(mFightWay == (i + 1)){
				GameObjectUtil.SetGobjActive(mBtnObj[i], true);
				if(mOnWar == 0){
					mBtnObj[i].collider.enabled = false;
					mBtnSprite[i].spriteName = "C0BTN_003";
				}
			}else{
				GameObjectUtil.SetGobjActive(mBtnObj[i], false);
			}
		}
	}
	
	/// <summary>
	/// Each bar fills to my share of the combined score for its way. For example, 300 against 100
	/// gives 0.75. A zero total gives 0.5, which avoids dividing by zero.
	/// </summary>
	private void SerBar (){
		float wAll = (mMyGWData.FrontScore + mOpGWData.FrontScore);
		float iAll = (mMyGWData.InnerScore + mOpGWData.InnerScore);
		float bAll = (mMyGWData.BackScore + mOpGWData.BackScore);

		if(wAll == 0){
			mScoreBarF[0].fillAmount = 0.5f;
		}else{
			mScoreBarF[0].fillAmount = mMyGWData.FrontScore / wAll;
		}
		
		if(iAll == 0){
			mScoreBarF[1].fillAmount = 0.5f;
		}else{
			mScoreBarF[1].fillAmount = mMyGWData.InnerScore / iAll;
		}
		
		if(bAll == 0){
			mScoreBarF[2].fillAmount = 0.5f;
		}else{
			mScoreBarF[2].fillAmount = mMyGWData.BackScore / bAll;
		}
	}
	
	private string GetBuff(ThreeWay way){
		if(mBuffWay == (int)way){
			return string.Format(GFunction.GetCommStr(10190), mBuffPercent);
		}else{
			return string.Empty;
		}
	}

	/// <summary>
	/// The price is the third entry of mPKActPriceAy, shown with a leading "- ". B_Fight checks
	/// coins against the same entry.
	/// </summary>
	private string GetGuildWarPrice(){
		return ("- " + GData.mPKActPriceAy[2].ToString("#,0"));
	}
	
	private string GetBtnStr(){
		// All three button labels share this text, chosen only by whether a way has been picked.
		if(mFightWay > 0){
			return GFunction.GetCommStr(10192);
		}else{
			return GFunction.GetCommStr(10191);
		}
	}
	
	/// <summary>
	/// B_Return sends the same request.
	/// </summary>
	private void AskActList(){
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 0);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 0);
	}

	private void AskGuildBattleInfo(){
		// mActKind is pushed before SendMsg so it goes out as the request payload. B_UpdateInfo
		// does the same.
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mActKind);
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 40);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 40);
	}

	private void B_Fight(GameObject obj){
		// A zero deadline blocks fighting.
		if(obj == null || mTimeRemain == 0){
			return;
		}

		if(mFightWay == 0){
			byte num;
			// Buttons are found at "G"+i+"/"+i, so their names are "0" to "2". Sending num+1 turns
			// button 0 into way 1.
			if(byte.TryParse(obj.name, out num)){
				MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(num + 1));
				MonoSingleton<Com_Socket>.Inst.SendMsg(16, 41);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 41);
			}
		}else if(mOnWar == 1){
			// A paid fight on the chosen way needs coins of at least the shown price. This request
			// waits on 7/1 rather than on the id it sent.
			if(GData.mRoleData.Coin >= GData.mPKActPriceAy[2]){
				MonoSingleton<Com_Socket>.Inst.Push<byte>(mFightWay);
				MonoSingleton<Com_Socket>.Inst.SendMsg(16, 42);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
			}else{
				GFunction.ShowMessageBox((ushort)31);
			}
		}else{
			GFunction.ShowMessageBox(10212);
		}
	}
	
	private void B_Return(){
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 0);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 0);
	}
	
	private void B_Main(){
		MonoSingleton<UI001_Main>.Inst.Show(true);
		Show(false);
		// The instance is destroyed after hiding, so the next use builds a new screen.
		MonoSingleton<UI026_GuildBattle>.DestroyInst();
	}
	
	private void B_SetCard(){
		// The bag is not opened while a server reply is pending.
		if(MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer){
			return;
		}
		
		MonoSingleton<UI003_Bag>.Inst.OpenBag(1, EUi.GuildBattle);
		Show(false);
	}
	
	private void B_CloseRes(){
		GameObjectUtil.SetGobjActive(mResObj, false);
	}

	private void B_UpdateInfo(){
		MonoSingleton<Com_Socket>.Inst.Push<byte>(mActKind);
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 40);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 40);
	}

    protected override void OnLoadComplete() {
		// P0 is the result panel and G0 to G2 are the per-way groups; the fixed child paths must
		// match the prefab.
		mResObj = GameObjectUtil.FindChildGameObjectByName(((Component)this).gameObject, "P0");
		mResL[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/P0/L0");
		mResL[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/P0/L1");
		mResL[2] = ComponentUtil.GetComponent<UILabel>(ResName + "/P0/L2");
		mResL[3] = ComponentUtil.GetComponent<UILabel>(ResName + "/P0/L3");
		mResL[4] = ComponentUtil.GetComponent<UILabel>(ResName + "/P0/L4");
		
		mTimerL = GameObjectUtil.FindChildGameObjectByName(((Component)this).gameObject, "LblTimer").GetComponent<UILabel>();
		mNameL[0] = GameObjectUtil.FindChildGameObjectByName(((Component)this).gameObject, "lblActName").GetComponent<UILabel>();
		mNameL[1] = GameObjectUtil.FindChildGameObjectByName(((Component)this).gameObject, "LblMyGuildName").GetComponent<UILabel>();
		mNameL[2] = GameObjectUtil.FindChildGameObjectByName(((Component)this).gameObject, "LblOpGuildName").GetComponent<UILabel>();
		
		mFrontL[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L0");
		mFrontL[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L1");
		mFrontL[2] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L2");
		mFrontL[3] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/0/L0");
		mFrontL[4] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/G0/L0");
		
		mInnerL[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/L0");
		mInnerL[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/L1");
		mInnerL[2] = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/L2");
		mInnerL[3] = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/1/L0");
		mInnerL[4] = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/G0/L0");
		
		mBackL[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/G2/L0");
		mBackL[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/G2/L1");
		mBackL[2] = ComponentUtil.GetComponent<UILabel>(ResName + "/G2/L2");
		mBackL[3] = ComponentUtil.GetComponent<UILabel>(ResName + "/G2/2/L0");
		mBackL[4] = ComponentUtil.GetComponent<UILabel>(ResName + "/G2/G0/L0");
		
		for(int i = 0; i < mRankL.Length; i++){
			mRankL[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/GRank/L" + i);
		}
		
		for(int i = 0; i < mPriceObj.Length; i++){
			mPriceObj[i] = GameObject.Find(ResName + "/G" + i + "/G0");
		}
		
		for(int i = 0; i < mScoreBarF.Length; i++){
			mScoreBarF[i] = ComponentUtil.GetComponent<UIFilledSprite>(ResName + "/G" + i + "/F0");
		}
		
		for(int i = 0; i < mBtnObj.Length; i++){
			mBtnObj[i] = GameObject.Find(ResName + "/G" + i + "/" + i);
			AddBtnEvent(mBtnObj[i], "B_Fight");
			mBtnSprite[i] = GameObjectUtil.FindChildGameObjectByName(mBtnObj[i], "Sprite").GetComponent<UISlicedSprite>();
		}
		
		AddBtnEvent(ResName + "/B0", "B_Return");
		AddBtnEvent(ResName + "/B1", "B_Main");
		AddBtnEvent(ResName + "/P0/B0", "B_CloseRes");
		AddBtnEvent(ResName + "/B2", "B_SetCard");
		AddBtnEvent(ResName + "/B3", "B_UpdateInfo");
    }

    protected override void OnShow(bool isShow) {
        // SetForm runs first because it consumes mShowRes. SetBtn and SerBar read only fields.
        if(isShow){
			SetForm();
			SetBtn();
			SerBar();
		}
    }
	
	public void SetData(TByteArray aMsg){
		// The fields are read strictly in the order the server writes them, starting with the
		// result byte. For any res other than 0 to 2, only the battle UI is closed.
		byte res = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
		
		if(MonoSingleton<UI005_Battle>.IsExist){
			MonoSingleton<UI005_Battle>.Inst.CloseUI1();
		}

		if(res == 0){
			GFunction.ShowMessageBox(10042);
			AskActList();
		}else if(res == 1){
			mActKind = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			mMyGWData = MonoSingleton<Com_Socket>.Inst.Get<TGuildWarData>(mMyGWData, ref aMsg);
			mOpGWData = MonoSingleton<Com_Socket>.Inst.Get<TGuildWarData>(mOpGWData, ref aMsg);
			mOnWar = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			uint opT = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
			uint nowT = (uint)GFunction.GetRealTimeTotalSecs();
			// opT is the number of seconds left, converted to a deadline. For example, opT 90 at
			// time 5000 gives 5090.
			mTimeRemain = ((opT == 0) ? 0 : (opT + nowT));
			mBuffWay = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			mBuffPercent = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			mFightWay = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			byte isL = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			mIsLast = ((isL == 0) ? false : true);
			
			// If this is the last round and no time is left, the screen is skipped and the
			// activity list is requested instead.
			if(mIsLast && opT == 0){
				GFunction.ShowMessageBox(10031);
				AskActList();
			}else{
				if(opT == 0){
					GFunction.ShowMessageBox(10225);
				}
				
				// This screen is shown before the activity screen is hidden and destroyed.
				Show(true);
				if(MonoSingleton<UI023_Activity>.IsExist){
					MonoSingleton<UI023_Activity>.Inst.Show(false);
					MonoSingleton<UI023_Activity>.DestroyInst();
				}
			}
		}else if(res == 2){
			GFunction.ShowMessageBox(10214);
			if(!MonoSingleton<UI023_Activity>.IsExist){
				MonoSingleton<UI023_Activity>.Inst.Show(true);
			}
		}
	}

	public void SetWay(byte way){
		// The way argument is ignored; the call only refreshes the battle info.
		AskGuildBattleInfo();
	}
	
	/// <summary>
	/// Values of res, kill or item other than 0 or 1 leave the earlier label text. The panel
	/// appears on the next SetForm.
	/// </summary>
	public void SetResult(byte res, uint point, byte live, byte kill, ushort item){
		if(res == 0){
			mResL[0].text = GFunction.GetCommStr(20101);
		}else if(res == 1){
			mResL[0].text = GFunction.GetCommStr(20100);
		}
		
		mResL[1].text = point.ToString("#,0");
		mResL[2].text = live.ToString();
		
		if(kill == 0){
			mResL[3].text = GFunction.GetCommStr(20020);
		}else if(kill == 1){
			mResL[3].text = GFunction.GetCommStr(10200);
		}
		
		if(item == 0){
			mResL[4].text = GFunction.GetCommStr(20020);
		}else if(item == 1){
			mResL[4].text = GFunction.GetCommStr(10200);
		}
		
		mShowRes = true;
	}
	
	public void SetGuildName(uint guildid){
		// Ignored while hidden and for id 0. Both sides are checked separately, so a matching id
		// updates each label that matches.
		if(Visible && guildid > 0){
			if(mMyGWData.GuildID == guildid){
				mNameL[1].text = GFunction.GetGuildNameFromCache(guildid);
			}
			if(mOpGWData.GuildID == guildid){
				mNameL[2].text = GFunction.GetGuildNameFromCache(guildid);
			}
		}
	}
}
