/*
 * Places this object just below the top edge of the camera view, minus margin, on Start or again
 * when delayedStart is called. With useParentCamera, the parent's Camera is used only if the
 * parent has one.
 */
using UnityEngine;

public class PositionTop : MonoBehaviour
{
	public float margin;
    public bool useParentCamera;//for popup etc to use the correct camera 

	void Start ()
	{
        delayedStart();
	}

    public void delayedStart()
    {
        Vector3 topEdge = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0));
        if (useParentCamera)
        {
            Debug.Log("useParentCamera");
            if (transform.parent.GetComponent<Camera>() != null)
            {
                topEdge = transform.parent.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0, 1, 0));
            }
        }
        float topEdgeWorldPos = topEdge.y;
        Debug.Log("top edge:" + topEdge.y);
        Vector3 pos = transform.position;

        // Without a SpriteRenderer the distance stays 0, so the pivot sits margin below the top
        // edge.
        float distToTop = 0;

        if(gameObject.GetComponent<SpriteRenderer>()!=null)
        {
            // For a centred sprite 20 tall, max.y is 10, so its centre lands 10+margin below the
            // top.
            distToTop = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.max.y;
        }
        
        pos.y = topEdgeWorldPos;
        pos.y -= distToTop;
        pos.y -= margin;
        transform.position = pos;
    }
}
