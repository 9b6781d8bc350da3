using UnityEngine;

public class RotateElement : MonoBehaviour {

	public float anglePerFrame;

	public bool timeBased;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With timeBased, anglePerFrame means degrees per second. Otherwise rotation speed depends
		// on frame rate.
		transform.Rotate(0,0, anglePerFrame * (timeBased?Time.deltaTime:1));
	}
}
