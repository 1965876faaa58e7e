/*
 * Fires rows of mirrored bullet lines: in each row, group lines of num bullets are launched 15
 * degrees apart. Every second line starts half an interval later and is flipped. The plane is held
 * still during the rows, and every bullet begins decelerating one second after the volley started,
 * however late it was spawned.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class RegularShooter : SimpleShooter
{
    public bool lockTarget;
    public int num;
    public int row;
    public int group;

    Vector3 cachedAngle;
    float shootTime;
    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueA = { 2, 2, 2, 2, 2, 3, 2, 4, 2, 4 };

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();

        lockTarget = Random.Range(0, 2) == 0;
        int i = (GameControl.instance.damageLevel - 1) * 2;
        row = Random.Range(valueA[i], valueA[i + 1] + 1);

        waitTime = 3;
        num = 5;
        group = 2;
        interval = 1;
        speed = 48;
    }

    IEnumerator ShootCoroutine()
    {
        shootTime = Time.time;
        mainPlane.StopMoving(row * interval + interval);
        if (lockTarget)
        {
            LookAtPlayer();
        }
        cachedAngle = tran.eulerAngles;

        for (int j = 0; j < row; j++)
        {
            for (int g = 0; g < group; g++)
            {
                 // Centres the lines on the cached heading: group 2 gives -7.5 and 7.5 degrees.
                 // The rotation is restored after the final wait.
                 tran.eulerAngles = cachedAngle + new Vector3(0, 0, g * 15 - 15f * (group - 1) / 2);
                if (g % 2 == 0)
                {
                    StartCoroutine(BuildOneLine(0, tran.eulerAngles, 1));
                }
                else
                {
                    StartCoroutine(BuildOneLine(interval / 2, tran.eulerAngles, -1));
                }
            }
            yield return new WaitForSeconds(interval);
        }
        yield return new WaitForSeconds(waitTime);
        tran.eulerAngles = cachedAngle;
        Shoot();
    }

    IEnumerator BuildOneLine(float delay, Vector3 angles, int flip)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < num; i++)
        {
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position;
            bullet.eulerAngles = angles + flip * new Vector3(0, 0, -(15f / 2) + (15f) / (num - 1) * i);
            sb = bullet.GetComponent<SimpleBullet>();
            sb.speed = GetSpeed(i) * (1 + speedAddition);
            sb.damage = damage * (1 + damageAddition);
            sb.hitId = 10;
            sb.acceleration.MaxSpeed = 100;
            sb.acceleration.a = -6;
            sb.acceleration.limitSpeed = 6 * 6;
            // Bullets spawned after the first second make up for the deceleration they missed; at
            // 1.5 s the speed drops by 0.5 × 6 = 3. Earlier bullets wait until the one-second
            // mark.
            if ((Time.time - shootTime) > 1)
            {
                sb.acceleration.delay = 0;
                sb.speed += ((Time.time - shootTime) - 1) * sb.acceleration.a;
            }
            else
            {
                sb.acceleration.delay = 1 - (Time.time - shootTime);
            }
        }
    }

    float GetSpeed(int index)
    {
        // By the law of sines, if the first ray meets a line at 105 degrees, the ray turned by θ
        // meets it at a distance scaled by sin105/sin(105+θ). The starting speeds therefore put a
        // line's bullets on a straight segment; with num 5 they run from 48 up to about 53.5.
        return speed * Mathf.Sin(105 * Mathf.Deg2Rad) / Mathf.Sin((105 + 15f / (num - 1) * index) * Mathf.Deg2Rad);
    }
}
