/*
 * Emits single particles into a Particles system at a random offset and velocity, spaced by a
 * frame countdown. It runs for duration seconds, or endlessly when duration is zero or negative.
 * Playback starts on enable if playOnStart is set, or through Play; Clear and HardClear stop it.
 */
using UnityEngine;

public class ConstantParticles : MonoBehaviour 
{
    public Particles particles;

    public bool playOnStart;
    public bool Playing { get { return playing; } }

    public Vector2 xRange;
    public Vector2 yRange;

    public float duration = -1;


    public Vector2 xVelRange;
    public Vector2 yVelRange;

    public Vector2 lifetime;

	public int delay;
	public int delayMin;
	[HideInInspector]
	public int delayCounter;

    private bool playing;
    private float timer;

    void OnEnable()
    {
		delayCounter = delay;
        if (playOnStart)
        {
            playing = true;
            timer = duration;
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (playing)
        {
            timer -= Time.deltaTime;
            if (timer > 0 || duration <= 0)
            {
				if (delayCounter <= 0)
                {
                    particles.Add(
                        transform.position + new Vector3(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y)),
                        new Vector3(Random.Range(xVelRange.x, xVelRange.y), Random.Range(yVelRange.x, yVelRange.y)),
                        1, 1, 1, 1);
					// The next gap is delayMin to delay-1 frames, so 5 and 10 give 5–9 frames;
					// return skips this frame's countdown.
					delayCounter = Random.Range(delayMin, delay);
                    return;
                }
            }
        }
		// Counts down one per frame, including while not playing.
		if (delayCounter > 0)
        {
			delayCounter--;
        }
    }

    public void Clear()
    {
        particles.Stop();
        playing = false;
    }

    public void HardClear()
    {
        particles.Stop();
        // Unlike Clear, this also calls particles.Clear.
        particles.Clear();
        playing = false;
    }

    public void Play(bool play = true)
    {
        particles.Stop();
        playing = play;
        timer = duration;
		delayCounter = delay;
    }
}
