/*
 * Fires volleys of parallel bullets toward the player. Each group holds row lines of num
 * side-by-side bullets, with each row released a little after the one before. InitPara draws the
 * pattern size from per-level tables, and ShootCoroutine restarts itself through Shoot, so firing
 * loops until stopped.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class MultiShooter : SimpleShooter
{
    public bool lockTarget;
    public int num;
    public int row;
    public int group;
    float gap;
    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueA = { 2, 3, 2, 3, 2, 4, 2, 4, 2, 4 };
    readonly int[] valueB = { 2, 3, 2, 2, 2, 2, 2, 2, 2, 2 };
    readonly int[] valueC = { 2, 4, 2, 4, 2, 4, 2, 4, 2, 4 };
    readonly int[] valueD = { 2, 3, 2, 4, 3, 5, 3, 5, 3, 5 };
    readonly int[] valueE = { 4, 4, 4, 4, 3, 4, 3, 3, 3, 3 };

    protected override void InitPara()
    {
        base.InitPara();

        lockTarget = true;
        // Each level owns a pair of entries in the tables, so damageLevel must be 1 to 5.
        // Random.Range(a, b + 1) then picks an integer from a to b inclusive.
        int i = (GameControl.instance.damageLevel - 1) * 2;
        row = Random.Range(valueA[i], valueA[i + 1] + 1);
        // Doubling the bounds and halving the result gives half-second steps: valueB 2 to 3 yields
        // 2, 2.5 or 3 s.
        waitTime = Random.Range(2 * valueB[i], 2 * valueB[i + 1] + 1) * 0.5f;
        num = Random.Range(valueC[i], valueC[i + 1] + 1);
        group = Random.Range(valueD[i], valueD[i + 1] + 1);
        interval = Random.Range(valueE[i], valueE[i + 1] + 1) * 0.1f; ;
        speed = Random.Range(8, 14) * 6;
        // Time for a bullet at base speed to cover 3.84 units. At speed 48 this is 0.08 s, and it
        // staggers the rows.
        gap = 3.84f / speed;
    }

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        LookAtTarget(GameControl.instance.player.transform);

        if(!lockTarget)
            tran.eulerAngles += new Vector3 (0, 0, Random.Range(-45, 45));

        for(int m = 0; m < group; m++)
        {
            for (int j = 0; j < row; j++)
            {
                for (int i = 0; i < num; i++)
                {
                    bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                    bullet.parent = shootPoint;

                    // Centres the row on shootPoint: num 3 gives x of -2, 0 and 2. The two edge
                    // bullets sit 1 unit lower, and each later row sits 0.1 deeper in z.
                    bullet.localPosition = new Vector3(i * 2f - 2f * (num - 1) / 2, 0, -j * 0.1f);
                    if(i == 0 || i == (num - 1))
                        bullet.localPosition+=new Vector3(0,-1,0);
                    bullet.eulerAngles = shootPoint.eulerAngles;

                    bullet.parent = bulletPool.transform;
                    sb = bullet.GetComponent<SimpleBullet>();
                    sb.damage = damage * (1 + damageAddition);
                    sb.speed = speed * (1 + speedAddition);
                    sb.hitId = 2;
                    sb.delay = gap * j;
                }
            }
            yield return new WaitForSeconds(gap * row + interval);    
        }
        yield return new WaitForSeconds(waitTime);
        Shoot();
    }
}
