using UnityEngine;

/// <summary>
/// Solid when Player.isABSolid is true, or when false for a pink element. Solid means the collision
/// box is on and the layer is CloudPlatform; transparent means the trigger is on and the layer is
/// Ignore Raycast.
/// </summary>
public class ABElement : MonoBehaviour
{
    public bool pinkElement;

    public BoxCollider2D triggerBox;
    public BoxCollider2D collisionBox;

    public Sprite[] solidToTransparentSprites;
    public int solidToTransparentFPS;

    public Sprite[] transparentToSolidSprites;
    public int transparentToSolidFPS;

    private bool pendingStateSwap;

    private SpriteRenderer sr;

    protected FrameAnimation solidToTransparent = new FrameAnimation();
    protected FrameAnimation transparentToSolid = new FrameAnimation();
    private bool currentlySolid;

    
    // Use this for initialization
    void Start()
    {
        //set sprite to renderer
        sr = GetComponent<SpriteRenderer>();

        //init animations
        solidToTransparent.Init(solidToTransparentSprites, solidToTransparentFPS, false);
        transparentToSolid.Init(transparentToSolidSprites, transparentToSolidFPS, false);

        //if not pink element
        if (!pinkElement)
        {
            //set solid state to correct color
            currentlySolid = Player.instance.isABSolid;
            // The initial state is set directly, with no transition animation.
            collisionBox.enabled = currentlySolid;
        }
        else
        {
            //set solid state to correct color
            currentlySolid = !Player.instance.isABSolid;
            collisionBox.enabled = currentlySolid;
        }

        //enable trigger status
        EnableTrigger(!currentlySolid);
    }

    void FixedUpdate()
    {
        //If the block was hit by the player when it was un-satisfied, enable the collidito when the player is no longer there
        if (pendingStateSwap)
        {
            // Retries each physics step until the player no longer overlaps this colour.
            enableCollider();
        }


        //if pink element
        if (pinkElement)
        {
            if (Player.instance.isABSolid == true)
            {
                if (currentlySolid)
                {
                    currentlySolid = false;
                    // Reset only on the transition, so the animation starts once per switch and is
                    // then advanced every step.
                    solidToTransparent.Reset();
                    collisionBox.enabled = false;
                    EnableTrigger(true);
                }
                solidToTransparent.UpdateAnimation(sr, -1);
            }
            else
            {
                if (currentlySolid == false)
                {
                    currentlySolid = true;
                    // currentlySolid flips at once, but the collision box may stay off inside
                    // enableCollider while the player overlaps, so the two can disagree for
                    // several steps.
                    transparentToSolid.Reset();
                }

                // Called every solid step; it does nothing once the box is enabled.
                enableCollider();
                transparentToSolid.UpdateAnimation(sr, -1);
            }
        }
        else
        {
            if (Player.instance.isABSolid == false)
            {
                if (currentlySolid)
                {
                    currentlySolid = false;
                    solidToTransparent.Reset();
                    collisionBox.enabled = false;
                    EnableTrigger(true);
                }
                solidToTransparent.UpdateAnimation(sr, -1);
            }
            else
            {
                if (currentlySolid == false)
                {
                    currentlySolid = true;
                    transparentToSolid.Reset();
                }

                enableCollider();
                transparentToSolid.UpdateAnimation(sr, -1);
            }
        }
    }

    private void EnableTrigger(bool enable)
    {
        //set enabled status of trigger
        triggerBox.enabled = enable;

        //if we're enabling the trigger
        if (enable)
        {
            //set the objects collision layer to base Unity 3D Ignore Raycast, so it doesn't interfere with physics
            gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            // Going transparent cancels any pending swap so a stale retry cannot re-enable the
            // box.
            pendingStateSwap = false;
        }
        else
        {
            //Set the objects layer to cloud platform so it interfaces with the physics system
            gameObject.layer = LayerMask.NameToLayer("CloudPlatform");
        }
    }

    private void enableCollider()
    {
        //if either no player is overlapping either cloud plane, and the platform is inactive, activate the platform
        if (!collisionBox.enabled)
        {
            // The box is only enabled when the player's overlap count for this colour is zero, so
            // the player is never enclosed by a newly solid block.
            if ((Player.instance.OverlappingPink == 0 && pinkElement) || (Player.instance.OverlappingBlue == 0 && !pinkElement))
            {
                collisionBox.enabled = true;
                EnableTrigger(false);
                pendingStateSwap = false;
            }
            else
            {
                // FixedUpdate keeps calling back here until the overlap clears.
                pendingStateSwap = true;
            }
        }
    }
}
