/*
 * Warning badge: registers itself as CalendarController.warningObject on Start and on enable,
 * fades in at Start if the newcharacters pref is nonzero, and each frame fades toward shown or
 * hidden according to Globals.displayWarning.
 */
using UnityEngine;
using DG.Tweening;

public class Notice : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        if(PlayerPrefs.GetInt("newcharacters",0) != 0)
            GetComponent<SpriteRenderer>().DOFade(1, 0.25f);

        CalendarController.instance.warningObject = gameObject;
    }

    void OnEnable()
    {
        CalendarController.instance.warningObject = gameObject;
    }

    // Update is called once per frame
    void Update () 
    {



        // A new 0.25 s fade tween starts every frame, even when the alpha already matches.
        if (Globals.displayWarning)
            GetComponent<SpriteRenderer>().DOFade(1, 0.25f);
        else
        {
            GetComponent<SpriteRenderer>().DOFade(0, 0.25f);
        }


    }
}
