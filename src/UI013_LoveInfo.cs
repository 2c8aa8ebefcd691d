/*
 * Shows one row for each of six characters, with a name, a relation-rank icon and a love-letter
 * icon, plus a per-character button that is active only once a relation exists. OnLoadComplete
 * must run first, because it finds every widget by hierarchy path and binds the button handlers by
 * method name. Showing the panel, or calling RefreshInfo, runs UpdateInfo and then UpdateButton.
 * Both read relation state through GFunction and GData.mRelation. The close and main buttons hide
 * the panel, open another screen and destroy this singleton. A character button parses its index
 * from its object name and opens UI013_CharInfo.
 */
using UnityEngine;

public class UI013_LoveInfo : UISingleton<UI013_LoveInfo>
{
    /// <summary>
    /// Widgets of one character row. The constructor only nulls them; OnLoadComplete fills them in
    /// by path.
    /// </summary>
    private struct TOneGrpInfo
    {
        public UILabel lblName;
        public UISprite imgLoveLetter;
        public UISprite imgRelation;

        public TOneGrpInfo(bool boolFlag)
        {
            lblName = null;
            imgLoveLetter = null;
            imgRelation = null;
        }
    }

    /// <summary>
    /// Slot i in each of these arrays belongs to character index i + 1.
    /// </summary>
    private TOneGrpInfo[] mGrpInfoAy = new TOneGrpInfo[6];
    private GameObject[] mBtnSwitchAy = new GameObject[6];
    private GameObject[] mImgNoShowAy = new GameObject[6];
    
    
    /// <summary>
    /// Slots whose character has NPC id 0 are skipped entirely, so their widgets keep whatever they
    /// showed before.
    /// </summary>
    private void UpdateInfo()
    {
        ushort tempNpcId = 0;
        byte tempRelationRank = 0;
        byte tempCharIdx = 0;

        for (int i = 0; i < 6; i++)
        {
            tempCharIdx = (byte)(i + 1);
            tempNpcId = GFunction.GetCharacterNpcId(tempCharIdx);
            if (tempNpcId != 0)
            {
                if (GFunction.GetCharRelation(tempCharIdx, false) == 0)
                {
                    // While the relation is still 0 the real name is hidden. Slots 0 and 4 get
                    // five question marks and the other slots get four.
                    if (i == 0 || i == 4)
                    {
                        mGrpInfoAy[i].lblName.text = "？？？？？";
                    }
                    else
                    {
                        mGrpInfoAy[i].lblName.text = "？？？？";
                    }
                }
                else
                {
                    mGrpInfoAy[i].lblName.text = GFunction.GetCharacterName(tempNpcId);
                }

                tempRelationRank = GFunction.GetCharRelationRank(tempCharIdx);
                // A rank outside RELATION_STAT_PIC_AY hides the icon instead of indexing past the
                // table.
                if (GFunction.ChkIdxInAyRange(tempRelationRank, GConst.RELATION_STAT_PIC_AY))
                {
                    mGrpInfoAy[i].imgRelation.spriteName = GConst.RELATION_STAT_PIC_AY[tempRelationRank];
                    GameObjectUtil.SetGobjActive(mGrpInfoAy[i].imgRelation.gameObject, true);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(mGrpInfoAy[i].imgRelation.gameObject, false);
                }

                // relationAy is zero-based, so character index 1 reads element 0. When
                // fallInLoveStat is 1 and the cooldown is also nonzero, the fallInLoveStat sprite
                // wins because it is tested first.
                if (GData.mRelation.relationAy[tempCharIdx - 1].fallInLoveStat == 1 || GData.mRelation.relationAy[tempCharIdx - 1].rejectLoveCDSec != 0)
                {
                    GameObjectUtil.SetGobjActive(mGrpInfoAy[i].imgLoveLetter.gameObject, true);
                    if (GData.mRelation.relationAy[tempCharIdx - 1].fallInLoveStat == 1)
                    {
                        mGrpInfoAy[i].imgLoveLetter.spriteName = "C1UI_140";
                    }
                    else if (GData.mRelation.relationAy[tempCharIdx - 1].rejectLoveCDSec != 0)
                    {
                        mGrpInfoAy[i].imgLoveLetter.spriteName = "C1UI_141";
                    }
                }
                else
                {
                    GameObjectUtil.SetGobjActive(mGrpInfoAy[i].imgLoveLetter.gameObject, false);
                }
            }
        }
    }


    /// <summary>
    /// Loops over character indices 1 to 6 and writes array slot i - 1. Exactly one of the two
    /// objects is active per character: the placeholder while the relation is 0, the button
    /// otherwise.
    /// </summary>
    void UpdateButton()
    {
        for (int i = 1; i <= 6; i++)
        {
            if (GFunction.GetCharRelation((byte)(i), false) == 0)
            {
                GameObjectUtil.SetGobjActive(mImgNoShowAy[i - 1], true);
                GameObjectUtil.SetGobjActive(mBtnSwitchAy[i - 1], false);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mImgNoShowAy[i - 1], false);
                GameObjectUtil.SetGobjActive(mBtnSwitchAy[i - 1], true);
            }
        }
    }



    //-----------------------------------------------------------
    //按鈕事件
    //-----------------------------------------------------------
    void BtnCloseClick()
    {
        // Hides the panel, opens the menu, then destroys this singleton instance, in that order.
        Show(false);
        MonoSingleton<UI001_Menu>.Inst.OpenMenu(0);
        MonoSingleton<UI013_LoveInfo>.DestroyInst();
    }


    void BtnMainClick()
    {
        Show(false);
        MonoSingleton<UI001_Main>.Inst.Show(true);
        MonoSingleton<UI013_LoveInfo>.DestroyInst();
    }


    void BtnSelClick(GameObject gObj)
    {
        // Button names are registered as "btnSel" + number, so skipping six characters leaves the
        // number; "btnSel3" yields 3. A non-numeric suffix makes the click do nothing.
        string tempStr = gObj.name.Substring(6);
        int targetCharIdx;
        if (int.TryParse(tempStr, out targetCharIdx))
        {
            Show(false);
            MonoSingleton<UI013_CharInfo>.Inst.OpenCharInfo((byte)(targetCharIdx));
        }
    }


    /// <summary>
    /// Paths are built from ResName. The no-show images sit under "grpCharNoSwho" as written, and
    /// rows sit under grpLoveInfo/grpInfo1 to grpInfo6.
    /// </summary>
    protected override void OnLoadComplete()
    {
        // 按鈕設定
        AddBtnEvent(ResName + "/btnClose", "BtnCloseClick");
        AddBtnEvent(ResName + "/btnMain", "BtnMainClick");

        string tempResName = ResName + "/grpCharSwitch";
        for(int i= 1; i <= 6; i++)
        {
            AddBtnEvent(tempResName + "/btnSel" + i.ToString(), "BtnSelClick");
            mBtnSwitchAy[i - 1] = GameObject.Find(tempResName + "/btnSel" + i.ToString());
            mImgNoShowAy[i - 1] = GameObject.Find(ResName + "/grpCharNoSwho/imgNoShow" + i.ToString());
        }

        // 共用欄位
        tempResName = ResName + "/grpLoveInfo";

        for (int i = 0; i < 6; i++)
        {
            mGrpInfoAy[i] = new TOneGrpInfo(true);
            mGrpInfoAy[i].lblName = ComponentUtil.GetComponent<UILabel>(tempResName + "/grpInfo" + (i + 1).ToString() + "/lblName");
            mGrpInfoAy[i].imgRelation = ComponentUtil.GetComponent<UISprite>(tempResName + "/grpInfo" + (i + 1).ToString() + "/imgRelation");
            mGrpInfoAy[i].imgLoveLetter = ComponentUtil.GetComponent<UISprite>(tempResName + "/grpInfo" + (i + 1).ToString() + "/imgLoveLetter");
        }
    }


    /// <summary>
    /// Only showing refreshes the rows; hiding does nothing here.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            UpdateInfo();
            UpdateButton();
        }
    }


    /// <summary>
    /// 刷新內容
    /// </summary>
    public void RefreshInfo()
    {
        // Runs the same two refresh steps as OnShow, for callers that change relation data while
        // the panel is open.
        UpdateInfo();
        UpdateButton();
    }
}
