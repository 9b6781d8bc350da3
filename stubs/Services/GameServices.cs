// Stand-in for the game's native services bridge (ads, in-app purchase, sign-in, achievements,
// analytics, cloud save). Here no ad is ever available, a purchase answers unpaid, the player is
// never signed in, analytics go to the log, and cloud save keeps its two slots in a file, as the service keeps them
// between runs and devices: its path is the setting CLOUD_SAVE_FILE (default cloudsave.txt beside the PlayerPrefs file).
using System.IO;
using UnityEngine;

public static class GameServices {

	// cloud save: what saveData was handed, per slot (PlayerPrefsUtil.usingSlot 1 or 2), read from the file when first needed
	public static string path = System.Environment.GetEnvironmentVariable("CLOUD_SAVE_FILE")
		?? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.path)), "cloudsave.txt");
	static string[] slots;
	static string loadedFrom;

	static string[] Slots {
		get {
			if (loadedFrom != path) {
				loadedFrom = path;
				string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
				slots = new[] { lines.Length > 0 ? lines[0] : string.Empty, lines.Length > 1 ? lines[1] : string.Empty };
			}
			return slots;
		}
	}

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
		Slots[PlayerPrefsUtil.instance != null && PlayerPrefsUtil.instance.usingSlot == 1 ? 0 : 1] = data;
		File.WriteAllLines(path, slots);
		Debug.Log("GameServices: saveData " + data);
	}

	// hands both slots back through the game's own loaded-data callbacks
	public static void loadData () {
		Debug.Log("GameServices: loadData");
		if (PlayerPrefsUtil.instance == null) return;
		PlayerPrefsUtil.instance.ProcessLoaded1(Slots[0]);
		PlayerPrefsUtil.instance.ProcessLoaded2(Slots[1]);
	}
}
