// Part of the game server stand-in: the story map's explore jobs (protocol notes 3.4): a step on a
// stage (10,1) and the event it meets, running away (10,2), the fight (10,5 -> 7,1), story choices
// (10,6 -> 10,1), the collection check (10,7 -> 10,4), the treasure box (10,9 -> 5,8), the helper
// list (10,10), the stage's end (10,3), and the revives after a lost fight: items 16 and 17 of
// 14,14 (ReviveItem, in Items.cs's table) and the continue cards of 14,12 kind 4 (RoadReviveCard).
//
// What a step meets, from the stage and the account: a story stage's story (the Avg row
// 30000 + 100 x (stage - 1000) + 10 x step, the first time the step is walked; its choices are
// answered by the rows that follow it, + 1, + 2 ...), the stage's king on its last step
// (Discover_C KingId), otherwise the next kind of the account's own round (battle, coins, a card,
// a player met on the road, a puzzle, a visitor, nothing); kinds with no one to meet are passed
// over. Enemy cards come at the role's level. A stage that is not open (unknown, not reached yet,
// a mission before the main story's end or one already cleared) is forbidden (255). Event stages
// of the activities (3001-20999, above 27000: UI023_BossExplore) go to Activity.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class Account
	{
		/// <summary>Where the account stands on the road: its round of events, what it met, its stories and collections.</summary>
		public readonly RoadState Road = new RoadState();
	}

	/// <summary>The event byte of the 10,1 reply (UI004_Explore.DealMsg).</summary>
	public enum RoadEvent : byte
	{
		Nothing = 0,
		Battle = 1,
		King = 2,
		Card = 3,
		Coins = 4,
		Friend = 5,
		Puzzle = 6,
		Avg = 7,
		Visitor = 8,
		Forbidden = 255,
	}

	/// <summary>A fight met on the road, waiting for the fight (10,5), the escape (10,2) or a revive.</summary>
	public sealed class Encounter
	{
		public ushort Stage;
		public RoadEvent Kind;
		public readonly List<TBagCardData> Cards = new List<TBagCardData>();
		/// <summary>Hit points the enemy cards have left after a lost fight (-1 = full).</summary>
		public long[] Hp = { -1, -1, -1, -1, -1 };
		public byte CanEscape;
		public byte HelpRes;
		public TFriendHelpData Help = new TFriendHelpData(true);
		/// <summary>The stage ends once this encounter is over (it came on the last step).</summary>
		public bool Finishes;
		public bool Lost;
	}

	public sealed class RoadState
	{
		/// <summary>Events of the round taken so far.</summary>
		public int Round;
		public Encounter Meet;
		/// <summary>The story being played: stage, status (its step), avg.</summary>
		public ushort AvgStage, Avg;
		public byte AvgStatus;
		/// <summary>Stories seen, as stage x 100 + step.</summary>
		public readonly HashSet<int> StorySeen = new HashSet<int>();
		/// <summary>Collection byte by stage: bit n for the stage's collect card n, bit 0 for the box taken.</summary>
		public readonly Dictionary<ushort, byte> Collect = new Dictionary<ushort, byte>();
		/// <summary>The team-less fallback was logged once.</summary>
		public bool BagTeamLogged;
	}

	/// <summary>A Discover_C row (TExploData) and the cards of its ExploStr texts.</summary>
	public sealed class StageRow
	{
		public ushort Id;
		public string Name = string.Empty;
		public ushort NeedExplo;
		public byte NeedEgy;
		public uint Exp;
		public ushort KingId;
		public ushort AchiveCard;
		public readonly List<ushort> Collect = new List<ushort>();
		public readonly List<ushort> TextCards = new List<ushort>();

		/// <summary>"chapter-step" names: the step number (1 when the name has none).</summary>
		public int StepNo
		{
			get
			{
				string[] p = Name.Split('-');
				int n;
				return p.Length >= 2 && int.TryParse(p[1], out n) && n > 0 ? n : 1;
			}
		}
	}

	public static partial class Handlers
	{
		/// <summary>Gems a revive costs after a lost fight (WAR_END), and the revive with strength.</summary>
		public const ushort RevivePrice = 30;
		public const ushort PowerRevivePrice = 50;
		/// <summary>The revive with strength (item 17, continue card 2) doubles the own side's attack.</summary>
		const float PowerReviveAtk = 2f;
		/// <summary>Coins a coin event gives per stage exp point, and a stage's end per exp point.</summary>
		const uint CoinsPerExp = 5;
		const uint FinishCoinsPerExp = 10;
		/// <summary>The main story's last stage: missions open after it.</summary>
		const ushort LastStoryStage = 1020;

		static readonly RoadEvent[] sRound = { RoadEvent.Battle, RoadEvent.Coins, RoadEvent.Card, RoadEvent.Friend, RoadEvent.Puzzle, RoadEvent.Visitor, RoadEvent.Nothing };

		static Dictionary<ushort, StageRow> sStages;
		static HashSet<ushort> sAvgs;
		static readonly object sRoadLock = new object();

		static void LoadRoad()
		{
			lock (sRoadLock)
			{
				if (sStages != null) return;
				Dictionary<ushort, StageRow> stages = new Dictionary<ushort, StageRow>();
				foreach (JsonElement r in TableRows.Rows("Discover_C", null))
				{
					StageRow st = new StageRow();
					st.Id = (ushort)TableRows.Num(r, "Id");
					st.Name = TableRows.Str(r, "Name");
					st.NeedExplo = (ushort)Math.Max(1, TableRows.Num(r, "NeedExplo"));
					st.NeedEgy = (byte)TableRows.Num(r, "NeedEgy");
					st.Exp = (uint)TableRows.Num(r, "Exp");
					st.KingId = (ushort)TableRows.Num(r, "KingId");
					st.AchiveCard = (ushort)TableRows.Num(r, "AchiveCard");
					for (int i = 0; i < 5; i++)
					{
						ushort c = (ushort)TableRows.At(r, "CollectCard", i);
						if (c != 0) st.Collect.Add(c);
					}
					stages[st.Id] = st;
				}
				foreach (JsonElement r in TableRows.Rows("ExploStr", null))
				{
					StageRow st;
					if (!stages.TryGetValue((ushort)TableRows.Num(r, "ID"), out st)) continue;
					foreach (JsonElement t in TableRows.Items(r, "Cotent"))
					{
						ushort c = (ushort)TableRows.Num(t, "CardID");
						if (c != 0 && !st.TextCards.Contains(c)) st.TextCards.Add(c);
					}
				}
				HashSet<ushort> avgs = new HashSet<ushort>();
				foreach (JsonElement r in TableRows.Rows("Avg", null)) avgs.Add((ushort)TableRows.Num(r, "avgId"));
				sAvgs = avgs;
				sStages = stages;
				Log.Line("explore data: stages=" + stages.Count + " avgs=" + avgs.Count);
			}
		}

		static StageRow StageOf(ushort id)
		{
			LoadRoad();
			StageRow st;
			return sStages.TryGetValue(id, out st) ? st : null;
		}

		/// <summary>The explore save (2,3 block 9 type) a stage belongs to: 1 main story, 2 missions, 21-26 after stories; 0 none.</summary>
		static byte SaveType(ushort id)
		{
			if (id > 1000 && id <= 2000) return 1;
			if (id > 2000 && id <= 3000) return 2;
			if (id > 21000 && id <= 27000) return (byte)(21 + (id - 21001) / 1000);
			return 0;
		}

		static TExploSav SaveOf(Account a, byte type)
		{
			TExploSav sav;
			if (!a.Explo.TryGetValue(type, out sav)) sav = new TExploSav(true);
			return sav;
		}

		/// <summary>The lowest stage id of a save type in the table.</summary>
		static ushort FirstStage(byte type)
		{
			LoadRoad();
			ushort min = 0;
			foreach (ushort id in sStages.Keys)
			{
				if (SaveType(id) == type && (min == 0 || id < min)) min = id;
			}
			return min;
		}

		/// <summary>Why a stage cannot be walked now, or null when it is open.</summary>
		static string StageClosed(Account a, ushort id)
		{
			byte type = SaveType(id);
			if (StageOf(id) == null || type == 0) return "no such stage";
			TExploSav sav = SaveOf(a, type);
			ushort next = sav.Done == 0 ? FirstStage(type) : (ushort)(sav.Done + 1);
			if (id > next) return "not reached (next " + next + ")";
			if (type == 2)
			{
				if (SaveOf(a, 1).Done < LastStoryStage) return "missions open after the main story";
				if (id <= sav.Done) return "mission already cleared";
			}
			return null;
		}

		/// <summary>
		/// The cards an account fights with: its five fight slots (equipment 6, 1, 2, 14, 15 in
		/// the order UI003_Bag.B_Order shows them); a role that has none equipped fights with the
		/// character cards of its bag, first five.
		/// </summary>
		public static List<TBagCardData> Team(Account a)
		{
			List<TBagCardData> team = new List<TBagCardData>();
			foreach (int i in new int[] { 5, 0, 1, 13, 14 })
			{
				TBagCardData c = a.Equip.CardDataAy[i];
				if (c.cardId != 0) team.Add(c);
			}
			if (team.Count > 0) return team;
			for (int p = 0; p < a.Bag.bagVolume && team.Count < Battle.SideSize; p++)
			{
				foreach (TBagCardData c in a.Bag.RoleBagAy[p].CardDataAy)
				{
					if (c.cardId != 0 && GameData.KindOf(c.cardId) == 1 && team.Count < Battle.SideSize) team.Add(c);
				}
			}
			if (!a.Road.BagTeamLogged)
			{
				a.Road.BagTeamLogged = true;
				Log.Line("explore: no fight slot equipped, the bag's character cards fight acc=" + a.Name + " cards=" + team.Count);
			}
			return team;
		}

		/// <summary>Other players with a role and cards, by plId (friends are no exception).</summary>
		static List<Account> OtherPlayers(Account a)
		{
			List<Account> list = new List<Account>();
			foreach (Account o in a.World.Accounts.Values)
			{
				if (o != a && o.HasRole && Team(o).Count > 0) list.Add(o);
			}
			list.Sort((x, y) => x.PlId.CompareTo(y.PlId));
			return list;
		}

		/// <summary>A helper record (TFriendHelpData): the player's first fighting card.</summary>
		static TFriendHelpData HelpOf(Account o, byte idx)
		{
			TBagCardData lead = Team(o)[0];
			TFriendHelpData h = new TFriendHelpData(true);
			h.Idx = idx;
			h.FriendID = o.PlId;
			h.Pic = lead.cardId;
			h.PicLv = lead.rank;
			h.LV = lead.ranklv;
			return h;
		}

		static void WriteHelp(Writer w, TFriendHelpData h)
		{
			w.U8(h.Idx).U32(h.FriendID).U16(h.Pic).U16(h.PicLv).U16(h.LV);
		}

		/// <summary>
		/// 10,1 u16 stage: one step. Reply 10,1 u16 stage, u16 progress, u8 event and its data.
		/// A step costs the stage's action points and gives its exp (3,0); the stage's last
		/// step ends it (10,3) unless a fight or a story still has to be seen through.
		/// </summary>
		[Msg(10, 1)]
		static void RoadStep(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			if (EventStage(id)) { EventStep(s, id); return; }
			string why = StageClosed(a, id);
			StageRow st = StageOf(id);
			if (why == null && a.Role.CurAct < st.NeedEgy) why = "no action points";
			if (why != null)
			{
				Log.Line("explore forbidden acc=" + a.Name + " stage=" + id + " (" + why + ")");
				TExploSav cur = SaveOf(a, SaveType(id));
				s.Send(10, 1, new Writer().U16(id).U16(cur.CurExpo).U8((byte)RoadEvent.Forbidden));
				return;
			}
			RoadState road = a.Road;
			road.Meet = null;
			a.Role.CurAct -= st.NeedEgy;
			SendStatU16(s, 1, a.Role.CurAct);
			AddExp(s, a, st.Exp);

			byte type = SaveType(id);
			TExploSav sav = SaveOf(a, type);
			bool replay = id <= sav.Done;
			ushort progress = replay ? (sav.ReID == id ? sav.ReExplo : (ushort)0) : sav.CurExpo;
			int step = progress + 1;
			bool last = step >= st.NeedExplo;

			RoadEvent ev;
			ushort avg = (ushort)(30000 + 100 * (id - 1000) + 10 * step);
			if (!replay && last && st.KingId != 0) ev = RoadEvent.King;
			else if (!replay && type == 1 && sAvgs.Contains(avg) && !road.StorySeen.Contains(id * 100 + step)) ev = RoadEvent.Avg;
			else ev = NextInRound(a);
			if (ev == RoadEvent.Card && BagFull(a)) ev = RoadEvent.Coins;

			// A king or a story is seen through before the step counts.
			bool counts = ev != RoadEvent.King && ev != RoadEvent.Avg;
			if (counts) progress++;
			SetProgress(a, type, id, replay, progress);

			Writer w = new Writer().U16(id).U16(progress).U8((byte)ev);
			string what = ev.ToString().ToLowerInvariant();
			Account met = null;
			bool collected = false;
			switch (ev)
			{
				case RoadEvent.Battle:
				case RoadEvent.King:
				case RoadEvent.Visitor:
				{
					Encounter e = MeetOn(a, st, ev, out met);
					e.Finishes = counts && last;
					road.Meet = e;
					for (int i = 0; i < Battle.SideSize; i++) WriteCard(w, i < e.Cards.Count ? e.Cards[i] : new TBagCardData(true));
					w.U8(e.HelpRes);
					if (e.HelpRes == 2) WriteHelp(w, e.Help);
					w.U8(e.CanEscape);
					what += " enemies=" + string.Join(",", e.Cards.ConvertAll(c => c.cardId.ToString())) + " help=" + e.HelpRes;
					if (met != null) what += " visitor=" + met.PlId;
					break;
				}
				case RoadEvent.Card:
				{
					byte before;
					road.Collect.TryGetValue(id, out before);
					ushort card = RoadCard(a, st);
					collected = road.Collect[id] != before;
					byte page, slot;
					a.AddCard(card, out page, out slot);
					SendNewCard(s, 0, a, page, slot);
					WriteCard(w, a.Bag.RoleBagAy[page - 1].CardDataAy[slot - 1]);
					what += " card=" + card + " collect=" + road.Collect[id];
					break;
				}
				case RoadEvent.Coins:
				{
					uint coins = st.Exp * CoinsPerExp;
					GiveReward(s, a, RewardMoney, coins, 0);
					w.U32(coins);
					what += " coins=" + coins;
					break;
				}
				case RoadEvent.Friend:
				{
					met = Stranger(a);
					TBagCardData lead = Team(met)[0];
					w.U32(met.PlId).U16(lead.cardId).U16(lead.rank).Str(met.Role.FName).Str(met.Role.GName);
					what += " player=" + met.PlId;
					break;
				}
				case RoadEvent.Avg:
					road.AvgStage = id;
					road.AvgStatus = (byte)step;
					road.Avg = avg;
					road.StorySeen.Add(id * 100 + step);
					w.U16(id).U8(step).U16(avg).U8(0);
					what += " avg=" + avg;
					break;
			}
			Log.Line("explore step acc=" + a.Name + " stage=" + id + (replay ? " replay" : "") + " progress=" + progress + "/" + st.NeedExplo + " event=" + what);
			s.Send(10, 1, w);
			if (ev == RoadEvent.Friend)
			{
				s.Send(10, 8, new Writer().U32(met.PlId).Str(met.Comment));
			}
			if (collected)
			{
				// The stage menu shows the collection from the client's cache of the last 10,4.
				s.Send(10, 4, new Writer().U16(id).U8(road.Collect[id]));
			}
			if (counts && last && road.Meet == null)
			{
				StageDone(s, a, st, replay);
			}
		}

		/// <summary>The next kind of the account's round that has someone to meet.</summary>
		static RoadEvent NextInRound(Account a)
		{
			for (int i = 0; i < sRound.Length; i++)
			{
				RoadEvent ev = sRound[a.Road.Round++ % sRound.Length];
				if ((ev == RoadEvent.Friend && Stranger(a) == null) || (ev == RoadEvent.Visitor && OtherPlayers(a).Count == 0)) continue;
				return ev;
			}
			return RoadEvent.Nothing;
		}

		static bool BagFull(Account a)
		{
			for (int p = 0; p < a.Bag.bagVolume; p++)
			{
				foreach (TBagCardData c in a.Bag.RoleBagAy[p].CardDataAy) if (c.cardId == 0) return false;
			}
			return true;
		}

		/// <summary>A player who is no friend yet and not asked yet: the first by plId.</summary>
		static Account Stranger(Account a)
		{
			foreach (Account o in OtherPlayers(a))
			{
				if (a.FriendSlot(o.PlId) == 0 && !o.FriendRequests.Contains(a.PlId)) return o;
			}
			return null;
		}

		static void SetProgress(Account a, byte type, ushort id, bool replay, ushort progress)
		{
			TExploSav sav = SaveOf(a, type);
			if (replay)
			{
				sav.ReID = id;
				sav.ReExplo = progress;
			}
			else
			{
				sav.CurExpo = progress;
			}
			a.Explo[type] = sav;
		}

		/// <summary>
		/// The cards of a fight: a battle meets up to (the stage's step number) of the stage's
		/// cards (its collect cards and the cards of its texts); the king leads them; a visitor is
		/// another player's team. Enemy cards are at the role's level.
		/// </summary>
		static Encounter MeetOn(Account a, StageRow st, RoadEvent ev, out Account visitor)
		{
			Encounter e = new Encounter();
			e.Stage = st.Id;
			e.Kind = ev;
			e.CanEscape = (byte)(ev == RoadEvent.King ? 0 : 1);
			visitor = null;
			if (ev == RoadEvent.Visitor)
			{
				visitor = OtherPlayers(a)[0];
				foreach (TBagCardData c in Team(visitor)) e.Cards.Add(c);
			}
			else
			{
				List<ushort> pool = new List<ushort>(st.Collect);
				foreach (ushort c in st.TextCards) if (!pool.Contains(c)) pool.Add(c);
				int n = Math.Min(Battle.SideSize, st.StepNo);
				if (ev == RoadEvent.King)
				{
					e.Cards.Add(FoeCard(st.KingId, a.Role.LV, 2));
					n = Math.Min(n, Battle.SideSize - 1);
				}
				for (int i = 0; i < n && pool.Count > 0; i++) e.Cards.Add(FoeCard(pool[i % pool.Count], a.Role.LV, 1));
			}
			e.HelpRes = 0;
			OfferHelp(a, e);
			return e;
		}

		/// <summary>
		/// The help a fight offers (TFriendHelpData after ELITE's result): 1 when other players can
		/// be asked from the helper list, 2 when a friend is among them, who then helps at once.
		/// </summary>
		static void OfferHelp(Account a, Encounter e)
		{
			List<Account> others = OtherPlayers(a);
			if (others.Count > 0)
			{
				e.HelpRes = 1;
				for (int i = 1; i < a.Friends.Length; i++)
				{
					Account f = a.Friends[i] == 0 ? null : a.World.FindByPlId(a.Friends[i]);
					if (f != null && others.Contains(f))
					{
						e.HelpRes = 2;
						e.Help = HelpOf(f, (byte)i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// The helper a fight request names (u8 list index, u32 player id; id 0 takes a stranger
		/// when the step offered help); null when none, or when the one named can't help.
		/// </summary>
		static Account ReadHelper(Account a, Encounter e, Reader r)
		{
			if (r.Remaining < 5) return null;
			r.U8();
			uint plId = r.U32();
			Account helper = plId != 0 ? a.World.FindByPlId(plId) : e.HelpRes != 0 ? Stranger(a) ?? (OtherPlayers(a).Count > 0 ? OtherPlayers(a)[0] : null) : null;
			return helper == a || (helper != null && !OtherPlayers(a).Contains(helper)) ? null : helper;
		}

		static TBagCardData FoeCard(ushort cardId, ushort level, byte rank)
		{
			TBagCardData c = new TBagCardData(true);
			c.cardId = cardId;
			c.ranklv = Math.Max((ushort)1, level);
			c.rank = rank;
			return c;
		}

		/// <summary>The card a card event gives: the stage's next collect card not collected yet (which is then collected), else its first card.</summary>
		static ushort RoadCard(Account a, StageRow st)
		{
			byte bits;
			a.Road.Collect.TryGetValue(st.Id, out bits);
			ushort card = 0;
			for (int i = 0; i < st.Collect.Count; i++)
			{
				if ((bits & (1 << (i + 1))) == 0)
				{
					card = st.Collect[i];
					bits |= (byte)(1 << (i + 1));
					break;
				}
			}
			if (card == 0) card = st.Collect.Count > 0 ? st.Collect[0] : (st.TextCards.Count > 0 ? st.TextCards[0] : StartState.Cards[0]);
			a.Road.Collect[st.Id] = bits;
			return card;
		}

		/// <summary>
		/// The stage's end. A first clear moves the save on (Done) and gives the stage's exp and
		/// coins, and the king's card when it had one: 10,3 u16 stage, u32 exp, u32 coins, reward
		/// list. A replay that reaches the end starts its count again, with no 10,3 (its Done
		/// would move the client's save back).
		/// </summary>
		static void StageDone(Session s, Account a, StageRow st, bool replay)
		{
			byte type = SaveType(st.Id);
			TExploSav sav = SaveOf(a, type);
			if (replay)
			{
				sav.ReExplo = 0;
				a.Explo[type] = sav;
				Log.Line("explore replay done acc=" + a.Name + " stage=" + st.Id);
				return;
			}
			sav.Done = st.Id;
			sav.CurExpo = 0;
			a.Explo[type] = sav;
			uint exp = st.Exp;
			uint coins = st.Exp * FinishCoinsPerExp;
			GiveReward(s, a, RewardExp, exp, 0);
			GiveReward(s, a, RewardMoney, coins, 0);
			Writer w = new Writer().U16(st.Id).U32(exp).U32(coins);
			if (st.KingId != 0)
			{
				w.U8(1).U8(RewardNormalCard).U32(st.KingId).U32(1);
				GiveReward(s, a, RewardNormalCard, st.KingId, 1);
			}
			else
			{
				w.U8(0);
			}
			Log.Line("explore stage done acc=" + a.Name + " stage=" + st.Id + " exp=" + exp + " coins=" + coins + (st.KingId != 0 ? " card=" + st.KingId : ""));
			s.Send(10, 3, w);
		}

		/// <summary>The step is seen through (a fight won or fled, a story ended): it counts, and may end the stage.</summary>
		static void StepThrough(Session s, Account a, ushort id, bool countNow)
		{
			StageRow st = StageOf(id);
			byte type = SaveType(id);
			TExploSav sav = SaveOf(a, type);
			bool replay = id <= sav.Done;
			ushort progress = replay ? (sav.ReID == id ? sav.ReExplo : (ushort)0) : sav.CurExpo;
			if (countNow)
			{
				progress++;
				SetProgress(a, type, id, replay, progress);
			}
			if (progress >= st.NeedExplo) StageDone(s, a, st, replay);
		}

		/// <summary>10,2 u16 stage: run away. Reply 10,2 u16 stage, u8 1 fled / 0 cannot (a king).</summary>
		[Msg(10, 2)]
		static void RoadEscape(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			if (EventStage(id)) { EventEscape(s, id); return; }
			Encounter e = a.Road.Meet;
			if (e != null && e.Stage == id && e.CanEscape == 0)
			{
				Log.Line("explore escape refused acc=" + a.Name + " stage=" + id + " (" + e.Kind.ToString().ToLowerInvariant() + ")");
				s.Send(10, 2, new Writer().U16(id).U8(0));
				return;
			}
			a.Road.Meet = null;
			Log.Line("explore escape acc=" + a.Name + " stage=" + id + (e != null ? " from=" + e.Kind.ToString().ToLowerInvariant() : ""));
			s.Send(10, 2, new Writer().U16(id).U8(1));
			if (e != null && e.Stage == id && e.Finishes) StepThrough(s, a, id, false);
		}

		/// <summary>
		/// 10,5 u16 stage [u8 helper index, u32 helper plId]: fight what the step met. Reply 7,1
		/// (kind ELITE). A fight after a lost one costs the stage's action points again.
		/// </summary>
		[Msg(10, 5)]
		static void RoadFight(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			if (EventStage(id)) { EventFight(s, id, r); return; }
			Encounter e = a.Road.Meet;
			StageRow st = StageOf(id);
			if (e == null || e.Stage != id)
			{
				Log.Line("explore fight refused acc=" + a.Name + " stage=" + id + " (nothing met)");
				s.Send(7, 1, new Writer().U8(1));
				return;
			}
			if (e.Lost)
			{
				if (a.Role.CurAct < st.NeedEgy)
				{
					Log.Line("explore fight refused acc=" + a.Name + " stage=" + id + " (no action points)");
					s.Send(7, 1, new Writer().U8(1));
					return;
				}
				a.Role.CurAct -= st.NeedEgy;
				SendStatU16(s, 1, a.Role.CurAct);
			}
			RoadBattle(s, a, e, r, 1f, "fight");
		}

		/// <summary>
		/// Fights a road or event encounter (the own side at full strength, or atk times it on a
		/// revive; the enemy with what it has left), logs it under the area's name and sends 7,1.
		/// The helper comes from the rest of the request; coins for the enemy cards and the stage's
		/// exp are the rewards. A boss event's fights carry no helper (kind STORY) and its king is a
		/// boss challenge (PIRATE), with KingHpTimes its hit points at first, that can't be revived;
		/// the other fights are ELITE.
		/// </summary>
		static Battle FightEncounter(Session s, Account a, Encounter e, Reader r, float atk, string area, string how, bool boss)
		{
			StageRow st = StageOf(e.Stage);
			bool king = e.Kind == RoadEvent.King && boss;
			Battle b = new Battle((byte)(king ? EBattleKind.PIRATE : boss ? EBattleKind.STORY : EBattleKind.ELITE), e.Stage);
			foreach (TBagCardData c in Team(a)) b.AddOwn(c);
			for (int i = 0; i < e.Cards.Count; i++) b.AddEnemy(e.Cards[i], e.Hp[i]);
			if (king && e.Hp[0] < 0)
			{
				Fighter k = b.Enemy[0];
				k.MaxHp *= KingHpTimes;
				k.Hp = k.MaxHp;
			}
			if (atk != 1f) b.Boost(true, atk, 1f);
			Account helper = boss ? null : ReadHelper(a, e, r);
			if (helper != null)
			{
				TBagCardData lead = Team(helper)[0];
				b.FriendHelp(lead.cardId, lead.ranklv);
			}
			uint coins = 0;
			foreach (TBagCardData c in e.Cards) coins += (uint)c.ranklv * 10;
			b.Reward(RewardMoney, coins, 0);
			b.Reward(RewardExp, st.Exp, 0);
			if (!king)
			{
				b.RevivePrice = RevivePrice;
				b.PowerRevivePrice = PowerRevivePrice;
			}
			b.CanContinue = (byte)(king ? 0 : 1);
			if (!boss)
			{
				b.Tail = w =>
				{
					if (b.Result == 0)
					{
						w.U8(e.HelpRes);
						if (e.HelpRes == 2) WriteHelp(w, e.Help);
					}
				};
			}
			b.Fight(a, null);
			Log.Line(area + " " + how + " acc=" + a.Name + " stage=" + e.Stage + " vs=" + e.Kind.ToString().ToLowerInvariant()
				+ (helper != null ? " helper=" + helper.PlId : "") + " " + b.Summary());
			s.Send(7, 1, b.Report());
			return b;
		}

		/// <summary>
		/// Fights the encounter (FightEncounter); a win gives its rewards and sees the step through,
		/// a loss keeps the encounter for a revive or another fight.
		/// </summary>
		static void RoadBattle(Session s, Account a, Encounter e, Reader r, float atk, string how)
		{
			Battle b = FightEncounter(s, a, e, r, atk, "explore", how, false);
			if (b.Result == (byte)BattleSys.win_kind.WinKindNormal)
			{
				a.Road.Meet = null;
				foreach (TRewardData rw in b.Rewards) GiveReward(s, a, rw.rewardKind, rw.rewardPraAy[0], rw.rewardPraAy[1]);
				if (e.Kind == RoadEvent.King) StepThrough(s, a, e.Stage, true);
				else if (e.Finishes) StepThrough(s, a, e.Stage, false);
			}
			else
			{
				e.Lost = true;
				for (int i = 0; i < e.Cards.Count; i++) e.Hp[i] = b.Enemy[i].Hp;
			}
		}

		/// <summary>
		/// Items 16 (revive) and 17 (revive with strength) of 14,14 (Items.cs takes their gems): the
		/// rest of the request is u16 stage [helper]; the lost encounter is fought again (7,1).
		/// </summary>
		public static ItemDef ReviveItem(bool power)
		{
			return new ItemDef
			{
				Price = a => power ? PowerRevivePrice : RevivePrice,
				Refuse = a => a.Road.Meet == null || !a.Road.Meet.Lost ? "no lost fight" : null,
				Buy = (s, r, w) => RoadRevive(s, r.U16(), r, power, "gems"),
			};
		}

		/// <summary>
		/// A continue card (14,12 kind 4, after UseEnergyCard read kind, card 1 revive | 2 with
		/// strength, and count): the rest is u16 stage [helper]. Uses the card (3,0 type 81) and
		/// fights the lost encounter again (7,1). With no card left: 14,12 u8 1 (message 20098).
		/// </summary>
		public static void RoadReviveCard(Session s, byte card, Reader r)
		{
			Account a = s.Account;
			if (card < 1 || card > a.ContinueFightCard.Length || a.ContinueFightCard[card - 1] == 0)
			{
				Log.Line("explore revive refused acc=" + a.Name + " continue card=" + card + " (none left)");
				s.Send(14, 12, new Writer().U8(1));
				return;
			}
			ushort id = r.U16();
			if (a.Road.Meet == null || !a.Road.Meet.Lost || a.Road.Meet.Stage != id)
			{
				Log.Line("explore revive refused acc=" + a.Name + " continue card=" + card + " (no lost fight)");
				s.Send(7, 1, new Writer().U8(1));
				return;
			}
			a.ContinueFightCard[card - 1]--;
			s.Send(3, 0, new Writer().U16(81).U8(card).U16(a.ContinueFightCard[card - 1]));
			RoadRevive(s, id, r, card == 2, "continue card " + card + " left=" + a.ContinueFightCard[card - 1]);
		}

		/// <summary>Fights the lost encounter of the stage (u16, then the helper) again; false when there is none.</summary>
		static bool RoadRevive(Session s, ushort id, Reader r, bool power, string paid)
		{
			if (EventStage(id)) return EventRevive(s, id, r, power, paid);
			Account a = s.Account;
			Encounter e = a.Road.Meet;
			if (e == null || e.Stage != id || !e.Lost)
			{
				Log.Line("explore revive refused acc=" + a.Name + " stage=" + id + " (no lost fight)");
				return false;
			}
			Log.Line("explore revive acc=" + a.Name + " stage=" + id + (power ? " strong" : "") + " paid=" + paid);
			RoadBattle(s, a, e, r, power ? PowerReviveAtk : 1f, "revive");
			return true;
		}

		/// <summary>
		/// 10,6 u16 stage, u8 status, u16 avg, u8 choice: a story's choice (1..3: reply 10,1 with
		/// the story that answers it, avg + choice) or its end (0: the step counts, reply 10,1
		/// event 0, and the stage may end).
		/// </summary>
		[Msg(10, 6)]
		static void RoadStory(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			byte status = r.U8();
			ushort avg = r.U16();
			byte choice = r.U8();
			RoadState road = a.Road;
			StageRow st = StageOf(id);
			if (st == null || road.AvgStage != id || road.AvgStatus != status)
			{
				Log.Line("explore story refused acc=" + a.Name + " stage=" + id + " status=" + status + " (no story running)");
				TExploSav cur = SaveOf(a, SaveType(id));
				s.Send(10, 1, new Writer().U16(id).U16(cur.CurExpo).U8(0));
				return;
			}
			ushort answer = (ushort)(avg + choice);
			LoadRoad();
			if (choice > 0 && sAvgs.Contains(answer))
			{
				road.Avg = answer;
				Log.Line("explore story choice acc=" + a.Name + " stage=" + id + " avg=" + avg + " choice=" + choice + " next=" + answer);
				TExploSav cur = SaveOf(a, SaveType(id));
				s.Send(10, 1, new Writer().U16(id).U16(cur.CurExpo).U8((byte)RoadEvent.Avg).U16(id).U8(status).U16(answer).U8(0));
				return;
			}
			road.AvgStage = 0;
			road.Avg = 0;
			byte type = SaveType(id);
			TExploSav sav = SaveOf(a, type);
			bool replay = id <= sav.Done;
			ushort progress = (ushort)((replay ? (sav.ReID == id ? sav.ReExplo : 0) : sav.CurExpo) + 1);
			SetProgress(a, type, id, replay, progress);
			Log.Line("explore story end acc=" + a.Name + " stage=" + id + " avg=" + avg + " progress=" + progress + "/" + st.NeedExplo);
			s.Send(10, 1, new Writer().U16(id).U16(progress).U8((byte)RoadEvent.Nothing));
			if (progress >= st.NeedExplo) StageDone(s, a, st, replay);
		}

		/// <summary>10,7 u16 stage: the collection check. Reply 10,4 u16 stage, u8 collection byte.</summary>
		[Msg(10, 7)]
		static void RoadCollect(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			byte bits;
			a.Road.Collect.TryGetValue(id, out bits);
			s.Send(10, 4, new Writer().U16(id).U8(bits));
		}

		/// <summary>
		/// 10,9 u16 stage: open the box of a stage whose cards are all collected. Gives the
		/// stage's AchiveCard (else its first collect card) with 5,8 type 1 (the reward popup) and
		/// marks the box taken (bit 0). Refused (logged, no reply) otherwise.
		/// </summary>
		[Msg(10, 9)]
		static void RoadBox(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			StageRow st = StageOf(id);
			byte bits;
			a.Road.Collect.TryGetValue(id, out bits);
			string why = null;
			if (st == null || st.Collect.Count == 0) why = "no collection";
			else if ((bits & 1) != 0) why = "box already taken";
			else
			{
				for (int i = 0; i < st.Collect.Count; i++) if ((bits & (1 << (i + 1))) == 0) why = "card " + st.Collect[i] + " not collected";
			}
			byte page = 0, slot = 0;
			ushort card = st == null ? (ushort)0 : (st.AchiveCard != 0 ? st.AchiveCard : st.Collect[0]);
			if (why == null && !a.AddCard(card, out page, out slot)) why = "bag full";
			if (why != null)
			{
				Log.Line("explore box refused acc=" + a.Name + " stage=" + id + " (" + why + ")");
				return;
			}
			a.Road.Collect[id] = (byte)(bits | 1);
			Log.Line("explore box acc=" + a.Name + " stage=" + id + " card=" + card);
			SendNewCard(s, 1, a, page, slot);
			s.Send(10, 4, new Writer().U16(id).U8(a.Road.Collect[id]));
		}

		/// <summary>10,10: the helpers to choose from, friends first. Reply 10,10 u8 n, n x TFriendHelpData.</summary>
		[Msg(10, 10)]
		static void RoadHelpers(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			List<Account> others = OtherPlayers(a).OrderBy(o => a.FriendSlot(o.PlId) == 0).ToList();
			int n = Math.Min(others.Count, 10);
			Writer w = new Writer().U8(n);
			for (int i = 0; i < n; i++) WriteHelp(w, HelpOf(others[i], (byte)(i + 1)));
			Log.Line("explore helpers acc=" + a.Name + " n=" + n);
			s.Send(10, 10, w);
		}
	}
}
