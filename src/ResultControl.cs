using UnityEngine;

/// <summary>
/// The end-of-battle screen, opened by giving up on the revive panel: credits what GameControl
/// counted, keeps the high score, gives the plane its exp, saves the battle, sends the score to the
/// rank server and shows the rewards; then plays again or leaves.
/// </summary>
public class ResultControl : MonoBehaviour {

	/// <summary>
	/// Set by GameControl when item 4 or 5 started the run; such a run does not set the high score.
	/// </summary>
	public bool useItem;

	public UILabel scoreLabel;
	public UILabel highScoreLabel;
	public GameObject newRecord;
	public UILabel coinLabel;
	public UILabel jewelLabel;
	public UILabel killLabel;
	public UILabel timeLabel;
	public UILabel levelLabel;
	public UISlider expSlider;
	public RewardControl rewardControl;

	private bool shown;

	public void OnShow(){
		if(shown){
			return;
		}
		shown = true;
		GameControl gc = GameControl.instance;
		PlayerData playerData = PlayerData.Instance;
		// The revive panel paused the game; time runs again behind the result, so every way out of
		// it (here and RewardControl's buttons) loads the next scene with the clock going.
		gc.tm.Pause(false);
		gameObject.SetActive(true);

		int score = gc.score;
		PlayerData.money += gc.coinCount;
		PlayerData.gem += gc.jewelCount;

		int highScore = PlayerPrefs.GetInt("HighScore", 0);
		newRecord.SetActive(!useItem && score > highScore);
		if(!useItem && score > highScore){
			highScore = score;
			PlayerPrefs.SetInt("HighScore", highScore);
		}
		highScoreLabel.text = highScore.ToString();

		// The score is the plane's exp; maxExps[level] takes the plane from level to level + 1.
		int level = playerData.GetLevel();
		int exp = playerData.GetCurExp() + score;
		while(level < playerData.maxExps.Length && exp >= playerData.maxExps[level]){
			exp -= playerData.maxExps[level];
			level++;
		}
		if(level >= playerData.maxExps.Length){
			exp = 0;
		}
		playerData.SetLevel(level);
		playerData.SetCurExp(exp);
		levelLabel.text = "Lv" + level;
		expSlider.value = level < playerData.maxExps.Length ? (float)exp / playerData.maxExps[level] : 1f;

		// Hits taken per bullet id: the most hurtful one and, from lastHitId, the killing one.
		int beHitCount = 0;
		int beHitMax = -1;
		for(int i = 0; i < gc.enemyHits.Length; i++){
			beHitCount += gc.enemyHits[i];
			if(gc.enemyHits[i] > 0 && (beHitMax < 0 || gc.enemyHits[i] > gc.enemyHits[beHitMax])){
				beHitMax = i;
			}
		}
		string beKilledBy = beHitCount > 0 ? gc.lastHitId.ToString() : "-1";
		float playTime = Time.timeSinceLevelLoad;
		int killTimeAverage = gc.destroyPlaneCount > 0 ? (int)(playTime / gc.destroyPlaneCount) : 0;
		int planeType = playerData.curPlane;

		playerData.SaveBattleResult(planeType, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"), score,
			gc.coinCount, gc.jewelCount, gc.destroyPlaneCount, killTimeAverage, beHitCount,
			beHitMax.ToString(), FormatTime(playTime), FormatTime(gc.lv5Time), 0, beKilledBy);
		// The reply (MessageHandler) writes the rank into the record just saved. The boards are numbered
		// as RankController asks for them: 1 for the normal battle, each challenge mode on the next.
		FJSocket.Instance.SendScore(score, planeType, gc.gameMode + 1);

		coinLabel.text = gc.coinCount.ToString();
		jewelLabel.text = gc.jewelCount.ToString();
		killLabel.text = gc.destroyPlaneCount.ToString();
		timeLabel.text = FormatTime(playTime);

		rewardControl.OnShow(score);

		scoreLabel.text = "0";
		TweenNum.Begin(scoreLabel.gameObject, 1.5f, score);

		// Guide step 3: the guided battle's result shows dialog 11, and the menu goes on at 12.
		if(PlayerData.guideNo == 3){
			if(playerData.dialogNo == 11){
				gc.dialogController.Play();
			}
			playerData.dialogNo = 12;
		}
	}

	static string FormatTime(float seconds){
		int s = (int)seconds;
		return string.Format("{0}:{1:00}", s / 60, s % 60);
	}

	public void Again(){
		PlayerData playerData = PlayerData.Instance;
		int plane = playerData.curPlane;
		// A plane not owned plays again only on a trial play; without one, back to the menu.
		if(playerData.GetPlane(plane) == 0){
			int count = playerData.GetCanGameCount(plane);
			if(count <= 0){
				Leave();
				return;
			}
			playerData.SetCanGameCount(plane, count - 1);
		}
		SceneLoading.TargetSence = "Main";
		Application.LoadLevel("Load");
	}

	public void Leave(){
		SceneLoading.TargetSence = "Menu";
		Application.LoadLevel("Load");
	}
}
