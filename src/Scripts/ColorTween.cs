/*
 * On Start, tweens the sprite's color to targetColor over duration seconds after a one-second
 * delay.
 */
using UnityEngine;
using DG.Tweening;

public class ColorTween : MonoBehaviour
{
    public float duration;
    public Color targetColor;

    private SpriteRenderer sr;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.DOColor(targetColor, duration).SetDelay(1);
    }
}
