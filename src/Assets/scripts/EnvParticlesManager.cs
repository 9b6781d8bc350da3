/*
 * Keeps a pool of ambient particles for the current level theme and recycles them around the
 * camera and player. Start picks a prefab set and spawn interval from the theme, and init fills
 * the container with inactive clones. prewarm activates inactive children at fresh positions, and
 * Update activates one more each interval. Particles deactivate themselves, which returns them to
 * the pool. A theme with no matching branch never calls init, so Update stays idle.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EnvParticlesManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until this component has started.
    /// </summary>
    public static EnvParticlesManager instance;

    public GameObject[] particlePrefabsCastle;
    public GameObject[] particlePrefabsForest;
    public GameObject[] particlePrefabsMagma;
    public GameObject[] particlePrefabsSpooky;
    public GameObject[] particlePrefabsTropical;
    public GameObject[] particlePrefabsWindy;
    public GameObject[] particlePrefabsDesert;
    public GameObject[] particlePrefabsSpaceTheme;
    public GameObject[] particlePrefabsWaterfallWater;
    public GameObject[] particlePrefabsWaterfallFish;
    public GameObject[] particlePrefabsTotem;
    public GameObject[] particlePrefabsCity;
    public GameObject[] particlePrefabsIcetemple;
    public GameObject[] particlePrefabsSnow;
    public GameObject container;

    /// <summary>
    /// Keeps Update idle until init has built a pool.
    /// </summary>
    bool initialized = false;
    float lastTime;
    float spawningParticleEach;
    // Use this for initialization
    void Start()
    {
        instance = this;

     



        initialized = false;
        //find container
        container = GameObject.Find("EnvParticlesContainer");

        lastTime = Time.time;

        spawningParticleEach = 1f;

        //load right particles
        if (Level.instance.getCurrentTheme() == Level.Theme.Castle)
        {
            // Arguments are pool size, prefab set and seconds between spawns: Castle keeps 10
            // particles and activates one every 0.5 seconds when one is free.
            init(10, particlePrefabsCastle, 0.5f);
        }

        if (Level.instance.getCurrentTheme() == Level.Theme.Tropical)
        {
            init(10, particlePrefabsTropical, 0.5f);
        }



        if (Level.instance.getCurrentTheme() == Level.Theme.Forest)
        {
            init(15, particlePrefabsForest, 0.05f);
        }

        if (Level.instance.getCurrentTheme() == Level.Theme.Magma)
        {
            init(30, particlePrefabsMagma, 0.05f);
            // Magma and Spooky activate the whole pool at once around the player, ignoring
            // off-screen placement, so the level starts filled.
            prewarm(30, true);
        }

        if (Level.instance.getCurrentTheme() == Level.Theme.Spooky)
        {
            init(30, particlePrefabsSpooky, 0.025f);
            prewarm(30, true);
        }

        if (Level.instance.getCurrentTheme() == Level.Theme.Windy)
        {
            init(30, particlePrefabsWindy, 0.5f);
            // Windy starts with 10 particles placed by the off-screen rules.
            prewarm(10, false);
        }


        if (Level.instance.getCurrentTheme() == Level.Theme.Desert)
        {
            init(20, particlePrefabsDesert, 0.5f);
        }

        if (Level.instance.getCurrentTheme() == Level.Theme.Waterfall)
        {
            init(20, particlePrefabsWaterfallWater, 0.5f);
        }

        if (Level.instance.getCurrentTheme() == Level.Theme.Totem)
        {
            init(30, particlePrefabsTotem, 0.25f);
        }

        if (Level.instance.getCurrentTheme() == Level.Theme.Icetemple)
        {
            init(10, particlePrefabsIcetemple, 2.2f);
        }

		if (Level.instance.getCurrentTheme() == Level.Theme.Snow)
		{
			init(30, particlePrefabsSnow, 0.25f);
		}

    }



    // Update is called once per frame
    void Update()
    {
        if (!initialized)
        {
            return;
        }

        // At most one activation per frame, so a 0.025-second interval at 60 fps gives one every
        // frame.
        if (Time.time - lastTime > spawningParticleEach)
        {
            prewarm(1, false);
            lastTime = Time.time;
        }


    }

    public void init(int numberOfParticles, GameObject[] particlePrefabToInit, float spawningTime)
    {
        spawningParticleEach = spawningTime;

        for (int p = 0; p < numberOfParticles; p++)
        {
            // Each clone takes a random prefab from the set, so the mix varies per level load.
            var clone = Instantiate(particlePrefabToInit[Random.Range(0, particlePrefabToInit.Length)]);
            clone.transform.SetParent(container.transform);
            clone.SetActive(false);
        }

        initialized = true;
    }

    /// <summary>
    /// howmany counts activations, not children visited; if fewer children are inactive, the loop
    /// ends with fewer activated.
    /// </summary>
    public void prewarm(int howmany, bool ignoreOffscreen)
    {
        var playerY = Player.instance.transform.position.y;

        foreach (Transform child in container.transform)
        {
            if (!child.gameObject.activeSelf)
            {
                var child_particle = child.GetComponent<EnvParticle>();
                Vector3 newPos;

                // Off-screen placement depends on the kind flags, checked in the order rain, leaf,
                // water, firefly, snow.
                if (child_particle.generateOffscreenOnly && !ignoreOffscreen)
                {
					var camSize = Camera.main.orthographicSize;

					if (child_particle.rain)
					{
						// Half the view width is orthographic size times aspect ratio. For
						// example, size 160 on 1920×1080 gives about 284, so rain appears 284 to
						// 348 units right of the camera centre.
						var camW = Camera.main.orthographicSize * Screen.width / Screen.height;
						newPos = new Vector3(Camera.main.transform.position.x + Random.Range(camW, (camW + 64)), Camera.main.transform.position.y + Random.Range(-(camSize + 0), 2.5f*camSize), 0);
					}

					else if (child_particle.leaf)
					{
						var camW = Camera.main.orthographicSize * Screen.width / Screen.height;
						// Leaves enter from the left margin instead.
						newPos = new Vector3(Camera.main.transform.position.x - Random.Range(camW, (camW + 64)), Camera.main.transform.position.y + Random.Range(-(camSize + 0), 2.5f*camSize), 0);
					}

					else if (child_particle.water)
					{
						var camW = Camera.main.orthographicSize * Screen.width / Screen.height;
						// Water starts on the view's top edge anywhere across its width.
						newPos = new Vector3(Camera.main.transform.position.x + Random.Range(-camW, camW), Camera.main.transform.position.y +(camSize), 0);
					}

					else if (child_particle.firefly)
					{
						newPos = new Vector3(Random.Range(0f, 220f), Camera.main.transform.position.y + Random.Range(-(camSize + 0), (camSize + 0)), 0);
					}

					else if (child_particle.snow)
					{
						// Snow begins up to 200 units above the view's top edge.
						newPos = new Vector3(Random.Range(0f, 220f), Camera.main.transform.position.y + Random.Range(camSize, (camSize + 200)), 0);
					}

					else if (Random.Range(0f, 1f) > 0.5f)
                    {
						// Other kinds appear 0 to 300 units beyond the top or the bottom edge,
						// chosen by coin flip.
						newPos = new Vector3(Random.Range(0f, 220f), Camera.main.transform.position.y + Random.Range(camSize, (camSize + 300)), 0);
                    }
                    else
                    {
						newPos = new Vector3(Random.Range(0f, 220f), Camera.main.transform.position.y - Random.Range(camSize, (camSize + 300)), 0);
                    }
                }
                else
                {
                    // Without the off-screen rule, particles scatter across the 0–220 width within
                    // 600 units above or below the player.
                    newPos = new Vector3(Random.Range(0f, 220f), Random.Range(playerY - 600, playerY + 600), 0);
                }


                child.position = newPos;
                // reset runs before activation so the recycled particle gets a fresh lifetime and
                // phase.
                child_particle.reset();
                child.gameObject.SetActive(true);
                howmany--;
            }
            // Checked after every child, so the loop stops as soon as the requested count is
            // reached.
            if (howmany == 0)
            {
                break;
            }
        }
    }
}
