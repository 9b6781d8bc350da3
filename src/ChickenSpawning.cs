/*
 * Drives a spawner enemy that hatches after a random delay each time it is enabled. Once hatched,
 * it switches EnemyBase walker spawning on or off according to the player's vertical distance and
 * how many living enemies its chunk holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChickenSpawning : MonoBehaviour {
    public Sprite[] hatchingSprites;
    public float baseVelocity;
    public int totalSpawnable=5;
    EnemyBase eb;

    bool hatching;
    bool hatched;

    GameObject player;
    Sprite[] originalSprites;

    void OnEnable()
    {
        // Reset runs first so eb is set before Hatch and Update use it.
        Reset();
        StartCoroutine(Hatch());
        player = UnityEngine.GameObject.FindGameObjectWithTag("Player");

        originalSprites = GetComponent<EnemyAnimWalking>().idleSprites;
    }

    void Update() {
        if (hatched) {
            if (Mathf.Abs(player.transform.position.y - transform.position.y) < 300) {
                // Counts living enemies in the chunk. Below totalSpawnable, walker spawning is on;
                // otherwise it is off and LastSpawn moves 0 to 2 seconds ahead.
                int numberSpawned = 0;
                for (int i = 0; i < eb.GetTileMap.enemiesInThisChunk.Count; i++) {
                    if (eb.GetTileMap.enemiesInThisChunk[i].GetComponent<EnemyBase>().dead == false) {
                        numberSpawned++;
                    }
                }

                if (numberSpawned < totalSpawnable) {
                    eb.spawning = EnemyBase.SPAWNING.WALKER;

                } else {
                    eb.spawning = EnemyBase.SPAWNING.NOTHING;
                    eb.LastSpawn = Time.time + Random.Range(0.0f, 2.0f);
                }
            } else {
                eb.spawning = EnemyBase.SPAWNING.NOTHING;
                eb.LastSpawn = Time.time + Random.Range(0.0f, 2.0f);
            }
        }
    }

    IEnumerator Hatch()
    {
        hatching = true;
        GetComponent<SpriteRenderer>().sortingOrder = -1;
        // Sorting order -1 keeps it behind while hatching. It waits 1.5 to 2.43 s, plays the
        // hatching frames for 0.93 s, then walks at baseVelocity plus an integer from -10 to 9,
        // since integer Random.Range excludes its maximum.
        yield return new WaitForSeconds(Random.Range(1.5f, 2.43f));
        GetComponent<EnemyAnimWalking>().SwapIdleSprites(hatchingSprites, 15, false);
        yield return new WaitForSeconds(0.93f);
        GetComponent<EnemyWalking>().velocity = baseVelocity + Random.Range(-10, 10);
        GetComponent<EnemyWalking>().state = EnemyBase.STATE.WALKING;
        GetComponent<SpriteRenderer>().sortingOrder = 0;
        eb.LastSpawn = Time.time;
        hatched = true;
        GetComponent<EnemyAnimWalking>().SwapIdleSprites(originalSprites, 15, true);
    }

    public void Reset()
    {
        hatched = false;
        eb = GetComponent<EnemyBase>();
        eb.spawning = EnemyBase.SPAWNING.NOTHING;
        eb.LastSpawn = 0;
        GetComponent<EnemyWalking>().state = EnemyBase.STATE.IDLE;
    }
}
