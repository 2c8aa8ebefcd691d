// Part of the game server stand-in: the few table rows a reply needs (card kinds, the login gifts,
// missions), read from the readable tables the data build also reads (data/tables/<Name>.json: an
// array of rows, or an object of sections each an array; fields named as the game's row structs).
// A table that is not there leaves its lookups empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public sealed class MissionRow
	{
		public ushort Id;
		public ushort NeedLv;
		public ushort LimitLv;
		public ushort PreMissionId;
		/// <summary>Three conditions: kind, pra1, pra2 (pra2 is the count to reach).</summary>
		public byte[] CondKind = new byte[3];
		public uint[] CondPra1 = new uint[3];
		public uint[] CondPra2 = new uint[3];
		public uint RewardExp;
		public uint RewardMoney;
		/// <summary>Four reward items: kind, pra1, pra2 (TRewardData).</summary>
		public byte[] RewardKind = new byte[4];
		public uint[] RewardPra1 = new uint[4];
		public uint[] RewardPra2 = new uint[4];
	}

	/// <summary>One LvUp row: the exp to finish a level and the caps at that level.</summary>
	public sealed class LvRow
	{
		public ushort Lv;
		public uint NeedExp;
		public ushort MaxAct;
		public ushort MaxDate;
	}

	public static class GameData
	{
		/// <summary>data/tables of the repo; found from the working directory when not given.</summary>
		public static string Dir;

		public static readonly Dictionary<ushort, byte> CardKind = new Dictionary<ushort, byte>();
		public static readonly Dictionary<ushort, TDailyGiftData> Gifts = new Dictionary<ushort, TDailyGiftData>();
		public static readonly Dictionary<ushort, MissionRow> Missions = new Dictionary<ushort, MissionRow>();
		public static readonly Dictionary<ushort, LvRow> Levels = new Dictionary<ushort, LvRow>();

		public static void Load()
		{
			if (string.IsNullOrEmpty(Dir))
			{
				Dir = Find();
			}
			else if (Directory.Exists(Path.Combine(Dir, "tables")))
			{
				Dir = Path.Combine(Dir, "tables");
			}
			if (Dir == null || !Directory.Exists(Dir))
			{
				Log.Line("data: no tables directory; replies that need table rows use none");
				return;
			}
			foreach (JsonElement r in Rows("Card"))
			{
				CardKind[(ushort)Num(r, "cardId")] = (byte)Num(r, "cardKind");
			}
			foreach (JsonElement r in Rows("LoginGift"))
			{
				TDailyGiftData g = new TDailyGiftData();
				g.id = (ushort)Num(r, "id");
				g.groupid = (byte)Num(r, "groupid");
				g.rewardkind = (byte)Num(r, "rewardkind");
				g.rewardpra1 = (uint)Num(r, "rewardpra1");
				g.rewardpra2 = (uint)Num(r, "rewardpra2");
				Gifts[g.id] = g;
			}
			foreach (JsonElement r in Rows("Mission"))
			{
				MissionRow m = new MissionRow();
				m.Id = (ushort)Num(r, "missionId");
				m.NeedLv = (ushort)Num(r, "needLv");
				m.LimitLv = (ushort)Num(r, "limitLv");
				m.PreMissionId = (ushort)Num(r, "preMissionId");
				JsonElement conds;
				if (r.TryGetProperty("conditionData", out conds) && conds.ValueKind == JsonValueKind.Array)
				{
					int i = 0;
					foreach (JsonElement c in conds.EnumerateArray())
					{
						if (i >= 3) break;
						m.CondKind[i] = (byte)Num(c, "condKind");
						uint[] pra = Pair(c, "praAy");
						m.CondPra1[i] = pra[0];
						m.CondPra2[i] = pra[1];
						i++;
					}
				}
				m.RewardExp = (uint)Num(r, "rewardExp");
				m.RewardMoney = (uint)Num(r, "rewardMoney");
				JsonElement items;
				if (r.TryGetProperty("rewardItem", out items) && items.ValueKind == JsonValueKind.Array)
				{
					int i = 0;
					foreach (JsonElement it in items.EnumerateArray())
					{
						if (i >= 4) break;
						m.RewardKind[i] = (byte)Num(it, "rewardKind");
						uint[] pra = Pair(it, "rewardPraAy");
						m.RewardPra1[i] = pra[0];
						m.RewardPra2[i] = pra[1];
						i++;
					}
				}
				Missions[m.Id] = m;
			}
			foreach (JsonElement r in Rows("LvUp"))
			{
				LvRow l = new LvRow();
				l.Lv = (ushort)Num(r, "RoleLv");
				l.NeedExp = (uint)Num(r, "NeedExp");
				l.MaxAct = (ushort)Num(r, "MaxAct");
				l.MaxDate = (ushort)Num(r, "MaxDate");
				Levels[l.Lv] = l;
			}
			Log.Line("data: " + Dir + " cards=" + CardKind.Count + " gifts=" + Gifts.Count + " missions=" + Missions.Count + " levels=" + Levels.Count);
		}

		/// <summary>Card kind as GCardSys.GetCardKind gives it: the table's cardKind, 0 when unknown.</summary>
		public static byte KindOf(ushort cardId)
		{
			byte k;
			return CardKind.TryGetValue(cardId, out k) ? k : (byte)0;
		}

		static string Find()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				DirectoryInfo d = new DirectoryInfo(start);
				while (d != null)
				{
					string p = Path.Combine(d.FullName, "data", "tables");
					if (Directory.Exists(p))
					{
						return p;
					}
					d = d.Parent;
				}
			}
			return null;
		}

		static List<JsonElement> Rows(string table)
		{
			List<JsonElement> rows = new List<JsonElement>();
			string path = Path.Combine(Dir, table + ".json");
			if (!File.Exists(path))
			{
				return rows;
			}
			JsonElement root = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
			if (root.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement e in root.EnumerateArray()) rows.Add(e);
			}
			else if (root.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in root.EnumerateObject())
				{
					if (p.Value.ValueKind == JsonValueKind.Array)
					{
						foreach (JsonElement e in p.Value.EnumerateArray()) rows.Add(e);
					}
				}
			}
			return rows;
		}

		/// <summary>The first two numbers of an array field (a fixed uint[2] of a row struct).</summary>
		static uint[] Pair(JsonElement row, string name)
		{
			uint[] v = new uint[2];
			JsonElement a;
			if (row.ValueKind == JsonValueKind.Object && row.TryGetProperty(name, out a) && a.ValueKind == JsonValueKind.Array)
			{
				int j = 0;
				foreach (JsonElement e in a.EnumerateArray())
				{
					if (j < 2 && e.ValueKind == JsonValueKind.Number) v[j] = (uint)e.GetInt64();
					j++;
				}
			}
			return v;
		}

		static long Num(JsonElement row, string name)
		{
			JsonElement v;
			if (row.ValueKind == JsonValueKind.Object && row.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number)
			{
				return v.GetInt64();
			}
			return 0;
		}
	}
}
