/*
 * Builds a month view as a 6-by-7 grid of day tiles, with Monday as the first column, and keeps it
 * current. For each date, init chooses a look, a prize sprite and a click delegate from the launch
 * date, the current day and a saved state read from PlayerPrefs under a yyMMdd key. It also tracks
 * prize streaks while it builds, and unlocks achievements from them. Start calls InitTime to set
 * the end-of-day deadline that Update waits for; when that deadline passes, the tile for the
 * following date is unlocked. Resuming the app recomputes the time and refreshes today's tile, and
 * setAlpha fades every spawned tile together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Calendar : MonoBehaviour {

	public delegate void SetDayDelegate(DateTime d, bool  locked, CalendarPopUp.PRIZE p);

	public GameObject dayPrefab;
	public GameObject dayNotAvailable;
	public GameObject selectedDayObject;
	public SpriteRenderer monthNameSpriteRenderer;
	public Vector3 startPointTopLeftLocal;
	public GameObject firstDayMarker;
	public int year;
	public int month;
	public Sprite[] monthNameSprites;
	public Sprite[] dayDateSprites;

	/// <summary>
	/// Every tile that init creates, including unavailable ones that have no CalendarDay component;
	/// Update, RefreshCurrentDays and setAlpha walk this list, and init appends to it without
	/// clearing it.
	/// </summary>
	public List<GameObject> days = new List<GameObject>();
	public Sprite unlockedDay;

	public Sprite lockedDay;

	public Color unlockedColor;
	public Color lockedColor;
	public Color unavailableColor;

	public Sprite noPrize;
	public Sprite prizeFruit;
	public Sprite prizeGold;
	public Sprite prizeSilver;
	public Sprite prizeBronze;

	/// <summary>
	/// Shift from a tile's position to the selected-day marker, used by both init and setActiveDay.
	/// </summary>
	public Vector3 markerOffset = new Vector3(15f,-20f,0f);

	private GameObject firstDayObject;

	private DateTime currentTime;
	/// <summary>
	/// 23:59:59 of the day InitTime last saw; Update compares the current time against it to detect
	/// the day rolling over.
	/// </summary>
	private DateTime midnight;

	/// <summary>
	/// Zero-based offset of Globals.lastPlayedDay from the 1st of the shown month; it can be
	/// negative or out of range when that day falls in another month, and then no tile matches it.
	/// </summary>
	public int selectedDay;

	public CalendarProgressBar progressBar;

	// Use this for initialization
	void Start () {
		InitTime ();
	}

	/// <summary>
	/// Must run before Update relies on midnight; Start and OnApplicationPause both call it.
	/// </summary>
	public void InitTime()
	{
		currentTime = Globals.getCurrentTime ();
		midnight = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day,23,59,59);
	}

	/// <summary>
	/// The bar is disabled when the shown month is not the current month, or when the last played
	/// day differs from today; comparing yyMMdd strings ignores the time of day.
	/// </summary>
	public void init(int y, int m) {
		year = y;
		month = m;
		int daysInMonth = DateTime.DaysInMonth(year, month);
		if(progressBar!= null && ((year != Globals.getCurrentTime().Year || month != Globals.getCurrentTime().Month)
			||Globals.lastPlayedDay.ToString("yyMMdd") != Globals.getCurrentTime().ToString("yyMMdd"))) {
			progressBar.disableBar();
		}

		// Months run 1..12, so sprite index 0 is January.
		monthNameSpriteRenderer.sprite = monthNameSprites[month-1];

		DateTime firstOfMonth = new DateTime(year,month,1);
		DayOfWeek firstDayOfTheWeek = firstOfMonth.DayOfWeek;
		// DayOfWeek counts Sunday as 0, so subtracting 1 and wrapping puts Monday in column 0 and
		// Sunday in column 6. For example, a month starting on a Wednesday (3) gives index 2, so
		// day 1 sits in the third column.
		int firstOfDayOfWeekIndex = (int)firstDayOfTheWeek-1;

		if(firstOfDayOfWeekIndex < 0) {
			firstOfDayOfWeekIndex += 7;
		}

		DateTime playerDate = Globals.lastPlayedDay;
		// For example, if the last played day is the 5th of this month, the result is 4, which
		// matches the cell where p - firstOfDayOfWeekIndex == 4.
		selectedDay = (playerDate - firstOfMonth).Days;

		//achievement checks
		int consecFruit = 0;
		int consecGold = 0;

		// Both start false and are set true by every kind of day except state 4, and state 3 also
		// sets perfect. So perfect stays false only if every placed day has state 4, and
		// has_played stays false only if every day has state 3 or 4.
		bool has_played = false;
		bool perfect = false;
		// Cell p = c + r*7 maps to day p - firstOfDayOfWeekIndex + 1. With index 2, cells 0 and 1
		// are skipped, and in a 31-day month cell 33 would be day 32 and is skipped too.
		for(int r=0; r<6; r++) {
			for(int c = 0; c<7; c++) {
				int p = c + r*7;
				if(p < firstOfDayOfWeekIndex)
					continue;
				if(p-firstOfDayOfWeekIndex+1 > daysInMonth)
					continue;
				DateTime today = firstOfMonth.AddDays(p - firstOfDayOfWeekIndex);
				// A streak is tested at the start of the next placed day, so a run of 7 fires on
				// the 8th cell. Before-launch and future days do not reset the counters. A streak
				// that ends on the last day is caught after the loop.
				if(consecGold>=7){
					Achievements.unlockAchievement(Achievements.ACHIEVEMENT.GOING_FOR_GOLD);
					consecGold = 0;
				}
				if(consecFruit >= 7) {
					Achievements.unlockAchievement(Achievements.ACHIEVEMENT.FRUIT_BASKET);
					// Fruit days also count toward the gold streak, so a fruit streak unlocks both
					// achievements.
					Achievements.unlockAchievement(Achievements.ACHIEVEMENT.GOING_FOR_GOLD);
					consecFruit = 0;
				}
				string dateString = today.ToString("yyMMdd");
				// Cells are 28 units wide and 35 units tall, growing downward; for example, r=1,
				// c=2 sits at (56, -35, -3) from the top-left start point.
				Vector3 localPoint = startPointTopLeftLocal + new Vector3(c*28,-r*35,-3);

				//if day is before app launch day
				if(today < CalendarController.instance.launchDate) {
					GameObject t = Instantiate(dayNotAvailable);
					t.transform.parent = this.transform;
					t.transform.localPosition = localPoint;
					days.Add(t);

					// Days before launch count as played and imperfect, so they block the
					// FRUIT_SALAD and GOLDEN_MILE checks at the end.
					has_played = true;
					perfect = true;
				} else {
					GameObject t = Instantiate(dayPrefab);
					t.transform.parent = this.transform;
					t.transform.localPosition = localPoint;
					t.GetComponent<CalendarDay>().dayNumber = p-firstOfDayOfWeekIndex+1;
					// Indexed by day number 1..31, so the array needs at least 32 entries.
					t.GetComponent<CalendarDay>().setDaySprite(dayDateSprites[p-firstOfDayOfWeekIndex+1]);
					t.GetComponent<CalendarDay>().saveState = PlayerPrefs.GetInt(dateString,-1);              // returns -1 if save file day is locked
					t.GetComponent<CalendarDay>().date = today;
					days.Add(t);

					if(today == CalendarController.instance.launchDate) {
						// The launch-day marker is kept in firstDayObject so that setAlpha can
						// fade it.
						GameObject tt = Instantiate(firstDayMarker);
						tt.transform.parent = this.transform;
						tt.transform.localPosition = localPoint;
						firstDayObject = tt;
					}

					//update indicator
					for(int i = 0; i < Level.instance.masterChunks.Count; i++){
						// Chunks whose minDate is "*" have no date and never get a marker.
						if(Level.instance.masterChunks[i].minDate == "*") continue;
						if(Level.instance.masterChunks[i].minDate == today.ToString("yyMMdd")) {
							if(Level.instance.masterChunks[i].version != Level.UPDATE_INDICATOR.NONE) {
								// The prefab is picked by the chunk's version enum value and
								// parented to the tile at its origin, so it moves and is destroyed
								// with the tile.
								GameObject uIndicator = Instantiate(Level.instance.updateIndicators[(int)Level.instance.masterChunks[i].version]);
								uIndicator.transform.parent = t.transform;
								uIndicator.transform.localPosition = new Vector3( 0,0,0);
							}
						}
					}

					//if day is beyond today
					if(today > CalendarController.instance.currentDay) {
						// Future days are greyed out, and marked ignore, with no delegate and no
						// init call; Update unlocks them as the days arrive.
						t.GetComponent<CalendarDay>().setDayColor(unavailableColor);
						t.GetComponent<CalendarDay>().ignore = true;
						has_played = true;
						perfect = true;
					} else {

						// The saved state is -1 when the key is missing (locked), 0 for unlocked
						// with no prize, and 1 to 4 for bronze, silver, gold and fruit, as the
						// branches below map them.
						int state = PlayerPrefs.GetInt(dateString,-1);
	
						//if this is the selected day
						if(p - firstOfDayOfWeekIndex == selectedDay) {
							// The marker is moved onto the last played day. The tile gets the
							// restart popup as its delegate, and the later branches keep it
							// because they assign a delegate only while del is null.
							selectedDayObject.SetActive(true);
							selectedDayObject.transform.localPosition = localPoint + markerOffset;
							selectedDayObject.GetComponent<AnimatedElement>().start();
							t.GetComponent<CalendarDay>().setDayColor(unlockedColor);

							CalendarPopUp.PRIZE prize = CalendarPopUp.PRIZE.GOLD;
							if(state == 4) {
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeFruit;
								prize = CalendarPopUp.PRIZE.FRUIT;
							} else if(state == 3) {
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeGold;
								prize = CalendarPopUp.PRIZE.GOLD;
							} else if(state == 2) {
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeSilver;
								prize = CalendarPopUp.PRIZE.SILVER;
							} else if(state == 1) {
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeBronze;
								prize = CalendarPopUp.PRIZE.BROWN;
							} else {
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = noPrize;
								prize = CalendarPopUp.PRIZE.NONE;
								Debug.Log("UNLOCKED in PlayerPrefs: " + dateString);
							}
							t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpRestart;
							t.GetComponent<CalendarDay>().init(today, false, prize);
						}

						// Locked days break both streaks and count as played and imperfect.
						if(state == -1 ) {
							consecGold = 0;
							consecFruit = 0;
							has_played = true;
							perfect = true;

							if(AdsManager.instance != null && AdsManager.instance.AreAdsRemoved())
							{
								// With ads removed, a locked day is saved as unlocked (0). Setting
								// state to 0 sends it through the unlocked branch below on this
								// same pass.
								PlayerPrefsUtil.SetInt(dateString,0);
								PlayerPrefsUtil.Save();

								state = 0;
							}
							else
								{
									t.GetComponent<CalendarDay>().setDayColor(lockedColor);
									t.GetComponent<CalendarDay>().setBackgroundSprite(lockedDay);
								// This overwrites any restart delegate set above, so a locked
								// selected day opens the unlock popup.
								t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpUnlock;
									t.GetComponent<CalendarDay>().init(today, true, CalendarPopUp.PRIZE.LOCKED);
							}
						}

						if(state != -1) {
							t.GetComponent<CalendarDay>().setDayColor(unlockedColor);

							bool played = false;
							// A second key, the date plus "c", counts as played when it is above
							// 0; it chooses the restart popup over the normal one.
							string dateStringCheck = today.ToString("yyMMdd") + "c";
							int didPlay = PlayerPrefs.GetInt(dateStringCheck, 0);
							if(didPlay > 0) {
								played = true;
							}


							float chance = UnityEngine.Random.Range(0.0f,1.0f);


							if(state == 4) {
								// Fruit extends both streaks.
								consecFruit++;
								consecGold++;

								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
							if(t.GetComponent<CalendarDay>().del == null)
							{
									if(played)
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpRestart;
									}
									else
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpNormal;
									}

							}
								t.GetComponent<CalendarDay>().init(today, false, CalendarPopUp.PRIZE.FRUIT);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeFruit;
							} else if(state == 3) {
								consecGold++;
								// Gold extends only the gold streak and breaks the fruit streak.
								consecFruit = 0;
								perfect = true;

								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
							if(t.GetComponent<CalendarDay>().del == null)
							{
									if(played)
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpRestart;
									}
									else
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpNormal;
									}
							}
								t.GetComponent<CalendarDay>().init(today, false, CalendarPopUp.PRIZE.GOLD);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeGold;
							} else if(state == 2) {
								// Silver, bronze and no-prize days break both streaks.
								consecGold = 0;
								consecFruit = 0;
								has_played = true;
								perfect = true;
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
							if(t.GetComponent<CalendarDay>().del == null)
							{
									if(played)
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpRestart;
									}
									else
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpNormal;
									}
							}
								t.GetComponent<CalendarDay>().init(today, false, CalendarPopUp.PRIZE.SILVER);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeSilver;
							} else if(state == 1) {
								consecGold = 0;
								consecFruit = 0;
								has_played = true;
								perfect = true;
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
							if(t.GetComponent<CalendarDay>().del == null)
							{
									if(played)
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpRestart;
									}
									else
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpNormal;
									}
							}
								t.GetComponent<CalendarDay>().init(today, false, CalendarPopUp.PRIZE.BROWN);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeBronze;
							} else {
								consecGold = 0;
								consecFruit = 0;
								has_played = true;
								perfect = true;
								t.GetComponent<CalendarDay>().setBackgroundSprite(unlockedDay);
							if(t.GetComponent<CalendarDay>().del == null)
							{
									if(played)
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpRestart;
									}
									else
									{
										t.GetComponent<CalendarDay>().del = CalendarController.instance.showPopUpNormal;
									}
							}
								t.GetComponent<CalendarDay>().init(today, false, CalendarPopUp.PRIZE.NONE);
								t.GetComponent<CalendarDay>().prizeAnimObject.GetComponent<SpriteRenderer>().sprite = noPrize;
							}
						}
					}
				}
			}
		}
		// Catches streaks that reach 7 on the last placed day of the month, which the in-loop
		// check never sees.
		if(consecGold >= 7 || consecFruit >= 7)
			Achievements.unlockAchievement(Achievements.ACHIEVEMENT.GOING_FOR_GOLD);
		if(consecFruit >= 7)
			Achievements.unlockAchievement(Achievements.ACHIEVEMENT.FRUIT_BASKET);
		if(!perfect){
			Achievements.unlockAchievement(Achievements.ACHIEVEMENT.FRUIT_SALAD);
			Achievements.unlockAchievement(Achievements.ACHIEVEMENT.GOLDEN_MILE);
		}
		if(!has_played){
			Achievements.unlockAchievement(Achievements.ACHIEVEMENT.GOLDEN_MILE);
		}
	}

	// Update is called once per frame
	void Update () {

		// Once currentTime reaches midnight, the deadline moves forward one day, so this block
		// runs once per rollover.
		currentTime = Globals.getCurrentTime ();

		TimeSpan tts = midnight-currentTime;

		if(tts.TotalSeconds <= 0) {
			midnight = midnight.AddDays(1);

			CalendarController.instance.camera.GetComponent<LocalScreenFlash>().flashScreen();

			for(int i = 0; i < days.Count; i++) {
				CalendarDay c = days[i].GetComponent<CalendarDay>();
				if(c != null){
					// Only the tile dated one day after currentTime's date is changed; tiles
					// without a CalendarDay are skipped.
					if(c.date != currentTime.Date.AddDays (1))
						continue;
					c.setBackgroundSprite(unlockedDay);
					c.del = CalendarController.instance.showPopUpNormal;
					c.setDayColor(unlockedColor);
					string dateString = c.date.ToString ("yyMMdd");
					// The state-to-prize mapping is the same as in init, but the delegate here is
					// the normal popup and a missing key (-1) shows as unlocked with no prize.
					int state = PlayerPrefs.GetInt(dateString,-1);
					if(state == 4) {
						c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeFruit;
						c.init(c.date, false, CalendarPopUp.PRIZE.FRUIT);
					} else if(state == 3) {
						c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeGold;
						c.init(c.date, false, CalendarPopUp.PRIZE.GOLD);
					} else if(state == 2) {
						c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeSilver;
						c.init(c.date, false, CalendarPopUp.PRIZE.SILVER);
					} else if(state == 1) {
						c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeBronze;
						c.init(c.date, false, CalendarPopUp.PRIZE.BROWN);
					} else {
						c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = noPrize;
						c.init(c.date, false, CalendarPopUp.PRIZE.NONE);
					}
					c.ignore = false;
				}
			}
		}
	}

	/// <summary>
	/// Unlocks the tile dated today, using the same state mapping as Update, so a day that passed
	/// while the app was paused becomes playable.
	/// </summary>
	void RefreshCurrentDays()
	{
		for (int i = 0; i < days.Count; i++)
		{
			CalendarDay c = days[i].GetComponent<CalendarDay>();
			if (c != null){
				if (c.date != currentTime.Date)
					continue;
				c.setBackgroundSprite(unlockedDay);
				c.del = CalendarController.instance.showPopUpNormal;
				c.setDayColor(unlockedColor);
				string dateString = currentTime.Date.ToString ("yyMMdd");
				int state = PlayerPrefs.GetInt(dateString,-1);
				if(state == 4) {
					c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeFruit;
					c.init(c.date, false, CalendarPopUp.PRIZE.FRUIT);
				} else if(state == 3) {
					c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeGold;
					c.init(c.date, false, CalendarPopUp.PRIZE.GOLD);
				} else if(state == 2) {
					c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeSilver;
					c.init(c.date, false, CalendarPopUp.PRIZE.SILVER);
				} else if(state == 1) {
					c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = prizeBronze;
					c.init(c.date, false, CalendarPopUp.PRIZE.BROWN);
				} else {
					c.prizeAnimObject.GetComponent<SpriteRenderer>().sprite = noPrize;
					c.init(c.date, false, CalendarPopUp.PRIZE.NONE);
				}
				c.ignore = false;
			}
		}
	}

	/// <summary>
	/// Runs on both pause and resume, because pauseStatus is not checked, and resets midnight from
	/// the current clock each time.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		InitTime();
		RefreshCurrentDays();
	}

	/// <summary>
	/// Puts the animated marker on a tile position, the same way init does for the last played day.
	/// </summary>
	public void setActiveDay(int d, Vector3 p) {
		selectedDayObject.SetActive(true);
		selectedDayObject.transform.localPosition = p + markerOffset;
		selectedDayObject.GetComponent<AnimatedElement>().start();
	}

	public void DisplayCharacterSelect()
	{
		CalendarController.instance.showCharacterSelect();
	}

	public void setAlpha(float a) {
		// The month name, the background and the marker are tinted white with the given alpha,
		// which replaces any earlier colour on them.
		Color c = new Color(1,1,1,a);
		monthNameSpriteRenderer.color = c;
		GetComponent<SpriteRenderer>().color = c;
		selectedDayObject.GetComponent<SpriteRenderer>().color = c;
		if(firstDayObject)
			firstDayObject.GetComponent<SpriteRenderer>().color = c;
		for(int i = 0; i < days.Count; i++) {
			if(days[i].GetComponent<CalendarDay>() != null)
				days[i].GetComponent<CalendarDay>().setAlpha(a);
			else {
				// Unavailable tiles have no CalendarDay, so only their renderer's alpha changes
				// and their tint is kept.
				Color cc = days[i].GetComponent<SpriteRenderer>().color;
				cc.a = a;
				days[i].GetComponent<SpriteRenderer>().color = cc;
			}
		}
	}



	public void openRALNOZO2 () {
		CalendarPopUp.staticOpenRalnozo();
	}
}
