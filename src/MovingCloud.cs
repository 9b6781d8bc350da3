using UnityEngine;

// A cloud platform that drops away once the player's heels land on it.
public class MovingCloud : MonoBehaviour
{
    public float gravity = 600f;
    public bool falling;

    float speed;

    public void makePlatformFall()
    {
        falling = true;
    }

    void Update()
    {
        if (!falling) return;
        speed += gravity * Time.deltaTime;
        transform.position += Vector3.down * speed * Time.deltaTime;
    }
}
