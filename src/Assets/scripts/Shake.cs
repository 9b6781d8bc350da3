/*
 * Singleton that shakes its own transform's position or rotation with DOTween; whichever instance
 * wakes last becomes Instance.
 */
using UnityEngine;
using DG.Tweening;

public class Shake : MonoBehaviour
{
	public static Shake Instance;

	void Awake()
	{
		Instance = this;
	}

	public void DoShakePosition(float duration, float strength, int vibrato)
	{
		// Shake requests are ignored while any tween on this transform is running, so shakes never
		// stack.
		if(!DOTween.IsTweening(transform))
		{
			transform.DOShakePosition(duration, strength, vibrato, 90, false);
		}
	}

	public void DoShakeRotation(float duration, float strength, int vibrato = 100)
	{
		if(!DOTween.IsTweening(transform))
		{
			transform.DOShakeRotation(duration, new Vector3(strength, strength, 0), vibrato);
		}
	}
}
