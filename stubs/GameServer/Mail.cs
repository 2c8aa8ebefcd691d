// Part of the game server stand-in: the mailbox (protocol notes 3.6): notices from the game (12,1 list,
// 12,2 read, 12,3 take the attachment, 12,4 delete) and mail between players (12,11 list, 12,12 read,
// 12,13 delete, 12,14 write to a friend or to the guild); the pushes 12,0 (counts) and 12,15
// (a mail could not be delivered: the mailbox is full). AddNotice puts a notice in a mailbox for
// any job that rewards through it; the stdin command "notice" does it for tests.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	/// <summary>A notice from the game, with its attachment (rewards as the game's reward rows carry them).</summary>
	public sealed class Notice
	{
		public byte Idx;
		public uint Sn;
		public DateTime Time;
		public bool Read;
		public ushort TitleId, Pra1, Pra2;
		public readonly List<TRewardData> Rewards = new List<TRewardData>();
	}

	/// <summary>A mail from another player.</summary>
	public sealed class PlayerMail
	{
		public byte Idx;
		public uint Sn;
		public uint From;
		public DateTime Time;
		public bool Read;
		public string Title, Body;
	}

	public sealed partial class Account
	{
		public readonly List<Notice> Notices = new List<Notice>();
		public readonly List<PlayerMail> Mails = new List<PlayerMail>();

		/// <summary>
		/// Keeps the role's counts (Pack notices, Mail mails, 2,3 block 1) and the unread counts in
		/// step with the boxes.
		/// </summary>
		public void SyncMailCounts()
		{
			Role.Pack = (byte)Notices.Count;
			Role.Mail = (byte)Mails.Count;
			int n = 0;
			foreach (Notice x in Notices) if (!x.Read) n++;
			UnreadPackage = (byte)n;
			n = 0;
			foreach (PlayerMail x in Mails) if (!x.Read) n++;
			UnreadMail = (byte)n;
		}

		/// <summary>The smallest box index 1..MailBoxMax that no entry holds; 0 when full.</summary>
		public static byte FreeIdx<T>(List<T> box, Func<T, byte> idxOf)
		{
			for (int i = 1; i <= Handlers.MailBoxMax; i++)
			{
				if (!box.Exists(x => idxOf(x) == i)) return (byte)i;
			}
			return 0;
		}
	}

	public sealed partial class World
	{
		uint mNextMailSn = 1;

		/// <summary>Serial numbers of notices and mails, unique within one server.</summary>
		public uint NextMailSn()
		{
			return mNextMailSn++;
		}
	}

	public static partial class Handlers
	{
		/// <summary>Notices and mails a mailbox holds (UI019_MailBox shows "/60").</summary>
		public const int MailBoxMax = 60;
		/// <summary>Longest title and body (UI019_MailBox.Max_TitleText_Num / Max_InfoText_Num).</summary>
		public const int MailTitleMax = 15;
		public const int MailBodyMax = 250;
		/// <summary>Rewards one notice shows (UI019_MailBox has five reward slots).</summary>
		const int NoticeRewardMax = 5;

		/// <summary>12,0: u8 notices, u8 mails, u8 unread notices, u8 unread mails.</summary>
		public static void SendMailCounts(Session s, Account a)
		{
			a.SyncMailCounts();
			if (s != null) s.Send(12, 0, new Writer().U8(a.Role.Pack).U8(a.Role.Mail).U8(a.UnreadPackage).U8(a.UnreadMail));
		}

		/// <summary>
		/// Puts a notice in the account's mailbox and tells its client (12,0). False, logged, when
		/// the notice box is full.
		/// </summary>
		public static bool AddNotice(Account a, ushort titleId, ushort pra1, ushort pra2, IList<TRewardData> rewards)
		{
			byte idx = Account.FreeIdx(a.Notices, x => x.Idx);
			if (idx == 0 || rewards.Count > NoticeRewardMax)
			{
				Log.Line("notice refused (" + (idx == 0 ? "box full" : "too many rewards") + ") acc=" + a.Name);
				return false;
			}
			Notice n = new Notice();
			n.Idx = idx;
			n.Sn = a.World.NextMailSn();
			n.Time = DateTime.Now;
			n.TitleId = titleId;
			n.Pra1 = pra1;
			n.Pra2 = pra2;
			n.Rewards.AddRange(rewards);
			a.Notices.Add(n);
			Log.Line("notice new acc=" + a.Name + " idx=" + idx + " sn=" + n.Sn + " title=" + titleId + " rewards=" + rewards.Count);
			SendMailCounts(a.World.SessionOf(a), a);
			return true;
		}

		/// <summary>
		/// stdin: notice ACCOUNT TITLE PRA1 PRA2 [KIND P1 P2]... - a notice with title row TITLE
		/// (MailboxStr), its two title values, and up to five rewards (ERewardKind, pra1, pra2).
		/// </summary>
		public static void NoticeCommand(string[] p, Account a)
		{
			ushort title = ushort.Parse(p[2], CultureInfo.InvariantCulture);
			ushort pra1 = p.Length > 3 ? ushort.Parse(p[3], CultureInfo.InvariantCulture) : (ushort)0;
			ushort pra2 = p.Length > 4 ? ushort.Parse(p[4], CultureInfo.InvariantCulture) : (ushort)0;
			List<TRewardData> rewards = new List<TRewardData>();
			for (int i = 5; i + 2 < p.Length; i += 3)
			{
				TRewardData d = new TRewardData(true);
				d.rewardKind = byte.Parse(p[i], CultureInfo.InvariantCulture);
				d.rewardPraAy[0] = uint.Parse(p[i + 1], CultureInfo.InvariantCulture);
				d.rewardPraAy[1] = uint.Parse(p[i + 2], CultureInfo.InvariantCulture);
				rewards.Add(d);
			}
			AddNotice(a, title, pra1, pra2, rewards);
		}

		/// <summary>Year since 2000, month, day, hour, minute, second.</summary>
		static void WriteTime(Writer w, DateTime t)
		{
			w.U8(t.Year - 2000).U8(t.Month).U8(t.Day).U8(t.Hour).U8(t.Minute).U8(t.Second);
		}

		/// <summary>Flag bits: 0 read, 1 an attachment to take.</summary>
		static byte NoticeFlag(Notice n)
		{
			return (byte)((n.Read ? 1 : 0) | (n.Rewards.Count > 0 ? 2 : 0));
		}

		/// <summary>
		/// 12,1: the notice list. Reply 12,1 u8 count, count x TMailPackgeData (u8 idx, u8 flag,
		/// u16 title, u16 pra1, u16 pra2, u32 sn, u16 card shown, u16 its rank).
		/// </summary>
		[Msg(12, 1)]
		static void NoticeList(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			Writer w = new Writer().U8(a.Notices.Count);
			foreach (Notice n in a.Notices)
			{
				ushort card = 0, rank = 0;
				foreach (TRewardData d in n.Rewards)
				{
					if (d.rewardKind == RewardRankCard || d.rewardKind == RewardNormalCard)
					{
						card = (ushort)d.rewardPraAy[0];
						rank = d.rewardKind == RewardRankCard ? (ushort)d.rewardPraAy[1] : (ushort)1;
						break;
					}
				}
				w.U8(n.Idx).U8(NoticeFlag(n)).U16(n.TitleId).U16(n.Pra1).U16(n.Pra2).U32(n.Sn).U16(card).U16(rank);
			}
			s.Send(12, 1, w);
		}

		static Notice FindNotice(Account a, byte idx, uint sn)
		{
			return a.Notices.Find(n => n.Idx == idx && n.Sn == sn);
		}

		/// <summary>
		/// 12,2 u8 idx, u32 sn: read a notice. Reply 12,2 u8 idx, u32 receiver, u32 sn, u32 sender
		/// (0, the game), time, u8 flag, u16 title, u16 pra1, u16 pra2, u8 kind (0 nothing attached,
		/// 2 a reward list: u8 count, count x (u8 kind, u32 pra1, u32 pra2)). Marks it read.
		/// </summary>
		[Msg(12, (byte)MsgSub.MsgPack.SPackgeContent_Req)]
		static void NoticeRead(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte idx = r.U8();
			uint sn = r.U32();
			Notice n = FindNotice(a, idx, sn);
			if (n == null)
			{
				Log.Line("notice read: none idx=" + idx + " sn=" + sn + " acc=" + a.Name);
				return;
			}
			n.Read = true;
			Writer w = new Writer().U8(n.Idx).U32(a.PlId).U32(n.Sn).U32(0);
			WriteTime(w, n.Time);
			w.U8(NoticeFlag(n)).U16(n.TitleId).U16(n.Pra1).U16(n.Pra2);
			if (n.Rewards.Count == 0)
			{
				w.U8(0);
			}
			else
			{
				w.U8(2).U8(n.Rewards.Count);
				foreach (TRewardData d in n.Rewards) w.U8(d.rewardKind).U32(d.rewardPraAy[0]).U32(d.rewardPraAy[1]);
			}
			Log.Line("notice read idx=" + idx + " sn=" + sn + " acc=" + a.Name);
			s.Send(12, 2, w);
			SendMailCounts(s, a);
		}

		/// <summary>Bag slots a reward takes (cards only), as GiveReward fills them.</summary>
		static int CardsOf(TRewardData d)
		{
			if (d.rewardKind == RewardRankCard) return 1;
			if (d.rewardKind == RewardNormalCard || d.rewardKind == RewardChashapon) return (int)Math.Max(1u, d.rewardPraAy[1]);
			return 0;
		}

		static int FreeBagSlots(Account a)
		{
			int n = 0;
			for (int p = 0; p < a.Bag.bagVolume; p++)
			{
				foreach (TBagCardData c in a.Bag.RoleBagAy[p].CardDataAy) if (c.cardId == 0) n++;
			}
			return n;
		}

		/// <summary>
		/// 12,3 u8 idx, u32 sn: take a notice's attachment. On success the rewards arrive (3,0,
		/// 5,8), the notice goes (12,4) and 12,3 u8 0; 12,3 u8 1 when there is no such notice or
		/// nothing to take, u8 2 when the cards do not fit in the bag.
		/// </summary>
		[Msg(12, (byte)MsgSub.MsgPack.SPackgeGetReward_Req)]
		static void NoticeTake(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte idx = r.U8();
			uint sn = r.U32();
			Notice n = FindNotice(a, idx, sn);
			byte ret = 0;
			int cards = 0;
			if (n == null || n.Rewards.Count == 0)
			{
				ret = 1;
			}
			else
			{
				foreach (TRewardData d in n.Rewards) cards += CardsOf(d);
				if (cards > FreeBagSlots(a)) ret = 2;
			}
			if (ret != 0)
			{
				Log.Line("notice take refused ret=" + ret + " idx=" + idx + " sn=" + sn + " cards=" + cards + " acc=" + a.Name);
				s.Send(12, 3, new Writer().U8(ret));
				return;
			}
			Log.Line("notice take idx=" + idx + " sn=" + sn + " rewards=" + n.Rewards.Count + " acc=" + a.Name);
			foreach (TRewardData d in n.Rewards) GiveReward(s, a, d.rewardKind, d.rewardPraAy[0], d.rewardPraAy[1]);
			a.Notices.Remove(n);
			s.Send(12, 4, new Writer().U8(1).U8(n.Idx).U32(n.Sn).U8(0));
			s.Send(12, 3, new Writer().U8(0));
			SendMailCounts(s, a);
		}

		/// <summary>
		/// 12,4 u8 count, count x (u8 idx, u32 sn): delete notices (an attachment not taken goes with
		/// its notice). Reply 12,4 u8 count, count x (u8 idx, u32 sn, u8 0) for those deleted.
		/// </summary>
		[Msg(12, (byte)MsgSub.MsgPack.BackUpPackge_Req)]
		static void NoticeDelete(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte count = r.U8();
			List<Notice> gone = new List<Notice>();
			for (int i = 0; i < count; i++)
			{
				Notice n = FindNotice(a, r.U8(), r.U32());
				if (n != null && !gone.Contains(n)) gone.Add(n);
			}
			Writer w = new Writer().U8(gone.Count);
			foreach (Notice n in gone)
			{
				a.Notices.Remove(n);
				w.U8(n.Idx).U32(n.Sn).U8(0);
			}
			Log.Line("notice delete " + gone.Count + " of " + count + " acc=" + a.Name);
			s.Send(12, 4, w);
			SendMailCounts(s, a);
		}

		/// <summary>
		/// 12,11: the player mail list. Reply 12,11 u8 count, count x TMailMsgData (u8 idx, u8 flag
		/// (bit 0 read), str title, u32 sn, u32 sender, u16 sender's picture, u16 its level).
		/// </summary>
		[Msg(12, (byte)MsgSub.MsgPack.SPackgeSlim_Req)]
		static void MailList(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			Writer w = new Writer().U8(a.Mails.Count);
			foreach (PlayerMail m in a.Mails)
			{
				Account from = s.World.FindByPlId(m.From);
				w.U8(m.Idx).U8(m.Read ? 1 : 0).Str(m.Title).U32(m.Sn).U32(m.From);
				w.U16(from != null ? from.Role.HeadTexID : (ushort)0).U16(from != null ? from.Role.HeadTexLV : (ushort)0);
			}
			s.Send(12, 11, w);
		}

		/// <summary>
		/// 12,12 u8 idx, u32 sn: read a mail. Reply 12,12 u8 idx, u32 sn, u32 sender, time,
		/// str title, str body. Marks it read.
		/// </summary>
		[Msg(12, (byte)MsgSub.MsgPack.MailMsgContent_Req)]
		static void MailRead(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte idx = r.U8();
			uint sn = r.U32();
			PlayerMail m = a.Mails.Find(x => x.Idx == idx && x.Sn == sn);
			if (m == null)
			{
				Log.Line("mail read: none idx=" + idx + " sn=" + sn + " acc=" + a.Name);
				return;
			}
			m.Read = true;
			Writer w = new Writer().U8(m.Idx).U32(m.Sn).U32(m.From);
			WriteTime(w, m.Time);
			w.Str(m.Title).Str(m.Body);
			Log.Line("mail read idx=" + idx + " sn=" + sn + " acc=" + a.Name);
			s.Send(12, 12, w);
			SendMailCounts(s, a);
		}

		/// <summary>
		/// 12,13 u8 count, count x (u8 idx, u32 sn): delete mails. Reply 12,13 u8 count,
		/// count x (u8 idx, u32 sn) for those deleted.
		/// </summary>
		[Msg(12, (byte)MsgSub.MsgPack.MMsgDel_Req)]
		static void MailDelete(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte count = r.U8();
			List<PlayerMail> gone = new List<PlayerMail>();
			for (int i = 0; i < count; i++)
			{
				byte idx = r.U8();
				uint sn = r.U32();
				PlayerMail m = a.Mails.Find(x => x.Idx == idx && x.Sn == sn);
				if (m != null && !gone.Contains(m)) gone.Add(m);
			}
			Writer w = new Writer().U8(gone.Count);
			foreach (PlayerMail m in gone)
			{
				a.Mails.Remove(m);
				w.U8(m.Idx).U32(m.Sn);
			}
			Log.Line("mail delete " + gone.Count + " of " + count + " acc=" + a.Name);
			s.Send(12, 13, w);
			SendMailCounts(s, a);
		}

		/// <summary>
		/// Puts a mail in to's mailbox and tells its client (12,0); a full mailbox refuses it and
		/// tells its client so (12,15).
		/// </summary>
		static bool DeliverMail(Account from, Account to, string title, string body)
		{
			Session ts = to.World.SessionOf(to);
			byte idx = Account.FreeIdx(to.Mails, x => x.Idx);
			if (idx == 0)
			{
				Log.Line("mail refused (box full) from=" + from.PlId + " to=" + to.PlId);
				if (ts != null) ts.Send(12, 15, new Writer());
				return false;
			}
			PlayerMail m = new PlayerMail();
			m.Idx = idx;
			m.Sn = to.World.NextMailSn();
			m.From = from.PlId;
			m.Time = DateTime.Now;
			m.Title = title;
			m.Body = body;
			to.Mails.Add(m);
			Log.Line("mail new from=" + from.PlId + " to=" + to.PlId + " idx=" + idx + " sn=" + m.Sn + " title=" + title);
			SendMailCounts(ts, to);
			return true;
		}

		/// <summary>
		/// 12,14 u8 kind, u32 to, str title, str body: write a mail, kind 0 to a friend or guild
		/// member, kind 1 (to 0) to the whole guild, which its leader and sub-leaders may do.
		/// Reply 12,14 u8: 0 sent, 1 no such friend or member, 2 an empty or too long title or
		/// body, 3 the mailbox is full, 4 no guild to write to.
		/// </summary>
		[Msg(12, (byte)MsgSub.MsgPack.SendMMsg_Req)]
		static void MailSend(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte kind = r.U8();
			uint to = r.U32();
			string title = r.Str();
			string body = r.Str();
			byte ret = 0;
			List<Account> members = new List<Account>();
			Account o = null;
			if (kind == 1)
			{
				if (a.GuildId == 0 || (a.GuildRank != 1 && a.GuildRank != 2))
				{
					ret = 4;
				}
				else
				{
					foreach (Account m in s.World.Accounts.Values)
					{
						if (m != a && m.HasRole && m.GuildId == a.GuildId) members.Add(m);
					}
				}
			}
			else
			{
				o = SocialRole(s.World, to);
				if (o == null || o == a || (a.FriendSlot(to) == 0 && (a.GuildId == 0 || o.GuildId != a.GuildId))) ret = 1;
			}
			if (ret == 0 && (title.Length == 0 || body.Length == 0 || title.Length > MailTitleMax || body.Length > MailBodyMax)) ret = 2;
			if (ret == 0 && o != null && !DeliverMail(a, o, title, body)) ret = 3;
			if (ret == 0 && kind == 1)
			{
				foreach (Account m in members) DeliverMail(a, m, title, body);
				Log.Line("mail to guild " + a.GuildId + " from=" + a.PlId + " members=" + members.Count);
			}
			if (ret != 0)
			{
				Log.Line("mail send refused ret=" + ret + " kind=" + kind + " from=" + a.PlId + " to=" + to);
			}
			s.Send(12, 14, new Writer().U8(ret));
		}
	}
}
