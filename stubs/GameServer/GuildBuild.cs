// Part of the game server stand-in: a guild's growth (protocol notes 3.7): level-ups of the guild and
// its buildings (18,44, ended by time: 18,46; sped up for gems through 14,14 item 18: 18,49),
// buffs (18,3, 18,2), donating resources (18,43), turning stats into resources (18,1 -> 3,0) and
// guild quests (18,7, 18,5, 18,6, sped up through 14,14 items 19/21/22). The 14,14 items are
// entries of Items.cs's ItemTable.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>The row a running level-up of a slot was paid from: minutes it takes (needTime).</summary>
		static uint BuildMinutes(Guild g, int slot)
		{
			if (slot == 0) return GuildData.Level(g.Lv).needTime;
			TGuildBuildData b;
			return GuildData.Buildings.TryGetValue((ushort)(slot * 100 + g.BuildLv[slot]), out b) ? b.needTime : 0u;
		}

		static void SendToMembers(World w, Guild g, byte k1, byte k2, Writer payload, Session except)
		{
			byte[] data = payload.ToArray();
			foreach (GuildMember m in g.Members)
			{
				Session ms = w.SessionOf(w.FindByPlId(m.PlId));
				if (ms != null && ms != except) ms.Send(k1, k2, data);
			}
		}

		/// <summary>
		/// 18,44 u16 slot (0 the guild, 1..7 a building), u8 level: start a level-up (leader and
		/// sub-leaders), paid from the guild's resources by the current level's row, for its needTime
		/// minutes. The guild level needs the next level's row; a building its guild level and no
		/// other building running. Reply 18,44 u8 ret, u16 slot, u8 1, 3 x u32 guild resources, then
		/// (ret 1) u32 seconds; the other members online get 18,49 u16 slot, u32 seconds.
		/// </summary>
		[Msg(18, 44)]
		static void GuildLevelUp(Session s, Reader r)
		{
			ushort slot = r.U16();
			byte level = r.U8();
			Guild g;
			GuildMember me;
			if (!InGuild(s, out g, out me))
			{
				s.Send(18, 44, new Writer().U8(0).U16(slot).U8(1).U32(0).U32(0).U32(0));
				return;
			}
			long now = World.Now();
			uint[] need = null;
			uint minutes = 0;
			string why = null;
			if (me.Rank == RankMember) why = "no right";
			else if (slot >= g.BuildEnd.Length) why = "no such slot";
			else if (g.BuildEnd[slot] > now) why = "running";
			else if (slot == 0)
			{
				TGuildLvUpData row = GuildData.Level(g.Lv);
				if (level != g.Lv + 1 || row.guildLv == 0 || GuildData.Level(level).guildLv == 0) why = "no next level";
				else { need = row.needResAy; minutes = row.needTime; }
			}
			else
			{
				TGuildBuildData row;
				if (level != g.BuildLv[slot] + 1 || !GuildData.Buildings.TryGetValue((ushort)(slot * 100 + g.BuildLv[slot]), out row)
					|| !GuildData.Buildings.ContainsKey((ushort)(slot * 100 + level))) why = "no next level";
				else if (row.needGuildLv > g.Lv) why = "guild level";
				else
				{
					for (int i = 1; i < g.BuildEnd.Length; i++) if (g.BuildEnd[i] > now) why = "another building running";
					need = row.needResAy;
					minutes = row.needTime;
				}
			}
			if (why == null)
			{
				for (int i = 0; i < 3; i++) if (g.Res[i] < need[i]) why = "resources";
			}
			Writer w = new Writer().U8(why == null ? 1 : 0).U16(slot).U8(1);
			if (why != null)
			{
				Log.Line("guild levelup refused slot=" + slot + " (" + why + ") acc=" + s.AccName);
				foreach (uint v in g.Res) w.U32(v);
				s.Send(18, 44, w);
				return;
			}
			for (int i = 0; i < 3; i++) g.Res[i] -= need[i];
			uint secs = minutes * 60;
			g.BuildEnd[slot] = now + secs;
			Log.Line("guild levelup start id=" + g.Id + " slot=" + slot + " level=" + level + " secs=" + secs + " acc=" + s.AccName);
			foreach (uint v in g.Res) w.U32(v);
			w.U32(secs);
			s.Send(18, 44, w);
			SendToMembers(s.World, g, 18, 49, new Writer().U16(slot).U32(secs), s);
		}

		/// <summary>Once a second: level-ups whose time is up end, and every member online gets 18,46 u16 slot, u16 level.</summary>
		public static void GuildTick(World w)
		{
			long now = World.Now();
			foreach (Guild g in w.Guilds.Values)
			{
				for (int slot = 0; slot < g.BuildEnd.Length; slot++)
				{
					if (g.BuildEnd[slot] == 0 || g.BuildEnd[slot] > now) continue;
					g.BuildEnd[slot] = 0;
					ushort level;
					if (slot == 0) level = ++g.Lv;
					else level = ++g.BuildLv[slot];
					Log.Line("guild levelup done id=" + g.Id + " slot=" + slot + " level=" + level);
					SendToMembers(w, g, 18, 46, new Writer().U16(slot).U16(level), null);
				}
			}
		}

		/// <summary>
		/// 14,14 item 18 (EBuff.PveGuild_GuildLvUp), for mGemPriceAy[3] gems: u16 slot. Takes half a
		/// running level-up's time off, while more than that half is left (UI026_GuildBuild.
		/// ChkCanSpeedUp); every member online gets 18,49 u16 slot, u32 seconds left. The reply has
		/// no tail; refused (14,14 u8 3) when nothing of the kind runs.
		/// </summary>
		public static ItemDef GuildRushItem()
		{
			return new ItemDef
			{
				Price = a => ShopGemPrice(3),
				Buy = (s, r, tail) =>
				{
					ushort slot = r.U16();
					Guild g;
					GuildMember me;
					long now = World.Now();
					if (!InGuild(s, out g, out me) || slot >= g.BuildEnd.Length || g.BuildEnd[slot] - now <= BuildMinutes(g, slot) * 60 / 2)
					{
						Log.Line("guild rush refused slot=" + slot + " acc=" + s.AccName);
						return false;
					}
					g.BuildEnd[slot] -= BuildMinutes(g, slot) * 60 / 2;
					uint left = (uint)(g.BuildEnd[slot] - now);
					Log.Line("guild rush id=" + g.Id + " slot=" + slot + " left=" + left + " acc=" + s.AccName);
					SendToMembers(s.World, g, 18, 49, new Writer().U16(slot).U32(left), null);
					return true;
				},
			};
		}

		/// <summary>
		/// 18,3 the buffs taken: u8 ret (1 in a guild), u8 n x (u16 buildId, u8 slot 1..3, u32 seconds
		/// left, u32 sn), the ones still running.
		/// </summary>
		[Msg(18, 3)]
		static void GuildBuffs(Session s, Reader r)
		{
			Guild g;
			GuildMember me;
			if (!InGuild(s, out g, out me))
			{
				s.Send(18, 3, new Writer().U8(0).U8(0));
				return;
			}
			long now = World.Now();
			TBuildBuffData[] buffs = s.Account.GuildBuffs;
			int n = 0;
			foreach (TBuildBuffData b in buffs) if (b.buildID != 0 && b.summTime > now) n++;
			Writer w = new Writer().U8(1).U8(n);
			for (int i = 0; i < buffs.Length; i++)
			{
				if (buffs[i].buildID != 0 && buffs[i].summTime > now) w.U16(buffs[i].buildID).U8(i + 1).U32((uint)(buffs[i].summTime - now)).U32(buffs[i].summSN);
			}
			s.Send(18, 3, w);
		}

		/// <summary>
		/// 18,2 u16 buildId: take a building's buff (its level built) for buffNeedSoul contribution
		/// points, for buffTime minutes. It replaces a running buff of the same kind, else takes a free
		/// slot, else the oldest. Reply 18,2 u8 ret (0 refused), u16 buildId, u8 slot 1..3, u32
		/// seconds, u32 sn, u32 points left.
		/// </summary>
		[Msg(18, 2)]
		static void GuildTakeBuff(Session s, Reader r)
		{
			ushort id = r.U16();
			Guild g;
			GuildMember me;
			TGuildBuildData row = new TGuildBuildData(true);
			bool ok = InGuild(s, out g, out me) && GuildData.Buildings.TryGetValue(id, out row)
				&& id / 100 < g.BuildLv.Length && g.BuildLv[id / 100] >= id % 100 && me.SacPoint >= row.buffNeedSoul;
			if (!ok)
			{
				Log.Line("guild buff refused build=" + id + " acc=" + s.AccName);
				s.Send(18, 2, new Writer().U8(0));
				return;
			}
			long now = World.Now();
			TBuildBuffData[] buffs = s.Account.GuildBuffs;
			int slot = -1;
			for (int i = 0; i < buffs.Length && slot < 0; i++)
			{
				TGuildBuildData other;
				if (buffs[i].summTime > now && GuildData.Buildings.TryGetValue(buffs[i].buildID, out other) && other.buffMark2ID == row.buffMark2ID) slot = i;
			}
			for (int i = 0; i < buffs.Length && slot < 0; i++)
			{
				if (buffs[i].buildID == 0 || buffs[i].summTime <= now) slot = i;
			}
			if (slot < 0)
			{
				slot = 0;
				for (int i = 1; i < buffs.Length; i++) if (buffs[i].summSN < buffs[slot].summSN) slot = i;
			}
			uint sn = 0;
			foreach (TBuildBuffData b in buffs) sn = Math.Max(sn, b.summSN);
			sn++;
			uint secs = row.buffTime * 60u;
			me.SacPoint -= row.buffNeedSoul;
			buffs[slot].buildID = id;
			buffs[slot].summTime = (uint)(now + secs);
			buffs[slot].summSN = sn;
			Log.Line("guild buff build=" + id + " slot=" + (slot + 1) + " points=" + row.buffNeedSoul + " acc=" + s.AccName);
			s.Send(18, 2, new Writer().U8(1).U16(id).U8(slot + 1).U32(secs).U32(sn).U32(me.SacPoint));
		}

		/// <summary>
		/// 18,43 u8 resource 1..3, u32 amount: give own guild resources to the guild, one
		/// contribution point each. The own resources come as 3,0 type 85, then 18,43 u8 1, u8
		/// resource, u32 the guild's amount, u32 points (u8 0 when refused).
		/// </summary>
		[Msg(18, 43)]
		static void GuildDonate(Session s, Reader r)
		{
			byte res = r.U8();
			uint amount = r.U32();
			Guild g;
			GuildMember me;
			Account a = s.Account;
			if (!InGuild(s, out g, out me) || res < 1 || res > 3 || amount == 0 || amount > a.SelfGuildRes[res - 1])
			{
				Log.Line("guild donate refused res=" + res + " amount=" + amount + " acc=" + s.AccName);
				s.Send(18, 43, new Writer().U8(0));
				return;
			}
			a.SelfGuildRes[res - 1] -= amount;
			g.Res[res - 1] += amount;
			me.SacPoint += amount;
			me.TotalSacPoint += amount;
			Log.Line("guild donate id=" + g.Id + " res=" + res + " amount=" + amount + " acc=" + a.Name);
			SendSelfGuildRes(s, a);
			s.Send(18, 43, new Writer().U8(1).U8(res).U32(g.Res[res - 1]).U32(me.SacPoint));
		}

		/// <summary>3,0 type 85: the player's own guild resources, 3 x u32.</summary>
		static void SendSelfGuildRes(Session s, Account a)
		{
			Writer w = new Writer().U16(85);
			foreach (uint v in a.SelfGuildRes) w.U32(v);
			s.Send(3, 0, w);
		}

		/// <summary>
		/// 18,1 u16 stat 1..6, u16 amount: turn stat points into own guild resources one for one, the
		/// resource GConst.GUILD_STP_CONVERT_TARGET names, while that resource is under
		/// GConst.GUILD_MAX_SELF_RES. The client waits for any 3,x: the stat (3,0 type 8+stat), then
		/// the resources (3,0 type 85); a refusal sends the stat unchanged.
		/// </summary>
		[Msg(18, 1)]
		static void GuildConvert(Session s, Reader r)
		{
			ushort stat = r.U16();
			ushort amount = r.U16();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			if (stat < 1 || stat > 6)
			{
				Log.Line("guild convert refused stat=" + stat + " acc=" + a.Name);
				SendStatU16(s, 9, a.Role.Liter);
				return;
			}
			ushort have = StatValue(a, stat);
			int res = GConst.GUILD_STP_CONVERT_TARGET[stat] - 1;
			if (amount == 0 || amount > have || a.SelfGuildRes[res] >= GConst.GUILD_MAX_SELF_RES)
			{
				Log.Line("guild convert refused stat=" + stat + " amount=" + amount + " acc=" + a.Name);
				SendStatU16(s, (ushort)(8 + stat), have);
				return;
			}
			SetStatValue(a, stat, (ushort)(have - amount));
			a.SelfGuildRes[res] += amount;
			Log.Line("guild convert stat=" + stat + " amount=" + amount + " res=" + (res + 1) + " acc=" + a.Name);
			SendStatU16(s, (ushort)(8 + stat), StatValue(a, stat));
			SendSelfGuildRes(s, a);
		}

		/// <summary>Stat 1..6 (EStPowerType Liter, Tech, Art, Physic, Other, Looks).</summary>
		static ushort StatValue(Account a, int stat)
		{
			switch (stat)
			{
				case 1: return a.Role.Liter;
				case 2: return a.Role.Tech;
				case 3: return a.Role.Art;
				case 4: return a.Role.Physic;
				case 5: return a.Role.Other;
				default: return a.Role.Looks;
			}
		}

		static void SetStatValue(Account a, int stat, ushort v)
		{
			switch (stat)
			{
				case 1: a.Role.Liter = v; break;
				case 2: a.Role.Tech = v; break;
				case 3: a.Role.Art = v; break;
				case 4: a.Role.Physic = v; break;
				case 5: a.Role.Other = v; break;
				default: a.Role.Looks = v; break;
			}
		}

		/// <summary>A quest whose time is up is finished.</summary>
		static void UpdateQuests(Account a)
		{
			long now = World.Now();
			for (int i = 0; i < a.GuildQuests.Length; i++)
			{
				if (a.GuildQuests[i].qstTime != 0 && a.GuildQuests[i].qstTime <= now)
				{
					a.GuildQuests[i].qstTime = 0;
					a.GuildQuests[i].finishFlag = true;
				}
			}
		}

		/// <summary>18,7 the guild quests: 6 x (u8 finished, u16 seconds left, u8 kind).</summary>
		[Msg(18, 7)]
		static void GuildQuests(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			UpdateQuests(a);
			long now = World.Now();
			Writer w = new Writer();
			foreach (TGuildQuestData q in a.GuildQuests)
			{
				long left = q.qstTime == 0 ? 0 : q.qstTime - now;
				w.U8(q.finishFlag ? 1 : 0).U16((ushort)Math.Min(left, ushort.MaxValue)).U8(q.qstKind);
			}
			s.Send(18, 7, w);
		}

		/// <summary>
		/// 18,5 u8 character 1..6, u8 kind 1..3: take a character's quest for contribution points
		/// (GData.mGuildQstCostAy: minutes, points, love points per kind), one running at a time and
		/// only with a character the player knows (relation above 0). Reply 18,5 u8 0, u8 character,
		/// u16 seconds, u32 points left; u8 1 not in a guild or bad index, 2 relation, 3 another quest
		/// running, 4 points short.
		/// </summary>
		[Msg(18, 5)]
		static void GuildQuestTake(Session s, Reader r)
		{
			byte chr = r.U8();
			byte kind = r.U8();
			Guild g;
			GuildMember me;
			Account a = s.Account;
			byte ret = 0;
			if (!InGuild(s, out g, out me) || chr < 1 || chr > a.GuildQuests.Length || kind < 1 || kind > GData.mGuildQstCostAy.Length / 3) ret = 1;
			else
			{
				UpdateQuests(a);
				if (a.Relation.relationAy[chr - 1].Preference == 0) ret = 2;
				else
				{
					for (int i = 0; i < a.GuildQuests.Length; i++)
					{
						if (a.GuildQuests[i].qstTime != 0 || (i == chr - 1 && a.GuildQuests[i].finishFlag)) ret = 3;
					}
					if (ret == 0 && me.SacPoint < GData.mGuildQstCostAy[(kind - 1) * 3 + 1]) ret = 4;
				}
			}
			if (ret != 0)
			{
				Log.Line("guild quest refused ret=" + ret + " chr=" + chr + " acc=" + s.AccName);
				s.Send(18, 5, new Writer().U8(ret));
				return;
			}
			uint secs = GData.mGuildQstCostAy[(kind - 1) * 3] * 60u;
			me.SacPoint -= GData.mGuildQstCostAy[(kind - 1) * 3 + 1];
			a.GuildQuests[chr - 1].qstKind = kind;
			a.GuildQuests[chr - 1].qstTime = (uint)(World.Now() + secs);
			Log.Line("guild quest take chr=" + chr + " kind=" + kind + " secs=" + secs + " acc=" + a.Name);
			s.Send(18, 5, new Writer().U8(0).U8(chr).U16((ushort)secs).U32(me.SacPoint));
		}

		/// <summary>
		/// 18,6 u8 character: take a finished quest's reward, its kind's love points. Reply 18,6 u8 0,
		/// u8 character, the reward list (one Relation reward: character, love points), then the
		/// quest's love points as 3,0 type 87 (u8 character, u16 points); u8 1 when not finished.
		/// </summary>
		[Msg(18, 6)]
		static void GuildQuestFinish(Session s, Reader r)
		{
			byte chr = r.U8();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			UpdateQuests(a);
			if (chr < 1 || chr > a.GuildQuests.Length || !a.GuildQuests[chr - 1].finishFlag)
			{
				Log.Line("guild quest finish refused chr=" + chr + " acc=" + a.Name);
				s.Send(18, 6, new Writer().U8(1));
				return;
			}
			int kind = Math.Max(1, (int)a.GuildQuests[chr - 1].qstKind);
			ushort love = GData.mGuildQstCostAy[(kind - 1) * 3 + 2];
			a.GuildQuests[chr - 1].finishFlag = false;
			a.GuildQuests[chr - 1].qstTime = 0;
			a.GuildQuests[chr - 1].lovePoint = (ushort)Math.Min(a.GuildQuests[chr - 1].lovePoint + love, ushort.MaxValue);
			Log.Line("guild quest finish chr=" + chr + " love=" + love + " acc=" + a.Name);
			s.Send(18, 6, new Writer().U8(0).U8(chr).U8(1).U8(RewardRelation).U32(chr).U32(love));
			s.Send(3, 0, new Writer().U16(87).U8(chr).U16(a.GuildQuests[chr - 1].lovePoint));
		}

		/// <summary>
		/// 14,14 items 19/21/22, for mGemPriceAy[4]/[6]/[7] gems: u8 character. Finishes that
		/// character's running quest of kind 1/2/3 at once; the reply tail is the character
		/// (NetMsg_014_014 cases 19/21/22). Refused (14,14 u8 3) when no such quest runs.
		/// </summary>
		public static ItemDef GuildQuestRushItem(ushort item)
		{
			byte kind = (byte)(item == 19 ? 1 : item == 21 ? 2 : 3);
			return new ItemDef
			{
				Price = a => ShopGemPrice(kind == 1 ? 4 : kind == 2 ? 6 : 7),
				Buy = (s, r, tail) =>
				{
					byte chr = r.U8();
					Account a = s.Account;
					UpdateQuests(a);
					if (chr < 1 || chr > a.GuildQuests.Length || a.GuildQuests[chr - 1].qstTime == 0 || a.GuildQuests[chr - 1].qstKind != kind)
					{
						Log.Line("guild quest rush refused chr=" + chr + " item=" + item + " acc=" + a.Name);
						return false;
					}
					a.GuildQuests[chr - 1].qstTime = 0;
					a.GuildQuests[chr - 1].finishFlag = true;
					Log.Line("guild quest rush chr=" + chr + " acc=" + a.Name);
					tail.U8(chr);
					return true;
				},
			};
		}
	}
}
