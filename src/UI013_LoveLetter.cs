/*
 * Displays one character's love letter and can start the matching story scene. OpenLoveLetter
 * accepts only an index that ChkCharacterIdx allows, stores it and shows the panel. OnShow then
 * fills the sender, title and content from that character's info record; the title and content
 * pass through GetParseText with the NPC id. The OK button hides the letter and the character
 * panel, then sets up UI012_AvgMode with the letter's AVG id as a FallInLove scene and plays it
 * with CharInfo as the return target. Hiding the panel always destroys this singleton instance.
 */
using UnityEngine;


public class UI013_LoveLetter : UISingleton<UI013_LoveLetter>
{
    // 內容欄位
    UILabel mLblSender;
    UILabel mLblTitle;
    UILabel mLblContent;

    /// <summary>
    /// Stays 0 until OpenLoveLetter sets it, and every use re-checks it with ChkCharacterIdx.
    /// </summary>
    byte mNowCharIdx = 0;

    //-----------------------------------------------------------
    //副程式區
    //-----------------------------------------------------------
    /// <summary>
    /// 更新內容欄位
    /// </summary>
    void UpdateContent()
    {
        if (GFunction.ChkCharacterIdx(mNowCharIdx))
        {
            ushort npcId = GFunction.GetCharacterNpcId(mNowCharIdx);
            TCharInfoData tempCharData = GFunction.GetCharInfo(npcId);
            // An npcId of 0 in the returned record means no data, and the labels are left
            // untouched.
            if (tempCharData.npcId != 0)
            {
                mLblSender.text = tempCharData.loveLetterSender;
                mLblTitle.text = GFunction.GetParseText(tempCharData.loveLetterTitle, npcId);
                mLblContent.text = GFunction.GetParseText(tempCharData.loveLetterContent, npcId);
            }
        }
    }


    void BtnCloseClick()
    {
        Show(false);
    }

    void BtnOkClick()
    {
        if (GFunction.ChkCharacterIdx(mNowCharIdx))
        {
            DoBtnOk();
        }
    }


    void DoBtnOk()
    {
        // The letter is hidden first, which through OnShow(false) also requests this instance's
        // destruction, before the story scene is configured.
        Show(false);
        if (GFunction.ChkCharacterIdx(mNowCharIdx))
        {
            ushort npcId = GFunction.GetCharacterNpcId(mNowCharIdx);
            TCharInfoData tempCharData = GFunction.GetCharInfo(npcId);
            if (tempCharData.npcId != 0)
            {
                MonoSingleton<UI013_CharInfo>.Inst.Show(false);
                // The scene data is set, then mTempNpcId, then Play is called. An empty int array
                // is passed as the extra parameters.
                MonoSingleton<UI012_AvgMode>.Inst.SetAvgData(tempCharData.loveLetterAvgId, EAvgType.FallInLove, new int[0]);
                MonoSingleton<UI012_AvgMode>.Inst.mTempNpcId = tempCharData.npcId;
                MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.Avg, EUi.CharInfo);
            }
        }
    }


    /// <summary>
    /// 載入完成後做的事情
    /// </summary>
    protected override void OnLoadComplete()
    {
        // Puts this panel on the top UI layer.
        ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Top;

        // 按鈕設定
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnOk", "BtnOkClick");

        // 共用欄位
        mLblSender = ComponentUtil.GetComponent<UILabel>(ResName + "/grpContent/lblSender");
        mLblTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/grpContent/lblTitle"); 
        mLblContent = ComponentUtil.GetComponent<UILabel>(ResName + "/grpContent/lblContent");
    }


    protected override void OnShow(bool isShow)
    {
        if(isShow)
        {
            UpdateContent();
        }
        else
        {
            // Closing for any reason destroys the instance, so showing the letter again requires a
            // new instance.
            MonoSingleton<UI013_LoveLetter>.DestroyInst();
        }
    }

    
    /// <summary>
    /// 外部打開
    /// </summary>
    public void OpenLoveLetter(byte charIdx)
    {
        if(GFunction.ChkCharacterIdx(charIdx))
        {
            mNowCharIdx = charIdx;
            Show(true);
        }
    }
}
