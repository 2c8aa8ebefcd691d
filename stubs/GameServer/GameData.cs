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
		/// <summary>The story a main-story mission plays when it is given (0 none).</summary>
		public ushort MainStoryId;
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
			foreach (JsonElement r in TableRows.Rows("Card", null))
			{
				CardKind[(ushort)TableRows.Num(r, "cardId")] = (byte)TableRows.Num(r, "cardKind");
			}
			foreach (JsonElement r in TableRows.Rows("LoginGift", null))
			{
				TDailyGiftData g = new TDailyGiftData();
				g.id = (ushort)TableRows.Num(r, "id");
				g.groupid = (byte)TableRows.Num(r, "groupid");
				g.rewardkind = (byte)TableRows.Num(r, "rewardkind");
				g.rewardpra1 = (uint)TableRows.Num(r, "rewardpra1");
				g.rewardpra2 = (uint)TableRows.Num(r, "rewardpra2");
				Gifts[g.id] = g;
			}
			foreach (JsonElement r in TableRows.Rows("Mission", null))
			{
				MissionRow m = new MissionRow();
				m.Id = (ushort)TableRows.Num(r, "missionId");
				m.NeedLv = (ushort)TableRows.Num(r, "needLv");
				m.LimitLv = (ushort)TableRows.Num(r, "limitLv");
				m.PreMissionId = (ushort)TableRows.Num(r, "preMissionId");
				m.MainStoryId = (ushort)TableRows.Num(r, "mainStoryId");
				int i = 0;
				foreach (JsonElement c in TableRows.Items(r, "conditionData"))
				{
					if (i >= 3) break;
					m.CondKind[i] = (byte)TableRows.Num(c, "condKind");
					uint[] pra = Pair(c, "praAy");
					m.CondPra1[i] = pra[0];
					m.CondPra2[i] = pra[1];
					i++;
				}
				m.RewardExp = (uint)TableRows.Num(r, "rewardExp");
				m.RewardMoney = (uint)TableRows.Num(r, "rewardMoney");
				i = 0;
				foreach (JsonElement it in TableRows.Items(r, "rewardItem"))
				{
					if (i >= 4) break;
					m.RewardKind[i] = (byte)TableRows.Num(it, "rewardKind");
					uint[] pra = Pair(it, "rewardPraAy");
					m.RewardPra1[i] = pra[0];
					m.RewardPra2[i] = pra[1];
					i++;
				}
				Missions[m.Id] = m;
			}
			foreach (JsonElement r in TableRows.Rows("LvUp", null))
			{
				LvRow l = new LvRow();
				l.Lv = (ushort)TableRows.Num(r, "RoleLv");
				l.NeedExp = (uint)TableRows.Num(r, "NeedExp");
				l.MaxAct = (ushort)TableRows.Num(r, "MaxAct");
				l.MaxDate = (ushort)TableRows.Num(r, "MaxDate");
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


		/// <summary>The first two numbers of an array field (a fixed uint[2] of a row struct).</summary>
		static uint[] Pair(JsonElement row, string name)
		{
			return new uint[] { (uint)TableRows.At(row, name, 0), (uint)TableRows.At(row, name, 1) };
		}

	}

	/// <summary>Reads rows of the readable tables (data/tables/NAME.json, an array or an object of sections).</summary>
	public static class TableRows
	{
		/// <summary>The table file's whole content; Undefined when the file is not there.</summary>
		public static JsonElement Root(string table)
		{
			string path = GameData.Dir == null ? null : Path.Combine(GameData.Dir, table + ".json");
			if (path == null || !File.Exists(path)) return default(JsonElement);
			return JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
		}

		/// <summary>The rows of the table (section null) or of its named section.</summary>
		public static List<JsonElement> Rows(string table, string section)
		{
			List<JsonElement> rows = new List<JsonElement>();
			JsonElement root = Root(table);
			if (root.ValueKind == JsonValueKind.Object && section != null && root.TryGetProperty(section, out JsonElement sec))
			{
				root = sec;
			}
			if (root.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement e in root.EnumerateArray()) rows.Add(e);
			}
			return rows;
		}

		public static long Num(JsonElement row, string name)
		{
			JsonElement v;
			if (row.ValueKind == JsonValueKind.Object && row.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number) return v.GetInt64();
			return 0;
		}

		public static string Str(JsonElement row, string name)
		{
			JsonElement v;
			if (row.ValueKind == JsonValueKind.Object && row.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String) return v.GetString();
			return string.Empty;
		}

		/// <summary>Element i of an array field (0 when missing).</summary>
		public static long At(JsonElement row, string name, int i)
		{
			JsonElement a;
			if (row.ValueKind == JsonValueKind.Object && row.TryGetProperty(name, out a) && a.ValueKind == JsonValueKind.Array && a.GetArrayLength() > i && a[i].ValueKind == JsonValueKind.Number) return a[i].GetInt64();
			return 0;
		}

		/// <summary>A reward entry of a table (rewardKind, rewardPraAy) as the game's TRewardData.</summary>
		public static TRewardData Reward(JsonElement e)
		{
			TRewardData d = new TRewardData(true);
			d.rewardKind = (byte)Num(e, "rewardKind");
			d.rewardPraAy[0] = (uint)At(e, "rewardPraAy", 0);
			d.rewardPraAy[1] = (uint)At(e, "rewardPraAy", 1);
			return d;
		}

		/// <summary>The elements of an array field (none when the row is not an object or has no such array).</summary>
		public static IEnumerable<JsonElement> Items(JsonElement row, string name)
		{
			JsonElement a;
			if (row.ValueKind == JsonValueKind.Object && row.TryGetProperty(name, out a) && a.ValueKind == JsonValueKind.Array) return a.EnumerateArray();
			return Array.Empty<JsonElement>();
		}
	}
}
