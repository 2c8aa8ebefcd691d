/*
 * Drives a screen with three views over shared data in GData: a challenge list, a ranking list and
 * a battle record list. Server replies come in through ReceivePkList, ReceivePkRankList and
 * ReceivePkRecordList. Each one parses the byte message into a GData array, clears the unused tail
 * entries, and then reaches SetUIType, which shows one group and fills a fixed pool of row
 * widgets. OnLoadComplete must run before any of this, because it looks up every widget by scene
 * path, registers the button handlers and selects the challenge view. Each row records in dataIdx
 * the GData entry it shows, so name refreshes and clicks can map a row back to a player, while
 * mRenewTime throttles list refresh requests to one every two seconds.
 */
using UnityEngine;

/// <summary>
/// Row pools are fixed at 5 challenge rows, 10 ranking rows and 20 record rows. Each view shows at
/// most that many entries, even when GData holds more, because every fill loop stops at the pool
/// length.
/// </summary>
public class UI023_PKRankAct : UISingleton<UI023_PKRankAct>
{
    /// <summary>
    /// Selects which group in mGrpListObjAy is shown. The value order matches indices 0, 1 and 2 of
    /// that array as SetUIType uses them.
    /// </summary>
    public enum EUIType
    {
        PKList,
        RankList,
        RecordList
    };
    /// <summary>
    /// The current view. It also decides which list UpdateShowData refreshes, what the back button
    /// does and which arrays BtnCardClick reads.
    /// </summary>
    private EUIType mUIType;

    private UILabel mLblTitle;
    private UILabel mLblPkTimes;
    /// <summary>
    /// The battle result panel. SetPkMsg shows it, and it is hidden again only when the challenge
    /// view is selected.
    /// </summary>
    private GameObject mPanPKInfoObj;
    //-------------------------------------
    private GameObject[] mGrpListObjAy = new GameObject[3];

    private UILabel mLblPkResult;
    //下面是跟数据打交道的区域
    private UILabel mLblNoPkInfo;      //不能PK时的提示
    //玩家自己的信息数据
    private TOneItem mSelfPkInfo = new TOneItem(true);
    /// <summary>
    /// The plain rank numbers passed to SetPkMsg for self and for the opponent.
    /// </summary>
    private UILabel mLblPkInfoSelfRank, mLblPkInfoEnemyRank;
    /// <summary>
    /// mImgUp/mLblUp and mImgDn/mLblDn are two sprite/label pairs. For each pair, SetPkMsg keeps
    /// exactly one of the two active.
    /// </summary>
    private UISprite mImgUp;
    private UILabel mLblUp;
    private UISprite mImgDn;
    private UILabel mLblDn;
    private UIDraggablePanel mPanPkList;
    /// <summary>
    /// Challenge rows filled from GData.mPkRoleListAy. Empty entries and the player's own entry are
    /// skipped, so row index and data index can differ.
    /// </summary>
    private TOneItem[] mPkListAy = new TOneItem[5];
    private UIDraggablePanel mPanRankList;
    /// <summary>
    /// Ranking rows. Only rows 3 and above have a rank label; rows 0 to 2 keep mLblRank null.
    /// </summary>
    private TOneItem[] mRankListAy = new TOneItem[10];
    private UIDraggablePanel mpanRecordList;
    /// <summary>
    /// Record rows. Only Item0 is looked up in the scene; rows 1 to 19 are cloned from it in
    /// OnLoadComplete.
    /// </summary>
    private TOneItem[] mRecordListAy = new TOneItem[20];
    //是否允许pk
    private bool mIsCanPk;
    /// <summary>
    /// The GData.mPkRoleListAy index of the last challenge target, set in BtnFightClick. It stays
    /// -1 until a challenge is attempted.
    /// </summary>
    public int mNowSelIdx = -1;//当前选中的对象

    //控制刷新时间
    private double mRenewTime;
    //---------------------------------------
    private void Close()
    {
        Show(false);
        MonoSingleton<UI023_PKRankAct>.DestroyInst();
    }

    private void DestroyRelatedUI()
    {
    }

    private void RefreshPkTimes()
    {
        // ReceivePkList writes the count, and UpdatePkTimes calls this method to redraw it after a
        // change.
        mLblPkTimes.text = GData.mPkTimes.ToString();
    }

    private void ShowSelfPkInfo()
    {
        // The two name parts are joined with no separator.
        this.mSelfPkInfo.mLblName.text = GData.mRoleData.FName + GData.mRoleData.GName;
        this.mSelfPkInfo.mLblPower.text = GFunction.GetCommStr(20126) + "：" + GData.mPkPower.ToString();
        // Rank 0 means no rank yet. A placeholder text is shown and the rank sprite is hidden.
        if(GData.mSelfPkInfoData.pkRank == 0)
        {
            this.mSelfPkInfo.mLblRank.text = "---";
            GameObjectUtil.SetGobjActive(this.mSelfPkInfo.mImgRank.gameObject, false);
            GameObjectUtil.SetGobjActive(this.mSelfPkInfo.mLblRank.gameObject, true);
        }
        else if(GData.mSelfPkInfoData.pkRank <= 3)
        {
            // The top three ranks use a sprite whose name is computed from the rank. Rank 1 gives
            // C1UI_228 and rank 3 gives C1UI_230.
            this.mSelfPkInfo.mImgRank.spriteName = "C1UI_" + (227+GData.mSelfPkInfoData.pkRank).ToString();
            GameObjectUtil.SetGobjActive(this.mSelfPkInfo.mImgRank.gameObject, true);
            GameObjectUtil.SetGobjActive(this.mSelfPkInfo.mLblRank.gameObject, false);
        }
        else
        {
            // Any other rank is formatted into a shared text template, and the sprite is hidden.
            this.mSelfPkInfo.mLblRank.text = string.Format(GFunction.GetCommStr(10048),GData.mSelfPkInfoData.pkRank);
            GameObjectUtil.SetGobjActive(this.mSelfPkInfo.mImgRank.gameObject, false);
            GameObjectUtil.SetGobjActive(this.mSelfPkInfo.mLblRank.gameObject, true);
        }
        // The head level is narrowed to a byte for SetHeadTex.
        GCardSys.SetHeadTex(this.mSelfPkInfo.mImgHead, GData.mRoleData.HeadTexID, (byte)GData.mRoleData.HeadTexLV);
    }

    /// <summary>
    /// With playerID 0, rebuilds the whole challenge list from GData. With any other ID, it only
    /// re-reads from the name cache the name of the first visible row bound to that player.
    /// </summary>
    private void ShowPkList(uint playerID)
    {
        // nowIdx is the next free row, so filled rows stay packed at the top.
        int nowIdx = 0;
        if(playerID == 0)
        {
            // Only the first five GData entries are read, one per row. If the entries are [A, 0,
            // self, B, C], rows 0 to 2 show A, B and C, and rows 3 and 4 are hidden by the loop
            // below.
            for(int i=0; i<this.mPkListAy.Length; ++i)
            {
                if(GData.mPkRoleListAy[i].playerID != 0 && GData.mPkRoleListAy[i].playerID != GData.mRolePlId)
                {
                    GameObjectUtil.SetGobjActive(this.mPkListAy[nowIdx].gObj, true);
                    this.mPkListAy[nowIdx].mLblName.text = GFunction.GetPlayerNameFromCache(GData.mPkRoleListAy[i].playerID);
                    this.mPkListAy[nowIdx].mLblPower.text = GFunction.GetCommStr(20126) + "：" + GData.mPkRoleListAy[i].pkPower.ToString();
                    // Uses the same sprite-name rule as ShowSelfPkInfo, 227 plus the rank.
                    if(GData.mPkRoleListAy[i].pkRank <= 3)
                    {
                        this.mPkListAy[nowIdx].mImgRank.spriteName = "C1UI_" + (227 + GData.mPkRoleListAy[i].pkRank).ToString();
                        GameObjectUtil.SetGobjActive(this.mPkListAy[nowIdx].mImgRank.gameObject, true);
                        GameObjectUtil.SetGobjActive(this.mPkListAy[nowIdx].mLblRank.gameObject, false);
                    }
                    else
                    {
                        this.mPkListAy[nowIdx].mLblRank.text = string.Format(GFunction.GetCommStr(10048),GData.mPkRoleListAy[i].pkRank);
                        GameObjectUtil.SetGobjActive(this.mPkListAy[nowIdx].mImgRank.gameObject, false);
                        GameObjectUtil.SetGobjActive(this.mPkListAy[nowIdx].mLblRank.gameObject, true);
                    }
                    GCardSys.SetHeadTex(this.mPkListAy[nowIdx].mImgHead, GData.mPkRoleListAy[i].headID, (byte)GData.mPkRoleListAy[i].headLv);
                    // Stores the GData index rather than the row index, because skipped entries
                    // make the two differ. BtnFightClick, BtnCardClick and the partial refresh
                    // below all read it back.
                    mPkListAy[nowIdx].dataIdx = i;
                    ++nowIdx;
                }
            }
            // Rows left unused after packing are hidden, so a shorter new list does not leave
            // stale rows visible.
            for(int i=nowIdx; i<this.mPkListAy.Length; ++i)
                GameObjectUtil.SetGobjActive(this.mPkListAy[i].gObj, false);
        }
        else
        {
            for(int i=0; i<this.mPkListAy.Length; ++i)
            {
                // Only active rows count. dataIdx is range-checked because it is -1 until the row
                // has been filled once.
                if(this.mPkListAy[i].gObj.activeSelf)
                {
                    if (GFunction.ChkIdxInAyRange<TPKRankRoleData>(this.mPkListAy[i].dataIdx, GData.mPkRoleListAy) && playerID == GData.mPkRoleListAy[this.mPkListAy[i].dataIdx].playerID)
                    {
                        this.mPkListAy[i].mLblName.text = GFunction.GetPlayerNameFromCache(playerID);
                        // Stops at the first matching row.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works in the same two modes as ShowPkList, but for the ranking view. Entries with playerID 0
    /// are skipped, while the player's own entry is kept.
    /// </summary>
    private void ShowRankList(uint playerID)
    {
        int nowIdx = 0;
        if(playerID == 0)
        {
            for(int i=0; i<this.mRankListAy.Length; ++i)
            {
                if(GData.mPkRankRoleListAy[i].playerID != 0)
                {
                    GameObjectUtil.SetGobjActive(this.mRankListAy[nowIdx].gObj, true);
                    this.mRankListAy[nowIdx].mLblName.text = GFunction.GetPlayerNameFromCache(GData.mPkRankRoleListAy[i].playerID);
                    // Rows 0 to 2 get no rank text here, matching OnLoadComplete, which gives only
                    // rows 3 and above a rank label.
                    if(nowIdx >= 3)
                    {
                        mRankListAy[nowIdx].mLblRank.text = string.Format(GFunction.GetCommStr(10048),GData.mPkRankRoleListAy[i].pkRank);
                    }
                    GCardSys.SetHeadTex(this.mRankListAy[nowIdx].mImgHead, GData.mPkRankRoleListAy[i].headID, (byte)GData.mPkRankRoleListAy[i].headLv);
                    mRankListAy[nowIdx].dataIdx = i;
                    ++nowIdx;
                }
            }
            for(int i=nowIdx; i<this.mRankListAy.Length; ++i)
                GameObjectUtil.SetGobjActive(this.mRankListAy[i].gObj, false);
        }
        else
        {
            for(int i=0; i<this.mRankListAy.Length; ++i)
            {
                // The partial refresh uses the same three conditions as the challenge list: the
                // row is active, its index is in range and the player ID matches.
                if (this.mRankListAy[i].gObj.activeSelf && GFunction.ChkIdxInAyRange<TPKRankRoleData>(this.mRankListAy[i].dataIdx, GData.mPkRankRoleListAy) && playerID == GData.mPkRankRoleListAy[this.mRankListAy[i].dataIdx].playerID)
                {
                    this.mRankListAy[i].mLblName.text = GFunction.GetPlayerNameFromCache(playerID);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds or partially refreshes the record view in the same way as ShowPkList. Entries with
    /// playerID 0 are skipped.
    /// </summary>
    private void ShowRecordList(uint playerID)
    {
        int nowIdx = 0;
        if(playerID == 0)
        {
            for(int i=0; i<this.mRecordListAy.Length; ++i)
            {
                if(GData.mPkRecordListAy[i].playerID != 0)
                {
                    GameObjectUtil.SetGobjActive(this.mRecordListAy[nowIdx].gObj, true);
                    this.mRecordListAy[nowIdx].mLblName.text = GFunction.GetPlayerNameFromCache(GData.mPkRecordListAy[i].playerID);

                    string tempStr;
                    // An isAtt of 1 picks one template and any other value picks the other. isWin
                    // then picks the string formatted into it, which gives four possible result
                    // texts.
                    if(GData.mPkRecordListAy[i].isAtt == 1)
                    {
                        tempStr = GFunction.GetCommStr(35048);
                    }
                    else
                    {
                        tempStr = GFunction.GetCommStr(35049);
                    }
                    // Only an isWin of exactly 1 counts as a win; every other value takes the
                    // second string.
                    if(GData.mPkRecordListAy[i].isWin == 1)
                    {
                        this.mRecordListAy[nowIdx].mLblPkResult.text = string.Format(tempStr, GFunction.GetCommStr(20167));
                    }
                    else
                    {
                        this.mRecordListAy[nowIdx].mLblPkResult.text = string.Format(tempStr, GFunction.GetCommStr(35056));
                    }

                    // Every visible record row shows its rank as text, including ranks 1 to 3.
                    this.mRecordListAy[nowIdx].mLblRank.text = string.Format(GFunction.GetCommStr(10048),GData.mPkRecordListAy[i].pkRank);
                    // An isRankUp of 0 shows the text label instead of the sprite. A value of 1
                    // uses sprite C1UI_196, and any other nonzero value uses C1UI_199.
                    if(GData.mPkRecordListAy[i].isRankUp == 0)
                    {
                        GameObjectUtil.SetGobjActive(this.mRecordListAy[nowIdx].mImgRankResult.gameObject, false);
                        GameObjectUtil.SetGobjActive(this.mRecordListAy[nowIdx].mLblRankResult.gameObject, true);
                    }
                    else
                    {
                        if(GData.mPkRecordListAy[i].isRankUp == 1)
                        {
                            this.mRecordListAy[nowIdx].mImgRankResult.spriteName = "C1UI_196";
                        }
                        else
                        {
                            this.mRecordListAy[nowIdx].mImgRankResult.spriteName = "C1UI_199";
                        }
                        GameObjectUtil.SetGobjActive(this.mRecordListAy[nowIdx].mImgRankResult.gameObject, true);
                        GameObjectUtil.SetGobjActive(this.mRecordListAy[nowIdx].mLblRankResult.gameObject, false);
                    }

                    // Each visible row sets its head texture on every full rebuild.
                    GCardSys.SetHeadTex(this.mRecordListAy[nowIdx].mImgHead, GData.mPkRecordListAy[i].headID, (byte)GData.mPkRecordListAy[i].headLv);
                    mRecordListAy[nowIdx].dataIdx = i;
                    ++nowIdx;
                }
            }
            for(int i=nowIdx; i<this.mRecordListAy.Length; ++i)
                GameObjectUtil.SetGobjActive(this.mRecordListAy[i].gObj, false);
        }
        else
        {
            for(int i=0; i<this.mRecordListAy.Length; ++i)
            {
                if (this.mRecordListAy[i].gObj.activeSelf && GFunction.ChkIdxInAyRange<TPkRecordData>(this.mRecordListAy[i].dataIdx, GData.mPkRecordListAy) && playerID == GData.mPkRecordListAy[this.mRecordListAy[i].dataIdx].playerID)
                {
                    this.mRecordListAy[i].mLblName.text = GFunction.GetPlayerNameFromCache(playerID);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Switches the view and redraws it fully from GData. It sends no request, so the Receive
    /// methods must fill GData before calling it.
    /// </summary>
    private void SetUIType(EUIType uiType)
    {
        this.mUIType = uiType;
        switch(this.mUIType)
        {
            case EUIType.PKList:
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[0], true);
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[1], false);
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[2], false);
                // Only the challenge view hides the result panel.
                GameObjectUtil.SetGobjActive(this.mPanPKInfoObj, false);
                this.mLblTitle.text = GFunction.GetCommStr(35047);
                RefreshPkTimes();
                ShowSelfPkInfo();
                // mIsCanPk is set by ReceivePkList and cleared by ReceivePKOver. When it is false,
                // the list panel is hidden, a notice label is shown and the rows are not rebuilt.
                if(mIsCanPk)
                {
                    GameObjectUtil.SetGobjActive(this.mPanPkList.gameObject, true);
                    GameObjectUtil.SetGobjActive(this.mLblNoPkInfo.gameObject, false);
                    // Moves the draggable panel back to its start position before the rows are
                    // refilled.
                    this.mPanPkList.ResetPosition();
                    ShowPkList(0);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(this.mPanPkList.gameObject, false);
                    GameObjectUtil.SetGobjActive(this.mLblNoPkInfo.gameObject, true);
                }
                break;
            case EUIType.RankList:
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[0], false);
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[1], true);
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[2], false);
                // The ranking and record views leave the result panel in whatever state it was in.
                this.mLblTitle.text = GFunction.GetCommStr(10068);
                ShowRankList(0);
                break;
            case EUIType.RecordList:
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[0], false);
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[1], false);
                GameObjectUtil.SetGobjActive(this.mGrpListObjAy[2], true);
                this.mLblTitle.text = GFunction.GetCommStr(35053);
                ShowRecordList(0);
                break;
        }
    }

    /// <summary>
    /// Returns true once more than 2 seconds of real time have passed since mRenewTime. If the last
    /// renewal was at 100.0, a call at 101.5 returns false and a call at 102.1 returns true. When
    /// mRenewTime is 0, the check passes once the clock is past 2.
    /// </summary>
    private bool ChkCanRenewList()
    {
        if (GFunction.GetRealTimeTotalSecs() - mRenewTime > 2.0) return true;
        return false;
    }
    //----------------------------------------------------------------
    protected override void OnLoadComplete()
    {
        // Button paths are relative to ResName. The list's refresh button and the result panel's
        // refresh button both go to BtnRenewListClick.
        this.AddBtnEvent(this.ResName+"/btnBack", "BtnCloseClick");
        this.AddBtnEvent(this.ResName+"/btnMain", "BtnMainClick");
        this.AddBtnEvent(this.ResName+"/grpList/grpMainList/grpBtn/btnRank", "BtnRankClick");
        this.AddBtnEvent(this.ResName+"/grpList/grpMainList/grpBtn/btnRecord", "BtnRecordClick");
        this.AddBtnEvent(this.ResName+"/grpList/grpMainList/grpBtn/btnSetCard", "BtnSetCardClick");
        this.AddBtnEvent(this.ResName+"/grpList/grpMainList/grpBtn/btnRenewList", "BtnRenewListClick");
        this.AddBtnEvent(this.ResName+"/panPKInfo/btnRenewList", "BtnRenewListClick");

        mLblTitle = ComponentUtil.GetComponent<UILabel>(this.ResName+"/lblTitle");
        mLblPkTimes = ComponentUtil.GetComponent<UILabel>(this.ResName+"/grpList/grpMainList/grpSelf/lblPkTimes");
        // Unity's GameObject.Find returns only active objects. The result panel, the three groups
        // and all rows looked up here must therefore be active in the loaded prefab; SetUIType
        // hides them afterwards.
        mPanPKInfoObj = GameObject.Find(this.ResName+"/panPKInfo");
        mLblNoPkInfo = ComponentUtil.GetComponent<UILabel>(this.ResName+"/grpList/grpMainList/lblNoPk");
        string tmpStrKey = this.ResName + "/grpList";
        // The index order here is the order SetUIType uses: 0 is the challenge group, 1 the
        // ranking group and 2 the record group.
        mGrpListObjAy[0] = GameObject.Find(tmpStrKey+"/grpMainList");
        mGrpListObjAy[1] = GameObject.Find(tmpStrKey+"/grpRankList");
        mGrpListObjAy[2] = GameObject.Find(tmpStrKey+"/grpPKRecord");

        //玩家自己的信息数据
        tmpStrKey = this.ResName+"/grpList/grpMainList/grpSelf";
        this.mSelfPkInfo.mImgRank = ComponentUtil.GetComponent<UISprite>(tmpStrKey+"/imgRank");
        this.mSelfPkInfo.mLblRank = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblRank");
        this.mSelfPkInfo.mLblName = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblName");
        this.mSelfPkInfo.mLblPower = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblPower");
        this.mSelfPkInfo.mImgHead = ComponentUtil.GetComponent<UITexture>(tmpStrKey+"/btnCard/imgHead");
        this.AddBtnEvent(tmpStrKey+"/btnPkTimes", "BtnBuyPkTimesClick");
        // The player's own card button has no underscore in its name. BtnCardClick uses this to
        // tell it apart from row cards.
        this.AddBtnEvent(tmpStrKey+"/btnCard", "BtnCardClick");

        this.mPanPkList = ComponentUtil.GetComponent<UIDraggablePanel>(this.ResName+"/grpList/grpMainList/panPkList");
        // Each row's buttons carry the row index after an underscore, such as btnFight_2 and
        // btnCard_2. The handlers split the object name on '_' to recover the row.
        for(int i=0; i<mPkListAy.Length; ++i)
        {
            tmpStrKey = this.ResName+"/grpList/grpMainList/panPkList/Item"+i.ToString();
            // TOneItem is a struct, so each element is assigned through the array index; fields
            // set on a local copy would be lost.
            this.mPkListAy[i] = new TOneItem(true);
            this.mPkListAy[i].gObj = GameObject.Find(tmpStrKey);
            this.mPkListAy[i].mLblName = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblName");
            this.mPkListAy[i].mLblRank = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblRank");
            this.mPkListAy[i].mImgRank = ComponentUtil.GetComponent<UISprite>(tmpStrKey+"/imgRank");
            this.mPkListAy[i].mLblPower = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblPower");
            this.mPkListAy[i].mImgHead = ComponentUtil.GetComponent<UITexture>(tmpStrKey+"/btnCard_"+i.ToString()+"/imgHead");
            this.AddBtnEvent(tmpStrKey+"/btnFight_"+i.ToString(), "BtnFightClick");
            this.AddBtnEvent(tmpStrKey+"/btnCard_"+i.ToString(), "BtnCardClick");
        }

        for(int i=0; i<mRankListAy.Length; ++i)
        {
            tmpStrKey = this.ResName+"/grpList/grpRankList/panRankList/Item"+i.ToString();
            this.mRankListAy[i] = new TOneItem(true);
            this.mRankListAy[i].gObj = GameObject.Find(tmpStrKey);
            this.mRankListAy[i].mLblName = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblName");
            // Rows 0 to 2 have no rank label looked up, so their mLblRank stays null.
            if(i >= 3)
                this.mRankListAy[i].mLblRank = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblRank");
            this.mRankListAy[i].mImgHead = ComponentUtil.GetComponent<UITexture>(tmpStrKey+"/btnCard_"+i.ToString()+"/imgHead");
            this.AddBtnEvent(tmpStrKey+"/btnCard_"+i.ToString(), "BtnCardClick");
        }

        this.mpanRecordList = ComponentUtil.GetComponent<UIDraggablePanel>(this.ResName+"/grpList/grpPKRecord/panRecordList");
        // Item0 is the template row that the loop below clones for rows 1 to 19.
        this.mRecordListAy[0] = new TOneItem(true);
        this.mRecordListAy[0].gObj = GameObject.Find(this.ResName+"/grpList/grpPKRecord/panRecordList/Item0");
        for(int i=0; i<mRecordListAy.Length; ++i)
        {
            if(i != 0)
            {
                this.mRecordListAy[i] = new TOneItem(true);
                // Clones Item0 under the list panel. Assigning transform.parent keeps world scale,
                // so localScale is reset to one. Row i is placed 135 units below Item0; row 3, for
                // example, sits at y minus 405.
                this.mRecordListAy[i].gObj = UnityEngine.Object.Instantiate(this.mRecordListAy[0].gObj) as GameObject;
                this.mRecordListAy[i].gObj.transform.parent = this.mpanRecordList.gameObject.transform;
                this.mRecordListAy[i].gObj.transform.localScale = Vector3.one;
                this.mRecordListAy[i].gObj.transform.localPosition = new Vector3(this.mRecordListAy[0].gObj.transform.localPosition.x, this.mRecordListAy[0].gObj.transform.localPosition.y - 135*i, this.mRecordListAy[0].gObj.transform.localPosition.z);
                // The clone is renamed so the path lookup below finds it as ItemN and not under
                // the copied template name.
                this.mRecordListAy[i].gObj.name = "Item"+i.ToString();
            }
            tmpStrKey = this.ResName+"/grpList/grpPKRecord/panRecordList/Item"+i.ToString();
            // Each clone still has a card button named btnCard_0. Renaming it to btnCard_i lets
            // BtnCardClick recover the row index; for row 0 the name stays the same.
            GameObject tGobj = GameObject.Find(tmpStrKey+"/btnCard_0");
            if(tGobj != null)
            {
                tGobj.name = "btnCard_"+i.ToString();
            }
            this.mRecordListAy[i].mLblName = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblName");
            this.mRecordListAy[i].mLblPkResult = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblPkResult");
            this.mRecordListAy[i].mLblRankResult = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblRankResult");
            this.mRecordListAy[i].mImgRankResult = ComponentUtil.GetComponent<UISprite>(tmpStrKey+"/imgRankResult");
            this.mRecordListAy[i].mLblRank = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblRank");
            // This path depends on the rename just above, since it looks for btnCard_i.
            this.mRecordListAy[i].mImgHead = ComponentUtil.GetComponent<UITexture>(tmpStrKey+"/btnCard_"+i.ToString()+"/imgHead");
            this.AddBtnEvent(tmpStrKey+"/btnCard_"+i.ToString(), "BtnCardClick");
        }
        //PK结果信息
        tmpStrKey = this.ResName+"/panPKInfo/grpInfo";
        this.mLblPkInfoSelfRank = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblNowRank");
        this.mLblPkInfoEnemyRank = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblEnemyRank");
        this.mLblPkResult = ComponentUtil.GetComponent<UILabel>(this.ResName+"/panPKInfo/lblResult");
        this.mImgUp = ComponentUtil.GetComponent<UISprite>(tmpStrKey+"/imgUp");
        this.mLblUp = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblUp");
        this.mImgDn = ComponentUtil.GetComponent<UISprite>(tmpStrKey+"/imgDn");
        this.mLblDn = ComponentUtil.GetComponent<UILabel>(tmpStrKey+"/lblDn");

        // Selects the challenge view at load time, using whatever data GData already holds.
        SetUIType(EUIType.PKList);
    }

    protected override void OnShow(bool isShow)
	{
	}
    //-------------------对战界面相关-----------------------------------------
    //打开对战界面
    public void OpenPkRank()
    {
        // If the throttle allows, requests a fresh list and stamps the time; otherwise the screen
        // is shown with the data already in GData.
        if(ChkCanRenewList())
        {
            SendRenewListMsg();
            mRenewTime = GFunction.GetRealTimeTotalSecs();
        }
        else
            Show(true);
    }
    //更新界面数据，playerID为0则刷新全部数据
    public void UpdateShowData(uint playerID)
    {
        // Refreshes only the current view. Data for other views changes GData but is not drawn
        // until that view is selected.
        switch(this.mUIType)
        {
            case EUIType.PKList:
                ShowPkList(playerID);
                break;
            case EUIType.RankList:
                ShowRankList(playerID);
                break;
            case EUIType.RecordList:
                ShowRecordList(playerID);
                break;
        }
    }
    //收到已经可以显示对战界面的数据消息
    public void ReceivePkList(TByteArray aMsg)
    {
        // Fields must be read in wire order. First come the count (ushort), the permission flag
        // (byte, where 1 means allowed) and the player's own rank (uint). If allowed, an entry
        // count byte follows, then for each entry the rank, player ID, head ID, head level and
        // power.
        GData.mPkTimes = Com_Socket.Inst.Get<ushort>(ref aMsg);
        mIsCanPk = (Com_Socket.Inst.Get<byte>(ref aMsg) == 1);
        GData.mSelfPkInfoData.pkRank = Com_Socket.Inst.Get<uint>(ref aMsg);
        // When challenges are not allowed, the role list is left as it was, and SetUIType hides
        // the list anyway.
        if(mIsCanPk)
        {
            byte cnt = Com_Socket.Inst.Get<byte>(ref aMsg);
            int i = 0;
            // There is no cap against the array length here, so the entry count is written
            // straight into GData.mPkRoleListAy by index.
            for(; i<cnt; ++i)
            {
                GData.mPkRoleListAy[i].pkRank = Com_Socket.Inst.Get<uint>(ref aMsg);
                GData.mPkRoleListAy[i].playerID = Com_Socket.Inst.Get<uint>(ref aMsg);
                GData.mPkRoleListAy[i].headID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                GData.mPkRoleListAy[i].headLv = Com_Socket.Inst.Get<ushort>(ref aMsg);
                GData.mPkRoleListAy[i].pkPower = Com_Socket.Inst.Get<ushort>(ref aMsg);
            }
            // Entries past the received count are cleared so the display loops treat them as
            // empty.
            for(int j=i; j<GData.mPkRoleListAy.Length; ++j)
            {
                GData.mPkRoleListAy[j].Clear();
            }
        }
        // A hidden screen is only shown, while a visible one has its challenge view redrawn with
        // the new data.
        if(!Visible)
            Show(true);
        else
            SetUIType(EUIType.PKList);
        //本模块用来打开对战排名界面的，必须在这里将活动界面关掉
        if(MonoSingleton<UI023_Activity>.IsExist)
        {
            // The activity screen is hidden and its instance destroyed once this screen is up.
            MonoSingleton<UI023_Activity>.Inst.Show(false);
            MonoSingleton<UI023_Activity>.DestroyInst();
        }
    }
    //收到排行榜详细信息列表
    public void ReceivePkRankList(TByteArray aMsg)
    {
        // The layout is the player's own rank, an entry count byte, and then for each entry the
        // rank, player ID, head ID, head level and power.
        GData.mSelfPkInfoData.pkRank = Com_Socket.Inst.Get<uint>(ref aMsg);
        byte cnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        int i = 0;
        for(; i<cnt; ++i)
        {
            GData.mPkRankRoleListAy[i].pkRank = Com_Socket.Inst.Get<uint>(ref aMsg);
            GData.mPkRankRoleListAy[i].playerID = Com_Socket.Inst.Get<uint>(ref aMsg);
            GData.mPkRankRoleListAy[i].headID = Com_Socket.Inst.Get<ushort>(ref aMsg);
            GData.mPkRankRoleListAy[i].headLv = Com_Socket.Inst.Get<ushort>(ref aMsg);
            GData.mPkRankRoleListAy[i].pkPower = Com_Socket.Inst.Get<ushort>(ref aMsg);
        }
        // Tail entries are cleared so ShowRankList skips them.
        for(int j=i; j<GData.mPkRankRoleListAy.Length; ++j)
        {
            GData.mPkRankRoleListAy[j].Clear();
        }
        SetUIType(EUIType.RankList);
    }
    //得到PK的记录
    public void ReceivePkRecordList(TByteArray aMsg)
    {
        // Each record holds player ID, head ID, head level, isAtt, isWin, rank and isRankUp, in
        // that order.
        byte listCnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        int i = 0;
        for(; i<listCnt; ++i)
        {
            GData.mPkRecordListAy[i].playerID = Com_Socket.Inst.Get<uint>(ref aMsg);
            GData.mPkRecordListAy[i].headID = Com_Socket.Inst.Get<ushort>(ref aMsg);
            GData.mPkRecordListAy[i].headLv = Com_Socket.Inst.Get<ushort>(ref aMsg);
            GData.mPkRecordListAy[i].isAtt = Com_Socket.Inst.Get<byte>(ref aMsg);
            GData.mPkRecordListAy[i].isWin = Com_Socket.Inst.Get<byte>(ref aMsg);
            GData.mPkRecordListAy[i].pkRank = Com_Socket.Inst.Get<uint>(ref aMsg);
            GData.mPkRecordListAy[i].isRankUp = Com_Socket.Inst.Get<byte>(ref aMsg);
        }
        // Tail entries are cleared so ShowRecordList skips them.
        for(int j=i; j<GData.mPkRecordListAy.Length; ++j)
        {
            GData.mPkRecordListAy[j].Clear();
        }
        SetUIType(EUIType.RecordList);
    }
    //pk挑战次数发生变化
    public void UpdatePkTimes()
    {
        // Only the count label is redrawn, not the lists.
        RefreshPkTimes();
    }
    //刷新PK结果信息
    public void SetPkMsg(byte isWin, uint aRank, byte isAUp, uint bRank, byte isBUp)
    {
        // Zeroing mRenewTime lets the next refresh request pass the two-second throttle at once.
        mRenewTime = 0;
        GameObjectUtil.SetGobjActive(this.mPanPKInfoObj, true);
        this.mLblPkInfoSelfRank.text = aRank.ToString();
        this.mLblPkInfoEnemyRank.text = bRank.ToString();
        // An isWin of exactly 1 selects the first result string, and any other value selects the
        // second.
        if(isWin == 1)
        {
            this.mLblPkResult.text = GFunction.GetCommStr(20100);
        }
        else
        {
            this.mLblPkResult.text = GFunction.GetCommStr(20101);
        }
        // A nonzero flag shows the sprite and zero shows the label. The opponent's pair below
        // follows the same rule with isBUp.
        if(isAUp == 0)
        {
            GameObjectUtil.SetGobjActive(this.mImgUp.gameObject, false);
            GameObjectUtil.SetGobjActive(this.mLblUp.gameObject, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(this.mImgUp.gameObject, true);
            GameObjectUtil.SetGobjActive(this.mLblUp.gameObject, false);
        }
        if(isBUp == 0)
        {
            GameObjectUtil.SetGobjActive(this.mImgDn.gameObject, false);
            GameObjectUtil.SetGobjActive(this.mLblDn.gameObject, true);
        }
        else
        {
            GameObjectUtil.SetGobjActive(this.mImgDn.gameObject, true);
            GameObjectUtil.SetGobjActive(this.mLblDn.gameObject, false);
        }
    }
    //收到了对战结束的消息
    public void ReceivePKOver()
    {
        // Clearing mIsCanPk makes the redraw hide the challenge list and show the notice label,
        // until ReceivePkList sets the flag again.
        mIsCanPk = false;
        SetUIType(EUIType.PKList);
    }
    //-------------------------------------------------------------------------
    //发送刷新列表消息
    public void SendRenewListMsg()
    {
        // Sends message 16/50 with no payload and starts a server wait on the same pair.
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 50);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 50);
    }
    //-------------------------------------------------------------------------
    #region 响应函数
    private void BtnCloseClick()
    {
        // From the challenge view, the back button sends message 16/0 and waits for the server.
        // From the other two views, it only returns to the challenge view locally.
        switch(this.mUIType)
        {
            case EUIType.PKList:
                MonoSingleton<Com_Socket>.Inst.SendMsg(16, 0);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 0);
                break;
            case EUIType.RankList:
            case EUIType.RecordList:
                SetUIType(EUIType.PKList);
                break;
        }
    }
    private void BtnMainClick()
    {
        // Shows the main screen, then hides this screen and destroys its instance.
        MonoSingleton<UI001_Main>.Inst.Show(true);
        this.DestroyRelatedUI();
        this.Close();
    }
    private void BtnRankClick()
    {
        // Only sends the request; this handler does not change the view itself.
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 51);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 51);
    }
    private void BtnRecordClick()
    {
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 53);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 53);
    }
    //购买PK次数
    private void BtnBuyPkTimesClick()
    {
        MonoSingleton<UI011_Energy>.Inst.OpUI((int)UI011_Energy.EType.PVP);
    }
    //发起挑战
    private void BtnFightClick(GameObject gObj)
    {
        // With no attempts left, opens the same UI011_Energy screen as the buy button instead of
        // challenging.
        if(GData.mPkTimes <= 0)
        {
            MonoSingleton<UI011_Energy>.Inst.OpUI((int)UI011_Energy.EType.PVP);
            return;
        }
        // The part after '_' in a name such as btnFight_2 is the row index.
        string[] strAy = gObj.name.Split('_');
        int idx;
        if(int.TryParse(strAy[1], out idx))
        {
            // Both the row index and the row's stored GData index are range-checked, so a row that
            // was never filled (dataIdx -1) does nothing.
            if (GFunction.ChkIdxInAyRange<TOneItem>(idx, mPkListAy) && GFunction.ChkIdxInAyRange<TPKRankRoleData>(mPkListAy[idx].dataIdx, GData.mPkRoleListAy))
            {
                mNowSelIdx = mPkListAy[idx].dataIdx;
                if(GData.mPkRoleListAy[idx].playerID != 0)
                {
                    // The payload is the player's own rank, then the target's rank, then the
                    // target's player ID, pushed in that order before message 16/52 is sent.
                    MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mSelfPkInfoData.pkRank);
                    MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mPkRoleListAy[mNowSelIdx].pkRank);
                    MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mPkRoleListAy[mNowSelIdx].playerID);
                    MonoSingleton<Com_Socket>.Inst.SendMsg(16, 52);
                    MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 52);
                }
                else
                {
                    GFunction.ShowMessageBox(GFunction.GetCommStr(30117));
                }
            }
        }
    }
    //角色显示面板
    private void BtnCardClick(GameObject gObj)
    {
        // The name is split to find the row index. The self card button has no '_', so its split
        // gives one part.
        string[] strAy = gObj.name.Split('_');
        int dataIdx;
        uint playerID = 0;
        switch(this.mUIType)
        {
            case EUIType.PKList:
                // Only the challenge view handles the one-part name; it maps that name to the
                // player's own ID.
                if(strAy.Length == 1)
                {
                    playerID = GData.mRolePlId;
                }
                else if (int.TryParse(strAy[1], out dataIdx) && GFunction.ChkIdxInAyRange<TOneItem>(dataIdx, mPkListAy) && GFunction.ChkIdxInAyRange<TPKRankRoleData>(mPkListAy[dataIdx].dataIdx, GData.mPkRoleListAy))
                {
                    playerID = GData.mPkRoleListAy[mPkListAy[dataIdx].dataIdx].playerID;
                }
                break;
            case EUIType.RankList:
                if (int.TryParse(strAy[1], out dataIdx) && GFunction.ChkIdxInAyRange<TOneItem>(dataIdx, mRankListAy) && GFunction.ChkIdxInAyRange<TPKRankRoleData>(mRankListAy[dataIdx].dataIdx, GData.mPkRankRoleListAy))
                {
                    playerID = GData.mPkRankRoleListAy[mRankListAy[dataIdx].dataIdx].playerID;
                }
                break;
            case EUIType.RecordList:
                if (int.TryParse(strAy[1], out dataIdx) && GFunction.ChkIdxInAyRange<TOneItem>(dataIdx, mRecordListAy) && GFunction.ChkIdxInAyRange<TPkRecordData>(mRecordListAy[dataIdx].dataIdx, GData.mPkRecordListAy))
                {
                    playerID = GData.mPkRecordListAy[mRecordListAy[dataIdx].dataIdx].playerID;
                }
                break;
        }
        // playerID stays 0 when the index checks fail or the entry is empty. In that case a
        // message box is shown instead of the info card.
        if(playerID != 0)
        {
            MonoSingleton<UI017_SocialInfo>.Inst.OpenInfoCard(playerID,EUi.PKRank);
        }
        else
        {
            GFunction.ShowMessageBox(GFunction.GetCommStr(30117));
        }
    }
    private void BtnSetCardClick()
    {
        // Opens the bag and only hides this screen, so its instance and data stay in place for
        // when it is shown again.
        MonoSingleton<UI003_Bag>.Inst.OpenBag(1, EUi.PKRank);
        Show(false);
    }
    private void BtnRenewListClick()
    {
        // Presses within two seconds of the last request are ignored without any feedback.
        if(ChkCanRenewList())
        {
            SendRenewListMsg();
            mRenewTime = GFunction.GetRealTimeTotalSecs();
        }
    }
    #endregion
    /// <summary>
    /// One row's widget references plus dataIdx, the GData index the row shows. Each view uses only
    /// some of the fields. Because it is a struct kept in arrays, fields must be written through
    /// the array element, never through a local copy.
    /// </summary>
    private struct TOneItem
    {
        public GameObject gObj;
        public UITexture mImgHead;
        public UISprite mImgRank;
        public UILabel mLblRank, mLblName, mLblPower;
        public UISprite mImgRankResult;
        public UILabel mLblPkResult,mLblRankResult;
        public int dataIdx;
        /// <summary>
        /// Structs here cannot declare a parameterless constructor, so the argument's value is
        /// ignored. The constructor exists to set dataIdx to -1 rather than the default 0, so range
        /// checks reject rows that were never filled.
        /// </summary>
        public TOneItem(bool boolFlag)
        {
            gObj = null;
            mImgHead = null;
            mImgRank = null;
            mLblRank = mLblName = mLblPower = null;
            mImgRankResult = null;
            mLblPkResult = mLblRankResult = null;
            dataIdx = -1;
        }
    };
}
