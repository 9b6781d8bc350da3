/*
 * Acts as a tappable arrow that runs its controller-supplied callback, and shows a year number
 * through a NumberComponent.
 */
using UnityEngine;

public class CalendarArrow : MonoBehaviour {

	public bool arrowDown;
	public GameObject yearPrefab;
	public CalendarController.arrowPressedDelegate del;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	void OnMouseDown() {
		// Taps are ignored while a calendar popup is showing.
		if(CalendarPopUp.popupBeingDisplayed) return;
		if(del != null)
			del();
	}

	public void setYear(int year) {
		Debug.Log("year set:" + year);
		if(yearPrefab) {
			yearPrefab.GetComponent<NumberComponent>().SetNumber(year);
			Debug.Log("year set:" + year);
		}

	}

	public void setAlpha(float a) {
		Color c = new Color(1,1,1,a);
		GetComponent<SpriteRenderer>().color = c;
		yearPrefab.GetComponent<NumberComponent>().setAlpha(a);
	}
}
