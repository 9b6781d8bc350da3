/*
 * Invokes the configured event when this trigger touches a collider on the scenery or
 * CloudPlatform layer.
 */
using UnityEngine;
using UnityEngine.Events;

public class GroundedStomper : MonoBehaviour {
	public UnityEvent m_Event;

	void OnTriggerEnter2D (Collider2D coll) {
		LayerMask mask = LayerMask.GetMask("scenery", "CloudPlatform");
		LayerMask scenery = LayerMask.GetMask("scenery");
		LayerMask cloud = LayerMask.GetMask("CloudPlatform");
		// Only the layer of the entered object matters; its tag and component types are not
		// checked.
		if (Utils.IsLayerInMask(scenery, coll.gameObject.layer) || Utils.IsLayerInMask(cloud, coll.gameObject.layer)) {
			m_Event.Invoke();
		}
	}
}
