/*
 * Drives a hopping enemy on a timer. Every two seconds, if it has not been stomped and can move,
 * it pushes itself up and forward. If it moved less than 20 units since its previous jump, it
 * turns first. Each step it also casts two rays ahead. Eleven consecutive blocked steps make it
 * turn, and the next stall-based turn is then skipped so the two turns don't cancel each other.
 */
using UnityEngine;

public class EnemyJumping : EnemyBase
{
    public bool randomizeStartTime;
    private float time;
    public float distanceForCollisionChecks = 8f;
    private bool dontChangeDirection = false;
    /// <summary>
    /// Counts consecutive physics steps with a ray hit ahead; it resets on any clear step.
    /// </summary>
    private int collidingCnt = 0;


    private Vector3 lastJumpPos;

    protected override void Start()
    {
        base.Start();
        time = Time.time;
        // The int overload of Random.Range excludes its maximum, so this adds 0 or 1 second.
        if (randomizeStartTime) time += Random.Range(0, 2);
        lastJumpPos = transform.position;
        dontChangeDirection = false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        bool rightSideEdgeColliding = IsRightSideColliding();

        if (rightSideEdgeColliding)
        {
            collidingCnt++;
        }
        else
        {
            collidingCnt = 0;
        }

        if (collidingCnt > 10)
        {
            collidingCnt = 0;
            changeDirection();
            dontChangeDirection = true;
        }

        // The sign of the scale's x follows goingRight, so the sprite faces the travel direction.
        Vector3 localScale = transform.localScale;
        if (goingRight)
        {
            goingRight = true;
            if (localScale.x < 0) localScale.x = -localScale.x;
        }
        else if (!goingRight)
        {
            goingRight = false;
            if (localScale.x > 0) localScale.x = -localScale.x;
        }
        transform.localScale = localScale;


        Vector3 v = (Vector3)GetComponent<Rigidbody2D>().velocity;

        // Near-zero horizontal drift is snapped to zero.
        if (Mathf.Abs(v.x) < 0.1f && canUpdatePosition())
        {
            v.x = 0f;
            GetComponent<Rigidbody2D>().velocity = (Vector2)v;
        }

        if (Time.time - time > 2f && stompedCnt == 0 && canUpdatePosition())
        {
            // Less than 20 units of travel since the last jump is treated as stuck, so the enemy
            // turns. A wall turn just made cancels this one instead.
            if((transform.position - lastJumpPos).magnitude < 20f)
            {
                if (dontChangeDirection)
                {
                    dontChangeDirection = false;
                }
                else
                {
                    changeDirection();
                }
            }
            
            lastJumpPos = transform.position;
            time = Time.time;
            // The force is relative, so it follows the body's rotation: (±5000, 15000) in local
            // space.
            GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(goingRight ? 5000 : -5000, 15000));
            animBase.preJump();
        }

        if (canUpdatePosition()) state = STATE.JUMPING;

        updateRotation();
    }

    /// <summary>
    /// Overrides the base behavior with no action; jumps come only from the timer above.
    /// </summary>
    public override void doJump()
    {

    }

    protected bool IsRightSideColliding()
    {
        int sceneryMask = LayerMask.GetMask("scenery", "CloudPlatform"); //Read Layermask docs

        // Rays start 8 units ahead at local heights 2.2 and 0.2 and reach 5 units further, in
        // local space.
        Vector2 aheadAbove = new Vector2(distanceForCollisionChecks, 2.2f);  //Accomodate for width of the capsule collider so a platform side position is included
        Vector2 aheadBelow = new Vector2(distanceForCollisionChecks, 0.2f); //Accomodate for width of the capsule collider so a platform side position is included
        Vector3 direction = goingRight ? Vector3.right : Vector3.left;

        RaycastHit2D aheadAboveHit = Physics2D.Raycast(transform.TransformPoint(aheadAbove), transform.TransformDirection(direction), 5, sceneryMask);
        RaycastHit2D aheadBelowHit = Physics2D.Raycast(transform.TransformPoint(aheadBelow), transform.TransformDirection(direction), 5, sceneryMask);

        Debug.DrawRay(transform.TransformPoint(aheadAbove), transform.TransformDirection(5 * direction), Color.blue);
        Debug.DrawRay(transform.TransformPoint(aheadBelow), transform.TransformDirection(5 * direction), Color.blue);
        return aheadAboveHit.collider != null || aheadBelowHit.collider != null;
    }

    /// <summary>
    /// Restores the same timer and jump-tracking state that Start sets up.
    /// </summary>
    public override void reset()
    {
        base.reset();
        lastJumpPos = transform.position;
        dontChangeDirection = false;
        time = Time.time;
        if (randomizeStartTime) time += Random.Range(0, 2);
    }
}
