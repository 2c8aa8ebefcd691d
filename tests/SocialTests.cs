/*
 * Plays two roles against each other on one stage. SocialFixture starts the data and game servers,
 * makes a role on each of two devices and reads each role's player id from the server log.
 * SocialTests then drives friends, greetings, the profile comment, notices and mail through the
 * client's screens. It checks the screens and the server log lines written since a Mark taken at
 * each test's start. Since tests read and change fx.Friends, EnsureFriends and RemoveFriend first
 * bring the pair to the state a test needs, and set the flag only after the server confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// One stage with two roles on two devices, so there is another player to find, befriend, greet
/// and write to. Whether the two are friends is kept here, as the tests change it.
/// </summary>
public class SocialFixture : IDisposable
{
	/// <summary>
	/// Device names. NameA and NameB are each role's two names joined, as the screens show them.
	/// </summary>
	public const string A = "social-a", B = "social-b";
	public const string NameA = "SatoAki", NameB = "KatoBen";
	public readonly Stage Stage = new Stage();
	/// <summary>
	/// Player ids read from the server log once both roles exist. Expected log lines use these ids
	/// where the server logs ids, and account names elsewhere.
	/// </summary>
	public readonly uint IdA, IdB;
	/// <summary>
	/// True once the server logged the pair as friends. EnsureFriends and RemoveFriend keep it in
	/// step, and test order is not fixed.
	/// </summary>
	public bool Friends;

	public SocialFixture()
	{
		// If any step fails, the stage is disposed here before rethrowing, since a constructor
		// that throws leaves no fixture to dispose.
		try
		{
			Stage.StartDataServer();
			Stage.StartGameServer();
			using (Player p = Stage.Play(A)) Flows.NewRole(p, "Sato", "Aki");
			using (Player p = Stage.Play(B)) Flows.NewRole(p, "Kato", "Ben");
			IdA = PlId(A);
			IdB = PlId(B);
		}
		catch
		{
			Stage.Dispose();
			throw;
		}
	}

	private uint PlId(string device)
	{
		lock (Stage.ServerLog)
		{
			// Takes the first account-creation line for the device's account. The trailing space
			// stops one account name from matching a longer one that starts with it, and a line
			// with "plId=42" yields 42.
			string line = Stage.ServerLog.First(l => l.StartsWith("account new acc=" + Flows.Account(device) + " "));
			return uint.Parse(Regex.Match(line, @"plId=(\d+)").Groups[1].Value);
		}
	}

	public void Dispose() { Stage.Dispose(); }
}

/// <summary>
/// Friends, greetings and mail, each job from the program's start through the game's own
/// buttons, against the game server stand-in.
/// </summary>
public class SocialTests : IClassFixture<SocialFixture>
{
	/// <summary>
	/// Start of a one-button message box's label line. Message appends the expected text, so that
	/// text is looked for right after the label's "= ".
	/// </summary>
	private const string Box = "UI_MsgBox1Btn/UI_MsgBox1Btn/L0 = ";
	private readonly SocialFixture fx;
	private readonly Stage stage;

	public SocialTests(SocialFixture f) { fx = f; stage = f.Stage; }

	/// <summary>Opens the menu (the main screen takes no taps while its scene still loads) and taps a button.</summary>
	private static void Menu(Player p, string button)
	{
		// Retries until the menu shows its [Friend] button: up to 20 taps a second apart (i from 0
		// to 19). At i == 20 it throws with the whole screen and the device's error lines.
		for (int i = 0; !p.Show("UI001_Menu").Any(l => l.EndsWith("[Friend]")); i++)
		{
			if (i == 20) throw new Exception("no menu:\n" + string.Join("\n", p.Show()) + "\n" + string.Join("\n", p.Errors));
			p.Click("UI001_Main/B2");
			p.Wait(1);
		}
		p.Click("UI001_Menu/Menu/" + button);
	}

	private static void OpenFriends(Player p)
	{
		Menu(p, "C0/B7");
		// The list's capacity label, 30, is the sign that the friend list has opened.
		p.WaitFor("UI017_FriendsList", "lblMaxNum = 30");
	}

	private static void OpenMail(Player p)
	{
		Menu(p, "C1/B0");
		p.WaitFor("UI019_MailBox", "[B_DeleteMsg]");
		p.Wait(1);
	}

	/// <summary>
	/// B opens the mail list, where the friends' names come (15,0), then a new mail, addressed to
	/// its first friend, A.
	/// </summary>
	private static void Compose(Player b)
	{
		OpenMail(b);
		b.Click("UI019_MailBox/G1/G0/B1");
		b.Wait(1);
		b.Click("UI019_MailBox/G1/G0/B2");
		b.WaitFor("UI019_MailBox", "G3/G1/L1 = " + SocialFixture.NameA + " [Friend]");
	}

	/// <summary>Waits for a message box with the text and closes it.</summary>
	private static void Message(Player p, string text)
	{
		p.WaitFor("UI_MsgBox1Btn", Box + text);
		p.Click("UI_MsgBox1Btn/B0");
	}

	/// <summary>A (on its friend list) asks the one suggested player, B, to be friends.</summary>
	private static void Ask(Player a)
	{
		a.Click("UI017_FriendsList/grpFuncButton/btnSearch");
		// B must be the first suggestion. btnAdd_0 asks that player, and the list counts as back
		// once its search handler shows.
		a.WaitFor("UI017_FriendsSearch", "grpItem_0/lblName = " + SocialFixture.NameB);
		a.Click("UI017_FriendsSearch/panItemList/grpItem_0/btnAdd_0");
		a.Click("UI017_FriendsSearch/btnClose");
		a.WaitFor("UI017_FriendsList", "[BtnSearchClick]");
	}

	/// <summary>B (on its friend list) opens the request inbox and answers A's request.</summary>
	private static void Answer(Player b, string button)
	{
		b.Click("UI017_FriendsList/grpFuncButton/btnInviteList");
		b.WaitFor("UI017_FriendsInvite", "grpItem_0/lblName = " + SocialFixture.NameA);
		// The button name gets the row's suffix: "btnYES" taps grpItem_0/btnYES_0.
		b.Click("UI017_FriendsInvite/panItemList/grpItem_0/" + button + "_0");
	}

	private void EnsureFriends()
	{
		// If the flag already says friends, nothing is done. Otherwise A asks and B accepts, and
		// the server must have logged the friendship since the mark before the flag is set.
		if (fx.Friends) return;
		int mark = stage.Mark();
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		using (Player b = Flows.LoggedIn(stage, SocialFixture.B))
		{
			OpenFriends(a);
			Ask(a);
			OpenFriends(b);
			Answer(b, "btnYES");
			Assert.True(stage.SawSince(mark, "friends now"));
		}
		fx.Friends = true;
	}

	[Fact]
	public void FriendListShowsEachFriendByTheNameTheServerGives()
	{
		// The mark comes before EnsureFriends, so the checks after the session also accept lines
		// logged while it ran.
		int mark = stage.Mark();
		EnsureFriends();
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			OpenFriends(a);
			a.WaitFor("UI017_FriendsList", "grpItem_0/lblName = " + SocialFixture.NameB);
			Assert.Contains(a.Show("UI017_FriendsList"), l => l.EndsWith("grpItemTop/lblNum = 1"));
		}
		Assert.True(stage.SawSince(mark, "recv 15,5 len=6 acc=" + Flows.Account(SocialFixture.A)));
		Assert.True(stage.SawSince(mark, "recv 15,0 len=10 acc=" + Flows.Account(SocialFixture.A)));
	}

	[Fact]
	public void ASuggestedPlayerIsAskedRejectedAskedAgainAndAccepted()
	{
		int mark = stage.Mark();
		// RemoveFriend clears the flag itself. Starting with no friendship lets the first request
		// be rejected.
		if (fx.Friends) RemoveFriend();
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		using (Player b = Flows.LoggedIn(stage, SocialFixture.B))
		{
			OpenFriends(a);
			Ask(a);
			OpenFriends(b);
			Answer(b, "btnNO");
			// The rejection is logged with B's id as the account answering and A's as the sender.
			Assert.True(stage.SawSince(mark, "friend request rejected acc=" + fx.IdB + " from=" + fx.IdA));
			b.Click("UI017_FriendsInvite/btnClose");
			Ask(a);
			// The inbox asks the server again only ten seconds after the last time.
			b.Wait(11);
			Answer(b, "btnYES");
			// After accepting, the inbox reads lblNowNum = 1, and half a second later no request
			// row is left.
			b.WaitFor("UI017_FriendsInvite", "lblNowNum = 1");
			b.Wait(0.5);
			Assert.DoesNotContain(b.Show("UI017_FriendsInvite"), l => l.Contains("grpItem_0/lblName"));
			// A's list, open meanwhile, shows the new friend, the count and a greet-all that takes a tap.
			a.WaitFor("UI017_FriendsList", "grpItem_0/lblName = " + SocialFixture.NameB);
			Assert.Contains(a.Show("UI017_FriendsList"), l => l.EndsWith("grpItemTop/lblNum = 1"));
			Assert.Empty(a.Do("click UI017_FriendsList/grpFuncButton/btnSayHello"));
		}
		Assert.True(stage.SawSince(mark, "friends now " + fx.IdB + " and " + fx.IdA));
		fx.Friends = true;
	}

	[Fact]
	public void FindingAPlayerByIdOpensTheCardAndAWrongIdSaysSo()
	{
		int mark = stage.Mark();
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			OpenFriends(a);
			a.Click("UI017_FriendsList/grpFuncButton/btnSearch");
			a.WaitFor("UI017_FriendsSearch", "[BtnSearchClick]");
			// Letters are refused by the client with a message. The id 99 reaches the server,
			// which logs that no such player exists. B's real id opens B's card, showing 150 for
			// lblStPowerDes.
			a.Do("type UI017_FriendsSearch/grpSearchBar/edtIdInput abc");
			a.Click("UI017_FriendsSearch/grpSearchBar/btnSearch");
			Message(a, "Enter a player ID in numbers.");
			a.Do("type UI017_FriendsSearch/grpSearchBar/edtIdInput 99");
			a.Click("UI017_FriendsSearch/grpSearchBar/btnSearch");
			Message(a, "Player not found.");
			a.Do("type UI017_FriendsSearch/grpSearchBar/edtIdInput " + fx.IdB);
			a.Click("UI017_FriendsSearch/grpSearchBar/btnSearch");
			List<string> card = a.WaitFor("UI017_SocialInfo", "lblName = " + SocialFixture.NameB);
			Assert.Contains(card, l => l.EndsWith("grpInfo1/lblStPowerDes = 150"));
		}
		Assert.True(stage.SawSince(mark, "card: no player 99"));
		Assert.True(stage.SawSince(mark, "card: " + fx.IdB + " shown to acc=" + Flows.Account(SocialFixture.A)));
	}

	/// <summary>A removes B from B's card; B, writing to A meanwhile, is told A is no friend any more.</summary>
	private void RemoveFriend()
	{
		// Works on A's first friend row, which must be B. B0 in the two-button box confirms, A's
		// list count drops to 0, and then the server log is checked and the flag cleared.
		int mark = stage.Mark();
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			OpenFriends(a);
			a.WaitFor("UI017_FriendsList", "grpItem_0/lblName = " + SocialFixture.NameB);
			a.Click("UI017_FriendsList/panItemList/grpItem_0/btnCard_0");
			a.WaitFor("UI017_SocialInfo", "[BtnDelFriendClick]");
			a.Click("UI017_SocialInfo/grpFuncBtnFriend/btnDelFriend");
			a.WaitFor("UI_MsgBox2Btn", "Remove this friend?");
			a.Click("UI_MsgBox2Btn/B0");
			a.WaitFor("UI017_FriendsList", "grpItemTop/lblNum = 0");
		}
		Assert.True(stage.SawSince(mark, "friends no more " + fx.IdA + " and " + fx.IdB));
		fx.Friends = false;
	}

	[Fact]
	public void ARemovedFriendLeavesTheListAndCanNoLongerBeWrittenTo()
	{
		int mark = stage.Mark();
		EnsureFriends();
		using (Player b = Flows.LoggedIn(stage, SocialFixture.B))
		{
			// Order matters: B's new mail to A is open before A removes B, so the send reaches the
			// server after the friendship is gone and is refused with ret=1.
			Compose(b);
			RemoveFriend();
			b.Do("type UI019_MailBox/G3/G1/I1 Hello");
			b.Do("type UI019_MailBox/G3/G1/I2 Are you there?");
			b.Click("UI019_MailBox/G3/B0");
			Message(b, "You can only write to friends and guild members.");
		}
		Assert.True(stage.SawSince(mark, "send 15,4 len=11 acc=" + Flows.Account(SocialFixture.B)));
		Assert.True(stage.SawSince(mark, "mail send refused ret=1"));
	}

	[Fact]
	public void GreetingsEarnPointsAndFillTheInboxWherePointsBuyATicket()
	{
		int mark = stage.Mark();
		EnsureFriends();
		using (Player b = Flows.LoggedIn(stage, SocialFixture.B))
		{
			OpenFriends(b);
			b.WaitFor("UI017_FriendsList", "grpItem_0/lblName = " + SocialFixture.NameA);
			// The first greeting goes through the row's hello button, and the server logs points=1
			// sp=1.
			b.Click("UI017_FriendsList/panItemList/grpItem_0/btnHello_0");
			Assert.True(stage.SawSince(mark, "points=1 sp=1"));
			// Each round starts a new day for B, waits for the server to log it, then uses
			// greet-all. Round n must log points=n and sp=n, so four rounds end at 5.
			for (int n = 2; n <= 5; n++)
			{
				// A new day for B (1,11): greetings may go again.
				int day = stage.Mark();
				stage.Server("newday " + Flows.Account(SocialFixture.B));
				Assert.True(stage.SawSince(day, "newday acc=" + Flows.Account(SocialFixture.B)));
				b.Wait(0.5);
				b.Click("UI017_FriendsList/grpFuncButton/btnSayHello");
				Assert.True(stage.SawSince(day, "points=" + n + " sp=" + n));
			}
		}
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			OpenFriends(a);
			// A opens the greeting record, where B is the first entry. The normal hello only
			// explains the trade rule; the special one trades points for a ticket after a
			// two-button confirm, shown as +1.
			a.Click("UI017_FriendsList/grpFuncButton/btnHelloRecord");
			a.WaitFor("UI017_HelloMsgBox", "grpItem0/lblName = " + SocialFixture.NameB);
			a.Click("UI017_HelloMsgBox/grpFuncBtn/btnNormalHello");
			Message(a, "Every 30 hellos give one ticket.");
			a.Click("UI017_HelloMsgBox/grpFuncBtn/btnSpHello");
			a.WaitFor("UI_MsgBox2Btn", "Trade your points for a ticket?");
			a.Click("UI_MsgBox2Btn/B0");
			a.WaitFor("UI017_HelloMsgBox/EffectPos", "lblAddValue = +1");
		}
		Assert.True(stage.SawSince(mark, "hello spend kind=1 acc=" + fx.IdA + " machine=3 tickets=1"));
	}

	[Fact]
	public void TheProfileCommentIsSavedAndShownOnTheCard()
	{
		int mark = stage.Mark();
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			OpenFriends(a);
			// grpItemTop's card button opens A's own card. Its comment starts as No message, is
			// saved, and must show again after the card is closed and reopened.
			a.Click("UI017_FriendsList/panItemList/grpItemTop/btnCard");
			a.WaitFor("UI017_SocialInfo", "lblComment = No message");
			a.Click("UI017_SocialInfo/grpFuncBtnSelf/btnEdtComment");
			a.Do("type UI017_SocialInfo/grpCommentEditor/edtInput Tennis after class");
			a.Click("UI017_SocialInfo/grpCommentEditor/btnSaveComment");
			a.Click("UI017_SocialInfo/btnClose");
			a.WaitFor("UI017_FriendsList", "[BtnSearchClick]");
			a.Click("UI017_FriendsList/panItemList/grpItemTop/btnCard");
			a.WaitFor("UI017_SocialInfo", "lblComment = Tennis after class");
		}
		Assert.True(stage.SawSince(mark, "comment acc=" + fx.IdA + " text=Tennis after class"));
	}

	[Fact]
	public void NoticesAreReadTakenOrRefusedForAFullBagAndDeleted()
	{
		int mark = stage.Mark();
		string acc = Flows.Account(SocialFixture.A);
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			// The notice commands fill A's box while A is logged in: 1 + 1 + 58 makes 60, which
			// brings the full-box message and a list count of 60.
			stage.Server("notice " + acc + " 1 1006 1 4 1006 1 7 2 0");
			stage.Server("notice " + acc + " 1 1001 60 4 1001 60");
			for (int i = 0; i < 58; i++) stage.Server("notice " + acc + " 2 0 0");
			Message(a, "Your notice box is full. Take or delete notices to get new ones.");
			OpenMail(a);
			a.WaitFor("UI019_MailBox", "G1/L2 = 60");
			// Taking the first notice's gift lowers the count to 59. The second notice's 60 items
			// are refused because the bag is full, which the server logs as ret=2 for idx=2.
			a.Click("UI019_MailBox/G1/G1/G1-1/Button1");
			a.WaitFor("UI019_MailBox", "G2/G3/L0 = You received 1006 x1.");
			a.Click("UI019_MailBox/G2/G0/B2");
			Message(a, "You took the gift.");
			a.WaitFor("UI019_MailBox", "G1/L2 = 59");
			a.Click("UI019_MailBox/G1/G1/G1-1/Button1");
			a.WaitFor("UI019_MailBox", "G2/G3/L0 = You received 1001 x60.");
			a.Click("UI019_MailBox/G2/G0/B2");
			a.WaitFor("UI_MsgBox1Btn", Box + "Your bag is full. Make some room first.");
			a.Click("UI_MsgBox1Btn/B0");
			// After the read view closes, B4 then B0 and a confirm remove all the rest, which the
			// server logs as 59 of 59.
			a.Click("UI019_MailBox/btnClose");
			a.Click("UI019_MailBox/G1/G0/B4");
			a.Click("UI019_MailBox/G1/G0/B0");
			a.WaitFor("UI_MsgBox2Btn", "Delete this message?");
			a.Click("UI_MsgBox2Btn/B0");
			a.WaitFor("UI019_MailBox", "G1/L2 = 0");
			// The first notice's two tickets join the Friend Gacha's start ticket in the player's ticket list.
			a.Click("UI019_MailBox/btnClose");
			Menu(a, "C0/B0");
			a.WaitFor("UI010_PlayerInfo", "B2 [Coupon]");
			a.Click("UI010_PlayerInfo/B2");
			a.WaitFor("UI010_CashaponList", "UI010_CashaponList/0/L1 = 3");
		}
		Assert.True(stage.SawSince(mark, "rewards=2 acc=" + acc));
		Assert.True(stage.SawSince(mark, "send 5,8 len=25 acc=" + acc));
		Assert.True(stage.SawSince(mark, "notice take refused ret=2 idx=2"));
		Assert.True(stage.SawSince(mark, "notice delete 59 of 59 acc=" + acc));
	}

	[Fact]
	public void MailToAFriendIsSentReadAndDeleted()
	{
		int mark = stage.Mark();
		EnsureFriends();
		using (Player b = Flows.LoggedIn(stage, SocialFixture.B))
		{
			Compose(b);
			// A title alone is refused with a message, which the server logs as ret=2 kind=0. With
			// a message added, the mail is sent.
			b.Do("type UI019_MailBox/G3/G1/I1 Club");
			b.Click("UI019_MailBox/G3/B0");
			Message(b, "Write a title and a message.");
			b.Do("type UI019_MailBox/G3/G1/I2 See you at the club.");
			b.Click("UI019_MailBox/G3/B0");
			Message(b, "Mail sent.");
		}
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			OpenMail(a);
			// B1 switches A's list to mail, where B is the first row's sender. Reading it shows
			// the text, and ticking its box, B0 and a confirm delete it, leaving 0.
			a.Click("UI019_MailBox/G1/G0/B1");
			a.WaitFor("UI019_MailBox", "Button1/L2 = " + SocialFixture.NameB);
			a.Click("UI019_MailBox/G1/G1/G1-1/Button1");
			a.WaitFor("UI019_MailBox", "G2/G3/L0 = See you at the club.");
			a.Click("UI019_MailBox/btnClose");
			a.Click("UI019_MailBox/G1/G1/G1-1/Checkbox1");
			a.Click("UI019_MailBox/G1/G0/B0");
			a.WaitFor("UI_MsgBox2Btn", "Delete this message?");
			a.Click("UI_MsgBox2Btn/B0");
			a.WaitFor("UI019_MailBox", "G1/L2 = 0");
		}
		Assert.True(stage.SawSince(mark, "mail send refused ret=2 kind=0 from=" + fx.IdB));
		Assert.True(stage.SawSince(mark, "mail new from=" + fx.IdB + " to=" + fx.IdA));
		Assert.True(stage.SawSince(mark, "mail delete 1 of 1 acc=" + Flows.Account(SocialFixture.A)));
	}

	[Fact]
	public void ANoticeTickedThenReadStaysTickedAndCanBeUnticked()
	{
		int mark = stage.Mark();
		string acc = Flows.Account(SocialFixture.A);
		using (Player a = Flows.LoggedIn(stage, SocialFixture.A))
		{
			// Two notices are sent while A is logged in, so the list shows 2.
			stage.Server("notice " + acc + " 2 0 0");
			stage.Server("notice " + acc + " 2 0 0");
			OpenMail(a);
			a.WaitFor("UI019_MailBox", "G1/L2 = 2");
			// Tick the first notice, read it, go back: it is still ticked; untick it, tick the second, delete.
			a.Click("UI019_MailBox/G1/G1/G1-1/Checkbox1");
			a.Click("UI019_MailBox/G1/G1/G1-1/Button1");
			Assert.True(stage.SawSince(mark, "notice read idx="));
			a.Wait(1);
			a.Click("UI019_MailBox/btnClose");
			a.Wait(1);
			a.Click("UI019_MailBox/G1/G1/G1-1/Checkbox1");
			a.Click("UI019_MailBox/G1/G1/G1-2/Checkbox2");
			a.Click("UI019_MailBox/G1/G0/B0");
			a.WaitFor("UI_MsgBox2Btn", "Delete this message?");
			a.Click("UI_MsgBox2Btn/B0");
			// Deleting the ticked second notice leaves 1. B4 then B0 deletes the last one, which
			// the server logs as 1 of 1.
			a.WaitFor("UI019_MailBox", "G1/L2 = 1");
			a.Click("UI019_MailBox/G1/G0/B4");
			a.Click("UI019_MailBox/G1/G0/B0");
			a.WaitFor("UI_MsgBox2Btn", "Delete this message?");
			a.Click("UI_MsgBox2Btn/B0");
			a.WaitFor("UI019_MailBox", "G1/L2 = 0");
		}
		Assert.True(stage.SawSince(mark, "notice delete 1 of 1 acc=" + Flows.Account(SocialFixture.A)));
	}
}
