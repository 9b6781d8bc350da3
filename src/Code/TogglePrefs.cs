/*
 * Sets a toggle button from an integer PlayerPrefs key each time this object is enabled. With
 * disableIfNoPref set, a missing key deactivates the object and stops there.
 */
using UnityEngine;

public class TogglePrefs : MonoBehaviour {
    public string pref_name;
    public bool disableIfNoPref;
    
    void OnEnable()
    {
        Button button = GetComponent<Button>();
        if (disableIfNoPref)
        {
            bool hasKey = PlayerPrefs.HasKey(pref_name);
            gameObject.SetActive(PlayerPrefs.HasKey(pref_name));
            
            if (!hasKey)
            {
                return;
            }
        }

        bool pref = false;
        if (PlayerPrefs.HasKey(pref_name))
        {
            // A stored 1 counts as on and any other value as off; a missing key counts as on.
            pref = PlayerPrefs.GetInt(pref_name) == 1 ? true : false;
        }
        else
        {
            pref = true;
        }
        
        // The button shows as pressed when the preference is off.
        button.ToggleDown = !pref;
        button.UpdateToggleIcon();
    }
}
