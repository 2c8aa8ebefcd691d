// Part of the game server stand-in: one listen address is one game server, with its own accounts,
// sessions and counters. Handlers and stdin commands run under World.Lock, one at a time.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class World
	{
		public readonly object Lock = new object();
		public readonly string Address;
		public readonly ushort ServerNo;
		/// <summary>Reported to the client as GData.mServerFlow (it goes into payment posts only).</summary>
		public readonly ushort ServerFlow;
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>(StringComparer.Ordinal);
		public readonly List<Session> Sessions = new List<Session>();
		public readonly Random Rng = new Random();

		uint mNextPlId;
		uint mNextCardSn = 1;

		public World(string address, ushort serverNo)
		{
			Address = address;
			ServerNo = serverNo;
			ServerFlow = serverNo;
			mNextPlId = serverNo * 100000u + 1u;
		}

		public Account CreateAccount(string name, string password)
		{
			Account a = new Account(this, name, password, mNextPlId++);
			Accounts[name] = a;
			return a;
		}

		/// <summary>Serial numbers of cards are unique within one server.</summary>
		public uint NextCardSn()
		{
			return mNextCardSn++;
		}

		public Account FindByPlId(uint plId)
		{
			foreach (Account a in Accounts.Values)
			{
				if (a.PlId == plId)
				{
					return a;
				}
			}
			return null;
		}

		/// <summary>The logged-in session of an account, or null when it is offline.</summary>
		public Session SessionOf(Account a)
		{
			foreach (Session s in Sessions)
			{
				if (s.Account == a && s.IsOpen)
				{
					return s;
				}
			}
			return null;
		}

		/// <summary>Open sessions of other logged-in accounts (the other players).</summary>
		public List<Session> OtherSessions(Account a)
		{
			List<Session> list = new List<Session>();
			foreach (Session s in Sessions)
			{
				if (s.IsOpen && s.Account != null && s.Account != a)
				{
					list.Add(s);
				}
			}
			return list;
		}

		/// <summary>Seconds since the Unix epoch, the time base for timers kept in account state.</summary>
		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
