// Part of the game server stand-in: marks a handler method with the request pair (kind1, kind2) it
// answers. Handlers are `static void Name(Session s, Reader r)` members of the partial class
// Handlers, one file per job area; they are found by reflection at start-up.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GameServer
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class MsgAttribute : Attribute
	{
		public readonly byte K1;
		public readonly byte K2;

		public MsgAttribute(byte k1, byte k2)
		{
			K1 = k1;
			K2 = k2;
		}
	}

	public delegate void Handler(Session s, Reader r);

	public static partial class Handlers
	{
		static Dictionary<int, Handler> sTable;

		/// <summary>Finds every [Msg] method once; a pair claimed twice is a start-up error.</summary>
		public static Dictionary<int, Handler> Table
		{
			get
			{
				if (sTable == null)
				{
					Dictionary<int, Handler> t = new Dictionary<int, Handler>();
					foreach (MethodInfo m in typeof(Handlers).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						foreach (MsgAttribute a in m.GetCustomAttributes<MsgAttribute>())
						{
							int key = a.K1 << 8 | a.K2;
							if (t.ContainsKey(key))
							{
								throw new InvalidOperationException("pair " + a.K1 + "," + a.K2 + " has two handlers");
							}
							t[key] = (Handler)Delegate.CreateDelegate(typeof(Handler), m);
						}
					}
					sTable = t;
				}
				return sTable;
			}
		}
	}
}
