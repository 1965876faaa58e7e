// Rules of the battle: GameControl (levels, damage levels, waves, drops, FRM bomb, ready-screen items),
// Enemy (batteries by type and mode, additions) and Health (defence, invincibility, death once).
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class RulesGameControl : RulesTest
{
	[Fact]
	public void ExpRaisesOneLevelPerGainUpToFive()
	{
		BootMain(0);
		Assert.Equal(1, GC.playerLevel);
		GC.exp += 99;
		Assert.Equal((1, 99), (GC.playerLevel, GC.exp));
		Assert.Equal(0.99f, GC.expSlider.value, 3);
		GC.exp += 1; // 100 at level 1: level 2, nothing left over
		Assert.Equal((2, 0), (GC.playerLevel, GC.exp));
		GC.exp += 160; // the comment's example: level 3 and 10 left, the bar at 10/200
		Assert.Equal((3, 10), (GC.playerLevel, GC.exp));
		Assert.Equal(0.05f, GC.expSlider.value, 3);
		Assert.Equal("Lv3", GC.lvLabel.text);
		GC.exp += 450; // far past the next step: still one level per gain
		Assert.Equal((4, 260), (GC.playerLevel, GC.exp));
		GC.exp += 20; // level 5 is the cap: exp stays 0 there
		Assert.Equal((5, 0), (GC.playerLevel, GC.exp));
		GC.exp += 20;
		Assert.Equal((5, 0), (GC.playerLevel, GC.exp));
		Assert.Equal(0f, GC.expSlider.value);
		Assert.Equal(4, Live("FX", "LVUPFX").Count(t => t.parent == GC.player.transform));
	}

	[Fact]
	public void Mode3DamageLevelFollowsScoreAndItsWavesStartSmall()
	{
		BootMain(3);
		// At damage level 1 mode 3 sends type 1 (3..5 planes) or type 2 (2 planes) only.
		int[] types = GC.enemyList.Select(e => e.GetComponent<Enemy>().type).ToArray();
		Assert.True(types.All(t => t == 1) && types.Length >= 3 && types.Length <= 5 || types.All(t => t == 2) && types.Length == 2,
			"first mode 3 wave: " + string.Join(",", types));
		var steps = new (int score, int level)[] { (34999, 1), (35000, 2), (249999, 2), (300000, 3), (999999, 3), (1000000, 4), (2000000, 5), (0, 1) };
		foreach (var s in steps)
		{
			GC.score = s.score;
			Assert.True(s.level == GC.damageLevel, "score " + s.score + ": damage level " + GC.damageLevel);
		}
	}

	static readonly string[] WaveTypes = { "1*3~5", "1*2~4,2*1~1", "2*2~2", "3*1~1", "1*2~2,3*1~1", "2*1~1,3*1~1", "4*1~1" };
	static readonly string[] WaveCombina = { "1", "1256", "1256", "256", "23456", "34", "347", "7" };

	/// Plane counts by enemy type (1..4) that one of the wave's texts allows.
	static bool Fits(int wave, int[] count)
	{
		return WaveCombina[wave].Any(c =>
		{
			var want = new (int min, int max)[5];
			foreach (string g in WaveTypes[c - '1'].Split(','))
			{
				string[] p = g.Split('*', '~');
				want[int.Parse(p[0])] = (int.Parse(p[1]), int.Parse(p[2]));
			}
			return Enumerable.Range(1, 4).All(t => count[t] >= want[t].min && count[t] <= want[t].max);
		});
	}

	[Fact]
	public void WavesFollowTheWaveTextsThenTheBossRaisesTheBattleLevel()
	{
		BootMain(0);
		Shield();
		Assert.Equal(1, GC.battleLV);
		bool warned = false;
		int wave = 0;
		for (; ; wave++)
		{
			Assert.True(WaitUntil(() => { warned |= GC.bossWarning.activeSelf; return GC.enemyList.Count > 0; }, 10), "no wave " + wave);
			if (GC.bossWave) break;
			Assert.False(warned, "boss warning before wave " + wave);
			int[] count = new int[5];
			foreach (GameObject e in GC.enemyList) count[e.GetComponent<Enemy>().type]++;
			Assert.True(Fits(wave, count), "wave " + wave + ": " + string.Join(",", count.Skip(1)));
			KillAll();
		}
		// 7..9 waves a level, the last of them the boss; its warning comes first.
		Assert.InRange(wave, 6, 8);
		Assert.True(warned);
		Enemy boss = Assert.Single(GC.enemyList).GetComponent<Enemy>();
		Wait(1 / 30f);
		// Damage level 1 draws only combination 1: one type 4 plane, four OneShooters and two MultiShooters.
		Assert.Equal((4, 1), (boss.type, boss.planeData.combination.type));
		Assert.Equal(new[] { 0, 0, 0, 0, 2, 2 }, Batteries(boss).Select(Kind));

		GC.score = 300000;
		var before = new[] { "JewelItem", "CoinItem", "BombItem", "HPItem" }.ToDictionary(n => n, n => Live("Items", n).Count);
		Kill(boss.hp);
		var added = before.ToDictionary(kv => kv.Key, kv => Live("Items", kv.Key).Count - kv.Value);
		// The boss leaves a jewel, 30 coins, or a bomb with 5 health items.
		Assert.True(added["JewelItem"] == 1 && added.Values.Sum() == 1 || added["CoinItem"] == 30 && added.Values.Sum() == 30
			|| added["BombItem"] == 1 && added["HPItem"] == 5 && added.Values.Sum() == 6, "boss items: " + string.Join(",", added));
		// Next battle level; its damage level is taken from the score then (300000 and the boss's: level 3).
		Assert.Equal((2, 3, false), (GC.battleLV, GC.damageLevel, GC.bossWave));
		Wait(8.3f);
		Assert.Empty(GC.enemyList);
		Assert.True(WaitUntil(() => GC.enemyList.Count > 0, 1));
		int[] first = new int[5];
		foreach (GameObject e in GC.enemyList) first[e.GetComponent<Enemy>().type]++;
		Assert.True(Fits(0, first), "first wave of level 2: " + string.Join(",", first.Skip(1)));
	}

	/// How many of n calls drop anything, and the sizes of the drops.
	static (int drops, HashSet<int> sizes) Drops(string prefab, int n, Action drop)
	{
		int drops = 0;
		var sizes = new HashSet<int>();
		for (int i = 0; i < n; i++)
		{
			drop();
			int c = Live("Items", prefab).Count;
			if (c > 0) { drops++; sizes.Add(c); }
			DespawnAll("Items", prefab);
		}
		return (drops, sizes);
	}

	[Fact]
	public void HealthDropsGrowAsHealthFalls()
	{
		BootMain(0);
		Health hp = ThePlayer.hp;
		Transform at = GC.transform;
		const int n = 2000;
		Assert.Equal(0, Drops("HPItem", n, () => GC.SpawnHPItem(at)).drops); // full health: none
		var bands = new (float health, float rate, int size)[] { (0.9f, 0.05f, 3), (0.8f, 0.05f, 3), (0.6f, 0.1f, 5), (0.3f, 0.15f, 6), (0.1f, 0.2f, 10) };
		foreach (var b in bands)
		{
			hp.value = hp.maxHP * b.health;
			var d = Drops("HPItem", n, () => GC.SpawnHPItem(at));
			Assert.InRange(d.drops, (int)(b.rate * n * 0.7f), (int)(b.rate * n * 1.3f));
			Assert.Equal(new[] { b.size }, d.sizes);
		}
		// Item 0 adds 10% to the chance.
		GC.enableItems[0] = true;
		hp.value = hp.maxHP * 0.9f;
		Assert.InRange(Drops("HPItem", n, () => GC.SpawnHPItem(at)).drops, (int)(0.15f * n * 0.8f), (int)(0.15f * n * 1.2f));
		// No health ball while HPBallRates is unset.
		Assert.Equal(0, Drops("HPItemBall", n, () => GC.SpawnHPItem(at)).drops);
		// With 10 health items counted, no more.
		hp.value = hp.maxHP * 0.1f;
		while (GC.hpItemCount < 10) GC.SpawnHPItem(at);
		int held = Live("Items", "HPItem").Count;
		for (int i = 0; i < 500; i++) GC.SpawnHPItem(at);
		Assert.Equal(held, Live("Items", "HPItem").Count);
	}

	[Fact]
	public void ExpAndBombDropsFollowDamageLevelItemsAndMode()
	{
		BootMain(0);
		Transform at = GC.transform;
		const int n = 2000;
		foreach (var s in new (int level, float exp, float bomb)[] { (1, 0.5f, 0.07f), (5, 0.75f, 0.04f) })
		{
			GC.damageLevel = s.level;
			var exp = Drops("ExpItem", n, () => GC.SpawnExpItem(at));
			Assert.InRange(exp.drops, (int)(s.exp * n * 0.9f), (int)(s.exp * n * 1.1f));
			Assert.Equal(new[] { 1 }, exp.sizes);
			var bomb = Drops("BombItem", n, () => GC.SpawnBombItem(at));
			Assert.InRange(bomb.drops, (int)(s.bomb * n * 0.7f), (int)(s.bomb * n * 1.3f));
		}
		GC.damageLevel = 1;
		GC.enableItems[1] = true; // item 1: 3% more
		Assert.InRange(Drops("BombItem", n, () => GC.SpawnBombItem(at)).drops, (int)(0.1f * n * 0.75f), (int)(0.1f * n * 1.25f));
		GC.playerLevel = 5; // no exp at the top level
		Assert.Equal(0, Drops("ExpItem", n, () => GC.SpawnExpItem(at)).drops);
		GC.gameMode = 3; // no bombs in mode 3
		Assert.Equal(0, Drops("BombItem", n, () => GC.SpawnBombItem(at)).drops);
	}

	[Fact]
	public void FrmBombsAtMostFiveAGameAndNoneLeftOffersTheShop()
	{
		PD.SetFRMCount(7);
		BootMain(0);
		Assert.Equal("7", GC.frmBombCountLabel.text);
		for (int i = 0; i < 5; i++) GC.FRMBomb();
		Assert.Equal((5, 2, "2"), (Live("Bullets", "FRMBomb").Count, PD.GetFRMCount(), GC.frmBombCountLabel.text));
		GC.FRMBomb(); // a sixth: the limit's tip, the game paused, nothing fired
		Assert.True(GC.maxFrmTips.activeSelf);
		Assert.Equal((5, 2, 0f), (Live("Bullets", "FRMBomb").Count, PD.GetFRMCount(), Time.timeScale));
		GC.HideMaxFRMPanel();
		Assert.Equal(1f, Time.timeScale);

		PD.SetFRMCount(1);
		BootMain(0);
		GC.FRMBomb();
		Assert.Equal(0, PD.GetFRMCount());
		GC.FRMBomb(); // none left: the shop panel, paused
		Assert.True(GC.buyFrmPanel.activeSelf);
		Assert.Equal((1, 0f), (Live("Bullets", "FRMBomb").Count, Time.timeScale));
		Assert.Contains("unpaid", Do("call GameControl BuyFRM", "wait 1"));
		Assert.Equal(0, PD.GetFRMCount()); // the order stays unpaid
		GC.HideFRMPanel();
		Assert.False(GC.buyFrmPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ItemsZeroToThreeApplyToThisRunOnly()
	{
		BootMain(0, 0, 1, 2, 3);
		Assert.Equal(new[] { true, true, true, true, false, false }, GC.enableItems);
		Assert.Equal((0, false, 1), (PD.useDaoju.Count, GC.resultControl.useItem, GC.playerLevel));
		Shield();
		Wait(0.85f);
		Assert.Equal((0, 0), (Live("Planes", "ShadowGreen2").Count, Live("Planes", "ShadowBlue2").Count));
		Wait(0.3f); // escorts from 1 s: green every 4 s, blue every 10 s
		Assert.Equal((1, 1), (Live("Planes", "ShadowGreen2").Count, Live("Planes", "ShadowBlue2").Count));

		BootMain(0); // the next run has none of them
		Assert.Equal(new bool[6], GC.enableItems);
		Wait(1.5f);
		Assert.Empty(Live("Planes", "ShadowGreen2"));
	}

	[Fact]
	public void Item4RushesThroughTheFirstLevel()
	{
		BootMain(0, 4);
		Player p = ThePlayer;
		Assert.Equal((5, true), (GC.playerLevel, GC.resultControl.useItem));
		Assert.True(p.rushing && p.hp.statusEffects.invincible && !TouchControl.enable);
		Assert.Equal(new Vector2(0, 20), (Vector2)p.transform.position);
		Assert.NotEmpty(GC.enemyList);
		Wait(0.6f); // planes met in the rush are gone after 0.5 s
		Assert.Empty(GC.enemyList);
		int last = GC.score, jump = 0;
		Assert.True(WaitUntil(() => { if (GC.enableItems[4]) last = GC.score; else jump = GC.score - last; return !GC.enableItems[4]; }, 60));
		// It ends when the second battle level starts: a bonus of 90000..110000 (with the boss's 6000), 3 s unhurt.
		Assert.Equal(2, GC.battleLV);
		Assert.InRange(jump, 96000, 116000);
		Assert.True(!p.rushing && TouchControl.enable && p.hp.statusEffects.invincible);
		Wait(3.1f);
		Assert.False(p.hp.statusEffects.invincible);
	}

	[Fact]
	public void Item5StartsFromHalfTheHighScoreAfterFiveSeconds()
	{
		PlayerPrefs.SetInt("HighScore", 400000);
		BootMain(0, 5);
		Assert.Equal((200000, 5, true, true, 0), (GC.score, GC.playerLevel, GC.resultControl.useItem, ThePlayer.rushing, GC.battleLV));
		Wait(4.8f);
		Assert.Empty(GC.enemyList);
		Assert.True(WaitUntil(() => GC.enemyList.Count > 0, 0.5f));
		Assert.False(ThePlayer.rushing);
		// The first level starts then, its damage level from the score (200000: level 2).
		Assert.Equal((1, 2), (GC.battleLV, GC.damageLevel));
	}

	[Fact]
	public void Mode1PlayerShotsHurtTheGalaxyHeartUntilItGoes()
	{
		BootMain(1);
		Shield();
		HeartOfGalaxy heart = UnityEngine.Object.FindObjectOfType<HeartOfGalaxy>();
		Assert.Single(Live("Items", "Mode1Controller"));
		var bullets = PathologicalGames.PoolManager.Pools["Bullets"];
		Transform shot = bullets.Spawn(bullets.prefabs["PlayerBullet"], heart.transform.position - new Vector3(0, 4, 0), Quaternion.identity);
		shot.GetComponent<SimpleBullet>().damage = heart.maxHP; // mode 1 adds layer 12 to the player's bullets
		Wait(0.3f);
		Assert.False(bullets.IsSpawned(shot));
		Assert.Empty(Live("Items", "Mode1Controller"));
	}

	[Fact]
	public void Mode1KnifeLetsTheGoneHeartGoAndWavesBringGalaxyShields()
	{
		PD.curPlane = 2;
		BootMain(1);
		Shield();
		KillAll();
		PlaneKnife knife = GC.player.GetComponent<PlaneKnife>();
		knife.transform.position = Vector3.zero; // the heart at (0, 40) in reach
		Transform heart = UnityEngine.Object.FindObjectOfType<HeartOfGalaxy>().transform;
		Wait(1 / 30f);
		Assert.Equal(heart, knife.locketTarget); // nothing else in reach
		PathologicalGames.PoolManager.Pools["Items"].Despawn(heart.parent);
		GC.damageLevel = 2; // the next wave's batteries: one galaxy shield
		Assert.True(WaitUntil(() => knife.locketTarget != null && knife.locketTarget.gameObject.layer == 11, 3), "the knife stays on the gone heart");
		Assert.Equal(0, GC.galaxyShieldCount);
		Assert.Single(GC.batteryList, b => b.GetComponent<Health>().galaxyShield);
	}

	[Fact]
	public void TheWindsShotsReachTheBatteriesAndTheirExpRaisesItsLevel()
	{
		BootMain(0);
		Shield();
		Assert.True(WaitUntil(() => GC.playerLevel >= 2, 60), "no battery destroyed by the wind's shots; score " + GC.score);
	}

	[Fact]
	public void ShieldsStopTheEnemiesShotsAndLetThePlayersPass()
	{
		BootMain(0);
		Shield();
		KillAll();
		var bullets = PathologicalGames.PoolManager.Pools["Bullets"];
		Vector3 at = GC.player.transform.position;
		bullets.Spawn(bullets.prefabs["Shield"], at, Quaternion.identity);
		Transform own = bullets.Spawn(bullets.prefabs["PlayerBullet"], at, Quaternion.identity);
		Transform enemy = bullets.Spawn(bullets.prefabs["OneBullet"], at + new Vector3(0, 20, 0), Quaternion.Euler(0, 0, 180));
		Wait(0.3f);
		Assert.True(bullets.IsSpawned(own) && own.position.y > at.y + 8, "the player's shot stopped in its shield");
		Assert.False(bullets.IsSpawned(enemy));
		Assert.Equal(0, GC.enemyHits.Sum());
	}
}

public class RulesEnemy : RulesTest
{
	static readonly int[][] Category = { new[] { 0, 2, 3, 11, 12 }, new[] { 4, 5, 6, 9 }, new[] { 7, 8, 10, 1, 13 } };

	[Fact]
	public void PlainPlanesTakeBatteriesByTypeDamageLevelAndCategory()
	{
		BootMain(0);
		Shield();
		// Queued categories first, in order, then the level's shooter type (2: category 1).
		GC.blvShooterType = 2;
		GC.batteryIndexes.Clear();
		GC.batteryIndexes.AddRange(new[] { 2, 0 });
		Enemy e = SpawnEnemy("EnemyType41");
		Wait(1 / 30f);
		int[] kinds = Batteries(e).Select(Kind).ToArray();
		Assert.Equal(4, kinds.Length); // type 4 at damage level 1: 4 batteries
		Assert.Contains(kinds[0], Category[2]);
		Assert.Contains(kinds[1], Category[0]);
		Assert.All(kinds.Skip(2), k => Assert.Contains(k, Category[1]));
		Assert.Empty(GC.batteryIndexes);

		// Types 1..3 fill their slots; strength, score and damage from GameData at the damage level; no additions.
		foreach (var (prefab, type, level, shooterType) in new[] { ("EnemyType1", 1, 1, 1), ("EnemyType2", 2, 3, 1), ("EnemyType3", 3, 5, 3) })
		{
			GC.damageLevel = level;
			GC.blvShooterType = shooterType;
			e = SpawnEnemy(prefab);
			Wait(1 / 30f);
			var bs = Batteries(e);
			Assert.Equal(type, bs.Count);
			Assert.Equal((GameData.GetHP(type), GameData.GetScore(type)), (e.hp.maxHP, e.score));
			foreach (SimpleShooter b in bs)
			{
				Assert.Equal((GameData.GetCannonHP(type), GameData.GetCannonScore(type), GameData.GetDamage()), (b.hp.maxHP, b.score, b.damage));
				Assert.Equal((0f, 0f, 0f), (b.damageAddition, b.speedAddition, b.hpAddition));
				// Shooter type 1 takes category 0; type 3 categories 0 and 1, never 2.
				Assert.Contains(Kind(b), shooterType == 1 ? Category[0] : Category[0].Concat(Category[1]));
			}
		}
		// Type 4's battery count by damage level: 4..5 at level 2, 5..6 at level 5.
		foreach (var (level, min, max) in new[] { (2, 4, 5), (5, 5, 6) })
		{
			GC.damageLevel = level;
			var planes = Enumerable.Range(0, 6).Select(_ => SpawnEnemy("EnemyType42")).ToList();
			Wait(1 / 30f);
			Assert.All(planes, p => Assert.InRange(Batteries(p).Count, min, max));
		}
	}

	[Theory]
	[InlineData(0, 0, 0f, 1f)]
	[InlineData(2, 1, 0.2f, 1.5f)] // mode 2 adds 0.2 damage; difficulty 1 makes everything half as strong again
	public void CombinationPlanesTakeTheirBatteriesStrengthAndAdditions(int mode, int difficulty, float modeDamage, float scale)
	{
		PD.difficulty = difficulty;
		BootMain(mode);
		Shield();
		Enemy e1 = SpawnEnemy("EnemyType41", Combo(1, 4, 0, 0, 0, 0, 2, 2));
		Enemy e2 = SpawnEnemy("EnemyType42", Combo(5, 4, 8, 8, 8, 7));
		Enemy e3 = SpawnEnemy("EnemyType43", Combo(6, 4, 7, 7, 7, 4));
		Enemy plain = SpawnEnemy("EnemyType1");
		Enemy tutorial = SpawnEnemy("EnemyType43", Combo(404, 4, 6, 6, 8, 8, 4, 4));
		Enemy any = SpawnEnemy("EnemyType44", Combo(5, 4, 8, 8, 8, 8));
		Wait(1 / 30f);
		Assert.Equal(new[] { 0, 0, 0, 0, 2, 2 }, Batteries(e1).Select(Kind));
		Assert.Equal(new[] { 8, 8, 8, 7 }, Batteries(e2).Select(Kind));
		Assert.Equal(new[] { 7, 7, 7, 4 }, Batteries(e3).Select(Kind));
		// Plane data: 1.5 times the plane's strength (type 4 at level 1: 2000).
		Assert.Equal(2000 * scale * 1.5f, e1.hp.maxHP, 1);
		Assert.Equal(200 * scale, plain.hp.maxHP, 1);
		// Subtype 1 hurts 0.6 more, 2 shoots 0.3 faster, 3 has 0.8 more battery strength (type 4 battery: 250).
		Assert.All(Batteries(e1), b => Assert.Equal(R(0.6f + modeDamage, 0), R(b.damageAddition, b.speedAddition)));
		Assert.All(Batteries(e2), b => Assert.Equal(R(modeDamage, 0.3f), R(b.damageAddition, b.speedAddition)));
		Assert.All(Batteries(e3), b => Assert.Equal(R(modeDamage, 250 * scale * 1.8f), R(b.damageAddition, b.hp.maxHP)));
		Assert.All(Batteries(plain), b => Assert.Equal(R(modeDamage, 80 * scale), R(b.damageAddition, b.hp.maxHP)));
		// Subtype 4 takes one of the three, the mode's damage added once.
		Assert.All(Batteries(any), b => Assert.Contains(Math.Round(b.damageAddition, 2), new[] { Math.Round(0.6f + modeDamage, 2), Math.Round(modeDamage, 2) }));
		// The tutorial's combination 404: a 9999 plane with 5555 batteries (9999 with its subtype) that hurt 25.
		Assert.Equal(9999f, tutorial.hp.maxHP);
		Assert.All(Batteries(tutorial), b => Assert.Equal(R(25, 9999), R(b.damage, b.hp.maxHP)));
	}

	static (double, double) R(float a, float b) { return (Math.Round(a, 2), Math.Round(b, 1)); }

	[Fact]
	public void Mode3CapsBatteryKindsAcrossAWaveAndTheCtcBossGuardsAllButItsTarget()
	{
		BootMain(3);
		Shield();
		GC.damageLevel = 5;
		for (int n = 0; n < 8; n++)
		{
			GC.batteryTypeCount = new int[14]; // as each mode 3 wave starts
			var wave = Enumerable.Range(0, 3).Select(_ => SpawnEnemy("EnemyType41")).ToList();
			Wait(1 / 30f);
			int[] count = new int[14];
			foreach (int k in wave.SelectMany(Batteries).Select(Kind)) count[k]++;
			Assert.Equal(count, GC.batteryTypeCount);
			// Kinds 4, 5, 6, 7 and 9 at most twice in the wave, kind 4 once beside a kind 5.
			Assert.All(new[] { 4, 5, 6, 7, 9 }, k => Assert.True(count[k] <= 2, ShooterNames[k] + " " + count[k] + " times: " + string.Join(",", count)));
			Assert.False(count[4] == 2 && count[5] > 0, string.Join(",", count));
			foreach (Enemy plane in wave) Kill(plane.hp);
		}

		// The CTC boss: its batteries are fixed in number; only the first, carrying the target, can be hurt.
		Mode3Controller.instance.SetCTCBossStae(true);
		GC.mode3ItemATrigger = true;
		Enemy boss = SpawnEnemy("EnemyType41");
		boss.enableBatteryCount = 5;
		Wait(1 / 30f);
		var bs = Batteries(boss);
		Assert.Equal(5, bs.Count);
		Assert.All(bs, b => Assert.Equal(0.2f, b.damageAddition, 3)); // mode 3, subtype 1
		Assert.True(boss.hp.mode3Invincible && !bs[0].hp.mode3Invincible && bs[0].hp.mode3Target);
		Assert.All(bs.Skip(1), b => Assert.True(b.hp.mode3Invincible));
		float v = bs[1].hp.value;
		bs[1].hp.GetDamage(10);
		Assert.Equal(v, bs[1].hp.value);
		Kill(bs[0].hp); // the target's battery falls: everyone can be hurt
		Assert.Empty(Live("Items", "Mode3Target"));
		Assert.False(boss.hp.mode3Invincible);
		Assert.All(bs.Skip(1), b => Assert.False(b.hp.mode3Invincible));
		bs[1].hp.GetDamage(10);
		Assert.Equal(v - 10, bs[1].hp.value);
	}

	[Fact]
	public void AScatterBatteryAimingAtThePlayerSpreadsItsShotsAroundThePlayer()
	{
		BootMain(0);
		Shield();
		Enemy e = SpawnEnemy("EnemyType41", Combo(11, 4, 3)); // combination 11: the scatter aims (area 0)
		Wait(1 / 30f);
		SimpleShooter scatter = Batteries(e)[0];
		scatter.transform.eulerAngles = Vector3.zero; // facing away from the player below it
		var seen = new HashSet<Transform>();
		Assert.True(WaitUntil(() =>
		{
			foreach (Transform b in Live("Bullets", scatter.bulletName))
				if (Vector2.Distance(b.position, scatter.shootPoint.position) < 3 && seen.Add(b))
				{
					float cos = Vector2.Dot(((Vector2)b.up).normalized, ((Vector2)(GC.player.transform.position - b.position)).normalized);
					Assert.True(cos > 0.98f, "a shot off the player: cos " + cos); // within about 11 degrees
				}
			return seen.Count >= 5;
		}, 3));
	}

	[Fact]
	public void PlaneDropsCoinsByTypeExceptTypeOneAtLevelOne()
	{
		BootMain(0);
		Shield();
		foreach (var (prefab, level, coins) in new[] { ("EnemyType1", 1, 0), ("EnemyType1", 2, 1), ("EnemyType2", 1, 2) })
		{
			GC.damageLevel = level;
			int drops = 0;
			for (int i = 0; i < 200; i++)
			{
				Enemy e = SpawnEnemy(prefab);
				int score = GC.score;
				Kill(e.hp);
				Assert.Equal(score + e.score, GC.score);
				int c = Live("Items", "CoinItem").Count;
				if (c > 0) { drops++; Assert.Equal(coins, c); }
				DespawnAll("Items", "CoinItem");
			}
			// Half of them, GameData.GetCoin(type) coins each; none from type 1 at damage level 1.
			if (coins == 0) Assert.Equal(0, drops);
			else Assert.InRange(drops, 70, 130);
		}
	}
}

public class RulesHealth : RulesTest
{
	[Fact]
	public void DefenceComesOffEachHitAndHealthStaysInRange()
	{
		BootMain(0);
		Shield();
		Enemy e = SpawnEnemy("EnemyType2");
		Wait(1 / 30f);
		Health hp = e.hp;
		int hurts = 0;
		hp.onHurt += _ => hurts++;
		float max = hp.maxHP;
		hp.GetDamage(100);
		Assert.Equal(max - 100, hp.value);
		hp.def = 30;
		hp.GetDamage(20); // less than the defence: nothing, and no healing
		Assert.Equal(max - 100, hp.value);
		hp.GetDamage(50);
		Assert.Equal(max - 120, hp.value);
		hp.def = -10; // lowered below 0 (KnifeRed): each hit takes more
		hp.GetDamage(20);
		Assert.Equal(max - 150, hp.value);
		Assert.Equal(4, hurts);
		hp.GetCure(1e6f);
		Assert.Equal((max, 1f), (hp.value, hp.amount));
		ThePlayer.hp.value = 40; // the player's bar follows its health
		Assert.Equal(0.4f, GC.hpSlider.value, 3);
	}

	[Fact]
	public void InvincibilityAndGalaxyShieldsKeepHitsOff()
	{
		BootMain(0);
		KillAll();
		Health hp = ThePlayer.hp;
		Func<bool> hurtBy10 = () => { float v = hp.value; hp.GetDamage(10); return hp.value == v - 10; };
		hp.statusEffects.SetInvincible(1f);
		Assert.False(hurtBy10());
		Wait(1.1f);
		Assert.True(hurtBy10());
		hp.statusEffects.SetInvincible(3f);
		hp.statusEffects.SetInvincible(0.5f); // restarts the timer, also to less
		Wait(0.6f);
		Assert.True(hurtBy10());
		hp.statusEffects.SetInvincible(true); // held (the rush) until let go
		Wait(1.5f);
		Assert.False(hurtBy10());
		hp.statusEffects.SetInvincible(false);
		Assert.True(hurtBy10());
		hp.mode3Invincible = true;
		Assert.False(hurtBy10());
		hp.mode3Invincible = false;
		Shield();

		// Galaxy shields go one to a battery while GameControl counts them; a shield takes one whole hit.
		GC.galaxyShieldCount = 1;
		Enemy e = SpawnEnemy("EnemyType2");
		Wait(1 / 30f);
		var bs = Batteries(e);
		Assert.True(GC.galaxyShieldCount == 0 && bs[0].hp.galaxyShield && !bs[1].hp.galaxyShield);
		float v0 = bs[0].hp.value;
		bs[0].hp.GetDamage(1e9f);
		Assert.Equal(v0, bs[0].hp.value);
		Assert.Empty(Live("Items", "GalaxyShield"));
		bs[0].hp.GetDamage(10);
		Assert.Equal(v0 - 10, bs[0].hp.value);
		// A battery that dies with its shield gives it back.
		GC.galaxyShieldCount = 1;
		e = SpawnEnemy("EnemyType1");
		Wait(1 / 30f);
		Health carrier = Batteries(e)[0].hp;
		Assert.Single(Live("Items", "GalaxyShield"));
		carrier.value = 0;
		Assert.Empty(Live("Items", "GalaxyShield"));
	}

	[Fact]
	public void APlaneDiesOnceAndThePlayerLosesLevelsBeforeItsPlane()
	{
		BootMain(0);
		Shield();
		KillAll();
		Enemy e = SpawnEnemy("EnemyType1");
		Wait(1 / 30f);
		int deaths = 0;
		e.hp.onDead += _ => deaths++;
		int planes = GC.destroyPlaneCount, score = GC.score;
		Kill(e.hp);
		Assert.Equal((1, false), (deaths, e.gameObject.activeSelf));
		Assert.Equal((planes + 1, score + e.score), (GC.destroyPlaneCount, GC.score));
		Kill(e.hp); // a hit already on its way
		e.hp.value = 0;
		Assert.Equal(1, deaths);
		Assert.Equal((planes + 1, score + e.score), (GC.destroyPlaneCount, GC.score));

		Health hp = ThePlayer.hp;
		hp.statusEffects.SetInvincible(false);
		int lost = 0;
		hp.onDead += _ => lost++;
		GC.playerLevel = 4;
		Kill(hp); // level 3 and up: two levels, 0.5 s unhurt, still flying
		Assert.Equal((1, 2), (lost, GC.playerLevel));
		Assert.True(GC.player.activeSelf);
		Kill(hp);
		Assert.Equal(1, lost);
		Wait(0.6f);
		Kill(hp); // at level 2: the plane is lost, the revive panel follows
		Kill(hp);
		Assert.Equal((2, 1, false), (lost, GC.playerLevel, GC.player.activeSelf));
		Wait(2.1f);
		Assert.Equal((true, 0f), (GC.reviveControl.gameObject.activeSelf, Time.timeScale));
	}
}

public class RulesPlanes : RulesTest
{
	[Fact]
	public void TheKnifesBigSwordWaitsForATargetAndItsLightStrikeSpawnsTheLightSword()
	{
		PD.curPlane = 2;
		PD.SetUseGenius(8, 1);
		PD.SetUseGenius(9, 1);
		BootMain(0);
		Shield();
		PlaneKnife knife = GC.player.GetComponent<PlaneKnife>();
		knife.transform.position = new Vector3(0, -1000, -1); // nothing in reach: no target yet
		Wait(1 / 30f);
		Kill(GC.batteryList[0].GetComponent<Health>());
		Assert.Empty(Live("Bullets", "bigSword"));
		knife.transform.position = new Vector3(0, 0, -1);
		Assert.True(WaitUntil(() => Live("Bullets", "lightSword").Count > 0, 20), "no light sword");
	}

	[Fact]
	public void TheStarsSideStarHitsWithTheSideDamage()
	{
		PD.curPlane = 3;
		BootMain(0);
		Shield();
		GC.playerLevel = 4;
		GC.LevelChange();
		Assert.True(WaitUntil(() => Live("Bullets", "StarBullet1").Count > 0, 3));
		Assert.Equal((305f, 65f), (Live("Bullets", "StarBullet3")[0].GetComponent<StarBullet>().damage, Live("Bullets", "StarBullet1")[0].GetComponent<StarBullet>().damage));
	}

	[Fact]
	public void TheWindsSecondLifeComesBackWithEachSpawn()
	{
		PD.SetUseGenius(10, 1);
		BootMain(0);
		Health hp = ThePlayer.hp;
		hp.value = 0; // the second life: a fifth of its health back
		Assert.Equal((20f, 1), (hp.value, GC.playerLevel));
		hp.value = 0;
		Assert.False(GC.player.activeSelf);
		GC.Revive();
		hp = ThePlayer.hp;
		hp.value = 0;
		Assert.Equal((20f, 5), (hp.value, GC.playerLevel));
	}

	[Fact]
	public void TheFlowersBlackEscortStopsFiringOnceDespawned()
	{
		PD.curPlane = 4;
		PD.SetUseGenius(11, 1);
		BootMain(0);
		Shield();
		Transform black = Assert.Single(Live("Planes", "ShadowBlack"));
		Assert.True(WaitUntil(() => Live("Bullets", "MissileBlack").Count > 0, 2));
		PoolManager.Pools["Planes"].Despawn(black);
		DespawnAll("Bullets", "MissileBlack");
		Wait(1);
		Assert.Empty(Live("Bullets", "MissileBlack"));
	}
}
