/*
 * Inspector toggles checked every frame, and each one clears itself after firing. setCurrentCups
 * writes a fixed set of progress values through PlayerPrefsUtil without saving.
 */
using UnityEngine;

public class KillPlayerPrefs : MonoBehaviour {

	public bool killPlayerPrefs;

	public bool setAdsRemoved;
	public bool setCurrentCups;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (killPlayerPrefs) {
			killPlayerPrefs = false;
		}
		if (setAdsRemoved) {
			setAdsRemoved = false;
		}
		
		if (setCurrentCups) {
			PlayerPrefsUtil.SetInt("currentCups", 677);
			setCurrentCups = false;
			
			PlayerPrefsUtil.SetInt("latestChar", 21);
			PlayerPrefsUtil.SetInt("latestSelfie", 64);
			PlayerPrefsUtil.SetInt("currentLevel", 86);
		}
	}
}
