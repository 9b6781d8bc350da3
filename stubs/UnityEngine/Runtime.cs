// Stand-in for Unity's small runtime services: Time, Input, Screen, Application, Debug, Gizmos, GUI, attributes,
// LayerMask, SystemInfo, PlayerPrefs (kept in a file), Resources (text assets from src's Resources folders), WWW (HTTP GET)
// and the scene registry the host fills.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
		public static float unscaledDeltaTime { get; internal set; } = Engine.FrameTime;
		public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Input
	{
		/// <summary>
		/// Only button 0 is reported here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Engine.held; }
		public static Vector3 mousePosition { get { return Engine.pointer; } }
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	public static class Application
	{
		public static int targetFrameRate = 60;
		/// <summary>
		/// Unity reads this from the player settings; this stub returns a fixed string.
		/// </summary>
		public static string bundleIdentifier { get { return "com.dailyplatformer.game"; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static void LoadLevel(string name) { Engine.RequestScene(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestScene(name, true); }
		/// <summary>
		/// Unity opens the URL with the system; this stub only logs it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// These draw nothing here, whereas Unity draws the lines in the scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState { public Color textColor; }

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
	}

	public static class GUI
	{
		public static void Label(Rect r, string text, GUIStyle style) { }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

	public struct LayerMask
	{
		/// <summary>
		/// Unity takes layer names from the project settings; here they are a fixed table, and
		/// unnamed slots give an empty string from LayerToName.
		/// </summary>
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			string[] known = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
				"player", "scenery", "CloudPlatform", "death", "deadly", "enemy", "passableEnemy", "fruit", "heels" };
			known.CopyTo(names, 0);
		}

		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int i) { return new LayerMask { value = i }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
			return mask;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.GetHashCode().ToString("x8"); } }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	/// <summary>PlayerPrefs kept in a file: its path is the setting PLAYERPREFS_FILE (default playerprefs.txt in the working folder).</summary>
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, string>();
				loadedFrom = path;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = "i" + value; }
		public static void SetString(string key, string value) { Values[key] = "s" + value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
		}

		/// <summary>
		/// Only this call writes the file; Unity also writes PlayerPrefs on its own when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(path, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
	}

	/// <summary>Text assets from the folders named Resources (copied beside the program), blank sprites, and what the host registers.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static string[] folders;

		public static void Register(string path, Object asset) { registered[path] = asset; }

		public static Object Load(string path, Type t)
		{
			if (registered.TryGetValue(path, out Object o) && t.IsInstanceOfType(o)) return o;
			// Any sprite path gives a new blank sprite, even with no asset behind it, where Unity
			// returns null for a missing resource.
			if (t == typeof(Sprite)) return new Sprite { name = Path.GetFileName(path) };
			if (t != typeof(TextAsset)) return null;
			folders = folders ?? Directory.GetDirectories(AppContext.BaseDirectory, "Resources", SearchOption.AllDirectories);
			foreach (string folder in folders)
				foreach (string ext in new[] { ".xml", ".txt" })
				{
					string file = Path.Combine(folder, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				}
			return null;
		}
	}

	/// <summary>An HTTP GET. The setting UPDATE_SERVER (e.g. http://127.0.0.1:8080) points every http(s) URL's host at that server.</summary>
	public class WWW
	{
		public static string server = Environment.GetEnvironmentVariable("UPDATE_SERVER") ?? "http://127.0.0.1:8080";
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task<string> request;

		public WWW(string url)
		{
			if (url.StartsWith("file://")) request = Task.Run(() => File.ReadAllText(url.Substring(7)));
			else
			{
				if (!string.IsNullOrEmpty(server)) url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
				request = client.GetStringAsync(url);
			}
		}

		/// <summary>A frame that asks waits for the answer (the server is on this machine), so frames run fast stay in step.</summary>
		public bool isDone
		{
			get
			{
				((IAsyncResult)request).AsyncWaitHandle.WaitOne();
				return true;
			}
		}

		public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }

		public string error
		{
			get { return request.IsFaulted ? request.Exception.InnerException.Message : request.IsCanceled ? "timed out" : null; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scenes that the host registers, by name, for Application.LoadLevel.</summary>
	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string activeScene { get; internal set; }
		public static void Register(string name, Action build) { scenes[name] = build; }
	}
}
