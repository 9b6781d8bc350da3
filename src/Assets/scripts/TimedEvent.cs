/*
 * Invokes a UnityEvent after a DOTween delay started in Start when playOnEnable is set, or at once
 * through CallTarget.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class TimedEvent : MonoBehaviour
{
    public float duration;
    public UnityEvent targetEvent;
    public bool playOnEnable;

    void Start()
    {
        if(playOnEnable)
        {
            // Scheduled once in Start, not on every enable.
            DOVirtual.DelayedCall(duration, () => { targetEvent.Invoke(); });
        }
    }

    //for animation events
    public void CallTarget()
    {
        targetEvent.Invoke();
    }
}
