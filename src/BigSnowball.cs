/*
 * Drives a large snowball that rolls sideways in the direction given by goingRight, kills the
 * player on contact, and breaks after 3.2 seconds or on touching a spike. Start prepares three
 * frame animations and schedules Hit. FixedUpdate runs the rolling logic until Hit sets dead, then
 * plays the one-shot break animation and destroys the object once it ends. The timer, collision
 * and trigger paths all lead to Hit, the only place the dead state is set.
 */
using UnityEngine;
using DG.Tweening;

public class BigSnowball : MonoBehaviour {
    public float speed = 40;
    public float terminalVelocity = 400;

    private SpriteRenderer sr;
    protected FrameAnimation rollingAnimation = new FrameAnimation();
    protected FrameAnimation backRollingAnimation = new FrameAnimation();
    protected FrameAnimation hitAnimation = new FrameAnimation();
    public bool goingRight;
    private bool dead;
    private bool onGround;
    public Sprite[] rollingSprites;
    public int rollingFPS;
    public Sprite[] backRollingSprites;
    public int backRollingFPS;
    public Sprite[] hitSprites;
    public int hitFPS;

    // Use this for initialization
    void Start() {
        // Look for sprite renderer
        sr = GetComponent<SpriteRenderer>();
        
        // setup animations
        rollingAnimation.Init(rollingSprites, rollingFPS, true);
        backRollingAnimation.Init(backRollingSprites, backRollingFPS, true);
        hitAnimation.Init(hitSprites, hitFPS, false);    
        
        // break self after 3.2 sec
     
        Invoke("Hit", 3.2f);

    }

    public void Hit()
    {
        // The dead guard makes Hit run once, so a spike contact plus the timer play sound and
        // shake only once.
        if (dead == false)
        {
            dead = true;
            SoundManager.instance.playSoundInRange("snowball_big", transform.position, 0.8f);
            Shake.Instance.DoShakeRotation(0.2f, 1.5f, 100);

            // disable all colliders
            foreach (CircleCollider2D c in GetComponents<CircleCollider2D>())
            {
                c.enabled = false;
            }
            // Freezing all axes and disabling the circle colliders pin the ball in place while the
            // break animation plays.
            GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
            hitAnimation.Reset();
        }
    }

    void Cooldown() {
    }

    void FixedUpdate() {
        if (dead == false)
        {
            // get grounded
            onGround = Physics2D.Raycast(transform.position + new Vector3(0, 0), Vector2.down, GetComponent<CircleCollider2D>().radius, LayerMask.GetMask("scenery", "CloudPlatform")).collider != null;
            if (onGround)
            {
                GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0);
            }

            // Looking right animations/logic
            if (goingRight)
            {
                rollingAnimation.UpdateAnimation(sr);
                // Mirroring the GroundedStomper child keeps it on the side the ball is rolling
                // toward.
                GetComponentInChildren<GroundedStomper>().transform.localScale = new Vector2(1, 1);
                GetComponent<Rigidbody2D>().velocity = new Vector2(speed, GetComponent<Rigidbody2D>().velocity.y);
            }
            // Looking left animations/logic
            else
            {
                backRollingAnimation.UpdateAnimation(sr);
                GetComponentInChildren<GroundedStomper>().transform.localScale = new Vector2(-1, 1);
                GetComponent<Rigidbody2D>().velocity = new Vector2(-speed, GetComponent<Rigidbody2D>().velocity.y);
            }

            // clamp y velocity
            if (GetComponent<Rigidbody2D>().velocity.y > terminalVelocity) {
                GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, terminalVelocity);
            } else if (GetComponent<Rigidbody2D>().velocity.y<-terminalVelocity) {
                GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, -terminalVelocity);
            }

        } else {
            // dead logic
            hitAnimation.UpdateAnimation(sr);
            // hitAnimation does not loop, so IsFinished eventually turns true and the object is
            // destroyed.
            if (hitAnimation.IsFinished()) {
                Destroy(gameObject);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.tag.Contains("Player") && dead == false) {
            Player.instance.StartDeath();
        }
        if(collision.gameObject.tag.Contains("Spike") && dead == false) {
            Hit();
        }
    }
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag.Contains("Spike") && dead == false) {
            Hit();
        }
    }

}
