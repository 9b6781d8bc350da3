/*
 * Makes a flying enemy chase the player when it has line of sight within followDist and the player
 * is within followDist of its height, and otherwise returns it to level patrol. The first Update
 * only records the player reference. Each later Update clears following, raycasts toward the
 * player and, while locked on, steers EnemyFlying's CurrentDirection at the player with bouncing
 * turned off. ResetToLoweredPatrol sets lowering, which keeps Update from snapping back to patrol
 * while the enemy descends.
 */
using UnityEngine;
using System.Collections;

public class FlyingFollow : MonoBehaviour {

	public float followDist = 100;
	public float disengageDist = 200;
	float cruisingHeight;
	private Player p;
	private EnemyFlying ef;
	private bool initialised;
	private bool following;
	[HideInInspector]
	public bool lowering;
	private bool patrolling = true;

	public bool Following {
		get {return following;}
		set {following = value;}
	}

	// Use this for initialization
	void Start () {
		ef = GetComponent<EnemyFlying> ();
	}

	// Update is called once per frame
	void Update () 
	{
		if (!initialised) {
			initialised = true;
			cruisingHeight = transform.localPosition.y;
			p = Player.instance;
		} else {
			if(p != null)
			{
				following = false; // if we're in update, we should always be resetting to patrol.
				cruisingHeight = transform.localPosition.y;
				bool raycastClear = false;
				// Sight counts as clear only when the first collider hit is on the "death" layer;
				// scenery or a cloud platform in between blocks it.
				RaycastHit2D hit = Physics2D.Raycast (this.transform.position, p.transform.position - this.transform.position, followDist, LayerMask.GetMask(new string[]{"CloudPlatform", "scenery", "death"} ));
				if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer ("death")) {
					raycastClear = true;
				}
				// If the player is at that height, and the raycast hits the player, we'll lock on
				if (System.Math.Abs (cruisingHeight - p.transform.position.y) < followDist && !following && raycastClear) {
					Debug.DrawLine (this.transform.position, p.transform.position, Color.green, 0.3f);
					following = true;
					ef.shouldBounce = false;
					patrolling = false;
					lowering = false;
				}
				if (following) {
					// A squared magnitude is compared, so no square root is needed each frame
					LayerMask groundMask = LayerMask.GetMask (new string[]{ "CloudPlatform", "scenery" });
					// The chase also ends when the ray's first hit is scenery or a cloud platform,
					// even if the player is within range.
					if ((p.transform.position - this.transform.position).sqrMagnitude > disengageDist * disengageDist  || Utils.IsLayerInMask(groundMask, hit.collider.gameObject.layer)) {
						following = false;
						ef.shouldBounce = true;
					} else {
						ef.CurrentDirection = (p.transform.position - this.transform.position).normalized;
						ef.shouldBounce = false;
					}
				} else if (!lowering && !patrolling) {
					// Runs only after a chase has ended (patrolling false) and no descent is under
					// way, so the reset happens once rather than every frame.
					ResetToPatrol ();
				}
			}
		}
	}

	public void ResetToPatrol()
	{
		
		patrolling = true;
		following = false;
		ef.shouldBounce = true;
		// If the collider already touches scenery or a cloud platform, it bounces off with a
		// normal opposite its x heading before levelling out.
		if (GetComponent<BoxCollider2D> ().IsTouchingLayers (LayerMask.GetMask (new string[]{ "scenery","CloudPlatform" }))) {
			ef.Bounce (ef.CurrentDirection, new Vector2 (ef.CurrentDirection.x * -1, 0).normalized);
		}
		// Keeps only the sign of x, so a heading of (-0.6, 0.8) becomes (-1, 0).
		ef.CurrentDirection = new Vector2 (Mathf.Sign(ef.CurrentDirection.x),0);
	}

	public IEnumerator ResetToLoweredPatrol(float lower_time)
	{
		lowering = true;
		if (lower_time > 0) {
			yield return new WaitForSeconds (0.1f);
			lower_time -= 0.1f;
			// The downward part shrinks as time runs out; lower_time 0.5 gives y -0.4 after the
			// first 0.1 s step, then -0.3, and so on.
			ef.CurrentDirection = new Vector2 (Mathf.Sign (ef.CurrentDirection.x), -lower_time);
			// Each step starts a new coroutine instead of looping. Lowering is set here and
			// cleared in Update only when the enemy locks on.
			StartCoroutine (ResetToLoweredPatrol (lower_time));
		} else {
			ef.CurrentDirection = new Vector2 (Mathf.Sign (ef.CurrentDirection.x), 0);
			following = false;
		}
	}
}
