/*
 * Runs a walking enemy that patrols a ledge, turns at edges, and fires a BigSnowball at a player
 * who is roughly level with it and in front of it. FixedUpdate senses ground, room ahead and the
 * player, then moves according to state. ShootWait starts a chain of Invoke calls (Shoot,
 * ShootComplete, ShootPause, Cooldown) that spawns the snowball, resumes walking and re-arms
 * canShoot. Facing is held both in state and in the sign of localScale.x, and the code changes the
 * two together. A stomp from above calls Die; the body then falls and is deactivated once the
 * player is far above.
 */
using UnityEngine;

public class BigWoolyTrunky : MonoBehaviour {
    /// <summary>
    /// LEFT and RIGHT are walking states; SHOOTING holds the enemy still while the shooting
    /// animation plays.
    /// </summary>
    public enum STATE {
        LEFT,
        RIGHT,
        SHOOTING,
        SHOOTWAIT,
        DEAD

    };

    public STATE state = STATE.RIGHT;
    public float detectionDistance = 180;
    public float Speed = 20;
    public float SnowballSpeed = 200;
    public GameObject stompEffectPrefab;
    public float halfWidth;
    public float groundDistance;
    public bool rightGrounded;
    public bool leftGrounded;
    public Vector2 SnowballSpawn;
    public GameObject Snowball;
    public bool canShoot = true;
    public bool roomToShoot = true;
    AppearDisappear ad;
    SpriteRenderer sr;

    public Sprite[] walkingSprites;
    public int walkingFPS;
    public Sprite[] shootingSprites;
    public int shootingFPS;
    public Sprite deadSprite;

    protected FrameAnimation walkingAnimation = new FrameAnimation();
    protected FrameAnimation shootingAnimation = new FrameAnimation();

    // Use this for initialization
    void Start()
    {
        // Look for sprite renderer
        sr = GetComponent<SpriteRenderer>();
        ad = GetComponent<AppearDisappear>();

        // setup animations
        walkingAnimation.Init(walkingSprites, walkingFPS, true);
        shootingAnimation.Init(shootingSprites, shootingFPS, false);
    }

    public bool printing = false;
    bool Dead = false;
    /// <summary>
    /// Only a living enemy in a walking state can start a shot, so calls made while shooting are
    /// ignored. From this call, the snowball spawns at 0.625 s, walking resumes at 1.25 s
    /// (ShootComplete plus its 0.25 s delay), and canShoot returns at 3.25 s.
    /// </summary>
    public void ShootWait()
    {
        if (state == STATE.RIGHT || state == STATE.LEFT)
        {
            if (Dead == false)
            {
                canShoot = false;
                shootingAnimation.Reset();
                state = STATE.SHOOTING;
                SoundManager.instance.playSoundInRange("wooly_trunky_birth", transform.position, 0.8f);
                Invoke("Shoot", 0.625f);
                Invoke("ShootComplete", 1f);
            }
        }
    }

    void Shoot() {
        if (Dead == false)
        {
            // The spawn offset's x is mirrored by localScale.x so the snowball appears on the
            // facing side; z is offset by 1.
            GameObject newSnowball = GameObject.Instantiate(Snowball, transform.position + new Vector3(SnowballSpawn.x * transform.localScale.x, SnowballSpawn.y, 1), Quaternion.identity);
            newSnowball.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.localScale.x * SnowballSpeed, 0);
            SoundManager.instance.playSoundInRange("wooly_trunky_fire_big", transform.position, 0.8f);

            // goingRight sets the snowball's roll direction, and BigSnowball's FixedUpdate
            // replaces the x velocity set above with its own speed.
            if (transform.localScale.x > 0)
            {
                newSnowball.GetComponent<BigSnowball>().goingRight = true;
            }
            else
            {
                newSnowball.GetComponent<BigSnowball>().goingRight = false;
            }
        }
    }

    void ShootComplete() {
        Invoke("ShootPause", 0.25f);
    }

    void ShootPause() {
        if (Dead == false)
        {
            // State is set opposite to the facing so ChangeDirection flips it back. Facing right
            // gives LEFT here, then ChangeDirection sets RIGHT with scale (1, 1), so walking
            // resumes in the facing direction.
            if (transform.localScale.x > 0)
            {
                state = STATE.LEFT;
            }
            else
            {
                state = STATE.RIGHT;
            }

            ChangeDirection();
            Invoke("Cooldown", 2);
        }
    }

    void Cooldown() {
        canShoot = true;
    }

    /// <summary>
    /// Acts only in walking states; it stops the body and swaps state and localScale together.
    /// </summary>
    public void ChangeDirection() {
        if (state == STATE.RIGHT || state == STATE.LEFT)
        {
            if (Dead == false)
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;

                if (state == STATE.LEFT)
                {
                    state = STATE.RIGHT;
                    transform.localScale = new Vector2(1, 1);
                }
                else if (state == STATE.RIGHT)
                {
                    state = STATE.LEFT;
                    transform.localScale = new Vector2(-1, 1);
                }
            }
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(Utils.Vector2to3(transform.position) + new Vector3(SnowballSpawn.x * transform.localScale.x, SnowballSpawn.y, 1), 3.5f);
        Gizmos.DrawLine(transform.position - new Vector3(halfWidth, 0), transform.position - new Vector3(halfWidth, groundDistance));
        Gizmos.DrawLine(transform.position + new Vector3(halfWidth, 0), transform.position + new Vector3(halfWidth, -groundDistance));
        //detection
        Gizmos.DrawLine(transform.position + new Vector3(0, 20), transform.position + new Vector3(250 * transform.localScale.x, 20));
        Gizmos.DrawLine(transform.position - new Vector3(0, detectionDistance), new Vector3(transform.position.x + 250 * transform.localScale.x, transform.position.y - detectionDistance));
        //shooting
        Gizmos.DrawLine(new Vector2(transform.position.x, transform.position.y + SnowballSpawn.y), new Vector2(transform.position.x + (SnowballSpawn.x + 16) * transform.localScale.x, transform.position.y + SnowballSpawn.y));
    }

    void FixedUpdate() {
        if (Dead == false)
        {
            // Each ray starts halfWidth from the centre and reaches groundDistance down; a miss
            // under the leading edge makes the walking state turn around.
            rightGrounded = Physics2D.Raycast(transform.position + new Vector3(halfWidth, 0), Vector2.down, groundDistance, LayerMask.GetMask("scenery", "CloudPlatform")).collider != null;
            leftGrounded = Physics2D.Raycast(transform.position - new Vector3(halfWidth, 0), Vector2.down, groundDistance, LayerMask.GetMask("scenery", "CloudPlatform")).collider != null;
            // A scenery hit within SnowballSpawn.x + 16 ahead at spawn height sets roomToShoot
            // true, and a shot needs it false.
            roomToShoot = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y + SnowballSpawn.y), new Vector2(transform.localScale.x, 0), SnowballSpawn.x + 16, LayerMask.GetMask("scenery", "CloudPlatform")).collider != null;

            // Together the two tests accept a player between detectionDistance below and 20 above;
            // with 180 and the enemy at y 500, a player y strictly between 320 and 520 passes.
            if (transform.position.y - Player.instance.transform.position.y < detectionDistance)
            {
                if (transform.position.y - Player.instance.transform.position.y > -20)
                {
                    if (printing) print(" " + (Player.instance.transform.position.y + transform.position.y) + ", p" + Player.instance.transform.position.y + ", e" + transform.position.y);

                    if (printing) print("player in viewing distance");

                    if (roomToShoot == false && canShoot == true)
                    {
                        // A shot starts only when the player is on the facing side; horizontal
                        // distance is not tested.
                        if (Player.instance.transform.position.x > transform.position.x)
                        {
                            if (transform.localScale.x > 0)
                            {
                                ShootWait();
                            }
                        }
                        else if (transform.localScale.x < 0)
                        {
                            ShootWait();
                        }
                    }
                }
            }

            switch (state)
            {
                case STATE.LEFT:
                    GetComponent<Rigidbody2D>().velocity = new Vector2(-Speed, 0);
                    walkingAnimation.UpdateAnimation(sr);

                    // An edge flips the walk directly, without ChangeDirection, so velocity is not
                    // zeroed first.
                    if (leftGrounded == false)
                    {
                        state = STATE.RIGHT;
                        transform.localScale = new Vector2(1, 1);
                    }
                    break;
                case STATE.RIGHT:
                    GetComponent<Rigidbody2D>().velocity = new Vector2(Speed, 0);
                    walkingAnimation.UpdateAnimation(sr);

                    if (rightGrounded == false)
                    {
                        state = STATE.LEFT;
                        transform.localScale = new Vector2(-1, 1);
                    }
                    break;
                case STATE.SHOOTING:
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    shootingAnimation.UpdateAnimation(sr);
                    break;
                case STATE.SHOOTWAIT:
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    break;
            }


            // Only the renderer is toggled; movement and sensing continue while hidden.
            if (ad != null)
            {
                if (ad.isVisible() == false)
                {
                    sr.enabled = false;
                }
                else
                {
                    sr.enabled = true;
                }
            }
        }
        else
        {
            //despawn logic

            float distance = Player.instance.transform.position.y - transform.position.y;

            if (printing) print(GetComponent<Rigidbody2D>().velocity);

            // Deactivates once the player is more than Level.chunkMaxSize + 10 above the fallen
            // body.
            if (distance > Level.chunkMaxSize + 10)
            {
                gameObject.SetActive(false);
            }
        }
    }


    void OnCollisionEnter2D(Collision2D collision) {
        if (printing)
            print(collision.gameObject.name);

        if (collision.gameObject.tag.Contains("Player") && Dead == false)
        {
            foreach (ContactPoint2D cp in collision.contacts)
            {
                Debug.DrawLine(cp.point, cp.point + cp.normal * 50f, Color.magenta, 1f);
                Debug.DrawLine(cp.point, cp.point + Player.instance.DeltaVelocity.normalized * 50f, Color.green, 1f);
                Debug.DrawLine(cp.point, cp.point + cp.normal * 50f, Color.magenta, 1f);
                Debug.DrawLine(cp.point, cp.point + Player.instance.DeltaVelocity.normalized * 50f, Color.green, 1f);

                // A stomp needs a contact normal with zero or negative y and a player direction
                // more than 0.2 along straight down; otherwise the contact calls StartDeath.
                if (Vector3.Dot(cp.normal, new Vector3(0, -1)) >= 0)
                {
                    if (Vector2.Dot(Player.instance.DeltaVelocity.normalized, Vector2.down) > 0.2f)
                    {
                        SoundManager.instance.playSound("enemy_hit3", 0.8f);
                        gameObject.layer = LayerMask.NameToLayer("passableEnemy");

                        Vector3 v = collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity;
                        v.y = 300;
                        v.x = Mathf.Sign(v.x) * 100;
                        // Launches the player up at 300 and sideways at 100, signed by its current
                        // horizontal velocity.
                        v.x = Mathf.Sign(collision.collider.gameObject.GetComponentInParent<Player>().CurrentHorizontalVel) * 100;
                        collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity = v;

                        Instantiate(stompEffectPrefab, Player.instance.transform.position + new Vector3(0, -10, 0), Quaternion.identity);
                        Player.instance.ReplenishJumpCount();
                        Shake.Instance.DoShakeRotation(0.2f, 3f, 100);
                        ScreenFlash.instance.flashScreen();
                        Die();
                        // Leaving the loop skips StartDeath for this contact and any later ones.
                        break;
                    }
                }
                Player.instance.StartDeath();
            }
        }
    }

    private void Die()
    {
        Dead = true;

        GetComponent<NewEnemyBase>().dead = true;
        // Strong gravity, an upward kick of 200 and disabled colliders make the body pop up, then
        // drop through the level.
        GetComponent<Rigidbody2D>().gravityScale = 100;
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        GetComponent<Rigidbody2D>().velocity = new Vector3(0, 200f, 0);
        GetComponent<SpriteRenderer>().sprite = deadSprite;

        Collider2D[] cols = GetComponents<Collider2D>();
        foreach (Collider2D col in cols)
        {
            col.enabled = false;
        }
    }
}
