// The "Calendar" scene, loaded additively over the Level by IngameCog: one root "Calendar" with CalendarController and
// everything else under it (closing destroys the root), the month-page, day-cell, pop-up and character-selector prefabs.
// The calendar's camera is drawn over the level's: the root sits where the level's camera looks and uses its size, so a
// point on the screen is the same world point for both cameras. Time scale is 0 while it is open: animations that must
// finish run on real time.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the calendar root and fills every field of its CalendarController. The month page,
	/// the pop-ups and the character selector are built with Prefab and Engine.MakePrefab rather
	/// than Make, and the controller gets them as prefab fields, so at first only the root's own
	/// children are live objects.
	/// </summary>
	static void CalendarScene()
	{
		Camera levelCamera = Camera.main;
		// Unity's bool conversion on a Camera is false for null or destroyed objects. With no main
		// camera, the root goes to the world origin and the size falls back to 200.
		Vector3 at = levelCamera ? levelCamera.transform.position : Vector3.zero;

		// Only x and y are copied, and z is set to 0. The level's camera stands at z -10, and
		// copying that would push the whole calendar back with it.
		GameObject root = Make("Calendar", new Vector3(at.x, at.y, 0));
		CalendarController cc = root.AddComponent<CalendarController>();
		// A local z of -10 puts this camera right over the root, at the level camera's x and y.
		// With an equal orthographic size, a screen point maps to the same world point through
		// both cameras.
		GameObject camGo = Make("CalendarCamera", new Vector3(0, 0, -10), root.transform);
		cc.camera = camGo.AddComponent<Camera>();
		// Unity renders cameras in ascending depth, so depth 1 draws the calendar over a camera
		// left at the default depth of 0.
		cc.camera.depth = 1;
		cc.camera.orthographicSize = levelCamera ? levelCamera.orthographicSize : 200;
		// The flash spans twice the orthographic size, which is the full visible height. Overlay
		// scales it by LevelColumn/64 across and height/64 up: for a size of 200 that is 3.5 by
		// 6.25. Sorting order 1000 puts it over everything else in the calendar.
		camGo.AddComponent<LocalScreenFlash>().overlay = Overlay(camGo, 2 * cc.camera.orthographicSize, 1000);

		// The fade sits one unit in front of the calendar camera. Its order of 100 puts it above
		// the pop-ups (40 to 44), the pages (45 to 55) and the notice and arrows (60), and below
		// the flash at 1000.
		GameObject fade = Make("Fade", new Vector3(0, 0, -9), root.transform);
		SpriteRenderer fadeSprite = Sprite(fade, 100);
		fadeSprite.sprite = new Sprite(640, 1136);
		// The fade starts at alpha 0, so nothing is dimmed until the Fade component changes the
		// colour.
		fadeSprite.color = new Color(0, 0, 0, 0);
		cc.fade = fade.AddComponent<Fade>();

		// The container is empty. The month page reaches the controller only as a prefab, so no
		// page exists here.
		cc.monthContainer = Make("Months", Vector3.zero, root.transform).transform;
		cc.calendarPrefab = MonthPagePrefab();
		// The arrows flank the month name, which the page places at y 150. They belong to the
		// root, not to the page prefab.
		cc.previousArrow = MonthArrow("PreviousArrow", -80, root.transform);
		cc.nextArrow = MonthArrow("NextArrow", 80, root.transform);

		// All four pop-ups and the character selector share this one background prefab, each
		// holding it as backgroundPrefab.
		GameObject background = Prefab("PopUpBackground");
		Sprite(background, 40).sprite = new Sprite(640, 1136);
		// The background is 60% black, at order 40, just under the pop-up panels at 41.
		background.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.6f);
		background.AddComponent<CalendarBackground>();

		CalendarPopUp normal = PopUpPrefab("PopUpNormal", background);
		// Buttons stand at z -2, in front of the panel and of its day name, number and prize at z
		// -1. The string names the pop-up method the button calls, here pressedOK.
		Tappable("OK", new Vector3(-40, -60, -2), normal.transform, normal, "pressedOK", 60, 28);
		Tappable("Cancel", new Vector3(40, -60, -2), normal.transform, normal, "pressedCANCEL", 60, 28);
		// The panel becomes a prefab only after its buttons are added, so the prefab carries them.
		cc.popUpNormalPrefab = Engine.MakePrefab(normal.gameObject);

		// today's pop-up is also the settings page: music, sound and, with the ads removed, the auto-checkpoint toggle
		CalendarPopUp restart = PopUpPrefab("PopUpRestart", background);
		Tappable("Play", new Vector3(0, -30, -2), restart.transform, restart, "pressedPLAY", 80, 28);
		Tappable("Restart", new Vector3(-45, -70, -2), restart.transform, restart, "pressedRESET", 60, 28);
		Tappable("Cancel", new Vector3(45, -70, -2), restart.transform, restart, "pressedCANCEL", 60, 28);
		// The last argument becomes TogglePrefs.pref_name. The three toggles share the row at y 60
		// and differ only in x: -50, 0 and 50.
		SettingsToggle("MusicToggle", -50, restart, "toggleMusic", "music enabled");
		SettingsToggle("SoundToggle", 0, restart, "toggleSounds", "sfx enabled");
		GameObject auto = SettingsToggle("AutoCheckpointToggle", 50, restart, "toggleAutoCheckpoints", "auto_checkpoint");
		// Only the auto-checkpoint toggle is handed to PremiumToggle; the music and sound toggles
		// have no such link.
		restart.gameObject.AddComponent<PremiumToggle>().toggleButton = auto;
		cc.popUpRestartPrefab = Engine.MakePrefab(restart.gameObject);

		CalendarPopUp unlock = PopUpPrefab("PopUpUnlock", background);
		Tappable("Unlock", new Vector3(-40, -60, -2), unlock.transform, unlock, "pressedUNLOCKANDPLAY", 60, 28);
		Tappable("Cancel", new Vector3(40, -60, -2), unlock.transform, unlock, "pressedCANCEL", 60, 28);
		cc.popUpUnlockPrefab = Engine.MakePrefab(unlock.gameObject);

		// These two builders make their prefabs themselves and return them. The three pop-ups
		// above are turned into prefabs here instead.
		cc.popUpYellowPrefab = GiftPopUpPrefab(background);
		cc.characterSelectPrefab = CharacterSelectPrefab(background);

		GameObject notice = Make("Notice", new Vector3(20, -170, -4), root.transform);
		// The notice starts fully transparent and stays invisible until the Notice component
		// changes its colour.
		Sprite(notice, 60).color = new Color(1, 1, 1, 0);
		notice.AddComponent<Notice>();
	}

	// --- a month page: its name, the marker of the selected day, the day cells it makes, the cup bar, the character button ---

	static Calendar MonthPagePrefab()
	{
		// The day cell is a separate prefab, not a child of the page. The page keeps it as
		// dayPrefab.
		GameObject day = Prefab("Day");
		Sprite(day, 50).sprite = new Sprite(26, 33);
		// The box matches the 26 by 33 sprite, so the whole cell takes taps.
		Box(day, 26, 33);
		CalendarDay cd = day.AddComponent<CalendarDay>();
		// Orders rise from the cell at 50 to the number at 51 and the prize at 52, so the prize
		// draws over the number.
		cd.dayRenderer = Sprite(Make("Number", Vector3.zero, day.transform), 51);
		cd.prizeAnimObject = Make("Prize", new Vector3(0, -8, -0.1f), day.transform);
		Sprite(cd.prizeAnimObject, 52);
		Engine.MakePrefab(day);

		GameObject page = Prefab("MonthPage");
		Sprite(page, 45).sprite = new Sprite(200, 400);
		Calendar cal = page.AddComponent<Calendar>();
		cal.monthNameSpriteRenderer = Sprite(Make("MonthName", new Vector3(0, 150, -1), page.transform), 46);
		cal.selectedDayObject = Make("SelectedDay", Vector3.zero, page.transform);
		// The marker is built playing and looping on real time, then deactivated, so it stays
		// hidden until something activates it.
		CalendarAnim(cal.selectedDayObject, true, true);
		cal.selectedDayObject.SetActive(false);
		cal.dayPrefab = day;
		cal.dayNotAvailable = Prefab("DayNotAvailable");
		Sprite(cal.dayNotAvailable, 50).sprite = new Sprite(26, 33);
		cal.firstDayMarker = Prefab("FirstDayMarker");
		Sprite(cal.firstDayMarker, 53);
		// This gives twelve sprites named month1 to month12, so index i holds month(i+1).
		cal.monthNameSprites = Enumerable.Range(1, 12).Select(m => new Sprite { name = "month" + m }).ToArray();
		// This gives 32 sprites, day0 to day31, so a day of the month from 1 to 31 indexes the
		// array with no offset.
		cal.dayDateSprites = Enumerable.Range(0, 32).Select(d => new Sprite(10, 8) { name = "day" + d }).ToArray();
		cal.unlockedDay = new Sprite { name = "unlocked" };
		cal.lockedDay = new Sprite { name = "locked" };
		cal.noPrize = new Sprite { name = "none" };
		cal.prizeFruit = new Sprite { name = "fruit" };
		cal.prizeGold = new Sprite { name = "gold" };
		cal.prizeSilver = new Sprite { name = "silver" };
		cal.prizeBronze = new Sprite { name = "bronze" };
		cal.unlockedColor = Color.white;
		// Locked days draw at half brightness, and unavailable days at 30% alpha.
		cal.lockedColor = new Color(0.5f, 0.5f, 0.5f, 1);
		cal.unavailableColor = new Color(1, 1, 1, 0.3f);
		// The day grid's top-left anchor in page space. On a 200-wide page centred on the origin,
		// x -84 is 16 units in from the left edge, and y 100 lies below the month name at 150.
		cal.startPointTopLeftLocal = new Vector3(-84, 100, 0);
		cal.progressBar = ProgressBar(page.transform);
		// The character button calls DisplayCharacterSelect on the Calendar page itself, not on
		// the controller.
		Tappable("CharacterButton", new Vector3(0, -175, -3), page.transform, cal, "DisplayCharacterSelect", 60, 24);
		Engine.MakePrefab(page);
		return cal;
	}

	// the cup bar: the fill and its ticker, the numbers, the level text, the four cups and the gift that a full bar opens
	static CalendarProgressBar ProgressBar(Transform page)
	{
		// The bar sits at y -130, between the day grid and the character button at -175.
		GameObject go = Make("ProgressBar", new Vector3(0, -130, -1), page);
		CalendarProgressBar bar = go.AddComponent<CalendarProgressBar>();
		bar.progressFillObject = Make("Fill", new Vector3(-66, 0, 0), go.transform);
		Sprite(bar.progressFillObject, 47).sprite = new Sprite(1, 8);
		// The ticker starts at the fill's x of -66. It sits 0.1 nearer the camera and one sorting
		// order higher, so it draws over the fill.
		bar.progressTickerObject = Make("Ticker", new Vector3(-66, 0, -0.1f), go.transform);
		Sprite(bar.progressTickerObject, 48);
		bar.inactiveObject = Make("Inactive", Vector3.zero, go.transform);
		Sprite(bar.inactiveObject, 47);
		bar.inactiveObject.SetActive(false);
		// The two numbers sit under the bar's ends at x -80 and 80; the level text sits above the
		// bar at y 14.
		bar.leftNumber = Number(Make("Left", new Vector3(-80, -14, 0), go.transform));
		bar.rightNumber = Number(Make("Right", new Vector3(80, -14, 0), go.transform));
		GameObject letter = Prefab("Letter");
		Sprite(letter, 49).sprite = new Sprite(6, 8);
		bar.levelText = Make("LevelText", new Vector3(0, 14, 0), go.transform).AddComponent<TextComponentImage>();
		bar.levelText.useSpriteRenderer = true;
		bar.levelText.digitPrefab = letter;
		bar.levelText.digits = Named("0123456789");
		bar.levelText.chars = Named("abcdefghijklmnopqrstuvwxyz");
		// Neither character set holds a space, so a space gets a fixed width of 4 instead of a
		// glyph.
		bar.levelText.spaceSize = 4;
		// The gift sits at the bar's right end, x 80, and is neither started nor looping.
		bar.giftAnimation = CalendarAnim(Make("GiftAnimation", new Vector3(80, 0, -0.2f), go.transform), false, false);
		// All four cups are built alike at x -90, the empty cup's spot, and each starts inactive.
		bar.bronzeCupAnim = CupAnim("BronzeCup", go.transform);
		bar.silverCupAnim = CupAnim("SilverCup", go.transform);
		bar.goldCupAnim = CupAnim("GoldCup", go.transform);
		bar.fruitCupAnim = CupAnim("FruitCup", go.transform);
		bar.emptyCup = Make("EmptyCup", new Vector3(-90, 0, 0), go.transform);
		Sprite(bar.emptyCup, 48);
		bar.sounds = new[] { "tick", "ping" };
		return bar;
	}

	/// <summary>
	/// Builds a cup from two real-time layers, an overlay and the cup, neither started. The whole
	/// object is deactivated, so it stays hidden until something activates it.
	/// </summary>
	static TinyCupAnim CupAnim(string name, Transform bar)
	{
		GameObject go = Make(name, new Vector3(-90, 0, -0.1f), bar);
		TinyCupAnim cup = go.AddComponent<TinyCupAnim>();
		cup.animatedOverlay = CalendarAnim(Make("Overlay", Vector3.zero, go.transform), false, false);
		cup.animatedCup = CalendarAnim(Make("Cup", Vector3.zero, go.transform), false, false);
		go.SetActive(false);
		return cup;
	}

	// an animation that plays on real time, also while the time scale is 0
	static AnimatedElement CalendarAnim(GameObject go, bool started, bool looping)
	{
		// Order 55 puts every calendar animation above the page's cells, numbers, prizes and
		// first-day marker (50 to 53).
		Sprite(go, 55);
		AnimatedElement a = Anim(go, started, looping);
		a.useRealTime = true;
		a.useNormalUpdateWhenTimeScaleZero = true;
		return a;
	}

	// an arrow beside the month name, with the year of the month it leads to
	static CalendarArrow MonthArrow(string name, float x, Transform root)
	{
		GameObject go = Make(name, new Vector3(x, 150, -3), root);
		Sprite(go, 60);
		Box(go, 24, 24);
		CalendarArrow arrow = go.AddComponent<CalendarArrow>();
		// Despite the field name, the year is a live child, 16 units under the arrow, not a
		// prefab.
		arrow.yearPrefab = Make("Year", new Vector3(0, -16, 0), go.transform);
		Number(arrow.yearPrefab);
		return arrow;
	}

	// --- the pop-ups: the day's name, number and prize over a background; their buttons are added by the caller ---

	static CalendarPopUp PopUpPrefab(string name, GameObject background)
	{
		GameObject go = Prefab(name);
		Sprite(go, 41).sprite = new Sprite(180, 200);
		CalendarPopUp p = go.AddComponent<CalendarPopUp>();
		// The order here fixes each prize sprite's index: none 0, fruit 1, gold 2, silver 3,
		// bronze 4, locked 5.
		p.prizes = new[] { "none", "fruit", "gold", "silver", "bronze", "locked" }.Select(n => new Sprite { name = n }).ToArray();
		// The day names follow System.DayOfWeek's order, which starts at Sunday = 0.
		p.days = new[] { "sunday", "monday", "tuesday", "wednesday", "thursday", "friday", "saturday" }.Select(n => new Sprite { name = n }).ToArray();
		// The name, number and prize stack at y 80, 50 and 20, all at z -1 in front of the 180 by
		// 200 panel.
		p.daySpriteRenderer = Sprite(Make("DayName", new Vector3(0, 80, -1), go.transform), 42);
		p.prizeRenderer = Sprite(Make("PrizeIcon", new Vector3(0, 20, -1), go.transform), 42);
		p.dayNumberObject = Make("DayNumber", new Vector3(0, 50, -1), go.transform);
		Number(p.dayNumberObject);
		p.color = Color.white;
		p.backgroundPrefab = background;
		return p;
	}

	/// <summary>
	/// Returns the GameObject rather than the Button, so the caller can hand it on, as the
	/// auto-checkpoint toggle is handed to PremiumToggle.
	/// </summary>
	static GameObject SettingsToggle(string name, float x, CalendarPopUp popUp, string method, string pref)
	{
		Button b = Tappable(name, new Vector3(x, 60, -2), popUp.transform, popUp, method, 32, 24);
		b.toggle = true;
		// Only the toggled icon is set here, as a sprite named "off".
		b.toggleIcon = new Sprite { name = "off" };
		b.gameObject.AddComponent<TogglePrefs>().pref_name = pref;
		return b.gameObject;
	}

	// the gift: a tap opens it (its clip plays), then it shows the new character or selfie and its OK button
	static GameObject GiftPopUpPrefab(GameObject background)
	{
		CalendarPopUp p = PopUpPrefab("PopUpGift", background);
		p.ignoreDay = true;
		GameObject gift = Make("Gift", new Vector3(0, 0, -2), p.transform);
		Sprite(gift, 43);
		// The 80 by 80 box is the tap area that opens the gift.
		Box(gift, 80, 80);
		CalendarBigGift big = gift.AddComponent<CalendarBigGift>();
		GameObject clip = Prefab("GiftOpening");
		Sprite(clip, 44);
		// The clip ignores the time scale, because it plays while the calendar holds time at 0.
		clip.AddComponent<GAF.Core.GAFMovieClip>().ignoreTimeScale = true;
		big.GAFPrefab = clip;
		big.whitePopUpbackground = new Sprite(180, 200) { name = "white" };
		big.name = Sprite(Make("GiftName", new Vector3(0, -50, -1), p.transform), 43);
		big.selfiebackground = Sprite(Make("GiftBackground", Vector3.zero, p.transform), 43);
		big.selfiebackground.color = new Color(1, 1, 1, 0);
		big.selfiebackground2 = Sprite(Make("GiftPicture", new Vector3(0, 0, -1), p.transform), 44);
		big.selfiebackground2.color = new Color(1, 1, 1, 0);
		// The background and picture start transparent, and the picture also at scale zero, so
		// neither shows before the gift opens.
		big.selfiebackground2.transform.localScale = Vector3.zero;
		big.titleRenderer = Sprite(Make("GiftTitle", new Vector3(0, 70, -1), p.transform), 44);
		big.titleRenderer.gameObject.SetActive(false);
		big.characterBackground = new Sprite { name = "rays" };
		big.selfieNameSprite = new Sprite { name = "selfie" };
		// OK calls pressedCANCELinGift on the pop-up, not on the gift, and starts hidden.
		big.okButton = Tappable("GiftOK", new Vector3(0, -75, -2), p.transform, p, "pressedCANCELinGift", 60, 28).gameObject;
		big.okButton.SetActive(false);
		return Engine.MakePrefab(p.gameObject);
	}

	// the character selector: portrait, name, a camera icon for each unlocked selfie, arrows, Select and Cancel
	static GameObject CharacterSelectPrefab(GameObject background)
	{
		GameObject go = Prefab("CharacterSelect");
		Sprite(go, 41).sprite = new Sprite(180, 200);
		CharacterSelector cs = go.AddComponent<CharacterSelector>();
		cs.portrait = Sprite(Make("Portrait", new Vector3(0, 30, -1), go.transform), 42);
		cs.characterName = Sprite(Make("CharacterName", new Vector3(0, 80, -1), go.transform), 42);
		cs.cameraIcon = Prefab("CameraIcon");
		Sprite(cs.cameraIcon, 43).sprite = new Sprite(8, 8);
		cs.iconGap = 12;
		cs.iconBucket = Make("Icons", new Vector3(0, -20, -1), go.transform);
		cs.backgroundPrefab = background;
		// Only the two arrows are stored. Select and Cancel are wired by method name and not kept.
		cs.arrowButtons = new[] {
			Tappable("ScrollLeft", new Vector3(-70, 30, -2), go.transform, cs, "ScrollLeft", 24, 24).gameObject,
			Tappable("ScrollRight", new Vector3(70, 30, -2), go.transform, cs, "ScrollRight", 24, 24).gameObject };
		Tappable("Select", new Vector3(-40, -70, -2), go.transform, cs, "SelectCharacter", 60, 28);
		Tappable("Cancel", new Vector3(40, -70, -2), go.transform, cs, "Cancel", 60, 28);
		return Engine.MakePrefab(go);
	}
}
