/*
 * Keeps an object pinned beside the nearest scenery wall on one side. It raycasts right or left
 * against the "scenery" layer and sets the position 13.5 units back from the hit point. The first
 * pin happens when EnemyAnimBase reports APPEARING_NOT_VISIBLE; after that it re-pins every 11
 * frames while EnemyWalking is not dead.
 */
using UnityEngine;

public class StickToWall : MonoBehaviour {
    public bool nearestRight;
    public bool nearestLeft;
    private bool initialised = false;
    private int frameCounter = 0;
    private Vector2 lastOffset = Vector2.zero;
    private float height = 0f;

	// Use this for initialization
	void Start () {
        height = GetComponent<SpriteRenderer>().bounds.size.y;
        // This seeds the fallback position that Stick uses if its first raycast hits nothing.
        lastOffset = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        if (!initialised)
        {
            if (GetComponent<EnemyAnimBase>().playingAppear == EnemyAnimBase.EFFECT_STATE.APPEARING_NOT_VISIBLE)
            {
                initialised = true;
                Stick();
            }
        }

        // The counter is checked before it is incremented, so it reads 11 at the check and Stick
        // runs once every 11 Updates.
        if (frameCounter > 10)
        {
            if (!GetComponent<EnemyWalking>().dead)
            {
                Stick();
            }

            frameCounter = 0;
        }

        frameCounter++;
	}

    public void Stick()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, nearestRight ? Vector2.right : Vector2.left, 1000.0f, LayerMask.GetMask("scenery"));
        Vector3 hitDesination = hit.point;
        if (nearestRight)
        {
            // The offset is applied toward the object's side of the wall, so with a wall to the
            // right it ends up 13.5 units left of the hit point.
            hitDesination += new Vector3(-13.5f, 0f);
        }
        else
        {
            hitDesination += new Vector3(13.5f, 0f);
        }
        // A raycast that hits nothing returns a point of zero, so the object stays at its last
        // pinned position instead.
        if (hit.point == Vector2.zero)
        {
            hitDesination = lastOffset;
        }
        transform.position = hitDesination;
        lastOffset = hitDesination;
    }
}
