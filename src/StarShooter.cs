/*
 * Spawns a star bullet 50 to 67 units above the shooter every waitTime, using InvokeRepeating
 * instead of rescheduling itself.
 */
using UnityEngine;
using PathologicalGames;

public class StarShooter : SimpleShooter 
{
    protected override void Shoot()
    {
        CancelInvoke("ShootCoroutine");
        InvokeRepeating("ShootCoroutine", waitTime, waitTime);
    }

    /// <summary>
    /// Replaces the base despawn handling, so only the repeating spawn is cancelled.
    /// </summary>
    protected override void OnDespawned()
    {
        CancelInvoke("ShootCoroutine");
    }

    void ShootCoroutine()
    {
        Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = tran.position + new Vector3(0, Random.Range(50, 68), 0);
        SimpleStar sb = bullet.GetComponent<SimpleStar>();
        sb.damage = damage;
    }
}
