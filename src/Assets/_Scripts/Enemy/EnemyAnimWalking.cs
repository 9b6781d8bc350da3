/*
 * Animates a walking enemy that can also turn and idle, advancing one frame animation per physics
 * tick according to its EnemyBase state. When a non-looping walk or idle animation, or the turn
 * animation, finishes, the code moves the state to nextState. This lets one animation chain into
 * another state. The Swap methods replace an animation's frames at runtime, and the set*Animation
 * overrides restart animations when the state changes.
 */
using UnityEngine;

public class EnemyAnimWalking : EnemyAnimBase {
	
	float startTime;

	public Sprite[] dyingSprites;
	public int dyingFPS;
	
	public Sprite[] stompedSprites;
	public int stompedFPS;
	
	public Sprite[] walkingSprites;
	public int walkingFPS;

	public Sprite[] turningSprites;
	public int turningFPS;

	public Sprite[] idleSprites;
	public int idleFPS;

	/// <summary>
	/// The state entered when a non-looping walking or idle animation, or the turning animation,
	/// finishes.
	/// </summary>
	public EnemyBase.STATE nextState;

	public GameObject stompEffectPrefab;
	public Vector3 stompEffectOffset;
	
	protected FrameAnimation dying = new FrameAnimation ();
	protected FrameAnimation stomped = new FrameAnimation ();
	protected FrameAnimation walking = new FrameAnimation ();
	protected FrameAnimation turning = new FrameAnimation ();
	/// <summary>
	/// Read once in Start to decide whether the idle animation loops.
	/// </summary>
	public bool looping = true;
	protected FrameAnimation idle = new FrameAnimation ();

	
	public override void Start()
	{
		base.Start ();
		
		startTime = Time.time;
		
		turning.Init (turningSprites, turningFPS, false);
		walking.Init(walkingSprites, walkingFPS, true);
		dying.Init(dyingSprites, dyingFPS, false);
		stomped.Init(stompedSprites, stompedFPS, false);
		idle.Init(idleSprites, idleFPS, looping);
	}

	public FrameAnimation Walking {
		get {
			return walking;
		}
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate ();
		
		// Animation waits until appearTime seconds have passed since sTime.
		if(Time.time - sTime < appearTime)
		{
			return;
		}

		if(playingAppear == EFFECT_STATE.APPEARING_NOT_VISIBLE || playingAppear == EFFECT_STATE.DISAPPEATING_NOT_VISIBLE)
		{
			return;
		}

		if(enemyBase.state == EnemyBase.STATE.WALKING)
		{
			// A finished non-looping walk hands over to nextState instead of drawing another
			// frame, while a looping walk keeps updating.
			if(walking.IsFinished() && walking.Looping == false)
			{
				enemyBase.state = nextState;
			}
			else
			{
				walking.UpdateAnimation (spriteRenderer);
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
		}else if(enemyBase.state == EnemyBase.STATE.TURNING)
		{
			// Turning always ends in nextState once it finishes, because it is initialised without
			// looping here and in SwapTurnSprites.
			if(turning.IsFinished())
			{
				enemyBase.state = nextState;
			}else{
				turning.UpdateAnimation(spriteRenderer);
			}
			
		}else if(enemyBase.state == EnemyBase.STATE.IDLE)
		{
			if(idle.IsFinished() && idle.Looping == false){
				enemyBase.state = nextState;
			}else{
				idle.UpdateAnimation(spriteRenderer);
			}
			
		}
	}
	
	
	public void SwapWalkSprites(Sprite[] newSprites, int fps, bool loop)
	{
		walking.Reset ();
		
		walking.Init(newSprites, fps, loop);
		
	}

	/// <summary>
	/// Without a loop flag, the swapped walk loops; the idle overload below defaults to looping the
	/// same way.
	/// </summary>
	public void SwapWalkSprites(Sprite[] newSprites, int fps)
	{
		walking.Reset ();
		
		walking.Init(newSprites, fps, true);
		
	}

	public void SwapTurnSprites(Sprite[] newSprites, int fps)
	{
		turning.Reset ();
		
		turning.Init (newSprites, fps, false);

	}

	public void SwapIdleSprites(Sprite[] newSprites, int fps)
	{
		SwapIdleSprites (newSprites, fps, true);
	}

	public void SwapIdleSprites(Sprite[] newSprites, int fps, bool loop)
	{
		idle.Reset ();
		
		idle.Init (newSprites, fps, loop);
		
	}

	public override void setStompAnimation()
	{
		stomped.Reset ();
		
		Instantiate(stompEffectPrefab, this.transform.position + stompEffectOffset, Quaternion.identity);
	}

	public override void setIdleAnimation()
	{
		idle.Reset ();
	}

	public override void setTurningAnimation()
	{
		turning.Reset ();
	}
	
	public override void setDyingAnimation()
	{
		dying.Reset ();
	}

}
