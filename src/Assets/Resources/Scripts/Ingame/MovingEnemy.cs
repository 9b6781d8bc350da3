using UnityEngine;

public class MovingEnemy : MonoBehaviour {
	public RalnozoPath path;
	protected Vector3 oldPosition;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		// A zero path speed leaves the enemy where it is.
		if (path != null && path.speed != 0) {
			Vector3 position = new Vector3(path.getPosition().x, path.getPosition().y, 0);
			transform.localPosition = position;
			// Faces +1 when x grew since last frame, -1 otherwise, standing still included.
			transform.localScale = new Vector3((oldPosition.x-position.x < 0 ? 1 : -1), 1, 1);
            oldPosition = position;
		}
    }
}
