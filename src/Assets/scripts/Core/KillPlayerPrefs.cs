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
			PlayerPrefs.SetInt("currentCups", 677);
			setCurrentCups = false;
			
			PlayerPrefs.SetInt("latestChar", 21);
			PlayerPrefs.SetInt("latestSelfie", 64);
			PlayerPrefs.SetInt("currentLevel", 86);
		}
	}
}
