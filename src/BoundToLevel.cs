/*
 * Bounces a flying enemy downward when its collider's top edge rises past the top of the last
 * active level chunk.
 */
using UnityEngine;

public class BoundToLevel : MonoBehaviour {

    BoxCollider2D coll;
    Rigidbody2D rb;

	// Use this for initialization
	void Start () {
        coll = GetComponent<BoxCollider2D>();
        rb = GetComponent<Rigidbody2D>();
    }
	
	// Update is called once per frame
	void Update () {
        // Checked only while moving up; the scan takes the last active chunk in the list, or a
        // limit of 0 if none is active. Example: chunk y 1000, height 640, limit 1640.
        if (rb.velocity.y>0)
        {
            float height = 0;
            for (int i = Level.instance.chunks.Count - 1; i >= 0; i--)
            {
                if (Level.instance.chunks[i].gameObject.activeInHierarchy)
                {
                    float chunkHeight = Level.instance.chunks[i].getHeight();
                    float chunkPos = Level.instance.chunks[i].transform.position.y;
                    height = chunkPos + chunkHeight;
                    break;
                }
            }

            if (transform.position.y + coll.size.y / 2 > height)
            {
                GetComponent<EnemyFlying>().Bounce(rb.velocity.normalized, Vector2.down);
            }
        }
	}
}
