using UnityEngine;

public class Neon : MonoBehaviour {
	public AnimatedElement target;
	protected float nextReset;

	// Use this for initialization
	void Start () {
		nextReset = Time.time+3;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time > nextReset) {
			// Restarts the target at random 1 to 4 s gaps, the first after 3 s.
			nextReset = Time.time+Random.Range(1f, 4f);
			target.reset();
		}
	}
}
