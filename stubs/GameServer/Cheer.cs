// Part of the game server stand-in: the cheer (camp) event (protocol notes 3.8, UI025_Cheer and
// UI025_CheerPK). The cheer activity's Parameter holds the camps' cards (one girl each); a player
// who joins cheers for the camp with the fewest players and may change camp once for free, then
// for gems (14,14 item 15). Its screen (16,30): the camps ranked by the scores banked for them. The
// fight screen (16,32): the player's team (itself and up to two players of its camp), a rival team
// of another camp, the wins in a row and the scores. A fight (16,33, PKAct's first price in coins)
// raises the unbanked score by PKAct's score for the wins in a row and the team's bonus, a loss
// loses it; banking it (16,35) adds it to the player's total and to the camp's. A reset (16,34,
// PKAct's second price) finds another rival. The team fights with each member's lineup card (16,36
// / 16,37; 16,38 tells a change).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class Account
	{
		/// <summary>Camp cheered for (1-based as the activity lists them, 0 none), changes made, rival.</summary>
		public byte CheerCamp;
		public byte CheerChanges;
		public uint CheerRival;
		/// <summary>Wins in a row, the unbanked score and the banked total.</summary>
		public byte CheerStreak;
		public uint CheerScore;
		public uint CheerTotal;
		/// <summary>The lineup (TPKSetCardData by kind 0-3: main card, then weapon, armour, accessory supports).</summary>
		public TPKSetCardData[] CheerCards;
	}

	public sealed partial class World
	{
		/// <summary>Scores banked for each camp, by camp number.</summary>
		public readonly Dictionary<byte, uint> CampScore = new Dictionary<byte, uint>();
	}

	public static partial class Handlers
	{
		/// <summary>Gems a camp change costs after the free one (item 15).</summary>
		const uint CheerChangePrice = 10;
		/// <summary>Score bonus in percent for each other member of the team.</summary>
		const ushort CheerTeamBonus = 10;

		/// <summary>The cheer activity's camps (cards), in order.</summary>
		static List<ushort> Camps()
		{
			List<ushort> camps = new List<ushort>();
			ActivityRow row = ActivityByKind(KindCheer);
			if (row == null) return camps;
			foreach (uint c in Info(row.ActId).Parameter) if (c != 0) camps.Add((ushort)c);
			return camps;
		}

		/// <summary>PKAct's mPKActPriceAy[i] (0 a fight, 1 a reset), 0 when missing.</summary>
		static uint PkActPrice(int i)
		{
			List<JsonElement> rows = TableRows.Rows("PKAct", "mPKActPriceAy");
			return rows.Count > i ? (uint)rows[i].GetInt64() : 0u;
		}

		/// <summary>PKAct's score for so many wins in a row (the highest row for more).</summary>
		static uint PkActScore(byte wins)
		{
			uint score = 0;
			int best = -1;
			foreach (JsonElement r in TableRows.Rows("PKAct", "mPKActScoreDicAy"))
			{
				int n = (int)TableRows.Num(r, "wins");
				if (n <= wins && n > best)
				{
					best = n;
					score = (uint)TableRows.Num(r, "score");
				}
			}
			return score;
		}

		/// <summary>Players of a camp with a role, by plId.</summary>
		static List<Account> CampPlayers(World w, byte camp)
		{
			List<Account> list = new List<Account>();
			foreach (Account o in w.Accounts.Values) if (o.HasRole && o.CheerCamp == camp) list.Add(o);
			list.Sort((x, y) => x.PlId.CompareTo(y.PlId));
			return list;
		}

		/// <summary>A player's team: itself and up to two other players of its camp.</summary>
		static List<Account> CheerTeam(Account a)
		{
			List<Account> team = new List<Account> { a };
			foreach (Account o in CampPlayers(a.World, a.CheerCamp)) if (o != a && team.Count < 3) team.Add(o);
			return team;
		}

		/// <summary>The rival: the account's one if still in another camp, else the first player of another camp after it.</summary>
		static Account CheerRival(Account a, bool next)
		{
			List<Account> others = new List<Account>();
			foreach (Account o in a.World.Accounts.Values) if (o.HasRole && o.CheerCamp != 0 && o.CheerCamp != a.CheerCamp) others.Add(o);
			others.Sort((x, y) => x.PlId.CompareTo(y.PlId));
			if (others.Count == 0) return null;
			int at = others.FindIndex(o => o.PlId == a.CheerRival);
			if (at >= 0 && !next) return others[at];
			Account r = others[(at + 1) % others.Count];
			a.CheerRival = r.PlId;
			return r;
		}

		/// <summary>The card at a lineup place: bag 0 is the equipment (idx 1-19) or the supports (20 on), else a bag page.</summary>
		static TBagCardData CardAt(Account a, byte bag, byte idx)
		{
			if (bag == 0)
			{
				if (idx >= 1 && idx < 20 && idx <= a.Equip.CardDataAy.Length) return a.Equip.CardDataAy[idx - 1];
				if (idx >= 20 && idx - 20 < a.Support.supportCardAy.Length) return a.Support.supportCardAy[idx - 20];
			}
			else if (bag <= a.Bag.bagVolume && idx >= 1 && idx <= ClientSizes.BagSlots)
			{
				return a.Bag.RoleBagAy[bag - 1].CardDataAy[idx - 1];
			}
			return new TBagCardData(true);
		}

		/// <summary>The lineup; a new one's main card is the first character card equipped, else in the bag.</summary>
		static TPKSetCardData[] Lineup(Account a)
		{
			if (a.CheerCards != null) return a.CheerCards;
			TPKSetCardData[] l = new TPKSetCardData[4];
			for (byte k = 0; k < 4; k++)
			{
				l[k] = new TPKSetCardData(true);
				l[k].kind = k;
			}
			for (int i = 0; i < a.Equip.CardDataAy.Length && l[0].cardid == 0; i++)
			{
				TBagCardData c = a.Equip.CardDataAy[i];
				if (c.cardId != 0 && GameData.KindOf(c.cardId) == 1) { l[0].idx = (byte)(i + 1); l[0].cardid = c.cardId; }
			}
			for (int p = 0; p < a.Bag.bagVolume && l[0].cardid == 0; p++)
			{
				TBagCardData[] cards = a.Bag.RoleBagAy[p].CardDataAy;
				for (int i = 0; i < cards.Length && l[0].cardid == 0; i++)
				{
					if (cards[i].cardId != 0 && GameData.KindOf(cards[i].cardId) == 1) { l[0].bagidx = (byte)(p + 1); l[0].idx = (byte)(i + 1); l[0].cardid = cards[i].cardId; }
				}
			}
			a.CheerCards = l;
			return l;
		}

		/// <summary>A member's main card as it is now (empty when it moved away).</summary>
		static TBagCardData MainCard(Account a)
		{
			TPKSetCardData m = Lineup(a)[0];
			TBagCardData c = CardAt(a, m.bagidx, m.idx);
			return c.cardId == m.cardid ? c : new TBagCardData(true);
		}

		/// <summary>TPKActRoleData: u16 card, u8 rank, u16 lv, u16 head, u16 head level, u32 id (all 0 for nobody).</summary>
		static void WriteTeamRole(Writer w, Account o)
		{
			if (o == null)
			{
				w.U16(0).U8(0).U16(0).U16(0).U16(0).U32(0);
				return;
			}
			TBagCardData c = MainCard(o);
			w.U16(c.cardId).U8(c.rank).U16(c.ranklv).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV).U32(o.PlId);
		}

		/// <summary>
		/// 16,30: the cheer screen (as a push after joining, or asked from the fight screen). u8 0
		/// (not blind), u8 n, n x (u16 card, u8 rank, u32 camp score), u8 own camp, u32 own unbanked
		/// score, u8 1 (a change can be asked for).
		/// </summary>
		[Msg(16, 30)]
		static void CheerScreen(Session s, Reader r)
		{
			if (s.Account == null || !s.Account.HasRole) return;
			SendCheer(s);
		}

		static void SendCheer(Session s)
		{
			Account a = s.Account;
			List<ushort> camps = Camps();
			if (a.CheerCamp == 0 && camps.Count > 0)
			{
				byte best = 1;
				for (byte c = 1; c <= camps.Count; c++) if (CampPlayers(a.World, c).Count < CampPlayers(a.World, best).Count) best = c;
				a.CheerCamp = best;
				Log.Line("cheer camp acc=" + a.Name + " camp=" + best + " card=" + camps[best - 1]);
			}
			Writer w = new Writer().U8(0).U8(camps.Count);
			for (byte c = 1; c <= camps.Count; c++) w.U16(camps[c - 1]).U8(CampRank(a.World, camps.Count, c)).U32(CampScoreOf(a.World, c));
			w.U8(a.CheerCamp).U32(a.CheerScore).U8(1);
			Log.Line("cheer screen acc=" + a.Name + " camp=" + a.CheerCamp + " score=" + a.CheerScore);
			s.Send(16, 30, w);
		}

		static uint CampScoreOf(World w, byte camp)
		{
			uint v;
			return w.CampScore.TryGetValue(camp, out v) ? v : 0;
		}

		/// <summary>A camp's place: by banked score, the lower number first on a tie.</summary>
		static byte CampRank(World w, int n, byte camp)
		{
			int rank = 1;
			for (byte c = 1; c <= n; c++)
			{
				if (c != camp && (CampScoreOf(w, c) > CampScoreOf(w, camp) || (CampScoreOf(w, c) == CampScoreOf(w, camp) && c < camp))) rank++;
			}
			return (byte)rank;
		}

		/// <summary>
		/// 16,31 u8 camp, u16 its card: change camp. Reply 16,31 u8 1, u8 camp, u16 card (changed,
		/// the unbanked score and the wins in a row are lost); 4, u32 gems after the free change (the
		/// client buys it, item 15); 2 that camp already; 0 no such camp.
		/// </summary>
		[Msg(16, 31)]
		static void CheerChange(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte camp = r.U8();
			ushort card = r.U16();
			List<ushort> camps = Camps();
			Writer w = new Writer();
			if (camp < 1 || camp > camps.Count || camps[camp - 1] != card) w.U8(0);
			else if (camp == a.CheerCamp) w.U8(2);
			else if (a.CheerChanges > 0) w.U8(4).U32(CheerChangePrice);
			else
			{
				ChangeCamp(a, camp, "free");
				w.U8(1).U8(camp).U16(card);
			}
			Log.Line("cheer change acc=" + a.Name + " to=" + camp + " ret=" + w.ToArray()[0]);
			s.Send(16, 31, w);
		}

		static void ChangeCamp(Account a, byte camp, string how)
		{
			a.CheerCamp = camp;
			a.CheerChanges++;
			a.CheerScore = 0;
			a.CheerStreak = 0;
			a.CheerRival = 0;
			Log.Line("cheer camp acc=" + a.Name + " camp=" + camp + " (" + how + ")");
		}

		/// <summary>Item 15 of 14,14: a camp change for gems (u8 camp, u16 card); the change comes as 16,31 u8 1.</summary>
		public static ItemDef CheerChangeItem()
		{
			return new ItemDef
			{
				Price = a => CheerChangePrice,
				Refuse = a => a.CheerCamp == 0 ? "no camp" : null,
				Buy = (s, r, w) =>
				{
					Account a = s.Account;
					byte camp = r.U8();
					ushort card = r.U16();
					List<ushort> camps = Camps();
					if (camp < 1 || camp > camps.Count || camps[camp - 1] != card || camp == a.CheerCamp) return false;
					ChangeCamp(a, camp, "gems");
					s.Send(16, 31, new Writer().U8(1).U8(camp).U16(card));
					return true;
				},
			};
		}

		/// <summary>
		/// 16,32: the fight screen. Reply 16,32 u8 1, 3 x TPKActRoleData (the team), the rival's,
		/// 2 x (u16 head, u16 level) of the rival's team mates, u8 wins in a row, u32 total, u32
		/// unbanked score, u8 own place in the team, u16 bonus %; u8 0 no rival, 2 the event is off.
		/// </summary>
		[Msg(16, 32)]
		static void CheerFightScreen(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			SendCheerFight(s, a);
		}

		static void SendCheerFight(Session s, Account a)
		{
			ActivityRow row = ActivityByKind(KindCheer);
			Account rival = a.CheerCamp == 0 ? null : CheerRival(a, false);
			if (!IsOn(a.World, row) || rival == null)
			{
				byte ret = IsOn(a.World, row) ? (byte)0 : (byte)2;
				Log.Line("cheer fight screen refused ret=" + ret + " acc=" + a.Name);
				s.Send(16, 32, new Writer().U8(ret));
				return;
			}
			List<Account> team = CheerTeam(a);
			Writer w = new Writer().U8(1);
			for (int i = 0; i < 3; i++) WriteTeamRole(w, i < team.Count ? team[i] : null);
			WriteTeamRole(w, rival);
			List<Account> mates = CheerTeam(rival);
			for (int i = 1; i <= 2; i++)
			{
				if (i < mates.Count) w.U16(mates[i].Role.HeadTexID).U16(mates[i].Role.HeadTexLV);
				else w.U16(0).U16(0);
			}
			w.U8(a.CheerStreak).U32(a.CheerTotal).U32(a.CheerScore).U8(1).U16(CheerTeamBonus * (team.Count - 1));
			Log.Line("cheer fight screen acc=" + a.Name + " team=" + team.Count + " rival=" + rival.PlId + " streak=" + a.CheerStreak + " score=" + a.CheerScore + " total=" + a.CheerTotal);
			s.Send(16, 32, w);
		}

		/// <summary>
		/// 16,33: fight the rival team for PKAct's first price. The 7,1 report (kind
		/// ARENA_NUMBER_SEVEN) ends with PLAYER_FAIL (u8 won, u32 unbanked score, u8 wins in a row,
		/// u8 how: 3 no card fell, 2 won, 1 one card left) and the rival (u32 id, u32 its total, str,
		/// str, u8 nick); the next 16,32 brings the next rival. Refused with 16,33 u8 0 (coins) or 1
		/// (no rival).
		/// </summary>
		[Msg(16, 33)]
		static void CheerFight(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			uint price = PkActPrice(0);
			Account rival = a.CheerCamp == 0 ? null : CheerRival(a, false);
			if (a.Role.Coin < price || rival == null)
			{
				Log.Line("cheer fight refused acc=" + a.Name + " (" + (rival == null ? "no rival" : "coins") + ")");
				s.Send(16, 33, new Writer().U8(rival == null ? 1 : 0));
				return;
			}
			a.Role.Coin -= price;
			SendStatU32(s, 5, a.Role.Coin);
			List<Account> team = CheerTeam(a);
			Battle b = new Battle((byte)EBattleKind.ARENA_NUMBER_SEVEN, a.CheerCamp);
			foreach (Account o in team) b.AddOwn(MainCard(o));
			foreach (Account o in CheerTeam(rival)) b.AddEnemy(MainCard(o));
			b.ResultKind = EBattleFunc.PLAYER_FAIL;
			b.ResultFields = w =>
			{
				bool won = b.Result == (byte)BattleSys.win_kind.WinKindNormal;
				if (won)
				{
					a.CheerStreak++;
					a.CheerScore += PkActScore(a.CheerStreak) * (100u + CheerTeamBonus * (uint)(team.Count - 1)) / 100u;
				}
				else
				{
					a.CheerStreak = 0;
					a.CheerScore = 0;
				}
				int standing = b.Own.FindAll(f => f.Alive).Count;
				w.U32(a.CheerScore).U8(a.CheerStreak).U8(!won ? 0 : standing == b.Own.Count ? 3 : standing > 1 ? 2 : 1);
			};
			b.Tail = w => w.U32(rival.PlId).U32(rival.CheerTotal).Str(rival.Role.FName).Str(rival.Role.GName).U8(rival.PkRankNickId);
			b.Fight(a, rival);
			Log.Line("cheer fight acc=" + a.Name + " vs=" + rival.Name + " streak=" + a.CheerStreak + " score=" + a.CheerScore + " " + b.Summary());
			s.Send(7, 1, b.Report());
			CheerRival(a, true);
		}

		/// <summary>16,34: another rival for PKAct's second price. Reply 16,34 u8 1 and the fight screen (16,32); u8 0 not enough coins.</summary>
		[Msg(16, 34)]
		static void CheerReset(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			uint price = PkActPrice(1);
			if (a.Role.Coin < price)
			{
				Log.Line("cheer reset refused acc=" + a.Name + " (coins)");
				s.Send(16, 34, new Writer().U8(0));
				return;
			}
			a.Role.Coin -= price;
			SendStatU32(s, 5, a.Role.Coin);
			Account rival = CheerRival(a, true);
			Log.Line("cheer reset acc=" + a.Name + " rival=" + (rival == null ? 0 : rival.PlId));
			s.Send(16, 34, new Writer().U8(1));
			SendCheerFight(s, a);
		}

		/// <summary>16,35: bank the unbanked score into the total and the camp's. Reply 16,35 u32 total, u32 unbanked (0).</summary>
		[Msg(16, 35)]
		static void CheerBank(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			uint banked = a.CheerScore;
			a.CheerTotal += banked;
			a.World.CampScore[a.CheerCamp] = CampScoreOf(a.World, a.CheerCamp) + banked;
			a.CheerScore = 0;
			a.CheerStreak = 0;
			Log.Line("cheer bank acc=" + a.Name + " banked=" + banked + " total=" + a.CheerTotal + " camp=" + a.CheerCamp + " campscore=" + CampScoreOf(a.World, a.CheerCamp));
			s.Send(16, 35, new Writer().U32(a.CheerTotal).U32(a.CheerScore));
		}

		/// <summary>
		/// 16,36 u8 kind, u8 bag, u8 idx, u16 card: put a card in the lineup (a support place may be
		/// emptied with zeros; the main card may not). Reply 16,36 u8 1, TPKSetCardData; u8 0 when
		/// the card is not there. A new main card is told as 16,38 (u8 place in the team, TPKActRoleData).
		/// </summary>
		[Msg(16, 36)]
		static void CheerSetCard(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte kind = r.U8();
			byte bag = r.U8();
			byte idx = r.U8();
			ushort card = r.U16();
			TPKSetCardData[] l = Lineup(a);
			bool empty = card == 0 && kind > 0;
			if (kind > 3 || (!empty && (card == 0 || CardAt(a, bag, idx).cardId != card)))
			{
				Log.Line("cheer card refused acc=" + a.Name + " kind=" + kind + " bag=" + bag + " idx=" + idx + " card=" + card);
				s.Send(16, 36, new Writer().U8(0));
				return;
			}
			l[kind].bagidx = bag;
			l[kind].idx = idx;
			l[kind].cardid = card;
			Log.Line("cheer card acc=" + a.Name + " kind=" + kind + " card=" + card);
			s.Send(16, 36, new Writer().U8(1).U8(kind).U8(bag).U8(idx).U16(card));
			if (kind == 0)
			{
				Writer w = new Writer().U8(1);
				WriteTeamRole(w, a);
				s.Send(16, 38, w);
			}
		}

		/// <summary>16,37: the lineup. Reply 16,37 u8 4, 4 x TPKSetCardData (u8 kind, u8 bag, u8 idx, u16 card).</summary>
		[Msg(16, 37)]
		static void CheerLineup(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			TPKSetCardData[] l = Lineup(a);
			Writer w = new Writer().U8(l.Length);
			foreach (TPKSetCardData c in l) w.U8(c.kind).U8(c.bagidx).U8(c.idx).U16(c.cardid);
			Log.Line("cheer lineup acc=" + a.Name + " main=" + l[0].cardid);
			s.Send(16, 37, w);
		}
	}
}
