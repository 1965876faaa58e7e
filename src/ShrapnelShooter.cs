/*
 * Fires num bullets one after another along shootPoint's rotation, interval apart, then waits
 * waitTime and repeats through Shoot. lockTarget is a mode, not a flag: 0 aims at the player once
 * per burst, 2 re-aims before every bullet, and 1 keeps the current heading.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ShrapnelShooter : SimpleShooter 
{
    public int num;
    public int lockTarget;
    
    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueA = { 1, 2, 1, 3, 2, 3, 2, 3, 2, 3 };

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();

        // Integer Random.Range excludes 3, so the mode is 0, 1 or 2.
        lockTarget = Random.Range(0, 3);
        int i = (GameControl.instance.damageLevel - 1) * 2;
        num = Random.Range(valueA[i], valueA[i + 1] + 1);
        waitTime = 2;
        interval = Random.Range(2, 5) * 0.1f;
        speed = 48;

        // Combination types override the mode and burst. In type 6 only the shooter at index 0
        // keeps its heading; the others aim once.
        if (mainPlane.planeData != null)
        {
            if (mainPlane.planeData.combination.type == 5)
            {
                lockTarget = 1;
                num = 4;
                waitTime = 3;
            }
            else if (mainPlane.planeData.combination.type == 6)
            {
                lockTarget = 0;
                num = 3;
                waitTime = 2;
                if (index == 0)
                {
                    lockTarget = 1;
                }
            }
            else if (mainPlane.planeData.combination.type == 12)
            {
                lockTarget = 1;
                num = 4;
                // Interval is 0.2, 0.4 or 0.6 s, and speed is 42, 60 or 78.
                interval = Random.Range(1,4)*0.2f;
                speed = Random.Range(1,4)*18+24;
            }
            else if (mainPlane.planeData.combination.type == 403)
            {
                lockTarget = 0;
            }
        }
    }

    IEnumerator ShootCoroutine()
    {
        if (lockTarget == 0)
        {
            LookAtPlayer();
        }
        for (int i = 0; i < num; i++)
        {
            if (lockTarget == 2)
            {
                LookAtPlayer();
            }
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position;
            bullet.eulerAngles = shootPoint.eulerAngles;
            sb = bullet.GetComponent<SimpleBullet>();
            sb.hitId = 7;
            sb.damage = damage * (1 + damageAddition);
            sb.speed = speed * (1 + speedAddition);
            
            yield return new WaitForSeconds(interval);
        }
        yield return new WaitForSeconds(waitTime);
        Shoot();
    }
}
