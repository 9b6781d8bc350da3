/*
 * A clickable day cell that stores its date, lock state and prize. A click passes these to the
 * delegate Calendar gave it, unless the day is ignored, a pop-up is showing, or the controller is
 * ignoring buttons.
 */
using System;
using UnityEngine;

public class CalendarDay : MonoBehaviour {

	public DateTime date;
	public int dayNumber;
	public int saveState;
	public bool ignore;
	public GameObject prizeAnimObject;
	public SpriteRenderer dayRenderer;
	public Calendar.SetDayDelegate del;

	private bool locked;
	private CalendarPopUp.PRIZE prize;

	public void init(DateTime d, bool l, CalendarPopUp.PRIZE p) {
		date = d;
		name = "Day " + d.Day;
		locked = l;
		prize = p;
	}

	public void setDaySprite(Sprite s) {
		dayRenderer.sprite = s;
	}

	public void setBackgroundSprite(Sprite s) {
		GetComponent<SpriteRenderer>().sprite = s;
	}

	public void setDayColor(Color c) {
		dayRenderer.color = c;
	}

	public void setAlpha(float a) {
		// This covers this object's own renderer and every child renderer, and changes only alpha,
		// keeping each colour.
		foreach(SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()) {
			Color c = r.color;
			c.a = a;
			r.color = c;
		}
	}

	void OnMouseDown() {
		if(ignore || CalendarPopUp.popupBeingDisplayed || CalendarController.instance.ignoreButtons) return;
		del(date, locked, prize);
	}
}
