/*
 * Moves a ghost sideways by a fixed step each physics tick, fades it out once it passes an edge,
 * then teleports it to its starting edge and fades it back in. The body renderer is driven by a
 * FrameAnimation, and the overlay renderer shows the overlaySprites entry at the same frame index,
 * so overlaySprites needs at least as many entries as ghostSprites. While goingIntoWall is set the
 * step shrinks from 0.5 to 0.15.
 */
using UnityEngine;
using  DG.Tweening;

public class Ghost : MonoBehaviour
{
    private NewEnemyBase neb;
    AppearDisappear ad;
    SpriteRenderer sr;
    public SpriteRenderer overlay;

    public Sprite enemyFrame;

    public Sprite[] overlaySprites;
    public Sprite[] ghostSprites;

    protected FrameAnimation ghost = new FrameAnimation();
    int lastIndex = -1;

    public int ghostFPS;

    private bool goingIntoWall;

    public bool leftToRight;

    public bool debugIsVisible;

    void Start()
    {
        ad = GetComponent<AppearDisappear>();
        sr = GetComponent<SpriteRenderer>();

        ghost.Init(ghostSprites, ghostFPS, true);



        // A ghost travelling left to right has its renderer mirrored by negating the x scale.
        if (leftToRight)
        {
            Vector3 ls = sr.transform.localScale;
            ls.x *= -1;
            sr.transform.localScale = ls;
        }
    }

    void FixedUpdate()
    {
        Vector3 p = transform.position;

        if(goingIntoWall)
        {
            // Subtracting a negative step moves right: each tick moves 0.5 units, or 0.15 while
            // goingIntoWall, so crossing from 224 to -48 at full speed takes 544 ticks.
            p.x -= leftToRight == true ? -.15f : .15f;
        }
        else
        {
            p.x -= leftToRight == true ? -.5f : .5f;
        }

        if (leftToRight == false && p.x <= -48 
            || leftToRight == true && p.x > 272)
        {
            // The IsTweening check keeps the one-second fade from restarting every tick. The ghost
            // keeps moving while it fades, and finished runs only when the body fade completes.
            if (DOTween.IsTweening(sr) == false)
            {
                sr.DOFade(0, 1).OnComplete(finished);
                overlay.DOFade(0, 1);
            }
        }

        transform.position = p;

        if (ad != null)
        {
            if (!ad.isVisible())
            {
                sr.sprite = null;
				overlay.sprite = null;
                debugIsVisible = false;
            }
            else
            {
                // Frame advance runs only while visible, and the overlay copies the body's
                // resulting index.
                ghost.UpdateAnimation(sr, -1);
                int frame = ghost.getIndex();

				overlay.sprite = overlaySprites[frame];
				debugIsVisible = true;
            }
        }
    }

    /// <summary>
    /// Resets x to the entry edge, 0 for left-to-right and 224 otherwise, then fades both renderers
    /// back in.
    /// </summary>
    void finished()
    {
        Vector3 p = transform.position;
        p.x = leftToRight == true ? 0 : 224;

        transform.position = p;
        showSprites();
    }

    public void showSprites()
    {
        sr.DOFade(1, 1);
		overlay.DOFade(1, 1);
    }

    void OnTriggerStay2D(Collider2D other)
    {

    }

	/// <summary>
	/// Leaving any trigger restores the normal speed and resets the animation to ghostFPS.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		goingIntoWall = false;
        ghost.setFramerate(ghostFPS);
	}

    void OnEnable()
    {
        showSprites();
    }
}
