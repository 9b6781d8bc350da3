/*
 * Pulses a sprite's alpha along a sine wave.
 */
using UnityEngine;

public class PulseAlpha : MonoBehaviour {
	public float amplitude;
	public float frequency;
	public float offset;
	public SpriteRenderer spriteRenderer;

	// Update is called once per frame
	void Update () {
		Color c = spriteRenderer.color;
		// Amplitude 1 and offset 0 span alpha 0 to 1; amplitude 0.5 and offset 0.5 span 0.5 to 1.
		c.a = ((Mathf.Sin(Time.time * frequency) * amplitude)+offset+1)/2;
		spriteRenderer.color = c;
	}
}
