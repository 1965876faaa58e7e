// Rules of the menu's shops and screens: ReadyController, GiftController, GeniusController, RewardControl
// and BillingResult.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots the menu itself, with the player past the tutorial that the RulesTest
/// constructor sets up.
/// </summary>
public class RulesReady : RulesTest
{
	/// The ready screen's buttons (or "wait n").
	string Ready(params string[] buttons) { return Do(buttons.Select(b => b.StartsWith("wait") ? b : "call panel_ready " + b).ToArray()); }

	/// <summary>
	/// Ready() presses buttons on panel_ready, so it only works after this has booted the menu and
	/// pressed GoReady.
	/// </summary>
	ReadyController OpenReady()
	{
		BootMenu();
		Do("call panel_menu GoReady");
		return Get<ReadyController>("panel_ready");
	}

	[Fact]
	public void ItemsChargeOnceAndToTheLastCoinAndTooFewGemsShowTheGemTip()
	{
		PlayerData.money = 20000;
		PlayerData.gem = 24;
		ReadyController rc = OpenReady();
		Ready("Daoju1", "Daoju1", "Daoju3"); // 5000, once however often pressed; then exactly the 15000 left
		// spendMoney sums the picked items: 5000 + 15000 = 20000. A second press of Daoju1 adds
		// nothing, and the coins are only taken at GoGame.
		Assert.Equal(20000, PlayerData.spendMoney);
		Assert.False(rc.buyTipPanel.activeSelf);
		Ready("Daoju6"); // the gem item (100 gems) with 24: the gem tip
		// A spendGem of 0 shows the gem item was not picked when the gems fell short.
		Assert.Equal(("舰长，您的宝石不足啦~", 0), (rc.buyTipLabel.text, PlayerData.spendGem));
		// The tip is cleared so that the next check sees only what BuyYes shows.
		rc.buyTipPanel.SetActive(false);
		rc.buyTipLabel.text = "";
		Do("click BuyMoney0"); // coins for 25 gems
		Assert.Equal(("25", "16500"), (rc.buyConfirmPrice.text, rc.buyConfirmGoods.text));
		// 24 gems are fewer than the price of 25, so the gem tip comes back and neither coins nor
		// gems change.
		Ready("BuyYes");
		Assert.True(rc.buyTipPanel.activeSelf);
		Assert.Equal("舰长，您的宝石不足啦~", rc.buyTipLabel.text);
		Assert.Equal((20000, 24), (PlayerData.money, PlayerData.gem));
		// With 150 gems the item fits. GoGame then takes 20000 coins and 100 gems, leaving (0,
		// 50), saves both to PlayerPrefs and zeroes the spend counters.
		PlayerData.gem = 150;
		Ready("Daoju6", "GoGame");
		Assert.Equal((0, 50), (PlayerData.money, PlayerData.gem));
		Assert.Equal((0, 50), (PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("gem")));
		Assert.Equal((0, 0), (PlayerData.spendMoney, PlayerData.spendGem));
	}

	[Fact]
	public void TheLockedAndBuyPanelsNameThePlaneAndTheKnifeShowsWithATarget()
	{
		// Plane 3 is made buyable, while planes 1, 2, 4 and 5 stay unowned.
		PD.SetCanBuyPlane(3);
		ReadyController rc = OpenReady();
		// LeftPlane from plane 0 wraps around to plane 5.
		Ready("LeftPlane"); // from the first to the last
		Assert.Equal(5, PD.curPlane);
		// Three presses step 5 → 4 → 3 → 2.
		Ready("LeftPlane", "LeftPlane", "LeftPlane"); // 2: its earlier planes not owned
		Assert.Single(Live("Planes", "EnemyType1(Menu)")); // the knife's preview comes with a target
		Ready("GoGame");
		Assert.True(rc.notBuy2Panel.activeSelf);
		Assert.Equal(("剑翼", "plane2"), (rc.planeName.text, rc.text1TargetPlane.spriteName));
		Ready("RightPlane"); // 3: may be bought
		Assert.Empty(Live("Planes", "EnemyType1(Menu)"));
		Ready("GoGame");
		Assert.True(rc.notBuy3Panel.activeSelf);
		Assert.Equal(("18元", "planeprice3"), (rc.price.text, rc.notBuy3Price.spriteName));
	}
}

public class RulesGift : RulesTest
{
	/// <summary>
	/// The type is set before root3 and the panel are activated, so the panel opens on that gift.
	/// </summary>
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
		// The prices are indexed by type − 6. Types 6 to 10 offer planes 1 to 5.
		int[] prices = { 600, 600, 1200, 1200, 1500 };
		for (int type = 6; type <= 10; type++)
		{
			int plane = type - 5, price = prices[type - 6];
			int money = PlayerData.money, frm = PD.GetFRMCount();
			// One gem short: ClickOk still closes the panel, but nothing is granted.
			PlayerData.gem = price - 1;
			Offer(g4, type);
			Do("call panel_gift4 ClickOk");
			Assert.False(g4.gameObject.activeSelf);
			Assert.Equal((0, price - 1, money, frm), (PD.GetPlane(plane), PlayerData.gem, PlayerData.money, PD.GetFRMCount()));
			// With exactly the price, the price is taken and the grants are added, leaving 330
			// gems whatever the price was.
			PlayerData.gem = price;
			Offer(g4, type);
			Do("call panel_gift4 ClickOk");
			// The plane, 200000 coins, 330 gems back and 2 FRM bombs.
			Assert.Equal((1, 330, money + 200000, frm + 2), (PD.GetPlane(plane), PlayerData.gem, PlayerData.money, PD.GetFRMCount()));
		}
		// Types 11 to 14 on panel_gift3 go through a payment order. After one second the log shows
		// it unpaid, the panel closes, and nothing changes.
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
	/// <summary>
	/// Goes from the menu to storage and then presses that cabinet's button, which opens
	/// panel_genius.
	/// </summary>
	GeniusController Open(string cabinet)
	{
		Do("call panel_menu GoStorage", "call panel_storage " + cabinet);
		return Get<GeniusController>("panel_genius");
	}

	/// <summary>
	/// The points of the GeniusTree named trees_ plus the plane, indexed as clicked.
	/// </summary>
	static GeniusPoint[] Tree(int plane) { return Get<GeniusTree>("trees_" + plane).allGenius; }

	[Fact]
	public void TwoPrerequisitesBothNeedAPointAndUnsavedPointsAreDropped()
	{
		// Plane 0 at level 10 has ten points. Plane 1 at level 1 has one.
		PlayerPrefs.SetInt("level0", 10);
		PlayerPrefs.SetInt("level1", 1);
		BootMenu();
		GeniusController gc = Open("Click1");
		GeniusPoint[] t = Tree(0);
		// Sends OnClick the way a click on the point does.
		Action<int> click = i => t[i].SendMessage("OnClick");
		click(1); click(3); click(7); // 7 needs 3 and 4
		Assert.Equal((1, 0), (t[3].pointNum, t[7].pointNum));
		click(4); click(7);
		Assert.Equal((1, 1), (t[4].pointNum, t[7].pointNum));
		// Spent so far: points 1, 3, 4 and 7 once each, then point 0 twice, so 6. That leaves 10 −
		// 6 = 4, and point 0 now shows its LV2 text.
		click(0); click(0);
		Assert.Equal(GeniusDescription.geniusName1[0], gc.nameLabel.text);
		Assert.Equal(GeniusDescription.genius1[0].Replace("LVcur", "LV2"), gc.descriptionLabel.text);
		Assert.Equal("4", gc.remainLabel.text); // one point a level

		Do("call panel_genius Back"); // unsaved points are dropped
		Assert.Equal(0, PD.GetUseGenius(0));
		Do("call panel_storage Click1");
		Assert.Equal((0, "10"), (t[0].pointNum, gc.remainLabel.text));
		Do("call panel_genius Back", "call panel_storage Click2"); // plane 1 at level 1: one point
		t = Tree(1);
		// With one point, only the first click lands. The second click on 0 and the click on 1 add
		// nothing.
		click(0); click(0); click(1);
		Assert.Equal((1, 1, 0, "0"), (PD.curPlane, t[0].pointNum, t[1].pointNum, gc.remainLabel.text));
	}
}

public class RulesReward : RulesTest
{
	/// A battle of that plane given up with that score: the result shows the rewards.
	RewardControl Result(int plane, int score)
	{
		// curPlane is set before booting so the battle uses that plane. GiveUp then ends the
		// battle with the set score.
		PD.curPlane = plane;
		BootMain(0);
		GC.score = score;
		Get<ReviveControl>("panel_revive").GiveUp();
		return Get<RewardControl>("panel_result");
	}

	/// <summary>
	/// A plane's can-buy flag and its count of trial plays.
	/// </summary>
	static (int, int) Plane(int p) { return (PD.GetCanBuyPlane(p), PD.GetCanGameCount(p)); }

	[Fact]
	public void HighScoresGrantCoinsBombsAndTrialsOfTheNextPlanes()
	{
		// 499999 is just under the lowest step of 500000.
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
		// After 2.1 seconds the first tip hides and the unlock tip shows.
		Wait(2.1f); // the unlock tip follows the first
		Assert.True(!rc.tips[0].gameObject.activeSelf && rc.tips[1].gameObject.activeSelf);
		// Of the first five sprites, those at indexes 1 and 3 are skipped.
		Assert.Equal(new[] { "wind", "knife", "light" }, rc.tips[1].sprites.Take(5).Select(s => s.spriteName).Where((s, i) => i != 1 && i != 3));

		// 9 trials plus the 3 granted would be 12, so they are capped at 10.
		PD.SetCanGameCount(3, 9);
		rc = Result(1, 5000000); // 5M: the first plane not owned (light), 3 more trials, 50000
		// 10000 from before plus 50000.
		Assert.Equal(60000, PlayerData.money);
		Assert.Equal((1, 6), Plane(1));
		Assert.Equal(new[] { "500wtips", "light" }, rc.tips[0].sprites.Take(2).Select(s => s.spriteName));
		Assert.Equal((1, 10), Plane(3)); // light at 1M: star and flower, trials at most 10
		Assert.Equal((1, 3), Plane(4));
		Do("call panel_result OnGamePlane"); // try the last unlocked plane: one trial used
		Assert.Equal((4, 2), (PD.curPlane, PD.GetCanGameCount(4)));
		Assert.Equal(("Load", "Main"), (Application.loadedLevelName, SceneLoading.TargetSence));

		// Planes 1 to 5 owned, so no plane is left to unlock.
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
	/// <summary>
	/// Eleven handler names, the base string followed by 01 to 11.
	/// </summary>
	static readonly string[] Ids = Enumerable.Range(1, 11).Select(i => "Result300008780017" + i.ToString("00")).ToArray();

	/// The payment SDK's answer to an order, sent to its handler as the SDK does.
	static void Answer(string handler, string result) { Obj("BillingResult").SendMessage(handler, result); }

	/// <summary>
	/// Money, gems and FRM bombs, plus one owned digit and one can-buy digit for each of planes 1
	/// to 5. The tuple lets a whole state be compared in one step.
	/// </summary>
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
		// Every handler first gets "fail", and the state must not change.
		foreach (string id in Ids) Answer(id, "fail");
		Assert.Equal(none, Wealth());
		// The gain each success should add, in Ids order. A plane above 0 must end up both owned
		// and buyable.
		var expect = new (int money, int gem, int frm, int plane)[]
		{
			(0, 0, 0, 1), (0, 0, 0, 3), (0, 0, 0, 5), (200000, 330, 1, 0), (200000, 800, 2, 0), (410000, 330, 2, 0), (500000, 900, 4, 0),
			(0, 50, 0, 0), (0, 330, 0, 0), (0, 860, 0, 0), (0, 1800, 0, 0),
		};
		for (int i = 0; i < Ids.Length; i++)
		{
			// The state is read again before each answer because the grants pile up.
			var (money, gem, frm, _) = Wealth();
			Answer(Ids[i], "success");
			var e = expect[i];
			Assert.Equal((money + e.money, gem + e.gem, frm + e.frm), (PlayerData.money, PlayerData.gem, PD.GetFRMCount()));
			if (e.plane > 0) Assert.Equal((1, 1), (PD.GetPlane(e.plane), PD.GetCanBuyPlane(e.plane)));
		}

		// With no bombs, FRMBomb opens the buy panel. The twelfth handler answers that purchase.
		PD.SetFRMCount(0);
		BootMain(0); // the FRM pack, bought from the battle's shop
		GC.FRMBomb();
		Assert.True(GC.buyFrmPanel.activeSelf);
		Answer("Result30000878001712", "fail");
		// After "fail" the count and its label stay at 0, and the panel stays open.
		Assert.Equal((0, "0"), (PD.GetFRMCount(), GC.frmBombCountLabel.text));
		Assert.True(GC.buyFrmPanel.activeSelf);
		Answer("Result30000878001712", "success");
		// After "success" four bombs are added, the panel closes, and the time scale is back at 1.
		Assert.Equal((4, "4"), (PD.GetFRMCount(), GC.frmBombCountLabel.text));
		Assert.False(GC.buyFrmPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}
}
