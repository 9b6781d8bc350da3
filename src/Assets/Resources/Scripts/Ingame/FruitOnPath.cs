/*
 * Counts a gem into the player's total and hides it in locked chunks, as Fruit does, then each
 * physics step places it at the current position of the OnPath component's path while that path's
 * speed is nonzero.
 */
using UnityEngine;

public class FruitOnPath : MonoBehaviour {
	public int fruitID;
	Vector3 originalLocalPosition;

	// Use this for initialization
	void Start () {
		originalLocalPosition = transform.localPosition;
		
		if (gameObject.tag == "Gem") {
			Player.instance.fruitsTotalCount++;
		} else if (gameObject.tag == "LargeGem") {
			Player.instance.fruitsTotalCount += Globals.BIG_FRUIT_VALUE;
		}
		
		TileMap parentMap = GetComponentInParent<TileMap>();
		if (parentMap != null && parentMap.chunkNumber > Globals.unlockedCheckpointNumber) {
			gameObject.SetActive(false);
		}
	}

	void FixedUpdate() {
		OnPath path = GetComponent<OnPath>();
		if (path != null && path.path != null && path.path.speed != 0) {
			Vector3 position = new Vector3(path.path.getPosition().x, path.path.getPosition().y);
			// A float equals itself unless it is NaN, so a NaN x moves the gem to x -1000 and a
			// NaN y becomes 0.
			if (position.x != position.x) position.x = -1000;
			if (position.y != position.y) position.y = 0;
			transform.localPosition = position;
		}
    }
}
