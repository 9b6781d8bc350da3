/*
 * Uses one random index for both the back and front sprites, so fronts needs at least as many
 * entries as backs, and keeps the toy and shine children unrotated each physics step.
 */
using UnityEngine;

public class ClawBall : MonoBehaviour 
{
	public Transform back, toy, front, shine;
	public Sprite[] backs, fronts;
	public int type;

	void Start () 
	{
		int index = Random.Range(0,backs.Length);
		type = index;
		back.GetComponent<SpriteRenderer>().sprite = backs[index];
		front.GetComponent<SpriteRenderer>().sprite = fronts[index];
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void FixedUpdate () 
	{
		toy.eulerAngles = new Vector3(0,0,0);
		shine.eulerAngles = new Vector3(0,0,0);
	}

	
}
