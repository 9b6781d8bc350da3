// The "Level" scene as Unity would load it: the level generator with its inspector data (themes, filters, tile and
// enemy prefabs), the player, the main camera with the in-game UI, the continue pop-up and the level's managers.
// Objects are made in the order the scripts wake in: Level.Awake runs before EnemyInstancer.Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The level's main column: 14 tiles of 16 units (TileMap), under "Levels" at LEVEL_OFFSET.
	const float LevelTile = 16f, LevelColumn = 14 * LevelTile;

	/// <summary>
	/// Builds the level in dependency order: prefabs, containers, the player, Level (which takes
	/// the player), EnemyInstancer, managers, and last the camera and its UI. The camera comes last
	/// because its position depends on the player's.
	/// </summary>
	static void Level()
	{
		// Every theme below MAX, in enum order, so themes[i] is (Theme)i and can index
		// themeFilters and newThemeFilters directly.
		Level.Theme[] themes = Enumerable.Range(0, (int)global::Level.Theme.MAX).Select(i => (Level.Theme)i).ToArray();
		LevelTiles.Set set = LevelTiles.Create();
		// One 8 by 10 digit prefab is shared by the score, the fruit count and the clock's
		// numbers.
		GameObject digit = LevelPrefab("digit", new Sprite(8, 10));

		// --- enemies: the one the chunks name, and the pairs EnemyInstancer keeps by name ---
		GameObject enemy = set.enemy;
		// Six static enemies, keyed by the names of EnemyInstancer's fields. ToDictionary throws
		// on a repeated key, so each name must be unique.
		Dictionary<string, GameObject> pairs = new[] { "wallplantR", "cactussmall", "cactusbig", "ghostR", "woolyTrunkySr", "tonguePlantR" }
			.ToDictionary(n => n, n => StaticEnemy(n));

		// --- the level's containers and the feature-day lists (its Start runs before Level's) ---
		Make("FeatureDayListOverride", Vector3.zero).AddComponent<FeatureDayListOverride>();
		// Levels is placed at LEVEL_OFFSET, the same height the player's position is measured
		// from.
		Make("Levels", new Vector3(0, global::Level.LEVEL_OFFSET, 0));
		Make("BackgroundsContainer", Vector3.zero);
		Make("AdditionalFixableStuff", Vector3.zero);
		Make("SpawnedEnemies", Vector3.zero);
		Make("ParticlesContainer", Vector3.zero);

		// --- the player, standing on chunk0's floor in the middle of the column ---
		Player player = MakePlayer(new Vector3(LevelColumn / 2 - 8, global::Level.LEVEL_OFFSET + 24 + 7, 0));

		// --- Level with its inspector data ---
		GameObject levelGo = Make("Level", Vector3.zero);
		Level level = levelGo.AddComponent<Level>();
		// Each update's list is a prefix of the enum order (10, 11, 13, 15 and 16 themes), so
		// every later list contains every earlier one. Take returns fewer if MAX is smaller.
		level.Update2_BackgroundThemes = themes.Take(10).ToArray();
		level.Update3_BackgroundThemes = themes.Take(11).ToArray();
		level.Update4_BackgroundThemes = themes.Take(13).ToArray();
		level.Update6_BackgroundThemes = themes.Take(15).ToArray();
		level.Update8_BackgroundThemes = themes.Take(16).ToArray();
		// Both arrays have one slot per theme, and the loop fills slot (int)t for every theme, so
		// no slot stays null.
		level.themeFilters = new ThemeFilter[themes.Length];
		level.newThemeFilters = new NewThemeFilter[themes.Length];
		foreach (Level.Theme t in themes)
		{
			GameObject f = Make(t + "Filter", Vector3.zero, levelGo.transform);
			ThemeFilter tf = f.AddComponent<ThemeFilter>();
			// Every theme allows the same single trap group and enemy, under a minDate of "*".
			tf.allowedTraps.Add(new ThemeFilter.DATESTAMPED_STRING_LIST { minDate = "*", strings = new List<string> { LevelTiles.TrapGroup } });
			tf.allowedEnemies.Add(new ThemeFilter.DATESTAMPED_GAMEOBJECT_LIST { minDate = "*", gameObjects = new List<GameObject> { enemy } });
			level.themeFilters[(int)t] = tf;
			NewThemeFilter ntf = f.AddComponent<NewThemeFilter>();
			// Needed asks for four of each named element at difficulty 1.
			ntf.whatWeWantSet.trapElements.Add(Needed(global::Level.ELEMENT_TYPE.ELEMENT_TRAP, LevelTiles.TrapGroup));
			ntf.whatWeWantSet.enemyElements.Add(Needed(global::Level.ELEMENT_TYPE.ELEMENT_ENEMY, LevelTiles.Enemy));
			level.newThemeFilters[(int)t] = ntf;
		}
		// One segment prefab, LevelColumn (224) wide and 512 high, is shared by every theme's
		// background.
		GameObject segment = LevelPrefab("backgroundSegment", new Sprite(LevelColumn, 512));
		level.backgrounds = themes.Select(t =>
		{
			// The lambda runs inside ToArray, after level exists, so GetThemePrefix can be called
			// on it for each theme's prefab name.
			GameObject bg = Prefab("background_" + level.GetThemePrefix(t));
			Background b = bg.AddComponent<Background>();
			b.backgroundPrefab = segment;
			b.localZPosition = 50;
			return bg;
		}).ToArray();
		level.tilePrefabs = set.tiles;
		// One indicator prefab per UPDATE_INDICATOR name except NONE, in the enum's value order.
		level.updateIndicators = Enum.GetNames(typeof(Level.UPDATE_INDICATOR)).Where(n => n != "NONE")
			.Select(n => LevelPrefab("indicator_" + n, new Sprite(16, 16))).ToArray();
		GameObject chunkNumber = Prefab("chunkNumber");
		chunkNumber.AddComponent<TextMesh>();
		level.chunkNumberPrefab = chunkNumber;
		level.player = player;

		// --- EnemyInstancer with its enemy and fruit prefabs and its date-stamped lists ---
		EnemyInstancer ei = Make("EnemyInstancer", Vector3.zero).AddComponent<EnemyInstancer>();
		ei.fruitsToSpawn = set.fruits;
		// The same fruit prefab serves both free fruit and fruit on the path; only the big path
		// fruit differs.
		ei.fruitsOnPathToSpawn = set.fruits;
		ei.bigFruitsOnPathToSpawn = set.bigFruits;
		ei.wallplantR = pairs["wallplantR"];
		ei.cactussmall = pairs["cactussmall"];
		ei.cactusbig = pairs["cactusbig"];
		ei.ghostR = pairs["ghostR"];
		ei.woolyTrunkySr = pairs["woolyTrunkySr"];
		ei.tonguePlantR = pairs["tonguePlantR"];
		ei.masterEnemies.Add(new EnemyInstancer.DATESTAMPED_ENEMY_LIST { minDate = "*", enemies = new List<GameObject> { enemy } });
		ei.masterTraps.Add(new EnemyInstancer.DATESTAMPED_TRAP_LIST { minDate = "*", trapGroups = new List<string> { LevelTiles.TrapGroup } });
		// The full list holds the chunk enemy first, then the six static enemies, seven in all.
		ei.enemyFullList = new List<GameObject> { enemy }.Concat(pairs.Values).ToList();
		ei.backupEnemyBasic = enemy;

		// --- the level's managers ---
		Make("EnemiesTracker", Vector3.zero).AddComponent<EnemiesTracker>();
		Make("AndroidBackButton", Vector3.zero).AddComponent<AndroidBackButton>();
		Make("ShareScreen", Vector3.zero).AddComponent<ShareScreen>();
		Make("AdsManager", Vector3.zero).AddComponent<AdsManager>();
		GameObject firework = LevelPrefab("firework", new Sprite(32, 32));
		// The firework destroys itself when its animation ends, while the confetti below starts
		// looping at once.
		Anim(firework, false, false).destroyAtEnd = true;
		Make("FireworksManager", Vector3.zero).AddComponent<FireworksManager>().fireworkPrefabs = new[] { firework };
		GameObject confetti = LevelPrefab("confetti", new Sprite(4, 4));
		Anim(confetti, true, true);
		ConfettiManager confettiManager = Make("ConfettiManager", Vector3.zero).AddComponent<ConfettiManager>();
		confettiManager.confettiPrefabs = new[] { confetti };
		confettiManager.container = Make("ConfettiContainer", Vector3.zero);

		// the best-score line across the column and the tutorial hand that slides in on the first play
		GameObject bestLine = Make("bestLine", Vector3.zero);
		// The best line sorts at 5, under the player's body at 10.
		Sprite(bestLine, 5);
		// The hand starts at x -280, outside the 224-wide column, at the camera's height of 100
		// above the player.
		GameObject tutorial = Make("Tutorial", new Vector3(-280, player.transform.position.y + 100, -1));
		Sprite(tutorial, 20);
		tutorial.AddComponent<Tutorial>();

		// --- the main camera, over the middle of the column, with the in-game UI on it ---
		Camera cam = MainCamera(new Vector3(LevelColumn / 2 - 8, player.transform.position.y + 100, -10));
		// The size is half the view's height, scaled by aspect so the column exactly fills the
		// width. On a 640 by 1136 screen it is 112 * 1136 / 640 = 198.8, giving a view 224 wide
		// and 397.6 high. LevelColumn is a float, so the division is not done in integers.
		cam.orthographicSize = LevelColumn / 2 * Screen.height / Screen.width;
		// top and right are the view's half-height and half-width from the camera's centre; the UI
		// children use them to reach the corners.
		float top = cam.orthographicSize, right = LevelColumn / 2;
		GameCamera gameCamera = cam.gameObject.AddComponent<GameCamera>();
		cam.gameObject.AddComponent<Shake>();
		level.cam = gameCamera;
		Transform ui = cam.transform;

		ScreenFlash flash = Make("ScreenFlash", new Vector3(0, 0, 1), ui).AddComponent<ScreenFlash>();
		// Both flashes span the full view height. ScreenFlash sorts at 1000, over everything, and
		// BackgroundFlash at -100, under the sprites, at a local z of 40 behind the UI.
		flash.overlay = Overlay(flash.gameObject, 2 * top, 1000);
		BackgroundFlash bgFlash = Make("BackgroundFlash", new Vector3(0, 0, 40), ui).AddComponent<BackgroundFlash>();
		bgFlash.overlay = Overlay(bgFlash.gameObject, 2 * top, -100);

		// the tile transition that uncovers the level, and that the cog plays to open the calendar
		GameObject tile = LevelPrefab("TransitionTile", new Sprite());
		TweenAnimatedElement fade = Make("Transition", new Vector3(0, 0, 2), ui).AddComponent<TweenAnimatedElement>();
		fade.animationSprites = Sprites(8);
		fade.transitionPrefab = tile;
		fade.objectsToUpdate = new List<GameObject>();
		// The transition plays on Start and uncovers the level. The same object is later handed to
		// IngameCog as fadeoutObject.
		fade.doFadeOnStart = true;

		// The UI needs level, digit and bestLine to exist already, so it is built after them.
		IngameUI ingameUI = MakeIngameUI(ui, level, digit, bestLine, top);
		DebugSwitch();

		// The cog stands 16 in from the top-left corner: with right 112 and top 198.8, that is
		// (-96, 182.8).
		GameObject cogGo = Make("IngameCog", new Vector3(-right + 16, top - 16, 5), ui);
		Sprite(cogGo, 30);
		BoxCollider2D cogBox = Box(cogGo, 24, 24);
		cogGo.AddComponent<IngameCog>().fadeoutObject = fade;

		// The selfie button takes the cog's collider as its pauseButton, so the cog must exist
		// first. It mirrors the cog in the top-right corner.
		ShareScreenButton share = MakeSelfieButton(ui, cogBox, new Vector3(right - 16, top - 16, 5));

		// With a size of 198.8, the clock starts at 478.8, above the view's top edge.
		GameObject clockGo = Make("NewLevelClock", new Vector3(0, top + 280, 5), ui);
		clockGo.tag = "Clock";
		NewLevelClock clock = clockGo.AddComponent<NewLevelClock>();
		clock.hours = Number(Make("hours", new Vector3(-30, -40, 0), clockGo.transform), digit);
		clock.minutes = Number(Make("minutes", new Vector3(0, -40, 0), clockGo.transform), digit);
		clock.seconds = Number(Make("seconds", new Vector3(30, -40, 0), clockGo.transform), digit);
		clock.transition = Anim(Make("clockTransition", new Vector3(0, -40, 0), clockGo.transform), false, false);
		clock.availableLoop = Anim(Make("availableLoop", new Vector3(0, -40, 0), clockGo.transform), false, false);
		clock.availableLoop.looping = true;
		GameObject checkpointShare = Make("CheckpointShare", new Vector3(0, -80, 0), clockGo.transform);
		Sprite(checkpointShare, 31);
		Box(checkpointShare, 48, 24);
		Button checkpointShareButton = checkpointShare.AddComponent<Button>();
		checkpointShareButton.myevent = new UnityEngine.Events.UnityEvent();
		// The checkpoint share button calls ShareWithMessage on the same ShareScreenButton the
		// selfie button uses. The event is created first so the listener has an event to join.
		checkpointShareButton.myevent.AddPersistentListener(share, "ShareWithMessage");
		clock.shareIcon = Sprite(Make("shareIcon", Vector3.zero, checkpointShare.transform), 32);
		checkpointShare.SetActive(false);
		clock.checkpointShare = checkpointShare;
		clock.shareButton = share;
		clock.appleShare = new Sprite();
		clock.googleShare = new Sprite();
		clock.selfieButton = share.gameObject;

		// the continue pop-up: hidden until Level.End; Continue respawns, Close leads to the End Screen
		GameObject popupGo = Make("ContinuePopUp", new Vector3(0, 0, 3), ui);
		Sprite(popupGo, 40);
		ContinuePopUp popup = popupGo.AddComponent<ContinuePopUp>();
		popup.ui = ingameUI;
		popup.level = level;
		// Both buttons call methods on the pop-up by name, and the whole pop-up starts inactive.
		Tappable("Continue", new Vector3(0, 20, -1), popupGo.transform, popup, "ContinueClicked", 80, 32);
		Tappable("Close", new Vector3(0, -40, -1), popupGo.transform, popup, "CloseClicked", 80, 32);
		popupGo.SetActive(false);
		level.continuePopup = popup;
	}

	static Level.ELEMENT_NEEDED Needed(Level.ELEMENT_TYPE type, string name)
	{
		return new Level.ELEMENT_NEEDED { elementType = type, elementName = name, difficulty = 1f, howMany = 4 };
	}

	// --- the player: body, heels, selfie, foot dust and dust particles ---

	static Player MakePlayer(Vector3 position)
	{
		GameObject dustParticle = LevelPrefab("dustParticle", new Sprite(4, 4));
		GameObject snow = LevelPrefab("snowAnim", new Sprite(16, 16));
		snow.AddComponent<BasicAnim>().sprites = Sprites(4).ToArray();

		GameObject go = Make("Player", position);
		go.tag = "Player";
		go.layer = LayerMask.NameToLayer("player");
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		// Rotation is frozen so the box body stays upright under collisions.
		rb.gravityScale = 100;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		// The 12-wide box is 4 units narrower than a tile.
		Box(go, 12, 16);
		SpriteRenderer body = go.AddComponent<SpriteRenderer>();
		body.sprite = new Sprite(16, 16);
		body.sortingOrder = 10;

		// The heels are a 10 by 2 box at y -7, just above the body's bottom edge at -8, on their
		// own layer.
		GameObject heels = Make("heels", new Vector3(0, -7, 0), go.transform);
		heels.layer = LayerMask.NameToLayer("heels");
		Box(heels, 10, 2);
		heels.AddComponent<Heels>();

		Player player = go.AddComponent<Player>();
		player.runSpeed = 100;
		player.jumpSpeed = 430;
		player.playerRenderer = body;
		player.selfieRenderer = Sprite(Make("selfie", new Vector3(0, 12, 0), go.transform), 11);
		// The selfie renderer sits 12 above the body and starts disabled.
		player.selfieRenderer.enabled = false;

		GameObject foot = Make("footDust", new Vector3(0, -7, 0), go.transform);
		ConstantParticles footDust = foot.AddComponent<ConstantParticles>();
		// Foot dust spawns within 4 units either side of the feet and drifts up at 5 to 15 units
		// per second for 0.2 to 0.4 seconds.
		footDust.particles = LevelParticles(foot, dustParticle);
		footDust.xRange = new Vector2(-4, 4);
		footDust.xVelRange = new Vector2(-10, 10);
		footDust.yVelRange = new Vector2(5, 15);
		footDust.lifetime = new Vector2(0.2f, 0.4f);
		footDust.delay = 6;
		footDust.delayMin = 3;
		player.periodicFootDust = footDust;
		// Both emitters share the one dust particle prefab.
		player.dust = LevelParticles(Make("dust", Vector3.zero, go.transform), dustParticle);
		player.snowAnim = snow;
		return player;
	}

	static Particles LevelParticles(GameObject go, GameObject particle)
	{
		Particles p = go.AddComponent<Particles>();
		p.particleList = new[] { particle };
		// Each emitter holds at most 10 particles.
		p.capacity = 10;
		return p;
	}

	// --- the in-game UI on the camera: score, fruit count with its icon, and the transition of the End Screen ---

	static IngameUI MakeIngameUI(Transform cam, Level level, GameObject digit, GameObject bestLine, float top)
	{
		GameObject go = Make("IngameUI", new Vector3(0, 0, 5), cam);
		IngameUI ui = go.AddComponent<IngameUI>();
		ui.level = level;
		ui.score = Number(Make("score", new Vector3(0, top - 8, 0), go.transform), digit);
		// The score is centred at top - 8; the fruit icon sits at x 28, just left of the count at
		// 40.
		ui.score.centered = true;
		ui.fruit_count = Number(Make("fruit_count", new Vector3(40, top - 8, 0), go.transform), digit);
		ui.fruitIcon = Anim(Make("fruitIcon", new Vector3(28, top - 8, 0), go.transform), false, false);
		// Four entries, fruit0 to fruit3, each with four blank frames.
		ui.fruitUpdateAnims = Enumerable.Range(0, 4)
			.Select(i => new IngameUI.FruitUpdateAnims { name = "fruit" + i, fruitAnim = Sprites(4).ToArray() }).ToArray();
		ui.bestLine = bestLine;

		GameObject transitionGo = Make("ScreenTransition", Vector3.zero, go.transform);
		Sprite(transitionGo, 50);
		Transition transition = transitionGo.AddComponent<Transition>();
		// The End Screen transition starts in its Out state.
		transition.state = Transition.State.Out;
		transition.title = Make("title", Vector3.zero, transitionGo.transform);
		Sprite(transition.title, 51);
		ui.transition = transition;
		return ui;
	}

	// --- the selfie button (a Button whose event takes the selfie) and the pause overlay it opens ---

	static ShareScreenButton MakeSelfieButton(Transform cam, BoxCollider2D cogBox, Vector3 position)
	{
		GameObject go = Make("SelfieButton", position, cam);
		go.tag = "SelfieButton";
		Sprite(go, 30);
		BoxCollider2D box = Box(go, 24, 24);
		Button button = go.AddComponent<Button>();
		button.myevent = new UnityEngine.Events.UnityEvent();
		button.normalIcon = new Sprite();
		button.pressedIcon = new Sprite();
		button.inGameButton = true;
		ShareScreenButton share = go.AddComponent<ShareScreenButton>();
		// The button's event calls InGameSelfie on the ShareScreenButton by name.
		button.myevent.AddPersistentListener(share, "InGameSelfie");
		share.selfieButton = box;
		share.pauseButton = cogBox;
		share.appleShare = new Sprite();
		share.appleShareDown = new Sprite();
		share.googleShare = new Sprite();
		share.googleShareDown = new Sprite();

		GameObject overlay = Make("PauseOverlay", new Vector3(0, 0, 4), cam);
		Sprite(overlay, 60);
		// Share and Back call Share and CancelShare on the same ShareScreenButton.
		Button shareButton = Tappable("Share", new Vector3(0, -60, -1), overlay.transform, share, "Share", 80, 32);
		Tappable("Back", new Vector3(0, -110, -1), overlay.transform, share, "CancelShare", 80, 32);
		GameObject stamp = Make("SelfieStamp", new Vector3(0, 60, -1), overlay.transform);
		Sprite(stamp, 61);
		stamp.SetActive(false);
		// The overlay and its stamp both start hidden; the stamp is the only optional overlay.
		overlay.SetActive(false);
		share.screenPauseOverlay = overlay;
		share.shareButton = shareButton;
		share.optionalOverlays = new List<GameObject> { stamp };
		return share;
	}

	// --- small parts ---

	static GameObject LevelPrefab(string name, Sprite sprite)
	{
		GameObject go = Prefab(name);
		go.AddComponent<SpriteRenderer>().sprite = sprite;
		return go;
	}

	static SpriteRenderer Overlay(GameObject flash, float height, int order)
	{
		GameObject go = Make("overlay", Vector3.zero, flash.transform);
		// The width always spans LevelColumn, 224/64 = 3.5 across, whatever the height; the
		// calendar flash uses the same sizing.
		go.transform.localScale = new Vector3(LevelColumn / 64f, height / 64f, 1);
		return Sprite(go, order);
	}

	// An enemy that the chunks never name but EnemyInstancer keeps by name: a static enemy on the enemy layer.
	static GameObject StaticEnemy(string name)
	{
		GameObject go = Prefab(name);
		go.layer = LayerMask.NameToLayer("enemy");
		go.AddComponent<SpriteRenderer>().sprite = new Sprite(16, 16);
		// The box is one full tile, 16 by 16.
		Box(go, LevelTile, LevelTile);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		// An empty array, not null, so these enemies spawn nothing.
		go.AddComponent<EnemyStatic>().EnemiesToSpawn = new GameObject[0];
		EnemyAnimStatic anim = go.AddComponent<EnemyAnimStatic>();
		anim.appearingSprites = Sprites(8).ToArray();
		anim.appearingFPS = 20;
		anim.disappearingSprites = Sprites(8).ToArray();
		anim.disappearingFPS = 20;
		anim.appearEffectSpriteRenderer = Sprite(Make("appearEffect", Vector3.zero, go.transform));
		// Unlike the cells of the month page, the prefab made here is what is returned and stored
		// in the dictionary.
		return Engine.MakePrefab(go);
	}
}
