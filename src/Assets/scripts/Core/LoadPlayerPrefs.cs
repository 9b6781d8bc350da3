using UnityEngine;

public class LoadPlayerPrefs : MonoBehaviour {

	/// <summary>
	/// PlayerPrefsUtil.Awake also calls LoadSave, so a load can run twice.
	/// </summary>
	void Awake () {
		PlayerPrefsUtil.LoadSave();
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
