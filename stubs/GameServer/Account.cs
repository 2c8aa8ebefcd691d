// Part of the game server stand-in: the plain in-memory state of one account (one player) on one
// server. The game's own structs hold what the wire carries in their shape.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// Array lengths the client reads without a count. They must equal the client's own array
	/// sizes (GData and the handlers in GProtocol), or its reader slips.
	/// </summary>
	public static class ClientSizes
	{
		public const int Fragment = 8;              // GData.mFragmentNumAy (GFunction.GetFragmentNum: ids 1..8)
		public const int ContinueFightCard = 2;     // GData.mContinueFightCard (UI004_Explore uses [0], [1])
		public const int SelfGuildRes = 3;          // GData.mSelfGuildResAy (three resource labels)
		public const int MissionSlots = 19;         // GData.mRoleMissionAy, slots 1..18 (GMissionMgr.ChkMissionIdx)
		public const int MissionMarkBytes = 35;     // GData.mMissionMark: marks 1..280 as bits (GMissionMgr.GetMissionMark)
		public const int DailyExchange = 10;        // GData.mDailyExchangeNum, exchange ids 1001..1010
		public const int EverExchange = 10;         // GData.mEverExchangeNum, exchange ids 2001..2010
		public const int WordCollect = 8;           // GData.mWordCollectNumAy (GData.InitGameData allocates 8)
		public const int GuildQuests = 6;           // GData.mGuildQuestAy (UI026_GuildQuest has six rows)
		public const int CgCollect = 15;            // NetMsg_002_003 case 8
		public const int CollectReward = 10;        // NetMsg_002_003 case 10
		public const int CardCollect = 75;          // NetMsg_002_003 case 10
		public const int AchMark = 50;              // NetMsg_002_003 case 11
		public const int BagPages = 20;             // TRoleBagData.RoleBagAy
		public const int BagSlots = 50;             // TBagData.CardDataAy
		public const int Clubs = 10;                // NetMsg_002_003 case 6
	}

	/// <summary>What a new account starts with: plain start numbers, nothing earned.</summary>
	public static class StartState
	{
		/// <summary>Cards put in a new role's bag (the data build ships these card rows).</summary>
		public static readonly ushort[] Cards = { 1001, 1002, 1003, 1004, 1005 };
		public const ushort Level = 1;
		/// <summary>MaxAct and MaxDate when the LvUp table has no row for level 1.</summary>
		public const ushort Act = 30;
		public const ushort Date = 3;
		public const uint Coin = 1000;
		public const uint Gem = 10;
		public const int BagPages = 1;
		public const byte ClubLevel = 1;
		/// <summary>Create-screen stats: each starts at 10 and nine answers add 10 each.</summary>
		public const int StatBase = 10;
		public const int StatStep = 10;
		public const int StatSum = 6 * 10 + 9 * 10;
		/// <summary>GFunction.GetStrLength limit the create screen enforces on each name.</summary>
		public const int NameWidth = 8;
	}

	public sealed partial class Account
	{
		public readonly World World;
		public readonly string Name;
		public string Password;
		public readonly uint PlId;
		public readonly string InviteCode;
		public uint CheckCode;
		/// <summary>PlId of the player whose invite code this role was created with (0 none).</summary>
		public uint InvitedBy;

		// role (2,3 block 1)
		public bool HasRole;
		public TRoleData Role = new TRoleData(true);
		public byte UnreadHello, UnreadFriendInvite, UnreadMail, UnreadPackage;
		public uint TotalGemPurchase;
		public byte IsFirstPurchase = 1;
		public byte IsActTime;
		public byte BitFlag;
		public uint ResetMark2;
		public uint[] Fragment = new uint[ClientSizes.Fragment];
		public ushort[] ContinueFightCard = new ushort[ClientSizes.ContinueFightCard];
		public uint GuildId;
		public uint[] SelfGuildRes = new uint[ClientSizes.SelfGuildRes];
		public byte AlertFlag, GuildRank, EvolutionFail, PkRankNickId;

		// cards (blocks 2, 3)
		public TEqCardData Equip = new TEqCardData(true);
		public TEqSupportData Support = new TEqSupportData(true);
		public TRoleBagData Bag = new TRoleBagData(true);

		// missions (block 4); slot 0 unused, 1..18
		public TRoleMission[] Missions = NewMissions();
		public byte[] MissionMark = new byte[ClientSizes.MissionMarkBytes];

		// daily sign-in (block 5): days logged in (Need) and gifts taken (Now), both counted from 1
		public ushort DailyNeed;
		public ushort DailyNow;
		/// <summary>Day number (days since 1970 plus DayShift) of the last day roll.</summary>
		public int LastDay = int.MinValue;
		/// <summary>Days added by the server's newday command.</summary>
		public int DayShift;

		// blocks 6 - 14
		public TAllClub Club = NewClub();
		public TAllRelation Relation = new TAllRelation(true);
		public byte[] CgCollect = new byte[ClientSizes.CgCollect];
		/// <summary>Explore saves by explore type (block 9 is sent once per entry).</summary>
		public SortedDictionary<byte, TExploSav> Explo = new SortedDictionary<byte, TExploSav>();
		public byte[] CollectReward = new byte[ClientSizes.CollectReward];
		public byte[] CardCollect = new byte[ClientSizes.CardCollect];
		public byte[] AchMark = new byte[ClientSizes.AchMark];
		public TAchValueData AchValue = new TAchValueData(true);
		public byte[] DailyExchange = new byte[ClientSizes.DailyExchange];
		public byte[] EverExchange = new byte[ClientSizes.EverExchange];
		public ushort[] WordCollect = new ushort[ClientSizes.WordCollect];
		/// <summary>Guild quests; qstTime is the Unix time the running quest ends (0 none).</summary>
		public TGuildQuestData[] GuildQuests = new TGuildQuestData[ClientSizes.GuildQuests];

		public Account(World world, string name, string password, uint plId)
		{
			World = world;
			Name = name;
			Password = password;
			PlId = plId;
			InviteCode = plId.ToString("X");
			Bag.bagVolume = StartState.BagPages;
			Explo[1] = new TExploSav();
		}

		static TRoleMission[] NewMissions()
		{
			TRoleMission[] m = new TRoleMission[ClientSizes.MissionSlots];
			for (int i = 0; i < m.Length; i++)
			{
				m[i] = new TRoleMission(true);
			}
			return m;
		}

		static TAllClub NewClub()
		{
			TAllClub c = new TAllClub(true);
			for (int i = 0; i < c.ClubData.Length; i++)
			{
				c.ClubData[i].LV = StartState.ClubLevel;
			}
			return c;
		}

		/// <summary>Today for this account: days since 1970 (UTC) plus the days the server rolled on.</summary>
		public int Today
		{
			get { return (int)(World.Now() / 86400) + DayShift; }
		}

		/// <summary>Mission mark (1..280) as GMissionMgr reads it: bit id-1 of the mark bytes.</summary>
		public bool GetMark(int id)
		{
			if (id < 1 || id > ClientSizes.MissionMarkBytes * 8) return false;
			int b = id - 1;
			return (MissionMark[b >> 3] & (1 << (b & 7))) != 0;
		}

		public void SetMark(int id, bool on)
		{
			if (id < 1 || id > ClientSizes.MissionMarkBytes * 8) return;
			int b = id - 1;
			if (on) MissionMark[b >> 3] |= (byte)(1 << (b & 7));
			else MissionMark[b >> 3] &= (byte)~(1 << (b & 7));
		}

		/// <summary>Puts a new card in the first free bag slot; returns false when the bag is full.</summary>
		public bool AddCard(ushort cardId, out byte page, out byte slot)
		{
			for (int p = 0; p < Bag.bagVolume; p++)
			{
				TBagCardData[] cards = Bag.RoleBagAy[p].CardDataAy;
				for (int i = 0; i < cards.Length; i++)
				{
					if (cards[i].cardId == 0)
					{
						TBagCardData c = new TBagCardData(true);
						c.cardId = cardId;
						c.cardSNum = World.NextCardSn();
						c.ranklv = 1;
						c.rank = 1;
						cards[i] = c;
						page = (byte)(p + 1);
						slot = (byte)(i + 1);
						return true;
					}
				}
			}
			page = 0;
			slot = 0;
			return false;
		}
	}
}
