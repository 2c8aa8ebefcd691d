/*
 * Runs the loading and update screen. It shows a progress bar driven by the static counters
 * mNowNum and mTargetNum, a random character picture with clickable talk lines, and a loading
 * picture that cycles through five images. ShowUpdate sets the title and target and zeroes the
 * count, the static GoNext advances the count, and Update eases the bar toward it each frame. The
 * pictures loop by themselves: LoadPic fades one in, LoadPicCD starts a 20-second countdown
 * checked in Update, and CloseLoadPic fades it out and loads the next. CloseUpdate fades out and
 * hands over to UI001_Start.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UI001_Update : UISingleton<UI001_Update> {
    private const int CHAR_TALK_NUM = 30;
    private static readonly int[] CHAR_TALK_STARTID = { 1000, 1001, 1101, 1201, 1301, 1401, 1501 };
    private static readonly int[] CHAR_TALK_EX_STARTID = {	1031,
														1131,
														1231
													};
    private const string LOAD_PIC_STR = "LOADING{0:D2}";
    private const int LOAD_PIC_NUM = 5;
    private const int LOADPIC_SHOW_SEC = 20;
    private const int CHARTALK_SHOW_SEC = 3;
    private const int DL_3G_TIME = 3;
    private const int DL_WIFI_TIME = 1;

    private GameObject mPanCharTalkObj;
    private UIFilledSprite mImgBar;
    private UISprite mImgCharPic;
    private UITexture mNewImgCharPic;
    private UITexture mImgLoadPic;
    private UILabel mLblCharTalk, mLblLoadInfo;
    private string mNowTitleStr = string.Empty;
    private int mNowCharIdx, mNowCharTalkIdx, mNowLoadPicIdx = 1;
    private byte mNowTitle;
    private uint mLoadPicCD;

    /// <summary>
    /// Static so that the static GoNext can advance the count; a target of 0 stops Update from
    /// refreshing the bar.
    /// </summary>
    private static float mTargetNum;
    public static float mNowNum;
    //===========接收&自動調用方法===========
    private void Update() {
        if (mTargetNum > 0 && mImgBar != null) {
            ShowBarInfo();
        }

        // A value of 0 means no countdown; it is zeroed after firing, so each picture closes once.
        if (mLoadPicCD != 0 && GFunction.ChkTimeOut(mLoadPicCD, LOADPIC_SHOW_SEC)) {
            CloseLoadPic();
            mLoadPicCD = 0;
        }
    }

    void ShowBasicInfo() {
        if (GFunction.ChkCharacterIdx((byte)mNowCharIdx) && mImgCharPic != null) {
            mImgCharPic.spriteName = GConst.OLD_CHAR_PIC[mNowCharIdx - 1];
            // The sprite's size is set through its transform scale, matched to the sprite's inner
            // pixel width and height.
            TransformUtil.SetLocalScaleX(mImgCharPic.gameObject.transform, mImgCharPic.sprite.inner.width);
            TransformUtil.SetLocalScaleY(mImgCharPic.gameObject.transform, mImgCharPic.sprite.inner.height);
        }
    }

    void ShowBarInfo() {
        // The bar creeps up 0.005 per frame toward mNowNum/mTargetNum and never moves back, and it
        // snaps to full at or past the target. At 3 of 10 it climbs for about 60 frames, and the
        // label then shows roughly 30％ followed by (3/10).
        float show_p = mNowNum / mTargetNum;
        if (show_p >= 1f)
            mImgBar.fillAmount = 1f;
        else if (mImgBar.fillAmount < show_p) {
			mImgBar.fillAmount += 0.005f;
        }
        mLblLoadInfo.text = mNowTitleStr + string.Format("……{0}％", (int)(mImgBar.fillAmount * 100));

        mLblLoadInfo.text += String.Format("({0}/{1})", mNowNum, mTargetNum);
    }

    void ShowCharTalk() {
        mLblCharTalk.text = GetTouchTalkStr();
        // Talk lines cycle through 30 entries, then wrap to 0.
        mNowCharTalkIdx++;
        if (mNowCharTalkIdx >= CHAR_TALK_NUM) mNowCharTalkIdx = 0;
        GameObjectUtil.SetGobjActive(mPanCharTalkObj, true);
    }

    string GetTouchTalkStr() {
        // The string id is the character's start id plus the talk index; character 2 at index 5
        // gives 1101 + 5 = 1106. Extra characters index CHAR_TALK_EX_STARTID from 101, so 102 uses
        // 1131. Any other index gives an empty string.
        if (GFunction.ChkCharacterIdx((byte)mNowCharIdx))
            return GFunction.GetCommStr(CHAR_TALK_STARTID[mNowCharIdx] + mNowCharTalkIdx);
        else if (GFunction.ChkExCharacterIdx((byte)mNowCharIdx))
            return GFunction.GetCommStr(CHAR_TALK_EX_STARTID[mNowCharIdx - 101]+ mNowCharTalkIdx);
        return string.Empty;
    }

    void CloseCharTalk() {
        HOTween.To(mPanCharTalkObj.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0f, 1f, 1f))
                        .Ease(EaseType.EaseInElastic)
                        .OnComplete(CloseCharTalkEnd));
    }

    void CloseCharTalkEnd() {
        GameObjectUtil.SetGobjActive(mPanCharTalkObj, false);
    }

    void ShowLoadPic() {

        CoroutineManager.StartCoroutineEx(LoadPic());
    }

    IEnumerator LoadCharPic() {
        if (mNewImgCharPic != null) {
            yield return GCardSys.SetTexture(mNewImgCharPic, GFunction.GetCharPicFileName((byte)mNowCharIdx));
        }
    }

    IEnumerator LoadPic() {
        // Names use two digits, so index 3 loads LOADING03; the index then wraps from 5 back to 1.
        yield return GCardSys.SetTexture(mImgLoadPic, String.Format(LOAD_PIC_STR, mNowLoadPicIdx));
        mNowLoadPicIdx++;
        if (mNowLoadPicIdx > LOAD_PIC_NUM)
            mNowLoadPicIdx = 1;
        // The 20-second countdown starts only after the fade-in completes.
        HOTween.To(mImgLoadPic, 1.0f, new TweenParms().Prop("alpha", 1f).OnComplete(LoadPicCD));
        // On the first pass, the screen is shown only after the picture and the character texture
        // have loaded.
        if (!Visible) {
            yield return LoadCharPic();
            Show(true);
        }
    }

    void CloseLoadPic() {
        // The fade-out chains into ShowLoadPic, which keeps the cycle going.
        HOTween.To(mImgLoadPic, 0.6f, new TweenParms().Prop("alpha", 0f).OnComplete(ShowLoadPic));
    }

    void LoadPicCD() {
        mLoadPicCD = GData.mGame_Sec;
    }

    //=== 區域方法(Private,Protected)===
    //===========接收&自動調用方法===========
    void ResetForm() {
        mImgBar.fillAmount = 0;//新的開始
    }

    //===========論遊戲方法===========
    void ChkDlTime() {
        if (mNowTitle == 1 && mTargetNum > 50f) {//下載時間提示
            // For title 1 with more than 50 items, string 1000 is used as a format, filled with
            // estimated minutes at 3 s and at 1 s per item; 120 items gives 360 s and 120 s.
            mLblCharTalk.text = String.Format(GFunction.GetCommStr(CHAR_TALK_STARTID[0]), GFunction.GetMinFromSec((int)(mTargetNum * DL_3G_TIME)), GFunction.GetMinFromSec((int)(mTargetNum * DL_WIFI_TIME)));
            GameObjectUtil.SetGobjActive(mPanCharTalkObj, true);
        }
    }

    static void DoOpenStart() {
        UI001_Start.Inst.Show(true);
        // Shows the start screen before hiding and destroying this one.
        if (UI001_Update.IsExist)
            UI001_Update.Inst.Show(false);

        CameraEff.Inst.StartEff(ENewCamEffect.FadeIn, 0.0f);
        DestroyInst();
    }
    //=== 公開方法 ===
    //===========接收&自動調用方法===========

    private void BtnCharPicClick() {
        ShowCharTalk();
    }

    protected override void OnLoadComplete() {
        AddBtnEvent(ResName + "/btnCharPic", "BtnCharPicClick");

        mImgBar = ComponentUtil.GetComponent<UIFilledSprite>(ResName + "/imgBar");
        mImgCharPic = ComponentUtil.GetComponent<UISprite>(ResName + "/panCharPic/imgCharPic");
        mNewImgCharPic = ComponentUtil.GetComponent<UITexture>(ResName + "/panCharPic/imgCharPic");
        mImgLoadPic = ComponentUtil.GetComponent<UITexture>(ResName + "/imgLoadPic");
        mLblCharTalk = ComponentUtil.GetComponent<UILabel>(ResName + "/panCharTalk/lblCharTalk");
        mLblLoadInfo = ComponentUtil.GetComponent<UILabel>(ResName + "/lblLoadInfo");
        mPanCharTalkObj = GameObject.Find(ResName + "/panCharTalk");
        GameObjectUtil.SetGobjActive(mPanCharTalkObj, false);
        // Next() is never negative. With the old sprite, the index is 1-6 and OLD_CHAR_PIC is read
        // at index minus 1; otherwise the index comes from GConst.CHAR_PIC_IDX. The loading
        // picture starts at a random index from 1 to 5.
        mNowCharIdx = GData.mRandomSeed.Next();
        if (mImgCharPic != null)
            mNowCharIdx = (mNowCharIdx % 6) + 1;//因為用舊的圖資..所以編號是ok的..只是index x = id-1
        else
            mNowCharIdx = GConst.CHAR_PIC_IDX[mNowCharIdx % GConst.CHAR_PIC_IDX.Length];
        mNowLoadPicIdx = GData.mRandomSeed.Next();
        mNowLoadPicIdx = (mNowLoadPicIdx % LOAD_PIC_NUM) + 1;
        ShowLoadPic();
        ShowBasicInfo();
    }

    protected override void OnShow(bool isShow) {
        if (isShow) {//開啟一定要先做的..
            ResetForm();
            ChkDlTime();
        }
    }

    //===========論遊戲方法===========
    public void ShowUpdate(float tarNum, byte nowTitle) {
        mNowTitleStr = string.Empty;
        // Titles 1-5 pick a string; any other value, or a lookup that returns empty, shows
        // Loading....
        if (nowTitle == 1)
            mNowTitleStr = GFunction.GetCommStr(30151);
        else if (nowTitle == 2)
            mNowTitleStr = GFunction.GetCommStr(30152);
        else if (nowTitle == 3)
            mNowTitleStr = GFunction.GetCommStr(30343);
        else if (nowTitle == 4)
            mNowTitleStr = GFunction.GetCommStr(30344);
        else if (nowTitle == 5)
            mNowTitleStr = GFunction.GetCommStr(30543);
        if (mNowTitleStr == string.Empty)
            mNowTitleStr = "Loading...";
        mNowTitle = nowTitle;
        // A zero or negative target is stored as 0, which leaves the bar idle.
        if (tarNum > 0f)
            mTargetNum = tarNum;
        else
            mTargetNum = 0f;
        mNowNum = 0;
        // If the screen is loaded, the bar reset and the download hint run here; otherwise OnShow
        // runs them when the screen is shown.
        if (!IsLoaded)//沒開起來的話..
            Show(false, true);
        else {
            ResetForm();
            ChkDlTime();
        }
    }

    public static void CloseUpdate() {
        // If a camera effect is already running, the call does nothing, so no second fade is
        // layered on top.
        if (!CameraEff.Inst.IsEffing)//再檢查一次..要不然會有兩層..
            CameraEff.Inst.StartEff(ENewCamEffect.FadeOut, 0.0f, DoOpenStart);
    }

    public static void GoNext() {
        // Does nothing without an instance; the count is capped at mTargetNum, so the bar ratio
        // never goes past 1.
        if (IsExist) {
            mNowNum++;
            if (mNowNum > mTargetNum)
                mNowNum = mTargetNum;
        }
    }
}
