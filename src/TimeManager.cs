using UnityEngine;

/// <summary>
/// Pauses the game and plays slow motion. Slow motion lasts real seconds, so it ends on time
/// whatever the scale.
/// </summary>
public class TimeManager : MonoBehaviour
{
	private bool paused;
	private bool slow;
	private float slowScale = 1;
	private float slowEndTime;

	public void Pause(bool pause)
	{
		paused = pause;
		Time.timeScale = pause ? 0 : (slow ? slowScale : 1);
	}

	public void SetScale(float scale, float seconds)
	{
		if (seconds <= 0)
			return;
		slow = true;
		slowScale = scale;
		slowEndTime = Time.realtimeSinceStartup + seconds;
		if (!paused)
		{
			Time.timeScale = scale;
		}
	}

	void Update()
	{
		if (slow && Time.realtimeSinceStartup >= slowEndTime)
		{
			slow = false;
			if (!paused)
			{
				Time.timeScale = 1;
			}
		}
	}
}
