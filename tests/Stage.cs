using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// One test's world, started as the README's start command starts it: the data build, the data
/// server (python3 -m http.server), the game server stand-in, and Player processes, each a device
/// with its own persistent data. Everything stops on Dispose.
/// </summary>
public sealed class Stage : IDisposable
{
	public static readonly string Bin = AppContext.BaseDirectory;
	public static readonly string Repo = FindRepo();

	public readonly string Dir = Path.Combine(Path.GetTempPath(), "stage-" + Guid.NewGuid().ToString("N").Substring(0, 8));
	public readonly int DataPort = FreePort();
	public readonly List<string> DataRequests = new List<string>();
	public readonly List<string> ServerLog = new List<string>();

	private Process mDataServer;
	private Process mGameServer;
	private readonly List<Player> mPlayers = new List<Player>();

	/// <param name="servers">ServerIP.txt rows, "no||name||ip"; one loopback server by default.</param>
	public Stage(params string[] servers)
	{
		Directory.CreateDirectory(Dir);
		List<string> args = new List<string> { "--out", Path.Combine(Dir, "build"), "--port", DataPort.ToString(), "--data", Path.Combine(Repo, "data") };
		foreach (string s in servers.Length > 0 ? servers : new[] { "1||Server 1||127.0.0.1" })
		{
			args.Add("--server");
			args.Add(s);
		}
		Process build = Start("DataBuild.dll", args.ToArray());
		if (!build.WaitForExit(120000) || build.ExitCode != 0)
		{
			throw new Exception("data build failed: " + build.StandardError.ReadToEnd());
		}
	}

	public string Streaming { get { return Path.Combine(Dir, "build", "streaming"); } }

	public void StartDataServer()
	{
		ProcessStartInfo psi = new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + DataPort + " --directory " + Path.Combine(Dir, "build", "www"))
		{
			RedirectStandardError = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		mDataServer = Process.Start(psi);
		mDataServer.ErrorDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("\"GET ")) lock (DataRequests) DataRequests.Add(e.Data); };
		mDataServer.BeginErrorReadLine();
		mDataServer.BeginOutputReadLine();
		WaitPort(DataPort);
	}

	public void StopDataServer()
	{
		Kill(mDataServer);
		mDataServer = null;
	}

	/// <summary>The game server stand-in, listening on each address given (127.0.0.1 by default).</summary>
	public void StartGameServer(params string[] listen)
	{
		List<string> args = new List<string> { "--data", Path.Combine(Repo, "data") };
		foreach (string ip in listen.Length > 0 ? listen : new[] { "127.0.0.1" })
		{
			args.Add("--listen");
			args.Add(ip);
		}
		mGameServer = Start("GameServer.dll", args.ToArray());
		mGameServer.OutputDataReceived += (s, e) => { if (e.Data != null) lock (ServerLog) ServerLog.Add(e.Data); };
		mGameServer.BeginOutputReadLine();
		mGameServer.BeginErrorReadLine();
		WaitPort(5169);
	}

	/// <summary>A command to the game server stand-in (push, ping, close, newday, drop ...).</summary>
	public void Server(string command)
	{
		mGameServer.StandardInput.WriteLine(command);
		mGameServer.StandardInput.Flush();
	}

	/// <summary>Waits until the game server has logged a line containing the text.</summary>
	public bool ServerSaw(string text, double seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (DateTime.Now < end)
		{
			lock (ServerLog)
			{
				if (ServerLog.Any(l => l.Contains(text))) return true;
			}
			Thread.Sleep(50);
		}
		return false;
	}

	/// <summary>The server log's length now, to look for lines written after it.</summary>
	public int Mark()
	{
		lock (ServerLog) return ServerLog.Count;
	}

	/// <summary>Waits until the server logs, after the mark, a line containing the text.</summary>
	public bool SawSince(int mark, string text, double seconds = 10)
	{
		for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(50))
		{
			lock (ServerLog)
			{
				if (ServerLog.Skip(mark).Any(l => l.Contains(text))) return true;
			}
		}
		return false;
	}

	/// <summary>A Player on a device; the same device name keeps its persistent data.</summary>
	public Player Play(string device = "device-1")
	{
		Player p = new Player(Start("Player.dll", "--streaming", Streaming, "--persistent", Path.Combine(Dir, device), "--device", device, "--speed", "4"));
		mPlayers.Add(p);
		return p;
	}

	public void Dispose()
	{
		foreach (Player p in mPlayers) p.Dispose();
		Kill(mGameServer);
		Kill(mDataServer);
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}

	internal static Process Start(string dll, params string[] args)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = Bin,
		};
		psi.ArgumentList.Add(Path.Combine(Bin, dll));
		foreach (string a in args) psi.ArgumentList.Add(a);
		return Process.Start(psi);
	}

	internal static void Kill(Process p)
	{
		if (p == null) return;
		try { if (!p.HasExited) p.Kill(true); p.WaitForExit(5000); } catch (InvalidOperationException) { }
	}

	private static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	private static void WaitPort(int port)
	{
		DateTime end = DateTime.Now.AddSeconds(20);
		while (DateTime.Now < end)
		{
			try
			{
				using (TcpClient c = new TcpClient()) { c.Connect(IPAddress.Loopback, port); return; }
			}
			catch (SocketException) { Thread.Sleep(100); }
		}
		throw new Exception("nothing listens on port " + port);
	}

	/// <summary>The checkout above the test binaries, else the one these sources were built from.</summary>
	private static string FindRepo([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		foreach (string start in new[] { Bin, Path.GetDirectoryName(source) })
		{
			string d = start;
			while (d != null && !File.Exists(Path.Combine(d, "Game.csproj"))) d = Path.GetDirectoryName(d);
			if (d != null) return d;
		}
		return null;
	}
}

/// <summary>A running Player: its stdin commands, and their output up to the "--" line.</summary>
public sealed class Player : IDisposable
{
	private readonly Process mProc;
	public readonly List<string> Errors = new List<string>();

	public Player(Process proc)
	{
		mProc = proc;
		mProc.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Errors) Errors.Add(e.Data); };
		mProc.BeginErrorReadLine();
	}

	public List<string> Do(string command)
	{
		mProc.StandardInput.WriteLine(command);
		mProc.StandardInput.Flush();
		List<string> lines = new List<string>();
		string line;
		while ((line = mProc.StandardOutput.ReadLine()) != null && line != "--") lines.Add(line);
		return lines;
	}

	public List<string> Show(string path = "") { return Do("show " + path); }

	public void Click(string path) { Do("click " + path); }

	public void Wait(double seconds) { Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

	/// <summary>
	/// Runs the game until `show path` prints a line containing the text, for at most that many
	/// game seconds; returns the last output.
	/// </summary>
	public List<string> WaitFor(string path, string text, double seconds = 30)
	{
		List<string> shown = new List<string>();
		for (double t = 0; t <= seconds; t += 0.5)
		{
			shown = Show(path);
			if (shown.Any(l => l.Contains(text))) return shown;
			Wait(0.5);
		}
		throw new Exception("never shown under '" + path + "': " + text + "\nlast:\n" + string.Join("\n", shown) + "\nlog:\n" + string.Join("\n", Errors.Skip(Math.Max(0, Errors.Count - 30))));
	}

	public bool HasExited { get { return mProc.HasExited; } }

	public void Dispose()
	{
		if (!mProc.HasExited)
		{
			try { mProc.StandardInput.WriteLine("quit"); mProc.StandardInput.Flush(); } catch (IOException) { }
			if (!mProc.WaitForExit(5000)) Stage.Kill(mProc);
		}
	}
}
