// Rules of the menu's shops and screens: ReadyController, GiftController, GeniusController, RewardControl
// and BillingResult.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesReady : RulesTest
{
	/// The ready screen's buttons (or "wait n").
	string Ready(params string[] buttons) { return Do(buttons.Select(b => b.StartsWith("wait") ? b : "call panel_ready " + b).ToArray()); }

	ReadyController OpenReady()
	{
		BootMenu();
		Do("call panel_menu GoReady");
		return Get<ReadyController>("panel_ready");
	}

	[Fact]
	public void ItemsAreChargedAtTheStartAndRefundedWhenDropped()
	{
		PlayerData.money = 25000;
		PlayerData.gem = 99;
		ReadyController rc = OpenReady();
		Ready("Daoju1", "Daoju1"); // 5000, once however often pressed
		Assert.Equal(5000, PlayerData.spendMoney);
		Ready("Daoju3", "Daoju2"); // 20000 left covers 15000, then exactly 5000 left
		Assert.Equal(25000, PlayerData.spendMoney);
		Assert.False(rc.buyTipPanel.activeSelf);
		Ready("Daoju4"); // nothing left for 22500: the coin tip
		Assert.True(rc.buyTipPanel.activeSelf);
		Assert.Equal("舰长，您的金币不足啦~", rc.buyTipLabel.text);
		Assert.False(rc.daoju4.activeSelf);
		Assert.Equal(new[] { 0, 2, 1 }, PD.useDaoju);
		Ready("ClickDaoju3"); // dropped: its price back
		Assert.Equal(10000, PlayerData.spendMoney);
		Assert.Equal(new[] { 0, 1 }, PD.useDaoju);
		Ready("Daoju6"); // the gem item with 99 gems: the gem tip
		Assert.Equal("舰长，您的宝石不足啦~", rc.buyTipLabel.text);
		Assert.Equal(0, PlayerData.spendGem);
		PlayerData.gem = 150;
		Ready("Daoju6");
		Assert.Equal(100, PlayerData.spendGem);
		Assert.Equal((25000, 150), (PlayerData.money, PlayerData.gem)); // nothing taken before the start
		Ready("GoGame");
		Assert.Equal((15000, 50), (PlayerData.money, PlayerData.gem));
		Assert.Equal((15000, 50), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("gem")));
		Assert.Equal((0, 0), (PlayerData.spendMoney, PlayerData.spendGem));
		Assert.Equal(new[] { 0, 1, 5 }, PD.useDaoju);
		Assert.Equal(("Load", "Main"), (Application.loadedLevelName, SceneLoading.TargetSence));
	}

	[Fact]
	public void ThePlanesStateDecidesWhatStartDoes()
	{
		PD.SetCanGameCount(1, 2);
		PD.SetCanBuyPlane(3);
		PD.SetPlane(4);
		ReadyController rc = OpenReady();
		Assert.Single(Live("Planes", "Player_Wind(Menu)"));
		Ready("RightPlane"); // 1: trial plays left
		Assert.Equal("shiwwan", rc.startBn.spriteName);
		Assert.True(rc.shiwanLabel.gameObject.activeSelf);
		Assert.Equal("2", rc.shiwanLabel.text);
		Assert.Empty(Live("Planes", "Player_Wind(Menu)"));
		Assert.Single(Live("Planes", "Player_Light(Menu)"));
		Ready("RightPlane"); // 2: its earlier planes not owned
		Assert.Equal("buybn", rc.startBn.spriteName);
		Assert.Single(Live("Planes", "EnemyType1(Menu)")); // the knife's preview comes with a target
		Ready("GoGame");
		Assert.True(rc.notBuy2Panel.activeSelf);
		Assert.Equal(("剑翼", "plane2"), (rc.planeName.text, rc.text1TargetPlane.spriteName));
		Ready("RightPlane"); // 3: may be bought
		Assert.Empty(Live("Planes", "EnemyType1(Menu)"));
		Assert.Equal("buybn", rc.startBn.spriteName);
		Ready("GoGame");
		Assert.True(rc.notBuy3Panel.activeSelf);
		Assert.Equal(("18元", "planeprice3"), (rc.price.text, rc.notBuy3Price.spriteName));
		Ready("RightPlane"); // 4: owned
		Assert.Equal("startbn", rc.startBn.spriteName);
		Ready("RightPlane", "RightPlane"); // past the sixth: back to the first
		Assert.Equal(0, PD.curPlane);
		Ready("LeftPlane");
		Assert.Equal(5, PD.curPlane);
		Ready("LeftPlane", "LeftPlane", "LeftPlane", "LeftPlane");
		Assert.Equal(1, PD.curPlane);
		Assert.Equal("Menu", Application.loadedLevelName);
		Ready("GoGame"); // a trial start uses one play
		Assert.Equal(1, PD.GetCanGameCount(1));
		Assert.Equal("Load", Application.loadedLevelName);
	}

	[Fact]
	public void PurchasesNeedTheGemsAndPaidOnesStayUnpaid()
	{
		PD.SetCanBuyPlane(2);
		PD.SetCanBuyPlane(4);
		PlayerData.gem = 199;
		ReadyController rc = OpenReady();
		Ready("RightPlane", "RightPlane", "GoGame", "BuyPlane");
		Assert.True(rc.buyTipPanel.activeSelf); // plane 2 is 200 gems
		Assert.Equal("舰长，您的宝石不足啦~", rc.buyTipLabel.text);
		Assert.Equal((0, 199), (PD.GetPlane(2), PlayerData.gem));
		PlayerData.gem = 200;
		Ready("BuyPlane");
		Assert.Equal((1, 0), (PD.GetPlane(2), PlayerData.gem));
		Assert.Equal(("startbn", "0"), (rc.startBn.spriteName, rc.gemLabel.text));
		PlayerData.gem = 999;
		Ready("RightPlane", "RightPlane", "BuyPlane");
		Assert.Equal((0, 999), (PD.GetPlane(4), PlayerData.gem)); // plane 4 is 1000
		PlayerData.gem = 1000;
		Ready("BuyPlane");
		Assert.Equal((1, 0), (PD.GetPlane(4), PlayerData.gem));
		string log = Ready("LeftPlane", "BuyPlane", "wait 1"); // plane 3: a paid order
		Assert.Contains("PAYCODE_PLACEHOLDER_02 (orderOnce): unpaid", log);
		Assert.Equal(0, PD.GetPlane(3));

		// Coins for gems: the pack's price, or the gem tip and nothing.
		PlayerData.gem = 24;
		Do("click BuyMoney0");
		Assert.True(rc.buyConfirmPanel.activeSelf);
		Assert.Equal(("25", "16500"), (rc.buyConfirmPrice.text, rc.buyConfirmGoods.text));
		rc.buyTipPanel.SetActive(false);
		rc.buyTipLabel.text = "";
		Ready("BuyYes");
		Assert.True(rc.buyTipPanel.activeSelf);
		Assert.Equal("舰长，您的宝石不足啦~", rc.buyTipLabel.text);
		Assert.Equal((0, 24), (PlayerData.money, PlayerData.gem));
		PlayerData.gem = 525;
		Do("click BuyMoney0", "call panel_ready BuyYes", "click BuyMoney3", "call panel_ready BuyYes");
		Assert.Equal((16500 + 412500, 0), (PlayerData.money, PlayerData.gem));
		Assert.Equal("429000", rc.moneyLabel.text);
		log = Do("click BuyGem1", "call panel_ready BuyYes", "wait 1"); // gems for money: an order only
		Assert.Contains("PAYCODE_PLACEHOLDER_09 (ReOrder): unpaid", log);
		Assert.Equal(0, PlayerData.gem);
	}
}

public class RulesGift : RulesTest
{
	static void Offer(GiftController g, int type)
	{
		g.SetGiftType(type);
		Obj("root3").SetActive(true);
		g.gameObject.SetActive(true);
	}

	[Fact]
	public void PacksGrantWhatIsPaidForAndCloseEitherWay()
	{
		BootMenu();
		GiftController g3 = Get<GiftController>("panel_gift3"), g4 = Get<GiftController>("panel_gift4");
		PlayerData.guideFinish = 1;
		Offer(g3, 0); // the guide's gift: free
		Do("call panel_gift3 ClickOk");
		Assert.Equal((20000, 50, 2, 0), (PlayerData.money, PlayerData.gem, PD.GetFRMCount(), PlayerData.guideFinish));
		Assert.False(g3.gameObject.activeSelf);

		int[] prices = { 600, 600, 1200, 1200, 1500 };
		for (int type = 6; type <= 10; type++)
		{
			int plane = type - 5, price = prices[type - 6];
			int money = PlayerData.money, frm = PD.GetFRMCount();
			PlayerData.gem = price - 1;
			Offer(g4, type);
			Do("call panel_gift4 ClickOk");
			Assert.False(g4.gameObject.activeSelf);
			Assert.Equal((0, price - 1, money, frm), (PD.GetPlane(plane), PlayerData.gem, PlayerData.money, PD.GetFRMCount()));
			PlayerData.gem = price;
			Offer(g4, type);
			Do("call panel_gift4 ClickOk");
			// The plane, 200000 coins, 330 gems back and 2 FRM bombs.
			Assert.Equal((1, 330, money + 200000, frm + 2), (PD.GetPlane(plane), PlayerData.gem, PlayerData.money, PD.GetFRMCount()));
		}
		for (int type = 11; type <= 14; type++)
		{
			int money = PlayerData.money, gem = PlayerData.gem, frm = PD.GetFRMCount();
			Offer(g3, type);
			string log = Do("call panel_gift3 ClickOk", "wait 1");
			Assert.Contains("YOUR_PAY_CODE_" + type + " (ReOrder): unpaid", log);
			Assert.False(g3.gameObject.activeSelf);
			Assert.Equal((money, gem, frm), (PlayerData.money, PlayerData.gem, PD.GetFRMCount()));
		}
	}
}

public class RulesGenius : RulesTest
{
	GeniusController Open(string cabinet)
	{
		Do("call panel_menu GoStorage", "call panel_storage " + cabinet);
		return Get<GeniusController>("panel_genius");
	}

	static GeniusPoint[] Tree(int plane) { return Get<GeniusTree>("trees_" + plane).allGenius; }

	[Fact]
	public void PointsNeedTheLevelThePrerequisitesAndStayUnderFive()
	{
		PlayerPrefs.SetInt("level0", 10);
		PlayerPrefs.SetInt("level1", 1);
		BootMenu();
		GeniusController gc = Open("Click1");
		GeniusPoint[] t = Tree(0);
		Action<int> click = i => t[i].SendMessage("OnClick");
		Assert.Equal("10", gc.remainLabel.text); // one point a level
		click(2); // needs a point in 0
		Assert.Equal(0, t[2].pointNum);
		click(1); click(3); click(7); // 7 needs 3 and 4
		Assert.Equal((1, 1, 0), (t[1].pointNum, t[3].pointNum, t[7].pointNum));
		click(4); click(7);
		Assert.Equal((1, 1), (t[4].pointNum, t[7].pointNum));
		for (int i = 0; i < 7; i++) click(0); // 5 at most
		Assert.Equal(5, t[0].pointNum);
		Assert.Equal(GeniusDescription.geniusName1[0], gc.nameLabel.text);
		Assert.Equal(GeniusDescription.genius1[0].Replace("LVcur", "LV5"), gc.descriptionLabel.text);
		Assert.Equal("1", gc.remainLabel.text);
		click(2); click(5); // the last point; none left for 5
		Assert.Equal((1, 0), (t[2].pointNum, t[5].pointNum));
		Assert.Equal("0", gc.remainLabel.text);

		Do("call panel_genius Back"); // unsaved points are dropped
		Assert.True(Obj("panel_storage").activeSelf);
		Assert.Equal(0, PD.GetUseGenius(0));
		Do("call panel_storage Click1");
		Assert.Equal((0, "10"), (t[0].pointNum, gc.remainLabel.text));
		click(0); click(0); click(1);
		PlayerData.guideNo = 3; // in the tutorial, saving at dialog 8 moves it to 9
		PD.dialogNo = 8;
		Do("call panel_genius Save");
		Assert.True(gc.askPanel.activeSelf);
		Do("call panel_genius AskYes");
		Assert.Equal((2, 1, 7), (PD.GetUseGenius(0), PD.GetUseGenius(1), PD.GetRemainGenius()));
		Assert.Equal(9, PD.dialogNo);
		Assert.Equal(2, PlayerPrefs.GetInt("0use_genius0"));

		PlayerData.guideNo = 4;
		Do("call panel_genius Back", "call panel_storage Click2"); // plane 1 at level 1: one point
		t = Tree(1);
		Assert.Equal(1, PD.curPlane);
		click(0); click(0); click(1);
		Assert.Equal((1, 0, "0"), (t[0].pointNum, t[1].pointNum, gc.remainLabel.text));
	}

	[Fact]
	public void AResetCostsAHundredGemsAndFullLevelIsAnOrder()
	{
		PlayerPrefs.SetInt("level0", 5);
		PlayerPrefs.SetInt("0use_genius0", 3);
		PlayerPrefs.SetInt("0use_genius1", 2);
		PlayerData.gem = 99;
		BootMenu();
		GeniusController gc = Open("Click1");
		Assert.Equal("0", gc.remainLabel.text);
		Do("call panel_genius ResetGenius", "call panel_genius AskYes");
		Assert.Equal("舰长，您的宝石不足啦~", gc.tipLabel.text);
		Assert.Equal((3, 99), (PD.GetUseGenius(0), PlayerData.gem));
		PlayerData.gem = 100;
		Do("call panel_genius ResetGenius", "call panel_genius AskYes");
		Assert.Equal((0, 0, 0), (PD.GetUseGenius(0), PD.GetUseGenius(1), PlayerData.gem));
		Assert.Equal((0, "5"), (Tree(0)[0].pointNum, gc.remainLabel.text));
		string log = Do("call panel_genius MaxLv", "call panel_genius AskYes", "wait 1");
		Assert.Contains("(orderOnce): unpaid", log);
		Assert.Equal(5, PD.GetLevel());
	}
}

public class RulesReward : RulesTest
{
	/// A battle of that plane given up with that score: the result shows the rewards.
	RewardControl Result(int plane, int score)
	{
		PD.curPlane = plane;
		BootMain(0);
		GC.score = score;
		Get<ReviveControl>("panel_revive").GiveUp();
		return Get<RewardControl>("panel_result");
	}

	static (int, int) Plane(int p) { return (PD.GetCanBuyPlane(p), PD.GetCanGameCount(p)); }

	[Fact]
	public void HighScoresGrantCoinsBombsAndTrialsOfTheNextPlanes()
	{
		RewardControl rc = Result(0, 499999); // below every step: nothing
		Assert.Equal((0, 0), (PlayerData.money, PD.GetFRMCount()));
		Assert.Equal((0, 0), Plane(1));
		Assert.False(rc.tips[0].gameObject.activeSelf || rc.tips[1].gameObject.activeSelf);

		rc = Result(0, 2000000); // 2M: a bomb and 10000; wind at 500k: light and knife
		Assert.Equal((10000, 1), (PlayerData.money, PD.GetFRMCount()));
		Assert.Equal((1, 3), Plane(1));
		Assert.Equal((1, 3), Plane(2));
		Assert.Equal("200wtips", rc.tips[0].sprites[0].spriteName);
		Assert.True(rc.tips[0].gameObject.activeSelf && !rc.tips[1].gameObject.activeSelf);
		Wait(2.1f); // the unlock tip follows the first
		Assert.True(!rc.tips[0].gameObject.activeSelf && rc.tips[1].gameObject.activeSelf);
		Assert.Equal(new[] { "wind", "knife", "light" }, rc.tips[1].sprites.Take(5).Select(s => s.spriteName).Where((s, i) => i != 1 && i != 3));

		PD.SetCanGameCount(3, 9);
		rc = Result(1, 5000000); // 5M: the first plane not owned (light), 3 more trials, 50000
		Assert.Equal(60000, PlayerData.money);
		Assert.Equal((1, 6), Plane(1));
		Assert.Equal(new[] { "500wtips", "light" }, rc.tips[0].sprites.Take(2).Select(s => s.spriteName));
		Assert.Equal((1, 10), Plane(3)); // light at 1M: star and flower, trials at most 10
		Assert.Equal((1, 3), Plane(4));
		Do("call panel_result OnGamePlane"); // try the last unlocked plane: one trial used
		Assert.Equal((4, 2), (PD.curPlane, PD.GetCanGameCount(4)));
		Assert.Equal(("Load", "Main"), (Application.loadedLevelName, SceneLoading.TargetSence));

		for (int p = 1; p < 6; p++) PD.SetPlane(p);
		rc = Result(5, 5000000); // every plane owned: only the 50000; ghost unlocks nothing
		Assert.Equal(110000, PlayerData.money);
		Assert.Equal("500wtips2", rc.tips[0].sprites[0].spriteName);
		Assert.True(rc.tips[0].gameObject.activeSelf && rc.tips[0].buttons.All(b => b.activeSelf));
		Wait(2.1f);
		Assert.False(rc.tips[1].gameObject.activeSelf);
	}
}

public class RulesBilling : RulesTest
{
	static readonly string[] Ids = Enumerable.Range(1, 11).Select(i => "Result300008780017" + i.ToString("00")).ToArray();

	/// The payment SDK's answer to an order, sent to its handler as the SDK does.
	static void Answer(string handler, string result) { Obj("BillingResult").SendMessage(handler, result); }

	static (int, int, int, string) Wealth()
	{
		return (PlayerData.money, PlayerData.gem, PD.GetFRMCount(),
			string.Concat(Enumerable.Range(1, 5).Select(p => PD.GetPlane(p) + "" + PD.GetCanBuyPlane(p))));
	}

	[Fact]
	public void OnlyASuccessAnswerGrants()
	{
		BootMenu();
		Do("call panel_menu GoReady");
		var none = Wealth();
		foreach (string id in Ids) Answer(id, "fail");
		Assert.Equal(none, Wealth());
		var expect = new (int money, int gem, int frm, int plane)[]
		{
			(0, 0, 0, 1), (0, 0, 0, 3), (0, 0, 0, 5), (200000, 330, 1, 0), (200000, 800, 2, 0), (410000, 330, 2, 0), (500000, 900, 4, 0),
			(0, 50, 0, 0), (0, 330, 0, 0), (0, 860, 0, 0), (0, 1800, 0, 0),
		};
		for (int i = 0; i < Ids.Length; i++)
		{
			var (money, gem, frm, _) = Wealth();
			Answer(Ids[i], "success");
			var e = expect[i];
			Assert.Equal((money + e.money, gem + e.gem, frm + e.frm), (PlayerData.money, PlayerData.gem, PD.GetFRMCount()));
			if (e.plane > 0) Assert.Equal((1, 1), (PD.GetPlane(e.plane), PD.GetCanBuyPlane(e.plane)));
		}
		Assert.Equal(PlayerData.gem.ToString(), Get<ReadyController>("panel_ready").gemLabel.text);

		PD.SetFRMCount(0);
		BootMain(0); // the FRM pack, bought from the battle's shop
		GC.FRMBomb();
		Assert.True(GC.buyFrmPanel.activeSelf);
		Answer("Result30000878001712", "fail");
		Assert.Equal((0, "0"), (PD.GetFRMCount(), GC.frmBombCountLabel.text));
		Assert.True(GC.buyFrmPanel.activeSelf);
		Answer("Result30000878001712", "success");
		Assert.Equal((4, "4"), (PD.GetFRMCount(), GC.frmBombCountLabel.text));
		Assert.False(GC.buyFrmPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}
}
