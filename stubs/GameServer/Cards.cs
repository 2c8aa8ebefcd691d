// Part of the game server stand-in: the card jobs (protocol notes 3.3): equip and unequip (5,1 /
// 5,2, support slots from 20), battle order (5,3), support types (5,11), the combo list (5,12),
// level up (5,20), evolve (5,21), sell (5,31), the collection (5,40 / 5,41), the coin shop (5,8
// request, answered by 3,0 and the 5,8 card pushes), the new-evolution check (18,4), and the two
// card items of Items.cs' 14,13 / 14,14: 9 more bag space, 13 a new ability.
// Card rules read the readable tables (Card, CardMark, Shop1, collect, Combo) through CardTable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>One Card row: what the card rules need of it.</summary>
	public sealed class CardRow
	{
		public ushort Id;
		public byte Kind;
		public ushort NpcId;
		public byte Rarity;
		public ushort[] Marks = new ushort[2];
		public ushort[] Groups = new ushort[3];
		public byte Flag;
		public byte UseNum;
		public uint Price;
		/// <summary>The fragment a sale gives (0 none) and how many a card of rank 1 gives.</summary>
		public byte FragmentKind;
		public ushort FragmentNum;
	}

	/// <summary>One collect row: a set of cards and the reward for owning all of them.</summary>
	public sealed class CollectRow
	{
		public ushort Id;
		public ushort[] Cards = new ushort[10];
		public byte RewardKind;
		public uint Pra1;
		public uint Pra2;
	}

	/// <summary>One Combo row: a kind and up to four items (card ids for kind 1, npc ids otherwise).</summary>
	public sealed class ComboRow
	{
		public ushort Id;
		public byte Kind;
		public List<ushort> Items = new List<ushort>();
	}

	/// <summary>
	/// The card tables, read once from the data tables directory (GameData.Dir) the first time a
	/// card rule needs them.
	/// </summary>
	public static class CardTable
	{
		public static readonly Dictionary<ushort, CardRow> Cards = new Dictionary<ushort, CardRow>();
		/// <summary>CardMark2 rows: ability id to its group and use rate (1/100 %).</summary>
		public static readonly Dictionary<ushort, ushort> Mark2Group = new Dictionary<ushort, ushort>();
		public static readonly Dictionary<ushort, uint> Mark2UseRate = new Dictionary<ushort, uint>();
		/// <summary>mCardUpdateDataDic by rarity: exp a fed card gives, coins per fed card.</summary>
		public static readonly Dictionary<byte, uint> UpdateExp = new Dictionary<byte, uint>();
		public static readonly Dictionary<byte, uint> UpdateMoney = new Dictionary<byte, uint>();
		/// <summary>mCardExpDataDic: exp to finish each card level.</summary>
		public static readonly Dictionary<ushort, uint> LevelExp = new Dictionary<ushort, uint>();
		public static readonly List<ushort> Shop = new List<ushort>();
		public static readonly List<uint> GemPrice = new List<uint>();
		public static readonly SortedDictionary<ushort, CollectRow> Collects = new SortedDictionary<ushort, CollectRow>();
		public static readonly SortedDictionary<ushort, ComboRow> Combos = new SortedDictionary<ushort, ComboRow>();

		static readonly object sLock = new object();
		static bool sLoaded;

		public static void Load()
		{
			lock (sLock)
			{
				if (sLoaded) return;
				sLoaded = true;
				if (string.IsNullOrEmpty(GameData.Dir) || !Directory.Exists(GameData.Dir))
				{
					Log.Line("cards: no tables directory");
					return;
				}
				foreach (JsonElement r in TableRows.Rows("Card", null))
				{
					CardRow c = new CardRow();
					c.Id = (ushort)TableRows.Num(r, "cardId");
					c.Kind = (byte)TableRows.Num(r, "cardKind");
					c.NpcId = (ushort)TableRows.Num(r, "npcId");
					c.Rarity = (byte)TableRows.Num(r, "cardRarity");
					for (int k = 0; k < c.Marks.Length; k++) c.Marks[k] = (ushort)TableRows.At(r, "cardMarkAy", k);
					c.Groups[0] = (ushort)TableRows.Num(r, "card2RndGroup1");
					c.Groups[1] = (ushort)TableRows.Num(r, "card2RndGroup2");
					c.Groups[2] = (ushort)TableRows.Num(r, "card2RndGroup3");
					c.Flag = (byte)TableRows.Num(r, "cardFlag");
					c.UseNum = (byte)TableRows.Num(r, "useNum");
					c.Price = (uint)TableRows.Num(r, "price");
					c.FragmentKind = (byte)TableRows.Num(r, "fragmentKind");
					c.FragmentNum = (ushort)TableRows.Num(r, "fragmentNum");
					Cards[c.Id] = c;
				}
				foreach (JsonElement r in TableRows.Rows("CardMark", "mCardMark2DataDic"))
				{
					Mark2Group[(ushort)TableRows.Num(r, "markId")] = (ushort)TableRows.Num(r, "markGroup");
					Mark2UseRate[(ushort)TableRows.Num(r, "markId")] = (uint)TableRows.Num(r, "useRate");
				}
				foreach (JsonElement r in TableRows.Rows("CardMark", "mCardUpdateDataDic"))
				{
					UpdateExp[(byte)TableRows.Num(r, "cardRarity")] = (uint)TableRows.Num(r, "Exp");
					UpdateMoney[(byte)TableRows.Num(r, "cardRarity")] = (uint)TableRows.Num(r, "Money");
				}
				foreach (JsonElement r in TableRows.Rows("CardMark", "mCardExpDataDic"))
				{
					LevelExp[(ushort)TableRows.Num(r, "level")] = (uint)TableRows.Num(r, "exp");
				}
				foreach (JsonElement v in TableRows.Rows("Shop1", "mShopAy")) Shop.Add((ushort)v.GetInt64());
				foreach (JsonElement v in TableRows.Rows("Shop1", "mGemPriceAy")) GemPrice.Add((uint)v.GetInt64());
				foreach (JsonElement r in TableRows.Rows("collect", null))
				{
					CollectRow c = new CollectRow();
					c.Id = (ushort)TableRows.Num(r, "id");
					for (int k = 0; k < c.Cards.Length; k++) c.Cards[k] = (ushort)TableRows.At(r, "cardid", k);
					c.RewardKind = (byte)TableRows.Num(r, "rewardkind");
					c.Pra1 = (uint)TableRows.Num(r, "pra1");
					c.Pra2 = (uint)TableRows.Num(r, "pra2");
					Collects[c.Id] = c;
				}
				foreach (JsonElement r in TableRows.Rows("Combo", null))
				{
					ComboRow c = new ComboRow();
					c.Id = (ushort)TableRows.Num(r, "comboID");
					c.Kind = (byte)TableRows.Num(r, "comboKind");
					foreach (JsonElement it in TableRows.Items(r, "comboItemAy"))
					{
						ushort id = (ushort)TableRows.Num(it, "itemId");
						if (id != 0) c.Items.Add(id);
					}
					Combos[c.Id] = c;
				}
				Log.Line("cards: cards=" + Cards.Count + " shop=" + Shop.Count + " collects=" + Collects.Count + " combos=" + Combos.Count);
			}
		}

		public static CardRow Card(ushort id)
		{
			Load();
			CardRow c;
			return Cards.TryGetValue(id, out c) ? c : null;
		}

		/// <summary>Coins per fed card for a main card of this rarity (mCardUpdateDataDic.Money).</summary>
		public static uint Money(byte rarity)
		{
			uint v;
			return UpdateMoney.TryGetValue(rarity, out v) ? v : 0;
		}

		/// <summary>GCardSys.GetRarityIdx: 1..20 is 0, 21..40 is 1, and so on.</summary>
		public static int RarityIdx(byte rarity)
		{
			return rarity == 0 ? 0 : (rarity - 1) / 20;
		}
	}

	public sealed partial class Account
	{
		/// <summary>
		/// True when (bag, slot) names a card of this account: bag 1.. a bag page, slot 1..50; bag 0
		/// the equipment, slot 1..19 a card slot and 20.. a support slot.
		/// </summary>
		public bool HasCardAt(byte bag, byte slot)
		{
			if (bag == 0)
			{
				return (slot >= 1 && slot <= Equip.CardDataAy.Length) || (slot >= 20 && slot - 20 < Support.supportCardAy.Length);
			}
			return bag <= Bag.bagVolume && slot >= 1 && slot <= ClientSizes.BagSlots;
		}

		/// <summary>The card at (bag, slot); HasCardAt must hold.</summary>
		public ref TBagCardData CardAt(byte bag, byte slot)
		{
			if (bag != 0) return ref Bag.RoleBagAy[bag - 1].CardDataAy[slot - 1];
			if (slot < 20) return ref Equip.CardDataAy[slot - 1];
			return ref Support.supportCardAy[slot - 20];
		}

		/// <summary>Empty bag slots in the open pages.</summary>
		public int FreeBagSlots()
		{
			int n = 0;
			for (int p = 0; p < Bag.bagVolume; p++)
			{
				foreach (TBagCardData c in Bag.RoleBagAy[p].CardDataAy) if (c.cardId == 0) n++;
			}
			return n;
		}

		/// <summary>Bit (0-based) of a collection card, in the order of the collect rows (card-collect bits).</summary>
		public bool GetCollectBit(int bit)
		{
			return bit >= 0 && bit / 8 < CardCollect.Length && (CardCollect[bit / 8] & (1 << (bit % 8))) != 0;
		}
	}

	public static partial class Handlers
	{
		/// <summary>Gems for one more bag page (item 9) and for a new ability (item 13).</summary>
		public const uint BagPagePrice = 3;
		public const uint ResetMark2Price = 2;

		/// <summary>A new-evolution bonus (1/100 %) the 18,4 check gives: no event on this server.</summary>
		public const uint NewEvoBonusRate = 0;

		/// <summary>
		/// A new card's table values: its ability (mark2) from the table, or for a skill card (kind
		/// 5) its uses. New roles' start cards get them through NewRoleCards.
		/// </summary>
		public static void InitCard(ref TBagCardData c)
		{
			CardRow row = CardTable.Card(c.cardId);
			if (row == null) return;
			if (row.Kind == 5) c.usenum = row.UseNum;
			else c.mark2id = row.Marks[1];
		}

		/// <summary>
		/// What a new role's cards need beyond the bag: the start cards' abilities, and each
		/// role's five support cards typed 1..5 (UI003_CardSupport counts cards per type 1..5).
		/// </summary>
		public static void NewRoleCards(Account a)
		{
			for (int p = 0; p < a.Bag.bagVolume; p++)
			{
				TBagCardData[] cards = a.Bag.RoleBagAy[p].CardDataAy;
				for (int i = 0; i < cards.Length; i++)
				{
					if (cards[i].cardId != 0 && cards[i].mark2id == 0) InitCard(ref cards[i]);
				}
			}
			for (int i = 0; i < a.Support.supportTypeAy.Length; i++)
			{
				if (a.Support.supportTypeAy[i] == 0) a.Support.supportTypeAy[i] = (byte)(i % 5 + 1);
			}
		}

		/// <summary>Puts a new card in the bag and pushes it (5,8 type 0); false when the bag is full.</summary>
		public static bool GiveCard(Session s, Account a, ushort cardId)
		{
			byte page, slot;
			if (!a.AddCard(cardId, out page, out slot))
			{
				return false;
			}
			InitCard(ref a.CardAt(page, slot));
			SendNewCard(s, 0, a, page, slot);
			return true;
		}

		static string CardStr(byte bag, byte slot, ushort id)
		{
			return id + "@" + bag + "/" + slot;
		}

		/// <summary>
		/// 5,1 equip: u8 bag, u8 slot, u8 position (1..19 equipment, 20.. support), u16 card. The
		/// card leaves the bag (5,6), or swaps with the card in that position (5,8 into its bag
		/// slot); reply 5,1 u8 position, card. A refusal is 5,1 u8 0 (the client drops it).
		/// </summary>
		[Msg(5, 1)]
		static void CardEquip(Session s, Reader r)
		{
			Account a = s.Account;
			byte bag = r.U8();
			byte slot = r.U8();
			byte pos = r.U8();
			ushort id = r.U16();
			if (a == null || bag == 0 || !a.HasCardAt(bag, slot) || !a.HasCardAt(0, pos) || a.CardAt(bag, slot).cardId != id)
			{
				Log.Line("equip refused " + CardStr(bag, slot, id) + " pos=" + pos + " acc=" + s.AccName);
				s.Send(5, 1, new Writer().U8(0));
				return;
			}
			TBagCardData card = a.CardAt(bag, slot);
			TBagCardData old = a.CardAt(0, pos);
			a.CardAt(0, pos) = card;
			if (old.cardId != 0)
			{
				a.CardAt(bag, slot) = old;
				SendNewCard(s, 0, a, bag, slot);
			}
			else
			{
				a.CardAt(bag, slot) = new TBagCardData(true);
				s.Send(5, 6, new Writer().U8(bag).U8(slot).U16(id));
			}
			Log.Line("equip acc=" + a.Name + " pos=" + pos + " card=" + CardStr(bag, slot, id) + (old.cardId != 0 ? " swapped=" + old.cardId : ""));
			Writer w = new Writer().U8(pos);
			WriteCard(w, card);
			s.Send(5, 1, w);
		}

		/// <summary>
		/// 5,2 unequip: u8 position, u16 card, u8 bag, u8 slot (an empty bag slot). The card goes
		/// to that slot (5,8); reply 5,2 u8 position. A refusal is 5,2 u8 0.
		/// </summary>
		[Msg(5, 2)]
		static void CardUnequip(Session s, Reader r)
		{
			Account a = s.Account;
			byte pos = r.U8();
			ushort id = r.U16();
			byte bag = r.U8();
			byte slot = r.U8();
			if (a == null || !a.HasCardAt(0, pos) || a.CardAt(0, pos).cardId != id || id == 0
				|| bag == 0 || !a.HasCardAt(bag, slot) || a.CardAt(bag, slot).cardId != 0)
			{
				Log.Line("unequip refused pos=" + pos + " card=" + CardStr(bag, slot, id) + " acc=" + s.AccName);
				s.Send(5, 2, new Writer().U8(0));
				return;
			}
			a.CardAt(bag, slot) = a.CardAt(0, pos);
			a.CardAt(0, pos) = new TBagCardData(true);
			SendNewCard(s, 0, a, bag, slot);
			Log.Line("unequip acc=" + a.Name + " pos=" + pos + " card=" + CardStr(bag, slot, id));
			s.Send(5, 2, new Writer().U8(pos));
		}

		/// <summary>
		/// 5,3 battle order: one u8 per open position, each a distinct number 1..n. Reply 5,3 u8 1
		/// (order), u8 ret (1 saved, 0 refused), then the 5 kept order bytes.
		/// </summary>
		[Msg(5, 3)]
		static void CardOrder(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null) return;
			List<byte> order = new List<byte>();
			while (r.Remaining > 0) order.Add(r.U8());
			bool ok = order.Count >= 1 && order.Count <= 5;
			for (int i = 0; ok && i < order.Count; i++)
			{
				ok = order[i] >= 1 && order[i] <= order.Count && order.IndexOf(order[i]) == i;
			}
			if (ok)
			{
				for (int i = 0; i < 5; i++) a.Equip.CardOrderAy[i] = i < order.Count ? order[i] : (byte)0;
			}
			Log.Line("order acc=" + a.Name + " " + string.Join(",", order) + (ok ? "" : " refused"));
			s.Send(5, 3, new Writer().U8(1).U8(ok ? 1 : 0).Bytes(a.Equip.CardOrderAy));
		}

		/// <summary>
		/// 5,11 support types: u8 role (1..5), then a type 1..5 for each of its five support cards,
		/// at most two of a type. Reply 5,11 u8 1, u8 role, the five kept types; a refusal is 5,11 u8 0.
		/// </summary>
		[Msg(5, 11)]
		static void CardSupportTypes(Session s, Reader r)
		{
			Account a = s.Account;
			byte role = r.U8();
			byte[] types = new byte[5];
			int[] count = new int[6];
			bool ok = a != null && role >= 1 && role <= 5;
			for (int i = 0; i < types.Length; i++)
			{
				types[i] = r.U8();
				if (types[i] < 1 || types[i] > 5 || ++count[types[i]] > 2) ok = false;
			}
			if (!ok)
			{
				Log.Line("support types refused role=" + role + " acc=" + s.AccName);
				s.Send(5, 11, new Writer().U8(0));
				return;
			}
			Array.Copy(types, 0, a.Support.supportTypeAy, (role - 1) * 5, 5);
			Log.Line("support types acc=" + a.Name + " role=" + role + " " + string.Join(",", types));
			s.Send(5, 11, new Writer().U8(1).U8(role).Bytes(types));
		}

		/// <summary>
		/// 5,12 the combo list: the combos whose every item the player owns (a card of that id for
		/// kind 1, of that girl otherwise). Reply u8 n, n x u16 combo id.
		/// </summary>
		[Msg(5, 12)]
		static void CardCombos(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null) return;
			CardTable.Load();
			HashSet<ushort> ids = new HashSet<ushort>();
			HashSet<ushort> npcs = new HashSet<ushort>();
			List<TBagCardData> all = new List<TBagCardData>(a.Equip.CardDataAy);
			all.AddRange(a.Support.supportCardAy);
			for (int p = 0; p < a.Bag.bagVolume; p++) all.AddRange(a.Bag.RoleBagAy[p].CardDataAy);
			foreach (TBagCardData c in all)
			{
				if (c.cardId == 0) continue;
				ids.Add(c.cardId);
				CardRow row = CardTable.Card(c.cardId);
				if (row != null && row.NpcId != 0) npcs.Add(row.NpcId);
			}
			List<ushort> list = new List<ushort>();
			foreach (ComboRow c in CardTable.Combos.Values)
			{
				if (c.Items.Count > 0 && c.Items.TrueForAll(i => c.Kind == 1 ? ids.Contains(i) : npcs.Contains(i))) list.Add(c.Id);
			}
			Writer w = new Writer().U8(list.Count);
			foreach (ushort id in list) w.U16(id);
			Log.Line("combos acc=" + a.Name + " " + string.Join(",", list));
			s.Send(5, 12, w);
		}

		/// <summary>
		/// CheckCardLvIsFull: the level inside the running level (30, then 35, 40 ... per step)
		/// has reached the cap of the card's rank (30 + 5 per rank above 1).
		/// </summary>
		static bool CardLvFull(TBagCardData c)
		{
			int lv = c.ranklv;
			int step = 30;
			int n = 1;
			while (lv > step)
			{
				lv -= step;
				n++;
				step = 30 + (n - 1) * 5;
			}
			int cap = c.rank >= 1 && c.rank <= 5 ? 30 + (c.rank - 1) * 5 : 0;
			return lv >= cap;
		}

		/// <summary>
		/// 5,20 level up: u8 bag, u8 slot, u16 id of the main card (bag 0: equipment position), then
		/// the same three per card to feed, from the bag, each a level-up material (cardFlag bit 1).
		/// Costs the main card's rarity Money per fed card; each fed card gives its rarity's Exp; the
		/// card climbs levels while the exp covers mCardExpDataDic until its rank's cap. Pushes 3,0
		/// coins and 5,6 per fed card, then 5,20 u8 1, u8 bag, u8 slot, card; a refusal is 5,20 u8 0.
		/// </summary>
		[Msg(5, 20)]
		static void CardLevelUp(Session s, Reader r)
		{
			Account a = s.Account;
			byte bag = r.U8();
			byte slot = r.U8();
			ushort id = r.U16();
			List<byte[]> fed = new List<byte[]>();
			List<ushort> fedIds = new List<ushort>();
			while (r.Remaining >= 4)
			{
				fed.Add(new byte[] { r.U8(), r.U8() });
				fedIds.Add(r.U16());
			}
			string why = null;
			CardRow main = null;
			if (a == null || !a.HasCardAt(bag, slot) || a.CardAt(bag, slot).cardId != id || id == 0) why = "no such card";
			else if ((main = CardTable.Card(id)) == null || (main.Kind != 1 && main.Kind != 2)) why = "not a character or skill card";
			else if (CardLvFull(a.CardAt(bag, slot))) why = "level full";
			else if (fed.Count == 0) why = "nothing to feed";
			uint exp = 0;
			for (int i = 0; why == null && i < fed.Count; i++)
			{
				byte fb = fed[i][0], fs = fed[i][1];
				CardRow row = CardTable.Card(fedIds[i]);
				if (fb == 0 || !a.HasCardAt(fb, fs) || a.CardAt(fb, fs).cardId != fedIds[i] || (fb == bag && fs == slot)) why = "no such card to feed";
				else if (row == null || (row.Flag & 2) == 0) why = "not a material";
				else if (fed.FindIndex(f => f[0] == fb && f[1] == fs) != i) why = "fed twice";
				else
				{
					uint e;
					CardTable.UpdateExp.TryGetValue(row.Rarity, out e);
					exp += e;
				}
			}
			uint cost = why == null ? CardTable.Money(main.Rarity) * (uint)fed.Count : 0;
			if (why == null && a.Role.Coin < cost) why = "not enough coins";
			if (why != null)
			{
				Log.Line("levelup refused (" + why + ") " + CardStr(bag, slot, id) + " acc=" + s.AccName);
				s.Send(5, 20, new Writer().U8(0));
				return;
			}
			a.Role.Coin -= cost;
			SendStatU32(s, 5, a.Role.Coin);
			foreach (byte[] f in fed)
			{
				ushort fid = a.CardAt(f[0], f[1]).cardId;
				a.CardAt(f[0], f[1]) = new TBagCardData(true);
				s.Send(5, 6, new Writer().U8(f[0]).U8(f[1]).U16(fid));
			}
			ref TBagCardData c = ref a.CardAt(bag, slot);
			ushort oldLv = c.ranklv;
			c.exp += exp;
			uint need;
			while (!CardLvFull(c) && CardTable.LevelExp.TryGetValue(c.ranklv, out need) && need > 0 && c.exp >= need)
			{
				c.exp -= need;
				c.ranklv++;
			}
			if (CardLvFull(c)) c.exp = 0;
			Log.Line("levelup acc=" + a.Name + " card=" + CardStr(bag, slot, id) + " fed=" + fed.Count + " cost=" + cost + " lv=" + oldLv + "->" + c.ranklv + " exp=" + c.exp);
			Writer w = new Writer().U8(1).U8(bag).U8(slot);
			WriteCard(w, c);
			s.Send(5, 20, w);
		}

		/// <summary>
		/// 5,21 evolve: u8 bag, u8 slot, u16 id of the main card, the same for the card to eat, then
		/// u8 mode (0 plain, 1 a shield, 2 gems for a shield at mGemPriceAy[0]). Costs ten times the
		/// main card's Money. A card of the same id (or a super evolution of at least its rarity)
		/// raises the rank with the client's rate (rank gap, rarity gap, certain after ten
		/// failures); a new-evolution card (kind 11) gives its ability (or one less cost) with its
		/// use rate. The eaten card goes (5,6) unless a shielded try fails. Pushes 3,0 coins (and
		/// 69 shields or 7 gems), then 5,21 u8 ok, u8 bag, u8 slot, card, u8 failures; a refusal is
		/// 5,21 u8 0 with the main card unchanged.
		/// </summary>
		[Msg(5, 21)]
		static void CardEvolve(Session s, Reader r)
		{
			Account a = s.Account;
			byte bag = r.U8(), slot = r.U8();
			ushort id = r.U16();
			byte eb = r.U8(), es = r.U8();
			ushort eid = r.U16();
			byte mode = r.U8();
			string why = null;
			CardRow main = null, eat = null;
			if (a == null || !a.HasCardAt(bag, slot) || a.CardAt(bag, slot).cardId != id || id == 0) why = "no such card";
			else if (eb == 0 || !a.HasCardAt(eb, es) || a.CardAt(eb, es).cardId != eid || eid == 0 || (eb == bag && es == slot)) why = "no such card to eat";
			else if ((main = CardTable.Card(id)) == null || (eat = CardTable.Card(eid)) == null) why = "unknown card";
			bool newEvo = eat != null && eat.Kind == 11;
			if (why == null && !newEvo && (a.CardAt(bag, slot).rank >= 5
				|| !(eid == id || ((eat.Flag & 4) != 0 && CardTable.RarityIdx(main.Rarity) <= CardTable.RarityIdx(eat.Rarity))))) why = "cannot eat that card";
			uint cost = why == null ? CardTable.Money(main.Rarity) * 10 : 0;
			uint gems = CardTable.GemPrice.Count > 0 ? CardTable.GemPrice[0] : 0;
			if (why == null && a.Role.Coin < cost) why = "not enough coins";
			else if (why == null && mode == 1 && a.Role.Shield == 0) why = "no shield";
			else if (why == null && mode == 2 && a.Role.Gem < gems) why = "not enough gems";
			else if (why == null && mode > 2) why = "unknown mode";
			if (why != null)
			{
				Log.Line("evolve refused (" + why + ") " + CardStr(bag, slot, id) + " acc=" + s.AccName);
				Writer no = new Writer().U8(0).U8(0).U8(0);
				WriteCard(no, new TBagCardData(true));
				s.Send(5, 21, no.U8(a != null ? a.EvolutionFail : 0));
				return;
			}
			ref TBagCardData c = ref a.CardAt(bag, slot);
			int rate;
			if (newEvo)
			{
				uint use;
				CardTable.Mark2UseRate.TryGetValue(eat.Marks[1], out use);
				rate = (int)((use + NewEvoBonusRate) / 100);
			}
			else
			{
				int gap = c.rank - a.CardAt(eb, es).rank;
				rate = gap <= 0 ? 100 : gap == 1 ? 50 : gap == 2 ? 25 : gap == 3 ? 5 : 0;
				int rareGap = CardTable.RarityIdx(eat.Rarity) - CardTable.RarityIdx(main.Rarity);
				if ((eat.Flag & 4) != 0 && rareGap >= 1 && rareGap <= 4) rate = (int)(rate * (1.2f + 0.2f * rareGap));
				if (rate > 100 || a.EvolutionFail >= 10) rate = 100;
			}
			bool ok = s.World.Rng.Next(100) < rate;
			a.Role.Coin -= cost;
			SendStatU32(s, 5, a.Role.Coin);
			if (mode == 1)
			{
				a.Role.Shield--;
				SendStatU32(s, 69, a.Role.Shield);
			}
			else if (mode == 2)
			{
				a.Role.Gem -= gems;
				SendStatU32(s, 7, a.Role.Gem);
			}
			if (ok || mode == 0)
			{
				a.CardAt(eb, es) = new TBagCardData(true);
				s.Send(5, 6, new Writer().U8(eb).U8(es).U16(eid));
			}
			if (ok)
			{
				if (!newEvo) c.rank++;
				else if (main.Kind == 1 || main.Kind == 2) c.minusCost++;
				else c.mark3id = eat.Marks[1];
				if (!newEvo) a.EvolutionFail = 0;
			}
			else if (!newEvo && a.EvolutionFail < 10)
			{
				a.EvolutionFail++;
			}
			Log.Line("evolve acc=" + a.Name + " card=" + CardStr(bag, slot, id) + " eat=" + CardStr(eb, es, eid) + " mode=" + mode + " rate=" + rate
				+ (ok ? " ok rank=" + c.rank : " failed") + " cost=" + cost + " fails=" + a.EvolutionFail);
			Writer w = new Writer().U8(ok ? 1 : 0).U8(bag).U8(slot);
			WriteCard(w, c);
			s.Send(5, 21, w.U8(a.EvolutionFail));
		}

		/// <summary>
		/// 5,31 sell: u8 n, n x (u8 bag, u8 slot, u16 id) of bag cards. Each goes (5,6) for a tenth of
		/// its price and its fragments (GCardSys.GetCardSellFragment: fragmentNum times the rank
		/// within 1..5, 3,0 type 80); then 3,0 coins. Nothing valid still answers one 5,6 (an empty
		/// slot) to end the wait.
		/// </summary>
		[Msg(5, 31)]
		static void CardSell(Session s, Reader r)
		{
			Account a = s.Account;
			int n = r.U8();
			uint gain = 0;
			int sold = 0;
			for (int i = 0; i < n && a != null; i++)
			{
				byte bag = r.U8(), slot = r.U8();
				ushort id = r.U16();
				if (bag == 0 || !a.HasCardAt(bag, slot) || a.CardAt(bag, slot).cardId != id || id == 0)
				{
					Log.Line("sell skipped " + CardStr(bag, slot, id) + " acc=" + a.Name);
					continue;
				}
				CardRow row = CardTable.Card(id);
				gain += row != null ? row.Price / 10 : 0;
				uint frags = row != null && row.FragmentKind != 0 ? row.FragmentNum * (uint)Math.Clamp((int)a.CardAt(bag, slot).rank, 1, 5) : 0;
				a.CardAt(bag, slot) = new TBagCardData(true);
				s.Send(5, 6, new Writer().U8(bag).U8(slot).U16(id));
				if (frags > 0) GiveReward(s, a, RewardFragment, row.FragmentKind, frags);
				sold++;
			}
			if (sold == 0)
			{
				s.Send(5, 6, new Writer().U8(0).U8(0).U16(0));
				return;
			}
			a.Role.Coin += gain;
			SendStatU32(s, 5, a.Role.Coin);
			Log.Line("sell acc=" + a.Name + " cards=" + sold + " coins=+" + gain);
		}

		/// <summary>
		/// 5,8 buy from the coin shop (UI008_Shop; EMsgType.Shop / EFuncMsg.Func_Buy): u16 row
		/// (1-based, of Shop1 mShopAy), u16 card, u16 count (1..10). Pushes 3,0 coins, then 5,8 per
		/// card, the first of which ends the client's wait on 5,8. A refusal pushes the coins as they are.
		/// </summary>
		[Msg(5, 8)]
		static void CardShopBuy(Session s, Reader r)
		{
			Account a = s.Account;
			ushort row = r.U16();
			ushort id = r.U16();
			ushort count = r.U16();
			if (a == null) return;
			CardTable.Load();
			CardRow card = CardTable.Card(id);
			string why = null;
			if (row < 1 || row > CardTable.Shop.Count || CardTable.Shop[row - 1] != id || card == null) why = "not sold";
			else if (count < 1 || count > 10) why = "bad count";
			else if (a.Role.Coin < card.Price * count) why = "not enough coins";
			else if (a.FreeBagSlots() < count) why = "bag full";
			if (why != null)
			{
				Log.Line("shop refused (" + why + ") card=" + id + " x" + count + " acc=" + a.Name);
				SendStatU32(s, 5, a.Role.Coin);
				return;
			}
			a.Role.Coin -= card.Price * count;
			SendStatU32(s, 5, a.Role.Coin);
			for (int i = 0; i < count; i++) GiveCard(s, a, id);
			Log.Line("shop acc=" + a.Name + " card=" + id + " x" + count + " cost=" + card.Price * count);
		}

		/// <summary>
		/// The bit a collection card has: the count of cards in the collect rows before it, in row
		/// order (GFunction.ChkNewCollect). idx is the card's 1-based place in its row; -1 when the
		/// row or place holds no such card.
		/// </summary>
		static int CollectBit(ushort set, byte idx, ushort cardId)
		{
			int bit = 0;
			foreach (CollectRow c in CardTable.Collects.Values)
			{
				for (int j = 0; j < c.Cards.Length; j++)
				{
					if (c.Cards[j] == 0) continue;
					if (c.Id == set && j + 1 == idx) return c.Cards[j] == cardId ? bit : -1;
					bit++;
				}
			}
			return -1;
		}

		/// <summary>
		/// 5,40 a new card for the collection: u8 bag, u8 slot, u16 card, u16 set, u8 place. When the
		/// player holds that card, its bit is set; reply 5,40 u16 bit + 1 (0 when refused).
		/// </summary>
		[Msg(5, 40)]
		static void CardCollect(Session s, Reader r)
		{
			Account a = s.Account;
			byte bag = r.U8(), slot = r.U8();
			ushort id = r.U16();
			ushort set = r.U16();
			byte idx = r.U8();
			CardTable.Load();
			int bit = CollectBit(set, idx, id);
			if (a == null || bit < 0 || !a.HasCardAt(bag, slot) || a.CardAt(bag, slot).cardId != id || bit / 8 >= a.CardCollect.Length)
			{
				Log.Line("collect refused card=" + CardStr(bag, slot, id) + " set=" + set + " acc=" + s.AccName);
				s.Send(5, 40, new Writer().U16(0));
				return;
			}
			a.CardCollect[bit / 8] |= (byte)(1 << (bit % 8));
			Log.Line("collect acc=" + a.Name + " card=" + id + " set=" + set + " bit=" + bit);
			s.Send(5, 40, new Writer().U16(bit + 1));
		}

		/// <summary>
		/// 5,41 claim a collection's reward: u16 set. Every card of the set must be collected and
		/// the reward not yet taken. The reward is given (3,0 / 5,8), then 5,41 u16 set (0 when refused).
		/// </summary>
		[Msg(5, 41)]
		static void CardCollectReward(Session s, Reader r)
		{
			Account a = s.Account;
			ushort set = r.U16();
			CardTable.Load();
			CollectRow row;
			string why = null;
			if (a == null || !CardTable.Collects.TryGetValue(set, out row)) { why = "no such set"; row = null; }
			else if (set - 1 >= a.CollectReward.Length * 8 || (a.CollectReward[(set - 1) / 8] & (1 << ((set - 1) % 8))) != 0) why = "already taken";
			for (int j = 0; why == null && j < row.Cards.Length; j++)
			{
				if (row.Cards[j] != 0 && !a.GetCollectBit(CollectBit(set, (byte)(j + 1), row.Cards[j]))) why = "not complete";
			}
			if (why != null)
			{
				Log.Line("collect reward refused (" + why + ") set=" + set + " acc=" + s.AccName);
				s.Send(5, 41, new Writer().U16(0));
				return;
			}
			a.CollectReward[(set - 1) / 8] |= (byte)(1 << ((set - 1) % 8));
			GiveReward(s, a, row.RewardKind, row.Pra1, row.Pra2);
			Log.Line("collect reward acc=" + a.Name + " set=" + set + " kind=" + row.RewardKind + " pra=" + row.Pra1 + "," + row.Pra2);
			s.Send(5, 41, new Writer().U16(set));
		}

		/// <summary>18,4 the new-evolution check (UI001_Menu.NewEvolution): reply u32 bonus rate.</summary>
		[Msg(18, 4)]
		static void CardNewEvolution(Session s, Reader r)
		{
			Log.Line("new evolution acc=" + s.AccName + " bonus=" + NewEvoBonusRate);
			s.Send(18, 4, new Writer().U32(NewEvoBonusRate));
		}

		/// <summary>
		/// Item 9 (UI003_Bag.B_AddCardMAX, Items.cs): one more bag page, up to the client's 20; the
		/// price reply carries the pages now and at most. Pushes 5,4 u8 pages; no reply tail.
		/// </summary>
		public static ItemDef BagPageItem()
		{
			return new ItemDef
			{
				Price = a => BagPagePrice,
				Now = a => (byte)a.Bag.bagVolume,
				Max = a => ClientSizes.BagPages,
				Refuse = a => a.Bag.bagVolume >= ClientSizes.BagPages ? "bag at most" : null,
				Buy = (s, r, tail) =>
				{
					Account a = s.Account;
					a.Bag.bagVolume++;
					s.Send(5, 4, new Writer().U8(a.Bag.bagVolume));
					Log.Line("bag page acc=" + a.Name + " pages=" + a.Bag.bagVolume);
					return true;
				},
			};
		}

		/// <summary>
		/// Item 13 (UI002_CardInfo.B_Reset, Items.cs): a new ability for a card, free while the
		/// account holds new-ability tickets (ResetMark2; the price is then 0), else for gems. After
		/// the price: u8 bag (0 equipment), u8 slot, u16 card, u8 kind (1 a ticket, 0 gems). The
		/// ability is drawn from the card's CardMark2 groups, other than the one it has; 3,0 type
		/// 67 for a ticket; the reply tail is u8 bag, u8 slot, u16 card, u16 ability.
		/// </summary>
		public static ItemDef NewAbilityItem()
		{
			return new ItemDef
			{
				Price = a => a.ResetMark2 > 0 ? 0 : ResetMark2Price,
				Buy = (s, r, tail) =>
				{
					Account a = s.Account;
					byte bag = r.U8(), slot = r.U8();
					ushort id = r.U16();
					byte kind = r.U8();
					CardRow row = CardTable.Card(id);
					List<ushort> marks = new List<ushort>();
					string why = null;
					if (!a.HasCardAt(bag, slot) || a.CardAt(bag, slot).cardId != id || row == null) why = "no such card";
					else if ((kind == 1) != (a.ResetMark2 > 0)) why = "ticket or gems do not match";
					else
					{
						foreach (KeyValuePair<ushort, ushort> m in CardTable.Mark2Group)
						{
							if (m.Value != 0 && Array.IndexOf(row.Groups, m.Value) >= 0 && m.Key != a.CardAt(bag, slot).mark2id) marks.Add(m.Key);
						}
						if (marks.Count == 0) why = "no ability to draw";
					}
					if (why != null)
					{
						Log.Line("new ability refused (" + why + ") card=" + CardStr(bag, slot, id) + " acc=" + a.Name);
						return false;
					}
					if (kind == 1)
					{
						a.ResetMark2--;
						SendStatU32(s, 67, a.ResetMark2);
					}
					ushort mark = marks[s.World.Rng.Next(marks.Count)];
					a.CardAt(bag, slot).mark2id = mark;
					Log.Line("new ability acc=" + a.Name + " card=" + CardStr(bag, slot, id) + " mark2=" + mark + (kind == 1 ? " ticket" : " gems"));
					tail.U8(bag).U8(slot).U16(id).U16(mark);
					return true;
				},
			};
		}
	}
}
