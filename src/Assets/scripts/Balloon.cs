/*
 * Moves an object upward 0.5 units per physics step inside its parent Background, wrapping it back
 * to its start after it rises one height (the parent's totalHeightOverride plus gap).
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
    Vector3 originalPos;
    float offsetY;
    float backgroundHeight;
    // Use this for initialization
    void Start()
    {
        originalPos = new Vector3(transform.localPosition.x, transform.localPosition.y);
        backgroundHeight = GetComponentInParent<Background>().totalHeightOverride + GetComponentInParent<Background>().gap;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        offsetY += 0.5f;
        offsetY = offsetY % (backgroundHeight);
        transform.localPosition = originalPos + new Vector3(0, offsetY, 0);
    }
}
