/*
 * Fades a sprite in from alpha 0 to its original alpha, and on request fades it out and destroys
 * it.
 */
using UnityEngine;

public class CalendarBackground : MonoBehaviour {

	private Color original;
	private Color target;

	private SpriteRenderer sr;

	private bool disappearing;

	// Use this for initialization
	void Start () {
		sr = GetComponent<SpriteRenderer>();
		target = original = sr.color;
		sr.color = new Color(original.r, original.g, original.b,0);

	}

	// Update is called once per frame
	void Update () {
		Color c = sr.color;
		if(!disappearing) {
			// Each frame closes 10% of the remaining gap, so going from 0 to 1 the alpha is 0.1
			// and then 0.19.
			c.a = c.a + 0.1f * (target.a - c.a);
			sr.color = c;
		} else {
			c.a = c.a + 0.1f * (target.a - c.a);
			sr.color = c;
			// This destroys the object once the fade-out drops below 0.01.
			if(c.a < 0.01f) {
				Destroy(this.gameObject);
			}
		}


	}

	public void makeDisappear() {

		disappearing = true;
		target = new Color(original.r, original.g, original.b,0);


	}
}
