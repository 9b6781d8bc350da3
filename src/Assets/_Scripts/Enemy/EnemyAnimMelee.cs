/*
 * Drives a melee enemy's sprite from its EnemyBase state on each physics tick, choosing among four
 * frame animations: walking, attacking, dying and stomped. The set*Animation overrides restart the
 * matching animation. FixedUpdate then advances it and reports its end back through endStomped or
 * endAttacking. While attacking, the current frame also picks a melee scale from attackScale.
 */
using UnityEngine;


public class EnemyAnimMelee : EnemyAnimBase {
	
	float startTime;
	
	public Sprite[] walkingSprites;
	public int walkingFPS;
	
	public Sprite[] attackingSprites;
	public int attackingFPS;
	
	public Sprite[] dyingSprites;
	public int dyingFPS;
	
	public Sprite[] stompedSprites;
	public int stompedFPS;

	public GameObject stompEffectPrefab;
	public Vector3 stompEffectOffset;

	/// <summary>
	/// Holds one melee scale per attack frame, indexed by the attack animation's current frame
	/// number.
	/// </summary>
	public float[] attackScale;

	protected FrameAnimation walking = new FrameAnimation ();
	protected FrameAnimation attacking = new FrameAnimation ();
	protected FrameAnimation dying = new FrameAnimation ();
	protected FrameAnimation stomped = new FrameAnimation ();
	
	public override void Start()
	{
		base.Start ();
		
		startTime = Time.time;

		walking.Init(walkingSprites, walkingFPS, true);
		attacking.Init(attackingSprites, attackingFPS, false);
		dying.Init(dyingSprites, dyingFPS, false);
		stomped.Init(stompedSprites, stompedFPS, false);
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate ();

		// Nothing animates until 1.5 seconds after sTime, or while the appear or disappear effect
		// leaves the sprite hidden.
		if(Time.time - sTime < 1.5f)
		{
			return;
		}


		if(playingAppear == EFFECT_STATE.APPEARING_NOT_VISIBLE || playingAppear == EFFECT_STATE.DISAPPEATING_NOT_VISIBLE)
		{
			return;
		}

		if(enemyBase.state == EnemyBase.STATE.WALKING)
		{
			walking.UpdateAnimation (spriteRenderer);
		}
		else if(enemyBase.state == EnemyBase.STATE.STOMPED)
		{
			stomped.UpdateAnimation (spriteRenderer);

			if(stomped.IsFinished())
			{
				enemyBase.endStomped();
			}

			return;
		}
		else if(enemyBase.state == EnemyBase.STATE.DYING)
		{
			dying.UpdateAnimation (spriteRenderer);
		}
		else if(enemyBase.state == EnemyBase.STATE.ATTACKING)
		{
			attacking.UpdateAnimation(spriteRenderer);


			int index = attacking.getIndex();
			Debug.Log("ATTACK ANIM SCALE FRAME #" + index);

			// Clamps the frame into attackScale's range: with four entries, index 6 becomes 3 and
			// -1 becomes 0.
			if(index < 0){
				index = 0;
			}
			if(index > attackScale.Length - 1){
				index = attackScale.Length -1;
			}

			enemyBase.setMeleeScale(attackScale[index]);

			if(attacking.IsFinished())
			{
				// The scale is set to 0.5 before the state leaves ATTACKING. After that this
				// branch stops running, so otherwise the last frame's scale would stay in place.
				enemyBase.setMeleeScale(0.5f);
				enemyBase.endAttacking();
			}
		}
	}
	

	
	public override void updateAnimation()
	{
	}
	
	public override void setAttackAnimation()
	{
		Debug.Log ("SET ATTACK ANIM!!!!");
		attacking.Reset ();
	}
	
	public override void setStompAnimation()
	{
		stomped.Reset ();
		
		Instantiate(stompEffectPrefab, this.transform.position + stompEffectOffset, Quaternion.identity);
	}
	
	public override void setDyingAnimation()
	{
		dying.Reset ();
	}
}
