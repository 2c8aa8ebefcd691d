// Stand-in for the Unity player: loads the first scene, runs the frames and takes the player's commands on stdin.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Usage: Player [--streaming DIR] [--persistent DIR] [--device ID] [--speed N]
	/// [--scene Main|AvgEditor|CharacterView]
	/// Commands, one a line: click PATH | drag PATH DX DY | type PATH TEXT | key escape | pause |
	/// resume | wait SECONDS | show [PATH] | quit. Each command's output ends with a line "--".
	/// </summary>
	public static class Program
	{
		private static readonly BlockingCollection<string> sCommands = new BlockingCollection<string>();
		private static float sSpeed = 1f;
		private static readonly Stopwatch sClock = Stopwatch.StartNew();
		private static double sNextFrame;

		public static int Main(string[] args)
		{
			string streaming = "build/streaming";
			string persistent = "build/persistent";
			string device = "device-1";
			string scene = "Main";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--streaming": streaming = args[i + 1]; break;
					case "--persistent": persistent = args[i + 1]; break;
					case "--device": device = args[i + 1]; break;
					case "--speed": sSpeed = float.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
					case "--scene": scene = args[i + 1]; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			persistent = Path.GetFullPath(persistent);
			Directory.CreateDirectory(persistent);
			Host.Init(persistent, Path.GetFullPath(streaming), persistent, device);
			ChildLookupJoin.Apply();
			TownPrefabs.Apply();
			switch (scene)
			{
				case "Main": Scenes.LoadMain(); break;
				case "AvgEditor": Scenes.LoadAvgEditor(); break;
				case "CharacterView": Scenes.LoadCharacterView(); break;
				default: Console.Error.WriteLine("unknown scene " + scene); return 2;
			}

			Thread reader = new Thread(ReadCommands) { IsBackground = true };
			reader.Start();

			while (!Host.QuitRequested)
			{
				string line;
				if (sCommands.TryTake(out line))
				{
					Run(line);
					Console.WriteLine("--");
					continue;
				}
				RunFrame();
			}
			return 0;
		}

		private static void ReadCommands()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length > 0)
				{
					sCommands.Add(line.Trim());
				}
			}
			sCommands.Add("quit");
		}

		/// <summary>One frame, paced to about 60 a second of game time divided by the speed.</summary>
		private static void RunFrame()
		{
			Host.Frame();
			sNextFrame += Host.TimeStep / sSpeed;
			double wait = sNextFrame - sClock.Elapsed.TotalSeconds;
			if (wait > 0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			else if (wait < -0.25)
			{
				sNextFrame = sClock.Elapsed.TotalSeconds;
			}
		}

		private static void Run(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			switch (parts[0])
			{
				case "click": Click(arg); break;
				case "drag": Drag(arg); break;
				case "type": Type(arg); break;
				case "key":
					if (arg == "escape") Host.PressKey(KeyCode.Escape);
					else Console.WriteLine("unknown key " + arg);
					break;
				case "pause": Host.Pause(true); break;
				case "resume": Host.Pause(false); break;
				case "wait":
					int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Host.TimeStep);
					for (int i = 0; i < frames && !Host.QuitRequested; i++) RunFrame();
					break;
				case "show": Show(arg); break;
				case "quit": Host.Quit(); break;
				default: Console.WriteLine("unknown command " + parts[0]); break;
			}
		}

		/// <summary>
		/// A tap: on a 2D widget (under the UI root, on the default layer that the screens' objects
		/// have), as NGUI's camera delivers it; on a 3D object (the town's, or a touch point of a
		/// model on a story's stage, on its own layer), a touch whose raycast hits it.
		/// </summary>
		private static void Click(string path)
		{
			GameObject go = Find(path);
			if (go == null)
			{
				Console.WriteLine("not found " + path);
				return;
			}
			if (FullPath(go).StartsWith("UI Root (2D)/") && go.layer == 0)
			{
				if (!UICamera.Click(go)) Console.WriteLine("not clickable " + path);
			}
			else
			{
				Host.Touch(go);
			}
		}

		/// <summary>
		/// A drag on a 2D widget, as NGUI's camera delivers it: the finger goes down on it, moves by
		/// DX, DY screen pixels (right and up), at most 20 a frame with one OnDrag a frame, and lifts.
		/// </summary>
		private static void Drag(string arg)
		{
			string[] parts = arg.Split(' ');
			float dx = 0f, dy = 0f;
			NumberStyles num = NumberStyles.Float;
			if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], num, CultureInfo.InvariantCulture, out dx)
				|| !float.TryParse(parts[parts.Length - 1], num, CultureInfo.InvariantCulture, out dy))
			{
				Console.WriteLine("usage: drag PATH DX DY");
				return;
			}
			string path = string.Join(" ", parts, 0, parts.Length - 2);
			GameObject go = Find(path);
			if (go == null)
			{
				Console.WriteLine("not found " + path);
				return;
			}
			if (!UICamera.Press(go))
			{
				Console.WriteLine("not draggable " + path);
				return;
			}
			int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 20f));
			for (int i = 0; i < steps && !Host.QuitRequested; i++)
			{
				RunFrame();
				UICamera.Drag(new Vector2(dx / steps, dy / steps));
			}
			RunFrame();
			UICamera.Release();
		}

		private static void Type(string arg)
		{
			string[] parts = arg.Split(new[] { ' ' }, 2);
			GameObject go = Find(parts[0]);
			if (go == null)
			{
				Console.WriteLine("not found " + parts[0]);
				return;
			}
			UICamera.Type(go, parts.Length > 1 ? parts[1] : string.Empty);
		}

		/// <summary>
		/// Prints each active label and input under the path, each popup list with its selection
		/// (an open one's items are labels), and each button with its handler.
		/// </summary>
		private static void Show(string path)
		{
			List<GameObject> tops = new List<GameObject>();
			if (path.Length == 0) tops.AddRange(Host.Roots);
			else
			{
				GameObject go = Find(path);
				if (go == null)
				{
					Console.WriteLine("not found " + path);
					return;
				}
				tops.Add(go);
			}
			foreach (GameObject top in tops)
			{
				if (top.activeInHierarchy) Print(top);
			}
		}

		private static void Print(GameObject go)
		{
			UIInput input = Peek<UIInput>(go);
			UILabel label = Peek<UILabel>(go);
			UIButtonMessage button = Peek<UIButtonMessage>(go);
			UIPopupList popup = Peek<UIPopupList>(go);
			if (input != null) Console.WriteLine(FullPath(go) + " = " + input.text);
			else if (label != null) Console.WriteLine(FullPath(go) + " = " + label.text);
			else if (popup != null) Console.WriteLine(FullPath(go) + " = " + popup.selection);
			if (button != null) Console.WriteLine(FullPath(go) + " [" + button.functionName + "]");
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeSelf) Print(child.gameObject);
			}
		}

		/// <summary>Looks for a component without adding one (GetComponent fills in blank layouts).</summary>
		private static T Peek<T>(GameObject go) where T : Component
		{
			T[] all = go.GetComponents<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// The active object whose path ends with the given segments; unlike GameObject.Find it
		/// never makes a missing child of a blank layout.
		/// </summary>
		private static GameObject Find(string path)
		{
			string[] segs = path.Trim('/').Split('/');
			foreach (GameObject root in Host.Roots)
			{
				GameObject hit = FindUnder(root, segs);
				if (hit != null) return hit;
			}
			return null;
		}

		private static GameObject FindUnder(GameObject go, string[] segs)
		{
			if (!go.activeInHierarchy) return null;
			if (Matches(go, segs)) return go;
			foreach (Transform child in go.transform)
			{
				GameObject hit = FindUnder(child.gameObject, segs);
				if (hit != null) return hit;
			}
			return null;
		}

		private static bool Matches(GameObject go, string[] segs)
		{
			Transform t = go.transform;
			for (int i = segs.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != segs[i]) return false;
				t = t.parent;
			}
			return true;
		}

		private static string FullPath(GameObject go)
		{
			return go.transform.parent == null ? go.name : FullPath(go.transform.parent.gameObject) + "/" + go.name;
		}
	}
}
