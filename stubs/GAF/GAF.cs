// Stand-in for the GAF animation player (GAF.Core, GAFInternal.Core), written from the game's callers:
// a clip starts playing when it starts, plays for `duration` seconds of scaled time, then stops and raises on_stop_play.
using System;
using UnityEngine;

namespace GAFInternal.Core
{
	public interface IGAFMovieClip { }

	// What both clip kinds share: play for the clip's length, then report the stop.
	public abstract class GAFClip : MonoBehaviour, IGAFMovieClip
	{
		public float duration = 1; // the clip's length in seconds, set by the host
		public bool ignoreTimeScale; // plays in real time, as a clip shown while the game is paused
		public event Action<IGAFMovieClip> on_stop_play;
		float played = -1;

		void Start() { play(); }

		public void play() { played = 0; }

		void Update()
		{
			if (played < 0) return;
			played += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (played < duration) return;
			played = -1;
			if (on_stop_play != null) on_stop_play(this);
		}
	}
}

namespace GAF.Core
{
	public class GAFMovieClip : GAFInternal.Core.GAFClip { }
	public class GAFBakedMovieClip : GAFInternal.Core.GAFClip { }
}
