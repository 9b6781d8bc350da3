/*
 * On its first contact with scenery or a cloud platform, plays a positional sound (snowball_small
 * by default), starts the attached AnimatedElement, freezes the rigidbody and disables the circle
 * collider, so the object stays put while the animation runs; the hit flag keeps this from
 * repeating.
 */
using UnityEngine;

public class AnimationOnHitGround : MonoBehaviour
{
    bool hit;
    public string sound = "snowball_small";
    void OnTriggerEnter2D(Collider2D coll)
    {
        LayerMask scenery = LayerMask.GetMask(new string[] { "scenery", "CloudPlatform" });
        LayerMask sceneryMask = LayerMask.GetMask(new string[] { "scenery" });
        LayerMask cloudMask = LayerMask.GetMask(new string[] { "CloudPlatform" });

        if (Utils.IsLayerInMask(sceneryMask, coll.gameObject.layer) || Utils.IsLayerInMask(cloudMask, coll.gameObject.layer))
        {
            if (!hit)
            {
                        
                SoundManager.instance.playSoundInRange(sound, transform.position);
                hit = true;
                GetComponent<AnimatedElement>().start();
                GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                GetComponent<CircleCollider2D>().enabled = false;
            }
        }
    }

}
