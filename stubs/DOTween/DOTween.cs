// Stand-in for DOTween (namespace DG.Tweening), written from the game's callers: tweens, sequences and the shortcut
// extensions they use. Tweens really run on the engine's frames: a "[DOTween]" object advances them in its Update,
// starting on the frame after they were made (so settings chained on creation apply).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);

	public enum Ease { Unset, Linear, InOutSine, OutCubic, InBounce }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum RotateMode { Fast, FastBeyond360 }

	public abstract class Tween
	{
		internal object target;
		internal float delay, duration, elapsed;
		internal int loops = 1, createdFrame;
		internal LoopType loopType;
		internal Ease ease;
		internal bool playing = true, killed, independent, inSequence, done;
		internal TweenCallback onComplete;

		// Length with delay and loops (one loop when infinite).
		internal float Length { get { return delay + duration * Math.Max(loops, 1); } }

		// Moves to time t since start (delay included); true once complete or killed.
		internal abstract bool Goto(float t);

		internal virtual void Rewind() { done = false; }

		internal bool Finish()
		{
			done = true;
			if (onComplete != null) onComplete();
			return true;
		}

		// Which loop and where in it (0..1) time p (after the delay) falls; `end` once every loop has run.
		internal void Where(float p, out int loop, out float f, out bool end)
		{
			end = duration <= 0 || (loops >= 0 && p >= duration * loops);
			loop = end ? Math.Max(loops, 1) - 1 : (int)(p / duration);
			f = end ? 1 : p / duration - loop;
		}
	}

	public class Tweener : Tween
	{
		readonly Func<Action<float, int>> startup; // reads the start values, gives back the setter for (eased 0..1, loop)
		Action<float, int> apply;

		internal Tweener(object target, float duration, Func<Action<float, int>> startup)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
		}

		internal override bool Goto(float t)
		{
			if (done || killed) return true;
			UnityEngine.Object o = target as UnityEngine.Object;
			if (!ReferenceEquals(o, null) && o == null) { killed = true; return true; }
			float p = t - delay;
			if (p < 0) return false;
			if (apply == null) apply = startup();
			int loop; float f; bool end;
			Where(p, out loop, out f, out end);
			if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
			apply(DOTween.Eval(ease, f), loopType == LoopType.Incremental ? loop : 0);
			return end && Finish();
		}
	}

	public class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback call; public bool done; }
		readonly List<Item> items = new List<Item>();
		int loop;

		internal void Add(float at, Tween tween, TweenCallback call)
		{
			int k = items.Count;
			while (k > 0 && items[k - 1].at > at) k--;
			items.Insert(k, new Item { at = at, tween = tween, call = call });
			duration = Math.Max(duration, at + (tween == null ? 0 : tween.Length));
		}

		internal override bool Goto(float t)
		{
			if (done || killed) return true;
			float p = t - delay;
			if (p < 0) return false;
			int i; float f; bool end;
			Where(p, out i, out f, out end);
			// A sequence never reads loopType, so every loop replays forward from its start;
			// DOTween plays the Yoyo loops of a sequence backward.
			while (loop < i)
			{
				if (!Run(duration, true)) return true;
				int next = Math.Max(loop + 1, i - 1); // a long frame plays the loop it leaves and the one it enters
				Rewind();
				loop = next;
			}
			if (!Run(f * duration, end)) return true;
			return end && Finish();
		}

		internal override void Rewind()
		{
			base.Rewind();
			loop = 0;
			foreach (Item it in items)
			{
				it.done = false;
				if (it.tween != null) it.tween.Rewind();
			}
		}

		// Plays this loop's items up to local time lt (to their ends when final); false if the sequence got killed meanwhile.
		bool Run(float lt, bool final)
		{
			for (int k = 0; k < items.Count && items[k].at <= lt; k++)
			{
				Item it = items[k];
				if (it.done) continue;
				if (it.call != null) { it.done = true; it.call(); }
				else
				{
					it.done = it.tween.Goto(final && it.tween.loops >= 0 ? float.MaxValue : lt - it.at);
					if (it.tween.killed) killed = true; // its target was destroyed
				}
				if (killed) return false;
			}
			return true;
		}
	}

	// The hidden object whose Update drives every live tween.
	class DOTweenRunner : MonoBehaviour
	{
		void Update() { DOTween.Step(); }
	}

	public static class DOTween
	{
		public static bool defaultTimeScaleIndependent;
		static readonly List<Tween> live = new List<Tween>();
		static DOTweenRunner runner;

		internal static T Add<T>(T t) where T : Tween
		{
			if (runner == null)
			{
				live.Clear(); // a runner destroyed with the world (Engine.Reset) takes that world's tweens with it
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenRunner>();
			}
			t.independent = defaultTimeScaleIndependent;
			t.createdFrame = Time.frameCount;
			live.Add(t);
			return t;
		}

		internal static void Step()
		{
			foreach (Tween t in live.ToArray())
			{
				if (t.killed || t.inSequence || !t.playing || t.createdFrame >= Time.frameCount) continue;
				t.elapsed += t.independent ? Time.unscaledDeltaTime : Time.deltaTime;
				if (t.Goto(t.elapsed)) t.killed = true;
			}
			live.RemoveAll(t => t.killed || t.inSequence);
		}

		// Kills the live tweens that match (completing them first if asked); returns how many.
		internal static int Kill(Predicate<Tween> match, bool complete)
		{
			int n = 0;
			foreach (Tween t in live.ToArray())
			{
				if (t.killed || t.inSequence || !match(t)) continue;
				n++;
				if (complete && t.loops >= 0) t.Goto(float.MaxValue);
				t.killed = true;
			}
			live.RemoveAll(t => t.killed);
			return n;
		}

		internal static int Pause(Predicate<Tween> match)
		{
			int n = 0;
			foreach (Tween t in live)
				if (!t.killed && !t.inSequence && t.playing && match(t)) { t.playing = false; n++; }
			return n;
		}

		public static int KillAll(bool complete = false) { return Kill(t => true, complete); }

		public static bool IsTweening(object targetOrId)
		{
			// Paused tweens count as not tweening here, and only the target is compared; DOTween
			// by default counts a paused tween as tweening and also matches a tween's id.
			return live.Exists(t => !t.killed && !t.inSequence && t.playing && ReferenceEquals(t.target, targetOrId));
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Float(null, duration, () => getter(), v => setter(v), endValue);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Make(null, duration, () =>
			{
				int s = getter();
				return (e, i) => setter((int)Math.Round(s + (endValue - s) * (e + i)));
			});
		}

		internal static Tweener Make(object target, float duration, Func<Action<float, int>> startup)
		{
			return Add(new Tweener(target, duration, startup));
		}

		// A float from its value at start to `end` (plus one span per loop when incremental).
		internal static Tweener Float(object target, float d, Func<float> get, Action<float> set, float end, bool snap = false)
		{
			return Make(target, d, () =>
			{
				float s = get();
				return (e, i) =>
				{
					float v = s + (end - s) * (e + i);
					set(snap ? (float)Math.Round(v) : v);
				};
			});
		}

		internal static Tweener Vector(object target, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snap = false)
		{
			return Make(target, d, () =>
			{
				Vector3 s = get();
				return (e, i) =>
				{
					Vector3 v = s + (end - s) * (e + i);
					set(snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v);
				};
			});
		}

		internal static float Eval(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
				case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
				case Ease.InBounce: return 1 - Bounce(1 - t);
				default: return 1 - (1 - t) * (1 - t); // OutQuad when unset
			}
		}

		// A drop landing at 1 at t = 1/2.75, then three smaller bounces.
		static float Bounce(float t)
		{
			const float k = 7.5625f;
			if (t < 1 / 2.75f) return k * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return k * t * t + 0.984375f;
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Sequence s = DOTween.Sequence();
			s.independent = ignoreTimeScale;
			s.Add(delay, null, callback);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, LoopType.Restart); }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
			t.loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		// The sequence runs the tween from now on, at the sequence's current end.
		public static Sequence Append(this Sequence s, Tween t)
		{
			t.inSequence = true;
			s.Add(s.duration, t, null);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.duration, null, callback); return s; }
		public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Add(atPosition, null, callback); return s; }
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// A tween on the component's transform also matches, so DOKill on any component of an
		/// object kills that object's transform tweens; DOTween matches only the target or id it is
		/// given.
		/// </summary>
		static bool Targets(Tween t, Component c) { return ReferenceEquals(t.target, c) || ReferenceEquals(t.target, c.transform); }

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(t => Targets(t, target), complete); }
		public static int DOPause(this Component target) { return DOTween.Pause(t => Targets(t, target)); }

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Vector(target, duration, () => target.position, v => target.position = v, endValue, snapping);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Float(target, duration, () => target.position.x, x =>
			{
				Vector3 p = target.position;
				target.position = new Vector3(x, p.y, p.z);
			}, endValue, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Float(target, duration, () => target.localPosition.x, x =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(x, p.y, p.z);
			}, endValue, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Float(target, duration, () => target.localPosition.y, y =>
			{
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, y, p.z);
			}, endValue, snapping);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, false, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, true, endValue, duration, mode);
		}

		// Turns through Euler angles; Fast takes the short way round on each axis.
		static Tweener Rotate(Transform target, bool local, Vector3 end, float duration, RotateMode mode)
		{
			return DOTween.Make(target, duration, () =>
			{
				Vector3 s = local ? target.localEulerAngles : target.eulerAngles;
				Vector3 turn = end - s;
				if (mode == RotateMode.Fast) turn = new Vector3(Short(turn.x), Short(turn.y), Short(turn.z));
				return (e, i) =>
				{
					Quaternion q = Quaternion.Euler(s + turn * (e + i));
					if (local) target.localRotation = q;
					else target.rotation = q;
				};
			});
		}

		static float Short(float a)
		{
			a %= 360;
			return a > 180 ? a - 360 : a < -180 ? a + 360 : a;
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return DOTween.Float(target, duration, () => target.localScale.x, x =>
			{
				Vector3 s = target.localScale;
				target.localScale = new Vector3(x, s.y, s.z);
			}, endValue);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			// This shakes the world position and ignores snapping; DOTween's DOShakePosition
			// shakes localPosition and snaps values to integers when snapping is set.
			return Shake(target, duration, () => target.position, v => target.position = v, new Vector3(strength, strength, 0), vibrato, fadeOut);
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			return Shake(target, duration, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), strength, vibrato, fadeOut);
		}

		public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			return Shake(target, duration, () => target.localScale, v => target.localScale = v, strength, vibrato, fadeOut);
		}

		// Moves between `vibrato` random offsets within `strength` (shrinking when fadeOut), ending back at the start.
		// (randomness is not used: every offset is drawn freely.)
		static Tweener Shake(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 strength, int vibrato, bool fadeOut)
		{
			Tweener tw = DOTween.Make(target, duration, () =>
			{
				Vector3 s = get();
				int n = Math.Max(2, vibrato);
				Vector3[] at = new Vector3[n + 1];
				at[0] = at[n] = Vector3.zero;
				for (int k = 1; k < n; k++)
				{
					float f = fadeOut ? 1 - (float)k / n : 1;
					at[k] = new Vector3(Rnd() * strength.x, Rnd() * strength.y, Rnd() * strength.z) * f;
				}
				return (e, i) =>
				{
					float x = e * n;
					int k = Math.Min((int)x, n - 1);
					set(s + at[k] + (at[k + 1] - at[k]) * (x - k));
				};
			});
			tw.ease = Ease.Linear;
			return tw;
		}

		static float Rnd() { return UnityEngine.Random.Range(-1f, 1f); }

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return DOTween.Make(target, duration, () =>
			{
				Color s = target.color;
				return (e, i) =>
				{
					float k = e + i;
					target.color = new Color(s.r + (endValue.r - s.r) * k, s.g + (endValue.g - s.g) * k, s.b + (endValue.b - s.b) * k, s.a + (endValue.a - s.a) * k);
				};
			});
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return DOTween.Float(target, duration, () => target.color.a, a =>
			{
				Color c = target.color;
				target.color = new Color(c.r, c.g, c.b, a);
			}, endValue);
		}

		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.Float(target, duration, () => target.volume, v => target.volume = v, endValue);
		}
	}
}
