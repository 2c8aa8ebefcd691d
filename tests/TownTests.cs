using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Story playback and town life. The girls, the info broker and the sign
/// boards stand in the 3D town; a tap on one is a touch whose raycast hits it. Each test works
/// with its own girl: Aya (1) talk and study, Mei (2) going out, Rin (3) a turned-down letter,
/// Yuki (4) date and chat, Hana (5) a gift, Nao (6) the hospital.
/// </summary>
public class TownTests : IClassFixture<RoleFixture>
{
	/// <summary>
	/// Show prints "path = text" lines; a spoken line is matched by appending its text to this
	/// prefix.
	/// </summary>
	private const string Chat = "UI012_AvgMode/panChat/grpChatObj/lblChat = ";
	/// <summary>
	/// The choice number is appended, e.g. "btnSel2", giving both a click path and a "/L0 = label"
	/// prefix.
	/// </summary>
	private const string Choice = "UI012_AvgMode/panSelect/btnSel";
	private readonly Stage stage;
	/// <summary>
	/// xUnit builds a new class instance for each test, so each test evaluates Flows.Account()
	/// anew.
	/// </summary>
	private readonly string acc = Flows.Account();

	public TownTests(RoleFixture f) { stage = f.Stage; }

	/// <summary>
	/// The optional setup goes out as "set &lt;acc&gt; &lt;setup&gt;", e.g. "pref1 10", written
	/// before the Player process is launched.
	/// </summary>
	private Player Start(string setup = null)
	{
		if (setup != null) stage.Server("set " + acc + " " + setup);
		Player p = stage.Play(Flows.Device);
		Flows.Login(p);
		return p;
	}

	/// <summary>
	/// Unlike ServerSaw's default of 10 seconds, this waits 30; any matching line since the fixture
	/// started counts.
	/// </summary>
	private bool Saw(string text) { return stage.ServerSaw(text, 30); }

	/// <summary>
	/// Taps an object (again when a fade, a load or a wait kept the tap from counting) until the
	/// screen shows the text; a 3D object is touched, its raycast hitting it.
	/// </summary>
	private static List<string> Tap(Player p, string path, string text)
	{
		// Kept outside the loops so the exception can show the last tree seen.
		List<string> shown = new List<string>();
		// Up to 15 clicks, each followed by up to 12 checks 0.25 game seconds apart: 180 looks and
		// at most 45 game seconds of waiting.
		for (int i = 0; i < 15; i++)
		{
			p.Click(path);
			for (int j = 0; j < 12; j++)
			{
				// The whole 2D root is shown because the expected text may land in any panel.
				shown = p.Show("UI Root (2D)");
				if (shown.Any(l => l.Contains(text))) return shown;
				p.Wait(0.25);
			}
		}
		throw new Exception("tapping " + path + " never showed " + text + "\n" + string.Join("\n", shown));
	}

	/// <summary>Taps through a story, taking the first choice whenever one is offered, back to the main screen.</summary>
	private static void Through(Player p)
	{
		// Bounded by 60 wall-clock seconds, not game seconds, since each pass only shows, clicks
		// or waits a quarter second.
		for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end; )
		{
			List<string> shown = p.Show("UI Root (2D)");
			// A choice is tested before the chat panel so that an offered choice is taken rather
			// than clicked past.
			if (shown.Any(l => l.EndsWith(Choice + "1 [ButtonSel1Click]"))) p.Click(Choice + "1");
			else if (shown.Any(l => l.EndsWith("UI012_AvgMode/panChat [PanelChatClick]"))) p.Click("UI012_AvgMode/panChat");
			else if (shown.Any(l => l.Contains("UI001_Main/UI001_Main/L1 ="))) { Flows.ToMain(p); return; }
			else p.Wait(0.25);
		}
		throw new Exception("the story never ended");
	}

	/// <summary>
	/// B1's label names the other area, so "School" on it means the shops are now in view; the Cafe
	/// sign board then confirms the shop scene loaded.
	/// </summary>
	private static void ToShop(Player p)
	{
		Tap(p, "UI001_Main/B1", "UI001_Main/B1/L0 = School");
		p.WaitFor("SMS", "T_Shop/SignWork1/Board = Cafe");
	}

	/// <summary>Opens a girl's option panel.</summary>
	private static List<string> Talk(Player p, int npc)
	{
		// E.g. npc 10001 taps "Npc10001/CS10001(Clone)" until her option panel's chat button is
		// listed.
		return Tap(p, "Npc" + npc + "/CS" + npc + "(Clone)", "panOption/btnChat [ButtonChatClick]");
	}

	[Fact]
	public void AStoryPlaysLinesAndAChoiceThatSkipsAhead()
	{
		// Sent before the Player starts, so the broker visit below is logged as the first of the
		// day.
		stage.Server("newday " + acc);
		using (Player p = Start())
		{
			ToShop(p);
			Tap(p, "Npc10020/CS10020(Clone)", Chat + "Looking for information? You came to the right guy.");
			Flows.Until(p, Chat + "I sell tips about the girls in town.");
			// Until returns the output once choice 2 is labelled; the asserts then pin exactly two
			// choices.
			List<string> ask = Flows.Until(p, Choice + "2/L0 = No, skip it.");
			Assert.Contains(ask, l => l.EndsWith(Chat + "Shall I tell you how it works?"));
			Assert.Contains(ask, l => l.EndsWith(Choice + "1/L0 = Yes, tell me."));
			Assert.DoesNotContain(ask, l => l.Contains(Choice + "3"));
			// Choice 2 skips ahead, so the broker's line about the free tip never plays and is
			// absent from the log.
			p.Click(Choice + "2");
			p.WaitFor("UI012_AvgMode", Chat + "Come and see me any time.");
			p.Click("UI012_AvgMode/panChat/grpChatObj/btnLog");
			string log = string.Join("\n", p.WaitFor("UI012_AvgMode/grpLog", "lblLog = "));
			// The log writes the speaker's name, a full-width colon and a line break before the
			// spoken text.
			Assert.Contains("Ken：\nI sell tips about the girls in town.", log);
			Assert.Contains("No, skip it.", log);
			Assert.DoesNotContain("One tip a day is free.", log);
			p.Click("UI012_AvgMode/grpLog/btnCloseLog");
			Flows.Until(p, "panTipster/btnFree [BtnFreeInfoClick]");
		}
		Assert.True(Saw("town: broker visit (first today)"));
	}

	[Fact]
	public void TheMapButtonSwitchesBetweenSchoolAndShops()
	{
		using (Player p = Start())
		{
			// A fresh login starts on the school side, whose study sign reads Math Class.
			p.WaitFor("SMS", "T_School/SignStudy1/Board = Math Class");
			ToShop(p);
			Assert.Contains(p.Show("SMS"), l => l.EndsWith("T_Shop/SignHospital/Board = Hospital"));
			// Tapping B1 again flips back; its label now names the shops.
			Tap(p, "UI001_Main/B1", "UI001_Main/B1/L0 = Shopping Street");
			p.WaitFor("SMS", "T_School/SignClub/Board = Club Room");
		}
	}

	[Fact]
	public void TappingAGirlOpensHerOptions()
	{
		// Sets Aya's preference to 10 before login.
		using (Player p = Start("pref1 10"))
		{
			List<string> options = Talk(p, 10001);
			Assert.Contains(options, l => l.EndsWith("lblTalkerName = Aya"));
			Assert.Contains(options, l => l.EndsWith("panOption/btnInvite [ButtonInviteClick]"));
			Assert.Contains(options, l => l.EndsWith("panOption/btnGift [ButtonGiftClick]"));
			p.Click("UI012_AvgMode/panOption/btnExit");
			Flows.ToMain(p);
		}
		Assert.True(Saw("recv 11,0 len=7"));
		Assert.True(Saw("town: talk girl 1"));
	}

	[Fact]
	public void ADateAndAChatRaiseHerPreference()
	{
		// Preference starts at 10; the date brings it to 110, the head touch to 120 and the chat
		// to 150, as logged below.
		using (Player p = Start("pref4 10"))
		{
			// The date counter text is read before the date so a change can be shown afterward.
			string dates = p.Show("UI001_Main/B5/L0").Single();
			ToShop(p);
			Talk(p, 10004);
			p.Click("UI012_AvgMode/panOption/btnInvite");
			List<string> opts = Flows.Until(p, Choice + "1/L0 = Go to the park");
			Assert.Contains(opts, l => l.Contains(Choice + "3/L0 = Visit the cafe ("));
			p.Click(Choice + "1");
			Flows.Until(p, Choice + "1/L0 = Hold her hand");
			p.Click(Choice + "1");
			p.WaitFor("UI012_AvgMode", Chat + "She looks very happy.");
			Assert.True(Saw("town: girl 4 preference 110"));
			// She asks him home: a touch on her head pleases her (11,14 point 1; touched again while
			// her line still shows, before home mode takes touches), and a tap after her reaction
			// ends home mode.
			Flows.Until(p, Chat + "Welcome to my room. Make yourself at home.");
			p.Click("UI012_AvgMode/panChat");
			// Each touch waits up to a second for the server's result line, stopping at the first
			// one logged.
			for (int i = 0; i < 10; i++)
			{
				p.Click("CB10004(Clone)/Head");
				if (stage.ServerSaw("town: home touch 1 girl 4 result 1", 1)) break;
			}
			Assert.True(Saw("town: girl 4 preference 120"));
			p.WaitFor("UI012_AvgMode", "objHomeClick [ObjHomeClick]");
			p.Click("UI012_AvgMode/objHomeClick");
			Flows.ToMain(p);
			// The counter on B5 must differ once the date is done.
			Assert.NotEqual(dates, p.Show("UI001_Main/B5/L0").Single());

			Talk(p, 10004);
			p.Click("UI012_AvgMode/panOption/btnChat");
			Flows.Until(p, Choice + "1/L0 = Talk about hobbies");
			p.Click(Choice + "1");
			Flows.Until(p, Choice + "1/L0 = Agree with her");
			p.Click(Choice + "1");
			p.WaitFor("UI012_AvgMode", Chat + "Talking with you is nice.");

			// The date counts for Date Master (the only date of this role).
			Flows.ToMain(p);
			// B2 opens the menu; tapping repeats until the [Bag] entry is listed, then C1/B2 is
			// clicked.
			Tap(p, "UI001_Main/B2", "[Bag]");
			p.Click("UI001_Menu/Menu/C1/B2");
			// Page 2 must report one item before switching to it.
			p.WaitFor("UI020_Achievement/grpInfo", "lblPage2Max = 1");
			p.Click("UI020_Achievement/grpPageButton/btnPage2");
			List<string> ach = p.WaitFor("UI020_AchievementInfo/panItemList", "btnItem_0/lblName = Date Master");
			// The value read here is checked against the server's achievement count line asserted
			// at the end.
			Assert.Equal("1", Flows.Text(ach, "btnItem_0/grpBar/grpLabel/lblNow"));
		}
		Assert.True(Saw("town: date girl 4 result 1 home"));
		Assert.True(Saw("town: girl 4 preference 150"));
		Assert.True(Saw("town: achievement count 109 of 4 is 1"));
	}

	[Fact]
	public void AGiftCardFromTheBagGoesToHer()
	{
		// A new role's stats follow its random quiz; Science under 40 keeps Cafe Lv3 closed.
		using (Player p = Start("pref5 10 tech 30"))
		{
			ToShop(p);
			// SignWork1 is the Cafe; its third job stays locked and reports Science as the need.
			Tap(p, "SignWork1", "UI014_CommSelect/lblTitle = Cafe");
			p.Click("UI014_CommSelect/grp3/btnNoSel3");
			Flows.Ok(p, "Needed for this job: Science");
			// The first job is done before the gift; the gift then uses the bag's first card slot.
			p.Click("UI014_CommSelect/grp1/btnSel1");
			Assert.True(Saw("town: work 101 done"));
			p.Click("UI014_CommSelect/btnClose");
			Talk(p, 10005);
			p.Click("UI012_AvgMode/panOption/btnGift");
			p.WaitFor("UI003_Bag", "P4/Panel/L0 = Choose a card");
			// Tapping repeats until selecting the card brings up the OK button B2.
			Tap(p, "UI003_Bag/G1/P3/CARD1", "UI003_Bag/G1/P4/B2 [B_Ok]");
			p.Click("UI003_Bag/G1/P4/B2");
			p.WaitFor("UI_MsgBox2Btn", "Give Cookies as a gift?");
			p.Click("UI_MsgBox2Btn/B0");
			p.WaitFor("UI012_AvgMode", Chat + "For me? Thank you so much!");
		}
		Assert.True(Saw("town: gift card 5601 to girl 5"));
		Assert.True(Saw("send 5,6 len=10"));
	}

	[Fact]
	public void TheBrokerGivesOneFreeTipADayAndPaidTipsForCoins()
	{
		// A new day makes the first free tip available.
		stage.Server("newday " + acc);
		using (Player p = Start("pref1 10"))
		{
			ToShop(p);
			Tap(p, "Npc10020/CS10020(Clone)", Chat + "Looking for information?");
			Flows.Until(p, Choice + "2/L0 = No, skip it.");
			p.Click(Choice + "2");
			Flows.Until(p, "panTipster/btnFree [BtnFreeInfoClick]");
			p.Click("UI012_AvgMode/panTipster/btnFree");
			p.WaitFor("UI012_AvgMode", Chat + "A girl is happiest when you pick what she likes.");
			Flows.Until(p, "panTipster/btnFree [BtnFreeInfoClick]");
			// The second free request the same day is refused and logged as taken today.
			p.Click("UI012_AvgMode/panTipster/btnFree");
			p.WaitFor("UI012_AvgMode", Chat + "You already got today's tip for free.");
			Flows.Until(p, "panTipster/btnNoFree [BtnNoFreeInfoClick]");
			// The server's echo is awaited so the paid tip is asked with zero coins.
			stage.Server("set " + acc + " coin 0");
			Assert.True(Saw("set acc=" + acc + " coin=0"));
			p.Click("UI012_AvgMode/panTipster/btnNoFree");
			p.WaitFor("UI012_AvgMode", Chat + "Come back when you have the money.");
			stage.Server("set " + acc + " coin 1000");
			Flows.Until(p, "panTipster/btnNoFree [BtnNoFreeInfoClick]");
			p.Click("UI012_AvgMode/panTipster/btnNoFree");
			// With coins set to 1000 the paid tip goes through and names Aya's liking.
			p.WaitFor("UI012_AvgMode", Chat + "Aya loves the park");
		}
		Assert.True(Saw("town: free tip refused (taken today)"));
		Assert.True(Saw("town: paid tip refused (coins 0)"));
	}

	[Fact]
	public void NaoMetAtTheBookstoreEndsUpInHospitalAndIsVisitedThere()
	{
		using (Player p = Start())
		{
			ToShop(p);
			// The hospital sign first reports nobody there; Nao is only found after the bookstore
			// event.
			Tap(p, "SignHospital", "Nobody is in the hospital now.");
			p.Click("UI_MsgBox1Btn/B0");
			Tap(p, "SignWork2", "UI014_CommSelect/lblTitle = Bookstore");
			p.Click("UI014_CommSelect/grp1/btnSel1");
			// Working at the Bookstore (work 201) makes Nao meet the player and run her scripted
			// story.
			Assert.True(Saw("town: girl 6 meets the player at work 201"));
			Flows.Until(p, "lblTalkerName = Nao");
			Through(p);
			Assert.True(Saw("town: scripted event girl 6 special 1"));
			ToShop(p);
			// After the scripted event the hospital sign opens Nao's option panel directly.
			List<string> options = Tap(p, "SignHospital", "panOption/btnChat [ButtonChatClick]");
			Assert.Contains(options, l => l.EndsWith("lblTalkerName = Nao"));
		}
		Assert.True(Saw("town: talk girl 6 (special 1)"));
	}

	[Fact]
	public void ATurnedDownLetterKeepsHerAwayAndBreakingUpResets()
	{
		// Rin's preference at 99 makes a chat end with her love letter.
		using (Player p = Start("pref3 99"))
		{
			Talk(p, 10003);
			p.Click("UI012_AvgMode/panOption/btnChat");
			Through(p);
			Assert.True(Saw("town: girl 3 writes a love letter"));
			Tap(p, "UI001_Main/B9", "UI013_CharInfo/grpInfoSet/lblCharName = Rin");
			p.Click("UI013_CharInfo/btnLoveLetter");
			p.WaitFor("UI013_LoveLetter", "lblSender = Rin");
			p.Click("UI013_LoveLetter/btnOk");
			// Choice 2 turns her down, logged with a 3600 cooldown; a second letter is then
			// refused.
			Flows.Until(p, Choice + "2/L0 = Sorry, I can't.");
			p.Click(Choice + "2");
			Flows.Until(p, "UI013_CharInfo/btnLoveLetter [BtnLoveLetterClick]");
			p.Click("UI013_CharInfo/btnLoveLetter");
			p.WaitFor("UI_MsgBox1Btn", "Rin is still upset. Wait a while before you write.");
			p.Click("UI_MsgBox1Btn/B0");
			p.Click("UI013_CharInfo/grpFuncButton/btnBreakUp");
			p.WaitFor("UI_MsgBox2Btn", "Break up with Rin?");
			p.Click("UI_MsgBox2Btn/B0");
			p.WaitFor("UI_MsgBox1Btn", "You and Rin broke up.");
		}
		Assert.True(Saw("town: turned down girl 3 cooldown 3600"));
		Assert.True(Saw("town: broke up with girl 3"));
	}

	[Fact]
	public void AGirlfriendsSpecialDateFillsTheAlbumWhichReplaysIt()
	{
		// Mei at 99 writes a letter; accepting it makes her the girlfriend who offers the special
		// date.
		using (Player p = Start("pref2 99"))
		{
			Talk(p, 10002);
			p.Click("UI012_AvgMode/panOption/btnChat");
			Through(p);
			Tap(p, "UI001_Main/B9", "UI013_CharInfo/grpInfoSet/lblCharName = Mei");
			p.Click("UI013_CharInfo/btnLoveLetter");
			p.WaitFor("UI013_LoveLetter", "lblSender = Mei");
			p.Click("UI013_LoveLetter/btnOk");
			Flows.Until(p, Choice + "1/L0 = Yes, I will.");
			p.Click(Choice + "1");
			Flows.Until(p, "UI_MsgBox1Btn/UI_MsgBox1Btn/B0 [DoOK]");
			Flows.Ok(p, "Mei is your girlfriend now!");
			p.Click("UI013_CharInfo/btnMain");
			Flows.ToMain(p);
			Tap(p, "Npc10002/CS10002(Clone)", Chat + "Today is special. Let's walk together.");
			Through(p);
			Assert.True(Saw("town: cg 3 collected"));

			Tap(p, "UI001_Main/B2", "C0/B2 [Relation]");
			p.Click("UI001_Menu/Menu/C0/B2");
			p.WaitFor("UI013_LoveInfo", "grpInfo2/lblName = Mei");
			p.Click("UI013_LoveInfo/grpCharSwitch/btnSel2");
			p.WaitFor("UI013_CharInfo", "lblBirthDay = 4/8");
			p.Click("UI013_CharInfo/grpFuncButton/btnAlbum");
			// The album lists two entries; #1 is the special walk just collected.
			List<string> album = p.WaitFor("UI013_CGCollection", "Text1/Label = #2  Mei: On the Roof");
			Assert.Contains(album, l => l.EndsWith("Text0/Label = #1  Mei: A Special Walk"));
			// Entry 0 replays the walk; when it ends, the collection is shown again.
			p.Click("UI013_CGCollection/CGPanel/0/B0");
			p.WaitFor("UI012_AvgMode", Chat + "Today is special. Let's walk together.");
			Flows.Until(p, "UI013_CGCollection/CloseBtn [B_CloseUI]");
		}
		Assert.True(Saw("town: going out with girl 2"));
		Assert.True(Saw("town: special date done girl 2"));
	}

	[Fact]
	public void StudyAndWorkRaiseStatsAndCoins()
	{
		// Sports and Science under 40 keep the third class and job closed.
		using (Player p = Start("physic 30 tech 30"))
		{
			List<string> study = Tap(p, "SignStudy1", "UI014_CommSelect/lblTitle = Math Class");
			// The stat line reads e.g. "grpStat0 = 20"; splitting on " = " gives 20, and the same
			// class later shows 22.
			int liter = int.Parse(study.Single(l => l.Contains("grpStat0 = ")).Split(" = ")[1]);
			p.Click("UI014_CommSelect/grp1/btnSel1");
			Assert.True(Saw("town: study 101 done"));
			Assert.True(Saw("town: achievement count 102 of 1 is "));
			// After the study, a short wait lets its story start before Through taps back to the
			// main screen.
			p.Wait(3);
			Through(p);
			Tap(p, "SignStudy1", "grpStat0 = " + (liter + 2));
			// A class whose stat is not reached yet tells what it needs.
			p.Click("UI014_CommSelect/grp3/btnNoSel3");
			Flows.Ok(p, "Needed for this class: Sports");
			p.Click("UI014_CommSelect/btnClose");

			ToShop(p);
			// E.g. "UI001_Main/L0 = 1,250" becomes 1250; the work must then show "= 1,350",
			// formatted with "#,0".
			int coins = int.Parse(p.Show("UI001_Main/L0").Single().Split(" = ")[1].Replace(",", ""));
			Tap(p, "SignWork1", "UI014_CommSelect/lblTitle = Cafe");
			p.Click("UI014_CommSelect/grp3/btnNoSel3");
			Flows.Ok(p, "Needed for this job: Science");
			p.Click("UI014_CommSelect/grp1/btnSel1");
			Assert.True(Saw("town: work 101 done"));
			Assert.True(Saw("town: achievement count 101 of 1 is "));
			p.Click("UI014_CommSelect/btnClose");
			p.WaitFor("UI001_Main/L0", "= " + (coins + 100).ToString("#,0"));
		}
	}
}
