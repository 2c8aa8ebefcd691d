// Stand-in for the game's TCP game server. Options: --listen IP[=NO] (repeatable; each address is its
// own server with its own accounts, numbered NO, else 1, 2 ... in the order given; the number is the
// server number the login reply reports, as ServerIP.txt lists it; default 127.0.0.1), --port N
// (default 5169),
// --data DIR (the readable data tables, data/ of the repo, for replies that need table rows).
// Commands on stdin: see Commands.cs. The log is stdout.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static readonly List<World> Worlds = new List<World>();

		public static int Main(string[] args)
		{
			List<string> listen = new List<string>();
			int port = 5169;
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i];
				if (a == "--listen" && i + 1 < args.Length)
				{
					listen.Add(args[++i]);
				}
				else if (a == "--port" && i + 1 < args.Length)
				{
					port = int.Parse(args[++i]);
				}
				else if (a == "--data" && i + 1 < args.Length)
				{
					GameData.Dir = args[++i];
				}
				else
				{
					Console.Error.WriteLine("usage: GameServer [--listen IP[=NO]]... [--port N] [--data DIR]");
					return 2;
				}
			}
			if (listen.Count == 0)
			{
				listen.Add("127.0.0.1");
			}

			// Fail at start, not at the first request, if two handlers claim one pair.
			int handlers = Handlers.Table.Count;
			GameData.Load();

			for (int i = 0; i < listen.Count; i++)
			{
				string ip = listen[i];
				ushort no = (ushort)(i + 1);
				int eq = ip.IndexOf('=');
				if (eq > 0)
				{
					no = ushort.Parse(ip.Substring(eq + 1));
					ip = ip.Substring(0, eq);
				}
				World w = new World(ip, no);
				TcpListener l = new TcpListener(IPAddress.Parse(ip), port);
				// SO_REUSEADDR alone (SOL_SOCKET 1, option 2): a restart binds past old connections, while a
				// second server on the same port still fails (.NET's ReuseAddress would add SO_REUSEPORT).
				l.Server.SetRawSocketOption(1, 2, BitConverter.GetBytes(1));
				l.Start();
				Worlds.Add(w);
				Thread t = new Thread(() => AcceptLoop(l, w));
				t.IsBackground = true;
				t.Start();
				Log.Line("listening " + ip + ":" + port + " server=" + w.ServerNo + " handlers=" + handlers);
			}

			// stdin closed (no test driving it) keeps the server running until it is killed.
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (!Commands.Run(line))
				{
					break;
				}
			}
			if (line == null)
			{
				Thread.Sleep(Timeout.Infinite);
			}
			Log.Line("quit");
			return 0;
		}

		static void AcceptLoop(TcpListener l, World w)
		{
			while (true)
			{
				Socket s;
				try
				{
					s = l.AcceptSocket();
				}
				catch (SocketException)
				{
					return;
				}
				s.NoDelay = true;
				new Session(w, s).Start();
			}
		}
	}
}
