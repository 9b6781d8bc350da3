using UnityEngine;

public class CloudPlatform : MonoBehaviour
{
    /// <summary>
    /// Public so Unity serializes it and it can be assigned in the inspector.
    /// </summary>
    public Player player;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
