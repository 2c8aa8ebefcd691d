using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The story map, a step on the road and what it meets, fights, helpers, revives, a
/// friend on the road, the treasure box and story choices. Each test that walks makes its own
/// role (the road's round starts at its beginning); the fixture's role on device-1 is the other
/// player the road meets (friend, visitor, helper).
/// </summary>
public class ExploreTests : IClassFixture<RoleFixture>
{
	private readonly Stage stage;

	public ExploreTests(RoleFixture f) { stage = f.Stage; }

	/// <summary>A new role on its own device, from the title to the main screen; returns the account.</summary>
	private string NewRole(Player p, string device, string given)
	{
		Flows.NewRole(p, "Sato", given);
		return Flows.Account(device);
	}

	/// <summary>The main screen's story button, again while the hub still refuses taps (a terrain loading); returns the map.</summary>
	internal static List<string> OpenMap(Player p)
	{
		Flows.ToMain(p);
		for (int i = 0; i < 20; i++)
		{
			p.Click("UI001_Main/B3");
			p.Wait(1);
			List<string> map = p.Show("UI004_Story");
			if (map.Any(l => l.Contains("[MainCh]"))) return map;
		}
		throw new Exception("the story map never opened");
	}

	/// <summary>Main screen -> story map -> chapter 1 -> stage menu -> SetGo on the selected stage.</summary>
	private static void OpenStage(Player p)
	{
		OpenMap(p);
		p.Click("UI004_Story/Tween0/1");
		p.WaitFor("UI004_Explore/G0", "LVBtn0 [SetGo]");
		p.Click("UI004_Explore/G0/LVBtn0");
		p.WaitFor("UI004_Explore/G1", "G5 [B_DoExplo]");
	}

	/// <summary>What the screen shows for a popup over the road, and the path a tap on it takes.</summary>
	private static readonly string[,] Pops = { { "UI022_LvUp/UI022_LvUp/S0 [", "UI022_LvUp/S0" }, { "UI_Newbie/UI_Newbie/Pic [", "UI_Newbie/Pic" },
		{ "UI022_Reward/UI022_Reward [", "UI022_Reward/UI022_Reward" }, { "UI_GetCard/UI_GetCard/Shield [", "UI_GetCard/Shield" },
		{ "UI012_AvgMode/UI012_AvgMode/panChat [", "UI012_AvgMode/panChat" } };

	/// <summary>Taps the first popup shown that is not on the given screen; false when there is none (or a story asks a choice).</summary>
	private static bool Pop(Player p, string keep)
	{
		List<string> shown = p.Show("UI Root (2D)");
		if (shown.Any(l => l.Contains("panSelect/btnSel1 ["))) return false;
		for (int k = 0; k < Pops.GetLength(0); k++)
		{
			if (!Pops[k, 1].StartsWith(keep + "/") && shown.Any(l => l.Contains(Pops[k, 0])))
			{
				p.Click(Pops[k, 1]);
				p.Wait(0.5);
				return true;
			}
		}
		return false;
	}

	/// <summary>Closes the popups over the road until none is left.</summary>
	private static void Clear(Player p)
	{
		for (int i = 0; i < 60 && Pop(p, "-"); i++) { }
	}

	/// <summary>WaitFor that taps away the popups of other screens meanwhile.</summary>
	private static List<string> See(Player p, string path, string text, double seconds = 60)
	{
		List<string> shown = new List<string>();
		for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; )
		{
			shown = p.Show(path);
			if (shown.Any(l => l.Contains(text))) return shown;
			if (!Pop(p, path.Split('/')[0])) p.Wait(0.5);
		}
		throw new Exception("never shown under '" + path + "': " + text + "\n" + string.Join("\n", p.Show("UI Root (2D)")));
	}

	/// <summary>Waits (up to 30 s) for a server log line holding every part.</summary>
	private bool Saw(params string[] parts)
	{
		for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; System.Threading.Thread.Sleep(100))
		{
			lock (stage.ServerLog)
			{
				if (stage.ServerLog.Any(l => parts.All(l.Contains))) return true;
			}
		}
		return false;
	}

	/// <summary>Asserts a server log line holding every part; the explore lines are the message otherwise.</summary>
	private void Expect(params string[] parts)
	{
		if (Saw(parts)) return;
		lock (stage.ServerLog)
		{
			Assert.Fail("no server line with " + string.Join(" .. ", parts) + "\n" + string.Join("\n", stage.ServerLog.Where(l => !l.StartsWith("send ") && !l.StartsWith("recv "))));
		}
	}

	private void Escape(Player p)
	{
		See(p, "UI004_Explore/G1/G0", "B1 [B_Escape]");
		p.Click("UI004_Explore/G1/G0/B1");
	}

	/// <summary>One step: the walk button, then the server's log line for it (" stage=S progress=P/N event=E").</summary>
	private void Walk(Player p, string acc, string expect)
	{
		See(p, "UI004_Explore/G1", "G5 [B_DoExplo]");
		p.Click("UI004_Explore/G1/G5");
		Expect("explore step acc=" + acc + " " + expect);
	}

	[Fact]
	public void TheStoryMapListsTheChapterAndSetGoOpensItsStage()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			Assert.Contains(OpenMap(p), l => l.EndsWith("Tween0/1/L0 = Chapter 1"));
			p.Click("UI004_Story/Tween0/1");
			List<string> menu = See(p, "UI004_Explore/G2", "L0 = Story 1-1");
			Assert.Contains(menu, l => l.EndsWith("G2/G0/L8MAX = 3"));
			Expect("send 10,4 len=9 acc=" + Flows.Account());
			p.Click("UI004_Explore/G0/LVBtn0");
			Assert.Contains(See(p, "UI004_Explore/G1", "G5 [B_DoExplo]"), l => l.EndsWith("G1/G5/L0 = 1"));
		}
	}

	[Fact]
	public void StepsMeetEveryKindOfEventAndFinishStages()
	{
		const string device = "explore-2";
		using (Player p = stage.Play(device))
		{
			string acc = NewRole(p, device, "Road");
			OpenStage(p);
			Walk(p, acc, "stage=1001 progress=1/3 event=battle");
			Escape(p);
			Expect("explore escape acc=" + acc + " stage=1001 from=battle");
			Walk(p, acc, "stage=1001 progress=1/3 event=avg avg=30120");
			Flows.Until(p, "panSelect/btnSel1 [");
			p.Click("UI012_AvgMode/panSelect/btnSel1");
			Flows.Until(p, "UI004_Explore/G1/G5 [B_DoExplo]");
			Walk(p, acc, "stage=1001 progress=3/3 event=coins coins=50");
			Expect("explore stage done acc=" + acc + " stage=1001 exp=10 coins=100");
			See(p, "UI022_Reward", "x100");
			Walk(p, acc, "stage=1002 progress=1/3 event=card card=1001");
			See(p, "UI_GetCard", "Shield [CloseUI]");
			Walk(p, acc, "stage=1002 progress=2/3 event=friend");
			See(p, "UI004_Explore/G1/G2", "L0 = SatoKen");
			p.Click("UI004_Explore/G1/G2/B1");
			Walk(p, acc, "stage=1002 progress=3/3 event=puzzle");
			See(p, "UI004_Explore/G1/G3", "L0 = A classmate waves at you.");
			p.Click("UI004_Explore/G1/G3/B0");
			Walk(p, acc, "stage=1003 progress=1/3 event=visitor enemies=1001,1002,1003,1004,1005");
			See(p, "UI004_Explore/G1/G0", "C4/L1 = 157");
			Escape(p);
			Walk(p, acc, "stage=1003 progress=2/3 event=nothing");
			Walk(p, acc, "stage=1003 progress=3/3 event=battle");
			Escape(p);
			Expect("explore stage done acc=" + acc + " stage=1003");
			// The route: back on the stage menu, chapter 1 shows its four stages; SetGo on the fourth.
			See(p, "UI004_Explore/G1", "G5 [B_DoExplo]");
			p.Click("UI004_Explore/G2/B4");
			Assert.Contains(See(p, "UI004_Explore/G0", "LVBtn3 [SetGo]"), l => l.Contains("LVBtn0 [SetGo]"));
			p.Click("UI004_Explore/G0/LVBtn3");
			Walk(p, acc, "stage=1004 progress=1/3 event=coins");
			Walk(p, acc, "stage=1004 progress=2/3 event=card");
			Walk(p, acc, "stage=1004 progress=2/3 event=king enemies=2001,");
			List<string> king = See(p, "UI004_Explore/G1/G4", "L0 = You won't get past me!");
			Assert.DoesNotContain(king, l => l.Contains("[B_Escape]"));
			// The level-up on the road gave a main-story mission: its story waits for the town, so
			// neither it nor the main screen it ends on comes over the road.
			Expect("mission 13 story avg=9610 held (on the road) acc=" + acc);
			Assert.DoesNotContain(p.Show("UI Root (2D)"), l => l.Contains("UI012_AvgMode/") || l.Contains("UI001_Main/"));
		}
	}

	[Fact]
	public void AFightPlaysItsReportAndShowsTheRewards()
	{
		const string device = "explore-3";
		using (Player p = stage.Play(device))
		{
			string acc = NewRole(p, device, "Fight");
			OpenStage(p);
			Walk(p, acc, "stage=1001 progress=1/3 event=battle enemies=1001");
			See(p, "UI004_Explore/G1/G0", "B0 [B_Fight]");
			p.Click("UI004_Explore/G1/G0/B0");
			Expect("explore fight acc=" + acc + " stage=1001 vs=battle ", " result=win");
			List<string> battle = See(p, "UI005_Battle", "GRHps/Label = 157");
			Assert.Contains(battle, l => l.EndsWith("Panel3/GLHps/Label = 157"));
			Assert.Contains(battle, l => l.EndsWith("Panel4/L1 = 30"));
			See(p, "UI005_Battle", "BEndBattle [EndBattle]");
			p.Click("UI005_Battle/Panel6/BEndBattle");
			List<string> reward = See(p, "UI022_Reward", "reward1/lblRewardNum = x10");
			Assert.Contains(reward, l => l.EndsWith("reward2/lblRewardNum = x10"));
			Clear(p);
			See(p, "UI004_Explore/G1", "G5 [B_DoExplo]");
			Assert.DoesNotContain(p.Show("UI Root (2D)"), l => l.Contains("UI005_Battle"));
		}
	}

	[Fact]
	public void AHelperIsChosenAndALostFightIsRevivedWithAContinueCardOrGemsOrLeft()
	{
		const string device = "explore-4";
		using (Player p = stage.Play(device))
		{
			string acc = NewRole(p, device, "Help");
			// Enemies come at the role's level: at 250 the road's first fight is lost, and so are both revives.
			stage.Server("set " + acc + " lv 250");
			Clear(p);
			// A continue card from the exchange shop pays the first revive.
			Flows.ToMain(p);
			GachaTests.FromMain(p, "B2", "UI001_Menu", "[Exchange]");
			Flows.Exchange(p, 3, "Daily: Continue Card");
			p.Click("UI024_Exchange/btnMain");
			OpenStage(p);
			Walk(p, acc, "stage=1001 progress=1/3 event=battle");
			See(p, "UI004_Explore/G1/G0", "B0 [B_Fight]");
			p.Click("UI004_Explore/G1/G6");
			// The list holds every other player; the fixture's role is picked by its name.
			string row = See(p, "UI001_Combobox", "/lblItem = Lv. 1－SatoKen").First(l => l.EndsWith("/lblItem = Lv. 1－SatoKen"));
			string item = "UI001_Combobox/panItemList/" + row.Split('/').Reverse().Skip(1).First();
			p.Click(item);
			p.Click(item);
			See(p, "UI004_Explore/G1/G6", "Label = SatoKen");
			p.Click("UI004_Explore/G1/G0/B0");
			string helper = Plid(Flows.Account());
			Expect("explore fight acc=" + acc + " stage=1001 vs=battle helper=" + helper + " result=lose");
			See(p, "UI005_Battle", "BEndBattle [EndBattle]", 60);
			p.Click("UI005_Battle/Panel6/BEndBattle");
			See(p, "UI004_Explore/G1/G1", "Continue/B0/L2 = 1");
			p.Click("UI004_Explore/G1/G1/Continue/B0");
			Expect("explore revive acc=" + acc + " stage=1001 paid=continue card 1 left=0");
			See(p, "UI005_Battle", "BEndBattle [EndBattle]", 60);
			p.Click("UI005_Battle/Panel6/BEndBattle");
			See(p, "UI004_Explore/G1/G1", "Continue/B0/L2 = 0");
			// Ten gems do not pay a revive of thirty.
			p.Click("UI004_Explore/G1/G1/Continue/B0");
			See(p, "UI_MsgBox2Btn", "L0 = Spend 30 gems for Revive?");
			p.Click("UI_MsgBox2Btn/B0");
			See(p, "UI_MsgBox2Btn", "L0 = You need 20 more gems.");
			p.Click("UI_MsgBox2Btn/B1");
			stage.Server("set " + acc + " gem 100");
			See(p, "UI004_Explore/G2/B1", "L0 = 100");
			p.Click("UI004_Explore/G1/G1/Continue/B0");
			See(p, "UI_MsgBox2Btn", "L0 = Spend 30 gems for Revive?");
			p.Click("UI_MsgBox2Btn/B0");
			// Still too strong: the revived fight is lost again, and the player runs away.
			Expect("explore revive acc=" + acc + " stage=1001 vs=battle helper=" + helper + " result=lose");
			Expect("item buy ok item=16 price=30 gem=70 acc=" + acc);
			See(p, "UI005_Battle", "BEndBattle [EndBattle]", 60);
			p.Click("UI005_Battle/Panel6/BEndBattle");
			See(p, "UI004_Explore/G1/G1", "B1 [B_Escape]");
			p.Click("UI004_Explore/G1/G1/B1");
			Expect("explore escape acc=" + acc + " stage=1001 from=battle");
			See(p, "UI004_Explore/G1", "G5 [B_DoExplo]");
			Assert.Contains(p.Show("UI004_Explore/G2/B1"), l => l.EndsWith("L0 = 70"));
		}
	}

	[Fact]
	public void AFriendMetOnTheRoadIsAskedAndACollectedStageOpensItsBox()
	{
		const string device = "explore-5";
		using (Player p = stage.Play(device))
		{
			string acc = NewRole(p, device, "Box");
			OpenStage(p);
			Walk(p, acc, "stage=1001 progress=1/3 event=battle");
			Escape(p);
			Walk(p, acc, "stage=1001 progress=1/3 event=avg");
			Flows.Until(p, "panSelect/btnSel1 [");
			p.Click("UI012_AvgMode/panSelect/btnSel1");
			Flows.Until(p, "UI004_Explore/G1/G5 [B_DoExplo]");
			Walk(p, acc, "stage=1001 progress=3/3 event=coins");
			Walk(p, acc, "stage=1002 progress=1/3 event=card card=1001 collect=2");
			Walk(p, acc, "stage=1002 progress=2/3 event=friend");
			See(p, "UI004_Explore/G1/G2", "L1 = No message");
			p.Click("UI004_Explore/G1/G2/B0");
			Expect("friend request from=" + Plid(acc) + " to=" + Plid(Flows.Account()));
			Clear(p);
			p.Click("UI004_Explore/G2/B4");
			See(p, "UI004_Explore/G2", "B5 [B_Gift]");
			p.Click("UI004_Explore/G2/B5");
			Expect("explore box acc=" + acc + " stage=1002 card=1001");
			See(p, "UI_GetCard", "Shield [CloseUI]");
			Clear(p);
			Assert.DoesNotContain(p.Show("UI004_Explore/G2"), l => l.Contains("[B_Gift]"));
		}
	}

	private string Plid(string acc)
	{
		return stage.ServerLog.Last(l => l.Contains("login ok acc=" + acc + " ")).Split(new[] { "plId=" }, StringSplitOptions.None)[1].Split(' ')[0];
	}

	[Fact]
	public void AStoryChoiceGetsItsOwnAnswer()
	{
		const string device = "explore-6";
		using (Player p = stage.Play(device))
		{
			string acc = NewRole(p, device, "Tale");
			OpenStage(p);
			Walk(p, acc, "stage=1001 progress=1/3 event=battle");
			Escape(p);
			Walk(p, acc, "stage=1001 progress=1/3 event=avg avg=30120");
			List<string> ask = Flows.Until(p, "panSelect/btnSel2 [");
			Assert.Contains(ask, l => l.EndsWith("btnSel2/L0 = Look for the key."));
			p.Click("UI012_AvgMode/panSelect/btnSel2");
			Expect("explore story choice acc=" + acc + " stage=1001 avg=30120 choice=2 next=30122");
			See(p, "UI012_AvgMode", "lblChat = Here it is, under the flower pot!");
			Flows.Until(p, "UI004_Explore/G1/G5 [B_DoExplo]");
			Expect("explore story end acc=" + acc + " stage=1001 avg=30122 progress=2/3");
			p.WaitFor("UI004_Explore/G2/G0", "L8NOW = 2");
		}
	}
}
