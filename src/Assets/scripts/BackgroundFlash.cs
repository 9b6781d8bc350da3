using UnityEngine;

// The flash of the background behind the level (fireworks).
public class BackgroundFlash : LocalScreenFlash {
	public static BackgroundFlash instance;

	protected override void Awake () {
		instance = this;
		base.Awake();
	}

	public void flashBackground () {
		flashScreen();
	}
}
