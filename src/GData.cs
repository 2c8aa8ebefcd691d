using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Global game state: the data tables read from Data/*.jnz (filled by the Load* coroutines in
/// GData.TableLoaders.cs) and the state of the player's session (filled by the server messages in GProtocol).
/// The session state is given its start values by InitGameData, which the static constructor also
/// runs, so every array is allocated before any screen reads it.
/// </summary>
public static partial class GData
{
	#region Data tables

	/// <summary>Common strings (CommonStr), read before anything else for the startup messages.</summary>
	public static Dictionary<int, TTextData> mCommonStrDataDic = new Dictionary<int, TTextData>();
	/// <summary>
	/// Story text (TextData), sharded by textId % Length (see GFunction.GetText). Never empty and no
	/// element is null.
	/// </summary>
	public static Dictionary<int, TTextData>[] mTextDataDic = NewTextDataDic();
	public static Dictionary<ushort, TAvgData> mAvgDataDic = new Dictionary<ushort, TAvgData>();
	public static Dictionary<ushort, TNpcData> mNpcDataDic = new Dictionary<ushort, TNpcData>();
	public static Dictionary<int, TTextData> mNpcStrDataDic = new Dictionary<int, TTextData>();
	public static Dictionary<int, TIntIDOneValueData> mGirlIdleToEmoDic = new Dictionary<int, TIntIDOneValueData>();
	public static Dictionary<int, TIntIDOneValueData> mBoyIdleToEmoDic = new Dictionary<int, TIntIDOneValueData>();
	public static Dictionary<string, TCharSpTalkData> mCharSpTalkDic = new Dictionary<string, TCharSpTalkData>();
	public static Dictionary<ushort, TCharInfoData> mCharInfoDic = new Dictionary<ushort, TCharInfoData>();
	public static Dictionary<ushort, TTextUshortIdData> mDateStrMainOptionDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mDateStrSubOptionDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mDateStrResultDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mChatStrMainOptionDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mChatStrSubOptionDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mChatStrResultDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<byte, TCGCollect> mCGDataDic = new Dictionary<byte, TCGCollect>();

	// Cards
	public static Dictionary<ushort, TCardData> mCardDataDic = new Dictionary<ushort, TCardData>();
	public static Dictionary<ushort, TCardPicData> mCardPicDataDic = new Dictionary<ushort, TCardPicData>();
	public static Dictionary<ushort, TTwoTextData> mCardStrDataDic = new Dictionary<ushort, TTwoTextData>();
	public static Dictionary<ushort, TCardMark1Data> mCardMark1DataDic = new Dictionary<ushort, TCardMark1Data>();
	public static Dictionary<ushort, TCardMark2Data> mCardMark2DataDic = new Dictionary<ushort, TCardMark2Data>();
	public static Dictionary<ushort, TTextUshortIdData> mCardMark2StrDataDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<byte, TTextByteIdData> mCardMark2EffStrDataDic = new Dictionary<byte, TTextByteIdData>();
	/// <summary>Rarity bonus by card rarity, in units of 1/10000 (GCardSys.GetRarityBonusData).</summary>
	public static Dictionary<byte, int> mCardRarityDataDic = new Dictionary<byte, int>();
	/// <summary>Experience a card needs at each level (GCardSys.GetCardLvNeedExp).</summary>
	public static Dictionary<ushort, int> mCardExpDataDic = new Dictionary<ushort, int>();
	/// <summary>Card update cost by card rarity.</summary>
	public static Dictionary<ushort, TCardUpdateData> mCardUpdateDataDic = new Dictionary<ushort, TCardUpdateData>();
	public static Dictionary<ushort, TSkillData> mSkillDataDic = new Dictionary<ushort, TSkillData>();
	public static Dictionary<ushort, TTextUshortIdData> mSkillStrDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TComboData> mComboDataDic = new Dictionary<ushort, TComboData>();
	public static Dictionary<int, TTextData> mComboStrDic = new Dictionary<int, TTextData>();
	public static Dictionary<ushort, TCollectData> mCollectDataDic = new Dictionary<ushort, TCollectData>();
	public static Dictionary<ushort, TTextUshortIdData> mCollectStrDataDic = new Dictionary<ushort, TTextUshortIdData>();

	// Player growth, missions, jobs
	public static Dictionary<ushort, TLvUpData> mLvUpDataDic = new Dictionary<ushort, TLvUpData>();
	public static Dictionary<ushort, TMissionData> mMissionDataDic = new Dictionary<ushort, TMissionData>();
	public static Dictionary<ushort, TTwoTextData> mMissionStrDic = new Dictionary<ushort, TTwoTextData>();
	public static Dictionary<ushort, TTextUshortIdData> mWarStrDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TWorkStudyClientData> mWorkDataDic = new Dictionary<ushort, TWorkStudyClientData>();
	public static Dictionary<ushort, TWorkStudyClientData> mStudyDataDic = new Dictionary<ushort, TWorkStudyClientData>();
	public static Dictionary<ushort, TTextTwoIdData> mWorkStrDic = new Dictionary<ushort, TTextTwoIdData>();
	public static Dictionary<ushort, TTextTwoIdData> mStudyStrDic = new Dictionary<ushort, TTextTwoIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mWorkGroupStrDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mStudyGroupStrDic = new Dictionary<ushort, TTextUshortIdData>();
	/// <summary>Club rows indexed by ClubID (1 to GConst.MAX_CLUB); slot 0 is unused.</summary>
	public static TClubData[] mClubDataDic = NewStructArray<TClubData>(GConst.MAX_CLUB + 1);
	public static Dictionary<ushort, TClubLVData> mClubLVDataDic = new Dictionary<ushort, TClubLVData>();
	public static Dictionary<ushort, TTextUshortIdData> mClubStrDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TCreQstData> mCreQstDataDic = new Dictionary<ushort, TCreQstData>();
	public static Dictionary<ushort, TTriStrData> mCreQstStrDic = new Dictionary<ushort, TTriStrData>();
	public static Dictionary<ushort, TTextUshortIdData> mDirtyNameDataDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TNewbieData> mNewbieDataDic = new Dictionary<ushort, TNewbieData>();
	public static Dictionary<ushort, TDailyGiftData> mGiftDataDic = new Dictionary<ushort, TDailyGiftData>();
	public static Dictionary<byte, TLoginNewsData> mLoginNewsDic = new Dictionary<byte, TLoginNewsData>();
	public static Dictionary<ushort, TTextTwoIdUshortData> mNotifyStrDic = new Dictionary<ushort, TTextTwoIdUshortData>();
	public static Dictionary<ushort, TTriStrData> mMailboxStrDataDic = new Dictionary<ushort, TTriStrData>();
	public static Dictionary<ushort, TAchData> mAchDataDic = new Dictionary<ushort, TAchData>();
	public static Dictionary<ushort, TTwoTextData> mAchStrDic = new Dictionary<ushort, TTwoTextData>();

	// Explore
	public static Dictionary<ushort, TExploData> mExploDataDic = new Dictionary<ushort, TExploData>();
	public static Dictionary<ushort, TTextUshortIdData> mExploStageDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TExploStr> mExploStrDic = new Dictionary<ushort, TExploStr>();
	public static Dictionary<ushort, TMainStage> mMainStageDic = new Dictionary<ushort, TMainStage>();
	public static Dictionary<byte, TExploRoute> mExploRoute = new Dictionary<byte, TExploRoute>();
	/// <summary>Main story stage ids (1001 to 2000) found in the explore table.</summary>
	public static ushort mMinStoryID = 0;
	public static ushort mMaxStoryID = 0;
	/// <summary>Mission explore stage ids (2001 to 3000), 80 to a chapter.</summary>
	public static ushort mMinExploID = 0;
	public static ushort mMaxExploID = 0;
	/// <summary>
	/// After-story stage ids, one entry per after story: entry k covers 21001 + 1000k to 22000 +
	/// 1000k and goes with mExploSav[10 + k].
	/// </summary>
	public static ushort[] mMinAfID = new ushort[AF_STORY_NUM];
	public static ushort[] mMaxAfID = new ushort[AF_STORY_NUM];

	// Shop, gacha, exchange
	/// <summary>Card ids sold in the shop, in shop order; 0 marks an empty cell.</summary>
	public static ushort[] mShopAy = new ushort[0];
	/// <summary>Gem prices: [0] evolution without breaking, [3] build rush, [4], [6], [7] guild quest rush, [5] guild rename, EGemPrice.ChangeName ...</summary>
	public static int[] mGemPriceAy = new int[0];
	public static Dictionary<byte, TMachineData> mMachineData = new Dictionary<byte, TMachineData>();
	/// <summary>Price to value tables, one per payment kind (indexed by EDeduction).</summary>
	public static List<Dictionary<ushort, uint>> mMyCardValueDicAy = new List<Dictionary<ushort, uint>>();
	public static TExchangeData[] mExchangeDataAy = new TExchangeData[0];
	public static Dictionary<ushort, TTextUshortIdData> mExchangeStrDataDic = new Dictionary<ushort, TTextUshortIdData>();
	/// <summary>Fragment names and pictures (textStr1 name, textStr2 sprite).</summary>
	public static TTwoTextData[] mFragmentStrAy = new TTwoTextData[0];
	/// <summary>Word collection names and pictures (textStr1 name, textStr2 sprite).</summary>
	public static TTwoTextData[] mWordCollectStrAy = new TTwoTextData[0];

	// Activities, PK, guild
	public static Dictionary<ushort, TActivityData> mActivityDataDic = new Dictionary<ushort, TActivityData>();
	public static Dictionary<ushort, TTwoTextData> mActStrDic = new Dictionary<ushort, TTwoTextData>();
	public static Dictionary<ushort, TRewardBag> mRewardBagDataDic = new Dictionary<ushort, TRewardBag>();
	public static Dictionary<ushort, TPKRewardData> mPkRewardDataDic = new Dictionary<ushort, TPKRewardData>();
	public static Dictionary<int, TTextData> mPkActStrDataDic = new Dictionary<int, TTextData>();
	/// <summary>Cheer PK coin prices: [0] a fight, [1] a reset, [2] a guild battle.</summary>
	public static uint[] mPKActPriceAy = new uint[0];
	/// <summary>Cheer PK score by number of wins in a row.</summary>
	public static Dictionary<byte, uint> mPKActScoreDicAy = new Dictionary<byte, uint>();
	public static Dictionary<ushort, TGuildLvUpData> mGuildLvUpDataDic = new Dictionary<ushort, TGuildLvUpData>();
	public static Dictionary<ushort, TGuildBuildData> mGuildBuildDataDic = new Dictionary<ushort, TGuildBuildData>();
	public static Dictionary<ushort, TTextUshortIdData> mGuildLvInfoDic = new Dictionary<ushort, TTextUshortIdData>();
	public static Dictionary<ushort, TTextUshortIdData> mGuildBuildInfoDic = new Dictionary<ushort, TTextUshortIdData>();
	/// <summary>
	/// Guild quest table, three values per quest kind: time in minutes, contribution cost, heat
	/// reward (GFunction.GetGuildQstTimeSec and its neighbours). No data file carries it.
	/// </summary>
	public static ushort[] mGuildQstCostAy = new ushort[] { 60, 100, 10, 180, 250, 30, 480, 500, 80 };
	/// <summary>
	/// Upper preference bound of each relation rank: rank r holds preference up to entry r-1, and
	/// anything above the last entry is the top rank (GFunction.GetRelationRank). No data file
	/// carries it.
	/// </summary>
	public static uint[] mRelationRankAy = new uint[] { 100, 300, 600, 1000, 1500, 2100 };

	// Game servers
	/// <summary>Game servers by number, from ServerIP.txt (LoadGameServerIP).</summary>
	public static Dictionary<ushort, TServerData> mServerDataDic = new Dictionary<ushort, TServerData>();

	#endregion

	#region Application state

	/// <summary>True once DoLoadData has read every table.</summary>
	public static bool mIsLoaded = false;
	public static bool mNowIsLogin = false;
	public static bool mIsReLogin = false;
	public static bool mIsReStart = false;
	public static bool mIsOpenUrlPage = false;
	public static ushort mServerNO = 1;
	/// <summary>Seconds counted by GFunction.UpdateGameSec since the game started.</summary>
	public static uint mGame_Sec = 0;
	public static long mGameStartTick = 0;
	public static DateTime mPauseDay = DateTime.Today;
	public static double mPauseTime = 0;
	public static System.Random mRandomSeed = new System.Random();
	/// <summary>Number of visible masked screens (UISingleton).</summary>
	public static int mUiMaskCount = 0;
	/// <summary>Sign boards of the loaded terrain; SMS releases the list with the terrain.</summary>
	public static BetterList<Com_SignBoard> mSignList = new BetterList<Com_SignBoard>();

	#endregion

	#region Session state (start values in InitGameData)

	// Role
	public static uint mRolePlId;
	public static TRoleData mRoleData;
	public static TRoleBagData mRoleBagData;
	public static TEqCardData mRoleEqCardData;
	public static TEqSupportData mRoleEqSupportData;
	public static THelloData mRoleHelloData;
	public static TAllRelation mRelation;
	public static TAllClub mClubSav;
	public static TAchValueData mRoleAchValue;
	/// <summary>Mission slots 1 to GConst.ROLE_MISSION_MAX; slot 0 is unused.</summary>
	public static TRoleMission[] mRoleMissionAy;
	/// <summary>Mission marks 1 to 280, one bit each.</summary>
	public static byte[] mMissionMark;
	/// <summary>Explore progress: [0] main story, [1] missions, [10..15] after stories, the rest activities.</summary>
	public static TExploSav[] mExploSav;
	public static byte[] mCGCollect;
	public static byte[] mCardCollect;
	public static byte[] mCCollectReward;
	public static byte[] mAchMark;
	public static ushort mAchID;
	public static uint mCheckCode;
	public static ushort mServerFlow;
	public static byte mIOSCheat;
	public static byte mUnReadFriendInvite;
	public static byte mUnReadMail;
	public static byte mUnReadPackage;
	public static ushort mPkPower;
	public static uint mTotalGemPurchase;
	public static byte mIsFirstPurchase;
	public static string mInviteCode;
	public static byte mInvitedTimes;
	public static byte mIsActTime;
	public static byte mBitFlag;
	public static uint mResetMark2;
	/// <summary>Fragments held, by fragment id - 1.</summary>
	public static uint[] mFragmentNumAy;
	/// <summary>Continue-fight cards: [0] normal, [1] powerful.</summary>
	public static ushort[] mContinueFightCard;
	/// <summary>Word collections held, by word id - 1.</summary>
	public static ushort[] mWordCollectNumAy;
	/// <summary>Exchanges done today (ids 1001 to 1010) and ever (ids 2001 to 2010).</summary>
	public static byte[] mDailyExchangeNum;
	public static byte[] mEverExchangeNum;
	public static byte mAlertFlag;
	public static byte mEvolutionFail;
	public static byte mPkRankNickID;
	public static bool mAcceptLove;
	public static uint mBuyBagMaxCost;
	public static uint mBuyChangeCampCost;
	public static uint mBuyResetMark2Cost;
	public static double mPostAchTime;
	/// <summary>Card lock list of the logged-in role, kept in an xml file (GXmlSaveLoad).</summary>
	public static List<uint> mLockList;
	public static List<ushort> mComboIDList;
	public static ETerrain mNowLocation;
	public static ushort mLastExploID;
	public static byte mLastCardByte;
	/// <summary>Bag sort option of each bag view, 1-based.</summary>
	public static int[] mBagSortIdx;
	public static TMachine[] mMachine;

	// Friends, mail
	/// <summary>Friend slots 1 to 30 as the server numbers them; slot 0 is unused and plId 0 marks an empty slot.</summary>
	public static TFriendClientData[] mFriendListAy;
	public static bool mIsEverGetFriendList;
	public static Dictionary<uint, TPlayerClientCache> mPlayerClientCacheDic;
	public static List<TMailMsgData> mMailDataList;
	public static List<TMailPackgeData> mPackgeDataList;

	// Guild
	public static uint mGuildID;
	public static byte mGuildRank;
	public static uint SacPoint;
	public static uint mTotalSacPoint;
	public static uint[] mSelfGuildResAy;
	public static TGuildData mSelfGuildData;
	public static TGuildData mTempGuildData;
	/// <summary>The other members of the player's guild (the player is shown apart).</summary>
	public static List<TGuildMemberData> mGuildMemberList;
	/// <summary>Building level and finish time by build group index (1 to 7).</summary>
	public static TGuildBuildRoleData[] mSelfBuildAy;
	public static TBuildBuffData[] mSelfBuildBuffAy;
	public static TGuildQuestData[] mGuildQuestAy;
	public static byte mGuildNoSubLeaderDay;
	public static bool mIsCanGetGQuestReward;
	public static Dictionary<uint, string> mGuildNameCacheDic;

	// Activities, PK
	public static List<TActivity> mActivityList;
	public static ushort mNowActId;
	/// <summary>Exchange end times (real-time seconds) by exchange id.</summary>
	public static Dictionary<ushort, double> mExchangeEndTimeDic;
	public static List<TPKRoleData> mPkRoleList;
	public static TPKRankRoleData[] mPkRoleListAy;
	public static TPKRankRoleData[] mPkRankRoleListAy;
	public static TPkRecordData[] mPkRecordListAy;
	public static TPKRankRoleData mSelfPkInfoData;
	public static ushort mPkTimes;
	public static ushort mPkWinTimes;
	public static uint mPkDataVer;
	public static uint mPkRefreshTime;
	public static int mNowPKRoleIdx;
	public static int mNowPkFriendIdx;
	public static TPKActRoleData[] mMyTeamData;
	public static TPKActRoleData mRivalTeamData;
	public static ushort[] mRivalTeamHeadID;
	public static ushort[] mRivalTeamLv;
	public static byte mSelfInPKActTeamIdx;
	public static TPKSetCardData[] mPKActSetCardData;
	public static byte mPKActEqCardBagIdx;
	public static byte mPKActEqCardIdx;
	public static ushort mPKActEqCardCardID;

	// Achievements (built from mAchDataDic by LoadAchCate)
	/// <summary>Achievement ids by category: [0] those that can be claimed now, [1..MAX_ACH_CATE] by cateId.</summary>
	public static List<ushort>[] mAchIdCateListAy = NewAchCateListAy();
	/// <summary>Claimed achievements by category.</summary>
	public static int[] mAchCateFinCount = new int[GConst.MAX_ACH_CATE + 1];

	#endregion

	/// <summary>Number of after stories (ExploType.After1 to After6).</summary>
	private const int AF_STORY_NUM = 6;
	/// <summary>Friend slots: slot 0 plus 30 friends.</summary>
	private const int FRIEND_SLOT_NUM = 31;
	/// <summary>Shards of mTextDataDic.</summary>
	private const int TEXT_DATA_SHARD_NUM = 10;

	static GData()
	{
		InitGameData();
	}

	/// <summary>
	/// Number of friends in mFriendListAy (slots 1 and up with a player id).
	/// </summary>
	public static int FriendsNum
	{
		get
		{
			int num = 0;
			for (int i = 1; i < mFriendListAy.Length; i++)
			{
				if (mFriendListAy[i].plId != 0)
				{
					num++;
				}
			}
			return num;
		}
	}

	/// <summary>
	/// Gives the session state its start values: no role, empty bag, cards, missions, friends,
	/// guild, mail and PK data, every counter 0 and each bag view sorted by its first option. Tables,
	/// the connection flags, the server list and the game clock are kept. Main.DoEnterGame runs it
	/// before the title screen, so a restarted game holds nothing of the previous role.
	/// </summary>
	public static void InitGameData()
	{
		mRolePlId = 0;
		mRoleData = new TRoleData(true);
		mRoleBagData = new TRoleBagData(true);
		mRoleEqCardData = new TEqCardData(true);
		mRoleEqSupportData = new TEqSupportData(true);
		mRoleHelloData = new THelloData(true);
		mRelation = new TAllRelation(true);
		mClubSav = new TAllClub(true);
		mRoleAchValue = new TAchValueData(true);
		mRoleMissionAy = NewStructArray<TRoleMission>(GConst.ROLE_MISSION_MAX + 1);
		mMissionMark = new byte[35];
		mExploSav = NewStructArray<TExploSav>(22);
		mCGCollect = new byte[15];
		mCardCollect = new byte[75];
		mCCollectReward = new byte[10];
		mAchMark = new byte[GConst.MAX_ACH_MARK_BYTE];
		mAchID = 0;
		mCheckCode = 0;
		mServerFlow = 0;
		mIOSCheat = 0;
		mUnReadFriendInvite = 0;
		mUnReadMail = 0;
		mUnReadPackage = 0;
		mPkPower = 0;
		mTotalGemPurchase = 0;
		mIsFirstPurchase = 0;
		mInviteCode = string.Empty;
		mInvitedTimes = 0;
		mIsActTime = 0;
		mBitFlag = 0;
		mResetMark2 = 0;
		mFragmentNumAy = new uint[GConst.MAX_FRAGMENT_NUM];
		mContinueFightCard = new ushort[2];
		mWordCollectNumAy = new ushort[8];
		mDailyExchangeNum = new byte[10];
		mEverExchangeNum = new byte[10];
		mAlertFlag = 0;
		mEvolutionFail = 0;
		mPkRankNickID = 0;
		mAcceptLove = false;
		mBuyBagMaxCost = 0;
		mBuyChangeCampCost = 0;
		mBuyResetMark2Cost = 0;
		mPostAchTime = 0;
		mLockList = new List<uint>();
		mComboIDList = new List<ushort>();
		mNowLocation = ETerrain.School;
		mLastExploID = 0;
		mLastCardByte = 0;
		mBagSortIdx = new int[18];
		for (int i = 0; i < mBagSortIdx.Length; i++)
		{
			mBagSortIdx[i] = 1;
		}
		mMachine = NewStructArray<TMachine>(8);

		mFriendListAy = NewStructArray<TFriendClientData>(FRIEND_SLOT_NUM);
		mIsEverGetFriendList = false;
		mPlayerClientCacheDic = new Dictionary<uint, TPlayerClientCache>();
		mMailDataList = new List<TMailMsgData>();
		mPackgeDataList = new List<TMailPackgeData>();

		mGuildID = 0;
		mGuildRank = 0;
		SacPoint = 0;
		mTotalSacPoint = 0;
		mSelfGuildResAy = new uint[3];
		mSelfGuildData = new TGuildData(true);
		mTempGuildData = new TGuildData(true);
		mGuildMemberList = new List<TGuildMemberData>();
		mSelfBuildAy = NewStructArray<TGuildBuildRoleData>(8);
		mSelfBuildBuffAy = NewStructArray<TBuildBuffData>(3);
		mGuildQuestAy = NewStructArray<TGuildQuestData>(6);
		mGuildNoSubLeaderDay = 0;
		mIsCanGetGQuestReward = false;
		mGuildNameCacheDic = new Dictionary<uint, string>();
		mAddGuildResAy = new uint[3];

		mActivityList = new List<TActivity>();
		mNowActId = 0;
		mExchangeEndTimeDic = new Dictionary<ushort, double>();
		mPkRoleList = new List<TPKRoleData>();
		mPkRoleListAy = NewStructArray<TPKRankRoleData>(5);
		mPkRankRoleListAy = NewStructArray<TPKRankRoleData>(10);
		mPkRecordListAy = NewStructArray<TPkRecordData>(20);
		mSelfPkInfoData = new TPKRankRoleData(true);
		mPkTimes = 0;
		mPkWinTimes = 0;
		mPkDataVer = 0;
		mPkRefreshTime = 0;
		mNowPKRoleIdx = 0;
		mNowPkFriendIdx = -1;
		mMyTeamData = NewStructArray<TPKActRoleData>(3);
		mRivalTeamData = new TPKActRoleData(true);
		mRivalTeamHeadID = new ushort[2];
		mRivalTeamLv = new ushort[2];
		mSelfInPKActTeamIdx = 0;
		mPKActSetCardData = NewStructArray<TPKSetCardData>(4);
		mPKActEqCardBagIdx = 0;
		mPKActEqCardIdx = 0;
		mPKActEqCardCardID = 0;
	}

	/// <summary>
	/// Day roll-over (server message 1,11): clears what counts per day - the greeting done to each
	/// friend, the greetings made today and the daily exchanges - and redraws the screens that show
	/// them.
	/// </summary>
	public static void RefreshDataOverDay()
	{
		for (int i = 0; i < mFriendListAy.Length; i++)
		{
			mFriendListAy[i].sayHelloToday = 0;
		}
		mRoleHelloData.helloNumToday = 0;
		for (int i = 0; i < mDailyExchangeNum.Length; i++)
		{
			mDailyExchangeNum[i] = 0;
		}

		GUIUpdateMag.RefreshUIOverDay();
		if (UI024_Exchange.IsExist && UI024_Exchange.Inst.Visible)
		{
			UI024_Exchange.Inst.UpdateShowData();
		}
	}

	/// <summary>
	/// Redraws every sign board of the terrain, so a work or study level gained shows on its board.
	/// </summary>
	public static void RefreshSignBoard()
	{
		for (int i = 0; i < mSignList.Count; i++)
		{
			if (mSignList[i] != null)
			{
				mSignList[i].UpdateText();
			}
		}
	}

	/// <summary>
	/// An array of aNum records, each built by the record's (bool) constructor so its own arrays
	/// exist.
	/// </summary>
	private static T[] NewStructArray<T>(int aNum) where T : struct
	{
		T[] ay = new T[aNum];
		for (int i = 0; i < aNum; i++)
		{
			ay[i] = NewRow<T>();
		}
		return ay;
	}

	/// <summary>
	/// One record built by its (bool) constructor. Activator.CreateInstance(type, true) would pick
	/// the parameterless constructor instead and leave the arrays null.
	/// </summary>
	private static T NewRow<T>()
	{
		return (T)Activator.CreateInstance(typeof(T), new object[] { true });
	}

	private static Dictionary<int, TTextData>[] NewTextDataDic()
	{
		Dictionary<int, TTextData>[] dicAy = new Dictionary<int, TTextData>[TEXT_DATA_SHARD_NUM];
		for (int i = 0; i < dicAy.Length; i++)
		{
			dicAy[i] = new Dictionary<int, TTextData>();
		}
		return dicAy;
	}

	private static List<ushort>[] NewAchCateListAy()
	{
		List<ushort>[] listAy = new List<ushort>[GConst.MAX_ACH_CATE + 1];
		for (int i = 0; i < listAy.Length; i++)
		{
			listAy[i] = new List<ushort>();
		}
		return listAy;
	}
}
