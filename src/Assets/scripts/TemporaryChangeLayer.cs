/*
 * Moves the object to a named layer on start or on SwapLayer, then restores its previous layer
 * once duration seconds have passed.
 */
using UnityEngine;

public class TemporaryChangeLayer : MonoBehaviour
{
    public float duration = 1f;
    public string temporaryLayerName;
    private float startTime;
    private int originalLayer;
    private bool active = false;

    void Start()
    {
        SwapLayer();
    }

    void Update()
    {
        if(active && Time.time - startTime > duration)
        {
            active = false;
            gameObject.layer = originalLayer;
        }
    }

    public void SwapLayer()
    {
        // Calling again while active only restarts the timer; the original layer is kept rather
        // than being overwritten with the temporary one.
        if (!active) originalLayer = gameObject.layer;
        active = true;
        gameObject.layer = LayerMask.NameToLayer(temporaryLayerName);
        startTime = Time.time;

    }
}
