/*
 * Runs a claw-machine claw as a state machine advanced in Update, with buttonClicked as the only
 * input. The first click starts a horizontal sweep between bounds taken from ClawSceneManager's
 * grid, and the second settles the claw on the nearest half-ball stop with a damped wobble before
 * it descends. A click while descending picks the balls in its column; reaching one snaps the claw
 * onto it and closes it, then the ball is hauled up and over to finalPosition before the camera
 * pans up.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class Claw : MonoBehaviour 
{
	protected enum DIRECTION {LEFT,RIGHT,DOWN,UP,NONE}

	public Sprite[] clawSprites;
	protected Rigidbody2D rb;

	protected SpriteRenderer spriteRenderer;
	
	protected FrameAnimation clawClosingAnimation = new FrameAnimation();

	public enum STATE {WAITING_FOR_TOUCH,MOVING_HORIZONTALY,MOVING_VERTICALY,PREPARE_SNAP,PAUSE_BEFORE_GO_DOWN,SNAP_VERTICALY,PAUSE_BEFORE_PULL_OUT,PULLING_UP,PULLING_HORIZONTALY,NEXT_SCREEN,FINAL}
	public STATE state;
	
	protected DIRECTION horizontalDir = DIRECTION.RIGHT;	
	protected DIRECTION verticalDir = DIRECTION.DOWN;
	protected float currentTargetX;
	protected float currentTargetY;
	protected bool goDown;
	protected bool grabNextBall;

	protected float pauseStart;

	protected List<GameObject> sameColumnBalls = new List<GameObject>();
	
	public bool closeClaw;
	
	public Transform finalPosition;

	public float leftmostX;
	public float rightmostX;
	
	public float snapInitialPositionX;
	/// <summary>
	/// snapIndex counts direction reversals during a snap; the speed cap is 2*(6-snapIndex)/5, so
	/// 2, 1.6, 1.2 and 0.8 for indexes 1 to 4, and reaching 5 ends the snap.
	/// </summary>
	public float snapIndex = 1;
	public float maxSnaps = 3;
	public float snapProgress;
	public float snapLength = 10;
	public float snapVelocity = 2;
	public float pullUpX;
	
	void Start()
	{
		closeClaw = false;
		spriteRenderer = GetComponent<SpriteRenderer>();
		clawClosingAnimation.Init(clawSprites,10,false);
		
		// With 5 balls per row and width 34.5, integer 5/2 gives 2, so leftmostX is -69 and
		// rightmostX 69; the first stop is -51.75.
		leftmostX = -Mathf.Floor(ClawSceneManager.maxBallsInRow/2) *(ClawSceneManager.ballWidth) + 0 * (ClawSceneManager.ballWidth)/2;
		rightmostX = -leftmostX;
		
		
		transform.position = new Vector3(0,50,0);
		currentTargetX = leftmostX + (ClawSceneManager.ballWidth)/2;
	}
	void FixedUpdate()
	{
		updateGraphics();
	}


	
	// Update is called once per frame
	void Update () 
	{
		if(state == STATE.MOVING_HORIZONTALY)
		{
			if(horizontalDir == DIRECTION.RIGHT)
			{
				Vector3 p = transform.position;
				p.x+= 2;
				// Each time a stop is passed the target advances half a ball (17.25), so the claw
				// moves right in half-ball steps until it passes rightmostX and turns back.
				if(p.x >= currentTargetX)
				{
					if(goDown)
					{
						state = STATE.MOVING_VERTICALY;
						verticalDir = DIRECTION.DOWN;
					}
					else
					{
						if(p.x >= rightmostX)
						{
							horizontalDir = DIRECTION.LEFT;
							currentTargetX = rightmostX - ClawSceneManager.ballWidth/2;
						}
						else
						{
							currentTargetX += ClawSceneManager.ballWidth/2;
						}
					}
				}
				transform.position = p;
			}
			else if(horizontalDir == DIRECTION.LEFT)
			{
				Vector3 p = transform.position;
				p.x-=2;
				if(p.x <= currentTargetX)
				{
					if(goDown)
					{
						state = STATE.MOVING_VERTICALY;
						verticalDir = DIRECTION.DOWN;
					}
					else
					{
						if(p.x <= leftmostX)
						{
							horizontalDir = DIRECTION.RIGHT;
							currentTargetX = leftmostX + ClawSceneManager.ballWidth/2;
						}
						else
						{
							currentTargetX -= ClawSceneManager.ballWidth/2;
						}
					}
					
				}
				transform.position = p;
			}

		}
		else if (state == STATE.MOVING_VERTICALY)
		{
			Vector3 p = transform.position;
			if(grabNextBall)
			{
				for(int i = 0; i < sameColumnBalls.Count; i++)
				{
					// Only a ball within 3 units of the claw triggers the grab; the early return
					// skips this frame's vertical move, so the snap starts from the current
					// position.
					if(Vector3.Distance(transform.position,sameColumnBalls[i].transform.position) < 3)
					{
						rb = sameColumnBalls[i].GetComponent<Rigidbody2D>();
						currentTargetY = sameColumnBalls[i].transform.position.y;

						
						state = STATE.SNAP_VERTICALY;

	
						if(verticalDir == DIRECTION.DOWN)
						{
							
							snapVelocity = -2;
						}
						else
						{
							snapVelocity = 2;
						}
						snapIndex = 1;
						return;
					}
				}
			}
			
			// Descends to initialYPosition, then climbs until it is above the top row and switches
			// to PULLING_UP; this is the path taken when no ball came within reach.
			if(verticalDir == DIRECTION.DOWN)
			{
				p.y--;
				if(p.y <= ClawSceneManager.initialYPosition)
				{
					verticalDir = DIRECTION.UP;
				}
			}
			else if (verticalDir == DIRECTION.UP)
			{
				p.y++;
				if(p.y >= ClawSceneManager.initialYPosition + ClawSceneManager.numberOfRows*ClawSceneManager.rowHeight)
				{
					state = STATE.PULLING_UP;
					pullUpX = p.x;
				}
			}
			transform.position = p;

		}
		else if (state == STATE.PREPARE_SNAP)
		{
				Vector3 p = transform.position;
				p.x+= snapVelocity;
				float previous = snapVelocity;
				float acceleration = 0.3f;

				// Velocity accelerates 0.3 per frame toward the target, so the claw overshoots and
				// swings back under a shrinking cap.
				if(p.x > currentTargetX)
				{
					snapVelocity -= acceleration;
					if(snapVelocity < -2 * (6-snapIndex)/5)
					{
						snapVelocity = -2 * (6-snapIndex)/5;
					}
				}
				if(p.x < currentTargetX)
				{
					snapVelocity += acceleration;
					if(snapVelocity > 2 * (6-snapIndex)/5)
					{
						snapVelocity = 2 * (6-snapIndex)/5;
					}
				}

			

				// A sign flip, or a start from zero velocity, counts as one swing; at index 5 the
				// claw is placed exactly on the target and pauses for 1 s.
				if(snapVelocity * previous < 0 || previous == 0)
				{
					snapIndex++;
					if(snapIndex >= 5)
					{
						p.x = currentTargetX;
						state = STATE.PAUSE_BEFORE_GO_DOWN;
						pauseStart = Time.time;
					}
				}

				transform.position = p;
		}
		else if (state == STATE.PAUSE_BEFORE_GO_DOWN)
		{
			if(Time.time - pauseStart > 1)
			{
				state = STATE.MOVING_VERTICALY;
			}
		}
		else if (state == STATE.SNAP_VERTICALY)
		{
				Vector3 p = transform.position;
				p.y+= snapVelocity;
				float previous = snapVelocity;
				float acceleration = 0.3f;

				if(p.y > currentTargetY)
				{
					snapVelocity -= acceleration;
					if(snapVelocity < -2 * (6-snapIndex)/5)
					{
						snapVelocity = -2 * (6-snapIndex)/5;
					}
				}
				if(p.y < currentTargetY)
				{
					snapVelocity += acceleration;
					if(snapVelocity > 2 * (6-snapIndex)/5)
					{
						snapVelocity = 2 * (6-snapIndex)/5;
					}
				}
				

				if(snapVelocity * previous < 0 || previous == 0)
				{
					snapIndex++;
					if(snapIndex >= 5)
					{
						
						p.y = currentTargetY;
						pauseStart = Time.time;
						state = STATE.PAUSE_BEFORE_PULL_OUT;
						closeClaw = true;
						clawClosingAnimation.Reset();
					}
				}

				transform.position = p;
		}
		else if(state == STATE.PAUSE_BEFORE_PULL_OUT)
		{
			// Halves the gap to the grabbed ball each frame, easing the claw onto it during the 1
			// s pause.
			Vector3 v = (new Vector3(currentTargetX,currentTargetY) - transform.position)/2;
			transform.position = transform.position + v;
			if(Time.time - pauseStart > 1)
			{
				state = STATE.PULLING_UP;
				pullUpX = transform.position.x;
			}
		}
		else if(state == STATE.PULLING_UP)
		{
			Vector3 dir = new Vector3(0,50,0);
			// Without a ball the claw rises by itself 1 unit per frame; with one, the ball is
			// pushed up at speed 90 and the claw tracks the ball's position.
			if(rb==null)
			{
				dir = dir.normalized*1f;
				transform.position = transform.position + dir; 
			}
			else
			{
				rb.velocity = dir.normalized * 90;
				transform.position =rb.gameObject.transform.position;
			}
			if(transform.position.y > finalPosition.position.y)
			{
				state = STATE.PULLING_HORIZONTALY;
				if(rb!=null)
				{
					// The ball is stopped and loses gravity, so it hangs while it is carried
					// sideways.
					rb.velocity = Vector3.zero;
					rb.gravityScale=0;
				}
			}
		}
		else if(state == STATE.PULLING_HORIZONTALY)
		{
			Vector3 dir = (finalPosition.position - transform.position);
			float dist = dir.magnitude;
			Debug.Log(dist);
			// Within 10 units the move stops: zeroing dir makes the normalized velocity zero on
			// this last frame.
			if(dist <= 10)
			{
				state = STATE.NEXT_SCREEN;
				dir = Vector3.zero;
			}
			if(rb!=null)
			{
				rb.velocity = dir.normalized * 30;
				transform.position =rb.gameObject.transform.position;
			}
			else
			{
				transform.position = transform.position + dir.normalized*2f;
			}
		}
		else if (state == STATE.NEXT_SCREEN)
		{
			Vector3 v = Camera.main.transform.position;
			// Pans the camera up 5 units per frame until y reaches 400.
			if(v.y >= 400)
			{
				state = STATE.FINAL;
				return;
			}
			v.y += 5;
			Camera.main.transform.position = v;
		}
		else if (state == STATE.FINAL)
		{
			
		}
	}


	public void buttonClicked()
	{
		Debug.Log("Clicked");
		if(state == STATE.WAITING_FOR_TOUCH)
		{
			state = STATE.MOVING_HORIZONTALY;
		}
		else if(state == STATE.MOVING_HORIZONTALY)
		{
			// A click more than a quarter ball (8.625) from the next stop moves the target back
			// half a ball to the stop just passed; e.g. heading right at -65 toward -51.75, the
			// target becomes -69.
			if(Mathf.Abs(currentTargetX - transform.position.x) >  0.5 * (ClawSceneManager.ballWidth/2))
			{
				if(horizontalDir == DIRECTION.LEFT)
				{
					currentTargetX += ClawSceneManager.ballWidth/2;
				}
				else if(horizontalDir == DIRECTION.RIGHT)
				{
					currentTargetX -= ClawSceneManager.ballWidth/2;
				}

				snapInitialPositionX = transform.position.x;
				state = STATE.PREPARE_SNAP;
			}
			else
			{
				snapInitialPositionX = transform.position.x;
				state = STATE.PREPARE_SNAP;
			}
		}
		else if(state == STATE.MOVING_VERTICALY)
		{
			findClosestBall();
		}
	}

	public void findClosestBall()
	{
		// Collects balls within 5 units horizontally of the claw from the shared static list; the
		// grab itself happens in Update once one of them is within 3 units.
		sameColumnBalls.Clear();
		for(int i = 0; i < ClawSceneManager.balls.Count;i++)
		{
			float x = ClawSceneManager.balls[i].transform.position.x;
			
			if(Mathf.Abs(transform.position.x - x) < 5)
			{
				sameColumnBalls.Add(ClawSceneManager.balls[i]);
			}
		}
		Debug.Log("found " + sameColumnBalls.Count + " balls");
		grabNextBall = true;
	}

	public void updateGraphics()
	{
		// The closing animation plays only after SNAP_VERTICALY sets closeClaw and resets the
		// animation.
		if(closeClaw)
		{
			clawClosingAnimation.UpdateAnimation(spriteRenderer);
		}
	}
}
