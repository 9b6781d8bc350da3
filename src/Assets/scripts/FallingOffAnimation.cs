/*
 * Plays a sprite frame animation every frame and destroys the object once it falls below y = -200.
 * The repeat flag, applied once in Start, decides whether the frames loop.
 */
using UnityEngine;

public class FallingOffAnimation : MonoBehaviour
{

    public Sprite[] animSprites;
    public int animFPS;
    public bool repeat;
    protected SpriteRenderer sr;
    protected FrameAnimation anim = new FrameAnimation();
    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();


        anim.Init(animSprites, animFPS, repeat);
    }

    // Update is called once per frame
    void Update()
    {
        #region Animation

        anim.UpdateAnimation(sr);

        #endregion

        #region Destroy

        if (transform.position.y < -200)
        {
            Destroy(gameObject);
        }

        #endregion
    }

}
