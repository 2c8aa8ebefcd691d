/*
 * Shows one club's level, experience, study icons and next-level prize, and lets the player either
 * train in the club they belong to or switch to another. mSelClubID selects the club; 0 means none
 * was chosen, and OnShow then falls back to the saved current club. Training checks bag space for
 * card prizes and action points, runs a time bar and sends message 8,2. Switching asks for
 * confirmation, sends 8,1, and is allowed only while the save's IsChange is 0. Level 20 is the
 * top; below it, PrizeAy at the current level is the next prize.
 */
using System;
using UnityEngine;

public class UI016_Club : UISingleton<UI016_Club>
{
    UILabel[] mLabel = new UILabel[6];
    UISlicedSprite[] mSprite = new UISlicedSprite[4];
    /// <summary>
    /// Indexed by kind minus one, so study kinds run from 1 to 6.
    /// </summary>
    readonly string[] STUDY_ICON_NAME = { "C1UI_096", "C1UI_097", "C1UI_098", "C1UI_099", "C1UI_100", "C1UI_101" };

    byte mSelClubID;
    UInt16 mCardID;
    GameObject mEgyObj;
    GameObject mReward;

    UIFilledSprite mEXPBar;

    int CurClubActConsume
    {
        get { return GFunction.GetCurClubNeedAct(); }
    }
    byte CurClubLV
    {
        get { return GFunction.GetClubData(mSelClubID).LV; }
    }

    /// <summary>
    /// At level 20 there is no further prize; below it, the entry at the current level is the prize
    /// being trained toward.
    /// </summary>
    private bool ChkPrizeIsCard()
    {
        if (CurClubLV == 20) return false;

        TClubPrizeData temp = GData.mClubDataDic[mSelClubID].PrizeAy[CurClubLV];
        if (temp.PrizeKind == (int)EClubDetail_Prize.Card1 || temp.PrizeKind == (int)EClubDetail_Prize.Card2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Time bar callback: reports the training, advances mission condition 4 for the current club
    /// and waits for the server.
    /// </summary>
    void DoClub(int pra1)
    {
        MonoSingleton<Com_Socket>.Inst.SendMsg(8, 2);
        GMissionMgr.UpdateMissionCond(4, GData.mClubSav.CurClub);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(3, 0);
    }
    void CloseUI()
    {
        Show(false);
        MonoSingleton<UI016_Club>.DestroyInst();
    }
    void ClubList()
    {
        MonoSingleton<UI016_ClubList>.Inst.Show(true);
        Show(false);
    }
    void ChkClub()
    {
        if (mSelClubID == GData.mClubSav.CurClub)
        {
            // Bag space is checked only when the next prize is a card.
            if (ChkPrizeIsCard() &&
                GFunction.ChkBagIsFull(true))
            {
                return;
            }

            if (GFunction.ChkActEnough(CurClubActConsume))
            {
                MonoSingleton<UI001_Timebar>.Inst.OpenTimeBar(0, DoClub);
            }
            else
            {
                MonoSingleton<UI011_Energy>.Inst.OpUI(Ui011_OpenCode.ByAct);
            }
        }
        else
        {
            if (GData.mClubSav.IsChange == 0)
            {
                MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr(5), ChgClubOk);
            }
            else
            {
                GFunction.ShowMessageBox(6);
            }
        }
    }

    void ChgClubOk()
    {
        MonoSingleton<Com_Socket>.Inst.Push<byte>(mSelClubID);
        MonoSingleton<Com_Socket>.Inst.SendMsg(8, 1);
        // Updates the cost label and energy display right away, before the server answers.
        mLabel[3].text = CurClubActConsume.ToString();
        
        if (CurClubLV < 20)
        {
            GameObjectUtil.SetGobjActive(mEgyObj, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mEgyObj, false);
        }
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(3, 0); 
    }

    void CardDetail()
    {
        if (mCardID > 0)
        {
            MonoSingleton<UI002_CardInfo>.Inst.SetData(mCardID);
        }
    }

    protected override void OnLoadComplete()
    {
        mEXPBar = ComponentUtil.GetComponent<UIFilledSprite>(ResName + "/G0/F0");
        mLabel[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L0");
        mLabel[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/G2/L1");
        mLabel[2] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L2");
        mLabel[3] = ComponentUtil.GetComponent<UILabel>(ResName + "/B1/G0/L2");
        mLabel[4] = ComponentUtil.GetComponent<UILabel>(ResName + "/B1/L0");
        mLabel[5] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L3");

        AddBtnEvent(ResName + "/B0", "CloseUI");
        AddBtnEvent(ResName + "/B2", "ClubList");
        AddBtnEvent(ResName + "/B1", "ChkClub");
        AddBtnEvent(ResName + "/G1/B0", "CardDetail");

        GameObject btn1 = GameObject.Find(ResName + "/B1");
        mEgyObj = GameObjectUtil.FindChildGameObjectByName(btn1.gameObject, "G0");
        mSprite[0] = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/B2/S1");
        mSprite[1] = GameObjectUtil.FindChildGameObjectByName(btn1.gameObject, "S0").GetComponent<UISlicedSprite>();
        mSprite[2] = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/G3/S2");
        mSprite[3] = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/G3/S4");
        mReward = GameObject.Find(ResName + "/G1/B0");
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            if (mSelClubID == 0)
            {
                mSelClubID = GData.mClubSav.CurClub;
            }

            UpDateInfo();
        }
    }

    

    public void OpenClubUI(byte clubid)
    {
        mSelClubID = clubid;
        this.Show(true);
    }

    /// <summary>
    /// Resets the selection to the saved current club and redraws, so the screen shows the club the
    /// player now belongs to.
    /// </summary>
    public void ChgClubFinish()
    {
        mSelClubID = GData.mClubSav.CurClub;
        mLabel[4].text = GFunction.GetCommStr(10019);
        UpDateInfo();
    }
    public void UpDateInfo()
    {

        // Club 1 gives sprite C1UI_168.
        mSprite[0].spriteName = "C1UI_" + (mSelClubID + 167);
        mLabel[0].text = GFunction.GetClubName(mSelClubID);
        if (CurClubLV > 0)
        {
            // The title id combines club and level; for example, club 3 at level 5 looks up 3005.
            mLabel[1].text = GFunction.GetClubName((UInt16)(mSelClubID * 1000 + CurClubLV)).ToString();
        }
        else
        {
            mLabel[1].text = GFunction.GetCommStr(10018);
        }
        mLabel[2].text = CurClubLV.ToString();
        mLabel[3].text = CurClubActConsume.ToString();
        // Viewing a club other than the current one shows the switch text and hides the energy
        // cost.
        if (mSelClubID != GData.mClubSav.CurClub)
        {
            mLabel[4].text = GFunction.GetCommStr(10020);
            GameObjectUtil.SetGobjActive(mEgyObj, false);
        }
        else
        {
            mLabel[4].text = GFunction.GetCommStr(10019);
            GameObjectUtil.SetGobjActive(mEgyObj, true);
        }

        float exp = GFunction.GetClubExp(mSelClubID);
        // Experience is shown as a percentage with two decimals, so 0.4567 becomes 45.67%, and the
        // same value fills the bar.
        mLabel[5].text = (exp * 100).ToString("F2") + "%";
        mEXPBar.fillAmount = exp;

        mSprite[2].spriteName = STUDY_ICON_NAME[GData.mClubDataDic[mSelClubID].PlusKindAy[0] - 1];
        mSprite[3].spriteName = STUDY_ICON_NAME[GData.mClubDataDic[mSelClubID].MinusKind - 1];

        if (CurClubLV < 20)
        {
            TClubPrizeData temp = GData.mClubDataDic[mSelClubID].PrizeAy[CurClubLV];
            GFunction.SetReward(mReward, temp.PrizeKind, temp.PrizePraAy[0], temp.PrizePraAy[1]);

            if (temp.PrizeKind == (int)EClubDetail_Prize.Card1 || temp.PrizeKind == (int)EClubDetail_Prize.Card2)
            {
                // Kept so CardDetail can open the card's info; 0 means the prize is not a card.
                mCardID = (UInt16)temp.PrizePraAy[0];
            }
            else
            {
                mCardID = 0;
            }
        }
        else
        {
            GFunction.SetReward(mReward, (byte)EClubDetail_Prize.None, 0, 0);
        }
    }
}
