/*
 * Exercises the game's start: the Intro and its skip, the title screen's seeding and taps, the
 * daily seed and its generators, the serializer, and the merge of saved values with the services
 * file. Each test runs on Play's fresh engine with its own temporary PlayerPrefs and GameServices
 * files, so anything written here starts from empty.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : Play
{
	[Fact]
	public void IntroPlaysItsSoundsThenLoadsTheTitleScreenWhenItsClipEnds()
	{
		Program.Start("Intro");
		// After 3 seconds the Intro is still playing, and the added 5.5 seconds let its clip end
		// and load the title screen.
		Do("wait 3");
		Assert.Equal("Intro", SceneManager.activeScene);
		Assert.Contains(SoundManager.instance.GetComponentsInChildren<AudioSource>(), a => a.clip != null && a.clip.name == "jump");
		Do("wait 5.5");
		Assert.Equal("TitleScreen", SceneManager.activeScene);
		// SoundManager survives the scene change.
		Assert.NotNull(SoundManager.instance);
	}

	[Fact]
	public void ATapOnTheIntroSkipsToTheTitleScreen()
	{
		Program.Start("Intro");
		Do("wait 1", "tap 320 500");
		Assert.Equal("TitleScreen", SceneManager.activeScene);
	}

	[Fact]
	public void TitleScreenSeedsTheDayStartsTheServicesAndATapAsksForTheLevel()
	{
		Program.Start("Intro");
		Do("tap 320 500", "wait 1");
		Assert.Equal(Globals.getCurrentTime().Date, Globals.lastPlayedDay.Date);
		Assert.True(Globals.dontInitialize);
		Assert.Contains("StartGoogleAnalytics", Log);
		// A tap at 320 1100 leaves the title screen in place, and one at 320 400 asks for the
		// Level.
		Do("tap 320 1100", "wait 3");
		Assert.Equal("TitleScreen", SceneManager.activeScene);
		Do("tap 320 400", "wait 3");
		Assert.Contains("Loaded scene Level", Log);
	}

	[Fact]
	public void SerializerSavesAndLoadsAnObjectThroughAFile()
	{
		string file = Path.GetTempFileName();
		// The temp file is deleted so that Save creates it.
		File.Delete(file);
		Serializer.Save(file, new System.Collections.Generic.List<int> { 3, 1, 4 });
		Assert.Equal(new[] { 3, 1, 4 }, Serializer.Load<System.Collections.Generic.List<int>>(file));
		File.Delete(file);
	}

	[Fact]
	public void UpdateDateSeedsBothGeneratorsWithTodayAndOpensTodaysSave()
	{
		Program.Start("Intro");
		Globals.UpdateDate();
		int seed = Globals.getSeed(DateTime.Now);
		// The seed is the date written as digits, so 11 May 2016 gives 20160511.
		Assert.Equal(DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day, seed);
		var expected = new CustomRNG();
		expected.initSeed(seed);
		int first = expected.Range(0, 1000);
		Assert.Equal(first, Globals.levelRNG.Range(0, 1000));
		Assert.Equal(first, Globals.enemyRNG.Range(0, 1000));
		Assert.Equal(new DateTime(2016, 5, 11), Globals.firstDay);
		Assert.Equal(DateTime.Now.Date, Globals.getCurrentTime().Date);
		// A default of -1 tells an absent key from today's save stored as 0.
		Assert.Equal(0, PlayerPrefs.GetInt(DateTime.Now.ToString("yyMMdd"), -1));
	}

	[Fact]
	public void SeededGeneratorsRepeatTheirSequenceStayInRangeAndDoNotShareState()
	{
		CustomRandom.SetSeed(42);
		int[] a = { CustomRandom.Range(0, 7), CustomRandom.Range(0, 7), CustomRandom.Range(-3, 3) };
		CustomRandom.SetSeed(42);
		Assert.Equal(a, new[] { CustomRandom.Range(0, 7), CustomRandom.Range(0, 7), CustomRandom.Range(-3, 3) });
		// The shared bound -3..6 holds only if Range(0, 7) never returns 7.
		Assert.All(a, v => Assert.InRange(v, -3, 6));
		var one = new CustomRNG();
		var two = new CustomRNG();
		one.initSeed(5);
		two.initSeed(5);
		int x = one.Range(0, 100);
		// A seeded range draw on one must leave one's own sequence in step with two's.
		one.getSeededRange(9, 0, 100);
		Assert.Equal(x, two.Range(0, 100));
		Assert.Equal(one.Range(0, 100), two.Range(0, 100));
	}

	[Fact]
	public void PlayerPrefsUtilSavesGuidTimeAndKeysAndMergesTheHigherCloudValues()
	{
		// A cloud line from another device carries 160512 at 3 and currentCups at 7.
		File.WriteAllLines(GameServices.path, new[] { "otherdevice*100|160512#3#currentCups#7", "" });
		PlayerPrefs.SetInt("160512", 1);
		PlayerPrefs.SetInt("currentCups", 9);
		Program.Start("Intro");
		// The merge keeps the higher value of each key: the cloud's 3 over the local 1, and the
		// local 9 over the cloud's 7.
		Assert.Equal(3, PlayerPrefs.GetInt("160512"));
		Assert.Equal(9, PlayerPrefs.GetInt("currentCups"));
		Assert.Equal((3, 9), (PlayerPrefsUtil.GetInt("160512"), PlayerPrefsUtil.GetInt("currentCups")));
		PlayerPrefsUtil.Save();
		// usingSlot counts lines from 1, so the slot just saved is at usingSlot - 1.
		string saved = File.ReadAllLines(GameServices.path)[PlayerPrefsUtil.instance.usingSlot - 1];
		Assert.Matches("^" + GUIDHelper.guid + @"\*\d+\|.*160512#3", saved);
		Assert.Contains("#currentCups#9", saved);
	}
}
