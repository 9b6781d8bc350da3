using UnityEngine;

// A white overlay over this camera's view that flashes and fades out in real time,
// so it also runs while Time.timeScale is 0.
public class LocalScreenFlash : MonoBehaviour {
	public SpriteRenderer overlay;
	public float duration = 0.3f;

	float alpha;

	protected virtual void Awake () {
		if (overlay == null) {
			GameObject go = new GameObject("flash");
			go.transform.SetParent(transform);
			go.transform.localPosition = new Vector3(0, 0, 1);
			if (Camera.main != null) {
				float h = Camera.main.orthographicSize * 2;
				go.transform.localScale = new Vector3(h * Screen.width / Screen.height, h, 1);
			}
			overlay = go.AddComponent<SpriteRenderer>();
			overlay.sprite = new Sprite();
			overlay.sortingOrder = 1000;
		}
		overlay.enabled = false;
	}

	public void flashScreen () {
		alpha = 1;
		overlay.color = Color.white;
		overlay.enabled = true;
	}

	void Update () {
		if (alpha <= 0) return;
		alpha -= Time.unscaledDeltaTime / duration;
		overlay.color = new Color(1, 1, 1, Mathf.Clamp(alpha, 0, 1));
		if (alpha <= 0) overlay.enabled = false;
	}
}
