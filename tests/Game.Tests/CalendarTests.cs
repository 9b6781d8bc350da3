// The calendar as a player meets it: from the level, the cog opens it over the level,
// and the rules it rests on: which pop-up a day opens with its prize, CharacterManager's cups and presents, banked cups.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CalendarTests : Play
{
	/// <summary>
	/// today is read once, when the class loads; lastMonth10th is the 10th of today's month moved
	/// back one month. Every month has a 10th, so the constructor cannot throw, and AddMonths keeps
	/// day 10.
	/// </summary>
	static readonly DateTime today = DateTime.Now.Date;
	static readonly DateTime lastMonth10th = new DateTime(today.Year, today.Month, 10).AddMonths(-1);

	/// <summary>
	/// xUnit builds a new instance for each fact. Setting today's key to 0 gives every test the
	/// same starting value for today's cell, whatever an earlier test stored.
	/// </summary>
	public CalendarTests()
	{
		Globals.displayWarning = false;
		PlayerPrefs.SetInt(Key(today), 0);
	}

	/// <summary>
	/// Gives six digits, two each for year, month and day. The suffixed keys in these tests append
	/// one letter to this string.
	/// </summary>
	static string Key(DateTime day) { return day.ToString("yyMMdd"); }

	static CalendarDay Day(int number) { return GameObject.Find("Day " + number).GetComponent<CalendarDay>(); }

	/// <summary>
	/// Returns the sprite object on the day's prize animation. The tests compare it by reference
	/// with the Calendar's prize sprite fields.
	/// </summary>
	static Sprite PrizeMark(int number) { return Day(number).prizeAnimObject.GetComponent<SpriteRenderer>().sprite; }

	// the level, then a tap on its cog: the calendar opens over it with time stopped
	static void OpenCalendar()
	{
		Program.Start("Level");
		// The waits let the level finish starting and the calendar finish opening before any
		// lookup runs.
		Do("wait 1", "tap IngameCog", "wait 1");
	}

	[Fact]
	public void MonthPageMarksTodayAndPrizesArrowsTurnMonthsALockedDayStaysLockedAndRestartReplaysAPlayedDay()
	{
		// Last month's 10th gets the value 2 and the "c" and "f" keys. The prize mark checked
		// below is the silver one, and Restart later removes both suffixed keys but keeps the 2.
		PlayerPrefs.SetInt(Key(lastMonth10th), 2);
		PlayerPrefs.SetInt(Key(lastMonth10th) + "c", 4);
		PlayerPrefs.SetInt(Key(lastMonth10th) + "f", 30);
		OpenCalendar();
		Calendar page = Find<Calendar>();
		Assert.Equal(today.Month, page.month);
		// The selection marker sits at today's cell, moved by markerOffset, in local coordinates.
		Assert.Equal(Day(today.Day).transform.localPosition + page.markerOffset, page.selectedDayObject.transform.localPosition);

		Do("tap PreviousArrow");
		// Looked up again after the arrow tap, so the assertion reads whichever Calendar the scene
		// holds once the month has turned.
		page = Find<Calendar>();
		Assert.Equal(lastMonth10th.Month, page.month);
		Assert.Same(page.prizeSilver, PrizeMark(10));

		// Day 9 has no stored key, so it offers Unlock. The tap logs the ad-unlock event, yet the
		// day's key is still absent afterwards.
		Do("tap Day 9", "wait 0.5", "tap Unlock", "wait 0.5");
		Assert.Contains("TrackEventWithValue In Game / Checkpoints Unlocked by Ads", Log);
		Assert.False(PlayerPrefs.HasKey(Key(lastMonth10th.AddDays(-1))));
		// Day 10, with its "c" key set, offers Restart. The taps that follow clear the day's "c"
		// and "f" keys, leave its value at 2, make it the last played day, close the calendar and
		// give the level that day's theme.
		Do("tap Cancel", "wait 0.5", "tap Day 10", "wait 0.5", "tap Restart", "wait 1");
		Assert.False(PlayerPrefs.HasKey(Key(lastMonth10th) + "c"));
		Assert.False(PlayerPrefs.HasKey(Key(lastMonth10th) + "f"));
		Assert.Equal(2, PlayerPrefs.GetInt(Key(lastMonth10th)));
		Assert.Equal(lastMonth10th, Globals.lastPlayedDay);
		Assert.Null(Find<CalendarController>());
		Assert.Equal(Level.instance.CalculateTheme(lastMonth10th), Level.instance.getCurrentTheme());
	}

	[Fact]
	public void BankedCupsFillTheBarAndAFullBarOpensTheGiftWithTheNextCharacter()
	{
		// The progress bar then reads 3, which is the 2 in "currentCups" plus the 1 under "gb".
		// LatestChar reaching 1 shows a present was unlocked.
		PlayerPrefs.SetInt("currentCups", 2);
		PlayerPrefs.SetInt("gb", 1);
		OpenCalendar();
		Do("wait 3");
		CharacterManager cm = CharacterManager.instance;
		Assert.Equal(1, cm.LatestChar);
		Assert.Equal(3, Find<CalendarProgressBar>().currentProgress);
		Do("tap Gift", "wait 2");
		// The gift pop-up shows the portrait of character pack 1, the next character. GiftOK
		// stores 1 under "newcharacters" and removes the pop-up clone.
		Assert.Same(cm.characterPacks[1].portrait, GameObject.Find("GiftPicture").GetComponent<SpriteRenderer>().sprite);
		Do("tap GiftOK", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("newcharacters"));
		Assert.Null(GameObject.Find("PopUpGift(Clone)"));
	}

	[Fact]
	public void TheSelectorScrollsToTheUnlockedCharactersAndSelectDressesThePlayer()
	{
		// With latestChar at 2, one ScrollLeft from the selector's first page lands on pack 2.
		// Select then copies that pack's running animation to the player.
		PlayerPrefs.SetInt("latestChar", 2);
		OpenCalendar();
		Do("tap CharacterButton", "wait 0.5", "tap ScrollLeft");
		Assert.Same(CharacterManager.instance.characterPacks[2].portrait, GameObject.Find("Portrait").GetComponent<SpriteRenderer>().sprite);
		Do("tap Select", "wait 0.5");
		Assert.Equal(2, CharacterManager.instance.CurrentCharacter);
		Assert.Equal(CharacterManager.instance.characterPacks[2].runningAnim, Player.instance.runningSprites);
	}

	[Fact]
	public void TodaysPopUpTogglesMusicAndSoundOffersAutoCheckpointsOnlyWithAdsRemovedAndPlayReturnsToTheLevel()
	{
		OpenCalendar();
		Do("tap Day " + today.Day, "wait 0.5", "tap MusicToggle", "tap SoundToggle");
		// Both toggles start on, so one tap each stores 0.
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("music enabled"), PlayerPrefs.GetInt("sfx enabled")));
		Assert.Null(GameObject.Find("AutoCheckpointToggle"));
		Do("tap Cancel", "wait 0.5");
		// The auto-checkpoint toggle only appears once "AdsRemoved" holds the string "true".
		// Before that, Find returns null.
		PlayerPrefs.SetString("AdsRemoved", "true");
		Do("tap Day " + today.Day, "wait 0.5", "tap AutoCheckpointToggle");
		Assert.Equal(1, PlayerPrefs.GetInt("auto_checkpoint"));

		Level level = Level.instance;
		Do("tap Play", "wait 0.6");
		Assert.Null(Find<CalendarController>());
		Assert.Equal((1f, true, false), (Time.timeScale, Player.instance.AllowInput, AndroidBackButton.instance.showingCalendar));
		// Play closes the calendar, restores the time scale and input, and clears the back-button
		// flag. It keeps the same Level instance rather than loading a new one.
		Assert.Same(level, Level.instance);
	}

	[Fact]
	public void ADayOpensThePopUpOfItsStateWithItsPrize()
	{
		DateTime d = lastMonth10th;
		int[] states = { 0, 1, 3, 4 };
		// Days 11 to 14 get the values 0, 1, 3 and 4, and day 10 gets no key. The asserts map
		// these to a normal pop-up with no prize, bronze, gold and fruit. Day 10 gets the unlock
		// pop-up and the locked sprite.
		for (int i = 0; i < states.Length; i++) PlayerPrefs.SetInt(Key(d.AddDays(1 + i)), states[i]);
		PlayerPrefs.SetInt(Key(d.AddDays(3)) + "c", 1);
		Program.Start("Level");
		Engine.LoadScene("Calendar", true);
		Do("wait 0.1", "tap PreviousArrow");
		Calendar page = Find<Calendar>();
		// Compares the delegate's method name, so renaming a pop-up method changes these strings.
		Assert.Equal("showPopUpUnlock", Day(10).del.Method.Name);
		Assert.Same(page.lockedDay, Day(10).GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(new[] { "showPopUpNormal", "showPopUpNormal", "showPopUpRestart", "showPopUpNormal" }, Enumerable.Range(11, 4).Select(n => Day(n).del.Method.Name));
		Assert.Equal(new[] { page.noPrize, page.prizeBronze, page.prizeGold, page.prizeFruit }, Enumerable.Range(11, 4).Select(PrizeMark));
	}

	[Fact]
	public void AddCupsUnlocksEachPresentAtItsCostAndKeepsNoMoreCupsThanTheNextOneCosts()
	{
		GameObject go = new GameObject("CharacterManager");
		// The object stays inactive while its lists are filled. Unity runs Awake on
		// SetActive(true), so the manager starts from these lists.
		go.SetActive(false);
		CharacterManager cm = go.AddComponent<CharacterManager>();
		cm.characterPacks = Enumerable.Range(0, 3).Select(i => new CharacterManager.CharacterPack()).ToList();
		cm.selfieShots = Enumerable.Range(0, 2).Select(i => new CharacterManager.SelfieShot { characterRef = i }).ToList();
		cm.presentList = new[] { (CharacterManager.PresentType.CHARACTER, 0), (CharacterManager.PresentType.CHARACTER, 3), (CharacterManager.PresentType.SELFIE, 5) }
			.Select(p => new CharacterManager.Present { type = p.Item1, cost = p.Item2 }).ToList();
		go.SetActive(true);
		// The present that costs 0 already counts as reached, so the level is 1, the next present
		// asks 3 and none have been collected toward it.
		Assert.Equal((1, 3, 0), (cm.CurrentLevel, cm.CupsForNextPresent(), cm.CupsCollectedForPresent()));

		// 2 cups are below the cost of 3, so this returns false. The 4 added next bring the total
		// to 6, which unlocks the character at cost 3.
		Assert.False(cm.AddCups(2));
		Assert.True(cm.AddCups(4));
		Assert.Equal((2, 1, CharacterManager.PresentType.CHARACTER), (cm.CurrentLevel, cm.LatestChar, cm.LatestUnlocked));
		// The 6 cups are kept as 5, the next present's cost. The bar now spans 3 to 5, so it asks
		// 2 and holds 2.
		Assert.Equal((5, 2, 2), (cm.CurrentCups, cm.CupsForNextPresent(), cm.CupsCollectedForPresent()));
		Assert.True(cm.AddCups(1));
		Assert.Equal((CharacterManager.PresentType.SELFIE, cm.selfieShots[0]), (cm.LatestUnlocked, cm.GetLatestSelfieUnlocked()));
		// With every present unlocked, nothing more is asked, and the count stays at the last
		// cost, 5.
		Assert.Equal((0, 5), (cm.CupsForNextPresent(), cm.CurrentCups));
	}

	[Fact]
	public void BeforeTheFirstPresentTheBarAsksItsWholeCostAndCountsEveryCupBanked()
	{
		PlayerPrefs.SetInt("currentCups", 2);
		GameObject go = new GameObject("CharacterManager");
		go.SetActive(false);
		CharacterManager cm = go.AddComponent<CharacterManager>();
		cm.characterPacks = new System.Collections.Generic.List<CharacterManager.CharacterPack>();
		cm.selfieShots = new System.Collections.Generic.List<CharacterManager.SelfieShot>();
		cm.presentList = new[] { 3, 5 }.Select(c => new CharacterManager.Present { type = CharacterManager.PresentType.CHARACTER, cost = c }).ToList();
		go.SetActive(true);
		// With no present that costs 0, the level is 0. The bar asks the whole 3 and counts both
		// banked cups.
		Assert.Equal((0, 3, 2), (cm.CurrentLevel, cm.CupsForNextPresent(), cm.CupsCollectedForPresent()));
	}

	[Fact]
	public void TheCalendarSpendsTodaysBankedCupsOnceAndNotOnAPastDaysLevel()
	{
		PlayerPrefs.SetInt("bb", 1);
		PlayerPrefs.SetInt("sb", 2);
		PlayerPrefs.SetInt("fb", 1);
		Program.Start("Level");
		int cups = CharacterManager.instance.CurrentCups;
		// Yesterday: opening the calendar must leave "bb" at 1 and the cup count unchanged.
		Globals.lastPlayedDay = DateTime.Now.AddDays(-1);
		Engine.LoadScene("Calendar", true);
		Do("wait 0.6");
		Assert.Equal((1, cups), (PlayerPrefs.GetInt("bb"), CharacterManager.instance.CurrentCups));

		// The first calendar's controller is destroyed, so the second load and the later Find see
		// only the new one.
		UnityEngine.Object.Destroy(Find<CalendarController>().gameObject);
		Globals.lastPlayedDay = DateTime.Now;
		Engine.LoadScene("Calendar", true);
		Do("wait 0.6");
		// For today, the keys move from 1, 2, 0, 1 to 2, 2, 0, 2, the manager gains 2 cups, and
		// the trophy cup animation flag is set to 1.
		Assert.Equal(new[] { 2, 2, 0, 2 }, new[] { "bb", "sb", "gb", "fb" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal(cups + 2, CharacterManager.instance.CurrentCups);
		Assert.Equal(1, Globals.playTrophyAchievedCupAnim);
	}
}
