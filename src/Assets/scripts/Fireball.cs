/*
 * Spawns an explosion effect and destroys the fireball when its trigger touches the scenery,
 * player, CloudPlatform or deadly layers; other layers pass through.
 */
using UnityEngine;

public class Fireball : MonoBehaviour
{
	public GameObject ExplodeEffect;
	
	void OnTriggerEnter2D (Collider2D coll)
	{
		int layer = coll.gameObject.layer;
		if (layer == LayerMask.NameToLayer ("scenery") ||
		    layer == LayerMask.NameToLayer ("player") ||
		    layer == LayerMask.NameToLayer ("CloudPlatform") ||
		    layer == LayerMask.NameToLayer ("deadly")) {
			
			Instantiate (ExplodeEffect, transform.position, Quaternion.identity);
			Destroy (gameObject);
		}

	}
}
