/*
 * Handles an arrow's impact: the first contact with scenery or a cloud platform stops the arrow,
 * disables its collider, plays the hit animation and snaps it in two half a second later, while
 * touching the player first breaks it at once. The touched flag lets either outcome happen only
 * once.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    AnimatedElement ae;

    public Sprite[] hitSprites;

    public GameObject particle1;
    public GameObject particle2;
    public GameObject tip;
    public GameObject hitEffect;
    // Use this for initialization
    void Start()
    {
        ae = GetComponent<AnimatedElement>();
    }


    void Snap()
    {
        GameObject piece1 = Instantiate(particle1, transform.position, transform.rotation);
        // The pieces fly apart at 50 units along the arrow's axis, multiplied by localScale.x so a
        // mirrored arrow throws them the other way; the original sprite is then hidden.
        piece1.GetComponent<Rigidbody2D>().velocity = Vector2.left * 50 * transform.localScale.x;
        piece1.transform.localScale = transform.localScale;
        GameObject piece2 = Instantiate(particle2, transform.position, transform.rotation);
        piece2.transform.localScale = transform.localScale;
        piece2.GetComponent<Rigidbody2D>().velocity = Vector2.right * 50 * transform.localScale.x;
        GetComponent<SpriteRenderer>().enabled = false;
    }

    bool touched;

    void OnTriggerEnter2D(Collider2D coll)
    {
        LayerMask scenery = LayerMask.GetMask(new string[] { "scenery", "CloudPlatform" });
        LayerMask sceneryMask = LayerMask.GetMask(new string[] { "scenery" });
        LayerMask cloudMask = LayerMask.GetMask(new string[] { "CloudPlatform" });

        if (Utils.IsLayerInMask(sceneryMask, coll.gameObject.layer) || Utils.IsLayerInMask(cloudMask, coll.gameObject.layer))
        {
            if (!touched)
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                // With the collider off, the stuck arrow raises no further trigger calls.
                GetComponent<BoxCollider2D>().enabled = false;
                touched = true;

                GameObject effect = Instantiate(hitEffect, tip.transform.position, Quaternion.identity);
                effect.GetComponent<AnimatedElement>().start();

                ae.init(hitSprites, 25, true);
                // Snap runs 0.5 s later, after the hit animation has had time to show.
                Invoke("Snap", 0.5f);
            }
        }

        LayerMask playerMask = LayerMask.GetMask(new string[] { "player" });
        if (Utils.IsLayerInMask(playerMask, coll.gameObject.layer) && !touched)
        {

            GameObject effect = Instantiate(hitEffect, tip.transform.position, Quaternion.identity);
            effect.GetComponent<AnimatedElement>().start();
            touched = true;
            Snap();
        }
    }
}
