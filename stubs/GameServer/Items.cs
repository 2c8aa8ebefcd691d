// Part of the game server stand-in: items bought with gems and the energy cards (protocol notes 3.2
// "Energy and date items", 3.1 "Change name and birthday"): the price query (14,13), the purchase
// (14,14), using a card (14,12), and energy cards given as rewards.
//
// SHARED FILE. 14,13 and 14,14 carry an item number (u16) and serve several areas: energy and date
// refills (2-8), bag expansion (9), PK refresh (10), PK attempts (11, 12), card re-roll (13), the name
// change (14), a cheer camp change (15), guild rush and rename (18-22) ... To add an item, add one entry to ItemTable below
// (its price, the bonus/count numbers its price reply carries, and the Buy step that applies it and
// returns the tail of its 14,14 reply); nothing else here needs to change. An item with no entry
// (or no Buy step) is refused (14,14 u8 3), so the client never waits forever.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>One item of 14,13 / 14,14.</summary>
	public sealed class ItemDef
	{
		/// <summary>Gem price for the account (it may depend on the account, e.g. the times bought).</summary>
		public Func<Account, uint> Price;
		/// <summary>The u32 the price reply carries after the price (the bonus a cap purchase adds), 0 none.</summary>
		public Func<Account, uint> Bonus;
		/// <summary>The u8 pair the price reply ends with: purchases made and allowed (0, 0 none).</summary>
		public Func<Account, byte> Now;
		public Func<Account, byte> Max;
		/// <summary>
		/// Applies a paid purchase (gems are already taken): reads the rest of the request, pushes
		/// the changed values (3,0 ...) and writes the tail of the 14,14 reply after u8 1, u16 item.
		/// Returns false to refuse (nothing is taken, the reply is u8 3).
		/// </summary>
		public Func<Session, Reader, Writer, bool> Buy;
		/// <summary>Checked before the gems are taken: a reason to refuse, or null.</summary>
		public Func<Account, string> Refuse;
	}

	public sealed partial class Account
	{
		/// <summary>Times the action and date caps were bought (items 8 and 7).</summary>
		public byte ActCapBought;
		public byte DateCapBought;
	}

	public static partial class Handlers
	{
		// 14,14 result (NetMsg_014_014): 0 price changed (message 20170 with the item), 1 done,
		// 2 not enough gems, 3 failed (message 30517).
		public const byte BuyPriceChanged = 0;
		public const byte BuyOk = 1;
		public const byte BuyNoGems = 2;
		public const byte BuyFailed = 3;

		/// <summary>Action points an action card (EgyCard 1-3) gives; items 4-6 buy the same at once.</summary>
		static readonly ushort[] ActCardPoints = { 20, 50, 100 };
		/// <summary>Cap purchases: how much one adds and how many an account may make.</summary>
		const ushort ActCapStep = 5;
		const ushort DateCapStep = 1;
		const byte CapBuyMax = 5;

		static Dictionary<ushort, ItemDef> sItems;

		/// <summary>Items by number. Add an area's items here (see the top of the file).</summary>
		public static Dictionary<ushort, ItemDef> ItemTable
		{
			get
			{
				if (sItems == null)
				{
					Dictionary<ushort, ItemDef> t = new Dictionary<ushort, ItemDef>();
					// Refills bought at once (the card buttons of UI011_Energy when no card is left).
					t[2] = Fixed(3, (s, r, w) => RefillDate(s, 1));
					t[3] = Fixed(5, (s, r, w) => RefillDate(s, ushort.MaxValue));
					t[4] = Fixed(3, (s, r, w) => RefillAct(s, ActCardPoints[0]));
					t[5] = Fixed(5, (s, r, w) => RefillAct(s, ActCardPoints[1]));
					t[6] = Fixed(8, (s, r, w) => RefillAct(s, ActCardPoints[2]));
					// Caps (UI011_Energy B_AddMax): the price reply carries the step and the counts.
					t[7] = new ItemDef
					{
						Price = a => 30,
						Bonus = a => DateCapStep,
						Now = a => a.DateCapBought,
						Max = a => CapBuyMax,
						Refuse = a => a.DateCapBought >= CapBuyMax ? "no more cap purchases" : null,
						Buy = (s, r, w) => RaiseCap(s, false),
					};
					t[8] = new ItemDef
					{
						Price = a => 20,
						Bonus = a => ActCapStep,
						Now = a => a.ActCapBought,
						Max = a => CapBuyMax,
						Refuse = a => a.ActCapBought >= CapBuyMax ? "no more cap purchases" : null,
						Buy = (s, r, w) => RaiseCap(s, true),
					};
					// PK (Pk.cs): the duel list's refresh, PK attempts filled up, some more attempts.
					t[10] = PkRefreshItem();
					t[11] = PkTimesItem(5, true);
					t[12] = PkTimesItem(3, false);
					// A cheer camp change after the free one (Cheer.cs).
					t[15] = CheerChangeItem();
					// Card items (Cards.cs): a bag page, a card's new ability.
					t[9] = BagPageItem();
					t[13] = NewAbilityItem();
					// Name and birthday change (UI010_PlayerInfo): the price is the Shop1 table's.
					t[14] = new ItemDef
					{
						Price = a => ShopGemPrice(EGemPriceChangeName),
						Buy = NameChange,
					};
					// Revives after a lost explore fight (Explore.cs): plain, and with strength.
					t[16] = ReviveItem(false);
					t[17] = ReviveItem(true);
					// Guild (GuildBuild.cs, Guild.cs): a level-up's speed-up, the quests' speed-ups, the rename.
					t[18] = GuildRushItem();
					t[19] = GuildQuestRushItem(19);
					t[20] = GuildRenameItem();
					t[21] = GuildQuestRushItem(21);
					t[22] = GuildQuestRushItem(22);
					sItems = t;
				}
				return sItems;
			}
		}

		static ItemDef Fixed(uint price, Func<Session, Reader, Writer, bool> buy)
		{
			return new ItemDef { Price = a => price, Buy = buy };
		}

		/// <summary>
		/// 14,13 price: u16 item. Reply 14,13: u16 item, u32 price, u32 bonus, u8 bought, u8 allowed
		/// (NetMsg_014_013 reads these five for every item). An unknown item is answered with price 0.
		/// </summary>
		[Msg(14, 13)]
		static void ItemPrice(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort item = r.U16();
			ItemDef d;
			uint price = 0, bonus = 0;
			byte now = 0, max = 0;
			if (ItemTable.TryGetValue(item, out d))
			{
				price = d.Price(a);
				if (d.Bonus != null) bonus = d.Bonus(a);
				if (d.Now != null) now = d.Now(a);
				if (d.Max != null) max = d.Max(a);
			}
			else
			{
				Log.Line("item price: unknown item " + item + " acc=" + a.Name);
			}
			Log.Line("item price item=" + item + " price=" + price + " acc=" + a.Name);
			s.Send(14, 13, new Writer().U16(item).U32(price).U32(bonus).U8(now).U8(max));
		}

		/// <summary>
		/// 14,14 buy with gems: u16 item, u32 price as shown [, the item's own values]. Reply
		/// 14,14: u8 result, u16 item [, the item's tail when the result is 1]; the gems and what
		/// the item changes come first as 3,0.
		/// </summary>
		[Msg(14, 14)]
		static void ItemBuy(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort item = r.U16();
			uint shown = r.U32();
			ItemDef d;
			string why = null;
			uint price = 0;
			byte result = BuyOk;
			if (!ItemTable.TryGetValue(item, out d) || d.Buy == null)
			{
				why = "no purchase for this item";
				result = BuyFailed;
			}
			else
			{
				price = d.Price(a);
				if (shown != price)
				{
					why = "price shown " + shown + " is not " + price;
					result = BuyPriceChanged;
				}
				else if (a.Role.Gem < price)
				{
					why = "gems " + a.Role.Gem + " < " + price;
					result = BuyNoGems;
				}
				else if (d.Refuse != null && (why = d.Refuse(a)) != null)
				{
					result = BuyFailed;
				}
			}
			if (result != BuyOk)
			{
				Log.Line("item buy refused item=" + item + " (" + why + ") acc=" + a.Name);
				s.Send(14, 14, new Writer().U8(result).U16(item));
				return;
			}
			uint gemBefore = a.Role.Gem;
			a.Role.Gem -= price;
			Writer tail = new Writer();
			if (!d.Buy(s, r, tail))
			{
				a.Role.Gem = gemBefore;
				Log.Line("item buy failed item=" + item + " acc=" + a.Name);
				s.Send(14, 14, new Writer().U8(BuyFailed).U16(item));
				return;
			}
			SendStatU32(s, 7, a.Role.Gem);
			Log.Line("item buy ok item=" + item + " price=" + price + " gem=" + a.Role.Gem + " acc=" + a.Name);
			s.Send(14, 14, new Writer().U8(BuyOk).U16(item).Bytes(tail.ToArray()));
		}

		/// <summary>
		/// 14,12 use an energy card: u8 kind (1 action, 2 date, 3 PK), u8 card slot (1-based), u8
		/// count. Reply 14,12 u8: 0 used, 1 no such card (message 20098), 4 nothing to refill; the
		/// new card count (3,0 type 70 / 71) and the refilled value come first.
		/// </summary>
		[Msg(14, 12)]
		static void UseEnergyCard(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte kind = r.U8();
			byte slot = r.U8();
			byte count = Math.Max((byte)1, r.U8());
			if (kind == 4)
			{
				// A continue card after a lost explore fight (Explore.cs).
				RoadReviveCard(s, slot, r);
				return;
			}
			if (kind == 3)
			{
				// A PK card (Pk.cs).
				UsePkCard(s, slot);
				return;
			}
			uint[] cards = kind == 1 ? a.Role.EgyCard : kind == 2 ? a.Role.DateCard : null;
			if (cards == null)
			{
				Log.Line("card use: kind " + kind + " is not kept here acc=" + a.Name);
				s.Send(14, 12, new Writer().U8(4));
				return;
			}
			if (slot < 1 || slot > cards.Length || cards[slot - 1] < count)
			{
				Log.Line("card use refused kind=" + kind + " slot=" + slot + " (no card) acc=" + a.Name);
				s.Send(14, 12, new Writer().U8(1));
				return;
			}
			bool full = kind == 1 ? a.Role.CurAct >= a.Role.MaxAct : a.Role.Date >= a.Role.MaxDate;
			if (full)
			{
				Log.Line("card use refused kind=" + kind + " slot=" + slot + " (full) acc=" + a.Name);
				s.Send(14, 12, new Writer().U8(4));
				return;
			}
			cards[slot - 1] -= count;
			s.Send(3, 0, new Writer().U16(kind == 1 ? 70 : 71).U8(slot).U32(cards[slot - 1]));
			for (int i = 0; i < count; i++)
			{
				if (kind == 1) RefillAct(s, ActCardPoints[slot - 1]);
				else RefillDate(s, slot == 1 ? (ushort)1 : ushort.MaxValue);
			}
			Log.Line("card use kind=" + kind + " slot=" + slot + " left=" + cards[slot - 1] + " act=" + a.Role.CurAct + " date=" + a.Role.Date + " acc=" + a.Name);
			s.Send(14, 12, new Writer().U8(0));
		}

		/// <summary>
		/// Counted items as rewards: energy cards (ERewardKind 10 EnergyCan, 11 DateEnergyCan, 15
		/// PKCan), fragments (19), continue cards (20 RebornPotion) and word collections (22). pra1
		/// is the slot (1-based, as GFunction.SetReward shows it), pra2 the count; pushed as 3,0
		/// type 70 / 71 / 77 / 80 (u8 slot, u32) or 81 / 86 (u8 slot, u16). Returns false for
		/// another kind.
		/// </summary>
		public static bool GiveItemReward(Session s, Account a, byte kind, uint pra1, uint pra2)
		{
			uint[] cards = null;
			ushort[] held = null;
			ushort type;
			switch (kind)
			{
				case 10: cards = a.Role.EgyCard; type = 70; break;
				case 11: cards = a.Role.DateCard; type = 71; break;
				case 15: cards = a.Role.PKCard; type = 77; break;
				case RewardFragment: cards = a.Fragment; type = 80; break;
				case RewardRebornPotion: held = a.ContinueFightCard; type = 81; break;
				case RewardWordCollect: held = a.WordCollect; type = 86; break;
				default: return false;
			}
			if (pra1 < 1 || pra1 > (cards != null ? cards.Length : held.Length))
			{
				Log.Line("reward: slot " + pra1 + " of kind " + kind + " does not exist acc=" + a.Name);
				return true;
			}
			uint n = Math.Max(1u, pra2);
			Writer w = new Writer().U16(type).U8((byte)pra1);
			if (cards != null) w.U32(cards[pra1 - 1] += n);
			else w.U16(held[pra1 - 1] = (ushort)Math.Min(ushort.MaxValue, held[pra1 - 1] + n));
			Log.Line("reward: kind=" + kind + " slot=" + pra1 + " now=" + (cards != null ? cards[pra1 - 1] : held[pra1 - 1]) + " acc=" + a.Name);
			if (s != null) s.Send(3, 0, w);
			return true;
		}

		/// <summary>Action points up by n, not past the cap; pushes 3,0 type 1.</summary>
		static bool RefillAct(Session s, ushort n)
		{
			Account a = s.Account;
			a.Role.CurAct = (ushort)Math.Min(a.Role.MaxAct, a.Role.CurAct + n);
			SendStatU16(s, 1, a.Role.CurAct);
			return true;
		}

		/// <summary>Dates up by n, not past the cap; pushes 3,0 type 8.</summary>
		static bool RefillDate(Session s, ushort n)
		{
			Account a = s.Account;
			a.Role.Date = (ushort)Math.Min(a.Role.MaxDate, a.Role.Date + n);
			SendStatU16(s, 8, a.Role.Date);
			return true;
		}

		/// <summary>A cap purchase: the cap goes up one step; pushes 3,0 type 2 (MaxAct) or 74 (MaxDate).</summary>
		static bool RaiseCap(Session s, bool act)
		{
			Account a = s.Account;
			if (act)
			{
				a.ActCapBought++;
				a.Role.MaxAct += ActCapStep;
				SendStatU16(s, 2, a.Role.MaxAct);
			}
			else
			{
				a.DateCapBought++;
				a.Role.MaxDate += DateCapStep;
				SendStatU16(s, 74, a.Role.MaxDate);
			}
			return true;
		}

		/// <summary>EGemPrice.ChangeName: the index of the name change in Shop1's mGemPriceAy.</summary>
		const int EGemPriceChangeName = 8;

		/// <summary>A gem price of the Shop1 table (mGemPriceAy[index], as GData.mGemPriceAy has it), 0 when missing.</summary>
		public static uint ShopGemPrice(int index)
		{
			CardTable.Load();
			return index >= 0 && index < CardTable.GemPrice.Count ? CardTable.GemPrice[index] : 0;
		}

		/// <summary>
		/// Item 14: str family name, str given name, u8 month, u8 day; the reply tail repeats them
		/// (NetMsg_014_014 case 14). Refused when a name is empty or wider than the create screen
		/// allows, the birthday is not a day of the year, or another role has the same name.
		/// </summary>
		static bool NameChange(Session s, Reader r, Writer tail)
		{
			Account a = s.Account;
			string fname = r.Str();
			string gname = r.Str();
			byte month = r.U8();
			byte day = r.U8();
			string why = null;
			if (fname.Length == 0 || gname.Length == 0 || NameWidth(fname) > StartState.NameWidth || NameWidth(gname) > StartState.NameWidth)
			{
				why = "bad name";
			}
			else if (month < 1 || month > 12 || day < 1 || day > DaysIn(month))
			{
				why = "bad birthday";
			}
			else if (NameTaken(a.World, fname, gname))
			{
				why = "name taken";
			}
			if (why != null)
			{
				Log.Line("name change refused (" + why + ") acc=" + a.Name);
				return false;
			}
			a.Role.FName = fname;
			a.Role.GName = gname;
			a.Role.BMonth = month;
			a.Role.BDay = day;
			Log.Line("name change acc=" + a.Name + " name=" + a.Role.FName + " " + a.Role.GName + " birthday=" + a.Role.BMonth + "/" + a.Role.BDay);
			tail.Str(a.Role.FName).Str(a.Role.GName).U8(a.Role.BMonth).U8(a.Role.BDay);
			return true;
		}
	}
}
