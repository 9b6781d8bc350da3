/*
 * Base for enemy animation components. It plays a spawn-in effect and an exit effect on a separate
 * effect renderer, and offers empty virtual hooks for subclass animations. appear records a start
 * time; FixedUpdate then holds the appear animation reset for appearTime seconds before playing
 * it, and marks the enemy visible at frame 2. disappear starts the exit animation, which blanks
 * the body at frame 6 and destroys the object when it finishes.
 */
using UnityEngine;

public class EnemyAnimBase : MonoBehaviour
{
    public enum EFFECT_STATE { FINISHED, APPEARING_NOT_VISIBLE, APPEARING_VISIBLE, DISAPPEARING_VISIBLE, DISAPPEATING_NOT_VISIBLE };

    public bool shouldPlayAppear = true; //Folded cape enemy spawns in collapsed.

    protected EnemyBase enemyBase;
    protected SpriteRenderer spriteRenderer;

    public GameObject appearingPrefab;
    public GameObject disappearingPrefab;

    public Sprite[] appearingSprites;
    public int appearingFPS;

    public Sprite[] disappearingSprites;
    public int disappearingFPS;

    public Sprite emptyFrame;

    public SpriteRenderer appearEffectSpriteRenderer;

    /// <summary>
    /// Time.time of the last appear call. It stays 0 if appear is never called, so the first
    /// appearTime seconds of play still count as invisible.
    /// </summary>
    protected float sTime;

    protected FrameAnimation appearing = new FrameAnimation();
    public EFFECT_STATE playingAppear;

    public float appearTime = 1.5f;

    protected FrameAnimation disappearing = new FrameAnimation();

    public virtual void Start ()
    {
        enemyBase = GetComponent<EnemyBase>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        appearing.Init(appearingSprites, appearingFPS, false);
        disappearing.Init(disappearingSprites, disappearingFPS, false);

        // Starts the appear effect and then blanks the body with emptyFrame, so only the effect
        // shows until a subclass draws.
        if (shouldPlayAppear)
        {
            appear();
        }

        clearRenderer();
	}
	
	public virtual void Update ()
    {
	
	}
    
    public virtual void FixedUpdate()
    {
        // During the wait, the appear animation is kept reset and every other update is skipped,
        // including a disappear.
        if (Time.time - sTime < appearTime)
        {
            appearing.Reset();
            return;
        }

        if (playingAppear == EFFECT_STATE.APPEARING_NOT_VISIBLE || playingAppear == EFFECT_STATE.APPEARING_VISIBLE)
        {
            appearing.UpdateAnimation(appearEffectSpriteRenderer);
            // Frame 2 of the appear effect is where the enemy counts as visible. The respawn sound
            // is skipped for objects with a ChickenSpawning component.
            if (appearing.getIndex() == 2 && playingAppear == EFFECT_STATE.APPEARING_NOT_VISIBLE)
            {
                playingAppear = EFFECT_STATE.APPEARING_VISIBLE;
                if (GetComponent<ChickenSpawning>() == null)
                {
                    SoundManager.instance.playSoundInRange("enemy_respawn", this.transform.position, 0.8f);
                }
            }
            if (appearing.IsFinished())
            {
                playingAppear = EFFECT_STATE.FINISHED;
            }
        }
        else if (playingAppear == EFFECT_STATE.DISAPPEARING_VISIBLE || playingAppear == EFFECT_STATE.DISAPPEATING_NOT_VISIBLE)
        {
            // A dead enemy does not advance the exit animation here. When a living enemy's exit
            // finishes, its path's start time is reset through resetStartTime.
            if (GetComponent<EnemyBase>().dead == false)
            {
                disappearing.UpdateAnimation(appearEffectSpriteRenderer);
                if (disappearing.IsFinished())
                {
                    if (enemyBase.onPath)
                    {
                        if (enemyBase.onPath.path != null)
                        {
                            enemyBase.onPath.path.resetStartTime();
                        }
                    }
                }
            }
            // Frame 6 blanks the body sprite. The effect keeps playing on
            // appearEffectSpriteRenderer until it ends and the object is destroyed.
            if (disappearing.getIndex() == 6)
            {
                clearRenderer();
                playingAppear = EFFECT_STATE.DISAPPEATING_NOT_VISIBLE;
            }
            if (disappearing.IsFinished())
            {


                Destroy(this.gameObject);
            }
        }
    }

    public virtual void updateAnimation() { }
    public virtual void setAttackAnimation() { }
    public virtual void setShootingAnimation() { }
    public virtual void setTurningAnimation() { }
    public virtual void setIdleAnimation() { }
    public virtual void setStompAnimation() { }
    public virtual void setDyingAnimation() { }
    public virtual void preJump() { }

    public virtual bool isStillStompable()
    {
        return true;
    }

    public virtual float getMult() { return 1; }

    public virtual void extraBackup() { }

    public virtual void extraReset() { }

    public virtual void appear()
    {
        sTime = Time.time;
        playingAppear = EFFECT_STATE.APPEARING_NOT_VISIBLE;
        appearing.Reset();
    }

    public virtual void disappear()
    {
        playingAppear = EFFECT_STATE.DISAPPEARING_VISIBLE;
        disappearing.Reset();
    }

    public void clearRenderer()
    {
        if (emptyFrame != null)
        {
            spriteRenderer.sprite = emptyFrame;
        }
    }

    /// <summary>
    /// Uses the same test as the FixedUpdate wait: true for appearTime seconds after appear.
    /// </summary>
    public bool isStillInvisible()
    {
        if (Time.time - sTime < appearTime)
        {
            return true;
        }
        return false;
    }
}
