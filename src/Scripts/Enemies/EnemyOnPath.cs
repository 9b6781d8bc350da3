/*
 * Each frame, places the enemy at its original position plus the OnPath path position shifted by
 * (+8,-8), facing the direction of horizontal travel. Touching a Player-tagged collider starts the
 * player's death.
 */
using UnityEngine;

public class EnemyOnPath : EnemyBase
{
    protected Vector3 oldPosition;
    protected OnPath op;

    public EnemyOnPath()
    {
    }

    public override void Update()
    {
        op = GetComponent<OnPath>();

        if (op != null && op.path != null && op.path.speed != 0)
        {
            Vector3 newPosition = new Vector3(op.path.getPosition().x + 8, op.path.getPosition().y - 8, 0);
            transform.position = originalPosition + newPosition;
            // Faces right (scale 1) when x increased, and left otherwise, including when x did not
            // change.
            transform.localScale = new Vector3(oldPosition.x - newPosition.x < 0 ? 1 : -1, 1, 1);
            oldPosition = newPosition;
        }
    }

    protected override void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.tag == "Player")
        {
            Debug.Log("PLAYER KILLED BY EnemyOnPath");
            Player player = Player.instance;
            if (player)
            {
                player.StartDeath();
            }
        }
    }
}
