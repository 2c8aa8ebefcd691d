/*
 * Runs the capsule-draw screen: a swipeable banner of up to eight open machines with a row of
 * indicator sprites, three draw buttons for 1, 5 and 10 draws, and the coupon or gem balance.
 * OnLoadComplete looks up the widgets and binds the buttons. Each time the screen is shown,
 * RefreshUI picks a slot, then UpdateMachineData packs the open machines into mMachineKey and
 * mMachineNO, DeployMachine lays out the banner, and RefreshMachineInfo fills the labels. Spin
 * checks bag space, coupons and gems, then either sends a draw request or opens a prompt whose
 * confirm callback sends it. mMachineType is the shared slot index into the packed arrays.
 */
using System.Collections.Generic;

using UnityEngine;

public class UI009_Cashapon : UISingleton<UI009_Cashapon> {
	/// <summary>
	/// Each value equals its number of draws, so casting a DrawKind to int gives the card count
	/// used in the coupon, gem and bag checks.
	/// </summary>
	enum DrawKind{
		None = 0,
		One = 1,
		Five = 5,
		Ten = 10
	}

	/// <summary>
	/// Used only as a slot position, 0 to 7, into the packed machine arrays and the banner widgets;
	/// the members name no machine by themselves.
	/// </summary>
	enum MachineType{
		Free,		//固定
		Shop,		//商店
		Date,		//日期
		Act_1,		//活動1
		Act_2,		//活動2
		Act_3,		//活動3
		Act_4,		//活動4
		Act_5		//活動5
	}

	bool mReturnMark;
	int mMachineNum;
	GameObject mBuyInBtn;
	UICenterOnChild mCenter;
	MachineType mMachineType;
	/// <summary>
	/// Set to the sub-command of the last draw request sent (0x02 or 0x03), and reset to 0 by
	/// ShowSpinResult.
	/// </summary>
	public byte mIsSend;

	/// <summary>
	/// Slot i holds the key and number of the i-th open machine, filled by UpdateMachineData; slots
	/// past mMachineNum are 0.
	/// </summary>
	readonly byte[] mMachineKey = new byte[8];
	readonly byte[] mMachineNO = new byte[8];
	/// <summary>
	/// Filled by SetBuyInfo before each draw: [0] pressed button index plus 1, [1] coupons held,
	/// [2] coupons lacking (Consume×draws minus held), [3] gems for those coupons at GemCost_1
	/// each. Example: Consume 3, 5 draws, 4 held, GemCost_1 20 gives [2]=11 and [3]=220.
	/// </summary>
	readonly uint[] mBuyInfo = new uint[4];

	readonly GameObject[] mDrawBtn = new GameObject[3];
	readonly GameObject[] mArrowObj = new GameObject[2];

	readonly UILabel[] mLabel = new UILabel[6];
	readonly UISprite[] mCouponSprite = new UISprite[4];
	readonly UISprite[] mPetalSprite = new UISprite[8];
	readonly UITexture[] mMachineTexture = new UITexture[8];
	
	public List<TBagCardData> mObtainedList = new List<TBagCardData> { }; // 抽到的卡
	
	#region 傳N筆機台資料
	byte CurMachineKey{
		get{return mMachineKey[(int)mMachineType];}
	}
	byte CurMachineNO{
		get{return mMachineNO[(int)mMachineType];}
	}
	public TMachine CurMachine{
		// Machine numbers are treated as 1-based positions in GData.mMachine, so number 3 reads
		// element 2.
		get{return GData.mMachine[CurMachineNO-1];}
	}
	public TMachineData CurMachineData{
		get{return GData.mMachineData[CurMachineKey];}
	}

	#endregion

	#region 扭蛋機;刷新;刷新UI;設定機台與顯示;設定開啟機台
	/// <summary>
	/// 刷牌幅; 設定中; 設定牌幅的物件位置及尺寸
	/// </summary>
	/// <param name="go">按下的按鈕;名字對應牌幅位置</param>
	void ChgMachine(GameObject go){
		// Stays 0 when no indicator matches, so the banner then recentres on the first slot.
		int MachineNum = 0;
		for(int i=0;i<mPetalSprite.Length;i++){
			if(go==mPetalSprite[i].gameObject){
				MachineNum = i;
				break;
			}
		}
		// Only moves the banner; the selection itself is changed later in OnSlideFinish once
		// centring finishes.
		mCenter.ReCenter(mMachineTexture[MachineNum].transform);
	}

	/// <summary>
	/// Ons the slide finish.
	/// 牌幅中央物件改變的EVENT: 設定畫面及刷新機台
	/// </summary>
	void OnSlideFinish(){
		for(int i=0;i<mMachineTexture.Length;i++){
			if(mMachineTexture[i].gameObject==mCenter.centeredObject){
				// Landing on a slot past the open machines recentres the banner on the last open
				// machine instead.
				if(i>=mMachineNum){
					// Snaps the selection back to the last open slot; for example, with 3 open
					// machines, landing on slot 5 selects slot 2.
					SetAndShowMachine(mMachineNum-1);
					mCenter.ReCenter(mMachineTexture[(int)mMachineType].transform);
				}
				else{
					SetAndShowMachine(i);
				}
				RefreshMachineInfo();
				break;
			}
		}
	}

	/// <summary>
	/// 刷新UI
	/// </summary>
	void RefreshUI(){
		// Always goes back to slot 0, dropping any slot chosen earlier.
		SetAndShowMachine((int)MachineType.Free);
		UpdateMachineData();
		RefreshMachineInfo();
	}

	/// <summary>
	/// 刷新UI:拉表後進行刷新
	/// </summary>
	/// <param name="idx">Index.</param>
	void RefreshUI(int idx){
		// Sets the slot before UpdateMachineData, so DeployMachine recentres the banner on that
		// slot.
		SetAndShowMachine(idx);
		UpdateMachineData();
		RefreshMachineInfo();
	}

	/// <summary>
	///牌幅位置設定; 設定PetalSprite;設定MachineTexture idx由0開始; PetalSprite名稱由1開始; 
	/// </summary>
	/// <param name="idx">Index.</param>
	void SetAndShowMachine(int idx){
		for(int i=0;i<mPetalSprite.Length;i++){
			mPetalSprite[i].color = Color.gray;
		}
		// The index becomes the current slot and, through CurMachineKey and CurMachineNO, decides
		// which machine every later lookup reads.
		mMachineType = (MachineType)idx;
		mPetalSprite[idx].color = Color.white;
	}

	/// <summary>
	/// 設定開啟機台: 顯示機台數; 刷新UI機台框:DeployMachine
	/// </summary>
	void UpdateMachineData(){
		// Packs the open machines (OnOff 1) to the front in table order; for example, with
		// machines 0 and 2 open, slot 0 gets machine 0 and slot 1 gets machine 2.
		mMachineNum = 0;
		for(int i=0;i<GData.mMachine.Length;i++){
			mMachineKey[i] = 0;
			mMachineNO[i] = 0;
			
			if(GData.mMachine[i].OnOff==1){//遊戲配置檔 流通與否
				mMachineKey[mMachineNum] = (byte)GData.mMachine[i].MachineKey;
				mMachineNO[mMachineNum] = GData.mMachine[i].MachineNO;
				mMachineNum++;
			}
		}
		DeployMachine(mMachineNum);
	}

	/// <summary>
	/// 刷新UI:機台框
	/// </summary>
	/// <param name="num">機台數</param>
	void DeployMachine(int num){
		// Spaces the indicators 50 apart starting at -25×num-50; with 4 machines they sit at -150,
		// -100, -50 and 0.
		float space = -25*num-50;
		int x = 0;
		for(int i=0;i<num;i++){
			// Loads are asynchronous, and each completed load fills the next texture slot through
			// the shared counter x, so slots fill in the order the loads finish.
			MonoSingleton<RMS>.Inst.LoadEx("BANNER" + StringUtil.PadLeftZero(mMachineKey[i], 3),
				(EndEvent)delegate(Object obj){
					mMachineTexture[x].mainTexture = obj as Texture;
					x++;
		        });
			mPetalSprite[i].transform.localPosition = new Vector3(space+50*i,-210,0);
			mPetalSprite[i].gameObject.SetActive(true);
			mMachineTexture[i].gameObject.SetActive(true);
		}
		// Hides the indicators and banners of the unused slots, so only open machines can be
		// centred or pressed.
		for(int i=num;i<mPetalSprite.Length;i++){
			mPetalSprite[i].gameObject.SetActive(false);
			mMachineTexture[i].gameObject.SetActive(false);
		}
		mCenter.ReCenter(mMachineTexture[(int)mMachineType].transform);
	}
	#endregion
	
	#region 目前機台使用

	void RefreshMachineInfo(){
		// Leaves the labels unchanged when the current key has no data entry, such as a slot left
		// at key 0.
		if(GData.mMachineData.ContainsKey(CurMachineKey)==false){
			return;
		}
		// A coupon machine shows coupon counts (Consume ×1, ×5, ×10) and the coupon balance; any
		// other machine shows gem prices and the gem balance.
		if(ChkNeedCoupon()){
			mLabel[0].text = CurMachineData.Consume.ToString();
			mLabel[1].text = (CurMachineData.Consume*5).ToString();
			mLabel[2].text = (CurMachineData.Consume*10).ToString();
			SetBuyInBtn(CurMachine.Coupon);
		}
		else{
			mLabel[0].text = CurMachineData.GemCost_1.ToString();
			mLabel[1].text = CurMachineData.GemCost_5.ToString();
			mLabel[2].text = CurMachineData.GemCost_10.ToString();
			SetBuyInBtn(GData.mRoleData.Gem);
		}
		mLabel[4].text = GFunction.GetBagCardNum().ToString();
		// Bag capacity is 50 cards per bagVolume unit, the same rule ChkBagEnough uses.
		mLabel[5].text = (GData.mRoleBagData.bagVolume*50).ToString();
		for(int i=0;i<mCouponSprite.Length;i++){
			mCouponSprite[i].spriteName = CurMachineData.IconName;
		}
		mBuyInBtn.SetActive(true);
		// The buy-in button is hidden when a single draw has no gem price.
		if(CurMachineData.GemCost_1<=0){
			mBuyInBtn.SetActive(false);
		}
		GameObjectUtil.SetGobjActive(mArrowObj[0], CurMachineData.Pos>1);//左箭頭
		GameObjectUtil.SetGobjActive(mArrowObj[1], false);//右箭頭
		// The right arrow shows when any machine after the current one in table order is open.
		for(int i=CurMachineNO-1;i<GData.mMachine.Length-1;i++){//右箭頭
			if(GData.mMachine[i+1].OnOff == 1){
				GameObjectUtil.SetGobjActive(mArrowObj[1], true);
				return;
			}
		}	
	}
	
	void SetBuyInBtn(uint num){
		// Balances over six digits move the button right to make room; the label gets thousands
		// separators, so 1234567 shows as 1,234,567.
		if(num>999999){
			mBuyInBtn.transform.localPosition = new Vector3(-50,-285,0);
		}
		else{
			mBuyInBtn.transform.localPosition = new Vector3(-100,-285,0);
		}
		mLabel[3].text = num.ToString("#,0");
	}
	
	/// <summary>
	/// 需要的卡票\檢查卡票是否足夠
	/// </summary>
	/// <returns><c>true</c> if this instance chk coupon enough the specified num; otherwise, <c>false</c>.</returns>
	/// <param name="num">Number.</param>
	bool ChkCouponEnough(int num){
		// For example, Consume 2 with a 5-draw needs at least 10 coupons.
		if(CurMachine.Coupon >= CurMachineData.Consume*num){//抽數*需要的卡片
			return true;
		}
		return false;
	}
	
	bool ChkNeedCoupon(){
		if(CurMachineData.Consume>0)
			return true;
		return false;
	}

	bool ChkGemEnough(DrawKind drawkind){
		ushort gem = 0;
		switch(drawkind){
			case DrawKind.One:
				gem = CurMachineData.GemCost_1;
			break;
			case DrawKind.Five:
				gem = CurMachineData.GemCost_5;
			break;
			case DrawKind.Ten:
				gem = CurMachineData.GemCost_10;
			break;
		}
		
		if(GData.mRoleData.Gem >= gem){
			return true;
		}
		else{
			return false;
		}
	}
	
	/// <summary>
	/// 取得鑽石  玩家用鑽石抽 花的鑽石數
	/// </summary>
	/// <returns>1/5/10抽花的鑽石數.</returns>
	/// <param name="drawkind">為一/五/十.</param>
	uint GetGemCost(DrawKind drawkind){
		uint gem = 0;
		switch(drawkind){
			case DrawKind.One:
				gem = CurMachineData.GemCost_1;
				break;
			case DrawKind.Five:
				gem = CurMachineData.GemCost_5;
				break;
			case DrawKind.Ten:
				gem = CurMachineData.GemCost_10;
				break;
		}
		return gem;
	}

	/// <summary>
	/// Numeric form where 1, 2 and 3 select the 1, 5 and 10 draw prices; Spin passes 1 to get the
	/// gem price of one coupon. Any other value gives 0.
	/// </summary>
	uint GetGemCost(uint kind){
		uint gem = 0;
		switch(kind){
			case 1:
				gem = CurMachineData.GemCost_1;
				break;
			case 2:
				gem = CurMachineData.GemCost_5;
				break;
			case 3:
				gem = CurMachineData.GemCost_10;
				break;
		}
		
		return gem;
	}

	// 包包是否滿了
	bool ChkBagEnough(int num){
		// For example, 95 cards in a bag of volume 2 (capacity 100) fails for a 10-draw, since 105
		// > 100.
		if(GFunction.GetBagCardNum()+num <= GData.mRoleBagData.bagVolume*50){
			return true;
		}
		return false;
	}
	
	void Spin(GameObject go){
		int idx = 0;
		DrawKind drawkind = DrawKind.One;
		// While the newbie tutorial UI exists, the pressed button is ignored and a single draw
		// (index 0) is always used.
		if(MonoSingleton<UI_Newbie>.IsExist==false){
			for(int i=0;i<mDrawBtn.Length;i++){
				if(go==mDrawBtn[i]){
					idx = i;
				}
			}
			switch(idx){
				case 0:
					drawkind = DrawKind.One;
					break;
				case 1:
					drawkind = DrawKind.Five;
					break;
				case 2:
					drawkind = DrawKind.Ten;
					break;
			}
		}
		
		GFunction.ChkNewbieProcess();
		// Must run before the checks below, which read mBuyInfo.
		SetBuyInfo(idx,(int)drawkind);
		
		if(ChkBagEnough((int)drawkind)==false){
			// Gem machines have Consume 0, so the coupon check passes and the two-button prompt
			// offering the bag is shown. A single-button notice appears only when coupons are
			// short and there is no gem price for the shortfall.
			if(ChkCouponEnough((int)drawkind)==false && mBuyInfo[3]<=0){
				MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10009),GFunction.GetCommStr(10006));
			}
			else{
				string body = GFunction.GetCommStr(10010);
				string exbody = GFunction.GetCommStr(10007);
				MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(body,exbody,OpenBagOk);
			}
		}
		else{
			if(ChkNeedCoupon()){
				// Enough coupons sends the draw at once with no confirm box, pushing the same four
				// fields in the same order as UseGemOk.
				if(ChkCouponEnough((int)drawkind)){
					MonoSingleton<Com_Socket>.Inst.Push((ushort)CurMachineKey);
					MonoSingleton<Com_Socket>.Inst.Push(CurMachineNO);
					MonoSingleton<Com_Socket>.Inst.Push(CurMachine.SN);
					MonoSingleton<Com_Socket>.Inst.Push((byte)mBuyInfo[0]);
					MonoSingleton<Com_Socket>.Inst.SendMsg(0x0E, 0x02);
					MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(0x0E, 0x02);
					mIsSend = 0x02;
					return; 
				}
				string title = GFunction.GetCommStr(10009);
				// The prompt shows the gem price per coupon, the coupon shortfall and the total
				// gem cost; buying is offered only when that total is above 0.
				string	body = string.Format(GFunction.GetCommStr(10003),GetGemCost(1),mBuyInfo[2])+"\n";
				body += string.Format(GFunction.GetCommStr(10004),mBuyInfo[3]);
				if(mBuyInfo[3] > 0){
					MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(title,body,BuyCouponOk);
				}
				else{
					MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(title,GFunction.GetCommStr(10006));
				}
			}
			else{
				if(ChkGemEnough(drawkind)){
					string title = GFunction.GetCommStr(10011);
					string body = string.Format(GFunction.GetCommStr(10012),GetGemCost(drawkind),(int)drawkind);
					MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(title,body,UseGemOk);
				}
				else{
					string title = GFunction.GetCommStr(10008);
					// The shortfall is the draw price minus the gems held; this branch runs only
					// when the price is higher.
					string body = string.Format(GFunction.GetCommStr(10005),(GetGemCost(drawkind)-GData.mRoleData.Gem));
					MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(title,body,BuyGemOk);
				}
			}
		}
	}

	void OpenBagOk(){
		MonoSingleton<UI003_Bag>.Inst.OpenBag(0, EUi.Cashapon);
		Show(false);
	}

	void UseGemOk(){
		MonoSingleton<Com_Socket>.Inst.Push((ushort)CurMachineKey);
		MonoSingleton<Com_Socket>.Inst.Push(CurMachineNO);
		MonoSingleton<Com_Socket>.Inst.Push(CurMachine.SN);
		MonoSingleton<Com_Socket>.Inst.Push((byte)mBuyInfo[0]);
		MonoSingleton<Com_Socket>.Inst.SendMsg(0x0E, 0x02);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(0x0E, 0x02);
		mIsSend = 0x02;
	}
	
	void BuyCouponOk(){
		// Checks again that gems cover the coupon purchase. On top of the draw fields it pushes
		// coupons held, coupons lacking and total gem cost.
		if(GData.mRoleData.Gem >= mBuyInfo[3]){
			MonoSingleton<Com_Socket>.Inst.Push((ushort)CurMachineKey);
			MonoSingleton<Com_Socket>.Inst.Push(CurMachineNO);
			MonoSingleton<Com_Socket>.Inst.Push(CurMachine.SN);
			MonoSingleton<Com_Socket>.Inst.Push((byte)mBuyInfo[0]);
			MonoSingleton<Com_Socket>.Inst.Push((ushort)mBuyInfo[1]);
			MonoSingleton<Com_Socket>.Inst.Push((ushort)mBuyInfo[2]);
			MonoSingleton<Com_Socket>.Inst.Push(mBuyInfo[3]);
			MonoSingleton<Com_Socket>.Inst.SendMsg(0x0E, 0x03);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(0x0E, 0x02);
			mIsSend = 0x03;
		}
		else{
			// Set before a second two-button box is opened from this box's own confirm callback.
			MonoSingleton<UI_MsgBox2Btn>.Inst.mNextMsg = true;
			string title = GFunction.GetCommStr(10008);
			string body = string.Format(GFunction.GetCommStr(10005),(mBuyInfo[3]-GData.mRoleData.Gem));
			MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(title,body,BuyGemOk);
		}
	}
	
	void BuyGemOk(){
		// APK builds open the Android recharge screen with this screen as its return target; other
		// builds open the store, whose success callback hides this screen.
		if(GDefine._IsAPK){
			MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.Cashapon);
		}
		else{
			MonoSingleton<UI009_Prepaid>.Inst.OpenStore((SuccessAct));
		}
	}
	
	void SuccessAct(){
		Show(false);
	}
	
	void SetBuyInfo(int idx,int num){
		mBuyInfo[0] = (uint)idx+1;
		mBuyInfo[1] = CurMachine.Coupon;
		mBuyInfo[2] = (uint)(CurMachineData.Consume*num)-CurMachine.Coupon;
		mBuyInfo[3] = mBuyInfo[2] * CurMachineData.GemCost_1;
	}
	
	/// <summary>
	/// 确认开启界面后如果前一个界面为桌面；返回桌面；否则返回前一个UI
	/// </summary>
	void CloseUI(){
		// mReturnMark comes from ShowCashapon and picks the screen to return to. The instance is
		// destroyed last, after it is hidden.
		if(mReturnMark){
			MonoSingleton<UI018_CardCollection>.Inst.Show(true);
		}
		else{
			MonoSingleton<UI001_Main>.Inst.Show(true);
		}
		Show(false);
		MonoSingleton<UI009_Cashapon>.DestroyInst();
	}

	/// <summary>
	/// 明細
	/// </summary>
	void Detail(){
		MonoSingleton<UI009_CashaponInfo>.Inst.mCardInfoKind = CardInfoKind.Detail;
		MonoSingleton<UI009_CashaponInfo>.Inst.Show(true);
		Show(false);
	}
	
	void BuyIn(){
		// Ignores the release that ends a banner drag, so swiping over the button doesn't open a
		// shop.
		if(UICamera.currentTouch.dragStarted==true)
			return;
		if(ChkNeedCoupon()){
			// A coupon machine whose single draw has no gem price can't sell coupons, so a notice
			// is shown instead of the coupon shop.
			if(CurMachineData.GemCost_1==0){
				MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10009),GFunction.GetCommStr(10006));
			}
			else{
				MonoSingleton<UI009_CashaponShop>.Inst.Show(true);
			}
		}
		else{
			if(GDefine._IsAPK){
				MonoSingleton<UI009_AndroidPrepaid>.Inst.OpenUI(EUi.Cashapon);
			}
			else{
				MonoSingleton<UI009_Prepaid>.Inst.OpenStore(SuccessAct);
			}
		}
	}

	#endregion
	#region 初始化
	void OpenUI(){
		Show(true);
	}

	/// <summary>
	/// 初始化
	/// </summary>
	protected override void OnLoadComplete() {
		#region 所要做的event
		// Widgets are found by path: indicators G0/S0 to S7, banners Banner/S0 to S7, and draw
		// buttons B0 to B2.
		for(int i=0;i<mPetalSprite.Length;i++){
			mPetalSprite[i] = ComponentUtil.GetComponent<UISprite>(ResName + "/G0/S"+i);
			mPetalSprite[i].color = Color.gray;
		}

		for(int i=0;i<mMachineTexture.Length;i++){
			mMachineTexture[i] = ComponentUtil.GetComponent<UITexture>(ResName + "/Banner/S"+i);
		}

		for(int i=0;i<mDrawBtn.Length;i++){
			mDrawBtn[i] = GameObject.Find(ResName + "/B"+i);
			// Each draw button's own label and icon fill entries 0 to 2; the screen-level labels
			// L0 to L2 fill entries 3 to 5, and S0 fills the fourth icon.
			mLabel[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/B"+i+"/L0");
			mCouponSprite[i] = ComponentUtil.GetComponent<UISprite>(ResName + "/B"+i+"/S0");
		}

		mArrowObj[0] = GameObject.Find(ResName + "/L");
		mArrowObj[1] = GameObject.Find(ResName + "/R");

		mLabel[3] = ComponentUtil.GetComponent<UILabel>(ResName + "/L0");
		mLabel[4] = ComponentUtil.GetComponent<UILabel>(ResName + "/L1");
		mLabel[5] = ComponentUtil.GetComponent<UILabel>(ResName + "/L2");

		mCouponSprite[3] = ComponentUtil.GetComponent<UISprite>(ResName + "/S0");

		mCenter = ComponentUtil.GetComponent<UICenterOnChild>(ResName + "/Banner");
		mCenter.onFinished = OnSlideFinish;
		for(int i=0;i<mPetalSprite.Length;i++){
			// Handlers are passed by method name as strings, so renaming these methods needs the
			// matching string changed too.
			AddBtnEvent (ResName + "/G0/S"+i, "ChgMachine");
		}
		
		for(int i=0;i<mDrawBtn.Length;i++){
			AddBtnEvent (ResName + "/B"+i, "Spin");
		}
		AddBtnEvent(ResName + "/B3", "CloseUI");//離開扭蛋機
		AddBtnEvent(ResName + "/B4", "Detail");
		AddBtnEvent(ResName + "/B6", "BuyIn");
		mBuyInBtn = GameObject.Find (ResName + "/B6");
		#endregion
	}

	#endregion

	protected override void OnShow(bool isShow) {
		if (isShow == true)
		{
			// Uses the current slot, so an index preset by OpenGaSha(int) is kept when the screen
			// opens.
			RefreshUI((int)mMachineType);
			GFunction.ChkNewbie();
		}
		else
		{
			// Closing this screen also closes and destroys any open card info popup.
			if (MonoSingleton<UI002_CardInfo>.IsExist)
			{
				MonoSingleton<UI002_CardInfo>.Inst.Show(false);
				MonoSingleton<UI002_CardInfo>.DestroyInst();
			}
		}
	}

	public void RefreshMachine(byte show){
		if(show==1){
			// A value of 1 shows a notice whose callback runs the parameterless RefreshUI, which
			// rebuilds the machine list and resets to slot 0. Any other value only refreshes the
			// labels.
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10072),RefreshUI);
		}
		else{
			RefreshMachineInfo();
		}
	}

	public void ReSend(){
	}

	/// <summary>
	/// Shows the type of the spin result.
	/// </summary>
	public void ShowSpinResult(){
		// Clears the pending-request marker, then sets the info screen to result mode before
		// handing over to the machine animation screen.
		mIsSend = 0;
		MonoSingleton<UI009_CashaponInfo>.Inst.mCardInfoKind = CardInfoKind.Result;
		MonoSingleton<UI009_GashaponMachine>.Inst.Show(true);
		Show(false);
	}

	/// <summary>
	/// Shows the cashapon.
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void ShowCashapon(bool show){
		mReturnMark = show;
		Show(show);
	}

	/// <summary>
	/// Opens the type of the gasha.
	/// </summary>
	/// <param name="machineidx">Machineidx.</param>
	public void OpenGaSha(int machineidx){
		// Presets the slot that OnShow will read; the screen opens only after the loading effect
		// clears.
		mMachineType = (MachineType)machineidx;
		LoadingEff.LoadingClear(OpenUI);
	}

	public void OpenGaSha(){
		LoadingEff.LoadingClear(OpenUI);
	}
}
