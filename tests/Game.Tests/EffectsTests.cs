// The sound, labels, animations and effects that the scenes rest on, as the host runs them: the title screen's
// sound channels, music and tile transition, the letters of Level Select, the calendar's cups, and the level's effects.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : Play
{
	public EffectsTests()
	{
		// Runs before each fact and turns the warning display off.
		Globals.displayWarning = false;
	}

	/// <summary>The glyphs that a label shows, from left to right, by their sprites' names (? for a glyph given none).</summary>
	static string Shown(TextComponentImage label)
	{
		// Only active glyphs count, ordered by their x position rather than their order in the
		// list. A glyph with no sprite reads "?".
		return string.Concat(label.sprites.Where(g => g.activeSelf).OrderBy(g => g.transform.localPosition.x)
			.Select(g => g.GetComponent<Image>().sprite == null ? "?" : g.GetComponent<Image>().sprite.name));
	}

	// --- the title screen ---

	[Fact]
	public void AOneShotOnTheChannelOfAStoppedLoopPlaysOnceAndMusicFadesDownToItsTargetAndPlaysOn()
	{
		Program.Start("TitleScreen");
		Do("wait 3.5");
		SoundManager sm = SoundManager.instance;
		AudioSource[] channels = sm.transform.Find("Channels").GetComponents<AudioSource>();
		// One second after the looped sound starts, no channel source reports playing.
		sm.playSoundLooped("gift_stretch", 0.5f);
		Do("wait 1");
		Assert.DoesNotContain(channels, c => c.isPlaying);
		// Eight one-shots are started 0.1 s apart. A second after the last one, no channel is
		// still playing, so none of them repeated.
		foreach (string sound in new[] { "tick", "ping", "click", "jump", "spring", "bubble", "fall", "chest_open" })
		{
			sm.playSound(sound);
			Do("wait 0.1");
		}
		Do("wait 1");
		Assert.DoesNotContain(channels, c => c.isPlaying);

		// The music fades to 0.3 and keeps playing at that volume, checked to 3 decimal places.
		sm.fadeOutMusicToTarget(0.3f);
		Do("wait 1");
		Assert.True(sm.musicIsPlaying);
		Assert.Equal(0.3f, sm.GetComponent<AudioSource>().volume, 3);
	}

	[Fact]
	public void TheTitlesTileTransitionFinishesOnlyAfterTheTapHasPlayedIt()
	{
		SceneManager.Register("Level", () => { });
		Program.Start("Intro");
		Do("wait 0.1");
		Engine.LoadScene("TitleScreen");
		TweenAnimatedElement transition = Find<TweenAnimatedElement>();
		int finished = 0;
		// The callback counts finishes. None comes in 3 s without input, and exactly one comes
		// within a second of the tap at 320, 400.
		transition.callback = () => finished++;
		Do("wait 3");
		Assert.Equal(0, finished);
		Do("tap 320 400", "wait 1");
		Assert.Equal(1, finished);
	}

	// --- the letters of Level Select ---

	[Fact]
	public void ALabelOfUiLettersShowsOnlyItsNewTextOrNumberAndTakesAColour()
	{
		Program.Start("Level Select");
		TextComponentImage label = Find<LevelSelectButton>().text;
		int glyphs = label.sprites.Count;
		label.SetText("ab");
		Assert.Equal("ab", Shown(label));
		// SetText reuses the existing glyph objects, so the count does not change.
		Assert.Equal(glyphs, label.sprites.Count);
		label.SetNumber(12);
		// Setting 7 after 12 shows "7" alone, so the second digit left by 12 is hidden.
		label.SetNumber(7);
		Assert.Equal("7", Shown(label));
		label.setColor(Color.red);
		Assert.All(label.sprites, g => Assert.Equal(Color.red, g.GetComponent<Image>().color));
	}

	// --- the calendar's cups ---

	[Fact]
	public void ACupsSequenceCallsBackWhenItsAnimationEnds()
	{
		Program.Start("Level");
		Do("wait 1", "tap IngameCog", "wait 1");
		TinyCupAnim cup = Find<CalendarProgressBar>().bronzeCupAnim;
		// The cup is activated before startSequence. The flag must be set within a second of the
		// call.
		cup.gameObject.SetActive(true);
		bool done = false;
		cup.startSequence(() => done = true);
		Do("wait 1");
		Assert.True(done);
	}

	// --- the level's effects ---

	[Fact]
	public void ALayerSwapWaitsItsTimerAgainAfterTheObjectIsEnabledAgain()
	{
		GameObject barrel = Scenes.Make("Barrel", Vector3.zero);
		barrel.layer = LayerMask.NameToLayer("enemy");
		LayerSwap swap = barrel.AddComponent<LayerSwap>();
		swap.m_NewLayer = "passableEnemy";
		swap.m_Timer = 0.5f;
		// With a 0.5 s timer, the layer has changed by 1 s. After disable, enable and a restart of
		// the timer, the layer is back to "enemy" at 0.2 s and changed again by 0.7 s.
		swap.StartTimer();
		Do("wait 1");
		Assert.Equal("passableEnemy", LayerMask.LayerToName(barrel.layer));
		barrel.SetActive(false);
		barrel.SetActive(true);
		swap.StartTimer();
		Do("wait 0.2");
		Assert.Equal("enemy", LayerMask.LayerToName(barrel.layer));
		Do("wait 0.5");
		Assert.Equal("passableEnemy", LayerMask.LayerToName(barrel.layer));
	}

	[Fact]
	public void FirefliesRandomizeTheirAmplitude()
	{
		Firefly[] flies = Enumerable.Range(0, 5).Select(i => Scenes.Make("Firefly", Vector3.zero).AddComponent<Firefly>()).ToArray();
		// The random amplitudes are set before the first frame. Five flies are used, so at least
		// one positive value per axis is expected.
		foreach (Firefly f in flies) f.randAmpX = f.randAmpY = 4;
		Do("wait 0.1");
		Assert.Contains(flies, f => f.ampX > 0);
		Assert.Contains(flies, f => f.ampY > 0);
	}

	[Fact]
	public void ConstantParticlesWithADelayStopEmittingAfterTheirDuration()
	{
		GameObject container = Scenes.Make("ParticlesContainer", Vector3.zero);
		GameObject puff = Scenes.Prefab("Puff");
		Scenes.Sprite(puff);
		GameObject go = Scenes.Make("Smoke", Vector3.zero);
		Particles particles = go.AddComponent<Particles>();
		particles.particleList = new[] { puff };
		particles.capacity = 40;
		ConstantParticles smoke = go.AddComponent<ConstantParticles>();
		smoke.particles = particles;
		smoke.duration = 0.5f;
		// Both delays are 5, yet particles are active 0.3 s after Play. By 2 s after Play, well
		// past the 0.5 s duration, none remains active.
		smoke.delay = smoke.delayMin = 5;
		Do("wait 0.1");
		smoke.Play();
		Do("wait 0.3");
		Assert.Contains(container.GetComponentsInChildren<SpriteRenderer>(true), r => r.gameObject.activeSelf);
		Do("wait 1.7");
		Assert.DoesNotContain(container.GetComponentsInChildren<SpriteRenderer>(true), r => r.gameObject.activeSelf);
	}

	// --- the rules ---

	[Fact]
	public void ZeroHasOneDigit()
	{
		// 0 counts as 1 digit, and 120 as 3.
		Assert.Equal(1, Utils.NumberOfDigits(0));
		Assert.Equal(3, Utils.NumberOfDigits(120));
	}
}
