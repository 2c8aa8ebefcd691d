// Part of the game server stand-in: one client connection. It sends 1,1 on accept, reads frames,
// dispatches each to its [Msg] handler under the World lock and logs every frame in and out.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public sealed class Session
	{
		static int sNextId;

		/// <summary>The session whose request this thread is handling (for the log order).</summary>
		[ThreadStatic]
		public static Session Current;

		public readonly World World;
		public readonly int Id;
		/// <summary>Set by the login handler once the account is known.</summary>
		public Account Account;
		/// <summary>Account name of a login request that did not (yet) reach an account, for the log.</summary>
		public string LoginName;

		readonly Socket mSocket;
		readonly object mSendLock = new object();
		readonly FrameCodec mCodec = new FrameCodec();
		Frame mPendingRecv;
		volatile bool mOpen = true;

		public Session(World world, Socket socket)
		{
			World = world;
			mSocket = socket;
			Id = Interlocked.Increment(ref sNextId);
		}

		public bool IsOpen { get { return mOpen; } }

		public string AccName
		{
			get
			{
				if (Account != null) return Account.Name;
				if (!string.IsNullOrEmpty(LoginName)) return LoginName;
				return "-";
			}
		}

		string Tail { get { return " acc=" + AccName + " srv=" + World.Address + " conn=" + Id; } }

		public void Start()
		{
			Thread t = new Thread(Run);
			t.IsBackground = true;
			t.Start();
		}

		void Run()
		{
			Log.Line("connect" + Tail);
			lock (World.Lock)
			{
				World.Sessions.Add(this);
				Send(1, 1, new Writer());
			}
			byte[] buf = new byte[65536];
			try
			{
				while (mOpen)
				{
					int n = mSocket.Receive(buf);
					if (n <= 0)
					{
						break;
					}
					foreach (Frame f in mCodec.Feed(buf, n))
					{
						lock (World.Lock)
						{
							Dispatch(f);
						}
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			Close("closed by client");
		}

		void Dispatch(Frame f)
		{
			mPendingRecv = f;
			Current = this;
			try
			{
				Handle(f);
			}
			finally
			{
				Current = null;
			}
		}

		void Handle(Frame f)
		{
			Handler h;
			if (Handlers.Table.TryGetValue(f.K1 << 8 | f.K2, out h))
			{
				try
				{
					h(this, new Reader(f.Payload));
					Handlers.TrackRoad(this, f.K1, f.K2);
				}
				catch (Exception e)
				{
					FlushRecvLog();
					Log.Line("error " + f.K1 + "," + f.K2 + Tail + " " + e.GetType().Name + ": " + e.Message);
				}
				FlushRecvLog();
			}
			else
			{
				FlushRecvLog();
				Log.Line("unhandled " + f.K1 + "," + f.K2 + Tail);
			}
		}

		/// <summary>
		/// The recv line is written when the handler first sends, or when it returns, so a login
		/// request is logged with the account it names.
		/// </summary>
		public void FlushRecvLog()
		{
			if (mPendingRecv != null)
			{
				Frame f = mPendingRecv;
				mPendingRecv = null;
				Log.Line("recv " + f.K1 + "," + f.K2 + " len=" + f.Length + Tail);
			}
		}

		public void Send(byte k1, byte k2, Writer w)
		{
			Send(k1, k2, w.ToArray());
		}

		public void Send(byte k1, byte k2, byte[] payload)
		{
			FlushRecvLog();
			byte[] frame = FrameCodec.Encode(k1, k2, payload);
			if (!mOpen)
			{
				Log.Line("nosend " + k1 + "," + k2 + " len=" + frame.Length + Tail);
				return;
			}
			Log.Line("send " + k1 + "," + k2 + " len=" + frame.Length + Tail);
			lock (mSendLock)
			{
				try
				{
					mSocket.Send(frame);
				}
				catch (SocketException)
				{
					Close("send failed");
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		/// <summary>Closes the connection normally (FIN).</summary>
		public void Close(string why)
		{
			if (!mOpen)
			{
				return;
			}
			mOpen = false;
			try
			{
				mSocket.Shutdown(SocketShutdown.Both);
			}
			catch
			{
			}
			mSocket.Close();
			lock (World.Lock)
			{
				World.Sessions.Remove(this);
			}
			Log.Line("disconnect" + Tail + " (" + why + ")");
		}

		/// <summary>
		/// Drops the connection with a reset, so the client's next send fails at once (its
		/// ConnectError 3), as a lost link does.
		/// </summary>
		public void Drop()
		{
			if (!mOpen)
			{
				return;
			}
			try
			{
				mSocket.LingerState = new LingerOption(true, 0);
			}
			catch
			{
			}
			mOpen = false;
			mSocket.Close();
			lock (World.Lock)
			{
				World.Sessions.Remove(this);
			}
			Log.Line("disconnect" + Tail + " (dropped)");
		}
	}
}
