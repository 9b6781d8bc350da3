// Stand-in for the cross-promotion overlay of the title screen. It never displays anything.
using UnityEngine;

public class CrossPromotion : MonoBehaviour {
	public static CrossPromotion instance;
	public bool crossPromotionCurrentlyDisplayed;

	void Awake () {
		instance = this;
	}
}
