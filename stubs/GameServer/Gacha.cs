// Part of the game server stand-in: the gashapon and buying gems (protocol notes 3.5): the machine
// state (14,0, pushed at login), the ticket shop (14,1), drawing (14,2), buying the missing tickets
// and drawing (14,3), prepaid cards (14,20) and the store's purchase bonus list (14,21). Machines
// are the Egg_C rows in table order (machine number = row position + 1); a prepaid card is worth
// what the `card` command told the server when it issued the card.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class Account
	{
		/// <summary>True once the role got its start ticket (GachaStartTickets on machine 1).</summary>
		public bool GachaStarted;
	}

	public sealed partial class World
	{
		/// <summary>Prepaid cards issued by the `card` command, by card number.</summary>
		public readonly Dictionary<string, PrepaidCard> PrepaidCards = new Dictionary<string, PrepaidCard>(StringComparer.Ordinal);
	}

	/// <summary>A prepaid card as its seller issued it: kind (1-3, UI009_AndroidPrepaid's buttons), password, gems.</summary>
	public sealed class PrepaidCard
	{
		public ushort Kind;
		public string Password;
		public uint Gems;
		public bool Used;
	}

	/// <summary>One gashapon machine: its Egg_C row.</summary>
	public sealed class MachineRow
	{
		public byte No;
		public ushort Key;
		public uint SN;
		public string Name;
		public byte Consume;
		public ushort[] GemCost = new ushort[3];
		public DateTime Open, Close;
		/// <summary>Odds of rarity classes N, R, SR, SSR, SSSR in hundredths of a percent.</summary>
		public ushort[] Odds = new ushort[5];
		public List<ushort> Cards = new List<ushort>();

		public bool IsOn { get { DateTime now = DateTime.UtcNow; return now >= Open && now < Close; } }
	}

	/// <summary>The rows these jobs read: machines, card rarities, store pack values, exchanges.</summary>
	public static class ShopData
	{
		static bool sLoaded;
		public static readonly List<MachineRow> Machines = new List<MachineRow>();
		public static readonly Dictionary<ushort, byte> Rarity = new Dictionary<ushort, byte>();
		/// <summary>Gems of the store's packs (MyCardValue "IAP", in GDefine.ProductID order).</summary>
		public static readonly List<uint> StorePacks = new List<uint>();
		public static readonly List<JsonElement> Exchanges = new List<JsonElement>();

		public static void Load()
		{
			if (sLoaded) return;
			sLoaded = true;
			foreach (JsonElement r in TableRows.Rows("Egg_C", null))
			{
				if (Machines.Count == 8) break;
				MachineRow m = new MachineRow();
				m.No = (byte)(Machines.Count + 1);
				m.Key = (ushort)TableRows.Num(r, "Key");
				m.SN = (uint)TableRows.Num(r, "SN");
				m.Name = r.TryGetProperty("showName", out JsonElement n) ? n.GetString() : string.Empty;
				m.Consume = (byte)TableRows.Num(r, "Consume");
				m.GemCost[0] = (ushort)TableRows.Num(r, "GemCost_1");
				m.GemCost[1] = (ushort)TableRows.Num(r, "GemCost_5");
				m.GemCost[2] = (ushort)TableRows.Num(r, "GemCost_10");
				m.Open = Date(r, "Available");
				m.Close = Date(r, "Remove");
				string[] odds = { "N_Odds", "R_Odds", "SR_Odds", "SSR_Odds", "SSSR_Odds" };
				for (int i = 0; i < odds.Length; i++) m.Odds[i] = (ushort)TableRows.Num(r, odds[i]);
				foreach (JsonElement id in TableRows.Items(r, "CardID")) if (id.GetInt32() > 0) m.Cards.Add((ushort)id.GetInt32());
				Machines.Add(m);
			}
			foreach (JsonElement r in TableRows.Rows("Card", null)) Rarity[(ushort)TableRows.Num(r, "cardId")] = (byte)TableRows.Num(r, "cardRarity");
			foreach (JsonElement r in TableRows.Rows("MyCardValue", "IAP")) StorePacks.Add((uint)TableRows.Num(r, "value"));
			Exchanges.AddRange(TableRows.Rows("Exchange_C", null));
			Log.Line("shop data: machines=" + Machines.Count + " packs=" + StorePacks.Count + " exchanges=" + Exchanges.Count);
		}

		public static MachineRow Machine(byte no)
		{
			Load();
			return no >= 1 && no <= Machines.Count ? Machines[no - 1] : null;
		}

		/// <summary>A row's Y (years after 2000), M, D, T (hour) fields as a UTC time.</summary>
		static DateTime Date(JsonElement r, string prefix)
		{
			try
			{
				return new DateTime(2000 + (int)TableRows.Num(r, prefix + "Y"), (int)TableRows.Num(r, prefix + "M"), (int)TableRows.Num(r, prefix + "D"), (int)TableRows.Num(r, prefix + "T"), 0, 0, DateTimeKind.Utc);
			}
			catch (ArgumentOutOfRangeException)
			{
				return DateTime.MinValue;
			}
		}
	}

	public static partial class Handlers
	{
		/// <summary>Tickets a new role gets for machine 1 (the tutorial's first draw, UI_Newbie DrawCard).</summary>
		public const uint GachaStartTickets = 1;

		/// <summary>
		/// 14,0 for every machine: u8 machine number, u16 key, u32 SN, u8 on, u8 result (1: the
		/// client shows "machine changed" and rebuilds its list), then u32 tickets when on. Sent
		/// after the role blocks of a login or a new role.
		/// </summary>
		public static void SendMachines(Session s)
		{
			Account a = s.Account;
			ShopData.Load();
			if (!a.GachaStarted)
			{
				a.GachaStarted = true;
				a.Coupon[1] += GachaStartTickets;
			}
			foreach (MachineRow m in ShopData.Machines) SendMachine(s, m, 0);
		}

		static void SendMachine(Session s, MachineRow m, byte result)
		{
			Writer w = new Writer().U8(m.No).U16(m.Key).U32(m.SN).U8(m.IsOn ? 1 : 0).U8(result);
			if (m.IsOn) w.U32(s.Account.Coupon[m.No]);
			s.Send(14, 0, w);
		}

		static void SendTickets(Session s, byte no)
		{
			s.Send(3, 0, new Writer().U16(68).U8(no).U32(s.Account.Coupon[no]));
		}

		/// <summary>Draw counts of the client's draw codes 1-3 (UI009_Cashapon.mBuyInfo[0]).</summary>
		static int DrawCount(byte code)
		{
			return code == 1 ? 1 : code == 2 ? 5 : code == 3 ? 10 : 0;
		}

		/// <summary>The machine a request names (u16 key, u8 number, u32 SN), or null when it is not that machine now.</summary>
		static MachineRow AskedMachine(Session s, ushort key, byte no, uint sn)
		{
			MachineRow m = ShopData.Machine(no);
			if (m == null || m.Key != key || m.SN != sn || !m.IsOn)
			{
				Log.Line("gacha: machine " + no + " key=" + key + " sn=" + sn + " is not on acc=" + s.AccName);
				if (m != null) SendMachine(s, m, 1);
				return null;
			}
			return m;
		}

		/// <summary>
		/// 14,2 draw: u16 key, u8 machine, u32 SN, u8 draw code (1/2/3 = 1/5/10 cards). Ticket
		/// machines (Consume > 0) take Consume tickets a card, the others GemCost_1/5/10 gems. The
		/// cards go to the bag (5,8), the tickets or gems left follow (3,0 type 68 / 7), then 14,2
		/// u8 n x card. A draw the machine, bag or purse cannot make (the client checks each before
		/// it asks) is refused with 14,2 u8 0.
		/// </summary>
		[Msg(14, 2)]
		static void GachaDraw(Session s, Reader r)
		{
			ushort key = r.U16();
			byte no = r.U8();
			uint sn = r.U32();
			byte code = r.U8();
			Draw(s, AskedMachine(s, key, no, sn), code);
		}

		/// <summary>
		/// 14,3 buy the missing tickets, then draw: the 14,2 payload, then u16 tickets held, u16
		/// tickets missing, u32 gems. The server prices the missing tickets itself (GemCost_1 each);
		/// answered as 14,2, after 3,0 type 7 for the gems paid.
		/// </summary>
		[Msg(14, 3)]
		static void GachaBuyAndDraw(Session s, Reader r)
		{
			ushort key = r.U16();
			byte no = r.U8();
			uint sn = r.U32();
			byte code = r.U8();
			r.U16();
			r.U16();
			uint offered = r.U32();
			Account a = s.Account;
			MachineRow m = AskedMachine(s, key, no, sn);
			if (m != null && m.Consume > 0 && m.GemCost[0] > 0 && a != null)
			{
				long need = (long)m.Consume * DrawCount(code) - a.Coupon[no];
				uint price = (uint)Math.Max(0, need * m.GemCost[0]);
				if (need > 0 && price <= a.Role.Gem)
				{
					a.Role.Gem -= price;
					a.Coupon[no] += (uint)need;
					Log.Line("gacha: bought " + need + " tickets for " + price + " gems (offered " + offered + ") machine=" + no + " acc=" + a.Name);
					SendStatU32(s, 7, a.Role.Gem);
				}
			}
			Draw(s, m, code);
		}

		static void Draw(Session s, MachineRow m, byte code)
		{
			Account a = s.Account;
			int count = DrawCount(code);
			string why = null;
			uint gems = 0;
			if (a == null || !a.HasRole) why = "no role";
			else if (m == null) why = "machine";
			else if (count == 0 || m.Cards.Count == 0) why = "draw code " + code;
			else if (m.Consume > 0 && a.Coupon[m.No] < (uint)(m.Consume * count)) why = "tickets " + a.Coupon[m.No];
			else if (m.Consume == 0 && (gems = m.GemCost[code - 1]) > a.Role.Gem) why = "gems " + a.Role.Gem;
			else if (FreeSlots(a) < count) why = "bag full";
			if (why != null)
			{
				Log.Line("gacha: draw refused (" + why + ") acc=" + s.AccName);
				s.Send(14, 2, new Writer().U8(0));
				return;
			}

			Writer w = new Writer().U8(count);
			List<ushort> got = new List<ushort>();
			for (int i = 0; i < count; i++)
			{
				ushort card = Roll(s.World.Rng, m);
				byte page, slot;
				a.AddCard(card, out page, out slot);
				SendNewCard(s, 0, a, page, slot);
				WriteCard(w, a.Bag.RoleBagAy[page - 1].CardDataAy[slot - 1]);
				got.Add(card);
			}
			if (m.Consume > 0)
			{
				a.Coupon[m.No] -= (uint)(m.Consume * count);
				SendTickets(s, m.No);
			}
			else
			{
				a.Role.Gem -= gems;
				SendStatU32(s, 7, a.Role.Gem);
			}
			Log.Line("gacha: draw machine=" + m.No + " (" + m.Name + ") x" + count + " cards=" + string.Join(",", got)
				+ " tickets=" + a.Coupon[m.No] + " gems=" + a.Role.Gem + " acc=" + a.Name);
			s.Send(14, 2, w);
		}

		static int FreeSlots(Account a)
		{
			int n = 0;
			for (int p = 0; p < a.Bag.bagVolume; p++)
			{
				foreach (TBagCardData c in a.Bag.RoleBagAy[p].CardDataAy) if (c.cardId == 0) n++;
			}
			return n;
		}

		/// <summary>
		/// A rarity class by the machine's odds among the classes it has cards of, then one of
		/// that class's cards (GCardSys.GetRarityIdx: 1-20 N, 21-40 R, 41-60 SR, 61-80 SSR, 81- SSSR).
		/// </summary>
		static ushort Roll(Random rng, MachineRow m)
		{
			List<ushort>[] byClass = new List<ushort>[5];
			for (int i = 0; i < byClass.Length; i++) byClass[i] = new List<ushort>();
			foreach (ushort id in m.Cards)
			{
				byte rar;
				ShopData.Rarity.TryGetValue(id, out rar);
				int idx = rar % 20 > 0 ? rar / 20 : Math.Max(0, rar / 20 - 1);
				byClass[Math.Min(idx, 4)].Add(id);
			}
			int total = 0;
			for (int i = 0; i < 5; i++) if (byClass[i].Count > 0) total += m.Odds[i];
			if (total == 0) return m.Cards[rng.Next(m.Cards.Count)];
			int pick = rng.Next(total);
			for (int i = 0; i < 5; i++)
			{
				if (byClass[i].Count == 0) continue;
				if (pick < m.Odds[i]) return byClass[i][rng.Next(byClass[i].Count)];
				pick -= m.Odds[i];
			}
			return m.Cards[0];
		}

		/// <summary>
		/// 14,1 ticket shop: u16 key, u8 machine, u32 SN, u8 tickets (1, 5 or 10), u32 price shown.
		/// The price is the machine's GemCost_1/5/10; answered by 3,0 type 7 (gems) and type 68
		/// (tickets). Refused (too few gems, no such offer): 3,0 type 7 with the gems unchanged,
		/// the stat update the client waits for.
		/// </summary>
		[Msg(14, 1)]
		static void TicketShop(Session s, Reader r)
		{
			ushort key = r.U16();
			byte no = r.U8();
			uint sn = r.U32();
			byte tickets = r.U8();
			uint shown = r.U32();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			MachineRow m = AskedMachine(s, key, no, sn);
			int offer = tickets == 1 ? 0 : tickets == 5 ? 1 : tickets == 10 ? 2 : -1;
			uint price = m != null && offer >= 0 ? m.GemCost[offer] : 0u;
			if (m == null || m.Consume == 0 || price == 0 || price > a.Role.Gem)
			{
				Log.Line("gacha: ticket shop refused machine=" + no + " tickets=" + tickets + " price=" + price + " gems=" + a.Role.Gem + " acc=" + a.Name);
				SendStatU32(s, 7, a.Role.Gem);
				return;
			}
			a.Role.Gem -= price;
			a.Coupon[no] += tickets;
			Log.Line("gacha: bought " + tickets + " tickets for " + price + " gems (shown " + shown + ") machine=" + no + " tickets=" + a.Coupon[no] + " acc=" + a.Name);
			SendStatU32(s, 7, a.Role.Gem);
			SendTickets(s, no);
		}

		/// <summary>
		/// 14,20 prepaid card: str number, str password, u16 kind (1-3). Reply 14,20 u8 0 + u32
		/// gems credited (after 3,0 type 7 and 78), or an error: 1 unknown card (or wrong kind or
		/// password), 2 already used. The first purchase clears the first-purchase flag.
		/// </summary>
		[Msg(14, 20)]
		static void PrepaidCardUse(Session s, Reader r)
		{
			string number = r.Str();
			string password = r.Remaining > 2 ? r.Str() : string.Empty;
			ushort kind = r.U16();
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			PrepaidCard card;
			byte ret = 0;
			if (!s.World.PrepaidCards.TryGetValue(number, out card) || card.Kind != kind || card.Password != password) ret = 1;
			else if (card.Used) ret = 2;
			if (ret != 0)
			{
				Log.Line("prepaid: card " + number + " refused ret=" + ret + " acc=" + a.Name);
				s.Send(14, 20, new Writer().U8(ret));
				return;
			}
			card.Used = true;
			a.Role.Gem += card.Gems;
			a.TotalGemPurchase += card.Gems;
			a.IsFirstPurchase = 0;
			Log.Line("prepaid: card " + number + " credited " + card.Gems + " gems, gems=" + a.Role.Gem + " acc=" + a.Name);
			SendStatU32(s, 7, a.Role.Gem);
			SendStatU32(s, 78, a.TotalGemPurchase);
			s.Send(14, 20, new Writer().U8(0).U32(card.Gems));
		}

		/// <summary>
		/// 14,21 the store's bonus list: u8 n x u16 bonus gems, one per pack (MyCardValue "IAP").
		/// A first purchase doubles the pack; later ones have no bonus.
		/// </summary>
		[Msg(14, 21)]
		static void StoreBonus(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null) return;
			ShopData.Load();
			Writer w = new Writer().U8(ShopData.StorePacks.Count);
			foreach (uint gems in ShopData.StorePacks) w.U16(a.IsFirstPurchase != 0 ? (ushort)gems : (ushort)0);
			s.Send(14, 21, w);
		}

		/// <summary>
		/// `card ACCOUNT KIND NUMBER PASSWORD GEMS` (stdin): issues a prepaid card on the account's
		/// server, as its seller would.
		/// </summary>
		public static void CardCommand(string[] p, World w)
		{
			PrepaidCard c = new PrepaidCard { Kind = ushort.Parse(p[2]), Password = p[4], Gems = uint.Parse(p[5]) };
			w.PrepaidCards[p[3]] = c;
			Log.Line("prepaid: card " + p[3] + " issued kind=" + c.Kind + " gems=" + c.Gems + " srv=" + w.Address);
		}
	}
}
