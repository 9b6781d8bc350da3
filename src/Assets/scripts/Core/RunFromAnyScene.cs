using UnityEngine;

public class RunFromAnyScene : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// The static flag survives scene loads, so only the first scene opened in a session
		// redirects to "Intro".
		if (!Globals.secondRun) {
			Globals.secondRun = true;
			Application.LoadLevel("Intro");
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
