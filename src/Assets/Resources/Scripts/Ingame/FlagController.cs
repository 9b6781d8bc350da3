/*
 * Plays the crowd cheer and number animation once, on the first frame after CanPlayEffect is set
 * while the camera is not on the other screen, and forwards showFlags to every flag.
 */
using UnityEngine;

public class FlagController : MonoBehaviour {
	public Flag[] flags;
	public AnimatedElement numberAnim;

	bool canPlayEffect;
	bool playedEffect;

	public bool CanPlayEffect { set { canPlayEffect = value; } }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (!Camera.main.GetComponent<GameCamera>().isOnOtherScreen() && !playedEffect && canPlayEffect) {
			SoundManager.instance.playSound("crowd_cup_cheer", 0.8f);
			numberAnim.start();
			// playedEffect keeps the effect one-shot even if CanPlayEffect is set again.
			playedEffect = true;
			canPlayEffect = false;
		}
	}

	public void showFlags () {
		for (int i = 0; i < flags.Length; i++) {
			flags[i].showFlag();
		}
	}
}
