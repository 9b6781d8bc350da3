/*
 * Clears the sprite every time the object is enabled, if it has a SpriteRenderer.
 */
using UnityEngine;

public class KillSpriteOnEnable : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable () {
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr) {
			sr.sprite = null;	
		}
	}
}
