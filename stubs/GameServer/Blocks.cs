// Part of the game server stand-in: the role data blocks of 2,3 (NetMsg_002_003 cases 1-14) and the
// card layout every card-carrying reply uses (TBagCardData.GetData), written exactly as the client
// reads them.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>
		/// One card as TBagCardData.GetData reads it: u16 id, u32 serial, then by the card's kind
		/// (kind 3: mark2id, mark3id; kind 5: usenum, ranklv; others: mark2id, ranklv), u32 exp,
		/// u8 rank, u8 minusCost. 16 bytes whatever the kind.
		/// </summary>
		public static void WriteCard(Writer w, TBagCardData c)
		{
			w.U16(c.cardId).U32(c.cardSNum);
			switch (GameData.KindOf(c.cardId))
			{
				case 3:
					w.U16(c.mark2id).U16(c.mark3id);
					break;
				case 5:
					w.U16(c.usenum).U16(c.ranklv);
					break;
				default:
					w.U16(c.mark2id).U16(c.ranklv);
					break;
			}
			w.U32(c.exp).U8(c.rank).U8(c.minusCost);
		}

		/// <summary>2,3 blocks 1-14, as a login or a new role sends them before 4,0.</summary>
		public static void SendRoleData(Session s)
		{
			Account a = s.Account;
			s.Send(2, 3, RoleBlock(a));
			s.Send(2, 3, EquipBlock(a));
			s.Send(2, 3, BagBlock(a));
			s.Send(2, 3, MissionBlock(a));
			SendDailyBlock(s);
			s.Send(2, 3, new Writer().U8(6).Struct(a.Club));
			s.Send(2, 3, new Writer().U8(7).Struct(a.Relation));
			s.Send(2, 3, new Writer().U8(8).Bytes(a.CgCollect));
			foreach (KeyValuePair<byte, TExploSav> e in a.Explo)
			{
				Writer w = ExploBlock(e.Key, e.Value);
				if (w != null)
				{
					s.Send(2, 3, w);
				}
			}
			s.Send(2, 3, new Writer().U8(10).Bytes(a.CollectReward).Bytes(a.CardCollect));
			s.Send(2, 3, new Writer().U8(11).Bytes(a.AchMark).Struct(a.AchValue));
			s.Send(2, 3, new Writer().U8(12).Bytes(a.DailyExchange).Bytes(a.EverExchange));
			Writer wc = new Writer().U8(13);
			foreach (ushort v in a.WordCollect) wc.U16(v);
			s.Send(2, 3, wc);
			s.Send(2, 3, GuildQuestBlock(a));
		}

		/// <summary>Block 1: TRoleData, then the counters and flags NetMsg_002_003 case 1 reads after it.</summary>
		public static Writer RoleBlock(Account a)
		{
			Writer w = new Writer().U8(1);
			w.Struct(a.Role);
			w.U8(a.UnreadHello).U8(a.UnreadFriendInvite).U8(a.UnreadMail).U8(a.UnreadPackage);
			w.U16(Power(a)).U32(a.TotalGemPurchase).U8(a.IsFirstPurchase).Str(a.InviteCode);
			w.U8(a.IsActTime).U8(a.BitFlag).U32(a.ResetMark2);
			foreach (uint v in a.Fragment) w.U32(v);
			foreach (ushort v in a.ContinueFightCard) w.U16(v);
			w.U32(a.GuildId);
			foreach (uint v in a.SelfGuildRes) w.U32(v);
			w.U8(a.AlertFlag).U8(a.GuildRank).U8(a.EvolutionFail).U8(a.PkRankNickId);
			return w;
		}

		/// <summary>Block 2: TEqCardData.GetData (19 cards, 5 order bytes), then TEqSupportData.GetData (25 cards, 25 types).</summary>
		public static Writer EquipBlock(Account a)
		{
			Writer w = new Writer().U8(2);
			foreach (TBagCardData c in a.Equip.CardDataAy) WriteCard(w, c);
			w.Bytes(a.Equip.CardOrderAy);
			foreach (TBagCardData c in a.Support.supportCardAy) WriteCard(w, c);
			w.Bytes(a.Support.supportTypeAy);
			return w;
		}

		/// <summary>Block 3: u8 pages, then per page u8 count and count x (u8 slot 1..50, card).</summary>
		public static Writer BagBlock(Account a)
		{
			Writer w = new Writer().U8(3).U8(a.Bag.bagVolume);
			for (int p = 0; p < a.Bag.bagVolume; p++)
			{
				TBagCardData[] cards = a.Bag.RoleBagAy[p].CardDataAy;
				int n = 0;
				foreach (TBagCardData c in cards) if (c.cardId != 0) n++;
				w.U8(n);
				for (int i = 0; i < cards.Length; i++)
				{
					if (cards[i].cardId != 0)
					{
						w.U8(i + 1);
						WriteCard(w, cards[i]);
					}
				}
			}
			return w;
		}

		/// <summary>Block 4: u8 n x (u8 slot, u16 id, 3 x i32 value, i32 seconds left), then the mark bytes.</summary>
		public static Writer MissionBlock(Account a)
		{
			Writer w = new Writer().U8(4);
			int n = 0;
			for (int i = 1; i < a.Missions.Length; i++) if (a.Missions[i].missionId != 0) n++;
			w.U8(n);
			for (int i = 1; i < a.Missions.Length; i++)
			{
				if (a.Missions[i].missionId != 0)
				{
					w.U8(i);
					WriteMission(w, a.Missions[i]);
				}
			}
			w.Bytes(a.MissionMark);
			return w;
		}

		/// <summary>u16 id, 3 x i32 value, i32 seconds left (limitLastTime is kept as a Unix time, 0 none).</summary>
		public static void WriteMission(Writer w, TRoleMission m)
		{
			w.U16(m.missionId);
			for (int j = 0; j < 3; j++) w.I32(m.missionValue[j]);
			long left = m.limitLastTime == 0 ? 0 : Math.Max(0, m.limitLastTime - World.Now());
			w.I32((int)left);
		}

		/// <summary>Block 9 for one explore type: u16 Done, u16 CurExpo, then ReID+ReExplo or ActSN by type.</summary>
		public static Writer ExploBlock(byte type, TExploSav e)
		{
			Writer w = new Writer().U8(9).U8(type).U16(e.Done).U16(e.CurExpo);
			if (type == 1 || (type >= 21 && type <= 26))
			{
				w.U16(e.ReID).U16(e.ReExplo);
			}
			else if (type == 3 || (type >= 6 && type <= 8) || (type >= 27 && type <= 30) || (type >= 47 && type <= 49) || (type >= 62 && type <= 64))
			{
				w.U32(e.ActSN);
			}
			else if (type != 2)
			{
				return null;
			}
			return w;
		}

		/// <summary>Block 14: per quest u16 love points, u8 finished, u16 seconds left.</summary>
		public static Writer GuildQuestBlock(Account a)
		{
			Writer w = new Writer().U8(14);
			long now = World.Now();
			foreach (TGuildQuestData q in a.GuildQuests)
			{
				long left = q.qstTime == 0 ? 0 : Math.Max(0, q.qstTime - now);
				w.U16(q.lovePoint).U8(q.finishFlag ? 1 : 0).U16((ushort)Math.Min(left, ushort.MaxValue));
			}
			return w;
		}
	}
}
