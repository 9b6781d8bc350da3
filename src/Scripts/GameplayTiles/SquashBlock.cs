/*
 * Moves a crushing block along the path of an OnPath component on the same object. Without
 * acceleratedBlock, it just follows the path's current position. With it, FixedUpdate advances its
 * own progress along one segment at a time: it waits delay seconds, then speeds up, and on arrival
 * calls updateShaking, which jolts the block, plays a sound, shakes the camera and fires a dust
 * puff. Retracting blocks shake only on forward arrivals, move back at a constant rate and play
 * face-change animations late in each wait. With no moving path, the block rests at its starting
 * local position plus offset.
 */
using UnityEngine;

public class SquashBlock : MonoBehaviour {

    public string soundName = "stomp";
    /// <summary>
    /// Added to every path position, so the block can sit away from the path line.
    /// </summary>
    public Vector2 offset = Vector2.zero;
    public Vector3 puffHorizontalOffset = new Vector3(0, -24, 0);
    public Vector3 puffVerticalOffset = new Vector3(0, -24, 0);
    /// <summary>
    /// Seconds the block rests at each segment end before moving again.
    /// </summary>
    public float delay = 2;
    public bool looping = true;
    public bool playOnAwake = true;
    public bool acceleratedBlock = false;
    public bool retractingBlock = false;
    public GameObject puffObject;

    /// <summary>
    /// startTime marks when the current wait began; progress is the distance along the current
    /// segment and delta is the amount added to it on each step.
    /// </summary>
    private float startTime = 0;
    private float progress = 0;
    private float delta = 0;
    private bool goingForward = true;
    private int currentSegment = 0;
    private int shaken = 0;
    /// <summary>
    /// True means the next arrival at a segment end should shake; updateShaking clears it when the
    /// shake is done.
    /// </summary>
    private bool shaking = false;
    /// <summary>
    /// Runs from 0 to just over 1 across one shake.
    /// </summary>
    private float shakingProgress = 0.0f;
	private bool started;

    public Sprite[] angryNormalVerticalSprites;
    public int angryNormalVerticalFPS;
    protected FrameAnimation angryNormalVertical = new FrameAnimation();

    public Sprite[] normalAngryVerticalSprites;
    public int normalAngryVerticalFPS;
    protected FrameAnimation normalAngryVertical = new FrameAnimation();

    public Sprite[] normalAngryHorizontalSprites;
    public int normalAngryHorizontalFPS;
    protected FrameAnimation normalAngryHorizontal = new FrameAnimation();

    public Sprite[] angryNormalHorizontalSprites;
    public int angryNormalHorizontalFPS;
    protected FrameAnimation angryNormalHorizontal = new FrameAnimation();

    private bool animatingFace = false;
	public SpriteRenderer sr;

    /// <summary>
    /// Used only in the fallback branch when there is no moving path.
    /// </summary>
    private Vector3 initialLocalPosition;

	// Use this for initialization
	void Start () {
        // Without playOnAwake, the block stays still until StartMovement is called.
        if (playOnAwake) started = true;
        initialLocalPosition = transform.localPosition;
		
		if(sr == null) {
			sr = GetComponent<SpriteRenderer>();
		}

        animatingFace = false;
        startTime = Time.time;
        progress = delta = shakingProgress = 0.0f;
        currentSegment = 0;
        shaken = 1;
        // Armed so the first arrival shakes.
        shaking = true;
        goingForward = true;

        // Only retracting blocks play face animations, so only they need these built.
        if(retractingBlock) {
            angryNormalVertical.Init(angryNormalVerticalSprites, angryNormalVerticalFPS, false);
            normalAngryVertical.Init(normalAngryVerticalSprites, normalAngryVerticalFPS, false);
            normalAngryHorizontal.Init(normalAngryHorizontalSprites, normalAngryHorizontalFPS, false);
            angryNormalHorizontal.Init(angryNormalHorizontalSprites, angryNormalHorizontalFPS, false);
        }
	}

	public void StartMovement() {
		started = true;
	}
	
	void FixedUpdate () {
		if(!started) return;
        OnPath onPath = GetComponent<OnPath>();
        // The fallback branch below covers a missing OnPath, a missing path or zero speed.
        if (onPath != null && onPath.path != null && onPath.path.speed != 0)
        {
            if (!acceleratedBlock)
            {
                Vector3 position = new Vector3(onPath.path.getPosition().x + offset.x, onPath.path.getPosition().y + offset.y, 0);
                Vector3 displacement = position - transform.localPosition;

                // Adds only the parent's world position, so any parent rotation or scale is not
                // applied to the path position.
                Vector3 parentposition = transform.parent.transform.position + position;

                // x != x is true only for NaN; NaN coordinates are replaced with fixed values
                // before MovePosition.
                if (parentposition.x != parentposition.x) parentposition.x = -1000;
                if (parentposition.y != parentposition.y) parentposition.y = 0;

                GetComponent<Rigidbody2D>().MovePosition(parentposition);
            }
            else
            {
                // The position at progress within currentSegment, measured in the current
                // direction.
                Vector3 position = new Vector3(onPath.path.getPositionOnSegment(progress, currentSegment, goingForward).x + offset.x,
                                               onPath.path.getPositionOnSegment(progress, currentSegment, goingForward).y + offset.y, 0);
                Vector3 displacement = position - transform.localPosition;

                Vector3 parentposition = transform.parent.transform.position + position;

                if (parentposition.x != parentposition.x) parentposition.x = -1000;
                if (parentposition.y != parentposition.y) parentposition.y = 0;

                GetComponent<Rigidbody2D>().MovePosition(parentposition);

                // Each step at a finished segment either runs one shake step or, once the shake is
                // done, sets up the next leg.
                if (onPath.path.isPositionOnSegmentFinished(progress, currentSegment, goingForward))
                {
                    if (goingForward)
                    {
                        // Returning here skips the face animation and the progress update until
                        // the shake ends.
                        if (shaking)
                        {
                            updateShaking(position);
                            return;
                        }
                        else
                        {
                            // Starts a new leg from progress 0 with a fresh wait, and re-arms
                            // shaking for its arrival.
                            shaking = true;
                            progress = 0;
                            delta = 0;
                            startTime = Time.time;
                            animatingFace = false;

                            // Looping retracting blocks reverse on the same segment with shaking
                            // disarmed, so the trip back ends silently. Other blocks move to the
                            // next segment, wrap to 0 on a looped path, or reverse at the last
                            // segment of an open path.
                            if (retractingBlock && looping)
                            {
                                goingForward = !goingForward;
                                shaking = false;
                            }
                            else if (currentSegment < onPath.path.getNumberOfSegments() - 1)
                            {
                                currentSegment += 1;
                            }
                            else if (onPath.path.isLooped())
                            {
                                currentSegment = 0;
                            }
                            else
                            {
                                goingForward = !goingForward;
                            }
                        }
                    }
                    else
                    {
                        // Non-looping blocks skip the shake when arriving backward.
                        if (shaking && looping)
                        {
                            updateShaking(position);
                            return;
                        }
                        else
                        {
                            shaking = true;
                            progress = 0;
                            delta = 0;
                            startTime = Time.time;
                            animatingFace = false;

                            // Retracting blocks reverse on each backward arrival; a non-looping
                            // one also stops moving here. Other blocks step back a segment, wrap
                            // to the last segment on a looped path, or reverse at segment 0.
                            if (retractingBlock)
                            {
                                if (!looping)
                                {
                                    started = false;
                                }

                                goingForward = !goingForward;
                            }
                            else if (currentSegment > 0)
                            {
                                currentSegment -= 1;
                            }
                            else if (onPath.path.isLooped())
                            {
                                currentSegment = onPath.path.getNumberOfSegments() - 1;
                            }
                            else
                            {
                                goingForward = !goingForward;
                            }
                        }
                    }
                }

                // The face animation starts 0.75s before the wait ends; with delay 2, it starts
                // 1.25s in. A delay under 0.75 starts it at once.
                if (retractingBlock && Time.time - startTime > delay - 0.75f)
                {
                    if (!animatingFace)
                    {
                        // The first frame restarts the animation and later frames advance it.
                        // Going back plays angry-to-normal and going forward plays
                        // normal-to-angry, with the horizontal or vertical set chosen by the
                        // current segment.
                        if (!goingForward)
                        {
                            if (onPath.path.isSegmentHorizontal(currentSegment))
                            {
                                angryNormalHorizontal.Reset();
                            }
                            else
                            {
                                angryNormalVertical.Reset();
                            }
                        }
                        else
                        {
                            if (onPath.path.isSegmentHorizontal(currentSegment))
                            {
                                normalAngryHorizontal.Reset();
                            }
                            else
                            {
                                normalAngryVertical.Reset();
                            }
                        }

                        animatingFace = true;
                    }
                    else
                    {
                        if (!goingForward)
                        {
                            if (onPath.path.isSegmentHorizontal(currentSegment))
                            {
                                angryNormalHorizontal.UpdateAnimation(sr);
                            }
                            else
                            {
                                angryNormalVertical.UpdateAnimation(sr);
                            }
                        }
                        else
                        {
                            if (onPath.path.isSegmentHorizontal(currentSegment))
                            {
                                normalAngryHorizontal.UpdateAnimation(sr);
                            }
                            else
                            {
                                normalAngryVertical.UpdateAnimation(sr);
                            }
                        }
                    }
                }

                // progress gets the old delta before delta grows. From a reset, the steps give
                // progress 0, 0.3, 0.9, 1.8, 3.0 as delta rises by 0.3, so forward motion speeds
                // up.
                if (Time.time - startTime > delay)
                {
                    progress += delta;
                    if (retractingBlock && !goingForward)
                    {
                        // Retracting blocks move back at a steady 1.0 per step.
                        delta = 1.0f;
                    }
                    else
                    {
                        delta += 0.3f;
                    }
                }
            }
        }
        else
        {
            // Holds the block at its starting local position plus offset.
            Vector3 position = new Vector3(0 + offset.x, 0 + offset.y, 0);
            Vector3 displacement = position - transform.localPosition;

            transform.localPosition = initialLocalPosition + position;
        }
	}

    public void updateShaking(Vector3 p)
    {
        OnPath onPath = GetComponent<OnPath>();
        Vector3 dir = onPath.path.getNormalizedDirectionOfSegment(currentSegment, goingForward);

        if(!retractingBlock)
            transform.localPosition = p - 3 * Mathf.Sin(shakingProgress * 3.1415926f) * dir;

        // Runs once, at the start of each shake.
        if (shakingProgress == 0)
        {
            float camSize = UnityEngine.Camera.main.orthographicSize;
            Vector2 blockPos = transform.position;
            Vector2 camPos = UnityEngine.Camera.main.transform.position;
            Vector2 puffPos = Vector3.zero;

            // The sound and camera shake happen only when the block is within orthographicSize +
            // 64 vertically of the camera.
            if (Mathf.Abs(transform.position.y - UnityEngine.Camera.main.transform.position.y) < camSize + 64)
            {
                SoundManager.instance.playSound(soundName, 0.8f);
                Debug.Log("SHAKE");
                Shake.Instance.DoShakeRotation(0.2f, 3, 100);
            }

            if (puffObject != null)
            {
                puffObject.GetComponent<AnimatedElement>().start();
            }

            float eularZ = 0;
            // A dot product above 0.95 means the direction is within about 18 degrees of an axis.
            // Up rotates the puff 180, down 0, right 90 and left -90; any other direction leaves
            // rotation 0 and no offset.
            if (Vector3.Dot(dir, new Vector3(0, 1)) > 0.95f)
            {
                eularZ = 180;
                puffPos = puffVerticalOffset;
            }
            else if (Vector3.Dot(dir, new Vector3(0, -1)) > 0.95f)
            {
                eularZ = 0;
                puffPos = puffVerticalOffset;
            }
            else if (Vector3.Dot(dir, new Vector3(1, 0)) > 0.95f)
            {
                eularZ = 90;
                puffPos = puffHorizontalOffset;
            }
            else if (Vector3.Dot(dir, new Vector3(-1, 0)) > 0.95f)
            {
                eularZ = -90;
                puffPos = puffHorizontalOffset;
            }

            if (puffObject != null)
            {
                puffObject.transform.localPosition = Vector3.zero;
                puffObject.transform.localEulerAngles = new Vector3(0, 0, eularZ);
                // Space.Self applies the offset after the rotation, so it turns with the puff.
                puffObject.transform.Translate(puffPos, Space.Self);
            }
        }
        // Each FixedUpdate adds 0.2, so the shake ends once the sum passes 1.0, after five or six
        // calls depending on float rounding.
        shakingProgress += 0.2f;
        if (shakingProgress > 1.0f)
        {
            shakingProgress = 0.0f;
            shaking = false;
        }
    }
}
