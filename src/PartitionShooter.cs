/*
 * Fires rows of bullets spread in a fan of num directions, partitionAngle apart, centred on the
 * player or on a random turn away from them. The carrying plane is stopped for the burst, and each
 * bullet starts at 18 and accelerates toward the drawn speed. ShootCoroutine loops through Shoot
 * until stopped.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class PartitionShooter : SimpleShooter 
{
    public bool lockTarget;
    public int num;
    public int row;
    public float partitionAngle;

    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueB = { 3, 3, 2, 3, 2, 3, 2, 2, 2, 2 };
    readonly int[] valueC = { 4, 5, 4, 6, 4, 7, 4, 7, 5, 7 };
    readonly int[] valueK = { 2, 4, 2, 4, 3, 5, 3, 5, 3, 5 };
    readonly float[] speeds = { 48, 66, 78 };

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();

        lockTarget = Random.Range(0, 2) == 0;
        int i = (GameControl.instance.damageLevel - 1) * 2;
        row = Random.Range(valueC[i], valueC[i + 1] + 1);
        waitTime = Random.Range(2 * valueB[i], 2 * valueB[i + 1] + 1) * 0.5f;
        num = Random.Range(valueK[i], valueK[i + 1] + 1);
        interval = 0.1f;
        speed = speeds[Random.Range(0, speeds.Length)];
        // Fan spacing of 10, 15, 20 or 25 degrees.
        partitionAngle = Random.Range(2, 6) * 5;

        if (mainPlane.planeData != null)
        {
            if (mainPlane.planeData.combination.type == 12)
            {
                lockTarget = true;
            }
        }
    }

    IEnumerator ShootCoroutine()
    {
        // Holds the plane for the whole burst plus half a second: 5 rows at 0.1 s stop it for 1 s.
        mainPlane.StopMoving(row * interval + 0.5f);
        LookAtTarget(GameControl.instance.player.transform);

        if (!lockTarget)
            tran.eulerAngles += new Vector3(0, 0, Random.Range(-45, 45));

        // First direction of a centred fan: num 3 with 10 degrees around z 0 gives -10, 0 and 10.
        float angles = tran.eulerAngles.z - (num - 1) * partitionAngle / 2;

        for (int j = 0; j < row; j++)
        {
            for (int i = 0; i < num; i++)
            {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                bullet.position = shootPoint.position + new Vector3(0, 0, -j * 0.1f);
                bullet.eulerAngles = new Vector3(0, 0, i * partitionAngle + angles);
                sb = bullet.GetComponent<SimpleBullet>();
                sb.damage = damage * (1 + damageAddition);
                sb.speed = 18;
                sb.hitId = 11;
                sb.acceleration.delay = 0;
                sb.acceleration.a = 270;
                sb.acceleration.limitSpeed = 0;
                sb.acceleration.MaxSpeed = speed * (1 + speedAddition);
            }
            yield return new WaitForSeconds(interval);
        }
        yield return new WaitForSeconds(waitTime);
        Shoot();
    }
}
