// The level as the host runs it: the daily level, its checkpoint rooms, prizes, death,
// selfie, TV and clock, achievements and cloud save; then the rules they rest on.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
	public LevelTests()
	{
		// These are static and would otherwise carry over from one fact to the next: the session's
		// unlocked achievements, the PlayerPrefsUtil cache and the in-game pop-up flag.
		Achievements.alreadyUnlockedThisSession.Clear();
		PlayerPrefsUtil.pp.Clear();
		CalendarPopUp.inGamePopupDisplayed = false;
	}

	/// <summary>The next start of the game, on the same day: everything built anew, PlayerPrefs kept.</summary>
	static void Restart()
	{
		Engine.Reset();
		Open();
	}

	/// <summary>Where the game put the player, to the unit (it may have run a frame since).</summary>
	static void At(float x, float y) { Assert.True(Vector2.Distance(new Vector2(x, y), Player.transform.position) < 3, "player at " + Player.transform.position); }

	/// <summary>
	/// The same six-digit key form as the calendar's, taken from the day the level was built for.
	/// Suffixed keys append a letter to it.
	/// </summary>
	static string Day { get { return Globals.lastPlayedDay.ToString("yyMMdd"); } }

	static string[] Chunks() { return Level.instance.levelChunks.Select(c => c.name).ToArray(); }

	/// <summary>The world height of a checkpoint's spot (0 is the start, then the rooms from the bottom).</summary>
	static float Spot(int checkpoint) { return Level.checkpoints[checkpoint].height + Level.LEVEL_OFFSET; }

	/// <summary>
	/// The first TwoChests under the checkpoint's tile map, inactive children included.
	/// </summary>
	static TwoChests Room(int checkpoint) { return Level.checkpoints[checkpoint].tilemap.GetComponentsInChildren<TwoChests>(true)[0]; }

	/// <summary>The rosette counter of the checkpoint that shows this number (15 at the bottom, 1 at the top).</summary>
	static CheckpointCounter Counter(int number)
	{
		// Checkpoints with no tile map are skipped. First throws if no room shows that number.
		return Level.checkpoints.Select(c => c.tilemap).First(t => t != null && t.checkpointNum == number).GetComponentsInChildren<CheckpointCounter>(true)[0];
	}

	/// <summary>The number that a NumberComponent shows, read back from its digit sprites.</summary>
	static int Shown(NumberComponent n)
	{
		// Walks the digit sprites from the last to the first, skipping hidden ones, so the last
		// sprite is the most significant digit. If sprite 0 shows 7 and sprite 1 shows 1, the loop
		// gives 1, then 1×10+7 = 17.
		int value = 0;
		for (int i = n.sprites.Count - 1; i >= 0; i--)
			if (n.sprites[i].GetComponent<Renderer>().enabled)
				value = value * 10 + Array.IndexOf(n.digits, n.sprites[i].GetComponent<SpriteRenderer>().sprite);
		return value;
	}

	// --- the daily level ---

	[Fact]
	public void TheDaysLevelIsTheSameEachStartAndThePlayerRunsTurnsJumpsCollectsFruitStompsAnEnemyAndScores()
	{
		Open();
		string[] chunks = Chunks();
		// Forty-nine chunks, each one named.
		Assert.Equal(49, chunks.Length);
		Assert.DoesNotContain(chunks, string.IsNullOrEmpty);

		Vector3 start = Player.transform.position;
		Do("wait 0.55");
		Assert.True(Player.transform.position.x > start.x + 40);
		// After 0.55 s of running, the player has moved more than 40 units right and picked up 4
		// fruit, and the score is still 0.
		Assert.Equal(4, Player.FruitCount);
		Assert.Equal(4, Player.fruitsPickedUp);
		Assert.Equal(0, PlayerPrefs.GetInt("currentScore"));
		Do("tap 320 400", "wait 0.25");
		Assert.True(Player.transform.position.y > start.y + 48);
		Assert.True(PlayerPrefs.GetInt("currentScore") >= 3);
		// The jump's score is at least 3, and the best score follows it.
		Assert.Equal(PlayerPrefs.GetInt("currentScore"), PlayerPrefs.GetInt("bestScore"));
		Do("wait 0.3");
		// A scale x of -1 means the player has turned.
		Assert.Equal(-1, Player.transform.localScale.x);

		Fruit big = Level.instance.chunks.First(c => c.name == "Levels/tom_tv").GetComponentsInChildren<Fruit>().First(f => f.CompareTag("LargeGem"));
		Put(big.transform.position, 0.05f);
		// The large fruit adds BIG_FRUIT_VALUE to both the held and the picked-up counts.
		Assert.Equal(4 + Globals.BIG_FRUIT_VALUE, Player.FruitCount);
		Assert.Equal(4 + Globals.BIG_FRUIT_VALUE, Player.fruitsPickedUp);

		EnemyBase enemy = GameObject.Find("SpawnedEnemies").GetComponentsInChildren<EnemyBase>(true).First(e => e.stompable);
		Put(enemy.transform.position + new Vector3(0, 20, 0), 0.15f);
		Assert.True(enemy.dead);
		Assert.False(Player.dying);

		Restart();
		// A restart on the same day builds the same chunk names in the same order.
		Assert.Equal(chunks, Chunks());
	}

	// --- checkpoints ---

	[Fact]
	public void ARoomOpensForTwentyFruitTheAdAndPurchaseChestsStayShutAndTheNextStartResumesThere()
	{
		Open();
		TwoChests room = Room(1);
		IAPChest iap = room.GetComponentInChildren<IAPChest>();
		Player.FruitCount = 19;
		// 19 fruit are not enough to open the chest.
		room.fruitChest.openChest();
		Assert.False(room.checkpointUnlocked);

		Player.FruitCount = Player.fruitsPickedUp = 23;
		// With 23 fruit, the room opens on arrival. It costs 20, leaving 3, and none of the ad or
		// purchase chests open.
		Put(new Vector3(88, Spot(1), 0), 1.4f);
		Assert.True(room.checkpointUnlocked);
		Assert.True(room.isFruitChestOpened());
		Assert.False(room.isAdChestOpened());
		Assert.False(iap.isOpened());
		Assert.NotEqual("true", PlayerPrefs.GetString("AdsRemoved"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(3, Player.FruitCount);
		// The day key with "c", "f" and "g" stores 1, 3 and 23, which the next start reads back.
		Assert.Equal(new[] { 1, 3, 23 }, new[] { "c", "f", "g" }.Select(k => PlayerPrefs.GetInt(Day + k)));

		Restart();
		At(100, Spot(1));
		Assert.Equal(3, Player.FruitCount);
		Assert.Equal(23, Player.fruitsPickedUp);
		Assert.True(Room(1).checkpointUnlocked);
		Do("wait 0.05");
		Fruit[] passed = Level.instance.chunks.Where(c => c.chunkNumber == 16).SelectMany(c => c.GetComponentsInChildren<Fruit>(true)).ToArray();
		Assert.NotEmpty(passed);
		// After resuming, every fruit in chunk 16 is inactive.
		Assert.All(passed, f => Assert.False(f.gameObject.activeSelf));
	}

	// --- prizes ---

	[Fact]
	public void RosettesAndTheTrophyWinTheDaysPrizeBankTheirCupsAndUnlockAchievements()
	{
		Open();
		Fruit[] placed = Level.instance.chunks.SelectMany(c => c.GetComponentsInChildren<Fruit>(true)).ToArray();
		// The total counts each small fruit as 1 and each large one as 5. For example, 40 small
		// and 2 large give 50.
		Assert.Equal(placed.Count(f => f.CompareTag("Gem")) + 5 * placed.Count(f => f.CompareTag("LargeGem")), Player.fruitsTotalCount);
		Put(Counter(10).transform.position, 0.05f);
		// Rosette 10 sets the day to 1 and "bb" to 1. Rosette 5 then sets it to 2 and "sb" to 1.
		Assert.Equal(new[] { 1, 1, 0 }, new[] { Day, "bb", "sb" }.Select(k => PlayerPrefs.GetInt(k)));
		Put(Counter(5).transform.position, 0.05f);
		Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { Day, "bb", "sb", "gb" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Contains("Prize Achieved / " + Day + " = 2", Log);

		Trophy trophy = Level.instance.chunks.Last().GetComponentsInChildren<Trophy>(true)[0];
		// the same finish as a run that picks up every fruit would meet it
		Trophy allFruit = UnityEngine.Object.Instantiate(Level.instance.getTilePrefab("trophy01"), trophy.transform.position + new Vector3(0, 300, 0), Quaternion.identity).GetComponent<Trophy>();
		// The player has fewer fruit than the total, so the real trophy gives 3 rather than 4.
		Assert.True(Player.fruitsPickedUp < Player.fruitsTotalCount);
		Put(trophy.transform.position, 0.05f);
		Assert.Equal(new[] { 3, 1, 0 }, new[] { Day, "gb", "fb" }.Select(k => PlayerPrefs.GetInt(k)));

		Player.fruitsPickedUp = Player.fruitsTotalCount;
		allFruit.startPressedAnimation();
		// Once every fruit is counted, the second trophy raises the day to 4 and sets "fb" to 1.
		Assert.Equal(new[] { 4, 1 }, new[] { Day, "fb" }.Select(k => PlayerPrefs.GetInt(k)));
		// Each of these five achievement ids must appear in an unlocking line of the log.
		foreach (string a in new[] { "firstbronze", "firstsilver", "firstgold", "appleaday", "checkpointcharlie" })
			Assert.Contains("unlocking: com.ralnozo.leapday." + a, Log);
	}

	// --- death, the continue pop-up and Continue ---

	[Fact]
	public void ASpikeKillsThePlayerAndContinueRespawnsAtTheHighestUnlockedCheckpoint()
	{
		Open();
		Room(1).unlockCheckpoint();
		// The lowest spike above checkpoint 1's spot, so the player dies above the unlocked room.
		GameObject spike = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().Select(b => b.gameObject)
			.Where(g => g.CompareTag("Spike") && g.transform.position.y > Spot(1)).OrderBy(g => g.transform.position.y).First();
		Put(spike.transform.position + new Vector3(0, 20, 0), 0.5f);
		Assert.True(Player.dying);
		Assert.True(Level.instance.continuePopup.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// Death pauses time, shows the continue pop-up and counts 1 death for the day.
		Assert.Equal(1, Level.instance.deathsPerDay);

		Do("tap Continue");
		Assert.False(Level.instance.continuePopup.gameObject.activeSelf);
		// Continue respawns the player at the highest unlocked checkpoint. About 0.3 s later,
		// respawning has ended and time runs again.
		At(100, Spot(1));
		Assert.True(Player.respawning);
		Do("wait 0.3");
		Assert.False(Player.respawning || Player.dying);
		Assert.Equal(1f, Time.timeScale);
	}

	// --- selfie and share ---

	[Fact]
	public void TheSelfieButtonShowsASelfieOverThePlayerAndShareHandsItsMessageToShareScreen()
	{
		// A stored latest selfie of 0 makes the button show selfieShots[0].
		PlayerPrefs.SetInt("latestSelfie", 0);
		Open();
		Do("wait 0.6", "tap SelfieButton", "wait 0.2");
		Assert.Equal(CharacterManager.instance.selfieShots[0].image, Player.selfieRenderer.sprite);
		Assert.True(Player.selfieRenderer.enabled);
		Assert.False(Player.playerRenderer.enabled);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("PauseOverlay").activeSelf);

		Do("tap Share");
		// ToShortDateString follows the current culture, so the expected text is built the same
		// way.
		Assert.Equal("Just beat " + Globals.lastPlayedDay.ToShortDateString() + " in Ralnozo's #Leapday!", ShareScreen.instance.sharedMessages.Last());
		Do("tap Back");
		Assert.Null(GameObject.Find("PauseOverlay"));
		Assert.True(Player.playerRenderer.enabled);
		Assert.Equal(1f, Time.timeScale);
	}

	// --- the TV and the clock ---

	[Fact]
	public void TheTvShowsTomorrowsThemeAndTheClockCountsDownToMidnight()
	{
		Open();
		// The clock is read between these two times, so the expected seconds lie between the
		// values for after and before.
		DateTime before = DateTime.Now;
		Do("wait 0.05");
		DateTime after = DateTime.Now;
		Tv tv = Find<Tv>();
		string tomorrow = Level.instance.GetThemePrefix(Level.instance.CalculateTheme(Globals.lastClickedDay.AddDays(1)));
		Assert.Equal(tomorrow, tv.anim.animationSprites[0].name);
		Assert.Equal(tv.tomorrowSprite, tv.anim.animationSprites.Last());

		NewLevelClock clock = Find<NewLevelClock>();
		int shown = Shown(clock.hours) * 3600 + Shown(clock.minutes) * 60 + Shown(clock.seconds);
		// Seconds from t to 23:59:59 of t's day. At 23:00:00, this is 3599.
		Func<DateTime, int> left = t => (int)(t.Date.AddSeconds(86399) - t).TotalSeconds;
		// The lower bound is one second lower than the value at after, which allows for
		// truncation.
		Assert.InRange(shown, left(after) - 1, left(before));

		// below a checkpoint's sign, within its clock band, the clock is shown once and stays (room 13: room 14 is two chunks below)
		CheckpointSign sign = Level.checkpoints.Select(c => c.tilemap).First(t => t != null && t.checkpointNum == 13).GetComponentsInChildren<CheckpointSign>(true)[0];
		// Counted before the loop, so only messages set while the player stands under the sign
		// count.
		int shared = Count("SETTING SHARE MESSAGE:");
		for (int i = 0; i < 30; i++)
		{
			// The player is put 80 units below room 13's sign every frame for 30 frames, so the
			// clock shows and stays shown.
			Player.transform.position = sign.transform.position - new Vector3(0, 80, 0);
			Engine.Step();
		}
		Assert.True(clock.Down);
		Assert.InRange(Count("SETTING SHARE MESSAGE:") - shared, 1, 2);
	}

	// --- achievements ---

	[Fact]
	public void AchievementsAreUnlockedOnceAndReportedToTheServices()
	{
		Open();
		// The player passes 200 units above each counter without touching it, which earns the two
		// "don't" achievements.
		Put(Counter(10).transform.position + new Vector3(0, 200, 0), 0.1f);
		Put(Counter(5).transform.position + new Vector3(0, 200, 0), 0.1f);
		Assert.Equal(1, Count("unlocking: com.ralnozo.leapday.dontcheckin"));
		Assert.Equal(1, Count("unlocking: com.ralnozo.leapday.dontgetthecheck"));
		// Each is reported once, under its entry in the android_achievements table.
		Assert.Equal(1, Count("GameServices: ReportAchievement " + Achievements.android_achievements[(int)Achievements.ACHIEVEMENT.DONT_CHECK_IN]));
		Assert.Equal(1, Count("GameServices: ReportAchievement " + Achievements.android_achievements[(int)Achievements.ACHIEVEMENT.DONT_GET_THE_CHECK]));
	}

	// --- cloud save ---

	[Fact]
	public void TheDaysProgressGoesToTheCloudSaveAndAStartOnANewDeviceMergesIt()
	{
		Open();
		Player.FruitCount = Player.fruitsPickedUp = 23;
		Room(1).fruitChest.openChest();
		Assert.True(Room(1).checkpointUnlocked);
		// The opened room is written to the cloud save file as the day key with "c" and its value
		// between "#" marks.
		Assert.Contains(Day + "c#1#", System.IO.File.ReadAllText(GameServices.path));

		// a new device: a fresh PlayerPrefs file, the same cloud save
		Engine.Reset();
		// The old PlayerPrefs file is removed and a new temporary path is used, and the cache is
		// cleared, so the next Open has only the cloud save to read from.
		System.IO.File.Delete(PlayerPrefs.path);
		PlayerPrefs.path = System.IO.Path.GetTempFileName();
		PlayerPrefsUtil.pp.Clear();
		Open();
		Assert.Contains("HAS |", Log);
		// After the merge, the three suffixed keys and the resumed position and fruit match the
		// first device.
		Assert.Equal(new[] { 1, 3, 23 }, new[] { "c", "f", "g" }.Select(k => PlayerPrefs.GetInt(Day + k)));
		At(100, Spot(1));
		Assert.Equal(3, Player.FruitCount);
		Assert.Equal(23, Player.fruitsPickedUp);
	}

	// --- the rules ---

	[Fact]
	public void TheChunkListHoldsEveryMasterListDatedOnOrBeforeTheDay()
	{
		var level = new Level();
		Func<DateTime, int> listed = day =>
		{
			// Sets the global day, then rebuilds the list and returns its size.
			Globals.lastPlayedDay = day;
			level.createChunkListFromMaster();
			return level.ChunksList.Count;
		};
		// Lists with no chunks are left out. Comparing the six-digit strings as integers follows
		// date order within one century.
		Func<DateTime, int> expected = day => level.masterChunks
			.Where(l => l.chunks != null && (l.minDate == "*" || int.Parse(l.minDate) <= int.Parse(day.ToString("yyMMdd")))).Sum(l => l.chunks.Count);
		int launch = level.masterChunks.Where(l => l.minDate == "*").Sum(l => l.chunks.Count);
		// The day before UPDATE2_DATE lists only the "*" chunks. On that date, the UPDATE_2 list
		// is added to them.
		Assert.Equal(launch, listed(Globals.UPDATE2_DATE.AddDays(-1)));
		Assert.Equal(launch + level.masterChunks.First(l => l.version == Level.UPDATE_INDICATOR.UPDATE_2).chunks.Count, listed(Globals.UPDATE2_DATE));
		Assert.Equal(expected(DateTime.Now), listed(DateTime.Now));
		// Today lists more chunks than the day before the Christmas update.
		Assert.True(listed(DateTime.Now) > listed(Globals.UPDATE8_CHRISTMAS_DATE.AddDays(-1)));
	}

	[Fact]
	public void TheThemeCyclesThroughTheLatestUpdatesListAndValentinesDayIsTheCastle()
	{
		var level = new Level {
			Update2_BackgroundThemes = new[] { Level.Theme.Forest, Level.Theme.Magma },
			Update3_BackgroundThemes = new[] { Level.Theme.Windy },
			Update4_BackgroundThemes = new[] { Level.Theme.Desert },
			Update6_BackgroundThemes = new[] { Level.Theme.Spooky },
			Update8_BackgroundThemes = new[] { Level.Theme.Snow, Level.Theme.City, Level.Theme.Beach } };
		Globals.firstDay = new DateTime(2016, 5, 11);
		// Eleven days after firstDay, before any update list applies, the theme is number 1.
		Assert.Equal((Level.Theme)1, level.CalculateTheme(new DateTime(2016, 5, 22)));
		// The results agree with counting days from each update's date into its list. 3 mod 2 = 1
		// gives Magma, and 5 mod 3 = 2 gives Beach. A one-theme list always gives that theme.
		Assert.Equal(Level.Theme.Magma, level.CalculateTheme(Globals.UPDATE2_DATE.AddDays(3)));
		Assert.Equal(Level.Theme.Windy, level.CalculateTheme(Globals.UPDATE3_DATE));
		Assert.Equal(Level.Theme.Desert, level.CalculateTheme(Globals.UPDATE4_DATE.AddDays(20)));
		Assert.Equal(Level.Theme.Spooky, level.CalculateTheme(Globals.UPDATE6_DATE));
		Assert.Equal(Level.Theme.Beach, level.CalculateTheme(Globals.UPDATE8_CHRISTMAS_DATE.AddDays(5)));
		// Valentine's Day gives Castle, whatever the update lists hold.
		Assert.Equal(Level.Theme.Castle, level.CalculateTheme(new DateTime(2019, 2, 14)));
	}

	[Fact]
	public void TheLevelHasFortyNineSlotsWithACheckpointEveryThreeTheTvAndTheFinishAtTheTop()
	{
		var level = new Level();
		level.fillBaseChunks();
		Level.CHUNK_DEF[] slots = level.newLevelChunks;
		Assert.Equal(49, slots.Length);
		// Slot 3, then 7, 10, and so on up to 46. That is 1 + 14 = 15 checkpoints, numbered 15 at
		// slot 3 down to 1 at slot 46.
		int[] checkpoints = new[] { 3 }.Concat(Enumerable.Range(0, 14).Select(i => 7 + 3 * i)).ToArray();
		Assert.Equal(checkpoints, slots.Select((s, i) => i).Where(i => slots[i].isCheckpoint));
		Assert.Equal(Enumerable.Range(1, 15).Reverse(), checkpoints.Select(i => slots[i].checkpointNumber));
		Assert.All(checkpoints, i => Assert.Equal("Levels/checkpoint", slots[i].name));
		Assert.Equal("Levels/tom_tv", slots[5].name);
		Assert.Equal("Levels/finish2", slots[48].name);
		// The medium chunks fill slots 8 to 42, skipping every checkpoint slot (i - 7 divisible by
		// 3). So 8, 9, 11, 12 and so on up to 41, 42.
		Assert.Equal(Enumerable.Range(8, 35).Where(i => (i - 7) % 3 != 0), level.medChunksUnused.Select(c => c.index));
		// Each medium chunk carries the number of the nearest checkpoint below it. Slot 8 carries
		// 14, from slot 7.
		Assert.All(level.medChunksUnused, c => Assert.Equal(slots.Take(c.index).Last(s => s.isCheckpoint).checkpointNumber, c.checkpointNumber));

		PlayerPrefs.SetString("AdsRemoved", "true");
		level.fillBaseChunks();
		// With ads removed, the top checkpoint slot, 46, uses the premium chunk.
		Assert.Equal("Levels/checkpoint_premium", level.newLevelChunks[46].name);
	}

	[Fact]
	public void ATileMapReadsNamedCountedAndRotatedTilesRowByRowFromTheTopAndItsEnemies()
	{
		Open();
		GameObject go = Scenes.Make("test chunk", new Vector3(0, 1000, 0));
		TileMap map = go.AddComponent<TileMap>();
		map.level = Level.instance;
		// The level is 3 wide and 6 high, and tiles are 16 units. The top row sits at 1000 + 5×16
		// = 1080 for a tile's bottom, and the tile names read 1096. The enemy comes from the
		// <enemy> element: sx 2 and sy 1 give 32, 1080.
		map.LoadLevelFromData("<level w=\"3\" h=\"6\"><active>tile01:2,-:2,spike01@90,ennemy0</active>"
			+ "<enemy sx=\"2\" sy=\"1\" properties=\"cactusmed\"/></level>", 0);
		map.InstantiateWholeLevelFromTileMap();
		Assert.Equal(new[] { "tile01(Clone) (0, 1096)", "tile01(Clone) (16, 1096)", "spike01(Clone) (32, 1080)" },
			go.transform.Cast<Transform>().Select(t => t.name + " (" + t.position.x + ", " + t.position.y + ")"));
		// A rotation of 90 in the tile list appears as a z euler of 270, which is -90 after
		// subtracting 360.
		Assert.Equal(-90f, go.transform.GetChild(2).rotation.eulerAngles.z - 360f, 1);
		Assert.Equal(new Vector2(32, 1080), (Vector2)map.enemiesInThisChunk.Single().transform.position);
		Assert.Equal(LevelTiles.Enemy + "(Clone)", map.enemiesInThisChunk[0].name);
		// 6 rows × 16 units = 96. The checkpoint chunk name makes the height 16.
		Assert.Equal(96f, map.getHeight());
		map.setChunkName("Levels/checkpoint");
		Assert.Equal(16f, map.getHeight());
	}

	[Fact]
	public void ATileMapPlacedTileByTileSpawnsFifteenEnemiesAndTellsWhichOfThemAreAlive()
	{
		Open();
		GameObject bat = Scenes.Prefab("bat");
		bat.AddComponent<NewEnemyBase>();
		EnemyInstancer.instance.preselectedEnemies.Add(bat);
		TileMap map = Scenes.Make("test chunk", new Vector3(0, 1000, 0)).AddComponent<TileMap>();
		map.level = Level.instance;
		// i % 3 is the column and 1 + i / 3 the row, so i = 14 sits at column 2, row 5. Slot 0
		// holds the bat and the rest hold the default enemy.
		string enemies = string.Concat(Enumerable.Range(0, 15).Select(i => "<enemy sx=\"" + i % 3 + "\" sy=\"" + (1 + i / 3)
			+ "\" properties=\"" + (i == 0 ? "bat" : LevelTiles.Enemy) + "\"/>"));
		map.LoadLevelFromData("<level w=\"3\" h=\"6\"><active>tile01:3,ennemy0:15</active>" + enemies + "</level>", 0);
		Do("wait 1");
		// The map disables itself once all tiles and enemies are placed.
		Assert.False(map.enabled);
		Assert.Equal(15, map.enemiesInThisChunk.Count);

		// the newer enemies (NewEnemyBase) answer alive or dead as the others do
		int batAt = map.enemiesInThisChunk.FindIndex(e => e.GetComponent<NewEnemyBase>() != null);
		int cactusAt = batAt == 0 ? 1 : 0;
		map.enemiesInThisChunk[cactusAt].GetComponent<EnemyBase>().dead = true;
		Assert.Equal(Enumerable.Range(0, 15).Where(i => i != cactusAt), map.getListOfIndexesEnemiesNotDead());
		Assert.True(map.isEnemyAtIndexAlive(batAt));
		map.enemiesInThisChunk[batAt].GetComponent<NewEnemyBase>().dead = true;
		Assert.False(map.isEnemyAtIndexAlive(batAt));
		Assert.DoesNotContain(batAt, map.getListOfIndexesEnemiesNotDead());
	}

	[Fact]
	public void APathAskedBeforeItsFirstSegmentGetsTheFirstSegmentsDirection()
	{
		TileMap map = new GameObject("chunk").AddComponent<TileMap>();
		RalnozoPath path = new RalnozoPath();
		path.processPoints(map, "[0,0]>[2,0]");
		// Index -1 asks for the direction before the first segment. Both paths start with [0,0] to
		// [2,0], which gives (1, 0).
		Assert.Equal(new Vector2(1, 0), path.getNormalizedDirectionOfSegment(-1, true));
		path = new RalnozoPath();
		path.processPoints(map, "[0,0]>[2,0]>[2,2]");
		Assert.Equal(new Vector2(1, 0), path.getNormalizedDirectionOfSegment(-1, true));
	}

	[Fact]
	public void OnlineLevelsSkipAChunkTheServerCannotGiveKeepTheOthersAndFinishLoading()
	{
		// a server on 127.0.0.1 that lists two chunks, serves the first and answers 404 for the second
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		string before = WWW.server;
		WWW.server = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
		Task.Run(async () =>
		{
			while (true)
			{
				using TcpClient client = await listener.AcceptTcpClientAsync();
				NetworkStream s = client.GetStream();
				byte[] request = new byte[4096];
				// Only the first read is examined. It holds at least one byte, and in practice the
				// request line with the path.
				string path = Encoding.ASCII.GetString(request, 0, await s.ReadAtLeastAsync(request, 1, false));
				string body = path.Contains("items.php") ? "s8_kept s8_gone" : path.Contains("s8_kept") ? "<level w=\"1\" h=\"1\"><active>tile01</active></level>" : null;
				// Content-Length is body.Length, and that matches the ASCII byte count for these
				// bodies.
				await s.WriteAsync(Encoding.ASCII.GetBytes(body == null ? "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"
					: "HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body));
			}
		});
		try
		{
			OnlineLevel.allLevelsLoaded = false;
			OnlineLevel online = new GameObject("Level").AddComponent<OnlineLevel>();
			online.StartCoroutine(online.Load());
			Do("wait 0.5");
			Assert.True(OnlineLevel.allLevelsLoaded);
			// The chunk that got a 404 is dropped, and loading still finishes with the one chunk
			// that was served.
			Assert.Equal(new[] { "s8_kept" }, Enumerable.Range(0, online.GetLevelCount()).Select(online.GetLevelName));
		}
		finally
		{
			// The listener is stopped and the server address restored even if an assert fails.
			listener.Stop();
			WWW.server = before;
		}
	}

	[Fact]
	public void TheTenthCheckpointGivesBronzeTheFifthSilverAndTheOthersNothing()
	{
		GameObject sign = LevelTiles.Create().tiles.First(t => t.name == "checkpoint_01");
		CheckpointCounter counter = UnityEngine.Object.Instantiate(sign).GetComponentInChildren<CheckpointCounter>();
		counter.SetRosetteNumber(10);
		// Rosette 10 sets the bronze flag, the bronze sprites and a visible trophy. Rosette 5
		// switches to silver and clears the bronze flag.
		Assert.True(counter.BronzeShare && !counter.SilverShare && counter.trophy.enabled);
		Assert.Equal(new[] { counter.bronzeBunting, counter.bronzeRosette, counter.bronzeTrophy }, new[] { counter.bunting.sprite, counter.rosette.sprite, counter.trophy.sprite });
		counter.SetRosetteNumber(5);
		Assert.True(counter.SilverShare && !counter.BronzeShare);
		Assert.Equal(new[] { counter.silverBunting, counter.silverRosette, counter.silverTrophy }, new[] { counter.bunting.sprite, counter.rosette.sprite, counter.trophy.sprite });
		counter = UnityEngine.Object.Instantiate(sign).GetComponentInChildren<CheckpointCounter>();
		counter.SetRosetteNumber(7);
		// A fresh sign set to 7 has no flag and no trophy, and its number component shows 7.
		Assert.False(counter.SilverShare || counter.BronzeShare || counter.trophy.enabled);
		Assert.Equal(7, Shown(counter.GetComponent<NumberComponent>()));
	}
}
