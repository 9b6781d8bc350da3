// Stand-in for the native screenshot-sharing plugin. It draws nothing and shares nothing:
// it records (and logs) the overlay state, the last rendered frame and each message shared.
using UnityEngine;
using System.Collections.Generic;

public class ShareScreen : MonoBehaviour {
	public static ShareScreen instance;

	public bool overlayEnabled;
	public bool lastFrameRendered;
	public List<string> sharedMessages = new List<string>();

	void Awake () {
		instance = this;
	}

	public void EnableOverlay (bool enable) {
		overlayEnabled = enable;
		Debug.Log("ShareScreen: overlay " + (enable ? "on" : "off"));
	}

	public void RenderLast () {
		lastFrameRendered = true;
		Debug.Log("ShareScreen: RenderLast");
	}

	public void RestorePreviewCam () {
		lastFrameRendered = false;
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
