// Stand-in for Unity's renderers, camera, sprites, audio and UI: they keep their values and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A blank placeholder sprite, a tile of 64 by 64 units unless the host gives another size.</summary>
	public class Sprite : Object
	{
		readonly Vector2 size;
		public Sprite() : this(64, 64) { }
		public Sprite(float width, float height) { size = new Vector2(width, height); }
		public Rect rect { get { return new Rect(0, 0, size.x, size.y); } }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0)); } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public void SetInt(string name, int v) { ints[name] = v; }
		public int GetInt(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material materialValue;
		public Material material { get { return materialValue = materialValue ?? new Material(); } set { materialValue = value; } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// Unity sets this when any camera, the scene view's included, renders the object; this
		/// stub tests the bounds only against a rectangle around Camera.main, sized from
		/// orthographicSize and the screen aspect.
		/// </summary>
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
				Vector3 c = cam.transform.position;
				float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
				Bounds view = new Bounds(new Vector3(c.x, c.y, bounds.center.z), new Vector3(2 * w, 2 * h, 1));
				Bounds b = bounds;
				return b.min.x <= view.max.x && b.max.x >= view.min.x && b.min.y <= view.max.y && b.max.y >= view.min.y;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale, size = sprite.bounds.size;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float depth;

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		/// <summary>
		/// Unity gives the camera now rendering and null outside rendering callbacks; this stub
		/// returns the enabled camera with the highest depth, or null if none.
		/// </summary>
		public static Camera current
		{
			get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth).FirstOrDefault(); }
		}

		/// <summary>
		/// Unlike Unity, this ignores the camera's rotation and projection mode and maps as an
		/// orthographic camera facing along z.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
			return new Vector3(c.x + (p.x - 0.5f) * w, c.y + (p.y - 0.5f) * h, p.z + c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}
	}

	public class AudioClip : Object
	{
		public float length { get; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public float volume = 1;
		public int priority = 128;
		bool playing;
		float startedAt;

		public void Play()
		{
			playing = true;
			startedAt = Time.unscaledTime;
		}

		public void Stop() { playing = false; }

		public float time
		{
			get
			{
				float t = playing ? (Time.unscaledTime - startedAt) * pitch : 0;
				return clip == null || clip.length <= 0 ? 0 : loop ? t % clip.length : Mathf.Min(t, clip.length);
			}
			set { startedAt = Time.unscaledTime - value / (pitch == 0 ? 1 : pitch); }
		}

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || (Time.unscaledTime - startedAt) * pitch < clip.length); }
		}
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public virtual void SetNativeSize() { }
	}

	public class Image : Graphic
	{
		public Sprite sprite;

		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size;
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}

namespace UnityEngine.Events
{
	/// <summary>Listeners as a scene holds them (target and method name, cloned with the object).</summary>
	[Serializable]
	public class UnityEvent
	{
		internal List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

		public void AddPersistentListener(Object target, string method) { persistent.Add(new KeyValuePair<Object, string>(target, method)); }

		/// <summary>
		/// Only public parameterless instance methods are found here; Unity persistent calls may
		/// also pass a fixed argument.
		/// </summary>
		public void Invoke()
		{
			foreach (var call in persistent.ToArray())
			{
				if (!call.Key) continue;
				MethodInfo mi = call.Key.GetType().GetMethod(call.Value, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
				if (mi != null) mi.Invoke(call.Key, null);
				else Debug.LogError("UnityEvent: no method " + call.Value + " on " + call.Key);
			}
		}

		internal UnityEvent Remapped(Func<Object, Object> map)
		{
			var copy = new UnityEvent();
			foreach (var call in persistent) copy.persistent.Add(new KeyValuePair<Object, string>(map(call.Key), call.Value));
			return copy;
		}
	}
}
