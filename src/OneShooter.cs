/*
 * Fires a stream of num single bullets from shootPoint with interval between them, then waits
 * waitTime and starts again. With lockTarget set it re-aims at the player before every shot;
 * otherwise it aims only before the first.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class OneShooter : SimpleShooter
{
    public int num;
    public bool lockTarget;

    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueA = { 3, 4, 3, 5, 4, 6, 5, 7, 5, 7 };
    readonly int[] valueB = { 3, 3, 2, 2, 1, 2, 1, 2, 1, 2 };

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();

        int i = (GameControl.instance.damageLevel - 1) * 2;
        num = Random.Range(valueA[i], valueA[i + 1] + 1);
        waitTime = Random.Range(valueB[i], valueB[i + 1] + 1);

        // For a nonzero waitTime, levels below 4 use a fixed 0.2 s gap and higher levels pick 0.05
        // to 0.2 s in 0.05 steps. In that case speed is 60 or 78.
        interval = waitTime == 0 ? 0.3f : GameControl.instance.damageLevel < 4 ? 0.2f : Random.Range(1, 5) * 0.05f; ;
        speed = waitTime == 0 ? 48 : Random.Range(0, 2) * 18 + 60;
        lockTarget = Random.Range(0, 2) == 1;
    }


    IEnumerator ShootCoroutine()
    {
        LookAtPlayer();
        for (int i = 0; i < num; i++)
        {
            if (lockTarget)
            {
                LookAtPlayer();
            }

            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position;
            bullet.eulerAngles = shootPoint.eulerAngles;
            sb = bullet.GetComponent<SimpleBullet>();
            sb.damage = damage * (1 + damageAddition);
            sb.speed = speed * (1 + speedAddition);
            sb.hitId = 0;
            
            yield return new WaitForSeconds(interval);
        }
        yield return new WaitForSeconds(waitTime);
        Shoot();
    }
}
