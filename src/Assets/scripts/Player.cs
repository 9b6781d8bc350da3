/*
 * Moves the player by itself at a set horizontal speed, facing by the sign of localScale.x, and
 * turns it when a side contact is reported. The collision callbacks only set contact flags;
 * FixedUpdate reads them, sets velocity and then clears them, and since Unity runs the physics
 * step and its callbacks after FixedUpdate, each step sees the contacts of the step before. Update
 * turns a fresh tap into doJump and moves a death through Level.End to respawning, and Animate
 * picks the frame set. While dying, respawning or finished, movement is frozen, and jumps and new
 * deaths are ignored.
 */
using UnityEngine;

/// <summary>
/// The player: runs by itself, turns at walls, jumps on a tap, picks up fruit, dies and respawns.
/// </summary>
public class Player : MonoBehaviour
{
	public static Player instance;
	// vertical shift of the world (the world is never shifted)
	public static float yFix = 0;

	public float runSpeed = 100f;
	public float jumpSpeed = 300f;
	public float slowFactor = 0.5f;
	public float quickFactor = 1.5f;
	public float animationFPS = 15f;

	public SpriteRenderer playerRenderer;
	public SpriteRenderer selfieRenderer;
	public ConstantParticles periodicFootDust;
	public Particles dust;
	public GameObject snowAnim;

	public Sprite[] runningSprites = new Sprite[0];
	public Sprite[] rollingSprites = new Sprite[0];
	public Sprite[] slideSprites = new Sprite[0];
	public Sprite[] deathSprites = new Sprite[0];
	public Sprite[] respawnSprites = new Sprite[0];
	public Sprite[] finishSprites = new Sprite[0];
	public Sprite[] jumpSprites = new Sprite[1];
	public Sprite[] fallSprites = new Sprite[1];

	public int MaxJumpAllowance = 1;
	[HideInInspector] public int JumpAllowance;
	[HideInInspector] public bool AllowInput = true;
	[HideInInspector] public bool Stuck;
	[HideInInspector] public bool Slowed;
	[HideInInspector] public bool Quickened;
	[HideInInspector] public bool leftColliding;
	[HideInInspector] public bool rightColliding;
	[HideInInspector] public bool PlayRollingAnimation;
	[HideInInspector] public bool jumped;
	[HideInInspector] public bool dying;
	[HideInInspector] public bool respawning;
	[HideInInspector] public bool isABSolid;
	[HideInInspector] public int OverlappingPink;
	[HideInInspector] public int OverlappingBlue;
	[HideInInspector] public Vector2 DeltaVelocity;

	[HideInInspector] public int FruitCount;
	[HideInInspector] public int fruitsPickedUp;
	[HideInInspector] public int fruitsTotalCount;
	[HideInInspector] public int LastFruitID;
	[HideInInspector] public int lastUnlockedCheckpoint;
	[HideInInspector] public int skipAdsForFewDeaths;

	protected FrameAnimation runAnim = new FrameAnimation();
	protected FrameAnimation rollAnim = new FrameAnimation();
	protected FrameAnimation slideAnim = new FrameAnimation();
	protected FrameAnimation deathAnim = new FrameAnimation();
	protected FrameAnimation respawnAnim = new FrameAnimation();
	protected FrameAnimation finishAnim = new FrameAnimation();
	FrameAnimation currentAnim;
	Sprite[] currentSprites;

	Rigidbody2D rb;
	float gravity;
	bool grounded;
	bool onGround;
	bool sliding;
	bool ended;
	bool finished;
	bool oldMouseButton;

	// signed run speed
	public float CurrentHorizontalVel {
		// Slowed wins over Quickened; for example, facing left (scale x of -1) and Quickened gives
		// 100 × 1.5 × -1 = -150.
		get { return runSpeed * (Slowed ? slowFactor : (Quickened ? quickFactor : 1f)) * Mathf.Sign(transform.localScale.x); }
	}

	void Awake()
	{
		instance = this;
		rb = GetComponent<Rigidbody2D>();
		// The Rigidbody's own gravity scale is kept so that the end of a respawn can restore it
		// after StartDeath has set it to 0.
		gravity = rb.gravityScale;
		JumpAllowance = MaxJumpAllowance;
	}

	void Start()
	{
		if (CharacterManager.instance != null) {
			CharacterManager.instance.SetupAnims(this);
		} else {
			RefreshCharacter();
		}
	}

	void Update()
	{
		selfieRenderer.enabled = !playerRenderer.enabled;

		bool mouseButton = Input.GetMouseButton(0);
		// Only the press of a touch counts, not a held one, and only in the lower 77.5% of the
		// screen: on a 1136-pixel-high screen that is y up to 880.4.
		if (mouseButton && !oldMouseButton && Input.mousePosition.y <= Screen.height * .775f) {
			if (Time.timeScale > 0 && AllowInput && !Stuck && JumpAllowance > 0) {
				doJump(true);
			}
		}
		oldMouseButton = mouseButton;

		if (dying) {
			// ended makes Level.End run once per death; after that the player waits until time
			// runs again and the continue pop-up is hidden before respawning.
			if (!ended && deathAnim.IsFinished()) {
				ended = true;
				Level.instance.End();
			} else if (ended && Time.timeScale > 0 && !Level.instance.continuePopup.gameObject.activeSelf) {
				// the pop-up's Continue has put us back at a checkpoint
				dying = false;
				ended = false;
				respawning = true;
				ReplenishJumpCount();
				Play(respawnAnim, respawnSprites, false);
			}
		} else if (respawning && respawnAnim.IsFinished()) {
			respawning = false;
			// Gravity comes back only when the respawn frames end, so the player hangs still until
			// then.
			rb.gravityScale = gravity;
		}

		Animate();
	}

	void FixedUpdate()
	{
		if (dying || respawning || finished) {
			rb.velocity = Vector2.zero;
			DeltaVelocity = Vector2.zero;
		} else {
			// The side flags pick the facing; left is checked first, so with both set the player
			// faces right.
			if (leftColliding) {
				transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
			} else if (rightColliding) {
				transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
			}

			bool wasOnGround = onGround;
			// The velocity check keeps a jump from counting as a landing: just after doJump the y
			// velocity is jumpSpeed (300 by default), far over 0.1, so JumpAllowance is not
			// refilled while grounded is still set.
			onGround = grounded && !Stuck && rb.velocity.y <= 0.1f;
			sliding = !grounded && (leftColliding || rightColliding);
			if (onGround) {
				ReplenishJumpCount();
				jumped = false;
				PlayRollingAnimation = false;
			}
			if (onGround != wasOnGround) {
				periodicFootDust.Play(onGround);
			}

			// the vertical speed is left to physics (springs, bouncers, stomps, cannons)
			if (!Stuck && !PlayRollingAnimation && !rb.isKinematic) {
				// Only x is overwritten; there is no push while Stuck, rolling or kinematic.
				rb.velocity = new Vector2(CurrentHorizontalVel, rb.velocity.y);
			}
			DeltaVelocity = rb.velocity;

			// cloud platforms hold the player from above only
			bool rising = rb.velocity.y > 0;
			// Collisions of the player's layer and of "heels" with CloudPlatform are off while
			// rising and back on while falling, so the player passes up through clouds and lands
			// on them.
			Physics2D.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("CloudPlatform"), rising);
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("heels"), LayerMask.NameToLayer("CloudPlatform"), rising);
		}

		// Cleared every step, so a flag holds only while its contact is reported again.
		leftColliding = false;
		rightColliding = false;
		grounded = false;
		Slowed = false;
		Quickened = false;
	}

	void Animate()
	{
		if (Stuck && !dying) {
			return;
		}
		if (!dying && !respawning && !finished) {
			if (PlayRollingAnimation) {
				Play(rollAnim, rollingSprites, true);
			} else if (onGround) {
				Play(runAnim, runningSprites, true);
			} else if (sliding) {
				Play(slideAnim, slideSprites, true);
			} else {
				currentAnim = null;
				// Falling off an edge without a jump shows the fall sprite; a null sprite leaves
				// the last one in place.
				Sprite s = (jumped && rb.velocity.y > 0) ? jumpSprites[0] : fallSprites[0];
				if (s != null) {
					playerRenderer.sprite = s;
				}
			}
		}
		if (currentAnim != null && currentSprites.Length > 0) {
			currentAnim.UpdateAnimation(playerRenderer);
		}
	}

	void Play(FrameAnimation anim, Sprite[] sprites, bool loop)
	{
		// Calling Play every frame with the same animation does not restart it; setting
		// currentAnim to null, as RefreshCharacter and rollingReset do, makes the next Play start
		// over with the arrays set at that time.
		if (currentAnim == anim) {
			return;
		}
		currentAnim = anim;
		currentSprites = sprites;
		anim.Init(sprites, animationFPS, loop);
	}

	public void RefreshCharacter()
	{
		currentAnim = null;
		if (runningSprites.Length > 0) {
			playerRenderer.sprite = runningSprites[0];
		}
	}

	public void rollingReset()
	{
		currentAnim = null;
	}

	public void doJump(bool playSound)
	{
		if (dying || respawning || finished) {
			return;
		}
		// The y velocity is replaced, not added to, so a jump made while falling still rises at
		// jumpSpeed.
		rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
		JumpAllowance = Mathf.Max(0, JumpAllowance - 1);
		jumped = true;
		isABSolid = !isABSolid;
		PlayRollingAnimation = false;
		if (playSound) {
			SoundManager.instance.playSound("jump", 0.8f, false, 1f);
		}
	}

	public void ReplenishJumpCount()
	{
		JumpAllowance = MaxJumpAllowance;
	}

	public void StartDeath()
	{
		if (dying || respawning || finished) {
			return;
		}
		dying = true;
		// The guard above keeps deathsPerDay at one per death even when several deadly contacts
		// arrive.
		Level.instance.deathsPerDay++;
		rb.velocity = Vector2.zero;
		rb.gravityScale = 0;
		PlayRollingAnimation = false;
		onGround = false;
		periodicFootDust.Play(false);
		Play(deathAnim, deathSprites, false);
	}

	public void EmitParticle(Particles p, int count, Vector2 x_range, Vector2 y_range)
	{
		p.Burst(transform.position, count, x_range, y_range, Vector2.zero, Vector2.zero, 1f, 0.5f);
	}

	public GameObject getSnowAnim()
	{
		return Instantiate(snowAnim);
	}

	public void removeBasicAnim(GameObject g)
	{
		Destroy(g);
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		checkContacts(coll);
		touch(coll.gameObject);
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		checkContacts(coll);
	}

	void checkContacts(Collision2D coll)
	{
		foreach (ContactPoint2D contact in coll.contacts) {
			// The 0.7 threshold splits ground from walls: a 45° normal has y ≈ 0.707 and counts as
			// ground, and a normal with negative y and a small x sets nothing.
			if (contact.normal.y > 0.7f) {
				grounded = true;
			} else if (contact.normal.x > 0.7f) {
				leftColliding = true;
				PlayRollingAnimation = false;
			} else if (contact.normal.x < -0.7f) {
				rightColliding = true;
				PlayRollingAnimation = false;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		ABElement ab = other.GetComponent<ABElement>();
		if (ab != null) {
			if (ab.pinkElement) {
				OverlappingPink++;
			} else {
				OverlappingBlue++;
			}
		}

		bool gem = other.CompareTag("Gem");
		// The activeSelf check and the SetActive(false) below make each fruit count once; a large
		// fruit adds Globals.BIG_FRUIT_VALUE to both counters.
		if ((gem || other.CompareTag("LargeGem")) && other.gameObject.activeSelf && !dying) {
			int value = gem ? 1 : Globals.BIG_FRUIT_VALUE;
			FruitCount += value;
			fruitsPickedUp += value;
			Fruit fruit = other.GetComponent<Fruit>();
			FruitOnPath fruitOnPath = other.GetComponent<FruitOnPath>();
			if (fruit != null) {
				LastFruitID = fruit.fruitID;
			} else if (fruitOnPath != null) {
				LastFruitID = fruitOnPath.fruitID;
			}
			other.gameObject.SetActive(false);
			SoundManager.instance.playSound("fruit_collect", 0.8f, false, 1f);
		}

		// Triggers and solid contacts both go through touch, so spikes, chests and the trophy work
		// either way.
		touch(other.gameObject);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		ABElement ab = other.GetComponent<ABElement>();
		if (ab != null) {
			if (ab.pinkElement) {
				OverlappingPink = Mathf.Max(0, OverlappingPink - 1);
			} else {
				OverlappingBlue = Mathf.Max(0, OverlappingBlue - 1);
			}
		}
	}

	void touch(GameObject other)
	{
		if (other.CompareTag("Spike") || other.layer == LayerMask.NameToLayer("deadly")) {
			StartDeath();
		}

		Chest chest = other.GetComponent<Chest>();
		if (chest != null) {
			chest.openChest();
		}
		IAPChest iapChest = other.GetComponent<IAPChest>();
		if (iapChest != null) {
			iapChest.openChest();
		}

		Trophy trophy = other.GetComponent<Trophy>();
		// The trophy freezes the player the way a death does but sets finished; this happens once,
		// and not while dying.
		if (trophy != null && !finished && !dying) {
			finished = true;
			rb.velocity = Vector2.zero;
			rb.gravityScale = 0;
			periodicFootDust.Play(false);
			Play(finishAnim, finishSprites, false);
			trophy.startPressedAnimation();
		}
	}
}
