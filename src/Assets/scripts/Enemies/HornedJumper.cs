/*
 * A ground enemy that walks along ledges, leaps when the player is in front, flips upside down,
 * dives and gets stuck on landing. While stuck, a stomp from above kills it. The states advance
 * through WALKING, PREPARING, GOING_UP, ROTATE, GOING_DOWN and STUCK, then back to WALKING.
 * FixedUpdate drives the state machine through updateMovement, and animation-end callbacks set in
 * ae.cb (jump, finishedRotating, startWalking) move it between states. A scenery collision sets
 * STUCK, and Invoke("recover") starts the recovery. finishedRotating and recover shift every
 * collider offset by +3.5 and -3.5, so the two must stay paired. Death goes through the dead flag
 * on NewEnemyBase.
 */
using UnityEngine;
using DG.Tweening;

public class HornedJumper : MonoBehaviour
{
    public enum STATE
    {
        WALKING,
        PREPARING,
        GOING_UP,
        ROTATE,
        GOING_DOWN,
        STUCK,
        RECOVERING,
        DYING
    }
    STATE state;

    private NewEnemyBase neb;
    AppearDisappear ad;
    SpriteRenderer sr;
    AnimatedElement ae ;
    Rigidbody2D rb;
    EnemyPlayerHelper eph;

    public bool goingUp;
    public LayerMask layermask;

    public GameObject stompEffectPrefab;

    public AnimatedElement puffAnimatedElement;

    public Sprite[] walkingSprites;
    public Sprite[] upsideSprites;
    public Sprite[] prepareSprites;
    public Sprite[] stuckSprites;
    public Sprite[] recoverySprites;
    public Sprite deadSprite;
   
    public int walkingFPS;

    /// <summary>
    /// Remaining physics ticks before switchDirection may flip again.
    /// </summary>
    bool jumping;

    public Vector2 leftBottomPoint;
    public Vector2 rightTopPoint;

    int delay;

    /// <summary>
    /// Height recorded when the jump is prepared, used to judge how high the jump rose.
    /// </summary>
    float startingY;

    public bool goingRight = true;
    void Start()
    {
        ad = GetComponent<AppearDisappear>();
        sr = GetComponent<SpriteRenderer>();
        ae = GetComponent<AnimatedElement>();
        rb = GetComponent<Rigidbody2D>();
        eph = GetComponent<EnemyPlayerHelper>();
        ae.init(walkingSprites, walkingFPS, true );
    }

    void FixedUpdate()
    {
        // The NewEnemyBase reference is fetched here rather than in Start.
        if (neb == null)
        {
            neb = GetComponent<NewEnemyBase>();
        }
        // While hidden the whole tick is skipped, including the dead-body deactivation check.
        if (ad != null )
        {
            if (!ad.isVisible())
            {
                sr.sprite = null;
                return;
            }
        }
        if (!neb.dead){
            updateMovement();

        }
        else
        {
            // Once dead, the state is pinned to DYING, and the enemy deactivates when the player
            // is more than chunkMaxSize + 10 above it.
            state = STATE.DYING;
            float height = Player.instance.transform.position.y - transform.position.y;
            if (height > Level.chunkMaxSize + 10)
            {
                gameObject.SetActive(false);
            }
        }
    }

    void updateMovement()
    {
        LayerMask layerMask = LayerMask.GetMask("scenery", "CloudPlatform");
        Vector3 pv = rb.velocity;

        if(delay > 0)
        {
            delay--;
        }

           
        if (state == STATE.WALKING){
            // The ledge probe's x offset scales with localScale.x, so it always sits ahead of the
            // feet. At (100,50) with scale x 1, the box spans (113,25) to (115,35). Finding no
            // scenery or cloud platform there means a drop, so the enemy turns around.
            Vector2 lbp = (Vector2)transform.position + new Vector2(transform.localScale.x * 13 , -25);
            Vector2 rtp = (Vector2)transform.position + new Vector2(transform.localScale.x * 15, -15);

            Collider2D hit = Physics2D.OverlapArea(lbp, rtp, layerMask);
            Debug.DrawLine(lbp, rtp, Color.blue);
            if (hit == null && state == STATE.WALKING)
                switchDirection();
			
            pv.x = goingRight == true ? 20 : -20;
        }
        // Horizontal motion stops while preparing, stuck or recovering, and vertical motion is
        // left to physics.
        if (state == STATE.PREPARING || state == STATE.RECOVERING || state == STATE.STUCK)
        {
            pv.x = 0;
        }

        // A jump starts only from WALKING, when the player is in front and scenery lies inside the
        // configured area. The prepare animation's end calls jump, and the current height is saved
        // as startingY.
        if (eph != null && eph.isPlayerInFront(goingRight)){
            Vector2 lbp = (Vector2)transform.position + leftBottomPoint;
            Vector2 rtp = (Vector2)transform.position + rightTopPoint;
            Collider2D hit = Physics2D.OverlapArea(lbp, rtp, layerMask);
            Debug.DrawLine(lbp, rtp, Color.red);
            if (hit != null && state == STATE.WALKING)
            {
                ae.cb = jump;
                ae.init(prepareSprites, 15, false);
                state = STATE.PREPARING;
                startingY = transform.position.y;
            }
        }
        // The apex is detected when vertical speed turns negative. A rise of more than 40 flips
        // and dives: with startingY 100, an apex at 150 gives 50 and rotates, while an apex at 130
        // just resumes walking.
        if (state == STATE.GOING_UP && pv.y < 0)
        {
            goingUp = false;

            if (transform.position.y - startingY>40){
                state = STATE.ROTATE;
                ae.cb = finishedRotating;
                ae.init(upsideSprites, 20, false);
            }
            else{
                state = STATE.WALKING;
                startWalking();
            }

            pv.x = 0;
        }

        if (state == STATE.ROTATE)
        {
            // During the flip animation y velocity is forced to 0.5 * 9.81 * 6, about 29.4, every
            // tick, so the enemy drifts slowly upward instead of falling.
            pv.y = 0.5f * 9.81f * 6;
        }

        if (state == STATE.GOING_DOWN)
        {
            // The dive speeds up 20% per tick and is clamped to 500: -100 becomes -120, then -144,
            // until it reaches -500.
            pv.y *= 1.2f;
            pv.y = Mathf.Clamp(pv.y, -500, 500);
        }

        rb.velocity = pv;
    }

    /// <summary>
    /// Called when the upside-down animation ends, starting the dive. The +3.5 collider offset here
    /// is undone by recover.
    /// </summary>
    void finishedRotating()
    {
        state = STATE.GOING_DOWN;
        Collider2D[] coll = GetComponents<Collider2D>();
        foreach (var item in coll)
        {
            item.offset += new Vector2(0, 3.5f);
        }

    }

    /// <summary>
    /// Vector2.right.x is 1, so horizontal speed is 90 times localScale.x, for example ±90 in the
    /// facing direction at scale ±1, and the vertical launch is 400.
    /// </summary>
    void jump()
    {
        Vector3 rbv = rb.velocity;
        rbv.y = 400;
        rbv.x = 90f * Vector2.right.x  * transform.localScale.x;
        rb.velocity = rbv;
        state = STATE.GOING_UP;

     
    }

    /// <summary>
    /// Called by name through Invoke two seconds after getting stuck, so renaming it breaks
    /// recovery without a compile error. The state stays STUCK through the recovery animation until
    /// startWalking runs, with a 150 upward nudge.
    /// </summary>
    void recover()
    {
        Collider2D[] coll = GetComponents<Collider2D>();
        foreach (var item in coll)
        {
            item.offset += new Vector2(0, -3.5f);
        }
        ae.cb = startWalking;
        ae.init(recoverySprites, 20, false);
        Vector3 v = rb.velocity;
        v.y = 150;
        rb.velocity = v;
    }

    /// <summary>
    /// Only a walking enemy turns on contact with scenery or cloud platforms.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (state != STATE.WALKING)
            return;
        LayerMask mask = LayerMask.GetMask("scenery", "CloudPlatform");
        LayerMask scenery = LayerMask.GetMask("scenery");
        LayerMask clouds = LayerMask.GetMask("CloudPlatform");
        if (Utils.IsLayerInMask(scenery, coll.gameObject.layer) || Utils.IsLayerInMask(clouds, coll.gameObject.layer))
        {
            switchDirection();
        }

    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (state != STATE.WALKING)
            return;
        LayerMask mask = LayerMask.GetMask("scenery", "CloudPlatform");
        LayerMask scenery = LayerMask.GetMask("scenery");
        LayerMask clouds = LayerMask.GetMask("CloudPlatform");
        if (Utils.IsLayerInMask(scenery, coll.gameObject.layer) || Utils.IsLayerInMask(clouds, coll.gameObject.layer))
        {
            switchDirection();
        }
    }

    void OnCollisionEnter2D(Collision2D coll){
        // Touching the player kills the player in every state except STUCK. While STUCK, a living
        // enemy is stomped when the player's centre is above its own.
        if (coll.collider.tag == "Player"){
            if (state == STATE.STUCK){
                if (Player.instance.transform.position.y > transform.position.y && !GetComponent<NewEnemyBase>().dead){
                    die();
                    SoundManager.instance.playSound("enemy_hit3", 0.8f);
                    Vector3 pv = Player.instance.GetComponent<Rigidbody2D>().velocity;
                    pv.y = 200;
                    pv.x = Mathf.Sign(pv.x) * 100;

                    // Only this assignment of x takes effect: ±100 from the player's
                    // CurrentHorizontalVel sign, with zero counting as positive, while y is set to
                    // 200.
                    pv.x = Mathf.Sign(Player.instance.CurrentHorizontalVel) * 100;
                    Player.instance.GetComponent<Rigidbody2D>().velocity = pv;

                    //SpawnParticles
                    Instantiate(stompEffectPrefab, Player.instance.transform.position + new Vector3(0, -10, 0), Quaternion.identity);

                    //Screenshake

                    Player.instance.ReplenishJumpCount();

                    Shake.Instance.DoShakeRotation(.2f, 3f, 100);

                    //ScreenFlash
                    ScreenFlash.instance.flashScreen();
                }
                else
                    Player.instance.StartDeath();
            }
            else {
                Player.instance.StartDeath();
            }
        }
        // Landing on scenery or a cloud platform only matters during the dive. The mass of 10000
        // keeps the player from pushing the stuck enemy, and recover runs two seconds later.
        LayerMask scenery = LayerMask.GetMask("scenery", "CloudPlatform");
        if (Utils.IsLayerInMask(scenery, coll.collider.gameObject.layer))
        {
            if (state == STATE.GOING_DOWN)
            {
                ae.init(stuckSprites, 10, true);
                state = STATE.STUCK;
                SoundManager.instance.playSound("wooly_beast_impact", 0.8f);
                Shake.Instance.DoShakeRotation(.2f, 1.5f, 100);
                rb.mass = 10000;
                Invoke("recover", 2);
                puffAnimatedElement.start();

              
                
            }
        }

		

    }

    /// <summary>
    /// Restores the normal mass of 100 that getting stuck raised to 10000, and restarts the looping
    /// walk animation.
    /// </summary>
    void startWalking()
    {
        rb.mass = 100;
        state = STATE.WALKING;
        ae.init(walkingSprites, walkingFPS, true);
    }

    /// <summary>
    /// Same 10-tick guard as the bat, so repeated trigger contacts on one wall cause a single turn.
    /// </summary>
    void switchDirection()
    {
        if (delay == 0){
            Vector3 ls = transform.localScale;
            ls.x *= -1;

            transform.localScale = ls;
            goingRight = !goingRight;
            delay = 10;
        }

    }

    /// <summary>
    /// Marks the enemy dead, disables all colliders so it falls through everything, and pops it up
    /// at 200 with gravity scale 100 and no horizontal speed before switching to the dead sprite.
    /// </summary>
    public void die()
    {
        Collider2D[] coll = GetComponents<Collider2D>();
        GetComponent<NewEnemyBase>().dead = true;
        foreach (var item in coll)
        {
            item.enabled = false;
        }

        GetComponent<Rigidbody2D>().gravityScale = 100;
        GetComponent<Rigidbody2D>().isKinematic = false;
        Vector3 pv = GetComponent<Rigidbody2D>().velocity;
        pv.y = 200;
        pv.x = 0;
        GetComponent<Rigidbody2D>().velocity = pv;

        ae.enabled = false;
        
            neb.dead = true;
            sr.sprite = deadSprite;
        
           
    }
}
