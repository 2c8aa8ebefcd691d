// Part of the game server stand-in: account and session jobs (protocol notes 2.5 and 3.1): login
// (1,1), the ping echo (1,9), character creation (2,2), the "now playing" report (2,9), the daily
// sign-in gift (block 5 of 2,3 and its claim) and the day roll-over.
using System;
using System.Text;

namespace GameServer
{
	public static partial class Handlers
	{
		/// <summary>
		/// kind2 of the daily gift claim UI001_Daily sends as (ECommand.Gift, EGift.Get). ECommand.Gift
		/// is 2 and EGift.Show 9: UI001_Daily.ReSend repeats the 2,9 of GFunction.PostPlayingMsg
		/// with them and waits on that pair. Get takes the free 2,5.
		/// </summary>
		public const byte GiftGetK2 = 5;

		/// <summary>
		/// 1,1 login: i32 version, u32 checkCode, str account, str password, u8 service, u8 0,
		/// u8 loginType [, str Facebook token when loginType is 1].
		/// Reply 1,0: u8 ret; ret 1 = u32 plId, u16 0, u16 serverNo, u16 serverFlow, u32 checkCode,
		/// str account, str password, u8 iosCheat. Then 2,1 for an account with no role, else the
		/// 2,3 blocks and 4,0 u8 0. A known account with another password gets 1,0 u8 0.
		/// </summary>
		[Msg(1, 1)]
		static void Login(Session s, Reader r)
		{
			int version = r.I32();
			uint checkCode = r.U32();
			string name = r.Str();
			string password = r.Str();
			byte service = r.U8();
			byte existing = r.U8();
			byte loginType = r.U8();
			string token = loginType == 1 ? r.Str() : string.Empty;
			s.LoginName = name;

			World w = s.World;
			Account a;
			if (name.Length == 0 || password.Length == 0)
			{
				s.Send(1, 0, new Writer().U8(0));
				return;
			}
			if (!w.Accounts.TryGetValue(name, out a))
			{
				a = w.CreateAccount(name, password);
				Log.Line("account new acc=" + name + " plId=" + a.PlId + " srv=" + w.Address);
			}
			else if (a.Password != password)
			{
				Log.Line("login refused acc=" + name + " (password)");
				s.Send(1, 0, new Writer().U8(0));
				return;
			}

			// One connection per account: an older one (a dead link before a reconnect) goes.
			Session old = w.SessionOf(a);
			if (old != null && old != s)
			{
				old.Close("replaced by a new login");
			}
			if (s.Account != null && s.Account != a)
			{
				Log.Line("login switches acc=" + s.Account.Name + " to " + name);
			}
			s.Account = a;
			do
			{
				a.CheckCode = (uint)w.Rng.Next();
			}
			while (a.CheckCode == 0);
			RollDay(a);
			Log.Line("login ok acc=" + a.Name + " plId=" + a.PlId + " role=" + (a.HasRole ? "yes" : "no") + " version=" + version + " type=" + loginType + " srv=" + w.Address);

			Writer ok = new Writer().U8(1);
			ok.U32(a.PlId).U16(0).U16(w.ServerNo).U16(w.ServerFlow).U32(a.CheckCode);
			ok.Str(a.Name).Str(a.Password).U8(0);
			s.Send(1, 0, ok);

			if (!a.HasRole)
			{
				s.Send(2, 1, new Writer());
				return;
			}
			SendRoleData(s);
			SendMachines(s);
			s.Send(4, 0, new Writer().U8(0));
		}

		/// <summary>1,9 i32: the client's echo of the server's ping (NetMsg_001_009). Nothing to answer.</summary>
		[Msg(1, 9)]
		static void PingEcho(Session s, Reader r)
		{
			int t = r.I32();
			Log.Line("pong t=" + t + " acc=" + s.AccName);
		}

		/// <summary>
		/// 2,2 create: str familyName, str givenName, u8 month, u8 day, u8 stat[6] [, str invite code].
		/// Reply on success: the 2,3 blocks, the start cards (5,8), then 2,2 u8 1, then 4,0 u8 0.
		/// Otherwise 2,2 u8 ret: 0 fail (no login, role exists, empty or too wide name), 2 name
		/// taken, 3 birthday, 5 stats, 7 unknown invite code.
		/// </summary>
		[Msg(2, 2)]
		static void Create(Session s, Reader r)
		{
			string fname = r.Str();
			string gname = r.Str();
			byte month = r.U8();
			byte day = r.U8();
			byte[] stat = new byte[6];
			for (int i = 0; i < stat.Length; i++) stat[i] = r.U8();
			string invite = r.Remaining >= 2 ? r.Str() : string.Empty;

			Account a = s.Account;
			byte ret = 1;
			Account inviter = null;
			if (a == null || a.HasRole || fname.Length == 0 || gname.Length == 0
				|| NameWidth(fname) > StartState.NameWidth || NameWidth(gname) > StartState.NameWidth)
			{
				ret = 0;
			}
			else if (NameTaken(s.World, fname, gname))
			{
				ret = 2;
			}
			else if (month < 1 || month > 12 || day < 1 || day > DaysIn(month))
			{
				ret = 3;
			}
			else if (!StatsOk(stat))
			{
				ret = 5;
			}
			else if (invite.Length > 0)
			{
				foreach (Account o in s.World.Accounts.Values)
				{
					if (o.HasRole && o != a && string.Equals(o.InviteCode, invite, StringComparison.OrdinalIgnoreCase))
					{
						inviter = o;
					}
				}
				if (inviter == null)
				{
					ret = 7;
				}
			}
			if (ret != 1)
			{
				Log.Line("create refused ret=" + ret + " acc=" + s.AccName);
				s.Send(2, 2, new Writer().U8(ret));
				return;
			}

			TRoleData role = new TRoleData(true);
			role.FName = fname;
			role.GName = gname;
			role.BMonth = month;
			role.BDay = day;
			role.LV = StartState.Level;
			role.MaxAct = StartState.Act;
			role.MaxDate = StartState.Date;
			LvRow lv;
			if (GameData.Levels.TryGetValue(role.LV, out lv))
			{
				role.MaxAct = lv.MaxAct;
				role.MaxDate = lv.MaxDate;
			}
			role.CurAct = role.MaxAct;
			role.Date = role.MaxDate;
			role.Coin = StartState.Coin;
			role.Gem = StartState.Gem;
			role.Liter = stat[0];
			role.Tech = stat[1];
			role.Art = stat[2];
			role.Physic = stat[3];
			role.Other = stat[4];
			role.Looks = stat[5];
			a.Role = role;
			a.HasRole = true;
			a.InvitedBy = inviter != null ? inviter.PlId : 0;
			foreach (ushort id in StartState.Cards)
			{
				byte page, slot;
				a.AddCard(id, out page, out slot);
			}
			NewRoleCards(a);
			Log.Line("create ok acc=" + a.Name + " name=" + fname + " " + gname);

			SendRoleData(s);
			// The start cards (bag page 1 from slot 1) come again as every gained card does (5,8):
			// the client reports the ones new to its collection (5,40).
			for (byte slot = 1; slot <= StartState.Cards.Length; slot++) SendNewCard(s, 0, a, 1, slot);
			SendMachines(s);
			s.Send(2, 2, new Writer().U8(1));
			s.Send(4, 0, new Writer().U8(0));
		}

		/// <summary>GFunction.GetStrLength: one unit per char up to 128 (and 0xFF), two for the rest.</summary>
		static int NameWidth(string str)
		{
			int n = 0;
			foreach (char c in str) n += (c <= (char)128 || c == (char)0xff) ? 1 : 2;
			return n;
		}

		static bool NameTaken(World w, string fname, string gname)
		{
			foreach (Account o in w.Accounts.Values)
			{
				if (o.HasRole && o.Role.FName == fname && o.Role.GName == gname) return true;
			}
			return false;
		}

		/// <summary>The create screen's own day counts (February has 28).</summary>
		static int DaysIn(int month)
		{
			switch (month)
			{
				case 2: return 28;
				case 4: case 6: case 9: case 11: return 30;
				default: return 31;
			}
		}

		/// <summary>Each stat starts at 10 and each of the nine answers adds 10 to one of them.</summary>
		static bool StatsOk(byte[] stat)
		{
			int sum = 0;
			foreach (byte v in stat)
			{
				if (v < StartState.StatBase || v % StartState.StatStep != 0) return false;
				sum += v;
			}
			return sum == StartState.StatSum;
		}

		/// <summary>
		/// 2,9 (no payload): GFunction.PostPlayingMsg reports the "now playing" post and waits on 2,9.
		/// Reply 2,9 u8 bitFlag with bit 0 (posted) set.
		/// </summary>
		[Msg(2, 9)]
		static void Playing(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null) return;
			a.BitFlag |= 1;
			s.Send(2, 9, new Writer().U8(a.BitFlag));
		}

		/// <summary>
		/// Daily gift claim (no payload, no wait; UI001_Daily sends one per day still to take). Takes
		/// the next gift: the LoginGift row with id = days taken, rewarded through 3,0 / 5,8.
		/// </summary>
		[Msg(2, GiftGetK2)]
		static void DailyGiftGet(Session s, Reader r)
		{
			Account a = s.Account;
			if (a == null || !a.HasRole) return;
			if (a.DailyNeed <= a.DailyNow)
			{
				Log.Line("daily: nothing to take acc=" + a.Name);
				return;
			}
			a.DailyNow++;
			TDailyGiftData g;
			if (GameData.Gifts.TryGetValue(a.DailyNow, out g))
			{
				Log.Line("daily: gift " + g.id + " kind=" + g.rewardkind + " acc=" + a.Name);
				GiveReward(s, a, g.rewardkind, g.rewardpra1, g.rewardpra2);
			}
			else
			{
				Log.Line("daily: day " + a.DailyNow + " taken, no gift row acc=" + a.Name);
			}
		}

		/// <summary>
		/// 2,3 block 5: u16 startId, u16 needIdx, u16 nowIdx (UI001_Daily.SetData). startId is the
		/// first gift id of the ten shown, 0 when nothing is left to take today (the screen stays shut).
		/// </summary>
		public static void SendDailyBlock(Session s)
		{
			Account a = s.Account;
			ushort start = a.DailyNeed > a.DailyNow ? (ushort)(a.DailyNow / 10 * 10 + 1) : (ushort)0;
			s.Send(2, 3, new Writer().U8(5).U16(start).U16(a.DailyNeed).U16(a.DailyNow));
		}

		/// <summary>
		/// A new day for the account (first login of a day, or the newday command): one more sign-in
		/// day to take, and the daily exchange counts start again.
		/// </summary>
		public static void RollDay(Account a)
		{
			int today = a.Today;
			if (today <= a.LastDay)
			{
				return;
			}
			a.LastDay = today;
			a.DailyNeed++;
			Array.Clear(a.DailyExchange, 0, a.DailyExchange.Length);
		}
	}
}
