/*
 * Hidden debug switch: holding a press on this object's collider for more than five seconds of
 * unscaled time plays a cue sound once, and releasing after that flips Globals.debugON.
 */
using UnityEngine;

public class DebugOnOff : MonoBehaviour
{
    float startTime = 0f;
    bool flashed;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDrag()
    {
        Debug.Log("PRESSED");
        // A startTime of 0 means no hold is in progress; the first drag frame only records the
        // time.
        if (startTime == 0f)
            startTime = Time.unscaledTime;
        else if (startTime != 0f && Time.unscaledTime - startTime > 5f && !flashed)
        {
            // flashed keeps the cue to one sound per hold; the sound reflects the state before the
            // flip, break_block when debug is currently on.
            flashed = true;

            if (Globals.debugON)
            {
                SoundManager.instance.playSound("break_block", 0.8f);
            }
            else
            {
                SoundManager.instance.playSound("chest_open", 0.8f);
            }


        }
    }
    void OnMouseUp()
    {
        Debug.Log("RELEASED");
        if (startTime != 0f && Time.unscaledTime - startTime > 5f)
        {
            Globals.debugON = !Globals.debugON;
            if (Globals.debugON)
                Debug.Log("ON");
            else
                Debug.Log("OFF");
        }
        // Every release resets the hold, whether or not five seconds passed.
        startTime = 0f;
        flashed = false;
    }

}
