/*
 * Shows another player's info card. OpenInfoCard sends request 15/1 and starts a server wait. The
 * reply reaches ReceiveInfoCard, which reads a fixed sequence of fields into the mPl fields, shows
 * the card and calls DoOpenUi on the stored return screen. ShowData copies those fields into
 * labels and then calls UpdateUIShow, which picks one button group by simple mode, guild-member
 * origin, self, friend or stranger. Button handlers push values and send socket messages. The
 * delete and kick handlers set flags so that a later RefreshUIShow for the same player closes the
 * card instead of redrawing it.
 */
using UnityEngine;

/// <summary>
/// Every widget field is looked up in OnLoadComplete by a path under ResName, so renaming or moving
/// a child in the prefab breaks that lookup.
/// </summary>
public class UI017_SocialInfo : UISingleton<UI017_SocialInfo>
{
	/* ================ 物体属性 ================ */

	private GameObject mGrpCommentEditor;
	private GameObject mGrpFuncBtnSelf;
	private GameObject mGrpFuncBtnFriend;
	private GameObject mGrpFuncBtnOther;
	private GameObject mGrpStudentNo;
	private GameObject mGrpFuncBtnGuild;
	private GameObject mBtnSetLeaderObj;
	private GameObject mBtnSetSubLeaderObj;
	private GameObject mBtnKickOffObj;
	private GameObject mLblOtherObj;
	private GameObject mBtnLObj;
	private GameObject mBtnRObj;
	private UICenterOnChild mCenter;
	private UIButton mBtnSayHello;
	private EffectPos mEffEnergy;
	
	private UILabel mLblName;
	private UITexture mImgPlPic;
	private UILabel mLblLevel;
	private UILabel mLblMaxFriendsNum;
	private UILabel mLblNowFriendsNum;
	private UILabel mLblStudentNo;
	private UILabel mLblCardCollectMaxNum;
	private UILabel mLblCardCollectNum;
	private UILabel mLblCgCollectMaxNum;
	private UILabel mLblCgCollectNum;
	private UILabel mLblComment;
	private UILabel mLblLoseNum;
	private UILabel mLblStPowerDes;
	private UILabel mLblWinNum;
	private UILabel mLblGuildName;
	private UILabel mLblGuildRank;
	private UIInput mEdtComment;
	private UILabel mLblPkRankNick;
	private UISprite mImgPkRankNick;



	/* ================ 数据源 ================ */

	private uint mPlId = 0;
	/// <summary>
	/// These mPl fields hold the last card read by GetInfoCardData; ShowData renders them, and the
	/// click handlers send mPlId to the server.
	/// </summary>
	private ushort mPlPicId = 0;
	private ushort mPlPicLv = 0;
	private ushort mPlLevel = 0;
	private string mPlName = null;
	private byte mPlFriendNum = 0;
	private ushort mPlWinNum = 0;
	private ushort mPlLoseNum = 0;
	private uint mPlStPowerScore = 0;
	private ushort mPlCardCollectNum = 0;
	private byte mPlCgCollectNum = 0;
	private string mPlComment = null;
	private uint mPlGuildID = 0;
	private byte mPlGuildRank = 0;
	private byte mPlPkRankNickID = 0;

	/// <summary>
	/// Set only from the first extra argument of OpenInfoCard and cast to byte when sent in guild
	/// messages, so values above 255 lose their high bits.
	/// </summary>
	private int mPraVal = 0; //团的位置 排名 存储玩家所在索引啥的。

	/// <summary>
	/// Set by OpenInfoCard and reset to None by BtnClose and BtnMain; UpdateUIShow also checks it
	/// for EUi.GuildMember to choose the guild button layout.
	/// </summary>
	private EUi mUiToReturn = EUi.None;
	/// <summary>
	/// Both flags are set when a delete-friend or kick request is sent and cleared in OnShow;
	/// RefreshUIShow reads them to decide between closing and redrawing.
	/// </summary>
	private bool mIsDelFriend = false;
	private bool mIsDelMember = false;

	/// <summary>
	/// When true, UpdateUIShow hides every function group and the student number whatever the other
	/// conditions are; this class never resets it.
	/// </summary>
	public bool mIsSimpleShow;



	/* ================ 流程函数 ================ */
	
	// 加载完成（做UI初始化）
	protected override void OnLoadComplete()
	{
		// resPath is reassigned before each subtree, so each block of lookups below is relative to
		// the path set just above it.
		string resPath = ResName;

		// 查找物体
		mGrpCommentEditor = GameObject.Find(resPath + "/grpCommentEditor");
		mGrpFuncBtnSelf = GameObject.Find(resPath + "/grpFuncBtnSelf");
		mGrpFuncBtnFriend = GameObject.Find(resPath + "/grpFuncBtnFriend");
		mGrpFuncBtnOther = GameObject.Find(resPath + "/grpFuncBtnOther");
		mGrpStudentNo = GameObject.Find(resPath + "/grpBasicInfo/grpStudentNo");
		mLblOtherObj = GameObject.Find(resPath + "/grpBasicInfo/lblOther");
		mGrpFuncBtnGuild = GameObject.Find(resPath + "/grpFuncBtnGuild");
		mLblName = ComponentUtil.GetComponent<UILabel>(resPath + "/lblName");
		mImgPlPic = ComponentUtil.GetComponent<UITexture>(resPath + "/imgPlPic");
		mImgPkRankNick = ComponentUtil.GetComponent<UISprite>(resPath + "/imgPkRankNick");

		resPath = ResName + "/grpBasicInfo";

		mLblLevel = ComponentUtil.GetComponent<UILabel>(resPath + "/lblLevel");
		mLblMaxFriendsNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblMaxFriendsNum");
		mLblNowFriendsNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblNowFriendsNum");
		mLblStudentNo = ComponentUtil.GetComponent<UILabel>(resPath + "/grpStudentNo/lblStudentNo");

		// The maximum friend count is fixed at 30, the same limit BtnAddFriendClick checks against
		// GData.FriendsNum.
		mLblMaxFriendsNum.text = 30.ToString();

		resPath = ResName + "/grpInfo/panInfo/grpInfo1";

		mLblLoseNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblLoseNum");
		mLblWinNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblWinNum");
		mLblStPowerDes = ComponentUtil.GetComponent<UILabel>(resPath + "/lblStPowerDes");
		mLblCardCollectMaxNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblCardCollectMaxNum");
		// The card total is the number of entries in GData.mCollectDataDic, written once at load
		// and never refreshed.
		mLblCardCollectMaxNum.text = GData.mCollectDataDic.Count.ToString();
		mLblCardCollectNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblCardCollectNum");		
		mLblCgCollectMaxNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblCgCollectMaxNum");
		mLblCgCollectMaxNum.text = GFunction.GetCgTotalNum().ToString();
		mLblCgCollectNum = ComponentUtil.GetComponent<UILabel>(resPath + "/lblCgCollectNum");

		resPath = ResName + "/grpInfo/panInfo/grpInfo2";

		mLblGuildName = ComponentUtil.GetComponent<UILabel>(resPath + "/lblGuildName");
		mLblGuildRank = ComponentUtil.GetComponent<UILabel>(resPath + "/lblPlGuildRank");

		resPath = ResName + "/grpInfo";

		mLblPkRankNick = ComponentUtil.GetComponent<UILabel>(resPath + "/lblPkRankNick");
		mBtnLObj = GameObject.Find(resPath + "/btnL");
		// The left arrow starts hidden; CenterOnFinished swaps the arrows after the info pages are
		// dragged.
		GameObjectUtil.SetGobjActive(mBtnLObj, false);
		mBtnRObj = GameObject.Find(resPath + "/btnR");
		mLblComment = ComponentUtil.GetComponent<UILabel>(resPath + "/grpComment/lblComment");
		mCenter = ComponentUtil.GetComponent<UICenterOnChild>(resPath + "/panInfo");
		mCenter.onFinished = CenterOnFinished;

		// 注册事件
		AddBtnEvent(ResName + "/btnClose", "BtnClose");
		AddBtnEvent(ResName + "/btnMain", "BtnMain");

		resPath = ResName + "/grpFuncBtnSelf";
		AddBtnEvent(resPath + "/btnEdtComment", "BtnEdtCommentClick");
		AddBtnEvent(resPath + "/btnSetHeadPic", "BtnSetHeadPicClick");
		AddBtnEvent(resPath + "/btnResetHeadPic", "BtnResetPicHeadCllick");
		
		resPath = ResName + "/grpFuncBtnFriend";
		AddBtnEvent(resPath + "/btnDelFriend", "BtnDelFriendClick");
		AddBtnEvent(resPath + "/btnMail", "BtnMailClick");
		AddBtnEvent(resPath + "/btnSayHello", "BtnSayHelloClick");
		// Kept so UpdateUIShow can enable or disable say-hello and BtnSayHelloClick can play the
		// energy reward on its effect.
		mBtnSayHello = ComponentUtil.GetComponent<UIButton>(resPath + "/btnSayHello");
		mEffEnergy = ComponentUtil.GetComponent<EffectPos>(resPath + "/btnSayHello/EffectPos");
		
		resPath = ResName + "/grpFuncBtnOther";
		AddBtnEvent(resPath + "/btnAddFriend", "BtnAddFriendClick");

		resPath = ResName + "/grpCommentEditor";
		mEdtComment = ComponentUtil.GetComponent<UIInput>(resPath + "/edtInput");
		AddBtnEvent(resPath + "/btnExitEdit", "BtnExitEditClick");
		AddBtnEvent(resPath + "/btnSaveComment", "BtnSaveCommentClick");

		resPath = ResName + "/grpFuncBtnGuild";
		mBtnSetLeaderObj = GameObject.Find(resPath + "/btnSetLeader");
		mBtnSetSubLeaderObj = GameObject.Find(resPath + "/btnSetSubLeader");
		mBtnKickOffObj = GameObject.Find(resPath + "/btnKickOff");
		// The guild buttons are kept as objects so UpdateUIShow can show each one on its own,
		// depending on the viewer's guild rank.
		AddBtnEvent(mBtnSetLeaderObj, "BtnSetLeaderClick");
		AddBtnEvent(mBtnSetSubLeaderObj, "BtnSetSubLeaderClick");
		AddBtnEvent(mBtnKickOffObj, "BtnKickOffClick");
		// The guild group's mail button uses the same handler as the friend group's, sending mail
		// to mPlId.
		AddBtnEvent(resPath + "/btnMail", "BtnMailClick");
	}

	// 显示或隐藏
	protected override void OnShow(bool isShow)
	{
		// Resetting both flags and hiding the editor means a reopened card never carries over a
		// pending delete or an open comment editor.
		if (isShow == true)
		{
			mIsDelFriend = false;
			mIsDelMember = false;
			GameObjectUtil.SetGobjActive(mGrpCommentEditor, false);

			ShowData();
		}
	}
	
	
	
	/* ================ 其他接口函数 ================ */

	// 打开个人信息界面
	public void OpenInfoCard(uint plId, EUi uiType, params int[] praValAy)
	{
		// A zero id sends nothing and leaves mUiToReturn and mPraVal unchanged.
		if (plId != 0)
		{
			// The id is pushed before SendMsg, and the wait is started with the same 15/1 pair so
			// the reply in ReceiveInfoCard can end it.
			MonoSingleton<Com_Socket>.Inst.Push<uint>(plId);
			MonoSingleton<Com_Socket>.Inst.SendMsg(15, 1);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(15, 1);
		
			mUiToReturn = uiType;

			// With no extra argument mPraVal keeps its old value; for example, OpenInfoCard(id,
			// EUi.GuildMember, 3) sets it to 3.
			if( praValAy.Length > 0 )
			{
				mPraVal = praValAy[0];
			}
		}
	}

	public void ReceiveInfoCard(TByteArray aMsg)
	{
		// All parsing happens in GetInfoCardData.
		GetInfoCardData(aMsg);
	}

	// 删除或添加好友后更新界面
	public void RefreshUIShow(uint plId)
	{
		// Closes only when the refresh names the displayed player and a delete or kick was sent
		// from this card; otherwise only the buttons are rebuilt, with no new data read.
		if (plId == mPlId && (mIsDelFriend || mIsDelMember))
		{
			BtnClose();
		}
		else
		{
			UpdateUIShow();
		}
	}
	
	public void SetGuildName(uint guildID)
	{
		// Redraws only when the guild matches the displayed player's guild, since ShowData reads
		// the guild name from the cache by mPlGuildID.
		if(guildID == mPlGuildID)
		{
			ShowData();
		}
	}
	
	public void SetGuildRank(uint plId, byte guildRank)
	{
		if(plId == mPlId)
		{
			// The new rank is stored before ShowData so the rank label and the kick button
			// visibility use it.
			mPlGuildRank = guildRank;
			ShowData();
		}
	}
	
	public void SetPlPic(ushort plPicId, ushort plPicLv)
	{
		// Updates only the picture fields and the texture; the level is narrowed to byte, as in
		// ShowData.
		mPlPicId = plPicId;
		mPlPicLv = plPicLv;
		GCardSys.SetTexture(mImgPlPic, mPlPicId, (byte)mPlPicLv, true);
	}
	
	public bool IsSelf
	{
		get
		{
			// True when the displayed player is the logged-in role.
			return (mPlId == GData.mRolePlId);
		}
	}
	/* ================ 私有函数 ================ */

	// 获取玩家数据
	private void GetInfoCardData(TByteArray aMsg)
	{
		// Each Get advances aMsg, so the reads must follow the server's field order exactly; the
		// result byte and player id come first.
		byte result = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
		mPlId = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);

		if (result == 0)
		{
			// On failure a message box is shown and only mPlId is overwritten; the other fields
			// keep the previous player's values and the card is not shown.
			GFunction.ShowMessageBox(30117);
		}
		else
		{
			mPlPicId = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
			mPlPicLv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);	
			mPlLevel = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg); // 等级
			// The name is two consecutive strings joined together, read left then right as C#
			// evaluates operands in that order.
			mPlName = MonoSingleton<Com_Socket>.Inst.Get<string>(ref aMsg) + MonoSingleton<Com_Socket>.Inst.Get<string>(ref aMsg); // 昵称
			mPlFriendNum = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg); // 好友数
			mPlWinNum = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg); // 胜场数
			mPlLoseNum = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg); // 败场数
			mPlStPowerScore = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg); // 站位值
			mPlCardCollectNum = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg); // 收集库的图鉴的数目
			mPlCgCollectNum = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg); // 收集到的Cg的数目
			mPlComment = MonoSingleton<Com_Socket>.Inst.Get<string>(ref aMsg); // 名片备注

			mPlGuildID = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
			mPlGuildRank = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			mPlPkRankNickID = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);

			// The name cache and friend data are updated with the values just read before the card
			// is shown.
			GFunction.SetPlayerNameToCache(mPlId, mPlName);
			GData.UpdateFriendData(mPlId, mPlLevel, mPlPicId, mPlPicLv);

			// The card is shown only after all fields are read, and DoOpenUi is then called for
			// the return screen with false.
			Show(true);
			GFunction.DoOpenUi(mUiToReturn, false);
		}
	}
	
	// 刷新显示
	private void ShowData()
	{
		// 玩家信息
		GCardSys.SetTexture(mImgPlPic, mPlPicId, (byte)mPlPicLv, true);
		// The student number label shows the player id.
		mLblStudentNo.text = mPlId.ToString();
		mLblLevel.text = mPlLevel.ToString();
		mLblName.text = mPlName;
		mLblNowFriendsNum.text = mPlFriendNum.ToString();
		mLblWinNum.text = mPlWinNum.ToString();
		mLblLoseNum.text = mPlLoseNum.ToString();
		mLblStPowerDes.text = mPlStPowerScore.ToString();
		mLblCardCollectNum.text = mPlCardCollectNum.ToString();
		mLblCgCollectNum.text = mPlCgCollectNum.ToString();
		// An empty comment shows common string 30124 instead; BtnEdtCommentClick then pre-fills
		// the editor with that string.
		if (mPlComment != string.Empty)
		{
			mLblComment.text = mPlComment;
		}
		else
		{
			mLblComment.text = GFunction.GetCommStr(30124);
		}
		
		// The guild name comes from a cache keyed by guild id; SetGuildName redraws when the id it
		// is given matches.
		mLblGuildName.text = GFunction.GetGuildNameFromCache(mPlGuildID);
		
		mLblGuildRank.text = GFunction.GetGuildRankStr(mPlGuildID, mPlGuildRank);

		// The nickname icon is hidden for id 0 or an id outside NICK_PIC_ID; otherwise its sprite
		// name is "C1UI_30" followed by the table entry at that id. The nickname label is set in
		// both cases.
		if(mPlPkRankNickID == 0 || !GFunction.ChkIdxInAyRange<int>(mPlPkRankNickID, GConst.NICK_PIC_ID))
		{
			GameObjectUtil.SetGobjActive(mImgPkRankNick.gameObject, false);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mImgPkRankNick.gameObject, true);
			mImgPkRankNick.spriteName = "C1UI_30" + GConst.NICK_PIC_ID[mPlPkRankNickID];
		}
		mLblPkRankNick.text = GFunction.GetPkRankNickName(mPlPkRankNickID);
		
		// ShowData always finishes by rebuilding the button layout.
		UpdateUIShow();
	}
	
	// 更新界面按钮和信息的显示
	private void UpdateUIShow()
	{
		// The branches are checked in order (simple mode, opened from the guild member list, self,
		// friend, other), and the first match decides the layout.
		if(mIsSimpleShow)
		{
			GameObjectUtil.SetGobjActive(mGrpFuncBtnSelf, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnFriend, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnOther, false);
			GameObjectUtil.SetGobjActive(mGrpStudentNo, false);
			GameObjectUtil.SetGobjActive(mLblOtherObj, true);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, false);
		}
		else if(mUiToReturn == EUi.GuildMember)
		{
			GameObjectUtil.SetGobjActive(mGrpFuncBtnSelf, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnFriend, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnOther, false);
			GameObjectUtil.SetGobjActive(mGrpStudentNo, true);
			GameObjectUtil.SetGobjActive(mLblOtherObj, false);
			// Viewing yourself from the member list hides the whole guild group; the three guild
			// buttons inside it are not changed in that case.
			if(mPlId == GData.mRolePlId)
			{
				GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, false);
			}
			else if(GData.mGuildRank == 1)//团长
			{
				GameObjectUtil.SetGobjActive(mBtnSetLeaderObj, true);
				GameObjectUtil.SetGobjActive(mBtnSetSubLeaderObj, true);
				GameObjectUtil.SetGobjActive(mBtnKickOffObj, true);
				GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, true);
			}
			else if(GData.mGuildRank == 2)//副团长
			{
				GameObjectUtil.SetGobjActive(mBtnSetLeaderObj, false);
				GameObjectUtil.SetGobjActive(mBtnSetSubLeaderObj, false);
				// A rank 2 viewer may kick only a target whose guild rank is 0.
				GameObjectUtil.SetGobjActive(mBtnKickOffObj, mPlGuildRank == 0);
				GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, true);
			}
			else//团员
			{
				// Any other rank keeps the guild group visible with all three management buttons
				// hidden, which leaves the mail button.
				GameObjectUtil.SetGobjActive(mBtnSetLeaderObj, false);
				GameObjectUtil.SetGobjActive(mBtnSetSubLeaderObj, false);
				GameObjectUtil.SetGobjActive(mBtnKickOffObj, false);
				GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, true);
			}
		}
        else if (mPlId == GData.mRolePlId)
        {
			GameObjectUtil.SetGobjActive(mGrpFuncBtnSelf, true);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnFriend, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnOther, false);
			GameObjectUtil.SetGobjActive(mGrpStudentNo, true);
			GameObjectUtil.SetGobjActive(mLblOtherObj, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, false);
        }
        else if (GFunction.ChkPlayerIsFriend(mPlId) != 0)
        {
			GameObjectUtil.SetGobjActive(mGrpFuncBtnSelf, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnFriend, true);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnOther, false);
			GameObjectUtil.SetGobjActive(mGrpStudentNo, true);
			GameObjectUtil.SetGobjActive(mLblOtherObj, false);

			byte friendIdx = GFunction.ChkPlayerIsFriend(mPlId);

			// Say-hello is shown but disabled when ChkCanSayHello refuses that friend index.
			if(GFunction.ChkCanSayHello(friendIdx))
			{
				mBtnSayHello.isEnabled = true;
			}
			else
			{
				mBtnSayHello.isEnabled = false;
			}
			GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, false);
        }
        else
        {
			GameObjectUtil.SetGobjActive(mGrpFuncBtnSelf, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnFriend, false);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnOther, true);
			GameObjectUtil.SetGobjActive(mGrpStudentNo, false);
			GameObjectUtil.SetGobjActive(mLblOtherObj, true);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnGuild, false);
        }
	}
	
	// 销毁相关的UI
	private void DestroyRelativeUI()
	{
		// Each listed screen is destroyed only if its singleton exists, so calling this with none
		// of them open does nothing.
		if (MonoSingleton<UI017_FriendsInvite>.IsExist)
		{// 输入好友ID的界面
			MonoSingleton<UI017_FriendsInvite>.DestroyInst();
		}

		if (MonoSingleton<UI017_FriendsSearch>.IsExist)
		{
			MonoSingleton<UI017_FriendsSearch>.DestroyInst();
		}

		if (MonoSingleton<UI017_HelloMsgBox>.IsExist)
		{//HelloMsgBox
			MonoSingleton<UI017_HelloMsgBox>.DestroyInst();
		}

		if (MonoSingleton<UI017_FriendsList>.IsExist)
		{// 好友对象列表界面
			MonoSingleton<UI017_FriendsList>.DestroyInst();
		}
		
		if (MonoSingleton<UI026_MemberList>.IsExist)
		{
			MonoSingleton<UI026_MemberList>.DestroyInst();
		}
	
		if (MonoSingleton<UI026_GuildInfo>.IsExist)
		{
			MonoSingleton<UI026_GuildInfo>.DestroyInst();
		}
	
		if (MonoSingleton<UI026_MemberInvite>.IsExist)
		{
			MonoSingleton<UI026_MemberInvite>.DestroyInst();
		}
	
		if (MonoSingleton<UI023_PK>.IsExist)
		{
			MonoSingleton<UI023_PK>.DestroyInst();
		}
	
		if (MonoSingleton<UI023_PKRankAct>.IsExist)
		{
			MonoSingleton<UI023_PKRankAct>.DestroyInst();
		}
	
		if (MonoSingleton<UI023_Activity>.IsExist)
		{
			MonoSingleton<UI023_Activity>.DestroyInst();
		}
	
		if (MonoSingleton<UI023_Rank>.IsExist)
		{
			MonoSingleton<UI023_Rank>.DestroyInst();
		}
		
		if (MonoSingleton<UI026_GuildRank>.IsExist)
		{
			MonoSingleton<UI026_GuildRank>.DestroyInst();
		}
	}



	/* ================ 事件函数 ================ */

	private void BtnClose()
	{
		// DoOpenUi reads mUiToReturn before it is reset; this instance is then destroyed, so the
		// next open loads it again.
		Show(false);
		GFunction.DoOpenUi(mUiToReturn);
		mUiToReturn = EUi.None;
		MonoSingleton<UI017_SocialInfo>.DestroyInst();
	}
	
	private void BtnMain()
	{
		// Going to the main screen tears down the friend, guild, PK and rank screens that could be
		// return targets instead of reopening one.
		DestroyRelativeUI();

		Show(false);
		mUiToReturn = EUi.None;

		// 返回主界面
		MonoSingleton<UI001_Main>.Inst.Show(true);
		
		MonoSingleton<UI017_SocialInfo>.DestroyInst(); // 为了刷新C卡数据
	}

	private void BtnEdtCommentClick()
	{
		// The editor starts with the label text, which may be the default text shown when the
		// player has no comment.
		mEdtComment.text = mLblComment.text;
		GameObjectUtil.SetGobjActive(mGrpCommentEditor, true);
	}

	private void BtnMailClick()
	{
		// The card is hidden but not destroyed, so its data stays for when it is shown again.
		MonoSingleton<UI019_MailBox>.Inst.SendMailToSomeone(mPlId, true);
		Show(false);
	}

	private void BtnSetHeadPicClick()
	{
		// The bag is opened with EUi.SocialInfo, and the card is hidden rather than destroyed.
		MonoSingleton<UI003_Bag>.Inst.OpenBag(11, EUi.SocialInfo);
		Show(false);
	}
	
	private void BtnResetPicHeadCllick()
	{
		// Sends 2/4 with two zero bytes and a zero ushort; no server wait is started for it.
		MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(0);
		MonoSingleton<Com_Socket>.Inst.SendMsg(2, 4);
	}
	
	private void BtnDelFriendClick()
	{
		// 先判断是否是好友
		byte friendIdx = GFunction.ChkPlayerIsFriend(mPlId);

		if (friendIdx != 0)
        {
			GFunction.ShowMessageBox(GFunction.GetCommStr(30100), DoDelFriend);
        }
	}
	
	private void DoDelFriend()
	{
    	// The friend index is checked again on confirmation, and both index and id are pushed,
    	// index first.
    	byte friendIdx = GFunction.ChkPlayerIsFriend(mPlId);

		if (friendIdx != 0)
		{
			MonoSingleton<Com_Socket>.Inst.Push<byte>(friendIdx);
			MonoSingleton<Com_Socket>.Inst.Push<uint>(mPlId);
			MonoSingleton<Com_Socket>.Inst.SendMsg(15, 4);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(15, 4);
			// Marks the delete so RefreshUIShow closes the card when this player is refreshed.
			mIsDelFriend = true;
		}
	}
	
	private void BtnAddFriendClick()
	{
		// The request is sent without a server wait, and the stranger button group is hidden so it
		// cannot be pressed twice.
		if (GData.FriendsNum < 30)
		{
			MonoSingleton<Com_Socket>.Inst.Push<uint>(mPlId);
			MonoSingleton<Com_Socket>.Inst.SendMsg(15, 2);
			GameObjectUtil.SetGobjActive(mGrpFuncBtnOther, false);
		}
		else
		{
			GFunction.ShowMessageBox(30123);
		}
	}
	
	private void BtnSayHelloClick()
	{
		// 先判断是否是好友
		byte friendIdx = GFunction.ChkPlayerIsFriend(mPlId);

		// Requires both a friend index and ChkCanSayHello; otherwise the click does nothing.
		if (friendIdx != 0 && GFunction.ChkCanSayHello(friendIdx) == true)
		{
			MonoSingleton<Com_Socket>.Inst.Push<byte>(friendIdx);
			MonoSingleton<Com_Socket>.Inst.Push<uint>(mPlId);
			MonoSingleton<Com_Socket>.Inst.SendMsg(15, 9);

			GMissionMgr.UpdateMissionCond(19, 0);

			// The friend entry is flagged locally before UpdateUIShow re-checks whether say-hello
			// stays enabled, and the energy reward of 1 is played right away without waiting for
			// the server.
			GData.mFriendListAy[friendIdx].sayHelloToday = 1;
			UpdateUIShow();

			mEffEnergy.PlayRewardLbl(ERewardKind.Energy, 1, 0);
		}
	}
	
	private void BtnExitEditClick()
	{
		// Asks for confirmation only when the input is non-empty and differs from the shown
		// comment; otherwise the editor closes at once.
		if ((mEdtComment.text != string.Empty) && (mEdtComment.text != mLblComment.text))
		{
			GFunction.ShowMessageBox(GFunction.GetCommStr(30115), ExitEditOk, ExitEditNo);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mGrpCommentEditor, false);
		}
	}
	
	private void BtnSaveCommentClick()
	{
		// A non-empty comment is sent with 15/7 and copied locally without waiting for a reply; an
		// empty one is not sent and the input is refilled from the label.
		if (mEdtComment.text != string.Empty)
		{
			MonoSingleton<Com_Socket>.Inst.Push<string>(mEdtComment.text);
			MonoSingleton<Com_Socket>.Inst.SendMsg(15, 7);
			mPlComment = mEdtComment.text;
			mLblComment.text = mPlComment;
		}
		else
		{
			mEdtComment.text = mLblComment.text;
		}
	}

	//保存评论后关闭界面
	private void ExitEditOk()
	{
		// Reached only from the confirmation in BtnExitEditClick, which already made sure the
		// input is non-empty.
		BtnSaveCommentClick();
		GameObjectUtil.SetGobjActive(mGrpCommentEditor, false);
	}
	
	//不保存评论就关闭界面
	private void ExitEditNo()
	{
		GameObjectUtil.SetGobjActive(mGrpCommentEditor, false);
	}
	
	private void BtnSetLeaderClick()
	{
		// Only a rank 1 viewer may transfer leadership, and only to a target of rank 2; any other
		// target gets message 30453.
		if(GData.mGuildRank != 1)
		{
			return;
		}
		if(mPlGuildRank == 2)
		{
			GFunction.ShowMessageBox(GFunction.GetCommStr(30452), SureSetLeader);
		}
		else
		{
			GFunction.ShowMessageBox(30453);
		}
	}

	private void SureSetLeader()
	{
		MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mPraVal);
		MonoSingleton<Com_Socket>.Inst.Push<uint>(mPlId);
		// SureSetLeader, SureSetSubLeader and SureCancelSubLeader all send 18/41 with mPraVal and
		// mPlId and differ only in this last byte: 1, 2 and 0.
		MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
		MonoSingleton<Com_Socket>.Inst.SendMsg(18, 41);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 41);
	}
	
	private void BtnSetSubLeaderClick()
	{
		if(GData.mGuildRank != 1)
		{
			return;
		}
		// The same button cancels the role when the target is already rank 2; otherwise the
		// current count is checked against the cap for the guild level, for example a cap of 2
		// with 2 already assigned shows 30515 and stops.
		if(mPlGuildRank == 2)
		{
			GFunction.ShowMessageBox(GFunction.GetCommStr(30454), SureCancelSubLeader);
		}
		else
		{
			if(GFunction.GetGuildMaxSubLeader(GData.mTempGuildData.guildLv) <= GFunction.GetGuildNowSubLeader())
			{
				GFunction.ShowMessageBox(30515);
				return;
			}
			GFunction.ShowMessageBox(GFunction.GetCommStr(30455), SureSetSubLeader);
		}
	}
	
	private void SureSetSubLeader()
	{
		MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mPraVal);
		MonoSingleton<Com_Socket>.Inst.Push<uint>(mPlId);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(2);
		MonoSingleton<Com_Socket>.Inst.SendMsg(18, 41);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 41);
	}
	
	private void SureCancelSubLeader()
	{
		MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mPraVal);
		MonoSingleton<Com_Socket>.Inst.Push<uint>(mPlId);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
		MonoSingleton<Com_Socket>.Inst.SendMsg(18, 41);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 41);
	}
	
	private void BtnKickOffClick()
	{
		// Only rank 0 is refused here; which targets a rank 2 viewer can kick is limited by the
		// button visibility in UpdateUIShow.
		if(GData.mGuildRank == 0)
		{
			return;
		}
		
		GFunction.ShowMessageBox(GFunction.GetCommStr(30456), SureKickOff);
	}
	
	private void SureKickOff()
	{
		// Kick uses 18/40 with the same two fields and sets mIsDelMember so RefreshUIShow closes
		// the card.
		MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mPraVal);
		MonoSingleton<Com_Socket>.Inst.Push<uint>(mPlId);
		MonoSingleton<Com_Socket>.Inst.SendMsg(18, 40);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(18, 40);
		mIsDelMember = true;
	}

	private void CenterOnFinished()
	{
		// On grpInfo1 only the right arrow shows; any other centered page shows only the left one.
		if(mCenter.centeredObject.name.Equals("grpInfo1"))
		{
			GameObjectUtil.SetGobjActive(mBtnLObj, false);
			GameObjectUtil.SetGobjActive(mBtnRObj, true);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mBtnLObj, true);
			GameObjectUtil.SetGobjActive(mBtnRObj, false);
		}
	}

	
}
