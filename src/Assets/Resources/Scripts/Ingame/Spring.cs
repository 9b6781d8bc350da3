/*
 * Launches the player on trigger contact with a velocity picked by the spring's direction, then
 * ignores further contacts for cooldown seconds. Each launch also restores the player's jumps,
 * plays a sound and starts the spring animation.
 */
using UnityEngine;
using System.Collections;

public class Spring : MonoBehaviour {
	private float horizontalMomentum = 120f;
	private Vector2 springPowerUP = new Vector2(0f, 495);
	private Vector2 springPowerLEFT = new Vector2(-160, 300);
	private Vector2 springPowerRIGHT = new Vector2(160, 300);
	private Vector2 springPowerDOWN = new Vector2(0, -100);
	public Vector2 direction;
	public float cooldown = 0.5f;
	public AnimatedElement animator;

	bool springable = true;

	/// <summary>
	/// Deactivating an object stops its coroutines, so the cooldown reset could be lost; this
	/// rearms the spring.
	/// </summary>
	void OnEnable () {
		springable = true;
	}

	void OnTriggerEnter2D (Collider2D collider) {
		if (collider.gameObject.tag.Contains("Player") && springable) {
			springable = false;
			StartCoroutine(StartCooldown());
			SoundManager.instance.playSound("spring", 0.8f);
			GameObject player = collider.transform.root.gameObject;
			player.GetComponent<Player>().ReplenishJumpCount();
			// A dot product above 0.9 picks a direction within about 25 degrees of the axis;
			// anything else falls to the downward push.
			if (Vector2.Dot(direction, Vector2.up) > 0.9f) {
				// The x scale gives the facing sign, so a player at scale -1 leaves with velocity
				// (-120, 495).
				float moment = player.transform.localScale.x*horizontalMomentum;
				player.GetComponent<Rigidbody2D>().velocity = new Vector2(0f+moment, springPowerUP.y);
			} else if (Vector2.Dot(direction, Vector2.right) > 0.9f) {
				player.GetComponent<Rigidbody2D>().velocity = springPowerRIGHT;
			} else if (Vector2.Dot(direction, Vector2.left) > 0.9f) {
				player.GetComponent<Rigidbody2D>().velocity = springPowerLEFT;
			} else {
				player.GetComponent<Rigidbody2D>().velocity = springPowerDOWN;
			}
			animator.start();
		}
	}

	IEnumerator StartCooldown () {
		yield return new WaitForSeconds(cooldown);
		springable = true;
	}

	public void SetDirection(float angle) {
		direction = Utils.RotateVec2(direction, angle);
		// Rounding clears floating-point residue from the rotation so axis directions pass the dot
		// tests exactly.
		direction.x = Mathf.Round(direction.x);
		direction.y = Mathf.Round(direction.y);
	}
}
