// The menu scenes: End Screen, Level Select, the claw machine ("Claw"), the update pop-up that UpdateChecker shows,
// and the debug switch of the Level scene. Built as their scene files would hold them, with blank sprites.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	// --- helpers for buttons, digits and UI objects ---

	/// <summary>A tappable sprite with the game's Button, whose event calls method on target as a scene's listener does.</summary>
	public static Button Tappable(string name, Vector3 position, Transform parent, Object target, string method, float width = 200, float height = 80)
	{
		GameObject go = Make(name, position, parent);
		Box(go, width, height);
		Button b = go.AddComponent<Button>();
		b.normalIcon = Sprite(go, 5).sprite;
		b.pressedIcon = new Sprite();
		b.myevent = new UnityEvent();
		b.myevent.AddPersistentListener(target, method);
		return b;
	}

	public static Sprite[] Named(string names) { return names.Select(c => new Sprite { name = c.ToString() }).ToArray(); }

	/// <summary>A UI object: a RectTransform (put on before the object has a parent) with an Image.</summary>
	public static GameObject UI(string name, Vector3 position, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		go.AddComponent<Image>().sprite = new Sprite();
		return go;
	}

	/// <summary>A label of UI letters and digits (TextComponentImage) on go.</summary>
	public static TextComponentImage Letters(GameObject go)
	{
		GameObject letter = Prefab("Letter");
		letter.AddComponent<RectTransform>().sizeDelta = new Vector2(1200, 1600);
		letter.AddComponent<Image>();
		TextComponentImage t = go.AddComponent<TextComponentImage>();
		t.digitPrefab = letter;
		t.digits = Named("0123456789");
		t.chars = Named("abcdefghijklmnopqrstuvwxyz");
		t.dot = new Sprite();
		t.comma = new Sprite();
		t.spaceSize = 12;
		return t;
	}

	/// <summary>A number of sprite digits (NumberComponent) on go, made of the digit prefab given or of a new one.</summary>
	public static NumberComponent Number(GameObject go, GameObject digit = null)
	{
		if (digit == null) Sprite(digit = Prefab("Digit"), 6);
		NumberComponent n = go.AddComponent<NumberComponent>();
		n.digitPrefab = digit;
		n.digits = Named("0123456789");
		return n;
	}

	// --- End Screen: this run's score and the best score; Play restarts the level, the other button opens Level Select ---

	static void EndScreen()
	{
		MainCamera(new Vector3(0, 0, -10));
		GameObject titleAnchor = Make("TitleAnchor", new Vector3(-400, 400, 0));
		GameObject title = Make("Title", Vector3.zero, titleAnchor.transform);
		Sprite(title, 5);
		GameObject screen = Make("EndScreen", new Vector3(0, 0, 1));
		Sprite(screen);
		EndScreen end = screen.AddComponent<EndScreen>();
		end.title = title;
		end.scoreLabel = Number(Make("ScoreLabel", new Vector3(0, 200, 0), screen.transform));
		end.bestScoreLabel = Number(Make("BestScoreLabel", new Vector3(0, 80, 0), screen.transform));
		Tappable("PlayButton", new Vector3(0, -120, -1), screen.transform, end, "PlayClicked");
		Tappable("LevelSelectButton", new Vector3(0, -260, -1), screen.transform, end, "LevelSelectClicked");
	}

	// --- Level Select: LevelSelect on a RectTransform makes a background and a button for each of its seeds ---

	static void LevelSelect()
	{
		MainCamera(new Vector3(0, -480, -10));

		GameObject background = Prefab("ButtonBackground");
		background.AddComponent<RectTransform>();
		ButtonBackground bb = background.AddComponent<ButtonBackground>();
		bb.left = UI("Left", new Vector3(-150, 0, 0), background.transform);
		bb.right = UI("Right", new Vector3(150, 0, 0), background.transform);
		Engine.MakePrefab(background);

		GameObject button = Prefab("LevelButton");
		button.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 50);
		button.AddComponent<Image>();
		Box(button, 300, 50);
		LevelSelectButton lsb = button.AddComponent<LevelSelectButton>();
		lsb.buttonImages = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
		lsb.text = Letters(UI("Text", new Vector3(-40, 0, 0), button.transform));
		lsb.textday = Letters(UI("Day", new Vector3(100, 0, 0), button.transform));
		lsb.tick = UI("Tick", new Vector3(130, 0, 0), button.transform).GetComponent<Image>();
		Button b = button.AddComponent<Button>();
		b.myevent = new UnityEvent();
		b.myevent.AddPersistentListener(lsb, "buttonClicked");
		Engine.MakePrefab(button);

		GameObject list = new GameObject("LevelSelect");
		list.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
		LevelSelect ls = list.AddComponent<LevelSelect>();
		ls.levelButtonPrefab = button;
		ls.levelButtonBackgroundPrefab = background;
	}

	// --- Claw: the machine's rows of balls and the claw that a tap starts, stops, drops and pulls up ---

	static void Claw()
	{
		MainCamera(new Vector3(0, 0, -10)).orthographicSize = 160;

		GameObject ball = Prefab("ClawBall");
		ball.AddComponent<Rigidbody2D>().isKinematic = true;
		ClawBall cb = ball.AddComponent<ClawBall>();
		cb.back = Make("Back", Vector3.zero, ball.transform).transform;
		cb.toy = Make("Toy", new Vector3(0, 0, -0.1f), ball.transform).transform;
		cb.front = Make("Front", new Vector3(0, 0, -0.2f), ball.transform).transform;
		cb.shine = Make("Shine", new Vector3(0, 0, -0.3f), ball.transform).transform;
		foreach (Transform t in new[] { cb.back, cb.toy, cb.front, cb.shine }) Sprite(t.gameObject).sprite = new Sprite(34, 34);
		cb.backs = Enumerable.Range(0, 4).Select(i => new Sprite(34, 34)).ToArray();
		cb.fronts = Enumerable.Range(0, 4).Select(i => new Sprite(34, 34)).ToArray();
		Engine.MakePrefab(ball);

		Make("ClawSceneManager", Vector3.zero).AddComponent<ClawSceneManager>().ballPrefab = ball;
		GameObject chute = Make("ClawFinalPosition", new Vector3(75, 70, 0));
		GameObject clawObject = Make("Claw", new Vector3(0, 50, 0));
		Sprite(clawObject, 3);
		Claw claw = clawObject.AddComponent<Claw>();
		claw.clawSprites = Sprites(4).ToArray();
		claw.finalPosition = chute.transform;
		Tappable("ClawButton", new Vector3(0, -148, -1), null, claw, "buttonClicked", 120, 24);
	}

	// --- the pop-up that UpdateChecker shows over the level when the server has a newer version ---

	static GameObject UpdatePopupPrefab()
	{
		GameObject background = Prefab("UpdatePopupBackground");
		Sprite(background, 30).sprite = new Sprite(640, 1136);
		background.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.6f);
		background.AddComponent<CalendarBackground>();

		GameObject popup = Prefab("UpdatePopup");
		Sprite(popup, 31).sprite = new Sprite(200, 180);
		UpdatePopup up = popup.AddComponent<UpdatePopup>();
		up.backgroundPrefab = background;
		up.appleURL = "https://apps.apple.com/app/leap-day";
		up.androidURL = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
		Tappable("UpdateButton", new Vector3(0, -20, -1), popup.transform, up, "GoToUpdatePage", 120, 36);
		Tappable("CancelButton", new Vector3(0, -65, -1), popup.transform, up, "Cancel", 120, 36);
		return Engine.MakePrefab(popup);
	}

	// --- the debug switch, for the Level scene (after its main camera): a 5-second hold on the top middle of the screen turns
	// Globals.debugON on or off; the debug display (FPS counter, the level's checksum) shows from the next load of the level ---

	public static void DebugSwitch()
	{
		Camera cam = Camera.main;
		float px = cam.orthographicSize * 2 / Screen.height;
		GameObject sw = Make("DebugOnOff", new Vector3(0, (Screen.height / 2 - 40) * px, 5), cam.transform);
		Box(sw, 120 * px, 80 * px);
		sw.AddComponent<DebugOnOff>();
		Make("FPSCounter", Vector3.zero).AddComponent<FPSCounter>();
		GameObject text = UI("DebugDisplayText", new Vector3(0, 200 * px, 10), cam.transform);
		text.transform.localScale = Vector3.zero;
		Letters(text);
		text.AddComponent<DebugDisplayText>();
	}
}
