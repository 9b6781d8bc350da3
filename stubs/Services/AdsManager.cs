// Stand-in for the game's ad manager (banner ads and the "ads removed" state).
// No ad ever loads; ads count as removed only when PlayerPrefs "AdsRemoved" is "true", which
// nothing but a successful purchase writes (and only a test can make a purchase succeed).
using UnityEngine;

public class AdsManager : MonoBehaviour {

	public static AdsManager instance;

	void Awake () {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public bool AreAdsRemoved () {
		return PlayerPrefs.GetString("AdsRemoved") == "true";
	}

	public void LoadAd () {
		Debug.Log("AdsManager: LoadAd: no ad network, no ad");
	}
}
