/*
 * Replays its AnimatedElement at random intervals between minVal and maxVal seconds, rescheduling
 * itself after each play.
 */
using UnityEngine;

public class Brick : MonoBehaviour {

	public float minVal;
	public float maxVal;
	AnimatedElement ae;
	// Use this for initialization
	void Start () {
		ae = GetComponent<AnimatedElement>();
		Invoke("animate", Random.Range(minVal, maxVal));
	}

	void animate()
	{
		ae.start();
		Invoke("animate", Random.Range(minVal, maxVal));
	}
}
