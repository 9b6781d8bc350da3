using UnityEngine;

// The level's screen flash (hits, chests, trophies, selfies).
public class ScreenFlash : LocalScreenFlash {
	public static ScreenFlash instance;

	protected override void Awake () {
		instance = this;
		base.Awake();
	}
}
