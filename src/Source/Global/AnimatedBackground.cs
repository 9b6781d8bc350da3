/*
 * Spawns one background instance as a child of the main camera, so it moves with the view, and
 * advances its frame animation on that instance's SpriteRenderer each frame.
 */
using UnityEngine;

public class AnimatedBackground : StaticBackground
{
    public Sprite[] frames;

    public float frameRate = 20;
    protected GameObject bg;
    protected FrameAnimation anim = new FrameAnimation();
    // Use this for initialization
    void Start()
    {
        bg = Instantiate(backgroundPrefab);
        bg.transform.parent = Camera.main.transform;
        bg.transform.localPosition = new Vector3(0, 0, localZPosition);
        anim.Init(frames, frameRate);

    }
    void Update()
    {
        SpriteRenderer sr = bg.GetComponent<SpriteRenderer>();
        anim.UpdateAnimation(sr);

    }
}
