// Part of the game server stand-in: town life (protocol notes 3.2): talking to the girls (11,0), chat
// (11,1), date (11,2) and their choices (11,3), gifts (11,7), the special date (11,8), break up
// (11,9), the confession answers (11,11 / 11,12), the scripted event (11,13), home-mode touches
// (11,14), the info broker (11,20 - 11,22), study (9,2) and part-time work (9,1); with the pushes
// they bring: relation (3,0 type 55), the achievement counts (3,0 types 101, 102, 108, 109), a love
// letter (11,10), a collected CG (11,15) and a girl met at a study or work place (11,16).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>A chat or date in progress: its girl, its round and how its choices went.</summary>
	public sealed class TownScene
	{
		public bool IsDate;
		public byte Girl;
		public int Round;
		/// <summary>Choices that were the girl's favourite (and paid for, on a date).</summary>
		public int Liked;
		/// <summary>A date choice whose coins were not there.</summary>
		public bool Unpaid;
	}

	public sealed partial class Account
	{
		/// <summary>The girl (1-6) of the town scene running now, 0 none (the scripted event's girl).</summary>
		public byte SceneGirl;
		public TownScene Scene;
		/// <summary>Per girl (index 0-5): the day (Account.Today) of the last chat and of the last special date.</summary>
		public int[] ChatDay = { -1, -1, -1, -1, -1, -1 };
		public int[] SpDateDay = { -1, -1, -1, -1, -1, -1 };
		/// <summary>Per girl: Unix time her turned-down letter's cooldown ends.</summary>
		public long[] LetterCoolUntil = new long[6];
		/// <summary>Days of the broker's last visit and of the last free tip.</summary>
		public int BrokerDay = -1;
		public int FreeTipDay = -1;
	}

	/// <summary>The table rows the town replies need: study and work rows, card girls, CG numbers.</summary>
	public static class TownData
	{
		public sealed class Job
		{
			public ushort Id;
			public byte Group;
			public int NeedAct;
			public uint Exp;
			public uint Money;
			public int[] NeedStat = new int[7];
			public int[] RewardStat = new int[7];
			/// <summary>Up to three cards it gives (rewardCardIdAy, 0 none).</summary>
			public uint[] Cards = new uint[3];
		}

		public static readonly Dictionary<ushort, Job> Study = new Dictionary<ushort, Job>();
		public static readonly Dictionary<ushort, Job> Work = new Dictionary<ushort, Job>();
		/// <summary>Card id to its Npc id: the girl a card shows, or the girl a gift means most to (0 none).</summary>
		public static readonly Dictionary<ushort, ushort> CardNpc = new Dictionary<ushort, ushort>();
		/// <summary>AVG id to the CG number it shows (CG table: a girl's memory pictures).</summary>
		public static readonly Dictionary<ushort, ushort> AvgCg = new Dictionary<ushort, ushort>();
		static bool sLoaded;

		public static void Load()
		{
			if (sLoaded) return;
			sLoaded = true;
			foreach (JsonElement r in TableRows.Rows("Study", null))
			{
				Job j = ReadJob(r, "studyId");
				for (int k = 0; k < j.RewardStat.Length; k++) j.RewardStat[k] = (int)TableRows.At(r, "rewardStPower", k);
				Study[j.Id] = j;
			}
			foreach (JsonElement r in TableRows.Rows("Work", null))
			{
				Job j = ReadJob(r, "workId");
				j.Money = (uint)TableRows.Num(r, "rewardMoney");
				j.RewardStat[6] = (int)TableRows.Num(r, "rewardStPower7");
				Work[j.Id] = j;
			}
			// A job's group is the textGroup of its name row (GFunction.GetStudyIdByGroup).
			JsonElement str = TableRows.Root("WorkStr");
			Groups(str, "mStudyStrDic", Study);
			Groups(str, "mWorkStrDic", Work);
			foreach (JsonElement r in TableRows.Rows("Card", null))
			{
				CardNpc[(ushort)TableRows.Num(r, "cardId")] = (ushort)TableRows.Num(r, "npcId");
			}
			foreach (JsonElement r in TableRows.Rows("CG", null))
			{
				foreach (JsonElement c in TableRows.Items(r, "CGNoAy"))
				{
					AvgCg[(ushort)TableRows.Num(c, "AVGNo")] = (ushort)TableRows.Num(c, "CGNo");
				}
			}
			Log.Line("data: town study=" + Study.Count + " work=" + Work.Count + " cg=" + AvgCg.Count);
		}

		static Job ReadJob(JsonElement r, string idName)
		{
			Job j = new Job();
			j.Id = (ushort)TableRows.Num(r, idName);
			j.NeedAct = (int)TableRows.Num(r, "needAct");
			j.Exp = (uint)TableRows.Num(r, "rewardExpMin");
			for (int k = 0; k < j.NeedStat.Length; k++) j.NeedStat[k] = (int)TableRows.At(r, "needStPowerAy", k);
			for (int k = 0; k < j.Cards.Length; k++) j.Cards[k] = (uint)TableRows.At(r, "rewardCardIdAy", k);
			return j;
		}

		static void Groups(JsonElement root, string section, Dictionary<ushort, Job> jobs)
		{
			foreach (JsonElement r in TableRows.Items(root, section))
			{
				Job j;
				if (jobs.TryGetValue((ushort)TableRows.Num(r, "textId"), out j)) j.Group = (byte)TableRows.Num(r, "textGroup");
			}
		}
	}

	public static partial class Handlers
	{
		// Story (Avg table) ids, per girl g (1-6): AvgBase + g.
		const ushort AvgChat = 1000, AvgDate = 2000, AvgDateNext = 2100, AvgDateEnd = 2200, AvgHome = 2300;
		const ushort AvgGiftThanks = 3000, AvgChatEnd = 4000, AvgSpDate = 5000, AvgHomeTouch = 6000;
		const ushort AvgAccepted = 700, AvgTurnedDown = 710, AvgNone = 65535;
		// Broker tips (TextData): a general one, and per girl the choices she likes best.
		const uint TipFree = 96001, TipFreeLast = 96002, TipGirl = 96100;
		const uint TipPrice = 500;
		/// <summary>Seconds a turned-down letter keeps her away (the client counts rejectLoveCDSec down).</summary>
		const ushort LetterCool = 3600;
		/// <summary>Preference a girl writes her love letter at: the top of relation rank 1 (GData.mRelationRankAy).</summary>
		const uint LetterAt = 100;
		/// <summary>Date choices: option ids (MeetStr) and their coin costs, first round and second.</summary>
		static readonly ushort[] DateOpts = { 1, 2, 3 };
		static readonly int[] DateCosts = { 0, 200, 500 };
		static readonly int[] DateNextCosts = { 0, 100, 300 };
		/// <summary>Chat choices (ChatStr ids), first round and second.</summary>
		static readonly byte[] ChatOpts = { 1, 2, 3 };
		static readonly ushort[] ChatNextOpts = { 1, 2, 3 };

		/// <summary>The girl met at a study or work place of that group (0 none): Math Aya, Music Mei, Bookstore Nao.</summary>
		static byte PlaceGirl(bool study, byte group)
		{
			if (study) return group == 1 ? (byte)1 : group == 2 ? (byte)2 : (byte)0;
			return group == 2 ? (byte)6 : (byte)0;
		}

		/// <summary>The choice (1-3) each girl likes best, in every round.</summary>
		static int Favourite(byte girl)
		{
			return (girl - 1) % 3 + 1;
		}

		static bool GirlOk(byte g)
		{
			return g >= 1 && g <= 6;
		}

		static ushort GirlAvg(ushort baseId, byte g)
		{
			return (ushort)(baseId + g);
		}

		/// <summary>While her turned-down letter's cooldown runs she refuses dates, chats and gifts.</summary>
		static bool Avoids(Account a, byte g)
		{
			return a.LetterCoolUntil[g - 1] > World.Now();
		}

		/// <summary>
		/// Changes a girl's preference and pushes 3,0 type 55 (u8 girl, u32 value); a girl reaching
		/// LetterAt who is not yet going out with the player writes her love letter (11,10 u8 girl).
		/// </summary>
		static void AddPreference(Session s, Account a, byte g, int delta)
		{
			TRelation r = a.Relation.relationAy[g - 1];
			long v = Math.Max(1L, r.Preference + delta);
			r.Preference = (uint)v;
			Log.Line("town: girl " + g + " preference " + r.Preference + " acc=" + a.Name);
			s.Send(3, 0, new Writer().U16(55).U8(g).U32(r.Preference));
			if (r.Preference >= LetterAt && r.acceptLove == 0 && r.fallInLoveStat == 0 && a.LetterCoolUntil[g - 1] <= World.Now())
			{
				r.fallInLoveStat = 1;
				Log.Line("town: girl " + g + " writes a love letter acc=" + a.Name);
				s.Send(11, 10, new Writer().U8(g));
			}
			a.Relation.relationAy[g - 1] = r;
		}

		/// <summary>
		/// Counts one more event of an achievement counter (entry idx, 1-based: a girl, or a study
		/// or work place) and pushes it: 3,0 u16 type (101 work, 102 study, 108 date, 109 chat), u8
		/// idx, u32 count.
		/// </summary>
		static void AddAchCount(Session s, Account a, ushort type, uint[] counts, byte idx)
		{
			if (idx < 1 || idx > counts.Length) return;
			counts[idx - 1]++;
			Log.Line("town: achievement count " + type + " of " + idx + " is " + counts[idx - 1] + " acc=" + a.Name);
			s.Send(3, 0, new Writer().U16(type).U8(idx).U32(counts[idx - 1]));
		}

		/// <summary>Marks a CG as collected (2,3 block 8 bits) and tells the client (11,15 u16 CG number).</summary>
		static void UnlockCg(Session s, Account a, ushort avgId)
		{
			ushort cg;
			if (!TownData.AvgCg.TryGetValue(avgId, out cg) || cg == 0) return;
			int bit = cg - 1;
			if (bit / 8 >= a.CgCollect.Length) return;
			a.CgCollect[bit / 8] |= (byte)(1 << (bit % 8));
			Log.Line("town: cg " + cg + " collected acc=" + a.Name);
			s.Send(11, 15, new Writer().U16(cg));
		}

		static Account TownAccount(Session s)
		{
			TownData.Load();
			Account a = s.Account;
			return a != null && a.HasRole ? a : null;
		}

		/// <summary>
		/// 11,0 u8 girl: a tap on a girl in town, or the hospital visit (girl 6). Reply 11,0 u8 0
		/// (her option panel), or, for a girl going out with the player whose special date of the
		/// day is still to come, u8 1, u8 girl, u16 special date story (5000 + girl).
		/// </summary>
		[Msg(11, 0)]
		static void TownTalk(Session s, Reader r)
		{
			Account a = TownAccount(s);
			if (a == null) return;
			byte g = r.U8();
			if (!GirlOk(g))
			{
				Log.Line("town: talk to no girl " + g + " acc=" + a.Name);
				s.Send(11, 0, new Writer().U8(0));
				return;
			}
			a.SceneGirl = g;
			a.Scene = null;
			TRelation rel = a.Relation.relationAy[g - 1];
			if (rel.acceptLove == 1 && a.SpDateDay[g - 1] != a.Today)
			{
				Log.Line("town: special date girl " + g + " acc=" + a.Name);
				s.Send(11, 0, new Writer().U8(1).U8(g).U16(GirlAvg(AvgSpDate, g)));
				return;
			}
			Log.Line("town: talk girl " + g + (rel.npcSpStat != 0 ? " (special " + rel.npcSpStat + ")" : "") + " acc=" + a.Name);
			s.Send(11, 0, new Writer().U8(0));
		}

		/// <summary>
		/// 11,1 u8 girl: chat. Reply 11,1 u8 0 + three u8 chat choices; u8 1 when they already
		/// talked today; u8 2 while she avoids the player (a turned-down letter).
		/// </summary>
		[Msg(11, 1)]
		static void TownChat(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte g = r.U8();
			if (a == null || !GirlOk(g)) return;
			a.SceneGirl = g;
			if (Avoids(a, g))
			{
				Log.Line("town: chat girl " + g + " refused (cooldown) acc=" + a.Name);
				s.Send(11, 1, new Writer().U8(2));
				return;
			}
			if (a.ChatDay[g - 1] == a.Today)
			{
				Log.Line("town: chat girl " + g + " already today acc=" + a.Name);
				s.Send(11, 1, new Writer().U8(1));
				return;
			}
			StartChat(s, a, g);
			Writer w = new Writer().U8(0);
			foreach (byte o in ChatOpts) w.U8(o);
			s.Send(11, 1, w);
		}

		/// <summary>A chat begins (11,1, or meeting her at a study or work place): counted (3,0 type 109).</summary>
		static void StartChat(Session s, Account a, byte g)
		{
			a.ChatDay[g - 1] = a.Today;
			a.Scene = new TownScene { Girl = g, Round = 1 };
			Log.Line("town: chat girl " + g + " acc=" + a.Name);
			AddAchCount(s, a, 109, a.AchValue.chatCount, g);
		}

		/// <summary>
		/// 11,2 u8 girl: ask her on a date (one date point), counted (3,0 type 108). Reply 11,2 u8
		/// 0, u16 date story, three (u16 choice, i32 coin cost); u8 3 when she refuses (no date
		/// point left, or she avoids the player).
		/// </summary>
		[Msg(11, 2)]
		static void TownDate(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte g = r.U8();
			if (a == null || !GirlOk(g)) return;
			a.SceneGirl = g;
			if (a.Role.Date == 0 || Avoids(a, g))
			{
				Log.Line("town: date girl " + g + " refused (" + (a.Role.Date == 0 ? "no date points" : "cooldown") + ") acc=" + a.Name);
				s.Send(11, 2, new Writer().U8(3));
				return;
			}
			a.Role.Date--;
			SendStatU16(s, 8, a.Role.Date);
			AddAchCount(s, a, 108, a.AchValue.dateCount, g);
			a.Scene = new TownScene { IsDate = true, Girl = g, Round = 1 };
			Log.Line("town: date girl " + g + " date points " + a.Role.Date + " acc=" + a.Name);
			Writer w = new Writer().U8(0).U16(GirlAvg(AvgDate, g));
			for (int i = 0; i < DateOpts.Length; i++) w.U16(DateOpts[i]).I32(DateCosts[i]);
			s.Send(11, 2, w);
		}

		/// <summary>
		/// 11,3 u8 choice (1-3) in a chat or a date. A date's first choice gets 11,3 (u16 story,
		/// three u16 choice + i32 cost), its second 11,4 (u16 result text, u16 background, u16
		/// story [, u16 home story when both choices pleased her]). A chat's first choice gets 11,5
		/// (u16, three u16 choices), its second 11,6 (u16, u16 story). Preference moves by how the
		/// choices pleased her; a date choice costs its coins.
		/// </summary>
		[Msg(11, 3)]
		static void TownPick(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte sel = r.U8();
			if (a == null) return;
			TownScene sc = a.Scene;
			if (sc == null || sel < 1 || sel > 3)
			{
				Log.Line("town: choice " + sel + " with no chat or date acc=" + a.Name);
				return;
			}
			byte g = sc.Girl;
			if (sc.IsDate)
			{
				int cost = (sc.Round == 1 ? DateCosts : DateNextCosts)[sel - 1];
				if (a.Role.Coin < cost)
				{
					sc.Unpaid = true;
				}
				else
				{
					if (cost > 0)
					{
						a.Role.Coin -= (uint)cost;
						SendStatU32(s, 5, a.Role.Coin);
					}
					if (sel == Favourite(g)) sc.Liked++;
				}
				Log.Line("town: date girl " + g + " round " + sc.Round + " choice " + sel + (a.Role.Coin < cost ? " unpaid" : "") + " acc=" + a.Name);
				if (sc.Round == 1)
				{
					sc.Round = 2;
					Writer w = new Writer().U16(GirlAvg(AvgDateNext, g));
					for (int i = 0; i < DateOpts.Length; i++) w.U16(DateOpts[i]).I32(DateNextCosts[i]);
					s.Send(11, 3, w);
					return;
				}
				a.Scene = null;
				// MeetStr results: 1 very happy, 2 smiles, 3 bored, 6 sighs (a choice not paid for).
				ushort result = sc.Unpaid ? (ushort)6 : sc.Liked == 2 ? (ushort)1 : sc.Liked == 1 ? (ushort)2 : (ushort)3;
				AddPreference(s, a, g, sc.Unpaid ? -10 : sc.Liked == 2 ? 100 : sc.Liked == 1 ? 40 : 10);
				Log.Line("town: date girl " + g + " result " + result + (result == 1 ? " home" : "") + " acc=" + a.Name);
				Writer end = new Writer().U16(result).U16(0).U16(GirlAvg(AvgDateEnd, g));
				if (result == 1) end.U16(GirlAvg(AvgHome, g));
				s.Send(11, 4, end);
				return;
			}
			if (sel == Favourite(g)) sc.Liked++;
			Log.Line("town: chat girl " + g + " round " + sc.Round + " choice " + sel + " acc=" + a.Name);
			if (sc.Round == 1)
			{
				sc.Round = 2;
				Writer w = new Writer().U16(GirlAvg(AvgChat, g));
				foreach (ushort o in ChatNextOpts) w.U16(o);
				s.Send(11, 5, w);
				return;
			}
			a.Scene = null;
			AddPreference(s, a, g, sc.Liked == 2 ? 30 : sc.Liked == 1 ? 15 : 5);
			s.Send(11, 6, new Writer().U16((ushort)sc.Liked).U16(GirlAvg(AvgChatEnd, g)));
		}

		/// <summary>
		/// 11,7 u8 girl, u8 bag page, u8 slot, u16 card: give her a card. The card leaves the bag
		/// (5,6); reply 11,7 u8 0, u16 thanks story, and when the card means most to her (its
		/// npcId), her three special gift card ids. u8 1 when that card is not in the bag; u8 2
		/// while she avoids the player.
		/// </summary>
		[Msg(11, 7)]
		static void TownGift(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte g = r.U8();
			byte page = r.U8();
			byte slot = r.U8();
			ushort card = r.U16();
			if (a == null || !GirlOk(g)) return;
			a.SceneGirl = g;
			if (Avoids(a, g))
			{
				Log.Line("town: gift to girl " + g + " refused (cooldown) acc=" + a.Name);
				s.Send(11, 7, new Writer().U8(2));
				return;
			}
			if (page < 1 || page > a.Bag.bagVolume || slot < 1 || slot > ClientSizes.BagSlots
				|| a.Bag.RoleBagAy[page - 1].CardDataAy[slot - 1].cardId != card || card == 0)
			{
				Log.Line("town: gift card " + card + " not in bag " + page + "/" + slot + " acc=" + a.Name);
				s.Send(11, 7, new Writer().U8(1));
				return;
			}
			a.Bag.RoleBagAy[page - 1].CardDataAy[slot - 1] = new TBagCardData(true);
			s.Send(5, 6, new Writer().U8(page).U8(slot).U16(card));
			ushort npc;
			TownData.CardNpc.TryGetValue(card, out npc);
			bool own = npc == GirlNpc(g);
			TRelation rel = a.Relation.relationAy[g - 1];
			if (own)
			{
				if (rel.SpGiftId1 == 0) rel.SpGiftId1 = card;
				else if (rel.SpGiftId2 == 0) rel.SpGiftId2 = card;
				else if (rel.SpGiftId3 == 0) rel.SpGiftId3 = card;
				a.Relation.relationAy[g - 1] = rel;
			}
			Log.Line("town: gift card " + card + " to girl " + g + (own ? " (special)" : "") + " acc=" + a.Name);
			AddPreference(s, a, g, own ? 50 : 20);
			Writer w = new Writer().U8(0).U16(GirlAvg(AvgGiftThanks, g));
			if (own)
			{
				rel = a.Relation.relationAy[g - 1];
				w.U16(rel.SpGiftId1).U16(rel.SpGiftId2).U16(rel.SpGiftId3);
			}
			s.Send(11, 7, w);
		}

		/// <summary>GFunction.GetCharacterNpcId: girls 1-5 are Npc 10001-10005, girl 6 is 10007.</summary>
		static ushort GirlNpc(byte g)
		{
			return g <= 5 ? (ushort)(10000 + g) : (ushort)10007;
		}

		/// <summary>11,8 u8 girl: her special date story ended (no reply): it is done for the day, its CG is hers, preference up.</summary>
		[Msg(11, 8)]
		static void TownSpDateEnd(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte g = r.U8();
			if (a == null || !GirlOk(g) || a.Relation.relationAy[g - 1].acceptLove != 1 || a.SpDateDay[g - 1] == a.Today)
			{
				Log.Line("town: special date end refused girl " + g + " acc=" + s.AccName);
				return;
			}
			a.SpDateDay[g - 1] = a.Today;
			Log.Line("town: special date done girl " + g + " acc=" + a.Name);
			UnlockCg(s, a, GirlAvg(AvgSpDate, g));
			AddPreference(s, a, g, 50);
		}

		/// <summary>11,9 u8 girl: break up. Her relation starts over at preference 1; reply 11,9 u8 girl.</summary>
		[Msg(11, 9)]
		static void TownBreakUp(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte g = r.U8();
			if (a == null || !GirlOk(g) || a.Relation.relationAy[g - 1].Preference == 0)
			{
				Log.Line("town: break up refused girl " + g + " acc=" + s.AccName);
				return;
			}
			TRelation rel = new TRelation(true);
			rel.Preference = 1;
			a.Relation.relationAy[g - 1] = rel;
			a.LetterCoolUntil[g - 1] = 0;
			Log.Line("town: broke up with girl " + g + " acc=" + a.Name);
			s.Send(11, 9, new Writer().U8(g));
		}

		/// <summary>
		/// 11,11 u8 girl: the player says yes to her letter. They go out: reply 11,11 u8 girl,
		/// u16 story (700 + girl), u8 0 (no item used); the story's CG is collected.
		/// </summary>
		[Msg(11, 11)]
		static void TownLetterYes(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte g = r.U8();
			if (a == null || !GirlOk(g) || a.Relation.relationAy[g - 1].fallInLoveStat != 1)
			{
				Log.Line("town: letter answer with no letter girl " + g + " acc=" + s.AccName);
				return;
			}
			TRelation rel = a.Relation.relationAy[g - 1];
			rel.fallInLoveStat = 0;
			rel.rejectLoveCDSec = 0;
			rel.acceptLove = 1;
			a.Relation.relationAy[g - 1] = rel;
			Log.Line("town: going out with girl " + g + " acc=" + a.Name);
			UnlockCg(s, a, GirlAvg(AvgAccepted, g));
			s.Send(11, 11, new Writer().U8(g).U16(GirlAvg(AvgAccepted, g)).U8(0));
		}

		/// <summary>
		/// 11,12 u8 girl: the player turns her letter down. Reply 11,12 u8 girl, u16 story
		/// (710 + girl), u16 cooldown seconds, u8 0; until it ends she avoids the player.
		/// </summary>
		[Msg(11, 12)]
		static void TownLetterNo(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte g = r.U8();
			if (a == null || !GirlOk(g) || a.Relation.relationAy[g - 1].fallInLoveStat != 1)
			{
				Log.Line("town: letter answer with no letter girl " + g + " acc=" + s.AccName);
				return;
			}
			TRelation rel = a.Relation.relationAy[g - 1];
			rel.fallInLoveStat = 0;
			rel.rejectLoveCDSec = LetterCool;
			a.Relation.relationAy[g - 1] = rel;
			a.LetterCoolUntil[g - 1] = World.Now() + LetterCool;
			Log.Line("town: turned down girl " + g + " cooldown " + LetterCool + " acc=" + a.Name);
			s.Send(11, 12, new Writer().U8(g).U16(GirlAvg(AvgTurnedDown, g)).U16(LetterCool).U8(0));
		}

		/// <summary>
		/// 11,13 (no payload): a story's scripted event (the KanaBlack step). The girl of the scene
		/// running (else girl 3, whose state the step checks) turns to her special state 1;
		/// reply 11,13 u8 girl, u8 state. Girl 6 in that state stays in the hospital.
		/// </summary>
		[Msg(11, 13)]
		static void TownScripted(Session s, Reader r)
		{
			Account a = TownAccount(s);
			if (a == null) return;
			byte g = GirlOk(a.SceneGirl) ? a.SceneGirl : (byte)3;
			TRelation rel = a.Relation.relationAy[g - 1];
			rel.npcSpStat = 1;
			a.Relation.relationAy[g - 1] = rel;
			Log.Line("town: scripted event girl " + g + " special 1 acc=" + a.Name);
			s.Send(11, 13, new Writer().U8(g).U8(1));
		}

		/// <summary>
		/// 11,14 u8 touch point (ETouchPoint; 0 = no touch in time): home mode after a good date.
		/// Reply 11,14 u8 point, u16 story, u8 result: 0 leave home mode, 1 she liked it (another
		/// touch may follow), 2 she is cross (mouth before going out, or breast).
		/// </summary>
		[Msg(11, 14)]
		static void TownHomeTouch(Session s, Reader r)
		{
			Account a = TownAccount(s);
			byte point = r.U8();
			if (a == null) return;
			byte g = a.SceneGirl;
			byte result = 0;
			if (GirlOk(g) && point >= 1 && point <= 4)
			{
				bool dating = a.Relation.relationAy[g - 1].acceptLove == 1;
				result = point == 4 || (point == 3 && !dating) ? (byte)2 : (byte)1;
				AddPreference(s, a, g, result == 1 ? 10 : -10);
			}
			Log.Line("town: home touch " + point + " girl " + g + " result " + result + " acc=" + a.Name);
			s.Send(11, 14, new Writer().U8(point).U16(result == 0 ? AvgNone : GirlAvg(AvgHomeTouch, g)).U8(result));
		}

		/// <summary>11,20 (no payload): the info broker. Reply 11,20 u8 1 on the first visit of the day (his story), else 0 (his menu).</summary>
		[Msg(11, 20)]
		static void TownBroker(Session s, Reader r)
		{
			Account a = TownAccount(s);
			if (a == null) return;
			byte first = a.BrokerDay != a.Today ? (byte)1 : (byte)0;
			a.BrokerDay = a.Today;
			Log.Line("town: broker visit" + (first == 1 ? " (first today)" : "") + " acc=" + a.Name);
			s.Send(11, 20, new Writer().U8(first));
		}

		/// <summary>11,21 (no payload): the free tip, once a day. Reply 11,21 u8 1, u32 first, u32 last text id; u8 0 when taken today.</summary>
		[Msg(11, 21)]
		static void TownFreeTip(Session s, Reader r)
		{
			Account a = TownAccount(s);
			if (a == null) return;
			if (a.FreeTipDay == a.Today)
			{
				Log.Line("town: free tip refused (taken today) acc=" + a.Name);
				s.Send(11, 21, new Writer().U8(0));
				return;
			}
			a.FreeTipDay = a.Today;
			Log.Line("town: free tip acc=" + a.Name);
			s.Send(11, 21, new Writer().U8(1).U32(TipFree).U32(TipFreeLast));
		}

		/// <summary>
		/// 11,22 (no payload): a paid tip (TipPrice coins): what the first girl met and not yet
		/// going out with the player likes (else the general tip). Reply 11,22 u8 1, u32 first,
		/// u32 last text id; u8 0 without the coins.
		/// </summary>
		[Msg(11, 22)]
		static void TownPaidTip(Session s, Reader r)
		{
			Account a = TownAccount(s);
			if (a == null) return;
			if (a.Role.Coin < TipPrice)
			{
				Log.Line("town: paid tip refused (coins " + a.Role.Coin + ") acc=" + a.Name);
				s.Send(11, 22, new Writer().U8(0));
				return;
			}
			a.Role.Coin -= TipPrice;
			SendStatU32(s, 5, a.Role.Coin);
			uint first = TipFree, last = TipFreeLast;
			for (byte g = 1; g <= 6; g++)
			{
				TRelation rel = a.Relation.relationAy[g - 1];
				if (rel.Preference > 0 && rel.acceptLove == 0)
				{
					first = last = TipGirl + g;
					break;
				}
			}
			Log.Line("town: paid tip " + first + " acc=" + a.Name);
			s.Send(11, 22, new Writer().U8(1).U32(first).U32(last));
		}

		/// <summary>9,2 u16 study id: see TownJob.</summary>
		[Msg(9, 2)]
		static void TownStudy(Session s, Reader r)
		{
			TownJob(s, true, r.U16());
		}

		/// <summary>9,1 u16 work id: see TownJob.</summary>
		[Msg(9, 1)]
		static void TownWork(Session s, Reader r)
		{
			TownJob(s, false, r.U16());
		}

		/// <summary>
		/// A study or work: needs its action points and stats (Study/Work rows). Pushes 3,0 for
		/// action points (1), the stats it raises (9-15), coins (5, work), exp and the place's
		/// count (101 work, 102 study), its cards (5,8),
		/// then 9,2 / 9,1 u16 id, u8 bonus (1, no bonus). The first time there, the girl of the place meets the
		/// player: 3,0 type 55 and 11,16 u8 girl, u16 chat story, three u8 chat choices. Refused,
		/// it pushes the unchanged action points (3,0 type 1), which ends the client's wait.
		/// </summary>
		static void TownJob(Session s, bool study, ushort id)
		{
			Account a = TownAccount(s);
			if (a == null) return;
			string what = study ? "study" : "work";
			TownData.Job j;
			string why = null;
			if (!(study ? TownData.Study : TownData.Work).TryGetValue(id, out j)) why = "no row";
			else if (a.Role.CurAct < j.NeedAct) why = "action points " + a.Role.CurAct;
			else
			{
				for (int i = 0; i < 6; i++)
				{
					if (j.NeedStat[i] > 0 && Stat(a, i) < j.NeedStat[i]) why = "stat " + (i + 1);
				}
			}
			if (why != null)
			{
				Log.Line("town: " + what + " " + id + " refused (" + why + ") acc=" + a.Name);
				SendStatU16(s, 1, a.Role.CurAct);
				return;
			}
			a.Role.CurAct = (ushort)(a.Role.CurAct - j.NeedAct);
			SendStatU16(s, 1, a.Role.CurAct);
			for (int i = 0; i < 7; i++)
			{
				if (j.RewardStat[i] == 0) continue;
				ushort v = (ushort)Math.Max(0, Stat(a, i) + j.RewardStat[i]);
				SetStat(a, i, v);
				SendStatU16(s, (ushort)(9 + i), v);
			}
			if (j.Money > 0)
			{
				a.Role.Coin += j.Money;
				SendStatU32(s, 5, a.Role.Coin);
			}
			AddExp(s, a, j.Exp);
			if (study) AddAchCount(s, a, 102, a.AchValue.studyCount, j.Group);
			else AddAchCount(s, a, 101, a.AchValue.workCount, j.Group);
			foreach (uint c in j.Cards)
			{
				if (c != 0) GiveReward(s, a, RewardNormalCard, c, 1);
			}
			Log.Line("town: " + what + " " + id + " done, action points " + a.Role.CurAct + " acc=" + a.Name);
			s.Send(9, (byte)(study ? 2 : 1), new Writer().U16(id).U8(1));

			byte g = PlaceGirl(study, j.Group);
			if (GirlOk(g) && a.Relation.relationAy[g - 1].Preference == 0)
			{
				Log.Line("town: girl " + g + " meets the player at " + what + " " + id + " acc=" + a.Name);
				a.SceneGirl = g;
				AddPreference(s, a, g, 1);
				StartChat(s, a, g);
				Writer w = new Writer().U8(g).U16(GirlAvg(AvgChat, g));
				foreach (byte o in ChatOpts) w.U8(o);
				s.Send(11, 16, w);
			}
		}

		/// <summary>Stats in the order of 3,0 types 9-15 and the Study/Work stat arrays.</summary>
		static int Stat(Account a, int i)
		{
			TRoleData d = a.Role;
			switch (i)
			{
				case 0: return d.Liter;
				case 1: return d.Tech;
				case 2: return d.Art;
				case 3: return d.Physic;
				case 4: return d.Other;
				case 5: return d.Looks;
				default: return d.Ethics;
			}
		}

		static void SetStat(Account a, int i, ushort v)
		{
			switch (i)
			{
				case 0: a.Role.Liter = v; break;
				case 1: a.Role.Tech = v; break;
				case 2: a.Role.Art = v; break;
				case 3: a.Role.Physic = v; break;
				case 4: a.Role.Other = v; break;
				case 5: a.Role.Looks = v; break;
				default: a.Role.Ethics = v; break;
			}
		}
	}
}
