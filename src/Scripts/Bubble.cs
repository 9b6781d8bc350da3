/*
 * Runs a bounce bubble through four states from FixedUpdate. ACTIVE loops the idle animation and
 * bobs in place or follows a moving OnPath path. A player trigger while ACTIVE makes the player
 * jump and starts BURSTING. When the burst finishes, the bubble stays INACTIVE for 5 seconds, then
 * plays REAPPEARING and returns to ACTIVE. Each state's FrameAnimation is reset as that state is
 * entered.
 */
using UnityEngine;

public class Bubble : MonoBehaviour {

	public Sprite[] bubbleSprites;
	public int bubbleFPS;
	public Sprite[] bubbleBurstSprites;
	public int bubbleBurstFPS;
	public Sprite[] bubbleReappearSprites;
	public int bubbleReappearFPS;

	protected enum STATE 
	{
		ACTIVE,
		BURSTING,
		INACTIVE,
		REAPPEARING
	}
	protected STATE   state;
	protected SpriteRenderer sr;
	protected FrameAnimation bubble        = new FrameAnimation();
	protected FrameAnimation bubbleBurst   = new FrameAnimation();
	protected FrameAnimation bubbleReappear  = new FrameAnimation();

	protected float		    inactiveStartTime;
	protected Vector3       originalPosition;

	public Vector2 offset = Vector2.zero;

	void Start () 
	{
		state = STATE.ACTIVE;
		sr = GetComponent<SpriteRenderer>();
		bubble.Init(bubbleSprites, bubbleFPS, true);
		bubbleBurst.Init(bubbleBurstSprites, bubbleBurstFPS, false);
		bubbleReappear.Init(bubbleReappearSprites, bubbleReappearFPS, false);
		originalPosition = transform.localPosition;
	}

	void FixedUpdate()
	{
		OnPath p = GetComponent<OnPath>();
		if(state == STATE.ACTIVE)
		{
			bubble.UpdateAnimation(sr);
			if(p != null && p.path != null && p.path.speed != 0)
			{
				Vector3 v = new Vector3(p.path.getPosition().x + offset.x, p.path.getPosition().y + offset.y, 0);
				transform.localPosition = v;

			}
			else
			{
				// Without a moving path, the bubble sits 2 units right of its start and bobs
				// vertically with amplitude 2. The int cast truncates y to a whole number, and the
				// x/16 term staggers the phase between bubbles at different x.
				transform.localPosition = new Vector3(originalPosition.x + 2.0f, (int)(originalPosition.y + Mathf.Sin(Time.timeSinceLevelLoad * 7 + originalPosition.x/16) * 2), originalPosition.z);
			}
		}
		else if(state == STATE.BURSTING)
		{
			bubbleBurst.UpdateAnimation(sr);
			if(bubbleBurst.IsFinished())
			{
				state = STATE.INACTIVE;
				inactiveStartTime = Time.time;
			}
		}
		else if(state == STATE.INACTIVE)
		{
			if(Time.time - inactiveStartTime > 5.0f)
			{
				state = STATE.REAPPEARING;
				bubbleReappear.Reset();
			}
		}
		else if(state == STATE.REAPPEARING)
		{
			if(p != null && p.path != null)
			{
				
				if(p.path.speed != 0)
				{
					// While reappearing on a moving path, the path's start time is reset on each
					// tick before the bubble is placed at the path position plus offset.
					p.path.resetStartTime();
					Vector3 v = new Vector3(p.path.getPosition().x + offset.x, p.path.getPosition().y + offset.y, 0);
					transform.localPosition = v;
				}
			}
			
			bubbleReappear.UpdateAnimation(sr);
			if(bubbleReappear.IsFinished())
			{
				state = STATE.ACTIVE;
				bubble.Reset();
			}
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		Debug.Log ("BUBBLE COLLISION");
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Only ACTIVE bubbles react, so a bubble cannot be triggered again while it is bursting,
		// inactive or reappearing.
		if(state == STATE.ACTIVE)
		{
			if(other.gameObject.tag == "Player")
			{
				Debug.Log ("BUBBLE JUMP");

				Player.instance.doJump(false);
				Player.instance.ReplenishJumpCount();
				bubbleBurst.Reset();
				state = STATE.BURSTING;
				SoundManager.instance.playSound("bubble", 0.8f, false, 1f);
			}
		}
	}
}
