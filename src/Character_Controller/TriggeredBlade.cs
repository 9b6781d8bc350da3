using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Box-casts every physics step and invokes m_Event once per continuous contact with the target
/// layer.
/// </summary>
public class TriggeredBlade : MonoBehaviour
{

    // Public Members
    [SerializeField]
    public LayerMask m_CastMask;
    [SerializeField]
    public string m_TargetLayer;
    [SerializeField]
    public Vector2 m_CastDirection;
    [SerializeField]
    public float m_CastDistance;
    [SerializeField]
    public float m_CastWidth;
    [SerializeField]
    public Vector2 m_CastOffset;
    //An event to trigger an additional action other than enabling the trap
    [SerializeField]
    public UnityEvent m_Event;

    //Deltacolision
    //used to hopefully stop the blade hitting player multiple times in a row
    private bool m_DeltaColliding = false;

    // Gizmo Calculations
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position + Utils.Vector2to3(m_CastOffset), new Vector3(m_CastWidth, m_CastWidth));

        Gizmos.color = Color.magenta;
        // Marks the far end of the cast with a radius-2 sphere.
        Gizmos.DrawWireSphere(Utils.Vector3to2(transform.position) + m_CastOffset + (m_CastDirection * m_CastDistance), 2.0f);
    }

    void FixedUpdate()
    {
        //Set width and height of box cast
        Vector2 size = new Vector2(m_CastWidth, m_CastWidth);
        //Cast a box out in the game world
        RaycastHit2D hit = Physics2D.BoxCast(Utils.Vector3to2(transform.position) + m_CastOffset, size, 0.0f, m_CastDirection, m_CastDistance, m_CastMask);

        //if an object is hit
        if (hit.collider != null)
        {
            //If the object is the same as our defined target
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer(m_TargetLayer))
            {
                //Only fire once while still colliding, hopefully this prevents the blade trap hitting the player multiple times
                if (!m_DeltaColliding)
                {
                    m_Event.Invoke();
                    // Latched until the cast misses or hits another layer.
                    m_DeltaColliding = true;
                }
            }
            else
            {
                //No longer colliding we can try to hit the player again
                m_DeltaColliding = false;
            }
        }
        else
        {
            m_DeltaColliding = false;
        }
    }
}
