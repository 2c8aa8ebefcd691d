// Part of the game server stand-in: the exchange shop (UI024_Exchange): the open exchanges (14,40),
// an exchange of the needed items for its item (14,41) and exchange codes (14,42). Exchanges are
// the Exchange_C rows: ids 1001-1010 are open for the day and counted per day (block 12 daily
// counts, reset by the day roll), ids 2001-2010 for a 30-day period, counted for good. Codes are
// issued by the `code` command.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class World
	{
		/// <summary>Exchange codes issued by the `code` command: what each gives, and who took it.</summary>
		public readonly Dictionary<string, TRewardData> ExchangeCodes = new Dictionary<string, TRewardData>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, HashSet<uint>> ExchangeCodeTakers = new Dictionary<string, HashSet<uint>>(StringComparer.OrdinalIgnoreCase);
	}

	public static partial class Handlers
	{
		/// <summary>The period of the kept exchanges (2001-2010): 720 hours.</summary>
		const long EverPeriod = 720 * 3600;

		/// <summary>Seconds until the exchange closes: the day's end for daily ones, the period's end for the others.</summary>
		static uint ExchangeSecsLeft(ushort id)
		{
			long now = World.Now();
			if (id >= 1001 && id <= 1010) return (uint)(86400 - now % 86400);
			if (id >= 2001 && id <= 2010) return (uint)(EverPeriod - now % EverPeriod);
			return 0;
		}

		/// <summary>14,40 (no payload): u16 n x (u16 exchange id, u32 seconds left) of the open exchanges.</summary>
		[Msg(14, 40)]
		static void ExchangeList(Session s, Reader r)
		{
			ShopData.Load();
			Writer w = new Writer();
			List<ushort> open = new List<ushort>();
			foreach (JsonElement e in ShopData.Exchanges)
			{
				ushort id = (ushort)TableRows.Num(e, "Id");
				if (ExchangeSecsLeft(id) > 0) open.Add(id);
			}
			w.U16(open.Count);
			foreach (ushort id in open) w.U16(id).U32(ExchangeSecsLeft(id));
			s.Send(14, 40, w);
		}

		/// <summary>
		/// 14,41 u16 exchange id. Reply 14,41 u8 ret, u16 id: 1 done, then the reward list (u8 n x
		/// (u8 kind, u32, u32)), after the 3,0 updates of what was paid, the count (type 82 daily,
		/// 83 kept) and the reward; 0 closed or unknown, 2 needed items missing, 3 count used up.
		/// </summary>
		[Msg(14, 41)]
		static void ExchangeDo(Session s, Reader r)
		{
			ushort id = r.U16();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ShopData.Load();
			JsonElement row = default(JsonElement);
			bool found = false;
			foreach (JsonElement e in ShopData.Exchanges)
			{
				if (TableRows.Num(e, "Id") == id) { row = e; found = true; }
			}
			bool daily = id >= 1001 && id <= 1010;
			byte[] counts = daily ? a.DailyExchange : a.EverExchange;
			int ci = id - (daily ? 1001 : 2001);
			List<TRewardData> needs = new List<TRewardData>();
			foreach (JsonElement n in TableRows.Items(row, "NeedItemAy"))
			{
				TRewardData d = TableRows.Reward(n.GetProperty("Item"));
				if (d.rewardKind != 0) needs.Add(d);
			}
			byte ret = 1;
			if (!found || ExchangeSecsLeft(id) == 0) ret = 0;
			else if (counts[ci] >= TableRows.Num(row, "LimitNum")) ret = 3;
			else
			{
				foreach (TRewardData d in needs) if (!Has(a, d)) ret = 2;
			}
			if (ret != 1)
			{
				Log.Line("exchange " + id + " refused ret=" + ret + " acc=" + a.Name);
				s.Send(14, 41, new Writer().U8(ret).U16(id));
				return;
			}

			foreach (TRewardData d in needs) Pay(s, a, d);
			counts[ci]++;
			s.Send(3, 0, new Writer().U16(daily ? 82 : 83).U8(ci + 1).U8(counts[ci]));
			TRewardData get = TableRows.Reward(row.GetProperty("GetItem"));
			GiveReward(s, a, get.rewardKind, get.rewardPraAy[0], get.rewardPraAy[1]);
			Log.Line("exchange " + id + " done count=" + counts[ci] + " got kind=" + get.rewardKind + " " + get.rewardPraAy[0] + "," + get.rewardPraAy[1] + " acc=" + a.Name);
			s.Send(14, 41, new Writer().U8(1).U16(id).U8(1).U8(get.rewardKind).U32(get.rewardPraAy[0]).U32(get.rewardPraAy[1]));
		}

		/// <summary>Whether the account holds a needed item: coins, gems or fragments (others: no).</summary>
		static bool Has(Account a, TRewardData d)
		{
			switch (d.rewardKind)
			{
				case RewardMoney: return a.Role.Coin >= d.rewardPraAy[0];
				case RewardCash: return a.Role.Gem >= d.rewardPraAy[0];
				case RewardFragment: return d.rewardPraAy[0] >= 1 && d.rewardPraAy[0] <= a.Fragment.Length && a.Fragment[d.rewardPraAy[0] - 1] >= d.rewardPraAy[1];
				default: return false;
			}
		}

		static void Pay(Session s, Account a, TRewardData d)
		{
			switch (d.rewardKind)
			{
				case RewardMoney:
					a.Role.Coin -= d.rewardPraAy[0];
					SendStatU32(s, 5, a.Role.Coin);
					break;
				case RewardCash:
					a.Role.Gem -= d.rewardPraAy[0];
					SendStatU32(s, 7, a.Role.Gem);
					break;
				case RewardFragment:
					a.Fragment[d.rewardPraAy[0] - 1] -= d.rewardPraAy[1];
					s.Send(3, 0, new Writer().U16(80).U8((byte)d.rewardPraAy[0]).U32(a.Fragment[d.rewardPraAy[0] - 1]));
					break;
			}
		}

		/// <summary>
		/// 14,42 str code. Reply 14,42 u8: 1 taken (what it gives arrives as 3,0 / 5,8 first), 0 no
		/// such code, 2 already taken by this player.
		/// </summary>
		[Msg(14, 42)]
		static void ExchangeCode(Session s, Reader r)
		{
			string code = r.Str().Trim();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			TRewardData d;
			HashSet<uint> takers;
			byte ret = 1;
			if (!s.World.ExchangeCodes.TryGetValue(code, out d)) ret = 0;
			else if (!s.World.ExchangeCodeTakers.TryGetValue(code, out takers) || !takers.Add(a.PlId)) ret = 2;
			if (ret == 1) GiveReward(s, a, d.rewardKind, d.rewardPraAy[0], d.rewardPraAy[1]);
			Log.Line("exchange code " + code + " ret=" + ret + " acc=" + a.Name);
			s.Send(14, 42, new Writer().U8(ret));
		}

		/// <summary>
		/// `code ACCOUNT CODE KIND PRA1 PRA2` (stdin): issues an exchange code on the account's
		/// server giving that reward once to each player.
		/// </summary>
		public static void CodeCommand(string[] p, World w)
		{
			TRewardData d = new TRewardData(true);
			d.rewardKind = byte.Parse(p[3]);
			d.rewardPraAy[0] = uint.Parse(p[4]);
			d.rewardPraAy[1] = uint.Parse(p[5]);
			w.ExchangeCodes[p[2]] = d;
			w.ExchangeCodeTakers[p[2]] = new HashSet<uint>();
			Log.Line("exchange code " + p[2] + " issued kind=" + d.rewardKind + " " + d.rewardPraAy[0] + "," + d.rewardPraAy[1] + " srv=" + w.Address);
		}
	}
}
