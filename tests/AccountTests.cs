/*
 * Drives the game client end to end for account and session flows. Each test starts a Player for a
 * device on the shared Stage, clicks UI paths and waits for lines of the shown UI tree, then
 * checks the Stage's server log. Server events such as a new day, a dropped link or pushes are
 * triggered with stage.Server commands between or during sessions. The log persists across tests,
 * so LogAfter and SawAfter cut it at the last line holding a marker and count only what follows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

/// <summary>
/// Log in, create a character, reach the main screen, and the session around it
/// (server list, Facebook, dropped links, pushes, quitting, login news).
/// </summary>
public class AccountTests : IClassFixture<RoleFixture>
{
	/// <summary>
	/// Comes from the class fixture, so every test here shares one stage and one growing server
	/// log; a plain ServerSaw check can match lines left by an earlier test.
	/// </summary>
	private readonly Stage stage;

	public AccountTests(RoleFixture f) { stage = f.Stage; }

	/// <summary>The server log after the last line containing the text.</summary>
	private List<string> LogAfter(string text)
	{
		lock (stage.ServerLog)
		{
			// With no line holding the text, FindLastIndex gives -1 and Skip(0) returns the whole
			// log; with lines [a, mark, b, c] and text "mark", i is 1 and the result is [b, c],
			// copied out so callers can use it after the lock is released.
			int i = stage.ServerLog.FindLastIndex(l => l.Contains(text));
			return stage.ServerLog.Skip(i + 1).ToList();
		}
	}

	/// <summary>Waits until a line with the text follows the last line with the mark.</summary>
	private bool SawAfter(string mark, string text)
	{
		// Up to 100 checks, sleeping 100 ms after each miss, so about ten seconds before giving up
		// with false.
		for (int i = 0; i < 100; i++, Thread.Sleep(100))
		{
			if (LogAfter(mark).Any(l => l.Contains(text))) return true;
		}
		return false;
	}

	[Fact]
	public void DeviceLoginCreatesARoleAndShowsItOnTheMainScreen()
	{
		using (Player p = stage.Play("device-2"))
		{
			Flows.NewRole(p, "Mori", "Aki");
			List<string> main = p.Show("UI001_Main");
			Assert.Equal("1", Flows.Text(main, "UI001_Main/L1"));
			Assert.Equal("1,000", Flows.Text(main, "UI001_Main/L0"));
			Assert.Equal("10", Flows.Text(main, "UI001_Main/B6/L0"));
			Assert.Equal("30", Flows.Text(main, "UI001_Main/B4/L0"));
			Assert.Equal("30", Flows.Text(main, "UI001_Main/B4/L1"));
			p.Click("UI001_Main/B2");
			p.WaitFor("UI001_Menu", "[PlayerInfo]");
			p.Click("UI001_Menu/Menu/C0/B0");
			p.WaitFor("UI010_PlayerInfo", "= MoriAki");
		}
		// These run after the player is disposed and search the whole server log; the create line
		// must carry both names joined by a space.
		Assert.True(stage.ServerSaw("send 2,1 len=6 acc=device-2@udid"));
		Assert.True(stage.ServerSaw("create ok acc=device-2@udid name=Mori Aki"));
	}

	[Fact]
	public void ADirtyEmptyOrLongNameStaysOnTheNamePage()
	{
		using (Player p = stage.Play("device-5"))
		{
			p.WaitFor("UI001_Start", "[UDIDLoginClick]", 90);
			p.Click("UI001_Start/B0");
			Flows.Until(p, "UI015_Create/G0/I0 =");
			p.Do("type UI015_Create/G0/I0 admin");
			p.Do("type UI015_Create/G0/I1 Ken");
			Flows.Pick(p, "UI015_Create/G0/L0");
			Flows.Pick(p, "UI015_Create/G0/L1");
			p.Click("UI015_Create/G0/B0");
			p.WaitFor("UI_MsgBox1Btn", "This name has a word that is not allowed.");
			p.Click("UI_MsgBox1Btn/B0");

			// Typing with no text leaves the first-name field empty; the page must still show the
			// SetDay handler on G0/L1 and no GoToP1 button.
			p.Do("type UI015_Create/G0/I0");
			Flows.Pick(p, "UI015_Create/G0/L0");
			Flows.Pick(p, "UI015_Create/G0/L1");
			List<string> page = p.Show("UI015_Create");
			Assert.Contains(page, l => l.EndsWith("G0/L1 [SetDay]"));
			Assert.DoesNotContain(page, l => l.EndsWith("[GoToP1]"));

			// Nine letters, one past the limit of 8 that the message names.
			p.Do("type UI015_Create/G0/I0 Yamamotoo");
			Flows.Pick(p, "UI015_Create/G0/L0");
			Flows.Pick(p, "UI015_Create/G0/L1");
			page = p.Show("UI015_Create");
			Assert.Equal("Too long: 8 characters at most.", Flows.Text(page, "G0/L2"));
			Assert.DoesNotContain(page, l => l.EndsWith("[GoToP1]"));
		}
		Assert.DoesNotContain(stage.ServerLog.ToArray(), l => l.Contains("create") && l.Contains("device-5"));
	}

	[Fact]
	public void TouchToStartLogsInTheSavedRoleAndTheNextDayOpensTheDailyGift()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
		}
		stage.Server("newday " + Flows.Account());
		Assert.True(stage.ServerSaw("newday acc=" + Flows.Account()));
		using (Player p = stage.Play(Flows.Device))
		{
			p.WaitFor("UI001_Start", "[TouchScreenClick]", 90);
			p.Click("UI001_Start/B2");
			Flows.ToMain(p, "UI001_Daily/UI001_Daily/B1 [B_Back]");
			// The newday line is the marker, so a daily gift line from an earlier day cannot
			// satisfy this check.
			Assert.True(SawAfter("newday acc=" + Flows.Account(), "daily: gift"));
			p.Click("UI001_Daily/B1");
			List<string> main = Flows.ToMain(p);
			Assert.DoesNotContain(main, l => l.Contains("UI001_Daily"));
		}
		Assert.True(stage.ServerSaw("login ok acc=" + Flows.Account() + " plId=100001 role=yes"));
	}

	[Fact]
	public void TheServerListLogsInOnTheOtherServer()
	{
		using (Player p = stage.Play("device-3"))
		{
			List<string> title = p.WaitFor("UI001_Start", "[ShowSvrListClick]", 90);
			Assert.Contains(title, l => l.EndsWith("item_1/lblName = Server 2"));
			p.Click("UI001_Start/panSvrSel/panSvrList/item_1/cbxChk");
			p.Click("UI001_Start/panSvrSel/btnChgSvr");
			p.Click("UI001_Start/B0");
			p.WaitFor("UI012_AvgMode", "[PanelChatClick]");
		}
		// The second list entry carries a different server address and player id, and role=no
		// because this device has no role on that server.
		Assert.True(stage.ServerSaw("login ok acc=device-3@udid plId=200001 role=no version=10131 type=0 srv=127.0.0.2"));
	}

	[Fact]
	public void TheRefusedFacebookLoginGivesTheButtonsBack()
	{
		using (Player p = stage.Play("device-4"))
		{
			p.WaitFor("UI001_Start", "[FBLogin]", 90);
			p.Click("UI001_Start/B1");
			p.Wait(0.5);
			List<string> title = p.Show("UI001_Start");
			Assert.Contains(title, l => l.EndsWith("B0 [UDIDLoginClick]"));
			Assert.Contains(title, l => l.EndsWith("B1 [FBLogin]"));
		}
		Assert.DoesNotContain(stage.ServerLog.ToArray(), l => l.Contains("@fb"));
	}

	[Fact]
	public void ADroppedLinkShowsTheErrorAndOkLogsInAgainAndResendsTheStep()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			ExploreTests.OpenMap(p);
			p.Click("UI004_Story/Tween0/1");
			p.WaitFor("UI004_Explore", "[SetGo]");
			p.Click("UI004_Explore/G0/LVBtn0");
			p.WaitFor("UI004_Explore", "[B_DoExplo]");
			stage.Server("drop " + Flows.Account());
			Assert.True(stage.ServerSaw("(dropped)"));
			p.Click("UI004_Explore/G1/G5");
			p.WaitFor("UI_MsgBox1Btn", "Sending to the server failed.");
			p.Click("UI_MsgBox1Btn/B0");
			Assert.True(stage.ServerSaw("recv 10,1"));
		}
		List<string> after = LogAfter("(dropped)");
		int login = after.FindIndex(l => l.StartsWith("login ok acc=" + Flows.Account()));
		// InRange fails when the re-login is missing (-1) or comes after the resend; with after =
		// [login ok ..., recv 10,1] the bounds are 0..1 and login is 0.
		Assert.InRange(login, 0, after.FindIndex(l => l.StartsWith("recv 10,1")));
	}

	[Fact]
	public void PauseAndResumeChecksTheDataAndLogsInAgain()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			lock (stage.DataRequests) stage.DataRequests.Clear();
			// Counted before the pause so that the login caused by the resume can be told apart;
			// the data requests were cleared for the same reason.
			int logins = stage.ServerLog.Count(l => l.StartsWith("login ok acc=" + Flows.Account()));
			p.Do("pause");
			p.Do("resume");
			Flows.ToMain(p);
			// Polls up to 40 times every 0.25 s, about ten seconds, until the count changes;
			// exactly one new login must follow.
			for (int i = 0; i < 40 && stage.ServerLog.Count(l => l.StartsWith("login ok acc=" + Flows.Account())) == logins; i++) p.Wait(0.25);
			Assert.Equal(logins + 1, stage.ServerLog.Count(l => l.StartsWith("login ok acc=" + Flows.Account())));
			Assert.Contains(stage.DataRequests.ToArray(), r => r.Contains("/Version.txt"));
			// The scheduled local notification shows up as a ScheduleNotification( line in the
			// player's Errors list.
			Assert.Contains(p.Errors.ToArray(), l => l.Contains("ScheduleNotification("));
		}
	}

	[Fact]
	public void ServerPushesPingCloseAndANewDay()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			stage.Server("ping " + Flows.Account());
			Assert.True(stage.ServerSaw("pong t="));

			stage.Server("newday " + Flows.Account());
			Assert.True(stage.ServerSaw("send 1,11"));
			p.Click("UI001_Main/B2");
			p.WaitFor("UI001_Menu", "[Close]");
			p.Click("UI001_Menu/B0");
			Flows.ToMain(p, "UI001_Daily/UI001_Daily/B1 [B_Back]");
			Assert.True(SawAfter("newday acc=" + Flows.Account(), "daily: gift"));
			Assert.DoesNotContain(p.Errors.ToArray(), l => l.Contains("NetMsg_001_011"));

			stage.Server("close " + Flows.Account() + " 0");
			p.WaitFor("UI_MsgBox2Btn", "The server is closing (the server is down for maintenance). Please come back later.");
		}
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndQuitSchedulesTheNotification()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			p.Do("key escape");
			p.WaitFor("UI_MsgBox2Btn", "Quit the game?");
			// B1 cancels, so the box goes away and the main screen stays; B0 below confirms, and
			// the process must exit within about ten seconds.
			p.Click("UI_MsgBox2Btn/B1");
			p.Wait(0.5);
			Assert.DoesNotContain(p.Show(), l => l.Contains("UI_MsgBox2Btn"));
			Assert.Contains(p.Show("UI001_Main"), l => l.EndsWith("B3 [Explo]"));

			p.Do("key escape");
			p.WaitFor("UI_MsgBox2Btn", "Quit the game?");
			p.Click("UI_MsgBox2Btn/B0");
			for (int i = 0; i < 40 && !p.HasExited; i++) Thread.Sleep(250);
			Assert.True(p.HasExited);
			Assert.Contains(p.Errors.ToArray(), l => l.Contains("ScheduleNotification("));
		}
	}

	[Fact]
	public void LoginNewsOpensOnceTheGuideMissionsAreCleared()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			p.WaitFor("UI001_Start", "[TouchScreenClick]", 90);
			p.Click("UI001_Start/B2");
			// Touch to start on the saved role opens the login news before the main screen; the
			// first page is the Welcome item and Next moves on to the Star Gacha one.
			List<string> news = Flows.ToMain(p, "UI001_News/UI001_News/btnClose [BtnCloseClick]");
			Assert.Equal("Welcome", Flows.Text(news, "grpTitle/lblTitle"));
			Assert.Equal("Welcome to Sakura Academy! Have fun.", Flows.Text(news, "panInfo/lblInfo"));
			p.Click("UI001_News/btnNext");
			p.WaitFor("UI001_News", "lblTitle = Star Gacha");
			p.Click("UI001_News/btnClose");
			Assert.DoesNotContain(Flows.ToMain(p), l => l.Contains("UI001_News"));
		}
	}
}
