using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using HarmonyLib;
using Xunit;

/// <summary>
/// The gashapon, the ticket shop, buying gems (prepaid cards, the store) and the exchange
/// shop, each from the main screen of a saved role. Machines (data/tables/Egg_C.json): 1 Friend
/// Gacha (tickets, not sold), 2 Star Gacha (30/140/270 gems), 3 Date Gacha (tickets, 10/45/90 gems).
/// </summary>
public class GachaTests : IClassFixture<RoleFixture>
{
	private readonly Stage stage;
	private static readonly string Acc = Flows.Account();

	public GachaTests(RoleFixture f) { stage = f.Stage; }

	private int Logged(string start)
	{
		lock (stage.ServerLog) return stage.ServerLog.Count(l => l.StartsWith(start));
	}

	/// <summary>The gems of the role, set by the server's test command and seen by the client.</summary>
	private void SetGems(Player p, uint gems)
	{
		stage.Server("set " + Acc + " gem " + gems);
		p.WaitFor("UI001_Main/UI001_Main/B6/L0", gems.ToString("#,0"));
	}

	/// <summary>
	/// Taps a main-screen button until the screen shows the text: the hub ignores taps while a
	/// camera effect, a masked screen or the town's loading is on (UI001_Main.IsCanClickMainUi).
	/// </summary>
	internal static List<string> FromMain(Player p, string button, string screen, string text)
	{
		for (int i = 0; i < 40; i++)
		{
			List<string> shown = p.Show(screen);
			if (shown.Any(l => l.Contains(text))) return shown;
			if (i % 8 == 0) p.Click("UI001_Main/" + button);
			p.Wait(0.25);
		}
		throw new Exception("never shown: " + text + "\n" + string.Join("\n", p.Show("UI Root (2D)")));
	}

	/// <summary>Main screen -> gashapon (UI001_Main.CardSpin), on the machine of that petal (0-based).</summary>
	private static List<string> OpenMachine(Player p, int petal)
	{
		FromMain(p, "B7", "UI009_Cashapon", "B0 [Spin]");
		p.Click("UI009_Cashapon/G0/S" + petal);
		return p.Show("UI009_Cashapon");
	}

	/// <summary>Rolls the machine, reveals the cards at once and returns the result screen.</summary>
	private static List<string> Roll(Player p)
	{
		p.WaitFor("UI009_GashaponMachine", "B0 [Roll]");
		p.Click("UI009_GashaponMachine/B0");
		p.WaitFor("UI009_CashaponInfo", "[DrawedCardDetail]");
		for (int i = 0; i < 40 && p.Show("UI009_CashaponInfo").Any(l => l.EndsWith("Skip [SkipAll]")); i++)
		{
			p.Click("UI009_CashaponInfo/Skip");
			p.Wait(0.25);
		}
		return p.WaitFor("UI009_CashaponInfo", "Close/B0 [CloseUI]");
	}

	[Fact]
	public void DrawWithATicketAndTenWithGemsPutsTheCardsInTheBag()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			SetGems(p, 300);
			List<string> machine = OpenMachine(p, 0);
			Assert.Equal("1", Flows.Text(machine, "UI009_Cashapon/L0"));
			int bag = int.Parse(Flows.Text(machine, "UI009_Cashapon/L1"));

			p.Click("UI009_Cashapon/B0");
			List<string> result = Roll(p);
			Assert.Single(result, l => l.EndsWith("[DrawedCardDetail]"));
			p.Click("UI009_CashaponInfo/List/CardModel(Clone)");
			Assert.NotEqual("", Flows.Text(p.WaitFor("UI002_CardInfo", "[B_Back]"), "UI002_CardInfo/L1"));
			p.Click("UI002_CardInfo/B0");
			p.Click("UI009_CashaponInfo/Close/B0");
			machine = p.WaitFor("UI009_Cashapon", "UI009_Cashapon/L0 = 0");
			Assert.Equal((bag + 1).ToString(), Flows.Text(machine, "UI009_Cashapon/L1"));

			p.Click("UI009_Cashapon/G0/S1");
			p.Click("UI009_Cashapon/B2");
			Assert.Equal("Spend 270 gems to spin 10 times?", Flows.Text(p.WaitFor("UI_MsgBox2Btn", "[DoOK]"), "UI_MsgBox2Btn/L0"));
			p.Click("UI_MsgBox2Btn/B0");
			result = Roll(p);
			Assert.Equal(10, result.Count(l => l.EndsWith("[DrawedCardDetail]")));
			p.Click("UI009_CashaponInfo/Close/B0");
			machine = p.WaitFor("UI009_Cashapon", "UI009_Cashapon/L0 = 30");
			Assert.Equal((bag + 11).ToString(), Flows.Text(machine, "UI009_Cashapon/L1"));
		}
		Assert.True(stage.ServerSaw("gacha: draw machine=1 (Friend Gacha) x1"));
		Assert.True(stage.ServerSaw("gacha: draw machine=2 (Star Gacha) x10"));
	}

	[Fact]
	public void WithTheFirstMachineClosedItsPetalOpensTheNextMachine()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			SetGems(p, 300);
			// 14,0: machine 1, key 1, SN 1, off, no notice (a machine's sale ending, by its table dates).
			stage.Server("push " + Acc + " 14 0 01 0100 01000000 00 00");
			List<string> machine = OpenMachine(p, 0);
			Assert.Equal("300", Flows.Text(machine, "UI009_Cashapon/L0"));
		}
	}

	[Fact]
	public void TooFewTicketsOrGemsShowTheirMessage()
	{
		int draws;
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			SetGems(p, 20);
			draws = Logged("recv 14,2 ");
			OpenMachine(p, 0);
			p.Click("UI009_Cashapon/B2");
			List<string> box = p.WaitFor("UI_MsgBox1Btn", "[DoOK]");
			Assert.Equal("No Tickets", Flows.Text(box, "UI_MsgBox1Btn/L1"));
			Assert.Equal("You do not have enough tickets for this machine.", Flows.Text(box, "UI_MsgBox1Btn/L0"));
			p.Click("UI_MsgBox1Btn/B0");

			p.Click("UI009_Cashapon/G0/S1");
			p.Click("UI009_Cashapon/B0");
			box = p.WaitFor("UI_MsgBox2Btn", "[DoOK]");
			Assert.Equal("Not enough gems", Flows.Text(box, "UI_MsgBox2Btn/L1"));
			Assert.Equal("You need 10 more gems.", Flows.Text(box, "UI_MsgBox2Btn/L0"));
			p.Click("UI_MsgBox2Btn/B1");
		}
		Assert.Equal(draws, Logged("recv 14,2 "));
	}

	[Fact]
	public void BuyTheMissingTicketsAndDrawThenBuyTicketsInTheShop()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			SetGems(p, 200);
			List<string> machine = OpenMachine(p, 2);
			uint held = uint.Parse(Flows.Text(machine, "UI009_Cashapon/L0"));

			p.Click("UI009_Cashapon/B2");
			List<string> box = p.WaitFor("UI_MsgBox2Btn", "[DoOK]");
			Assert.Equal("A ticket costs 10 gems. You need " + (10 - held) + " more.", Flows.Text(box, "UI_MsgBox2Btn/L0"));
			p.Click("UI_MsgBox2Btn/B0");
			Assert.Equal(10, Roll(p).Count(l => l.EndsWith("[DrawedCardDetail]")));
			p.Click("UI009_CashaponInfo/Close/B0");
			p.WaitFor("UI009_Cashapon", "UI009_Cashapon/L0 = 0");

			p.Click("UI009_Cashapon/B6");
			List<string> shop = p.WaitFor("UI009_CashaponShop", "G1/B0 [BuyIn]");
			Assert.Equal("45", Flows.Text(shop, "G1/L1"));
			p.Click("UI009_CashaponShop/G1/B0");
			Assert.Equal("Buy 5 tickets for 45 gems?", Flows.Text(p.WaitFor("UI_MsgBox2Btn", "[DoOK]"), "UI_MsgBox2Btn/L0"));
			p.Click("UI_MsgBox2Btn/B0");
			p.WaitFor("UI_MsgBox1Btn/L0", "Tickets bought.");
			p.Click("UI_MsgBox1Btn/B0");
			p.Click("UI009_CashaponShop/B0");
			Assert.Equal("5", Flows.Text(p.Show("UI009_Cashapon"), "UI009_Cashapon/L0"));
		}
		Assert.True(stage.ServerSaw("gacha: draw machine=3 (Date Gacha) x10"));
		Assert.True(stage.ServerSaw("gacha: bought 5 tickets for 45 gems (shown 45) machine=3 tickets=5"));
	}

	[Fact]
	public void MachineOddsAndTheTicketListLeadToAnotherMachine()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			OpenMachine(p, 1);
			p.Click("UI009_Cashapon/B4");
			List<string> info = p.WaitFor("UI009_CashaponInfo", "[MachineCardDetail]");
			Assert.Equal(new[] { "50", "35", "12", "3", "0" }, Enumerable.Range(0, 5).Select(i => Flows.Text(info, "G0/L" + i)));
			Assert.Equal(5, info.Count(l => l.EndsWith("[MachineCardDetail]")));
			p.Click("UI009_CashaponInfo/Close/Bmain");
			Flows.ToMain(p);
			FromMain(p, "B2", "UI001_Menu", "[PlayerInfo]");
			p.Click("UI001_Menu/Menu/C0/B0");
			p.WaitFor("UI010_PlayerInfo", "B2 [Coupon]");
			p.Click("UI010_PlayerInfo/B2");
			List<string> list = p.WaitFor("UI010_CashaponList", "/1 [ToMachine]");
			Assert.DoesNotContain(list, l => l.EndsWith("/2 [ToMachine]"));
			string tickets = Flows.Text(list, "UI010_CashaponList/1/L1");
			p.Click("UI010_CashaponList/1");
			List<string> machine = p.WaitFor("UI009_Cashapon", "B0 [Spin]");
			Assert.Equal(tickets, Flows.Text(machine, "UI009_Cashapon/L0"));
			Assert.Contains(machine, l => l.EndsWith("UI009_Cashapon/B6 [BuyIn]"));
		}
	}

	[Fact]
	public void APrepaidCardCreditsTheGemsTheServerWasToldOrShowsWhyNot()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			uint gems = uint.Parse(Flows.Text(FromMain(p, "B6", "UI009_AndroidPrepaid", "[BtnSelectClick]"), "lblPlCrystal").Replace(",", ""));
			p.Click("UI009_AndroidPrepaid/panSelect/btnSelect_1");
			p.WaitFor("UI009_AndroidPrepaid", "[BtnOkClick]");
			p.Click("UI009_AndroidPrepaid/panPrePaid/grpInput/btnOk");
			p.WaitFor("UI_MsgBox1Btn/L0", "Enter the whole card number and password.");
			p.Click("UI_MsgBox1Btn/B0");

			p.Do("type UI009_AndroidPrepaid/panPrePaid/grpInput/inpCardNum 1234567890");
			p.Do("type UI009_AndroidPrepaid/panPrePaid/grpInput/inpPassWord ABCDEFGHIJ");
			p.Click("UI009_AndroidPrepaid/panPrePaid/grpInput/btnOk");
			p.WaitFor("UI_MsgBox2Btn/L0", "Buy with this card?");
			p.Click("UI_MsgBox2Btn/B0");
			p.WaitFor("UI_MsgBox1Btn/L0", "That card number is wrong.");
			p.Click("UI_MsgBox1Btn/B0");

			stage.Server("card " + Acc + " 1 1234567890 ABCDEFGHIJ 160");
			Assert.True(stage.ServerSaw("prepaid: card 1234567890 issued kind=1 gems=160"));
			p.Click("UI009_AndroidPrepaid/panPrePaid/grpInput/btnOk");
			p.WaitFor("UI_MsgBox2Btn/L0", "Buy with this card?");
			p.Click("UI_MsgBox2Btn/B0");
			p.WaitFor("UI_MsgBox1Btn/L0", "You received 160 gems.");
			p.WaitFor("UI009_AndroidPrepaid/panPoint/lblPlCrystal", (gems + 160).ToString("#,0"));
			p.Click("UI_MsgBox1Btn/B0");

			p.Click("UI009_AndroidPrepaid/panPrePaid/grpInput/btnOk");
			p.WaitFor("UI_MsgBox1Btn/L0", "That card was already used.");
		}
		Assert.True(stage.ServerSaw("prepaid: card 1234567890 credited 160 gems"));
	}

	[Fact]
	public void TheStoreFailsUnpaidAndAPaidPurchaseEndsInTheRetriesOfItsPost()
	{
		using (Player p = StoreBuild("device-store"))
		{
			Flows.NewRole(p, "Mori", "Aki");
			List<string> store = FromMain(p, "B6", "UI009_Prepaid", "G2/4 [BuyIn]");
			Assert.Equal("64 Gems", Flows.Text(store, "G2/0/L0").Trim());
			Assert.Equal("NT$30", Flows.Text(store, "G2/0/L2"));
			Assert.True(stage.ServerSaw("recv 14,21"));

			Buy(p);
			Assert.Equal("That did not go through.", Flows.Text(p.WaitFor("UI_MsgBox1Btn", "[DoOK]"), "UI_MsgBox1Btn/L0"));
			p.Click("UI_MsgBox1Btn/B0");

			p.Do("billing pays");
			Buy(p);
			p.Wait(1);
			Assert.DoesNotContain(p.Show("UI Root (2D)"), l => l.Contains("UI_MsgBox1Btn/B0 ["));
			Buy(p);
			Assert.Equal("A purchase is still pending. Send it again?", Flows.Text(p.WaitFor("UI_MsgBox1Btn", "[DoOK]"), "UI_MsgBox1Btn/L0"));
			for (int i = 0; i < 3; i++)
			{
				p.Click("UI_MsgBox1Btn/B0");
				List<string> box = p.WaitFor("UI_MsgBox1Btn", "The payment server could not be reached.");
				Assert.Equal("Please try again.", Flows.Text(box, "UI_MsgBox1Btn/L0"));
			}
			p.Click("UI_MsgBox1Btn/B0");
			p.WaitFor("UI_MsgBox1Btn/L0", "The purchase could not be sent. Please try again later.");
		}
	}

	/// <summary>Taps the first pack and confirms the first-purchase box.</summary>
	private static void Buy(Player p)
	{
		p.Click("UI009_Prepaid/G2/0");
		Assert.Equal("First purchase: 64 gems become 128 gems. Buy now?", Flows.Text(p.WaitFor("UI_MsgBox2Btn", "[DoOK]"), "UI_MsgBox2Btn/L0"));
		p.Click("UI_MsgBox2Btn/B0");
	}

	/// <summary>
	/// A Player on the device running the store build: the test assembly is its startup hook
	/// (StoreBuildHook below), so the test's own calls run inside that program.
	/// </summary>
	private Player StoreBuild(string device)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = Stage.Bin,
		};
		psi.ArgumentList.Add(Path.Combine(Stage.Bin, "Player.dll"));
		foreach (string a in new[] { "--streaming", stage.Streaming, "--persistent", Path.Combine(stage.Dir, device), "--device", device, "--speed", "4" }) psi.ArgumentList.Add(a);
		psi.Environment["DOTNET_STARTUP_HOOKS"] = typeof(GachaTests).Assembly.Location;
		return new Player(Process.Start(psi));
	}

	[Fact]
	public void TheExchangeShopTradesWhatItNeedsForItsItemAndTakesCodes()
	{
		using (Player p = stage.Play(Flows.Device))
		{
			Flows.Login(p);
			FromMain(p, "B2", "UI001_Menu", "[Exchange]");
			p.Click("UI001_Menu/Menu/C1/B4");
			List<string> list = p.WaitFor("UI024_Exchange", "item_2/lblName = Daily: Power Snack");
			Assert.Equal("Daily: Energy Drink", Flows.Text(list, "item_0/lblName"));
			Assert.Equal("1/1", Flows.Text(list, "item_2/lblLimit"));

			p.Click("UI024_Exchange/panList/item_0/btnExchange_0");
			p.WaitFor("UI_MsgBox1Btn/L0", "You cannot make this exchange.");
			p.Click("UI_MsgBox1Btn/B0");

			p.Click("UI024_Exchange/panList/item_2/btnExchange_2");
			p.WaitFor("UI022_Reward", "reward1/lblRewardNum = x1");
			p.WaitFor("UI024_Exchange/panList/item_2/lblLimit", "0/1");
			p.Click("UI022_Reward/UI022_Reward");

			p.Do("type UI024_Exchange/grpCode/edtCode SPRING");
			p.Click("UI024_Exchange/grpCode/btnCode");
			p.WaitFor("UI_MsgBox1Btn/L0", "That did not go through.");
			p.Click("UI_MsgBox1Btn/B0");
			// The code gives the five Pink Petals the first exchange needs.
			stage.Server("code " + Acc + " SPRING 19 1 5");
			Assert.True(stage.ServerSaw("exchange code SPRING issued"));
			p.Click("UI024_Exchange/grpCode/btnCode");
			Assert.True(stage.ServerSaw("exchange code SPRING ret=1"));
			p.Click("UI024_Exchange/grpCode/btnCode");
			p.WaitFor("UI_MsgBox1Btn/L0", "You cannot make this exchange.");
			p.Click("UI_MsgBox1Btn/B0");
			p.Click("UI024_Exchange/panList/item_0/btnExchange_0");
			p.WaitFor("UI022_Reward", "reward1/lblRewardNum = x1");
			p.WaitFor("UI024_Exchange/panList/item_0/lblLimit", "0/1");
		}
		Assert.True(stage.ServerSaw("exchange 1001 refused ret=2"));
		Assert.True(stage.ServerSaw("exchange 1001 done count=1 got kind=4 5401,1"));
		Assert.True(stage.ServerSaw("exchange 1003 done count=1 got kind=4 5403,1"));
	}
}

/// <summary>
/// The test's own calls inside a Player started by GachaTests.StoreBuild, which names this
/// assembly in DOTNET_STARTUP_HOOKS; the runtime calls Initialize before the Player's Main. It runs
/// the game's Google Play build (GDefine._IsAPK false: the store path, UI009_Prepaid and
/// GStoreKitManager, exists only there), gives the billing stand-in the store's five packs, and
/// takes one command more than the Player: "billing pays" makes the stand-in's purchases succeed.
/// The payment server (GDefine.MoneyURL, a fixed outside host) has no server here: every HTTP
/// request to a host other than 127.0.0.1 goes to a proxy on a closed loopback port, so it is
/// refused at once and nothing leaves the machine.
/// </summary>
internal static class StartupHook
{
	public static void Initialize()
	{
		new Harmony("tests.storebuild").Patch(AccessTools.PropertyGetter(typeof(GDefine), "_IsAPK"),
			prefix: new HarmonyMethod(typeof(StartupHook), "GooglePlayBuild"));
		string[] ids = GDefine.ProductID;
		uint[] gems = { 64, 336, 540, 958, 4000 };
		string[] prices = { "NT$30", "NT$150", "NT$240", "NT$390", "NT$1490" };
		GoogleIAB.TestSetSkus(ids.Select((id, i) => new GoogleSkuInfo { productId = id, title = gems[i] + " Gems (Sakura)", price = prices[i] }).ToArray());

		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int closed = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + closed) { BypassProxyOnLocal = true };
		Console.SetIn(new BillingCommand(Console.In));
	}

	private static bool GooglePlayBuild(ref bool __result)
	{
		__result = false;
		return false;
	}

	/// <summary>The Player's stdin, less the line "billing pays", which it answers (as "wait 0").</summary>
	private sealed class BillingCommand : TextReader
	{
		private readonly TextReader mIn;

		public BillingCommand(TextReader input) { mIn = input; }

		public override string ReadLine()
		{
			string line = mIn.ReadLine();
			if (line != null && line.Trim() == "billing pays")
			{
				GoogleIAB.TestSetPurchasesSucceed(true);
				return "wait 0";
			}
			return line;
		}
	}
}
