/*
 * Base behaviour for a 2D enemy, driven by Unity through Start and FixedUpdate. Each physics step
 * it reads a few counters (stompedCnt, explodingCnt, attackingCnt) and the dead flag, then runs in
 * order an optional spawner, an exploding countdown, shooting and melee checks, and finally hides
 * the enemy once the player is far enough above it. canUpdatePosition turns those counters into a
 * single gate that blocks new actions until animation-side calls such as endAttacking, endShooting
 * or endStomped clear them. A player collision counts either as a stomp from above, which costs
 * health, or as a touch that kills the player. backup runs at the end of Start and snapshots
 * transform, physics and counters so that reset can restore the enemy later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBase : MonoBehaviour {
	public enum STATE { WALKING, STOMPED, ATTACKING, SHOOTING, DYING, JUMPING, TURNING,IDLE}
	/// <summary>
	/// NOTHING is -1, so WALKER is 0 and an unset SPAWNING value would mean WALKER; that is why the
	/// spawning field is explicitly initialised to NOTHING.
	/// </summary>
	public enum SPAWNING { NOTHING = -1, WALKER, JUMPER, FLYER, OBJECT }

	protected EnemyAnimBase animBase;
	protected SpriteRenderer sprite;
	protected EnemyOnPath enemyOnPath;
	protected Rigidbody2D rb;
	protected Vector3 originalPosition;
	public OnPath onPath;
	protected GameObject parentChunkObject;
	public STATE state;

	[Header("GENERIC SETTINGS")]
	public bool goingRight;
	/// <summary>
	/// A non-stomp contact kills the player only when this is set and the enemy is not currently
	/// stomped.
	/// </summary>
	public bool killOnTouch = true;
	public bool stompable;
	/// <summary>
	/// When set, die disables every Collider2D on the object so the body drops through the level.
	/// </summary>
	public bool fallThoughWorld = true;
	public bool dead;
	/// <summary>
	/// On a stomp, GoEnraged is called on an Enrage component if the object has one.
	/// </summary>
	public bool shouldEnrage;
	/// <summary>
	/// Decremented once per stomp; at zero or below the enemy either dies or, if exploding, starts
	/// the bomb countdown.
	/// </summary>
	public int health = 1;
	/// <summary>
	/// Upward velocity given to the player after a successful stomp.
	/// </summary>
	public float bounceForce = 300.0f;
	public bool hopOnDeath = true;

	[Header("EXPLODE")]
	public bool exploding;
	public bool warpShape = true;
	/// <summary>
	/// Seconds of explodeClock, accumulated in fixed steps, between the stomp kill and the blast.
	/// </summary>
	public float explodeDelay = 1f;
	/// <summary>
	/// Blast radius, compared squared against the squared player distance; the default 50 gives
	/// 2500.
	/// </summary>
	public float explodeRange = 50;

	[Header("SPAWNER SETTINGS")]
	public SPAWNING spawning = SPAWNING.NOTHING;
	/// <summary>
	/// Seconds that must pass since lastSpawn before the next spawn (or wind-up) begins.
	/// </summary>
	public float spawnTimer = 5.0f;
	/// <summary>
	/// Zero or negative means no limit on spawnCount.
	/// </summary>
	public int spawnMax = 3;
	/// <summary>
	/// Indexed by spawn type: WALKER and OBJECT use element 0, JUMPER element 1, FLYER element 2;
	/// the wind-up sound check also reads element 0.
	/// </summary>
	public GameObject[] EnemiesToSpawn;
	public bool instantSpawn;
	protected int spawnCount;
	/// <summary>
	/// When set, the timer only starts a wind-up, and the actual spawn happens pauseWindupTime
	/// seconds later.
	/// </summary>
	public bool pauseOnSpawn;
	public float pauseWindupTime = 1.0f;
	protected bool windingup;
	protected bool deltaWindup = false;
	protected bool slowed = false;

	[Header("MELEE ATTACK SETTINGS")]
	public bool melee;
	public bool turnsAround;
	public SpriteRenderer meleeSprite;
	/// <summary>
	/// Ray lengths used by checkIfEnemySeesPlayerInFront and checkIfEnemySeesPlayerBehind
	/// respectively.
	/// </summary>
	public float frontDistance = 10f;
	public float backDistance = 10f;
	protected Vector3 originalScale;
	protected bool attackingFront;
	/// <summary>
	/// Horizontal offset, in local space, of the ray origins from the pivot, positive in front and
	/// negative behind.
	/// </summary>
	public float offsetDistance = 5f;
	/// <summary>
	/// Chooses between facing-only shooting (animation only) and omnidirectional shooting that
	/// spawns a projectile aimed at the player.
	/// </summary>
	public bool inFrontOnly = true;

	[Header("SHOOTING ATTACK SETTINGS")]
	public bool shooting;
	public GameObject objectToShoot;

	/// <summary>
	/// Set to 1 when an attack or shot starts; any positive value blocks canUpdatePosition until
	/// endAttacking, endShooting or reset sets it to 0.
	/// </summary>
	protected float attackingCnt;
	/// <summary>
	/// Set to 60 by a stomp and cleared by endStomped or reset; while positive the state is forced
	/// to STOMPED and the y scale is not restored.
	/// </summary>
	protected int stompedCnt;
	/// <summary>
	/// 0 means no countdown; once set to 1 it grows by one every fixed step until the blast.
	/// </summary>
	protected int explodingCnt;
	protected float explodeClock;
	protected float windupStart;
	protected float lastSpawn;
	/// <summary>
	/// Target z angle in degrees for updateRotation; 360 is used to approach upright from angles
	/// above 180.
	/// </summary>
	protected float targetRotation;
	protected bool directionChanged;
	protected int randSeed;
	protected TileMap tileMap;
	/// <summary>
	/// Static, so all enemies share the one container object, looked up by name.
	/// </summary>
	public static GameObject spawnedEnemies;
	public float LastSpawn {
		get {
			return lastSpawn;
		}

		set {
			lastSpawn = value;
		}
	}
	public int RandSeed {
		get {
			return randSeed;
		}

		set {
			randSeed = value;
		}
	}
	public TileMap GetTileMap {
		get {
			return tileMap;
		}

		set {
			tileMap = value;
		}
	}

	[Header("DEBUG SETTINGS")]
	public bool DEBUG;
	private float lastAngle;

	/// <summary>
	/// Looks the container up early so it is available before any Start runs; Start repeats the
	/// lookup.
	/// </summary>
	public void Awake() {
		spawnedEnemies = GameObject.Find("SpawnedEnemies");
	}

	/// <summary>
	/// Caches components first, then takes the backup snapshot last so it captures the state as
	/// configured at start.
	/// </summary>
	protected virtual void Start () {
		dead = false;
		animBase = GetComponent<EnemyAnimBase>();
		sprite = GetComponent<SpriteRenderer>();

		enemyOnPath = GetComponent<EnemyOnPath>();
		onPath = GetComponent<OnPath>();

		rb = GetComponent<Rigidbody2D>();

		// Pushing lastSpawn one second ahead delays the first spawn: with spawnTimer 5 and Start
		// at t=2, lastSpawn is 3 and the first spawn fires once t exceeds 8.
		lastSpawn = Time.time + 1.0f;
		windupStart = Time.time + 1.0f;
		spawnedEnemies = GameObject.Find("SpawnedEnemies");
		backup();
	}

	public virtual void Update() {

	}
	protected virtual void FixedUpdate () {
		directionChanged = false;
		// While not stomped, the y scale is forced back to 1 every step, undoing the squash; the x
		// scale is left alone.
		Vector3 scale = transform.localScale;

		if (stompedCnt > 0) {
			state = STATE.STOMPED;
		} else {
			scale.y = 1.0f;
		}
		transform.localScale = scale;

		
		if (spawning != SPAWNING.NOTHING && !dead) {
			bool spawn = false;
			// The timer and the spawn cap are checked together; on success lastSpawn is reset, so
			// a capped spawner does not restart its timer.
			if (Time.time-lastSpawn > spawnTimer) {
				if (spawnMax > spawnCount|| spawnMax <= 0) {
					lastSpawn = Time.time;
					spawn = true;
					if (pauseOnSpawn) {
						spawn = false;
						windingup = true;
						windupStart = Time.time;
						if (EnemiesToSpawn[0].GetComponent<ShellFragments>() != null) {
							SoundManager.instance.playSoundInRange("bird_lay",transform.position, 0.4f, false, 1.0f, true);
						}
					}
				}
			}
			// Completes a pending wind-up once pauseWindupTime has elapsed since windupStart.
			if (windingup && Time.time - windupStart >= pauseWindupTime) {
				spawn = true;
				windingup = false;
			}
			if (spawn) {
				// Counted for every spawn type, including OBJECT, so all of them share the
				// spawnMax cap.
				spawnCount++;
				if (spawning == SPAWNING.JUMPER) {
					GameObject enemy = Instantiate(EnemiesToSpawn[1], transform.position, transform.rotation);
					// Jumpers are launched slowly (speed 10) along the spawner's local up axis.
					Vector3 dir = 10f * transform.up;
					enemy.GetComponent<Rigidbody2D>().velocity = dir;
					enemy.transform.SetParent(spawnedEnemies.transform);
					Debug.Log("spawn:" + dir);
					// The child starts with the spawner's rotation, so it aims for 0 or 360
					// depending on which is nearer, letting updateRotation turn it upright the
					// short way.
					if (transform.rotation.eulerAngles.z < 180.0f) {
						enemy.GetComponent<EnemyBase>().setTargetRotation(0f);
					} else {
						enemy.GetComponent<EnemyBase>().setTargetRotation(360f);
					}
				} else if (spawning == SPAWNING.WALKER) {
					GameObject enemy = Instantiate(EnemiesToSpawn[0], transform.position, transform.rotation);
					// Launch speed 100 along the up axis, combined with the normalized local scale
					// through Mult.
					Vector3 dir = 100f * (transform.up.Mult( transform.localScale.normalized));
					enemy.GetComponent<Rigidbody2D>().velocity = dir;
					enemy.transform.SetParent(spawnedEnemies.transform);
					if (GetComponent<ChickenSpawning>() != null) {
						SoundManager.instance.playSoundInRange("chicken_lay", transform.position, 0.8f, false, 1.0f, true);
					}
					// Walkers join the spawner's tile map list, so GetTileMap must already be
					// assigned on the spawner.
					enemy.GetComponent<EnemyBase>().GetTileMap = tileMap;
					tileMap.enemiesInThisChunk.Add(enemy);
					// Skips the appear effect so the spawned walker is active at once.
					if (instantSpawn) {
						enemy.GetComponent<EnemyAnimBase>().playingAppear = EnemyAnimBase.EFFECT_STATE.FINISHED;
						enemy.GetComponent<EnemyAnimBase>().shouldPlayAppear = false;
					}
				} else if (spawning == SPAWNING.FLYER) {
					GameObject enemy = Instantiate(EnemiesToSpawn[2], transform.position, transform.rotation);
					Vector3 dir = 100f * transform.up;
					enemy.GetComponent<Rigidbody2D>().velocity = dir;
					enemy.transform.SetParent(spawnedEnemies.transform);
					Debug.Log("spawn:" + dir);
					if (transform.rotation.eulerAngles.z < 180.0f) {
						enemy.GetComponent<EnemyBase>().setTargetRotation(0f);
					} else {
						enemy.GetComponent<EnemyBase>().setTargetRotation(360f);
					}
				} else if (spawning == SPAWNING.OBJECT) {
					// Objects spawn unrotated, with no velocity and no parent, and are not added
					// to any list.
					GameObject enemy = Instantiate(EnemiesToSpawn[0], transform.position, Quaternion.identity);
					if (enemy.GetComponent<ShellFragments>() != null) {
						SoundManager.instance.playSoundInRange("chicken_lay", transform.position, 0.8f, false, 1.0f, true);
					}
				}
			}
		}
		// At the usual 0.02 s step, the default explodeDelay of 1 gives about 50 steps; the cosine
		// on x has a 50-step period and the sine on y a 100-step one, so each axis swings between
		// 0.5 and 1.5.
		if (explodingCnt > 0) {
			explodeClock += Time.fixedDeltaTime;
			explodingCnt++;
			Debug.Log("explCnt:" + explodingCnt);
			if (warpShape) {
				scale.x = 1.0f + 0.5f * Mathf.Cos((((float)explodingCnt / 50f * 2f * Mathf.PI)));
				scale.y = 1.0f + 0.5f * Mathf.Sin((((float)explodingCnt / 100f * 2f * Mathf.PI)));
			}
			if (explodeClock > explodeDelay) {
				SoundManager.instance.playSound("bomb_explosion", 0.8f, false, 1.0f);
				explodeClock = 0;
				explodingCnt = 0;
				// Squared distance avoids a square root; the player dies if inside explodeRange,
				// and the enemy dies in either case.
				float mag = (Player.instance.transform.position - transform.position).sqrMagnitude;
				Debug.Log("MAG:" + mag);
				Shake.Instance.DoShakeRotation(0.2f, 15f, 100);
				Debug.DrawLine(transform.position, transform.position +Vector3.right*100, Color.magenta, 1f);
				if (mag < explodeRange*explodeRange) {
					Player.instance.StartDeath();
				}
				die();
			}
			// Applied only while exploding, overriding the scale set at the top of the step.
			transform.localScale = scale;
		}
		// SHOOTING !
		if (shooting) {
			if (canUpdatePosition()) {
				if (inFrontOnly) {
					// Facing-only shooting needs the player within 25 units vertically and 0 to
					// 200 units horizontally on the facing side; it starts the animation and
					// counter but creates no projectile here.
					if (Mathf.Abs(transform.position.y - Player.instance.transform.position.y)<25) {
						bool inRange = false;
						bool seesPlayer = false;
						float diffX = Player.instance.transform.position.x - transform.position.x;
						if (goingRight) {
							if (diffX > 0 && diffX < 200) {
								inRange = true;
								seesPlayer = true;
							}
						} else {
							if (diffX < 0 && diffX > -200) {
								inRange = true;
								seesPlayer = true;
							}
						}

						if (inRange) {
							// SHOOT !
							if (seesPlayer) {
								attackingCnt = 1f;
								animBase.setShootingAnimation();
							}
						}
					}
				} else {
					// SHOOT OMNI 360
					float dist = (transform.position - Player.instance.transform.position).magnitude;
					if (dist < 100) {
						Vector3 dir = Player.instance.transform.position - transform.position;
						dir.Normalize();
						GameObject projectile = Instantiate(objectToShoot, transform.position, Quaternion.identity);
						projectile.GetComponent<Rigidbody2D>().velocity = 50f* dir;
						attackingCnt = 1f;
						animBase.setShootingAnimation();
						SoundManager.instance.playSound("trunky_shot", 0.8f, false, 1.0f);

					}
				}
			}
			updateShooting();
		}
		// MELEE !
		if (melee) {
			if (checkIfEnemySeesPlayerInFront()) {
				if (canUpdatePosition()) {
					SoundManager.instance.playDelayedSound("tongue", 0.3f, 0.8f, false, 1.0f);
					animBase.setAttackAnimation();
					attackingCnt = 1f;
					attackingFront = true;
				}
			}  else if (turnsAround && checkIfEnemySeesPlayerBehind() && canUpdatePosition()) {
				changeDirection();
				SoundManager.instance.playDelayedSound("tongue", 0.3f, 0.8f, false, 1.0f);
				animBase.setAttackAnimation();
				attackingCnt = 1f;
				attackingFront = true;
			}
			updateAttacking();
		}

		// Dead enemies are deactivated once the player is more than chunkMaxSize + 10 units above
		// them.
		if (dead) {
			state = STATE.DYING;
			float diff = Player.instance.transform.position.y - transform.position.y;
			if (diff > (Level.chunkMaxSize+10)) {
				gameObject.SetActive(false);
			}
		}
	}



	/// <summary>
	/// Ignored while blocked by canUpdatePosition; in IDLE the facing is kept, but the helmet sound
	/// can still play.
	/// </summary>
	public void changeDirection() {
		if (DEBUG) {
			Debug.Log("DIR CHANGE!");
		}
		if (!canUpdatePosition()) {
			return;
		}
		if(state != STATE.IDLE) {
			goingRight = !goingRight;
			directionChanged = true;
		}
		EnemyAnimSkullSoldier anim = GetComponent<EnemyAnimSkullSoldier>();
		if (anim != null && anim.headOnly) {
			SoundManager.instance.playSoundInRange("helmet_bounce", transform.position, 0.5f, false, 1.0f, true);
		}
	}

	/// <summary>
	/// A contact counts toward a stomp when its normal has no upward part (dot with down at least
	/// 0) and the player's DeltaVelocity points mostly downward (dot with down above 0.2, i.e.
	/// within about 78 degrees of straight down).
	/// </summary>
	protected virtual void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.tag.Contains("Player")) {
			float min = collision.collider.bounds.min.y;
			int collCount = 0;
			bool touchesGround = false;
			int otherCount = 0;
			foreach (ContactPoint2D item in collision.contacts) {
				Debug.DrawLine(item.point, item.point + item.normal * 50f,Color.magenta,1.0f);
				Debug.DrawLine(item.point, item.point + Player.instance.DeltaVelocity.normalized * 50f, Color.green,1.0f);
				if (Vector3.Dot(item.normal, new Vector3(0,-1,0))>=0) {
					if (Vector2.Dot(Player.instance.DeltaVelocity.normalized,Vector2.down)>0.2f) {
						collCount++;
					}
				}
				otherCount++;
			}

			// NOT IF IT"S YOUR WEAPON OBV
			if (meleeSprite && meleeSprite.gameObject == collision.contacts[0].otherCollider.gameObject) {
				collCount = 0;
			}

			if (collCount >= 1 && stompable) {
				SoundManager.instance.playSound("enemy_hit3", 0.8f, false, 1.0f);
				if (shouldEnrage) {
					Enrage rage = GetComponent<Enrage>();
					if (rage != null) {
						rage.GoEnraged();
					}
				}
				// The stomped window lasts until endStomped; moving to passableEnemy lets the
				// player pass through meanwhile.
				stompedCnt = 60;
				animBase.setStompAnimation();
				gameObject.layer = LayerMask.NameToLayer("passableEnemy");
				Vector3 playerVelocity = collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity;
				// The player bounces up at bounceForce and sideways at 100 in the direction of
				// CurrentHorizontalVel; Mathf.Sign(0) is 1, so a still player bounces right.
				playerVelocity.y = bounceForce;
				playerVelocity.x = Mathf.Sign(playerVelocity.x) * 100;
				playerVelocity.x = Mathf.Sign(collision.collider.gameObject.GetComponentInParent<Player>().CurrentHorizontalVel) * 100;
				collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity = playerVelocity;
				Player.instance.ReplenishJumpCount();
				health--;
				if (health <= 0) {
					Shake.Instance.DoShakeRotation(0.2f, 3f, 100);
					ScreenFlash.instance.flashScreen();
					// Exploding enemies do not die on the killing stomp; they start the countdown,
					// with the warning sound delayed by 41/50 s.
					if (exploding) {
						SoundManager.instance.playDelayedSound("bomb_warning", 41f / 50f, 0.8f, false, 1.0f);
						explodingCnt = 1;
						explodeClock = 0.01f;
					} else {
						die();
					}
				}
			} else {
				// A side hit on an exploding enemy kills it at once with the blast effects; the
				// player still dies below if killOnTouch is set.
				if (exploding) {
					// IF YOU HIT HIM OFFSIDE HE WILL GO OFF TOO !!!3
					die();
					Shake.Instance.DoShakeRotation(0.2f, 15f, 100);
					SoundManager.instance.playSound("bomb_explosion", 0.8f, false, 1.0f);
				}
				// Contact during the stomped window never hurts the player.
				if (stompedCnt == 0) {
					Player player = Player.instance;
					if (player && killOnTouch) {
						player.StartDeath();
					}
				}
			}
		}
	}

	/// <summary>
	/// Asks updateRotation to return upright by approaching 360.
	/// </summary>
	public void ResetAutoRotate() {
		targetRotation = 360;
	}

	/// <summary>
	/// Each call turns at most 10 degrees toward targetRotation. Example: target 360 and current
	/// 350 gives +10, reaching 0; the next call reads about 0, and since the target is 360 it is
	/// switched to 0, ending the turn.
	/// </summary>
	protected void updateRotation() {
		float currentAngle = transform.rotation.eulerAngles.z;
		if (targetRotation == 360 && Mathf.Abs(currentAngle) < 1) {
			targetRotation = 0;
		}
		float diff = targetRotation - currentAngle;
		if (lastAngle != currentAngle) {
			lastAngle = currentAngle;
		}
		float thr = 10;
		if (diff < 0) {
			if (diff < -thr)
				diff = -thr;
		} else if (diff > 0) {
			if (diff >= thr)
				diff = thr;
		}

		transform.Rotate(0, 0, diff);
		if (targetRotation < 0) {
			targetRotation += 360;
		}
	}

	public void setTargetRotation(float target) {
		targetRotation = target;
	}

	public void setDirection(bool right) {
		goingRight = right;
	}

	/// <summary>
	/// True only when no explosion, attack or stomp counter is active and the enemy is not dead.
	/// </summary>
	public bool canUpdatePosition() {
		// UPDATE EXPLODE !
		if (explodingCnt > 0) {
			return false;
		}
		if (attackingCnt > 0) {
			return false;
		}
		if (stompedCnt > 0) {
			return false;
		}
		if (dead) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Marks the enemy dead and gives it heavy gravity (scale 100), plus an optional 200-unit
	/// upward hop with no sideways motion; FixedUpdate deactivates it later.
	/// </summary>
	public void die() {
		Collider2D[] colls = GetComponents<Collider2D>();
		dead = true;
		if (fallThoughWorld) {
			foreach (var item in colls) {
				item.enabled = false;
			}
		}

		GetComponent<Rigidbody2D>().gravityScale = 100;
		GetComponent<Rigidbody2D>().isKinematic = false;
		if (hopOnDeath) {
			Vector3 velo = GetComponent<Rigidbody2D>().velocity;
			velo.y = 200;
			velo.x = 0;
			GetComponent<Rigidbody2D>().velocity = velo;
		}
		animBase.setDyingAnimation();
	}

	protected Vector3 backupPosition;
	protected Vector3 backupLocalPosition;
	protected Vector3 backupLocalScale;
	protected Quaternion backupRotation;
	protected bool backupGoingRight;
	protected int backupStompedCnt;
	protected int backupExplodingCnt;
	protected float backupGravity;
	protected bool backupKinematic;
	protected float backupTargetRotation;
	protected int backupHealth;
	protected STATE backupInitialState;

	/// <summary>
	/// Stores local position and scale but world rotation; backupPosition is not written here.
	/// </summary>
	public virtual void backup() {
		backupLocalPosition = transform.localPosition;
		backupLocalScale = transform.localScale;
		backupRotation = transform.rotation;
		backupGoingRight = goingRight;
		backupStompedCnt = stompedCnt;
		backupExplodingCnt = explodingCnt;
		if (rb) {
			backupGravity = rb.gravityScale;
			backupKinematic = rb.isKinematic;
		}
		backupTargetRotation = targetRotation;
		backupHealth = health;
		backupInitialState = state;
		if (meleeSprite) {
			originalScale = meleeSprite.transform.localScale;
		}
		if (animBase) {
			animBase.extraBackup();
		}
	}

	/// <summary>
	/// Restores the snapshot, clears velocity and the attack, spawn and wind-up state, re-enables
	/// every collider, and returns to the enemy layer; it expects animBase to be present.
	/// </summary>
	public virtual void reset() {
		transform.localPosition = backupLocalPosition;
		transform.localScale = backupLocalScale;
		transform.rotation = backupRotation;
		goingRight = backupGoingRight;
		stompedCnt = backupStompedCnt;
		explodingCnt = backupExplodingCnt;
		targetRotation = backupTargetRotation;
		// explodeClock starts at explodeDelay rather than zero.
		explodeClock = explodeDelay;
		health = backupHealth;
		if (rb) {
			rb.velocity = Vector3.zero;
			rb.gravityScale = backupGravity;
			rb.isKinematic = backupKinematic;

		}
		Collider2D[] colls = GetComponents<Collider2D>();
		foreach (var item in colls) {
			item.enabled = true;
		}
		attackingCnt = 0.0f;
		spawnCount = 0;
		windingup = false;
		dead = false;
		state = backupInitialState;
		if (meleeSprite) {
			meleeSprite.transform.localScale = originalScale;
			Debug.Log("RESETTING MELEE SCALE BACK TO " + originalScale);
		}
		animBase.extraReset();
		gameObject.layer = LayerMask.NameToLayer("enemy");
	}

	/// <summary>
	/// Casts two rays from behind the pivot, at local heights 2.2 and 0.2, pointing away from the
	/// facing direction, against the player layer only.
	/// </summary>
	protected bool checkIfEnemySeesPlayerBehind() {
		if (dead) {
			return false;
		}
		LayerMask mask = LayerMask.GetMask("player");
		float allDist = 100f;
		Vector2 forwardLeft = new Vector2(-1.0f * offsetDistance, 2.2f);
		Vector2 forwardRight = new Vector2(-1.0f * offsetDistance, .2f);
		Vector3 dir = goingRight ? Vector3.left : Vector3.right;
		RaycastHit2D hit = Physics2D.Raycast(transform.TransformPoint(forwardLeft), transform.TransformDirection(dir), backDistance, mask);
		RaycastHit2D hit2 = Physics2D.Raycast(transform.TransformPoint(forwardRight), transform.TransformDirection(dir), backDistance, mask);

		Debug.DrawRay(transform.TransformPoint(forwardLeft), transform.TransformDirection(backDistance * dir), Color.yellow);
		Debug.DrawRay(transform.TransformPoint(forwardRight), transform.TransformDirection(backDistance * dir), Color.yellow);
		return hit.collider != null || hit2.collider != null;
	}

	/// <summary>
	/// The same two rays are cast forward and can also hit scenery; a scenery hit on either ray
	/// returns false, even if the other ray reaches the player.
	/// </summary>
	protected bool checkIfEnemySeesPlayerInFront() {
		if (dead) {
			return false;
		}
		LayerMask mask = LayerMask.GetMask("player","scenery");
		float allDist = 100f;
		Vector2 forwardLeft = new Vector2(offsetDistance,2.2f);
		Vector2 forwardRight = new Vector2(offsetDistance,.2f);
		Vector3 dir = goingRight?Vector3.right:Vector3.left;
		RaycastHit2D hit = Physics2D.Raycast(transform.TransformPoint(forwardLeft), transform.TransformDirection(dir), frontDistance,mask);
		RaycastHit2D hit2 = Physics2D.Raycast(transform.TransformPoint(forwardRight), transform.TransformDirection(dir), frontDistance, mask);

		Debug.DrawRay(transform.TransformPoint(forwardLeft), transform.TransformDirection(frontDistance * dir), Color.blue);
		Debug.DrawRay(transform.TransformPoint(forwardRight), transform.TransformDirection(frontDistance * dir), Color.blue);

		if ((hit.collider && hit.collider.gameObject.layer == LayerMask.NameToLayer("scenery")) || (hit2.collider && hit2.collider.gameObject.layer == LayerMask.NameToLayer("scenery"))) {
			return false;
		}
		return hit.collider != null || hit2.collider != null;
	}

	/// <summary>
	/// Keeps the state at ATTACKING each step while attackingCnt stays positive.
	/// </summary>
	protected void updateAttacking() {
		if (attackingCnt > 0) {
			if (attackingCnt <= 0) {
				attackingCnt = 0;
			}
			state = STATE.ATTACKING;
		}
	}
	public void endAttacking() {
		attackingCnt = 0;
	}
	public void endShooting() {
		attackingCnt = 0;
	}

	/// <summary>
	/// Ends the stomped window and restores the normal enemy layer changed by the stomp.
	/// </summary>
	public void endStomped() {
		stompedCnt = 0;
		gameObject.layer = LayerMask.NameToLayer("enemy");
	}

	/// <summary>
	/// Only the x scale varies; y is fixed at 0.5.
	/// </summary>
	public void setMeleeScale(float s) {
		meleeSprite.transform.localScale = new Vector3(s, 0.5f, 1);
	}

	/// <summary>
	/// Spawns 15 units ahead and 10 up, moving at 200 along world left or right regardless of the
	/// enemy's rotation.
	/// </summary>
	public void shootProjectile() {
		float forward = 15;
		Vector3 offset = new Vector3(goingRight ? forward : -forward, 10.0f, 0);
		if (goingRight) {
			GameObject projectile = Instantiate(objectToShoot, transform.position + offset, Quaternion.identity);
			projectile.GetComponent<Rigidbody2D>().velocity = 200f * Vector3.right;
		} else {
			GameObject projectile = Instantiate(objectToShoot, transform.position + offset, Quaternion.identity);
			projectile.GetComponent<Rigidbody2D>().velocity = 200f * Vector3.left;
		}
		SoundManager.instance.playSound("trunky_shot", 0.8f, false, 1.0f);
	}

	/// <summary>
	/// Keeps the state at SHOOTING each step while attackingCnt stays positive.
	/// </summary>
	protected void updateShooting() {
		if (attackingCnt > 0) {
			if (attackingCnt <= 0) {
				attackingCnt = 0;
			}
			state = STATE.SHOOTING;
		}
	}

	public virtual void doJump() {
	}

	/// <summary>
	/// Sets slowed for twice pauseWindupTime; it only runs when started as a coroutine.
	/// </summary>
	protected IEnumerator SpawnPause() {
		slowed = true;
		yield return new WaitForSeconds(pauseWindupTime * 2);
		slowed = false;
	}

	public void setOriginalPosition(Vector3 p) {
		originalPosition = p;
	}
	public void setParentChunkObject(GameObject g) {
		parentChunkObject = g;
	}
	/// <summary>
	/// Shifts the stored original position by p instead of replacing it.
	/// </summary>
	public void fixOriginalPosition( Vector3 p) {
		originalPosition +=p;
	}

	protected virtual void orientate() {
	}
}
