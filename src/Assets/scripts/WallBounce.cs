/*
 * When this trigger touches a collider on the "scenery" or "CloudPlatform" layer, it tells the
 * IceDropper on this object or a parent to change direction, passing the collider's position.
 */
using UnityEngine;

public class WallBounce : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        LayerMask sceneryMask = LayerMask.GetMask("scenery", "CloudPlatform");
        LayerMask scenery = LayerMask.GetMask("scenery");
        LayerMask cloudPlatformMask = LayerMask.GetMask("CloudPlatform");

        if (Utils.IsLayerInMask(scenery, coll.gameObject.layer) || Utils.IsLayerInMask(cloudPlatformMask, coll.gameObject.layer))
        {
            GetComponentInParent<IceDropper>().ChangeDirection(coll.transform.position);
        }
    }
}
