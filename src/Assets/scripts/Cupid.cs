/*
 * Drives a path-following flying enemy that stops, aims a bow at the player and fires arrows
 * whenever it has a clear line of sight. FixedUpdate counts down its frame timers, moves the body
 * along its OnPath path while IDLE, tests sight with a linecast, and picks the state. The shot
 * itself runs as a chain of timed Invoke calls (StartShooting, FiringState, Shoot, Reload, Idle)
 * together with DOTween moves of the hand. Idle cancels that chain and shifts the path timing by
 * the paused time, so movement resumes where it stopped. A collision with the player either stomps
 * the enemy, which calls Die, or starts the player's death.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class Cupid : MonoBehaviour {

    public float arrowSpeed = 200f;

    //Public variables to be set through prefab.
    public GameObject stompEffectPrefab;
    public Sprite deadSprite;
    public Transform Bow;
    public Transform hand;
    public bool printing = false;
    bool cooldown = false;
    /// <summary>
    /// Last path offset applied; the next offset is compared with it to flip the sprite toward the
    /// direction of travel.
    /// </summary>
    protected Vector3 oldPosition;

    //Private vars.
    private NewEnemyBase neb;
    private AppearDisappear ad;
    private SpriteRenderer sr;
    private AnimatedElement ae;
    private Rigidbody2D rb;
    /// <summary>
    /// True when the linecast to the player hits no scenery or CloudPlatform collider. The bow
    /// block also clears it when the player passes neither front test.
    /// </summary>
    private bool seePlayer;
    /// <summary>
    /// Set when the alert animation plays and cleared once sight is lost, so the alert plays once
    /// per sighting.
    /// </summary>
    private bool alerted = false;
    public enum STATE
    {
        IDLE, ALERT, AIMING, FIRING, RELOADING
    }
    private OnPath op;
    private bool aiming = false, alerting = false;
    private EnemyPlayerHelper eph;
    #region Private vars.
    STATE state;
    /// <summary>
    /// Both are decremented once per FixedUpdate, so their unit is physics steps. alertDelay is set
    /// to 120 after an alert, a sighting or a reload, and a new alert only starts once it reaches
    /// 0.
    /// </summary>
    private int delay, alertDelay;
    #endregion
    //Game objects
    public GameObject Arrow;
    private int pathSpeed;
    /// <summary>
    /// Time.timeSinceLevelLoad when aiming began, or 0 when no pause is being timed. Idle uses it
    /// to push the path's start time forward.
    /// </summary>
    private float pauseTime = 0;
    /// <summary>
    /// Steps of forced IDLE after a shot; Idle sets it to 30. While it is above zero, no new aim
    /// starts and hearts keep spawning.
    /// </summary>
    private float idleTime;
    /// <summary>
    /// Reload raises shouldWait so that the next Idle starts the post-shot wait. justIdled then
    /// shortens the next aim delay from 0.5 s to 0.1 s.
    /// </summary>
    private bool shouldWait;
    private bool justIdled;

    //Heart particles
    public GameObject heartParticle;
    /// <summary>
    /// Steps until the next heart particle; it is reset to 18 after each spawn.
    /// </summary>
    private int heartTimer;

    //Animations
    public Sprite[] flySprites, alertSprites, noArmsSprites, reloadSprites;
    public Sprite[] handSprites;
    public Sprite arrowHandSprite, emptyHandSprite;


    // Use this for initialization
    void Start ()
    {
        ad = GetComponent<AppearDisappear>();
        sr = GetComponent<SpriteRenderer>();
        ae = GetComponent<AnimatedElement>();
        rb = GetComponent<Rigidbody2D>();
        neb = GetComponent<NewEnemyBase>();
        op = GetComponent<OnPath>();
        eph = GetComponent<EnemyPlayerHelper>();
        // Requires an OnPath component, because op is read here without a null test.
        pathSpeed = op.speed;
    }

    /// <summary>
    /// Editor aid that draws a cyan ray from the enemy toward the player. The ray is cut short at
    /// the first scenery or CloudPlatform hit, so it shows the same line of sight that FixedUpdate
    /// tests.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        if (Player.instance != null)
        {
            if (Physics2D.Linecast(transform.position, Player.instance.transform.position, LayerMask.GetMask("scenery", "CloudPlatform")).collider != null)
            {
                Gizmos.DrawRay(transform.position, Utils.Vector2to3(Physics2D.Linecast(transform.position, Player.instance.transform.position, LayerMask.GetMask("scenery", "CloudPlatform")).point) - transform.position);
            }
            else
            {
                Gizmos.DrawRay(transform.position, Player.instance.transform.position - transform.position);
            }
        }
    }

    void FixedUpdate()
    {
        if (!neb.dead)
        {
            if (delay > 0)
                delay--;

            if (alertDelay > 0)
                alertDelay--;

            if (heartTimer > 0)
                heartTimer--;

            if (idleTime > 0)
                idleTime--;

            // The enemy moves along the path only while IDLE and while the path has non-zero
            // speed. In every other case velocity is zeroed, which holds the enemy in place while
            // it aims and fires.
            if (op != null && op.path != null && op.path.speed != 0 && state == STATE.IDLE)
            {
                bool spotIsNaN = false;
                // The path position is offset by (+8, -8) and then added to the spawn position
                // stored in NewEnemyBase.
                Vector3 spot = new Vector3(op.path.getPosition().x + 8f, op.path.getPosition().y - 8f, 0);
                // A float differs from itself only when it is NaN, so these tests skip the move
                // for that step if the path returns NaN.
                if (spot.x != spot.x) { spotIsNaN = true; }
                if (spot.y != spot.y) { spotIsNaN = true; }
                if (spot.z != spot.z) { spotIsNaN = true; }
                if (!spotIsNaN)
                {
                    transform.position = this.neb.originalPosition + spot;
                    if (printing)
                    {
                        op.path.debugPoints();
                    }
                    Vector3 diff = transform.parent.transform.position + spot;
                    if (diff.x != diff.x)
                    {
                        diff.x = -1000f;
                    }
                    if (diff.y != diff.y)
                    {
                        diff.y = 0f;
                    }
                    // Flips the sprite by path travel. If spot.x grows from 10 to 12, the scale
                    // becomes (-1, 1); an unchanged x keeps the current scale.
                    if (oldPosition.x < spot.x)
                    {
                        transform.localScale = new Vector2(-1f, 1f);
                    }
                    else if (oldPosition.x > spot.x)
                    {
                        transform.localScale = new Vector2(1f, 1f);
                    }
                    oldPosition = spot;
                }
            }
            else
            {
                rb.velocity = Vector2.zero;
            }

            {
                // Sight is clear only if no scenery or CloudPlatform collider lies between the
                // enemy and the player. Player.instance must exist here.
                seePlayer = Physics2D.Linecast(transform.position, Player.instance.transform.position, LayerMask.GetMask("scenery", "CloudPlatform")).collider == null;
            }

            // The post-shot wait overrides any other state.
            if (idleTime > 0)
                state = STATE.IDLE;

            switch (state)
            {
                case STATE.IDLE:
                    if (ad.isVisible())
                    {
                        if (printing)
                        {
                            print(seePlayer);
                        }
                        // An alert needs the enemy on screen, a clear line of sight, no alert yet
                        // for this sighting, alertDelay at zero and no post-shot wait.
                        // DoneAlerting is set as the animation's callback and switches back to
                        // flying.
                        if (seePlayer == true && alerted == false && alertDelay == 0 && idleTime == 0)
                        {
                            alerted = true;
                            alertDelay = 120;
                            ae.init(alertSprites, 15, false);

                            alerting = true;
                            ae.cb = DoneAlerting;
                        }
                    }
                    if (seePlayer == false)
                    {
                        alerted = false;
                    }

                    // Begins an aim. It records when the path pause began (only if no pause is
                    // already being timed) and schedules StartShooting. Inside the IDLE case the
                    // state checks always pass, so the tests that matter are sight and idleTime.
                    if (seePlayer == true && state != STATE.AIMING && state != STATE.FIRING && idleTime == 0)
                    {
                        if (pauseTime == 0f)
                        {
                            pauseTime = Time.timeSinceLevelLoad;
                        }
                        state = STATE.AIMING;
                        if (justIdled == true)
                        {
                            Invoke("StartShooting", 0.1f);
                            justIdled = false;
                        }
                        else
                        {
                            Invoke("StartShooting", 0.5f);
                        }
                        alertDelay = 120;
                    }
                    break;
                case STATE.ALERT:
                    break;
                case STATE.AIMING:
                    // Losing sight during the aim delay or the draw aborts the shot through Idle,
                    // which cancels the pending Invokes.
                    if (seePlayer == false)
                    {
                        Idle();
                    }
                    break;
                case STATE.FIRING:
                    break;
                case STATE.RELOADING:
                    break;
                default:
                    break;
            }

            #region Heart Spawning
            // Hearts rise at 25 units/s from a point 15 units to one side and 15 up. The side
            // offset is jittered by the int Random.Range(-5, 5), which yields -5 to 4. One heart
            // spawns every 18 steps while aiming, firing or waiting.
            if (state == STATE.AIMING || state == STATE.FIRING || idleTime > 0)
            {
                if (heartTimer == 0)
                {
                    if (transform.localScale.x > 0f)
                    {
                        GameObject heart = Instantiate(heartParticle, transform.position + new Vector3(-15 + UnityEngine.Random.Range(-5, 5), 15f), Quaternion.identity);
                        heart.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 25, 0);
                        heartTimer = 18;
                    }
                    else if (transform.localScale.x < 0f)
                    {
                        GameObject heart = Instantiate(heartParticle, transform.position + new Vector3(15 + UnityEngine.Random.Range(-5, 5), 15f), Quaternion.identity);
                        heart.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 25, 0);
                        heartTimer = 18;
                    }
                }
            }
            #endregion

            #region Aim bow towards player.

            Vector3 playerpos = Player.instance.transform.position;

            // Builds a rotation whose forward axis points from the player to the bow, with
            // Vector3.forward as up. Its x and y parts are zeroed, so only the z angle below is
            // used.
            Quaternion lookRot = Quaternion.LookRotation(Bow.transform.position - playerpos, Vector3.forward);
            lookRot.x = 0;
            lookRot.y = 0;

            // Leaving the bow alone in FIRING keeps its angle fixed for the 0.2 s between
            // FiringState and Shoot.
            if (state != STATE.FIRING)
            {
                // Each step, the bow's z angle is passed with the target and 5 to
                // Utils.slideAngleDegrees. The target angle is negated when the body takes scale x
                // = -1, because the sprite is mirrored.
                if (eph.isPlayerInFront(true) && seePlayer == true)
                {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                    Bow.localScale = new Vector3(1f, 1f, 1f);
                    float angle_ = Bow.rotation.eulerAngles.z;
                    angle_ = Utils.slideAngleDegrees(angle_, -lookRot.eulerAngles.z - 90, 5f);
                    Bow.eulerAngles = new Vector3(0, 0, angle_);
                    if (printing)
                    {
                        print(lookRot.eulerAngles);
                    }
                }
                else if (eph.isPlayerInFront(false) && seePlayer == true)
                {
                    transform.localScale = new Vector3(1f, 1f, 1f);
                    Bow.localScale = new Vector3(1f, 1f, 1f);
                    float angle_ = Bow.rotation.eulerAngles.z;
                    angle_ = Utils.slideAngleDegrees(angle_, lookRot.eulerAngles.z - 90, 5f);
                    Bow.eulerAngles = new Vector3(0, 0, angle_);
                    if (printing)
                    {
                        print(lookRot.eulerAngles);
                    }
                }
                else
                {
                    // A player who is visible by linecast but passes neither front test counts as
                    // unseen, and the bow tweens back to level over 0.25 s.
                    seePlayer = false;
                    aiming = false;
                    Bow.transform.DORotate(Vector3.zero, 0.25f, RotateMode.Fast);
                }
            }
            #endregion
            #region Rotate hand with rotation of bow.
            // The hand follows the bow's angle in the same way, but only while a shot is in
            // progress.
            if (state == STATE.AIMING || state == STATE.FIRING)
            {
                float angle_ = hand.rotation.eulerAngles.z;
                angle_ = Utils.slideAngleDegrees(angle_, Bow.rotation.eulerAngles.z, 5f);

                hand.eulerAngles = new Vector3(0, 0, angle_);
            }
            #endregion

            //Appear/Disappear.
            if (this.ad != null)
            {
                // Off screen, the body sprite and bow are hidden and the animation stops. The
                // return ends the step, but all the logic above has already run.
                if (!ad.isVisible())
                {
                    this.ae.enabled = false;
                    sr.sprite = null;
                    this.Bow.GetComponent<SpriteRenderer>().enabled = false;
                    return;
                }
                else
                {
                    this.ae.enabled = true;
                    this.Bow.GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }
        else
        {
            Player target = Player.instance;

            // A dead enemy deactivates once the player is more than Level.chunkMaxSize + 10 units
            // above it.
            float off = target.transform.position.y - transform.position.y;

            if (off > Level.chunkMaxSize + 10)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the enemy to patrol by cancelling every pending Invoke and hand tween, then hiding
    /// and resetting the hand. If a shot was under way, it adds the time spent away from IDLE to
    /// the path's start time. After a reload it also starts a 30-step wait.
    /// </summary>
    void Idle()
    {
        CancelInvoke();
        hand.DOKill();
        this.hand.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        hand.transform.localPosition = new Vector3(24f, 7f, 0f);
        if (state != STATE.IDLE)
        {
            if (seePlayer == true && state != STATE.AIMING && state != STATE.FIRING)
            {
                StartShooting();
            }
            // The flying loop is restored unless the alert animation is still running; in that
            // case the alert's callback restores it.
            if (alerting == false)
            {
                ae.init(flySprites, 15, true);
            }

            float pauseDuration = Time.timeSinceLevelLoad - pauseTime;
            if (op != null && op.path != null)
            {
                op.path.addToStartTime(pauseDuration);
            }
            pauseTime = 0;


            if (shouldWait == true)
            {
                shouldWait = false;
                this.idleTime = 30;
                justIdled = true;
            }
            state = STATE.IDLE;
        }
    }


    /// <summary>
    /// Hides the hand and, outside IDLE, restores the flying loop unless the alert is still
    /// playing.
    /// </summary>
    void HideHand()
    {
        this.hand.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        if (state != STATE.IDLE)
        {
            if (alerting == false)
            {
                ae.init(flySprites, 15, true);
            }
        }
    }

    /// <summary>
    /// Sets up the shot timeline from this call. The hand slides to its local origin over 0.6 s and
    /// then PullBack animates it. FIRING begins at 0.8 s, Shoot fires at 1 s, Reload follows 0.2 s
    /// later, and Idle runs 0.4 s after that.
    /// </summary>
    void StartShooting()
    {
        state = STATE.AIMING;
        ae.init(noArmsSprites, 15, true);
        this.hand.gameObject.GetComponent<SpriteRenderer>().enabled = true;
        this.hand.GetComponent<SpriteRenderer>().sprite = arrowHandSprite;
        hand.eulerAngles = new Vector3(hand.eulerAngles.x, hand.eulerAngles.y, 45);

        // For bow angles of 270 or more, the hand starts from (16, -2).
        if (Bow.eulerAngles.z >= 270)
        {
            if (Bow.eulerAngles.z <= 360)
            {
                hand.localPosition = new Vector3(16f, -2f, 0f);
            }
        }

        hand.DOLocalMove(Vector3.zero, 0.6f, false).OnComplete(PullBack);

        Invoke("FiringState", 0.8f);
        Invoke("Shoot", 1f);
    }
    void FiringState()
    {
        state = STATE.FIRING;
    }


    void PullBack()
    {
        this.hand.GetComponent<AnimatedElement>().enabled = true;
        this.hand.GetComponent<AnimatedElement>().start();
    }

    void Shoot()
    {
        print("shoot");
        state = STATE.FIRING;
        this.hand.GetComponent<AnimatedElement>().enabled = false;
        this.hand.GetComponent<SpriteRenderer>().sprite = emptyHandSprite;
        if (transform.localScale.x < 0f)
        {
            // With scale x < 0, velocity is (cos z, -sin z) * arrowSpeed, so z = 30 gives about
            // (173, -100) at the default 200. The arrow is flipped to match.
            GameObject arrow = Instantiate(this.Arrow, Bow.position, Quaternion.Euler(-Bow.rotation.eulerAngles));
            arrow.transform.localScale = new Vector2(-1f, 1f);
            arrow.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(Bow.rotation.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(-Bow.rotation.eulerAngles.z * Mathf.Deg2Rad)) * arrowSpeed;
        }
        else
        {
            // With the other facing, velocity is -(cos z, sin z) * arrowSpeed, so z = 0 sends the
            // arrow left at 200.
            GameObject arrow = Instantiate(this.Arrow, Bow.position, Bow.rotation);
            arrow.GetComponent<Rigidbody2D>().velocity = -new Vector2(Mathf.Cos(-Bow.rotation.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(Bow.rotation.eulerAngles.z * Mathf.Deg2Rad)) * arrowSpeed;
        }

        
        // Recoil moves the hand to (6, 3) for angles of 270 or more, and otherwise to (9.5, -8).
        if (Bow.eulerAngles.z >= 270)
        {
            if (Bow.eulerAngles.z <= 360)
            {
                hand.DOLocalMove(new Vector2(6f, 3), 0.2f, false);
            }
            else
            {
                hand.DOLocalMove(new Vector2(9.5f, -8f), 0.2f, false);
            }
        }
        else
        {
            hand.DOLocalMove(new Vector2(9.5f, -8f), 0.2f, false); 
        }

        Invoke("Reload", 0.2f);
    }

    /// <summary>
    /// Plays the reload sprites once. shouldWait makes the Idle call 0.4 s later start the
    /// post-shot wait, and alertDelay 120 stops the alert from replaying right away.
    /// </summary>
    void Reload()
    {
        this.hand.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        hand.transform.localPosition = new Vector3(24f, 7f, 0f);

        ae.init(reloadSprites, 15, false);

        shouldWait = true;
        Invoke("Idle", 0.4f);

        alertDelay = 120;
    }

    /// <summary>
    /// Animation callback set when the alert starts; it ends the alert and resumes the flying loop.
    /// </summary>
    void DoneAlerting()
    {
        alerting = false;
        ae.init(flySprites, 15, true);
    }

    /// <summary>
    /// Each contact with a Player-tagged object is tested for a stomp. The contact normal must not
    /// point up (its dot with down is at least 0), and the player's velocity change must point
    /// mostly down (normalized dot with down above 0.2, within about 78 degrees of straight down).
    /// A stomp kills the enemy and ends the loop; any other contact calls StartDeath.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Contains("Player") && neb.dead == false)
        {

            foreach (ContactPoint2D contact in collision.contacts)
            {
                Debug.DrawLine(contact.point, contact.point + contact.normal * 50, Color.magenta, 1);
                Debug.DrawLine(contact.point, contact.point + Player.instance.DeltaVelocity.normalized * 50, Color.green, 1);

                Debug.DrawLine(contact.point, contact.point + contact.normal * 50, Color.magenta, 1);
                Debug.DrawLine(contact.point, contact.point + Player.instance.DeltaVelocity.normalized * 50, Color.green, 1);

                if (Vector3.Dot(contact.normal, new Vector3(0, -1)) >= 0 && Vector2.Dot(Player.instance.DeltaVelocity.normalized, Vector2.down) > 0.2f)
                { 
                    SoundManager.instance.playSound("enemy_hit3", 0.8f);
                    gameObject.layer = LayerMask.NameToLayer("passableEnemy");

                    Vector3 velocity = collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity;
                    // The bounce is 300 up and 100 sideways, in the sign of the player's
                    // CurrentHorizontalVel. Mathf.Sign of 0 is 1, so a still player is pushed
                    // right.
                    velocity.y = 300f;
                    velocity.x = Mathf.Sign(velocity.x) * 100f;
                    velocity.x = Mathf.Sign(collision.collider.gameObject.GetComponentInParent<Player>().CurrentHorizontalVel) * 100f;
                    collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity = velocity;
                    
                    

                    Instantiate(stompEffectPrefab, Player.instance.transform.position + new Vector3(0, -10), Quaternion.identity);
                    Player.instance.ReplenishJumpCount();
                    Shake.Instance.DoShakeRotation(0.2f, 3f, 100);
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
    /// <summary>
    /// Stops pending shots and marks the enemy dead, so FixedUpdate takes the dead branch. It then
    /// launches the body up at 200 under gravity scale 100, with every collider off so it touches
    /// nothing as it drops.
    /// </summary>
    void Die()
    {
        CancelInvoke();
        neb.dead = true;
        ae.enabled = false;
        rb.gravityScale = 100;
        rb.isKinematic = false;
        rb.velocity = new Vector3(0, 200, 0);
        foreach (Collider2D c in GetComponents<Collider2D>())
        {
            c.enabled = false;
        }
    }

}
