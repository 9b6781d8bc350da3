/*
 * Moves an object back and forth by adding a sine-shaped velocity to its local position each
 * frame.
 */
using UnityEngine;

public class SineMovement : MonoBehaviour {
	public float amplitude;
	public float offset;
	public Vector2 multiplier;
	public float frequency = 1;
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.localPosition;
		// The step is a velocity, so position follows a cosine: amplitude 10, frequency 2 and
		// multiplier (0,1) swing y by 5 either side of a centre.
		pos += new Vector3(Mathf.Sin(Time.time * frequency) * amplitude * multiplier.x * Time.deltaTime, Mathf.Sin(Time.time * frequency) * amplitude * multiplier.y * Time.deltaTime);

		transform.localPosition = pos;
	}
}
