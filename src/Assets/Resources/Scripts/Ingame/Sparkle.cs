/*
 * Replays a sparkle animation at a random spot within width and height of its start, about every
 * delay seconds.
 */
using UnityEngine;

public class Sparkle : MonoBehaviour {
	public Vector3 originalPos;
	float lastTime;
	public float timeOffset;
	public float delay = 3;
	public float width = 1;
	public float height = 1;
	// Use this for initialization
	void Start () {
		originalPos = transform.localPosition;
		// With delay 3 and timeOffset 0, the first sparkle comes 4 to 7 seconds after Start; later
		// ones come 2.5 to 3.5 seconds apart.
		lastTime = Time.time + Random.Range(delay-2, delay+1) + timeOffset;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - lastTime > delay) {
			GetComponent<AnimatedElement>().reset();
			lastTime = Time.time + Random.Range(-0.5f, 0.5f);
			transform.localPosition = originalPos + new Vector3(Random.Range(-width, width), Random.Range(-height, height));
		}
	}
}
