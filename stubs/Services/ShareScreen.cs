// Stand-in for the native screenshot-sharing plugin. It draws nothing and shares nothing:
// it records (and logs) the overlay state and each message shared, and logs RenderLast and RestorePreviewCam.
using UnityEngine;
using System.Collections.Generic;

public class ShareScreen : MonoBehaviour {
	public static ShareScreen instance;

	public bool overlayEnabled;
	public List<string> sharedMessages = new List<string>();

	void Awake () {
		instance = this;
	}

	public void EnableOverlay (bool enable) {
		overlayEnabled = enable;
		Debug.Log("ShareScreen: overlay " + (enable ? "on" : "off"));
	}

	public void RenderLast () {
		Debug.Log("ShareScreen: RenderLast");
	}

	public void RestorePreviewCam () {
		Debug.Log("ShareScreen: RestorePreviewCam");
	}

	public void ShareScreenshot () {
		ShareScreenshot(string.Empty);
	}

	public void ShareScreenshot (string message) {
		sharedMessages.Add(message);
		Debug.Log("ShareScreen: share screenshot \"" + message + "\" (overlay " + (overlayEnabled ? "on" : "off") + ")");
	}
}
