// Part of the game server stand-in: the server-side commands tests give on stdin, one per line.
//   push ACCOUNT K1 K2 [HEXPAYLOAD]   send a raw frame to the account's client
//   ping ACCOUNT                      1,9 i32 time (the client echoes it)
//   close ACCOUNT [STAT]              1,10 u8 stat (close/maintenance box, CommonStr 100+stat)
//   newday ACCOUNT                    roll the account's day over, then 1,11 and its new daily data
//   drop ACCOUNT                      cut the client's connection (reset)
//   mark ACCOUNT ID...                set mission / tutorial marks (sent at the next login), as
//                                     the game's own GM mark command (99,9) does
//   set ACCOUNT KEY VALUE ...         role values for a test (Guild.cs, Handlers.AreaCommand)
//   notice ACCOUNT TITLE PRA1 PRA2 [KIND P1 P2]...  a notice in the mailbox (Mail.cs)
//   card ACCOUNT KIND NUMBER PASSWORD GEMS   issue a prepaid card on the account's server (Gacha.cs)
//   code ACCOUNT CODE KIND PRA1 PRA2         issue an exchange code giving that reward (Exchange.cs)
//   activity ACCOUNT ID on|off               switch an activity on the account's server (Activity.cs)
//   boss ACCOUNT leave                       the account's raid boss gets away now (Boss.cs)
//   quit
// ACCOUNT is the account name the client logged in with (e.g. "<device id>@udid"); a command
// applies to that account on every server that has it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public static class Commands
	{
		/// <summary>Runs one command line; false means quit.</summary>
		public static bool Run(string line)
		{
			string[] p = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0)
			{
				return true;
			}
			string cmd = p[0].ToLowerInvariant();
			if (cmd == "quit")
			{
				return false;
			}
			if (p.Length < 2)
			{
				Log.Line("cmd error: " + line);
				return true;
			}
			string acc = p[1];
			bool found = false;
			foreach (World w in Program.Worlds)
			{
				lock (w.Lock)
				{
					Account a;
					if (!w.Accounts.TryGetValue(acc, out a))
					{
						continue;
					}
					found = true;
					Session s = w.SessionOf(a);
					try
					{
						Do(cmd, p, w, a, s);
					}
					catch (Exception e)
					{
						Log.Line("cmd error: " + line + " " + e.Message);
					}
				}
			}
			if (!found)
			{
				Log.Line("cmd error: no account " + acc);
			}
			return true;
		}

		static void Do(string cmd, string[] p, World w, Account a, Session s)
		{
			switch (cmd)
			{
				case "push":
				{
					byte k1 = byte.Parse(p[2]);
					byte k2 = byte.Parse(p[3]);
					byte[] payload = p.Length > 4 ? Convert.FromHexString(string.Join("", p, 4, p.Length - 4)) : new byte[0];
					if (Online(cmd, a, s)) s.Send(k1, k2, payload);
					break;
				}
				case "ping":
					if (Online(cmd, a, s)) s.Send(1, 9, new Writer().I32((int)(World.Now() & 0x7FFFFFFF)));
					break;
				case "close":
				{
					byte stat = p.Length > 2 ? byte.Parse(p[2], CultureInfo.InvariantCulture) : (byte)0;
					if (Online(cmd, a, s)) s.Send(1, 10, new Writer().U8(stat));
					break;
				}
				case "newday":
					a.DayShift++;
					Handlers.RollDay(a);
					if (s != null)
					{
						s.Send(1, 11, new Writer());
						Handlers.SendDailyBlock(s);
					}
					Log.Line("newday acc=" + a.Name + " srv=" + w.Address + " day=" + a.LastDay);
					break;
				case "drop":
					if (Online(cmd, a, s)) s.Drop();
					break;
				case "mark":
					for (int i = 2; i < p.Length; i++) a.SetMark(int.Parse(p[i], CultureInfo.InvariantCulture), true);
					Log.Line("mark acc=" + a.Name + " srv=" + w.Address + " ids=" + string.Join(",", p, 2, p.Length - 2));
					break;
				case "notice": Handlers.NoticeCommand(p, a); break;
				case "card": Handlers.CardCommand(p, w); break;
				case "code": Handlers.CodeCommand(p, w); break;
				case "activity": Handlers.ActivityCommand(p, w); break;
				case "boss": Handlers.BossCommand(p, a); break;
				default:
					if (!Handlers.AreaCommand(cmd, p, w, a, s)) Log.Line("cmd error: unknown " + cmd);
					break;
			}
		}

		static bool Online(string cmd, Account a, Session s)
		{
			if (s == null)
			{
				Log.Line("cmd error: " + cmd + " acc=" + a.Name + " is offline");
				return false;
			}
			return true;
		}
	}
}
