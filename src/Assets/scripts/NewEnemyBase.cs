using UnityEngine;

// The shared part of the newer enemies (FruitBat, HornedJumper, Cupid, ValentinesBlob, ...):
// whether it is dead, and where its chunk placed it (set by TileMap).
public class NewEnemyBase : MonoBehaviour {
	/// <summary>
	/// Defaults to false, so a newly placed enemy counts as alive.
	/// </summary>
	public bool dead;
	public Vector3 originalPosition;
}
