/*
 * Runs a skull graphic through a four-state cycle: INACTIVE, APPEARING, ONSCREEN, DISAPPEARING,
 * then back to INACTIVE. show and hide only set the state and restart the matching FrameAnimation.
 * FixedUpdate plays that animation on the SpriteRenderer and moves to the next state once it
 * reports finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkullTile : MonoBehaviour {

    public enum STATE
    {
        INACTIVE,
        APPEARING,
        ONSCREEN,
        DISAPPEARING
    };

    //fields

    public STATE state;

    protected FrameAnimation appear = new FrameAnimation();
    public List<Sprite> appearSprites;
    public int appearFPS;

    protected FrameAnimation disappear = new FrameAnimation();
    public List<Sprite> disappearSprites;
    public int disappearFPS;

    private SpriteRenderer sr;

    //setup

    void Awake()
    {
        state = STATE.INACTIVE;
    }

    /// <summary>
    /// The SpriteRenderer and both animations are set up here, not in Awake, so FixedUpdate has the
    /// data it needs from its first call.
    /// </summary>
    void Start()
    {
        sr = this.GetComponent<SpriteRenderer>();
        appear.Init(appearSprites.ToArray(), appearFPS, false);
        disappear.Init(disappearSprites.ToArray(), disappearFPS, false);
    }

	void FixedUpdate () {
		if (state == STATE.APPEARING)
        {
            appear.UpdateAnimation(sr);
            if (appear.IsFinished())
            {
                state = STATE.ONSCREEN;
            }
        }
        else if (state == STATE.DISAPPEARING)
        {
            disappear.UpdateAnimation(sr);
            if (disappear.IsFinished())
                state = STATE.INACTIVE;
        }
	}

    public void show()
    {
        // A show during any other state is ignored, so the appear animation never restarts while
        // the skull is visible or fading out.
        if (state == STATE.INACTIVE)
        {
            Debug.Log("SKULL TILE SHOW");
            appear.Reset();
            state = STATE.APPEARING;
        }
    }

    public void hide()
    {
        // Hide can cut an appear short, but it does nothing while INACTIVE or already
        // DISAPPEARING.
        if (state == STATE.ONSCREEN || state == STATE.APPEARING)
        {
            disappear.Reset();
            state = STATE.DISAPPEARING;
        }
    }

    public bool hasFinishedDisappearing()
    {
        // Returns true in every state except DISAPPEARING, including a skull that was never shown.
        if (state == STATE.DISAPPEARING)
            return false;

        return true;
    }

    public bool hasFinishedAppearing()
    {
        if (state == STATE.APPEARING)
            return false;

        return true;
    }
}
