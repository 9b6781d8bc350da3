using UnityEngine;

// A white overlay over this camera's view that flashes and fades out in real time,
// so it also runs while Time.timeScale is 0.
public class LocalScreenFlash : MonoBehaviour {
	public SpriteRenderer overlay;
	public float duration = 0.3f;

	float alpha;

	protected virtual void Awake () {
		overlay.enabled = false;
	}

	public void flashScreen () {
		alpha = 1;
		overlay.color = Color.white;
		overlay.enabled = true;
	}

	void Update () {
		// This stays idle once faded; flashScreen restarts the fade from full.
		if (alpha <= 0) return;
		// Alpha falls by 1/duration per real second, so a 0.3 s duration fades fully in 0.3 s.
		alpha -= Time.unscaledDeltaTime / duration;
		overlay.color = new Color(1, 1, 1, Mathf.Clamp(alpha, 0, 1));
		if (alpha <= 0) overlay.enabled = false;
	}
}
