// Part of the game server stand-in: the log is stdout, one line per event, so tests can read what
// reached the server.
using System;

namespace GameServer
{
	public static class Log
	{
		static readonly object sLock = new object();

		/// <summary>
		/// Writes one line. A line written while a request is being handled comes after that
		/// request's recv line.
		/// </summary>
		public static void Line(string text)
		{
			Session cur = Session.Current;
			if (cur != null)
			{
				cur.FlushRecvLog();
			}
			lock (sLock)
			{
				Console.Out.WriteLine(text);
				Console.Out.Flush();
			}
		}
	}
}
