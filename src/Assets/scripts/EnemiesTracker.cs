/*
 * Scene-wide singleton that records enemy spawn positions together with their prefabs, and
 * forwards position shifts and resets to each TileMap under Level.levels. resetEnemies first makes
 * active spawned enemies play their disappear effect and destroys inactive ones. It then calls
 * each TileMap's own reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemiesTracker : MonoBehaviour {

    public static EnemiesTracker instance;

    public struct ORIGINAL_POSITION
    {
        public Vector3 p;
        public GameObject prefab;
    }

    public List<ORIGINAL_POSITION> originalPositions = new List<ORIGINAL_POSITION>();

	// Use this for initialization
	void Start ()
    {
        // Assigned in Start, so any call made before this object starts finds instance null.
        instance = this;
	}
	
	// Update is called once per frame
	void Update ()
    {

    }

    public void addEnemyPosition(Vector3 p, GameObject prefab)
    {
        ORIGINAL_POSITION o;
        o.p = p;
        o.prefab = prefab;
        originalPositions.Add(o);
    }
    
    /// <summary>
    /// Passes offset d to every child of Level.levels that has a TileMap; children without one are
    /// skipped.
    /// </summary>
    public void fixEnemyPositions(Vector3 d)
    {
        foreach (Transform tr in Level.levels.transform)
        {
            TileMap t = tr.GetComponent<TileMap>();
            if (t)
            {
                t.fixEnemyPositions(d);
            }
        }
    }

    public void resetEnemies()
    {
        if (EnemyBase.spawnedEnemies)
        {
            foreach (Transform tr in EnemyBase.spawnedEnemies.transform)
            {
                // Active enemies go through AppearDisappear when present, and otherwise through
                // EnemyAnimBase. Inactive ones are destroyed at once.
                if (tr.gameObject.activeSelf)
                {
                    if (tr.gameObject.GetComponent<AppearDisappear>() != null)
                    {
                        tr.gameObject.GetComponent<AppearDisappear>().disappear();
                    }
                    else if (tr.gameObject.GetComponent<EnemyAnimBase>() != null)
                    {
                        tr.gameObject.GetComponent<EnemyAnimBase>().disappear();
                    }
                }
                else
                {
                    Destroy(tr.gameObject);
                }
            }
        }

        foreach (Transform tr in Level.levels.transform)
        {
            TileMap t = tr.GetComponent<TileMap>();
            if (t)
            {
                t.resetEnemies();
            }
        }
    }

    public void findEnemy(GameObject g)
    {
        for (int i = 0; i < originalPositions.Count; i++)
        {
            if (originalPositions[i].prefab == g)
            {
                Debug.Log("OBJECT FOUND!");
            }
        }
    }
}
