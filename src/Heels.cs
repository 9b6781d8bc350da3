/*
 * On a collision with a MovingCloud whose relative vertical velocity is exactly zero, logs the
 * contact and calls the cloud's makePlatformFall.
 */
using UnityEngine;

public class Heels : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        var cloud = collision.gameObject.GetComponent<MovingCloud>();
        if (cloud != null)
        {
            if (collision.relativeVelocity.y == 0f)
            {
                Debug.Log("MOVING CLOUD COLLISION, vel:" + collision.relativeVelocity);
                cloud.makePlatformFall();
            }
        }
    }
}
