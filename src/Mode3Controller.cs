/*
 * Keeps a self-rescheduling timer that drops a Mode3Item1 from the Items pool at a random point
 * within 30 units of the origin. While SetCTCBossStae reports the boss alive, the timer is
 * cancelled; once the boss is gone it is restarted.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mode3Controller : MonoBehaviour {

    public static Mode3Controller instance;

    public List<Transform> mode3Items = new List<Transform>();

    public bool CTCBossAlive;

    private PathologicalGames.SpawnPool itemPool {
        get {
            return PathologicalGames.PoolManager.Pools["Items"];
        }
    }

	// Use this for initialization
	void Start () {
        instance = this;
        // Integer Random.Range excludes its maximum, so each delay is a whole 15 to 19 seconds.
        Invoke("SpawnMode3Item", Random.Range(15, 20));
	}


    void OnDestroy() {
        instance = null;
    }

    void SpawnMode3Item() {
        Transform item = itemPool.Spawn(itemPool.prefabs["Mode3Item1"]);
        item.position = Random.insideUnitCircle * 30;
        Invoke("SpawnMode3Item", Random.Range(15, 20));
    }

    public void SetCTCBossStae(bool alive) {
        if (alive) {
            CancelInvoke("SpawnMode3Item");
            CTCBossAlive = true;
        }
        else {
            Invoke("SpawnMode3Item", Random.Range(15, 20));
            CTCBossAlive = false;
        }
    }

}
