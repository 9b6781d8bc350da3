/*
 * Shows and logs Globals.checksum when debugging is on, otherwise deactivates itself.
 */
using UnityEngine;
using DG.Tweening;

public class DebugDisplayText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (Globals.debugON) {
						setText ();
				} else {
						gameObject.SetActive (false);
				}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setText(){

		TextComponentImage text = GetComponent<TextComponentImage> ();

		text.SetText (Globals.checksum.ToString());
		Debug.Log ("Globals.checksum:"+Globals.checksum.ToString ());

		// Both delays count from the same moment, so the text grows in at 6 seconds and shrinks
		// away at 10.
		transform.DOScale (1, 0.5f).SetDelay (6f);
		transform.DOScale (0, 0.5f).SetDelay (10f);

	}
}
