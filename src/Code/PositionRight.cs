using UnityEngine;

/// <summary>
/// Places this sprite against the right edge of the camera view, minus margin, once on Start. With
/// useParentCamera the edge comes from the Camera on the parent object.
/// </summary>
public class PositionRight : MonoBehaviour
{
	public float margin;
    public bool useParentCamera; //for popup etc to use the correct camera 

    // Use this for initialization
    void Start()
    {
        Vector3 rightEdge = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));

        if (useParentCamera)
        {
            rightEdge = transform.parent.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(1, 1, 0));
        }

        float rightEdgeWorldPos = rightEdge.x;
        Debug.Log("left edge:" + rightEdge.x);
        Vector3 pos = transform.position;

        // For a centred sprite 32 wide, max.x is 16, so its centre lands 16+margin to the left of
        // the edge.
        float distToRight = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.max.x;
        Debug.Log("distToLeft:" + gameObject.GetComponent<SpriteRenderer>().sprite.bounds.max.x);
        pos.x = rightEdgeWorldPos;
        pos.x -= distToRight;
        pos.x -= margin;
        transform.position = pos;
    }

}
