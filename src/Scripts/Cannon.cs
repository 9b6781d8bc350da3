/*
 * Fires projectiles on a timer. While firing is on, Update adds frame time to m_Clock, and each
 * time it passes m_Frequency it plays the muzzle animation and starts CreateProjectile. That
 * coroutine waits m_ProjectileCreationDelay, spawns, aims and launches the prefab, and then
 * EffectDelay waits m_SmokePuffDelay before the sound and smoke puff. FixedUpdate moves the cannon
 * along an OnPath path when one is present and moving.
 */
using UnityEngine;
using System.Collections;

public class Cannon : MonoBehaviour {

	public float m_ProjectileCreationDelay = 0.15f;
	public float m_SmokePuffDelay = 0.25f;

	public GameObject m_Prefab;
	public float m_Frequency;
	public Vector2 m_Offset;
	public float m_Speed;
	public Vector2 m_Direction;
	public bool m_FlipInDirection;

	public AnimatedElement m_Anim;

	public GameObject m_SmokePuff;

	float m_Clock = 0;

	private Vector2 m_RotatedOffset;

	private Vector2 m_StartingDir;

	private bool m_Firing = true;

	void OnEnable()
	{
		m_Clock = 0;
	}

	void Start()
	{
		// SetDirection rotates direction and offset by the same angle, which keeps the spawn point
		// in line with the aim.
		m_RotatedOffset = m_Offset;
		m_StartingDir = m_Direction;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position + Utils.Vector2to3(m_RotatedOffset), 10);
	}

	void Update()
	{
		if (m_Firing)
		{
			m_Clock += Time.deltaTime;
			if (m_Clock > m_Frequency)
			{
				m_Clock = 0;
				if (m_Anim != null)
					m_Anim.start(0);

				StartCoroutine(CreateProjectile());

			}
		}
	}

	IEnumerator CreateProjectile()
	{
		yield return new WaitForSeconds(m_ProjectileCreationDelay);
		GameObject projectile = Instantiate(m_Prefab, transform.position + Utils.Vector2to3(m_RotatedOffset), Quaternion.identity);
		projectile.SendMessage("SetLaunchDir", m_Direction * m_Speed, SendMessageOptions.DontRequireReceiver);
		if(m_FlipInDirection)
		{
			// Each scale axis is multiplied by the direction component on that axis, or set to 1
			// where that component is zero. For example, direction (-1, 0) on a unit-scale prefab
			// gives scale (-1, 1).
			bool should_flip      = Mathf.Abs(m_Direction.x) > 0;
			float new_scale_x     = should_flip ? projectile.transform.localScale.x * m_Direction.x : 1.0f;
			should_flip           = Mathf.Abs(m_Direction.y) > 0;
			float new_scale_y     = should_flip ? projectile.transform.localScale.y * m_Direction.y : 1.0f;
			projectile.transform.localScale = new Vector3(new_scale_x, new_scale_y);
		}
		
		// Velocity uses the normalized direction times speed, while SetLaunchDir received the
		// unnormalized direction times speed.
		projectile.GetComponent<Rigidbody2D>().velocity = (m_Direction.normalized) * m_Speed;

		StartCoroutine(EffectDelay());
	}

	IEnumerator EffectDelay()
	{
		yield return new WaitForSeconds(m_SmokePuffDelay);
		SoundManager.instance.playSoundInRange("cannon_fire", transform.position, 0.8f, false, 1f, true);
		if (m_SmokePuff != null)
			m_SmokePuff.GetComponent<AnimatedElement>().start(0);
	}

	void FixedUpdate()
	{
		OnPath p = GetComponent<OnPath>();
		if(p != null)
		{
			if(p.path != null)
			{
				if(p.path.speed != 0)
				{
					Vector3 position = new Vector3(p.path.getPosition().x, p.path.getPosition().y, 0);
					// A NaN path coordinate is replaced, x with -1000 and y with 0, before the
					// position is applied.
					if(float.IsNaN(position.x))
					{
						Debug.Log("NAN1");
						position.x = -1000;
					}
					if(float.IsNaN(position.y))
					{
						Debug.Log("NAN2");
						position.y = 0;
					}
					transform.localPosition = position;
				}
			}
		}
	}

	public void SetDirection(float angle)
	{
		m_Direction = Utils.RotateVec2(m_Direction, angle);
		m_RotatedOffset = Utils.RotateVec2(m_RotatedOffset, angle);
	}

	public void ResetShotClock()
	{
		m_Clock = 0;
	}
	

	public void ToggleFiring(bool firing_on)
	{
		m_Firing = firing_on;
	}
}
