using UnityEngine;

// Marks an object that does not kill the player by squashing (SquasherTest).
public class IgnoreSquashedDeath : MonoBehaviour
{
}
