/*
 * A single persistent instance holds each character's sprite pack, the selfie images and a list of
 * presents bought with cups, and keeps the player's progress in PlayerPrefs. Awake restores the
 * saved counters. It then marks every pack and selfie up to the latest unlocked index as unlocked,
 * and recomputes the present level from the cup total. AddCups is the only path that unlocks
 * things: when the cup total reaches the current present's cost, it unlocks the next character or
 * selfie in list order and advances the level. SetupAnims copies the chosen pack into the Player,
 * and reloadPrefs merges stored values without ever lowering them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour {

	[System.Serializable]
	public class CharacterPack{
		public string characterName;
		public int characterID;
		public Sprite jumpSprite;
		public Sprite fallSprite;
		public List<Sprite> runningAnim;
		public List<Sprite> rollingAnim;
		public List<Sprite> slideAnim;
		public List<Sprite> deathAnim;
		public List<Sprite> respawnAnim;
		public List<Sprite> finishAnim;

		public Sprite portrait;
		public Sprite nameSprite;
		private int unlocked;
		public int Unlocked {
			get { return unlocked; }
			set { unlocked = value; }
		}
	}

	[System.Serializable]
	public class SelfieShot{
		public int characterRef;
		public int unlocked;
		public Sprite image;
	}

	public enum PresentType {
		CHARACTER,
		SELFIE
	}

	[System.Serializable]
	public class Present {
		public PresentType type;
		public int cost;
	}


	public static CharacterManager instance;
	/// <summary>
	/// These default frames are merged with each pack's own frames in SetupAnims.
	/// </summary>
	public List<Sprite> defaultDeathFrames;
	public List<Sprite> defaultRespawnFrames;
	public List<Sprite> defaultBeamFrames;

	public List <CharacterPack> characterPacks;
	public List <SelfieShot> selfieShots;
	public List <Present> presentList;

	/// <summary>
	/// Index of the highest unlocked pack, so 0 means only the first pack is available.
	/// </summary>
	private int latestChar;
	public int LatestChar {
		get { return latestChar; }
	}
	/// <summary>
	/// Index of the highest unlocked selfie, where -1 means none is unlocked.
	/// </summary>
	private int latestSelfie;

	/// <summary>
	/// Records whether the last unlock was a character or a selfie, so it can be read after AddCups
	/// returns true.
	/// </summary>
	private PresentType latestUnlocked;
	public PresentType LatestUnlocked {
		get { return latestUnlocked; }
	}

	private int currentCharacter;
	public int CurrentCharacter {
		get { return currentCharacter; }
	}

	private int currentLevel;
	public int CurrentLevel {
		get { return currentLevel; }
	}

	private int currentCups;
	public int CurrentCups {
		get { return currentCups; }
	}

	void Awake(){
		// The first instance survives scene loads, and any later copy destroys its own object.
		if (!instance){
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}

		if (PlayerPrefs.HasKey("currentCups")){
			currentCups = PlayerPrefs.GetInt("currentCups");
		} else {
			currentCups = 0;
		}


		if (PlayerPrefs.HasKey("currentCharacter")){
			currentCharacter = PlayerPrefs.GetInt("currentCharacter");
		} else {
			currentCharacter = 0;
		}
		if (PlayerPrefs.HasKey ("currentLevel")) {
			currentLevel = PlayerPrefs.GetInt ("currentLevel");
		} else {
			currentLevel = 0;
		}

		if (PlayerPrefs.HasKey ("latestChar")) {
			latestChar = PlayerPrefs.GetInt ("latestChar");
		} else {
			latestChar = 0;
		}
		// Progress is stored only as the highest unlocked index, so every pack at or below it is
		// unlocked and unlocks follow list order.
		for (int i = 0; i < characterPacks.Count; i++) {
			if (i <= latestChar) {
				characterPacks[i].Unlocked = 1;
			}
		}

		if (PlayerPrefs.HasKey ("latestSelfie")) {
			latestSelfie = PlayerPrefs.GetInt ("latestSelfie");
		} else {
			latestSelfie = -1;
		}
		for (int i = 0; i < selfieShots.Count; i++) {
			if (i <= latestSelfie) {
				selfieShots [i].unlocked = 1;
			}
		}


		// The level becomes the first present whose cost is above the cup total: with costs 10, 25
		// and 45 and 30 cups, the level is 2. If the cups reach every cost, the loop never breaks
		// and the loaded level stays.
		for (int i = 0; i < presentList.Count; i++) {
			if (currentCups < presentList[i].cost) {
				currentLevel = i;
				PlayerPrefs.SetInt ("currentLevel", i);
			break;
			}
		}
		
	}

	/// <summary>
	/// Returns the running total needed for the current present, or 0 once the level is past the
	/// last present.
	/// </summary>
	public int TotalCupsForNextPresent(){
		if (presentList.Count > (currentLevel)){
			return presentList [currentLevel].cost;
		}
		return 0;
	}

	/// <summary>
	/// Gives the size of the current step: with costs 10 and 25, level 0 gives 10 and level 1 gives
	/// 25 - 10 = 15.
	/// </summary>
	public int CupsForNextPresent(){
		if (presentList.Count > (currentLevel)){
			int cupsMaxLastPresent = currentLevel > 0 ? presentList [currentLevel-1].cost : 0;
			return presentList [currentLevel].cost - cupsMaxLastPresent;
		}
		return 0;
	}
	public CharacterPack GetCurrentCharacter(){
		return characterPacks [currentCharacter];
	}

	/// <summary>
	/// Gives the progress within the current step: with costs 10 and 25, level 1 and 18 cups give
	/// 18 - 10 = 8 of 15.
	/// </summary>
	public int CupsCollectedForPresent(){
		if (presentList.Count > (currentLevel)){
			int cupsMaxLastPresent = currentLevel > 0 ? presentList [currentLevel-1].cost : 0;
			return currentCups - cupsMaxLastPresent;
		}
		return 0;
	}

	/// <summary>
	/// Returns true only when this call unlocked a present. Once the level is past the last
	/// present, it adds nothing and returns false.
	/// </summary>
	public bool AddCups(int amount){
		bool unlocked = false;
		if (presentList.Count > (currentLevel)) {
			currentCups += amount;
			// The guard above keeps currentLevel in range, so this equals currentLevel.
			int currentLev = Mathf.Min (currentLevel , presentList.Count - 1);
			if (currentCups >= presentList [currentLev].cost) {
				
				if (presentList [currentLev].type == PresentType.CHARACTER) {
					// Passing the next index after the latest keeps unlocks in list order.
					UnlockCharacter (latestChar+1);
				} else {
					
					UnlockSelfie (latestSelfie + 1);
				}
				unlocked = true;
				currentLevel++;
				PlayerPrefs.SetInt ("currentLevel", currentLevel);
			}
			// Cups are capped at the next cost, so one call unlocks at most one present and any
			// extra is dropped. With costs 10 and 25, level 0, 8 cups and 30 added: 38 reaches 10,
			// the level becomes 1, and the cups are capped to 25.
			if (currentLevel >= presentList.Count) {
				currentCups = Mathf.Min (presentList [presentList.Count - 1].cost, currentCups);
			} else {
				currentCups = Mathf.Min (presentList [currentLevel].cost, currentCups);
			}
			PlayerPrefs.SetInt ("currentCups",currentCups);
		}
			


		return unlocked;
	}

	/// <summary>
	/// latestChar advances only when the index is in range, and callers pass latestChar+1 to keep
	/// the two in step. Past the last pack, nothing changes.
	/// </summary>
	public void UnlockCharacter(int index){
		if (index < characterPacks.Count) {
			characterPacks [index].Unlocked = 1;
			latestChar++;
			PlayerPrefs.SetInt ("latestChar", latestChar);
			latestUnlocked = PresentType.CHARACTER;
		}
	}
	/// <summary>
	/// The index must lie within selfieShots. The counter rises by one whatever index is given, so
	/// callers pass latestSelfie + 1.
	/// </summary>
	public void UnlockSelfie(int index){
		SelfieShot ss = selfieShots [index];
		ss.unlocked = 1;
		latestUnlocked = PresentType.SELFIE;
		latestSelfie++;
		PlayerPrefs.SetInt ("latestSelfie", latestSelfie);
	}

	/// <summary>
	/// With latestChar at 0, this returns the first pack.
	/// </summary>
	public CharacterPack GetLatestCharacterUnlock(){
		return characterPacks [latestChar];
	}
	/// <summary>
	/// Returns null while no selfie is unlocked.
	/// </summary>
	public SelfieShot GetLatestSelfieUnlocked(){
		if (latestSelfie >= 0) {
			return selfieShots [latestSelfie];
		} else {
			return null;
		}
	}


	/// <summary>
	/// The match is on characterRef against a characterID, which need not equal the pack's list
	/// index.
	/// </summary>
	public List<SelfieShot> GetSelfiesForCharacter(int ID){
		List<SelfieShot> list = new List<SelfieShot>();
		for (int i = 0; i < selfieShots.Count; i++) {
			if (selfieShots[i].characterRef == ID){
				list.Add (selfieShots[i]);
			}
		}
		return list;
	}

	public List<SelfieShot> GetUnlockedSelfiesForCharacter(int ID){
		List<SelfieShot> list = new List<SelfieShot>();
		for (int i = 0; i < selfieShots.Count; i++) {
			if (selfieShots[i].characterRef == ID && selfieShots[i].unlocked == 1){
				list.Add (selfieShots[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Uses the current pack's characterID, not its list index.
	/// </summary>
	public SelfieShot GetRandomSelfie(){
		int ID = GetCurrentCharacter ().characterID;
		return GetRandomSelfie (ID);
	}

	/// <summary>
	/// The int overload of Random.Range excludes its upper bound, so the index is 0 to Count-1.
	/// Returns null when the character has no unlocked selfies.
	/// </summary>
	public SelfieShot GetRandomSelfie(int ID){
		List<SelfieShot> list = GetUnlockedSelfiesForCharacter (ID);
		if (list.Count == 0){
			return null;
		} else {
			return list [Random.Range (0, list.Count)];
		}
	}

	/// <summary>
	/// An index out of range or a locked pack is silently ignored, so only an accepted choice is
	/// saved.
	/// </summary>
	public void SetCurrentCharacter(int index){
		if (index < characterPacks.Count && characterPacks[index].Unlocked == 1) {
			currentCharacter = index;
			PlayerPrefs.SetInt ("currentCharacter",index);
		}
	}

	/// <summary>
	/// Builds the Player's frame arrays. Death frames are the pack's frames then the defaults,
	/// respawn frames are the defaults then the pack's, and finish frames are the pack's then the
	/// beam defaults. For example, 3 death frames plus 2 defaults give 5, with the defaults at 3
	/// and 4. Jump and fall overwrite element 0 of the Player's existing arrays, so those arrays
	/// need at least one slot. RefreshCharacter runs last, after every array is set.
	/// </summary>
	public void SetupAnims(Player p){
		p.runningSprites = characterPacks [currentCharacter].runningAnim.ToArray ();
		p.rollingSprites = characterPacks [currentCharacter].rollingAnim.ToArray ();
		p.slideSprites = characterPacks [currentCharacter].slideAnim.ToArray ();
		Sprite[] death = new Sprite[characterPacks [currentCharacter].deathAnim.Count + defaultDeathFrames.Count];
		characterPacks[currentCharacter].deathAnim.CopyTo (death, 0);
		defaultDeathFrames.CopyTo (death, characterPacks[currentCharacter].deathAnim.Count);
		p.deathSprites = death;
		Sprite[] spawn = new Sprite[characterPacks [currentCharacter].respawnAnim.Count + defaultRespawnFrames.Count];
		defaultRespawnFrames.CopyTo (spawn, 0);
		characterPacks[currentCharacter].respawnAnim.CopyTo (spawn, defaultRespawnFrames.Count);
		p.respawnSprites = spawn;
		Sprite[] beam = new Sprite[characterPacks [currentCharacter].finishAnim.Count + defaultBeamFrames.Count];
		characterPacks[currentCharacter].finishAnim.CopyTo (beam, 0);
		defaultBeamFrames.CopyTo (beam, characterPacks[currentCharacter].finishAnim.Count);
		p.finishSprites = beam;
		p.jumpSprites [0] = characterPacks [currentCharacter].jumpSprite;
		p.fallSprites [0] = characterPacks [currentCharacter].fallSprite;
		p.RefreshCharacter ();
	}

	/// <summary>
	/// Takes the larger of each stored and in-memory value, so progress is never lowered. The
	/// unlock flags are redone only when a higher latest index is found, and the defaults 0 and -1
	/// match those in Awake.
	/// </summary>
	public void reloadPrefs(){
		int val = PlayerPrefs.GetInt ("currentCups",0);
		if (val > currentCups){
			currentCups = val;
		}

		val = PlayerPrefs.GetInt ("currentCharacter",0);
		if (val > currentCharacter){
			currentCharacter = val;
		}
		val = PlayerPrefs.GetInt ("currentLevel",0);
		if (val > currentLevel){
			currentLevel = val;
		}
		val = PlayerPrefs.GetInt ("latestChar",0);
		if (val > latestChar){
			latestChar = val;
			for (int i = 0; i <= latestChar && i < characterPacks.Count; i++) {
				characterPacks [i].Unlocked = 1;
			}
		}
		val = PlayerPrefs.GetInt ("latestSelfie",-1);
		if (val > latestSelfie){
			latestSelfie = val;
			for (int i = 0; i <= latestSelfie && i < selfieShots.Count; i++) {
				selfieShots [i].unlocked = 1;
			}
		}
	}
}
