/*
 * Moves a flying enemy each physics step along currentDirection at a set speed, and reverses that
 * direction when it meets scenery or cloud platforms. FixedUpdate sets the state, flips the sprite
 * to match horizontal velocity, writes the rigidbody velocity, limits falling speed and starts a
 * turn when a windup begins. The trigger and collision handlers both go through Bounce. The
 * bounced flag allows at most one reversal between FixedUpdate calls, because FixedUpdate clears
 * it.
 */
using UnityEngine;
using DG.Tweening;

/* Base flying enemy class.
*/
public class EnemyFlying : EnemyBase
{
    [Header("FLYING SETTINGS")]
    public bool shouldFollow = false;
    //Bounce options
    public bool shouldBounce = false; //should enemy bounce when in contact with scenery
    public bool shouldPlayTurnAnimOnBounce = true;
    public bool boundHorizontally = false;

    public bool staticWhileTurning;

    public bool useBumpers;
    public Collider2D rightBumper;
    public Collider2D leftBumper;

    public Vector2 startingDir = new Vector2(1,1);
    public float velocity = 20f; //flying speed in units/sec
    public bool shouldAutoRotate = true;

    /// <summary>
    /// The direction is not normalized, so speed scales with its length: startingDir (1,1) at
    /// velocity 20 gives (20,20), about 28.3 units/sec.
    /// </summary>
    protected Vector2 currentDirection;
    /// <summary>
    /// Limits only downward speed; upward and horizontal speed are not limited.
    /// </summary>
    protected float cappedVelocity = 200f;
    /// <summary>
    /// Set by Bounce and cleared each FixedUpdate, so several contacts in one step reverse the
    /// direction only once.
    /// </summary>
    protected bool bounced = false;

    public Vector2 CurrentDirection
    {
        get
        {
            return currentDirection; 
        }
        set
        { 
            currentDirection = value; 
        }
    }

    protected override void Start()
    {
        base.Start();

        currentDirection = startingDir;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        Vector3 localScale = transform.localScale;
        float scaleFactor = 1f;

        // Turning and idle states are kept, so a turn or idle set elsewhere is not overwritten
        // here.
        if(canUpdatePosition() && !dead && state != STATE.TURNING && state != STATE.IDLE)
        {
            state = STATE.WALKING;
        }

        Vector2 v = this.GetComponent<Rigidbody2D>().velocity;
        Vector3 rotation = transform.rotation.eulerAngles;

        if (state == EnemyBase.STATE.WALKING)
        {
            // Flipping waits until horizontal speed passes half the configured speed (10 at
            // velocity 20). The scale is flipped only when the scale sign, taken with a z rotation
            // near 0 or near 180, faces against the motion.
            if (v.x > velocity / 2)
            {
                if (localScale.x < 0 && Utils.withinRange(rotation.z, -5, 5) || localScale.x > 0 && Utils.withinRange(rotation.z, 175, 185))
                {
                    localScale.x = localScale.x * -1;
                }
            }
            else if (v.x < -(velocity / 2))
            {
                if (localScale.x > 0 && Utils.withinRange(rotation.z, -5, 5) || localScale.x < 0 && Utils.withinRange(rotation.z, 175, 185))
                {
                    localScale.x = localScale.x * -1;
                }
            }

            transform.localScale = localScale;
        }
        bounced = false;

        // && binds before ||, so this reads: walking, or turning while not staticWhileTurning.
        // Otherwise v keeps the rigidbody's current velocity.
        if (state == STATE.WALKING || state == STATE.TURNING && !staticWhileTurning)
        {
            if (slowed)
            {
                // A slowed enemy moves at 1% speed: (1,1) at velocity 20 gives (0.2,0.2).
                v = currentDirection * velocity * 0.01f;
            }
            else
            {
                v = currentDirection * velocity;
            }
        }
        //Do normal enemy update
        if (!dead && this.GetComponent<EnemyAnimBase>().playingAppear != EnemyAnimBase.EFFECT_STATE.APPEARING_NOT_VISIBLE)
        {
            this.GetComponent<Rigidbody2D>().velocity = v;
        }

        //Cap velocity
        if (this.GetComponent<Rigidbody2D>().velocity.y < -cappedVelocity)
        {
            this.GetComponent<Rigidbody2D>().velocity = new Vector2(this.GetComponent<Rigidbody2D>().velocity.x, -cappedVelocity);
        }

        // deltaWindup holds the previous step's windingup, so this runs once, on the step windup
        // begins.
        if(deltaWindup != windingup && windingup)
        {
            state = STATE.TURNING;
            animBase.setTurningAnimation();
            StartCoroutine(SpawnPause());
        }

        deltaWindup = windingup;

        if(shouldAutoRotate)
        {
            updateRotation();
        }

        if (dead)
        {
            state = STATE.DYING;
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        LayerMask mask = LayerMask.GetMask("scenery", "CloudPlatform");
        LayerMask wall = LayerMask.GetMask("scenery");
        LayerMask cloud = LayerMask.GetMask("CloudPlatform");

        // The normal passed has y zero, so only x reverses: (1,1) becomes (-1,1).
        if (Utils.IsLayerInMask(wall, coll.gameObject.layer) || Utils.IsLayerInMask(cloud, coll.gameObject.layer))
        {
            Bounce(currentDirection, new Vector2(-currentDirection.x, 0));
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        base.OnCollisionEnter2D(collision);

        // With bumpers in use, scenery collisions here do not bounce the enemy and do not reset a
        // follower.
        if (!useBumpers)
        {
            LayerMask mask = LayerMask.GetMask("scenery");
            LayerMask cloudMask = LayerMask.GetMask("CloudPlatform");
            if (Utils.IsLayerInMask(mask, collision.gameObject.layer) || Utils.IsLayerInMask(cloudMask, collision.gameObject.layer))
            {
                if (shouldBounce)
                {
                    // Only the first contact's normal is used.
                    ContactPoint2D contact = collision.contacts[0];
                    Vector2 dir = contact.normal;

                    if (!collision.enabled)
                    {
                        // Vector2.down has zero x, so Bounce reverses only the y component.
                        dir = Vector2.down;
                    }

                    if (boundHorizontally)
                    {
                        // Forces a horizontal-only reversal whatever the contact normal was.
                        dir = new Vector2(currentDirection.x * -1, 0).normalized;
                    }

                    Bounce(currentDirection, dir);
                }
            }

            if (this.GetComponent<FlyingFollow>() != null)
            {
                // Touching a cloud platform while not already lowering starts the follower's
                // ResetToLoweredPatrol with 1.0.
                if (Utils.IsLayerInMask(cloudMask, collision.gameObject.layer) && !this.GetComponent<FlyingFollow>().lowering)
                {
                    StartCoroutine(this.GetComponent<FlyingFollow>().ResetToLoweredPatrol(1.0f));
                }
            }
        }
    }

    /// <summary>
    /// Each component of current_dir is negated where the matching component of normal is nonzero.
    /// For example, (1,-1) against a floor normal (0,1) becomes (1,1); a diagonal normal flips both
    /// components. The first call since the last FixedUpdate applies this; later calls do nothing.
    /// </summary>
    public void Bounce(Vector2 current_dir, Vector2 normal)
    {
        if (!bounced)
        {
            //Bounce off floors and walls
            if (gameObject.name.Contains("fireskull"))
            {
                SoundManager.instance.playSoundInRange("fire_skull", this.transform.position, 0.8f, false, 1f, true);
            }

            if (shouldPlayTurnAnimOnBounce)
            {
                state = STATE.TURNING;
                animBase.setTurningAnimation();
            }
            
            currentDirection = new Vector2(normal.x == 0 ? current_dir.x : current_dir.x * -1, normal.y == 0 ? current_dir.y : current_dir.y * -1);
            // Draws the new direction in magenta for one second, visible in the editor.
            Debug.DrawLine(transform.position, transform.position + Utils.Vector2to3(currentDirection) * 100f, Color.magenta, 1f);
                   
            bounced = true;
        }
    }
}
