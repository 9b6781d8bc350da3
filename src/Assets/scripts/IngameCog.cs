/*
 * A pause cog. One press, allowed only while Globals.canPressCOG is set, freezes time, ducks and
 * then fades the sound, blocks input, and plays a tile fade-out whose callback loads the Calendar
 * scene additively.
 */
using UnityEngine;
using DG.Tweening;

public class IngameCog : MonoBehaviour {

	public TweenAnimatedElement fadeoutObject;
	public static IngameCog instance;

	void Start () {
		instance = this;
		// Tweens ignore time scale, so they still run while Time.timeScale is 0.
		DOTween.defaultTimeScaleIndependent = true;
	}

	public void OnMouseDown(){
		Debug.Log ("CAN PRESS COG:\t"+(Globals.canPressCOG? "yes":"no"));
		if (Globals.canPressCOG) {
			Globals.canPressCOG = false;
			Time.timeScale = 0;
			fadeoutObject.generateTiles (0);
			fadeoutObject.progress = 0f;
			SoundManager.instance.playSound ("menu_open", 0.8f, false, 1f);
			SoundManager.instance.tweenMusicVolume(0.2f, 1f);
			DOVirtual.DelayedCall (0.6f, () => {
				SoundManager.instance.fadeOutAllSounds();
			}, true);
			FireworksManager.instance.ready = false;
			fadeoutObject.callback = new TweenAnimatedElement.finishCallback(startCalendar);
			fadeoutObject.Play (true, false);
			Player.instance.AllowInput = false;
			AndroidBackButton.instance.showingCalendar = true;
			PlayerPrefsUtil.LoadSave();
		}
	}
	
	public void startCalendar () {
		// The removal delay ignores time scale, because time is frozen here.
		DOVirtual.DelayedCall (0.5f, fadeoutObject.removeTiles, true);
		Application.LoadLevelAdditive("Calendar");
		Time.timeScale = 0;
	}
}
