// Part of the game server stand-in: granting a reward (ERewardKind, pra1, pra2 as the game's reward
// rows carry them) to an account, and pushing the stat updates (3,0) and new cards (5,8) the client
// reads it from. Every kind the client's reward display shows (GFunction.SetReward) is kept.
using System;

namespace GameServer
{
	public static partial class Handlers
	{
		// ERewardKind (src/GameDef.cs)
		public const byte RewardMoney = 1;
		public const byte RewardExp = 2;
		public const byte RewardRankCard = 3;
		public const byte RewardNormalCard = 4;
		public const byte RewardRelation = 5;
		public const byte RewardCash = 6;
		public const byte RewardGachaTicket = 7;
		public const byte RewardNoBoomTicket = 12;
		public const byte RewardDateGachaTicket = 13;
		public const byte RewardEventGachaTicket = 14;
		public const byte RewardChashapon = 16;
		public const byte RewardReMark2Ticket = 17;
		public const byte RewardFragment = 19;
		public const byte RewardRebornPotion = 20;
		public const byte RewardGuildRes = 21;
		public const byte RewardWordCollect = 22;

		/// <summary>3,0 with a u32 value (types 3 Exp, 5 Coin, 7 Gem ...).</summary>
		public static void SendStatU32(Session s, ushort type, uint value)
		{
			if (s != null) s.Send(3, 0, new Writer().U16(type).U32(value));
		}

		/// <summary>3,0 with a u16 value (types 1 CurAct, 2 MaxAct, 4 LV, 8 Date, 9-15 stats ...).</summary>
		public static void SendStatU16(Session s, ushort type, ushort value)
		{
			if (s != null) s.Send(3, 0, new Writer().U16(type).U16(value));
		}

		/// <summary>5,8: u8 type (1 = the client opens the reward popup), u8 page, u8 slot, card.</summary>
		public static void SendNewCard(Session s, byte type, Account a, byte page, byte slot)
		{
			if (s == null) return;
			Writer w = new Writer().U8(type).U8(page).U8(slot);
			WriteCard(w, a.Bag.RoleBagAy[page - 1].CardDataAy[slot - 1]);
			s.Send(5, 8, w);
		}

		/// <summary>
		/// Adds role exp. Exp counts within the level (GFunction.GetExpBar: exp / NeedExp of the
		/// level); reaching the LvUp row's NeedExp moves to the next level that has a row, whose MaxAct
		/// and MaxDate rise over the last row's are added. Pushes 3,0 types 4 LV, 2 MaxAct, 74 MaxDate on a level up, then 3 Exp.
		/// </summary>
		public static void AddExp(Session s, Account a, uint exp)
		{
			a.Role.Exp += exp;
			bool up = false;
			LvRow row;
			while (GameData.Levels.TryGetValue(a.Role.LV, out row) && row.NeedExp > 0 && a.Role.Exp >= row.NeedExp
				&& GameData.Levels.ContainsKey((ushort)(a.Role.LV + 1)))
			{
				a.Role.Exp -= row.NeedExp;
				a.Role.LV++;
				LvRow next = GameData.Levels[a.Role.LV];
				// The rows' difference is added, so a cap raised with gems is kept.
				a.Role.MaxAct = (ushort)(a.Role.MaxAct + next.MaxAct - row.MaxAct);
				a.Role.MaxDate = (ushort)(a.Role.MaxDate + next.MaxDate - row.MaxDate);
				up = true;
			}
			if (up)
			{
				SendStatU16(s, 4, a.Role.LV);
				SendStatU16(s, 2, a.Role.MaxAct);
				SendStatU16(s, 74, a.Role.MaxDate);
			}
			SendStatU32(s, 3, a.Role.Exp);
		}

		/// <summary>
		/// Adds one reward to the account and tells its client. pra1 and pra2 are read as
		/// GFunction.SetReward shows them: the count in pra1 for coins, exp, gems, shields, new-ability
		/// tickets and gacha tickets (7 machine 1, 13 machine 3); the girl and the preference for a
		/// relation; the machine's SN and the count for an event ticket (14); the machine's key and
		/// the draws for a prize bag (16, cards by the machine's odds); the slot and the count for the
		/// counted items (Items.cs GiveItemReward) and guild resources.
		/// </summary>
		public static void GiveReward(Session s, Account a, byte kind, uint pra1, uint pra2)
		{
			switch (kind)
			{
				case RewardRelation:
					if (pra1 < 1 || pra1 > a.Relation.relationAy.Length) goto default;
					AddPreference(s, a, (byte)pra1, (int)pra2);
					break;
				case RewardGachaTicket:
				case RewardDateGachaTicket:
				case RewardEventGachaTicket:
				{
					ShopData.Load();
					MachineRow m = kind == RewardEventGachaTicket ? ShopData.Machines.Find(x => x.SN == pra1)
						: ShopData.Machine(kind == RewardGachaTicket ? NormalTicketMachine : DateTicketMachine);
					if (m == null) goto default;
					a.Coupon[m.No] += kind == RewardEventGachaTicket ? pra2 : pra1;
					SendTickets(s, m.No);
					break;
				}
				case RewardChashapon:
				{
					ShopData.Load();
					MachineRow m = ShopData.Machines.Find(x => x.Key == pra1);
					if (m == null || m.Cards.Count == 0) goto default;
					for (uint i = 0; i < Math.Max(1u, pra2); i++) GiveReward(s, a, RewardNormalCard, Roll(a.World.Rng, m), 1);
					break;
				}
				case RewardNoBoomTicket:
					a.Role.Shield += pra1;
					SendStatU32(s, 69, a.Role.Shield);
					break;
				case RewardReMark2Ticket:
					a.ResetMark2 += pra1;
					SendStatU32(s, 67, a.ResetMark2);
					break;
				case RewardGuildRes:
					if (pra1 < 1 || pra1 > a.SelfGuildRes.Length) goto default;
					a.SelfGuildRes[pra1 - 1] += pra2;
					SendSelfGuildRes(s, a);
					break;
				case RewardMoney:
					a.Role.Coin += pra1;
					SendStatU32(s, 5, a.Role.Coin);
					break;
				case RewardExp:
					AddExp(s, a, pra1);
					break;
				case RewardCash:
					a.Role.Gem += pra1;
					SendStatU32(s, 7, a.Role.Gem);
					break;
				case RewardNormalCard:
				case RewardRankCard:
				{
					uint count = kind == RewardRankCard ? 1u : Math.Max(1u, pra2);
					for (uint i = 0; i < count; i++)
					{
						byte page, slot;
						if (!a.AddCard((ushort)pra1, out page, out slot))
						{
							Log.Line("reward: bag full acc=" + a.Name + " card=" + pra1);
							break;
						}
						if (kind == RewardRankCard)
						{
							a.Bag.RoleBagAy[page - 1].CardDataAy[slot - 1].rank = (byte)pra2;
						}
						SendNewCard(s, 0, a, page, slot);
					}
					break;
				}
				default:
					if (GiveItemReward(s, a, kind, pra1, pra2)) break;
					Log.Line("reward: kind " + kind + " not kept acc=" + a.Name + " pra=" + pra1 + "," + pra2);
					break;
			}
		}
	}
}
