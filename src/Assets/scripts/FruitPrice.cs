using UnityEngine;
using DG.Tweening;

public class FruitPrice : MonoBehaviour {

	public Color color = Color.white;

	private NumberComponent nc;

	// Use this for initialization
	void Start () {
		nc = GetComponent<NumberComponent> ();
		// Always shows the fixed fruit cost, tinted with color.
		nc.SetNumber (Globals.CHECKPOINT_FRUIT_COST);
		nc.setColor (color);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
