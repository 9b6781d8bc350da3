/*
 * Lets a player break a block by touching it with a contact normal that points mostly up. On a
 * break, the solid sprite and collider are switched off and two physics pieces plus a puff
 * animation take over. OnEnable restores the intact block, and Update hides the pieces again once
 * either falls more than 500 units below its parent in local space.
 */
using UnityEngine;

public class BreakBlock : MonoBehaviour {

	public SpriteRenderer sRenderer;
	public BoxCollider2D collider;
	public GameObject leftPart;
	public GameObject rightPart;
	public AnimatedElement puff;

	public float xOffset = 8f;

	void OnEnable()
	{
		Reset();
	}


	// Update is called once per frame
	void Update () {
		if (leftPart.transform.localPosition.y < -500f || rightPart.transform.localPosition.y < -500f)
		{
			ActivatePieces(false);
		}
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		
		bool playerHit = false;
		if (collision.gameObject.tag.Contains("Player"))
		{
			// Check the point of contact
			foreach (ContactPoint2D contact in collision.contacts)
			{
				// A dot above 0.25 with up accepts normals up to about 75 degrees from vertical.
				// Contacts closer to horizontal do not break the block.
				if (Vector3.Dot(contact.normal, Vector2.up) > 0.25f)
				{
					playerHit = true;
					break;
				}
			}
			if (playerHit)
			{
				SoundManager.instance.playSound("break_block", 0.8f, false, 1f);
				SetMainBlockActive(false);
				ActivatePieces(true);
			}
			
		}
	}

	public void SetMainBlockActive(bool active)
	{
		sRenderer.enabled = active;
		collider.enabled = active;
	}

	public void ActivatePieces(bool active)
	{
		// Pieces are repositioned on every toggle, so each break starts them from the block's
		// position plus xOffset.
		ResetPieces();
		leftPart.GetComponent<Rigidbody2D>().isKinematic = !active;
		rightPart.GetComponent<Rigidbody2D>().isKinematic = !active;
		leftPart.GetComponent<SpriteRenderer>().enabled = active;
		rightPart.GetComponent<SpriteRenderer>().enabled = active;
		if (active) 
		{
			// The left piece gets a horizontal speed between -100 and -50 and the right one
			// between 50 and 100, both moving upward at 100 to 200.
			leftPart.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-50f, -100f), Random.Range(100f,200f));
			rightPart.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(50f, 100f), Random.Range(100f,200f));
			leftPart.GetComponent<AnimatedElement>().start();
			rightPart.GetComponent<AnimatedElement>().start();
			puff.start();
		}
		else 
		{
			leftPart.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			rightPart.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
	}

	public void Reset()
	{
		SetMainBlockActive(true);
		ActivatePieces(false);
	}

	private void ResetPieces()
	{
		Vector3 xDrift = new Vector3(xOffset, 0);

		leftPart.transform.position = transform.position + xDrift;
		rightPart.transform.position = transform.position + xDrift;
	}
}
