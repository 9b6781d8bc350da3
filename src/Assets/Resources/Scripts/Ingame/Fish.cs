/*
 * Moves a fish at a fixed velocity until it rises past a height, then hands it to 2D physics for a
 * short jump with two sprite frames and a splash at each end, after which it is hidden and made
 * kinematic again. Update drives the straight movement and starts the jump coroutine; the jumping
 * flag stops Update from moving the transform while the rigidbody is in control. The fish is
 * destroyed once it rises killHeight above the player.
 */
using UnityEngine;

public class Fish : MonoBehaviour {
	public bool shouldJump;
	public Sprite jumpSprite1;
	public Sprite jumpSprite2;
	public Sprite hiddenSprite;
	public Vector3 speed;
	public float jumpX;
	public float jumpY;
	public float jumpHeight;
    public float killHeight;
	private SpriteRenderer sr;
	private float jumpModX;
	private float jumpModY;
	private bool left;
	private bool mid;
	private bool shouldDie;
	private bool jumping;
	public Particles splash;

	/// <summary>
	/// Set by FishSpawner for fish spawned from the left point; it picks the sign of the jump's
	/// horizontal velocity.
	/// </summary>
	public bool Left { get { return left; } set { left = value; } }
	
	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		var p = transform.localPosition;
		if (!jumping) {
			p += speed*Time.deltaTime;
			transform.localPosition = p;
		}

        if (p.y > Player.instance.transform.position.y+killHeight && !shouldDie) {
			Destroy(this.gameObject);
		}

		// mid latches on the first crossing of jumpHeight, so each fish starts the coroutine at
		// most once.
		if (shouldJump && p.y > jumpHeight && !mid) {
			mid = true;
			StartCoroutine(JumpAnim());
		}
	}

	System.Collections.IEnumerator JumpAnim(bool die=false) {
		jumping = true;
		// Left fish leap toward +x and the rest toward -x; turning kinematic off lets gravity act
		// on this velocity.
		GetComponent<Rigidbody2D>().velocity = new Vector2(jumpX*(left?1f:-1f), jumpY);
		GetComponent<Rigidbody2D>().isKinematic = false;
		EmitParticle(splash, 6, new Vector2(-2, 2), new Vector2(0, 2), new Vector2(-40, 40), new Vector2(20, 40), 1, 1f);
		sr.sortingOrder = -3;
		sr.sprite = jumpSprite1;
		yield return new WaitForSeconds(0.3f);
		sr.sprite = jumpSprite2;
		yield return new WaitForSeconds(0.3f);
		EmitParticle(splash, 6, new Vector2(-2, 2), new Vector2(-16, -10), new Vector2(-40, 40), new Vector2(20, 40), 1, 1f);
		if (die) {
			Destroy(this.gameObject);
		} else {
			sr.sprite = hiddenSprite;
			sr.sortingOrder = -4;
			jumpModX = 0;
			jumpModY = 0;
			GetComponent<Rigidbody2D>().isKinematic = true;
		}
		jumping = false;
	}

	/// <summary>
	/// Spawns count pooled particles at random offsets around the fish's world position, pushed one
	/// unit back in z, with friction and deltaScale fixed at 1.
	/// </summary>
	public void EmitParticle(Particles p, int count, Vector2 x_range, Vector2 y_range, Vector2 x_vel_range, Vector2 y_vel_range, float scale, float lifetime) {
		for (int i = 0; i < count; i++) {
			p.Add(transform.position+new Vector3(Random.Range(x_range.x, x_range.y), Random.Range(y_range.x, y_range.y), 1), new Vector3(Random.Range(x_vel_range.x, x_vel_range.y), Random.Range(y_vel_range.x, y_vel_range.y), 0), 1, scale, 1, lifetime);
		}
	}
}
