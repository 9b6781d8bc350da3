/*
 * Reports whether the player is ahead of this object on the side it faces, within a vertical band
 * and horizontal reach.
 */
using UnityEngine;

public class EnemyPlayerHelper : MonoBehaviour
{

    public float maxVerticalDiff;
    public float maxHorizontalDiff;

    public bool isPlayerInFront(bool facingRight)
    {
        if (Mathf.Abs(this.transform.position.y - Player.instance.transform.position.y) < maxVerticalDiff)
        {
            // Positive diff means the player is to the right: with maxHorizontalDiff 10, diff 4
            // counts when facing right.
            float diff = Player.instance.transform.position.x - this.transform.position.x;
            if (facingRight)
            {
                if (diff > 0 && diff < maxHorizontalDiff)
                {
                    return true;
                }
            }
            else
            {
                if (diff < 0 && diff > -maxHorizontalDiff)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
