using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The account steps every job test starts from, done as a user does them: clicks on the game's
/// own buttons, waiting on what the screen shows.
/// </summary>
public static class Flows
{
	public const string Device = "device-1";

	/// <summary>The account name a device logs in with (UI001_Start's device login).</summary>
	public static string Account(string device = Device) { return device + "@udid"; }

	/// <summary>
	/// From the title of a new device: device login, the opening story, the name and birthday page,
	/// the questions and their stories, the summary, up to the main screen.
	/// </summary>
	public static void NewRole(Player p, string family = "Sato", string given = "Ken")
	{
		p.WaitFor("UI001_Start", "[UDIDLoginClick]", 90);
		p.Click("UI001_Start/B0");
		Until(p, "UI015_Create/G0/I0 =");
		p.Do("type UI015_Create/G0/I0 " + family);
		p.Do("type UI015_Create/G0/I1 " + given);
		Pick(p, "UI015_Create/G0/L0");
		Pick(p, "UI015_Create/G0/L1");
		p.Click("UI015_Create/G0/B0");
		p.WaitFor("UI_MsgBox2Btn", "[DoOK]");
		p.Click("UI_MsgBox2Btn/B0");
		for (int i = 0; i < 9; i++)
		{
			Until(p, "UI015_Create/G1/B0 [NextQst]");
			p.Click("UI015_Create/G1/B" + (i % 2));
		}
		Until(p, "UI015_Create/G2/B0 [DoOk]");
		p.Click("UI015_Create/G2/B0");
		ToMain(p);
	}

	/// <summary>A Player on the device, logged in with its saved account up to the main screen.</summary>
	public static Player LoggedIn(Stage stage, string device)
	{
		Player p = stage.Play(device);
		Login(p);
		return p;
	}

	/// <summary>Marks the tutorial guides 201-216 done for the device's role, as the game's GM command does.</summary>
	public static void PassGuides(Stage stage, string device)
	{
		stage.Server("mark " + Account(device) + " " + string.Join(" ", Enumerable.Range(201, 16)));
		if (!stage.ServerSaw("mark acc=" + Account(device))) throw new Exception("the tutorial marks were not set");
	}

	/// <summary>A later start on the same device: touch to start with the saved account, up to the main screen.</summary>
	public static List<string> Login(Player p)
	{
		p.WaitFor("UI001_Start", "[TouchScreenClick]", 90);
		p.Click("UI001_Start/B2");
		return ToMain(p);
	}

	/// <summary>The text of the label whose path ends with the given one.</summary>
	public static string Text(List<string> shown, string path)
	{
		string line = shown.FirstOrDefault(l => l.Contains(path + " = "));
		return line == null ? null : line.Substring(line.IndexOf(path + " = ") + path.Length + 3);
	}

	/// <summary>Waits for the one-button box with the text and closes it.</summary>
	public static void Ok(Player p, string text)
	{
		p.WaitFor("UI_MsgBox1Btn", "UI_MsgBox1Btn/UI_MsgBox1Btn/L0 = " + text);
		p.Click("UI_MsgBox1Btn/B0");
	}

	/// <summary>Waits for the two-button box with the text and answers it: B0 yes, B1 no.</summary>
	public static void Yes(Player p, string text, bool yes = true)
	{
		p.WaitFor("UI_MsgBox2Btn", "L0 = " + text);
		p.Click(yes ? "UI_MsgBox2Btn/B0" : "UI_MsgBox2Btn/B1");
	}

	/// <summary>From the menu: the exchange shop, the exchange of the named row and its reward; the shop stays open.</summary>
	public static void Exchange(Player p, int row, string name)
	{
		p.Click("UI001_Menu/Menu/C1/B4");
		p.WaitFor("UI024_Exchange", "item_" + row + "/lblName = " + name);
		p.Click("UI024_Exchange/panList/item_" + row + "/btnExchange_" + row);
		p.WaitFor("UI022_Reward", "reward1/lblRewardNum = x1");
		p.Click("UI022_Reward/UI022_Reward");
	}

	/// <summary>Opens a picker (month or day) and takes its first row: a tap centres it, a second confirms.</summary>
	public static void Pick(Player p, string label)
	{
		p.Click(label);
		p.WaitFor("UI001_Combobox", "item_0 [");
		p.Click("UI001_Combobox/panItemList/item_0");
		p.Click("UI001_Combobox/panItemList/item_0");
	}

	/// <summary>Taps through any story (AVG) until the screen shows the text; returns the screen.</summary>
	public static List<string> Until(Player p, string text, double seconds = 60)
	{
		List<string> shown = new List<string>();
		for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; )
		{
			shown = p.Show("UI Root (2D)");
			if (shown.Any(l => l.Contains(text))) return shown;
			if (shown.Any(l => l.EndsWith("UI012_AvgMode/panChat [PanelChatClick]"))) p.Click("UI012_AvgMode/panChat");
			else p.Wait(0.25);
		}
		throw new Exception("never shown: " + text + "\n" + string.Join("\n", shown) + "\nlog:\n" + string.Join("\n", p.Errors.Skip(Math.Max(0, p.Errors.Count - 30))));
	}

	/// <summary>
	/// Waits for the main screen, closing what pops up over it (tutorial page, daily gift, news)
	/// until it stays clear; or, given a text, until the screen shows that text.
	/// </summary>
	public static List<string> ToMain(Player p, string stop = null)
	{
		int clear = 0;
		for (DateTime end = DateTime.Now.AddSeconds(90); DateTime.Now < end; )
		{
			List<string> shown = Until(p, "UI001_Main/UI001_Main/L1 =");
			if (stop != null && shown.Any(l => l.Contains(stop))) return shown;
			string pop = new[] { "UI_Newbie/UI_Newbie/Pic", "UI001_Daily/UI001_Daily/B1", "UI001_News/UI001_News/btnClose" }
				.FirstOrDefault(b => shown.Any(l => l.Contains(b + " [")));
			if (pop != null)
			{
				p.Click(pop);
				clear = 0;
			}
			else if (++clear == 3)
			{
				return shown;
			}
			p.Wait(0.25);
		}
		throw new Exception("the main screen never cleared");
	}
}

/// <summary>
/// One stage per test class, as the README's start command runs it: two servers on loopback
/// addresses, the data and game servers up, and a role made on device-1 of server 1 (that Player
/// has quit) and marked past every tutorial (guides 201-216), as the game's GM command does, so
/// no guide page pops up in the middle of a test; then logged in once, which takes the day's
/// sign-in gift. Its logins show the login news. A test starts `Stage.Play(Flows.Device)` and
/// `Flows.Login(p)`.
/// </summary>
public class RoleFixture : IDisposable
{
	public readonly Stage Stage = new Stage("1||Server 1||127.0.0.1", "2||Server 2||127.0.0.2");

	public RoleFixture()
	{
		try
		{
			Stage.StartDataServer();
			Stage.StartGameServer("127.0.0.1", "127.0.0.2");
			using (Player p = Stage.Play(Flows.Device)) Flows.NewRole(p);
			Flows.PassGuides(Stage, Flows.Device);
			using (Player p = Stage.Play(Flows.Device)) Flows.Login(p);
		}
		catch
		{
			Stage.Dispose();
			throw;
		}
	}

	public void Dispose() { Stage.Dispose(); }
}

/// <summary>Runs a class's tests in the order of their names: each goes on from the world the ones before left.</summary>
public class NameOrder : Xunit.Sdk.ITestCaseOrderer
{
	public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : Xunit.Abstractions.ITestCase
	{
		return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
	}
}
