/*
 * Builds the month pages of the calendar and pages between them, moves cups banked today into
 * CharacterManager, and spawns pop-ups in front of the camera. Start makes one Calendar per month
 * from the launch month up to the current month, hides them all, then shows the newest. The arrows
 * get a callback only when there is a month in that direction. showPopUpNormal, showPopUpRestart
 * and showPopUpUnlock record the clicked day and spawn their prefab at z = -4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CalendarController : MonoBehaviour {

	public delegate void arrowPressedDelegate();

	public static CalendarController instance;
	public static Fade fader;

	public Fade fade;
	public Camera camera;
	public Calendar calendarPrefab;
	public Transform monthContainer;
	public CalendarArrow previousArrow;
	public CalendarArrow nextArrow;

	public GameObject popUpNormalPrefab;
	public GameObject popUpRestartPrefab;
	public GameObject popUpUnlockPrefab;
	public GameObject popUpYellowPrefab;
	public GameObject characterSelectPrefab;

	public DateTime launchDate = new DateTime(2016, 5, 11);
	public DateTime currentDay;
	public GameObject currentPopup;
	public GameObject warningObject;
	public bool ignoreButtons;

	private List<Calendar> months = new List<Calendar>();
	private int shownMonth;

	void Awake () {
		instance = this;
		fader = fade;
		currentDay = Globals.getCurrentTime().Date;
		Globals.displayWarning = PlayerPrefs.GetInt("newcharacters", 0) != 0;
	}

	void Start () {
		// Each m is the first of its month, so the current month always passes the <= test; if the
		// launch month is the current month, exactly one Calendar is made.
		for(DateTime m = new DateTime(launchDate.Year, launchDate.Month, 1); m <= currentDay; m = m.AddMonths(1)) {
			Calendar c = Instantiate(calendarPrefab);
			c.transform.parent = monthContainer;
			c.transform.localPosition = Vector3.zero;
			c.init(m.Year, m.Month);
			c.gameObject.SetActive(false);
			months.Add(c);
		}
		// shownMonth starts at 0, so this first call hides months[0], which is already inactive,
		// before activating the last month.
		showMonth(months.Count - 1);
		DOVirtual.DelayedCall(0.5f, spendBankedCups);
	}

	void showMonth(int i) {
		months[shownMonth].gameObject.SetActive(false);
		shownMonth = i;
		months[i].gameObject.SetActive(true);
		setArrow(previousArrow, i - 1, showPreviousMonth);
		setArrow(nextArrow, i + 1, showNextMonth);
	}

	void setArrow(CalendarArrow a, int i, arrowPressedDelegate d) {
		// An arrow is live only when its neighbour index exists; otherwise its callback is cleared
		// and it turns fully transparent.
		bool on = i >= 0 && i < months.Count;
		a.del = on ? d : null;
		a.setAlpha(on ? 1 : 0);
		if(on)
			a.setYear(months[i].year);
	}

	void showPreviousMonth() {
		showMonth(shownMonth - 1);
	}

	void showNextMonth() {
		showMonth(shownMonth + 1);
	}

	// cups banked today by Trophy and CheckpointCounter (1) go to the progress bar and are marked spent (2)
	void spendBankedCups() {
		// Comparing yyMMdd strings means cups are spent only when the last play was on today's
		// calendar day.
		if(Globals.lastPlayedDay.ToString("yyMMdd") != Globals.getCurrentTime().ToString("yyMMdd"))
			return;
		string[] keys = { "bb", "sb", "gb", "fb" };
		int cups = 0;
		// In these keys, 1 means banked and 2 means spent. The first banked key sets the cup
		// animation to its index + 1. For example, "sb" and "fb" at 1 give animation 2 and 2 cups.
		for(int i = 0; i < keys.Length; i++) {
			if(PlayerPrefs.GetInt(keys[i], 0) != 1)
				continue;
			if(cups == 0)
				Globals.playTrophyAchievedCupAnim = i + 1;
			cups++;
			PlayerPrefs.SetInt(keys[i], 2);
		}
		if(cups > 0) {
			CharacterManager.instance.AddCups(cups);
			PlayerPrefsUtil.Save();
		}
	}

	public void showPopUpNormal(DateTime d, bool locked, CalendarPopUp.PRIZE p) {
		showPopUp(popUpNormalPrefab, d, p);
	}

	public void showPopUpRestart(DateTime d, bool locked, CalendarPopUp.PRIZE p) {
		showPopUp(popUpRestartPrefab, d, p);
	}

	public void showPopUpUnlock(DateTime d, bool locked, CalendarPopUp.PRIZE p) {
		showPopUp(popUpUnlockPrefab, d, p);
	}

	/// <summary>
	/// lastClickedDay is set before the pop-up exists, so it is already there when init runs.
	/// </summary>
	void showPopUp(GameObject prefab, DateTime d, CalendarPopUp.PRIZE p) {
		Globals.lastClickedDay = d;
		currentPopup = spawn(prefab);
		currentPopup.GetComponent<CalendarPopUp>().init(d.Year, d.Month, d.Day, p);
	}

	public void showPopUpYellow(CalendarPopUp.Callback closed) {
		currentPopup = spawn(popUpYellowPrefab);
		currentPopup.GetComponent<CalendarPopUp>().closedCallback = closed;
	}

	public void showCharacterSelect() {
		if(CalendarPopUp.popupBeingDisplayed)
			return;
		// Opening character select clears the new-characters warning both in memory and in
		// PlayerPrefs.
		Globals.displayWarning = false;
		PlayerPrefs.SetInt("newcharacters", 0);
		spawn(characterSelectPrefab);
	}

	GameObject spawn(GameObject prefab) {
		return Instantiate(prefab, new Vector3(camera.transform.position.x, camera.transform.position.y, -4), Quaternion.identity);
	}

	public void startLevel() {
		Time.timeScale = 1;
		Application.LoadLevel("Level");
	}

	/// <summary>
	/// Undoes what opening the calendar over the level set: normal time, player input and the
	/// back-key flag. It then destroys this calendar.
	/// </summary>
	public void goBackToLevel() {
		Time.timeScale = 1;
		Player.instance.AllowInput = true;
		AndroidBackButton.instance.showingCalendar = false;
		Destroy(gameObject);
	}
}
