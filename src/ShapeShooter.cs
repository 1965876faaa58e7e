/*
 * Fires num formations of bullets in the outline of a diamond or a V, one formation every
 * shapeDelayTime. All bullets of a formation spawn together at offsets from shootPoint, and each
 * line is held back by its own delay, so the shape forms as it flies. Firing repeats through Shoot
 * after waitTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class ShapeShooter : SimpleShooter 
{
    public int num;
    public int shape;
    Transform bullet;
    SimpleBullet sb;

    readonly int[] valueA = { 2, 2, 2, 2, 2, 3, 2, 4, 2, 4 };
    readonly int[] valueB = { 3, 3, 2, 3, 2, 3, 2, 2, 2, 2 };

    /// <summary>
    /// One bullet of a formation: x is its sideways offset, and line is its row, which sets its
    /// depth and launch delay.
    /// </summary>
    private class ShapeData
    {
        public float x;
        public int line;

        public ShapeData(float x, int line)
        {
            this.x = x;
            this.line = line;
        }
    }

    ShapeData[] shape1 = { 
                             new ShapeData(0f, 0),
                             new ShapeData(-1.7f, 1),
                             new ShapeData(1.7f, 1),
                             new ShapeData(-3.4f, 2),
                             new ShapeData(3.4f, 2),
                             new ShapeData(-5.1f, 3),
                             new ShapeData(5.1f, 3),
                             new ShapeData(-3.4f, 4),
                             new ShapeData(3.4f, 4),
                             new ShapeData(-1.7f, 5),
                             new ShapeData(1.7f, 5),
                             new ShapeData(0f, 6)
                         };

    ShapeData[] shape2 = { 
                             new ShapeData(0f, 0),
                             new ShapeData(-1.2f, 1),
                             new ShapeData(1.2f, 1),
                             new ShapeData(-2.4f, 2),
                             new ShapeData(2.4f, 2),
                             new ShapeData(-3.6f, 3),
                             new ShapeData(3.6f, 3)
                         };

    /// <summary>
    /// Edge slope per shape in radians: 45 degrees for shape 1 and 30 for shape 2.
    /// </summary>
    float[] angles = { 45 * Mathf.Deg2Rad, 30 * Mathf.Deg2Rad};
    List<ShapeData[]> shapes = new List<ShapeData[]>();

    protected override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();

        int i = (GameControl.instance.damageLevel - 1) * 2;
        num = Random.Range(valueA[i], valueA[i + 1] + 1);
        waitTime = Random.Range(2 * valueB[i], 2 * valueB[i + 1] + 1) * 0.5f;
        shape = Random.Range(1, 3);
        interval = 0.5f;
        speed = Random.Range(0, 2) * 24 + 42;
        // Rebuilt on every call, so shapes 1 and 2 map to indices 0 and 1 without the list
        // growing.
        shapes.Clear();
        shapes.Add(shape1);
        shapes.Add(shape2);
    }

    IEnumerator ShootCoroutine()
    {
        ShapeData[] nowShape = shapes[shape - 1];
        // This is the delay per line so a row lands on the shape edge. For shape 1 at speed 42 it
        // is 1.7/tan45/42, about 0.04 s. Bullets fly at speed*(1+speedAddition), so the delay is
        // divided by the same factor.
        float baseDelayTime = Mathf.Abs(nowShape[1].x) / Mathf.Tan(angles[shape - 1]) / speed /(1+speedAddition);
        // Time to release the last line plus interval: shape 1 at speed 42 waits 0.0405 × 6 + 0.5,
        // about 0.74 s.
        float shapeDelayTime = baseDelayTime * nowShape[nowShape.Length - 1].line + interval;
        for (int i = 0; i < num; i++)
        {
            for (int j = 0; j < nowShape.Length; j++)
            {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                bullet.parent = shootPoint;
                // Placed through the shootPoint parent, then moved under the pool so the formation
                // does not follow the shooter.
                bullet.localPosition = new Vector3(nowShape[j].x, 0, -nowShape[j].line * 0.1f);
                bullet.eulerAngles = tran.eulerAngles;

                bullet.parent = bulletPool.transform;
                sb = bullet.GetComponent<SimpleBullet>();
                sb.speed = speed * (1 + speedAddition);
                sb.damage = damage * (1 + damageAddition);
                sb.hitId = 12;
                sb.delay = baseDelayTime * nowShape[j].line;
            }
            yield return new WaitForSeconds(shapeDelayTime);
        }
        yield return new WaitForSeconds(waitTime);
        Shoot();
    }
}
