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
		Do("wait 3");
		Assert.Equal("Intro", SceneManager.activeScene);
		Assert.Contains(SoundManager.instance.GetComponentsInChildren<AudioSource>(), a => a.clip != null && a.clip.name == "jump");
		Do("wait 5.5");
		Assert.Equal("TitleScreen", SceneManager.activeScene);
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
		Do("tap 320 1100", "wait 3");
		Assert.Equal("TitleScreen", SceneManager.activeScene);
		Do("tap 320 400", "wait 3");
		Assert.Contains("Scene 'Level'", Log);
	}

	[Fact]
	public void SerializerSavesAndLoadsAnObjectThroughAFile()
	{
		string file = Path.GetTempFileName();
		File.Delete(file);
		Serializer.Save(file, new System.Collections.Generic.List<int> { 3, 1, 4 });
		Assert.Equal(new[] { 3, 1, 4 }, Serializer.Load<System.Collections.Generic.List<int>>(file));
		File.Delete(file);
	}
}
