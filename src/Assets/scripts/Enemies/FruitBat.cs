/*
 * A flying enemy that crosses the level horizontally at a constant speed, turns around on walls,
 * and can be stomped by the player. FixedUpdate sets the velocity each physics tick and handles
 * visibility. The trigger callbacks call switchDirection, which uses a delay counter (counted down
 * in FixedUpdate) to limit how often the bat can turn. When the player touches the bat, either the
 * player dies or, on a downward stomp, the player bounces and Die is called. Die sets the dead
 * flag on NewEnemyBase, so FixedUpdate stops moving the bat and deactivates it once the player is
 * far enough above.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class FruitBat : MonoBehaviour
{
    public enum STATE
    {
        IDLE,
        CHASING,
        EATING,
        RETURNING
    }
    /// <summary>
    /// Starts as IDLE, the enum's first value, and only the IDLE branch sets a velocity.
    /// </summary>
    STATE state;

    private NewEnemyBase neb;
    AppearDisappear ad;
    SpriteRenderer sr;
    AnimatedElement ae;
    Rigidbody2D rb;

    public GameObject stompEffectPrefab;

    public Sprite deadSprite;

    private LayerMask fruitMask;
    float flySpeed = 20.0f;
    float fatFlySpeed = 15.0f;
    public bool goingRight = true;
    /// <summary>
    /// Remaining physics ticks before switchDirection may flip again; set to 10 on each flip.
    /// </summary>
    int delay;
    void Start()
    {
        fruitMask = LayerMask.GetMask("fruit");
        ad = GetComponent<AppearDisappear>();
        sr = GetComponent<SpriteRenderer>();
        ae = GetComponent<AnimatedElement>();
        rb = GetComponent<Rigidbody2D>();
        neb = GetComponent<NewEnemyBase>();

    }



    void FixedUpdate()
    {
        if (!neb.dead)
        {
            if (delay>0)
            {
                delay--;
            }

            switch (state)
            {
                case STATE.IDLE:
                    // Overwritten every tick, so the bat keeps 20 units per second horizontally
                    // with no vertical drift, signed by goingRight.
                    rb.velocity = new Vector2(goingRight ? flySpeed : -flySpeed , 0);
                    Collider2D[] coll = Physics2D.OverlapCircleAll(transform.position, 20, fruitMask);
                    foreach (var item in coll)
                    {

                    }
                    break;
                case STATE.CHASING:
                    break;
                case STATE.EATING:
                    break;
                case STATE.RETURNING:
                    break;
                default:
                    break;
            }

            // With no AppearDisappear component the animation is never toggled here; while hidden
            // the sprite is cleared and the animator stopped.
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
            // Once dead, the bat is deactivated when the player is more than chunkMaxSize + 10
            // above it: with the player at y 500 and the bat at y 380 the height is 120, which
            // deactivates only if chunkMaxSize is below 110.
            float height = Player.instance.transform.position.y - transform.position.y;
            if (height > Level.chunkMaxSize + 10)
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Only an idle bat turns on contact with scenery or cloud platforms.
        if (state != STATE.IDLE)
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
        if (state != STATE.IDLE)
            return;
        LayerMask mask = LayerMask.GetMask("scenery", "CloudPlatform");
        LayerMask scenery = LayerMask.GetMask("scenery");
        LayerMask clouds = LayerMask.GetMask("CloudPlatform");
        if (Utils.IsLayerInMask(scenery, coll.gameObject.layer) || Utils.IsLayerInMask(clouds, coll.gameObject.layer))
        {
            switchDirection();
        }
    }

    /// <summary>
    /// Flipping localScale.x mirrors the sprite and its colliders together. The 10-tick delay keeps
    /// OnTriggerStay2D from flipping back and forth while the bat is still overlapping the same
    /// wall.
    /// </summary>
    void switchDirection()
    {
        if (delay == 0)
        {
            Vector3 ls = transform.localScale;
            ls.x *= -1;

            transform.localScale = ls;
            goingRight = !goingRight;
            delay = 10;
        }
    }



    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Contains matches any tag that includes "Player", and a dead bat ignores the player.
        if (collision.gameObject.tag.Contains("Player") && !neb.dead)
        {
            foreach (var contact in collision.contacts)
            {
                Debug.DrawLine(contact.point, contact.point + contact.normal * 50, Color.magenta, 1);
                Debug.DrawLine(contact.point, contact.point + Player.instance.DeltaVelocity.normalized * 50, Color.green, 1);
                Debug.DrawLine(contact.point, contact.point + contact.normal * 50, Color.magenta, 1);
                Debug.DrawLine(contact.point, contact.point + Player.instance.DeltaVelocity.normalized * 50, Color.green, 1);
                #region using normal
                // A contact normal with a positive y component makes the dot with down negative
                // and kills the player. For example, normal (0,1) gives -1 and kills the player,
                // while normal (0,-1) gives 1 and falls through to the stomp test.
                if (Vector3.Dot(contact.normal, new Vector3(0, -1)) < 0)
                {
                    //HIT
                    Player.instance.StartDeath();
                }
                else if (Vector2.Dot(Player.instance.DeltaVelocity.normalized, Vector2.down) > 0.2f)
                {
                    // A stomp needs the player's motion direction to point mostly downward:
                    // normalized (0.6,-0.8) dots to 0.8 and counts, while (1,0) dots to 0 and
                    // kills the player instead.
                    SoundManager.instance.playSound("enemy_hit3", 0.8f);
                    //Die, bounce upwards on stomp
                    gameObject.layer = LayerMask.NameToLayer("passableEnemy");
                    Vector3 pv = collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity;
                    pv.y = 300;
                    pv.x = Mathf.Sign(pv.x) * 100;

                    // Only this assignment of x takes effect. Mathf.Sign returns 1 for zero, so a
                    // player with no horizontal speed bounces right at 100, while y is set to 300.
                    pv.x = Mathf.Sign(collision.collider.gameObject.GetComponentInParent<Player>().CurrentHorizontalVel) * 100;

                    collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity = pv;


                    //SpawnParticles
                    Instantiate(stompEffectPrefab, Player.instance.transform.position + new Vector3(0, -10, 0), Quaternion.identity);

                    //Screenshake

                    Player.instance.ReplenishJumpCount();

                    Shake.Instance.DoShakeRotation(.2f, 3f, 100);

                    //ScreenFlash
                    ScreenFlash.instance.flashScreen();

                    Die();
                    // Leaving the contact loop ensures the bounce and Die run once per collision
                    // even with several contact points.
                    break;
                }
                else
                {
                    // Contacts that are neither from above nor a downward stomp kill the player.
                    Player.instance.StartDeath();
                }
                #endregion
            }

        }
    }

    /// <summary>
    /// Die marks the bat dead, shows the dead sprite, and launches it upward at 200 with gravity
    /// scale 100 so it drops quickly. Disabling every collider lets it fall through scenery and the
    /// player until FixedUpdate deactivates it.
    /// </summary>
    void Die()
    {
        neb.dead = true;
        ae.enabled = false;
        rb.gravityScale = 100;
        rb.isKinematic = false;
        rb.velocity = new Vector3(0, 200, 0);
        sr.sprite = deadSprite;

        Collider2D[] coll = GetComponents<Collider2D>();
        foreach (var item in coll)
        {
            item.enabled = false;
        }
    }

}
