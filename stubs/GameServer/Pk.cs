// Part of the game server stand-in: PK (protocol notes 3.8). The PK ranking event (activity 60001,
// UI023_PKRankAct): a ladder of every player with a role, newcomers at the bottom; the list of
// rivals just above (16,50), the top ten (16,51), the player's records (16,53) and a fight (16,52 ->
// 7,1) that swaps the places when a lower player wins. PK duels (UI023_PK): the opponents' list
// (16,21, free again after a while, else bought: item 10), a fight (16,24 -> 7,1) that brings win
// times on a win, and the PKReward rows bought with win times (16,22 -> 16,23). Both use the
// player's PK attempts, refilled with the PK items (11 all, 12 some) or PK cards (14,12 kind 3).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	/// <summary>One fight in a player's PK ranking records (TPkRecordData).</summary>
	public sealed class PkRecord
	{
		public uint Rival;
		public byte Attacked;
		public byte Won;
		public uint Rank;
		/// <summary>0 the place stayed, 1 up, 2 down.</summary>
		public byte Moved;
	}

	public sealed partial class Account
	{
		/// <summary>PK attempts left (GConst.PKTIMES_LIMIT at most) and win times (the duel's reward money).</summary>
		public ushort PkTimes = PkTimesMax;
		public ushort PkWinTimes;
		/// <summary>The duel list: its version, opponents and when a refresh is free again (Unix time).</summary>
		public uint PkDataVer;
		public readonly List<uint> PkList = new List<uint>();
		public long PkFreeAt;
		public readonly List<PkRecord> PkRecords = new List<PkRecord>();

		public const ushort PkTimesMax = 20;
	}

	public sealed partial class World
	{
		/// <summary>The PK ranking: plIds, first place first.</summary>
		public readonly List<uint> PkLadder = new List<uint>();
	}

	public static partial class Handlers
	{
		/// <summary>Seconds until the duel list may be refreshed for free; gems a refresh costs before that.</summary>
		const int PkFreeSeconds = 600;
		const uint PkRefreshPrice = 5;
		/// <summary>Attempts PK item / card 2 gives (item / card 1 fills them up).</summary>
		const ushort PkTimesStep = 5;
		const int PkListSize = 5, PkTopSize = 10, PkRecordSize = 20;

		/// <summary>
		/// A team's power as the PK screens show it (the own one comes with the login data): its
		/// cards' attack, summed.
		/// </summary>
		static ushort Power(Account a)
		{
			uint sum = 0;
			foreach (TBagCardData c in Team(a)) sum += CardStats.Make(c).Atk;
			return (ushort)Math.Min(ushort.MaxValue, sum);
		}

		/// <summary>The ladder with every player who has a role (newcomers at the bottom, by plId).</summary>
		static List<uint> Ladder(World w)
		{
			List<Account> all = new List<Account>(w.Accounts.Values);
			all.Sort((x, y) => x.PlId.CompareTo(y.PlId));
			foreach (Account o in all) if (o.HasRole && !w.PkLadder.Contains(o.PlId)) w.PkLadder.Add(o.PlId);
			return w.PkLadder;
		}

		static uint RankOf(World w, uint plId)
		{
			return (uint)(Ladder(w).IndexOf(plId) + 1);
		}

		/// <summary>u32 rank, u32 id, u16 head, u16 head level, u16 power.</summary>
		static void WriteLadderRow(Writer w, World world, uint plId)
		{
			Account o = world.FindByPlId(plId);
			w.U32(RankOf(world, plId)).U32(plId).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV).U16(Power(o));
		}

		static void SendPkTimes(Session s, Account a)
		{
			SendStatU16(s, 75, a.PkTimes);
		}

		/// <summary>
		/// 16,50: the PK ranking screen. Reply 16,50 u16 attempts, u8 can fight, u32 own rank, and
		/// while the event is on: u8 n, n x ladder row, the PkListSize places just above (the ones
		/// below for the first places).
		/// </summary>
		[Msg(16, 50)]
		static void PkRankList(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			List<uint> ladder = Ladder(a.World);
			int me = ladder.IndexOf(a.PlId);
			bool on = IsOn(a.World, ActivityById(FixedActivity));
			Writer w = new Writer().U16(a.PkTimes).U8(on ? 1 : 0).U32((uint)(me + 1));
			List<uint> rivals = new List<uint>();
			if (on)
			{
				for (int i = Math.Max(0, me - PkListSize); i < ladder.Count && rivals.Count < PkListSize; i++)
				{
					if (i != me) rivals.Add(ladder[i]);
				}
				w.U8(rivals.Count);
				foreach (uint id in rivals) WriteLadderRow(w, a.World, id);
			}
			Log.Line("pk rank list acc=" + a.Name + " rank=" + (me + 1) + " times=" + a.PkTimes + " on=" + (on ? 1 : 0) + " rivals=" + string.Join(",", rivals));
			s.Send(16, 50, w);
		}

		/// <summary>16,51: the top ten. Reply 16,51 u32 own rank, u8 n, n x ladder row.</summary>
		[Msg(16, 51)]
		static void PkRankTop(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			List<uint> ladder = Ladder(a.World);
			int n = Math.Min(PkTopSize, ladder.Count);
			Writer w = new Writer().U32(RankOf(a.World, a.PlId)).U8(n);
			for (int i = 0; i < n; i++) WriteLadderRow(w, a.World, ladder[i]);
			Log.Line("pk rank top acc=" + a.Name + " n=" + n);
			s.Send(16, 51, w);
		}

		/// <summary>16,53: the player's records, newest first. Reply 16,53 u8 n, n x (u32 id, u16 head, u16 level, u8 attacked, u8 won, u32 rank, u8 moved).</summary>
		[Msg(16, 53)]
		static void PkRankRecords(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			Writer w = new Writer().U8(a.PkRecords.Count);
			foreach (PkRecord rec in a.PkRecords)
			{
				Account o = a.World.FindByPlId(rec.Rival);
				w.U32(rec.Rival).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV).U8(rec.Attacked).U8(rec.Won).U32(rec.Rank).U8(rec.Moved);
			}
			Log.Line("pk rank records acc=" + a.Name + " n=" + a.PkRecords.Count);
			s.Send(16, 53, w);
		}

		static void AddRecord(Account a, PkRecord rec)
		{
			a.PkRecords.Insert(0, rec);
			if (a.PkRecords.Count > PkRecordSize) a.PkRecords.RemoveAt(PkRecordSize);
		}

		/// <summary>
		/// 16,52 u32 own rank, u32 rival's rank, u32 rival: a PK ranking fight, for an attempt. The 7,1
		/// report (kind CHALLENGE_ARENA) ends with ARENA_PLAYER_FAIL (u8 won, u32 own rank, u8 moved
		/// up, u32 rival's rank, u8 moved down) and the rival (u32 id, str, str, u8 nick); then 16,52
		/// u8 1. A win over a higher place swaps the places. Refused with 16,52 u8 0 (no such rival,
		/// no attempt), 2 (the event is off), 3 (the places changed: the client asks the list again).
		/// </summary>
		[Msg(16, 52)]
		static void PkRankFight(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			uint mine = r.U32();
			uint theirs = r.U32();
			uint id = r.U32();
			World world = a.World;
			Account o = world.FindByPlId(id);
			byte ret = 1;
			if (!IsOn(world, ActivityById(FixedActivity))) ret = 2;
			else if (o == null || o == a || !o.HasRole || a.PkTimes == 0) ret = 0;
			else if (RankOf(world, a.PlId) != mine || RankOf(world, id) != theirs) ret = 3;
			if (ret != 1)
			{
				Log.Line("pk rank fight refused ret=" + ret + " vs=" + id + " acc=" + a.Name);
				s.Send(16, 52, new Writer().U8(ret));
				return;
			}
			a.PkTimes--;
			SendPkTimes(s, a);
			Battle b = new Battle((byte)EBattleKind.CHALLENGE_ARENA, (ushort)Math.Min(mine, ushort.MaxValue));
			foreach (TBagCardData c in Team(a)) b.AddOwn(c);
			foreach (TBagCardData c in Team(o)) b.AddEnemy(c);
			b.ResultKind = EBattleFunc.ARENA_PLAYER_FAIL;
			b.ResultFields = w =>
			{
				bool up = b.Result == (byte)BattleSys.win_kind.WinKindNormal && theirs < mine;
				if (up)
				{
					List<uint> ladder = Ladder(world);
					ladder[(int)theirs - 1] = a.PlId;
					ladder[(int)mine - 1] = id;
				}
				uint nowMine = RankOf(world, a.PlId), nowTheirs = RankOf(world, id);
				AddRecord(a, new PkRecord { Rival = id, Attacked = 1, Won = b.Result, Rank = nowMine, Moved = (byte)(up ? 1 : 0) });
				AddRecord(o, new PkRecord { Rival = a.PlId, Attacked = 0, Won = (byte)(b.Result == 1 ? 0 : 1), Rank = nowTheirs, Moved = (byte)(up ? 2 : 0) });
				w.U32(nowMine).U8(up ? 1 : 0).U32(nowTheirs).U8(up ? 1 : 0);
			};
			b.Tail = w => w.U32(id).Str(o.Role.FName).Str(o.Role.GName).U8(o.PkRankNickId);
			b.Fight(a, o);
			Log.Line("pk rank fight acc=" + a.Name + " vs=" + o.Name + " rank=" + RankOf(world, a.PlId) + " theirs=" + RankOf(world, id) + " times=" + a.PkTimes + " " + b.Summary());
			s.Send(7, 1, b.Report());
			s.Send(16, 52, new Writer().U8(1));
		}

		/// <summary>Items 11 (PK attempts filled up) and 12 (PkTimesStep more) of 14,14; refused when full.</summary>
		public static ItemDef PkTimesItem(uint price, bool full)
		{
			return new ItemDef
			{
				Price = a => price,
				Refuse = a => a.PkTimes >= Account.PkTimesMax ? "pk attempts full" : null,
				Buy = (s, r, w) => AddPkTimes(s, full, "gems"),
			};
		}

		static bool AddPkTimes(Session s, bool full, string how)
		{
			Account a = s.Account;
			a.PkTimes = full ? Account.PkTimesMax : (ushort)Math.Min(Account.PkTimesMax, a.PkTimes + PkTimesStep);
			SendPkTimes(s, a);
			Log.Line("pk times acc=" + a.Name + " times=" + a.PkTimes + " (" + how + ")");
			return true;
		}

		/// <summary>
		/// A PK card (14,12 kind 3, Items.cs): card 1 fills the attempts up, card 2 gives
		/// PkTimesStep. Pushes 3,0 type 77 (u8 card, u32 left) and 75; reply 14,12 u8 0, 1 with no
		/// such card, 4 when the attempts are full.
		/// </summary>
		public static void UsePkCard(Session s, byte card)
		{
			Account a = s.Account;
			uint[] cards = a.Role.PKCard;
			byte ret = card < 1 || card > cards.Length || cards[card - 1] == 0 ? (byte)1 : a.PkTimes >= Account.PkTimesMax ? (byte)4 : (byte)0;
			if (ret != 0)
			{
				Log.Line("pk card refused card=" + card + " ret=" + ret + " acc=" + a.Name);
				s.Send(14, 12, new Writer().U8(ret));
				return;
			}
			cards[card - 1]--;
			s.Send(3, 0, new Writer().U16(77).U8(card).U32(cards[card - 1]));
			AddPkTimes(s, card == 1, "card " + card);
			s.Send(14, 12, new Writer().U8(0));
		}

		// ---- duels ----

		/// <summary>A new duel list: up to PkListSize other players, starting further on with each version.</summary>
		static void NewPkList(Account a)
		{
			List<Account> others = new List<Account>();
			foreach (Account o in a.World.Accounts.Values) if (o != a && o.HasRole) others.Add(o);
			others.Sort((x, y) => x.PlId.CompareTo(y.PlId));
			a.PkDataVer++;
			a.PkList.Clear();
			for (int i = 0; i < others.Count && i < PkListSize; i++) a.PkList.Add(others[(int)((a.PkDataVer - 1 + i) % others.Count)].PlId);
			a.PkFreeAt = World.Now() + PkFreeSeconds;
		}

		/// <summary>
		/// 16,21: the duel screen. A new list when none is held or its free refresh is due, else the
		/// one held. Reply 16,21 u32 version, u16 attempts, u16 win times, u16 seconds to the free
		/// refresh, u8 n, n x TPKRoleData (u8 idx, u32 id, u16 head, u16 head level, u16 power).
		/// </summary>
		[Msg(16, 21)]
		static void PkDuelList(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			bool fresh = a.PkDataVer == 0 || World.Now() >= a.PkFreeAt;
			if (fresh) NewPkList(a);
			SendPkDuelList(s, a, fresh ? "new" : "held");
		}

		static void SendPkDuelList(Session s, Account a, string how)
		{
			Writer w = new Writer().U32(a.PkDataVer).U16(a.PkTimes).U16(a.PkWinTimes).U16((ushort)Math.Max(0, a.PkFreeAt - World.Now())).U8(a.PkList.Count);
			for (int i = 0; i < a.PkList.Count; i++)
			{
				Account o = a.World.FindByPlId(a.PkList[i]);
				w.U8(i + 1).U32(o.PlId).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV).U16(Power(o));
			}
			Log.Line("pk duel list acc=" + a.Name + " ver=" + a.PkDataVer + " (" + how + ") opponents=" + string.Join(",", a.PkList));
			s.Send(16, 21, w);
		}

		/// <summary>Item 10 of 14,14: a new duel list before the free refresh; it comes as 16,21.</summary>
		public static ItemDef PkRefreshItem()
		{
			return new ItemDef
			{
				Price = a => PkRefreshPrice,
				Buy = (s, r, w) =>
				{
					NewPkList(s.Account);
					SendPkDuelList(s, s.Account, "bought");
					return true;
				},
			};
		}

		/// <summary>
		/// 16,24 u32 list version, u8 idx (0 a friend or guild member), u32 opponent: a duel, for an
		/// attempt. The 7,1 report (kind PLAYER_GRAB) ends with PLAYER_WIN (u8 won, u16 own power,
		/// u16 theirs, u16 win times earned, u16 win times, u8 1, u32 opponent) and the opponent's
		/// names (str, str, u8 nick); a beaten opponent leaves the list. Refused with a bare 16,24.
		/// </summary>
		[Msg(16, 24)]
		static void PkDuel(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			uint ver = r.U32();
			byte idx = r.U8();
			uint id = r.U32();
			Account o = a.World.FindByPlId(id);
			string why = null;
			if (a.PkTimes == 0) why = "no attempts";
			else if (o == null || o == a || !o.HasRole) why = "no such opponent";
			else if (idx == 0 && a.FriendSlot(id) == 0 && (a.World.GuildOf(a) == null || a.World.GuildOf(a) != a.World.GuildOf(o))) why = "neither friend nor guild member";
			else if (idx != 0 && (ver != a.PkDataVer || idx > a.PkList.Count || a.PkList[idx - 1] != id)) why = "list changed";
			if (why != null)
			{
				Log.Line("pk duel refused vs=" + id + " (" + why + ") acc=" + a.Name);
				s.Send(16, 24, new Writer());
				return;
			}
			a.PkTimes--;
			SendPkTimes(s, a);
			ushort mine = Power(a), theirs = Power(o);
			Battle b = new Battle((byte)EBattleKind.PLAYER_GRAB, idx);
			foreach (TBagCardData c in Team(a)) b.AddOwn(c);
			foreach (TBagCardData c in Team(o)) b.AddEnemy(c);
			ushort earned = 0;
			b.ResultKind = EBattleFunc.PLAYER_WIN;
			b.ResultFields = w =>
			{
				if (b.Result == (byte)BattleSys.win_kind.WinKindNormal)
				{
					// A win over a stronger team is worth twice.
					earned = (ushort)(theirs > mine ? 2 : 1);
					a.PkWinTimes += earned;
					a.PkList.Remove(id);
				}
				w.U16(mine).U16(theirs).U16(earned).U16(a.PkWinTimes).U8(1).U32(id);
			};
			b.Tail = w => w.Str(o.Role.FName).Str(o.Role.GName).U8(o.PkRankNickId);
			b.Fight(a, o);
			Log.Line("pk duel acc=" + a.Name + " vs=" + o.Name + " earned=" + earned + " wins=" + a.PkWinTimes + " times=" + a.PkTimes + " " + b.Summary());
			SendStatU16(s, 76, a.PkWinTimes);
			s.Send(7, 1, b.Report());
		}

		/// <summary>
		/// 16,22 u16 PKReward id: buy its rewards with win times. Reply 16,23 u8 n, n x (u8 kind, u32,
		/// u32), after the win times (3,0 type 76) and the rewards themselves; n 0 when refused.
		/// </summary>
		[Msg(16, 22)]
		static void PkReward(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			JsonElement row = default(JsonElement);
			bool found = false;
			foreach (JsonElement e in TableRows.Rows("PKReward", null))
			{
				if (TableRows.Num(e, "id") == id) { row = e; found = true; }
			}
			uint cost = found ? (uint)TableRows.Num(row, "cost") : 0;
			if (!found || a.PkWinTimes < cost)
			{
				Log.Line("pk reward refused id=" + id + " (" + (found ? "wins " + a.PkWinTimes + " < " + cost : "no such reward") + ") acc=" + a.Name);
				s.Send(16, 23, new Writer().U8(0));
				return;
			}
			a.PkWinTimes -= (ushort)cost;
			SendStatU16(s, 76, a.PkWinTimes);
			List<TRewardData> got = new List<TRewardData>();
			for (int i = 1; i <= 3; i++)
			{
				TRewardData t = new TRewardData(true);
				t.rewardKind = (byte)TableRows.Num(row, "kind" + i);
				t.rewardPraAy[0] = (uint)TableRows.Num(row, "pra" + (2 * i - 1));
				t.rewardPraAy[1] = (uint)TableRows.Num(row, "pra" + (2 * i));
				if (t.rewardKind == 0) continue;
				got.Add(t);
				if (!GiveItemReward(s, a, t.rewardKind, t.rewardPraAy[0], t.rewardPraAy[1])) GiveReward(s, a, t.rewardKind, t.rewardPraAy[0], t.rewardPraAy[1]);
			}
			Writer w = new Writer().U8(got.Count);
			foreach (TRewardData t in got) w.U8(t.rewardKind).U32(t.rewardPraAy[0]).U32(t.rewardPraAy[1]);
			Log.Line("pk reward id=" + id + " cost=" + cost + " wins=" + a.PkWinTimes + " n=" + got.Count + " acc=" + a.Name);
			s.Send(16, 23, w);
		}
	}
}
