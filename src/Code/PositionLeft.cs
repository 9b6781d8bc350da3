/*
 * Places this sprite against the left edge of the camera view, plus margin, on Start or again when
 * delayedStart is called. The edge x comes from viewport point (0,1) of the main camera, or of the
 * parent's camera when useParentCamera is set.
 */
using UnityEngine;

public class PositionLeft : MonoBehaviour
{
	public float margin;
    public bool useParentCamera; //for popup etc to use the correct camera 

	void Start ()
	{
	   	delayedStart();
	}


    public void delayedStart()
    {
        Vector3 leftEdge = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0));

        if (useParentCamera)
        {
            leftEdge = transform.parent.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0, 1, 0));
        }

        float leftEdgeWorldPos = leftEdge.x;
        Debug.Log("left edge:" + leftEdge.x);
        
        Vector3 pos = transform.position;
        // Adding bounds.max.x puts the sprite's right-hand extent past the edge: for a centred
        // sprite 32 wide, max.x is 16, so its centre lands 16+margin to the right of the edge.
        float distToLeftEdge = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.max.x;
        Debug.Log("distToLeft:" + gameObject.GetComponent<SpriteRenderer>().sprite.bounds.max.x);
        pos.x = leftEdgeWorldPos;
        pos.x += distToLeftEdge;
        pos.x += margin;
        transform.position = pos;
    }
}
