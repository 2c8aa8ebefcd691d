// Part of the game server stand-in: clubs (protocol notes 3.2 "Club training", "Change club"):
// joining or changing the club (8,1) and training in it (8,2), with the Club table's rows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>The Club table's rows a training needs.</summary>
	public static class ClubData
	{
		public sealed class Club
		{
			public byte[] PlusKind = new byte[2];
			public byte MinusKind;
			/// <summary>Per level (index level - 1): the two stat gains, the loss, and the prize.</summary>
			public ushort[][] PlusValue = new ushort[GConstMaxClubLv][];
			public ushort[] MinusValue = new ushort[GConstMaxClubLv];
			public byte[] PrizeKind = new byte[GConstMaxClubLv];
			public uint[][] PrizePra = new uint[GConstMaxClubLv][];
		}

		public sealed class Level
		{
			public uint NeedExp;
			public byte UseEnergy;
			public ushort GetExp;
		}

		/// <summary>GConst.MAX_CLUBLV: the top club level (no training exp past it).</summary>
		public const int GConstMaxClubLv = 20;

		public static readonly Dictionary<byte, Club> Clubs = new Dictionary<byte, Club>();
		public static readonly Dictionary<byte, Level> Levels = new Dictionary<byte, Level>();
		static bool sLoaded;

		public static void Load()
		{
			if (sLoaded) return;
			sLoaded = true;
			JsonElement root = TableRows.Root("Club");
			if (root.ValueKind == JsonValueKind.Undefined)
			{
				Log.Line("data: no Club table; training changes no stats");
				return;
			}
			foreach (JsonElement r in TableRows.Items(root, "mClubDataDic"))
			{
				Club c = new Club();
				for (int i = 0; i < 2; i++) c.PlusKind[i] = (byte)TableRows.At(r, "PlusKindAy", i);
				c.MinusKind = (byte)TableRows.Num(r, "MinusKind");
				int lv = 0;
				foreach (JsonElement p in TableRows.Items(r, "PrizeAy"))
				{
					if (lv >= GConstMaxClubLv) break;
					c.PlusValue[lv] = new ushort[] { (ushort)TableRows.At(p, "PlusValueAy", 0), (ushort)TableRows.At(p, "PlusValueAy", 1) };
					c.MinusValue[lv] = (ushort)TableRows.Num(p, "MinusValue");
					c.PrizeKind[lv] = (byte)TableRows.Num(p, "PrizeKind");
					c.PrizePra[lv] = new uint[] { (uint)TableRows.At(p, "PrizePraAy", 0), (uint)TableRows.At(p, "PrizePraAy", 1) };
					lv++;
				}
				for (; lv < GConstMaxClubLv; lv++)
				{
					c.PlusValue[lv] = new ushort[2];
					c.PrizePra[lv] = new uint[2];
				}
				Clubs[(byte)TableRows.Num(r, "ClubID")] = c;
			}
			foreach (JsonElement r in TableRows.Items(root, "mClubLVDataDic"))
			{
				Levels[(byte)TableRows.Num(r, "LV")] = new Level { NeedExp = (uint)TableRows.Num(r, "NeedExp"), UseEnergy = (byte)TableRows.Num(r, "UseEnergy"), GetExp = (ushort)TableRows.Num(r, "GetExp") };
			}
		}
	}

	public static partial class Handlers
	{
		/// <summary>
		/// 8,1 join or change club: u8 club (1-10). The client waits on 3,0; the answer is 3,0 type
		/// 51 (u8 club, u8 isChange). The first club is joined freely; changing from one club to
		/// another sets isChange, after which no further change is taken (the answer repeats the
		/// club kept). Each club keeps its own level and exp.
		/// </summary>
		[Msg(8, 1)]
		static void ClubChange(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte club = r.U8();
			string why = null;
			if (club < 1 || club > a.Club.ClubData.Length) why = "no such club";
			else if (club == a.Club.CurClub) why = "already in it";
			else if (a.Club.IsChange != 0) why = "club already changed";
			if (why != null)
			{
				Log.Line("club change refused club=" + club + " (" + why + ") acc=" + a.Name);
			}
			else
			{
				if (a.Club.CurClub != 0) a.Club.IsChange = 1;
				a.Club.CurClub = club;
				Log.Line("club change acc=" + a.Name + " club=" + club + " isChange=" + a.Club.IsChange);
			}
			s.Send(3, 0, new Writer().U16(51).U8(a.Club.CurClub).U8(a.Club.IsChange));
		}

		/// <summary>
		/// 8,2 train in the current club (no payload; the client waits on 3,0). Costs the level's
		/// UseEnergy action points (3,0 type 1), moves the club's two stats up and one down by the
		/// level's values (3,0 types 9-14), adds the level's GetExp; reaching NeedExp raises the
		/// level and gives the prize the club screen showed as the next reward (PrizeAy[old level]).
		/// Ends with 3,0 type 50 (u8 club, u8 level, u32 exp). No club or too few action points:
		/// only 3,0 type 1 with the points unchanged.
		/// </summary>
		[Msg(8, 2)]
		static void ClubTrain(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ClubData.Load();
			byte id = a.Club.CurClub;
			ClubData.Level lv = null;
			ClubData.Club club = null;
			string why = null;
			if (id < 1 || id > a.Club.ClubData.Length) why = "no club";
			else
			{
				byte level = Math.Max((byte)1, a.Club.ClubData[id - 1].LV);
				ClubData.Levels.TryGetValue(level, out lv);
				ClubData.Clubs.TryGetValue(id, out club);
				int cost = lv != null ? lv.UseEnergy : 0;
				if (a.Role.CurAct < cost) why = "action " + a.Role.CurAct + " < " + cost;
			}
			if (why != null)
			{
				Log.Line("club train refused (" + why + ") acc=" + a.Name);
				SendStatU16(s, 1, a.Role.CurAct);
				return;
			}

			TClub data = a.Club.ClubData[id - 1];
			if (data.LV < 1) data.LV = 1;
			if (lv != null)
			{
				a.Role.CurAct -= lv.UseEnergy;
			}
			SendStatU16(s, 1, a.Role.CurAct);
			if (club != null)
			{
				int row = data.LV - 1;
				ClubStat(s, a, club.PlusKind[0], club.PlusValue[row][0]);
				ClubStat(s, a, club.PlusKind[1], club.PlusValue[row][1]);
				ClubStat(s, a, club.MinusKind, -club.MinusValue[row]);
			}
			if (lv != null && data.LV < ClubData.GConstMaxClubLv)
			{
				data.EXP += lv.GetExp;
				if (lv.NeedExp > 0 && data.EXP >= lv.NeedExp)
				{
					data.EXP -= lv.NeedExp;
					int prize = data.LV;
					data.LV++;
					Log.Line("club level up acc=" + a.Name + " club=" + id + " lv=" + data.LV);
					if (club != null && club.PrizeKind[prize] != 0)
					{
						GiveAnyReward(s, a, club.PrizeKind[prize], club.PrizePra[prize][0], club.PrizePra[prize][1]);
					}
				}
			}
			a.Club.ClubData[id - 1] = data;
			Log.Line("club train acc=" + a.Name + " club=" + id + " lv=" + data.LV + " exp=" + data.EXP + " act=" + a.Role.CurAct);
			s.Send(3, 0, new Writer().U16(50).U8(id).U8(data.LV).U32(data.EXP));
		}

		/// <summary>Stat kind 1-6 (Liter, Tech, Art, Physic, Other, Looks) changed by delta, not below 0; 3,0 type 8 + kind.</summary>
		static void ClubStat(Session s, Account a, byte kind, int delta)
		{
			if (kind < 1 || kind > 6 || delta == 0) return;
			ushort v;
			switch (kind)
			{
				case 1: v = a.Role.Liter = Clamp16(a.Role.Liter + delta); break;
				case 2: v = a.Role.Tech = Clamp16(a.Role.Tech + delta); break;
				case 3: v = a.Role.Art = Clamp16(a.Role.Art + delta); break;
				case 4: v = a.Role.Physic = Clamp16(a.Role.Physic + delta); break;
				case 5: v = a.Role.Other = Clamp16(a.Role.Other + delta); break;
				default: v = a.Role.Looks = Clamp16(a.Role.Looks + delta); break;
			}
			SendStatU16(s, (ushort)(8 + kind), v);
		}

		static ushort Clamp16(int v)
		{
			return (ushort)Math.Max(0, Math.Min(ushort.MaxValue, v));
		}

		/// <summary>A reward of any kind: the energy cards here (Items.cs), the rest through GiveReward.</summary>
		public static void GiveAnyReward(Session s, Account a, byte kind, uint pra1, uint pra2)
		{
			if (!GiveItemReward(s, a, kind, pra1, pra2))
			{
				GiveReward(s, a, kind, pra1, pra2);
			}
		}
	}
}
