// The start: builds the named scene as Unity would load it, runs frames of 1/60 s and feeds the pointer from standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.RegisterAll();
		Start(args.Length > 0 ? args[0] : "Intro");
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Execute(line)) break;
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>Loads the first scene; a scene other than Intro gets the objects that Intro would have left alive, and today's date
	/// seeds the generators as the title screen would.</summary>
	public static void Start(string scene)
	{
		if (scene != "Intro")
		{
			// Intro is skipped, so a Boot scene first creates the objects Intro would have kept
			// alive. They must exist before the named scene's Awake runs.
			SceneManager.Register("Boot", () => Scenes.Persistent(false));
			Engine.LoadScene("Boot");
			Globals.UpdateDate();
		}
		Engine.LoadScene(scene);
		// One frame runs here so the new scene's Awake and Start finish before the first command
		// is read.
		Engine.Step();
	}

	/// <summary>Runs one command: wait SECONDS, tap X Y|NAME, press X Y|NAME, release, show NAME, quit.</summary>
	public static bool Execute(string line)
	{
		// The line splits into at most two parts, so a NAME after the command may contain spaces.
		// A blank line is ignored.
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			// Invariant culture makes "0.5" parse the same whatever the machine locale is.
			case "wait": Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "tap":
				// Press and release land in separate frames, so handlers see a down frame and then
				// an up frame.
				Engine.SetPointer(Where(rest), true);
				Engine.Step();
				Engine.SetPointer(Where(rest), false);
				Engine.Step();
				break;
			case "press": Engine.SetPointer(Where(rest), true); Engine.Step(); break;
			// The pointer is released where it already is.
			case "release": Engine.SetPointer(Input.mousePosition, false); Engine.Step(); break;
			case "show": Show(rest); break;
			case "quit": return false;
			default: Console.WriteLine("Unknown command: " + line); break;
		}
		return true;
	}

	static Vector2 Where(string target)
	{
		string[] xy = target.Split(' ');
		// Only text of exactly two numbers counts as screen X Y. Anything else, such as "Play
		// Button", is looked up as an object name.
		if (xy.Length == 2 && float.TryParse(xy[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float y)) return new Vector2(x, y);
		GameObject go = GameObject.Find(target);
		if (go == null)
		{
			Console.WriteLine("No object named " + target);
			// (-1, -1) is off screen, so a tap on a missing object hits nothing.
			return new Vector2(-1, -1);
		}
		Collider2D col = go.GetComponent<Collider2D>();
		// The collider's centre is used when there is one. Otherwise the transform position is
		// used.
		return Engine.ToScreen(col ? col.bounds.center : go.transform.position);
	}

	static void Show(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine(name + ": not found");
			return;
		}
		Console.WriteLine(name + " at " + go.transform.position + (go.activeInHierarchy ? " active" : " inactive"));
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Transform) continue;
			var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
				.Select(f => f.Name + "=" + Describe(f.GetValue(c)));
			Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", fields));
		}
	}

	static string Describe(object v)
	{
		// A destroyed Unity object compares false and prints as "null".
		if (v is UnityEngine.Object o) return o ? o.name : "null";
		// Collections print only their count.
		if (v is System.Collections.ICollection list && !(v is string)) return "[" + list.Count + "]";
		return v == null ? "null" : v.ToString();
	}
}
