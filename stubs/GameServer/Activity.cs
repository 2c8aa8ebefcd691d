// Part of the game server stand-in: the activities (protocol notes 3.8): the list (16,0) and the
// switch push (16,1), the cost question (16,4) and joining (16,3), the leaderboards (16,2), and the
// event stages of the event activities, which the client walks with the explore requests 10,x
// (Explore.cs passes the stages above 3000 here). The guild activities (kinds 15, 17) join and rank
// through GuildBattle.cs, the cheer through Cheer.cs, the boss raid through Boss.cs, the PK ranking
// and the duels through Pk.cs.
//
// An activity is an Actions row; it is on while its dates hold, unless the activity command
// switched it. An event activity (kinds 1, 3-5, 7-10, 12-14, 18-20) holds the stages Parameter[0]
// to Parameter[0] + 7 of Discover_C; walking one needs the activity on and joined, the stage reached
// and not cleared yet, and its action points.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace GameServer
{
	public sealed partial class Account
	{
		/// <summary>Activities joined (their cost paid), by id.</summary>
		public readonly HashSet<ushort> ActJoined = new HashSet<ushort>();
	}

	public sealed partial class World
	{
		/// <summary>Activities switched on or off by the activity command, by id (else their dates decide).</summary>
		public readonly Dictionary<ushort, bool> ActSwitch = new Dictionary<ushort, bool>();
	}

	/// <summary>The Actions columns beyond ActivityRow's: parameters, cost, restriction, leaderboard size.</summary>
	public sealed class ActivityInfo
	{
		public uint SerialNo;
		public uint[] Parameter = new uint[5];
		public byte RestrictKind;
		public uint RestrictPara;
		public ushort Leaderboard;
		public readonly List<TRewardData> Consume = new List<TRewardData>();
	}

	public static partial class Handlers
	{
		/// <summary>The activity the client lists first by itself (NetMsg_016_000): the PK ranking.</summary>
		public const ushort FixedActivity = 60001;
		/// <summary>ActivityKind values the server tells apart.</summary>
		public const byte KindBoss = 1, KindCheer = 6, KindSpk = 16;
		/// <summary>The king of a boss event has this many times its card's hit points.</summary>
		const int KingHpTimes = 30;
		/// <summary>What an event stage's steps meet, by step (a kingly stage's last step meets the king).</summary>
		static readonly RoadEvent[] sEventRound = { RoadEvent.Battle, RoadEvent.Coins, RoadEvent.Avg, RoadEvent.Nothing };
		/// <summary>Enemies of event stages stand this many levels above the role (the event is hard).</summary>
		const int EventFoeLevels = 20;

		static Dictionary<ushort, ActivityInfo> sActInfo;

		static ActivityInfo Info(ushort id)
		{
			lock (sActivityLock)
			{
				if (sActInfo == null)
				{
					Dictionary<ushort, ActivityInfo> d = new Dictionary<ushort, ActivityInfo>();
					foreach (JsonElement r in TableRows.Rows("Actions", null))
					{
						ActivityInfo i = new ActivityInfo();
						i.SerialNo = (uint)TableRows.Num(r, "SerialNO");
						for (int k = 0; k < i.Parameter.Length; k++) i.Parameter[k] = (uint)TableRows.At(r, "Parameter", k);
						i.RestrictKind = (byte)TableRows.Num(r, "RestrictKind");
						i.RestrictPara = (uint)TableRows.Num(r, "RestrictPara");
						i.Leaderboard = (ushort)TableRows.Num(r, "Leaderboard");
						foreach (JsonElement e in TableRows.Items(r, "ConsumeAy"))
						{
							TRewardData t = TableRows.Reward(e);
							if (t.rewardKind != 0) i.Consume.Add(t);
						}
						d[(ushort)TableRows.Num(r, "ActID")] = i;
					}
					sActInfo = d;
				}
				ActivityInfo info;
				return sActInfo.TryGetValue(id, out info) ? info : new ActivityInfo();
			}
		}

		static ActivityRow ActivityById(ushort id)
		{
			return Activities.Find(a => a.ActId == id);
		}

		/// <summary>The first activity of a kind (the PK ranking, the cheer).</summary>
		static ActivityRow ActivityByKind(byte kind)
		{
			return Activities.Find(a => a.Kind == kind);
		}

		/// <summary>On while the activity command has it on, else while its dates hold.</summary>
		public static bool IsOn(World w, ActivityRow row)
		{
			bool on;
			if (row == null) return false;
			return w.ActSwitch.TryGetValue(row.ActId, out on) ? on : row.IsOpen(DateTime.UtcNow);
		}

		/// <summary>
		/// The explore save (2,3 block 9 type) of an event activity's kind, as GProtocol's block 9
		/// and UI023_BossExplore.GetExploSav pair them; 0 for a kind with no stages.
		/// </summary>
		static byte EventSaveType(byte kind)
		{
			if (kind == KindBoss) return 3;
			if (kind >= 3 && kind <= 5) return (byte)(kind + 3);
			if (kind >= 7 && kind <= 10) return (byte)(kind + 20);
			if (kind >= 12 && kind <= 14) return (byte)(kind + 35);
			if (kind >= 18 && kind <= 20) return (byte)(kind + 44);
			return 0;
		}

		/// <summary>16,0: the activity list, u8 n x (u16 id, u8 on); the client adds 60001 itself.</summary>
		[Msg(16, 0)]
		static void ActivityList(Session s, Reader r)
		{
			List<ActivityRow> rows = Activities.FindAll(a => a.ActId != FixedActivity);
			Writer w = new Writer().U8(rows.Count);
			List<string> on = new List<string>();
			foreach (ActivityRow a in rows)
			{
				w.U16(a.ActId).U8(IsOn(s.World, a) ? 1 : 0);
				if (IsOn(s.World, a)) on.Add(a.ActId.ToString());
			}
			Log.Line("activity list n=" + rows.Count + " on=" + string.Join(",", on) + " acc=" + s.AccName);
			s.Send(16, 0, w);
		}

		/// <summary>
		/// The activity command: `activity ACCOUNT ID on|off` switches an activity on the account's
		/// server and pushes 16,1 (u16 id, u8 on, u8 whether any activity is on) to every client there.
		/// </summary>
		public static void ActivityCommand(string[] p, World w)
		{
			ushort id = ushort.Parse(p[2], CultureInfo.InvariantCulture);
			ActivityRow row = ActivityById(id);
			if (row == null || p.Length < 4)
			{
				Log.Line("cmd error: activity " + string.Join(" ", p, 2, p.Length - 2));
				return;
			}
			w.ActSwitch[id] = p[3] == "on";
			bool any = Activities.Exists(a => IsOn(w, a));
			foreach (Session s in w.Sessions)
			{
				if (s.IsOpen && s.Account != null) s.Send(16, 1, new Writer().U16(id).U8(IsOn(w, row) ? 1 : 0).U8(any ? 1 : 0));
			}
			Log.Line("activity switch id=" + id + " on=" + (IsOn(w, row) ? 1 : 0) + " srv=" + w.Address);
		}

		/// <summary>
		/// 16,4 u16 activity: what joining costs. Reply 16,4 u16 id, u8 mark: 1 paid already (the
		/// client joins at once, 16,3), 0 the cost panel (with the guild's three resources after it
		/// for the guild kinds 12-15).
		/// </summary>
		[Msg(16, 4)]
		static void ActivityCost(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			ActivityRow row = ActivityById(id);
			bool paid = a.ActJoined.Contains(id);
			Writer w = new Writer().U16(id).U8(paid ? 1 : 0);
			if (!paid && row != null && row.Kind >= 12 && row.Kind <= 15)
			{
				Guild g = s.World.GuildOf(a);
				for (int i = 0; i < 3; i++) w.U32(g == null ? 0u : g.Res[i]);
			}
			Log.Line("activity cost id=" + id + " paid=" + (paid ? 1 : 0) + " acc=" + a.Name);
			s.Send(16, 4, w);
		}

		/// <summary>
		/// 16,3 u16 activity: join it, paying its cost the first time. Reply 16,3 u16 id, u8 rst: 0
		/// joined (the client opens the event's stages, or asks the guild battle 16,40; a cheer gets
		/// its screen, 16,30), 1 closed or unknown or the cost not at hand, 2 below the level it
		/// needs, 13 a guild activity without a guild.
		/// </summary>
		[Msg(16, 3)]
		static void ActivityJoin(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			ushort id = r.U16();
			ActivityRow row = ActivityById(id);
			ActivityInfo info = Info(id);
			byte rst = 0;
			string why = "";
			if (row == null || !IsOn(s.World, row))
			{
				rst = 1;
				why = " (closed)";
			}
			else if (row.Kind == KindGuildBattle || row.Kind == KindGuildKing)
			{
				rst = GuildActivityJoin(s);
			}
			else if (info.RestrictKind == 1 && a.Role.LV < info.RestrictPara)
			{
				rst = 2;
			}
			else if (!a.ActJoined.Contains(id))
			{
				why = Pay(s, a, info.Consume);
				if (why != null) rst = 1;
				else why = info.Consume.Count > 0 ? " paid" : "";
			}
			if (rst == 0)
			{
				a.ActJoined.Add(id);
				byte type = EventSaveType(row.Kind);
				if (type != 0 && !a.Explo.ContainsKey(type))
				{
					TExploSav sav = new TExploSav(true);
					sav.ActSN = info.SerialNo;
					a.Explo[type] = sav;
				}
			}
			Log.Line("activity join id=" + id + " rst=" + rst + why + " acc=" + a.Name);
			s.Send(16, 3, new Writer().U16(id).U8(rst));
			if (rst == 0 && row.Kind == KindCheer) SendCheer(s);
		}

		/// <summary>Takes an activity's cost (coins, gems, cards); the reason when it is not at hand, else null.</summary>
		static string Pay(Session s, Account a, List<TRewardData> cost)
		{
			foreach (TRewardData c in cost)
			{
				if (c.rewardKind == RewardMoney && a.Role.Coin < c.rewardPraAy[0]) return " (coins " + a.Role.Coin + " < " + c.rewardPraAy[0] + ")";
				if (c.rewardKind == RewardCash && a.Role.Gem < c.rewardPraAy[0]) return " (gems " + a.Role.Gem + " < " + c.rewardPraAy[0] + ")";
				if (c.rewardKind != RewardMoney && c.rewardKind != RewardCash) return " (cost kind " + c.rewardKind + " is not kept)";
			}
			foreach (TRewardData c in cost)
			{
				if (c.rewardKind == RewardMoney)
				{
					a.Role.Coin -= c.rewardPraAy[0];
					SendStatU32(s, 5, a.Role.Coin);
				}
				else
				{
					a.Role.Gem -= c.rewardPraAy[0];
					SendStatU32(s, 7, a.Role.Gem);
				}
			}
			return null;
		}

		/// <summary>
		/// 16,2 u8 activity kind, u8 list (0 last time, 1 around me, 2 top ten, 3 friends), u8 camp:
		/// a leaderboard. The guild kinds are GuildBattle.cs's; the boss event ranks the damage done
		/// to raid bosses, the cheer the scores banked in a camp (camp 0: the player's). Reply 16,2
		/// u8 kind, u8 list, u8 camp, u8 n, n x TRank (u16 rank, u32 score, u32 id, u16 head, u16 head
		/// level), then the player's own TRank (rank 0 when unranked); 255 for another kind.
		/// </summary>
		[Msg(16, 2)]
		static void Ranking(Session s, Reader r)
		{
			byte act = r.U8();
			byte list = r.U8();
			byte camp = r.U8();
			if (act == KindGuildBattle || act == KindGuildKing)
			{
				GuildRanking(s, act, list);
				return;
			}
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			List<Account> ranked = new List<Account>();
			Func<Account, uint> score;
			if (act == KindBoss)
			{
				score = o => o.BossScore;
			}
			else if (act == KindCheer)
			{
				if (camp == 0) camp = a.CheerCamp;
				score = o => o.CheerTotal;
			}
			else
			{
				Log.Line("ranking of activity kind " + act + " not served acc=" + a.Name);
				s.Send(16, 2, new Writer().U8(act).U8(255));
				return;
			}
			foreach (Account o in a.World.Accounts.Values)
			{
				if (o.HasRole && score(o) > 0 && (act != KindCheer || o.CheerCamp == camp)) ranked.Add(o);
			}
			ranked.Sort((x, y) => score(x) != score(y) ? score(y).CompareTo(score(x)) : x.PlId.CompareTo(y.PlId));
			List<Account> rows;
			int me = ranked.IndexOf(a);
			if (list == 1)
			{
				int from = Math.Max(0, Math.Min(me < 0 ? ranked.Count : me - 4, ranked.Count - 10));
				rows = ranked.GetRange(from, Math.Min(10, ranked.Count - from));
			}
			else if (list == 3)
			{
				rows = ranked.FindAll(o => a.FriendSlot(o.PlId) != 0);
			}
			else
			{
				rows = ranked.GetRange(0, Math.Min(10, ranked.Count));
			}
			Writer w = new Writer().U8(act).U8(list).U8(camp).U8(rows.Count);
			foreach (Account o in rows) WriteRank(w, o, ranked.IndexOf(o) + 1, score(o));
			WriteRank(w, a, me + 1, me < 0 ? 0 : score(a));
			Log.Line("ranking act=" + act + " list=" + list + " camp=" + camp + " n=" + rows.Count + " rank=" + (me + 1) + " acc=" + a.Name);
			s.Send(16, 2, w);
		}

		static void WriteRank(Writer w, Account o, int rank, uint score)
		{
			w.U16(rank).U32(score).U32(o.PlId).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV);
		}

		// ---- event stages (10,x for the stages the client gives UI023_BossExplore) ----

		/// <summary>Stages the client routes to UI023_BossExplore (NetMsg_010_001): they are the event activities'.</summary>
		public static bool EventStage(ushort id)
		{
			return id > 3000 && id < 21000 || id > 27000;
		}

		/// <summary>The event activity whose stages (Parameter[0] .. + 7) hold a stage.</summary>
		static ActivityRow EventOf(ushort stage)
		{
			foreach (ActivityRow a in Activities)
			{
				uint first = Info(a.ActId).Parameter[0];
				if (EventSaveType(a.Kind) != 0 && first != 0 && stage >= first && stage <= first + 7) return a;
			}
			return null;
		}

		/// <summary>
		/// 10,1 on an event stage: one step. Reply 10,1 u16 stage, u16 progress, u8 result
		/// (GDefine.EExplo: 0 nothing, 1 battle, 2 king, 4 coins, 6 a story, 255 not open) and its
		/// data; a battle's is five cards, then for the kinds that take helpers u8 help [+ the
		/// helper], then u8 escape. A boss event's stage can end in a king.
		/// </summary>
		public static void EventStep(Session s, ushort id)
		{
			Account a = s.Account;
			ActivityRow act = EventOf(id);
			StageRow st = StageOf(id);
			byte type = act == null ? (byte)0 : EventSaveType(act.Kind);
			TExploSav sav = SaveOf(a, type);
			string why = null;
			if (act == null || st == null) why = "no such event stage";
			else if (!IsOn(s.World, act)) why = "event closed";
			else if (!a.ActJoined.Contains(act.ActId)) why = "event not joined";
			else if (id <= sav.Done) why = "stage cleared";
			else if (id > (sav.Done == 0 ? Info(act.ActId).Parameter[0] : sav.Done + 1u)) why = "not reached";
			else if (a.Role.CurAct < st.NeedEgy) why = "no action points";
			if (why != null)
			{
				Log.Line("event forbidden acc=" + a.Name + " stage=" + id + " (" + why + ")");
				s.Send(10, 1, new Writer().U16(id).U16(sav.CurExpo).U8((byte)GDefine.EExplo.Fail));
				return;
			}
			a.Road.Meet = null;
			a.Role.CurAct -= st.NeedEgy;
			SendStatU16(s, 1, a.Role.CurAct);
			AddExp(s, a, st.Exp);

			int step = sav.CurExpo + 1;
			bool last = step >= st.NeedExplo;
			RoadEvent ev = last && st.KingId != 0 ? RoadEvent.King : sEventRound[(step - 1) % sEventRound.Length];
			// A king is seen through by its fight; every other event counts at once.
			bool counts = ev != RoadEvent.King;
			if (counts) sav.CurExpo++;
			a.Explo[type] = sav;

			Writer w = new Writer().U16(id).U16(sav.CurExpo);
			string what = ev.ToString().ToLowerInvariant();
			switch (ev)
			{
				case RoadEvent.Battle:
				case RoadEvent.King:
				{
					Encounter e = EventFoes(a, act, st, ev);
					e.Finishes = counts && last;
					a.Road.Meet = e;
					w.U8((byte)(ev == RoadEvent.King ? GDefine.EExplo.King : GDefine.EExplo.Battle));
					for (int i = 0; i < Battle.SideSize; i++) WriteCard(w, i < e.Cards.Count ? e.Cards[i] : new TBagCardData(true));
					if (act.Kind != KindBoss)
					{
						w.U8(e.HelpRes);
						if (e.HelpRes == 2) WriteHelp(w, e.Help);
					}
					w.U8(e.CanEscape);
					what += " enemies=" + string.Join(",", e.Cards.ConvertAll(c => c.cardId + "@" + c.ranklv)) + (act.Kind != KindBoss ? " help=" + e.HelpRes : "");
					break;
				}
				case RoadEvent.Coins:
				{
					uint coins = st.Exp * CoinsPerExp;
					GiveReward(s, a, RewardMoney, coins, 0);
					w.U8((byte)GDefine.EExplo.Money).U32(coins);
					what += " coins=" + coins;
					break;
				}
				case RoadEvent.Avg:
					w.U8((byte)GDefine.EExplo.Story);
					what = "story";
					break;
				default:
					w.U8((byte)GDefine.EExplo.Explo);
					break;
			}
			Log.Line("event step acc=" + a.Name + " act=" + act.ActId + " stage=" + id + " progress=" + sav.CurExpo + "/" + st.NeedExplo + " event=" + what);
			s.Send(10, 1, w);
			if (counts && last && a.Road.Meet == null) EventStageDone(s, a, st, type);
		}

		/// <summary>
		/// The foes of an event step: a crowd of the stage's story cards, a king its card leading them;
		/// all stand EventFoeLevels above the role. Helpers are offered as on the road (a friend
		/// first), except in a boss event.
		/// </summary>
		static Encounter EventFoes(Account a, ActivityRow act, StageRow st, RoadEvent ev)
		{
			Encounter e = new Encounter();
			e.Stage = st.Id;
			e.Kind = ev;
			e.CanEscape = (byte)(ev == RoadEvent.King ? 0 : 1);
			ushort lv = (ushort)(a.Role.LV + EventFoeLevels);
			List<ushort> pool = new List<ushort>(st.Collect);
			foreach (ushort c in st.TextCards) if (!pool.Contains(c)) pool.Add(c);
			if (pool.Count == 0) pool.Add(StartState.Cards[0]);
			int n = Battle.SideSize;
			if (ev == RoadEvent.King)
			{
				e.Cards.Add(FoeCard(st.KingId, lv, 2));
				n = Math.Min(n, Battle.SideSize - 1);
			}
			for (int i = 0; i < n; i++) e.Cards.Add(FoeCard(pool[i % pool.Count], lv, 1));
			if (act.Kind != KindBoss) OfferHelp(a, e);
			return e;
		}

		/// <summary>10,2 on an event stage: run away. Reply 10,2 u16 stage, u8 1 fled / 0 cannot (a king).</summary>
		public static void EventEscape(Session s, ushort id)
		{
			Account a = s.Account;
			Encounter e = a.Road.Meet;
			if (e != null && e.Stage == id && e.CanEscape == 0)
			{
				Log.Line("event escape refused acc=" + a.Name + " stage=" + id + " (king)");
				s.Send(10, 2, new Writer().U16(id).U8(0));
				return;
			}
			a.Road.Meet = null;
			Log.Line("event escape acc=" + a.Name + " stage=" + id);
			s.Send(10, 2, new Writer().U16(id).U8(1));
			if (e != null && e.Stage == id && e.Finishes) EventStageDone(s, a, StageOf(id), EventSaveType(EventOf(id).Kind));
		}

		/// <summary>
		/// 10,5 on an event stage: fight what the step met (u16 stage [u8 helper, u32 helper id]).
		/// Reply 7,1; a fight after a lost one costs the stage's action points again.
		/// </summary>
		public static void EventFight(Session s, ushort id, Reader r)
		{
			Account a = s.Account;
			Encounter e = a.Road.Meet;
			StageRow st = StageOf(id);
			string why = e == null || e.Stage != id ? "nothing met" : e.Lost && a.Role.CurAct < st.NeedEgy ? "no action points" : null;
			if (why != null)
			{
				Log.Line("event fight refused acc=" + a.Name + " stage=" + id + " (" + why + ")");
				s.Send(7, 1, new Writer().U8(1));
				return;
			}
			if (e.Lost)
			{
				a.Role.CurAct -= st.NeedEgy;
				SendStatU16(s, 1, a.Role.CurAct);
			}
			EventBattle(s, a, e, r, 1f, "fight");
		}

		/// <summary>A revive (14,14 items 16 / 17 or a continue card, Explore.cs) of a lost event fight.</summary>
		public static bool EventRevive(Session s, ushort id, Reader r, bool power, string paid)
		{
			Account a = s.Account;
			Encounter e = a.Road.Meet;
			if (e == null || e.Stage != id || !e.Lost)
			{
				Log.Line("event revive refused acc=" + a.Name + " stage=" + id + " (no lost fight)");
				return false;
			}
			Log.Line("event revive acc=" + a.Name + " stage=" + id + (power ? " strong" : "") + " paid=" + paid);
			EventBattle(s, a, e, r, power ? PowerReviveAtk : 1f, "revive");
			return true;
		}

		/// <summary>
		/// Fights an event encounter (FightEncounter: a boss event's king is a boss challenge). A
		/// king left standing gets away as the player's raid boss (Boss.cs) and the step is seen
		/// through. A win gives coins and exp and sees the step through; a loss keeps the encounter
		/// for a revive.
		/// </summary>
		static void EventBattle(Session s, Account a, Encounter e, Reader r, float atk, string how)
		{
			ActivityRow act = EventOf(e.Stage);
			StageRow st = StageOf(e.Stage);
			bool king = e.Kind == RoadEvent.King && act.Kind == KindBoss;
			Battle b = FightEncounter(s, a, e, r, atk, "event", how, act.Kind == KindBoss);
			byte type = EventSaveType(act.Kind);
			if (b.Result == (byte)BattleSys.win_kind.WinKindNormal || king)
			{
				a.Road.Meet = null;
				if (b.Result == (byte)BattleSys.win_kind.WinKindNormal)
				{
					foreach (TRewardData rw in b.Rewards) GiveReward(s, a, rw.rewardKind, rw.rewardPraAy[0], rw.rewardPraAy[1]);
				}
				else
				{
					KingGetsAway(a, b.Enemy[0]);
				}
				TExploSav sav = a.Explo[type];
				if (e.Kind == RoadEvent.King)
				{
					sav.CurExpo++;
					a.Explo[type] = sav;
				}
				if (e.Kind == RoadEvent.King || e.Finishes)
				{
					if (sav.CurExpo >= st.NeedExplo) EventStageDone(s, a, st, type);
				}
			}
			else
			{
				e.Lost = true;
				for (int i = 0; i < e.Cards.Count; i++) e.Hp[i] = b.Enemy[i].Hp;
			}
		}

		/// <summary>
		/// An event stage's end: the save moves on (Done) and the stage's exp and coins are given:
		/// 10,3 u16 stage, u32 exp, u32 coins, u8 0 rewards.
		/// </summary>
		static void EventStageDone(Session s, Account a, StageRow st, byte type)
		{
			TExploSav sav = a.Explo[type];
			sav.Done = st.Id;
			sav.CurExpo = 0;
			a.Explo[type] = sav;
			uint coins = st.Exp * FinishCoinsPerExp;
			GiveReward(s, a, RewardExp, st.Exp, 0);
			GiveReward(s, a, RewardMoney, coins, 0);
			Log.Line("event stage done acc=" + a.Name + " stage=" + st.Id + " exp=" + st.Exp + " coins=" + coins);
			s.Send(10, 3, new Writer().U16(st.Id).U32(st.Exp).U32(coins).U8(0));
		}
	}
}
