/*
 * Snaps an object against the nearest scenery wall to its left or right, first when its
 * AppearDisappear reaches APPEARING_NOT_VISIBLE and then every 11 frames while its NewEnemyBase is
 * alive.
 */
using UnityEngine;

public class NewStickToWall : MonoBehaviour {
	public bool stickToLeft;
	private bool initialised = false;
	int frameCounter = 0;
	public float leftOffsetX;
	public float rightOffsetX;
	Vector2 lastOffset;
	public bool printing;

	private float height;

	// Use this for initialization
	void Start () {
		height = GetComponent<SpriteRenderer> ().bounds.size.y;
		lastOffset = transform.position;
	}

	// Update is called once per frame
	void Update () {
		if (!initialised && GetComponent<AppearDisappear>().state == AppearDisappear.EFFECT_STATE.APPEARING_NOT_VISIBLE) {
			initialised = true;
			Stick();
		}

		// The counter goes 1 to 11 between checks, so after the first pass Stick runs every 11
		// frames.
		if (frameCounter > 10) {
			if (!GetComponent<NewEnemyBase>().dead) {
				Stick();
			}

			frameCounter = 0;
		}
		frameCounter++;
	}

	/// <summary>
	/// Casts up to 100 units toward the chosen side on the scenery layer and sits the object
	/// leftOffsetX right of a left wall or rightOffsetX left of a right wall.
	/// </summary>
	public void Stick() {
		RaycastHit2D rh2d = Physics2D.Raycast(transform.position, stickToLeft ? Vector3.left : Vector3.right, 100, LayerMask.GetMask("scenery"));
        Vector3 v = rh2d.point;
        if (printing) print(rh2d.point);

		if (!stickToLeft) {
            v += new Vector3(-rightOffsetX, 0f);
		} else {
            v += new Vector3(leftOffsetX, 0f);
        }

        // A cast with no hit leaves point at zero, so the object keeps its last placed position;
        // both paths come from a Vector2, so z is set to 0.
        if (rh2d.point == Vector2.zero) {
            v = lastOffset;
        }

		transform.position = v;
        lastOffset = v;
	}
}
