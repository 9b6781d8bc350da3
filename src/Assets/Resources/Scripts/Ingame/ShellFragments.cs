/*
 * Breaks a falling shell on contact with scenery or a cloud platform: the hidden shell frees its
 * fragments to physics, they shrink away after one second, and the object is destroyed half a
 * second later. Touching the player instead destroys the shell and starts the player's death.
 */
using UnityEngine;
using DG.Tweening;

public class ShellFragments : MonoBehaviour {
	public GameObject[] fragments;

	public void Explode () {
		for (int i = 0; i < fragments.Length; i++) {
			fragments[i].GetComponent<Rigidbody2D>().isKinematic = false;
			fragments[i].GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-100, 100), Random.Range(200, 100));
			fragments[i].GetComponent<BoxCollider2D>().enabled = true;
			fragments[i].GetComponent<SpriteRenderer>().enabled = true;
		}
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.layer == LayerMask.NameToLayer("CloudPlatform") || coll.gameObject.layer == LayerMask.NameToLayer("scenery")) {
			Explode();
			Invoke("DelayedLayerSwap", 1f);
			// The intact shell is hidden and its collider and physics turned off so only the
			// fragments stay visible and moving.
			GetComponent<SpriteRenderer>().enabled = false;
			GetComponent<Collider2D>().enabled = false;
			GetComponent<Rigidbody2D>().isKinematic = true;
			SoundManager.instance.playSoundInRange("egg_break", transform.position, 0.8f);

		}
		if (coll.gameObject.tag == "Player") {
			Player player = Player.instance;
			if (player) {
				Destroy(this.gameObject);
				player.StartDeath();
			}
		}
	}

	void DelayedDestroy () {
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Shrinks the fragments over 0.2 seconds and destroys the object 1.5 seconds after impact.
	/// </summary>
	void DelayedLayerSwap () {
		for (int i = 0; i < fragments.Length; i++) {
			fragments[i].transform.DOScale(0.001f, 0.2f);
		}
		Invoke("DelayedDestroy", 0.5f);

	}
}
