/*
 * Moves an object around its starting local position on an ellipse with the given amplitudes, one
 * loop every 2π seconds of real time.
 */
using UnityEngine;

public class BackgroundHeli : MonoBehaviour
{

    Vector3 originalPos;

    public float amplitudeX = 1;
    public float amplitudeY = 1;

    void Start()
    {
        originalPos = transform.localPosition;
    }

    void Update()
    {
        transform.localPosition = originalPos + new Vector3(amplitudeX * Mathf.Sin(Time.realtimeSinceStartup), amplitudeY * Mathf.Cos(Time.realtimeSinceStartup), 0);
    }
}
