using UnityEngine;

/// <summary>
/// Both methods are empty, so this component has no runtime effect.
/// </summary>
public class TweenPosition : MonoBehaviour {

    // Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
