using UnityEngine;

// What the Android back key would close: the pause (selfie) overlay or the calendar.
public class AndroidBackButton : MonoBehaviour {
	public static AndroidBackButton instance;

	public bool showingPauseOverlay;
	public bool showingCalendar;

	void Awake () {
		instance = this;
	}
}
