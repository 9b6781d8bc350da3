/*
 * Animates a skull soldier that loses its body after its first stomp and carries on as a spinning
 * head. The headOnly flag selects between two sets of frame animations in FixedUpdate. When the
 * body's stomp animation finishes, the code sets headOnly, lets the EnemyWalking jump off cliffs
 * and reshapes the box collider. extraReset undoes all three, using the collider size and offset
 * saved in Start. A stomp on the full body also launches an arrow and a pair of legs as separate
 * physics objects.
 */
using UnityEngine;



public class EnemyAnimSkullSoldier : EnemyAnimBase {
	
	public Sprite[] walkingSprites;
	public int walkingFPS;
	
	public Sprite[] stompedSprites;
	public int stompedFPS;
	
	public Sprite[] dyingSprites;
	public int dyingFPS;
	
	public Sprite[] dyingSkullSprites;
	public int dyingSkullFPS;
	
	public Sprite[] headspinSprites;
	public int headspinFPS;
	
	public Sprite[] stompedHeadSprites;
	public int stompedHeadFPS;
	
	public GameObject arrowPrefab;
	public GameObject stompEffectPrefab;
	public GameObject legsPrefab;
	
	public Vector3 stompEffectOffset;
	

	protected Vector2 originalBoxColliderOffset;
	protected Vector2 originalBoxCOlliderSize;
	
	public bool headOnly;
	
	protected FrameAnimation walking = new FrameAnimation ();
	protected FrameAnimation stomped = new FrameAnimation ();
	protected FrameAnimation dying = new FrameAnimation ();
	protected FrameAnimation dyingSkull = new FrameAnimation ();
	protected FrameAnimation headspin = new FrameAnimation ();
	protected FrameAnimation stompedHead = new FrameAnimation ();

	public override void Start()
	{
		base.Start ();
		
		walking.Init(walkingSprites, walkingFPS, true);
		stomped.Init(stompedSprites, stompedFPS, false);
		stompedHead.Init(stompedHeadSprites, stompedHeadFPS, false);
		dying.Init(dyingSprites, dyingFPS, false);
		dyingSkull.Init(dyingSkullSprites, dyingSkullFPS, false);
		headspin.Init(headspinSprites, headspinFPS, true);
		
		// Captured once so that extraReset can restore the collider after the head-only change.
		originalBoxCOlliderSize = this.GetComponent<BoxCollider2D>().size;
		originalBoxColliderOffset = this.GetComponent<BoxCollider2D>().offset;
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

		// In head-only mode, any state other than STOMPED or DYING plays the looping headspin,
		// just as the body plays walking.
		if(headOnly)
		{
			if(enemyBase.state == EnemyBase.STATE.STOMPED)
			{
				stompedHead.UpdateAnimation (spriteRenderer);
				
				if(stompedHead.IsFinished())
				{
					enemyBase.endStomped();
				}
			}else if(enemyBase.state == EnemyBase.STATE.DYING)
			{
				dyingSkull.UpdateAnimation (spriteRenderer);
			}
			else{
				//idle
				headspin.UpdateAnimation (spriteRenderer);
			}
		}
		else {
			if(enemyBase.state == EnemyBase.STATE.STOMPED)
			{
				stomped.UpdateAnimation (spriteRenderer);
				
				if(stomped.IsFinished())
				{
					enemyBase.endStomped();
					
					
					
					// Because the switch happens here, after endStomped, the next stomp plays
					// stompedHead instead of the body animation.
					headOnly = true;
					headspin.Reset();
					
					
					//set the collider padding so the head sticks to the floor
					var walkingEnemy = (EnemyWalking)enemyBase;
					// Requires enemyBase to be an EnemyWalking; otherwise the cast throws
					// InvalidCastException.
					walkingEnemy.shouldJumpOffCliffs = true;
					
					BoxCollider2D collider = this.GetComponent<BoxCollider2D>();
					// Only the collider's vertical offset and height change; both x values are
					// kept.
					collider.offset = new Vector2(collider.offset.x, 6.74f);
					collider.size = new Vector2(collider.size.x, 15.78f);
				}
			}
			else if(enemyBase.state == EnemyBase.STATE.DYING)
			{
				dying.UpdateAnimation (spriteRenderer);
			}
			else
			{
				//idle
				walking.UpdateAnimation (spriteRenderer);
			}
		}
	}
	

	
	public override void setStompAnimation()
	{
		// Both stomp animations restart because the one that plays depends on headOnly when
		// FixedUpdate runs.
		stomped.Reset ();
		stompedHead.Reset ();
		
		Instantiate(stompEffectPrefab, this.transform.position + stompEffectOffset, Quaternion.identity);
		
		if(!headOnly)
		{

			GameObject spinningArrow = Instantiate(arrowPrefab, this.transform.position, Quaternion.identity);
			
			// The debris is parented under Level.additionalFixableStuff and copies this enemy's
			// scale, so any mirroring matches.
			spinningArrow.transform.parent = Level.additionalFixableStuff.transform;
			spinningArrow.transform.localScale = this.transform.localScale;
			Vector3 arrowAngle = spinningArrow.GetComponent<Rigidbody2D>().velocity;
			// The arrow flies straight up at 200 and spins at 95 degrees per second. The legs
			// below rise at 90 and spin the other way at the same rate.
			arrowAngle.y = 200;
			arrowAngle.x = 0f;
			spinningArrow.GetComponent<Rigidbody2D>().velocity = arrowAngle;
			
			spinningArrow.GetComponent<Rigidbody2D>().angularVelocity = 95f;
			
			
			
			GameObject legs = Instantiate(legsPrefab, this.transform.position, Quaternion.identity);
			
			legs.transform.parent = Level.additionalFixableStuff.transform;
			legs.transform.localScale = this.transform.localScale;
			Vector3 legsAngle = spinningArrow.GetComponent<Rigidbody2D>().velocity;
			legsAngle.y= 90;
			legsAngle.x = 0;
			legs.GetComponent<Rigidbody2D>().velocity = legsAngle;
			
			legs.GetComponent<Rigidbody2D>().angularVelocity = -95f;
		}
	}
	
	public override void setDyingAnimation()
	{
		dying.Reset ();
		dyingSkull.Reset ();
	}


	public override float getMult (){
		if(headOnly)
		{
			return 7.5f;
		}
		return 1f;
	}

	public override void extraReset (){
		// Returns the soldier to its full-body form by turning off head-only mode and cliff
		// jumping and restoring the collider size and offset saved in Start.
		headOnly = false;
		var walkingEnemy = (EnemyWalking)enemyBase;
		walkingEnemy.shouldJumpOffCliffs = false;
		
		BoxCollider2D collider = this.GetComponent<BoxCollider2D>();
		collider.size = originalBoxCOlliderSize;
		collider.offset = originalBoxColliderOffset;
	}
	
}
