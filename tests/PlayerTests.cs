/*
 * Drives the game client through its screens against a server, one xUnit test per job, and checks
 * both what the screens show (WaitFor, Show) and what the server logged (Saw). Each test opens a
 * Player with Start, which logs in on the stage's device. Set changes the role on the server by a
 * test command and waits for the server to confirm it, so later taps see the new value. Tap and
 * Menu retry taps the main screen may not take yet, and Told closes one-button message boxes. All
 * tests share the fixture's stage and one account, so each test sets values like gems itself
 * before it relies on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Club, energy items, missions, tutorial, achievements, player info and
/// settings, each run from the start with the saved role of the class's stage.
/// </summary>
public class PlayerTests : IClassFixture<RoleFixture>
{
	private readonly Stage stage;
	/// <summary>
	/// Account of the role these tests play (Flows.Account with no device), computed once and put
	/// into every server log line the tests expect.
	/// </summary>
	private static readonly string Acc = Flows.Account();

	public PlayerTests(RoleFixture f) { stage = f.Stage; }

	/// <summary>
	/// Opens a player on the stage's device and logs in. Callers dispose it with using, so a test
	/// that opens two in turn gets a fresh login each time.
	/// </summary>
	private Player Start()
	{
		Player p = stage.Play(Flows.Device);
		Flows.Login(p);
		return p;
	}

	/// <summary>A server log line must come (the request reached it and was handled so).</summary>
	private void Saw(string text)
	{
		// Returns as soon as ServerSaw finds the text. Otherwise the test fails and lists the last
		// 25 server log lines, read under the log's lock: with 40 lines it skips 15, with 10 it
		// shows all 10.
		if (stage.ServerSaw(text, 20)) return;
		lock (stage.ServerLog) Assert.Fail("server never logged: " + text + "\n" + string.Join("\n", stage.ServerLog.Skip(Math.Max(0, stage.ServerLog.Count - 25))));
	}

	/// <summary>A test command that sets role values, then waits until the server did it.</summary>
	private void Set(string key, int value)
	{
		// The command and the awaited log line carry the same key and value: Set("gem", 100) sends
		// "set <acc> gem 100" and waits for "set acc=<acc> gem=100". So the value is in place
		// before the next tap reaches the server.
		stage.Server("set " + Acc + " " + key + " " + value);
		Saw("set acc=" + Acc + " " + key + "=" + value);
	}

	/// <summary>The device stand-in (stderr) logs a call that contains the text and ends so.</summary>
	private static void DeviceLogged(Player p, string text, string end)
	{
		// Polls p.Errors every 100 ms under its lock for a line that contains the text and ends
		// with end. The last check runs just before the 5-second deadline is tested, after which
		// the test fails and prints every line.
		for (DateTime stop = DateTime.Now.AddSeconds(5); ; System.Threading.Thread.Sleep(100))
		{
			lock (p.Errors) if (p.Errors.Any(l => l.Contains(text) && l.EndsWith(end))) return;
			if (DateTime.Now > stop) lock (p.Errors) Assert.Fail(text + "..." + end + " not logged:\n" + string.Join("\n", p.Errors));
		}
	}

	/// <summary>
	/// Taps something of the town or the main screen until what it opens shows: neither takes
	/// taps while the camera effect after a login runs.
	/// </summary>
	private static List<string> Tap(Player p, string target, string path, string text)
	{
		// Clicks, then waits up to 2 for the screen. The filter swallows a failure only while i <
		// 5, so there are at most six clicks and the sixth failure propagates. The lines WaitFor
		// returned go back to the caller to search.
		for (int i = 0; ; i++)
		{
			p.Click(target);
			try { return p.WaitFor(path, text, 2); }
			catch (Exception) when (i < 5) { }
		}
	}

	private static void Menu(Player p, string button)
	{
		// The menu counts as open once its [Setting] button shows; only then is the path under
		// Menu tapped, e.g. C1/B3 for the settings screen.
		Tap(p, "UI001_Main/B2", "UI001_Menu", "[Setting]");
		p.Click("UI001_Menu/Menu/" + button);
	}

	/// <summary>Closes a message box that must show the text.</summary>
	private static void Told(Player p, string text)
	{
		p.WaitFor("UI_MsgBox1Btn", text);
		p.Click("UI_MsgBox1Btn/B0");
	}

	[Fact]
	public void ClubJoinTrainAndNoSecondChange()
	{
		using (Player p = Start())
		{
			// Joining the first club is not a change: the server logs isChange=0, and the same
			// button then reads Train.
			Tap(p, "T_School/SignClub", "UI016_ClubList", "B0 [SelClub]");
			p.Click("UI016_ClubList/B0");
			p.WaitFor("UI016_Club/G0/L0", "Tennis Club");
			p.Click("UI016_Club/B1");
			Flows.Yes(p, "Join this club?");
			Saw("club change acc=" + Acc + " club=1 isChange=0");
			p.WaitFor("UI016_Club/B1/L0", "Train");

			p.Click("UI016_Club/B1");
			// One training is logged as level 1 with 10 exp, and the screen shows 50.00%.
			Saw("club train acc=" + Acc + " club=1 lv=1 exp=10");
			p.WaitFor("UI016_Club/G0/L3", "50.00%");

			// B2 goes back to the list. Joining a second club is logged as a change (isChange=1),
			// so a third try is refused with a message box.
			p.Click("UI016_Club/B2");
			p.WaitFor("UI016_ClubList", "B1 [SelClub]");
			p.Click("UI016_ClubList/B1");
			p.WaitFor("UI016_Club/G0/L0", "Music Club");
			p.Click("UI016_Club/B1");
			Flows.Yes(p, "Join this club?");
			Saw("club change acc=" + Acc + " club=2 isChange=1");
			p.Click("UI016_Club/B2");
			p.WaitFor("UI016_ClubList", "B2 [SelClub]");
			p.Click("UI016_ClubList/B2");
			p.WaitFor("UI016_Club/G0/L0", "Art Club");
			p.Click("UI016_Club/B1");
			Told(p, "You have already changed clubs.");
		}
	}

	[Fact]
	public void EnergyPricesCapPurchaseAndCard()
	{
		using (Player p = Start())
		{
			// The first session redeems the ENERGY code on the settings screen. The second
			// session, after a new login, works on the energy screen.
			Menu(p, "C1/B3");
			p.WaitFor("UI021_Setting", "[B_GetItem]");
			p.Do("type UI021_Setting/P1/G1/G2/I1 ENERGY");
			p.Click("UI021_Setting/P1/G1/G2/B0");
			Told(p, "Code accepted.");
		}
		using (Player p = Start())
		{
			// With 0 gems the purchase is refused. With 100 it goes through, and the server's buy
			// line shows 80 left after the 20-gem price.
			Set("gem", 0);
			Tap(p, "UI001_Main/B4", "UI011_Energy/G1/G0/L2", "= 1");
			Saw("item price item=8 price=20 acc=" + Acc);
			p.Click("UI011_Energy/G4/B1");
			Flows.Yes(p, "Spend 20 gems for +5 max action points?");
			Told(p, "Not enough gems.");

			Set("gem", 100);
			p.Click("UI011_Energy/G4/B1");
			Flows.Yes(p, "Spend 20 gems for +5 max action points?");
			Told(p, "Max action points are now");
			Saw("item buy ok item=8 price=20 gem=80 acc=" + Acc);

			// L3 reads 1. B0 then uses one card, which the server logs with left=0, and reopening
			// the screen shows 0.
			p.WaitFor("UI011_Energy/G4/L3", "= 1");
			p.Click("UI011_Energy/G1/G0/B0");
			Saw("card use kind=1 slot=1 left=0");
			Tap(p, "UI001_Main/B4", "UI011_Energy/G1/G0/L2", "= 0");
		}
	}

	[Fact]
	public void MissionClaimRewardsLevelUpWithdrawsAndTellsAStory()
	{
		using (Player p = Start())
		{
			// Tap returns the list lines; the row's own name is the path segment before "lblName".
			// For a line such as "…/panMissionList/Item3/lblName = Savings", splitting on '/',
			// reversing and skipping one gives "Item3".
			string savings = Tap(p, "UI001_Main/B0", "UI006_Mission/panMissionList", "lblName = Savings").First(l => l.EndsWith("lblName = Savings"));
			p.Click("UI006_Mission/panMissionList/" + savings.Split('/').Reverse().Skip(1).First());
			p.WaitFor("UI006_Mission/grpMissionInfo/panInfo/lblTips", "Save up coins (1000/1000)");
			p.Click("UI006_Mission/grpMissionInfo/panReward/btnFinish");
			p.WaitFor("UI022_Reward", "reward1/lblRewardNum = x50");
			Saw("mission 11 claimed acc=" + Acc);
			// Claiming one mission makes the server log a second mission withdrawn for the new
			// level and a third that starts a story, shown on the story screen.
			Saw("mission 12 withdrawn (level 2 > 1) acc=" + Acc);
			Saw("mission 13 story avg=9610 acc=" + Acc);
			p.WaitFor("UI012_AvgMode", "The school festival is coming up soon.");

			// Closing the reward screen brings up the level-up screen, with 2 in L1 and 1 in L0,
			// as in the server's "level 2 > 1".
			p.Click("UI022_Reward/UI022_Reward");
			var lvUp = p.WaitFor("UI022_LvUp", "L1 = 2");
			Assert.Contains(lvUp, l => l.EndsWith("UI022_LvUp/L0 = 1"));
			p.Wait(1.5);
			p.Click("UI022_LvUp/S0");
			// After the level-up screen closes, the mission list must show Festival Prep and
			// neither New Student nor Savings.
			var list = Flows.Until(p, "lblName = Festival Prep");
			Assert.DoesNotContain(list, l => l.EndsWith("lblName = New Student") || l.EndsWith("lblName = Savings"));
		}
	}

	[Fact]
	public void TutorialRewardGuideThenMissionGuide()
	{
		// A separate device, tutor, makes a new role so its tutorial state is its own. The mark
		// command then sets the listed values on that account, and the test waits for the server
		// to confirm before starting the device again.
		using (Player p = stage.Play("tutor")) Flows.NewRole(p, "Ito", "Ryo");
		stage.Server("mark tutor@udid 202 205 206");
		Saw("mark acc=tutor@udid");
		using (Player p = stage.Play("tutor"))
		{
			p.WaitFor("UI001_Start", "[TouchScreenClick]", 90);
			p.Click("UI001_Start/B2");
			Flows.Until(p, "UI_Newbie/Label = Finished missions give rewards. Claim them here.");
			p.Click("UI_Newbie/Pic");
			// Each tap on the guide picture moves to the next step. The first tap makes the client
			// send a message the server logs, and the second records one more mark.
			Saw("send 6,11 len=7 acc=tutor@udid");
			p.WaitFor("UI_Newbie/Label", "Missions arrive by phone. Check them often.");
			p.Click("UI_Newbie/Pic");
			Saw("mark 207 set acc=tutor@udid");
		}
	}

	[Fact]
	public void AchievementListAndClaim()
	{
		using (Player p = Start())
		{
			// C1/B2 opens achievements with 3 as the page count. Page 0 leads to Piggy Bank, whose
			// claim the server logs before the reward screen shows x3.
			Menu(p, "C1/B2");
			p.WaitFor("UI020_Achievement/grpInfo/lblPage1Max", "= 3");
			p.Click("UI020_Achievement/grpPageButton/btnPage0");
			p.WaitFor("UI020_AchievementInfo/grpInfo/lblAchName", "Piggy Bank");
			p.Click("UI020_AchievementInfo/grpInfo/btnFinish");
			Saw("achievement 7 claimed acc=" + Acc);
			p.WaitFor("UI022_Reward", "reward1/lblRewardNum = x3");
		}
	}

	[Fact]
	public void PlayerInfoNameForGemsAndHeadPicture()
	{
		using (Player p = Start())
		{
			// With gems at 0, the rename is refused only after every input and both confirmations;
			// with 100 gems the same button succeeds.
			Set("gem", 0);
			Menu(p, "C0/B0");
			p.WaitFor("UI010_PlayerInfo", "B4 [B_ChgName]");
			p.Click("UI010_PlayerInfo/B4");
			Flows.Yes(p, "Changing the name costs 30 gems.");
			p.Do("type UI010_PlayerInfo/pEditName/I0 Mori");
			p.Do("type UI010_PlayerInfo/pEditName/I1 Jun");
			Flows.Pick(p, "UI010_PlayerInfo/pEditName/L0");
			Flows.Pick(p, "UI010_PlayerInfo/pEditName/L1");
			p.Click("UI010_PlayerInfo/pEditName/B0");
			Flows.Yes(p, "Change the name to MoriJun for 30 gems?");
			Told(p, "Not enough gems.");

			Set("gem", 100);
			p.Click("UI010_PlayerInfo/pEditName/B0");
			Flows.Yes(p, "Change the name to MoriJun for 30 gems?");
			Told(p, "Your name and birthday were changed.");
			p.WaitFor("UI010_PlayerInfo/G0/L6", "= MoriJun");
			// The screen shows the two names joined, while the server's line keeps them apart.
			Saw("name change acc=" + Acc + " name=Mori Jun");

			// B3 opens the bag on its card page. Choosing CARD1 and then B2 sets the head picture,
			// and B1 on the info screen resets it.
			p.Click("UI010_PlayerInfo/B3");
			p.WaitFor("UI003_Bag/G1/P3", "CARD1/UI_Card/L0");
			p.Click("UI003_Bag/G1/P3/CARD1");
			p.Click("UI003_Bag/G1/P4/B2");
			Saw("head picture card=");
			p.WaitFor("UI010_PlayerInfo", "B1 [Reset]");
			p.Click("UI010_PlayerInfo/B1");
			Saw("head picture reset acc=" + Acc);
			// OK went back while the list's pictures still loaded: the card screens still open.
			p.Click("UI010_PlayerInfo/B3");
			p.WaitFor("UI003_Bag/G1/P3", "CARD1/UI_Card/L0");
		}
	}

	[Fact]
	public void SettingsSwitchesPagesCodesAndFacebook()
	{
		// Each entry names a switch and the state it must show after one tap; the part before '/'
		// is the button tapped. For example, "B9/L0 = ON" taps B9.
		string[] switches = { "B2/L0 = OFF", "B3/L0 = OFF", "B9/L0 = ON", "B11/L0 = OFF" };
		using (Player p = Start())
		{
			Menu(p, "C1/B3");
			p.WaitFor("UI021_Setting/P1/G1/G1/L1NumNow", "= 0");
			Saw("settings open acc=" + Acc);
			foreach (string s in switches) p.Click("UI021_Setting/P1/G1/" + s.Split('/')[0]);
			// The music slider, off now: dragged halfway along it turns the music on, back to its start off.
			p.Do("drag UI021_Setting/P1/G1/Slider0 0.5 0");
			p.WaitFor("UI021_Setting/P1/G1/B2/L0", "= ON");
			p.Do("drag UI021_Setting/P1/G1/Slider0 -1 0");
			// After the slider is back, the group is read once and all four entries must hold,
			// including B2 at OFF.
			var shown = p.Show("UI021_Setting/P1/G1");
			foreach (string s in switches) Assert.Contains(shown, l => l.EndsWith(s));

			// Five buttons each open a web page on the device. Each URL ending, closing
			// parenthesis included, must end some logged ShowWebPage call.
			foreach (string b in new[] { "B5", "B6", "B7", "B8", "G1/B0" }) p.Click("UI021_Setting/P1/G1/" + b);
			foreach (string url in new[] { "http://sk.gameportal.example)", "/report)", "http://sk.guide.gameportal.example/)", "ExampleFanPage)", "/number)" })
			{
				DeviceLogged(p, "AndroidKit.ShowWebPage(", url);
			}

			// The same code twice is first accepted, then refused as used; an unknown and an
			// expired code follow. The server's ret=3 line belongs to the expired one.
			foreach (var c in new[] { ("WELCOME", "Code accepted."), ("WELCOME", "already used"), ("NOPE", "not valid"), ("SPRING", "expired") })
			{
				p.Do("type UI021_Setting/P1/G1/G2/I1 " + c.Item1);
				p.Click("UI021_Setting/P1/G1/G2/B0");
				Told(p, c.Item2);
			}
			Saw("serial code \"SPRING\" ret=3 acc=" + Acc);

			// B4 is the Facebook sign-in, which the test expects to fail with a message box.
			p.Click("UI021_Setting/P1/G1/B4");
			Told(p, "Sign-in failed.");
		}
		using (Player p = Start())
		{
			Menu(p, "C1/B3");
			// A new login must show every switch as it was left, so the settings outlive the
			// session.
			var shown = p.WaitFor("UI021_Setting/P1/G1", "B11/L0 = OFF");
			foreach (string s in switches) Assert.Contains(shown, l => l.EndsWith(s));
		}
	}
}
