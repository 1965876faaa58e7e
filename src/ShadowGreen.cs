/*
 * Shadow plane that glides straight to a random height while its shooters fire. Their damage comes
 * from player level and genius slot 3, and their fire interval shortens as genius slot 6 rises.
 */
using UnityEngine;

public class ShadowGreen : ShadowPlane
{
	public SimpleShooter
		[] shooters;
	
	private Vector3
		target;
	
	public float
		damage = 2;
	
	private float[] damages = {4,8,8,8,8};
	
	private float[] deltaDamages = {0,0,0.8f,1.2f,1.6f};
	
	protected override void OnSpawned()
	{
		duration = 6 + PlayerData.Instance.GetUseGenius(6)*0.6f;
		base.OnSpawned();
		target = new Vector3(tran.position.x, Random.Range(-44, -19));
		int pl = GameControl.instance.playerLevel;
		int geniusLevel = PlayerData.Instance.GetUseGenius(3);
		
		// Level 3 with genius 5 gives 8 + 5*0.8 = 12.
		damage = damages[pl-1] + geniusLevel*deltaDamages[pl-1];
		
		for (int i = 0; i < shooters.Length; i++)
		{
			shooters[i].damage = damage;
			// Genius 0 gives 1/9 s between shots, and genius 5 gives 1/12 s.
			shooters[i].waitTime = 1/(9+0.6f*PlayerData.Instance.GetUseGenius(6));
			shooters[i].StartShoot();
		}
	}
	
	private void Update()
	{
		if(tran.position != target)
		{
			tran.position = Vector2.MoveTowards(tran.position, target, speed*Time.deltaTime);
		}
	}
}
