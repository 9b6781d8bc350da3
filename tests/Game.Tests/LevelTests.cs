using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
	static Level Open()
	{
		Program.Start("TitleScreen");
		Engine.LoadScene("Level");
		Engine.Step();
		return Level.instance;
	}

	[Fact]
	public void Scratch()
	{
		var sw = Stopwatch.StartNew();
		Program.Start("Level");
		long t1 = sw.ElapsedMilliseconds;
		Do("wait 0.5");
		long t2 = sw.ElapsedMilliseconds;
		var o = new System.Text.StringBuilder();
		o.AppendLine("load " + t1 + " wait0.5 " + (t2 - t1));
		Level level = Level.instance;
		for (int i = 0; i < level.levelChunks.Count; i++) o.AppendLine(i + " " + level.levelChunks[i].name + " cp=" + level.levelChunks[i].isCheckpoint + " n=" + level.levelChunks[i].checkpointNumber + " end=" + level.levelChunks[i].isEndchunk);
		foreach (Transform c in GameObject.Find("Levels").transform)
		{
			TileMap tm = c.GetComponent<TileMap>();
			o.AppendLine("CHUNK " + c.name + " y=" + c.position.y + " h=" + (tm ? tm.getHeight() : -1) + " cpNum=" + (tm ? tm.checkpointNum : -1) + " chunkNumber=" + (tm ? tm.chunkNumber : -1) + " kids=" + c.childCount);
			foreach (Transform k in c)
				if (k.name != "tile01(Clone)")
					o.AppendLine("   " + k.name + " " + k.position + " " + k.gameObject.activeSelf + " tag=" + k.tag);
		}
		foreach (Transform e in GameObject.Find("SpawnedEnemies").transform) o.AppendLine("ENEMY " + e.name + " " + e.position);
		o.AppendLine("player " + Player.instance.transform.position + " cam " + Camera.main.transform.position);
		File.WriteAllText("/tmp/lt/map.txt", o.ToString());
		File.WriteAllText("/tmp/lt/log.txt", Log);
	}

	[Fact]
	public void Bot()
	{
		Open();
		var o = new System.Text.StringBuilder();
		Player p = Player.instance;
		var r = new System.Random(1);
		float maxY = -9000; int deaths = 0;
		for (int i = 0; i < 400; i++)
		{
			var rb = p.GetComponent<Rigidbody2D>();
			if (Mathf.Abs(rb.velocity.y) < 0.01f && r.NextDouble() < 0.4) Do("tap 320 400"); else Do("wait 0.1");
			if (p.transform.position.y > maxY) { maxY = p.transform.position.y; }
			if (i % 10 == 0) o.AppendLine(i + " " + p.transform.position + " fruit=" + p.FruitCount + " max=" + maxY + " deaths=" + deaths + " score=" + PlayerPrefs.GetInt("currentScore"));
			if (p.dying) { o.AppendLine("DYING at " + p.transform.position); Do("wait 1"); }
			if (Level.instance.continuePopup.gameObject.activeSelf) { deaths++; Do("tap Continue", "wait 0.5"); o.AppendLine("continued " + p.transform.position); }
		}
		File.WriteAllText("/tmp/lt/bot.txt", o.ToString());
		File.WriteAllText("/tmp/lt/botlog.txt", Log);
	}
}
