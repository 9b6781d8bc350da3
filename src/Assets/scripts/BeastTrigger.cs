/*
 * Holds a walking enemy idle until a raycast in its facing direction hits something on the "death"
 * layer. It then shows wind-up sprites, turns toward the hit point and plays a sound. After 0.4
 * seconds it restores the idle sprites and puts the enemy into the walking state. This happens
 * once, and it needs EnemyAnimWalking and EnemyWalking on the same object.
 */
using UnityEngine;
using System.Collections;

public class BeastTrigger : MonoBehaviour {

    public Sprite[] windingUpSprites;

    private bool triggered = false;
    private Sprite[] origIdleSprites;
    private int origIdleFPS;

	// Use this for initialization
	void Start () {
        // The original idle frames are saved here so SwapToRoll can put them back after the
        // wind-up.
        origIdleSprites = GetComponent<EnemyAnimWalking>().idleSprites;
        origIdleFPS = GetComponent<EnemyAnimWalking>().idleFPS;

        // The starting direction depends only on world x: above 112 the enemy faces left,
        // otherwise right.
        if (transform.position.x > 112f) //HACK!
        {
            GetComponent<EnemyWalking>().setDirection(false);
        }
        else
        {
            GetComponent<EnemyWalking>().setDirection(true);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if (!triggered)
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, GetComponent<EnemyWalking>().goingRight ? Vector2.right : Vector2.left, 500.0f, LayerMask.GetMask("death"));
            if (hit.collider != null)
            {
                GetComponent<EnemyAnimWalking>().SwapIdleSprites(windingUpSprites, 15);
                GetComponent<EnemyWalking>().setDirection(hit.point.x > transform.position.x ? true : false);
                StartCoroutine(SwapToRoll());
                // Setting the flag stops further raycasts, so the wind-up and sound fire only
                // once.
                triggered = true;
                SoundManager.instance.playSoundInRange("beast_trigger", transform.position, 0.8f, false, 1f, true);
            }
        }
	}

    private IEnumerator SwapToRoll()
    {
        yield return new WaitForSeconds(0.4f);
        GetComponent<EnemyAnimWalking>().SwapIdleSprites(origIdleSprites, origIdleFPS);
        GetComponent<EnemyWalking>().state = EnemyBase.STATE.WALKING;
    }
}
