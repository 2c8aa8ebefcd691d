/*
 * Shows one character's profile: text details, portrait, relation rank image, special gifts, and
 * buttons for a love letter, a breakup and the CG album. OnLoadComplete caches the scene objects
 * and wires the buttons. OnShow then refreshes which of the six character buttons are usable,
 * fills everything for mNowSelCharIdx through SelectChar, resets the two-page info panel and opens
 * pending rewards. Character buttons run 1 to 6, and relation data is read at index minus 1.
 * RefreshRelation redraws only the relation icon and the gifts.
 */
using UnityEngine;
using System.Collections;

public class UI013_CharInfo : UISingleton<UI013_CharInfo> {

	/// <summary>
	/// Captured at load so OnShow can restore the panel clipping after drags have shifted it.
	/// </summary>
	private UnityEngine.Vector4 cInitClipRange;
	private UILabel mAdvInfoLike;           //心性偏好標籤
	private UILabel mAdvInfoHate;	        //性格不合標籤

	private UILabel mLblCharName;           //角色名稱標籤
	private UILabel mLblBirthDay;           //生日
	private UILabel mLblBloodType;          //血液型
	private UILabel mBodyHeight;            //身高
	private UILabel mBodyWeight;            //體重
	private UILabel mClass;                 //班級
	private UILabel mClub;                  //社團

	private UISprite mImgCharPic;           //人物插圖
    private UITexture mNewImgCharPic = null;
	private UISprite mImgRelationStat;      //關係升級圖(戀慕...等)
	private UIDraggablePanel mDragPanInfo;  //panel
    private UIPanel mPanInfo;
	private UnityEngine.GameObject mBtnToLeft;        //左箭頭按鈕
	private UnityEngine.GameObject mBtnToRight;       //右箭頭按鈕
    private UICenterOnChild mPanInfoCenter;               //滑到定位

	private UnityEngine.GameObject mBtnLoveLetter;        //愛的信件按鈕
	private UISprite mImgLoveLetter;        //愛的信件icon
	private UIButton mBtnBreakUp;

	private UITexture mSpGift1;			//特殊禮物
	private UITexture mSpGift2;			//特殊禮物
	private UITexture mSpGift3;			//特殊禮物
    

    private UnityEngine.GameObject[] mImgSelectAy = new UnityEngine.GameObject[6]; // 亮框
    private UnityEngine.GameObject[] mBtnSwitchAy = new UnityEngine.GameObject[6]; // 角色圈選按鈕
    private UnityEngine.GameObject[] mImgNoShowAy = new UnityEngine.GameObject[6]; // 未遇到角色白框

	/// <summary>
	/// Starts at 1. OpenCharInfo sets it, and SelectChar changes it only for a valid character with
	/// info.
	/// </summary>
	private byte mNowSelCharIdx = 1;

    
	//人物選取不管是快速選物或角色圈圈案都用此method
	private void SelectChar(byte aIdx)
	{
		// Only a valid index whose info has a nonzero npcId updates the screen. Otherwise nothing
		// changes and the previous selection stays. mNowSelCharIdx is assigned before the last two
		// calls because both of them read the field.
		if (GFunction.ChkCharacterIdx(aIdx) == true) {
            ushort cNpcId = GFunction.GetCharacterNpcId(aIdx);
            TCharInfoData cInfo = GFunction.GetCharInfo(cNpcId);

            if (cInfo.npcId != 0)
            {
                SetCharPic(aIdx);
                mLblCharName.text = GFunction.GetCharacterName(cNpcId);
                mLblBirthDay.text = cInfo.birthDayStr;
                mLblBloodType.text = cInfo.bloodTypeStr;
                mBodyHeight.text = cInfo.bodyHeight.ToString();
                mBodyWeight.text = cInfo.bodyWeight.ToString();
                mClass.text = cInfo.classStr;
                mClub.text = GFunction.GetClubName(cInfo.club1);
                mAdvInfoLike.text = cInfo.likeInfoStr;
                mAdvInfoHate.text = cInfo.hateInfoStr;

                mNowSelCharIdx = aIdx;
                SetRelationStat(mNowSelCharIdx);
                UpdateSpGift();
                UpdateSelect();	
			}
		}
	}

	//設定人物插圖
	private void SetCharPic(byte aIdx)
	{	
		if (GFunction.ChkCharacterIdx(aIdx) == true) {
           //light mode
            if (mImgCharPic != null) {
                mImgCharPic.spriteName = GConst.OLD_CHAR_PIC[aIdx];
                TransformUtil.SetLocalScaleX(mImgCharPic.gameObject.transform, mImgCharPic.sprite.inner.width);
                TransformUtil.SetLocalScaleY(mImgCharPic.gameObject.transform, mImgCharPic.sprite.inner.height);
            }
            //high mode    
            else {
                CoroutineManager.StartCoroutineEx(LoadCharPic(aIdx)); 
            }
		}
	}

    private IEnumerator LoadCharPic(byte aIdx)
    {
        // Without a texture component, the coroutine ends without loading anything.
        if (mNewImgCharPic != null)
        {
            yield return GCardSys.SetTexture(mNewImgCharPic, GFunction.GetCharPicFileName(aIdx));
        }
    }

	//設定人物關係
	private void SetRelationStat(byte aIdx)
	{
		if (GFunction.ChkCharacterIdx(aIdx) == true) {
			// A rank inside RELATION_STAT_PIC_AY selects the image and enables breakup. Rank 0
			// then disables breakup. A rank outside the array leaves the previous image and button
			// state.
			byte cRank = GFunction.GetCharRelationRank(aIdx);
			if (GFunction.ChkIdxInAyRange(cRank, GConst.RELATION_STAT_PIC_AY)) {
				mImgRelationStat.spriteName = GConst.RELATION_STAT_PIC_AY[cRank];
                GameObjectUtil.SetGobjActive(mImgRelationStat.gameObject, true);
				mBtnBreakUp.isEnabled = true;
			}
			if(cRank == 0){
				mBtnBreakUp.isEnabled = false;
			}
			// The letter button appears when the character is in love or the rejection cooldown is
			// running. Being in love wins when choosing the icon.
			if (GData.mRelation.relationAy[aIdx-1].fallInLoveStat == 1 || GData.mRelation.relationAy[aIdx-1].rejectLoveCDSec != 0) {
				GameObjectUtil.SetGobjActive(mBtnLoveLetter, true);
				if (GData.mRelation.relationAy[aIdx-1].fallInLoveStat == 1) {
					mImgLoveLetter.spriteName = "C1UI_140";
				} else if (GData.mRelation.relationAy[aIdx-1].rejectLoveCDSec != 0) {
					mImgLoveLetter.spriteName = "C1UI_141";
				}
			} else {
                GameObjectUtil.SetGobjActive(mBtnLoveLetter, false);
			}
		}
	}

	//更新亮框
	private void UpdateSelect()
	{
		// Button i uses array slot i-1, and only the selected character's frame is lit.
		for (int i = 1; i <= 6; i++) {
			if (i != mNowSelCharIdx) {
                GameObjectUtil.SetGobjActive(mImgSelectAy[i-1], false);
			} else {
                GameObjectUtil.SetGobjActive(mImgSelectAy[i-1], true);
			}
		}
	}

	//更新特殊禮物圖
	private void UpdateSpGift()
	{
		if (GFunction.ChkCharacterIdx(mNowSelCharIdx)) {
			// A gift id of 0 hides that slot. A nonzero id loads its head texture.
			if (0 != GData.mRelation.relationAy[mNowSelCharIdx-1].SpGiftId1) { 
                GameObjectUtil.SetGobjActive(mSpGift1.gameObject, true);
				GCardSys.SetHeadTex(mSpGift1, GData.mRelation.relationAy[mNowSelCharIdx-1].SpGiftId1);
			} else {
                GameObjectUtil.SetGobjActive(mSpGift1.gameObject, false);
			}

			if (0 != GData.mRelation.relationAy[mNowSelCharIdx-1].SpGiftId2) { 
                GameObjectUtil.SetGobjActive(mSpGift2.gameObject, true);
				GCardSys.SetHeadTex(mSpGift2, GData.mRelation.relationAy[mNowSelCharIdx-1].SpGiftId2);
			} else {
                GameObjectUtil.SetGobjActive(mSpGift2.gameObject, false);
			}

			if (0 != GData.mRelation.relationAy[mNowSelCharIdx-1].SpGiftId3) { 
                GameObjectUtil.SetGobjActive(mSpGift3.gameObject, true);
				GCardSys.SetHeadTex(mSpGift3, GData.mRelation.relationAy[mNowSelCharIdx-1].SpGiftId3);
			} else {
                GameObjectUtil.SetGobjActive(mSpGift3.gameObject, false);
			}
		}
	}

	//更新角色按鈕和白框
	private void UpdateButton()
	{
		// A character with relation 0 shows the white frame and loses its button, so it cannot be
		// selected.
		for (int i = 1; i <= 6; i++) {
			if(GFunction.GetCharRelation(((byte)i),false) == 0){
				GameObjectUtil.SetGobjActive(mImgNoShowAy[i-1], true);
				GameObjectUtil.SetGobjActive(mBtnSwitchAy[i-1], false);
			}else{
				GameObjectUtil.SetGobjActive(mImgNoShowAy[i-1], false);
				GameObjectUtil.SetGobjActive(mBtnSwitchAy[i-1], true);
			}

		}
	}

	//說話ok後的對話
	private void ShowAfterMsg()
	{
		ushort cMsgNo = 0;
		// Indices below 6 use message 10110 plus the index, so index 3 gives 10113. Index 6 uses
		// 10155.
		if (NowSelCharIdx < 6) {
			cMsgNo = (ushort)(10110 + NowSelCharIdx);
		} else {
			cMsgNo = 10155;
		}
		GFunction.ShowMessageBox(cMsgNo);
	}

	private void BtnCloseClick()
	{
        // Returns to the love info screen and destroys this one, so the next open reloads it.
        Show(false);
        UI013_LoveInfo.Inst.Show(true);
        UI013_CharInfo.DestroyInst();
	}

	//返回大廳
	private void BtnMainClick()
	{
        Show(false);
        if (UI013_LoveInfo.IsExist)
        {
            UI013_LoveInfo.DestroyInst();
        }
        UI001_Main.Inst.Show(true);
        UI013_CharInfo.DestroyInst();
	}

	//選角色
	private void BtnSelClick(UnityEngine.GameObject gObj)
	{
		// Button names are "btnSel1" to "btnSel6". Substring(6) removes "btnSel" and leaves the
		// digit.
		string cStrCharIdx = gObj.name.Substring(6); //btnSel
		int cCharIdx = 0;
		if (int.TryParse(cStrCharIdx, out cCharIdx)) {
			SelectChar((byte)cCharIdx);
		}
	}

	//寫信
	private void BtnLoveLetterClick()
	{
		// If dating is not allowed, the energy screen opens. A full bag ends the click with no
		// message here. The rejection cooldown message takes precedence over opening the letter.
		if (GFunction.ChkPlayerCanDate() == true) {
			if (GFunction.ChkBagHasSpace(1) == true) {
				if (GFunction.ChkCharacterIdx(mNowSelCharIdx) == true) {
					string cMsg;
					ushort cNpcId = GFunction.GetCharacterNpcId(mNowSelCharIdx);
					if (GData.mRelation.relationAy[mNowSelCharIdx - 1].rejectLoveCDSec != 0) {
						cMsg = string.Format(GFunction.GetCommStr(30082), GFunction.GetCharacterName(cNpcId));
						GFunction.ShowMessageBox(cMsg);
					} else if (GData.mRelation.relationAy[mNowSelCharIdx - 1].fallInLoveStat == 1) {
						UI013_LoveLetter.Inst.OpenLoveLetter(mNowSelCharIdx);
					}
				}
			}
		} else {
			UI011_Energy.Inst.OpUI(2);
		}
	}

	//分手
	private void BtnBreakUpClick()
	{
		// Only asks for confirmation. DoBreakUp runs as the message box callback.
		ushort cNpcId = GFunction.GetCharacterNpcId(mNowSelCharIdx);
		if (cNpcId != 0) {
			string cMsg = string.Format(GFunction.GetCommStr(30084), GFunction.GetCharacterName(cNpcId));
			GFunction.ShowMessageBox(cMsg, DoBreakUp);
		}
	}

	//送出分手
	private void DoBreakUp()
	{
		if (GFunction.ChkCharacterIdx(mNowSelCharIdx)) {
			Com_Socket.Inst.Push(mNowSelCharIdx);
			Com_Socket.Inst.SendMsg(11, 9);
		}
	}

	//CG相簿
	private void BtnAlbumClick()
	{
		// Hands the current index to the album and only hides this screen. The album's close
		// button later calls OpenCharInfo on this same instance.
		UI013_CGCollection.Inst.OpenCharInfo(mNowSelCharIdx);
		Show(false);
	}

    //滑動結束後修改按鈕
	private void PanDragFinished()
	{
		// The panel has two pages. When "grpInfo1" is centered only the right arrow shows, and any
		// other centered page shows only the left arrow.
		if(mPanInfoCenter.centeredObject.name.Equals("grpInfo1")){
			GameObjectUtil.SetGobjActive(mBtnToRight, true);
			GameObjectUtil.SetGobjActive(mBtnToLeft, false);
		}else{
			GameObjectUtil.SetGobjActive(mBtnToRight, false);
			GameObjectUtil.SetGobjActive(mBtnToLeft, true);
		}
	}


	protected override void OnLoadComplete()
	{
		string cStrPath = string.Empty;

		AddBtnEvent(ResName+"/btnClose", "BtnCloseClick");		//關閉本ui
		AddBtnEvent(ResName+"/btnMain", "BtnMainClick");		//主頁

		cStrPath = ResName + "/grpCharSwitch";
		// Each selection frame is hidden here and lit later by UpdateSelect.
		for (int i = 1; i <= 6; i++) {		                //換角
			AddBtnEvent(cStrPath + "/btnSel" + i.ToString(), "BtnSelClick");
            mImgSelectAy[i-1] = GameObject.Find(cStrPath + "/btnSel" + i.ToString() + "/imgSelected");
            GameObjectUtil.SetGobjActive(mImgSelectAy[i-1], false);
            mBtnSwitchAy[i-1] = GameObject.Find(cStrPath + "/btnSel" + i.ToString());
            mImgNoShowAy[i-1] = GameObject.Find(ResName + "/grpCharNoSwho/imgNoShow" + i.ToString());
		}

		//切換人物資訊的部分
		//第一頁面
		cStrPath = ResName + "/grpInfoSet/panInfo/grpInfo1";

        mLblCharName = ComponentUtil.GetComponent<UILabel>(ResName + "/grpInfoSet/lblCharName");
		mLblBirthDay = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblBirthDay");
		mLblBloodType = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblBloodType");
		mBodyHeight = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblBodyHeight");
		mBodyWeight = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblBodyWeight");
		mClass = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblClass");
		mClub = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblClub");
        //第二個
		cStrPath = ResName + "/grpInfoSet/panInfo/grpInfo2";
		mAdvInfoLike = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblAdvInfoLike");
		mAdvInfoHate = ComponentUtil.GetComponent<UILabel>(cStrPath + "/lblAdvInfoHate");

        mImgCharPic = ComponentUtil.GetComponent<UISprite>(ResName + "/imgCharPic");
        // Both components are read from the same object. SetCharPic picks its mode by whether
        // mImgCharPic is null.
        mNewImgCharPic = ComponentUtil.GetComponent<UITexture>(ResName + "/imgCharPic");
        mImgRelationStat = ComponentUtil.GetComponent<UISprite>(ResName + "/grpInfoSet/imgRelation");
		mDragPanInfo = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/grpInfoSet/panInfo");
        mPanInfo = ComponentUtil.GetComponent<UIPanel>(ResName + "/grpInfoSet/panInfo");
        cInitClipRange = mPanInfo.clipRange;

		//特殊禮物
		cStrPath = ResName + "/grpInfoSet";
		mSpGift1 = ComponentUtil.GetComponent<UITexture>(cStrPath + "/grpSpGift1/imgGift");
		mSpGift2 = ComponentUtil.GetComponent<UITexture>(cStrPath + "/grpSpGift2/imgGift");
		mSpGift3 = ComponentUtil.GetComponent<UITexture>(cStrPath + "/grpSpGift3/imgGift");

		mBtnToLeft = GameObject.Find(ResName + "/grpInfoSet/btnToLeft");
		mBtnToRight = GameObject.Find(ResName + "/grpInfoSet/btnToRight");

        mPanInfoCenter = ComponentUtil.GetComponent<UICenterOnChild>(ResName + "/grpInfoSet/panInfo");
        // Hooked so the arrows track which info page is centered.
        mPanInfoCenter.onFinished = PanDragFinished;

		AddBtnEvent(ResName + "/btnLoveLetter", "BtnLoveLetterClick");
		mBtnLoveLetter = GameObject.Find(ResName + "/btnLoveLetter");
		mImgLoveLetter = ComponentUtil.GetComponent<UISprite>(ResName + "/btnLoveLetter/imgLoveLetter");
		mBtnBreakUp = ComponentUtil.GetComponent<UIButton>(ResName + "/grpFuncButton/btnBreakUp");
		AddBtnEvent(ResName + "/grpFuncButton/btnBreakUp", "BtnBreakUpClick");
		AddBtnEvent(ResName + "/grpFuncButton/btnAlbum", "BtnAlbumClick");
	}

    protected override void OnShow(bool isShow)
    {
        if (isShow == true)
        {
            // Button states are refreshed before SelectChar. The panel is then forced back to its
            // first page with its original clipping, and the arrows are set to match that page.
            UpdateButton();
            SelectChar(mNowSelCharIdx);
            mDragPanInfo.ResetPosition();
            TransformUtil.SetLocalPositionX(mPanInfo.transform, 0);
            mPanInfo.clipRange = cInitClipRange;
            GameObjectUtil.SetGobjActive(mBtnToRight, true);
            GameObjectUtil.SetGobjActive(mBtnToLeft, false);

            // The flag is consumed once: the after-message callback is registered and the flag
            // cleared before the reward screen opens.
            if (GData.mAcceptLove == true)
            {
                UI022_Reward.SetCallBack(ShowAfterMsg);
                GData.mAcceptLove = false;
            }
            UI022_Reward.OpenReward();
        }
    }

	//打開此介面
	public void OpenCharInfo(byte charIdx)
	{
		// Invalid indices fall back to character 1.
		if (GFunction.ChkCharacterIdx(charIdx)) {
			mNowSelCharIdx = charIdx;
		} else {
			mNowSelCharIdx = 1;
		}
		Show(true);
	}

	//更新特殊禮物icon、關係圖icon
	public void RefreshRelation()
	{
		// Redraws only the relation image, the buttons tied to it, and the gifts, leaving the
		// profile text untouched.
		SetRelationStat(mNowSelCharIdx);
		UpdateSpGift();
	}

	public byte NowSelCharIdx {
		get { return mNowSelCharIdx; }
	}
}
