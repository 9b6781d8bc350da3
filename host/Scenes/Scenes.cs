// The scenes that Unity would load from its scene files, built in code: each object with the game's real scripts and the
// inspector values a scene would hold; sprites are blank placeholders and clips are silent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GAF.Core;

public static partial class Scenes
{
	/// <summary>
	/// Each name becomes a sound item with a silent half-second clip in Persistent; "jump" and
	/// "fruit_collect", which Player plays, are both here.
	/// </summary>
	public static readonly string[] soundNames = {
		"all_fruit_fanfare", "bomb_explosion", "break_block", "bubble", "camera_shutter", "cannot_open_chest", "checkpoint_unlock",
		"chest_open", "click", "clock_in", "clock_out", "crowd_cup_cheer", "crowd_start_cheer", "door_close", "door_open", "enemy_hit3",
		"fall", "fruit_collect", "gift_burst", "gift_stretch", "impact_big", "impact_small", "jump", "jump1", "menu_back", "menu_click",
		"menu_close", "menu_open", "ping", "ralnozo", "skull_lock", "spring", "sticky1", "tick", "timerswitch", "timerswitch_reset",
		"title_impact", "trunky_shot", "wooly_beast_impact", "yolk_absorb", "yolk_fire" };

	/// <summary>
	/// Binds each scene name to its builder; the names keep their spaces, and "Calendar" is bound
	/// to CalendarScene.
	/// </summary>
	public static void RegisterAll()
	{
		SceneManager.Register("Intro", Intro);
		SceneManager.Register("TitleScreen", TitleScreen);
		SceneManager.Register("End Screen", EndScreen);
		SceneManager.Register("Level Select", LevelSelect);
		SceneManager.Register("Claw", Claw);
		SceneManager.Register("Level", Level);
		SceneManager.Register("Calendar", CalendarScene);
	}

	// --- helpers a scene builder uses ---

	public static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		// The parent is set with worldPositionStays false before the position, so the position is
		// local to the parent; with no parent it is the world position.
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	public static SpriteRenderer Sprite(GameObject go, int order = 0)
	{
		// Order is the sortingOrder, higher drawn over lower: in TitleScreen the loop has 0,
		// loading 10 and the transition tile 20.
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = new Sprite();
		r.sortingOrder = order;
		return r;
	}

	public static List<Sprite> Sprites(int count) { return Enumerable.Range(0, count).Select(i => new Sprite()).ToList(); }

	public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
	{
		BoxCollider2D b = go.AddComponent<BoxCollider2D>();
		b.size = new Vector2(width, height);
		b.isTrigger = trigger;
		return b;
	}

	/// <summary>
	/// Builders add their components to whatever Engine.MakePrefab returns, then hand it on as a
	/// template, such as ClawSceneManager's ballPrefab.
	/// </summary>
	public static GameObject Prefab(string name) { return Engine.MakePrefab(new GameObject(name)); }

	public static AnimatedElement Anim(GameObject go, bool started, bool looping)
	{
		// A renderer is added only when the object has none, so an object already given a
		// sortingOrder by Sprite keeps it.
		if (go.GetComponent<SpriteRenderer>() == null) Sprite(go);
		AnimatedElement a = go.AddComponent<AnimatedElement>();
		a.animationSprites = Sprites(4);
		a.animationFPS = 12;
		a.started = started;
		a.looping = looping;
		return a;
	}

	public static Camera MainCamera(Vector3 position)
	{
		GameObject go = Make("Main Camera", position);
		// Camera.main finds the camera by this tag, and DebugSwitch reads it from there.
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		// Half the screen height makes one world unit one pixel: on a 1136-pixel-high screen the
		// size is 568, and DebugSwitch's px comes to 1. Claw sets its own size of 160 afterwards.
		cam.orthographicSize = Screen.height / 2f;
		return cam;
	}

	// --- the objects that Intro leaves alive for every scene after it ---

	public static void Persistent(bool withRunFromAnyScene)
	{
		GameObject sound = Make("SoundManager", Vector3.zero);
		sound.AddComponent<AudioSource>();
		SoundManager sm = sound.AddComponent<SoundManager>();
		// A single 60-second silent music clip named "intro"; the sound items follow the order of
		// soundNames.
		sm.musicItems = new List<SoundManager.MusicItem> { new SoundManager.MusicItem { name = "intro", clip = new AudioClip("intro", 60) } };
		sm.soundItems = soundNames.Select(n => new SoundManager.MusicItem { name = n, clip = new AudioClip(n, 0.5f) }).ToList();
		Make("GUIDHelper", Vector3.zero).AddComponent<GUIDHelper>();
		Make("PlayerPrefsUtil", Vector3.zero).AddComponent<PlayerPrefsUtil>();
		CharacterManager cm = Make("CharacterManager", Vector3.zero).AddComponent<CharacterManager>();
		cm.defaultDeathFrames = Sprites(2);
		cm.defaultRespawnFrames = Sprites(2);
		cm.defaultBeamFrames = Sprites(2);
		// Four character packs with IDs 0 to 3 and names "Character 0" to "Character 3", each with
		// the same blank frame counts.
		cm.characterPacks = Enumerable.Range(0, 4).Select(i => new CharacterManager.CharacterPack {
			characterName = "Character " + i, characterID = i, jumpSprite = new Sprite(), fallSprite = new Sprite(),
			runningAnim = Sprites(4), rollingAnim = Sprites(4), slideAnim = Sprites(2), deathAnim = Sprites(2),
			respawnAnim = Sprites(2), finishAnim = Sprites(2), portrait = new Sprite(), nameSprite = new Sprite() }).ToList();
		cm.selfieShots = Enumerable.Range(0, 3).Select(i => new CharacterManager.SelfieShot { characterRef = i, image = new Sprite() }).ToList();
		// Six presents in rising cost order 0, 3, 6, 10, 15, 21: four characters and two selfies.
		cm.presentList = new List<CharacterManager.Present> {
			new CharacterManager.Present { type = CharacterManager.PresentType.CHARACTER, cost = 0 },
			new CharacterManager.Present { type = CharacterManager.PresentType.CHARACTER, cost = 3 },
			new CharacterManager.Present { type = CharacterManager.PresentType.SELFIE, cost = 6 },
			new CharacterManager.Present { type = CharacterManager.PresentType.CHARACTER, cost = 10 },
			new CharacterManager.Present { type = CharacterManager.PresentType.SELFIE, cost = 15 },
			new CharacterManager.Present { type = CharacterManager.PresentType.CHARACTER, cost = 21 } };
		// The pop-up prefab is built here, once per call of Persistent, and handed to
		// UpdateChecker.
		Make("UpdateChecker", Vector3.zero).AddComponent<UpdateChecker>().updatePopupPrefab = UpdatePopupPrefab();
		if (withRunFromAnyScene) Make("RunFromAnyScene", Vector3.zero).AddComponent<RunFromAnyScene>();
	}

	// --- Intro: the studio clip with its sound sequence ---

	static void Intro()
	{
		// The persistent objects come first, before this scene's own camera and clip.
		Persistent(true);
		MainCamera(new Vector3(0, 0, -10));
		GameObject intro = Make("Intro", Vector3.zero);
		// The baked studio clip runs for 7 seconds, on the same object as the Intro script.
		intro.AddComponent<GAFBakedMovieClip>().duration = 7f;
		intro.AddComponent<Intro>();
	}

	// --- TitleScreen: the title clip, its loop, the tile transition and the loading animation ---

	static void TitleScreen()
	{
		MainCamera(new Vector3(0, 0, -10));
		Make("CrossPromotion", Vector3.zero).AddComponent<CrossPromotion>();
		GameObject loop = Make("TitleLoop", Vector3.zero);
		Sprite(loop);
		// The loop and the loading animation start inactive; TitleScreen gets both through loop
		// and loadingAnim.
		loop.SetActive(false);
		GameObject loading = Make("LoadingAnim", Vector3.zero);
		Sprite(loading, 10);
		loading.SetActive(false);
		GameObject tile = Prefab("TransitionTile");
		Sprite(tile, 20);
		// The transition takes the tile prefab as a template, eight blank frames and an empty
		// objectsToUpdate list.
		TweenAnimatedElement transition = Make("Transition", Vector3.zero).AddComponent<TweenAnimatedElement>();
		transition.animationSprites = Sprites(8);
		transition.transitionPrefab = tile;
		transition.objectsToUpdate = new List<GameObject>();
		GameObject title = Make("TitleScreen", Vector3.zero);
		Sprite(title);
		// The title clip lasts 2 seconds, and TitleScreen shares its object.
		title.AddComponent<GAFMovieClip>().duration = 2f;
		TitleScreen ts = title.AddComponent<TitleScreen>();
		ts.loop = loop;
		ts.transition = transition;
		ts.loadingAnim = loading;
	}
}
