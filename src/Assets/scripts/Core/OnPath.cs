/*
 * Copies this component's speed into the linked path when init is called.
 */
using UnityEngine;


public class OnPath : MonoBehaviour {
	
	public RalnozoPath path;
	public int speed = 35;
	
	
	public void init() {
		path.speed = speed;
	}
	
}
