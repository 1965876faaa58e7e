/*
 * Fires num bullets one by one in random directions within a cone, turning the shooter for each
 * shot and restoring its heading afterwards. With area 0 the cone is 15 degrees wide around the
 * player; otherwise it is area × 10 degrees around the current heading.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ScatterShooter : SimpleShooter 
{
    public int area;
    public int num;
    Vector3 cachedAngle;

    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueA = { 4, 7, 4, 7, 4, 8, 4, 8, 4, 8 };
    readonly float[] speeds = { 36, 60, 78 };

    protected override void InitPara()
    {
        base.InitPara();

        // Half the time area is 0; otherwise it is 3 to 9, giving a 30 to 90 degree cone.
        area = Random.Range(0, 2);
        if(area == 1)
            area = Random.Range(3, 10);

        int i = (GameControl.instance.damageLevel - 1) * 2;
        num = Random.Range(valueA[i], valueA[i + 1] + 1);
        waitTime = 2;
        interval = 0.1f;
        speed = speeds[Random.Range(0, speeds.Length)];
        // The slowest speed is raised to 48 above level 2.
        if (speed == 36 && GameControl.instance.damageLevel > 2)
        {
            speed = 48;
        }

        if (mainPlane.planeData != null)
        {
            if (mainPlane.planeData.combination.type == 11)
            {
                area = 0;
                num = 10;
                waitTime = 1;
                speed = 42;
            }
            if (mainPlane.planeData.combination.type == 12)
            {
                area = 0;
                num = 7;
            }
        }
    }

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        float areaAngle = area * 10;
        if (area == 0)
        {
            LookAtPlayer();
            areaAngle = 15;
        }
        // The heading is cached before the loop because each shot overwrites it.
        cachedAngle = tran.eulerAngles;

        for (int i = 0; i < num; i++)
        {
            float targetAngle = cachedAngle.z + Random.Range(-areaAngle / 2, areaAngle / 2);
            // The bullet copies shootPoint's rotation, so the shooter is turned first. Float
            // Random.Range includes both ends.
            tran.eulerAngles = new Vector3(0, 0, targetAngle);
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position;
            bullet.eulerAngles = shootPoint.eulerAngles;
            sb = bullet.GetComponent<SimpleBullet>();
            sb.damage = damage * (1 + damageAddition);
            sb.speed = speed * (1 + speedAddition);
            sb.hitId = 3;

            yield return new WaitForSeconds(interval);
        }
        tran.eulerAngles = cachedAngle;

        yield return new WaitForSeconds(waitTime);
        Shoot();
    }
}
