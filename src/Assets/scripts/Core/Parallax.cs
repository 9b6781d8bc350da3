using UnityEngine;

public class Parallax : MonoBehaviour {
	public float parallaxFactor;
	float originalY;
	// Use this for initialization
	void Start () {
		originalY = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 newPosition = transform.position;
		// Equals camY*(1-f) + originalY*f. With f = 0 it follows the camera; with f = 1 it stays
		// at originalY.
		newPosition.y = Camera.main.transform.position.y * -parallaxFactor + (Camera.main.transform.position.y + originalY * parallaxFactor);
		transform.position = newPosition;
	}
}
