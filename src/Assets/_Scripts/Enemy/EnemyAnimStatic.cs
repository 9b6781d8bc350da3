/*
 * Squashes the enemy vertically over time: its y scale cycles between 1 and 1.4 every π/10
 * seconds, about 0.31 seconds.
 */
using UnityEngine;


public class EnemyAnimStatic : EnemyAnimBase {
	
	float startTime;

	public override void Start()
	{
		base.Start ();
		
		startTime = Time.time;
	}
	
	
	public override void updateAnimation()
	{
		Vector3 currentScaling = this.transform.localScale;
		currentScaling.y = 1f + Mathf.Abs(0.4f * Mathf.Sin (10f * Time.time));
		
		this.transform.localScale = currentScaling;
	}
	
}
