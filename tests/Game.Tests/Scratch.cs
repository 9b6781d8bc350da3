using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
public class ScratchTests : Play
{
	[Fact]
	public void Timing()
	{
		UnityEngine.SceneManagement.SceneManager.Register("Boot", () => Scenes.Persistent(false));
		Engine.LoadScene("Boot"); Engine.LoadScene("Level"); Engine.Step();
		var e = typeof(Engine);
		var objs = (System.Collections.IList)e.GetField("objects", BindingFlags.NonPublic|BindingFlags.Static).GetValue(null);
		string r = "level objects " + objs.Count;
		Engine.LoadScene("Calendar", true); Engine.Step();
		r += " with calendar " + objs.Count;
		Time.timeScale = 0;
		var bc = e.GetMethod("Broadcast", BindingFlags.NonPublic|BindingFlags.Static);
		var beh = e.GetMethod("Behaviours", BindingFlags.NonPublic|BindingFlags.Static);
		var rt = e.GetMethod("RunTimers", BindingFlags.NonPublic|BindingFlags.Static);
		var sw = Stopwatch.StartNew();
		for (int i = 0; i < 60; i++) ((System.Collections.Generic.IEnumerable<MonoBehaviour>)beh.Invoke(null, null)).Count();
		r += $"; 60x Behaviours: {sw.ElapsedMilliseconds} ms"; sw.Restart();
		for (int i = 0; i < 60; i++) bc.Invoke(null, new object[] { "Update" });
		r += $"; 60x Update: {sw.ElapsedMilliseconds} ms"; sw.Restart();
		var all = objs.Cast<GameObject>().ToArray();
		for (int i = 0; i < 60; i++) foreach (GameObject go in all) foreach (Component c in go.GetComponents<Component>()) if (c is MonoBehaviour m && m) rt.Invoke(null, new object[] { m });
		r += $"; 60x timers: {sw.ElapsedMilliseconds} ms"; sw.Restart();

		Engine.Run(1);
		r += $"; 60 steps: {sw.ElapsedMilliseconds} ms";
		var call = e.GetMethod("Call", BindingFlags.NonPublic|BindingFlags.Static);
		var per = new System.Collections.Generic.Dictionary<string, long>();
		var list = ((System.Collections.Generic.IEnumerable<MonoBehaviour>)beh.Invoke(null, null)).ToList();
		for (int i = 0; i < 30; i++) foreach (var m in list) { var t = Stopwatch.StartNew(); call.Invoke(null, new object[] { m, "Update", null }); per[m.GetType().Name] = per.GetValueOrDefault(m.GetType().Name) + t.ElapsedTicks; }
		r += "\n" + string.Join("\n", per.OrderByDescending(kv => kv.Value).Take(10).Select(kv => kv.Key + " " + kv.Value * 1000 / Stopwatch.Frequency / 30 + " ms/frame"));
		System.IO.File.WriteAllText("/tmp/timing.txt", r);
	}
}
