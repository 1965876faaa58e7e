// Rules of the player's progress: PlayerData (battle records, top record, per-plane values) and
// ResultControl (useItem and the high score, exp and levels, the saved record, play again).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesPlayerData : RulesTest
{
	static void Save(PlayerData pd, int plane, int score)
	{
		pd.SaveBattleResult(plane, "2024-05-06 07:08", score, 11, 2, 9, 30, 4, "3", "4:05", "1:00", 0, "7");
	}

	[Fact]
	public void BattleRecordsTakeTheirRankLateAndTheBestRankedIsTheTop()
	{
		PlayerData pd = PlayerData.Instance;
		Assert.Equal((int.MaxValue, -1), Top(pd));
		Save(pd, 2, 1000);
		FJSocket.Instance.myRank = 7;
		pd.SaveBattle(); // the rank comes into the last record
		Save(pd, 3, 5000);
		FJSocket.Instance.myRank = 2;
		pd.SaveBattle();
		Save(pd, 1, 9000); // no answer yet
		Save(pd, 4, 800);
		FJSocket.Instance.myRank = 0; // the server failed
		pd.SaveBattle();
		List<string> r = pd.GetBattleResult();
		Assert.Equal(4, pd.GetResultCount());
		Assert.Equal("2,2024-05-06 07:08,1000,11,2,9,30,4,3,4:05,1:00,7,7", r[0]);
		Assert.Equal(new[] { "2", "@", "0" }, new[] { r[1].Split(',')[11], r[2].Split(',')[11], r[3].Split(',')[11] });
		Assert.All(r, x => Assert.Equal(13, x.Split(',').Length));
		Assert.Equal((2, 5000), Top(pd)); // the best rank; unranked and failed ones don't count
		pd.ResetResult();
		Assert.Empty(pd.GetBattleResult());
		Assert.Equal((int.MaxValue, -1), Top(pd));
		Save(pd, 5, 42); // counting starts again from the first record
		Assert.Equal("5", Assert.Single(pd.GetBattleResult()).Split(',')[0]);
	}

	static (int, int) Top(PlayerData pd)
	{
		int rank, score;
		pd.GetTopRecord(out rank, out score);
		return (rank, score);
	}

	[Fact]
	public void PerPlaneValuesFollowCurPlaneAndOutliveTheRun()
	{
		PlayerPrefs.SetInt("guide_no", 3);
		PlayerData pd = PlayerData.Instance;
		Assert.Equal(9, pd.dialogNo); // guide step 3 resumes at dialog 9
		pd.curPlane = 2;
		pd.SetLevel(7);
		pd.SetCurExp(1234);
		pd.SetUseGenius(3, 2);
		pd.SetUseGenius(13, 1);
		Assert.Equal(4, pd.GetRemainGenius()); // a point a level, less those spent
		pd.curPlane = 3;
		Assert.Equal((0, 0, 0, 0), (pd.GetLevel(), pd.GetCurExp(), pd.GetUseGenius(3), pd.GetRemainGenius()));
		pd.SetUseGenius(3, 1);
		pd.ResetUseGenius(); // only this plane's
		Assert.Equal(0, pd.GetUseGenius(3));
		pd.SetCanGameCount(4, 15); // at most 10 trial plays
		Assert.Equal(10, pd.GetCanGameCount(4));
		Assert.Equal((1, 1, 0, 0), (pd.GetPlane(0), pd.GetCanBuyPlane(0), pd.GetPlane(1), pd.GetCanBuyPlane(1)));

		typeof(PlayerData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null); // a new launch
		pd = PlayerData.Instance;
		pd.curPlane = 2;
		Assert.Equal((7, 1234, 2, 1, 4), (pd.GetLevel(), pd.GetCurExp(), pd.GetUseGenius(3), pd.GetUseGenius(13), pd.GetRemainGenius()));
		Assert.Equal(10, pd.GetCanGameCount(4));
		pd.ResetAllPlaneLevel(); // every plane's level and talents, in this run too
		pd.curPlane = 2;
		Assert.Equal((0, 0, 0), (pd.GetLevel(), pd.GetUseGenius(3), pd.GetRemainGenius()));
	}
}

public class RulesResult : RulesTest
{
	static string[] Record() { return Assert.Single(PD.GetBattleResult()).Split(','); }

	[Fact]
	public void TheResultLevelsThePlaneThroughItsThresholdsAndRecordsTheHitsTaken()
	{
		PlayerPrefs.SetInt("exp0", 70000);
		BootMain(0);
		GC.score = 200000;
		GC.destroyPlaneCount = 5;
		GC.enemyHits[2] = 4;
		GC.enemyHits[5] = 6;
		GC.lastHitId = 2;
		Get<ReviveControl>("panel_revive").GiveUp();
		ResultControl rc = GC.resultControl;
		// The score is the plane's exp: 70000 + 200000 passes level 0's 70200 and level 1's 121600.
		Assert.Equal((2, 78200), (PD.GetLevel(), PD.GetCurExp()));
		Assert.Equal((2, 78200), (PlayerPrefs.GetInt("level0"), PlayerPrefs.GetInt("exp0")));
		Assert.Equal("Lv2", rc.levelLabel.text);
		Assert.Equal(78200f / 175400f, rc.expSlider.value, 3);
		// The record: kills, hits taken, the most hurtful bullet, the killing one.
		string[] f = Record();
		Assert.Equal(new[] { "5", "10", "5", "2" }, new[] { f[5], f[7], f[8], f[12] });
	}

	[Fact]
	public void AnItemRunKeepsTheHighScoreTheTopLevelStaysAndAgainNeedsAPlane()
	{
		PlayerPrefs.SetInt("HighScore", 1000);
		PlayerPrefs.SetInt("level0", 21);
		BootMain(0, 4);
		GC.score = 50000;
		Get<ReviveControl>("panel_revive").GiveUp();
		ResultControl rc = GC.resultControl;
		Assert.Equal(1000, PlayerPrefs.GetInt("HighScore"));
		Assert.False(rc.newRecord.activeSelf);
		Assert.Equal("1000", rc.highScoreLabel.text);
		Assert.Equal((21, 0), (PD.GetLevel(), PD.GetCurExp())); // the last level keeps no exp
		Assert.Equal(1f, rc.expSlider.value);

		rc.Again(); // an owned plane plays again
		Assert.Equal("Main", SceneLoading.TargetSence);
		PD.curPlane = 3;
		PD.SetCanGameCount(3, 1);
		rc.Again(); // a plane on trial uses a trial play
		Assert.Equal(("Main", 0), (SceneLoading.TargetSence, PD.GetCanGameCount(3)));
		rc.Again(); // none left: back to the menu
		Assert.Equal(("Menu", 0), (SceneLoading.TargetSence, PD.GetCanGameCount(3)));
		Wait(1 / 30f);
		Assert.Equal("Load", Application.loadedLevelName);
	}
}
