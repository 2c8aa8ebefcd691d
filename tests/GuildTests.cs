/*
 * Runs the guild jobs end to end on one shared stage. GuildFixture makes three roles, each through
 * the game's own screens, and gives the leader and rival the level, coins, gems and stats that
 * founding and spending need. GuildTests then runs in name order, and each test builds on the
 * server state the earlier ones left: T01 founds Sakura, T03 has the member join, T04 expels them,
 * T05 has them rejoin and leave, T06 to T10 spend the leader's stats, points and gems, and T11 and
 * T12 use the rival's guild. The private helpers are click paths through the UI. Each test checks
 * the server log only from its own Stage.Mark onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

/// <summary>
/// One stage with three roles: a leader with what founding a guild takes (level 20, 300,000 coins,
/// 300 in each stat, set by the server's test command) and a little more, a member-to-be, and a
/// rival who founds a second guild for the battle. The guild tests run in name order, each going
/// on from the world the ones before left (GuildOrder).
/// </summary>
public class GuildFixture : IDisposable
{
	/// <summary>
	/// Device names. Each is turned into a login account by Flows.Account, so "guild-lead" logs in
	/// as "guild-lead@udid".
	/// </summary>
	public const string Leader = "guild-lead", Member = "guild-member", Rival = "guild-rival";
	/// <summary>
	/// Must match the name the fixture gives the Member role (NewRole with "Mori", "Aki").
	/// OpenRequests and T04 find that role's row by this text.
	/// </summary>
	public const string MemberName = "MoriAki";
	public readonly Stage Stage = new Stage();

	public GuildFixture()
	{
		// If the constructor throws, there is no fixture object for the test framework to dispose.
		// So the catch disposes the stage itself and rethrows, and the servers and players do not
		// outlive the failed setup.
		try
		{
			Stage.StartDataServer();
			Stage.StartGameServer();
			// Each role is made by its own Player, disposed before the next one starts. The leader
			// keeps NewRole's default name, which T12 finds in the rankings as "SatoKen".
			using (Player p = Stage.Play(Leader)) Flows.NewRole(p);
			using (Player p = Stage.Play(Member)) Flows.NewRole(p, "Mori", "Aki");
			using (Player p = Stage.Play(Rival)) Flows.NewRole(p, "Ono", "Rei");
			// Only the leader and rival found guilds, so only they get resources. 301000 coins
			// covers the 300,000 founding price; 200 gems pays for the rushes and the rename; 400
			// in a stat lets T06 refuse 500 and still convert 200.
			foreach (string d in new[] { Leader, Rival })
			{
				Stage.Server("set " + Flows.Account(d) + " lv 20 coin 301000 gem 200 liter 400 tech 400 art 400 physic 400 other 400 looks 400 pref1 100");
				// ServerSaw checks for the server's echo of the command. If it is missing, setup
				// fails here and not in some later test that depends on these values.
				if (!Stage.ServerSaw("set acc=" + Flows.Account(d) + " pref1=100")) throw new Exception("set not done");
			}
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
/// Guilds, each job from the program's start (login, main screen, menu, guild) through
/// the game's own buttons, against the game server stand-in; other members are other devices.
/// </summary>
[TestCaseOrderer("NameOrder", "Tests")]
public class GuildTests : IClassFixture<GuildFixture>
{
	/// <summary>
	/// Full path of the one-button box's text label. A test adds the expected message to it, so it
	/// matches that box only.
	/// </summary>
	private const string Box = "UI_MsgBox1Btn/UI_MsgBox1Btn/L0 = ";
	private readonly Stage stage;

	public GuildTests(GuildFixture f) { stage = f.Stage; }

	/// <summary>Menu, then its guild button (search without a guild, the guild's screen with one).</summary>
	private static void OpenGuild(Player p)
	{
		// Taps the main screen's menu button until the menu shows its guild entry, trying at most
		// 20 times one second apart. The guild button is then clicked even if the entry never
		// appeared, and the caller's next WaitFor fails instead.
		for (int i = 0; i < 20 && !p.Show("UI001_Menu").Any(l => l.EndsWith("[OpenGuild]")); i++)
		{
			p.Click("UI001_Main/B2");
			p.Wait(1);
		}
		p.Click("UI001_Menu/Menu/C1/B7");
	}

	/// <summary>Guild search: the setup panel, a name, OK and its confirmation.</summary>
	private static void Found(Player p, string name)
	{
		p.WaitFor("UI026_GuildSearch", "[BtnSetupClick]");
		p.Click("UI026_GuildSearch/btnSetup");
		p.Do("type UI026_GuildSearch/panSetup/edtGuildName " + name);
		p.Click("UI026_GuildSearch/panSetup/btnOk");
		// The confirmation text also checks the founding price shown to the player.
		Flows.Yes(p, "Found a guild for 300,000 coins?");
	}

	/// <summary>Without a guild: the list's first guild, and its join button.</summary>
	private static void Apply(Player p)
	{
		OpenGuild(p);
		// Expects Sakura in row 0 of the list, so this only works after T01 has founded it. The
		// method leaves the player on UI026_GuildInfo, and T03 relies on that to tap join again.
		p.WaitFor("UI026_GuildSearch", "grpItem_0/lblName = Sakura");
		p.Click("UI026_GuildSearch/panItemList/grpItem_0/btnGuild_0");
		p.WaitFor("UI026_GuildInfo", "btnAdd [BtnAddGuildClick]");
		p.Click("UI026_GuildInfo/btnAdd");
		Flows.Ok(p, "Your request to join was sent.");
	}

	/// <summary>The leader's join requests: guild, member list, requests; the newest is row 0.</summary>
	private static void OpenRequests(Player p)
	{
		OpenGuild(p);
		p.WaitFor("UI026_GuildInfo", "[BtnMemberListClick]");
		p.Click("UI026_GuildInfo/grpGuildInfo/btnMemberList");
		p.WaitFor("UI026_MemberList", "[BtnRegNotifyClick]");
		p.Click("UI026_MemberList/grpFuncButton/btnRegNotify");
		// Returns only once row 0 shows the member's name, so a join request must already be
		// pending.
		p.WaitFor("UI026_MemberInvite", "grpItem_0/lblName = " + GuildFixture.MemberName);
	}

	/// <summary>Main screen, activities (16,0), and the guild battle's row of the list.</summary>
	private static void OpenGuildBattle(Player p)
	{
		List<string> shown = new List<string>();
		// shown is assigned inside the loop condition, so after the loop it holds the last read of
		// the activity screen, which is the one the row is parsed from. Up to 20 taps on the
		// activities button, one second apart.
		for (int i = 0; i < 20 && !(shown = p.Show("UI023_Activity")).Any(l => l.EndsWith("lblName = Guild Battle")); i++)
		{
			p.Click("UI001_Main/B8");
			p.Wait(1);
		}
		// First throws if Guild Battle never appeared in the list.
		string row = shown.First(l => l.EndsWith("lblName = Guild Battle"));
		// Takes the path segment after "/Menu/". For example "UI023_Activity/Menu/3/lblName =
		// Guild Battle" splits to "3/lblName = Guild Battle" and then to "3", the row to tap.
		string idx = row.Split(new[] { "/Menu/" }, StringSplitOptions.None)[1].Split('/')[0];
		p.Click("UI023_Activity/Menu/" + idx);
		p.WaitFor("UI023_Activity", "G0/Content/L0 = Guild Battle");
	}

	[Fact]
	public void T01_TheLeaderFoundsAGuild()
	{
		// The stage and its log are shared by all tests. Asserting with SawSince from this mark
		// keeps an earlier test's lines from satisfying this one.
		int mark = stage.Mark();
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuild(p);
			p.WaitFor("UI026_GuildSearch", "[BtnSetupClick]");
			p.Click("UI026_GuildSearch/btnSetup");
			// OK with the name box still empty must be refused before a real name is tried.
			p.Click("UI026_GuildSearch/panSetup/btnOk");
			Flows.Ok(p, "Enter a guild name.");
			Found(p, "Sakura");
			Flows.Ok(p, "Your guild is founded!");
			List<string> info = p.WaitFor("UI026_GuildInfo", "lblGuildName = Sakura");
			Assert.Contains(info, l => l.EndsWith("grpGuildInfo/lblGuildLV = 1"));
			Assert.Contains(info, l => l.EndsWith("grpGuildInfo/lblMemberNow = 1"));
		}
		Assert.True(stage.SawSince(mark, "guild create ok id=1 name=Sakura acc=" + Flows.Account(GuildFixture.Leader)));
	}

	[Fact]
	public void T02_APlayerWithoutAGuildListsTheGuildsAndViewsOne()
	{
		int mark = stage.Mark();
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Member))
		{
			OpenGuild(p);
			List<string> list = p.WaitFor("UI026_GuildSearch", "grpItem_0/lblName = Sakura");
			Assert.Contains(list, l => l.EndsWith("grpItem_0/lblLevel = 1"));
			Assert.Contains(list, l => l.EndsWith("grpItem_0/lblMemberNow = 1"));
			p.Click("UI026_GuildSearch/panItemList/grpItem_0/btnGuild_0");
			List<string> info = p.WaitFor("UI026_GuildInfo", "lblGuildName = Sakura");
			Assert.Contains(info, l => l.EndsWith("UI026_GuildInfo/btnAdd [BtnAddGuildClick]"));
			Assert.DoesNotContain(info, l => l.Contains("btnMemberList"));
		}
		string acc = Flows.Account(GuildFixture.Member);
		// These check that the list and guild-view requests reached the server with the expected
		// payload lengths, from this member's account.
		Assert.True(stage.SawSince(mark, "recv 18,30 len=6 acc=" + acc));
		Assert.True(stage.SawSince(mark, "recv 18,0 len=10 acc=" + acc));
		Assert.True(stage.SawSince(mark, "recv 18,31 len=10 acc=" + acc));
	}

	[Fact]
	public void T03_TheLeaderRejectsThenApprovesAJoinRequest()
	{
		int mark = stage.Mark();
		using (Player lead = Flows.LoggedIn(stage, GuildFixture.Leader))
		using (Player member = Flows.LoggedIn(stage, GuildFixture.Member))
		{
			Apply(member);
			// The member's request must make the server push a message to the leader's account
			// before the leader opens the request list.
			Assert.True(stage.SawSince(mark, "send 18,48 len=7 acc=" + Flows.Account(GuildFixture.Leader)));
			OpenRequests(lead);
			lead.Click("UI026_MemberInvite/panItemList/grpItem_0/btnNO_0");
			Assert.True(stage.SawSince(mark, "guild reject"));
			// The member is still on the guild's page that Apply left open, so a second request is
			// sent without reopening the search.
			member.Click("UI026_GuildInfo/btnAdd");
			Flows.Ok(member, "Your request to join was sent.");
			lead.Click("UI026_MemberInvite/btnClose");
			// The request list is closed and reopened from the member list after the wait. Row 0
			// must show the member again, this time for the second request.
			lead.Wait(11);
			lead.Click("UI026_MemberList/grpFuncButton/btnRegNotify");
			lead.WaitFor("UI026_MemberInvite", "grpItem_0/lblName = " + GuildFixture.MemberName);
			lead.Click("UI026_MemberInvite/panItemList/grpItem_0/btnYES_0");
			Flows.Ok(lead, "The player joined your guild.");
		}
		Assert.True(stage.SawSince(mark, "guild join id=1 acc=" + Flows.Account(GuildFixture.Member)));
	}

	[Fact]
	public void T04_TheLeaderPromotesDemotesAndExpelsAMember()
	{
		int mark = stage.Mark();
		string acc = Flows.Account(GuildFixture.Member);
		using (Player lead = Flows.LoggedIn(stage, GuildFixture.Leader))
		using (Player member = Flows.LoggedIn(stage, GuildFixture.Member))
		{
			OpenGuild(lead);
			lead.WaitFor("UI026_GuildInfo", "[BtnMemberListClick]");
			lead.Click("UI026_GuildInfo/grpGuildInfo/btnMemberList");
			lead.WaitFor("UI026_MemberList", "grpItem_0/lblName = " + GuildFixture.MemberName);
			// After T03 the member is row 0 of the member list, still in the plain member rank.
			Assert.Contains(lead.Show("UI026_MemberList"), l => l.EndsWith("grpItem_0/lblRank = 【Member】"));
			lead.Click("UI026_MemberList/panItemList/grpItem_0/btnCard_0");
			lead.WaitFor("UI017_SocialInfo", "[BtnSetSubLeaderClick]");
			lead.Click("UI017_SocialInfo/grpFuncBtnGuild/btnSetSubLeader");
			Flows.Yes(lead, "Make this member a sub-leader?");
			Flows.Ok(lead, "The member is now a sub-leader.");
			lead.WaitFor("UI017_SocialInfo", "lblPlGuildRank = Sub-leader");
			Assert.True(stage.SawSince(mark, "send 18,47 len=12 acc=" + acc));
			lead.Click("UI017_SocialInfo/grpFuncBtnGuild/btnSetSubLeader");
			Flows.Yes(lead, "Remove the sub-leader role?");
			Flows.Ok(lead, "The member is now a plain member.");
			lead.Click("UI017_SocialInfo/grpFuncBtnGuild/btnSetLeader");
			// The member was just demoted, so making them leader is refused before the kick.
			Flows.Ok(lead, "Only a sub-leader can be made leader.");
			lead.Click("UI017_SocialInfo/grpFuncBtnGuild/btnKickOff");
			Flows.Yes(lead, "Remove this member from the guild?");
			Flows.Ok(lead, "The member was removed.");
			// The kick must reach the member's own running client as a one-button box.
			member.WaitFor("UI_MsgBox1Btn", Box + "You are no longer in a guild.");
			// Only the leader is left in the guild, so the list has no member rows.
			List<string> list = lead.WaitFor("UI026_MemberList", "grpMember/lblNum = 1");
			Assert.DoesNotContain(list, l => l.Contains("grpItem_0/lblName"));
		}
		Assert.True(stage.SawSince(mark, "guild rank id=1 plId="));
		Assert.True(stage.SawSince(mark, "guild kick id=1 acc=" + acc));
	}

	[Fact]
	public void T05_AMemberLeavesTheGuild()
	{
		int mark = stage.Mark();
		using (Player lead = Flows.LoggedIn(stage, GuildFixture.Leader))
		using (Player member = Flows.LoggedIn(stage, GuildFixture.Member))
		{
			// The member was expelled in T04, so they apply again and are approved before leaving
			// on their own.
			Apply(member);
			OpenRequests(lead);
			lead.Click("UI026_MemberInvite/panItemList/grpItem_0/btnYES_0");
			Flows.Ok(lead, "The player joined your guild.");
			// Leaves the guild page opened by Apply. OpenGuild then goes back through the menu and
			// shows the member's view of the guild.
			member.Click("UI026_GuildInfo/btnMain");
			OpenGuild(member);
			member.WaitFor("UI026_GuildInfo", "[BtnMemberListClick]");
			member.Click("UI026_GuildInfo/grpGuildInfo/btnMemberList");
			member.WaitFor("UI026_MemberList", "[BtnQuitGuildClick]");
			member.Click("UI026_MemberList/grpFuncButton/btnQuitGuild");
			Flows.Yes(member, "Leave the guild?");
			Flows.Ok(member, "You are no longer in a guild.");
			member.WaitFor("UI001_Menu", "[OpenGuild]");
		}
		Assert.True(stage.SawSince(mark, "guild leave id=1 acc=" + Flows.Account(GuildFixture.Member)));
	}

	[Fact]
	public void T06_TheLeaderTurnsStatsIntoResourcesAndGivesThemToTheGuild()
	{
		int mark = stage.Mark();
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuild(p);
			p.WaitFor("UI026_GuildInfo", "[BtnResClick]");
			p.Click("UI026_GuildInfo/grpBtn/btnRes");
			p.WaitFor("UI026_GuildResource", "[BtnConverClick]");
			p.Click("UI026_GuildResource/btnConvert");
			// The leader's literature stat shows the 400 set by the fixture.
			p.WaitFor("UI026_GuildConvert", "type1/lblNum = 400");
			// 500 is more than the 400 held, and -1 is below zero; both give the same refusal and
			// change nothing.
			p.Do("type UI026_GuildConvert/panItemList/grpItem0/type1/edtInput 500");
			p.Click("UI026_GuildConvert/panItemList/grpItem0/type1/btnConvert_1");
			Flows.Ok(p, "You do not have that many points.");
			p.Do("type UI026_GuildConvert/panItemList/grpItem0/type1/edtInput -1");
			p.Click("UI026_GuildConvert/panItemList/grpItem0/type1/btnConvert_1");
			Flows.Ok(p, "You do not have that many points.");
			// Literature, Art and Sports turn into resources 1, 3 and 2 (GConst.GUILD_STP_CONVERT_TARGET).
			foreach (int stat in new[] { 1, 3, 4 })
			{
				p.Do("type UI026_GuildConvert/panItemList/grpItem0/type" + stat + "/edtInput 200");
				p.Click("UI026_GuildConvert/panItemList/grpItem0/type" + stat + "/btnConvert_" + stat);
				p.WaitFor("UI022_Reward", "reward1/lblRewardNum = X200");
				p.Click("UI022_Reward/UI022_Reward");
				// 400 less the 200 converted leaves 200 shown for each stat used.
				p.WaitFor("UI026_GuildConvert", "type" + stat + "/lblNum = 200");
			}
			List<string> conv = p.Show("UI026_GuildConvert");
			for (int i = 1; i <= 3; i++) Assert.Contains(conv, l => l.EndsWith("grpCrystal/lblResNum" + i + " = 200"));
			p.Click("UI026_GuildConvert/btnClose");
			p.WaitFor("UI026_GuildResource", "[BtnSacClick]");
			// Each resource holds 200 after conversion, so 300 is refused.
			p.Do("type UI026_GuildResource/panList/grp1/edtInput 300");
			p.Click("UI026_GuildResource/panList/grp1/btnSac_1");
			Flows.Ok(p, "Not enough resources.");
			p.Do("type UI026_GuildResource/panList/grp1/edtInput -1");
			p.Click("UI026_GuildResource/panList/grp1/btnSac_1");
			Flows.Ok(p, "Not enough resources.");
			for (int i = 1; i <= 3; i++)
			{
				p.Do("type UI026_GuildResource/panList/grp" + i + "/edtInput 200");
				p.Click("UI026_GuildResource/panList/grp" + i + "/btnSac_" + i);
				Flows.Ok(p, "You gave 200 points to the guild.");
			}
			// Three gifts of 200 make 600 points. T08 and T09 count down from this number.
			List<string> res = p.WaitFor("UI026_GuildResource", "grpInfo/lblSacPoint = 600");
			for (int i = 1; i <= 3; i++) Assert.Contains(res, l => l.EndsWith("grp" + i + "/lblGuildRes = 200"));
		}
		Assert.True(stage.SawSince(mark, "guild convert stat=3 amount=200 res=3"));
		Assert.True(stage.SawSince(mark, "guild donate id=1 res=3 amount=200"));
	}
	[Fact]
	public void T07_TheGuildAndABuildingLevelUpSpedUpForGems()
	{
		int mark = stage.Mark();
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuild(p);
			p.WaitFor("UI026_GuildInfo", "[BtnShowDetailCLick]");
			p.Click("UI026_GuildInfo/grpGuildInfo/btnShowDetail");
			p.WaitFor("UI026_GuildInfo", "[BtnGuildLvUpClick]");
			p.Click("UI026_GuildInfo/grpDetail/grpLvUpNeed/btnGuildLvUp");
			Flows.Yes(p, "Level up the Guild?");
			Flows.Ok(p, "The Guild level-up has started.");
			// The fullwidth colons are the characters the label actually shows. This matches any
			// time under a minute.
			p.WaitFor("UI026_GuildInfo", "grpLvUpTime/lblLvUpTime = 0：00：");
			p.Click("UI026_GuildInfo/grpDetail/grpLvUpTime/btnGuildLvUpNow");
			// The rush costs 20 gems from the 200 the fixture set. The later rushes, in this test
			// and T09, take 20 more each.
			Flows.Yes(p, "Take half the build time off for 20 gems?");
			Assert.True(stage.SawSince(mark, "guild rush id=1 slot=0"));
			Assert.True(stage.SawSince(mark, "send 18,49 len=12 acc=" + Flows.Account(GuildFixture.Leader)));
			// The shown time runs down to the half that is left, under 30 seconds.
			p.WaitFor("UI026_GuildInfo", "grpLvUpTime/lblLvUpTime = 0：00：1", 40);
			p.Click("UI026_GuildInfo/grpDetail/btnCloseDetail");
			p.Click("UI026_GuildInfo/grpBtn/btnBuild");
			p.WaitFor("UI026_GuildBuild", "lblBuildName = Hall");
			p.Click("UI026_GuildBuild/grpInfo/grpBuildLvUp/btnLvUp");
			Flows.Yes(p, "Level up the Hall?");
			Flows.Ok(p, "The Hall level-up has started.");
			p.Click("UI026_GuildBuild/grpBtnBuild/btnBuild_2");
			p.WaitFor("UI026_GuildBuild", "lblBuildName = Library");
			p.Click("UI026_GuildBuild/grpInfo/grpBuildLvUp/btnLvUp");
			// The Hall's level-up is still running, so the Library's is refused; only one building
			// at a time.
			Flows.Ok(p, "Another building is in progress.");
			// Back to the Hall's row, whose countdown is rushed like the guild's.
			p.Click("UI026_GuildBuild/grpBtnBuild/btnBuild_1");
			p.WaitFor("UI026_GuildBuild", "grpBuildTime/lblLvUpTime = 0：00：");
			p.Click("UI026_GuildBuild/grpInfo/grpBuildTime/btnBuildNow");
			Flows.Yes(p, "Take half the build time off for 20 gems?");
			p.WaitFor("UI026_GuildBuild", "grpBuildTime/lblLvUpTime = 0：00：1", 40);
			// Each level-up takes a minute; half is taken off, the rest runs out in real time (18,46).
			p.WaitFor("UI026_GuildBuild", "grpBuildName/lblBuildLv = 2", 400);
			Assert.True(stage.SawSince(mark, "guild levelup done id=1 slot=0 level=2"));
			// The guild's screen, hidden while the level went up, shows it when opened again.
			p.Click("UI026_GuildBuild/btnClose");
			p.WaitFor("UI026_GuildInfo", "[BtnCloseClick]");
			p.Click("UI026_GuildInfo/btnClose");
			OpenGuild(p);
			// The guild's page is opened fresh here. While the level went up it kept showing the
			// old level.
			p.WaitFor("UI026_GuildInfo", "grpGuildInfo/lblGuildLV = 2");
		}
		Assert.True(stage.SawSince(mark, "guild levelup done id=1 slot=0 level=2"));
		Assert.True(stage.SawSince(mark, "guild levelup done id=1 slot=1 level=2"));
	}

	[Fact]
	public void T08_TheLeaderTakesABuildingsBuff()
	{
		int mark = stage.Mark();
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuild(p);
			p.WaitFor("UI026_GuildInfo", "[BtnBuffClick]");
			p.Click("UI026_GuildInfo/grpBtn/btnBuff");
			p.WaitFor("UI026_GuildBuff", "grpBuff0/Buff_0/lblBuffName = Bright Smile");
			p.Click("UI026_GuildBuff/panItemList/grpBuff0/Buff_0");
			p.Click("UI026_GuildBuff/btnOK");
			Flows.Ok(p, "The buff is on.");
			// The buff costs 5 of the 600 points from T06, as the server's points=5 log line
			// shows.
			List<string> buff = p.WaitFor("UI026_GuildBuff", "grpInfo/lblSacPoint = 595");
			// The buff's time left (a buff not taken shows its length in minutes).
			Assert.Contains(buff, l => l.StartsWith("Time: ") && l.Contains("："));
		}
		Assert.True(stage.SawSince(mark, "guild buff build=101 slot=1 points=5"));
	}

	[Fact]
	public void T09_TheLeaderDoesAGuildQuestAndSpeedsItUp()
	{
		int mark = stage.Mark();
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuild(p);
			p.WaitFor("UI026_GuildInfo", "[BtnGQuestClick]");
			p.Click("UI026_GuildInfo/grpBtn/btnGQuest");
			p.WaitFor("UI026_GuildQuest", "grp1/btnHelp_1 [BtnHelpClick]");
			p.Click("UI026_GuildQuest/panList/grp1/btnHelp_1");
			p.WaitFor("UI026_GuildQuest", "[BtnSureHelpClick]");
			p.Click("UI026_GuildQuest/grpQstMsg/panMsg/btnGetQuest");
			// The quest's timer starts just under an hour. Its points cost takes the total from
			// 595 to 495.
			p.WaitFor("UI026_GuildQuest", "grp1/grpTime/lblTime = 59：");
			Assert.Contains(p.Show("UI026_GuildQuest"), l => l.EndsWith("grpInfo/lblSacPoint = 495"));
			p.Click("UI026_GuildQuest/panList/grp1/btnSpeed_1");
			Flows.Yes(p, "Finish it now for 20 gems?");
			p.WaitFor("UI026_GuildQuest", "grp1/btnFinish_1 [BtnFinishClick]");
			p.Click("UI026_GuildQuest/panList/grp1/btnFinish_1");
			p.WaitFor("UI026_GuildQuest", "[BtnSureFinishClick]");
			p.Click("UI026_GuildQuest/grpQstMsg/panMsg/btnGetReward");
			p.WaitFor("UI022_Reward", "reward1/lblRewardNum = x10");
			p.Click("UI022_Reward/UI022_Reward");
			p.WaitFor("UI026_GuildQuest", "grp1/lblPoint = 10");
		}
		Assert.True(stage.SawSince(mark, "guild quest take chr=1 kind=1"));
		Assert.True(stage.SawSince(mark, "guild quest rush chr=1"));
		Assert.True(stage.SawSince(mark, "guild quest finish chr=1 love=10"));
	}

	[Fact]
	public void T10_TheLeaderChangesTheGuildsMessageIconAndName()
	{
		int mark = stage.Mark();
		string acc = Flows.Account(GuildFixture.Leader);
		// The second icon opens at guild level 10.
		stage.Server("set " + acc + " guildlv 10");
		Assert.True(stage.SawSince(mark, "set acc=" + acc + " guildlv=10"));
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuild(p);
			p.WaitFor("UI026_GuildInfo", "[BtnCommentEditClick]");
			p.Click("UI026_GuildInfo/grpComment/btnEdit");
			p.Do("type UI026_GuildInfo/grpCommentEditor/edtInput Welcome all");
			p.Click("UI026_GuildInfo/grpCommentEditor/btnSaveComment");
			p.WaitFor("UI026_GuildInfo", "grpComment/lblComment = Welcome all");
			p.Click("UI026_GuildInfo/grpCommentEditor/btnExitEdit");
			p.Click("UI026_GuildInfo/grpGuildInfo/btnShowDetail");
			p.WaitFor("UI026_GuildInfo", "[BtnIconSelClick]");
			p.Click("UI026_GuildInfo/grpDetail/btnIconSel");
			p.WaitFor("UI026_GuildInfo", "grpIcon/btnChangeIcon [BtnChangeIconClick]");
			// Icon button index 1 is logged by the server as icon=2.
			p.Click("UI026_GuildInfo/grpIcon/btnIcon_1");
			p.Click("UI026_GuildInfo/grpIcon/btnChangeIcon");
			p.WaitFor("UI026_GuildInfo", "grpDetail/btnIconSel [BtnIconSelClick]");
			p.Click("UI026_GuildInfo/grpDetail/grpMainDetail/btnEdtName");
			// "admin" must be refused before a real name. Only the second name gets the 50-gem
			// confirmation.
			p.Do("type UI026_GuildInfo/grpEditName/edtGuildName admin");
			p.Click("UI026_GuildInfo/grpEditName/btnOk");
			Flows.Ok(p, "That name cannot be used.");
			p.Do("type UI026_GuildInfo/grpEditName/edtGuildName Sakurabana");
			p.Click("UI026_GuildInfo/grpEditName/btnOk");
			Flows.Yes(p, "Rename the guild to Sakurabana for 50 gems?");
			p.WaitFor("UI026_GuildInfo", "grpGuildInfo/lblGuildName = Sakurabana");
		}
		Assert.True(stage.SawSince(mark, "guild comment id=1 text=Welcome all"));
		Assert.True(stage.SawSince(mark, "guild icon id=1 icon=2"));
		Assert.True(stage.SawSince(mark, "guild rename id=1 name=Sakurabana"));
	}
	[Fact]
	public void T11_TheLeaderFightsTheRivalGuildInTheGuildBattle()
	{
		int mark = stage.Mark();
		using (Player member = Flows.LoggedIn(stage, GuildFixture.Member))
		{
			OpenGuildBattle(member);
			// The member left their guild in T05, so the battle refuses them.
			member.Click("UI023_Activity/G0/Content/B2");
			Flows.Ok(member, "Join a guild first.");
		}
		using (Player rival = Flows.LoggedIn(stage, GuildFixture.Rival))
		{
			OpenGuild(rival);
			// The rival has the fixture's coins and founds the only other guild, which the battle
			// pairs against. The leader's guild is still named Sakurabana from T10.
			Found(rival, "Rivals");
			Flows.Ok(rival, "Your guild is founded!");
		}
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuildBattle(p);
			p.Click("UI023_Activity/G0/Content/B2");
			List<string> battle = p.WaitFor("UI026_GuildBattle", "LblOpGuildName = Rivals");
			Assert.Contains(battle, l => l.EndsWith("LblMyGuildName = Sakurabana"));
			// The first tap on lane 0 makes it show Fight; the second starts the battle.
			p.Click("UI026_GuildBattle/G0/0");
			p.WaitFor("UI026_GuildBattle", "G0/0/L0 = Fight");
			p.Click("UI026_GuildBattle/G0/0");
			p.WaitFor("UI005_Battle", "[SkipBattle]");
			p.Click("UI005_Battle/Panel4/Bskip");
			p.WaitFor("UI005_Battle", "[EndBattle]");
			p.Click("UI005_Battle/Panel6/BEndBattle");
			List<string> result = p.WaitFor("UI026_GuildBattle", "P0/B0 [B_CloseRes]");
			// A win brings the lane 10 points, a loss 1.
			string points = result.First(l => l.Contains("P0/L1 = ")).Split(" = ")[1];
			Assert.Contains(points, new[] { "10", "1" });
			Assert.Contains(result, l => l.EndsWith("G0/L0 = " + points));
		}
		Assert.True(stage.SawSince(mark, "guild battle lane id=1 way=1"));
		Assert.True(stage.SawSince(mark, "guild battle fight id=1 way=1 vs=" + Flows.Account(GuildFixture.Rival)));
	}

	[Fact]
	public void T12_TheGuildBattleRankings()
	{
		int mark = stage.Mark();
		using (Player p = Flows.LoggedIn(stage, GuildFixture.Leader))
		{
			OpenGuildBattle(p);
			p.Click("UI023_Activity/G0/Content/B1");
			// The guild list is asked for first. T11's battle put both guilds in it.
			p.WaitFor("UI026_GuildRank", "L0 = Guild Battle (my guild)");
			// Names come through the name cache after the list shows.
			List<string> mine = p.WaitFor("UI026_GuildRank", "/Name = Sakurabana");
			Assert.Contains(mine, l => l.EndsWith("/Name = Rivals"));
			Assert.Contains(mine, l => l.EndsWith("UI026_GuildRank/GuildRank = 1"));
			p.Click("UI026_GuildRank/Btn/B1");
			p.WaitFor("UI026_GuildRank", "L0 = Member scores");
			// The leader's role was made with NewRole's default names, so its row is "SatoKen".
			List<string> members = p.WaitFor("UI026_GuildRank", "/Name = SatoKen");
			Assert.Contains(members, l => l.EndsWith("/Rank = 【Leader】"));
			p.Click("UI026_GuildRank/Btn/B0");
			p.WaitFor("UI026_GuildRank", "L0 = Guild Battle (top 20)");
			p.WaitFor("UI026_GuildRank", "/Name = Rivals");
		}
		// One ranking request per list shown (guild, member scores, top 20), each with its own
		// list number.
		Assert.True(stage.SawSince(mark, "guild ranking act=15 list=4"));
		Assert.True(stage.SawSince(mark, "guild ranking act=15 list=6"));
		Assert.True(stage.SawSince(mark, "guild ranking act=15 list=5"));
	}
}
