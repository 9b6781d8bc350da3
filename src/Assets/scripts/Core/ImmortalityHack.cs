/*
 * Schedules its lateFix method to run a tenth of a second after Start by using Invoke.
 */
using UnityEngine;

public class ImmortalityHack : MonoBehaviour {
	public bool moveGameObjectOutOfView =true;
	public bool disableSpriteRenderer = false;

	// Use this for initialization
	void Start () {
		Invoke ("lateFix", 0.1f);
	}
	
	public void lateFix () {
	

	}
}
