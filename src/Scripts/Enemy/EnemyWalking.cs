/*
 * Moves a walking enemy's Rigidbody2D on each physics step, either walking a floor, patrolling
 * vertically, or crawling along walls and ceilings. FixedUpdate raycasts for contacts ahead,
 * ground under the body and ledges on both sides. It counts how many frames each result has held
 * and uses those counts, together with lastActivityCnt, to delay turns and surface switches. A
 * surface switch sets targetRotation, the crawling flags and gravityScale together, and
 * isRotationFinished holds back most further switches until the body's rotation equals the target.
 * The speed factor mult scales every movement and drops to zero while the enemy is stomped or not
 * allowed to move.
 */
using UnityEngine;

//if either side is colliding change directions (and check if player is nearby)
//on ledge, change direction
//if at bottom of wall, go back up...
public class EnemyWalking : EnemyBase {

	[Header("WALKER SETTINGS")]
	public float halfWidth = 10;
	public float halfHeight = 0;

	/// <summary>
	/// Downward speed limit applied near the end of FixedUpdate; a fall faster than 200 is clamped
	/// to -200.
	/// </summary>
	protected float cappedVelocity = 200;

	public bool shouldPatrolVertical = false;

	public bool shouldCrawlWalls = false;
	public bool shouldCrawlCeilings = false;
	public bool shouldCrawlFloor = true;
	public bool shouldFollow = false;
	public bool shouldPlayTurnAnim = false;
	public bool shouldJumpOffCliffs = true;
	public bool stickToWalls = false;

	public float velocity = 20f;

	public bool autoRotate = true;

	[HideInInspector]
	public bool grounded = false;

	public bool staticWhileTurning = false;

	public bool goingUp = false;

	public bool crawlingWall = false;
	public bool crawlingRightWall = false;
	public bool crawlingCeiling = false;
	/// <summary>
	/// Counts consecutive frames with a contact ahead; it must exceed 5 before that contact
	/// triggers a turn or a surface switch.
	/// </summary>
	int rightSideCollidingCnt = 0;
	int leftSideCollidingCnt = 0;
	/// <summary>
	/// Counts consecutive frames in which any ground probe misses; the ledge handling needs more
	/// than 2.
	/// </summary>
	int notGroundedCnt = 0;

	/// <summary>
	/// Holds last frame's state so the follow logic can tell when a TURNING state has just ended.
	/// </summary>
	STATE deltaState;

	/// <summary>
	/// Set by IsRightSideColliding when the object ahead has "generic_06" in its name. A floor
	/// walker always turns around at such an object instead of climbing it.
	/// </summary>
	bool rightSideCollidingWithWall = false;
	bool leftSideCollidingWithWall = false;

	/// <summary>
	/// Frames since the last turn or surface change; it gates actions at 20, 30 and wallTreshold
	/// (60) frames.
	/// </summary>
	int lastActivityCnt = 0;
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		deltaState = state;
	}

	protected override void FixedUpdate () {
		int wallTreshold = 60;
		float rotationMult = 2f;
		// Sideways speed that pushes a wall crawler toward its wall (+x on a right wall, -x on a
		// left wall); on a ceiling it is used as an upward push. This matters because surface
		// switches turn gravity off on walls and ceilings.
		float xDodgeVelo = 55f;
		base.FixedUpdate ();
		lastActivityCnt += 1;

		Vector3 scale = transform.localScale;
		// Movement is frozen by mult 0, but the probes and surface logic below still run.
		float mult = (stompedCnt > 0) ? 0 : animBase.getMult();
		if (!canUpdatePosition ()) {
			mult = 0;
		} else {
			// A moving enemy is forced back to WALKING each frame unless it is dead, turning or
			// idle.
			if (!dead && state != STATE.TURNING && state != STATE.IDLE) {
				state = STATE.WALKING;
			}
		}

		if(!shouldPatrolVertical)
			UpdateDirection (scale);
		
		bool isRSC = IsRightSideColliding ();
		bool isLSC = IsLeftSideColliding ();
		grounded = IsCrawlingGrounded ();
		// Ledge probes cast 16 units straight down in world space from halfWidth to each side of
		// the centre, ignoring rotation. For example, with halfWidth 10 they start at x-10 and
		// x+10.
		RaycastHit2D bld = Physics2D.Raycast (transform.position - new Vector3(halfWidth,0), Vector2.down, 16, LayerMask.GetMask (new string[]{ "scenery","CloudPlatform" }));
		bool isBoxLeftDown = bld.collider != null;
		RaycastHit2D brd = Physics2D.Raycast (transform.position + new Vector3(halfWidth,0), Vector2.down, 16, LayerMask.GetMask (new string[]{ "scenery","CloudPlatform" }));
		bool isBoxRightDown = brd.collider != null;
		Vector2 velo = GetComponent<Rigidbody2D> ().velocity;

		if (isRSC)
			rightSideCollidingCnt++;
		else
			rightSideCollidingCnt = 0;
		if (isLSC)
			leftSideCollidingCnt++;
		// The enemy counts as not grounded when any of the three probes misses.
		if (!grounded || !isBoxRightDown || !isBoxLeftDown)
			notGroundedCnt++;
		else
			notGroundedCnt = 0;


		// Fixed horizontal bounds: outside x 0 to 214 the enemy turns, at most once every 30
		// frames.
		if (canUpdatePosition () && lastActivityCnt > 30) {
			if (transform.position.x < 0) {
				changeDirection ();
				lastActivityCnt = 0;

			} else if (transform.position.x > 214) {
				changeDirection ();
				lastActivityCnt = 0;
			}
			if (crawlingWall && isHittingCloudPlatform()) {
				changeDirection ();
				lastActivityCnt = 0;
			}
		}
        // During the hidden part of the appear effect, or when dead, the else branch below zeroes
        // horizontal speed and keeps vertical speed.
        if (!dead && GetComponent<EnemyAnimBase>().playingAppear != EnemyAnimBase.EFFECT_STATE.APPEARING_NOT_VISIBLE)
        {
			if (explodingCnt > 0) {
				Debug.Log ("EXPLODING!");
			} else if (crawlingWall) {
				if (goingRight) {
					if (crawlingRightWall) {
						velo.y = velocity * mult;
						if (velo.x <= xDodgeVelo) {
							velo.x += xDodgeVelo;
						}
					} else {
						velo.y = -velocity * mult;
						if (velo.x >= -xDodgeVelo) {
							velo.x -= xDodgeVelo;
						}
					}
				} else {
					if (crawlingRightWall) {
						velo.y = -velocity * mult;
						if (velo.x <= xDodgeVelo) {
							velo.x += xDodgeVelo;
						}
					} else {
						velo.y = velocity * mult;
						if (velo.x >= -xDodgeVelo) {
							velo.x -= xDodgeVelo;
						}
					}
				}
				GetComponent<Rigidbody2D> ().velocity = velo;
			} else if (crawlingCeiling) {
				if (state != STATE.IDLE && state != STATE.TURNING) {
					if (velo.y <= 0)
						velo.y = xDodgeVelo;
					
					if (goingRight)
						velo.x = -velocity * mult;
					else
						velo.x = velocity * mult;
					GetComponent<Rigidbody2D> ().velocity = velo;
				}else{
					GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
				}
			} else if (shouldPatrolVertical && !dead) {
				if (goingUp)
					velo.y = velocity * mult;
				else
					velo.y = -velocity * mult;
				GetComponent<Rigidbody2D> ().velocity = velo;
			} else if (state != STATE.IDLE) {
				if (state != STATE.TURNING || !staticWhileTurning) {
					if (goingRight)
						velo.x = velocity * mult;
					else
						velo.x = -velocity * mult;
					
					velo.x *= (slowed) ? 0 : 1;
					GetComponent<Rigidbody2D> ().velocity = velo;
				}

			}

			// Surface switches below set targetRotation (0 or 360 for floor, 90 for right wall,
			// -90 or 270 for left wall, 180 for ceiling) and gravityScale (100 on floor, 0 on
			// walls and ceilings). A contact ahead means an inside corner, and losing ground means
			// an outside edge. If the needed surface type is disabled, the enemy turns around
			// instead.
			if (crawlingWall) {
				if (crawlingRightWall) {
					if (goingRight) {
						// Climbing a right wall and blocked ahead: the enemy moves onto the
						// ceiling once 60 quiet frames have passed, or turns around.
						if (isRSC && rightSideCollidingCnt > 5 && isRotationFinished ()) {
							if (shouldCrawlCeilings) {
								if (lastActivityCnt > wallTreshold) {
									targetRotation = 180f;
									crawlingCeiling = true;	
									crawlingRightWall = crawlingWall = false;
									Debug.Log ("CEILING?");
									lastActivityCnt = 0;
									rightSideCollidingCnt = 0;
								}
							} else {
								changeDirection ();
							}
						} else if (!grounded && lastActivityCnt > wallTreshold) {
							if (shouldCrawlFloor) {
								Debug.Log ("right wall up -> FLOOR?");
								lastActivityCnt = 0;
								targetRotation = 0f;
								crawlingWall = crawlingCeiling = false;
								GetComponent<Rigidbody2D> ().gravityScale = 100f;
							} else {
								changeDirection ();
							}
						}
					} else {
						// Descending a right wall and meeting the floor ahead: the enemy steps
						// onto it.
						if (isRSC && rightSideCollidingCnt > 5 && isRotationFinished () && lastActivityCnt > wallTreshold) {
							if (shouldCrawlFloor) {
								targetRotation = 0;
								crawlingCeiling = false;
								crawlingRightWall = crawlingWall = false;
								Debug.Log ("righ wall down -> FLOOR?");
								lastActivityCnt = 0;
								rightSideCollidingCnt = 0;
								GetComponent<Rigidbody2D> ().gravityScale = 100f;
							} else {
								changeDirection ();
							}
						}	
						if (!grounded && lastActivityCnt > wallTreshold && isRotationFinished ()) {
							if (shouldCrawlCeilings) {
								Debug.Log ("right wall down -> CEILING?");
								lastActivityCnt = 0;
								targetRotation = 180f;
								crawlingWall = false;
								crawlingCeiling = true;
								GetComponent<Rigidbody2D> ().gravityScale = 0f;
							} else {
								changeDirection ();
							}
						}
					}
				} else {
					// On a left wall, goingRight means moving down, so a contact ahead is the
					// floor and losing ground leads under a ceiling.
					if (goingRight) {
						if (isRSC && rightSideCollidingCnt > 5 && isRotationFinished ()) {
							Debug.Log ("->crawl floor?");
							if (lastActivityCnt > wallTreshold) {
								if (shouldCrawlFloor) {
									targetRotation = 360f;
									crawlingCeiling = false;
									crawlingRightWall = crawlingWall = false;
									Debug.Log ("FLOOR?");
									lastActivityCnt = 0;
									rightSideCollidingCnt = 0;
									GetComponent<Rigidbody2D> ().gravityScale = 100f;
								} else {
									changeDirection ();
								}
							}
						}
						if (!grounded && lastActivityCnt > wallTreshold && isRotationFinished ()) {
							if (shouldCrawlCeilings) {
								Debug.Log ("left wall down -> CEILING?");
								lastActivityCnt = 0;
								targetRotation = 180f;
								crawlingWall = false;
								crawlingCeiling = true;
								GetComponent<Rigidbody2D> ().gravityScale = 0f;
							} else {
								changeDirection ();
							}
						}
					} else {
						if (isRSC && rightSideCollidingCnt > 5 && isRotationFinished () && lastActivityCnt > wallTreshold) {
							if (shouldCrawlCeilings) {
								targetRotation = 180f;
								crawlingCeiling = true;
								crawlingRightWall = crawlingWall = false;
								Debug.Log ("CEILING?");
								lastActivityCnt = 0;
								rightSideCollidingCnt = 0;
								GetComponent<Rigidbody2D> ().gravityScale = 0f;
							} else {
								changeDirection ();
							}
						}
						if (!grounded && lastActivityCnt > wallTreshold && isRotationFinished ()) {
							if (shouldCrawlFloor) {
								Debug.Log ("FLOOR?");
								lastActivityCnt = 0;
								targetRotation = 360f;
								crawlingWall = false;
								crawlingCeiling = false;
								GetComponent<Rigidbody2D> ().gravityScale = 100f;
							} else {
								changeDirection ();
							}
						}
					}
				}
			} else if (crawlingCeiling) {
				// On the ceiling, a contact ahead leads down the wall in front and losing ground
				// leads around the edge onto the other wall side. goingRight picks left wall (270)
				// or right wall (90) for the contact case.
				if (goingRight) {
					if (isRSC && rightSideCollidingCnt > 5 && isRotationFinished ()) {
						if (shouldCrawlWalls) {
							Debug.Log ("->crawl left wall");
							rightSideCollidingCnt = 0;
							targetRotation = 270f;
							crawlingWall = true;
							crawlingRightWall = crawlingCeiling = false;
							GetComponent<Rigidbody2D> ().gravityScale = 0f;
						} else {
							changeDirection ();
						}
					}
					if (!grounded && lastActivityCnt > wallTreshold) {
						Debug.Log ("->crawl right wall");
						if (shouldCrawlWalls) {
							lastActivityCnt = 0;
							targetRotation = 90f;
							crawlingWall = crawlingRightWall = true;
							crawlingCeiling = false;
							GetComponent<Rigidbody2D> ().gravityScale = 0f;
						} else {
							changeDirection ();
						}
					}
				} else {
					if (isRSC && rightSideCollidingCnt > 5 && isRotationFinished ()) {
						if (shouldCrawlWalls) {
							Debug.Log ("->crawl right wall");
							rightSideCollidingCnt = 0;
							targetRotation = 90f;
							crawlingWall = true;
							crawlingRightWall = true;
							crawlingCeiling = false;
							GetComponent<Rigidbody2D> ().gravityScale = 0f;
						} else {
							changeDirection ();
						}
					}
					if (!grounded && lastActivityCnt > wallTreshold) {
						Debug.Log ("->crawl right wall");
						if (shouldCrawlWalls) {
							lastActivityCnt = 0;
							targetRotation = -90f;
							crawlingWall = true;
							crawlingRightWall = false;
							crawlingCeiling = false;
							GetComponent<Rigidbody2D> ().gravityScale = 0f;
						} else {
							changeDirection ();
						}
					}
				}
			} else if (shouldPatrolVertical) {
				// A vertical patroller reverses when something lies within 30 units above it while
				// going up, or when it touches ground while going down.
				if (goingUp) {
					RaycastHit2D rchu = Physics2D.Raycast (transform.position, Vector2.up, 30f, LayerMask.GetMask (new string[]{ "scenery", "CloudPlatform" }));
					if (rchu.collider != null) {
						goingUp = !goingUp;
					}
				} else if (grounded) {
					goingUp = !goingUp;
				}
			} else {
				// Floor walker blocked ahead for more than 5 frames: it turns at a "generic_06"
				// object or when wall crawling is off. Otherwise it climbs the right wall (90)
				// when going right or the left wall (-90) when going left.
				if (isRSC && rightSideCollidingCnt > 5 && isRotationFinished ()) {
					rightSideCollidingCnt = 0;
					if (rightSideCollidingWithWall && state != STATE.TURNING) {
						if (state == STATE.TURNING)
							state = STATE.WALKING;
						changeDirection ();
					} else if (shouldCrawlWalls) {
						if (goingRight) {
							Debug.Log ("climb up!");
							crawlingWall = crawlingRightWall = true;
							targetRotation = 90f;
							lastActivityCnt = 0;
							GetComponent<Rigidbody2D> ().gravityScale = 0f;
						} else {
							Debug.Log ("climb up left!");
							crawlingWall = true;
							crawlingRightWall = false;
							targetRotation = -90f;
							lastActivityCnt = 0;
							GetComponent<Rigidbody2D> ().gravityScale = 0f;
						}
					} else {
						if (state == STATE.TURNING)
							state = STATE.WALKING;
						changeDirection ();
					}
				}

				// A ledge on either side, seen for more than 2 frames and at least 20 frames after
				// the last action. A walker allowed to jump off cliffs keeps going; otherwise it
				// either wraps onto the wall side opposite the one chosen for a wall ahead, or
				// turns.
				if (!isBoxRightDown || !isBoxLeftDown) {
					if (lastActivityCnt > 20 && notGroundedCnt > 2) {
						// This reset happens even when jumping off, so the ledge check waits
						// another 20 frames before it can run again.
						lastActivityCnt = 0;
						if (!shouldJumpOffCliffs) {
							if (shouldCrawlWalls) {//turn around cnt
								if (!goingRight) {
									Debug.Log ("climb up!");
									crawlingWall = crawlingRightWall = true;
									targetRotation = 90f;
									lastActivityCnt = 0;
									GetComponent<Rigidbody2D> ().gravityScale = 0f;
								} else {
									Debug.Log ("climb up left!");
									crawlingWall = true;
									crawlingRightWall = false;
									targetRotation = -90f;
									lastActivityCnt = 0;
									GetComponent<Rigidbody2D> ().gravityScale = 0f;
								}
							} else {
								if (state == STATE.TURNING)
									state = STATE.WALKING;
								changeDirection ();
							}
						}
					}
				}
			}


			// When a TURNING state has just ended without directionChanged, the enemy flips now.
			// Otherwise, seeing the player behind starts the turn animation and halves the current
			// velocity.
			if (shouldFollow) {
				if (state != deltaState && deltaState == STATE.TURNING && !directionChanged) {
					changeDirection ();
					UpdateDirection (transform.localScale);
					state = STATE.WALKING;
				} else if (checkIfEnemySeesPlayerBehind () && shouldPlayTurnAnim && state != STATE.TURNING) {
					state = STATE.TURNING;
					animBase.setTurningAnimation ();
					GetComponent<Rigidbody2D> ().velocity /= 2;
				}
			}
			if (GetComponent<Rigidbody2D> ().velocity.y < -cappedVelocity)
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (GetComponent<Rigidbody2D> ().velocity.x, -cappedVelocity);
		
		
			// Acts only on the frame windingup turns from false to true; deltaWindup stores the
			// previous value for that edge check.
			if (deltaWindup != windingup && windingup) {
				state = STATE.TURNING;
				animBase.setTurningAnimation ();
				StartCoroutine (SpawnPause ());
			}
			deltaWindup = windingup;

			if (autoRotate) {
				updateRotation ();
			}
		} else
			GetComponent<Rigidbody2D>().velocity = new Vector2 (0, GetComponent<Rigidbody2D> ().velocity.y);

		// Dead overrides state last, so deltaState records DYING.
		if (dead)
			state = STATE.DYING;
		deltaState = state;
	}
	/// <summary>
	/// Faces the sprite in the movement direction by setting only the sign of x scale; for example,
	/// scale.x 2 going left becomes -2.
	/// </summary>
	protected void UpdateDirection(Vector3 scale)
	{
		if (goingRight) {
			if (scale.x < 0)
				scale.x = -scale.x;
		} else {
			if (scale.x > 0)
				scale.x = -scale.x;
		}
		transform.localScale = scale;
	}
	/// <summary>
	/// Exact float comparison, so the gates that use it hold until the z angle equals
	/// targetRotation exactly.
	/// </summary>
	protected bool isRotationFinished()
	{
		float rot = transform.rotation.eulerAngles.z;
		return (targetRotation == rot);

	}


	/// <summary>
	/// Casts two 4-unit rays from local points (-halfWidth, 2.2) and (-halfWidth, 0.2) along the
	/// body-rotated direction opposite to movement; true if either ray hits.
	/// </summary>
	protected bool IsLeftSideColliding()
	{
		if (dead)
			return false;
		int layerMask = LayerMask.GetMask (new string[]{ "scenery","CloudPlatform" });

		Vector2 heightPoint = new Vector2 (-halfWidth, 2.2f);
		//heightPoint = half height of enemy
		Vector2 behindHeightPoint = new Vector2 (-halfWidth, 0.2f);

		Vector3 dir = (goingRight) ? Vector3.left : Vector3.right;

		RaycastHit2D boxFront = Physics2D.Raycast (transform.TransformPoint (heightPoint) , transform.TransformDirection (dir), 4, layerMask);
		RaycastHit2D boxBehind = Physics2D.Raycast (transform.TransformPoint (behindHeightPoint) , transform.TransformDirection (dir), 4, layerMask);

		Debug.DrawRay (transform.TransformPoint (heightPoint), transform.TransformDirection (2 * dir), Color.yellow);
		Debug.DrawRay (transform.TransformPoint (behindHeightPoint), transform.TransformDirection (2 * dir), Color.yellow);

		return (boxFront.collider != null || boxBehind.collider != null);
	}
	protected bool IsRightSideColliding()
	{
		
		// Cleared first so the flag reflects only this frame's hits.
		rightSideCollidingWithWall = false;
		if (dead)
			return false;
		int layerMask = LayerMask.GetMask (new string[]{ "scenery", "CloudPlatform" });
		// While climbing up either wall, cloud platforms are ignored here, so only scenery can
		// stop the climb.
		if (crawlingWall) {
			if (crawlingRightWall && goingRight || !crawlingRightWall && !goingRight) {
				layerMask = LayerMask.GetMask (new string[] { "scenery" });
			}
		}
		Vector2 heightPoint = new Vector2 (halfWidth, 2.2f);
		//heightPoint = half height of enemy
		Vector2 behindHeightPoint = new Vector2 (halfWidth, 0.2f);

		Vector3 dir = (goingRight) ? Vector3.right : Vector3.left;

		// These rays are 2 units long, half the length of the left-side probes.
		RaycastHit2D boxFront = Physics2D.Raycast (transform.TransformPoint (heightPoint) , transform.TransformDirection (dir), 2, layerMask);
		RaycastHit2D boxBehind = Physics2D.Raycast (transform.TransformPoint (behindHeightPoint) , transform.TransformDirection (dir), 2, layerMask);

		Debug.DrawRay (transform.TransformPoint (heightPoint), transform.TransformDirection (2 * dir), Color.blue);
		Debug.DrawRay (transform.TransformPoint (behindHeightPoint), transform.TransformDirection (2 * dir), Color.blue);

		if (boxFront.collider != null) {
			rightSideCollidingWithWall = rightSideCollidingWithWall || (boxFront.collider.gameObject.name.Contains ("generic_06"));
		}
		if (boxBehind.collider != null) {
			rightSideCollidingWithWall = rightSideCollidingWithWall || (boxBehind.collider.gameObject.name.Contains ("generic_06"));
		}

		return (boxFront.collider != null || boxBehind.collider != null);
	}

	protected bool isHittingCloudPlatform()
	{
		return false;
	}
	protected bool IsGrounded()
	{
		if (dead)
			return false;
		int layerMask = LayerMask.GetMask (new string[]{ "scenery","CloudPlatform" });

		// Probes 16 units along the body's down direction from both bottom corners at (±halfWidth,
		// -halfHeight); true if either ray hits.
		Vector2 heightPoint = new Vector2 (-halfWidth, -halfHeight);
		//heightPoint = should be full height of enemy
		Vector2 behindHeightPoint = new Vector2 (halfWidth, -halfHeight);

		RaycastHit2D boxFront = Physics2D.Raycast (transform.TransformPoint (heightPoint) , transform.TransformDirection (Vector3.down), 16, layerMask);
		RaycastHit2D boxBehind = Physics2D.Raycast (transform.TransformPoint (behindHeightPoint) , transform.TransformDirection (Vector3.down), 16, layerMask);

		Debug.DrawRay (transform.TransformPoint (heightPoint), transform.TransformDirection (16 * Vector3.down), Color.green);
		Debug.DrawRay (transform.TransformPoint (behindHeightPoint), transform.TransformDirection (16 * Vector3.down), Color.green);

		return (boxFront.collider != null || boxBehind.collider != null);
	}

	protected bool IsCrawlingGrounded()
	{
		if (dead)
			return false;
		int layerMask = LayerMask.GetMask (new string[]{ "scenery","CloudPlatform" });

		// A single 8-unit ray from the centre along the rotated down direction, so it detects
		// whichever surface the crawler is on, whether floor, wall or ceiling.
		Vector2 heightPoint = new Vector2 (0,0);
		//heightPoint = should be full height of enemy

		RaycastHit2D boxFront = Physics2D.Raycast (transform.TransformPoint (heightPoint) , transform.TransformDirection (Vector3.down), 8, layerMask);

		Debug.DrawRay (transform.TransformPoint (heightPoint), transform.TransformDirection (8 * Vector3.down), Color.magenta);

		return (boxFront.collider != null );
	}

	public override void reset()
	{
		base.reset ();

		// Clears only the crawling flags; gravityScale and targetRotation keep whatever the last
		// surface switch set.
		crawlingWall = false;
		crawlingRightWall = false;
		crawlingCeiling = false;
	}

}
