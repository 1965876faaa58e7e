// One test per job of JOBS.md: each boots the scene the job starts in through the start program, plays it with
// the commands a player types (call, click, press, drag, fingers, key, gui, wait) and checks what the job gives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game end to end from the outside and checks what the player ends up with. Each test
/// sets a profile through PlayerPrefs or PlayerData.Instance before Boot, because the booted scene
/// reads those values as it starts. It then plays through the GameTest commands and polls with
/// WaitUntil or WaitReply until the scene, panel or server answer appears. The static helpers set
/// up profiles and read labels and battle records; LoseBattle and ClickDialog are reused by the
/// tests that play battles or dialogs. The server's leaderboard is reached through Server.Board,
/// both to seed scores and to compute the ranks expected on screen.
/// </summary>
public class Jobs : GameTest
{
	// ---- small helpers of these tests ----

	/// A returning player's profile: the tutorial done, with these coins and gems.
	static void Returning(int money = 0, int gem = 0)
	{
		// A guide_no of 4 is the value the tutorial test plays up to, so the launch skips the
		// tutorial and goes to the gift offers.
		PlayerPrefs.SetInt("guide_no", 4);
		PlayerPrefs.SetInt("money", money);
		PlayerPrefs.SetInt("gem", gem);
	}

	static string Text(string label) { return Get<UILabel>(label).text; }

	static bool InScene(string name) { return Application.loadedLevelName == name; }

	/// Runs the test body with a setting changed, then puts it back.
	static void WithSetting(string name, string value, Action body)
	{
		// GetEnvironmentVariable returns null when the setting is unset; setting null back in the
		// finally block removes it again, so later tests see the environment unchanged even if an
		// assertion throws.
		string old = Environment.GetEnvironmentVariable(name);
		Environment.SetEnvironmentVariable(name, value);
		try { body(); }
		finally { Environment.SetEnvironmentVariable(name, old); }
	}

	/// The rank the server gives a score of a mode: 1 + the players of the mode with a higher best score.
	static int ServerRank(int mode, int score)
	{
		// The page asks for ranks 1 to 100 of the mode; "nobody" as id and name makes the trailing
		// own row match no real player.
		string page = Server.Board.Answer("RANK\t" + mode + "\t1\t100\tnobody\tnobody");
		// Only rows with a tab are kept, which drops blank or header lines of the answer.
		string[] rows = page.Split('\n').Where(r => r.Contains('\t')).ToArray();
		// The last row is the requester's own row, as the leaderboard test shows at index 10, so
		// it is skipped; column 2 is the score. For example, with the seeded scores 2500 down to
		// 100 and a score of 950, the 16 rows from 2500 to 1000 are higher, giving rank 17.
		return 1 + rows.Take(rows.Length - 1).Count(r => int.Parse(r.Split('\t')[2]) > score);
	}

	/// <summary>
	/// Fields are comma-separated; the tests read field 2 as the score and field 11 as the server's
	/// rank, which holds "@" until the rank arrives.
	/// </summary>
	static string[] LastRecord() { return PlayerData.Instance.GetBattleResult().Last().Split(','); }

	/// In Main: waits for the plane to be lost, gives up, and waits for the server's rank in the saved record.
	void LoseBattle()
	{
		// The wait is two minutes because nothing steers the plane; it only drifts until it is
		// shot down.
		Assert.True(WaitUntil(() => Shown("panel_revive"), 120), "the plane was never lost");
		Do("call panel_revive GiveUp");
		Assert.True(Shown("panel_result"));
		// The rank is filled in asynchronously after the result panel opens, so the record is
		// polled with WaitReply rather than read at once.
		Assert.True(WaitReply(() => LastRecord()[11] != "@"), "no rank came back for the battle");
	}

	/// One click on the dialog on screen (it ends the typing or goes on); a whole line then shown adds the index of
	/// its dialog to seen, once a dialog.
	void ClickDialog(List<int> seen)
	{
		// A click either finishes the typewriter text or advances to the next dialog, so one
		// dialog can take two calls before its full line can be matched.
		Do("click panel_dialog");
		// The last dialog may close on this click; then there is no line to record.
		if (!Shown("panel_dialog")) return;
		string line = Text("panel_dialog/typeWriter");
		// Contains rather than Equals matches lines still being typed only once they are a
		// substring of a stored dialog; a partial line can still match, so the index of a dialog
		// is recorded as soon as any of its text shows.
		int index = PlayerData.Instance.allDialogStrings.FindIndex(d => d.Contains(line));
		// Only a change from the last recorded index is added, so repeated clicks on one dialog
		// add it once, while a dialog that shows again after another would be added twice.
		if (index >= 0 && (seen.Count == 0 || seen[seen.Count - 1] != index)) seen.Add(index);
	}

	/// Offers a gift pack as MenuController does at launch (SetGiftType, then root3 and the panel shown).
	static void Offer(string panel, int type)
	{
		// The type is set before the panel is activated, so the panel builds its contents for this
		// pack when it shows.
		Get<GiftController>(panel).SetGiftType(type);
		Obj("root3").SetActive(true);
		Obj(panel).SetActive(true);
	}

	// ---- 1. Boot ----

	[Fact]
	public void Boot_downloads_bundle_and_opens_menu()
	{
		// Boot is called with the scene, and the test observes every scene that follows from it.
		Boot("Start");
		var scenes = new List<string>();
		float bar = 0;
		bool loadFilled = false;
		// Each poll records any new scene name and samples the progress shown in the current one,
		// so the whole Start, Load, Menu sequence is observed within 30 seconds.
		Assert.True(WaitUntil(() =>
		{
			string scene = Application.loadedLevelName;
			// A name is added only when it differs from the last one, so the list holds each scene
			// once in the order it was entered.
			if (scenes.LastOrDefault() != scene) scenes.Add(scene);
			// The bar keeps the last value seen in Start, which must reach 1 before Load begins.
			if (scene == "Start") bar = Get<UISlider>("ResourceLoader/slider").value;
			// The OR keeps the flag set once both last progress pieces were seen, even after Load
			// is left.
			if (scene == "Load") loadFilled |= Shown("progress1_4") && Shown("progress2_4");
			return scene == "Menu";
		}, 30));
		Assert.Equal(new[] { "Start", "Load", "Menu" }, scenes);
		Assert.Equal(1f, bar);
		Assert.True(loadFilled);
		Assert.Contains("Length = ", Logged());   // ResourceLoader's log of the bundle's text asset
		Assert.True(Shown("panel_menu"));
	}

	[Fact]
	public void Boot_without_server_logs_error_and_stays_on_start()
	{
		// The port is one nothing listens on, so the download fails with a refused connection
		// instead of timing out.
		int port = ClosedPort();
		WithSetting("GAME_RESOURCE_URL", "http://127.0.0.1:" + port + "/download/", () =>
		{
			Boot("Start");
			// The return value of the wait command holds what was logged during the wait, which is
			// where the download error appears.
			string log = Do("wait 5");
			Assert.Contains("refused", log);   // the download's error
			Assert.Equal("Start", Application.loadedLevelName);
			Assert.DoesNotContain("Length = ", Logged());
		});
	}

	// ---- 2. Menu ----

	[Fact]
	public void Menu_entries_open_and_return_toggles_and_effects()
	{
		Returning();
		Boot("Menu");
		Wait(0.5f);
		// Which of the two gift panels shows at launch is not fixed here; either counts as the
		// offer.
		Assert.True(Shown("panel_gift3") || Shown("panel_gift4"), "no gift offer at launch for a returning player");
		Assert.True(WaitUntil(() => Get<ParticleSystem>("titleParticle2").isPlaying, 3));
		Assert.True(WaitUntil(() => Get<ParticleSystem>("startParticle").isPlaying, 3));
		Assert.True(WaitUntil(() => Get<ParticleSystem>("titleParticle").isPlaying, 10), "the title fill never played its effect");

		// Escape must close each of these four panels and bring back the menu; the challenge panel
		// is left through its Back button instead.
		foreach (var entry in new[] { ("GoReady", "panel_ready"), ("GoStorage", "panel_storage"), ("GoRank", "panel_rank"), ("GoAnalyze", "panel_analyze") })
		{
			Do("call panel_menu " + entry.Item1);
			Assert.True(Shown(entry.Item2) && !Shown("panel_menu"), entry.Item1);
			Do("key Escape");
			Assert.True(Shown("panel_menu") && !Shown(entry.Item2), "Escape from " + entry.Item2);
		}
		Do("call panel_menu GoChallenge");
		Assert.True(Shown("panel_challenge"));
		Do("call panel_challenge Back");
		Assert.True(Shown("panel_menu") && !Shown("panel_challenge"));

		// Both toggles start on, so one click each turns sound and music off, and the state must
		// reach PlayerData, PlayerPrefs and the MediaPlayer sources.
		Do("click soundToggle", "click musicToggle");
		Assert.False(PlayerData.Instance.enableSound);
		Assert.False(PlayerData.Instance.enableMusic);
		Assert.Equal(0, PlayerPrefs.GetInt("enableSound"));
		Assert.DoesNotContain(MediaPlayer.Instance.soundSources, s => s.enabled);
		Assert.False(MediaPlayer.Instance.musicPlayer.enabled);

		// PlayerLoop.quitRequested is read after Exit; its value after this call is what the
		// assertion checks.
		Do("call panel_menu Exit");
		Assert.True(PlayerLoop.quitRequested);
	}

	// ---- 3. Gift packs ----

	[Fact]
	public void Gift_packs_grant_coins_planes_or_place_orders()
	{
		// guide_finish set to 1 makes the launch offer panel_gift3, the guide gift.
		Returning(gem: 600);
		PlayerPrefs.SetInt("guide_finish", 1);
		Boot("Menu");
		Wait(0.5f);
		Assert.True(Shown("panel_gift3"));
		Do("call panel_gift3 ClickOk");
		// The guide gift adds 20000 coins, 50 gems (600 to 650) and 2 to the FRM count in one
		// step.
		Assert.Equal((20000, 650, 2), (PlayerData.money, PlayerData.gem, PlayerData.Instance.GetFRMCount()));

		// Type 8 costs 1200 gems, so with 650 the purchase fails and changes nothing.
		Offer("panel_gift4", 8);   // 1200 gems: too few
		Do("call panel_gift4 ClickOk");
		Assert.Equal((0, 650), (PlayerData.Instance.GetPlane(3), PlayerData.gem));
		Offer("panel_gift4", 6);
		Do("call panel_gift4 ClickOk");
		// Type 6 costs 600 gems and grants 330 back, plane 1, 200000 more coins (20000 to 220000)
		// and 2 more to the FRM count.
		Assert.Equal((1, 650 - 600 + 330, 220000, 4), (PlayerData.Instance.GetPlane(1), PlayerData.gem, PlayerData.money, PlayerData.Instance.GetFRMCount()));

		// Type 12 is not paid with gems but through a billing order, which stays unpaid.
		Offer("panel_gift3", 12);
		string log = Do("call panel_gift3 ClickOk");
		Assert.Contains("[billing] order", log);
		Assert.Contains("unpaid", log);
		// An unpaid order grants nothing: gems stay at 380 and coins at 220000.
		Assert.Equal((380, 220000), (PlayerData.gem, PlayerData.money));
	}

	// ---- 4. Tutorial ----

	[Fact]
	public void Tutorial_plays_from_fresh_profile_to_guide_4()
	{
		Boot("Menu");
		var seen = new List<int>();
		var battles = new List<int>();   // the game mode of each battle played
		// The loop answers whatever the game shows next until guideNo reaches 4; the 3000-step cap
		// stops a stuck tutorial from hanging the test.
		for (int step = 0; step < 3000 && PlayerData.guideNo < 4; step++)
		{
			int dialog = PlayerData.Instance.dialogNo;
			bool main = InScene("Main"), menu = InScene("Menu") && Shown("panel_menu");
			// The game mode is recorded on each new battle so the order of the two tutorial
			// battles can be checked at the end.
			if (main && GameControl.instance && (battles.Count == 0 || battles.Last() != GameControl.instance.gameMode)) battles.Add(GameControl.instance.gameMode);
			if (Shown("panel_dialog")) ClickDialog(seen);
			else if (main && Shown("panel_revive")) Do(PlayerData.guideNo == 1 ? "call panel_revive Revive" : "call panel_revive GiveUp");
			else if (main && Shown("panel_result")) Do("call panel_result Leave");
			else if (main && dialog == 2 && Time.timeScale == 0) Do("fingers 2", "fingers 0");
			else if (main && dialog == 4 && Time.timeScale == 0) Do("call GameControl FRMBomb");
			else if (Shown("panel_genius")) Do(dialog == 8 ? new[] { "call panel_genius Save", "call panel_genius AskYes" } : new[] { "call panel_genius Back" });
			else if (Shown("panel_storage")) Do(dialog == 8 ? "call panel_storage Click2" : "call panel_storage Back");
			else if (Shown("panel_ready"))
			{
				// Coins are captured before starting, because the guided start must not charge for
				// the free items.
				int coins = PlayerData.money;   // the guided battle: plane 1 on a trial play, with the free items
				Do("call panel_ready HideTip", "call panel_ready GoGame");
				Assert.Equal((1, 2, coins), (PlayerData.Instance.curPlane, PlayerData.Instance.GetCanGameCount(1), PlayerData.money));
			}
			else if (menu && dialog == 7) Do("call panel_menu GoStorage");
			else if (menu && dialog == 10) Do("call panel_menu GoReady");
			else if (menu && dialog == 13) Do("call panel_menu HideGuide");
			else Wait(0.5f);
		}
		// If the cap of 3000 steps ran out first, this fails instead of the loop.
		Assert.Equal(4, PlayerData.guideNo);
		// All 13 dialogs, indexes 0 to 12, must have been shown in order, each once.
		Assert.Equal(Enumerable.Range(0, 13), seen);
		Assert.Equal(new[] { 4, 0 }, battles);   // the tutorial battle, then the guided one
		Assert.True(Shown("panel_gift3"), "no guide gift at the end");
	}

	// ---- 5. Ready screen ----

	[Fact]
	public void Ready_screen_cycles_planes_picks_items_buys_and_starts()
	{
		// 250 gems pay for plane 2 (200) and leave 50; planecangamecount1 of 2 gives plane 1 two
		// trial plays.
		Returning(money: 20000, gem: 250);
		PlayerPrefs.SetInt("planecangamecount1", 2);
		PlayerPrefs.SetInt("planecanbuy2", 1);
		Boot("Menu");
		PlayerData.Instance.curPlane = 1;   // as the storage's cabinet 2 leaves it
		Do("call panel_menu GoReady");
		string[] previews = { "Player_Wind(Menu)", "Player_Light(Menu)", "Player_Knife(Menu)", "Player_Star(Menu)", "Player_Shadow(Menu)", "Player_Ghost(Menu)" };
		var buttons = new List<string>();
		// RightPlane steps through planes 1, 2, 3, 4, 5 and then wraps to 0, which is why previews
		// is indexed with plane % 6 and the sixth preview checked is Wind.
		for (int plane = 1; plane < 7; plane++)
		{
			if (plane > 1) Do("call panel_ready RightPlane");
			var shown = Spawned("PlanesPool").Where(n => n.StartsWith("Player_")).ToList();
			Assert.Single(shown);
			// Exactly one player preview may be spawned at a time, so switching planes must
			// despawn the previous one.
			Assert.StartsWith(previews[plane % 6], shown[0]);
			buttons.Add(Get<UISprite>("startBn").spriteName + (Shown("shiwanLabel") ? " " + Text("shiwanLabel") : ""));
		}
		// Plane 1 shows its trial count, planes 2 to 5 the buy button and plane 0, already owned,
		// the start button.
		Assert.Equal(new[] { "shiwwan 2", "buybn", "buybn", "buybn", "buybn", "startbn" }, buttons);

		// The loop left plane 0 selected; three steps right reach plane 3.
		Do("call panel_ready RightPlane", "call panel_ready RightPlane", "call panel_ready RightPlane", "call panel_ready GoGame");   // plane 3: locked
		Assert.True(Shown("notBuy2Panel"));
		// Plane 2 is marked buyable through planecanbuy2, so starting it asks to buy instead of
		// saying it is locked.
		Do("call panel_ready LeftPlane", "call panel_ready GoGame");   // plane 2: buyable
		Assert.True(Shown("notBuy3Panel"));
		// Buying plane 2 costs 200 gems, 250 to 50, and turns its button into the start button.
		Do("call panel_ready BuyPlane");
		Assert.Equal((1, 50, "startbn"), (PlayerData.Instance.GetPlane(2), PlayerData.gem, Get<UISprite>("startBn").spriteName));
		// Plane 4 needs 1000 gems; with 50 the tip panel opens and nothing is spent.
		Do("call panel_ready RightPlane", "call panel_ready RightPlane", "call panel_ready BuyPlane");   // plane 4: 1000 gems
		Assert.True(Shown("buyTipPanel"));
		Assert.Equal((0, 50), (PlayerData.Instance.GetPlane(4), PlayerData.gem));
		Assert.Contains("[billing] order", Do("call panel_ready LeftPlane", "call panel_ready BuyPlane"));   // plane 3: paid order
		Assert.Equal(0, PlayerData.Instance.GetPlane(3));

		// The confirm panel must open first; the coins are only bought on BuyYes.
		Do("click BuyMoney0");
		Assert.True(Shown("buyConfirmPanel"));
		Do("call panel_ready BuyYes");
		// The pack trades 25 gems for 16500 coins: 50 to 25 gems, 20000 to 36500 coins.
		Assert.Equal((36500, 25), (PlayerData.money, PlayerData.gem));

		// Items are charged against the coins left after earlier picks, so the third pick fails
		// and the tip shows the coin sprite.
		Do("call panel_ready Daoju1", "call panel_ready Daoju4", "call panel_ready Daoju5");   // 5000 + 22500 coins, then 25000 with 9000 left
		Assert.True(Shown("daoju1") && Shown("daoju4") && !Shown("daoju5"));
		Assert.Equal("jinbi", Get<UISprite>("buyTipSprite").spriteName);
		// Clicking a picked item unpicks it and refunds its price from spendMoney: 27500 minus
		// 22500 is 5000.
		Do("call panel_ready ClickDaoju4");
		Assert.False(Shown("daoju4"));
		Assert.Equal(5000, PlayerData.spendMoney);
		Do("call panel_ready Press1");
		Assert.True(Shown("djDesPanel") && Text("djDesLabel").Length > 0);

		// From plane 3 three steps right pass 4 and 5 to plane 0.
		Do("call panel_ready RightPlane", "call panel_ready RightPlane", "call panel_ready RightPlane", "call panel_ready GoGame");   // plane 0
		Assert.True(WaitUntil(() => InScene("Main"), 10));
		Wait(0.5f);
		// The item's 5000 coins are only taken when the battle starts: 36500 minus 5000 is 31500.
		Assert.Equal(31500, PlayerData.money);
		Assert.True(GameControl.instance.enableItems[0]);

		Boot("Menu");
		// The new Menu boot starts on plane 0, so one step right selects plane 1, whose start uses
		// one of its two trial plays.
		Do("call panel_menu GoReady", "call panel_ready RightPlane", "call panel_ready GoGame");   // plane 1: a trial play
		Assert.Equal(1, PlayerData.Instance.GetCanGameCount(1));
		Assert.True(WaitUntil(() => InScene("Main"), 10), "a trial start does not load Main");
	}

	// ---- 6. Challenge ----

	[Fact]
	public void Challenge_mode_goes_to_ready_and_battle()
	{
		Returning(money: 20000);
		Boot("Menu");
		Do("call panel_menu GoReady", "call panel_ready Daoju1", "call panel_ready Back");   // an item picked on an earlier visit
		// Challegne3 is the method name as the panel has it; difficulty3 results in difficulty 2
		// below.
		Do("call panel_menu GoChallenge", "call panel_challenge Challegne3", "call panel_challenge difficulty3");
		Assert.True(Shown("panel_ready") && !Shown("panel_challenge"));
		// Entering a challenge clears the item picked on the earlier ready visit and its coin
		// cost.
		Assert.Equal((false, 0, 0), (Shown("daoju1"), PlayerData.Instance.useDaoju.Count, PlayerData.spendMoney));
		// GameMode 3 must carry over into the battle's GameControl, which the checks after loading
		// confirm.
		Assert.Equal((3, 2), (PlayerData.Instance.GameMode, PlayerData.Instance.difficulty));
		Do("call panel_ready GoGame");
		Assert.True(WaitUntil(() => InScene("Main"), 10));
		Wait(3);
		Assert.Equal(3, GameControl.instance.gameMode);
		Assert.Contains(Spawned("ItemsPool"), n => n.StartsWith("Mode3Controller"));
		Assert.Contains(Spawned("PlanesPool"), n => n.StartsWith("EnemyType"));
	}

	// ---- 7. Storage and talents ----

	[Fact]
	public void Storage_talents_spend_save_reset_and_order()
	{
		Returning(gem: 150);
		// Level 6 gives six talent points for the tree of plane 0.
		PlayerPrefs.SetInt("level0", 6);
		Boot("Menu");
		Do("call panel_menu GoStorage", "call panel_storage Click1");
		Assert.True(Shown("panel_genius") && Shown("trees_0") && !Shown("trees_1"));
		Func<int, string> point = i => Text("trees_0/allGenius_" + i + "/LvLabel");

		// Talent 2 requires a point in talent 0, so this first click does nothing.
		Do("click trees_0/allGenius_2");   // its prerequisite, talent 0, holds no point
		Assert.Equal("0", point(2));
		// Six clicks put only five points in talent 0, its maximum, and leave one point.
		for (int i = 0; i < 6; i++) Do("click trees_0/allGenius_0");
		Assert.Equal(("5", "1"), (point(0), Text("remainLabel")));
		Do("click trees_0/allGenius_2", "click trees_0/allGenius_1");   // the last point, then none left
		Assert.Equal(("1", "0", "0"), (point(2), point(1), Text("remainLabel")));

		// The save asks for confirmation; only after AskYes are the points stored in PlayerData
		// and PlayerPrefs.
		Do("call panel_genius Save", "call panel_genius AskYes");
		Assert.Equal((5, 1), (PlayerData.Instance.GetUseGenius(0), PlayerData.Instance.GetUseGenius(2)));
		// PlayerPrefs keys the saved points by plane and talent, here "0use_genius0".
		Assert.Equal(5, PlayerPrefs.GetInt("0use_genius0"));

		// A reset costs 100 gems, 150 to 50, and clears both the saved points and the shown ones.
		Do("call panel_genius ResetGenius", "call panel_genius AskYes");
		Assert.Equal((50, 0, "0"), (PlayerData.gem, PlayerData.Instance.GetUseGenius(0), point(0)));
		// With 50 gems a second reset is refused, so the point just saved to talent 0 stays.
		Do("click trees_0/allGenius_0", "call panel_genius Save", "call panel_genius AskYes", "call panel_genius ResetGenius", "call panel_genius AskYes");
		Assert.Equal((50, 1), (PlayerData.gem, PlayerData.Instance.GetUseGenius(0)));   // too few gems: not reset

		Assert.Contains("[billing] order", Do("call panel_genius MaxLv", "call panel_genius AskYes"));
		Do("call panel_genius Back");
		Assert.True(Shown("panel_storage") && !Shown("panel_genius"));
		Do("call panel_storage Back");
		Assert.True(Shown("panel_menu"));
	}

	// ---- 8. Leaderboard ----

	[Fact]
	public void Leaderboard_shows_server_pages_and_the_best_battle_in_the_own_row()
	{
		// Seeds 25 players on board 1 with scores 100 to 2500, so the top pages are full and
		// differ between ranks 1 to 10 and 11 to 20.
		for (int i = 1; i <= 25; i++) Server.Board.Answer("SCORE\t1\tjobs-pilot" + i + "\tpilot" + i + "\t" + i % 6 + "\t" + i * 100);
		Returning();
		PlayerPrefs.SetString("onlyid", "jobs-leaderboard");   // a device of its own: other tests' battles stay off its row
		PlayerPrefs.SetInt("plane1", 1);
		Boot("Menu");
		Do("call panel_menu GoRank");   // a first rank panel: the one of the next Menu builds its rows too
		var records = new List<string[]>();
		// records collects only the two normal battles; best is the higher of them.
		foreach (int plane in new[] { 0, 1 })   // two normal battles, then one of challenge mode 1
		{
			PlayerData.Instance.curPlane = plane;
			Boot("Main");
			LoseBattle();
			records.Add(LastRecord());
		}
		// GameMode 1 is set for a single battle and put back to 0, so the next Menu boot opens the
		// normal board.
		PlayerData.Instance.GameMode = 1;
		Boot("Main");
		LoseBattle();
		PlayerData.Instance.GameMode = 0;
		// Row 10 must show this record, which also checks that the challenge battle is expected
		// not to become the own row's best.
		string[] best = records.OrderByDescending(r => int.Parse(r[2])).First();

		Boot("Menu");
		string id = PlayerData.Instance.onlyID, name = PlayerData.Instance.productName;
		// Asks the server the same page the panel asks, with this device's id and name, to get the
		// expected rows.
		Func<int, string[][]> page = start => Server.Board.Answer("RANK\t1\t" + start + "\t10\t" + id + "\t" + name)
			.Split('\n').Where(r => r.Contains('\t')).Select(r => r.Split('\t')).ToArray();
		// Reads the rank, name and score labels of one on-screen row.
		Func<int, string[]> row = i => new[] { Text("lines_" + i + "/No"), Text("lines_" + i + "/Name"), Text("lines_" + i + "/Score") };

		void ShowsPage(int start)
		{
			string[][] rows = page(start);
			// The panel fills from a server reply, so the test waits until its first and last rows
			// match the expected page.
			Assert.True(WaitReply(() => row(0)[0] == rows[0][0] && row(9)[0] == rows[9][0]), "page from " + start + " not shown");
			for (int i = 0; i < 10; i++) Assert.Equal(rows[i].Take(3), row(i));
			// Row 10 is the own row: the best battle's rank from field 11, the player's name and
			// its score from field 2.
			Assert.Equal(new[] { best[11], name, best[2] }, row(10));
		}
		Do("call panel_menu GoRank");
		ShowsPage(1);
		Do("call panel_rank NextPage");
		ShowsPage(11);
		Do("call panel_rank PrePage");
		ShowsPage(1);
	}

	[Fact]
	public void Leaderboard_with_server_down_fills_nothing()
	{
		// The server points to a closed port, so every rank request fails.
		WithSetting("GAME_SERVER", "127.0.0.1:" + ClosedPort(), () =>
		{
			Returning();
			Boot("Menu");
			Do("call panel_menu GoRank", "wait 3");
			Assert.True(Shown("panel_rank"));
			// All 11 rows, the own row included, keep empty scores when no reply arrives.
			for (int i = 0; i <= 10; i++) Assert.Equal("", Text("lines_" + i + "/Score"));
		});
	}

	// ---- 9. Battle history ----

	[Fact]
	public void Battle_history_charts_filters_and_shows_records()
	{
		// Counts only active points, since points of filtered-out records stay in the chart but
		// are hidden.
		Func<List<ScorePoint>> points = () => Obj("drawMap").GetComponentsInChildren<ScorePoint>().Where(p => p.gameObject.activeInHierarchy).ToList();
		Returning();
		PlayerPrefs.SetInt("plane1", 1);
		Boot("Menu");
		Do("call panel_menu GoAnalyze");
		Assert.Empty(points());
		Assert.False(Shown("recordPanel"));

		// Three battles give records 0 and 2 on plane 0 and record 1 on plane 1.
		foreach (int plane in new[] { 0, 1, 0 })
		{
			PlayerData.Instance.curPlane = plane;
			Boot("Main");
			LoseBattle();
		}
		Boot("Menu");
		Do("call panel_menu GoAnalyze");
		// With no filter all three records are charted.
		Assert.Equal(3, points().Count);
		Do("call panel_analyze Plane_Right");   // wind only
		// The first filter keeps plane 0's records, indexes 0 and 2.
		Assert.Equal(new[] { 0, 2 }, points().Select(p => p.index));
		Do("call panel_analyze Plane_Right");   // light only
		ScorePoint light = Assert.Single(points());
		Assert.Equal("光翼", Text("plane_select"));
		Do("click " + light.name);
		string[] record = PlayerData.Instance.GetBattleResult()[light.index].Split(',');
		Assert.True(Shown("recordPanel"));
		Assert.Equal(("光翼", record[2], record[11]), (Get<UISprite>("recordPanel/planeSprite").spriteName, Text("recordPanel/scoreLabel"), Text("recordPanel/rankLabel")));
		// Two steps left return to the unfiltered chart.
		Do("call panel_analyze Plane_Left", "call panel_analyze Plane_Left");
		Assert.Equal(3, points().Count);
	}

	// ---- 10. Battle ----

	[Fact]
	public void Battle_spawns_waves_hits_and_levels_up_on_exp()
	{
		Returning();
		PlayerPrefs.SetInt("plane2", 1);
		PlayerData.Instance.curPlane = 2;
		PlayerData.Instance.useDaoju.AddRange(new[] { 0, 1, 2, 3 });   // as the ready screen leaves them
		Boot("Main");
		// The second of waiting gives the scene time to spawn the player before its position is
		// read.
		Wait(1);
		Transform plane = GameControl.instance.player.transform;
		Assert.StartsWith("Player_Knife", plane.name);
		Vector3 start = plane.position;
		// A drag of 50 by 30 moves the plane 5 by 3 world units.
		Do("drag 50 30");
		Assert.Equal(start + new Vector3(5, 3, 0), plane.position);

		bool enemies = false, enemyBullets = false, green = false, blue = false;
		plane.GetComponent<Player>().hp.statusEffects.SetInvincible(true);   // it stays put; the pickups come to it
		// Polls for up to a minute, remembering each kind of spawn once seen, until exp pickups
		// raise the level to 2.
		Assert.True(WaitUntil(() =>
		{
			List<string> planes = Spawned("PlanesPool"), bullets = Spawned("BulletsPool");
			enemies |= planes.Any(n => n.StartsWith("EnemyType"));
			green |= planes.Any(n => n.StartsWith("ShadowGreen2"));   // items 2 and 3: the escorts
			blue |= planes.Any(n => n.StartsWith("ShadowBlue2"));
			enemyBullets |= bullets.Any(n => n.StartsWith("OneBullet") || n.StartsWith("ScatterBullet") || n.StartsWith("MultiBullet") || n.StartsWith("PointBullet"));
			return GameControl.instance.playerLevel >= 2;
		}, 60), "no level up from exp pickups; score " + GameControl.instance.score);
		// Items 2 and 3 from useDaoju must have spawned the two escorts, and enemies must have
		// fired at least one known bullet type.
		Assert.True(enemies && enemyBullets && green && blue, $"enemies {enemies}, their bullets {enemyBullets}, escorts {green} {blue}");
		Assert.True(GameControl.instance.destroyPlaneCount > 0 && GameControl.instance.score > 0);
		Assert.Equal("Score:" + GameControl.instance.score, Text("HUD/scoreLabel"));
		Assert.Equal("Lv" + GameControl.instance.playerLevel, Text("HUD/lvLabel"));
	}

	// ---- 11. End of a battle ----

	[Fact]
	public void Battle_end_revives_then_credits_result_and_rank()
	{
		Returning(gem: 20);
		Boot("Main");
		// The revive panel pauses the game, which the time scale of 0 confirms.
		Assert.True(WaitUntil(() => Shown("panel_revive"), 60));
		Assert.Equal(0f, Time.timeScale);
		// Reviving costs the 20 gems and resumes at level 5.
		Do("call panel_revive Revive");
		Assert.Equal((0, 5, false), (PlayerData.gem, GameControl.instance.playerLevel, Shown("panel_revive")));
		Assert.True(GameControl.instance.player.activeInHierarchy);

		Assert.True(WaitUntil(() => Shown("panel_revive"), 180));
		GameControl gc = GameControl.instance;
		Do("call panel_revive GiveUp");
		int score = gc.score;
		Assert.True(Shown("panel_result") && score > 0);
		// The score label may count up, so the test waits until it shows the final score.
		Assert.True(WaitUntil(() => Text("panel_result/scoreLabel") == score.ToString(), 3));
		// With the revive having spent all gems and no coins to start with, the wallet equals what
		// this battle collected.
		Assert.Equal((gc.coinCount, gc.jewelCount), (PlayerData.money, PlayerData.gem));
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
		// A score below the first level's exp cap keeps the profile at level 0 with the score as
		// its exp.
		Assert.InRange(score, 1, PlayerData.Instance.maxExps[0] - 1);
		Assert.Equal((0, score), (PlayerData.Instance.GetLevel(), PlayerData.Instance.GetCurExp()));
		// The rank arrives asynchronously; "@" marks it as not yet answered.
		Assert.True(WaitReply(() => LastRecord()[11] != "@"));
		string[] record = LastRecord();
		Assert.Equal((1, "0", score.ToString()), (PlayerData.Instance.GetResultCount(), record[0], record[2]));
		// The rank shown must equal the one computed from the server's board 1 for this score.
		Assert.Equal(ServerRank(1, score).ToString(), record[11]);

		Do("call panel_result Leave");
		Assert.True(WaitUntil(() => InScene("Menu"), 10));
	}

	// ---- 12. Billing ----

	[Fact]
	public void Billing_orders_stay_unpaid_and_handlers_grant_on_success()
	{
		Returning();
		Boot("Menu");
		Do("call panel_menu GoReady", "call panel_ready RightPlane");
		// With no coins or gems both purchases become billing orders: plane 1 and a gem pack.
		string log = Do("call panel_ready BuyPlane", "click BuyGem1", "call panel_ready BuyYes");
		// Splitting by a marker gives one more piece than its count, so exactly two orders and two
		// unpaid notes were logged.
		Assert.Equal(2, log.Split("[billing] order").Length - 1);
		Assert.Equal(2, log.Split("unpaid").Length - 1);
		Assert.Equal((0, 0, 0), (PlayerData.Instance.GetPlane(1), PlayerData.gem, PlayerData.money));

		// The command layer only calls button methods, so the payment handler cannot be reached
		// through it and grants nothing.
		Assert.StartsWith("error: ", UnityPlayerHost.Commands.Execute("call BillingResult Result30000878001709 success"));   // not a button
		Assert.Equal(0, PlayerData.gem);
		BillingResult billing = Get<BillingResult>("BillingResult");   // the payment SDK's answers
		// Fail answers must grant nothing for either order.
		billing.Result30000878001701("fail");
		billing.Result30000878001709("fail");
		Assert.Equal((0, 0), (PlayerData.Instance.GetPlane(1), PlayerData.gem));
		// Success answers grant plane 1, mark it buyable and add the 330 gems, and the open ready
		// panel updates its button and label.
		billing.Result30000878001701("success");
		billing.Result30000878001709("success");
		Assert.Equal((1, 1, 330), (PlayerData.Instance.GetPlane(1), PlayerData.Instance.GetCanBuyPlane(1), PlayerData.gem));
		Assert.Equal(("startbn", "330"), (Get<UISprite>("startBn").spriteName, Text("panel_ready/gemLabel")));
	}

	// ---- 13. Demos ----

	[Fact]
	public void Demo_toolbar_switches_effects_and_pools_log()
	{
		// The Demo scene starts with the explosion effect.
		Boot("Demo");
		Wait(0.5f);
		Assert.True(Shown("Explosion(Clone)"));
		// gui 1 picks the second toolbar entry; the wait of 1.5 lets the explosion finish.
		Do("gui 1", "wait 1.5");
		Assert.True(Shown("Fire(Clone)"));
		Assert.False(Shown("Explosion(Clone)"));   // finished: ParticleAutoDestruction removed it
		Do("gui 2");
		Assert.True(Shown("Sparks(Clone)"));
		Assert.False(Shown("Fire(Clone)"));   // a looping effect goes when another is picked
		// Sparks is not looping and ends within the next three seconds.
		Do("wait 3");
		Assert.False(Shown("Sparks(Clone)"));
		Do("wait 4");

		// The pool log messages are matched exactly as the demo scripts write them.
		string log = Logged();
		Assert.Contains("Delegate ran for pool Audio", log);
		Assert.Contains("OnSpawned running for 'AudioPrefab001' in pool 'Audio'", log);
		Assert.Contains("OnDespawned unning for 'AudioPrefab001' in pool 'Audio'", log);
		Assert.Contains("in pool 'Particles'", log);
		Assert.Contains(Spawned("ItemsPool"), n => n.StartsWith("BombItem"));
	}
}
