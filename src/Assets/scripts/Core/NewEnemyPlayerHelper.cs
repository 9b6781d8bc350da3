/*
 * Checks whether anything on the "player" layer overlaps a box at the object's position plus the
 * offset, using a zero-distance BoxCast. The last result colours the editor gizmo, red when the
 * player was found.
 */
using UnityEngine;

public class NewEnemyPlayerHelper : MonoBehaviour {

	public float width = 100;
	public float height = 100;
	public float offsetX = 0;
	public float offsetY = 0;
	bool there;
	void OnDrawGizmos() {
		Gizmos.color = there?Color.red:Color.yellow;
		Gizmos.DrawWireCube((new Vector3(offsetX, offsetY, 0)) +  transform.position, new Vector3(width, height, 1));
	}
	
	public bool isPlayerInRange() {
		Vector2 pos = Utils.Vector3to2 (transform.position) + new Vector2(offsetX, offsetY);
		Vector2 size = new Vector2 (width, height);
		
		there = Physics2D.BoxCast (pos, size, 0, Vector2.up, 0, LayerMask.GetMask(new string[] {"player"})).collider != null;
		
		return there;
	}
}
