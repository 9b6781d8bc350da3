/*
 * Plays a repeating six-step cannon volley. Start schedules Fire1, and each FireN step re-inits
 * the shared Cannons element with its own sprite set, plays it once, and schedules the next step
 * ShootTime seconds later. Fire6 wraps back to Fire1, so the cycle runs for as long as the object
 * is active. Fire1, Fire3 and Fire5 also start explosion elements through the ExplodeN helpers.
 */
using UnityEngine;

public class BigBalloon : MonoBehaviour {

	public AnimatedElement Cannons;
	public int cannonFireFPS = 20;
	public float ShootTime = 1f;
	public Sprite[] cannonFire1Sprites;
	public Sprite[] cannonFire2Sprites;
	public Sprite[] cannonFire3Sprites;

	public Sprite[] cannonFire4Sprites;
	public Sprite[] cannonFire5Sprites;
	public Sprite[] cannonFire6Sprites;

	public AnimatedElement Explosion1;
	public AnimatedElement Explosion2;
	public AnimatedElement Explosion3;
	public AnimatedElement Explosion4;
	public AnimatedElement Explosion5;
	// Use this for initialization
	void Start () {
		// Invoke finds the method by its name string, so renaming any FireN method breaks the
		// chain without a compile error. With the default ShootTime of 1, a full six-step cycle
		// takes 6 seconds.
		this.Invoke("Fire1", ShootTime);

	}

	void Fire1()
	{
		Explode3();

		Cannons.init(cannonFire1Sprites, cannonFireFPS, false);
		Cannons.start();
		this.Invoke("Fire2", ShootTime);
	}

	void Fire2()
	{
		Cannons.init(cannonFire2Sprites, cannonFireFPS, false);
		Cannons.start();
		this.Invoke("Fire3", ShootTime);
	}

	void Fire3()
	{		
		Explode1();

		Cannons.init(cannonFire3Sprites, cannonFireFPS, false);
		Cannons.start();
		this.Invoke("Fire4", ShootTime);
	}

	void Fire4()
	{		
		Cannons.init(cannonFire4Sprites, cannonFireFPS, false);
		Cannons.start();
		this.Invoke("Fire5", ShootTime);
	}

	void Fire5()
	{
		Explode2();
		Cannons.init(cannonFire5Sprites, cannonFireFPS, false);
		Cannons.start();
		this.Invoke("Fire6", ShootTime);
	}

	void Fire6()
	{
		Cannons.init(cannonFire6Sprites, cannonFireFPS, false);
		Cannons.start();
		this.Invoke("Fire1", ShootTime);
	}



	void Explode1()
	{
		Explosion1.start();
		Explosion5.start();
	}



	void Explode2()
	{
		Explosion2.start();
		Explosion4.start();
	}

	void Explode3()
	{
		Explosion3.start();
	}

	void FixedUpdate()
	{
	}
}
