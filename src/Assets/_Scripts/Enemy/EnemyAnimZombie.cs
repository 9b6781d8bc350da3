/*
 * Animates a zombie enemy with only two animations in play, walking and stomped. FixedUpdate plays
 * the stomp until it finishes and then calls endStomped, and every other state falls through to
 * walking. A stomp also spawns the stomp effect and queues a delayed zombie sound through
 * SoundManager.
 */
using UnityEngine;


public class EnemyAnimZombie : EnemyAnimBase {
	

	
	public Sprite[] walkingSprites;
	public int walkingFPS;
	
	public Sprite[] stompedSprites;
	public int stompedFPS;
	
	public Sprite[] dyingSprites;
	public int dyingFPS;
	
	public GameObject stompEffectPrefab;
	public Vector3 stompEffectOffset;
	
	protected FrameAnimation walking = new FrameAnimation ();
	protected FrameAnimation stomped = new FrameAnimation ();
	protected FrameAnimation dying = new FrameAnimation ();
	
	public override void Start()
	{
		base.Start ();
		

		walking.Init(walkingSprites, walkingFPS, true);
		stomped.Init(stompedSprites, stompedFPS, false);
		dying.Init(dyingSprites, dyingFPS, false);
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

		// Every state besides STOMPED, DYING included, shows the walking frames.
		if(enemyBase.state == EnemyBase.STATE.STOMPED)
		{
			stomped.UpdateAnimation (spriteRenderer);
			
			if(stomped.IsFinished())
			{
				Debug.Log ("END STOMPED");
				enemyBase.endStomped();
			}
		}else{
			//idle
			walking.UpdateAnimation (spriteRenderer);
		}
	}
	
	
	public override void setStompAnimation()
	{
		stomped.Reset ();
		
		Instantiate(stompEffectPrefab, this.transform.position + stompEffectOffset, Quaternion.identity);

		SoundManager.instance.playDelayedSound("zombie" , 3.2f, 0.8f, false, 1f);
	}
	
	public override void setDyingAnimation()
	{
		dying.Reset ();
	}

	public override void extraReset (){
		// On reset, the object goes back on the layer named enemy.
		this.gameObject.layer = LayerMask.NameToLayer ("enemy");
	}
}
