using UnityEngine;

/// <summary>
/// Battle tables by enemy type (1..4, rows) and GameControl.damageLevel (1..5, columns). In the
/// challenge modes (1..3) the strength and score values grow by half per difficulty step
/// (PlayerData.difficulty 0..2).
/// </summary>
public static class GameData
{
	private static float[,] planeHPs = {
		{200, 280, 380, 500, 640},
		{500, 700, 950, 1250, 1600},
		{1000, 1400, 1900, 2500, 3200},
		{2000, 2800, 3800, 5000, 6400}
	};

	private static float[,] cannonHPs = {
		{80, 110, 150, 200, 260},
		{120, 170, 230, 300, 380},
		{180, 250, 340, 440, 560},
		{250, 350, 470, 610, 780}
	};

	private static int[,] scores = {
		{500, 700, 950, 1250, 1600},
		{1200, 1700, 2300, 3000, 3800},
		{2500, 3500, 4700, 6100, 7700},
		{6000, 8400, 11300, 14600, 18400}
	};

	private static int[,] cannonScores = {
		{150, 210, 280, 360, 450},
		{200, 280, 370, 480, 600},
		{250, 350, 470, 610, 770},
		{300, 420, 560, 730, 920}
	};

	private static int[,] coins = {
		{1, 1, 2, 2, 3},
		{2, 3, 3, 4, 5},
		{3, 4, 5, 6, 7},
		{5, 6, 8, 10, 12}
	};

	private static float[] damages = {8, 10, 12, 15, 18};

	/// <summary>
	/// The plane counts of GameControl's wave texts "1*3~5", "2*2~2", "3*1~1" and "4*1~1".
	/// </summary>
	private static int[,] planeNums = {
		{3, 5},
		{2, 2},
		{1, 1},
		{1, 1}
	};

	private static int level
	{
		get { return Mathf.Clamp(GameControl.instance.damageLevel, 1, 5) - 1; }
	}

	private static float difficultyScale
	{
		get
		{
			int mode = GameControl.instance.gameMode;
			if (mode >= 1 && mode <= 3)
			{
				return 1 + 0.5f * PlayerData.Instance.difficulty;
			}
			return 1;
		}
	}

	public static float GetHP(int type)
	{
		return planeHPs[type - 1, level] * difficultyScale;
	}

	public static int GetScore(int type)
	{
		return (int)(scores[type - 1, level] * difficultyScale);
	}

	public static int GetCoin(int type)
	{
		return coins[type - 1, level];
	}

	public static float GetCannonHP(int type)
	{
		return cannonHPs[type - 1, level] * difficultyScale;
	}

	public static int GetCannonScore(int type)
	{
		return (int)(cannonScores[type - 1, level] * difficultyScale);
	}

	/// <summary>
	/// Damage of one enemy bullet before the shooter's own additions.
	/// </summary>
	public static float GetDamage()
	{
		return damages[level] * difficultyScale;
	}

	public static int GetPlaneNum(int type)
	{
		// The upper bound is inclusive, as in the wave texts.
		return Random.Range(planeNums[type - 1, 0], planeNums[type - 1, 1] + 1);
	}
}
