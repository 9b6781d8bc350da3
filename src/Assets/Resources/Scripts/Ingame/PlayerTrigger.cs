/*
 * Each physics step box-casts a square of side m_CastWidth from the offset position along
 * m_CastDirection and invokes the event when the first hit lies on the layer named m_TargetLayer.
 * The event fires on every step the hit persists, and the gizmos show the cast's start box and end
 * point.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerTrigger : MonoBehaviour {
	public UnityEvent m_Event;
	public LayerMask m_CastMask;
	public string m_TargetLayer;
	public Vector2 m_CastDirection;
	public float m_CastDistance;
	public float m_CastWidth;
	public Vector2 m_CastOffset;

	void OnDrawGizmos () {
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube(transform.position + m_CastOffset.Vector2to3(), new Vector3(m_CastWidth, m_CastWidth));
		

		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere((transform.position.Vector3to2()+m_CastOffset+m_CastDirection*m_CastDistance).Vector2to3(), 2);
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		//boxcast
		Vector2 size = new Vector2(m_CastWidth, m_CastWidth);
		RaycastHit2D hit = Physics2D.BoxCast(transform.position.Vector3to2()+m_CastOffset, size, 0, m_CastDirection, m_CastDistance, m_CastMask);
		// Only the nearest collider in m_CastMask is tested, so a closer hit on another layer
		// hides a target behind it.
		if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer(m_TargetLayer)) {
			m_Event.Invoke();
		}
	}
}
