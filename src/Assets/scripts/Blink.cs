/*
 * Makes the sprite blink forever: a DOTween sequence hides the renderer for offTime, then shows it
 * for onTime, and repeats.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(SpriteRenderer))]
public class Blink : MonoBehaviour {

	public float onTime;
	public float offTime;
	public bool playOnStart = false;

	void Start(){
		if (playOnStart) StartBlink ();
	}

	public void StartBlink(){
		SpriteRenderer sr = this.GetComponent<SpriteRenderer>();
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(() => { sr.enabled = false; });
		seq.AppendInterval(offTime);
		seq.AppendCallback(() => { sr.enabled = true; });
		seq.AppendInterval(onTime);
		// A loop count of -1 repeats the sequence without end.
		seq.SetLoops(-1);
	}
}
