/*
 * Keeps a pool of preallocated particle objects and animates active ones with velocity, friction
 * and a lifetime. Start fills the pool, Add and Burst reuse free slots, Update moves and expires
 * them, and Stop and Clear deactivate or destroy the whole pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Particles : MonoBehaviour {

	[System.Serializable]
	public struct Particle{
		public GameObject obj;
        public Vector3 velocity;
		public float friction;
		public float scale, deltaScale;
		public float lifeTime;

	}

    public GameObject[] particleList;
	public bool randomiseOrder;
	protected List<Particle> particles;
	public int capacity;
	protected int life;
    /// <summary>
    /// Static, so every Particles instance shares the object found by name in its own Start.
    /// </summary>
    public static GameObject particlesContainer;
	
	// Use this for initialization
	public void Start () {
		// Integer division: capacity 10 with three prefabs gives three copies each, nine slots.
		int cap = capacity/particleList.Length;
		particles = new List<Particle>(capacity);
		particlesContainer = GameObject.Find("ParticlesContainer");
		for (int j = 0; j < particleList.Length; j++) {
			for (int i = 0; i < cap; i++) {
				Particle p;
				p = new Particle();
				p.lifeTime = 0;

				p.obj = Instantiate(particleList[j]);
				p.obj.transform.SetParent(particlesContainer.transform);
				p.obj.SetActive(false);
				particles.Add(p);
			}
		}

		if (randomiseOrder) {
			Utils.shuffle(particles);
		}
	}

	public void Burst(Vector2 pos, int count, Vector2 x_range, Vector2 y_range, Vector2 x_vel_range, Vector2 y_vel_range, float scale, float lifetime) {
		for (int i = 0; i < count; i++) {
			Add(pos.Vector2to3()+new Vector3(Random.Range(x_range.x, x_range.y), Random.Range(y_range.x, y_range.y), 1), new Vector3(Random.Range(x_vel_range.x, x_vel_range.y), Random.Range(y_vel_range.x, y_vel_range.y), 0),1,scale,1,lifetime);
		}
	}

	/// <summary>
	/// Takes the first slot whose lifetime has run out; when every slot is busy the request is
	/// dropped.
	/// </summary>
	public void Add (Vector3 position, Vector3 velocity, float friction, float scale, float deltaScale, float lifeTime) {
		if (particles != null) {
			// With randomiseOrder the list is reshuffled on every call, so the reused prefab
			// varies.
			if (randomiseOrder && particles.Count > 0)
			Utils.shuffle(particles);
			for (int i = 0; i < particles.Count; i++) {
				if(particles[i].lifeTime <= 0) {
					Particle p;
					p = particles[i];
					p.obj.transform.position = position;
					p.velocity = velocity;
					p.friction = friction;
					p.scale = scale;
					// Only the x scale takes the value; y and z stay 1.
					p.obj.transform.localScale = new Vector3(scale, 1, 1);
					p.lifeTime = lifeTime;
					AnimatedElement animEl = p.obj.GetComponent<AnimatedElement>();
					if (animEl != null) {
						// An animated particle lives exactly one pass of its frames, such as 8
						// sprites at 16 fps giving 0.5 seconds.
						p.lifeTime = animEl.animationSprites.Count*(1f/animEl.animationFPS);
						animEl.init();
						animEl.reset();
						animEl.start();
					}
					p.obj.GetComponent<SpriteRenderer>().enabled = true;
					p.obj.SetActive(true);
					// Without this write-back the list would keep the old lifetime and the slot
					// would stay free.
					particles[i] = p;
				break;
				}
			}
		}
	}

	public void Stop () {
		if (particles != null) {

			for (int i = 0; i < particles.Count; i++) {
				Particle p;
				p = particles[i];
				p.lifeTime = 0;
				p.obj.SetActive(false);
				particles[i] = p;
			}
		}
	}

	/// <summary>
	/// Destroys every pooled object and empties the list, so Add places nothing until Start builds
	/// the pool again.
	/// </summary>
	public void Clear () {
		Stop();
		if (particles != null) {
			for (int i = 0; i < particles.Count; i++) {
				Particle p;
				p = particles[i];
				Destroy(p.obj);
				particles[i] = p;
			}
			particles.Clear();
		}
	}

	// Update is called once per frame
	void Update () {
		for (int i = 0; i < particles.Count; i++) {
			if (particles[i].lifeTime > 0) {
				Particle p;
				p = particles[i];
				if (p.obj != null) {
					p.obj.transform.position += p.velocity * Time.deltaTime;
					// Velocity is multiplied by friction once per frame; a friction of 1 keeps it
					// constant.
					p.velocity *= p.friction;
					p.lifeTime -= Time.deltaTime;

					if (p.lifeTime <= 0) {
						p.obj.SetActive(false);
					}
					particles[i] = p;
				}

			}
		}
	}


}
