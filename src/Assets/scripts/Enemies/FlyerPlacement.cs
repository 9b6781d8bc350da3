/*
 * Moves a flying enemy vertically to one of a few evenly spaced heights between the surface below
 * it and the surface above it. The step count ran comes from the enemy's RandSeed plus the day of
 * year of Globals.lastPlayedDay.
 */
using UnityEngine;

public class FlyerPlacement : MonoBehaviour {

	public LayerMask mask;
	int ran;
	// Use this for initialization
	void Start () {
		ran = Globals.enemyRNG.getSeededRange (GetComponent<EnemyBase> ().RandSeed + Globals.lastPlayedDay.DayOfYear, 1, 4);

		RaycastHit2D upray = Physics2D.Raycast (transform.position, Vector2.up, 500, (int)mask);
		RaycastHit2D downray = Physics2D.Raycast (transform.position, Vector2.down, 500, (int)mask);

		Vector3 pos = transform.position;
		if (upray.collider != null) {

			// The target lies ran quarters of the way from the floor hit to the ceiling hit; for
			// example, floor y 0, ceiling y 200 and ran 2 give y 100.
			Vector2 tar = downray.point + (upray.point - downray.point) * 0.25f * ran;
			pos.y = tar.y;
		} else {
			// With nothing above within 500 units, the top of the last chunk in
			// Level.instance.chunks is used as the upper bound instead.
			float lastChunkHeight = Level.instance.chunks[Level.instance.chunks.Count-1].getHeight ();
			float lastChunkPosition = Level.instance.chunks [Level.instance.chunks.Count - 1].transform.position.y;
			float lastChunkEnd = lastChunkPosition + lastChunkHeight;
			pos.y = downray.point.y + (lastChunkEnd - downray.point.y) * 0.25f * ran;

		}


		transform.position = pos;
	}

}
