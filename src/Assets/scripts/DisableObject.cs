using UnityEngine;

public class DisableObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Deactivates the object on its first frame, after which Update no longer runs.
	    if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
	}
}
