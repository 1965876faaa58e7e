/*
 * Half a second after spawning, fades the sprite's alpha from 1 toward 0.2 and then holds it
 * there; each spawn restores an opaque white sprite.
 */
using UnityEngine;
using PathologicalGames;

public class DisappearBullet : MonoBehaviour
{
	public tk2dSprite sprite;

	private bool disappearing;
	private float nowAlpha;

	void OnSpawned()
	{
		Invoke("StarDisappear", 0.5f);
		nowAlpha = 1f;
		sprite.color = Color.white;
	}

	void OnDespawned()
	{
		CancelInvoke("StarDisappear");
		disappearing = false;
	}

	void StarDisappear()
	{
		disappearing = true;
	}

	void Update()
	{
		if (!disappearing)
				return;

		if (nowAlpha > 0.2f)
		{
			// Alpha drops by 0.8 per second, so going from 1 down to 0.2 takes about one second.
			nowAlpha -= Time.deltaTime /1f * 0.8f;
			sprite.color = new Color(1f, 1f, 1f, nowAlpha);
		}
		else
		{
			disappearing = false;
		}
	}
}
