// Part of the game server stand-in: the boss raid of the boss event (protocol notes 3.8,
// UI023_BossChallenge): the bosses' list (16,10), a fight against one's own boss or another's
// (16,11 -> 7,1 + the damage), confirming a boss that got away for good (16,12) and asking the other
// players for help (16,13). A raid boss is a boss event's king that a player did not beat
// (Activity.cs): it keeps the hit points it had left for RaidSeconds; its owner sees it, the other
// players once its owner asked for help. The damage a player does to raid bosses is the boss
// event's leaderboard score.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>A king that got away from its owner's event stage.</summary>
	public sealed class RaidBoss
	{
		public uint Owner;
		public ushort Card;
		public ushort Sn;
		public ushort Lv;
		public uint MaxHp;
		public uint Hp;
		/// <summary>Unix time it leaves.</summary>
		public long Ends;
		public bool Asked;

		public ushort SecondsLeft { get { return (ushort)Math.Max(0, Math.Min(ushort.MaxValue, Ends - World.Now())); } }
	}

	public sealed partial class Account
	{
		/// <summary>Damage done to raid bosses (the boss event's score).</summary>
		public uint BossScore;
	}

	public sealed partial class World
	{
		public readonly List<RaidBoss> Bosses = new List<RaidBoss>();
		public ushort NextBossSn = 1;
	}

	public static partial class Handlers
	{
		/// <summary>How long a raid boss stays.</summary>
		const int RaidSeconds = 3600;
		/// <summary>Action points a fight costs: against one's own boss, against another's (UI023_BossChallenge checks the same).</summary>
		const ushort OwnBossAct = 10, OtherBossAct = 5;
		/// <summary>Coins for the blow that beats a raid boss, per boss level.</summary>
		const uint BossCoinsPerLv = 50;

		/// <summary>The king of an event stage gets away with the hit points it has left: the player's raid boss (replacing one it had).</summary>
		static void KingGetsAway(Account a, Fighter king)
		{
			World w = a.World;
			w.Bosses.RemoveAll(x => x.Owner == a.PlId);
			RaidBoss b = new RaidBoss();
			b.Owner = a.PlId;
			b.Card = king.Card.cardId;
			b.Sn = w.NextBossSn++;
			b.Lv = king.Card.ranklv;
			b.MaxHp = king.MaxHp;
			b.Hp = king.Hp;
			b.Ends = World.Now() + RaidSeconds;
			w.Bosses.Add(b);
			Log.Line("raid boss appears acc=" + a.Name + " card=" + b.Card + " sn=" + b.Sn + " hp=" + b.Hp + "/" + b.MaxHp);
		}

		static RaidBoss OwnBoss(Account a)
		{
			return a.World.Bosses.Find(x => x.Owner == a.PlId);
		}

		/// <summary>
		/// 16,10: the raid list. Reply 16,10 u32 score, u8 help asked, u8 n, n x TBossData (u32 owner,
		/// u16 card, u16 sn, u16 lv, u32 max hp, u32 hp, u16 seconds left): the player's own boss
		/// first (also one that got away, until confirmed), then the other players' that asked for
		/// help and are still there.
		/// </summary>
		[Msg(16, 10)]
		static void BossList(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			RaidBoss own = OwnBoss(a);
			List<RaidBoss> list = new List<RaidBoss>();
			if (own != null) list.Add(own);
			foreach (RaidBoss b in a.World.Bosses)
			{
				if (b != own && b.Asked && b.SecondsLeft > 0) list.Add(b);
			}
			Writer w = new Writer().U32(a.BossScore).U8(own != null && own.Asked ? 1 : 0).U8(list.Count);
			foreach (RaidBoss b in list) w.U32(b.Owner).U16(b.Card).U16(b.Sn).U16(b.Lv).U32(b.MaxHp).U32(b.Hp).U16(b.SecondsLeft);
			Log.Line("raid list n=" + list.Count + (own != null ? " own=" + own.Sn + " left=" + own.SecondsLeft : "") + " score=" + a.BossScore + " acc=" + a.Name);
			s.Send(16, 10, w);
		}

		/// <summary>
		/// 16,11 u8 slot, u32 owner, u16 card, u16 sn: fight a raid boss. The fight (7,1, kind PIRATE)
		/// is followed by 16,11 u8 100, u32 the boss's hit points left, u32 the player's score; the
		/// blow that beats it brings coins. Refused with 16,11 u8 0 (beaten already) or 1 (gone, or
		/// no action points).
		/// </summary>
		[Msg(16, 11)]
		static void BossFight(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			r.U8();
			uint owner = r.U32();
			r.U16();
			ushort sn = r.U16();
			RaidBoss boss = a.World.Bosses.Find(x => x.Owner == owner && x.Sn == sn);
			ushort act = owner == a.PlId ? OwnBossAct : OtherBossAct;
			byte ret = boss == null || boss.Hp == 0 ? (byte)0 : boss.SecondsLeft == 0 || a.Role.CurAct < act ? (byte)1 : (byte)100;
			if (ret != 100)
			{
				Log.Line("raid fight refused owner=" + owner + " sn=" + sn + " ret=" + ret + " acc=" + a.Name);
				s.Send(16, 11, new Writer().U8(ret));
				return;
			}
			a.Role.CurAct -= act;
			SendStatU16(s, 1, a.Role.CurAct);
			TBagCardData card = FoeCard(boss.Card, boss.Lv, 2);
			Battle b = new Battle((byte)EBattleKind.PIRATE, boss.Card);
			foreach (TBagCardData c in Team(a)) b.AddOwn(c);
			Fighter k = b.AddEnemy(card);
			k.MaxHp = boss.MaxHp;
			k.Hp = boss.Hp;
			b.Reward(RewardMoney, BossCoinsPerLv * boss.Lv, 0);
			b.Fight(a, null);
			uint damage = boss.Hp - k.Hp;
			boss.Hp = k.Hp;
			a.BossScore += damage;
			Log.Line("raid fight owner=" + owner + " sn=" + sn + " damage=" + damage + " hp=" + boss.Hp + " score=" + a.BossScore + " acc=" + a.Name + " " + b.Summary());
			s.Send(7, 1, b.Report());
			if (boss.Hp == 0)
			{
				a.World.Bosses.Remove(boss);
				foreach (TRewardData rw in b.Rewards) GiveReward(s, a, rw.rewardKind, rw.rewardPraAy[0], rw.rewardPraAy[1]);
				Log.Line("raid boss beaten sn=" + sn + " acc=" + a.Name);
			}
			s.Send(16, 11, new Writer().U8(100).U32(boss.Hp).U32(a.BossScore));
		}

		/// <summary>16,12: the player saw that its boss got away for good; it leaves the list. No reply (the client asks 16,10).</summary>
		[Msg(16, 12)]
		static void BossConfirm(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			RaidBoss own = OwnBoss(a);
			if (own == null || own.SecondsLeft > 0)
			{
				Log.Line("raid confirm refused acc=" + a.Name + " (" + (own == null ? "no boss" : "boss still there") + ")");
				return;
			}
			a.World.Bosses.Remove(own);
			Log.Line("raid boss gone sn=" + own.Sn + " acc=" + a.Name);
		}

		/// <summary>16,13: ask the other players for help with one's boss; they see it in their list. No reply.</summary>
		[Msg(16, 13)]
		static void BossAskHelp(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			RaidBoss own = OwnBoss(a);
			if (own == null || own.SecondsLeft == 0)
			{
				Log.Line("raid help refused acc=" + a.Name);
				return;
			}
			own.Asked = true;
			Log.Line("raid help asked sn=" + own.Sn + " acc=" + a.Name);
		}

		/// <summary>The boss command: `boss ACCOUNT leave` makes the account's raid boss get away now (its time is up).</summary>
		public static void BossCommand(string[] p, Account a)
		{
			RaidBoss own = OwnBoss(a);
			if (own == null || p.Length < 3 || p[2] != "leave")
			{
				Log.Line("cmd error: boss " + a.Name);
				return;
			}
			own.Ends = World.Now();
			Log.Line("raid boss leaves sn=" + own.Sn + " acc=" + a.Name);
		}
	}
}
