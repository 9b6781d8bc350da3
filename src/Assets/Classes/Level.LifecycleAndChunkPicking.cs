/*
 * Builds and runs one day's vertical level: the day picks the random seed and the visual theme,
 * and chunk names are sorted into difficulty pools. Tile-map chunks are stacked upward at
 * lastHeight and switched on or off each frame by their distance from the camera and the player.
 * Checkpoints live in a static list and can be unlocked, saved and used to respawn. Start must run
 * after Awake, which resets lastHeight. Start builds the pools, places Chunk_0 at the origin, then
 * adds three full chunks. getNewChunkName and getChunkName draw names from the pools, moving each
 * pick to a used list that is recycled once the pool runs dry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Threading;
using DG.Tweening;

public partial class Level : MonoBehaviour 
{
	/// <summary>
	/// When true, chunks come from OnlineLevel and Update keeps appending partial chunks; when
	/// false, Start builds the pools from the master list instead.
	/// </summary>
	public static bool LOAD_FROM_SERVER = false;

	/// <summary>
	/// Countdown that starts at maxCheckpointNumber in Start and falls through
	/// getCheckpointNumberAndDecrease; getNewChunkName uses it to choose easy, hard-biased or
	/// weighted chunks.
	/// </summary>
	public static int checkpointNumber = 0;

	/// <summary>
	/// Static, so it survives scene reloads; Start clears it before adding the first checkpoint.
	/// </summary>
	public static List<CHECKPOINT_DEF> checkpoints = new List<CHECKPOINT_DEF>();

	/// <summary>
	/// Y of the top of the highest placed chunk, where the next chunk is put; Awake sets it back to
	/// zero on each scene load because it is static.
	/// </summary>
	public static float lastHeight = 0f;

	/// <summary>
	/// Distance used both to hide far chunks in Update and as the look-ahead for streaming new
	/// chunks.
	/// </summary>
	public static float chunkMaxSize = 1250f;

	public List<string> ChunksList { get { return chunksList; } }

	void Awake()
	{
		lastHeight = 0;

		Application.targetFrameRate = 60;

		// The seed depends only on the day number, so the same day gets the same seed.
		CustomRandom.SetSeed( DateUtils.GetDayNumber() + 10 );

		currentTheme = CalculateTheme( Globals.lastPlayedDay );

		// While an update popup is pending, the settings button is blocked and the popup opens
		// half a second later; the false argument makes that delay follow Time.timeScale.
		if (UpdateChecker.instance != null && UpdateChecker.instance.IsThereVersionDiff ()) {

			UpdateChecker.instance.ShowingPopupOnStart = true;
			Globals.canPressCOG = false;

			DOVirtual.DelayedCall (0.5f, () => {

				UpdateChecker.instance.ShowUpdatePopup ();

			}, false);
		}

		Debug.Log("### LEVEL THEME:" + currentTheme);

		levels				= GameObject.Find("Levels");
		backgroundsContainer		= GameObject.Find("BackgroundsContainer");
		additionalFixableStuff = GameObject.Find ("AdditionalFixableStuff");
		spawnedEnemies = GameObject.Find ("SpawnedEnemies");

		PlayerPrefs.SetInt("sessionCount", PlayerPrefs.GetInt("sessionCount", 0) + 1);
		PlayerPrefs.Save();

		instance = this;
	}

	/// <summary>
	/// Chooses the theme for a date. Feb 14 always gives Castle. Otherwise update dates are checked
	/// newest first, and the days since the matching update, modulo that update's theme array
	/// length, pick the entry. Example: 10 days after UPDATE6_DATE with 4 themes gives index 10 % 4
	/// = 2. Dates before UPDATE2_DATE use days since firstDay modulo 10, cast to Theme.
	/// </summary>
	public Theme CalculateTheme(DateTime dateSeed)
	{
		TimeSpan diff1 = dateSeed - Globals.firstDay; 
		int dlt = diff1.Days; 

		string ds = dateSeed.ToString("yyMMdd");

		if ( dateSeed.Day == 14 && dateSeed.Month == 2 ) {
			return Theme.Castle;
		}

		Debug.Log ("### ds:" + ds);

		// Dates are compared as yyMMdd integers, so ordering holds only for dates within one
		// century.
		if ( int.Parse( Globals.UPDATE8_CHRISTMAS_DATE.ToString("yyMMdd") ) <= int.Parse(ds) ) {
			TimeSpan diff8 = dateSeed - Globals.UPDATE8_CHRISTMAS_DATE; 
			dlt = diff8.Days; 
			Debug.Log ("### dlt:" + dlt);
			dlt = dlt % Update8_BackgroundThemes.Length;

			return Update8_BackgroundThemes[ dlt];
		} else if ( int.Parse( Globals.UPDATE6_DATE.ToString("yyMMdd") ) <= int.Parse(ds) ) {
			TimeSpan diff6 = dateSeed - Globals.UPDATE6_DATE; 
			dlt = diff6.Days; 
			dlt = dlt % Update6_BackgroundThemes.Length;

			return Update6_BackgroundThemes[ dlt];
		} 
		else if ( int.Parse( Globals.UPDATE4_DATE.ToString("yyMMdd") ) <= int.Parse(ds) ) {
			TimeSpan diff4 = dateSeed - Globals.UPDATE4_DATE; 
			dlt = diff4.Days; 
			dlt = dlt % Update4_BackgroundThemes.Length;

			return Update4_BackgroundThemes[ dlt];
		} else if ( int.Parse( Globals.UPDATE3_DATE.ToString("yyMMdd") ) <= int.Parse(ds) ) {
			TimeSpan diff3 = dateSeed - Globals.UPDATE3_DATE; 
			dlt = diff3.Days; 
			dlt = dlt % Update3_BackgroundThemes.Length;

			return Update3_BackgroundThemes[ dlt];
		} else if ( int.Parse( Globals.UPDATE2_DATE.ToString("yyMMdd") ) <= int.Parse(ds) ) {
			TimeSpan diff2 = dateSeed - Globals.UPDATE2_DATE; 
			dlt = diff2.Days; 
			dlt = dlt % Update2_BackgroundThemes.Length;

			return Update2_BackgroundThemes[ dlt];
		}

		return (Theme) (dlt % 10);
	}

	/// <summary>
	/// Places the chunk at currentChunkIndex on top of the stack and advances the index; the name
	/// parameter is not read.
	/// </summary>
	private void AddChunk( bool partialyInstatiated, string name )
	{
		// if we want to stop
		if ( stopGeneratingChunks ) {
			return;
		}

		CHUNK_DEF chunkDef = levelChunks[currentChunkIndex];

		// instantiate gameobjecr
		GameObject go			= new GameObject( chunkDef.name );
		go.transform.SetParent( levels.transform );

		// create tilemap component
		TileMap tileMap					= go.AddComponent<TileMap>();
		tileMap.level					= this;

		tileMap.chunkNumber = levelChunks[currentChunkIndex].checkpointNumber;

		if ( currentChunkIndex < levelChunks.Count  ) 
		{
			// go to the next chunk
			CHUNK_DEF t			= levelChunks[currentChunkIndex++];

			// Once a finish chunk has been consumed, every later AddChunk call returns at once.
			if ( t.name == "Levels/finish"  || t.name == "Levels/finish2" ) {
				stopGeneratingChunks = true;
			}

			if ( t.isCheckpoint == false ) 
			{

				// get tilemap
				tileMap.LoadLevel( t.name, lastHeight );

				tileMap.setChunkName( t.name);

				tileMap.endChunk = t.isEndchunk;

				if ( Globals.debugON ) {
					GameObject cn				= Instantiate( chunkNumberPrefab );
					cn.transform.SetParent( levels.transform );
					cn.transform.position		= new Vector3( 16, lastHeight - 8000f, -20 );

					TextMesh tm					= cn.GetComponent<TextMesh>();
					tm.text						= t.name;
				}
				
			} else {

				tileMap.LoadLevel( t.name, lastHeight );

				tileMap.setChunkName( t.name );
				// A checkpoint chunk registers a locked checkpoint 96 units above its base.
				AddCheckpoint( lastHeight + 96, false, tileMap );

				tileMap.checkpointNum = t.checkpointNumber;

				if ( Globals.debugON ) {

					GameObject cn				= Instantiate( chunkNumberPrefab );
					cn.transform.SetParent( levels.transform );
					cn.transform.position		= new Vector3( -32, lastHeight , -20 );

					TextMesh tm					= cn.GetComponent<TextMesh>();
					tm.text						= "CHECKPOINT";

				}
			}


		} else {
			return;
		}

		// Positioned at the old lastHeight before lastHeight grows, so chunks sit end to end.
		go.transform.localPosition = new Vector3( 0, lastHeight, 0);

		// we need to instantiate all (true) or only checkpoint (false)
		if ( partialyInstatiated == false ) 
		{
			// if true then instantiate whole level
			tileMap.InstantiateWholeLevelFromTileMap();
			
		}

		// add chunk to list
		chunks.Add(tileMap);

		numberOfChunksGenerated++;

		// add height of current level for next one
		lastHeight	+= tileMap.getHeight();

	}

	/// <summary>
	/// Runs as a coroutine so server loading can take several frames before chunks are placed.
	/// </summary>
	IEnumerator Start()
	{

		string musicName = getMusicNameForTheme();
		if ( !string.IsNullOrEmpty( musicName ) ) {
			SoundManager.instance.playMusic( musicName, 0, 0);
			SoundManager.instance.tweenMusicVolume(1f, 10f);
			SoundManager.instance.tweenLowPass(22000, 0.1f);
		}

		checkpoints.Clear();

		stopGeneratingChunks=false;

		numberOfChunksGenerated = 0;

		// The countdown restarts from the top for each scene load.
		checkpointNumber = maxCheckpointNumber;

		// Days since VALENTINES_DAY_DATE choose the pool builder: on or after that date test() is
		// used, before it discardResourceChunks() sorts chunks into pools.
		TimeSpan diff_update9 = Globals.lastPlayedDay - Globals.VALENTINES_DAY_DATE; 
		int dlt = diff_update9.Days; 

		if ( LOAD_FROM_SERVER == false )
		{
			createChunkListFromMaster();

			if ( dlt >= 0 ) {
				test();
			} 
			else {
				Debug.Log("OLD SYSTEM");
				discardResourceChunks(); // IMPORTANT
			}
		}

		if ( LOAD_FROM_SERVER == true )
		{
			// create upload object
			onlineLevel = this.gameObject.AddComponent<OnlineLevel>();

			// start upload
			StartCoroutine( onlineLevel.Load() );

			// chunks SHOULD BE loaded
			if ( OnlineLevel.allLevelsLoaded == false ) {
				// Waits a single frame only; the full wait happens in the loop further down.
				yield return 0;
			}
		}

		// create bg
		GameObject bg 		= Instantiate( backgrounds[ (int) currentTheme ] );
		bg.transform.SetParent( backgroundsContainer.transform );

		preloadChunk("Levels/chunk0", true);
		preloadChunk("Levels/checkpoint", true);
		preloadChunk("Levels/finish", true);
		preloadChunk("Levels/finish2", true);
		preloadChunk("Levels/tom_tv", true);

		// chunk0 offset is always like this
		GameObject gameObject	= new GameObject("Chunk_0");
		gameObject.transform.SetParent( levels.transform );
		gameObject.transform.localPosition = Vector3.zero;
		TileMap chunk 			= gameObject.AddComponent<TileMap>();
		chunk.level				= this;
		// helloooooooo, default chunk!
		chunk.LoadLevel("Levels/chunk0", 0);

		// instantiate all tiles
		chunk.InstantiateWholeLevelFromTileMap();

		chunks.Add(chunk);

		numberOfCheckpointsUnlockedByAds = numberOfCheckpointsUnlocked = numberOfCheckpointsUnlockedByFruits = deathsPerDay = 0;

		// The first checkpoint is already unlocked; its stored height is 8000 above the player,
		// matching the minus 8000 in Continue and unlockCheckpoint.
		AddCheckpoint( player.transform.position.y + 8000f, true );

		// Chunk_0 sits at zero, so after this lastHeight is its height and Chunk_1 stacks on it.
		lastHeight += chunk.getHeight();

		// Wait until all chunks are loaded
		if ( LOAD_FROM_SERVER == true )
		{
			while( OnlineLevel.allLevelsLoaded == false ) {
				yield return 0;
			}
		}

		// Three full chunks are placed up front; in server mode Update adds further ones later.
		AddChunk(false, "Chunk_1");
		AddChunk(false, "Chunk_2");
		AddChunk(false, "Chunk_3");

		
		// instantiate whole level
		instantiateWholeLevel();

		if ( AdsManager.instance ) {
			AdsManager.instance.LoadAd();
		}

		Thread.Sleep (300);
	}

	/// <summary>
	/// A chunk is hidden only when its middle is more than chunkMaxSize from both the camera and
	/// the player. Example: camera at 0, player at 3000, chunk middle at 2000 is outside
	/// -1250..1250 but inside 1750..4250, so it stays active.
	/// </summary>
	void Update()
	{

		foreach( TileMap m in chunks ) {
			// calculate margins
			float chunkMiddle	= m.transform.position.y + m.getHeight() / 2;
			float camMin	= cam.transform.position.y - chunkMaxSize;
			float camMax	= cam.transform.position.y + chunkMaxSize;

			float playerMin	= player.transform.position.y - chunkMaxSize;
			float playerMax	= player.transform.position.y + chunkMaxSize;

			if ( chunkMiddle < camMin || chunkMiddle > camMax ) {
				if ( chunkMiddle < playerMin || chunkMiddle > playerMax ) 
				{

					// try to disable mobs
					for( int ii=0; ii<m.enemiesInThisChunk.Count; ii++   ) 
						if ( m.enemiesInThisChunk[ii].activeSelf )
						{
							// Particles are cleared before an enemy is deactivated, so they do not
							// linger when it is shown again.
							ConstantParticles[] particles = m.enemiesInThisChunk[ii].GetComponentsInChildren<ConstantParticles>();
							for( int iii = 0; iii < particles.Length; iii++ ) {
								particles[iii].Clear();
							}
							m.enemiesInThisChunk[ii].SetActive(false);
							
						}


					if ( m.gameObject.activeSelf ) {
						m.gameObject.SetActive(false);
					}

					continue;
				}
			}

			// ok, in range, enable all stuff
			for( int ii=0; ii<m.enemiesInThisChunk.Count; ii++   ) 
				if ( m.enemiesInThisChunk[ii].activeSelf == false )
				{
					// EnemyBase enemies come back only if not dead; NewEnemyBase enemies are
					// always reactivated.
					if ( m.enemiesInThisChunk[ii].GetComponent<EnemyBase>() != null )
					if ( m.enemiesInThisChunk[ii].GetComponent<EnemyBase>().dead == false )
					{
						m.enemiesInThisChunk[ii].SetActive(true);
					}

					if ( m.enemiesInThisChunk[ii].GetComponent<NewEnemyBase>() != null ) {
						m.enemiesInThisChunk[ii].SetActive(true);
					}
				}

			if ( m.gameObject.activeSelf == false ) {
				m.gameObject.SetActive(true);
			}

		}

		if ( LOAD_FROM_SERVER == true )
		{

			// we need to wait for all levels to be loaded, before instantiating
			if ( OnlineLevel.allLevelsLoaded == true ) 
			{

				// Appends one partial chunk per frame while the player is within chunkMaxSize of
				// the top, until a finish chunk stops generation.
				if ( player.transform.position.y > lastHeight-chunkMaxSize )
				{

					// generate another chunk
					AddChunk(true, "ChunkXXX" );

				}

			}

		}

	}

	public GameObject getTilePrefab( string name )
	{
		return getTilePrefab( name, Vector2.zero );
	}

	// specifically returns ennemys
	public GameObject getTilePrefab( string name, Vector2 pos )
	{
		if ( name == "-" ) {
			return null;
		}

		if ( name == "ennemy0" ) {

			return EnemyInstancer.instance.getEnemyToSpawn();
			
		}

		// same for fruits
		if ( name == "fruit0" ) {

			return EnemyInstancer.instance.getFruitToSpawn();

		}

		if (name == "fruit1path") {
			
			return EnemyInstancer.instance.getFruitOnPathToSpawn ();

		}

		if (name == "fruit2") {

			return EnemyInstancer.instance.getBigFruitOnPathToSpawn ();

		}

		// renaming for themes
		name = name.Replace ("tropical", GetThemePrefix (currentTheme));

		foreach( GameObject tile in tilePrefabs )
		{
			if ( tile != null )
			if ( tile.name == name )
			{
				return tile;
			}
		}

		Debug.Log("Can't find " + name);

		return null;
	}

	public string GetThemePrefix( Theme t ) 
	{
		switch (t) {
		case Theme.Tropical:
			return "tropical";

		case Theme.Castle:
			return "castle";

		case Theme.Spooky:
			return "spooky";

		case Theme.Magma:
			return "magma";

		case Theme.Forest:
			return "forest";

		case Theme.Windy:
			return "windy";

		case Theme.Clockwork:
			return "clockwork";

		case Theme.Desert:
			return "desert";

		case Theme.SpaceTheme:
			return "spacetheme";

		case Theme.Waterfall:
			return "waterfall";

		case Theme.Totem:
			return "totem";

		case Theme.City:
			return "city";

		case Theme.Beach:
			return "beach";

		case Theme.Electricity:
			return "electricity";

		case Theme.Icetemple:
			return "icetemple";

		case Theme.Snow:
			return "snow";

		case Theme.Newyear:
			return "newyear";

		// Unlisted themes map to tropical, which leaves tile names unchanged in getTilePrefab.
		default:
			return "tropical";
		}
	}

	public void End()
	{
		// Freezes the game under the continue popup; Restart and Continue set timeScale back to 1.
		Time.timeScale	= 0;
		continuePopup.gameObject.SetActive(true);
		Debug.Log("end level");
	}

	public void resetEnemies()
	{
		// Scans the objects inside each chunk; every Resetable is reset and then destroyed.
		foreach( Transform c in levels.transform ) {
			foreach( Transform c2 in c.transform ) {

				Resetable res = c2.GetComponent<Resetable>();
				if ( res ) {
					res.reset();
					GameObject.Destroy(res.gameObject);
				}
			}
		}

		BreakBlock[] blocks = GameObject.FindObjectsOfType<BreakBlock>();
		for( int ii=0; ii<blocks.Length; ii++ ) {
			blocks[ii].Reset();
		}

		// reset all enemies reset from tracker
		EnemiesTracker.instance.resetEnemies();
	}

	public void Restart()
	{
		// Time.timeScale is global and outlives the scene load, so it is restored before
		// reloading.
		Time.timeScale	= 1.0f;
		Application.LoadLevel("Level");
	}

	public void Continue()
	{
		Time.timeScale	= 1.0f;
		// Walks checkpoints from last to first and respawns at the first unlocked one below the
		// player. Locked ones below are skipped in favour of lower ones, and with no match the
		// scene reloads.
		for( int ii=checkpoints.Count-1; ii>= 0; ii-- ) {
			if ( player.transform.position.y > checkpoints[ii].height - 8000f ) {

				if ( checkpoints[ii].unlocked == true ) {
					// The respawn uses the checkpoint height minus 8000, the inverse of the offset
					// given in Start.
					player.transform.position = new Vector3( 100f, checkpoints[ii].height - 8000f, player.transform.position.z);
					player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
					resetEnemies();
					return;
				}
			}
		}

		Application.LoadLevel("Level");
	}

	public Theme getCurrentTheme()
	{
		return currentTheme;
	}

	/// <summary>
	/// Returns the category of the first music item listing the current theme, or null, which makes
	/// Start skip music.
	/// </summary>
	public string getMusicNameForTheme()
	{
		for( int ii=0; ii<musicItems.Count; ii++ ) {
			for( int jj=0; jj<musicItems[ii].themes.Length; jj++ ) {
				if ( musicItems[ii].themes[jj] == currentTheme ) {
					return musicItems[ii].category;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Appends a checkpoint with zero fruits; the height is stored as given, without an offset.
	/// </summary>
	public void AddCheckpoint( float h, bool u = false, TileMap t = null ) {

		CHECKPOINT_DEF cp;
		cp.height 		= h;
		cp.unlocked		= u;
		cp.tilemap		= t;
		cp.fruits = 0;

		checkpoints.Add( cp );
	}

	/// <summary>
	/// Unlocks every checkpoint whose height minus 8000 is within 0.005 of h. It saves its index,
	/// fruit count and picked-up count under keys made from the play day plus c, f and g, so with
	/// several matches the last one's data wins.
	/// </summary>
	public void unlockCheckpoint( float h ) {
		
		for( int ii=0; ii<checkpoints.Count; ii++ ) {
			if ( Utils.withinRange( checkpoints[ii].height - 8000f, h-0.005f, h+0.005f ) ) {

				// CHECKPOINT_DEF is a struct and the list indexer returns a copy, so it is changed
				// and written back.
				CHECKPOINT_DEF cp = checkpoints[ii];
				Debug.Log("############# FOUND CHECKPOINT TO UNLOCK!");
				cp.unlocked = true;
				checkpoints[ii] = cp;


				// here need to save fruits as well obviously :)
				string key = Globals.lastPlayedDay.ToString ("yyMMdd") + "c";
				Debug.Log ("------=-=-==-=-==-=-\t\t" + key + "\t" + ii);
				PlayerPrefsUtil.SetInt( key, ii );

				key = Globals.lastPlayedDay.ToString ("yyMMdd") + "f";
				PlayerPrefsUtil.SetInt (key, Player.instance.FruitCount);

				key = Globals.lastPlayedDay.ToString ("yyMMdd") + "g";
				PlayerPrefsUtil.SetInt (key, Player.instance.fruitsPickedUp);

				Debug.Log ("------- SAVING");
				Debug.Log ("Player.instance.FruitCount = " + Player.instance.FruitCount);
				Debug.Log ("Player.instance.fruitsPickedUp = " + Player.instance.fruitsPickedUp + "/" + Player.instance.fruitsTotalCount);
				Debug.Log ("-------");

				PlayerPrefsUtil.Save();

				Player.instance.lastUnlockedCheckpoint = ii;

			}
		}

	}

	/// <summary>
	/// Matches by exact float equality on the stored height, with no 8000 offset; all matches are
	/// updated through the same copy and write back.
	/// </summary>
	public void setCheckpointFruits( float h, int fruitNum ) {
		for( int ii=0; ii<checkpoints.Count; ii++ ) {
			if ( checkpoints[ii].height == h ) {

				CHECKPOINT_DEF cp = checkpoints[ii];

				cp.fruits = fruitNum;

				checkpoints[ii] = cp;

				Debug.Log("setting checkpoint " + ii + " fruits to " + fruitNum);

			}
		}
	}

	/// <summary>
	/// Rebuilds every chunk pool from chunksList. Each chunk text is loaded from Resources, dropped
	/// if the theme filter or OnlineLevel rejects it, and otherwise sorted by the difficulty and
	/// trap or enemy flags OnlineLevel reports for it. Its text is cached in preloadedChunks.
	/// Afterwards chunks shared by enemy and trap pools are deduplicated and generateWholeLevel
	/// runs.
	/// </summary>
	public void discardResourceChunks()
	{
		mediumChunksAltogether.Clear ();
		mediumChunksAltogetherUsed.Clear ();
		preloadedChunks.Clear ();
		easyChunks.Clear ();
		easyChunksTraps.Clear ();
		easyMediumChunks.Clear ();
		easyMediumChunksTraps.Clear ();
		mediumChunks.Clear ();
		mediumChunksTraps.Clear ();
		mediumChunksEnemies.Clear ();
		hardChunks.Clear ();
		easyChunksUsed.Clear ();
		easyChunksTrapsUsed.Clear ();
		easyMediumChunksUsed.Clear ();
		easyMediumChunksTrapsUsed.Clear ();
		mediumChunksUsed.Clear ();
		mediumChunksTrapsUsed.Clear ();
		mediumChunksEnemiesUsed.Clear ();
		hardChunksUsed.Clear ();

		enemies1.Clear ();
		enemies2.Clear ();
		enemies3.Clear ();
		enemies4.Clear ();
		enemies1used.Clear ();
		enemies2used.Clear ();
		enemies3used.Clear ();
		enemies4used.Clear ();

		TimeSpan diff5 = Globals.lastPlayedDay - Globals.UPDATE5_DATE; 
		int dlt = diff5.Days; 

		Debug.Log("######################### DISCARD RESOURCE CHUNKS!!!");

		Debug.Log("### NUMBER OF CHUNKS BEFORE DISCARDING:" + chunksList.Count );

		int index = (int) CalculateTheme( Globals.lastPlayedDay );

		Debug.Log ("index: " + index);

		ThemeFilter filter = themeFilters [index];

		TimeSpan diff6 = Globals.lastPlayedDay - Globals.UPDATE6_DATE; 
		int dlt6 = diff6.Days; 

		// Theme filters apply only from UPDATE6_DATE on.
		if (dlt6 < 0) {
			filter = null;
		}

		if (filter != null)
			filter.init ();


		// Iterates backwards so RemoveAt does not shift unvisited entries.
		for( int ii=chunksList.Count-1; ii>=0; ii-- ) 
		{
			string chunkName				= chunksList[ii];

			// BEWARE, using RESOURCES this time!
			var txt			= Resources.Load(chunksList[ii], typeof(TextAsset));  
			string asset	= ((TextAsset)txt).text;

			if ( filter != null && filter.shouldDiscardThisChunk(asset) == true ) {
				chunksList.RemoveAt( ii );
			} else 
			if ( OnlineLevel.shouldDiscardThisChunk(asset) == true ) {
				chunksList.RemoveAt( ii );
			} else {

				// The OnlineLevel flags are read just after shouldDiscardThisChunk ran on this
				// asset, so they describe this chunk. Difficulty 1 puts traps first, then enemies,
				// then plain medium.
				if (OnlineLevel.difficultyOfLastProcessedChunk == 1) {
					if ( OnlineLevel.lastChunkHadTrap ) {
						mediumChunksTraps.Add (chunksList [ii]);
					} else if (OnlineLevel.lastChunkHadEnemy) {
						mediumChunksEnemies.Add (chunksList [ii]);

						// An enemy chunk can join several enemy-type pools; the dedup below
						// narrows it to one.
						if (OnlineLevel.lastChunkHadEnemy1) {
							enemies1.Add (chunksList [ii]);
						}
						if (OnlineLevel.lastChunkHadEnemy2) {
							enemies2.Add (chunksList [ii]);
						}
						if (OnlineLevel.lastChunkHadEnemy3) {
							enemies3.Add (chunksList [ii]);
						}
						if (OnlineLevel.lastChunkHadEnemy4) {
							enemies4.Add (chunksList [ii]);
						}
					} else {
						Debug.Log ("--> HAD ???");
						mediumChunks.Add (chunksList [ii]);
					}
				} else if (OnlineLevel.difficultyOfLastProcessedChunk == 2) {
					hardChunks.Add (chunksList [ii]);
				} else if (OnlineLevel.difficultyOfLastProcessedChunk == 0.5f) {
					if (OnlineLevel.lastChunkHadTrap) {
						easyMediumChunksTraps.Add (chunksList [ii]);
					}
					// From UPDATE5_DATE on, trap chunks stay only in the trap pool; before it they
					// also join the plain pool.
					if (dlt >= 0 && OnlineLevel.lastChunkHadTrap ) {
					} else {
										easyMediumChunks.Add (chunksList [ii]);
					}
				} else {
					if (OnlineLevel.lastChunkHadTrap) {
						easyChunksTraps.Add (chunksList [ii]);
					}
					if (dlt >= 0 && OnlineLevel.lastChunkHadTrap ) {
					} else {
					easyChunks.Add (chunksList [ii]);
					}
				}


				preloadedChunks[chunkName]	= asset;

			}

		}

		Debug.Log("### NUMBER OF CHUNKS LEFT:" + chunksList.Count );

		debugList (enemies1, "ENEMIES 1");
		debugList (enemies2, "ENEMIES 2");
		debugList (enemies3, "ENEMIES 3");
		debugList (enemies4, "ENEMIES 4");
		debugList (mediumChunksTraps, "TRAPS");


		List<List<string>> lists = new List<List<string>> ();

		if (enemies1.Count > 0)
			lists.Add(enemies1);
		if (enemies2.Count > 0)
			lists.Add(enemies2);
		if (enemies3.Count > 0)
			lists.Add(enemies3);
		if (enemies4.Count > 0)
			lists.Add(enemies4);
		if (mediumChunksTraps.Count > 0)
			lists.Add(mediumChunksTraps);

		// Non-empty pools are sorted by size, and each pool's entries are removed from every
		// larger pool, so a shared chunk stays in the smallest one. Example: a chunk in enemies2
		// (3 entries) and enemies1 (10) remains only in enemies2. For equal sizes, whichever sorts
		// first keeps it.
		lists.Sort(delegate (List<string> x, List<string> y)
		{
			return x.Count.CompareTo(y.Count);
		});

		for (int i = 0; i < lists.Count - 1; i++) {
			for (int j = i + 1; j < lists.Count; ++j) {
				removeElementsFromList (lists [i], lists [j]);
			}
		}

		Debug.Log ("#### AFTER REMOVAL:");
		debugList (enemies1, "ENEMIES 1");
		debugList (enemies2, "ENEMIES 2");
		debugList (enemies3, "ENEMIES 3");
		debugList (enemies4, "ENEMIES 4");
		debugList (mediumChunksTraps, "TRAPS");

		generateWholeLevel ();

	}

	public void removeElementsFromList( List<string> a, List<string> b )
	{
		for (int i = 0; i < a.Count; i++) {
			// List.Remove drops only the first occurrence in b.
			b.Remove (a [i]);
		}
	}

	protected void debugList( List<string> list, string name )
	{
	}
		

	public static int getCheckpointNumberAndDecrease()
	{
		// Postfix decrement: returns the value before it drops.
		return checkpointNumber--;
	}

	/// <summary>
	/// Picks the next chunk by countdown: easy while at or above the start value, hard at exactly
	/// 0, and the weighted picker at 4 or more. From 1 to 3 there is a 50% chance of hard (medium
	/// if no hard), 25% enemy-medium, 0% further, and 25% traps.
	/// </summary>
	public string getNewChunkName()
	{
		if ( checkpointNumber >= maxCheckpointNumber )
		{

			return getChunkName(easyChunks, easyChunksUsed );

		} else 

		if ( checkpointNumber < 4 ) 
		{

			// first checkpoint
			if ( checkpointNumber == 0 ) 
			{
				return getChunkName(hardChunks, hardChunksUsed );
			}

			// divide in half

			int rRange = Globals.levelRNG.Range(0,100);

			if ( rRange < 50 ) 
			{
				// get normal
				if ( isNotEmpty( hardChunks, hardChunksUsed)) 
				{
					return getChunkName(hardChunks, hardChunksUsed );
				} else
					return getChunkName(mediumChunks, mediumChunksUsed );

			} else {

				// get hard
				rRange = Globals.levelRNG.Range(0,100);



				if (rRange < 50) {

					// The second roll is below 50 here, so below 25 means half of this branch
					// tries enemy chunks.
					if (rRange < 25 && isNotEmpty (mediumChunksEnemies, mediumChunksEnemiesUsed)) {
						return getChunkName(mediumChunksEnemies, mediumChunksEnemiesUsed);
					} else if (isNotEmpty (mediumChunks, mediumChunksUsed)) {
						return getChunkName(mediumChunks, mediumChunksUsed);
					} else {
						return getChunkName(mediumChunks, mediumChunksUsed);
					}
				} else {
					return getChunkName(mediumChunksTraps, mediumChunksTrapsUsed);
				}

			}

		} else {

			return getWeightedNextChunk();

		}

	}
		

	/// <summary>
	/// Picks a pool with inverted weights, so pools holding fewer chunks are chosen more often.
	/// Example: with weights 16, 14, 0, 0, 0, 10 the total is 40. A roll of 20 passes traps (20
	/// &gt; 16, leaving 4) and lands on enemies1 (4 &lt;= 14).
	/// </summary>
	protected string getWeightedNextChunk( bool selectEnemy1 = false )
	{
		List<WEIGHTED_CHUNKLIST> lists = new List<WEIGHTED_CHUNKLIST> ();

		// max is the total of current pool sizes; used lists are not counted.
		int max = mediumChunksTraps.Count + enemies1.Count + enemies2.Count + enemies3.Count + enemies4.Count + mediumChunks.Count;

		lists.Add ( 
			getInvertedWeight( 
				mediumChunksTraps.Count, 
				max,
				mediumChunksTraps,
				mediumChunksTrapsUsed,
				Globals.extraWeightMediumTraps

			) 

		);

		lists.Add ( 
			getInvertedWeight( 
				enemies1.Count, 
				max,
				enemies1,
				enemies1used,
				Globals.extraWeightEnemy1

			) 
		);

		lists.Add ( 
			getInvertedWeight( 
				enemies2.Count, 
				max,
				enemies2,
				enemies2used,
				Globals.extraWeightEnemy2

			) 
		);

		lists.Add ( 
			getInvertedWeight( 
				enemies3.Count, 
				max,
				enemies3,
				enemies3used,
				Globals.extraWeightEnemy3

			) 
		);

		lists.Add ( 
			getInvertedWeight( 
				enemies4.Count, 
				max,
				enemies4,
				enemies4used,
				Globals.extraWeightEnemy4

			) 
		);

		lists.Add ( 
			getInvertedWeight( 
				mediumChunks.Count, 
				max,
				mediumChunks,
				mediumChunksUsed

			) 
		);

		// max from weights
		int maxAll = 0;
		for( int ii=0; ii<lists.Count; ii++ ) {
			maxAll += lists[ii].weight;
		}
			
		// generate rng from max val
		int rng = Globals.levelRNG.Range( 0, maxAll );

		if ( selectEnemy1 ) {
			// Forcing the roll to the enemies1 weight aims the walk at the second list.
			rng = lists[1].weight;
		}

		for( int ii=0; ii<lists.Count; ii++ ) {

			// we found our chunk, get name
			if ( rng <= lists [ii].weight ) {

				//  debug
				debugSelections( lists, ii, maxAll );

				return getChunkName( lists[ii].list, lists[ii].usedList );

			}

			rng -= lists [ii].weight;
		}

		Debug.Log("### ERROR - NO CHUNK TO SELECT FROM!!! FALLING BACK TO SAFE");
		return getChunkName(mediumChunks, mediumChunksUsed );
	}

	protected void debugSelections( List<WEIGHTED_CHUNKLIST> list, int indexSelected, int max ) {
		for( int ii=0; ii<list.Count; ii++ ) {

			float percent = ((float)list[ii].weight / (float) max)  * 100.0f;

		}
	}
		

	/// <summary>
	/// Weight is max minus this pool's size plus extraWeight. A pool with no available chunks gets
	/// weight 1 without the extra. A pool with nothing available or used gets weight 0 and is
	/// redirected to the medium pools.
	/// </summary>
	protected WEIGHTED_CHUNKLIST getInvertedWeight( int w, int max, List<string> list, List<string> used, int extraWeight = 0 )
	{
		WEIGHTED_CHUNKLIST chunkList;
		chunkList.list = list;
		chunkList.usedList = used;

		chunkList.weight = max - w;

		if ( chunkList.weight > max ) {
			chunkList.weight = max;
		}

		if ( w == 0 ) {
			chunkList.weight	= 1;
		} else {
			chunkList.weight += extraWeight;
		}


		if ( list.Count + used.Count == 0 ) {
			chunkList.weight = 0;
			chunkList.list = mediumChunks;
			chunkList.usedList = mediumChunksUsed;
		}

		return chunkList;
	}
		

	protected string getEasyChunk()
	{
		return getChunkName( easyChunks, easyChunksUsed );
	}

	// fallback means to use only easy chunks
	protected string getEasyChunkTraps( bool fallbackToEasy = false )
	{
		// The empty-pool fallback here goes to the easy pools.
		return getChunkName( easyChunksTraps, easyChunksTrapsUsed, false, fallbackToEasy );
	}

	protected string getEasyMediumChunk()
	{
		return getChunkName( easyMediumChunks, easyMediumChunksUsed );
	}

	// fallback means to use only easy chunks
	protected string getEasyMediumChunkTraps( bool fallbackToMediumEasy = false )
	{
		// The empty-pool fallback here goes to the easy-medium pools.
		return getChunkName( easyMediumChunksTraps, easyMediumChunksTrapsUsed, fallbackToMediumEasy );
	}

	/// <summary>
	/// Same split as the 1 to 3 countdown range in getNewChunkName: half hard (medium if none), a
	/// quarter enemy or medium, a quarter traps.
	/// </summary>
	protected string getHardOrNormalChunk()
	{
		// should we use hard chunks

		int rRange = Globals.levelRNG.Range(0,100);

		if ( rRange < 50 ) 
		{
			if ( isNotEmpty( hardChunks, hardChunksUsed)) 
			{
				return getChunkName(hardChunks, hardChunksUsed );
			}
			else {
				return getChunkName(mediumChunks, mediumChunksUsed );
			}

		} else {



			// 2 medium for one TRAPS chunk
			rRange = Globals.levelRNG.Range(0,100);
			if ( rRange < 50 ) {

				if ( rRange < 25 && isNotEmpty (mediumChunksEnemies, mediumChunksEnemiesUsed) ) {
					return getChunkName(mediumChunksEnemies, mediumChunksEnemiesUsed );
				} else if ( isNotEmpty( mediumChunks, mediumChunksUsed)) {
					return getChunkName(mediumChunks, mediumChunksUsed);
				} else {
					return getChunkName(mediumChunks, mediumChunksUsed);
				}
				
			} else {
				return getChunkName(mediumChunksTraps, mediumChunksTrapsUsed );
			}

		}

	}

	protected string getHardChunk()
	{
		if ( isNotEmpty( hardChunks, hardChunksUsed)) {
			return getChunkName(hardChunks, hardChunksUsed );
		} else {
			// Fallback
			return getChunkName( mediumChunks, mediumChunksUsed );
		}
	}

	/// <summary>
	/// Used chunks count as available because getChunkName recycles them.
	/// </summary>
	protected bool isNotEmpty( List<string> chunksToSelectFrom, List<string> chunksUsed )
	{
		if ( chunksToSelectFrom.Count > 0 || chunksUsed.Count > 0 ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Draws a random name from a pool and moves it to the used list. If both lists are empty it
	/// switches to easy-medium, easy or medium, in that order of flags. When only used names
	/// remain, the first used name is returned and the rest go back into the pool.
	/// </summary>
	protected string getChunkName( List<string> chunksToSelectFrom, List<string> chunksUsed, bool fallbackToMediumEasy = false, bool fallbackToEasy = false )
	{
		if ( chunksToSelectFrom.Count == 0  &&  chunksUsed.Count == 0 ) {

			if ( fallbackToMediumEasy ) {
				chunksToSelectFrom = easyMediumChunks;
				chunksUsed = easyMediumChunksUsed;
			} else if ( fallbackToEasy ) {
				chunksToSelectFrom = easyChunks;
				chunksUsed = easyChunksUsed;
			} else {
				chunksToSelectFrom = mediumChunks;
				chunksUsed = mediumChunksUsed;
			}

			Debug.Log("PROBLEM - NO CHUNKS!");
		}

		// switch lists
		string returnString = "";
		if ( chunksToSelectFrom.Count == 0 )
		{
			
			// Example: pool empty, used [A, B, C] gives A, leaving pool [B, C] and used [A], so A
			// is not drawn again right away.
			returnString = chunksUsed[0];
			chunksUsed.RemoveAt(0);

			// move
			chunksToSelectFrom.AddRange( chunksUsed );
			chunksUsed.Clear();

			// add for later
			chunksUsed.Add(returnString);

			return returnString;
		}

		// get random
		int rng						= Globals.levelRNG.Range(0, chunksToSelectFrom.Count);

		// first free name and delete it from list
		returnString 				= chunksToSelectFrom[rng];

		// let's save to another list
		chunksUsed.Add( chunksToSelectFrom[rng] );
		chunksToSelectFrom.RemoveAt( rng );

		// just so we can track the last chunk easily
		lastLoadedChunkName = returnString;

		return returnString;
	}

}
