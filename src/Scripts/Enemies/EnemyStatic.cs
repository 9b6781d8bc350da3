/*
 * An enemy with no movement of its own; it logs a message at start.
 */
using UnityEngine;

public class EnemyStatic : EnemyBase
{
    public EnemyStatic()
    {
    }

    protected override void Start()
    {
        base.Start();
        Debug.Log("enemy static start");
    }

    public void movementUpdate()
    {

    }
}
