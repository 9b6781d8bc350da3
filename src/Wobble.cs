/*
 * Rocks the object endlessly about its local z axis between -wobbleAmount and +wobbleAmount
 * degrees, each swing taking wobbleSpeed seconds with DOTween easing.
 */
using UnityEngine;
using DG.Tweening;

public class Wobble : MonoBehaviour
{
    public float wobbleAmount;
    public float wobbleSpeed;
    public Ease easeType;

    void Start()
    {
        transform.localRotation = Quaternion.Euler(0, 0, -wobbleAmount);
        transform.DOLocalRotate(new Vector3(0, 0, wobbleAmount), wobbleSpeed).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
    }
}
