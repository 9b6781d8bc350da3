/*
 * Runs a bouncer that may follow a path and, when the player comes within 30 units or collides
 * with it, sets the player's velocity away from it and plays a bounce animation. While hit is set,
 * path following is paused. bounceFinished, the callback AnimatedElement runs when the bounce
 * ends, restores the idle animation and shifts the path's start time by the paused duration.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bouncer : MonoBehaviour
{
    public int fruitID = 0;

    NewEnemyBase neb;
    AppearDisappear ad;
    SpriteRenderer sr;
    AnimatedElement ae;
    OnPath op;
    bool hit = false;

    public Sprite enemyFrame;
    public Sprite[] idleSprites;
    public Sprite[] bounceSprites;


    // Start is called before the first frame update
    void Start()
    {
        ad = GetComponent<AppearDisappear>();
        sr = GetComponent<SpriteRenderer>();

        ae = GetComponent<AnimatedElement>();
        op = GetComponent<OnPath>();

    }

    private float hitTime = 0;
    private void FixedUpdate()
    {
        if (neb == null)
        {
            neb = GetComponent<NewEnemyBase>();
        }

        if (!hit)
        {
            if (op != null && op.path != null && op.path.speed != 0)
            {
                // The path position is offset by (8, -8) and, if a NewEnemyBase exists, added to
                // its originalPosition.
                Vector3 newPos = new Vector3(op.path.getPosition().x + 8, op.path.getPosition().y - 8, 0);
                // NaN is the only value unequal to itself; a NaN x sends the bouncer to x -1000.
                if (newPos.x!=newPos.x) // the NaN check
                {
                    Debug.Log("NAN1");
                    newPos.x = -1000;
                }
                if (newPos.y != newPos.y) // the NaN check
                {
                    Debug.Log("NAN2");
                    newPos.y = 0;
                }
                transform.position = neb == null ? newPos : (neb.originalPosition + newPos);
            }
        }

        if (ad != null)
        {
            // Sets enemyFrame only once visible and while no sprite is assigned.
            if (ad.isVisible() && sr.sprite == null)
            {
                sr.sprite = enemyFrame;
            }
        }

        updatePlayerCollision();
    }

    void updatePlayerCollision()
    {
        Vector3 vecToPlayer = Player.instance.transform.position - transform.position;
        // Runs every physics step, so a player staying in range is pushed and the animation
        // restarted each step; hitTime keeps the first hit. Example: offset (10, 20) becomes (10,
        // 40), giving velocity (100, 400).
        if (vecToPlayer.magnitude < 30)
        {
            // hit!
            if (vecToPlayer.y>0)
            {
                vecToPlayer.y = vecToPlayer.y * 2f;
            } else
            {
                vecToPlayer.y = vecToPlayer.y * 0.5f;
            }

            Player.instance.GetComponent<Rigidbody2D>().velocity = 10 * vecToPlayer;
            Player.instance.jumped = true;
            ae.init(bounceSprites, 40, false);
            ae.cb = bounceFinished;
            hit = true;
            if (hitTime==0)
            {
                hitTime = Time.timeSinceLevelLoad;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            Debug.Log("BOUNCER Collision HIT!");
            Vector3 vecToPlayer = coll.collider.transform.position - transform.position;
            Debug.Log(10f * vecToPlayer);
            // Here only upward offsets are scaled, by 1.5; downward ones stay unchanged.
            if (vecToPlayer.y > 0)
            {
                vecToPlayer.y = vecToPlayer.y * 1.5f;
            }
            Player.instance.GetComponent<Rigidbody2D>().velocity = 10 * vecToPlayer;
            Player.instance.jumped = true;
            ae.init(bounceSprites, 40, false);
            ae.cb = bounceFinished;
            hit = true;
            if (hitTime==0)
            {
                hitTime = Time.timeSinceLevelLoad;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("BOUNCER HIT!");
    }

    private void bounceFinished()
    {
        ae.init(idleSprites, 10, true);
        hit = false;

        // Adding the time spent bouncing to the start time resumes the path where it paused;
        // hitTime 0 marks no pending hit.
        float totalTime = Time.timeSinceLevelLoad -hitTime;
        if (op!=null && op.path!=null)
        {
            op.path.addToStartTime(totalTime);
        }
        hitTime = 0;
    }
}
