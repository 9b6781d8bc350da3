// Stand-in for the Unity player loop, for the host: the live objects, messages by name, fixed frames, coroutines,
// Invoke, the pointer with OnMouse* messages, end-of-frame destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<GameObject> building;
		static string pendingScene;
		static bool pendingAdditive;
		static float fixedTime;
		internal static Vector3 pointer;
		internal static bool held;
		static GameObject pressed;

		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => g).ToArray(); }

		internal static void Register(GameObject go)
		{
			Object.Changed();
			objects.Add(go);
			building?.Add(go);
		}

		/// <summary>Marks an object and its children as a prefab: never live, only a source for Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.isAsset = true;
			Object.Changed();
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
			return go;
		}

		internal static void Adopt(GameObject root)
		{
			var all = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
			Object.Changed();
			objects.AddRange(all);
			if (building != null) building.AddRange(all);
			else Wake(all);
		}

		internal static void Added(Component c)
		{
			Object.Changed();
			if (building == null && c is MonoBehaviour m && c.gameObject.activeInHierarchy) Wake(m);
		}

		static void Wake(IEnumerable<GameObject> list)
		{
			foreach (GameObject go in list.ToArray())
				if (go && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour m) Wake(m);
		}

		static void Wake(MonoBehaviour m)
		{
			if (!m || !m.gameObject.activeInHierarchy) return;
			if (!m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake", null);
			}
			if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			Object.Changed();
			if (building != null || go.isAsset || !objects.Contains(go)) return;
			var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject)
				.Where(g => g == go || g.activeSelf).ToList();
			if (nowActive) Wake(all);
			else
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour m)
						{
							m.coroutines.Clear();
							if (m.enabled && m.awoken) Call(m, "OnDisable", null);
						}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}

		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo mi = Find(c.GetType(), name);
			if (mi == null) return false;
			try
			{
				object result = mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is System.Collections.IEnumerator routine && c is MonoBehaviour m) m.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException);
			}
			return true;
		}

		internal static void Advance(MonoBehaviour m, Coroutine co)
		{
			co.waitingFor = null;
			while (co.stack.Count > 0)
			{
				System.Collections.IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError("Exception in coroutine of " + m.GetType().Name + ": " + e);
					break;
				}
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is System.Collections.IEnumerator nested) { co.stack.Push(nested); continue; }
				// Any other yielded value resumes on the next frame after Update; Unity resumes a
				// WaitForEndOfFrame at the end of the same frame and a WaitForFixedUpdate after
				// the next fixed step.
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				else if (y is Coroutine || y is WWW) co.waitingFor = y;
				return;
			}
			co.done = true;
			m.coroutines.Remove(co);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in objects.ToArray())
				if (go && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour m && m && m.enabled && m.gameObject.activeInHierarchy) yield return m;
		}

		static void Broadcast(string name)
		{
			foreach (MonoBehaviour m in Behaviours())
				if (m.started) Call(m, name, null);
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Step()
		{
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.unscaledTime += FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.frameCount++;
			for (bool any = true; any; )
			{
				any = false;
				foreach (MonoBehaviour m in Behaviours())
					if (!m.started && !toDestroy.Contains(m) && !toDestroy.Contains(m.gameObject)) { m.started = any = true; Call(m, "Start", null); }
			}
			fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedTime -= Time.fixedDeltaTime;
				// Only deltaTime is swapped for these FixedUpdate calls and Time.time keeps the
				// frame's value, while Unity reports Time.fixedTime as Time.time inside
				// FixedUpdate.
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Pointer();
			Broadcast("Update");
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && m) RunTimers(m);
			Broadcast("LateUpdate");
			EndOfFrame();
		}

		static void RunTimers(MonoBehaviour m)
		{
			if (m.gameObject.activeInHierarchy)
				foreach (Coroutine co in m.coroutines.ToArray())
				{
					if (co.waitUntil > Time.time || co.waitingFor is Coroutine c && !c.done || co.waitingFor is WWW w && !w.isDone) continue;
					Advance(m, co);
				}
			foreach (var due in m.invokes.Where(i => i.Value <= Time.time).ToArray())
			{
				m.invokes.Remove(due);
				Call(m, due.Key, null);
			}
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++) Step();
		}

		static void EndOfFrame()
		{
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				if (o) DestroyNow(o);
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name, pendingAdditive);
			}
		}

		static void DestroyNow(Object o)
		{
			Object.Changed();
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) ActiveChanged(go, false);
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true).Reverse())
				{
					foreach (Component c in t.gameObject.components)
					{
						if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy", null);
						c.destroyed = true;
					}
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour m && m.awoken)
				{
					if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable", null);
					Call(m, "OnDestroy", null);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void Pointer()
		{
			if (held && !wasHeld)
			{
				pressed = Pick();
				if (pressed) pressed.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			else if (held && pressed) pressed.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			else if (!held && wasHeld && pressed)
			{
				pressed.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				if (Pick() == pressed) pressed.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
				pressed = null;
			}
			wasHeld = held;
		}

		static bool wasHeld;

		static GameObject Pick()
		{
			foreach (Camera cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderByDescending(c => c.depth))
			{
				Vector2 p = cam.ScreenToWorldPoint(pointer);
				Collider2D hit = Physics2D.CollidersAt(p)
					.Where(c => c.gameObject.layer != 2)
					.OrderBy(c => c.transform.position.z)
					.ThenByDescending(c => objects.IndexOf(c.gameObject))
					.FirstOrDefault();
				if (hit) return hit.gameObject;
			}
			return null;
		}

		/// <summary>Sets the pointer (screen pixels) and whether it is held.</summary>
		public static void SetPointer(Vector2 screen, bool down)
		{
			pointer = new Vector3(screen.x, screen.y, 0);
			held = down;
		}

		/// <summary>The screen point of a world position, as seen by the main camera.</summary>
		public static Vector2 ToScreen(Vector3 world)
		{
			Camera cam = Camera.main;
			float h = cam.orthographicSize * 2, w = h * Screen.width / Screen.height;
			Vector3 c = cam.transform.position;
			return new Vector2((world.x - c.x) / w * Screen.width + Screen.width / 2f, (world.y - c.y) / h * Screen.height + Screen.height / 2f);
		}

		internal static void RequestScene(string name, bool additive)
		{
			pendingScene = name;
			pendingAdditive = additive;
		}

		/// <summary>Loads a registered scene now: unless additive, every object not kept on load is destroyed first.</summary>
		public static void LoadScene(string name, bool additive = false)
		{
			if (!SceneManager.scenes.TryGetValue(name, out Action build))
			{
				// An unknown scene only logs a plain message and returns, where Unity logs an
				// error for a scene that is not in the build.
				Debug.Log("Scene '" + name + "' is not built yet.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (go && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
				Time.timeSinceLevelLoad = 0;
				SceneManager.activeScene = name;
			}
			Debug.Log("Loaded scene " + name);
			building = new List<GameObject>();
			try { build(); }
			finally
			{
				List<GameObject> made = building;
				building = null;
				Wake(made);
			}
		}

		/// <summary>Destroys every object and sets the clock back: a fresh start for the next run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go && go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			toDestroy.Clear();
			pendingScene = null;
			pressed = null;
			held = wasHeld = false;
			fixedTime = 0;
			Time.timeScale = 1;
			Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
			Time.frameCount = 0;
			Physics2D.Reset();
		}
	}
}
