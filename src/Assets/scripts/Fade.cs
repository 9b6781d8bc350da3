/*
 * Full-screen fade driven by the SpriteRenderer's alpha. setFadeIn tweens alpha to 1 over 0.5 s,
 * then runs an optional callback and can show the loading graphic. setFadeOut hides that graphic,
 * tweens alpha to 0 and then disables the renderer. Start can trigger either one, and autoFadeIn
 * wins when both are set.
 */
using UnityEngine;
using DG.Tweening;

public class Fade : MonoBehaviour
{
    public delegate void fadeoutCallback();
    private SpriteRenderer sr;
    public GameObject loadingGraphic;

    public bool autoFadeIn;
    public bool autoFadeOut;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();

        if (loadingGraphic != null)
        {
            // Replaces the prefab reference with a scene instance, so later SetActive and move
            // calls act on the copy.
            loadingGraphic = Instantiate(loadingGraphic);
        }

        if(autoFadeIn)
        {
            setFadeIn(null, false);
        }
        else if(autoFadeOut)
        {
            setFadeOut();
        }
    }


    public void setFadeIn(fadeoutCallback f, bool showLoading = false)
    {
        // setFadeOut disables the renderer at the end, so it must be re-enabled before fading back
        // in.
        if(!sr.enabled)
            sr.enabled  = true;

        sr.DOFade(1, 0.5f).OnComplete(() =>
        {
            if (f != null)
                f();
            if(loadingGraphic != null && showLoading == true)
            {
                // The two-argument Vector3 puts the graphic at z 0, at the fader's x and y.
                loadingGraphic.transform.position = new Vector3(transform.position.x, transform.position.y);
                loadingGraphic.SetActive(true);
            }
        }); 
    }

    public void setFadeOut()
    {
        if(loadingGraphic != null)
        {
            loadingGraphic.SetActive(false);
        }

        sr.DOFade(0, 0.5f).OnComplete(() => turnoffSpriteRenderer());
    }

    public void turnoffSpriteRenderer()
    {
        sr.enabled = false;
    }
}
