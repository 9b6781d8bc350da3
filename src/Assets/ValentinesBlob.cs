/*
 * Runs a hopping enemy that jumps over and over while grounded, turns at walls and, once it
 * notices the player, turns toward them, gives off hearts and jumps higher. FixedUpdate counts
 * down step timers, probes the ground, turns at obstacles and tracks sight with a 120-step grace
 * period. It then runs a small state machine: IDLE on ground calls getReady, which may play an
 * alert first; preJump registers Jump as the animator callback; Jump applies force and sets JUMP;
 * landing returns to IDLE. Player collisions decide between a stomp that calls Die and the
 * player's death. Once dead, the object deactivates when the player has climbed far enough above
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class ValentinesBlob : MonoBehaviour
{
    private NewEnemyBase neb;
    private AppearDisappear ad;
    private SpriteRenderer sr;
    private AnimatedElement ae;
    private Rigidbody2D rb;
    private EnemyPlayerHelper eph;
    private NewEnemyPlayerHelper neph;
    public GameObject stompEffectPrefab;

    public bool rightGrounded;
    public bool leftGrounded;
    public float halfWidth;
    public float groundDistance;
    private bool grounded;

    public bool goingRight = true;
    private bool goingDown = true;
    private STATE state;

    /// <summary>
    /// Only IDLE and JUMP are handled in FixedUpdate. READYJUMP and PREJUMP are waiting states that
    /// the Invoke and animator callbacks leave, and the trigger handlers turn the blob only in IDLE
    /// or READYJUMP.
    /// </summary>
    public enum STATE
    {
        IDLE,
        PREJUMP,
        JUMP,
        READYJUMP
    }

    public Sprite[] prepJumpSprites;
    public Sprite[] readyJumpSprites;
    public Sprite[] jumpDownSprites;
    public Sprite[] jumpUpSprites;
    public Sprite[] alertSprites;
    public Sprite deadSprite;

    public GameObject heartParticle;

    /// <summary>
    /// Counted in physics steps. After a heart spawns it is set to 18, so hearts appear at most
    /// once every 18 steps.
    /// </summary>
    private int heartTimer;
    public bool printing;

    private bool seePlayer, alreadySeenPlayer;
    bool alerted;

	// Use this for initialization
	void Start ()
    {
        ad = GetComponent<AppearDisappear>();
        sr = GetComponent<SpriteRenderer>();
        ae = GetComponent<AnimatedElement>();
        rb = GetComponent<Rigidbody2D>();
        neb = GetComponent<NewEnemyBase>();
        eph = GetComponent<EnemyPlayerHelper>();
        neph = GetComponent<NewEnemyPlayerHelper>();

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position - new Vector3(halfWidth, 0), transform.position - new Vector3(halfWidth, groundDistance));
        Gizmos.DrawLine(transform.position + new Vector3(halfWidth, 0), transform.position + new Vector3(halfWidth, -groundDistance));
    }

    /// <summary>
    /// Set to 10 after each turn. OnTriggerStay2D turns only when it reaches 0, which limits
    /// repeated turns against the same wall.
    /// </summary>
    int delay;
    int alertDelay;
    /// <summary>
    /// Set to 120 while the player is in range, so sight lasts 120 steps after the player leaves
    /// range.
    /// </summary>
    int seeDelay;

    void FixedUpdate ()
    {
        if (!neb.dead)
        {
            if (heartTimer > 0)
            {
                heartTimer--;
            }
            if (delay > 0)
            {
                delay--;
            }
            if (alertDelay > 0)
            {
                alertDelay--;
            }
            if (seeDelay > 0)
            {
                seeDelay--;
            }

            // These rays probe straight down from each side edge, halfWidth from the centre, for
            // groundDistance. The same geometry is drawn in OnDrawGizmos.
            rightGrounded = Physics2D.Raycast(transform.position + new Vector3(halfWidth, 0), Vector2.down, groundDistance, LayerMask.GetMask("scenery","CloudPlatform")).collider != null;
            leftGrounded = Physics2D.Raycast(transform.position - new Vector3(halfWidth, 0), Vector2.down, groundDistance, LayerMask.GetMask("scenery", "CloudPlatform")).collider != null;
            // With zero cast distance this works as an overlap test of a box 2·halfWidth wide and
            // groundDistance tall, centred on the blob. grounded drives landing, jumping and
            // turning.
            grounded = Physics2D.BoxCast(transform.position, new Vector2(halfWidth * 2, groundDistance), 0, Vector2.down, 0, LayerMask.GetMask("scenery", "CloudPlatform")).collider != null;

            // The ray starts 8 units above centre and reaches 30 units along the heading. Turning
            // needs grounded, so touching a wall in mid-air does not flip the blob. The turn
            // negates the x scale to mirror the sprite.
            if (Physics2D.Raycast(transform.position+new Vector3(0,8), goingRight ? Vector2.right : Vector2.left, 30, LayerMask.GetMask( "scenery" , "CloudPlatform")).collider != null && grounded)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                goingRight = !goingRight;
                delay = 10;
            }

            if (heartTimer == 0)
            {
                // Hearts appear only while the blob is alerted and the player is in front on
                // either side. Random.Range with ints excludes its maximum, so the spawn x is 15
                // units ahead plus an offset from −5 to 4, and the heart rises at 25.
                if (eph.isPlayerInFront(true) || eph.isPlayerInFront(false))
                {
                    if (alerted)
                    {
                        GameObject heart = Instantiate(heartParticle, transform.position + new Vector3( (goingRight ? 1 : -1) * 15 + Random.Range(-5,5) ,-2), Quaternion.identity);

                        heart.GetComponent<Rigidbody2D>().velocity = new Vector3(0,25);

                        heartTimer = 18;
                    }
                    
                }
            }

            alreadySeenPlayer = seePlayer;

            // Being in range keeps resetting seeDelay. After the player leaves, seePlayer stays
            // true until 120 steps pass, and alerted is cleared only if the blob is grounded on
            // the step that happens.
            if (neph.isPlayerInRange())
            {
                seePlayer = true;
                seeDelay = 120;
            }
            else
            {
                if (seeDelay == 0)
                {
                    seePlayer = false;
                    if (grounded)
                    {
                        alerted = false;
                    }
                }
            }

            
            // An alerted blob snaps toward the player's side. This sets the x scale to an absolute
            // ±1, while wall turns negate the current scale.
            if (seePlayer)
            {
                if (eph.isPlayerInFront(true))
                {
                    if (alerted)
                    {
                        goingRight = true;
                        Vector3 scale = transform.localScale;
                        scale.x = 1;
                        transform.localScale = scale;
                    }
                    
                }
                else if (eph.isPlayerInFront(false))
                {
                    if (alerted)
                    {
                        goingRight = false;
                        Vector3 scale = transform.localScale;
                        scale.x = -1;
                        transform.localScale = scale;
                    }
                }
            }



            switch (state)
            {
                case STATE.IDLE:
                    if (grounded)
                    {
                        getReady();
                    }
                    break;
                case STATE.JUMP:
                    // goingDown makes the switch to the falling animation happen once, when the
                    // vertical velocity first turns negative.
                    if (rb.velocity.y < 0 && !goingDown)
                    {
                        goingDown = true;
                        ae.init(jumpDownSprites, 15, false);
                    }

                    // Landing returns the blob to IDLE, and on the next step the IDLE case starts
                    // the next jump cycle.
                    if (grounded)
                    {
                        state = STATE.IDLE;
                        goingDown = false;
                    }
                    break;
            }

            // The state machine has already run by this point. When the blob is hidden, only its
            // animation and sprite are switched off.
            if (ad != null)
            {
                if (!ad.isVisible())
                {
                    ae.enabled = false;
                    sr.sprite = null;
                    return;
                }
                else
                {
                    ae.enabled = true;
                }
            }
        }
        else
        {
            float yDistance = Player.instance.transform.position.y - transform.position.y;
            // A dead blob stays active until the player is more than Level.chunkMaxSize + 10 above
            // it.
            if(yDistance > Level.chunkMaxSize + 10)
            {
                gameObject.SetActive(false);
            }
        }

    }

    void getReady()
    {
        // Setting READYJUMP first stops the IDLE case from calling getReady again while the 0.7s
        // alert Invoke is pending.
        state = STATE.READYJUMP;

        if (eph.isPlayerInFront(true) || eph.isPlayerInFront(false))
        {

            if (!alerted)
            {

                // The alert animation, sound and 0.7s pause happen only the first time the blob
                // becomes alerted with the player both in front and in range. In every other case
                // it goes straight to preJump.
                if (neph.isPlayerInRange())
                {
                    ae.init(alertSprites, 15, false);
                    alerted = true;
                    SoundManager.instance.playSoundInRange("squid_up", transform.position, 0.8f);
                    Invoke("preJump", 0.7f);
                }
                else
                {
                    preJump();
                }
            }
            else {
                    preJump();
                }

        }
        else
        {
            preJump();
        }
    }

    void preJump()
    {
        state = STATE.PREJUMP;
        if (eph.isPlayerInFront(true) || eph.isPlayerInFront(false))
        {
            // Passes 20 instead of 15 to the animator when the player is in front on either side.
            ae.init(prepJumpSprites, 20, false);
        }
        else
        {
            ae.init(prepJumpSprites, 15, false);
        }
        // Jump runs through the animator callback instead of directly, so the jump is tied to the
        // preparation animation.
        ae.cb = new AnimatedElement.Callback(Jump);
    }

    void Jump()
    {
        if (!neb.dead)
        {
            state = STATE.JUMP;
            ae.init(jumpUpSprites, 15, false);
            if (eph.isPlayerInFront(true) || eph.isPlayerInFront(false))
            {
                if (alerted)
                {
                    // An alerted blob jumps with 5000 horizontal and 22000 vertical force, while
                    // otherwise the force is 4000 and 15000. The force is applied relative to the
                    // body's rotation.
                    rb.AddRelativeForce(new Vector2(goingRight ? 5000 : -5000, 22000));
                }
                else
                {
                    rb.AddRelativeForce(new Vector2(goingRight ? 4000 : -4000, 15000));
                }
            }
            else
            {
                rb.AddRelativeForce(new Vector2(goingRight ? 4000 : -4000, 15000));
            }
            // Pushes the blob 2 units toward its heading at takeoff.
            transform.localPosition += new Vector3(goingRight ? 2 : -2, 0);
        }
        
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // The tag check uses Contains, so any tag that includes Player counts.
        if (collision.gameObject.tag.Contains("Player") && !neb.dead )
        {
            foreach (ContactPoint2D contact in collision.contacts)
            {
                Debug.DrawLine(contact.point, contact.point + contact.normal * 50, Color.magenta, 1f);// The impact normal in magenta
                Debug.DrawLine(contact.point, contact.point + collision.transform.GetComponent<Rigidbody2D>().velocity.normalized * 50, Color.green, 1f);

                Debug.DrawLine(contact.point, contact.point + contact.normal * 50, Color.magenta, 1f);// The impact normal in magenta
                Debug.DrawLine(contact.point, contact.point + Player.instance.DeltaVelocity.normalized * 50, Color.green, 1f);//The projection in green

                // A stomp needs a contact normal with a non-negative dot against down and the
                // player's DeltaVelocity direction more than 0.2 downward. It also counts if the
                // blob is rising while the player is above it. Contacts are checked in order: the
                // first match stomps and ends the loop, and any earlier contact that fails the
                // test calls StartDeath.
                if ( ( Vector3.Dot(contact.normal, new Vector3(0, -1)) >= 0 && Vector2.Dot(Player.instance.DeltaVelocity.normalized, Vector2.down) > 0.2f ) || (rb.velocity.y > 0 && Player.instance.transform.position.y > transform.position.y))
                {
                    SoundManager.instance.playSound("enemy_hit3", 0.8f);
                    // Moving to the passableEnemy layer takes the dying blob out of normal
                    // collisions.
                    gameObject.layer = (LayerMask.NameToLayer("passableEnemy"));
                    Vector3 playerVelocity = collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity;
                    // The player bounces up at 300 and sideways at 100 in the sign of
                    // CurrentHorizontalVel. Mathf.Sign(0) returns 1, so a player with no
                    // horizontal speed is pushed right.
                    playerVelocity.y = 300;
                    playerVelocity.x = Mathf.Sign(playerVelocity.x) * 100;
                    playerVelocity.x = Mathf.Sign(collision.collider.gameObject.GetComponentInParent<Player>().CurrentHorizontalVel) * 100;
                    collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity = playerVelocity;

                    Instantiate(stompEffectPrefab, Player.instance.transform.position + new Vector3(0, -10, 0), Quaternion.identity);


                    Player.instance.ReplenishJumpCount();
                    Shake.Instance.DoShakeRotation(0.2f, 3, 100);

                    ScreenFlash.instance.flashScreen();
                    
                    Die();
                    break;
                }
                else
                {
                    Player.instance.StartDeath();
                }
            }
        }
    }

    private void Die()
    {
        // Setting dead sends FixedUpdate to its dead branch. The high gravity, the 200 upward
        // launch and the disabled colliders make the body pop up and then fall through the level.
        neb.dead = true;
        ae.enabled = false;
        rb.gravityScale = 100f;
        rb.isKinematic = false;
        rb.velocity = new Vector3(0, 200f);
        sr.sprite = deadSprite;
        Collider2D[] allColliders = GetComponents<Collider2D>();
        foreach (Collider2D collider in allColliders)
        {
            collider.enabled = false;
        }
    }


    private void OnTriggerEnter2D(Collider2D coll)
    {
        // On first touching scenery or a cloud platform while grounded and not jumping, the blob
        // turns at once and ignores delay.
        if (state == STATE.IDLE || state == STATE.READYJUMP)
        {
            if (grounded)
            {

                if (printing)
                {

                    print("entered in the state");
                }

                LayerMask getLayer = LayerMask.GetMask("scenery", "CloudPlatform");
                LayerMask sceneryLayer = LayerMask.GetMask("scenery");
                LayerMask platformLayer = LayerMask.GetMask("CloudPlatform");

                if (Utils.IsLayerInMask(sceneryLayer, coll.gameObject.layer) || Utils.IsLayerInMask(platformLayer, coll.gameObject.layer))
                {
                    transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    goingRight = !goingRight;
                    delay = 10;
                }

            }
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (state == STATE.IDLE || state == STATE.READYJUMP)
        {
            if (grounded)
            {

                if (printing)
                {
                    print("stay in the state");
                }

                LayerMask getLayer = LayerMask.GetMask("scenery", "CloudPlatform");
                LayerMask sceneryLayer = LayerMask.GetMask("scenery");
                LayerMask platformLayer = LayerMask.GetMask("CloudPlatform");

                if (Utils.IsLayerInMask(sceneryLayer, coll.gameObject.layer) ||
                    Utils.IsLayerInMask(platformLayer, coll.gameObject.layer))
                {
                    // While it stays inside the obstacle, the blob turns only when delay has run
                    // down, so it turns at most once every 10 steps.
                    if (delay == 0)
                    {
                        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y,
                            transform.localScale.z);
                        goingRight = !goingRight;
                        delay = 10;
                    }

                }

            }
        }
    }

}
