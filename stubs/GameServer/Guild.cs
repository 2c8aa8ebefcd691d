// Part of the game server stand-in: guilds (protocol notes 3.7): the guild list (18,30), a guild's
// data (18,31) and name (18,0), founding (18,34), join requests (18,33, 18,36, 18,37, 18,38), the
// member list (18,45), leaving (18,39), promote/demote/kick (18,41, 18,40), comment (18,35), icon
// (18,42) and the rename for gems (14,14 item 20, an entry of Items.cs's ItemTable). The world's
// guilds are `partial class World`; a member's guild state is `partial class Account`. Levels,
// buildings, buffs, resources and quests are in GuildBuild.cs; the guild battle and its rankings
// in GuildBattle.cs. The test command `set` (role values) is here too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	/// <summary>One member of a guild: role (EGuildRank 0 member, 1 leader, 2 sub-leader) and contribution.</summary>
	public sealed class GuildMember
	{
		public uint PlId;
		public byte Rank;
		/// <summary>Contribution points to spend (GData.SacPoint): buffs and quests cost them.</summary>
		public uint SacPoint;
		/// <summary>Contribution ever given (GData.mTotalSacPoint).</summary>
		public uint TotalSacPoint;
		/// <summary>Guild battle: the lane chosen (1 front, 2 inner, 3 back; 0 none) and the score won.</summary>
		public byte Way;
		public uint BattleScore;
	}

	public sealed class Guild
	{
		public readonly uint Id;
		public string Name;
		public string Comment = string.Empty;
		public ushort Icon = 1;
		public ushort Lv = 1;
		/// <summary>Guild resources 1..3 at index 0..2.</summary>
		public readonly uint[] Res = new uint[3];
		/// <summary>Members in joining order (the leader first).</summary>
		public readonly List<GuildMember> Members = new List<GuildMember>();
		/// <summary>PlIds of players asking to join, oldest first.</summary>
		public readonly List<uint> Requests = new List<uint>();
		/// <summary>Building levels by group 1..7 (slot 0, the guild itself, keeps Lv instead).</summary>
		public readonly byte[] BuildLv = new byte[8];
		/// <summary>Unix time a running level-up ends, by slot (0 the guild level, 1..7 buildings); 0 none.</summary>
		public readonly long[] BuildEnd = new long[8];
		/// <summary>Guild battle lane scores: front, inner, back.</summary>
		public readonly uint[] WarScore = new uint[3];

		public Guild(uint id, string name)
		{
			Id = id;
			Name = name;
		}

		public GuildMember Member(uint plId)
		{
			foreach (GuildMember m in Members)
			{
				if (m.PlId == plId) return m;
			}
			return null;
		}

		public int CountRank(byte rank)
		{
			int n = 0;
			foreach (GuildMember m in Members) if (m.Rank == rank) n++;
			return n;
		}
	}

	public sealed partial class World
	{
		public readonly SortedDictionary<uint, Guild> Guilds = new SortedDictionary<uint, Guild>();
		uint mNextGuildId = 1;
		Timer mGuildTimer;

		public Guild CreateGuild(string name)
		{
			Guild g = new Guild(mNextGuildId++, name);
			Guilds[g.Id] = g;
			if (mGuildTimer == null)
			{
				// Level-ups end on their own time: check once a second and push 18,46.
				mGuildTimer = new Timer(delegate { lock (Lock) { Handlers.GuildTick(this); } }, null, 1000, 1000);
			}
			return g;
		}

		public Guild FindGuild(uint id)
		{
			Guild g;
			return Guilds.TryGetValue(id, out g) ? g : null;
		}

		/// <summary>The guild the account belongs to, or null.</summary>
		public Guild GuildOf(Account a)
		{
			Guild g = FindGuild(a.GuildId);
			return g != null && g.Member(a.PlId) != null ? g : null;
		}
	}

	public sealed partial class Account
	{
		/// <summary>Guild buffs taken (GData.mSelfBuildBuffAy): summTime is the Unix time the buff ends.</summary>
		public TBuildBuffData[] GuildBuffs = new TBuildBuffData[3];
	}

	/// <summary>The guild tables (Org, OrgBuilding) and the dirty words (DirtyStr), as the client reads them.</summary>
	public static class GuildData
	{
		static Dictionary<ushort, TGuildLvUpData> sLv;
		static Dictionary<ushort, TGuildBuildData> sBuild;
		static List<string> sDirty;

		/// <summary>Founding needs what UI026_GuildSearch.ChkCanSetup checks; it costs the coins.</summary>
		public const ushort SetupLevel = 20;
		public const uint SetupCoin = 300000;
		public const int SetupStat = 300;

		public static Dictionary<ushort, TGuildLvUpData> Levels { get { Load(); return sLv; } }
		public static Dictionary<ushort, TGuildBuildData> Buildings { get { Load(); return sBuild; } }

		/// <summary>GFunction.ChkDirtyStr: false when the text holds a DirtyStr word (any case).</summary>
		public static bool Clean(string text)
		{
			Load();
			foreach (string d in sDirty)
			{
				if (d.Length > 0 && text.IndexOf(d, StringComparison.OrdinalIgnoreCase) >= 0) return false;
			}
			return true;
		}

		public static TGuildLvUpData Level(ushort lv)
		{
			TGuildLvUpData d;
			return Levels.TryGetValue(lv, out d) ? d : new TGuildLvUpData(true);
		}

		static readonly object sLoadLock = new object();

		/// <summary>Reads the tables once (each server's handlers run under their own lock).</summary>
		static void Load()
		{
			lock (sLoadLock)
			{
				if (sLv == null) LoadTables();
			}
		}

		static void LoadTables()
		{
			Dictionary<ushort, TGuildLvUpData> lv = new Dictionary<ushort, TGuildLvUpData>();
			sBuild = new Dictionary<ushort, TGuildBuildData>();
			sDirty = new List<string>();
			foreach (JsonElement r in TableRows.Rows("Org", null))
			{
				TGuildLvUpData d = new TGuildLvUpData(true);
				d.guildLv = (ushort)TableRows.Num(r, "guildLv");
				d.memberMax = (ushort)TableRows.Num(r, "memberMax");
				d.subLeaderMax = (byte)TableRows.Num(r, "subLeaderMax");
				for (int k = 0; k < d.needResAy.Length; k++) d.needResAy[k] = (uint)TableRows.At(r, "needResAy", k);
				d.needTime = (ushort)TableRows.Num(r, "needTime");
				lv[d.guildLv] = d;
			}
			foreach (JsonElement r in TableRows.Rows("OrgBuilding", null))
			{
				TGuildBuildData d = new TGuildBuildData(true);
				d.buildID = (ushort)TableRows.Num(r, "buildID");
				for (int k = 0; k < d.needResAy.Length; k++) d.needResAy[k] = (uint)TableRows.At(r, "needResAy", k);
				d.needTime = (ushort)TableRows.Num(r, "needTime");
				d.needGuildLv = (ushort)TableRows.Num(r, "needGuildLv");
				d.buffMark2ID = (ushort)TableRows.Num(r, "buffMark2ID");
				d.buffTime = (ushort)TableRows.Num(r, "buffTime");
				d.buffNeedSoul = (ushort)TableRows.Num(r, "buffNeedSoul");
				sBuild[d.buildID] = d;
			}
			foreach (JsonElement r in TableRows.Rows("DirtyStr", null))
			{
				JsonElement t;
				if (r.TryGetProperty("textStr", out t) && t.ValueKind == JsonValueKind.String) sDirty.Add(t.GetString());
			}
			sLv = lv;
			Log.Line("data: guild levels=" + sLv.Count + " buildings=" + sBuild.Count);
		}
	}

	public static partial class Handlers
	{
		/// <summary>EGuildRank.</summary>
		public const byte RankMember = 0, RankLeader = 1, RankSubLeader = 2;
		/// <summary>GConst.ONLINE_STAT_PIC: 0 online; offline is drawn grey (MemberInvite's fallback 3).</summary>
		const byte Online = 0, Offline = 3;

		/// <summary>The requester's guild and own member record, or false (logged) when not in one.</summary>
		static bool InGuild(Session s, out Guild g, out GuildMember m)
		{
			g = null;
			m = null;
			Account a = s.Account;
			if (a == null || !a.HasRole) return false;
			g = s.World.GuildOf(a);
			if (g == null)
			{
				Log.Line("guild: not in a guild acc=" + a.Name);
				return false;
			}
			m = g.Member(a.PlId);
			return true;
		}

		static byte OnlineStat(World w, Account a)
		{
			return w.SessionOf(a) != null ? Online : Offline;
		}

		/// <summary>TGuildData as Com_Socket.Get reads it: u32 id, u16 icon, u16 lv, u16 members, str name, str comment, 3 x u32 res.</summary>
		static void WriteGuildData(Writer w, Guild g)
		{
			w.U32(g.Id).U16(g.Icon).U16(g.Lv).U16(g.Members.Count).Str(g.Name).Str(g.Comment);
			foreach (uint v in g.Res) w.U32(v);
		}

		/// <summary>
		/// What UI026_GuildInfo.GetGuildData reads after TGuildData for the player's own guild: u8 rank,
		/// u32 sacPoint, u8 n x (u8 group, u8 level), u8 m x (u8 slot, u32 seconds left), u8 days
		/// without a sub-leader, u32 total contribution, u8 quest rewards waiting.
		/// </summary>
		static void WriteOwnGuildData(Writer w, Guild g, Account a)
		{
			GuildMember m = g.Member(a.PlId);
			w.U8(m.Rank).U32(m.SacPoint);
			w.U8(g.BuildLv.Length - 1);
			for (int i = 1; i < g.BuildLv.Length; i++) w.U8(i).U8(g.BuildLv[i]);
			long now = World.Now();
			int running = 0;
			foreach (long end in g.BuildEnd) if (end > now) running++;
			w.U8(running);
			for (int i = 0; i < g.BuildEnd.Length; i++)
			{
				if (g.BuildEnd[i] > now) w.U8(i).U32((uint)(g.BuildEnd[i] - now));
			}
			bool reward = false;
			UpdateQuests(a);
			foreach (TGuildQuestData q in a.GuildQuests) if (q.finishFlag) reward = true;
			w.U8(0).U32(m.TotalSacPoint).U8(reward ? 1 : 0);
		}

		/// <summary>Guild data as 18,31 and 18,34 carry it: TGuildData, and the own part when it is the requester's guild.</summary>
		static Writer GuildReply(Writer w, Guild g, Account a)
		{
			WriteGuildData(w, g);
			if (g.Id == a.GuildId && g.Member(a.PlId) != null)
			{
				WriteOwnGuildData(w, g, a);
			}
			return w;
		}

		/// <summary>18,0 u32 guild: its name for the client's cache. Reply 18,0 u32 id, str name; none for an unknown id.</summary>
		[Msg(18, 0)]
		static void GuildName(Session s, Reader r)
		{
			uint id = r.U32();
			Guild g = s.World.FindGuild(id);
			if (g == null)
			{
				Log.Line("guild: name of unknown guild " + id + " acc=" + s.AccName);
				return;
			}
			s.Send(18, 0, new Writer().U32(g.Id).Str(g.Name));
		}

		/// <summary>
		/// 18,30 the guild list (UI026_GuildSearch shows ten): u8 n x (u32 id, u16 icon, u16 lv,
		/// u16 members), highest level first, then oldest.
		/// </summary>
		[Msg(18, 30)]
		static void GuildList(Session s, Reader r)
		{
			List<Guild> list = new List<Guild>(s.World.Guilds.Values);
			list.Sort((x, y) => x.Lv != y.Lv ? y.Lv.CompareTo(x.Lv) : x.Id.CompareTo(y.Id));
			int n = Math.Min(list.Count, 10);
			Writer w = new Writer().U8(n);
			for (int i = 0; i < n; i++)
			{
				w.U32(list[i].Id).U16(list[i].Icon).U16(list[i].Lv).U16(list[i].Members.Count);
			}
			s.Send(18, 30, w);
		}

		/// <summary>18,31 u32 guild: its data. Reply 18,31 u8 0 (not found), or u8 1 and the guild data.</summary>
		[Msg(18, 31)]
		static void GuildInfo(Session s, Reader r)
		{
			uint id = r.U32();
			Guild g = s.World.FindGuild(id);
			if (g == null || s.Account == null)
			{
				Log.Line("guild: info of unknown guild " + id + " acc=" + s.AccName);
				s.Send(18, 31, new Writer().U8(0));
				return;
			}
			s.Send(18, 31, GuildReply(new Writer().U8(1), g, s.Account));
		}

		/// <summary>
		/// 18,34 str name: found a guild. Reply 18,34 u8 ret: 0 fail (already in a guild, empty name),
		/// 2 dirty name, 3 level/coins/stats short, 4 name in use; 1 founded, then the guild data. The
		/// coins (3,0 type 5) and the new guild id (3,0 type 84) come first, so the client reads the
		/// own part of the data.
		/// </summary>
		[Msg(18, 34)]
		static void GuildCreate(Session s, Reader r)
		{
			string name = r.Str().Trim();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte ret = 1;
			if (s.World.GuildOf(a) != null || name.Length == 0) ret = 0;
			else if (!GuildData.Clean(name)) ret = 2;
			else if (!CanFound(a)) ret = 3;
			else if (GuildNamed(s.World, name) != null) ret = 4;
			if (ret != 1)
			{
				Log.Line("guild create refused ret=" + ret + " name=" + name + " acc=" + a.Name);
				s.Send(18, 34, new Writer().U8(ret));
				return;
			}
			a.Role.Coin -= GuildData.SetupCoin;
			Guild g = s.World.CreateGuild(name);
			for (int i = 1; i < g.BuildLv.Length; i++)
			{
				// A building is upgraded from its current level's row, so each one with a first-level row starts built.
				if (GuildData.Buildings.ContainsKey((ushort)(i * 100 + 1))) g.BuildLv[i] = 1;
			}
			JoinGuild(s.World, g, a, RankLeader);
			Log.Line("guild create ok id=" + g.Id + " name=" + name + " acc=" + a.Name);
			SendStatU32(s, 5, a.Role.Coin);
			SendStatU32(s, 84, a.GuildId);
			s.Send(18, 34, GuildReply(new Writer().U8(1), g, a));
		}

		static bool CanFound(Account a)
		{
			TRoleData d = a.Role;
			if (d.LV < GuildData.SetupLevel || d.Coin < GuildData.SetupCoin) return false;
			foreach (ushort v in new ushort[] { d.Liter, d.Tech, d.Art, d.Physic, d.Other, d.Looks })
			{
				if (v < GuildData.SetupStat) return false;
			}
			return true;
		}

		static Guild GuildNamed(World w, string name)
		{
			foreach (Guild g in w.Guilds.Values)
			{
				if (string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)) return g;
			}
			return null;
		}

		/// <summary>Makes the account a member: its requests elsewhere go, its contribution starts at 0.</summary>
		static void JoinGuild(World w, Guild g, Account a, byte rank)
		{
			foreach (Guild o in w.Guilds.Values) o.Requests.Remove(a.PlId);
			GuildMember m = new GuildMember();
			m.PlId = a.PlId;
			m.Rank = rank;
			g.Members.Add(m);
			a.GuildId = g.Id;
			a.GuildRank = rank;
		}

		static void LeaveGuild(Guild g, Account a)
		{
			g.Members.Remove(g.Member(a.PlId));
			a.GuildId = 0;
			a.GuildRank = 0;
		}

		/// <summary>
		/// 18,33 u32 guild: ask to join. Reply 18,33 u8 ret: 1 asked, 2 already asked, 0 refused
		/// (no such guild, already in a guild, guild full). The leader and sub-leaders get the
		/// alert bit (18,48).
		/// </summary>
		[Msg(18, 33)]
		static void GuildApply(Session s, Reader r)
		{
			uint id = r.U32();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			Guild g = s.World.FindGuild(id);
			byte ret = 1;
			if (g == null || s.World.GuildOf(a) != null || g.Members.Count >= GuildData.Level(g.Lv).memberMax) ret = 0;
			else if (g.Requests.Contains(a.PlId)) ret = 2;
			if (ret == 1)
			{
				g.Requests.Add(a.PlId);
				Log.Line("guild apply id=" + g.Id + " acc=" + a.Name);
				foreach (GuildMember m in g.Members)
				{
					if (m.Rank == RankMember) continue;
					Account o = s.World.FindByPlId(m.PlId);
					if (o == null) continue;
					o.AlertFlag |= 1;
					Session os = s.World.SessionOf(o);
					if (os != null) os.Send(18, 48, new Writer().U8(o.AlertFlag));
				}
			}
			else
			{
				Log.Line("guild apply refused ret=" + ret + " id=" + id + " acc=" + a.Name);
			}
			s.Send(18, 33, new Writer().U8(ret));
		}

		/// <summary>
		/// 18,36 the join requests (leader and sub-leaders): u8 n x (u32 plId, u16 pic, u16 picLv,
		/// u16 level, u8 online), oldest first; the position sent back with 18,37/18,38 is 1-based in
		/// this order. Seeing them clears the alert bit.
		/// </summary>
		[Msg(18, 36)]
		static void GuildRequests(Session s, Reader r)
		{
			Guild g;
			GuildMember me;
			Writer w = new Writer();
			if (!InGuild(s, out g, out me) || me.Rank == RankMember)
			{
				s.Send(18, 36, w.U8(0));
				return;
			}
			s.Account.AlertFlag &= 0xFE;
			List<Account> list = new List<Account>();
			foreach (uint id in g.Requests)
			{
				Account o = s.World.FindByPlId(id);
				if (o != null) list.Add(o);
			}
			w.U8(list.Count);
			foreach (Account o in list)
			{
				w.U32(o.PlId).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV).U16(o.Role.LV).U8(OnlineStat(s.World, o));
			}
			s.Send(18, 36, w);
		}

		/// <summary>
		/// 18,37 u8 pos, u32 plId: approve a request. Reply 18,37 u8 ret, u32 plId: 1 joined, 0 no
		/// such request, 2 the player is in a guild now, 3 guild full, 4 no right. The new member gets
		/// 3,0 type 84.
		/// </summary>
		[Msg(18, 37)]
		static void GuildApprove(Session s, Reader r)
		{
			r.U8();
			uint id = r.U32();
			Guild g;
			GuildMember me;
			byte ret = 1;
			Account o = null;
			if (!InGuild(s, out g, out me) || me.Rank == RankMember) ret = 4;
			else if (!g.Requests.Contains(id) || (o = s.World.FindByPlId(id)) == null) ret = 0;
			else if (s.World.GuildOf(o) != null) ret = 2;
			else if (g.Members.Count >= GuildData.Level(g.Lv).memberMax) ret = 3;
			if (g != null && ret != 3 && ret != 4) g.Requests.Remove(id);
			if (ret == 1)
			{
				JoinGuild(s.World, g, o, RankMember);
				Log.Line("guild join id=" + g.Id + " acc=" + o.Name + " by=" + s.AccName);
				SendStatU32(s.World.SessionOf(o), 84, g.Id);
			}
			else
			{
				Log.Line("guild approve refused ret=" + ret + " plId=" + id + " acc=" + s.AccName);
			}
			s.Send(18, 37, new Writer().U8(ret).U32(id));
		}

		/// <summary>18,38 u8 pos, u32 plId: reject a request (no reply; the client drops it at once).</summary>
		[Msg(18, 38)]
		static void GuildReject(Session s, Reader r)
		{
			r.U8();
			uint id = r.U32();
			Guild g;
			GuildMember me;
			if (!InGuild(s, out g, out me) || me.Rank == RankMember) return;
			if (g.Requests.Remove(id)) Log.Line("guild reject plId=" + id + " id=" + g.Id + " acc=" + s.AccName);
		}

		/// <summary>
		/// 18,45 the member list: u8 n x (u8 idx, u32 plId, u16 pic, u16 picLv, u16 level, u8 online,
		/// u8 rank, u32 sacPoint, u32 totalSacPoint), the requester included (the client drops it).
		/// </summary>
		[Msg(18, 45)]
		static void GuildMembers(Session s, Reader r)
		{
			Guild g;
			GuildMember me;
			Writer w = new Writer();
			if (!InGuild(s, out g, out me))
			{
				s.Send(18, 45, w.U8(0));
				return;
			}
			w.U8(g.Members.Count);
			for (int i = 0; i < g.Members.Count; i++)
			{
				GuildMember m = g.Members[i];
				Account o = s.World.FindByPlId(m.PlId);
				w.U8(i).U32(m.PlId).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV).U16(o.Role.LV).U8(OnlineStat(s.World, o));
				w.U8(m.Rank).U32(m.SacPoint).U32(m.TotalSacPoint);
			}
			s.Send(18, 45, w);
		}

		/// <summary>18,39 leave the guild (not the leader). Reply 3,0 type 84 = 0.</summary>
		[Msg(18, 39)]
		static void GuildLeave(Session s, Reader r)
		{
			Guild g;
			GuildMember me;
			if (!InGuild(s, out g, out me)) return;
			if (me.Rank == RankLeader)
			{
				Log.Line("guild leave refused (leader) id=" + g.Id + " acc=" + s.AccName);
				return;
			}
			LeaveGuild(g, s.Account);
			Log.Line("guild leave id=" + g.Id + " acc=" + s.AccName);
			SendStatU32(s, 84, 0);
		}

		/// <summary>
		/// 18,40 u8 idx, u32 plId: expel a member (the leader anyone, a sub-leader plain members).
		/// Reply 18,40 u8 ret (1 done), u8 1, u32 plId; the member gets 3,0 type 84 = 0.
		/// </summary>
		[Msg(18, 40)]
		static void GuildKick(Session s, Reader r)
		{
			r.U8();
			uint id = r.U32();
			Guild g;
			GuildMember me;
			GuildMember t = null;
			bool ok = InGuild(s, out g, out me) && id != me.PlId && (t = g.Member(id)) != null
				&& (me.Rank == RankLeader || (me.Rank == RankSubLeader && t.Rank == RankMember));
			if (ok)
			{
				Account o = s.World.FindByPlId(id);
				LeaveGuild(g, o);
				Log.Line("guild kick id=" + g.Id + " acc=" + o.Name + " by=" + s.AccName);
				SendStatU32(s.World.SessionOf(o), 84, 0);
			}
			else
			{
				Log.Line("guild kick refused plId=" + id + " acc=" + s.AccName);
			}
			s.Send(18, 40, new Writer().U8(ok ? 1 : 0).U8(1).U32(id));
		}

		/// <summary>
		/// 18,41 u8 idx, u32 plId, u8 rank: the leader makes a sub-leader the leader (1; the old
		/// leader becomes a sub-leader), a member a sub-leader (2, up to the level's limit), or a
		/// sub-leader a member (0). Reply 18,41 u8 ret, u8 up, u32 plId, u8 rank; each changed member
		/// online gets 18,47 u8 1, u32 plId, u8 rank.
		/// </summary>
		[Msg(18, 41)]
		static void GuildSetRank(Session s, Reader r)
		{
			r.U8();
			uint id = r.U32();
			byte rank = r.U8();
			Guild g;
			GuildMember me;
			GuildMember t = null;
			bool ok = InGuild(s, out g, out me) && me.Rank == RankLeader && id != me.PlId && (t = g.Member(id)) != null;
			if (ok)
			{
				if (rank == RankLeader) ok = t.Rank == RankSubLeader;
				else if (rank == RankSubLeader) ok = t.Rank == RankMember && g.CountRank(RankSubLeader) < GuildData.Level(g.Lv).subLeaderMax;
				else if (rank == RankMember) ok = t.Rank == RankSubLeader;
				else ok = false;
			}
			if (!ok)
			{
				Log.Line("guild rank refused plId=" + id + " rank=" + rank + " acc=" + s.AccName);
				s.Send(18, 41, new Writer().U8(0).U8(0).U32(id).U8(t != null ? t.Rank : (byte)0));
				return;
			}
			SetMemberRank(s.World, t, rank);
			Log.Line("guild rank id=" + g.Id + " plId=" + id + " rank=" + rank + " by=" + s.AccName);
			s.Send(18, 41, new Writer().U8(1).U8(rank != RankMember ? 1 : 0).U32(id).U8(rank));
			Session ts = s.World.SessionOf(s.World.FindByPlId(id));
			if (ts != null) ts.Send(18, 47, new Writer().U8(1).U32(id).U8(rank));
			if (rank == RankLeader)
			{
				SetMemberRank(s.World, me, RankSubLeader);
				Log.Line("guild rank id=" + g.Id + " plId=" + me.PlId + " rank=" + RankSubLeader + " by=" + s.AccName);
				s.Send(18, 47, new Writer().U8(1).U32(me.PlId).U8(RankSubLeader));
			}
		}

		static void SetMemberRank(World w, GuildMember m, byte rank)
		{
			m.Rank = rank;
			Account a = w.FindByPlId(m.PlId);
			if (a != null) a.GuildRank = rank;
		}

		/// <summary>18,35 str: the guild's comment (leader and sub-leaders). Reply 18,35 u8 ret (0 refused).</summary>
		[Msg(18, 35)]
		static void GuildComment(Session s, Reader r)
		{
			string text = r.Str();
			Guild g;
			GuildMember me;
			bool ok = InGuild(s, out g, out me) && me.Rank != RankMember && GuildData.Clean(text);
			if (ok)
			{
				g.Comment = text;
				Log.Line("guild comment id=" + g.Id + " text=" + text + " acc=" + s.AccName);
			}
			else
			{
				Log.Line("guild comment refused acc=" + s.AccName);
			}
			s.Send(18, 35, new Writer().U8(ok ? 1 : 0));
		}

		/// <summary>
		/// 18,42 u16 icon: the guild's icon (leader and sub-leaders; icon i opens at guild level
		/// (i-1)*10, as the picker shows). Reply 18,42 u8 ret, u16 icon.
		/// </summary>
		[Msg(18, 42)]
		static void GuildIcon(Session s, Reader r)
		{
			ushort icon = r.U16();
			Guild g;
			GuildMember me;
			bool ok = InGuild(s, out g, out me) && me.Rank != RankMember && icon >= 1 && icon <= 3 && g.Lv >= (icon - 1) * 10;
			if (ok)
			{
				g.Icon = icon;
				Log.Line("guild icon id=" + g.Id + " icon=" + icon + " acc=" + s.AccName);
			}
			else
			{
				Log.Line("guild icon refused icon=" + icon + " acc=" + s.AccName);
			}
			s.Send(18, 42, new Writer().U8(ok ? 1 : 0).U16(ok ? icon : (g != null ? g.Icon : (ushort)0)));
		}

		/// <summary>
		/// 14,14 item 20 (EBuff.PveGuild_ChangeName), for mGemPriceAy[5] gems: str name. The leader
		/// renames the guild; the reply tail is the new name (NetMsg_014_014 case 20). Refused
		/// (14,14 u8 3) for a member who is not the leader, an empty or dirty name, or one in use.
		/// </summary>
		public static ItemDef GuildRenameItem()
		{
			return new ItemDef
			{
				Price = a => ShopGemPrice(5),
				Buy = (s, r, tail) =>
				{
					string name = r.Str().Trim();
					Guild g;
					GuildMember me;
					if (!InGuild(s, out g, out me) || me.Rank != RankLeader || name.Length == 0 || !GuildData.Clean(name) || GuildNamed(s.World, name) != null)
					{
						Log.Line("guild rename refused name=" + name + " acc=" + s.AccName);
						return false;
					}
					g.Name = name;
					Log.Line("guild rename id=" + g.Id + " name=" + name + " acc=" + s.AccName);
					tail.Str(name);
					return true;
				},
			};
		}

		/// <summary>
		/// The test command `set ACCOUNT KEY VALUE [KEY VALUE ...]` (Commands.cs passes it here):
		/// keys lv, coin, gem, liter, tech, art, physic, other, looks (role values, pushed as 3,0 when
		/// online), pref1..pref6 (relation with a character, 3,0 type 55), guildlv (the level of the
		/// account's guild). Returns false for another command.
		/// </summary>
		public static bool AreaCommand(string cmd, string[] p, World w, Account a, Session s)
		{
			if (cmd != "set") return false;
			for (int i = 2; i + 1 < p.Length; i += 2)
			{
				string key = p[i].ToLowerInvariant();
				uint v = uint.Parse(p[i + 1], CultureInfo.InvariantCulture);
				switch (key)
				{
					case "lv": a.Role.LV = (ushort)v; SendStatU16(s, 4, a.Role.LV); break;
					case "coin": a.Role.Coin = v; SendStatU32(s, 5, v); break;
					case "gem": a.Role.Gem = v; SendStatU32(s, 7, v); break;
					case "liter": a.Role.Liter = (ushort)v; SendStatU16(s, 9, (ushort)v); break;
					case "tech": a.Role.Tech = (ushort)v; SendStatU16(s, 10, (ushort)v); break;
					case "art": a.Role.Art = (ushort)v; SendStatU16(s, 11, (ushort)v); break;
					case "physic": a.Role.Physic = (ushort)v; SendStatU16(s, 12, (ushort)v); break;
					case "other": a.Role.Other = (ushort)v; SendStatU16(s, 13, (ushort)v); break;
					case "looks": a.Role.Looks = (ushort)v; SendStatU16(s, 14, (ushort)v); break;
					case "guildlv":
						Guild g = w.GuildOf(a);
						if (g == null) { Log.Line("cmd error: set guildlv acc=" + a.Name + " has no guild"); continue; }
						g.Lv = (ushort)v;
						break;
					default:
						int c;
						if (key.StartsWith("pref") && int.TryParse(key.Substring(4), out c) && c >= 1 && c <= a.Relation.relationAy.Length)
						{
							a.Relation.relationAy[c - 1].Preference = v;
							if (s != null) s.Send(3, 0, new Writer().U16(55).U8(c).U32(v));
							break;
						}
						Log.Line("cmd error: set " + key);
						continue;
				}
				Log.Line("set acc=" + a.Name + " " + key + "=" + v);
			}
			return true;
		}
	}
}
