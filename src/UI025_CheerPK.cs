/*
 * Runs the team PK screen. The fight and reset buttons check coin against GData.mPKActPriceAy. All
 * six button handlers that contact the server send a code under group 16 through Com_Socket and
 * start a wait in GWaitSvrMgr. The public methods take the server replies: they read TByteArray
 * fields in a fixed order into GData and the private counters, then redraw. SetForm is the shared
 * redraw for the main panel, so each reply handler stores its values in the fields before calling
 * it. The card setup panel P1 works in two steps: SetSettingCard(TByteArray) rebuilds
 * GData.mPKActSetCardData with each entry's kind equal to its position, and SetSettingCard() and
 * SetCardSetting then look entries up by kind.
 */
using UnityEngine;

public class UI025_CheerPK : UISingleton<UI025_CheerPK>
{
	/// <summary>
	/// Head textures for the three own-team slots (Button1..3) and the three rival heads
	/// (Head1..3), filled by SetForm.
	/// </summary>
	private UITexture[] mSMyTeamRole = new UITexture[3];
	private UITexture[] mSRivalTeamRole = new UITexture[3];
	/// <summary>
	/// Index 0 is the own team and index 1 the rival. These resolve to the same G0/L2 and G1/L2
	/// labels as mLOurPower and mLTheirPower, which are the ones SetForm writes.
	/// </summary>
	private UILabel[] mLTotalPower = new UILabel[2];
	/// <summary>
	/// Win count on the main panel (G0). mLWintimes below is a different label, in the battle
	/// result panel G3.
	/// </summary>
	private UILabel mLWinTimes;
	private UILabel mLNextScore;
	private UILabel mLTotalScore;
	private UILabel mLNowScore;
	private UILabel[] mLLeader = new UILabel[3];
	private UISprite[] mSLeader = new UISprite[3];
	private UILabel mLMoney;
	private UIButton[] mBRolebtn = new UIButton[3];
	private GameObject mGFightRes;
	/// <summary>
	/// Four card displays in the setup panel P1. Card objects 0..3 line up with setup kinds 0..3.
	/// </summary>
	private GameObject[] mGCardObj = new GameObject[4];
	private GameObject mGSetCard;

	private UILabel mLGetScore;
	private UILabel mLWintimes;
	private UILabel mLWinState;
	private UILabel mLWinLose;
	/// <summary>
	/// Consecutive wins as last reported. SetForm uses this value + 1 as the key for the next-score
	/// lookup.
	/// </summary>
	private byte   mWintimes;
	private uint   mTotalscore; 
	/// <summary>
	/// Score held and not yet cashed in. B_UseScore refuses to send while it is zero.
	/// </summary>
	private uint   mScore;
	
	private UILabel mLOurPower;
	private UILabel mLTheirPower;
	/// <summary>
	/// mOurPower is the sum of the three own roles' GetCardAtk. mTheirPower is the rival leader's
	/// attack alone.
	/// </summary>
	private uint  	mOurPower;
	private uint  	mTheirPower;
	/// <summary>
	/// Bonus value that SetForm shows with a "%" suffix.
	/// </summary>
	private ushort	mPlus;
	
	private UISprite[] mSWinUp = new UISprite[2];
	
	private UILabel mLFightNeedMoney;
	
	private UILabel mPlusLabel;
	
	/// <summary>
	/// Sends (16, 30) and waits on the same pair. The screen itself is not hidden here.
	/// </summary>
	void B_Back()
	{
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 30);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 30);
	}
	/// <summary>
	/// Closes UI023_BossExplore if it exists, hides this screen, shows the main screen and destroys
	/// this instance. The instance is destroyed last.
	/// </summary>
	void B_Main()
	{
		if(MonoSingleton<UI023_BossExplore>.IsExist)
		{
			MonoSingleton<UI023_BossExplore>.Inst.Show(false);
			MonoSingleton<UI023_BossExplore>.DestroyInst();
		}
		Show(false);
		MonoSingleton<UI001_Main>.Inst.Show(true);
		MonoSingleton<UI025_CheerPK>.DestroyInst();
	}
	void B_CloseScore()
	{
		GameObjectUtil.SetGobjActive(mGFightRes, false);
	}
	/// <summary>
	/// Runs as the confirm callback of B_Reset. Coin equal to the price passes; only less coin
	/// shows message 31 and skips the request.
	/// </summary>
	void DoReset()
	{
		if(GData.mRoleData.Coin < GData.mPKActPriceAy[1])
		{
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(31));
			return;
		}
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 34);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 34);
	}
	void B_Reset()
	{
		// The prompt text is formatted with the reset price GData.mPKActPriceAy[1], and DoReset
		// does the coin check.
		MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(20153), GData.mPKActPriceAy[1]), DoReset);
	}
	void B_Fight()
	{
		if(GData.mRoleData.Coin < GData.mPKActPriceAy[0])
		{
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(31));
			return;
		}
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 33);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(7, 1);
	}
	void UseUrScore()
	{
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 35);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 35);
	}
	void B_UseScore()
	{
		// With no score held, a one-button notice is shown instead of the confirm box, so
		// UseUrScore never sends (16, 35) with a zero score.
		if(mScore == 0)
		{
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(20164));
			return;
		}
		MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr(20165), UseUrScore);
	}
	void B_SetCard()
	{
		MonoSingleton<Com_Socket>.Inst.SendMsg(16, 37);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 37);
	}
	void B_RoleInfo(GameObject obj)
	{
		string name = obj.name;
		int idx = 0;
		switch(name)
		{
		case "Button1":
			idx = 0;
			break;
		case "Button2":
			idx = 1;
			break;
		case "Button3":
			idx = 2;
			break;
		}
		MonoSingleton<UI017_SocialInfo>.Inst.OpenInfoCard(GData.mMyTeamData[idx].PlayerID, EUi.PKAct);
	}
	protected override void OnLoadComplete()
	{
		// The widget lookups use fixed hierarchy paths under UI025_CheerPK. G3 is the battle
		// result panel and P1 the card setup panel, and both are hidden at the end of this method.
		ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Bottom;
		mGFightRes = GameObject.Find("UI025_CheerPK/G3");
		mGSetCard = GameObject.Find("UI025_CheerPK/P1");
		mLWinTimes		= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G0/L5");
		mLTotalPower[0]	= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G0/L2");
		mLTotalPower[1] = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G1/L2");
		mLNextScore    	= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G0/L4");
		mLTotalScore   	= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G2/L0num");
		mLNowScore     	= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G2/L1num");
		mLMoney			= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/L1");
		mLLeader[0]     = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G0/Button1/L0");
		mLLeader[1]     = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G0/Button2/L0");
		mLLeader[2]     = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G0/Button3/L0");
		mBRolebtn[0]   = ComponentUtil.GetComponent<UIButton>("UI025_CheerPK/G0/Button1");
		mBRolebtn[1]   = ComponentUtil.GetComponent<UIButton>("UI025_CheerPK/G0/Button2");
		mBRolebtn[2]   = ComponentUtil.GetComponent<UIButton>("UI025_CheerPK/G0/Button3");
		mSLeader[0]   = ComponentUtil.GetComponent<UISprite>("UI025_CheerPK/G0/Button1/S0");
		mSLeader[1]   = ComponentUtil.GetComponent<UISprite>("UI025_CheerPK/G0/Button2/S0");
		mSLeader[2]   = ComponentUtil.GetComponent<UISprite>("UI025_CheerPK/G0/Button3/S0");
		mSMyTeamRole[0]	= ComponentUtil.GetComponent<UITexture>("UI025_CheerPK/G0/Button1/imgPlayer1");
		mSMyTeamRole[1]	= ComponentUtil.GetComponent<UITexture>("UI025_CheerPK/G0/Button2/imgPlayer1");
		mSMyTeamRole[2]	= ComponentUtil.GetComponent<UITexture>("UI025_CheerPK/G0/Button3/imgPlayer1");
		mSRivalTeamRole[0]	= ComponentUtil.GetComponent<UITexture>("UI025_CheerPK/G1/Head1/imgPlayer1");
		mSRivalTeamRole[1]	= ComponentUtil.GetComponent<UITexture>("UI025_CheerPK/G1/Head2/imgPlayer1");
		mSRivalTeamRole[2]	= ComponentUtil.GetComponent<UITexture>("UI025_CheerPK/G1/Head3/imgPlayer1");
		mGCardObj[0]	= GameObject.Find("UI025_CheerPK/P1/Card1/UI_Card");
		mGCardObj[1]	= GameObject.Find("UI025_CheerPK/P1/Card2/UI_Card");
		mGCardObj[2]	= GameObject.Find("UI025_CheerPK/P1/Card3/UI_Card");
		mGCardObj[3]	= GameObject.Find("UI025_CheerPK/P1/Card4/UI_Card");
		
		mLGetScore		= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G3/G0/L0num");
		mLWintimes      = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G3/G0/L2num");
		mLWinState      = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G3/G0/L4");
		mLWinLose       = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G3/L0");
		mLOurPower		= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G0/L2");
		mLTheirPower	= ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G1/L2");
		mLFightNeedMoney = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/btn/B1/L1");
		mSWinUp[0]		= ComponentUtil.GetComponent<UISprite>("UI025_CheerPK/G3/G0/S1");
		mSWinUp[1]		= ComponentUtil.GetComponent<UISprite>("UI025_CheerPK/G3/G0/S2");
		mPlusLabel      = ComponentUtil.GetComponent<UILabel>("UI025_CheerPK/G2/L2num");
		
		AddBtnEvent("UI025_CheerPK/btn/B2", "B_Reset");
		AddBtnEvent("UI025_CheerPK/G2/btnFinish", "B_UseScore");
		AddBtnEvent("UI025_CheerPK/G3/B0", "B_CloseScore");
		AddBtnEvent("UI025_CheerPK/btnClose", "B_Back");
		AddBtnEvent("UI025_CheerPK/btnMain", "B_Main");
		AddBtnEvent("UI025_CheerPK/btn/B1", "B_Fight");
		AddBtnEvent("UI025_CheerPK/G0/Button1", "B_RoleInfo");
		AddBtnEvent("UI025_CheerPK/G0/Button2", "B_RoleInfo");
		AddBtnEvent("UI025_CheerPK/G0/Button3", "B_RoleInfo");
		AddBtnEvent("UI025_CheerPK/btn/B3", "B_SetCard");
		AddBtnEvent("UI025_CheerPK/P1/btnClose", "CloseSetCard");
		AddBtnEvent("UI025_CheerPK/P1/Card1", "SetCardSetting");
		AddBtnEvent("UI025_CheerPK/P1/Card2", "SetCardSetting");
		AddBtnEvent("UI025_CheerPK/P1/Card3", "SetCardSetting");
		AddBtnEvent("UI025_CheerPK/P1/Card4", "SetCardSetting");
		GameObjectUtil.SetGobjActive(mGFightRes, false);
		GameObjectUtil.SetGobjActive(mGSetCard, false);
	}
	
	protected override void OnShow(bool isShow)
	{
		if(isShow)
		{
			SetForm();
			// The newbie guide runs on every show until its mission is marked clear.
			if(!GMissionMgr.ChkMissionClear(ENewbieGuide.CheerPK))
			{
				MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.CheerPK);
			}
		}
	}
	
	void SetForm()
	{
		// Writes the whole main panel from GData and the cached fields. Leader and head textures
		// come first, then the counters.
		TCardData tCardData = new TCardData(true);
		for(int i = 0; i < 3; i++)
		{
			// mSelfInPKActTeamIdx is 1-based: a value of 2 shows only Button2's leader label, and
			// 0 shows none.
			GameObjectUtil.SetGobjActive(mLLeader[i].gameObject, i == GData.mSelfInPKActTeamIdx - 1);
			
			tCardData = GCardSys.GetCardData(GData.mMyTeamData[i].CardId);
			// For a card of kind 2, the head comes from HeadID/HeadLv. For any other kind it comes
			// from CardId/Rank.
			if(tCardData.cardKind == 2)
			{
				GCardSys.SetHeadTex(mSMyTeamRole[i], GData.mMyTeamData[i].HeadID, (byte)GData.mMyTeamData[i].HeadLv);
			}
			else
			{
				GCardSys.SetHeadTex(mSMyTeamRole[i], GData.mMyTeamData[i].CardId, GData.mMyTeamData[i].Rank);
			}
		}
		// The rival's two team mates take the first two heads, the rival the third.
		for(int i = 0; i < 2; i++)
		{
			GCardSys.SetHeadTex(mSRivalTeamRole[i], GData.mRivalTeamHeadID[i], (byte)GData.mRivalTeamLv[i]);
		}
		tCardData = GCardSys.GetCardData(GData.mRivalTeamData.CardId);
		if(tCardData.cardKind == 2)
		{
			GCardSys.SetHeadTex(mSRivalTeamRole[2], GData.mRivalTeamData.HeadID, (byte)GData.mRivalTeamData.HeadLv);
		}
		else
		{
			GCardSys.SetHeadTex(mSRivalTeamRole[2], GData.mRivalTeamData.CardId, GData.mRivalTeamData.Rank);
		}
		mLWinTimes.text 		= mWintimes.ToString();
		mLTotalScore.text	 	= mTotalscore.ToString();
		// The "#,0" format groups thousands, so 1234567 shows as "1,234,567".
		mLMoney.text			= GData.mRoleData.Coin.ToString("#,0");
		mLNowScore.text 		= mScore.ToString();
		mLOurPower.text			= mOurPower.ToString();
		mLTheirPower.text		= mTheirPower.ToString();
		// The key is the next win count. With 2 wins it reads entry 3. A missing key shows "0",
		// and at 255 wins the byte cast wraps the key to 0.
		if (GData.mPKActScoreDicAy.ContainsKey((byte)(mWintimes + 1)))
        {
            mLNextScore.text = GData.mPKActScoreDicAy[(byte)(mWintimes + 1)].ToString();
        }
        else
        {
            mLNextScore.text = "0";
        }
		mLFightNeedMoney.text	= GData.mPKActPriceAy[0].ToString();
		mPlusLabel.text			= mPlus.ToString() + "%";
	}
	void SetCardSetting(object obj)
	{
		string name = ((GameObject)obj).name;
		byte kind = 0;
		switch(name)
		{
		case "Card2": kind = 1; break;
		case "Card3": kind = 2; break;
		case "Card4": kind = 3; break;
		}
		// The selected-card fields are cleared first, so with no entry of the slot's kind the bag
		// opens with nothing selected.
		GData.mPKActEqCardBagIdx = 0;
        GData.mPKActEqCardIdx = 0;
        GData.mPKActEqCardCardID = 0;
		// kind is already set from the tapped slot, so the loop preselects that slot's entry.
		for(int i = 0; i < GData.mPKActSetCardData.Length; i++)
		{
			// If more than one entry has the kind, the last one wins. Both branches copy bagidx,
			// idx and cardid.
			if(GData.mPKActSetCardData[i].kind == kind)
			{
				if(GData.mPKActSetCardData[i].bagidx == 0)
				{
					GData.mPKActEqCardBagIdx = 0;
					GData.mPKActEqCardIdx = GData.mPKActSetCardData[i].idx;
            		GData.mPKActEqCardCardID = GData.mPKActSetCardData[i].cardid;
				}
				else
				{
					GData.mPKActEqCardBagIdx = GData.mPKActSetCardData[i].bagidx;
					GData.mPKActEqCardIdx = GData.mPKActSetCardData[i].idx;
            		GData.mPKActEqCardCardID = GData.mPKActSetCardData[i].cardid;
				}
			}
		}
		switch(name)
		{
		case "Card1":
			kind = 0;
			MonoSingleton<UI003_Bag>.Inst.OpenBag(13, EUi.PKAct);
			break;
		case "Card2":
			kind = 1;
			MonoSingleton<UI003_Bag>.Inst.OpenBag(14, EUi.PKAct);
			break;
		case "Card3":
			kind = 2;
			MonoSingleton<UI003_Bag>.Inst.OpenBag(15, EUi.PKAct);
			break;
		case "Card4":
			kind = 3;
			MonoSingleton<UI003_Bag>.Inst.OpenBag(16, EUi.PKAct);
			break;
		// Names other than Card1..4 return here, so the screen stays shown and no bag opens.
		default:
			return;
		}
        Show(false);
	}
	void CloseSetCard()
	{
		GameObjectUtil.SetGobjActive(mGSetCard, false);
	}
	public void SetData(TByteArray aMsg)
	{
		mOurPower 	= 0;
		mTheirPower = 0;
		for(int i = 0; i < 3; i++)
		{
			GData.mMyTeamData[i] = MonoSingleton<Com_Socket>.Inst.Get<TPKActRoleData>(GData.mMyTeamData[i],ref aMsg);
			mOurPower += GCardSys.GetCardAtk(GData.mMyTeamData[i].CardId, GData.mMyTeamData[i].Lv, GData.mMyTeamData[i].Rank);
		}
		GData.mRivalTeamData   = MonoSingleton<Com_Socket>.Inst.Get<TPKActRoleData>(GData.mRivalTeamData,ref aMsg);
		mTheirPower = GCardSys.GetCardAtk(GData.mRivalTeamData.CardId, GData.mRivalTeamData.Lv, GData.mRivalTeamData.Rank);
		for(int i = 0; i < 2; i++)
		{
			GData.mRivalTeamHeadID[i] = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
			GData.mRivalTeamLv[i] = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
		}
		mWintimes 	= MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
		mTotalscore	= MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
		mScore		= MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
		
		GData.mSelfInPKActTeamIdx = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
		
		mPlus		= MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
		
		// A visible screen is redrawn directly. A hidden one goes through Show(true), where
		// OnShow(true) above calls SetForm.
		if(!Visible)
		{
			Show(true);
		}
		else
		{
			SetForm();
		}
	}
	
	public void SetSettingCard()
	{
		//设置阵容卡牌
		for(int i = 0; i < GData.mPKActSetCardData.Length; i++)
		{
			switch(GData.mPKActSetCardData[i].kind)
			{
			case 0:
				byte cardrank = 1;
				ushort cardranklv = 1;
				// bagidx 0 means an equipped card. For example, idx 3 reads CardDataAy[2] and idx
				// 21 reads supportCardAy[1]. Otherwise bagidx 2 with idx 5 reads
				// RoleBagAy[1].CardDataAy[4].
				if(GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].bagidx == 0)
				{
					if(GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].idx < 20)
					{
						cardrank = GData.mRoleEqCardData.CardDataAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].idx - 1].rank;
						cardranklv = GData.mRoleEqCardData.CardDataAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].idx - 1].ranklv;
					}
					else
					{
						cardrank = GData.mRoleEqSupportData.supportCardAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].idx - 20].rank;
						cardranklv = GData.mRoleEqSupportData.supportCardAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].idx - 20].ranklv;
					}
				}
				else
				{
					cardrank = GData.mRoleBagData.RoleBagAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].bagidx - 1].CardDataAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].idx - 1].rank;
					cardranklv = GData.mRoleBagData.RoleBagAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].bagidx - 1].CardDataAy[GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].idx - 1].ranklv;
				}
				// Slot 0 is always shown, with rank and rank level. Slots 1..3 below are shown
				// only when cardid > 0.
				GameObjectUtil.SetGobjActive(mGCardObj[i],true);
				GCardSys.SetCard(mGCardObj[0],GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].cardid,cardranklv,false,cardrank);
				break;
			case 1:
				if(GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].cardid > 0)
				{
					GCardSys.SetCard(mGCardObj[1],GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].cardid);
					GameObjectUtil.SetGobjActive(mGCardObj[i],true);
				}
				else
				{
					GameObjectUtil.SetGobjActive(mGCardObj[i],false);
				}
				break;
			case 2:
				if(GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].cardid > 0)
				{
					GCardSys.SetCard(mGCardObj[2],GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].cardid);
					GameObjectUtil.SetGobjActive(mGCardObj[i],true);
				}
				else
				{
					GameObjectUtil.SetGobjActive(mGCardObj[i],false);
				}
				break;
			case 3:
				if(GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].cardid > 0)
				{
					GCardSys.SetCard(mGCardObj[3],GData.mPKActSetCardData[GData.mPKActSetCardData[i].kind].cardid);
					GameObjectUtil.SetGobjActive(mGCardObj[i],true);
				}
				else
				{
					GameObjectUtil.SetGobjActive(mGCardObj[i],false);
				}
				break;
			}
			// This runs inside the loop, so the panel opens once there is at least one entry.
			GameObjectUtil.SetGobjActive(mGSetCard, true);
		}
	}
	
	public void SetSettingCard(TByteArray aMsg)
	{
		byte num = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
		// With no lineup data, a notice is shown, the main screen is opened and this instance is
		// destroyed.
		if(num == 0)  //没有拥有阵容信息
		{
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10042));
			MonoSingleton<UI001_Main>.Inst.Show(true);
			MonoSingleton<UI025_CheerPK>.DestroyInst();
			return;
		}
		// Each record lands at the index of its own kind, so kinds must be 0..3, and a repeated
		// kind keeps the later record.
		GData.mPKActSetCardData = new TPKSetCardData[4];
		TPKSetCardData tSetCard = new TPKSetCardData(true);
		for(int i = 0; i < num; i++)
		{
			tSetCard = MonoSingleton<Com_Socket>.Inst.Get<TPKSetCardData>(tSetCard,ref aMsg);
			GData.mPKActSetCardData[tSetCard.kind] = tSetCard;
		}
		//设置阵容卡牌
		for(byte i = 0; i < 4; i++)
		{
			GameObjectUtil.SetGobjActive(mGCardObj[i],false);
			GData.mPKActSetCardData[i].kind = i;
		}
		SetSettingCard();
	}
	
	public void SetSettingOneCard(TByteArray aMsg)
	{
		byte tpye = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
		if(tpye == 0)  //设置失败
		{
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(20171));
		}
		else
		{
			TPKSetCardData tSetCard = new TPKSetCardData(true);
			tSetCard = MonoSingleton<Com_Socket>.Inst.Get<TPKSetCardData>(tSetCard,ref aMsg);
			byte index = tSetCard.kind;
			// The reply replaces the entry whose kind matches. If none matches, the array is
			// unchanged but still redrawn.
			for(int i = 0; i < GData.mPKActSetCardData.Length; i++)
			{
				if(GData.mPKActSetCardData[i].kind == index)
				{
					GData.mPKActSetCardData[i] = tSetCard;
				}
			}
			//设置阵容卡牌
			SetSettingCard();
		}
	}
	
	public void RefreshForm(TByteArray aMsg)
	{
		// idx is a 1-based slot, so idx 2 updates mMyTeamData[1]. Own power is then summed again
		// over all members, while rival power is kept.
		byte idx = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg); //更新卡牌的孔位
		
		GData.mMyTeamData[idx - 1] = MonoSingleton<Com_Socket>.Inst.Get<TPKActRoleData>(GData.mMyTeamData[idx - 1], ref aMsg);
		mOurPower = 0;
		for(int i = 0; i < GData.mMyTeamData.Length; i++)
		{
			mOurPower += GCardSys.GetCardAtk(GData.mMyTeamData[i].CardId, GData.mMyTeamData[i].Lv, GData.mMyTeamData[i].Rank);
		}
		SetForm();
	}
	//战斗结果
	public void ShowBattleMsg(byte res, uint score, byte wintimes, byte state)
	{
		GameObjectUtil.SetGobjActive(mGFightRes, true);
		// res 1 is a win: state 3, 2 or 1 picks the win text, and any other state leaves the
		// previous label text. The two up sprites show only on a win.
		if(res == 1)
		{
			mLWinLose.text	  = GFunction.GetCommStr(20100);
			switch(state)
			{
			case 3:
				mLWinState.text   = GFunction.GetCommStr(20166);
				break;
			case 2:
				mLWinState.text   = GFunction.GetCommStr(20167);
				break;
			case 1:
				mLWinState.text   = GFunction.GetCommStr(20168);
				break;
			}
			GameObjectUtil.SetGobjActive(mSWinUp[0].gameObject, true);
			GameObjectUtil.SetGobjActive(mSWinUp[1].gameObject, true);
		}
		else
		{
			mLWinLose.text	  = GFunction.GetCommStr(20101);
			mLWinState.text   = GFunction.GetCommStr(20169);
			GameObjectUtil.SetGobjActive(mSWinUp[0].gameObject, false);
			GameObjectUtil.SetGobjActive(mSWinUp[1].gameObject, false);
		}
		// The reported score and wins replace the cached values, so SetForm's main panel and
		// next-score lookup follow the battle result. The total score is untouched.
		mScore		  = score;
		mWintimes	  = wintimes;
		mLGetScore.text	  = score.ToString();
		mLWintimes.text	  = wintimes.ToString();
		SetForm();
	}
	public void UpdateScore(uint score, uint totalscore)
	{
		mScore			= score;
		mTotalscore		= totalscore;
		mWintimes		= 0;
		mLTotalScore.text	= mTotalscore.ToString();
		mLNowScore.text		= mScore.ToString();
		mLWinTimes.text		= "0";
		GFunction.ShowMessageBox(20154);
		SetForm();
	}
	//重擂
	public void ReSetRival(TByteArray aMsg)
	{
		mOurPower 	= 0;
		mTheirPower = 0;
		for(int i = 0; i < 3; i++)
		{
			GData.mMyTeamData[i] = MonoSingleton<Com_Socket>.Inst.Get<TPKActRoleData>(GData.mMyTeamData[i],ref aMsg);
			mOurPower += GCardSys.GetCardAtk(GData.mMyTeamData[i].CardId, GData.mMyTeamData[i].Lv, GData.mMyTeamData[i].Rank);
		}
		GData.mRivalTeamData   = MonoSingleton<Com_Socket>.Inst.Get<TPKActRoleData>(GData.mRivalTeamData,ref aMsg);
		mTheirPower = GCardSys.GetCardAtk(GData.mRivalTeamData.CardId, GData.mRivalTeamData.Lv, GData.mRivalTeamData.Rank);
		SetForm();
	}
}
