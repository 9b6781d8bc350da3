/*
 * Moves a pooled background particle each frame by a fixed velocity plus sine and cosine wobble,
 * animates its sprite frames, and deactivates it when its lifetime rules say so. Deactivating
 * instead of destroying lets a manager place it again and call reset, which restarts the clock,
 * lifetime, animation and random phase.
 */
using UnityEngine;

public class EnvParticle : MonoBehaviour
{
    protected SpriteRenderer sr;
    public Vector3 velocity;
    public float maxLifetime;
    protected float lifetime;

    /// <summary>
    /// Kind flags choose the kill rule here and the spawn placement in the particles manager.
    /// </summary>
    public bool rain;
	public bool leaf;
	public bool water;
	public bool firefly;
	public bool snow;

    [Header("X AXIS")]
    public bool randomizeXdir;
    /// <summary>
    /// Either 0 or PI after reset; PI negates both the sine and the cosine term, mirroring the
    /// wobble.
    /// </summary>
    float initialXOffset;
    public float xSinAmplitude;
    public float xCosAmplitude;
	public float xMult = 1f;


    [Header("Y AXIS")]
    public bool randomizeYdir;
    float initialYOffset;
    public float ySinAmplitude;
    public float yCosAmplitude;
	public float yMult = 1f;


	[Header("ANIMATIONS")]
	public bool generateOffscreenOnly;
	public bool killOnlyOffScreen;
	public bool killWhenAnimEnds;
	public Sprite[] animSprites;
	public int animFPS;
    protected FrameAnimation anim = new FrameAnimation();

    float startTime;

    bool isOnScreen;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();

		reset();
    }

    // Update is called once per frame
    void Update()
    {
        #region X AXIS
        float time = Time.time - startTime;
        // Offsets are added per frame. A multiplier of 1 completes one cycle per second, so xMult
        // 0.5 takes two seconds per cycle.
        Vector3 xyVelocity = velocity + new Vector3(xSinAmplitude * Mathf.Sin(initialXOffset + xMult * time * 2 * Mathf.PI) +
            xCosAmplitude * Mathf.Cos(initialXOffset + xMult * time * 2 * Mathf.PI),
            ySinAmplitude * Mathf.Sin(initialYOffset + yMult * time * 2 * Mathf.PI) +
            yCosAmplitude * Mathf.Cos(initialYOffset + yMult * time * 2 * Mathf.PI), 0);

        transform.position = transform.position + xyVelocity;

		var height = Camera.main.orthographicSize;

		isOnScreen = false;

		// On screen means x inside the 0–220 play width and y within one orthographic half-height
		// of the camera centre.
		if (transform.position.x >= 0 && transform.position.x <220)
		{
			if (transform.position.y < (Camera.main.transform.position.y + height) && transform.position.y > (Camera.main.transform.position.y - height))
			{
				isOnScreen = true;
			}
		}
        #endregion

        #region Animation

        anim.UpdateAnimation(sr);

        #endregion

        #region Kill

        lifetime -= Time.deltaTime;


		if (snow) {
			if (lifetime <= 0 && !isOnScreen) {
				// Snow is removed only once it has expired and is off screen, and then only if it
				// is below the player or more than 500 units above the view's top edge.
				if (transform.position.y < Player.instance.transform.position.y || transform.position.y>Camera.main.transform.position.y+height+500) {
					lifetime = 0;
					gameObject.SetActive (false);
				}
			}
		} else if (killOnlyOffScreen) {
			// Uses the renderer's visibility to any camera instead of the manual bounds above.
			if (!sr.isVisible) {
				if (lifetime <= 0) {
					lifetime = 0;
					gameObject.SetActive (false);
				}
			}
		} else if (lifetime < 0 || (anim.IsFinished() && killWhenAnimEnds)) {
			lifetime = 0;
			gameObject.SetActive (false);
		}

        #endregion
    }

    public void reset()
    {
        // The animation loops unless the particle is meant to die when the animation ends.
        anim.Init(animSprites, animFPS, !killWhenAnimEnds);

        startTime = Time.time;
        lifetime = maxLifetime;

        if (randomizeXdir)
        {
            if (Random.Range(0f, 1f) < 0.5f)
            {
                initialXOffset = 0;
            }
            else
            {
                initialXOffset = Mathf.PI;
            }
        }

        if (randomizeYdir)
        {
            if (Random.Range(0f, 1f) < 0.5f)
            {
                initialYOffset = 0;
            }
            else
            {
                initialYOffset = Mathf.PI;
            }
        }


    }



}
