/*
 * Keeps one persistent instance across scene loads and extra copies destroy themselves. It loads a
 * stored identifier from PlayerPrefs. If none is stored, it uses the device identifier, swapping
 * it for a random Guid when it matches one fixed value, and saves the result.
 */
using UnityEngine;
using System;


public class GUIDHelper : MonoBehaviour {
	
	public static GUIDHelper instance; 
	public static string guid;
	
	void Awake() {
		if (!instance) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			Debug.Log("#### DeviceUniqueIdentifier = " + SystemInfo.deviceUniqueIdentifier);
			guid = PlayerPrefs.GetString("guid");
			if (guid == string.Empty) {
				guid = SystemInfo.deviceUniqueIdentifier;
				if (guid == "cd9e459ea708a948d5c2f5a6ca8838cf") {
					guid = Guid.NewGuid().ToString(); 
				}
				PlayerPrefs.SetString("guid",guid);
				PlayerPrefs.Save();
			}
			Debug.Log("GUID:"+GUIDHelper.guid);
		} else {
			Destroy(gameObject);
		}
	
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
