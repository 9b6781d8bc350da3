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
		PlayerPrefs.path = Path.GetTempFileName();
		PlayerPrefs.DeleteAll();
		Globals.secondRun = false;
		Globals.dontInitialize = false;
		Globals.lastPlayedDay = Globals.lastClickedDay = DateTime.Now;
		Globals.playTrophyAchievedCupAnim = 0;
		CalendarPopUp.popupBeingDisplayed = false;
		GameServices.path = Path.GetTempFileName();
		Scenes.RegisterAll();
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
		foreach (string c in commands) Program.Execute(c);
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(); }

	protected string Log { get { return log.ToString(); } }
}
