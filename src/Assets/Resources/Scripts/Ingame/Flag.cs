/*
 * Drives a flag sprite through two frame animations: a one-shot opening that starts once showFlag
 * is called and its delays pass, then a looping wave. Opening waits while the camera is on the
 * other screen, and, when ads are removed, while the flag is more than 5 units above the player.
 */
using UnityEngine;

public class Flag : MonoBehaviour {
	public Sprite[] flagOpenSprites;
	public int flagOpenFPS;

	public Sprite[] flagWaveSprites;
	public int flagWaveFPS;

	protected SpriteRenderer sr;
	protected FrameAnimation flagOpen = new FrameAnimation();
	protected FrameAnimation flagWave = new FrameAnimation();

	bool opening;
	bool waving;
	float openedTime;

	void Start () {
		sr = GetComponent<SpriteRenderer>();
		flagOpen.Init(flagOpenSprites, flagOpenFPS);
		flagWave.Init(flagWaveSprites, flagWaveFPS, true);
	}

	void FixedUpdate () {
		if (opening) {
			if (Camera.main.GetComponent<GameCamera>().isOnOtherScreen()) {
				// Each held frame pushes openedTime forward, so the one-second wait below counts
				// from when the flag is first in view.
				openedTime = Time.time;
				return;
			}

			if (AdsManager.instance.AreAdsRemoved()) {
				if (transform.position.y-Player.instance.transform.position.y > 5f) {
					Debug.Log("x");
					openedTime = Time.time;
					return;
				}
			}

			// The open animation stays rewound on its first frame for one second after openedTime.
			if (Time.time-openedTime < 1f) {
				flagOpen.Reset();
				return;
			}

			flagOpen.UpdateAnimation(sr);
			if (flagOpen.IsFinished()) {
				opening = false;
				waving = true;
				flagWave.Reset();
			}
		} else if (waving) {
			flagWave.UpdateAnimation(sr);
		}
	}

	public void showFlag () {
		// Calls after the first are ignored, so the sequence never restarts.
		if (!opening && !waving) {
			opening = true;
			openedTime = Time.time;
		}
	}
}
