/*
 * Removes its game object a set number of seconds after starting.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour 
{
    public float time;

	// Use this for initialization
	void Start () 
    {
        Invoke("DoDestroy", time);
	}

    void DoDestroy()
    {
        Destroy(gameObject);
    }
}
