/*
 * Makes an object hover around its starting local position, with x following a sine and y a cosine
 * of two independently advancing phases. Start varies each instance by random phase, speed and
 * extra amplitude, and may flip either axis's direction, so neighbouring fireflies drift out of
 * step.
 */
using UnityEngine;
using DG.Tweening;

public class Firefly : MonoBehaviour
{
	public float ampX;
	public float ampY;
	public float progressX;
	public float progressY;
	public float velX;
	public float velY;
	public float randX;
	public float randY;
	public float randVelX;
	public float randVelY;
	public float randAmpX;
	public float randAmpY;

	public float multX = 1f;
	public float multY = 1f;

	Vector3 initialLocalPos;

	// Use this for initialization
	void Start()
	{
		initialLocalPos = transform.localPosition;

		progressX += Random.Range(-1f, 1f) * randX;
		progressY += Random.Range(-1f, 1f) * randY;

		// Amplitude can only grow, by up to randAmp.
		ampX += Random.Range(0f, 1f) * randAmpX;
		ampY += Random.Range(0f, 1f) * randAmpY;

		velX += Random.Range(-1f, 1f) * randVelX;
		velY += Random.Range(-1f, 1f) * randVelY;

		if (Random.Range(0f, 1f) < 0.5f)
		{
			multX = -multX;
		}

		if (Random.Range(0f, 1f) < 0.5f)
		{
			multY = -multY;
		}
	}

	// Update is called once per frame
	void Update()
	{
		progressX += velX * Time.deltaTime;
		progressY += velY * Time.deltaTime;

		transform.localPosition = initialLocalPos + new Vector3(ampX * Mathf.Sin(progressX * multX), ampY * Mathf.Cos(progressY * multY), 0);
	}
}
