// Stand-in for the game's native services bridge (ads, in-app purchase, sign-in, achievements,
// analytics, cloud save). Here no ad is ever available, a purchase answers unpaid, the player is
// never signed in, analytics go to the log, and cloud save keeps its two slots in memory.
using UnityEngine;

public static class GameServices {

	// cloud save: what saveData was handed, per slot (PlayerPrefsUtil.usingSlot 1 or 2)
	public static string cloudSlot1 = string.Empty;
	public static string cloudSlot2 = string.Empty;

	public static bool IsVideoAdAvailable () { return false; }
	public static bool IsAdLoaded () { return false; }
	public static bool IsPlayerSignedIn () { return false; }

	public static void LoadVideoAd (string zoneId) { Debug.Log("GameServices: LoadVideoAd " + zoneId + ": no ad network, no video ad"); }
	public static void LoadAd (string unitId) { Debug.Log("GameServices: LoadAd " + unitId + ": no ad network, no ad"); }
	public static void ShowVideoAd () { Debug.Log("GameServices: ShowVideoAd: no video ad available"); }
	public static void ShowAd () { Debug.Log("GameServices: ShowAd: no ad loaded"); }

	// no store: Globals.removeAdsPrice stays "...", which the game shows as "no connection"
	public static void FetchInAppProducts () { Debug.Log("GameServices: FetchInAppProducts: no store, no products"); }

	public static void RemoveAdsInApp () {
		Debug.Log("GameServices: RemoveAdsInApp");
		InAppPurchaseListener.PurchaseFailed();
	}

	public static void RestoreInApp () {
		Debug.Log("GameServices: RestoreInApp: nothing bought, nothing restored");
	}

	public static void ShowAchievements () { Debug.Log("GameServices: ShowAchievements: not signed in"); }
	public static void ForceSignOut () { Debug.Log("GameServices: ForceSignOut: not signed in"); }
	public static void ReportAchievement (string id) { Debug.Log("GameServices: ReportAchievement " + id); }

	public static void StartGoogleAnalytics (string trackingId) { Debug.Log("GameServices: StartGoogleAnalytics " + trackingId); }
	public static void TrackEvent (string category, string action, string label) {
		Debug.Log("GameServices: TrackEvent " + category + " / " + action + " / " + label);
	}
	public static void TrackEventWithValue (string category, string action, string label, int value) {
		Debug.Log("GameServices: TrackEventWithValue " + category + " / " + action + " / " + label + " = " + value);
	}

	public static void saveData (string data) {
		if (PlayerPrefsUtil.instance != null && PlayerPrefsUtil.instance.usingSlot == 1) cloudSlot1 = data;
		else cloudSlot2 = data;
		Debug.Log("GameServices: saveData " + data);
	}

	// hands both slots back through the game's own loaded-data callbacks
	public static void loadData () {
		Debug.Log("GameServices: loadData");
		if (PlayerPrefsUtil.instance == null) return;
		PlayerPrefsUtil.instance.ProcessLoaded1(cloudSlot1);
		PlayerPrefsUtil.instance.ProcessLoaded2(cloudSlot2);
	}
}
