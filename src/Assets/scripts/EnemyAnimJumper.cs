/*
 * Animates a jumping enemy from its Rigidbody2D vertical velocity and its EnemyBase state, once
 * the base appear effect has run. Stomped and dying animations take priority. Otherwise each
 * physics step chooses between rising, falling, and a ground wind-up followed by an idle loop.
 */
using UnityEngine;

public class EnemyAnimJumper : EnemyAnimBase
{

    public Sprite[] idleSprites;
    public int idleFPS;

    public Sprite[] jumpingSprites;
    public int jumpingFPS;

    public Sprite[] upSprites;
    public int upFPS;

    public Sprite[] downSprites;
    public int downFPS;

    public Sprite[] stompedSprites;
    public int stompedFPS;

    public Sprite[] dyingSprites;
    public int dyingFPS;

    public GameObject stompEffectPrefab;
    public Vector3 stompEffectOffset;

    protected FrameAnimation idle = new FrameAnimation();
    protected FrameAnimation jumping = new FrameAnimation();
    protected FrameAnimation up = new FrameAnimation();
    protected FrameAnimation down = new FrameAnimation();
    protected FrameAnimation stomped = new FrameAnimation();
    protected FrameAnimation dying = new FrameAnimation();

    protected bool preparedForJump = false;
    private float lastYVel = 0;

    public override void Start()
    {
        base.Start();
        idle.Init(idleSprites, idleFPS, true);
        jumping.Init(jumpingSprites, jumpingFPS, false);
        up.Init(upSprites, upFPS, true);
        down.Init(downSprites, downFPS, true);
        stomped.Init(stompedSprites, stompedFPS, false);
        dying.Init(dyingSprites, dyingFPS, false);
        preparedForJump = false;

    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        // A fixed 1.5 s wait after appear, equal to the default appearTime.
        if (Time.time - sTime < 1.5f)
        {
            return;
        }

        // Nothing is drawn while the appear effect has not yet revealed the enemy or after the
        // exit has blanked it.
        if (playingAppear == EFFECT_STATE.APPEARING_NOT_VISIBLE || playingAppear == EFFECT_STATE.DISAPPEATING_NOT_VISIBLE)
        {
            return;
        }

        Vector3 velocity = GetComponent<Rigidbody2D>().velocity;

        // When the stomp animation ends, EnemyBase.endStomped is called to leave that state.
        if (enemyBase.state == EnemyBase.STATE.STOMPED)
        {
            stomped.UpdateAnimation(spriteRenderer);

            if (stomped.IsFinished())
            {
                enemyBase.endStomped();
            }
        }
        else if (enemyBase.state == EnemyBase.STATE.DYING)
        {
            dying.UpdateAnimation(spriteRenderer);
        }
        else
        {
            // The up and down loops restart only when the sign of vertical velocity changes, which
            // lastYVel tracks. Being airborne clears preparedForJump and rewinds the wind-up.
            if (velocity.y > 0.0f)
            {
                if (lastYVel <= 0.0f)
                {
                    up.Reset();
                }
                up.UpdateAnimation(spriteRenderer);
                preparedForJump = false;
                jumping.Reset();
            }
            else if (velocity.y < 0.0f)
            {
                if (lastYVel >= 0.0f)
                {
                    down.Reset();
                }
                down.UpdateAnimation(spriteRenderer);
                preparedForJump = false;
                jumping.Reset();
            }
            else if (preparedForJump == true)
            {
                idle.UpdateAnimation(spriteRenderer);
            }
            else if (lastYVel == 0.0f)
            {
                // On the ground, the wind-up plays only from the second still step. Landing from a
                // velocity of -50 leaves one step with nothing drawn and lastYVel set to 0. Then
                // jumping plays once and sets preparedForJump, after which idle loops.
                jumping.UpdateAnimation(spriteRenderer);
                if (jumping.IsFinished())
                {
                    preparedForJump = true;
                }
            }
            // Updated only outside the stomped and dying states.
            lastYVel = velocity.y;
        }
    }


    /// <summary>
    /// Restarts the stomp animation and spawns the stomp effect at stompEffectOffset from the
    /// enemy.
    /// </summary>
    public override void setStompAnimation()
    {
        stomped.Reset();
        Instantiate(stompEffectPrefab, transform.position + stompEffectOffset, Quaternion.identity);
    }

    public override void preJump()
    {

    }

    public override void setDyingAnimation()
    {
        dying.Reset();
    }
}
