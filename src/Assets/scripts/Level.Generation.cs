using UnityEngine;
using System.Collections.Generic;



public partial class Level : MonoBehaviour {

	/// <summary>
	/// Builds levelChunks in play order: three easy chunks, checkpoint 15, three easy-medium
	/// chunks, ten checkpoint groups, three hard groups, checkpoint 1, then the ending. Every chunk
	/// that is not a checkpoint carries the number of the checkpoint before it.
	/// </summary>
	public void generateWholeLevel(){


		// Checkpoints are numbered from 15 down to 1. The chunks placed before the first
		// checkpoint get 16.
		int chunkCheckpointCountDown 	= 15;

		levelChunks.Clear();

		string checkpointChunkName 		= "Levels/checkpoint";

		string b = PlayerPrefs.GetString("AdsRemoved");
		// This must run before the get* calls below, because it swaps out the pools they draw
		// from.
		FeatureDayListOverride.instance.test();

		// If the key is missing, PlayerPrefs returns an empty string, so the standard checkpoint
		// is used. Any stored value containing "true" selects the premium one.
		if (b.Contains("true"))
		{
			checkpointChunkName = "Levels/checkpoint_premium";
		}

		// This is negative before the update date. The first chunk is then only a trap chunk if
		// traps are overridden.
		int daysSinceFirstDay = Globals.lastPlayedDay.Subtract(Globals.UPDATE5_DATE).Days;
		if (daysSinceFirstDay >= 0)
		{
			addChunkToList(getEasyChunkTraps(true), false, chunkCheckpointCountDown+1);
		}
		else if (Globals.trapsOverriden)
		{
			addChunkToList(getEasyChunkTraps(false), false, chunkCheckpointCountDown+1);
		}
		else
		{
			addChunkToList(getEasyChunk(), false, chunkCheckpointCountDown+1);
		}
		addChunkToList(getEasyChunk(), false, chunkCheckpointCountDown+1);
		addChunkToList(getEasyChunk(), false, chunkCheckpointCountDown+1);
		
		// The post-decrement gives this checkpoint 15. The chunks after it are stored as
		// countdown+1, which is 15 as well.
		addChunkToList(checkpointChunkName, true, chunkCheckpointCountDown--);
		addChunkToList(getEasyMediumChunk(), false, chunkCheckpointCountDown+1);
		addChunkToList( "Levels/tom_tv", false, chunkCheckpointCountDown + 1);
		if (daysSinceFirstDay >= 0)
		{
			addChunkToList(getEasyMediumChunkTraps(true), false, chunkCheckpointCountDown+1);
		}
		else if (Globals.trapsOverriden)
		{
			addChunkToList(getEasyMediumChunkTraps(false), false, chunkCheckpointCountDown+1);
		}
		else
		{
			addChunkToList(getEasyMediumChunk(), false, chunkCheckpointCountDown+1);
		}

		// This loop places checkpoints 14 down to 5, which is ten groups of one checkpoint and two
		// chunks. It leaves the countdown at 4.
		while (chunkCheckpointCountDown>4) { // room for 10 checkpoints, but these are the only ones available
			addChunkToList(checkpointChunkName, true, chunkCheckpointCountDown--);
			addChunkToList(getWeightedNextChunk(false), false, chunkCheckpointCountDown+1);
			addChunkToList(getWeightedNextChunk(false), false, chunkCheckpointCountDown+1);
		}
		
		// Checkpoints 4, 3 and 2 each get two hard-or-normal chunks, which leaves the countdown at
		// 1 for the final checkpoint.
		while (chunkCheckpointCountDown>1) {
			addChunkToList(checkpointChunkName, true, chunkCheckpointCountDown--);
			addChunkToList(getHardOrNormalChunk(), false, chunkCheckpointCountDown+1);
			addChunkToList(getHardOrNormalChunk(), false, chunkCheckpointCountDown+1);
		}
		

		// Level completed!    
		
		addChunkToList(checkpointChunkName, true, chunkCheckpointCountDown--);

		Debug.Log ("#######################");
		Debug.Log ("# "+Globals.lastPlayedDay.ToString("yyMMdd"));
		Debug.Log ("#######################");

		// secret level
		
		daysSinceFirstDay = Globals.lastPlayedDay.Subtract(Globals.UPDATE8_CHRISTMAS_DATE).Days; 
		// The newest update date is tried first. The end chunk rotates daily as days % Count. For
		// example, day 10 with 4 end chunks gives index 2. An empty list would throw on the
		// modulo.
		if (daysSinceFirstDay >= 0)
		{
			addChunkToList(endChunksList8[daysSinceFirstDay % endChunksList8.Count], false, chunkCheckpointCountDown+1, true);
			addChunkToList("Levels/finish2", false, chunkCheckpointCountDown+1);
		}
		else
		{
			daysSinceFirstDay = Globals.lastPlayedDay.Subtract(Globals.UPDATE6_DATE).Days; 
			if (daysSinceFirstDay >= 0)
			{
				addChunkToList(endChunksList6[daysSinceFirstDay % endChunksList6.Count], false, chunkCheckpointCountDown+1, true);
				addChunkToList("Levels/finish2", false, chunkCheckpointCountDown+1);
			}
			else
			{
				daysSinceFirstDay = Globals.lastPlayedDay.Subtract(Globals.UPDATE3_DATE).Days; 
				if (daysSinceFirstDay >= 0)
				{
					addChunkToList(endChunksList[daysSinceFirstDay % endChunksList.Count], false, chunkCheckpointCountDown+1, true);
					addChunkToList("Levels/finish2", false, chunkCheckpointCountDown+1);
				}
				else
				{
					addChunkToList ( getHardChunk(), false, chunkCheckpointCountDown+1);
					addChunkToList ( getHardChunk(), false, chunkCheckpointCountDown+1);
					
					addChunkToList ( "Levels/finish", false, chunkCheckpointCountDown+1);
				}
			}
		}
	}


	/// <summary>
	/// Checksums the list, then creates chunk objects from index 3 onward. Indices 0 to 2 are not
	/// created by this loop.
	/// </summary>
	public void instantiateWholeLevel(){
		Debug.Log (">>>> INSTANTIATE WHOLE LEVEL!");

		// The checksum covers every name in levelChunks, including the first three, and it depends
		// on their order.
		Globals.checksum = calculateLevelChunksChecksum ();

		for(int i = 3 ; i < levelChunks.Count;i++){
			AddChunk( false, levelChunks[i].name);
			
		}

		// Per-day save keys are the yyMMdd stamp followed by c for the checkpoint, f for the fruit
		// count and g for fruits picked up. A value of 0 means no checkpoint has been reached.
		string key = Globals.lastPlayedDay.ToString("yyMMdd") + "c";
		int lastCheckpoint = PlayerPrefs.GetInt (key, 0);

		// This turns the saved countdown number into a count from the start. A saved 15 gives 1, a
		// saved 1 gives 15, and nothing saved gives 16.
		Globals.unlockedCheckpointNumber = 16-lastCheckpoint;

		// *** countdown that has to be accessed from checkpoints!!
		Debug.Log (">>>>>>> RESTART CHECKPOINT NUMBER:" +Globals.unlockedCheckpointNumber);


		if(lastCheckpoint > 0){			// >0
			int chosenCheckpointNumber = lastCheckpoint;

			// restore from checkpointdef INCLUDING FRUIT not cap

			key = Globals.lastPlayedDay.ToString("yyMMdd") + "f";
			Player.instance.FruitCount = IngameUI.m_LocalFruitCount = PlayerPrefs.GetInt (key, 0);
			Debug.Log ("got " + Player.instance.FruitCount +" from " + key );

			key = Globals.lastPlayedDay.ToString("yyMMdd") + "g";
			Player.instance.fruitsPickedUp = PlayerPrefs.GetInt (key, 0);
			Debug.Log ("got " + Player.instance.fruitsPickedUp +" from " + key );

			// checkpoints must hold an entry at the saved number. The player is placed at x 100,
			// on that checkpoint's height.
			player.transform.position = new Vector3 (100, checkpoints[chosenCheckpointNumber].height + LEVEL_OFFSET, player.transform.position.z);
			player.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0.0f, 0.0f);
			// The camera keeps the same vertical gap to the player that startOffset minus offset
			// gave it.
			cam.transform.position = new Vector3 (cam.transform.position.x, checkpoints[chosenCheckpointNumber].height + LEVEL_OFFSET - (cam.startOffset - cam.offset), cam.transform.position.z);
			
			Debug.Log ("-------");
			Debug.Log ("Player.instance.FruitCount = IngameUI.m_LocalFruitCount = " + Player.instance.FruitCount);
			Debug.Log ("Player.instance.fruitsPickedUp = " + Player.instance.fruitsPickedUp + "/" + Player.instance.fruitsTotalCount);
			Debug.Log ("-------");
			
			// this is used for checkpoint tilemaps
			// after restarting, set them as un-grabbed, so the cap can be taken again
			if(null != checkpoints[chosenCheckpointNumber].tilemap)
			{
				// A checkpoint with a tilemap must contain a TwoChests child. Otherwise the next
				// line dereferences null.
				var twoChests = checkpoints[chosenCheckpointNumber].tilemap.GetComponentInChildren<TwoChests>();
				twoChests.setCheckpointFruits();
				twoChests.unlockCheckpoint();
			}
			
		}
		else {
			// With no saved checkpoint, both fruit counters start from zero rather than from the
			// saved values.
			Player.instance.FruitCount = IngameUI.m_LocalFruitCount = 0;
			Player.instance.fruitsPickedUp = 0;
		}
	}


	/// <summary>
	/// Appends to the old-style list. An index of -1 marks entries that did not come from a fixed
	/// slot.
	/// </summary>
	public void addChunkToList(string name, bool isCheckpoint=false, int number=0, bool endchunk=false){
		CHUNK_DEF c;

		c.name = name;
		c.isEndchunk= endchunk;
		c.isCheckpoint = isCheckpoint;
		c.checkpointNumber = number;
		c.index = -1	;

		levelChunks.Add (c);
	}

	/// <summary>
	/// Without force, this only reserves the name with an empty string. With force, the asset must
	/// exist, or t.text dereferences null.
	/// </summary>
	public void preloadChunk(string name,bool force=false){
		// loads chunk but doesnt create gameObject (yet)
		if (force) {
			TextAsset t = (TextAsset)Resources.Load (name, typeof(TextAsset));
			preloadedChunks [name] = t.text;
		} else {
			preloadedChunks [name] = string.Empty;
		}

	}

	public void repeatedlyFlashScreen(){
		ScreenFlash.instance.flashScreen ();

	}
	


	/// <summary>
	/// Uses Fletcher-16 style sums modulo 255 over every character of every name, in list order.
	/// Reordering or renaming any chunk changes the result. For a single name "A" (65), a = 65 and
	/// b = 65, which gives 65 * 256 + 65 = 16705.
	/// </summary>
	public uint calculateLevelChunksChecksum(){
		uint a = 0;
		uint b = 0;
		
		for(int j=0;j< levelChunks.Count;j++){
			for(int i=0; i<levelChunks[j].name.Length; i++){
				// Both sums stay below 255, so shifting b left by 8 and OR-ing in a never overlap,
				// and the result fits in 16 bits.
				a = ( a + levelChunks[j].name[i] ) % 255;
				b = ( b + a ) % 255;
			}
		}
			
		uint c = (b << 8) | a;

		Debug.Log("###########################");
		Debug.Log ("Level checksum: " + c);
		Debug.Log("###########################");

		
		return c;
		
	}
		
	public void createChunkListFromMaster(){
		// The value that is parsed is always today's stamp from Globals.lastPlayedDay.
		string lastplayed = "160623";
		
		lastplayed = Globals.lastPlayedDay.ToString("yyMMdd");

		chunksList.Clear();


		
		for (int i = 0; i < masterChunks.Count; i++)
		{
			bool canBeUsed = false;
			// The "*" entries skip the date parse. Any other minDate must be all digits in yyMMdd
			// form, or int.Parse throws.
			if (masterChunks[i].minDate == "*")		// no date stamp means always include
			{
				canBeUsed = true;
			}
			else
			{
				if (masterChunks[i].chunks == null)	// no chunks, boring
					continue;
				// The two stamps are compared as integers, so a set is included from its minDate
				// onward.
				if (int.Parse(masterChunks[i].minDate) <= int.Parse(lastplayed))
				{
					canBeUsed =true;
				}
			}

			if ( canBeUsed )	// are we allowed to use
			{
				if (masterChunks [i].chunks != null)
				{
					chunksList.AddRange (masterChunks [i].chunks);
				}

			}
		}
		
	}
	

	
	
	// ###################################
	// ###################################
	// ###################################
	//				NEW GENERATION SYSTEM
	// ###################################
	// ###################################
	// ###################################
	
	public void test(){
		Debug.Log("NEW SYSTEM");
		whatWeWantSet = newThemeFilters[((int)getCurrentTheme())].whatWeWantSet;

		// Ten draws advance levelRNG. Changing the count shifts every later random choice for the
		// same seed.
		for(int i=0;i<10;i++){
			Globals.levelRNG.Range(0,100);
		}
		
		prepare ();
		filterChunks();
		fillBaseChunks();
		fillEasyChunks();
		
		fillEasyMediumChunks();
		fillMediumChunks2();
		
		fillHardChunks();
		
		
		levelChunks = new List<CHUNK_DEF>(newLevelChunks);
	
	}
	
	/// <summary>
	/// Must-have elements are counted first. Random enemies and traps then fill up to
	/// HOW_MANY_ENEMIES and HOW_MANY_TRAPS. For example, 2 must-have enemies with a cap of 5 leave
	/// room for 3 random ones.
	/// </summary>
	public void prepare(){
		
		int enemies= 0;
		int traps=0;
		extraRandomElements.Clear();
		chosenEnemies.Clear();
		chosenTraps.Clear();
		EnemyInstancer.instance.preselectedEnemies.Clear();
		EnemyInstancer.instance.preselectedTrapGroups.Clear();
		
		for(int i=0;i<whatWeWantSet.mustHaveElements.Count;i++){
			if(whatWeWantSet.mustHaveElements[i].elementType == ELEMENT_TYPE.ELEMENT_ENEMY)
			{
				enemies++;
				
				// A must-have enemy still counts toward the cap even when no matching object is
				// found.
				GameObject e = EnemyInstancer.instance.findEnemyObject(whatWeWantSet.mustHaveElements[i].elementName);
				if(null!=e){
					EnemyInstancer.instance.preselectedEnemies.Add(e);
				}
			}
			else if(whatWeWantSet.mustHaveElements[i].elementType == ELEMENT_TYPE.ELEMENT_TRAP)
			{
				traps++;
				
				EnemyInstancer.instance.preselectedTrapGroups.Add(whatWeWantSet.mustHaveElements[i].elementName);
			}
		}
		numberOfEnemies = enemies;
		numberOfTraps = traps;
		Debug.Log ("########## Traps:" + traps + " / enemies:" + enemies);
		
		// create enemy pool for this level
		List<ELEMENT_NEEDED> traps_temp = new List<ELEMENT_NEEDED> (whatWeWantSet.trapElements);
		List<ELEMENT_NEEDED> enemies_temp = new List<ELEMENT_NEEDED> (whatWeWantSet.enemyElements);
		
		// Draws without replacement, and stops early once the pool is empty. If the must-have
		// elements already reach the cap, no random enemy is drawn.
		for (int i = 0 ; i<HOW_MANY_ENEMIES-enemies && enemies_temp.Count > 0 ; i++ )
		{
			int rndEnemy = Globals.levelRNG.Range(0,enemies_temp.Count);
			chosenEnemies.Add(enemies_temp[rndEnemy]);
			
			GameObject e = EnemyInstancer.instance.findEnemyObject(enemies_temp[rndEnemy].elementName);
			
			if(null!=e){
				EnemyInstancer.instance.preselectedEnemies.Add(e);
			}
			
			enemies_temp.RemoveAt(rndEnemy);	// swap into different list
			
		}
		
		// create trap pool for this level
		for (int i=0; i< HOW_MANY_TRAPS-traps && traps_temp.Count>0; i++)
		{
			int rndTrap = Globals.levelRNG.Range(0,traps_temp.Count);
			chosenTraps.Add( traps_temp[rndTrap] );
			
			EnemyInstancer.instance.preselectedTrapGroups.Add(traps_temp[rndTrap].elementName);
			traps_temp.RemoveAt(rndTrap);
		}
	}
	
	/// <summary>
	/// Each chunk found goes into a random remaining medium slot, so the order of the list does not
	/// set the order in the level.
	/// </summary>
	public void fillMediumChunksWithGivenList(List<ELEMENT_NEEDED> listToProcess )
	{
		// go through desired chunks
		for (int i=0; i<listToProcess.Count; i++)
		{
			int amount = listToProcess [i].howMany;
			// number wanted > 0 and medium list not empty, continue looking for it
			while (medChunksUnused.Count>0 && amount >0)
			{
				string chunkFound = findAndUseChunk (listToProcess [i].elementType, listToProcess [i].elementName, listToProcess [i].difficulty);
				
				if (chunkFound != null)
				{
					int rnd = Globals.levelRNG.Range (0, medChunksUnused.Count);
					Debug.Log ("added wanted chunk:" + listToProcess [i].elementName + "/" + chunkFound + " @" + medChunksUnused [rnd].index);
					// replace unused chunk with the found chunk
					setChunk (medChunksUnused [rnd].index, chunkFound, medChunksUnused [rnd].isCheckpoint, medChunksUnused [rnd].checkpointNumber, medChunksUnused [rnd].isCheckpoint, 0);
					// delete it from unused array
					medChunksUnused.RemoveAt (rnd);
					// decrease counter of wanted instances
					amount--;
				}
				else
				{
					Debug.Log ("No more chunks!");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Fills the medium slots by priority: must-have elements first, then the chosen enemies, then
	/// the chosen traps, then difficulty-1 filler. Earlier groups get first claim on the limited
	/// slots.
	/// </summary>
	public void fillMediumChunks2()
	{
		// fill chunks with our mustHaveList
		for (int i=0; i< whatWeWantSet.mustHaveElements.Count; i++)
		{
			int amount = whatWeWantSet.mustHaveElements[i].howMany;
			
			// number wanted > 0 and medium list not empty, continue looking for it
			while (medChunksUnused.Count>0 && amount >0)
			{
				Debug.Log ("looking for:" + whatWeWantSet.mustHaveElements[i].elementName);
				string chunkFound = findAndUseChunk (whatWeWantSet.mustHaveElements[i].elementType, whatWeWantSet.mustHaveElements[i].elementName, whatWeWantSet.mustHaveElements[i].difficulty);
				
				if (chunkFound != null)
				{
					int rnd = Globals.levelRNG.Range (0, medChunksUnused.Count);
					Debug.Log ("added wanted chunk:" + whatWeWantSet.mustHaveElements[i].elementName + "/" + chunkFound + " @" + medChunksUnused [rnd].index);
					// replace unused chunk with the found chunk
					setChunk (medChunksUnused [rnd].index, chunkFound, medChunksUnused [rnd].isCheckpoint, medChunksUnused [rnd].checkpointNumber, medChunksUnused [rnd].isCheckpoint, 0);
					// delete it from unused array
					medChunksUnused.RemoveAt (rnd);
					// decrease counter of wanted instances
					amount--;
				}
				else
				{
					Debug.Log ("No more chunks!");
					break;
				}
			}
		}
		
		// search for enemies and traps
		for (int i=0; i< chosenEnemies.Count; i++)
		{
			int amount = chosenEnemies[i].howMany;
			// number wanted > 0 and medium list not empty, continue looking for it
			while (medChunksUnused.Count>0 && amount >0)
			{
				Debug.Log ("looking for:" + chosenEnemies[i].elementName);
				string chunkFound = findAndUseChunk (chosenEnemies[i].elementType, chosenEnemies[i].elementName, chosenEnemies[i].difficulty);
				
				if (chunkFound != null)
				{
					int rnd = Globals.levelRNG.Range (0, medChunksUnused.Count);
					Debug.Log ("added wanted chunk:" + chosenEnemies[i].elementName + "/" + chunkFound + " @" + medChunksUnused [rnd].index);
					// replace unused chunk with the found chunk
					setChunk (medChunksUnused [rnd].index, chunkFound, medChunksUnused [rnd].isCheckpoint, medChunksUnused [rnd].checkpointNumber, medChunksUnused [rnd].isCheckpoint, 0);
					// delete it from unused array
					medChunksUnused.RemoveAt (rnd);
					// decrease counter of wanted instances
					amount--;
				}
				else
				{
					Debug.Log ("No more chunks!");
					break;
				}
			}
		}
		for (int i=0; i< chosenTraps.Count; i++)
		{
			int amount = chosenTraps[i].howMany;
			// number wanted > 0 and medium list not empty, continue looking for it
			while (medChunksUnused.Count>0 && amount >0)
			{
				Debug.Log ("looking for:" + chosenTraps[i].elementName);
				string chunkFound = findAndUseChunk (chosenTraps[i].elementType, chosenTraps[i].elementName, chosenTraps[i].difficulty);
				
				if (chunkFound != null)
				{
					int rnd = Globals.levelRNG.Range (0, medChunksUnused.Count);
					Debug.Log ("added wanted chunk:" + chosenTraps[i].elementName + "/" + chunkFound + " @" + medChunksUnused [rnd].index);
					// replace unused chunk with the found chunk
					setChunk (medChunksUnused [rnd].index, chunkFound, medChunksUnused [rnd].isCheckpoint, medChunksUnused [rnd].checkpointNumber, medChunksUnused [rnd].isCheckpoint, 0);
					// delete it from unused array
					medChunksUnused.RemoveAt (rnd);
					// decrease counter of wanted instances
					amount--;
				}
				else
				{
					Debug.Log ("No more chunks!");
					break;
				}
			}
		}

		// all the medium chunks not yet searched are to be filled with random difficulty 1 stuff
		if (medChunksUnused.Count>0)
		{
			// If no filler chunk is found, the remaining slots keep the empty name that
			// fillBaseChunks gave them.
			while (medChunksUnused.Count > 0)
			{
				string chunkFound = findAndUseChunk( ELEMENT_TYPE.ELEMENT_NONE, string.Empty, 1f );
				if (chunkFound != null)
				{
					int rnd = Globals.levelRNG.Range (0, medChunksUnused.Count);
					Debug.Log ("added normal chunk:" + chunkFound + " @" + medChunksUnused [rnd].index);
					// replace unused chunk with the found chunk
					setChunk (medChunksUnused [rnd].index, chunkFound, medChunksUnused [rnd].isCheckpoint, medChunksUnused [rnd].checkpointNumber, medChunksUnused [rnd].isCheckpoint, 0);
					// delete it from unused array
					medChunksUnused.RemoveAt (rnd);
				}
				else
				{
					Debug.Log ("No more normal chunks!");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Works the same as fillMediumChunks2, but it is driven by whatWeWant and has no passes for
	/// the chosen enemies and traps.
	/// </summary>
	public void fillMediumChunks()
	{
		// fill chunks with our needed list
		for (int i=0; i< whatWeWant.Count; i++)
		{
			int amount = whatWeWant[i].howMany;
			
			// number wanted > 0 and medium list not empty, continue looking for it
			while (medChunksUnused.Count>0 && amount >0)
			{
				string chunkFound = findAndUseChunk (whatWeWant[i].elementType, whatWeWant[i].elementName, whatWeWant[i].difficulty);
				
				if (chunkFound != null)
				{
					int rnd = Globals.levelRNG.Range (0, medChunksUnused.Count);
					Debug.Log ("added wanted chunk:" + whatWeWant[i].elementName + "/" + chunkFound + " @" + medChunksUnused [rnd].index);
					// replace unused chunk with the found chunk
					setChunk (medChunksUnused [rnd].index, chunkFound, medChunksUnused [rnd].isCheckpoint, medChunksUnused [rnd].checkpointNumber, medChunksUnused [rnd].isCheckpoint, 0);
					// delete it from unused array
					medChunksUnused.RemoveAt (rnd);
					// decrease counter of wanted instances
					amount--;
				}
				else
				{
					Debug.Log ("No more chunks!");
					break;
				}
			}
		}

		// all normal chunks not filled with random effect
		if (medChunksUnused.Count>0)
		{
			while (medChunksUnused.Count > 0)
			{
				string chunkFound = findAndUseChunk ( ELEMENT_TYPE.ELEMENT_NONE, string.Empty, 1f );
				if (chunkFound != null)
				{
					int rnd = Globals.levelRNG.Range (0, medChunksUnused.Count);
					Debug.Log ("added normal chunk:" + chunkFound + " @" + medChunksUnused [rnd].index);
					// replace unused chunk with the found chunk
					setChunk (medChunksUnused [rnd].index, chunkFound, medChunksUnused [rnd].isCheckpoint, medChunksUnused [rnd].checkpointNumber, medChunksUnused [rnd].isCheckpoint, 0);
					// delete it from unused array
					medChunksUnused.RemoveAt (rnd);
				}
				else
				{
					Debug.Log ("No more normal chunks!");
					break;
				}
			}
		}
	}
	/// <summary>
	/// Fills slots 0 to 2, the ones before the first checkpoint. It prefers difficulty-0 trap
	/// chunks whose trap was selected for this level, and tops up with chunks that have no element.
	/// </summary>
	public void fillEasyChunks()
	{
		
		
		int[] 	indices = new int[]			{0	,1	,2	};
		// 16 is the number shared by every slot before checkpoint 15 at slot 3.
		int[]	checkpoints = new int[]		{16	,16	,16	};
		int		index = 0; // counter for easy indices

		// find all chunks with 0 difficulty	0 0 0
		List<ELEMENT_SIMPLE_DEF> list = findAllDefsOfGivenDifficultyAndType( 0f, ELEMENT_TYPE.ELEMENT_TRAP);


		Debug.Log ("setting E chunks (traps), chunks found:" + list.Count);

		List<ELEMENT_SIMPLE_DEF> filteredlist = new List<ELEMENT_SIMPLE_DEF>();
		Debug.Log("# HELLO: " +list.Count);
		for(int i=0;i<list.Count;i++){
			Debug.Log(i + ": " + list[i].name);
			if(isTrapInWhatWeSelected(list[i].name)){
				filteredlist.Add(list[i]);
				Debug.Log("# found:" + list[i].name);
			}
		}



		// start with traps
		while (index <3)
		{
			//iterate till we reach 3
			// if list is empty, break sooner				

			// next chunk
			
			if (filteredlist.Count == 0)
			{
					break;
			}
			int rnd = Globals.levelRNG.Range (0, filteredlist.Count);
			setChunk (indices[index], filteredlist [rnd].chunk, false, checkpoints[index], false, 0);
			Debug.Log ("E chunk added:" + filteredlist [rnd]);
			filteredlist.RemoveAt (rnd);
			index++;
		}

		// remainder of slots (not needed for trap slots) are filled with NONE DIFFICULTY 0 chunks
		list = findAllDefsOfGivenDifficultyAndType( 0f, ELEMENT_TYPE.ELEMENT_NONE);
		Debug.Log ("setting E chunks (none), chunks found:" + list.Count);
		
		while (index <3)
		{
			//iterate till we reach 3
			// if list is empty, break sooner				
			
			// next chunk
			
			if (list.Count == 0)
				break;
			int rnd = Globals.levelRNG.Range (0, list.Count);
			// This writes to slot index directly. That matches indices[index] only while indices
			// stays {0, 1, 2}.
			setChunk (index, list [rnd].chunk, false, checkpoints[index], false, 0);
			Debug.Log ("E chunk added:" + list [rnd]);
			
			
			list.RemoveAt (rnd);
			index++;
		}

	}
	public void fillEasyMediumChunks()
	{
		// Slots 4 and 6 sit on either side of tom_tv at slot 5, all within checkpoint 15.
		int[] 	indices = new int[]			{4	,6 	};
		int[]	checkpoints = new int[]		{15	,15	};
		int 	index = 0; // counter for easy medium indices
		// find all chunks with 0.5 difficulty
		List<ELEMENT_SIMPLE_DEF> list = findAllDefsOfGivenDifficultyAndType( 0.5f, ELEMENT_TYPE.ELEMENT_TRAP );
		
		Debug.Log ("setting EM chunks (traps), chunks found:" + list.Count);
		
		List<ELEMENT_SIMPLE_DEF> filteredlist = new List<ELEMENT_SIMPLE_DEF>();
		for(int i=0;i<list.Count;i++){
			Debug.Log(i + ": " + list[i].name);
			if(isTrapInWhatWeSelected(list[i].name)){
				filteredlist.Add(list[i]);
				Debug.Log("# found:" + list[i].name);
			}
		}
		
		// start with traps
		while (index <2 && filteredlist.Count>0)
		{
			//iterate till we reach 2
			// if list is empty, break sooner				
			
			// next chunk
			int rnd = Globals.levelRNG.Range (0, filteredlist.Count);
			setChunk (indices[index], filteredlist [rnd].chunk, false, checkpoints[index], false, 0);
			Debug.Log ("EM chunk added:" + filteredlist [rnd].chunk);
			filteredlist.RemoveAt (rnd);
			index++;
		}
		
		// remainder of slots (not needed for trap slots) are filled with NONE DIFFICULTY 0.5 chunks
		list = findAllDefsOfGivenDifficultyAndType( 0.5f, ELEMENT_TYPE.ELEMENT_NONE);
		Debug.Log ("setting EM chunks (none), chunks found:" + list.Count);
		
		while (index < 2 && list.Count >0 )
		{
			//iterate till we reach 2
			// break handled by while()	
			
			// next chunk
			int rnd = Globals.levelRNG.Range (0, list.Count);
			setChunk (indices[index], list [rnd].chunk, false, checkpoints[index], false, 0);
			Debug.Log ("EM chunk added:" + list [rnd]);
			list.RemoveAt (rnd);
			index++;
		}

	}
	public void fillHardChunks()
	{
		// Slots 44 and 45 follow checkpoint 2 at slot 43. Slot 46 is checkpoint 1, slot 47 the end
		// chunk and slot 48 finish2.
		int[] 	indices = new int[]			{44	,45	};
		int[]	checkpoints = new int[]		{2	,2	};

		// find all chunks with 2 difficulty and type TRAP
		List<ELEMENT_SIMPLE_DEF> list = findAllDefsOfGivenDifficultyAndType( 2f, ELEMENT_TYPE.ELEMENT_TRAP);

		List<ELEMENT_SIMPLE_DEF> filteredlist = new List<ELEMENT_SIMPLE_DEF>();
		for(int i=0;i<list.Count;i++){
			Debug.Log(i + ": " + list[i].name);
			if(isTrapInWhatWeSelected(list[i].name)){
				filteredlist.Add(list[i]);
				Debug.Log("# found:" + list[i].name);

			}
		}

		
		int index = 0; // counter for hard indices
		// start with traps
		while (index< indices.Length)
		{
			//iterate till we reach all available slots
			// if list is empty, break sooner				
			
			// next chunk
			if (filteredlist.Count == 0)
				break;
			int rnd = Globals.levelRNG.Range (0, filteredlist.Count);
			setChunk (indices[index], filteredlist [rnd].chunk, false, checkpoints[index], false, 0);
			filteredlist.RemoveAt (rnd);
			index++;
		}
		
		// finish spot
		
		System.TimeSpan t = Globals.lastPlayedDay.Subtract(Globals.UPDATE8_CHRISTMAS_DATE);
		
		// Requires lastPlayedDay on or after UPDATE8_CHRISTMAS_DATE. A negative day count gives a
		// negative index.
		setChunk (47, endChunksList8[t.Days % endChunksList8.Count], false, 1, true, 0);

		// remainder of slots (not needed for trap slots) are filled with NONE DIFFICULTY 2 chunks
		list = findAllDefsOfGivenDifficultyAndType( 2f, ELEMENT_TYPE.ELEMENT_NONE);
		
		
		while (index< indices.Length)
		{
			//iterate till we reach all available slots
			// if list is empty, break sooner				
			
			// next chunk
			if (list.Count == 0)
				break;
			int rnd = Globals.levelRNG.Range (0, list.Count);
			setChunk (indices[index], list [rnd].chunk, false, checkpoints[index], false, 0);
			list.RemoveAt (rnd);
			index++;
		}

	}

	// use to traverse the sets, search given difficulty
	// add it to a return list
	public List<string> findAllChunksOfGivenDifficulty(float diff)
	{
		List<string> returnList = new List<string>();
		
		for (int i=0; i< chunksNotUsed.Count; i++)
		{
			// Exact float equality is used. The difficulties compared here, such as 0, 0.5, 1 and
			// 2, are exactly representable, so the match holds.
			if (chunksNotUsed[i].difficulty == diff)
			{
				for (int j=0; j < chunksNotUsed[i].chunks.Count; j++)
				{
					// avoid adding same chunk multiple times (the same chunk appears in different sets)
					if (returnList.IndexOf( chunksNotUsed[i].chunks[j] ) == -1)
					{
						returnList.Add( chunksNotUsed[i].chunks[j] );
					}
				}
			}
		}
		
		return returnList;
	}

	public List<string> findAllChunksOfGivenDifficultyAndType(float diff, ELEMENT_TYPE type) {
		List<string> returnList = new List<string>();
		
		for (int i=0; i< chunksNotUsed.Count; i++)
		{
			if (chunksNotUsed[i].difficulty == diff && chunksNotUsed[i].elementType == type)
			{
				for (int j=0; j < chunksNotUsed[i].chunks.Count; j++)
				{
					// avoid adding same chunk multiple times (the same chunk appears in different sets)
					if (returnList.IndexOf( chunksNotUsed[i].chunks[j] ) == -1)
					{
						returnList.Add( chunksNotUsed[i].chunks[j] );
					}
				}
			}
		}
		
		return returnList;
	}
	
	/// <summary>
	/// Returns one def per distinct chunk path. When a chunk appears in several sets, it keeps the
	/// element name of the first set it was found in.
	/// </summary>
	public List<ELEMENT_SIMPLE_DEF> findAllDefsOfGivenDifficultyAndType(float diff, ELEMENT_TYPE type)
	{
		List<ELEMENT_SIMPLE_DEF> returnList = new List<ELEMENT_SIMPLE_DEF>();
		
		for (int i=0; i< chunksNotUsed.Count; i++)
		{
			if (chunksNotUsed[i].difficulty == diff && chunksNotUsed[i].elementType == type)
			{
				for (int j=0; j < chunksNotUsed[i].chunks.Count; j++)
				{
					// avoid adding same chunk multiple times (the same chunk appears in different sets)
					bool foundSame = false;
					for (int k=0; k< returnList.Count; k++)
					{
						if (returnList[k].chunk == chunksNotUsed[i].chunks[j] )
						{
							foundSame = true;
						}
					}
					
					if (foundSame == false)
					{
						ELEMENT_SIMPLE_DEF tempDef;
					tempDef = new ELEMENT_SIMPLE_DEF();
						tempDef.chunk = chunksNotUsed[i].chunks[j];
						tempDef.difficulty = chunksNotUsed[i].difficulty;
						tempDef.type = chunksNotUsed[i].elementType;
						tempDef.name = chunksNotUsed[i].elementName;
						
						returnList.Add( tempDef );
					}
				}
			}
		}
		
		return returnList;
	}
	
	public void fillBaseChunks()
	{
		freeIndexesMedium.Clear();


		// doesnt reassign levelchunk list!
		newLevelChunks = new CHUNK_DEF[49];


		int chunkCheckpointCountDown 	= 15;
		
		string checkpointChunkName 		= "Levels/checkpoint";
		
		string b = PlayerPrefs.GetString("AdsRemoved");
		
		if (b.Contains("true"))
		{
			checkpointChunkName = "Levels/checkpoint_premium";
		}

		// create normal space
		int i = 7;
		// This accounts for checkpoint 15 at slot 3. The medium pairs are then numbered 14 down to
		// 3, matching the checkpoint placed just before each pair.
		chunkCheckpointCountDown--;
		while (i<43)
		{
			
			// add two medium chunks per checkpoint
			
			chunkCheckpointCountDown--;
			i++;
			
			int in1 = i++;
			// Each unused entry records its slot in index. The fill passes use it to write into
			// newLevelChunks.
			addChunkToListNew(medChunksUnused,string.Empty, false, chunkCheckpointCountDown+1, false,in1);

			int in2 = i++;
			addChunkToListNew(medChunksUnused,string.Empty, false, chunkCheckpointCountDown+1, false,in2);
			
		}
		setChunk (5, "Levels/tom_tv", false, 15);

		setChunk(48, "Levels/finish2", false, 1);

		chunkCheckpointCountDown = 15;

		//checkpoint setting code
		setChunk(3, checkpointChunkName, true, chunkCheckpointCountDown--);
		
		// This gives 14 checkpoints at slots 7, 10, and so on up to 46, numbered 14 down to 1. The
		// medium pairs sit between them.
		for (int j = 7; j < 47; j += 3) 
		{
			setChunk(j, checkpointChunkName, true, chunkCheckpointCountDown--);
			
		}
		
		Debug.Log ("? MEDIUM CHUNKS: " + medChunksUnused.Count);
		
	}

	/// <summary>
	/// Overwrites every field of the slot, so a later call for the same slot replaces an earlier
	/// one.
	/// </summary>
	public void setChunk(int i, string name, bool isCheckpoint=false, int number=0, bool endchunk=false, int ind=0)
	{
		newLevelChunks [i].name = name;
		newLevelChunks [i].isEndchunk = endchunk;
		newLevelChunks [i].isCheckpoint = isCheckpoint;
		newLevelChunks [i].checkpointNumber = number;
		newLevelChunks [i].index = ind;
		
	}
	public void addChunkToListNew(List<CHUNK_DEF> list, string name, bool isCheckpoint=false, int number=0, bool endchunk=false, int ind=0)
	{
		CHUNK_DEF c;
		
		c.name = name;
		c.isEndchunk= endchunk;
		c.isCheckpoint = isCheckpoint;
		c.checkpointNumber = number;
		c.index = ind;
		
		list.Add (c);
	}

	// scans all chunks in resources/level
	public void filterChunks()
	{
		Debug.Log ("number of chunks in chunkslist:" + chunksList.Count);
		// Every path in chunksList must load as a TextAsset, or ta.text dereferences null. The
		// scan order decides which set a chunk joins first.
		for (int i = chunksList.Count  -1; i >=0; i--)
		{
			TextAsset ta = (TextAsset)Resources.Load (chunksList[i], typeof(TextAsset));

			
			string s = ta.text;
			
			CHUNK_SCAN_RESULT result = newShouldDiscardChunkNew2 (s, chunksList[i]);
			assignChunkList (result);
				
		}	// end for chunks
	}
	
	/// <summary>
	/// Discarded chunks are dropped. A chunk with no elements joins the element-free set for its
	/// difficulty. A chunk with several elements joins one set per element. A chunk is never listed
	/// twice in the same set.
	/// </summary>
	public void assignChunkList(CHUNK_SCAN_RESULT r)
	{
		if (r.shouldBeDiscarded == true)
			return;

		bool needed = false;
		
		if (r.elements.Count == 0)	// no elements at all (enemy, trap), make normal
		{
			// check if there is already a list
			for (int i=0; i<chunksNotUsed.Count; i++)
			{
				if (chunksNotUsed[i].elementType == ELEMENT_TYPE.ELEMENT_NONE && chunksNotUsed[i].difficulty == r.difficulty)
				{
					// make sure no duplicate
					for (int j=0; j< chunksNotUsed[i].chunks.Count; j++)
					{
						if (chunksNotUsed[i].chunks[j] == r.chunkName)
							return;
					}
					chunksNotUsed[i].chunks.Add(r.chunkName);
					
					return;
				}
			}

			// found nothing, create a new list
			ELEMENT_CHUNKS	ec = new ELEMENT_CHUNKS(ELEMENT_TYPE.ELEMENT_NONE, string.Empty, r.difficulty, r.chunkName);
			chunksNotUsed.Add(ec);
			
		}
		else // elements found
		{
			for (int i = 0; i < r.elements.Count; i++)
			{
				needed = true;

				// check if there is already a list
				for (int j=0; j<chunksNotUsed.Count && needed; j++)
				{
					if (chunksNotUsed[j].elementType == r.elements[i].elementType && chunksNotUsed[j].difficulty == r.difficulty)
					{
						if (chunksNotUsed[j].elementName == r.elements[i].elementName)
						{
							needed = false;

							// make sure no duplicate
							bool duplicate = false;
							for (int k=0; k< chunksNotUsed[j].chunks.Count; k++)
							{
								if (chunksNotUsed[j].chunks[k] == r.chunkName)
									duplicate = true;
							}
							if (!duplicate)
								chunksNotUsed[j].chunks.Add(r.chunkName);
						}
					}
				}

				if (needed)
				{
					ELEMENT_CHUNKS	ec = new ELEMENT_CHUNKS(r.elements[i].elementType, r.elements[i].elementName, r.difficulty, r.chunkName);
					chunksNotUsed.Add(ec);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Returns the first set matching all three keys, or null when there is none. Callers must
	/// check for null.
	/// </summary>
	public ELEMENT_CHUNKS findChunks( ELEMENT_TYPE elementType, string elementName, float difficulty, List<ELEMENT_CHUNKS> list)
	{
		for (int i=0; i<list.Count; i++)
		{
			if (list[i].difficulty == difficulty)
			{
				if (list[i].elementType == elementType)
				{
					if (list[i].elementName == elementName)
					{
						return list[i];
					}
				}
			}
		}
		return null;
	}
	
}
