// Stand-in for the Google Play Games sign-in helper. The player is never signed in here.
using UnityEngine;

public static class GoogleSignoutListener {
	public static bool autoSignIn;

	public static void init () {
		Debug.Log("GoogleSignoutListener: init (no Google Play Games)");
	}

	public static void signIn () {
		Debug.Log("GoogleSignoutListener: signIn: not available, not signed in");
	}
}
