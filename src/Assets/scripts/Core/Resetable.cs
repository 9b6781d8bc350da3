/*
 * Gathers the EnemyBase reset on the same object into a delegate at Start. reset invokes that
 * delegate when one is registered.
 */
using UnityEngine;

public class Resetable : MonoBehaviour {

	// Use this for initialization
	void Start () {
		EnemyBase eb = GetComponent<EnemyBase>();
		if (eb) {
			resetDel += eb.reset;
		}
	}
	
	public delegate void ResetDelegate();
	
	ResetDelegate resetDel;
	
	public void reset() {
		if (resetDel != null) {
			resetDel();
		}
	}
}
