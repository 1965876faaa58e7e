/*
 * Spawns a homing missile at the shooter's own position and rotation, aims it at target, copies
 * damage, speed and hit effect onto its bullet, then reschedules itself.
 */
using UnityEngine;

public class MissileShooter : SimpleShooter {
    public Transform target;

    protected override void Shoot ()
    {
        if (target) {
            Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            SimpleMissile sb = bullet.GetComponent<SimpleMissile>();
            sb.target = target;
            sb.bullet.damage = damage;
            sb.bullet.speed = speed;
            sb.bullet.hitFXName = hitFXName;
            bullet.position = tran.position;
            bullet.eulerAngles = tran.eulerAngles;
        }
        // Rescheduled even without a target, so firing resumes once one is set.
        Invoke("Shoot", waitTime);
    }
}
