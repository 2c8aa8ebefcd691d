/*
 * Runs a card-support screen for one equipment slot at a time. It shows that slot's main card and
 * five support cards with type backgrounds and effects, lets the player redraw the support types
 * in a draft array and send the draft to the server, and browses a combo list supplied by the
 * server. OnLoadComplete wires buttons by object path, caches widgets and ends with SelectEq(1),
 * which refreshes cards, type backgrounds and stat labels from GData. In type-switch mode
 * ChangeType edits mTempSubType and mSupTypeNum, UpdateSupportTypeBg rebuilds both from saved
 * data, and BtnOkClick sends the draft. The combo list reuses ten row objects: Update watches the
 * panel's clip offset, and MoveComboBtn plus UpdateComboList move rows and rebind them as the list
 * scrolls.
 */
using UnityEngine;
using System.Collections;

//換牌介面
public class UI003_CardSupport : UISingleton<UI003_CardSupport>
{
    #region fields

    /// <summary>
    /// MAX_ROLE sizes the slot buttons btnEq_1..btnEq_5. MAX_SAME_SUPPORT_TYPE is the most slots
    /// that ChangeType lets share one support type.
    /// </summary>
    private const int MAX_ROLE = 5;
    private const int MAX_SUPPORT_CARD = 5;
    private const int MAX_SUPPORT_TYPE = 5;
    private const int MAX_SAME_SUPPORT_TYPE = 2;

    /// <summary>
    /// Text IDs read through GFunction.GetCommStr. Three of them are title texts; MSG_UI003_9 is a
    /// format string that receives the unlock level.
    /// </summary>
    private const int LN_UI003_TITLE_CARD_SUPPORT = 35072;
    private const int LN_UI003_TITLE_CARD_SUPPORT_TYPE_SWITCH = 35076;
    private const int LN_UI003_TITLE_CARD_COMBO = 35077;
    private const int MSG_UI003_9 = 10023;

    /// <summary>
    /// BtnEqSelect refuses the TOOL1 or TOOL2 slot while GData.mRoleData.LV is below these levels.
    /// </summary>
    private const byte TOOL1_OPEN_LV = 35;
    private const byte TOOL2_OPEN_LV = 50;

    /// <summary>
    /// Message kind and subtypes sent through Com_Socket.SendMsg and passed to
    /// GWaitSvrMgr.StartWaitServer.
    /// </summary>
    private const int MSG_KIND_EQ = 5;
    private const int MSG_EQ_ASSEMBLY = 11;
    private const int MSG_EQ_COMBOLIST = 12;

    /// <summary>
    /// mNowSelRole is a 1-based slot number, since UpdateBtnEq compares it to i + 1. It stays -1
    /// until OnLoadComplete calls SelectEq(1). mNowSelCard is the 1-based support card number
    /// parsed from btnCard_N and read by NowEqPos.
    /// </summary>
    private int mNowSelRole = -1;
    private int mNowSelCard;
    GameObject[] mRoleSelObj = new GameObject[ MAX_ROLE ];

    /// <summary>
    /// mComboHeadItemIdx is the ring index of the row object now at the top of the list.
    /// mComboHeadDataIdx is the index in GData.mComboIDList that this row shows.
    /// </summary>
    private int mComboHeadItemIdx = 0;
    private int mComboHeadDataIdx = 0;
    /// <summary>
    /// Size of the row pool. Rows are 100 units apart, so the pool covers 1000 units; MoveComboBtn
    /// moves rows by exactly that amount.
    /// </summary>
    private const int MAX_OBJ = 10;
    /// <summary>
    /// One pooled combo row. objOriY holds the row's starting y so InitComboList can put it back.
    /// dataIdx is the list index bound by SetComboList.
    /// </summary>
    struct TOneComboItem
    {
        public GameObject gObj;
        public UILabel lblComboName;
        public UISlicedSprite imgSel;
        public float objOriY;
        public int dataIdx;

        /// <summary>
        /// The flag is not read. The constructor exists so dataIdx starts at -1, which SelCombo
        /// treats as unbound, and not at the default 0.
        /// </summary>
        public TOneComboItem(bool boolFlag)
        {
            gObj = null;
            lblComboName = null;
            imgSel = null;
            objOriY = 0;
            dataIdx = -1;
        }
    }

    /// <summary>
    /// One group of seven stat labels. mAddVal shows the current totals and mValChange shows the
    /// preview in type-switch mode.
    /// </summary>
    struct TOneValueItem
    {
        public GameObject gObj;
        public UILabel mLblAtk;
        public UILabel mLblHP;
        public UILabel mLblAtt;
        public UILabel mLblDef;
        public UILabel mLblHitRate;
        public UILabel mLblDodge;
        public UILabel mLblCritical;

        public TOneValueItem(bool boolFlag)
        {
            gObj = null;
            mLblAtt = null;
            mLblHP = null;
            mLblAtk = null;
            mLblDef = null;
            mLblHitRate = null;
            mLblDodge = null;
            mLblCritical = null;
        }
    }
    TOneValueItem mAddVal = new TOneValueItem(true);
    TOneValueItem mValChange = new TOneValueItem(true);

    ////////////////
    UILabel mLblUITitle;

    GameObject mComboListObj;
    GameObject mSupportObj;

	GameObject mPanSupportHintObj;
    GameObject mBtnOkObj;
    GameObject mBtnComboListObj;
    GameObject mBtnSupportHintObj;
    GameObject mBtnTypeSwitchObj;

    GameObject mGrpCardObj;
	GameObject mSupportTypeObj;

    GameObject mLblComboHintObj;
    GameObject mGrpComboInfoObj;

    GameObject mImgMainCard;
    UITexture[] mImgCardHead = new UITexture[ MAX_SUPPORT_CARD ];
    UISlicedSprite[] mImgTypeBg = new UISlicedSprite[ MAX_SUPPORT_CARD ];

    EffectPos[] mSupCardEff = new EffectPos[ MAX_SUPPORT_CARD ];

    UIDraggablePanel mPanDragComboList;
    UIPanel mPanComboList;

    /// <summary>
    /// This is an array of structs. Fields are written through mComboListAy[i] so the stored
    /// element changes; copying an element to a local and editing it would change only the copy.
    /// </summary>
    TOneComboItem[] mComboListAy = new TOneComboItem[ MAX_OBJ ];

    UILabel mLblEffName;
    UILabel mLblUseEff;
    UILabel mLblUseProb;
    UILabel mLblUseKind;
    UILabel mLblEffInfo;

    /// <summary>
    /// Holds the data index of the selected combo, not the row index, because rows are rebound
    /// while scrolling. -1 means nothing is selected.
    /// </summary>
    int mNowSelComboDataIdx = -1;
		
		/// <summary>
		/// mSupTypeNum[t - 1] counts the slots holding type t in the draft. mTempSubType[i] is the
		/// draft type of slot i + 1, where 0 means no type.
		/// </summary>
		int[] mSupTypeNum = new int[ MAX_SUPPORT_TYPE ];
		int[] mTempSubType = new int[ MAX_SUPPORT_CARD ];

    /// <summary>
    /// mTopY is the clip y that the scroll thresholds in Update are measured from. It moves 100
    /// units with each row shift.
    /// </summary>
    float mClipY = 0;   //panel每次update所記錄的高度
    float mTopY = 0;

    #endregion
    #region 基本功能
    /// <summary>
    /// Order matters here. Combo row 0 must be found before rows 1..9 are cloned from it, and
    /// SelectEq(1) runs last because it writes to the cached labels.
    /// </summary>
    protected override void OnLoadComplete()
    {
        string tPath;

        tPath = ResName + "/panBase";
        AddBtnEvent(tPath + "/btnClose", "BtnCloseClick");
        AddBtnEvent(tPath + "/btnMain", "BtnMainClick");

        tPath = ResName + "/grpSupport";
        mSupportObj = GameObject.Find(tPath);
        mPanSupportHintObj = GameObject.Find(tPath + "/panSupportHint");
        mGrpCardObj = GameObject.Find(tPath + "/panSupport/grpCard");
		mSupportTypeObj = GameObject.Find(tPath + "/panSupport/grpSupportType");
        AddBtnEvent(tPath + "/panSupportHint/btnClose", "BtnCloseSupportHintClick");

        mComboListObj = GameObject.Find(ResName + "/grpComboList");

        mLblUITitle = ComponentUtil.GetComponent<UILabel>(ResName + "/panBase/lblTitle");

        tPath = ResName + "/grpSupport/panBtn";
        mBtnOkObj = GameObject.Find(tPath + "/btnOk");
        AddBtnEvent(mBtnOkObj, "BtnOkClick");
        mBtnComboListObj = GameObject.Find(tPath + "/btnComboList");
        AddBtnEvent(mBtnComboListObj, "BtnComboListClick");
        mBtnSupportHintObj = GameObject.Find(tPath + "/btnSupportHint");
        AddBtnEvent(mBtnSupportHintObj, "BtnSupportHintClick");
        mBtnTypeSwitchObj = GameObject.Find(tPath + "/btnTypeSwitch");
        AddBtnEvent(mBtnTypeSwitchObj, "BtnTypeSwitchClick");


        tPath = ResName + "/grpComboList";
        mLblComboHintObj = GameObject.Find(tPath + "/lblHintInfo");
        mGrpComboInfoObj = GameObject.Find(tPath + "/grpComboInfo");


        // Buttons are named btnEq_1..btnEq_5; BtnEqSelect parses the number after '_' as the slot.
        for (byte i = 0; i < mRoleSelObj.Length; i++)
		{
            tPath = ResName + "/grpSupport/panEqSelect/btnEq_" + (i + 1).ToString();
            mRoleSelObj[i] = GameObject.Find(tPath + "/panSel");
            AddBtnEvent(tPath, "BtnEqSelect");
        }

        mImgMainCard = GameObject.Find(ResName + "/grpSupport/panSupport/grpCard/btnCard_Main/panCard");
        // btnCard_N and btnType_N are named so that BtnCardClick and BtnTypeClick can parse the
        // 1-based number N from the clicked object.
        for ( int i = 0; i < mImgCardHead.Length; i++ )
        {
            tPath = ResName + "/grpSupport/panSupport/grpCard/btnCard_"+( i + 1).ToString();
            mImgCardHead[i] = ComponentUtil.GetComponent<UITexture>(tPath);
            mSupCardEff[i] = ComponentUtil.GetComponent<EffectPos>( tPath + "/EffectPos" );

            AddBtnEvent(tPath, "BtnCardClick");

            tPath = ResName + "/grpSupport/panSupport/grpTypeBg/imgType" + (i + 1).ToString();
            mImgTypeBg[i] = ComponentUtil.GetComponent<UISlicedSprite>(tPath);

            tPath = ResName + "/grpSupport/panSupport/grpSupportType/btnType_" + (i + 1).ToString();
            AddBtnEvent(tPath, "BtnTypeClick");
        }

        mPanComboList = ComponentUtil.GetComponent<UIPanel>(ResName + "/grpComboList/panComboList");
        mPanDragComboList = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/grpComboList/panComboList");
        // Only row 0 exists in the scene. Each other row is a clone placed 100 units lower per
        // index, so row 3 sits at row 0's y minus 300.
        for (int i = 0; i < MAX_OBJ; i++) 
		{
            mComboListAy[i] = new TOneComboItem(true);
            tPath = ResName + "/grpComboList/panComboList/grpItem_" + i.ToString();
            if (i != 0)
            {
                mComboListAy[i].gObj = Instantiate(mComboListAy[0].gObj) as GameObject;
                mComboListAy[i].gObj.name = "grpItem_" + i.ToString();
                mComboListAy[i].gObj.transform.parent = mPanComboList.transform;
                mComboListAy[i].gObj.transform.localScale = Vector3.one;
                mComboListAy[i].gObj.transform.localPosition = new Vector3(mComboListAy[0].gObj.transform.localPosition.x,
                                                                            mComboListAy[0].gObj.transform.localPosition.y - 100.0f * i,
                                                                            mComboListAy[0].gObj.transform.localPosition.z);
                // Renaming the cloned child to btnItem_i is needed twice over: the path lookups
                // below use that name, and BtnComboItemClick parses i from it as the row index.
                // Without the rename, every row would report 0.
                GameObjectUtil.FindChildGameObjectByName(mComboListAy[i].gObj, "btnItem_" + 0 ).name = "btnItem_" + i.ToString();
            }
            else
            {
                mComboListAy[i].gObj = GameObject.Find(tPath);
            }
            tPath = tPath + "/btnItem_" + i.ToString();
            mComboListAy[i].lblComboName = ComponentUtil.GetComponent<UILabel>(tPath + "/lblName");
            mComboListAy[i].imgSel = ComponentUtil.GetComponent<UISlicedSprite>(tPath + "/imgSel");

            // Read after placement, so clones store their offset position and not row 0's.
            mComboListAy[i].objOriY = mComboListAy[i].gObj.transform.localPosition.y;
            AddBtnEvent(tPath, "BtnComboItemClick");
        }
		
        tPath = ResName + "/grpComboList/grpComboInfo";
        mLblEffName = ComponentUtil.GetComponent<UILabel>(tPath + "/lblEffName");
        mLblUseEff = ComponentUtil.GetComponent<UILabel>(tPath + "/lblUseEffect");
        mLblUseProb = ComponentUtil.GetComponent<UILabel>(tPath + "/lblUseProb");
        mLblUseKind = ComponentUtil.GetComponent<UILabel>(tPath + "/lblUseKind");
        mLblEffInfo = ComponentUtil.GetComponent<UILabel>( tPath + "/lblEffInfo");

        tPath = ResName + "/grpSupport/panSupportInfo/grpValChange";
        mValChange.gObj = GameObject.Find( tPath );
        mValChange.mLblAtt = ComponentUtil.GetComponent<UILabel>(tPath + "/lblAtt");
        mValChange.mLblHP = ComponentUtil.GetComponent<UILabel>(tPath + "/lblHP");
        mValChange.mLblAtk = ComponentUtil.GetComponent<UILabel>(tPath + "/lblAtk");
        mValChange.mLblDef = ComponentUtil.GetComponent<UILabel>(tPath + "/lblDef");
        mValChange.mLblHitRate = ComponentUtil.GetComponent<UILabel>(tPath + "/lblHitRate");
        mValChange.mLblDodge = ComponentUtil.GetComponent<UILabel>(tPath + "/lblDodge");
        mValChange.mLblCritical = ComponentUtil.GetComponent<UILabel>(tPath + "/lblCritical");

        tPath = ResName + "/grpSupport/panSupportInfo/grpAddVal";
        mAddVal.gObj = GameObject.Find(tPath);
        mAddVal.mLblAtt = ComponentUtil.GetComponent<UILabel>(tPath + "/lblAtt");
        mAddVal.mLblHP = ComponentUtil.GetComponent<UILabel>(tPath + "/lblHP");
        mAddVal.mLblAtk = ComponentUtil.GetComponent<UILabel>(tPath + "/lblAtk");
        mAddVal.mLblDef = ComponentUtil.GetComponent<UILabel>(tPath + "/lblDef");
        mAddVal.mLblHitRate = ComponentUtil.GetComponent<UILabel>(tPath + "/lblHitRate");
        mAddVal.mLblDodge = ComponentUtil.GetComponent<UILabel>(tPath + "/lblDodge");
        mAddVal.mLblCritical = ComponentUtil.GetComponent<UILabel>(tPath + "/lblCritical");


        // The Ok button's active state serves as the type-switch mode flag for UpdateSupportInfo
        // and BtnCloseClick. Hiding it here starts the screen in normal mode.
        GameObjectUtil.SetGobjActive(mGrpComboInfoObj, false);
        GameObjectUtil.SetGobjActive(mSupportTypeObj, false);
        GameObjectUtil.SetGobjActive(mComboListObj, false);
        GameObjectUtil.SetGobjActive(mPanSupportHintObj, false);
        GameObjectUtil.SetGobjActive(mBtnOkObj, false );

        // The preload runs as a coroutine and calls UpdateTypeEffect again once the effects are
        // loaded.
        CoroutineManager.StartCoroutineEx(PreloadEffect());

        mLblUITitle.text = GFunction.GetCommStr(LN_UI003_TITLE_CARD_SUPPORT);
        SelectEq(1);
    }

    /// <summary>
    /// Replays the type effects when the screen is shown again, for example after BtnCardClick hid
    /// it to open the bag.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            UpdateTypeEffect();
        }

    }

    /// <summary>
    /// Rebinds recycled rows while scrolling. Example: after InitComboList, mTopY is -35. When clip
    /// y falls below -275 and mComboIDList.Count exceeds mComboHeadDataIdx + 9, the top row jumps
    /// below the others and mTopY becomes -135, so the next shift happens below -375. Scrolling
    /// back moves a row up once clip y rises above mTopY - 180. The gap between the -240 and -180
    /// thresholds keeps the list from flipping a row back and forth.
    /// </summary>
    private void Update()
    {
        if (mComboListObj == null || !mComboListObj.activeSelf || mPanComboList == null)
            return;

        float tNowY = mPanComboList.clipRange.y;
        if (tNowY < mClipY)
        {
            if (tNowY - mTopY < -240.0f && GData.mComboIDList.Count > mComboHeadDataIdx + MAX_OBJ - 1)
            {
                mComboHeadDataIdx++;
                MoveComboBtn(0);
                UpdateComboList();
                mTopY -= 100.0f;
            }
        }
        else if (tNowY > mClipY)
        {
            if (tNowY - mTopY > -180.0f && mComboHeadDataIdx > 0)
            {
                mComboHeadDataIdx--;
                MoveComboBtn(1);
                UpdateComboList();
                mTopY += 100.0f;
            }
        }
        // Recorded every frame so that the next frame can compare direction.
        mClipY = mPanComboList.clipRange.y;
    }

    /// <summary>
    /// Loads effects 2025..2029 one after another, skipping any already loaded. These are the IDs
    /// UpdateTypeEffect plays for types 1..5.
    /// </summary>
    private IEnumerator PreloadEffect()
    {
        if ( RMSPreLoadMgr.ChkLoadedEff( 2025 ) == false ) yield return RMSPreLoadMgr.PreLoadEffect(2025);
			if ( RMSPreLoadMgr.ChkLoadedEff( 2026 ) == false ) yield return RMSPreLoadMgr.PreLoadEffect(2026);
			if ( RMSPreLoadMgr.ChkLoadedEff( 2027 ) == false ) yield return RMSPreLoadMgr.PreLoadEffect(2027);
			if ( RMSPreLoadMgr.ChkLoadedEff( 2028 ) == false ) yield return RMSPreLoadMgr.PreLoadEffect(2028);
			if ( RMSPreLoadMgr.ChkLoadedEff( 2029 ) == false ) yield return RMSPreLoadMgr.PreLoadEffect(2029);

        UpdateTypeEffect();
    }
    #endregion

    #region 食物鏈--更新介面
    /// <summary>
    /// A cardId of 0 means the slot has no main card, so the main card image is hidden.
    /// </summary>
    private void UpdateSupportCard()
    {
        int eqPos = GFunction.GetEqposFromRoleIdx(mNowSelRole);
        if ( GData.mRoleEqCardData.CardDataAy[ eqPos ].cardId != 0 )
        {
            GameObjectUtil.SetGobjActive(mImgMainCard, true);
            GCardSys.SetCardHead(mImgMainCard, GData.mRoleEqCardData.CardDataAy[eqPos]);
        }
        else
        {
            GameObjectUtil.SetGobjActive(mImgMainCard, false);
        }

        SetSupportCard();
	    UpdateTypeEffect();
    }

    /// <summary>
    /// Maps support card i + 1 of the current slot to an index in supportCardAy. Indexes out of
    /// range are skipped and leave the widget unchanged. An empty card (cardId 0) is made invisible
    /// through alpha 0 and a cleared texture name.
    /// </summary>
    private void SetSupportCard()
    {
        int cardIdx = 0;
        for (int i = 0; i < mImgCardHead.Length; ++i)
        {
            cardIdx = GFunction.GetSupportCardEqPosFromIdx(mNowSelRole, i + 1);
            if (GFunction.ChkIdxInAyRange(cardIdx, GData.mRoleEqSupportData.supportCardAy))
            {
                if (GData.mRoleEqSupportData.supportCardAy[cardIdx].cardId != 0)
                {
                    GCardSys.SetHeadTex(mImgCardHead[i], GData.mRoleEqSupportData.supportCardAy[cardIdx].cardId,
                                                                        GData.mRoleEqSupportData.supportCardAy[cardIdx].rank);
                }
                else
                {
                    mImgCardHead[i].alpha = 0;
                    mImgCardHead[i].mWhatINeed = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Plays effect 2024 plus the saved type, so type 3 plays 2027. Type 0 would give 2024, which
    /// PreloadEffect does not load.
    /// </summary>
    private void UpdateTypeEffect()
    {
        int tIdx;

        for ( int i = 0; i < mSupCardEff.Length; i++ )
        {
            tIdx = GFunction.GetSupportCardEqPosFromIdx(mNowSelRole, i + 1);
            if (GFunction.ChkIdxInAyRange(tIdx, GData.mRoleEqSupportData.supportTypeAy))
            {
                mSupCardEff[i].PlayEff(2024 + GData.mRoleEqSupportData.supportTypeAy[tIdx]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the draft from saved data, which throws away any unsaved edits. Example: saved
    /// types {1,1,3,0,2} give mTempSubType {1,1,3,0,2} and counts {2,1,1,0,0}. If a slot index is
    /// out of range, neither branch runs, and that slot's draft entry and background keep their old
    /// values.
    /// </summary>
    private void UpdateSupportTypeBg()
    {
        int cardIdx;
        for ( int i = 0; i < mSupTypeNum.Length; ++i )
        {
            mSupTypeNum[i] = 0;
        }
        for (int i = 0; i < mImgTypeBg.Length; ++i )
        {
            cardIdx = GFunction.GetSupportCardEqPosFromIdx(mNowSelRole, i + 1);
            if (GFunction.ChkIdxInAyRange(cardIdx, GData.mRoleEqSupportData.supportTypeAy) && GData.mRoleEqSupportData.supportTypeAy[cardIdx] != 0 )
            {
                mImgTypeBg[i].spriteName = GFunction.GetSupportTypeBgPic(GData.mRoleEqSupportData.supportTypeAy[cardIdx]);
                mTempSubType[i] = GData.mRoleEqSupportData.supportTypeAy[cardIdx];
                // Type t is counted at index t - 1, so saved types must be 1..MAX_SUPPORT_TYPE.
                ++mSupTypeNum[mTempSubType[i] - 1];
                GameObjectUtil.SetGobjActive(mImgTypeBg[i].gameObject, true);
            }
            else if (GFunction.ChkIdxInAyRange(cardIdx, GData.mRoleEqSupportData.supportTypeAy))
            {
                mTempSubType[i] = 0;
                GameObjectUtil.SetGobjActive(mImgTypeBg[i].gameObject, false);
            }
        }
    }

    /// <summary>
    /// Moves slot selIdx (1-based) to the next type that still has room, wrapping around. Because
    /// tType starts at the 0-based index equal to the old type, the search begins with the type
    /// after it. Example: counts {2,1,0,0,0} and slot type 1 gives type 2 with count 1, which has
    /// room, so counts become {1,2,0,0,0}. A slot with type 0 tries type 1 first. If every other
    /// type is full, the search reaches the slot's own type: when that type is full, nothing
    /// changes; otherwise the count rises and falls back, so the type stays the same.
    /// </summary>
    private void ChangeType( int selIdx )
    {
        if ( GFunction.ChkIdxInAyRange( selIdx - 1, mTempSubType ) )
        {
            int sourceType = mTempSubType[ selIdx - 1 ];
            int tType = sourceType;
            for ( int i = 0; i < mSupTypeNum.Length; ++i )
            {
                // The wrap happens before the check, so a slot of type 5 tries type 1 next.
                if ( tType >= mSupTypeNum.Length )
                    tType = 0;

                if ( mSupTypeNum[tType] < MAX_SAME_SUPPORT_TYPE )
                {
                    ++mSupTypeNum[tType];
                    if ( sourceType != 0 )
                        --mSupTypeNum[sourceType - 1];

                    mTempSubType[selIdx - 1] = tType + 1;
                    mImgTypeBg[selIdx - 1].spriteName = GFunction.GetSupportTypeBgPic(tType + 1);
                    GameObjectUtil.SetGobjActive(mImgTypeBg[selIdx - 1].gameObject, true);
										UpdateSupportInfo();
                    break;
                }
                tType++;
            }
        }
    }


    /// <summary>
    /// Works in two modes, chosen by whether the Ok button is active. Both modes fill mAddVal from
    /// the saved data. Type-switch mode also fills mValChange by comparing each percentage stat
    /// without and with mTempSubType.
    /// </summary>
    private void UpdateSupportInfo()
    {
        if (mBtnOkObj.activeSelf)
        {
            //顯示兩個欄位
            GameObjectUtil.SetGobjActive(mValChange.gObj, true);

            mAddVal.mLblAtk.text = GFunction.GetSupportAtk( mNowSelRole ).ToString();
            mAddVal.mLblHP.text = GFunction.GetSupportHP( mNowSelRole ).ToString();
            mAddVal.mLblAtt.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.ATT, mNowSelRole ).ToString() + "％";
            mAddVal.mLblDef.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.DEF, mNowSelRole ).ToString() + "％";
            mAddVal.mLblHitRate.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.HIT, mNowSelRole ).ToString() + "％";
            mAddVal.mLblDodge.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.EVD, mNowSelRole ).ToString() + "％";
            mAddVal.mLblCritical.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.CRI, mNowSelRole ).ToString() + "％";

            //顯示變化
            mValChange.mLblAtk.text = "－";
            mValChange.mLblHP.text = "－";
            float tFront;
            float tAfter;
            string tHeadStr;

            tFront = GFunction.GetSupportAddVal((byte)EPartyExAbi.ATT, mNowSelRole);
            tAfter = GFunction.GetSupportAddVal((byte)EPartyExAbi.ATT, mNowSelRole, mTempSubType);
            // A lower draft value gets the RED color prefix, a difference within 0.001 shows a
            // dash, and a higher value gets VALID. Example: 10 before and 12 after shows the VALID
            // prefix and "12％".
            if (tFront > tAfter)
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.RED];
            else if (System.Math.Abs(tFront - tAfter) <= 0.001)
                tHeadStr = string.Empty;
            else
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.VALID];

            if ( tHeadStr == string.Empty )
                mValChange.mLblAtt.text = "－";
            else
                mValChange.mLblAtt.text = tHeadStr + GFunction.GetSupportAddVal( (byte)EPartyExAbi.ATT, mNowSelRole, mTempSubType ).ToString() + "％";

            // The same comparison is repeated for DEF, HIT, EVD and CRI below.
            tFront = GFunction.GetSupportAddVal((byte)EPartyExAbi.DEF, mNowSelRole);
            tAfter = GFunction.GetSupportAddVal((byte)EPartyExAbi.DEF, mNowSelRole, mTempSubType);
            if (tFront > tAfter)
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.RED];
            else if (System.Math.Abs(tFront - tAfter) <= 0.001)
                tHeadStr = string.Empty;
            else
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.VALID];

            if (tHeadStr == string.Empty)
                mValChange.mLblDef.text = "－";
            else
                mValChange.mLblDef.text = tHeadStr + GFunction.GetSupportAddVal((byte)EPartyExAbi.DEF, mNowSelRole, mTempSubType).ToString() + "％";

            tFront = GFunction.GetSupportAddVal((byte)EPartyExAbi.HIT, mNowSelRole);
            tAfter = GFunction.GetSupportAddVal((byte)EPartyExAbi.HIT, mNowSelRole, mTempSubType);
            if (tFront > tAfter)
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.RED];
            else if (System.Math.Abs(tFront - tAfter) <= 0.001)
                tHeadStr = string.Empty;
            else
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.VALID];

            if (tHeadStr == string.Empty)
                mValChange.mLblHitRate.text = "－";
            else
                mValChange.mLblHitRate.text = tHeadStr + GFunction.GetSupportAddVal((byte)EPartyExAbi.HIT, mNowSelRole, mTempSubType).ToString() + "％";

            tFront = GFunction.GetSupportAddVal((byte)EPartyExAbi.EVD, mNowSelRole);
            tAfter = GFunction.GetSupportAddVal((byte)EPartyExAbi.EVD, mNowSelRole, mTempSubType);
            if (tFront > tAfter)
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.RED];
            else if (System.Math.Abs(tFront - tAfter) <= 0.001)
                tHeadStr = string.Empty;
            else
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.VALID];

            if (tHeadStr == string.Empty)
                mValChange.mLblDodge.text = "－";
            else
                mValChange.mLblDodge.text = tHeadStr + GFunction.GetSupportAddVal((byte)EPartyExAbi.EVD, mNowSelRole, mTempSubType).ToString() + "％";

            tFront = GFunction.GetSupportAddVal((byte)EPartyExAbi.CRI, mNowSelRole);
            tAfter = GFunction.GetSupportAddVal((byte)EPartyExAbi.CRI, mNowSelRole, mTempSubType);
            if (tFront > tAfter)
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.RED];
            else if (System.Math.Abs(tFront - tAfter) <= 0.001)
                tHeadStr = string.Empty;
            else
                tHeadStr = GConst.COLOR_AY[(int)ECOLOR.VALID];
            if (tHeadStr == string.Empty)
                mValChange.mLblCritical.text = "－";
            else
                mValChange.mLblCritical.text = tHeadStr + GFunction.GetSupportAddVal((byte)EPartyExAbi.CRI, mNowSelRole, mTempSubType).ToString() + "％";
        }
        else
        {
            // Normal mode hides the preview group and shows only the saved totals.
            GameObjectUtil.SetGobjActive(mValChange.gObj, false);
            mAddVal.mLblAtk.text = GFunction.GetSupportAtk( mNowSelRole ).ToString();
            mAddVal.mLblHP.text = GFunction.GetSupportHP( mNowSelRole ).ToString();
            mAddVal.mLblAtt.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.ATT, mNowSelRole ).ToString() + "％";
            mAddVal.mLblDef.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.DEF, mNowSelRole ).ToString() + "％";
            mAddVal.mLblHitRate.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.HIT, mNowSelRole ).ToString() + "％";
            mAddVal.mLblDodge.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.EVD, mNowSelRole ).ToString() + "％";
            mAddVal.mLblCritical.text = GFunction.GetSupportAddVal( (byte)EPartyExAbi.CRI, mNowSelRole ).ToString() + "％";
        }
    }
    #endregion

    #region Combo List
    /// <summary>
    /// Walks the ten rows starting at the head row and binds consecutive data indexes; rows past
    /// the end of the list are hidden. Example: head row 3 and head data 7 give rows 3..9 data
    /// 7..13 and rows 0..2 data 14..16.
    /// </summary>
    private void UpdateComboList()
    {
        int dataIdx = mComboHeadDataIdx;
        int itemIdx = mComboHeadItemIdx;
        for ( int sLoop = 0; sLoop < MAX_OBJ; sLoop++ ) 
		{
            if (dataIdx < GData.mComboIDList.Count)
            {
                SetComboList(itemIdx, dataIdx);
                GameObjectUtil.SetGobjActive(mComboListAy[itemIdx].gObj, true);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mComboListAy[itemIdx].gObj, false);
            }
            dataIdx++;
            itemIdx++;
            if (itemIdx >= MAX_OBJ)
                itemIdx = 0;
        }
        UpdateComboImgSel();
    }
    private void SetComboList( int itemIdx, int dataIdx )
    {
        // The name comes from mComboStrDic, keyed by the combo ID at dataIdx.
        mComboListAy[itemIdx].lblComboName.text = GData.mComboStrDic[GData.mComboIDList[dataIdx] ].textStr;
        mComboListAy[itemIdx].dataIdx = dataIdx;
    }

    /// <summary>
    /// Highlights a row by comparing its bound data index, so the selection follows its combo when
    /// rows are recycled. Inactive rows are skipped.
    /// </summary>
    private void UpdateComboImgSel()
    {
        for (int i = 0; i < mComboListAy.Length; ++i)
        {
            if (mComboListAy[i].gObj.activeSelf)
            {
                if (mNowSelComboDataIdx != -1)
                {
                    GameObjectUtil.SetGobjActive(mComboListAy[i].imgSel.gameObject, 
                                                 mComboListAy[i].dataIdx == mNowSelComboDataIdx);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(mComboListAy[i].imgSel.gameObject, false);
                }
            }
        }
    }

    /// <summary>
    /// Hides the hint and shows the info group. When the selected index is out of range or has no
    /// mComboDataDic entry, the group shows whatever the labels held before.
    /// </summary>
    private void UpdateComboInfo()
    {
        GameObjectUtil.SetGobjActive( mLblComboHintObj.gameObject, false );
        GameObjectUtil.SetGobjActive( mGrpComboInfoObj, true );
        if ( mNowSelComboDataIdx >= 0 && mNowSelComboDataIdx < GData.mComboIDList.Count )
        {
            if (GData.mComboDataDic.ContainsKey(GData.mComboIDList[mNowSelComboDataIdx]))
            {
                ushort eqMarkId = GData.mComboDataDic[GData.mComboIDList[mNowSelComboDataIdx] ].mark2ID;
                ushort eqSkillId = GData.mComboDataDic[GData.mComboIDList[mNowSelComboDataIdx]].comboID;
                mLblEffName.text = GData.mComboStrDic[GData.mComboIDList[mNowSelComboDataIdx]].textStr;
                mLblUseEff.text = GCardSys.GetMark2EffName( eqMarkId, (byte)EMark2Value.VALUE );
                // The probability shown is the mark's useRate divided by 100, followed by "%".
                mLblUseProb.text = ( GCardSys.GetMark2Data( eqMarkId ).useRate / 100 ).ToString() + "%";
                mLblUseKind.text = GCardSys.GetMark2TargetStr( GData.mComboDataDic[GData.mComboIDList[mNowSelComboDataIdx]].mark2ID );
                mLblEffInfo.text = GFunction.GetComboEffInfo( eqSkillId );
            }
        }
    }
    #endregion
    #region combo List 無窮捲動相關
    /// <summary>
    /// itemIdx is a row index taken from a button name. The method turns it into the row's bound
    /// data index and ignores hidden or unbound rows.
    /// </summary>
    private void SelCombo(int itemIdx)
    {
        if (GFunction.ChkIdxInAyRange(itemIdx, mComboListAy))
        {
            if (mComboListAy[itemIdx].gObj.activeSelf)
            {
                if (mComboListAy[itemIdx].dataIdx != -1)
                {
                    mNowSelComboDataIdx = mComboListAy[itemIdx].dataIdx;
                    UpdateComboImgSel();
                    UpdateComboInfo();
                }
            }
        }
    }
    /// <summary>
    /// Kind 0 returns the head row. Any other kind returns the row just before the head, which is
    /// the bottom row, wrapping 0 to 9.
    /// </summary>
    private byte GetComboItemIdx(byte getKind)
    {
        if (getKind == 0)
        {
            return (byte)mComboHeadItemIdx;
        }
        else
        {
            if (mComboHeadItemIdx == 0)
                return (byte)(mComboHeadItemIdx + MAX_OBJ - 1);
            else
                return (byte)(mComboHeadItemIdx - 1);
        }
    }
    //moveKind:[0]往下移 [1]往上移
    private void MoveComboBtn(byte moveKind)
    {
        // Kind 0 moves the head row down 1000 units, below the bottom row, and makes the next row
        // the head. Kind 1 lifts the bottom row up 1000 units and makes it the head. Example: head
        // 9 with kind 0 moves row 9 and wraps the head to 0.
        byte itemIdx;
        if (moveKind == 0)
        {
            itemIdx = GetComboItemIdx(0);
            TransformUtil.SetLocalPositionY(mComboListAy[itemIdx].gObj.transform,
                                         mComboListAy[itemIdx].gObj.transform.localPosition.y - (100.0f * MAX_OBJ));
            mComboHeadItemIdx++;
            if (mComboHeadItemIdx >= MAX_OBJ)
                mComboHeadItemIdx = 0;
        }
        else
        {
            itemIdx = GetComboItemIdx(1);
            TransformUtil.SetLocalPositionY(mComboListAy[itemIdx].gObj.transform,
                                         mComboListAy[itemIdx].gObj.transform.localPosition.y + (100.0f * MAX_OBJ));
            mComboHeadItemIdx--;
            if (mComboHeadItemIdx < 0)
                mComboHeadItemIdx = MAX_OBJ - 1;
        }
    }
    #endregion

    #region 操作相關

    //選中裝備
    private void SelectEq(int selEq)
    {
        // The slot is set first because each update reads mNowSelRole. UpdateSupportTypeBg
        // rebuilds the draft before UpdateSupportInfo reads it.
        mNowSelRole = selEq;

        UpdateBtnEq();
        UpdateSupportCard();
        UpdateSupportTypeBg();
        UpdateSupportInfo();
    }

    private void UpdateBtnEq()
    {
        for (int i = 0; i < mRoleSelObj.Length; ++i)
        {
            GameObjectUtil.SetGobjActive(mRoleSelObj[i], mNowSelRole == i + 1);
        }
    }

    //初始化combolist
    private void InitComboList()
    {
        // Puts the rows back at their original y and clears highlights. It also sets the panel to
        // y -35 and mTopY to the same value, so the Update thresholds start from a known base, and
        // resets the head indexes and the selection.
        for ( int i = 0; i < mComboListAy.Length; ++i )
        {
            TransformUtil.SetLocalPositionY(mComboListAy[i].gObj.transform, mComboListAy[i].objOriY);
            GameObjectUtil.SetGobjActive(mComboListAy[i].imgSel.gameObject, false);
        }
        mPanDragComboList.ResetPosition();
        TransformUtil.SetLocalPositionY(mPanComboList.transform, -35.0f);
        mTopY = -35f;
        mComboHeadDataIdx = 0;
        mComboHeadItemIdx = 0;
        mNowSelComboDataIdx = -1;
    }

    /// <summary>
    /// InitComboList runs before UpdateComboList so that binding starts with data 0 in row 0.
    /// </summary>
    private void ShowComboList()
    {
        GameObjectUtil.SetGobjActive(mSupportObj, false);
        GameObjectUtil.SetGobjActive(mComboListObj, true);
        GameObjectUtil.SetGobjActive(mLblComboHintObj.gameObject, true);
        GameObjectUtil.SetGobjActive(mGrpComboInfoObj, false);
        InitComboList();
        UpdateComboList();
    }
			
			/// <summary>
			/// Returns true when any in-range slot's draft type differs from its saved type.
			/// </summary>
			private bool ChkTypeChange()
			{
				int tEqPos;
				for ( int i = 0; i < mTempSubType.Length; i++ )
				{
					tEqPos = GFunction.GetSupportCardEqPosFromIdx( mNowSelRole, i + 1 );
					if ( GFunction.ChkIdxInAyRange( tEqPos, GData.mRoleEqSupportData.supportTypeAy ) &&
						   mTempSubType[i] != GData.mRoleEqSupportData.supportTypeAy[tEqPos] )
					{
						return true;
					}
				}
				
				return false;
			}
    #endregion

    #region 按鈕函式
    //關閉按鈕---
    private void BtnCloseClick()
    {
        // Goes back one level: from the combo list to the support view, from type-switch mode to
        // normal mode while dropping the draft, or otherwise back to the bag's equipment view
        // before closing this screen.
        if ( mComboListObj.activeSelf )
        {
            GameObjectUtil.SetGobjActive(mSupportObj, true);
            GameObjectUtil.SetGobjActive(mComboListObj, false);
            mLblUITitle.text = GFunction.GetCommStr(LN_UI003_TITLE_CARD_SUPPORT);
            UpdateTypeEffect();
        }
        else if (mBtnOkObj.activeSelf)
        {
            mLblUITitle.text = GFunction.GetCommStr(LN_UI003_TITLE_CARD_SUPPORT);
            RefreshTypeChange();
        }
        else
        {
            MonoSingleton<UI003_Bag>.Inst.OpenEq();
            Close();
        }
    }

    private void BtnMainClick()
    {
        // Shows the main UI, destroys the bag singleton if it exists, then closes this screen.
        MonoSingleton<UI001_Main>.Inst.Show(true);
        DestroyRelatedUI();
        Close();
    }

    private void DestroyRelatedUI()
    {
        if (MonoSingleton<UI003_Bag>.IsExist)
        {
            MonoSingleton<UI003_Bag>.DestroyInst();
        }
    }

    /// <summary>
    /// Hides the screen and then destroys this singleton instance.
    /// </summary>
    private void Close() {
		Show(false);
        MonoSingleton<UI003_CardSupport>.DestroyInst();
	}
    //關閉食物連說明頁
    private void BtnCloseSupportHintClick()
    {
        GameObjectUtil.SetGobjActive( mPanSupportHintObj, false );
    }

    //儲存裝備組合
    private void BtnOkClick()
    {
        // Sends a packet only when the draft differs from the saved types. The packet is the slot
        // byte followed by five type bytes in slot order. With no change, it just leaves
        // type-switch mode.
        if ( ChkTypeChange() )
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mNowSelRole);
            for (int i = 0; i < mTempSubType.Length; i++)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mTempSubType[i]);
            }
            MonoSingleton<Com_Socket>.Inst.SendMsg(MSG_KIND_EQ, MSG_EQ_ASSEMBLY);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer( MSG_KIND_EQ, MSG_EQ_ASSEMBLY );
        }
        else
        {
            RefreshTypeChange();
        }
    }

    private void BtnSupportHintClick()
    {
        GameObjectUtil.SetGobjActive(mPanSupportHintObj, true);
    }

    //取得combo資料
    private void BtnComboListClick()
    {
        // Only sends the request; the list view opens in ReceiveComboIDList, not here.
        MonoSingleton<Com_Socket>.Inst.SendMsg(MSG_KIND_EQ, MSG_EQ_COMBOLIST);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(MSG_KIND_EQ, MSG_EQ_COMBOLIST);
    }

    //換牌型
    private void BtnTypeSwitchClick()
    {
        // Showing the Ok button turns on type-switch mode, which UpdateSupportInfo then shows as
        // the preview columns.
        GameObjectUtil.SetGobjActive(mBtnOkObj, true);
        GameObjectUtil.SetGobjActive(mBtnComboListObj, false);
        GameObjectUtil.SetGobjActive(mBtnSupportHintObj, false);
        GameObjectUtil.SetGobjActive(mBtnTypeSwitchObj, false);

        GameObjectUtil.SetGobjActive(mGrpCardObj, false);
        GameObjectUtil.SetGobjActive(mSupportTypeObj, true);

        mLblUITitle.text = GFunction.GetCommStr(LN_UI003_TITLE_CARD_SUPPORT_TYPE_SWITCH);
        UpdateSupportInfo();
    }
    #endregion

    #region Object Button
    /// <summary>
    /// Parses N from btnEq_N. Clicking the slot already selected does nothing. The tool slots stay
    /// locked below their level, and the message shows the required level.
    /// </summary>
    private void BtnEqSelect( GameObject gObj )
    {
        string[] split = gObj.name.Split(new char[] { '_' });
        int datIdx;
        if (int.TryParse(split[1], out datIdx))
        {
            if (mNowSelRole == datIdx)
            {
                return;
            }
            if (datIdx == (int)ERole.TOOL1)
            {
                if (GData.mRoleData.LV < TOOL1_OPEN_LV)
                {
                    MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(MSG_UI003_9), TOOL1_OPEN_LV));
                    return;
                }
            }
            else if ( datIdx == ( int )ERole.TOOL2 )
            {
                if ( GData.mRoleData.LV < TOOL2_OPEN_LV )
                {
                    MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(MSG_UI003_9), TOOL2_OPEN_LV));
                    return;
                }
            }
            SelectEq(datIdx);
        }
    }

    /// <summary>
    /// Stores the card number, hides this screen without destroying it, and opens the bag filtered
    /// to support cards.
    /// </summary>
    private void BtnCardClick(GameObject gObj)
    {
        string[] split = gObj.name.Split(new char[] { '_' });
        int datIdx;
        if (int.TryParse(split[1], out datIdx))
        {
            mNowSelCard = datIdx;
            Show(false);
            MonoSingleton<UI003_Bag>.Inst.OpenBag( ( int )EGetCardCondition.SUPPORT_CARD, EUi.CardSupport );
        }
    }

    /// <summary>
    /// The parsed number is a row index and not a data index; SelCombo does the mapping.
    /// </summary>
    private void BtnComboItemClick( GameObject gObj )
    {
        string[] split = gObj.name.Split(new char[] { '_' });
        int datIdx;
        if (int.TryParse(split[1], out datIdx))
        {
            SelCombo(datIdx);
        }
    }

    /// <summary>
    /// Passes the 1-based type button number to ChangeType as the slot.
    /// </summary>
    private void BtnTypeClick( GameObject gObj )
    {
        string[] split = gObj.name.Split(new char[] { '_' });
        int datIdx;
        if (int.TryParse(split[1], out datIdx))
        {
            ChangeType( datIdx );
        }
    }
    #endregion

    #region 接收server封包
    /// <summary>
    /// Leaves type-switch mode. The Ok button is hidden before UpdateSupportInfo so that it takes
    /// the normal branch. UpdateSupportTypeBg rebuilds the draft from saved data, which drops
    /// unsaved edits.
    /// </summary>
    public void RefreshTypeChange()
    {
        GameObjectUtil.SetGobjActive(mBtnOkObj, false);
        GameObjectUtil.SetGobjActive(mBtnComboListObj, true);
        GameObjectUtil.SetGobjActive(mBtnSupportHintObj, true);
        GameObjectUtil.SetGobjActive(mBtnTypeSwitchObj, true);

        GameObjectUtil.SetGobjActive(mGrpCardObj, true);
        GameObjectUtil.SetGobjActive(mSupportTypeObj, false);

        mLblUITitle.text = GFunction.GetCommStr(LN_UI003_TITLE_CARD_SUPPORT);
        UpdateSupportTypeBg();
        UpdateSupportInfo();
        UpdateTypeEffect();
    }

    //接收combo資料
    public void ReceiveComboIDList(TByteArray aMsg)
    {
        // Reads a byte count and then that many ushort IDs. Every ID is read so the message cursor
        // stays in step, but IDs missing from mComboDataDic are skipped, so the list can be
        // shorter than the count.
        byte tIdxMax;
        ushort tCId;
        GData.mComboIDList.Clear();
        tIdxMax = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        for ( int i = 0 ; i < tIdxMax; ++i )
        {
            tCId = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            if ( GData.mComboDataDic.ContainsKey(tCId) )
            {
                GData.mComboIDList.Add(tCId);
            }
        }

        mLblUITitle.text = GFunction.GetCommStr(LN_UI003_TITLE_CARD_COMBO);
        ShowComboList();
    }

    /// <summary>
    /// Reruns SelectEq on the same slot, which reloads cards, types and stats and drops any draft.
    /// </summary>
    public void RefreshSupCardChange()
    {
        SelectEq( mNowSelRole );
    }
    #endregion

    /// <summary>
    /// True only when a nonzero cardID equals the main card of the current slot; 0 always gives
    /// false.
    /// </summary>
    public bool ChkHasSameEqCard( ushort cardID )
    {
        if ( cardID != 0 )
        {
            int tPos = GFunction.GetEqposFromRoleIdx( mNowSelRole );
            return ( GData.mRoleEqCardData.CardDataAy[ tPos ].cardId == cardID );
        }
        else
        {
            return false;
        }
    }

    #region property

    /// <summary>
    /// Maps the current slot and mNowSelCard to a support array index, then adds
    /// EEqPos.CARD_SUPPORT1 to it.
    /// </summary>
    public int NowEqPos
    {
        get
        {
            return GFunction.GetSupportCardEqPosFromIdx(mNowSelRole, mNowSelCard) + (int)EEqPos.CARD_SUPPORT1;
        }
    }

    /// <summary>
    /// True when the selected slot number equals ERole.WEAPON.
    /// </summary>
    public bool IsWeaponCard
    {
        get
        {
            return mNowSelRole == (int)ERole.WEAPON;
        }
    }

    #endregion
}
