using UnityEngine;

public class SquasherTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any contact kills the player unless the other object is on the CloudPlatform layer or
    /// carries IgnoreSquashedDeath.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer!=LayerMask.NameToLayer("CloudPlatform") &&
            collision.gameObject.GetComponent<IgnoreSquashedDeath>()==null
            )
        {
            Debug.Log("SQUASHED:"+collision.gameObject.name);
            Player.instance.StartDeath();
        }
    }
}
