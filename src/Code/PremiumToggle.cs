/*
 * Shows toggleButton only when ads have been removed, checking again each time this object is
 * enabled.
 */
using UnityEngine;

public class PremiumToggle : MonoBehaviour {

    public GameObject toggleButton;

    void OnEnable () {
        if (AdsManager.instance.AreAdsRemoved())
        {
            toggleButton.SetActive(true);
        }
        else
        {
            toggleButton.SetActive(false);
        }
    }
}
