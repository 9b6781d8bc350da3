/*
 * Two-part cup animation. startSequence plays the overlay and runs its callback when the overlay
 * ends. startDisappearSequence plays the cup animation and fires its callback once, through
 * finishedCup.
 */
using UnityEngine;

public class TinyCupAnim : MonoBehaviour
{
    public delegate void finishedCallback();

    public AnimatedElement animatedOverlay;
    public AnimatedElement animatedCup;
    private finishedCallback cb;



    void Start()
    {

    }


    void Update()
    {
    }

    public void startSequence(finishedCallback f)
    {
        // Drops any pending disappear callback so it cannot fire after the new sequence starts.
        cb = null;

        animatedOverlay.cb = () => { if (f != null) f(); };
        animatedOverlay.start();
    }

    public void finishedOverlay()
    {
        animatedCup.cb = finishedCup;
        animatedCup.start();
    }

    public void startDisappearSequence(finishedCallback f)
    {

        cb = f;
        animatedCup.cb = finishedCup;
        animatedCup.start();
    }

    public void finishedCup()
    {
        // Cleared after the call so each disappear callback fires once.
        if (cb != null)
        {
            cb();
            cb = null;
        }
    }
	
	
}
