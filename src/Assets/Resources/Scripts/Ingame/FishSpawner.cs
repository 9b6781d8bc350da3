/*
 * Every frequency seconds spawns a fish prefab as a child at the left or right spawn point, chosen
 * by coin flip and jittered by up to xVariance in x. Fish from the left are mirrored and flagged
 * Left so they jump the other way.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishSpawner : MonoBehaviour {
	public GameObject fishPrefab;
	public Vector2 spawnPointL;
	public Vector2 spawnPointR;
	public float xVariance;
	public float frequency;
	List<GameObject> fishList;
	float clock;
	
	// Use this for initialization
	void Start () {
		fishList = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () {
		if (clock > frequency) {
			clock = 0;
			// The int overload excludes the maximum, so flip is 0 or 1; 1 means the left side.
			int flip = Random.Range(0, 2);
			bool side = true;
			if (flip % 2 == 0) side = false;
			Vector3 spawnPosition = new Vector3(spawnPointL.x + Random.Range(-xVariance, xVariance), spawnPointL.y);
			if (!side) {
				spawnPosition.x = spawnPointR.x + Random.Range(-xVariance, xVariance);
				spawnPosition.y = spawnPointR.y;
			}

			GameObject fish = Instantiate(fishPrefab, Vector3.zero, Quaternion.identity);
			// Destroyed fish compare equal to null in Unity, so the list is pruned before each
			// add.
			fishList.RemoveAll(f => f == null);
			fishList.Add(fish);
			fish.transform.SetParent(this.transform);
			fish.transform.localPosition = new Vector3(spawnPosition.x, spawnPosition.y);
			if (side) {
				fish.transform.localScale = new Vector3(-1, 1);
				fish.GetComponent<Fish>().Left = true;

			}

		}
		// The clock advances after the check, so with frequency 2 the first fish appears just
		// after two seconds.
		clock += Time.deltaTime;
	}
}
