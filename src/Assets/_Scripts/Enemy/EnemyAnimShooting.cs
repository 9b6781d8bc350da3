/*
 * Animates a shooting enemy from its EnemyBase state, advancing one of four frame animations on
 * each physics tick. During SHOOTING it fires a projectile when the animation reaches SHOOT_FRAME,
 * then hands control back with endShooting when the animation finishes. A stomp plays its own
 * animation and then calls endStomped. setShootingAnimation must run before each shot cycle, since
 * it clears the one-shot flag and restarts the animation.
 */
using UnityEngine;

public class EnemyAnimShooting : EnemyAnimBase {
	
	float startTime;
	
	public Sprite[] dyingSprites;
	public int dyingFPS;
	
	public Sprite[] stompedSprites;
	public int stompedFPS;
	
	public Sprite[] walkingSprites;
	public int walkingFPS;
	
	public Sprite[] shootingSprites;
	public int shootingFPS;
	public int SHOOT_FRAME;
	
	public GameObject stompEffectPrefab;
	public Vector3 stompEffectOffset;
	
	/// <summary>
	/// Set once the projectile for the current shooting cycle has fired, and cleared only by
	/// setShootingAnimation.
	/// </summary>
	private bool projectiveShotAlready;
	
	protected FrameAnimation dying = new FrameAnimation ();
	protected FrameAnimation stomped = new FrameAnimation ();
	protected FrameAnimation walking = new FrameAnimation ();
	protected FrameAnimation shooting = new FrameAnimation ();
	
	public override void Start()
	{
		base.Start ();
		
		startTime = Time.time;
		
		walking.Init(walkingSprites, walkingFPS, true);
		dying.Init(dyingSprites, dyingFPS, false);
		stomped.Init(stompedSprites, stompedFPS, false);
		shooting.Init (shootingSprites, shootingFPS, false);
		
		projectiveShotAlready = false;
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate ();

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
		else if(enemyBase.state == EnemyBase.STATE.SHOOTING)
		{
			shooting.UpdateAnimation(spriteRenderer);
			
			// If the animation frame rate is lower than the physics rate, SHOOT_FRAME spans
			// several ticks, so the flag keeps it to one shot per cycle.
			if(shooting.getIndex() == SHOOT_FRAME && !projectiveShotAlready)
			{
				enemyBase.shootProjectile();
				projectiveShotAlready = true;
			}
			
			if(shooting.IsFinished())
			{
				enemyBase.endShooting();
			}
		}
		else if(enemyBase.state == EnemyBase.STATE.STOMPED)
		{
			stomped.UpdateAnimation (spriteRenderer);
			
			if(stomped.IsFinished())
			{
				enemyBase.endStomped();
			}
		}
		else if(enemyBase.state == EnemyBase.STATE.DYING)
		{
			dying.UpdateAnimation (spriteRenderer);
		}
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
	
	public override void setShootingAnimation()
	{
		projectiveShotAlready = false;
		shooting.Reset ();
	}
}
