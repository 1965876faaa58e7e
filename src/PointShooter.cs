/*
 * Scatters num bullets in random directions from shootPoint, each carrying a shared aim point,
 * either the player's position or a random spot. That point is marked with a Target item from the
 * Items pool. Each volley gets a group number that alternates 0 and 1, and ShootCoroutine repeats
 * through Shoot after waitTime.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class PointShooter : SimpleShooter 
{
    public bool tracePlayer;
    public int num;
    Vector3 tracePos;
    int groupId;

    readonly int[] valueA = { 3, 5, 3, 5, 3, 5, 3, 5, 4, 5 };

    protected override void InitPara()
    {
        base.InitPara();
        tracePlayer = Random.Range(0, 2) == 0;

        int i = (GameControl.instance.damageLevel - 1) * 2;
        num = Random.Range(valueA[i], valueA[i + 1] + 1);
        waitTime = 2;

        // Some combination types force the tracing mode and count. Type 9 splits by index: the
        // shooter at index 0 traces with 5 bullets, while others aim at random spots with 4 and
        // wait 1 or 2 s.
        if (mainPlane.planeData != null)
        {
            if (mainPlane.planeData.combination.type == 6)
            {
                tracePlayer = true;
            }
            else if (mainPlane.planeData.combination.type == 8)
            {
                tracePlayer = true;
                num = 5;
            }
            else if (mainPlane.planeData.combination.type == 9)
            {
                if (index == 0)
                {
                    tracePlayer = true;
                    num = 5;
                }
                else
                {
                    tracePlayer = false;
                    num = 4;
                    waitTime = Random.Range(1,3);
                }
            }
            else if (mainPlane.planeData.combination.type == 10)
            {
                tracePlayer = false;
                num = 5;
            }
            else if (mainPlane.planeData.combination.type == 11)
            {
                tracePlayer = true;
                num = 5;
            }
            else if (mainPlane.planeData.combination.type == 402)
            {
                tracePlayer = true;
            }
        }
    }

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        if (!tracePlayer)
            tracePos = new Vector3(Random.Range(-25, 25), Random.Range(-30, 10), 0);
        else
            tracePos = GameControl.instance.player.transform.position;

        // Alternates 0 and 1, so bullets from consecutive volleys can be told apart.
        groupId = (groupId + 1) % 2;

        for (int i = 0; i < num; i++)
        {
            Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position;
            bullet.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            TraceBullet tb = bullet.GetComponent<TraceBullet>();
            tb.speed = 90 * (1 + speedAddition);
            tb.shooter = this;
            tb.tracePos = tracePos;
            tb.groupId = groupId;
            tb.bullet.damage = damage * (1 + damageAddition);
            // The initial speed depends on the random heading, while the tracing speed is fixed at
            // 90 scaled by speedAddition.
            tb.bullet.speed = GetSpeedByAngle(bullet.eulerAngles.z) * (1 + speedAddition);
            tb.bullet.hitId = 4;
        }

        SetTarget();

        yield return new WaitForSeconds(waitTime);
        Shoot();
    }

    void SetTarget()
    {
        SpawnPool p = PoolManager.Pools["Items"];
        Transform t = p.Spawn(p.prefabs["Target"]);
        t.position = tracePos;
    }

    float GetSpeedByAngle(float angle)
    {
        // The cast binds before the division, so headings fall into 90 degree sectors centred on
        // 0, 90, 180 and 270. Heading 100 gives 145/90 = 1 (odd, 6 to 30), 200 gives 2 (even, 6 to
        // 18), and 350 gives 4 (even).
        int n = (int)(angle + 45) / 90;
        if (n % 2 == 0)
            return Random.Range(1, 4) * 6;
        else
            return Random.Range(1, 6) * 6;
    }
}
