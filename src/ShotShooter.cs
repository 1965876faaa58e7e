/*
 * Fires row volleys of a shotgun fan: num bullets 13 degrees apart, interval apart in time. The
 * fan is centred on the player or on a random turn of -45 to 44 degrees from them. The plane is
 * held still for the volleys plus half a second, and firing repeats through Shoot after waitTime.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ShotShooter : SimpleShooter 
{
    public bool lockTarget;
    public int num;
    public int row;

    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueA = { 4, 7, 4, 7, 4, 7, 4, 7, 4, 7 };
    readonly int[] valueB = { 2, 3, 2, 2, 2, 2, 2, 2, 2, 2 };
    readonly int[] valueC = { 2, 5, 4, 6, 4, 6, 4, 6, 4, 6 };

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();

        lockTarget = Random.Range(0, 2) == 0;
        int i = (GameControl.instance.damageLevel - 1) * 2;
        // The tables hold one pair per level, so damageLevel must be 1 to 5. The +1 makes the
        // upper bound inclusive, giving 4 to 7 rows.
        row = Random.Range(valueA[i], valueA[i + 1] + 1);
        waitTime = Random.Range(2 * valueB[i], 2 * valueB[i + 1] + 1) * 0.5f;
        num = Random.Range(valueC[i], valueC[i + 1] + 1);
        interval = Random.Range(1, 3) * 0.1f;
        // Speed is 48 or 60, and interval is 0.1 or 0.2 s.
        speed = Random.Range(0, 2) * 12 + 48;

        if (mainPlane.planeData != null)
        {
            if (mainPlane.planeData.combination.type == 4)
            {
                lockTarget = true;
            }
        }
    }

    IEnumerator ShootCoroutine()
    {
        mainPlane.StopMoving(row * interval + 0.5f);
        LookAtTarget(GameControl.instance.player.transform);

        if (!lockTarget)
            tran.eulerAngles += new Vector3(0, 0, Random.Range(-45, 45));

        // Start angle that centres the fan: num 4 gives offsets of -19.5, -6.5, 6.5 and 19.5
        // degrees.
        float angles = tran.eulerAngles.z - (num - 1) * 13 / 2f;

        for (int j = 0; j < row; j++)
        {
            for (int i = 0; i < num; i++)
            {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                bullet.position = shootPoint.position;
                bullet.eulerAngles = new Vector3(0, 0, i * 13 + angles);
                sb = bullet.GetComponent<SimpleBullet>();
                sb.damage = damage * (1 + damageAddition);
                sb.speed = speed * (1 + speedAddition);
                sb.hitId = 1;
            }
            yield return new WaitForSeconds(interval);
        }
        yield return new WaitForSeconds(waitTime);
        Shoot();
    }
}
