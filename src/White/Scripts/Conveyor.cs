/*
 * Each physics step, while this collider touches the "heels" layer, flags the player as slowed
 * when moving against the belt and quickened otherwise.
 */
using UnityEngine;

public class Conveyor : MonoBehaviour
{
    public bool right = false;

	void Start ()
    {
	
	}
	
	void FixedUpdate ()
    {
        BoxCollider2D b = GetComponent<BoxCollider2D>();
        if (b.IsTouchingLayers(LayerMask.GetMask("heels")))
        {
            bool pRight = Player.instance.CurrentHorizontalVel > 0;
            // True when the player's direction differs from the belt's. A velocity of zero counts
            // as moving left.
            if (pRight ^ right) //slow
            {
                if (!Player.instance.Slowed)
                {
                    Player.instance.Quickened = false;
                    Player.instance.Slowed = true;
                }
            }
            else if (!Player.instance.Quickened)
            {
                Player.instance.Quickened = true;
                Player.instance.Slowed = false;
            }
        }
	}
}
