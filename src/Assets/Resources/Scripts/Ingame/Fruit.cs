/*
 * Adds a gem's value to the player's total, hides it if its tile map chunk lies past the unlocked
 * checkpoint, and bobs it around its start position.
 */
using UnityEngine;

public class Fruit : MonoBehaviour {
	public int fruitID;
	protected Vector3 originalPosition;

	// Use this for initialization
	void Start () {
		originalPosition = transform.localPosition;

		if (gameObject.tag == "Gem") {
			// Counting runs before the chunk check, so gems hidden in locked chunks still count
			// toward the total.
			Player.instance.fruitsTotalCount++;
		} else if (gameObject.tag == "LargeGem") {
			Player.instance.fruitsTotalCount += Globals.BIG_FRUIT_VALUE;
		}

		TileMap parentMap = GetComponentInParent<TileMap>();
		if (parentMap != null && parentMap.chunkNumber > Globals.unlockedCheckpointNumber) {
			gameObject.SetActive(false);
		}
	}

	void Update () {
		// The sine swings y by up to 2 units, phase-shifted by x/16 so neighbouring gems wave out
		// of step; the int cast truncates y to whole units, and x sits a fixed 2 units right of
		// the start.
		transform.localPosition = new Vector3(originalPosition.x+2, (int) (originalPosition.y + Mathf.Sin(Time.timeSinceLevelLoad * 7 + originalPosition.x / 16) * 2), originalPosition.z);
	}
}
