using UnityEngine;

/// <summary>
/// The player's invincibility: a timed one (SetInvincible(seconds)) and a held one for the rush
/// (SetInvincible(true) until SetInvincible(false)); either keeps Health from taking hits.
/// </summary>
public class StatusEffects : MonoBehaviour
{
	private bool held;
	private float timeLeft;

	public bool invincible
	{
		get { return held || timeLeft > 0; }
	}

	/// <summary>
	/// Restarts the timer, also when less time than is left is asked for.
	/// </summary>
	public void SetInvincible(float seconds)
	{
		timeLeft = seconds;
	}

	public void SetInvincible(bool enable)
	{
		held = enable;
	}

	void Update()
	{
		if (timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;
		}
	}
}
