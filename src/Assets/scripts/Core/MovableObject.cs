/*
 * Uses DOTween to move the object in a straight line from a vertically jittered start to that
 * start plus targetPosition. On completion it snaps to a freshly jittered start and repeats
 * without end. Each jitter is taken from originalPosition, so the offsets never add up.
 */
using UnityEngine;

using DG.Tweening;

public class MovableObject : MonoBehaviour {

	public Vector3 targetPosition;
	public float duration = 1;
	
	Vector3 originalPosition;
	Vector3 temporaryOriginalPosition;
	
	public float verticalRandomness = 10;
	
	// Use this for initialization
	void Start () {
		originalPosition = transform.localPosition;
		temporaryOriginalPosition = originalPosition;
		temporaryOriginalPosition.y += Random.Range(-verticalRandomness, verticalRandomness);
		run ();
	}
	
	void run() {
		transform.DOLocalMove(temporaryOriginalPosition + targetPosition, duration).SetEase(Ease.Linear).OnComplete(restart);
	}
	
	void restart() {
		temporaryOriginalPosition = originalPosition;
		temporaryOriginalPosition.y += Random.Range(-verticalRandomness, verticalRandomness);
		transform.localPosition = temporaryOriginalPosition;
		run ();
	}
	
}
