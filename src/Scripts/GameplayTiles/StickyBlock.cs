/*
 * Glues the player to a block on collision. StickPlayer freezes the player, shows a blob and
 * throws a few particles, and each Update then pins the player at the contact offset. A new mouse
 * press below the top part of the screen, or the player dying, calls releasePlayer, which launches
 * the player with a jump. Short timers control the cycle: release is allowed 0.06s after sticking,
 * input returns 0.05s after release, and the block can catch again 0.5s after a launch.
 */
using UnityEngine;
using System.Collections;

public class StickyBlock : MonoBehaviour {

    public float m_ReleaseForce = 200f;
    /// <summary>
    /// Upper bound for the particle count; it is exclusive, so the default 4 gives 2 or 3
    /// particles.
    /// </summary>
    public int m_ParticlesToSpawn = 4;
    private bool m_Stuck = false;
    /// <summary>
    /// The button state from the previous check, so only a new press releases the player.
    /// </summary>
    private bool m_OldMouseButton = false;
    /// <summary>
    /// False from sticking until 0.5s after a launch, or until the block is re-enabled.
    /// </summary>
    private bool m_Stickable = true;
    private bool m_PlayerFound = false;
    private float m_Cooldown = 0.5f;
    /// <summary>
    /// The player's offset from the block at the moment of contact; it keeps the player on the same
    /// spot if the block moves.
    /// </summary>
    private Vector2 m_RelativeContactPoint;
    private Vector2 m_BlobContact;


    public GameObject m_StuckBlob;
    private GameObject m_BlobInstance;

    private Player m_PlayerInstance;

    public GameObject m_StickyParticle;

    public BoxCollider2D m_StickyTrigger;

    /// <summary>
    /// Set when the player is within the collider's horizontal span and below the block's position;
    /// it blocks the facing change.
    /// </summary>
    private bool m_StuckToBottom = false;
    public bool m_SetCharRot = false;

    /// <summary>
    /// True only from 0.06s after sticking until the next release.
    /// </summary>
    private bool m_Releasable = false;

    void OnEnable()
    {
        // Clears only this block's flags; the player's own Stuck and AllowInput are left as they
        // are.
        m_Stuck = false;
        m_Stickable = true;
    }

    void Awake()
    {
        // The blob is parented to the block and stays hidden until a stick.
        m_BlobInstance = Instantiate(m_StuckBlob, transform.position, Quaternion.identity);
        m_BlobInstance.transform.parent = transform;
        m_BlobInstance.SetActive(false);
    }
    void Update()
    {
        if (!m_PlayerFound)
        {
            m_PlayerFound = true;
            m_PlayerInstance = Player.instance;
        }

        // While the player is dying, a release is forced every frame; a launch happens only if the
        // player is still stuck.
        if (m_PlayerInstance.dying)
        {
            m_Releasable = true;
            releasePlayer();
            return;
        }
        
        if (m_Stuck && m_PlayerInstance.Stuck)
        {
            // Pins the player to block position plus contact offset, so a moving block carries the
            // player.
            m_PlayerInstance.transform.position = Utils.Vector2to3(Utils.Vector3to2(transform.position) + m_RelativeContactPoint);
            // Places the blob 15 units from the player toward the block's centre.
            Vector2 relativeBlobContact = (transform.position - m_PlayerInstance.transform.position).normalized;
            relativeBlobContact *= 15;

            m_BlobContact = relativeBlobContact;

            m_BlobInstance.transform.position = Utils.Vector2to3(m_BlobContact + Utils.Vector3to2(m_PlayerInstance.transform.position));


            jumpDetect();
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // m_PlayerInstance is null until the first Update, so collisions before then are ignored.
        if (m_Stickable && m_PlayerInstance != null && coll.gameObject.tag == m_PlayerInstance.tag && !m_Stuck && !m_PlayerInstance.Stuck)
        {
            StickPlayer();
        }
    }

    void LateUpdate()
    {
        if (m_Stuck)
        {
            // Clears the player's velocity after Update every frame while stuck, so physics cannot
            // drift them off.
            m_PlayerInstance.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }

    public void StickPlayer()
    {
        if (m_PlayerInstance.dying)
            return;

        m_PlayerInstance.playerRenderer.sprite = m_PlayerInstance.runningSprites[0];
        m_Stickable = false;

        BoxCollider2D bc2d = this.gameObject.GetComponent<BoxCollider2D>();

        float playerXPos = m_PlayerInstance.transform.position.x;
        // Only a player within the block's horizontal bounds and below its position counts as
        // stuck to the bottom.
        if (playerXPos < bc2d.bounds.center.x + bc2d.bounds.extents.x) {
            if (playerXPos > bc2d.bounds.center.x - bc2d.bounds.extents.x)
            {
                if (m_PlayerInstance.transform.position.y < transform.position.y)
                {
                    m_StuckToBottom = true;
                }
            }
        }

        
        m_RelativeContactPoint = m_PlayerInstance.transform.position - transform.position;
        SoundManager.instance.playSound("sticky1", 0.8f);
        
        m_BlobInstance.SetActive(true);

        AnimatedElement[] aes = m_BlobInstance.GetComponentsInChildren<AnimatedElement>();
        for (int ctr = 0; ctr < aes.Length; ctr++)
        {
            aes[ctr].start();
        }

        m_Stuck = true;
        m_PlayerInstance.Stuck = true;
        m_PlayerInstance.PlayRollingAnimation = false;
        m_PlayerInstance.leftColliding = false;
        m_PlayerInstance.rightColliding = false;
        m_PlayerInstance.AllowInput = false;

        m_PlayerInstance.periodicFootDust.Play(false);

        m_PlayerInstance.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        // The player faces the block: a block to the right sets x scale -1.
        if(m_SetCharRot && !m_StuckToBottom)
        {
            bool rightSide = transform.position.x > m_PlayerInstance.transform.position.x;
            m_PlayerInstance.transform.localScale = new Vector3(rightSide ? -1 : 1, 1, 1);
        }

        int particlesToSpawn = Random.Range(2, m_ParticlesToSpawn);
        for (int ctr = 0; ctr < particlesToSpawn; ctr++)
        {
            GameObject instance = Instantiate(m_StickyParticle, transform.position, Quaternion.identity);
            instance.transform.position = Utils.Vector2to3(Utils.Vector3to2(transform.position) + m_RelativeContactPoint);
            // With the default 4, the x speed is ctr times 10 to 20, minus 20, so particles fan
            // from about -20 to +20, all moving up at 100 to 300.
            Vector2 speeds = new Vector2(ctr * Random.Range(10f, 20f) - (m_ParticlesToSpawn * 10f * 0.5f), Random.Range(100f, 300f));
            instance.GetComponent<Rigidbody2D>().velocity = speeds;
        }

        // A click in the same instant as contact cannot release, because m_Releasable stays false
        // for 0.06s.
        StartCoroutine(ReleaseCooldown());
    }


    void OnTriggerEnter2D(Collider2D coll)
    {
        if (m_Stickable && coll.gameObject.tag == m_PlayerInstance.tag && !m_Stuck && !m_PlayerInstance.Stuck)
            Debug.Log("<color=green>STUCK</color>");
    }

    
    private void jumpDetect()
    {
        bool mouseButton = Input.GetMouseButton(0);

        // Input.mousePosition starts at the bottom, so this ignores the top 22.5% of the screen;
        // it returns before saving the button state.
        if (Input.mousePosition.y > Screen.height * .775f)
        {
            return;
        }

        if (mouseButton && !m_OldMouseButton)
            releasePlayer();
        m_OldMouseButton = mouseButton;
    }

    private void busted()
    {
    }

    private void releasePlayer()
    {
        if (m_Releasable)
        {
            // A release while not stuck still clears state but skips the launch and its restick
            // cooldown.
            if (m_Stuck)
                LaunchPlayer();
            m_BlobInstance.SetActive(false);
            m_StuckToBottom = false;
            m_Stuck = false;
            // The player's Stuck and AllowInput are restored 0.05s later.
            StartCoroutine(UnstickPlayer());
            m_Releasable = false;
        }
    }

    IEnumerator ReleaseCooldown()
    {
        yield return new WaitForSeconds(0.06f);
        m_Releasable = true;
    }
    IEnumerator UnstickPlayer()
    {
        yield return new WaitForSeconds(0.05f);
        m_PlayerInstance.AllowInput = true;
        m_PlayerInstance.Stuck = false;
    }
    IEnumerator StickableCooldown()
    {
        yield return new WaitForSeconds(m_Cooldown);
        m_Stickable = true;
    }

    private void LaunchPlayer()
    {
        // This block can catch the player again m_Cooldown seconds after the launch.
        StartCoroutine(StickableCooldown());
        m_PlayerInstance.JumpAllowance = 1;
        m_PlayerInstance.doJump(false);
        
        
    }
}
