using UnityEngine;

//Makes an rigidbody2D constantly travel at a certain speed
[RequireComponent(typeof(Rigidbody2D))]
public class ConstantSpeed : MonoBehaviour 
{
    public Vector2 m_Speed;

    /// <summary>
    /// Velocity is set only when enabled. Later physics may change it until the component is
    /// enabled again.
    /// </summary>
    void OnEnable()
    {
        GetComponent<Rigidbody2D>().velocity = m_Speed;
    }
}
