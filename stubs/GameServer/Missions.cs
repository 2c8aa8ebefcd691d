// Part of the game server stand-in: missions and tutorial marks (protocol notes 3.2 "Missions",
// "Tutorial"): new missions (6,9), progress (6,7), claims (6,8), mission/guide marks (6,1), and the
// pushes of a withdrawn mission (6,3) and a mission's story (6,10).
//
// The client asks for its new missions on every level-up, wherever the player is, but a story's end
// opens the main screen (NetMsg_006_010: EUi.MainStory falls to DoOpenUi's default, UI001_Main) or
// the mission list: a story given on a road (10,x: UI004_Explore, UI023_BossExplore) waits until
// the player is back in town (a talk, the info broker, study, work or the club, 11,0 / 11,20 / 9,x /
// 8,x, all sent from the main screen's town) and goes out after that request's reply.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Account
	{
		/// <summary>The player's last request was a road's (10,x) and none from the town came since.</summary>
		public bool OnRoad;
		/// <summary>Missions given on a road whose stories wait, in order.</summary>
		public readonly List<ushort> HeldStories = new List<ushort>();
	}

	public static partial class Handlers
	{
		/// <summary>Guide (mark) whose 6,1 the client waits on with 6,11 (ENewbieGuide.Reward).</summary>
		public const ushort GuideReward = 204;

		// EMissionCondKind values whose progress is a state the client has checked (the value goes
		// to the goal); every other kind counts one event per 6,7.
		static bool IsStateCond(byte kind)
		{
			switch (kind)
			{
				case 5:  // MainstoryClear
				case 10: // SearchClear
				case 13: // RelationRank
				case 14: // Level
				case 16: // AllMoney
				case 17: // StudyPower
				case 24: // FragmentNum
					return true;
			}
			return false;
		}

		/// <summary>
		/// 6,9 take a new mission: u16 missionId [, u8 slot, u16 lastMissionId when it follows a
		/// finished one]. Reply 6,2: u8 slot, u16 id, 3 x i32 value, i32 seconds left. A mission
		/// already held or cleared, one whose level or previous mission is not met (when the table
		/// has it), or no free slot gets no reply.
		/// </summary>
		[Msg(6, 9)]
		static void MissionTake(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			bool hasLast = r.Remaining >= 3;
			byte lastSlot = hasLast ? r.U8() : (byte)0;
			ushort lastId = hasLast ? r.U16() : (ushort)0;

			string why = null;
			MissionRow row;
			GameData.Missions.TryGetValue(id, out row);
			if (id < 1 || id > 200) why = "id out of range";
			else if (a.GetMark(id)) why = "already cleared";
			else if (MissionSlotOf(a, id) >= 0) why = "already held";
			else if (row != null && (row.NeedLv > a.Role.LV || (row.LimitLv != 0 && row.LimitLv < a.Role.LV)
				|| (row.PreMissionId != 0 && !a.GetMark(row.PreMissionId)))) why = "conditions not met";
			int slot = -1;
			if (why == null)
			{
				if (hasLast && lastSlot >= 1 && lastSlot < a.Missions.Length && (a.Missions[lastSlot].missionId == lastId || a.Missions[lastSlot].missionId == 0))
				{
					slot = lastSlot;
				}
				else
				{
					for (int i = 1; i < a.Missions.Length; i++)
					{
						if (a.Missions[i].missionId == 0) { slot = i; break; }
					}
				}
				if (slot < 0) why = "no free slot";
			}
			if (why != null)
			{
				Log.Line("mission " + id + " not given (" + why + ") acc=" + a.Name);
				return;
			}
			TRoleMission m = new TRoleMission(true);
			m.missionId = id;
			a.Missions[slot] = m;
			Writer w = new Writer().U8(slot);
			WriteMission(w, m);
			s.Send(6, 2, w);
			SendMissionStory(s, id);
		}

		static int MissionSlotOf(Account a, ushort id)
		{
			for (int i = 0; i < a.Missions.Length; i++)
			{
				if (a.Missions[i].missionId == id) return i;
			}
			return -1;
		}

		/// <summary>
		/// 6,7 progress: u8 slot, u16 id (0 for slot 0), u8 condition (1..3). Reply 6,4: u8 slot,
		/// u16 id, u8 condition, i32 new value (a state condition jumps to its goal, an event one
		/// counts one up to the goal).
		/// </summary>
		[Msg(6, 7)]
		static void MissionProgress(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte slot = r.U8();
			ushort id = r.U16();
			byte cond = r.U8();
			if (slot >= a.Missions.Length || cond < 1 || cond > 3) return;
			TRoleMission m = a.Missions[slot];
			if (m.missionId == 0 || (slot != 0 && m.missionId != id)) return;
			MissionRow row;
			int goal = int.MaxValue;
			byte kind = 0;
			if (GameData.Missions.TryGetValue(m.missionId, out row))
			{
				goal = (int)Math.Min(row.CondPra2[cond - 1], int.MaxValue);
				kind = row.CondKind[cond - 1];
			}
			int v = m.missionValue[cond - 1];
			if (row != null && IsStateCond(kind)) v = goal;
			else if (v < goal) v++;
			m.missionValue[cond - 1] = v;
			s.Send(6, 4, new Writer().U8(slot).U16(m.missionId).U8(cond).I32(v));
		}

		/// <summary>
		/// 6,8 claim a done mission: u8 slot, u16 id. Reply 6,1 (u16 id, u8 1: the mission's mark),
		/// then 6,8 u8 slot, u16 id (the client clears the slot and shows the mission's rewards from
		/// its table); the rewards come as 3,0 / 5,8.
		/// </summary>
		[Msg(6, 8)]
		static void MissionClaim(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte slot = r.U8();
			ushort id = r.U16();
			if (slot >= a.Missions.Length || a.Missions[slot].missionId != id || id == 0)
			{
				Log.Line("mission claim refused slot=" + slot + " id=" + id + " acc=" + a.Name);
				return;
			}
			MissionRow row;
			if (GameData.Missions.TryGetValue(id, out row))
			{
				for (int c = 0; c < 3; c++)
				{
					if (row.CondKind[c] != 0 && a.Missions[slot].missionValue[c] < row.CondPra2[c])
					{
						Log.Line("mission claim refused (not done) id=" + id + " acc=" + a.Name);
						return;
					}
				}
			}
			a.Missions[slot] = new TRoleMission(true);
			a.SetMark(id, true);
			Log.Line("mission " + id + " claimed acc=" + a.Name);
			// The mark first, so the client's LvUpGetNewMission after 6,8 does not ask for it again.
			s.Send(6, 1, new Writer().U16(id).U8(1));
			s.Send(6, 8, new Writer().U8(slot).U16(id));
			if (row != null)
			{
				if (row.RewardMoney > 0) GiveReward(s, a, RewardMoney, row.RewardMoney, 0);
				if (row.RewardExp > 0) GiveReward(s, a, RewardExp, row.RewardExp, 0);
				for (int i = 0; i < 4; i++)
				{
					if (row.RewardKind[i] != 0) GiveAnyReward(s, a, row.RewardKind[i], row.RewardPra1[i], row.RewardPra2[i]);
				}
			}
			WithdrawOutgrownMissions(s, a);
		}

		/// <summary>
		/// 6,3 (u8 slot, u16 id): a held mission is taken back. After a claim, the missions whose
		/// limitLv the role has now passed are withdrawn.
		/// </summary>
		static void WithdrawOutgrownMissions(Session s, Account a)
		{
			for (int i = 1; i < a.Missions.Length; i++)
			{
				MissionRow row;
				ushort id = a.Missions[i].missionId;
				if (id != 0 && GameData.Missions.TryGetValue(id, out row) && row.LimitLv != 0 && row.LimitLv < a.Role.LV)
				{
					a.Missions[i] = new TRoleMission(true);
					Log.Line("mission " + id + " withdrawn (level " + a.Role.LV + " > " + row.LimitLv + ") acc=" + a.Name);
					s.Send(6, 3, new Writer().U8(i).U16(id));
				}
			}
		}

		/// <summary>
		/// 6,10 (u16 mission id, u16 AVG id): a main-story mission (mainStoryId set) plays its story
		/// when it is given; the client then goes back to the main story (NetMsg_006_010).
		/// </summary>
		static void SendMissionStory(Session s, ushort id)
		{
			MissionRow row;
			ushort avg = GameData.Missions.TryGetValue(id, out row) ? row.MainStoryId : (ushort)0;
			if (avg == 0) return;
			if (s.Account.OnRoad)
			{
				Log.Line("mission " + id + " story avg=" + avg + " held (on the road) acc=" + s.AccName);
				s.Account.HeldStories.Add(id);
				return;
			}
			Log.Line("mission " + id + " story avg=" + avg + " acc=" + s.AccName);
			s.Send(6, 10, new Writer().U16(id).U16(avg));
		}

		/// <summary>
		/// After each request: a road's marks the player on the road; one from the town takes them off
		/// it and sends the stories held meanwhile.
		/// </summary>
		public static void TrackRoad(Session s, byte k1, byte k2)
		{
			Account a = s.Account;
			if (a == null) return;
			if (k1 == 10)
			{
				a.OnRoad = true;
				return;
			}
			if (k1 != 8 && k1 != 9 && !(k1 == 11 && (k2 == 0 || k2 == 20))) return;
			a.OnRoad = false;
			foreach (ushort id in a.HeldStories)
			{
				SendMissionStory(s, id);
			}
			a.HeldStories.Clear();
		}

		/// <summary>
		/// 6,1 set a mark: u16 id (tutorial guides 201-216, the Facebook mission 280). Reply 6,1 u16 id,
		/// u8 1; for the reward guide (204) also 6,11, the reward list it waits on: u8 n x (u8 kind,
		/// u32, u32). No reward table names the guide rewards, so the list is empty.
		/// </summary>
		[Msg(6, 1)]
		static void Mark(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null) return;
			ushort id = r.U16();
			if (id < 1 || id > ClientSizes.MissionMarkBytes * 8)
			{
				Log.Line("mark " + id + " out of range acc=" + a.Name);
				return;
			}
			a.SetMark(id, true);
			Log.Line("mark " + id + " set acc=" + a.Name);
			s.Send(6, 1, new Writer().U16(id).U8(1));
			if (id == GuideReward)
			{
				s.Send(6, 11, new Writer().U8(0));
			}
		}
	}
}
