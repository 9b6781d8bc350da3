/*
 * Runs a wall-mounted plant enemy that patrols vertically and, when the player is in front, shoots
 * a tongue at the scenery ahead of it and then retracts it. Each FixedUpdate fades the tongue and
 * spike in or out with AppearDisappear visibility, then calls updateMovement. The attack is a
 * chain of timed callbacks: Invoke runs shoot after 0.3s, a tween completion runs stuck, the shake
 * runs wait and then readyToPull, and pulledOut leads through closeMouth and hideTongue to
 * keepMoving. The attacking flag is the shared state that halts patrol for the whole chain, and
 * keepMoving clears it.
 */
using UnityEngine;
using DG.Tweening;

public class TonguePlant : MonoBehaviour
{
    bool goingUp;
    bool attacking;
    Vector3 delta;

    private NewEnemyBase neb;
    private AppearDisappear ad;
    private SpriteRenderer sr;
    private AnimatedElement ae;

    public GameObject tongueObject;
    public GameObject spikeObject;

    private EnemyPlayerHelper eph;

    public bool facingRight;
    public float movementSpeed;
    public Sprite[] idleSprites;
    public Sprite[] shootingSprites;
    public Sprite[] closingSprites;
    public Sprite[] struggleSprites;
    bool cooldown;

    bool canPull, wiggling;

    public bool printing;

    // Use this for initialization
    void Start()
    {
        ad = GetComponent<AppearDisappear>();
        sr = GetComponent<SpriteRenderer>();
        ae = GetComponent<AnimatedElement>();
        eph = GetComponent<EnemyPlayerHelper>();
    }

    void FixedUpdate()
    {
        if (ad != null)
        {
            if (ad.isVisible())
            {
                // This fade is restarted on every physics step while the plant stays visible.
                tongueObject.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
                spikeObject.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
            }
            // Checking sr.sprite makes the hide run once per disappearance, because the sprite
            // stays null until something sets it again.
            if (!ad.isVisible() && sr.sprite != null)
            {
                sr.sprite = null;
                tongueObject.GetComponent<SpriteRenderer>().DOFade(0, 0.1f);
                spikeObject.GetComponent<SpriteRenderer>().DOFade(0, 0.1f);
            }

            updateMovement();
        }
    }

    void updateMovement()
    {
        // The ray looks 30 units along the current vertical heading against scenery and cloud
        // platforms. A hit reverses the heading unless the hit object is named tongue.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, goingUp ? Vector2.up : Vector2.down, 30, LayerMask.GetMask("scenery", "CloudPlatform"));
        if(hit.collider != null && hit.collider.gameObject.name != "tongue") { 
            print(hit.collider.name);
            goingUp = !goingUp;
        }

        // While attacking, none of the patrol or detection branches below run, so the plant holds
        // still until keepMoving.
        if (attacking)
        {
            // canPull only becomes true after the stuck shake plus a 0.5s delay. Clearing it here
            // makes the retract happen once per attack.
            if(canPull && eph != null && !eph.isPlayerInFront(facingRight))
            {
                pulledOut();
                canPull = false;
            }

            if (printing){
                print(ae.isFinished());
            }
            // wiggling is set by the wiggle callback. Each time the struggle animation finishes,
            // the spike is shaken and the struggle plays again, until pulledOut clears wiggling.
            if(ae.isFinished() && wiggling)
            {
                spikeObject.transform.DOShakeScale(0.15f, new Vector3(-0.6f,0,0), 10, 10);
                ae.init(struggleSprites, 10, false);
            }
        }
        else if(eph != null && eph.isPlayerInFront(facingRight))
        {
            //not attacking
            if (!attacking)
            {
                Debug.Log("Infront");
                Vector2 startPoint = transform.position;
                Vector2 endPoint = transform.position + 1000 * Vector3.right;
                Debug.Log("sp:"+ startPoint);
                Debug.Log("ep:" + endPoint);
                // The attack needs scenery within 1000 units in the facing direction. With no hit
                // the plant neither attacks nor patrols on this step, because the movement branch
                // is skipped while the player is in front.
                RaycastHit2D hitInFront = Physics2D.Raycast(startPoint, facingRight ? Vector2.right : Vector2.left, 1000, LayerMask.GetMask("scenery"));


                Debug.DrawRay(startPoint, facingRight  ? 1000 * Vector2.right : 1000 * Vector2.left, Color.blue);
                if (hitInFront.collider != null)
                {
                    ae.init(shootingSprites, 15, false);
                    attacking = true;
                    Vector3 hitPoint = hitInFront.point;
                    // delta keeps the offset to the hit point for shoot, which runs 0.3s later.
                    // The plant cannot move in between because attacking blocks patrol.
                    delta = hitPoint - transform.position;
                    Invoke("shoot", 0.3f);
                }
                else
                {
                    Debug.Log("no hit");
                }
            }
        }
        else
        {
            if (goingUp)
            {
                // The position changes by movementSpeed each physics step and is not scaled by
                // time.
                transform.position = transform.position + new Vector3(0, movementSpeed, 0);
            }
            else
            {
                transform.position = transform.position + new Vector3(0, -movementSpeed, 0);
            }
        } 
    }

    

    void shoot()
    {
        Debug.Log("dx:" + delta.x);
        tongueObject.GetComponent<SpriteRenderer>().enabled=true;
        spikeObject.GetComponent<SpriteRenderer>().enabled = true;
        tongueObject.GetComponent<BoxCollider2D>().enabled = true;
        foreach(BoxCollider2D spikeCollider in spikeObject.GetComponents<BoxCollider2D>())
        {
            spikeCollider.enabled = true;
        }
        
        // Sets the spike's x scale back to 1 before the tongue extends, and keeps its y scale.
        spikeObject.transform.localScale = new Vector2(1, spikeObject.transform.localScale.y);
        // The tongue's x scale is the hit distance divided by 8, so it is negative when facing
        // left. For a wall 160 units to the right, the scale goes to 20 and the spike moves to
        // plant x + 20 + 32 = x + 52.
        tongueObject.transform.DOScaleX(delta.x / 8, 0.4f).SetEase(Ease.OutCubic).OnComplete(stuck);
        spikeObject.transform.DOMoveX(transform.position.x + delta.x/8 + 32 * (facingRight ? 1 : -1), 0.4f).SetEase(Ease.OutCubic);

    }

    void stuck()
    {
        // When the 0.75s shake completes it starts wait, which starts the countdown before the
        // tongue can be pulled.
        spikeObject.transform.DOShakeScale(0.75f, new Vector3(1.2f, 0, 0), 10, 90).OnComplete(wait);
        ae.init(struggleSprites, 10, false);
        // Registers wiggle with the animator so that the struggle loop starts.
        ae.cb = new AnimatedElement.Callback(wiggle);
    }

    void wiggle()
    {
        // The guard keeps a callback that arrives after the attack ends from restarting the
        // struggle.
        if(attacking)
        {
            ae.init(struggleSprites, 10, false);
            wiggling = true;
        }
    }
    void wait()
    {
        DOVirtual.DelayedCall(0.5f, readyToPull);
    }

    void readyToPull()
    {
        canPull = true;
    }

    void pulledOut()
    {
        wiggling = false;
        // Shrinks the tongue back to scale 2, or -2 when facing left, and its completion starts
        // closeMouth.
        tongueObject.transform.DOScaleX(2 * (facingRight? 1 : -1), 0.4f).OnComplete(closeMouth);
        // Facing right, this gives x − 32·(−1) = x + 32, so the spike returns 32 units ahead of
        // the plant.
        spikeObject.transform.DOMoveX(transform.position.x - 32 * (facingRight ? -1 : 1), 0.4f);
        
    }

    void closeMouth()
    {
        ae.init(closingSprites, 15, false);
        ae.cb = new AnimatedElement.Callback(keepMoving);
        // The tongue and colliders are hidden 0.15s into the closing animation, before keepMoving
        // resumes patrol.
        Invoke("hideTongue", 0.15f);
    }

    void hideTongue()
    {
        tongueObject.GetComponent<SpriteRenderer>().enabled = false;
        spikeObject.GetComponent<SpriteRenderer>().enabled = false;
        tongueObject.GetComponent<BoxCollider2D>().enabled = false;
        foreach (BoxCollider2D spikeCollider in spikeObject.GetComponents<BoxCollider2D>())
        {
            spikeCollider.enabled = false;
        }
    }

    void keepMoving()
    {
        // Clearing attacking lets patrol resume and allows a new attack on a later step.
        attacking = false;
        ae.init(idleSprites, 15, true);
    }

    void OnEnable()
    {
        // Restores full opacity on re-enable in case the parts were faded out when the plant was
        // hidden.
        tongueObject.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
        spikeObject.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
    }
}
