/*
 * Hides this sprite once AdsManager reports that ads are removed. Until then it re-checks itself
 * every 3 seconds through Invoke.
 */
using UnityEngine;

public class DisableIfUnlocked : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        checkIfAdsAreRemoved();		
	}

    public void checkIfAdsAreRemoved()
    {
        if (AdsManager.instance.AreAdsRemoved())
        {
            this.GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            Invoke("checkIfAdsAreRemoved", 3.0f);
        }
    }
}
