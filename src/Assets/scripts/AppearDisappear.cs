/*
 * Plays an object's spawn-in and despawn sprite animations as a small state machine. appear()
 * records a start time and enters APPEARING_NOT_VISIBLE; FixedUpdate then holds the appear
 * animation on its first frame until appearTime seconds have passed. After that it plays the
 * animation onto targetSpriteRenderer, switches to APPEARING_VISIBLE at frame index 2 and to
 * FINISHED when the animation ends. disappear() starts the disappear animation: at index 6 this
 * object's own renderer is cleared, and when the animation ends the game object is destroyed.
 */
using UnityEngine;

public class AppearDisappear : MonoBehaviour 
{
    public enum EFFECT_STATE
    {
        FINISHED,
        APPEARING_NOT_VISIBLE,
        APPEARING_VISIBLE,
        DISAPPEARING_VISIBLE,
        DISAPPEATING_NOT_VISIBLE,
    };

	/// <summary>
	/// Defaults to FINISHED, the enum's first value, so FixedUpdate animates nothing until appear()
	/// or disappear() changes it.
	/// </summary>
	public EFFECT_STATE state;
    public bool shouldPlayAppear = false;

    public SpriteRenderer targetSpriteRenderer;

    public SpriteRenderer spriteRenderer;
    public Sprite[] appearingSprites;
    public int appearingFPS;
    public Sprite[] disappearingSprites;
    public int disappearingFPS;

    /// <summary>
    /// Starts at 0, so even without appear() the delay check in FixedUpdate blocks for the first
    /// appearTime seconds of game time.
    /// </summary>
    protected float sTime = 0.0f;
    public Sprite emptyFrame;

    protected FrameAnimation appearing = new FrameAnimation();
    public float appearTime = 1.5f;
    protected FrameAnimation disappearing = new FrameAnimation();

	// Use this for initialization
	void Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        appearing.Init(appearingSprites, appearingFPS);
        disappearing.Init(disappearingSprites, disappearingFPS);
        if (shouldPlayAppear)
        {
            appear();
            if (GetComponent<Ghost>() != null)
            {
                GetComponent<Ghost>().showSprites();
            }
        }

        // This runs whether or not appear() was called, blanking this object's renderer; the
        // animations draw to targetSpriteRenderer instead.
        clearRenderer();
	}

    public void FixedUpdate()
    {
        // Resetting on every step during the delay makes the animation start from frame 0 once it
        // ends; for example, appear() at time 10 with appearTime 1.5 plays nothing until 11.5.
        if (Time.time - sTime < appearTime)
        {
            appearing.Reset();
            return;
        }


        if (state == EFFECT_STATE.APPEARING_NOT_VISIBLE || state == EFFECT_STATE.APPEARING_VISIBLE)
        {
            appearing.UpdateAnimation(targetSpriteRenderer, -1);

            // The state test makes this block run once per appear, so the respawn sound is not
            // repeated while the index stays at 2.
            if (appearing.getIndex() == 2 && state == EFFECT_STATE.APPEARING_NOT_VISIBLE)
            {
                state = EFFECT_STATE.APPEARING_VISIBLE;
                if (GetComponent<ChickenSpawning>() == null)
                {
                    SoundManager.instance.playSoundInRange("enemy_respawn", transform.position, 0.8f, false, 1f, true);
                }
            }

            if (appearing.IsFinished())
            {
                state = EFFECT_STATE.FINISHED;
            }
        }
        else if (state == EFFECT_STATE.DISAPPEARING_VISIBLE || state == EFFECT_STATE.DISAPPEATING_NOT_VISIBLE)
        {
            // Needs a NewEnemyBase on the same object; while it reports dead the frames stop
            // advancing, but the index and finish checks below still run.
            if (!GetComponent<NewEnemyBase>().dead)
            {
                disappearing.UpdateAnimation(targetSpriteRenderer, -1);
            }

            // This check repeats on every step while the index is 6, clearing the renderer each
            // time.
            if (disappearing.getIndex() == 6)
            {
                clearRenderer();
                state = EFFECT_STATE.DISAPPEATING_NOT_VISIBLE;
            }

            if (disappearing.IsFinished())
            {
                Destroy(gameObject);
            }
        }
    }

    public void appear()
    {
        sTime = Time.time;
		state = EFFECT_STATE.APPEARING_NOT_VISIBLE;
        appearing.Reset();
    }

    public void disappear()
    {
		state = EFFECT_STATE.DISAPPEARING_VISIBLE;
        disappearing.Reset();
    }

    public void clearRenderer()
    {
        spriteRenderer.sprite = null;
    }

    public bool isStillInvisible()
    {
        // Uses the same comparison as the delay at the top of FixedUpdate, so it is true exactly
        // while that delay is holding the animation.
        if (Time.time - sTime < appearTime)
            return true;

        return false;
    }

    public bool isVisible()
    {
        // FINISHED and both *_VISIBLE states count as visible.
        if (state == EFFECT_STATE.APPEARING_NOT_VISIBLE || state == EFFECT_STATE.DISAPPEATING_NOT_VISIBLE)
            return false;

        return true;
    }
}
