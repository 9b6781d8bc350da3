// Runs the game as the host does: a fresh engine, a PlayerPrefs file of the test's own, the host's scenes and commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Play()
	{
		Engine.Reset();
		// A file of each test's own, so saved values never leak between tests.
		PlayerPrefs.path = Path.GetTempFileName();
		PlayerPrefs.DeleteAll();
		Globals.secondRun = false;
		Globals.dontInitialize = false;
		// Both days get the same instant.
		Globals.lastPlayedDay = Globals.lastClickedDay = DateTime.Now;
		Globals.playTrophyAchievedCupAnim = 0;
		CalendarPopUp.popupBeingDisplayed = false;
		GameServices.path = Path.GetTempFileName();
		Scenes.RegisterAll();
		// Output is captured for Log, and Dispose restores the console first.
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Engine.Reset();
		File.Delete(PlayerPrefs.path);
		File.Delete(GameServices.path);
	}

	protected static void Do(params string[] commands)
	{
		// Commands run in order, each to completion before the next.
		foreach (string c in commands) Program.Execute(c);
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(); }

	protected string Log { get { return log.ToString(); } }

	/// <summary>How many times the log holds this text.</summary>
	protected int Count(string text) { return (Log.Length - Log.Replace(text, "").Length) / text.Length; }

	protected static Player Player { get { return Player.instance; } }

	/// <summary>The level as a player reaches it: the title screen seeds the day, then the Level loads as its tap does.</summary>
	protected static void Open()
	{
		Program.Start("TitleScreen");
		Engine.LoadScene("Level");
		// One frame, so the Level's start-up has run when the test goes on.
		Engine.Step();
	}

	/// <summary>Puts the player somewhere, as if it had climbed there, and lets the game run.</summary>
	protected static void Put(Vector3 position, float seconds)
	{
		Player.transform.position = position;
		// Invariant culture keeps "0.5" from becoming "0,5".
		Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}
}
