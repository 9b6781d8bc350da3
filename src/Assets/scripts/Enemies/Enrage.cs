/*
 * Switches an enemy between a calm and an enraged mode by changing the speed, stompability and
 * walk animation on its walker components and by turning particle effects on and off. Start caches
 * the calm speed, frames and FPS, and CalmDown restores exactly those values. The isEnraged flag
 * guards both transitions, so calling GoEnraged twice, or CalmDown while calm, does nothing. When
 * enrageTime is positive, a coroutine calls CalmDown after that many seconds. Otherwise the enemy
 * stays enraged until something else calls CalmDown.
 */
using UnityEngine;
using System.Collections;

public class Enrage : MonoBehaviour {

	public Sprite[] enragedWalkFrames;
	public int enragedFPS;
	/// <summary>
	/// Zero or less, including the default -1, means no timed calm-down is started.
	/// </summary>
	public float enrageTime = -1;
	public float enrageSpeed = 20;
	public bool deadlyWhenEnraged = true;
	public ConstantParticles[] enragedParticles;

	bool isEnraged;

	float calmSpeed;
	Sprite[] calmFrames;
	int calmFPS;

	// Use this for initialization
	void Start () {
		// These values are read once here, so CalmDown overwrites any later change to the walker's
		// calm speed or frames.
		calmSpeed = GetComponent<EnemyWalking> ().velocity;
		calmFrames = GetComponent<EnemyAnimWalking> ().walkingSprites;
		calmFPS = GetComponent<EnemyAnimWalking> ().walkingFPS;
	}

	public void GoEnraged()
	{
		if (!isEnraged) {
			SoundManager.instance.playDelayedSound ("dino_roar", 1.2f, 0.8f, false);
			SoundManager.instance.playDelayedSound ("dino_sheen", 1.5f, 0.8f, false);
			isEnraged = true;
			EnemyAnimWalking anim = GetComponent<EnemyAnimWalking> ();
			anim.SwapWalkSprites (enragedWalkFrames, enragedFPS);
			GetComponent<EnemyWalking> ().velocity = enrageSpeed;
			GetComponent<EnemyWalking> ().stompable = false;
			// Smoke waits 2 seconds before starting particles, and its isEnraged check skips them
			// if CalmDown ran during that wait.
			StartCoroutine (Smoke ());
			if (enrageTime > 0) {
				StartCoroutine (Enraged());	
			} 
		}
	}
	public void CalmDown()
	{
		if (isEnraged) {
			isEnraged = false;
			EnemyAnimWalking anim = GetComponent<EnemyAnimWalking> ();
			anim.SwapWalkSprites (calmFrames, calmFPS);
			GetComponent<EnemyWalking> ().velocity = calmSpeed;
			GetComponent<EnemyWalking> ().stompable = true;
			for (int i = 0; i < enragedParticles.Length; i++) {
				enragedParticles [i].Play (false);
			}
		}
	}
	IEnumerator Smoke()
	{
		yield return new WaitForSeconds (2);
		for (int i = 0; isEnraged && i < enragedParticles.Length; i++) {
			enragedParticles [i].Play (true);
		}
	}
	IEnumerator Enraged()
	{
		yield return new WaitForSeconds (enrageTime);
		CalmDown ();
	}
}
