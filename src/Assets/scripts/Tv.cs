/*
 * On its first Update, picks the channel whose name matches the theme prefix of the day after
 * Globals.lastClickedDay, falling back to the first channel. It builds a 32-frame loop of 20
 * channel frames followed by 12 tomorrowSprite frames, loads it into anim and starts it, along
 * with the AnimatedElement on the player renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tv : MonoBehaviour {

	[System.Serializable]
	public class Channel {
		public string name;
		public Sprite image;
	}

	public List<Channel> channels;
	public SpriteRenderer screen;
	public Sprite tomorrowSprite;
	public Sprite[] offAnim;
	public AnimatedElement anim;
	public SpriteRenderer flicker;
	public SpriteRenderer playerRenderer;
	private bool stopped;
	private bool initialised;

	private void Init() {
		System.DateTime d = Globals.lastClickedDay;
		d = d.AddDays(1);
		Level.Theme theme = Level.instance.CalculateTheme(d);
		string day = Level.instance.GetThemePrefix(theme);
		
		int channelIndex = 0;
		// If no name matches, index 0 is used, so channels must not be empty.
		for (int i = 0; i < channels.Count; i++) {
			Channel c = channels[i];
			if (c.name == day) {
				channelIndex = i;
				break;
			}
		}

		Channel channel = channels[channelIndex];

		// At 10 FPS, for example, the channel image shows for 2 s and tomorrowSprite for 1.2 s on
		// each loop.
		Sprite[] frames = new Sprite[32];
		for (int i = 0; i < frames.Length; i++) {
			if (i < 20) {
				frames[i] = channel.image;
			} else if (i >= 20) {
				frames[i] = tomorrowSprite;
			}
		}
		Debug.Log ("frame count ------ " + frames.Length);

	
		// The serialized frame list is replaced as well as passed to init, so both hold the same
		// 32 frames.
		anim.animationSprites.Clear();
		anim.animationSprites.AddRange(frames);

		anim.init(frames, anim.animationFPS, true);
		anim.start ();
		playerRenderer.GetComponent<AnimatedElement>().start ();
	}

	private void Update() {
		float distance = Player.instance.transform.position.y - transform.position.y;
		if (!initialised) {
			initialised = true;
			Init();
		}
	}
}
