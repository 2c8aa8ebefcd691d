// Part of the game server stand-in: the guild battle (protocol notes 3.7, activity kinds 15 GBAT
// and 17 GKING) and its rankings: joining (for the 16,3 of Activity.cs), the battle screen (16,40),
// choosing a lane (16,41), a fight (16,42 -> 7,1) and the guild leaderboards (for the 16,2 of
// Activity.cs, kinds 4-7). The activity list (16,0) and the other kinds are Activity.cs's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	/// <summary>One Actions row as the guild activities need it: id, kind and its open dates.</summary>
	public sealed class ActivityRow
	{
		public ushort ActId;
		public byte Kind;
		/// <summary>[year-2000, month, day, hour]; a year of 0 is a weekly row, always open here.</summary>
		public byte[] Available = new byte[4];
		public byte[] Remove = new byte[4];

		public bool Weekly { get { return Available[0] == 0; } }

		static DateTime At(byte[] d)
		{
			return new DateTime(2000 + d[0], Math.Max(1, (int)d[1]), Math.Max(1, (int)d[2]), Math.Min(23, (int)d[3]), 0, 0, DateTimeKind.Utc);
		}

		public bool IsOpen(DateTime now)
		{
			return Weekly || (now >= At(Available) && now < At(Remove));
		}

		/// <summary>Seconds until the row closes (a weekly row: until the week's end).</summary>
		public uint SecondsLeft(DateTime now)
		{
			DateTime end = Weekly ? now.Date.AddDays(7 - (int)now.DayOfWeek) : At(Remove);
			return (uint)Math.Max(0, Math.Min(uint.MaxValue, (end - now).TotalSeconds));
		}
	}

	public static partial class Handlers
	{
		/// <summary>ActivityKind GBAT and GKING.</summary>
		const byte KindGuildBattle = 15, KindGuildKing = 17;
		/// <summary>The opponent of a guild alone in the battle (UI026_GuildBattle shows text 10210 for it).</summary>
		const uint NoOpponent = 99999;

		static List<ActivityRow> sActivities;

		/// <summary>The Actions table's rows, in file order.</summary>
		static List<ActivityRow> Activities
		{
			get
			{
				lock (sActivityLock)
				{
					if (sActivities == null) sActivities = ReadActivities();
					return sActivities;
				}
			}
		}

		static readonly object sActivityLock = new object();

		static List<ActivityRow> ReadActivities()
		{
			List<ActivityRow> list = new List<ActivityRow>();
			foreach (JsonElement r in TableRows.Rows("Actions", null))
			{
				ActivityRow a = new ActivityRow();
				a.ActId = r.GetProperty("ActID").GetUInt16();
				a.Kind = r.GetProperty("ActKind").GetByte();
				int i = 0;
				foreach (JsonElement e in r.GetProperty("AvailableDate").EnumerateArray()) if (i < 4) a.Available[i++] = e.GetByte();
				i = 0;
				foreach (JsonElement e in r.GetProperty("RemoveDate").EnumerateArray()) if (i < 4) a.Remove[i++] = e.GetByte();
				list.Add(a);
			}
			return list;
		}

		static ActivityRow ActivityOfKind(byte kind)
		{
			foreach (ActivityRow a in Activities) if (a.Kind == kind && a.IsOpen(DateTime.UtcNow)) return a;
			return null;
		}

		/// <summary>
		/// Joining an open guild activity (16,3, answered in Activity.cs): rst 0 for a player in a
		/// guild (the client then asks 16,40), 13 not in a guild.
		/// </summary>
		static byte GuildActivityJoin(Session s)
		{
			return s.Account == null || s.World.GuildOf(s.Account) == null ? (byte)13 : (byte)0;
		}

		/// <summary>The guild a guild fights: the next guild by id that has members, else none.</summary>
		static Guild Opponent(World w, Guild g)
		{
			Guild first = null;
			foreach (Guild o in w.Guilds.Values)
			{
				if (o == g || o.Members.Count == 0) continue;
				if (first == null) first = o;
				if (o.Id > g.Id) return o;
			}
			return first;
		}

		static uint WarTotal(Guild g)
		{
			return g.WarScore[0] + g.WarScore[1] + g.WarScore[2];
		}

		/// <summary>Guilds by battle score, highest first, then oldest.</summary>
		static List<Guild> WarRanking(World w)
		{
			List<Guild> list = new List<Guild>(w.Guilds.Values);
			list.Sort((x, y) => WarTotal(x) != WarTotal(y) ? WarTotal(y).CompareTo(WarTotal(x)) : x.Id.CompareTo(y.Id));
			return list;
		}

		/// <summary>TGuildWarData: u32 guild, u8 rank, u32 front, u32 inner, u32 back.</summary>
		static void WriteWarData(Writer w, World world, Guild g)
		{
			if (g == null)
			{
				w.U32(NoOpponent).U8(0).U32(0).U32(0).U32(0);
				return;
			}
			w.U32(g.Id).U8(WarRanking(world).IndexOf(g) + 1);
			foreach (uint v in g.WarScore) w.U32(v);
		}

		/// <summary>
		/// 16,40 u8 kind: the guild battle screen. Reply 16,40 u8 res: 0 not open or not in a guild;
		/// 1, u8 kind, TGuildWarData own, TGuildWarData opponent, u8 at war, u32 seconds left, u8 bonus
		/// lane, u8 bonus %, u8 own lane, u8 last round. The war runs while the activity is open, in
		/// rounds of a day.
		/// </summary>
		[Msg(16, 40)]
		static void GuildBattleInfo(Session s, Reader r)
		{
			byte kind = r.U8();
			Guild g;
			GuildMember me;
			ActivityRow row = ActivityOfKind(kind);
			if (row == null || !InGuild(s, out g, out me))
			{
				Log.Line("guild battle info refused kind=" + kind + " acc=" + s.AccName);
				s.Send(16, 40, new Writer().U8(0));
				return;
			}
			Writer w = new Writer().U8(1).U8(kind);
			WriteWarData(w, s.World, g);
			WriteWarData(w, s.World, Opponent(s.World, g));
			// A battle round lasts until the day ends (UTC); the last one ends with the activity.
			DateTime now = DateTime.UtcNow;
			uint left = row.SecondsLeft(now);
			uint day = (uint)(now.Date.AddDays(1) - now).TotalSeconds;
			w.U8(1).U32(Math.Min(left, day)).U8(0).U8(0).U8(me.Way).U8(left <= day ? 1 : 0);
			s.Send(16, 40, w);
		}

		/// <summary>
		/// 16,41 u8 lane 1..3: choose the member's lane, once. Reply 16,41 u8 1, u8 lane (the client
		/// asks 16,40 again); u8 0 when a lane is chosen already or not in a guild.
		/// </summary>
		[Msg(16, 41)]
		static void GuildBattleLane(Session s, Reader r)
		{
			byte way = r.U8();
			Guild g;
			GuildMember me;
			if (!InGuild(s, out g, out me) || me.Way != 0 || way < 1 || way > 3)
			{
				Log.Line("guild battle lane refused way=" + way + " acc=" + s.AccName);
				s.Send(16, 41, new Writer().U8(0));
				return;
			}
			me.Way = way;
			Log.Line("guild battle lane id=" + g.Id + " way=" + way + " acc=" + s.AccName);
			s.Send(16, 41, new Writer().U8(1).U8(way));
		}

		/// <summary>Points a fight brings the lane: a win, a loss.</summary>
		const uint WinPoints = 10, LosePoints = 1;

		/// <summary>PKAct's mPKActPriceAy[2]: the coins a guild battle fight costs (0 when the table has none).</summary>
		static uint FightPrice
		{
			get
			{
				List<JsonElement> rows = TableRows.Rows("PKAct", "mPKActPriceAy");
				return rows.Count > 2 ? (uint)rows[2].GetInt64() : 0u;
			}
		}

		/// <summary>
		/// 16,42 u8 lane: fight a member of the rival guild in the lane chosen, for FightPrice coins.
		/// The 7,1 report (battle kind CHALLENGE_COROSSEUM) ends with the guild battle's result step
		/// (COROSSEUM_PLAYER_FAIL: u8 won, u32 points, u8 own cards standing, u8 rival beaten, u8 0)
		/// and its tail (u32 rival, str, str name, u8 nick, u16 pic, u16 picLv); the points go to the
		/// lane. The client waits for 7,1 and asks 16,40 when the fight has played. Without a fight the
		/// reply is 16,42 u8: 3 no rival guild, 4 not in a guild, 5 not at war (lane, coins).
		/// </summary>
		[Msg(16, 42)]
		static void GuildBattleFight(Session s, Reader r)
		{
			byte way = r.U8();
			Guild g;
			GuildMember me;
			if (!InGuild(s, out g, out me))
			{
				s.Send(16, 42, new Writer().U8(4));
				return;
			}
			Account a = s.Account;
			Guild op = Opponent(s.World, g);
			uint price = FightPrice;
			byte ret = op == null ? (byte)3 : (way < 1 || way > 3 || me.Way != way || a.Role.Coin < price || (ActivityOfKind(KindGuildBattle) == null && ActivityOfKind(KindGuildKing) == null)) ? (byte)5 : (byte)0;
			if (ret != 0)
			{
				Log.Line("guild battle fight refused ret=" + ret + " way=" + way + " acc=" + a.Name);
				s.Send(16, 42, new Writer().U8(ret));
				return;
			}
			// The rival: a member of the rival guild on the same lane, else its first member.
			GuildMember rm = op.Members.Find(m => m.Way == way) ?? op.Members[0];
			Account rival = s.World.FindByPlId(rm.PlId);
			a.Role.Coin -= price;
			SendStatU32(s, 5, a.Role.Coin);
			Battle b = new Battle((byte)EBattleKind.CHALLENGE_COROSSEUM, way);
			foreach (TBagCardData c in Team(a)) b.AddOwn(c);
			foreach (TBagCardData c in Team(rival)) b.AddEnemy(c);
			b.Fight(a, rival);
			bool won = b.Result == (byte)BattleSys.win_kind.WinKindNormal;
			uint points = won ? WinPoints : LosePoints;
			g.WarScore[way - 1] += points;
			me.BattleScore += points;
			int standing = b.Own.Count(f => f.Alive);
			// The report's last step is WAR_END (u8, u16, u16; no rewards were added): the guild
			// battle ends on its own result step instead, which UI005_Battle.EndBattle reads.
			byte[] rep = b.Report();
			if (rep[rep.Length - 6] != (byte)EBattleFunc.WAR_END) throw new InvalidOperationException("the report does not end with WAR_END");
			Writer w = new Writer().Bytes(rep.Take(rep.Length - 6).ToArray());
			w.U8((byte)EBattleFunc.COROSSEUM_PLAYER_FAIL).U8(won ? 1 : 0).U32(points).U8(standing).U8(won ? 1 : 0).U8(0);
			w.U32(rival.PlId).Str(rival.Role.FName).Str(rival.Role.GName).U8(rival.PkRankNickId).U16(rival.Role.HeadTexID).U16(rival.Role.HeadTexLV);
			Log.Line("guild battle fight id=" + g.Id + " way=" + way + " vs=" + rival.Name + " points=" + points + " acc=" + a.Name + " " + b.Summary());
			s.Send(7, 1, w);
		}

		/// <summary>TGuildRank: u16 rank, u32 score, u32 guild, u16 icon.</summary>
		static void WriteGuildRank(Writer w, List<Guild> ranking, Guild g)
		{
			if (g == null)
			{
				w.U16(0).U32(0).U32(0).U16(0);
				return;
			}
			w.U16(ranking.IndexOf(g) + 1).U32(WarTotal(g)).U32(g.Id).U16(g.Icon);
		}

		/// <summary>
		/// 16,2 u8 activity kind, u8 list, u8 old: the guild battle leaderboards (kinds 15/17). Reply
		/// 16,2 u8 kind, u8 list, u8 page 1, u8 n, n rows, then the player's own row. Lists: 4 the
		/// player's guild and its opponent, 5 and 7 (and 0, an old list) the top 20 guilds by battle
		/// score, all TGuildRank; 6 the player's guild's members by their battle score,
		/// TGuildMemberScore (u32 score, u8 guild role, u32 id, u16 pic, u16 picLv, u8 online). Other
		/// activity kinds are answered in Activity.cs (16,2).
		/// </summary>
		static void GuildRanking(Session s, byte act, byte list)
		{
			Writer w = new Writer().U8(act);
			Guild own = s.Account == null ? null : s.World.GuildOf(s.Account);
			w.U8(list).U8(1);
			if (list == 6)
			{
				List<GuildMember> members = own == null ? new List<GuildMember>() : new List<GuildMember>(own.Members);
				members.Sort((x, y) => y.BattleScore.CompareTo(x.BattleScore));
				w.U8(members.Count);
				foreach (GuildMember m in members) WriteMemberScore(w, s.World, m);
				WriteMemberScore(w, s.World, own == null ? null : own.Member(s.Account.PlId));
			}
			else
			{
				List<Guild> ranking = WarRanking(s.World);
				List<Guild> rows = new List<Guild>();
				if (list == 4)
				{
					if (own != null) rows.Add(own);
					Guild op = own == null ? null : Opponent(s.World, own);
					if (op != null) rows.Add(op);
				}
				else
				{
					rows = ranking.GetRange(0, Math.Min(20, ranking.Count));
				}
				w.U8(rows.Count);
				foreach (Guild g in rows) WriteGuildRank(w, ranking, g);
				WriteGuildRank(w, ranking, own);
			}
			Log.Line("guild ranking act=" + act + " list=" + list + " acc=" + s.AccName);
			s.Send(16, 2, w);
		}

		static void WriteMemberScore(Writer w, World world, GuildMember m)
		{
			if (m == null)
			{
				w.U32(0).U8(0).U32(0).U16(0).U16(0).U8(0);
				return;
			}
			Account a = world.FindByPlId(m.PlId);
			w.U32(m.BattleScore).U8(m.Rank).U32(m.PlId).U16(a.Role.HeadTexID).U16(a.Role.HeadTexLV).U8(OnlineStat(world, a));
		}
	}
}
