/*
 * Scales the star's collider radius and its particle start speed and size by scale when Init is
 * called; the particles play at the end of the spawn frame and stop on despawn.
 */
using System.Collections;
using UnityEngine;

public class ReSizeStar : MonoBehaviour
{
	public SimpleStar star;
	public ParticleSystem ps;
	public float normalSpeed;
	public float normalSize;
	
	public float colliderRadius;
	
	public float scale;
	
	IEnumerator OnSpawned()
	{
		yield return new WaitForEndOfFrame();
		ps.Play();
	}
	
	public void Init()
	{
		((CircleCollider2D)collider2D).radius=colliderRadius*scale;
		
		ps.startSpeed = normalSpeed*scale;
		ps.startSize = normalSize*scale;
	}
	
	void OnDespawned()
	{
		ps.Stop();
	}
}
