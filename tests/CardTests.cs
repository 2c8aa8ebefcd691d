using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>One stage for the card jobs: the servers and a new role on Flows.Device.</summary>
public class CardFixture : IDisposable
{
	public readonly Stage Stage = new Stage();

	public CardFixture()
	{
		try
		{
			Stage.StartDataServer();
			Stage.StartGameServer();
			using (Player p = Stage.Play(Flows.Device)) Flows.NewRole(p);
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
/// The card jobs (bag, equipment, support, level up, evolve, sell, collection, shop), each
/// from the title through the main screen's menu. The tests share one role; each buys what it uses.
/// </summary>
public class CardTests : IClassFixture<CardFixture>
{
	private const string Bag = "UI003_Bag/G1/P3/";
	private readonly Stage stage;

	public CardTests(CardFixture f) { stage = f.Stage; }

	private static int Num(Player p, string path)
	{
		return int.Parse(Flows.Text(p.Show(path), path).Replace(",", ""));
	}

	/// <summary>Logs in and opens a menu button (page C0/C1), retrying the main screen's menu button until the menu shows.</summary>
	private Player Start(string button, string device = Flows.Device)
	{
		Player p = stage.Play(device);
		Flows.Login(p);
		for (int i = 0; i < 40 && !p.Show("UI001_Menu").Any(l => l.EndsWith("[Bag]")); i++)
		{
			p.Click("UI001_Main/B2");
			p.Wait(0.25);
		}
		p.Click("UI001_Menu/Menu/" + button);
		p.Wait(0.5);
		return p;
	}

	/// <summary>
	/// Clicks the listed cards in order until the detail shows the name; a list that is not filled
	/// yet gets a few more frames, and a longer one is dragged on (the bag loads the next rows of
	/// its 15 as it scrolls).
	/// </summary>
	private static void Pick(Player p, string name)
	{
		List<string> seen = new List<string>();
		for (int pass = 0; pass < 6; pass++, p.Do("drag " + Bag + "CARD8 0 600"), p.Wait(0.5))
		{
			seen.Clear();
			for (int i = 1; i <= 15; i++)
			{
				p.Click(Bag + "CARD" + i);
				seen.Add(Flows.Text(p.Show("UI003_Bag/G1/P2/lblCardName"), "lblCardName"));
				if (seen[i - 1] == name) return;
			}
		}
		throw new Exception("no card " + name + " in the list: " + string.Join(", ", seen));
	}

	/// <summary>
	/// In the coin shop: buys the named item, ten at once if asked (the number picker's row
	/// showing 10, tapped to centre it and again to take it), and waits for its cards to arrive.
	/// </summary>
	private static void Buy(Player p, string name, int number = 1)
	{
		string item = p.WaitFor("UI008_Shop", "lblItemName = " + name).First(l => l.EndsWith("lblItemName = " + name));
		item = item.Substring(0, item.IndexOf("/lblItemName"));
		int count = Num(p, "UI008_Shop/grpInfo/lblCardNum");
		if (number == 10)
		{
			string pick = p.Show(item).First(l => l.EndsWith("[BtnNumSelClick]"));
			p.Click(pick.Substring(0, pick.IndexOf(" [")));
			string ten = p.WaitFor("UI001_Combobox", "/lblItem = 10").First(l => l.EndsWith("/lblItem = 10"));
			ten = ten.Substring(0, ten.IndexOf("/lblItem"));
			p.Click(ten);
			p.Click(ten);
		}
		string buy = p.Show(item).First(l => l.EndsWith("[BtnBuyClick]"));
		p.Click(buy.Substring(0, buy.IndexOf(" [")));
		p.WaitFor("UI_ShopMsgBox", "lblInfo = Spend");
		p.Click("UI_ShopMsgBox/grpMoneyInfo/btnOk");
		p.WaitFor("UI008_Shop/grpInfo", "lblCardNum = " + (count + number));
	}

	[Fact]
	public void TheBagSortsByEveryKeyAndShowsACardsDetail()
	{
		// A role of its own (the shared one's bag stays small) buys eleven cards, which put its
		// first one, Aya, past the 15 that the bag shows at first.
		using (Player p = stage.Play("device-bag")) Flows.NewRole(p, "Sato", "Bag");
		using (Player p = Start("C0/B6", "device-bag"))
		{
			Buy(p, "Study Notes", 10);
			Buy(p, "Hair Clip");
			p.Click("UI008_Shop/btnClose");
			p.Wait(0.5);
			p.Click("UI001_Menu/Menu/C0/B1");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			HashSet<string> keys = new HashSet<string>();
			for (int i = 0; i < 13; i++)
			{
				p.Click("UI003_Bag/G1/P1/B1");
				keys.Add(Flows.Text(p.Show(Bag + "Label"), "Label"));
			}
			Assert.Equal(new HashSet<string> { "Newest first", "Rarity: high to low", "Rarity: low to high", "Power: high to low",
				"Power: low to high", "Level: high to low", "Level: low to high", "Earth first", "Water first", "Fire first",
				"Wind first", "Thunder first", "No element first" }, keys);

			Pick(p, "Aya");
			List<string> info = p.Show("UI003_Bag/G1/P2");
			p.Click("UI003_Bag/G1/P2/B1");
			List<string> detail = p.WaitFor("UI002_CardInfo", "G0/L8 = Damage");
			Assert.Equal("Aya", Flows.Text(detail, "UI002_CardInfo/L1"));
			Assert.Equal(Flows.Text(info, "G1/L9"), Flows.Text(detail, "G0/L5"));
			Assert.Matches(@"^\S.* \+\d+%$", Flows.Text(detail, "G0/L6"));
			Assert.Equal("Cheerful Strike (passive)", Flows.Text(detail, "G0/L7"));
			Assert.Equal("【Characters/Earth】Aya", Flows.Text(detail, "UI002_CardInfo/L2"));

			// The ability list: every ability of the card's group, each with its effect.
			p.Click("UI002_CardInfo/G0/B0");
			List<string> marks = p.WaitFor("UI002_CardInfo/Panel", "Grp1/L1 =");
			Assert.Equal(5, marks.Count(l => l.Contains("/L2 = ")));
		}
	}

	[Fact]
	public void ALockedCardIsKeptOutOfTheSellListAfterARestart()
	{
		int sellable;
		using (Player p = Start("C0/B1"))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			sellable = SellList(p);
			Lock(p, "Mei", "L0 = Locked cards cannot be sold or fed to other cards.");
		}
		using (Player p = Start("C0/B1"))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			Assert.Equal(sellable - 1, SellList(p));
			Lock(p, "Mei", "L0 = Unlocked cards can be sold and fed again.");
			Assert.Equal(sellable, SellList(p));
		}
	}

	/// <summary>The character cards the sell list shows (a locked card is left out), back in the bag list.</summary>
	private static int SellList(Player p)
	{
		p.Click("UI003_Bag/G1/P1/B3");
		p.WaitFor("UI003_Bag/P4/Panel", "L0 = Sell Cards");
		int n = p.Show(Bag).Count(l => l.Contains("/UI_Card/L0 = "));
		// Back at once, while card pictures still load: later loads still run.
		p.Click("UI003_Bag/P4/Panel/B0");
		return n;
	}

	/// <summary>Locks or unlocks the named card in its detail, past the first-time message.</summary>
	private static void Lock(Player p, string name, string message)
	{
		Pick(p, name);
		p.Click("UI003_Bag/G1/P2/B1");
		p.WaitFor("UI002_CardInfo", "[B_Lock]");
		p.Click("UI002_CardInfo/btnLock");
		p.WaitFor("UI_MsgBox1Btn", message);
		p.Click("UI_MsgBox1Btn/B0");
		p.Click("UI002_CardInfo/B0");
	}

	[Fact]
	public void EquipUnequipAutoSetAndSaveTheBattleOrder()
	{
		using (Player p = Start("C0/B1"))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			p.Click("UI003_Bag/G1/P1/B4");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Equipment");
			p.Click("UI003_Bag/G2/P4/B2");
			string slot = "UI003_Bag/G2/P2/B8";
			Assert.DoesNotContain(p.Show(slot), l => l.Contains("UI_Card/L0"));

			p.Click(slot);
			p.Click(Bag + "CARD1");
			string name = Flows.Text(p.Show("UI003_Bag/G1/P2/lblCardName"), "lblCardName");
			p.Click("UI003_Bag/G1/P4/B2");
			p.WaitFor(slot, "UI_Card/L0 =");
			Assert.True(stage.ServerSaw("equip acc=" + Flows.Account() + " pos=1 "));

			// The equipped card comes first in the slot's list, chosen; choosing it off empties the slot.
			p.Click(slot);
			Assert.Equal(name, Flows.Text(p.Show("UI003_Bag/G1/P2/lblCardName"), "lblCardName"));
			p.Click(Bag + "CARD1");
			p.Click("UI003_Bag/G1/P4/B2");
			p.Wait(1);
			Assert.DoesNotContain(p.Show(slot), l => l.Contains("UI_Card/L0"));
			Assert.True(stage.ServerSaw("unequip acc=" + Flows.Account() + " pos=1 "));

			p.Click("UI003_Bag/G2/P3/B1");
			p.WaitFor(slot, "UI_Card/L0 =");

			p.Click("UI003_Bag/G2/P4/B0");
			foreach (int b in new[] { 1, 2, 3 }) p.Click("UI003_Bag/G2/P5/G1/Button" + b);
			p.Click("UI003_Bag/G2/P5/B1");
			p.WaitFor("UI_MsgBox1Btn", "L0 = Battle order saved.");
			Assert.True(stage.ServerSaw("order acc=" + Flows.Account() + " 3,2,1"));
		}
	}

	[Fact]
	public void APositionALevelUpOpensJoinsTheSavedBattleOrder()
	{
		// A role of its own saves an order of three; level 35 opens a fourth position, which the
		// fourth button fills next to the saved three.
		const string device = "device-order";
		using (Player p = stage.Play(device)) Flows.NewRole(p, "Sato", "Order");
		using (Player p = Start("C0/B1", device))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			p.Click("UI003_Bag/G1/P1/B4");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Equipment");
			p.Click("UI003_Bag/G2/P4/B0");
			foreach (int b in new[] { 1, 2, 3 }) p.Click("UI003_Bag/G2/P5/G1/Button" + b);
			p.Click("UI003_Bag/G2/P5/B1");
			Flows.Ok(p, "Battle order saved.");
			p.Click("UI003_Bag/G2/P5/btnClose");
			stage.Server("set " + Flows.Account(device) + " lv 35");
			p.Wait(1);

			p.Click("UI003_Bag/G2/P4/B0");
			p.Click("UI003_Bag/G2/P5/G1/Button4");
			p.Click("UI003_Bag/G2/P5/B1");
			Assert.True(stage.ServerSaw("order acc=" + Flows.Account(device) + " 3,2,1,4"));
			Flows.Ok(p, "Battle order saved.");
		}
	}

	[Fact]
	public void SupportCardsTheirTypesAndTheComboList()
	{
		using (Player p = Start("C0/B1"))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			p.Click("UI003_Bag/G1/P1/B4");
			p.Click("UI003_Bag/G2/P4/B7");
			p.WaitFor("UI003_CardSupport", "lblTitle = Support Cards");
			string role = "UI003_CardSupport/grpSupport/";
			p.Click(role + "panEqSelect/btnEq_2");
			p.Click(role + "panSupport/grpCard/btnCard_1");
			p.WaitFor("UI003_Bag", "[B_Ok]");
			p.Click(Bag + "CARD1");
			p.Click("UI003_Bag/G1/P4/B2");
			p.WaitFor("UI003_CardSupport", "lblTitle = Support Cards");
			Assert.True(stage.ServerSaw("equip acc=" + Flows.Account() + " pos=25 "));

			// In type switch mode the support card's share of attack shows.
			p.Click(role + "panBtn/btnTypeSwitch");
			Assert.NotEqual("0", Flows.Text(p.WaitFor(role + "panSupportInfo", "grpAddVal/lblAtk ="), "grpAddVal/lblAtk"));
			p.Click(role + "panSupport/grpSupportType/btnType_1");
			p.Click(role + "panBtn/btnOk");
			p.WaitFor("UI003_CardSupport", "lblTitle = Support Cards");
			Assert.True(stage.ServerSaw("support types acc=" + Flows.Account() + " role=2 2,2,3,4,5"));

			p.Click(role + "panBtn/btnComboList");
			p.WaitFor("UI003_CardSupport", "lblTitle = Combos");
			p.Click("UI003_CardSupport/grpComboList/panComboList/grpItem_0/btnItem_0");
			Assert.Equal("Power +5%", Flows.Text(p.Show("UI003_CardSupport/grpComboList"), "lblUseEffect"));

			// Choosing the support card off takes it back to the bag.
			p.Click("UI003_CardSupport/panBase/btnClose");
			p.Click(role + "panSupport/grpCard/btnCard_1");
			p.WaitFor("UI003_Bag", "[B_Ok]");
			p.Click(Bag + "CARD1");
			p.Click("UI003_Bag/G1/P4/B2");
			p.WaitFor("UI003_CardSupport", "lblTitle = Support Cards");
			Assert.True(stage.ServerSaw("unequip acc=" + Flows.Account() + " pos=25 "));
		}
	}

	[Fact]
	public void LevelUpACardByFeedingItStudyNotes()
	{
		using (Player p = Start("C0/B6"))
		{
			Buy(p, "Study Notes");
			p.Click("UI008_Shop/btnClose");
			p.Wait(0.5);
			p.Click("UI001_Menu/Menu/C0/B4");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Level Up");
			int coins = Num(p, "UI003_Bag/G1/P7/G1/L4");

			// Nothing chosen yet.
			p.Click("UI003_Bag/G1/P7/G1/B11");
			p.WaitFor("UI_MsgBox1Btn", "L0 = Choose a main card first.");
			p.Click("UI_MsgBox1Btn/B0");

			p.Click("UI003_Bag/G1/P7/G1/B0");
			p.Click(Bag + "CARD1");
			string name = Flows.Text(p.Show("UI003_Bag/G1/P2/lblCardName"), "lblCardName");
			p.Click("UI003_Bag/G1/P4/B2");
			p.Click("UI003_Bag/G1/P7/G1/B1");
			p.Click(Bag + "CARD1");
			p.Click("UI003_Bag/G1/P4/B2");
			int cost = Num(p, "UI003_Bag/G1/P7/G1/L2");
			p.Click("UI003_Bag/G1/P7/G1/B11");
			p.WaitFor("UI_MsgBox2Btn", "L0 = Level up for " + cost + " coins?");
			p.Click("UI_MsgBox2Btn/B0");

			List<string> end = p.WaitFor("UI003_Bag/G1/P7/G3", "[B_QuitUpdateEnd]");
			Assert.Equal(name, Flows.Text(end, "G3/G1/L1"));
			Assert.Contains("G0/L3 = RANK 1\nLV. 2(", string.Join("\n", end));
			Assert.True(stage.ServerSaw("levelup acc=" + Flows.Account()));
			p.Click("UI003_Bag/G1/P7/G3");
			Assert.Equal(coins - cost, Num(p, "UI003_Bag/G1/P7/G1/L4"));
		}
	}

	/// <summary>Evolution: the main card is the newest School Blazer, the card to eat the next one.</summary>
	private void Evolve(Player p, bool shielded, string confirm)
	{
		p.Click("UI003_Bag/G1/P7/G4/B3");
		Pick(p, "School Blazer");
		p.Click("UI003_Bag/G1/P4/B2");
		p.Click("UI003_Bag/G1/P7/G4/B4");
		p.Click(Bag + "CARD1");
		p.Click("UI003_Bag/G1/P4/B2");
		if (shielded) p.Click("UI003_Bag/G1/P7/G4/G1/Checkbox");
		p.Click("UI003_Bag/G1/P7/G4/B2");
		p.WaitFor("UI_MsgBox2Btn", "L0 = " + confirm);
		p.Click("UI_MsgBox2Btn/B0");
		p.WaitFor("UI003_Bag/G1/P7/G3", "[B_QuitUpdateEnd]");
	}

	[Fact]
	public void EvolvePlainWithACollectionShieldAndWithGemsThenTheNewEvolution()
	{
		string acc = Flows.Account();
		using (Player p = Start("C0/B6"))
		{
			for (int i = 0; i < 4; i++) Buy(p, "School Blazer");
			p.Click("UI008_Shop/btnClose");
			p.Wait(0.5);
			// The blazer completes the School Outfit set, whose reward is a shield.
			p.Click("UI001_Menu/Menu/C1/B1");
			p.WaitFor("UI018_CardCollection/G1/G1/G1-4", "L4NOW = 1");
			p.Click("UI018_CardCollection/G1/G1/G1-4");
			p.Click("UI018_CardCollection/G1/B3");
			p.WaitFor("UI022_Reward", "lblRewardNum = x1");
			p.Click("UI018_CardCollection/B0");
			p.Wait(0.5);
			p.Click("UI001_Menu/Menu/C0/B5");
			p.WaitFor("UI003_Bag/G1/P7/G4/G1/Button", "L7 = 1");

			Evolve(p, false, "Evolve for 100 coins?");
			Assert.Equal("Evolution done!", Flows.Text(p.Show("UI003_Bag/G1/P7/G3/G2"), "G2/L0"));
			Assert.True(stage.ServerSaw("mode=0 rate=100 ok rank=2"));
			p.Click("UI003_Bag/G1/P7/G3");

			// The rank 2 card eats a rank 1 card at 50%: a shield first, then gems for one.
			Evolve(p, true, "Use a shield and evolve for 100 coins?");
			Assert.True(stage.ServerSaw("eat=5001@") && stage.ServerSaw(" mode=1 rate=50"));
			p.Click("UI003_Bag/G1/P7/G3");
			Assert.Equal("0", Flows.Text(p.Show("UI003_Bag/G1/P7/G4/G1/Button"), "L7"));
			Evolve(p, true, "Buy a shield for 4 gems and evolve for 100 coins?");
			Assert.True(stage.ServerSaw(" mode=2 rate="));
			p.Click("UI003_Bag/G1/P7/G3");

			p.Wait(1);
			p.Click("UI003_Bag/P4/Panel/B0");
			p.Wait(0.5);
			// The exchange shop's Cost Down Charm is a new-evolution card: fed to Aya, her cost goes down.
			Flows.Exchange(p, 4, "Daily: Cost Down Charm");
			p.Click("UI024_Exchange/btnClose");
			p.Wait(0.5);
			p.Click("UI001_Menu/Menu/C1/B6");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = New Evolution");
			Assert.True(stage.ServerSaw("new evolution acc=" + acc));
			p.Click("UI003_Bag/G1/P7/G4/B3");
			Pick(p, "Aya");
			p.Click("UI003_Bag/G1/P4/B2");
			p.Click("UI003_Bag/G1/P7/G4/B4");
			Pick(p, "Cost Down Charm");
			p.Click("UI003_Bag/G1/P4/B2");
			p.Click("UI003_Bag/G1/P7/G4/B2");
			Flows.Yes(p, "Evolve for 200 coins?");
			List<string> end = p.WaitFor("UI003_Bag/G1/P7/G3", "[B_QuitUpdateEnd]");
			Assert.Equal("COST", Flows.Text(end, "G2/G0/L0"));
			Assert.Equal(int.Parse(Flows.Text(end, "G2/G0/L1")) - 1, int.Parse(Flows.Text(end, "G2/G0/L3")));
			Assert.True(stage.ServerSaw("eat=5701@") && stage.ServerSaw("exchange 1005 done count=1 got kind=4 5701,1 acc=" + acc));
		}
	}

	[Fact]
	public void SellACardForCoinsAndFragments()
	{
		using (Player p = Start("C0/B1"))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			int cards = Num(p, "UI003_Bag/G3/lblCardNum");
			p.Click("UI003_Bag/G1/P1/B3");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Sell Cards");
			// The rarest card first: an R character, whose sale gives a Pink Petal.
			for (int i = 0; i < 3 && Flows.Text(p.Show(Bag + "Label"), "Label") != "Rarity: high to low"; i++) p.Click("UI003_Bag/G1/P1/B1");
			p.Click(Bag + "CARD1");
			int price = Num(p, "UI003_Bag/G1/P6/G3/lblCardSellVal");
			Assert.Equal("1", Flows.Text(p.Show("UI003_Bag/G1/P6/G3"), "lblCardFragmentVal"));
			p.Click("UI003_Bag/G1/P6/G2/B2");
			List<string> box = p.WaitFor("UI_ShopMsgBox", "lblInfo = Sell 1 card(s) for " + price + " coins?");
			int coins = int.Parse(Flows.Text(box, "grpCoin/lblMoney").Replace(",", ""));
			string petals = (int.Parse(Flows.Text(box, "grpFragment_1/lblFragment")) + 1).ToString();
			Assert.Equal(petals, Flows.Text(box, "grpFragment_1/lblNewFragment"));
			p.Click("UI_ShopMsgBox/grpMoneyInfo/btnOk");
			Assert.Equal((coins + price).ToString("#,0"), Flows.Text(box, "grpCoin/lblNewMoney"));
			p.WaitFor("UI003_Bag/G3", "lblCardNum = " + (cards - 1));
			Assert.True(stage.ServerSaw("sell acc=" + Flows.Account() + " cards=1 coins=+" + price));

			// The next sale counts from the petals the server now keeps.
			p.Click(Bag + "CARD1");
			p.Click("UI003_Bag/G1/P6/G2/B2");
			p.WaitFor("UI_ShopMsgBox", "grpFragment_1/lblFragment = " + petals);
			p.Click("UI_ShopMsgBox/grpMoneyInfo/btnNo");
		}
	}

	[Fact]
	public void BackFromSellingEveryCardShowsTheEmptyBag()
	{
		// A role of its own sells all five start cards; back in the bag list, the empty list is
		// drawn and sorted again.
		const string device = "device-empty";
		using (Player p = stage.Play(device)) Flows.NewRole(p, "Sato", "Empty");
		using (Player p = Start("C0/B1", device))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			p.Click("UI003_Bag/G1/P1/B3");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Sell Cards");
			for (int i = 1; i <= 5; i++) p.Click(Bag + "CARD" + i);
			p.Click("UI003_Bag/G1/P6/G2/B2");
			p.WaitFor("UI_ShopMsgBox", "lblInfo = Sell 5 card(s)");
			p.Click("UI_ShopMsgBox/grpMoneyInfo/btnOk");
			p.WaitFor("UI003_Bag/G3", "lblCardNum = 0");

			p.Click("UI003_Bag/P4/Panel/B0");
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			Assert.Equal("Newest first", Flows.Text(p.Show(Bag + "Label"), "Label"));
			lock (p.Errors) Assert.DoesNotContain(p.Errors, l => l.Contains("Exception"));
		}
	}

	[Fact]
	public void ExpandTheBagWithGems()
	{
		using (Player p = Start("C0/B1"))
		{
			p.WaitFor("UI003_Bag/G3", "lblMaxCardNum = 50");
			p.Click(Bag + "ADD");
			p.WaitFor("UI_MsgBox2Btn", "L0 = Spend 3 gems for more bag space (1 of 20 pages)?");
			p.Click("UI_MsgBox2Btn/B0");
			p.WaitFor("UI003_Bag/G3", "lblMaxCardNum = 100");
			Assert.True(stage.ServerSaw("bag page acc=" + Flows.Account() + " pages=2"));
		}
	}

	[Fact]
	public void ResetACardsAbility()
	{
		using (Player p = Start("C0/B1"))
		{
			p.WaitFor("UI003_Bag/P4/Panel", "L0 = Cards");
			Pick(p, "Aya");
			p.Click("UI003_Bag/G1/P2/B1");
			string old = Flows.Text(p.WaitFor("UI002_CardInfo", "G0/L5 ="), "G0/L5");
			p.Click("UI002_CardInfo/G0/B0");
			p.Click("UI002_CardInfo/Panel/GrpHide/btnRe");
			p.WaitFor("UI_MsgBox2Btn", "L0 = Resetting costs 2 gems.");
			p.Click("UI_MsgBox2Btn/B0");
			string got = Flows.Text(p.WaitFor("UI_MsgBox1Btn", "L0 = New ability: "), "L0").Substring("New ability: ".Length);
			Assert.NotEqual(old, got);
			Assert.Equal(got, Flows.Text(p.Show("UI002_CardInfo/G0"), "G0/L5"));
			Assert.True(stage.ServerSaw("new ability acc=" + Flows.Account()));
		}
	}

	[Fact]
	public void ClaimACollectionsReward()
	{
		using (Player p = Start("C0/B6"))
		{
			Buy(p, "Hair Clip");
			Buy(p, "Ribbon");
			p.Click("UI008_Shop/btnClose");
			p.Wait(0.5);
			p.Click("UI001_Menu/Menu/C1/B1");
			List<string> set = p.WaitFor("UI018_CardCollection/G1/G1", "G1-5/L4NOW = 2");
			Assert.Equal("Hair Things", Flows.Text(set, "G1-5/L0"));
			Assert.Equal("2", Flows.Text(set, "G1-5/L4MAX"));
			// The new role's start cards Aya, Mei and Rin count.
			Assert.Equal("First Friends", Flows.Text(set, "G1-1/L0"));
			Assert.Equal("3", Flows.Text(set, "G1-1/L4NOW"));
			p.Click("UI018_CardCollection/G1/G1/G1-5");
			p.Click("UI018_CardCollection/G1/B3");
			p.WaitFor("UI022_Reward", "lblRewardNum = x100");
			Assert.True(stage.ServerSaw("collect reward acc=" + Flows.Account() + " set=5 kind=1 pra=100,0"));
			Assert.True(stage.ServerSaw("collect acc=" + Flows.Account() + " card=5102 set=5"));
		}
	}

	[Fact]
	public void BuyAnItemInTheShop()
	{
		stage.Server("set " + Flows.Account() + " coin 5000");
		using (Player p = Start("C0/B6"))
		{
			int coins = Num(p, "UI008_Shop/grpInfo/lblMoney");
			p.WaitFor("UI008_Shop", "lblItemName = Study Notes");
			p.Click("UI008_Shop/panItemList/grpItem4/item0/btnBuy_8");
			List<string> box = p.WaitFor("UI_ShopMsgBox", "lblInfo = Spend 20 coins on N Study Notes x1?");
			Assert.Equal("Buy", Flows.Text(box, "lblTitle"));
			p.Click("UI_ShopMsgBox/grpMoneyInfo/btnOk");
			p.WaitFor("UI008_Shop/grpInfo", "lblMoney = " + (coins - 20).ToString("#,0"));
			Assert.True(stage.ServerSaw("shop acc=" + Flows.Account() + " card=5501 x1 cost=20"));

			// Rows 6 to 8 come into the list as it is dragged up.
			Assert.DoesNotContain(p.Show("UI008_Shop"), l => l.EndsWith("lblItemName = Power Snack"));
			p.Do("drag UI008_Shop/panItemList/grpItem2/item0/btnItem_4 0 300");
			Buy(p, "Power Snack");
			Assert.True(stage.ServerSaw("shop acc=" + Flows.Account() + " card=5403 x1 cost=600"));
		}
	}
}
