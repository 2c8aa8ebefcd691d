/*
 * Runs the activity features end to end on one stage that ActFixture prepares once: the game and
 * data servers, and two roles created and taken past the guides. Each test logs a role in and
 * clicks through screens, while the server is steered with test commands (gems, level, activity
 * switches) and checked through its log. The cases share server state: T4a needs the score T4
 * banks, and T5 reads the raid score from T3. Saw polls the log, See waits while tapping popups
 * away, and Activity, Battle, Walk and Menu wrap recurring clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

/// <summary>
/// One stage with two roles past every tutorial: the player (device act-a) and a rival (act-b),
/// who is the helper, the cheer rival and the PK opponent.
/// </summary>
public class ActFixture : IDisposable
{
	/// <summary>
	/// Device names; the rival's role is named Ono Rei and appears on screens as OnoRei.
	/// </summary>
	public const string Me = "act-a", Rival = "act-b";
	public readonly Stage Stage = new Stage();

	public ActFixture()
	{
		// If any step throws, the stage is disposed before rethrowing, because xUnit gets no
		// fixture instance to dispose when its constructor fails.
		try
		{
			Stage.StartDataServer();
			Stage.StartGameServer();
			using (Player p = Stage.Play(Rival)) Flows.NewRole(p, "Ono", "Rei");
			using (Player p = Stage.Play(Me)) Flows.NewRole(p);
			foreach (string d in new[] { Me, Rival }) Flows.PassGuides(Stage, d);
		}
		catch
		{
			Stage.Dispose();
			throw;
		}
	}

	public void Dispose() { Stage.Dispose(); }
}

/// <summary>
/// Activities, event stages, the boss raid, the cheer, leaderboards, PK ranking and PK
/// duels, each from the program's start through the game's own buttons.
/// </summary>
[TestCaseOrderer("NameOrder", "Tests")]
public class ActivityTests : IClassFixture<ActFixture>
{
	/// <summary>
	/// The account string for act-a, used both in server commands and to pick out this role's log
	/// lines.
	/// </summary>
	private static readonly string Me = Flows.Account(ActFixture.Me);
	private readonly Stage stage;

	public ActivityTests(ActFixture f) { stage = f.Stage; }

	/// <summary>Waits for a server log line holding every part; returns it.</summary>
	private string Saw(params string[] parts)
	{
		// Polls for up to 20 s at 100 ms. A line matches when it contains every part in any order,
		// and the newest match is returned; an older line from an earlier test also counts when no
		// newer one exists.
		for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end; System.Threading.Thread.Sleep(100))
		{
			lock (stage.ServerLog)
			{
				string line = stage.ServerLog.LastOrDefault(l => parts.All(l.Contains));
				if (line != null) return line;
			}
		}
		// On timeout, the failure message shows the last 30 log lines other than send and recv
		// traffic.
		lock (stage.ServerLog) Assert.Fail("server never logged " + string.Join(" .. ", parts) + "\n" + string.Join("\n", stage.ServerLog.Where(l => !l.StartsWith("send ") && !l.StartsWith("recv ")).TakeLast(30)));
		return null;
	}

	/// <summary>A test command to the server, then its log line.</summary>
	private void Server(string command, string logged)
	{
		// Then waits for the given log line, so the steps that follow run after the server has
		// logged it.
		stage.Server(command);
		Saw(logged);
	}

	/// <summary>The screens that pop up over a stage (level up, stories, rewards) and what closes them.</summary>
	private static readonly string[] Pops = { "UI022_LvUp/S0", "UI022_Reward/UI022_Reward", "UI_GetCard/Shield", "UI012_AvgMode/panChat" };

	/// <summary>WaitFor that taps away the popups meanwhile.</summary>
	private static List<string> See(Player p, string path, string text, double seconds = 60)
	{
		List<string> shown = new List<string>();
		for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; )
		{
			shown = p.Show(path);
			// Each round checks the target first. Otherwise it searches the whole UI tree for a
			// popup whose path is followed by " [" (its handler tag), taps it and waits half a
			// second.
			if (shown.Any(l => l.Contains(text))) return shown;
			List<string> all = p.Show("UI Root (2D)");
			string pop = Pops.FirstOrDefault(b => all.Any(l => l.Contains(b + " [")));
			if (pop != null) p.Click(pop);
			p.Wait(0.5);
		}
		// Fails with a dump of the whole UI tree.
		throw new Exception("never shown under '" + path + "': " + text + "\n" + string.Join("\n", p.Show("UI Root (2D)")));
	}

	/// <summary>Main screen, activity list (16,0), and the row with the activity's name.</summary>
	private static List<string> Activity(Player p, string name)
	{
		List<string> shown = new List<string>();
		// Up to 20 rounds, one second apart; the main screen's B8 is pressed only while the list's
		// info handler is absent.
		for (int i = 0; i < 20 && !(shown = p.Show("UI023_Activity")).Any(l => l.EndsWith("lblName = " + name)); i++)
		{
			if (!shown.Any(l => l.Contains("[B_ActivityInfo]"))) p.Click("UI001_Main/B8");
			p.Wait(1);
		}
		string row = shown.First(l => l.EndsWith("lblName = " + name));
		// Turns the row's label line into the row's path, so "…/UI023_Activity/Menu/3/lblName =
		// Cheer Battle" becomes "UI023_Activity/Menu/3"; First throws if the name never appeared.
		p.Click(row.Substring(row.IndexOf("UI023_Activity/")).Replace("/lblName = " + name, ""));
		p.WaitFor("UI023_Activity", "G0/Content/L0 = " + name);
		return shown;
	}

	/// <summary>Skips a battle and closes its end screen.</summary>
	private static void Battle(Player p)
	{
		p.WaitFor("UI005_Battle", "[SkipBattle]");
		p.Click("UI005_Battle/Panel4/Bskip");
		p.WaitFor("UI005_Battle", "[EndBattle]");
		p.Click("UI005_Battle/Panel6/BEndBattle");
	}

	/// <summary>One step on an event stage: the walk button, then the server's line for it.</summary>
	private void Walk(Player p, string expect)
	{
		See(p, "UI023_BossExplore/G1", "G3 [B_DoExplo]");
		p.Click("UI023_BossExplore/G1/G3");
		// The step line must name this account and hold the expected stage, progress and event
		// text.
		Saw("event step acc=" + Me, expect);
	}

	/// <summary>The menu (main screen button B2), then one of its buttons.</summary>
	private static void Menu(Player p, string button)
	{
		// Presses the menu button until the menu's PK entry is shown, up to 20 times, half a
		// second apart.
		for (int i = 0; i < 20 && !p.Show("UI001_Menu").Any(l => l.EndsWith("[PK]")); i++)
		{
			p.Click("UI001_Main/B2");
			p.Wait(0.5);
		}
		p.Click("UI001_Menu/Menu/" + button);
	}

	[Fact]
	public void T1_TheListShowsTheActivitiesAndJoiningPaysTheCost()
	{
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			List<string> list = Activity(p, "Festival Practice");
			Assert.Contains(list, l => l.EndsWith("Menu/0/lblName = PK Ranking"));
			Assert.Contains(list, l => l.EndsWith("lblName = Cheer Battle"));
			// With activity 5 off, joining Festival Practice fails with the event-over message; it
			// is switched back on for the later tests.
			Server("activity " + Me + " 5 off", "activity switch id=5 on=0");
			p.Wait(1);
			p.Click("UI023_Activity/G0/Content/B2");
			Flows.Ok(p, "The event is over.");
			Server("activity " + Me + " 5 on", "activity switch id=5 on=1");

			Activity(p, "School Festival");
			p.Click("UI023_Activity/G0/Content/B2");
			p.WaitFor("UI023_Activity/G2", "reward1/lblRewardNum = x100");
			p.Click("UI023_Activity/G2/B0");
			p.WaitFor("UI023_BossExplore", "G2/L1 = School Festival");
		}
		// Joining School Festival logs its cost and join lines as activity 1.
		Saw("activity cost id=1 paid=0 acc=" + Me);
		Saw("activity join id=1 rst=0 paid acc=" + Me);
	}

	[Fact]
	public void T2_EventStagesWalkFightWithAHelperReviveEscapeAndLeave()
	{
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			Activity(p, "Festival Practice");
			p.Click("UI023_Activity/G0/Content/B2");
			p.WaitFor("UI023_BossExplore", "G0/LVBtn0 [SetGo]");
			p.Click("UI023_BossExplore/G0/LVBtn0");
			Walk(p, "stage=3009 progress=1/3 event=battle");
			See(p, "UI023_BossExplore/G1", "G6/Label = Random helper");
			p.Click("UI023_BossExplore/G1/G6");
			// Finds the combobox row whose label ends with OnoRei; its path is cut from
			// UI001_Combobox/ up to /lblItem and then clicked twice.
			string helper = p.WaitFor("UI001_Combobox", "OnoRei").First(l => l.EndsWith("OnoRei"));
			helper = helper.Substring(helper.IndexOf("UI001_Combobox/")).Split("/lblItem")[0];
			p.Click(helper);
			p.Click(helper);
			p.WaitFor("UI023_BossExplore/G1", "G6/Label = OnoRei");
			p.Click("UI023_BossExplore/G1/G0/B0");
			Battle(p);
			// The fight must be lost, which leads to the revive and escape choices below.
			Assert.Contains("result=lose", Saw("event fight acc=" + Me, " helper="));

			// Reviving takes gems the role does not have yet.
			See(p, "UI023_BossExplore/G1/G1", "Continue/B0 [B_Revive]");
			p.Click("UI023_BossExplore/G1/G1/Continue/B0");
			Flows.Yes(p, "Spend 30 gems for Revive?");
			// A 30-gem price with 20 missing means the role holds 10 gems at this point.
			Flows.Yes(p, "You need 20 more gems.", false);
			// 100 gems is enough for the 30-gem revive.
			Server("set " + Me + " gem 100", "set acc=" + Me + " gem=100");
			p.Wait(1);
			p.Click("UI023_BossExplore/G1/G1/Continue/B0");
			Flows.Yes(p, "Spend 30 gems for Revive?");
			Battle(p);
			Saw("event revive acc=" + Me + " stage=3009 paid=gems");
			See(p, "UI023_BossExplore/G1/G1", "B1 [B_Escape]");
			p.Click("UI023_BossExplore/G1/G1/B1");
			Saw("event escape acc=" + Me + " stage=3009");

			// A closed event sends the player back to the activities.
			Server("activity " + Me + " 5 off", "activity switch id=5 on=0");
			See(p, "UI023_BossExplore/G1", "G3 [B_DoExplo]");
			p.Click("UI023_BossExplore/G1/G3");
			Flows.Ok(p, "This stage is not open to you.");
			p.WaitFor("UI023_Activity", "[B_ActivityInfo]");
			Server("activity " + Me + " 5 on", "activity switch id=5 on=1");
		}
		// Logged by the walk that was refused while activity 5 was off.
		Saw("event forbidden acc=" + Me + " stage=3009 (event closed)");
	}

	[Fact]
	public void T3_TheKingGetsAwayAsARaidBossFoughtConfirmedAndHelped()
	{
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			Activity(p, "School Festival");
			p.Click("UI023_Activity/G0/Content/B2");
			p.WaitFor("UI023_BossExplore", "G0/LVBtn0 [SetGo]");
			p.Click("UI023_BossExplore/G0/LVBtn0");
			Walk(p, "stage=3001 progress=1/3 event=battle");
			See(p, "UI023_BossExplore/G1/G0", "B1 [B_Escape]");
			p.Click("UI023_BossExplore/G1/G0/B1");
			// The coins event leaves progress at 2/3, and the next walk at 2/3 meets the king.
			Walk(p, "stage=3001 progress=2/3 event=coins");
			Walk(p, "stage=3001 progress=2/3 event=king");
			See(p, "UI023_BossExplore/G1/G2", "B0 [B_Fight]");
			p.Click("UI023_BossExplore/G1/G2/B0");
			Battle(p);
			string boss = Saw("raid boss appears acc=" + Me);
			// The hp is the part before the slash, so hp=1200/1200 gives 1200; it must match L3 in
			// the challenge list.
			string hp = boss.Substring(boss.IndexOf("hp=") + 3).Split('/')[0];
			List<string> raid = p.WaitFor("UI023_BossChallenge", "List/G0/L3 = " + hp);
			Assert.Contains(raid, l => l.EndsWith("List/G0/L0 = Aya (Sakura)"));

			p.Click("UI023_BossChallenge/List/G0/BFight");
			Battle(p);
			string fight = Saw("raid fight owner=", "acc=" + Me);
			// The score is the token after " score=" up to the next space; it must be nonzero and
			// show as the list's L0.
			string score = fight.Split(" score=")[1].Split(' ')[0];
			Assert.NotEqual("0", score);
			p.WaitFor("UI023_BossChallenge", "List/L0 = " + score);
			p.Click("UI023_BossChallenge/List/G0/BAsk");
			Flows.Ok(p, "You asked your friends for help.");
			Saw("raid help asked sn=1 acc=" + Me);
			// The rival, asked for help, sees the boss under its owner's name.
			using (Player r = Flows.LoggedIn(stage, ActFixture.Rival))
			{
				Activity(r, "School Festival");
				r.Click("UI023_Activity/G0/Content/B2");
				r.WaitFor("UI023_Activity/G2", "reward1/lblRewardNum = x100");
				r.Click("UI023_Activity/G2/B0");
				r.WaitFor("UI023_BossExplore", "G0/B0 [B_Challenge]");
				r.Click("UI023_BossExplore/G0/B0");
				// SatoKen is the player's role name as the rival sees it.
				r.WaitFor("UI023_BossChallenge", "LFName = SatoKen");
			}

			// Its time runs out: the list shows it gone, the player confirms.
			Server("boss " + Me + " leave", "raid boss leaves sn=1");
			p.Click("UI023_BossChallenge/B0");
			// The stage's end plays first; back on the stage menu, the challenge button.
			for (int i = 0; i < 30 && !p.Show("UI023_BossExplore/G0").Any(l => l.EndsWith("B0 [B_Challenge]")); i++)
			{
				See(p, "UI023_BossExplore/G2", "B4 [B_Return]");
				p.Click("UI023_BossExplore/G2/B4");
				p.Wait(1);
			}
			// Reached after up to 30 rounds of Return have brought back the challenge button.
			p.Click("UI023_BossExplore/G0/B0");
			p.WaitFor("UI023_BossChallenge", "Fail/BConfirm [B_Confirm]");
			p.Click("UI023_BossChallenge/List/G0/Fail/BConfirm");
			Saw("raid boss gone sn=1 acc=" + Me);
			// After the confirmation, the raid list is empty and the score from the fight is kept.
			Saw("raid list n=0 score=" + score + " acc=" + Me);
		}
	}

	[Fact]
	public void T4_TheCheerChangesCampFightsBanksSetsACardAndResets()
	{
		using (Player r = Flows.LoggedIn(stage, ActFixture.Rival))
		{
			Activity(r, "Cheer Battle");
			r.Click("UI023_Activity/G0/Content/B2");
			r.WaitFor("UI025_Cheer", "lblCharName = Aya");
		}
		// The rival has already opened the cheer and seen Aya's side before the player enters.
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			Activity(p, "Cheer Battle");
			p.Click("UI023_Activity/G0/Content/B2");
			p.WaitFor("UI025_Cheer", "lblCharName = Mei");
			p.Click("UI025_Cheer/grpCheerSwitch/btnSel3");
			p.Click("UI025_Cheer/grpInfoSet/btnChange");
			Flows.Yes(p, "Change your side?");
			Flows.Ok(p, "You changed your side.");
			p.Click("UI025_Cheer/btnAlbum");
			p.WaitFor("UI025_CheerPK", "btn/B1 [B_Fight]");
			p.Click("UI025_CheerPK/btn/B1");
			Battle(p);
			string fight = Saw("cheer fight acc=" + Me + " vs=" + Flows.Account(ActFixture.Rival));
			// Banking is offered only after a win; a loss gives the no-score message instead.
			bool won = fight.Contains("result=win");
			p.WaitFor("UI025_CheerPK", "G3/L0 = " + (won ? "Win" : "Lose"));
			p.Click("UI025_CheerPK/G3/B0");
			p.Click("UI025_CheerPK/G2/btnFinish");
			if (won)
			{
				Flows.Yes(p, "Use your score now?");
				Flows.Ok(p, "Score banked.");
				// A won fight banks 10 into the total of side 3.
				Saw("cheer bank acc=" + Me + " banked=10 total=10 camp=3");
			}
			else
			{
				Flows.Ok(p, "No score to use.");
			}

			p.Click("UI025_CheerPK/btn/B3");
			p.WaitFor("UI025_CheerPK/P1", "Card1 [SetCardSetting]");
			p.Click("UI025_CheerPK/P1/Card1");
			p.WaitFor("UI003_Bag", "CARD2 [B_ShowCardClick]");
			p.Click("UI003_Bag/G1/P3/CARD2");
			p.Click("UI003_Bag/G1/P4/B2");
			// Picking CARD2 from the bag sets the cheer card, which the server logs as kind 0.
			Saw("cheer card acc=" + Me + " kind=0");
			p.WaitFor("UI025_CheerPK/P1", "btnClose [CloseSetCard]");
			p.Click("UI025_CheerPK/P1/btnClose");
			p.Click("UI025_CheerPK/btn/B2");
			Flows.Yes(p, "Reset for 200 coins?");
			Saw("cheer reset acc=" + Me);
			p.Click("UI025_CheerPK/btnClose");
			// After the reset, closing the PK screen returns to the cheer screen, which now leads
			// with Rin.
			p.WaitFor("UI025_Cheer", "lblCharName = Rin");
		}
	}

	[Fact]
	public void T4a_ASideChangeAsksForTheSideShownAtThatRank()
	{
		// The score banked in T4 puts Rin's side first; Aya's, the first side the server lists, is second.
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			Activity(p, "Cheer Battle");
			p.Click("UI023_Activity/G0/Content/B2");
			p.WaitFor("UI025_Cheer", "lblCharName = Rin");
			p.Click("UI025_Cheer/grpCheerSwitch/btnSel2");
			p.WaitFor("UI025_Cheer", "lblCharName = Aya");
			p.Click("UI025_Cheer/grpInfoSet/btnChange");
			Flows.Yes(p, "Change your side?");
			// The second prompt names a 10-gem price, and the server then logs the change with
			// ret=4.
			Flows.Yes(p, "Changing side costs 10 gems. Go on?", false);
		}
		Saw("cheer change acc=" + Me + " to=1 ret=4");
	}

	[Fact]
	public void T5_TheLeaderboardsRankMeTheTopTenFriendsAndACamp()
	{
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			Activity(p, "School Festival");
			p.Click("UI023_Activity/G0/Content/B1");
			List<string> mine = p.WaitFor("UI023_Rank", "L0 =  (around me)");
			// The latest raid fight line, from T3, supplies the score this board must show.
			string score = Saw("raid fight owner=", "acc=" + Me).Split(" score=")[1].Split(' ')[0];
			Assert.Contains(mine, l => l.EndsWith("UI023_Rank/MyScore = " + score));
			p.Click("UI023_Rank/Btn/B2");
			p.WaitFor("UI023_Rank", "Name = SatoKen");
			p.WaitFor("UI023_Rank", "L0 = Top ten");
			p.Click("UI023_Rank/Btn/B3");
			p.WaitFor("UI023_Rank", "Hint/L1 = No one in the top 10 yet.");
			p.Click("UI023_Rank/B0");

			Activity(p, "Cheer Battle");
			p.Click("UI023_Activity/G0/Content/B1");
			p.WaitFor("UI023_Rank", "L0 = Rin ");
			p.Click("UI023_Rank/Btn/B3");
			string aya = p.WaitFor("UI001_Combobox", "lblItem = Aya").First(l => l.Contains("lblItem = Aya"));
			// The item path drops "/lblItem = Aya  " (with two spaces) from the line, and is
			// clicked twice like the helper pick in T2.
			string item = aya.Substring(aya.IndexOf("UI001_Combobox/")).Replace("/lblItem = Aya  ", "");
			p.Click(item);
			p.Click(item);
			List<string> camp = p.WaitFor("UI023_Rank", "L0 = Aya  Top ten");
			// On Aya's camp board the player has no rank, which shows as --.
			Assert.Contains(camp, l => l.EndsWith("UI023_Rank/MyRank = --"));
		}
		Saw("ranking act=1 list=3 camp=0 n=0 rank=1 acc=" + Me);
		Saw("ranking act=6 list=2 camp=1");
	}

	[Fact]
	public void T6_ThePkRankingFightsShowsRecordsTopTenAndBuysAttempts()
	{
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			Activity(p, "PK Ranking");
			p.Click("UI023_Activity/G0/Content/B2");
			string main = "UI023_PKRankAct/grpList/grpMainList/";
			List<string> list = p.WaitFor("UI023_PKRankAct/grpList/grpMainList", "Item0/lblName = OnoRei");
			// Both start teams are the same cards: the own power is the one the rival's row shows.
			Assert.Equal(Flows.Text(list, "Item0/lblPower"), Flows.Text(list, "grpSelf/lblPower"));
			p.Click(main + "panPkList/Item0/btnFight_0");
			Battle(p);
			bool won = Saw("pk rank fight acc=" + Me).Contains("result=win");
			p.WaitFor("UI023_PKRankAct/panPKInfo", "lblResult = " + (won ? "Win" : "Lose"));
			// One attempt spent leaves 19; buying more below brings the count back to 20.
			p.WaitFor(main + "grpSelf", "lblPkTimes = 19");

			p.Click(main + "grpBtn/btnRecord");
			p.WaitFor("UI023_PKRankAct/grpList/grpPKRecord", "lblPkResult = Attack: " + (won ? "Win" : "Lose"));
			p.Click("UI023_PKRankAct/btnBack");
			p.Click(main + "grpBtn/btnRank");
			List<string> top = p.WaitFor("UI023_PKRankAct/grpList/grpRankList", "Item1/lblName = ");
			Assert.Contains(top, l => l.EndsWith("lblName = OnoRei"));
			p.Click("UI023_PKRankAct/btnBack");

			p.Click(main + "grpSelf/btnPkTimes");
			p.WaitFor("UI011_Energy", "G3/G1/B0 [B_UseEnergy7]");
			p.Click("UI011_Energy/G3/G1/B0");
			Flows.Yes(p, "Spend 5 gems for PK attempts?");
			p.WaitFor(main + "grpSelf", "lblPkTimes = 20");
		}
		// Item 11 at 5 gems is the attempts purchase made from the energy screen.
		Saw("item buy ok item=11 price=5");
		Saw("pk times acc=" + Me + " times=20 (gems)");
	}

	[Fact]
	public void T7_PkDuelsOpenAtLevelFifteenRefreshAndPayWinTimes()
	{
		// A girl who likes the player lends her combo (cards 1003 and 1004): the team beats the rival's.
		Server("set " + Me + " pref4 100", "set acc=" + Me + " pref4=100");
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			// The duel entry C0/B3 is refused below level 15; after the level is set to 15, the
			// same button opens the duel list.
			Menu(p, "C0/B3");
			Flows.Ok(p, "Opens at level 15.");
			Server("set " + Me + " lv 15", "set acc=" + Me + " lv=15");
			p.Wait(1);
			p.Click("UI001_Menu/Menu/C0/B3");
			p.WaitFor("UI023_PK/grpList", "item_0/lblName = OnoRei");
			p.Click("UI023_PK/grpList/panList/item_0/btnFight_0");
			Battle(p);
			List<string> result = p.WaitFor("UI023_PK/panResult", "lblResult = Win");
			// A win adds one win time; the first reward costs 1 and leaves 0 after it is claimed.
			Assert.Contains(result, l => l.EndsWith("lblAddWinTimes = +1"));
			p.Click("UI023_PK/panResult/btnOk");

			p.Click("UI023_PK/grpTab/btnReward");
			p.WaitFor("UI023_PK/grpReward", "item_0/lblCost = 1");
			p.Click("UI023_PK/grpReward/panList/item_0/btnGet_0");
			p.WaitFor("UI022_Reward", "reward1/lblRewardNum = x500");
			p.WaitFor("UI023_PK/grpInfo", "lblWinTimes = 0");

			p.Click("UI023_PK/grpInfo/btnRefresh");
			Flows.Yes(p, "Refresh the list for 5 gems?");
			// The paid refresh raises the list version to 2.
			Saw("pk duel list acc=" + Me + " ver=2 (bought)");
		}
		Saw("pk duel acc=" + Me + " vs=" + Flows.Account(ActFixture.Rival) + " earned=1 wins=1");
		Saw("pk reward id=1 cost=1 wins=0 n=1 acc=" + Me);
	}

	[Fact]
	public void T8_TheWebRankingButtonOpensItsPage()
	{
		using (Player p = Flows.LoggedIn(stage, ActFixture.Me))
		{
			Menu(p, "C1/B5");
			for (DateTime end = DateTime.Now.AddSeconds(5); ; System.Threading.Thread.Sleep(100))
			{
				// Looks for the web page call in the player's Errors lines while holding their
				// lock; the test returns on the first match, and the Assert fails once 5 s have
				// passed.
				lock (p.Errors) if (p.Errors.Any(l => l.Contains("AndroidKit.ShowWebPage(") && l.EndsWith(", http://ranking.example/Ranking)"))) return;
				Assert.True(DateTime.Now < end, "the ranking page was not opened");
			}
		}
	}
}
