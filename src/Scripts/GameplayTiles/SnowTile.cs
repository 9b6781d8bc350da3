/*
 * Implements a snow tile that hides something chosen by its GameObject name: nothing, one of seven
 * spike sprites, or a fruit spawned at start. While the tile is still snow, Update polls an area
 * one unit larger than its collider for the player. On contact, meltAndReveal waits 0.2s, plays
 * the player's snow animation and switches _curState. Update then counts down _timeToReveal and
 * either removes the tile or turns it into a Spike-tagged trigger. When the player dies, or is
 * respawning when the tile is re-enabled, a changed tile plays a reset animation and calls reset
 * to go back to snow.
 */
using UnityEngine;
using System.Collections;

public class SnowTile : MonoBehaviour {

    private BoxCollider2D _bc;
    /// <summary>
    /// Corners of the player-detection rectangle, set in Start from the collider bounds pushed one
    /// unit outward on every side.
    /// </summary>
    private float leftEdge;
    private float rightEdge;
    private float topEdge;
    private float btmEdge;
    
    public Sprite[] sprites;
    public Sprite[] spikeSprites;
    public Sprite[] bgSprites;
    private GameObject _bg;

    private SpriteRenderer _sr;

    private int _spriteIndex;
    /// <summary>
    /// Index into spikeSprites, 0 to 6 for snow_tile_2 through snow_tile_8.
    /// </summary>
    private int _revealSpriteIndex;
    private int _bgSpriteIndex;

    public enum state
    {
        snow,
        nothing,
        spike,
        fruit
    };

    private state _curState;
    private state _revealState;

    private Player _playerInstance;
    private bool _playerFound;

    public GameObject resetAnimPF;

    /// <summary>
    /// Seconds between the state change and the visible reveal; Update counts it down and reset
    /// restores it.
    /// </summary>
    private float _timeToReveal = 0.15f;

    /// <summary>
    /// Ensures the reset coroutines are started only once per death.
    /// </summary>
    private bool _animateTheReset;

    /// <summary>
    /// Set when detection fires, so maskBackupDetection stops polling until reset clears it.
    /// </summary>
    private bool _triggered;

    public LayerMask playerMask;



	// Use this for initialization
	void Start () {


        int q = transform.childCount;

        // The last child whose name contains snow_tile_back becomes _bg; without such a child, the
        // GetComponent call on _bg later in Start throws.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.name.Contains("snow_tile_back"))
            {
                _bg = transform.GetChild(i).gameObject;
            }

        }
        

        // The tests run in order and Contains matches substrings, so the first match wins. A name
        // that matches none leaves _revealState at its default, snow, so after the melt animation
        // the tile stays snow and, with _triggered set, stops detecting until reset.
        if (gameObject.name.Contains("snow_tile_1"))
            _revealState = state.nothing;
        else if (gameObject.name.Contains("snow_tile_2"))
        {
            _revealState = state.spike;
            _revealSpriteIndex = 0;
        }
        else if (gameObject.name.Contains("snow_tile_3"))
        {
            _revealState = state.spike;
            _revealSpriteIndex = 1;
        }
        else if (gameObject.name.Contains("snow_tile_4"))
        {
            _revealState = state.spike;
            _revealSpriteIndex = 2;
        }
        else if (gameObject.name.Contains("snow_tile_5"))
        {
            _revealState = state.spike;
            _revealSpriteIndex = 3;
        }
        else if (gameObject.name.Contains("snow_tile_6"))
        {
            _revealState = state.spike;
            _revealSpriteIndex = 4;
        }
        else if (gameObject.name.Contains("snow_tile_7"))
        {
            _revealState = state.spike;
            _revealSpriteIndex = 5;
        }
        else if (gameObject.name.Contains("snow_tile_8"))
        {
            _revealState = state.spike;
            _revealSpriteIndex = 6;
        }
        else if (gameObject.name.Contains("snow_tile_fruit"))
        {
            _revealState = state.fruit;

            // A fruit is spawned only in chunks at or below the unlocked checkpoint number. It is
            // placed 1 unit left of and 2 units below the tile, with a collider radius of 6.
            if (GetComponentInParent<TileMap>().chunkNumber <= Globals.unlockedCheckpointNumber)
            {
                GameObject fruit = EnemyInstancer.instance.getFruitToSpawn();
                GameObject instance = GameObject.Instantiate(fruit);

                Vector3 fruitPos = this.transform.position;
                fruitPos.y -= 2f;
                fruitPos.x -= 1f;
                instance.transform.position = fruitPos;

                CircleCollider2D cc = instance.GetComponent<CircleCollider2D>();
                cc.radius = 6f;

                if (GetComponentInParent<TileMap>().chunkNumber > Globals.unlockedCheckpointNumber)
                {
                    instance.SetActive(false);
                }
            }
        }


        _curState = state.snow;

        _sr = this.gameObject.GetComponent<SpriteRenderer>();

        // Rolls 0 to 19 (two in three) pick the plain sprite 2. Otherwise a second roll and a
        // random sign pick 0 or 4 (two in three of the rest), or else 1 or 3.
        int roll = Random.Range(0, 30);

        if (roll < 20)
            _spriteIndex = 2;
        else
        {

            roll = Random.Range(0, 30);
            int sign = this.randomPosOrNeg();

            if (roll < 20)
            {
                if (sign > 0)
                    _spriteIndex = 0;
                else
                    _spriteIndex = 4;
            }
            else
            {
                if (sign > 0)
                    _spriteIndex = 1;
                else
                    _spriteIndex = 3;
            }


        }

        // Edge sprites 0 and 4 get their own backgrounds 1 and 2; every other sprite uses
        // background 0.
        if (_spriteIndex == 0)
            _bgSpriteIndex = 1;
        else if (_spriteIndex == 4)
            _bgSpriteIndex = 2;
        else
            _bgSpriteIndex = 0;



        _sr.sprite = sprites[_spriteIndex];
        _bg.GetComponent<SpriteRenderer>().sprite = bgSprites[_bgSpriteIndex];

        _animateTheReset = false;

        _bc = this.gameObject.GetComponent<BoxCollider2D>();
        // For example, a collider spanning x 0 to 16 gives a detection range from -1 to 17.
        leftEdge = _bc.bounds.min.x - 1f;
        rightEdge = _bc.bounds.max.x + 1f;
        topEdge = _bc.bounds.max.y + 1f;
        btmEdge = _bc.bounds.min.y - 1f;

	}

    public int getChunkNumber()
    {
        return GetComponentInParent<TileMap>().chunkNumber;
    }

    private int randomPosOrNeg()
    {
        // Range(0,10) scaled by 0.1 gives 0 to 1, which rounds to 0 below 0.5 and to 1 above, so
        // both signs come out about equally often.
        float rnd = Random.Range(0f, 10f) * 0.1f;
        int val = Mathf.RoundToInt(rnd);
        val = val + val; //0 or 2
        val -= 1; //-1 or 1

        return val;
    }

    public void reset()
    {
        // Undoes everything the reveal changed: restores a full-size solid collider, sorting order
        // 10 and the snow sprite chosen in Start, shows the background and re-arms detection.
        _curState = state.snow;
        resetBoxCollider();
        _sr = this.gameObject.GetComponent<SpriteRenderer>();
        _sr.sortingOrder = 10;
        _sr.sprite = sprites[_spriteIndex];
        _sr.enabled = true;
        _bc = this.gameObject.GetComponent<BoxCollider2D>();
        _bg.GetComponent<SpriteRenderer>().enabled = true;
        _timeToReveal = .15f;
        gameObject.tag = "Default";
        _triggered = false;
    }

    private IEnumerator resetCoolDown()
    {
        // Fires 0.8s after the death, after resetAnim has spawned its prefab at 0.5s. The guard
        // flag is cleared only after reset, so Update cannot start a second pair of coroutines in
        // between.
        yield return new WaitForSeconds(.8f);

        this.reset();
        _animateTheReset = false;
    }

    private IEnumerator resetAnim()
    {
        yield return new WaitForSeconds(0.5f);

        GameObject anim = GameObject.Instantiate(resetAnimPF);
        Vector3 pos = transform.position;
        // Places the reset animation 8 right and 9 below the tile's position.
        pos.x += 8;
        pos.y -= 9;
        anim.transform.position = pos;
        anim.GetComponent<BasicAnim>().ignoreDeath = true;
    }

    void OnEnable()
    {
        // _playerInstance is still null until the first Update, so the first enable skips this.
        // Unlike Update, this also catches the respawning state.
        if (_playerInstance != null)
        {
            
            if (_playerInstance.dying || _playerInstance.respawning)
                if (_curState != state.snow && !_animateTheReset)
                {
                    StartCoroutine(this.resetAnim());
                    StartCoroutine(this.resetCoolDown());
                    _animateTheReset = true;
                }
            
        }
    }

    void OnDisable()
    {
        // _sr is only assigned in Start, so disabling before Start skips reset, which needs _bg.
        if (_sr != null)
            reset();
        _animateTheReset = false;
    }


    // Update is called once per frame
    void Update()
    {
	    // Player.instance is read once, on the first Update, and cached.
	    if (!_playerFound)
        {
            _playerFound = true;
            _playerInstance = Player.instance;
        }

        // Any revealed tile starts its reset sequence once while the player is dying.
        if (_playerInstance.dying && _curState != state.snow && !_animateTheReset)
        {
            StartCoroutine(resetAnim());
            StartCoroutine(resetCoolDown());
            _animateTheReset = true;
        }

        if (_curState != state.snow)
        {
            // Once the timer drops to zero or below, this block is skipped, so the reveal is
            // applied only once per melt.
            if (_timeToReveal > 0f)
            {
                _timeToReveal -= Time.deltaTime;
                if (_timeToReveal <= 0f)
                {
                    // Empty and fruit tiles drop their collider and hide both sprites, leaving a
                    // gap the player can pass through.
                    if (_revealState == state.nothing || _revealState == state.fruit)
                    {
                        gameObject.GetComponent<BoxCollider2D>().enabled = false;
                        _sr.enabled = false;

                        _bg.GetComponent<SpriteRenderer>().enabled = false;
                    }
                    else if (_revealState == state.spike)
                    {
                        gameObject.tag = "Spike";

                        _sr.sprite = spikeSprites[_revealSpriteIndex];

                        _sr.sortingOrder = 8;
                        
                        
                        _bg.GetComponent<SpriteRenderer>().enabled = false;
                        adjustBoxColliderToSpike();
                    }
                }
            }
        }
        else
        {
            maskBackupDetection();
        }

    }

    private void adjustBoxColliderToSpike()
    {
        BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
        box.isTrigger = true;

        // snow_tile_8 becomes a trigger but keeps its full collider size.
        if (gameObject.name.Contains("snow_tile_8"))
            return;

        Vector2 size = box.size;

        // Shrinks the hit area from the 16x16 set in resetBoxCollider to 7x7.
        size.x = 7f;
        size.y = 7f;
        box.size = size;
    }



    private void resetBoxCollider()
    {
        BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
        Vector2 size = box.size;
        size.x = 16f;
        size.y = 16f;
        box.size = size;

        box.isTrigger = false;
        box.enabled = true;
    }

    private IEnumerator meltAndReveal(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The snow animation object comes from the player and is placed 2 left of and 2 above the
        // tile.
        GameObject anim = _playerInstance.getSnowAnim();
        Vector3 pos = transform.position;
        pos.x -= 2f;
        pos.y += 2f;

        anim.transform.position = pos;
        anim.SetActive(true);

        // Changing _curState is what starts the _timeToReveal countdown in Update.
        _curState = _revealState;
    }

    private void maskBackupDetection()
    {
        if (_triggered)
        {
            return;
        }

        Vector2 leftBottom = new Vector2(leftEdge, btmEdge);
        Vector2 rightTop = new Vector2(rightEdge, topEdge);


        // Tests the rectangle only against colliders on playerMask layers.
        Collider2D overlappedObject = Physics2D.OverlapArea(leftBottom, rightTop, playerMask);

        if (overlappedObject != null)
        {
            _triggered = true;
            StartCoroutine(meltAndReveal(0.2f));
        }
            
    }
}
