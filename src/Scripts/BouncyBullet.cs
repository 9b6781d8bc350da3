/*
 * Handles a bullet that touching scenery, CloudPlatform, deadly or player triggers cannot destroy
 * until it is armed, and that a player can stomp from above for a bounce. ReadyToDie turns true
 * after bulletDieTime seconds, or as soon as the bullet leaves a scenery trigger. KillBullet
 * spawns effects near the camera and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class BouncyBullet : MonoBehaviour {

	public float bulletDieTime = 0.5f;

	public GameObject LeftPiece;
	public GameObject RightPiece;

	private bool m_FacingRight;
	private bool ReadyToDie;

	public ConstantParticles Smoke;

	public GameObject ExplodeEffect;

	public bool FacingRight {
		get{return m_FacingRight;}
		set{m_FacingRight = value;}
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(ReadyClock());
	}

	IEnumerator ReadyClock()
	{
		yield return new WaitForSeconds(bulletDieTime);
		ReadyToDie = true;
	}


	void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.gameObject.layer == LayerMask.NameToLayer("scenery"))
		{
			ReadyToDie = true;
		}
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		int Layer = coll.gameObject.layer;
		// A trigger whose parent is tagged Bullet is told to die too, whether or not this bullet
		// is armed.
		if (coll.transform.parent != null && coll.transform.parent.tag == "Bullet")
		{
			coll.transform.parent.SendMessage("KillBullet", SendMessageOptions.DontRequireReceiver);
		}
		
		if (Layer == LayerMask.NameToLayer("scenery") || Layer == LayerMask.NameToLayer("CloudPlatform") || Layer == LayerMask.NameToLayer("deadly") || Layer == LayerMask.NameToLayer("player"))
		{
			if (ReadyToDie)
			{
				KillBullet();
			}

		}
	}

	
	protected virtual void OnCollisionEnter2D(Collision2D collision)
	{
		bool KillMeIfTrue = false;
		if (collision.gameObject.tag.Contains("Player"))
		{

			// Check the point of contact
			foreach (ContactPoint2D contact in collision.contacts)
			{
				// A contact counts when its normal has a non-negative dot with down and the
				// player's DeltaVelocity points mostly downward, with a dot with down above 0.2.
				if (Vector3.Dot(contact.normal, new Vector3(0, -1)) >= 0)
				{
					
					if (Vector2.Dot(Player.instance.DeltaVelocity.normalized, Vector2.down) > 0.2f)
					{
						KillMeIfTrue = true;
						break;
					}
				}
			}
			if (KillMeIfTrue)
			{

				Vector3 vel = collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity;
				// The player is launched up at 300 and sideways at 100 in the sign of its current
				// horizontal velocity. Its jump count is refilled so it can jump again.
				vel.y = 300f;
				vel.x = Mathf.Sign(vel.x) * 100f;
				vel.x = Mathf.Sign(collision.collider.gameObject.GetComponentInParent<Player>().CurrentHorizontalVel)  * 100f;


				collision.collider.gameObject.GetComponentInParent<Rigidbody2D>().velocity = vel;
				Player.instance.ReplenishJumpCount();
				KillBullet();
			}

		}
	}

	public void SetLaunchDir(Vector2 dir)
	{
		// Only directions within about 26 degrees of straight left (dot above 0.9) mark the bullet
		// as facing left and swap the piece prefabs.
		if (Vector2.Dot(dir, Vector2.left) > 0.9f)
		{
			m_FacingRight = false;
			GameObject temp = LeftPiece;
			LeftPiece = RightPiece;
			RightPiece = temp;
		}
		else
		{
			m_FacingRight = true;
		}
	}	

	public void KillBullet()
	{
        
        Smoke.HardClear();


        // Effects and sound are spawned only when the bullet is less than 64 units above the top
        // edge of the orthographic camera view. Otherwise the object is just destroyed.
        if (transform.position.y - Camera.main.transform.position.y < Camera.main.orthographicSize + 64f)
        {
            Instantiate(ExplodeEffect, transform.position, Quaternion.identity);
            
            GameObject LPP = Instantiate(LeftPiece, transform.position + (Vector3.left * 10f), Quaternion.identity);
            LPP.GetComponent<Rigidbody2D>().velocity = new Vector2(-50f, 50f);
            GameObject RPP = Instantiate(RightPiece, transform.position + (Vector3.right * 10f), Quaternion.identity);
            RPP.GetComponent<Rigidbody2D>().velocity = new Vector2(50f, 50f);

            if (!m_FacingRight)
            {
                LPP.transform.localScale = new Vector3(LPP.transform.localScale.x * -1, 1);
                RPP.transform.localScale = new Vector3(RPP.transform.localScale.x * -1, 1);
            }

            SoundManager.instance.playSoundInRange("enemy_hit3", transform.position, 0.8f, false, 1f, true);
        }
		Destroy(gameObject);

	}
}
