/*
 * Defines 2D trigger stay and exit callbacks whose bodies are empty.
 */
using UnityEngine;
using DG.Tweening;

public class GhostCollider : MonoBehaviour
{
    void OnTriggerStay2D(Collider2D other)
    {

    }

	void OnTriggerExit2D(Collider2D other)
	{

	}
}
