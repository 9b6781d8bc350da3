using UnityEngine;

// Slides sideways and turns back when its WallBounce child meets a wall.
public class IceDropper : MonoBehaviour {
	public float speed = 30f;
	public float direction = 1f;

	void Update () {
		transform.position += Vector3.right * direction * speed * Time.deltaTime;
	}

	public void ChangeDirection (Vector3 wallPosition) {
		// The dropper turns away from the wall: a wall to its right gives -1. A wall at exactly
		// the same x gives +1.
		direction = wallPosition.x > transform.position.x ? -1f : 1f;
	}
}
