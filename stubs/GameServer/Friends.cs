// Part of the game server stand-in: friends and greetings (protocol notes 3.6): player names (15,0),
// player cards (15,1), friend requests (15,2), their inbox (15,8) with accept (15,3) and reject
// (15,12), the friend list (15,5), suggested players (15,6), removal (15,4), the profile comment
// (15,7), greetings (15,9) with their points (3,0 types 44-48), the greeting inbox (15,10) and
// spending greeting points on tickets (15,11). Other players are the other accounts with a role.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Account
	{
		/// <summary>Friend plIds by slot 1..FriendMax (GData.mFriendListAy); slot 0 unused, 0 empty.</summary>
		public readonly uint[] Friends = new uint[Handlers.FriendMax + 1];
		/// <summary>plIds of players whose friend request waits in this account's inbox, oldest first.</summary>
		public readonly List<uint> FriendRequests = new List<uint>();
		/// <summary>plIds of the players who greeted this account, oldest first.</summary>
		public readonly List<uint> HelloInbox = new List<uint>();
		/// <summary>Friends greeted on HelloDay, and how many greetings went out that day.</summary>
		public readonly HashSet<uint> HelloedToday = new HashSet<uint>();
		public byte HelloNumToday;
		public int HelloDay = int.MinValue;
		/// <summary>Points for greeting others (a ticket per 30) and for being greeted (a date ticket per 5).</summary>
		public byte NormalHelloPoint, SpHelloPoint;
		/// <summary>Gacha tickets by machine 1..8 (GData.mMachine, 3,0 type 68).</summary>
		public readonly uint[] Coupon = new uint[9];
		/// <summary>The profile comment shown on the player card.</summary>
		public string Comment = string.Empty;

		/// <summary>Slot holding plId, or 0 when it is no friend.</summary>
		public byte FriendSlot(uint plId)
		{
			for (int i = 1; i < Friends.Length; i++)
			{
				if (Friends[i] == plId && plId != 0) return (byte)i;
			}
			return 0;
		}

		public int FriendCount
		{
			get
			{
				int n = 0;
				for (int i = 1; i < Friends.Length; i++) if (Friends[i] != 0) n++;
				return n;
			}
		}

		/// <summary>Puts plId in the first free slot; 0 when the list is full.</summary>
		public byte AddFriend(uint plId)
		{
			for (int i = 1; i < Friends.Length; i++)
			{
				if (Friends[i] == 0)
				{
					Friends[i] = plId;
					return (byte)i;
				}
			}
			return 0;
		}

		/// <summary>Greetings count per day: a new day clears who was greeted.</summary>
		public void RollHelloDay()
		{
			if (HelloDay != Today)
			{
				HelloDay = Today;
				HelloedToday.Clear();
				HelloNumToday = 0;
			}
		}
	}

	public static partial class Handlers
	{
		/// <summary>Friend list size (the client's cap of 30, lblMaxNum).</summary>
		public const int FriendMax = 30;
		/// <summary>Greetings a day (GFunction.ChkCanSayHello).</summary>
		public const int HelloPerDay = 60;
		/// <summary>Points a ticket costs (UI017_HelloMsgBox.BtnNormalHelloClick / BtnSpHelloClick).</summary>
		public const int NormalHelloCost = 30;
		public const int SpHelloCost = 5;
		/// <summary>Gacha machines (Egg_C rows) the greeting tickets are for: Friend Gacha, Date Gacha.</summary>
		public const byte NormalTicketMachine = 1;
		public const byte DateTicketMachine = 3;
		/// <summary>Suggestions shown (UI017_FriendsSearch has ten rows).</summary>
		const int SuggestMax = 10;
		/// <summary>Greetings kept in the inbox (its count is one byte).</summary>
		const int HelloInboxMax = 100;

		/// <summary>EOnlineStat: 0 online, 3 offline.</summary>
		static byte SocialOnline(Account a)
		{
			return a.World.SessionOf(a) != null ? (byte)0 : (byte)3;
		}

		/// <summary>The player with this id, when it has a role; else null.</summary>
		static Account SocialRole(World w, uint plId)
		{
			Account o = w.FindByPlId(plId);
			return o != null && o.HasRole ? o : null;
		}

		/// <summary>u32 plId, u16 plPic, u16 plPicLv, u16 plLevel, u8 plOnlineStat: the common player record.</summary>
		static void WriteSocialPlayer(Writer w, Account o)
		{
			w.U32(o.PlId).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV).U16(o.Role.LV).U8(SocialOnline(o));
		}

		/// <summary>FriendRec of GData: u8 slot, player record, u8 greeted today.</summary>
		static void WriteFriendRec(Writer w, Account a, byte slot, Account friend)
		{
			a.RollHelloDay();
			w.U8(slot);
			WriteSocialPlayer(w, friend);
			w.U8(a.HelloedToday.Contains(friend.PlId) ? 1 : 0);
		}

		/// <summary>3,0 with a u8 value (types 44-48).</summary>
		public static void SendStatU8(Session s, ushort type, byte value)
		{
			if (s != null) s.Send(3, 0, new Writer().U16(type).U8(value));
		}

		/// <summary>
		/// 15,0 u32 plId: a name for the client's name cache. Reply 15,0 u32 plId, u16 level,
		/// u16 gender (the role has none: 0), u16 head picture, str family name, str given name.
		/// An id with no role gets no reply.
		/// </summary>
		[Msg(15, 0)]
		static void PlayerName(Session s, Reader r)
		{
			uint id = r.U32();
			Account o = SocialRole(s.World, id);
			if (o == null)
			{
				Log.Line("name: no player " + id + " acc=" + s.AccName);
				return;
			}
			s.Send(15, 0, new Writer().U32(o.PlId).U16(o.Role.LV).U16(0).U16(o.Role.HeadTexID).Str(o.Role.FName).Str(o.Role.GName));
		}

		/// <summary>
		/// 15,1 u32 plId: a player card. Reply 15,1 u8 found, u32 plId; when found: u16 pic,
		/// u16 picLv, u16 level, str family name, str given name, u8 friends, u16 PK wins, u16 PK
		/// losses, u32 stat power (the six stats), u16 cards collected, u8 CGs collected,
		/// str comment, u32 guildId, u8 guildRank, u8 PK rank title.
		/// </summary>
		[Msg(15, 1)]
		static void PlayerCard(Session s, Reader r)
		{
			uint id = r.U32();
			Account o = SocialRole(s.World, id);
			if (o == null)
			{
				Log.Line("card: no player " + id + " acc=" + s.AccName);
				s.Send(15, 1, new Writer().U8(0).U32(id));
				return;
			}
			TRoleData d = o.Role;
			Writer w = new Writer().U8(1).U32(o.PlId);
			w.U16(d.HeadTexID).U16(d.HeadTexLV).U16(d.LV).Str(d.FName).Str(d.GName);
			w.U8(o.FriendCount);
			w.U16(o.AchValue.pkResultCount[0]).U16(o.AchValue.pkResultCount[1]);
			w.U32((uint)(d.Liter + d.Tech + d.Art + d.Physic + d.Other + d.Looks));
			w.U16(CountSetBits(o.CardCollect)).U8(CountSetBits(o.CgCollect));
			w.Str(o.Comment).U32(o.GuildId).U8(o.GuildRank).U8(o.PkRankNickId);
			Log.Line("card: " + o.PlId + " shown to acc=" + s.AccName);
			s.Send(15, 1, w);
		}

		static int CountSetBits(byte[] bits)
		{
			int n = 0;
			foreach (byte b in bits)
			{
				for (int i = 0; i < 8; i++) if ((b & (1 << i)) != 0) n++;
			}
			return n;
		}

		/// <summary>
		/// 15,2 u32 plId: ask a player to be friends (no wait, no reply to the asker). The request
		/// waits in the other player's inbox, who gets the unread count (3,0 type 44). Refused
		/// (logged) for an unknown player, oneself, a friend, a full friend list or a request
		/// already waiting.
		/// </summary>
		[Msg(15, 2)]
		static void FriendRequest(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			uint id = r.U32();
			Account o = SocialRole(s.World, id);
			string why = null;
			if (o == null) why = "no player";
			else if (o == a) why = "self";
			else if (a.FriendSlot(id) != 0) why = "already friends";
			else if (a.FriendCount >= FriendMax) why = "friend list full";
			else if (o.FriendRequests.Contains(a.PlId)) why = "already asked";
			if (why != null)
			{
				Log.Line("friend request refused (" + why + ") from=" + a.PlId + " to=" + id);
				return;
			}
			o.FriendRequests.Add(a.PlId);
			o.UnreadFriendInvite = (byte)Math.Min(255, o.UnreadFriendInvite + 1);
			Log.Line("friend request from=" + a.PlId + " to=" + o.PlId);
			SendStatU8(s.World.SessionOf(o), 44, o.UnreadFriendInvite);
		}

		/// <summary>15,5: the friend list. Reply 15,5 u8 count, count x FriendRec.</summary>
		[Msg(15, 5)]
		static void FriendList(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			Writer w = new Writer();
			List<byte> slots = new List<byte>();
			for (int i = 1; i < a.Friends.Length; i++)
			{
				if (a.Friends[i] != 0 && SocialRole(s.World, a.Friends[i]) != null) slots.Add((byte)i);
			}
			w.U8(slots.Count);
			foreach (byte i in slots) WriteFriendRec(w, a, i, SocialRole(s.World, a.Friends[i]));
			s.Send(15, 5, w);
		}

		/// <summary>
		/// 15,6: suggested players, the other roles who are not friends yet, online ones first.
		/// Reply 15,6 u8 count, count x player record.
		/// </summary>
		[Msg(15, 6)]
		static void FriendSuggest(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			List<Account> list = new List<Account>();
			foreach (Account o in s.World.Accounts.Values)
			{
				if (o != a && o.HasRole && a.FriendSlot(o.PlId) == 0) list.Add(o);
			}
			list.Sort((x, y) => SocialOnline(x) != SocialOnline(y) ? SocialOnline(x).CompareTo(SocialOnline(y)) : x.PlId.CompareTo(y.PlId));
			if (list.Count > SuggestMax) list.RemoveRange(SuggestMax, list.Count - SuggestMax);
			Writer w = new Writer().U8(list.Count);
			foreach (Account o in list) WriteSocialPlayer(w, o);
			s.Send(15, 6, w);
		}

		/// <summary>
		/// 15,8: the friend requests waiting. Reply 15,8 u8 count, count x player record, oldest
		/// first (the client numbers them from 1 in this order for its answers). Clears the unread count.
		/// </summary>
		[Msg(15, (byte)FriendAction.CHECKREQUEST)]
		static void FriendInbox(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			a.FriendRequests.RemoveAll(id => SocialRole(s.World, id) == null);
			a.UnreadFriendInvite = 0;
			Writer w = new Writer().U8(a.FriendRequests.Count);
			foreach (uint id in a.FriendRequests) WriteSocialPlayer(w, SocialRole(s.World, id));
			s.Send(15, (byte)FriendAction.CHECKREQUEST, w);
		}

		/// <summary>
		/// 15,3 u8 position, u32 plId: accept a request. Both players get each other as a friend
		/// (15,2 FriendRec to each one online), then the reply 15,3 u8 ret, u32 plId: 0 friends now,
		/// 1 the request is gone (already friends, no such request), 2 the asker's list is full,
		/// 3 one's own list is full. The request stays on 2 and 3.
		/// </summary>
		[Msg(15, (byte)FriendAction.REPLY_AGREE)]
		static void FriendAccept(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte pos = r.U8();
			uint id = r.U32();
			Account o = SocialRole(s.World, id);
			byte ret = 0;
			if (o == null || !a.FriendRequests.Contains(id) || a.FriendSlot(id) != 0) ret = 1;
			else if (a.FriendCount >= FriendMax) ret = 3;
			else if (o.FriendCount >= FriendMax) ret = 2;
			if (ret == 1) a.FriendRequests.Remove(id);
			if (ret != 0)
			{
				Log.Line("friend accept refused ret=" + ret + " acc=" + a.PlId + " from=" + id + " pos=" + pos);
				s.Send(15, (byte)FriendAction.REPLY_AGREE, new Writer().U8(ret).U32(id));
				return;
			}
			a.FriendRequests.Remove(id);
			o.FriendRequests.Remove(a.PlId);
			byte mine = a.AddFriend(id);
			byte theirs = o.AddFriend(a.PlId);
			Log.Line("friends now " + a.PlId + " and " + o.PlId);
			Writer w = new Writer();
			WriteFriendRec(w, a, mine, o);
			s.Send(15, 2, w);
			Session os = s.World.SessionOf(o);
			if (os != null)
			{
				Writer w2 = new Writer();
				WriteFriendRec(w2, o, theirs, a);
				os.Send(15, 2, w2);
			}
			s.Send(15, (byte)FriendAction.REPLY_AGREE, new Writer().U8(0).U32(id));
		}

		/// <summary>15,12 u8 position, u32 plId: reject a request; it leaves the inbox. No reply.</summary>
		[Msg(15, (byte)FriendAction.REPLY_REJECT)]
		static void FriendReject(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte pos = r.U8();
			uint id = r.U32();
			if (a.FriendRequests.Remove(id))
			{
				Log.Line("friend request rejected acc=" + a.PlId + " from=" + id);
			}
			else
			{
				Log.Line("friend reject: no request acc=" + a.PlId + " from=" + id + " pos=" + pos);
			}
		}

		/// <summary>
		/// 15,4 u8 slot, u32 plId: remove a friend, on both sides. Reply 15,4 u8 slot, u32 plId;
		/// the other player, when online, gets 15,4 with its own slot and this player's id.
		/// </summary>
		[Msg(15, 4)]
		static void FriendRemove(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte slot = r.U8();
			uint id = r.U32();
			byte mine = a.FriendSlot(id);
			if (mine == 0)
			{
				Log.Line("friend remove: not a friend acc=" + a.PlId + " id=" + id);
				s.Send(15, 4, new Writer().U8(slot).U32(id));
				return;
			}
			a.Friends[mine] = 0;
			Account o = SocialRole(s.World, id);
			if (o != null)
			{
				byte theirs = o.FriendSlot(a.PlId);
				if (theirs != 0)
				{
					o.Friends[theirs] = 0;
					Session os = s.World.SessionOf(o);
					if (os != null) os.Send(15, 4, new Writer().U8(theirs).U32(a.PlId));
				}
			}
			Log.Line("friends no more " + a.PlId + " and " + id);
			s.Send(15, 4, new Writer().U8(mine).U32(id));
		}

		/// <summary>15,7 str: the profile comment. Reply 15,7 (empty).</summary>
		[Msg(15, 7)]
		static void ProfileComment(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			a.Comment = r.Str();
			Log.Line("comment acc=" + a.PlId + " text=" + a.Comment);
			s.Send(15, 7, new Writer());
		}

		/// <summary>
		/// 15,9 u8 slot, u32 plId: greet a friend, once a friend a day and 60 a day (no reply).
		/// The greeter earns a greeting point (3,0 type 46) and counts the greeting (type 48); the
		/// friend gets it in the greeting inbox, an unread greeting (type 45) and a special point
		/// (type 47, at most 5) when online.
		/// </summary>
		[Msg(15, EProtocolIdx017.SayHello)]
		static void SayHello(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte slot = r.U8();
			uint id = r.U32();
			a.RollHelloDay();
			Account o = SocialRole(s.World, id);
			string why = null;
			if (o == null || a.FriendSlot(id) == 0) why = "not a friend";
			else if (a.HelloedToday.Contains(id)) why = "already greeted today";
			else if (a.HelloNumToday >= HelloPerDay) why = "no greetings left today";
			if (why != null)
			{
				Log.Line("hello refused (" + why + ") from=" + a.PlId + " to=" + id + " slot=" + slot);
				return;
			}
			a.HelloedToday.Add(id);
			a.HelloNumToday++;
			a.NormalHelloPoint = (byte)Math.Min(255, a.NormalHelloPoint + 1);
			o.HelloInbox.Add(a.PlId);
			if (o.HelloInbox.Count > HelloInboxMax) o.HelloInbox.RemoveAt(0);
			o.UnreadHello = (byte)Math.Min(255, o.UnreadHello + 1);
			o.SpHelloPoint = (byte)Math.Min(SpHelloCost, o.SpHelloPoint + 1);
			Log.Line("hello from=" + a.PlId + " to=" + o.PlId + " points=" + a.NormalHelloPoint + " sp=" + o.SpHelloPoint);
			SendStatU8(s, 46, a.NormalHelloPoint);
			SendStatU8(s, 48, a.HelloNumToday);
			Session os = s.World.SessionOf(o);
			SendStatU8(os, 45, o.UnreadHello);
			SendStatU8(os, 47, o.SpHelloPoint);
		}

		/// <summary>
		/// 15,10: the greeting inbox. Reply 15,10 u8 points, u8 special points, u8 count,
		/// count x (u32 plId, u16 pic, u16 picLv), oldest first. Clears the unread greetings.
		/// </summary>
		[Msg(15, EProtocolIdx017.GetHello)]
		static void HelloInbox(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			a.UnreadHello = 0;
			List<Account> from = new List<Account>();
			foreach (uint id in a.HelloInbox)
			{
				Account o = SocialRole(s.World, id);
				if (o != null) from.Add(o);
			}
			Writer w = new Writer().U8(a.NormalHelloPoint).U8(a.SpHelloPoint).U8(from.Count);
			foreach (Account o in from) w.U32(o.PlId).U16(o.Role.HeadTexID).U16(o.Role.HeadTexLV);
			s.Send(15, EProtocolIdx017.GetHello, w);
		}

		/// <summary>
		/// 15,11 u8 0|1: spend 30 greeting points on a ticket (0) or 5 special points on a date
		/// ticket (1). Answered by 3,0 type 46 / 47 (the points left) and type 68 (u8 machine,
		/// u32 tickets). Too few points: refused, logged.
		/// </summary>
		[Msg(15, EProtocolIdx017.Hello)]
		static void HelloSpend(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			byte sp = r.U8();
			byte machine;
			if (sp == 0 && a.NormalHelloPoint >= NormalHelloCost)
			{
				a.NormalHelloPoint -= NormalHelloCost;
				SendStatU8(s, 46, a.NormalHelloPoint);
				machine = NormalTicketMachine;
			}
			else if (sp == 1 && a.SpHelloPoint >= SpHelloCost)
			{
				a.SpHelloPoint -= SpHelloCost;
				SendStatU8(s, 47, a.SpHelloPoint);
				machine = DateTicketMachine;
			}
			else
			{
				Log.Line("hello spend refused kind=" + sp + " acc=" + a.PlId + " points=" + a.NormalHelloPoint + " sp=" + a.SpHelloPoint);
				return;
			}
			a.Coupon[machine]++;
			Log.Line("hello spend kind=" + sp + " acc=" + a.PlId + " machine=" + machine + " tickets=" + a.Coupon[machine]);
			SendTickets(s, machine);
		}
	}
}
