// The menus as the host runs them: End Screen, Level Select, the update check, the debug switch, the claw.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test gets Play's fresh engine and temporary PlayerPrefs file. This constructor then runs
/// after Play's.
/// </summary>
public class MenuTests : Play
{
	public MenuTests()
	{
		// Static values that the menus set and another test could leave behind: the debug flag,
		// the popup flag and the claw's ball list, which the claw tests count.
		Globals.debugON = false;
		CalendarPopUp.popupBeingDisplayed = false;
		ClawSceneManager.balls.Clear();
	}

	/// <summary>The scene as a player reaches it: after the Intro, which leaves the objects that live across scenes.</summary>
	static void Open(string scene)
	{
		// A tenth of a second of Intro creates the objects that outlive scene changes before the
		// target scene is loaded directly.
		Program.Start("Intro");
		Do("wait 0.1");
		Engine.LoadScene(scene);
	}

	/// <summary>The Level is tested elsewhere: an empty scene in its place keeps what the menus hand it (scene, generators) as they left it.</summary>
	static void EmptyLevel() { SceneManager.Register("Level", () => { }); }

	/// <summary>
	/// Reads a number as drawn on screen. It keeps only digit objects whose renderer is enabled,
	/// orders them left to right by x, and joins their sprite names, so sprites named 4 and 2 at
	/// rising x give "42".
	/// </summary>
	static string Shown(NumberComponent label)
	{
		return string.Concat(label.sprites.Where(d => d.GetComponent<Renderer>().enabled)
			.OrderBy(d => d.transform.position.x).Select(d => d.GetComponent<SpriteRenderer>().sprite.name));
	}

	/// <summary>Runs frames until the log holds text: the version request is real, and takes real time.</summary>
	void WaitForLog(string text)
	{
		// Up to 500 rounds, each sleeping 10 ms of real time and running 0.05 s of game time. The
		// request gets a few seconds before the assert fails and shows the log.
		for (int i = 0; i < 500 && !Log.Contains(text); i++)
		{
			Thread.Sleep(10);
			Do("wait 0.05");
		}
		Assert.Contains(text, Log);
	}

	/// <summary>An update server on 127.0.0.1 serving version.xml (none listening when version is null), set as WWW.server.</summary>
	sealed class VersionServer : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which the constructor then reads back from
		/// LocalEndpoint.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		/// <summary>
		/// Captured when the server is built, so Dispose can restore whatever server the game had
		/// before.
		/// </summary>
		readonly string before = WWW.server;

		public VersionServer(string version)
		{
			listener.Start();
			// The address is set before the null check, so with no version the game points at a
			// port that no longer listens and its request fails.
			WWW.server = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			if (version == null) { listener.Stop(); return; }
			string body = "<version>" + version + "</version>";
			// Content-Length uses body.Length, which matches the byte count because the body is
			// encoded as ASCII.
			byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
			// The accept loop answers every connection with the same reply after reading at least
			// one byte of the request, and closes each client through using. It ends only when
			// Dispose stops the listener and the pending accept throws inside the task.
			Task.Run(async () =>
			{
				while (true)
				{
					using TcpClient client = await listener.AcceptTcpClientAsync();
					NetworkStream s = client.GetStream();
					await s.ReadAtLeastAsync(new byte[4096], 1, false);
					await s.WriteAsync(reply);
				}
			});
		}

		public void Dispose()
		{
			// Stopping first frees the port before the old server address comes back.
			listener.Stop();
			WWW.server = before;
		}
	}

	[Fact]
	public void TheEndScreenShowsTheScoresPlayLoadsTheLevelAndTheOtherButtonLevelSelect()
	{
		// With the Level replaced by an empty scene, the PlayButton tap only changes the scene and
		// seeds the generators.
		EmptyLevel();
		PlayerPrefs.SetInt("currentScore", 42);
		PlayerPrefs.SetInt("bestScore", 137);
		Open("End Screen");
		Do("wait 1");
		EndScreen end = Find<EndScreen>();
		Assert.Equal("42", Shown(end.scoreLabel));
		Assert.Equal("137", Shown(end.bestScoreLabel));
		// One draw advances levelRNG past its start, so the check below passes only if PlayButton
		// reseeds from lastPlayedDay.
		Globals.lastPlayedDay = new DateTime(2016, 6, 23);
		Globals.levelRNG.Range(0, 100);
		Do("tap PlayButton", "wait 1");
		Assert.Equal("Level", SceneManager.activeScene);
		// the day just played, seeded again: the same level as its first play
		CustomRNG expected = new CustomRNG();
		expected.initSeed(Globals.getSeed(Globals.lastPlayedDay));
		Assert.Equal(expected.Range(0, 1000000), Globals.levelRNG.Range(0, 1000000));
		Engine.LoadScene("End Screen");
		Do("wait 1", "tap LevelSelectButton", "wait 0.5");
		Assert.Equal("Level Select", SceneManager.activeScene);
	}

	[Fact]
	public void LevelSelectShowsItsButtonsAndTheSecondTapOnOneSeedsBothGeneratorsAndLoadsTheLevel()
	{
		EmptyLevel();
		Open("Level Select");
		Do("wait 0.5");
		// Both counts are eight, one background per level button.
		Assert.Equal(8, UnityEngine.Object.FindObjectsOfType<LevelSelectButton>().Length);
		Assert.Equal(8, UnityEngine.Object.FindObjectsOfType<ButtonBackground>().Length);
		LevelSelectButton first = Find<LevelSelectButton>();
		// The first tap only expands the button's background; the scene stays Level Select until a
		// second tap.
		Do("tap LevelButton(Clone)", "wait 0.5");
		Assert.True(first.background.expanding);
		Assert.Equal("Level Select", SceneManager.activeScene);
		Do("tap LevelButton(Clone)");
		Assert.Equal("Level", SceneManager.activeScene);
		CustomRNG expected = new CustomRNG();
		expected.initSeed(first.seed);
		// Both generators give the same first two draws as a fresh generator seeded with the
		// button's seed, which shows each was seeded with it.
		int[] next = { expected.Range(0, 1000000), expected.Range(0, 1000000) };
		Assert.Equal(next, new[] { Globals.levelRNG.Range(0, 1000000), Globals.levelRNG.Range(0, 1000000) });
		Assert.Equal(next, new[] { Globals.enemyRNG.Range(0, 1000000), Globals.enemyRNG.Range(0, 1000000) });
	}

	[Fact]
	public void ANewerVersionOnTheServerShowsTheUpdatePopUpWhenTheLevelStartsAndCancelClosesIt()
	{
		using (new VersionServer("10"))
		{
			Program.Start("Intro");
			WaitForLog("REMOTE VERSION:\t10");
			// The first tap skips the Intro, and the tap at 320 400 on the title screen loads the
			// Level, where the popup appears.
			Do("tap 320 500", "wait 2", "tap 320 400", "wait 3");
			Assert.Equal("Level", SceneManager.activeScene);
			Assert.NotNull(Find<UpdatePopup>());
			// The popup pauses the game with a time scale of 0, and Cancel sets it back to 1.
			Assert.Equal(0, Time.timeScale);
			Do("tap CancelButton", "wait 1");
			Assert.Null(Find<UpdatePopup>());
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void AVersionNotAboveTheGamesOwnIsNoUpdate()
	{
		// Serving the game's own version must not count as newer. The wait below expects the log
		// to print 9, so it holds only while Globals.version converts to "9".
		using (new VersionServer(Globals.version.ToString()))
		{
			Program.Start("Intro");
			WaitForLog("REMOTE VERSION:\t9");
			Assert.False(UpdateChecker.instance.IsThereVersionDiff());
			// Called directly, with no newer version, it must add no popup.
			UpdateChecker.instance.ShowUpdatePopup();
			Do("wait 0.5");
			Assert.Null(Find<UpdatePopup>());
		}
	}

	[Fact]
	public void WithNoUpdateServerTheGameGoesOn()
	{
		using (new VersionServer(null))
		{
			Program.Start("Intro");
			// No listener on the port makes the request fail and log this error, and the skip tap
			// still reaches the title screen.
			WaitForLog("Version check error");
			Assert.False(UpdateChecker.instance.IsThereVersionDiff());
			Do("tap 320 500");
			Assert.Equal("TitleScreen", SceneManager.activeScene);
		}
	}

	[Fact]
	public void HoldingTheDebugSwitchFiveSecondsTurnsTheDebugDisplayOnAndOffAndAShortPressDoesNothing()
	{
		// A scene holding only a camera and the switch, so FPSCounter and the debug text can only
		// come from the switch's own handling.
		SceneManager.Register("Debug Switch", () => { Scenes.MainCamera(new Vector3(0, 0, -10)); Scenes.DebugSwitch(); });
		Open("Debug Switch");
		Do("wait 0.5");
		Assert.Null(Find<FPSCounter>());
		// One second is too short a hold, so the flag stays off.
		Do("press DebugOnOff", "wait 1", "release");
		Assert.False(Globals.debugON);
		Do("press DebugOnOff", "wait 5.5", "release");
		Assert.True(Globals.debugON);
		// The counter and text are checked only after a reload, so they are expected to be built
		// when the scene loads with debugON set.
		Engine.LoadScene("Debug Switch");
		Do("wait 0.5");
		Assert.NotNull(Find<FPSCounter>());
		Assert.NotEmpty(Find<DebugDisplayText>().GetComponent<TextComponentImage>().sprites);
		Do("press DebugOnOff", "wait 5.5", "release");
		Assert.False(Globals.debugON);
		Engine.LoadScene("Debug Switch");
		Do("wait 0.5");
		Assert.Null(Find<FPSCounter>());
		Assert.Null(Find<DebugDisplayText>());
	}

	[Fact]
	public void TheClawSceneLaysOutItsRowsOfBallsAndTapsTakeTheClawThroughItsStatesToTheFinalOne()
	{
		Open("Claw");
		Do("wait 0.5");
		// GroupBy keeps rows in the order their first ball appears in the list, so the rows must
		// alternate 5, 4, 5, 4.
		Assert.Equal(new[] { 5, 4, 5, 4 }, ClawSceneManager.balls.GroupBy(b => b.transform.position.y).Select(row => row.Count()));
		Claw claw = Find<Claw>();
		Assert.Equal(Claw.STATE.WAITING_FOR_TOUCH, claw.state);
		// Each tap moves the claw one state on, and each wait gives the claw time for the move
		// that state starts.
		Do("tap ClawButton", "wait 0.7");
		Assert.Equal(Claw.STATE.MOVING_HORIZONTALY, claw.state);
		Do("tap ClawButton", "wait 2");
		Assert.Equal(Claw.STATE.MOVING_VERTICALY, claw.state);
		Do("tap ClawButton", "wait 12");
		Assert.Equal(Claw.STATE.FINAL, claw.state);
		Assert.Equal(400, Camera.main.transform.position.y);
		// At least one ball must end within 10 units of the claw's final position, carried there
		// by the claw.
		Assert.Contains(ClawSceneManager.balls, b => Vector3.Distance(b.transform.position, claw.finalPosition.position) <= 10);
	}

	[Fact]
	public void TheClawTakesTheBallsWithinFiveUnitsOfItsColumn()
	{
		Open("Claw");
		Do("wait 0.5");
		Claw claw = Find<Claw>();
		// 4 units from the column at -34.5 finds two balls and 6 units finds none, so the reach
		// lies between the two.
		claw.transform.position = new Vector3(-34.5f + 4, 50, 0);
		claw.findClosestBall();
		Assert.Contains("found 2 balls", Log);
		claw.transform.position = new Vector3(-34.5f + 6, 50, 0);
		claw.findClosestBall();
		Assert.Contains("found 0 balls", Log);
	}

	[Fact]
	public void LevelSelectCountsDaysFromTheFirstOfOctober2015UpToAYear()
	{
		LevelSelect select = new GameObject("LevelSelect").AddComponent<LevelSelect>();
		// Dates before day zero count 0, and 1 November 2015 counts the 31 days of October.
		Assert.Equal(0, select.getNumberOfDaysFromDayZero(new DateTime(2015, 9, 1)));
		Assert.Equal(31, select.getNumberOfDaysFromDayZero(new DateTime(2015, 11, 1)));
		// 2017-01-01 lies 458 days after 1 October 2015, and the count stops at 365.
		Assert.Equal(365, select.getNumberOfDaysFromDayZero(new DateTime(2017, 1, 1)));
	}
}
