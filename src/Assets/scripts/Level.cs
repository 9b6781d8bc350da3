/*
 * Holds the state of a partial MonoBehaviour that builds a level out of named chunks: constants,
 * pools of chunk names sorted by difficulty and paired with matching "Used" lists, enemy groups,
 * theme arrays, chunk-selector working lists and static references to shared scene objects. Only
 * fields and constants are declared here, so there is no call order to keep.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages the level clearing and creation of level chunks.
/// </summary>

public partial class Level : MonoBehaviour
{
   
    /// <summary>
    /// A const is inlined wherever it is read, so changing it needs a rebuild of every assembly
    /// that reads it.
    /// </summary>
    public const int LEVEL_OFFSET = -8000;
    /// <summary>
    /// Private, yet still visible to every part of this partial class.
    /// </summary>
    const int CHECKPOINT_FREQUENCY = 3;
    /** For the traps. */
    public const int HOW_MANY_TRAPS = 3;
    /** For the enemies. */
    public const int HOW_MANY_ENEMIES = 3;

    /// <summary>
    /// Public lists of strings are serialized by Unity, so the Inspector values replace these
    /// defaults at load.
    /// </summary>
    public List<string> endChunksList;
    public List<string> endChunksList6, endChunksList8;

    int lastLoadedChunkIndex;
    /// <summary>
    /// Starts as an empty string, not null, so it can be compared or concatenated before any chunk
    /// has loaded.
    /// </summary>
    string lastLoadedChunkName = "";


    public GameCamera cam;
    public int numberOfCheckpointsUnlocked;
    public int numberOfCheckpointsUnlockedByAds;
    public int numberOfCheckpointsUnlockedByFruits;
    public int deathsPerDay;
    int howManyChunksShouldntBeHard;
    bool stopGeneratingChunks = false;

    int numberOfChunksGenerated;

    /// <summary>
    /// Unity does not serialize Dictionary fields, so this stays null until code assigns it,
    /// whatever is set in the Inspector.
    /// </summary>
    public Dictionary<string, string> preloadedChunks;
    public List<GameObject> tilePrefabs;
    
    public GameObject[] backgrounds;

    public Player player;
    public ContinuePopUp continuePopup;

    public GameObject chunkNumberPrefab;

    int maxCheckpointNumber = 0;
    int chunkNumberInSection = 0;

    bool skipFirstCheckpoint = false;

    // Keeps track of which Level Chunks have been loaded
    public int              currentChunkIndex;
    /// <summary>
    /// The initializer keeps this non-null before anything adds to it.
    /// </summary>
    public List<CHUNK_DEF>  levelChunks = new List<CHUNK_DEF>();

    /// <summary>
    /// Each pool here has a list named the same plus "Used" below it, and those lists start empty.
    /// </summary>
    public List<string> easyChunks = new List<string>();
    public List<string> easyChunksTraps = new List<string>();
    public List<string> easyMediumChunks = new List<string>();
    public List<string> easyMediumChunksTraps = new List<string>();
    public List<string> mediumChunks = new List<string>();
    public List<string> mediumChunksTraps = new List<string>();
    public List<string> mediumChunksEnemies = new List<string>();
    public List<string> hardChunks = new List<string>();

    /// <summary>
    /// Counterparts of the pools above, paired by name.
    /// </summary>
    public List<string> easyChunksUsed = new List<string>();
    public List<string> easyChunksTrapsUsed = new List<string>();
    public List<string> easyMediumChunksUsed = new List<string>();
    public List<string> easyMediumChunksTrapsUsed = new List<string>();
    public List<string> mediumChunksUsed = new List<string>();
    public List<string> mediumChunksTrapsUsed = new List<string>();
    public List<string> mediumChunksEnemiesUsed = new List<string>();
    public List<string> hardChunksUsed = new List<string>();

    /// <summary>
    /// Four enemy groups, each paired with its own "used" list.
    /// </summary>
    public List<string> enemies1 = new List<string>();
    public List<string> enemies1used = new List<string>();
    public List<string> enemies2 = new List<string>();
    public List<string> enemies2used = new List<string>();
    public List<string> enemies3 = new List<string>();
    public List<string> enemies3used = new List<string>();
    public List<string> enemies4 = new List<string>();
    public List<string> enemies4used = new List<string>();

    public List<string> mediumChunksAltogether = new List<string>();
    public List<string> mediumChunksAltogetherUsed = new List<string>();



    public ThemeFilter[] themeFilters;
    public NewThemeFilter[] newThemeFilters;

    /// <summary>
    /// NonSerialized keeps these public fields out of Unity serialization, so with no initializer
    /// they stay null until assigned.
    /// </summary>
    [System.NonSerialized]
    protected List<string>  chunksList;
    [System.NonSerialized]
    public List<TileMap>    chunks;
    [System.NonSerialized]
    public Theme            currentTheme;
    protected OnlineLevel   onlineLevel;

    /// <summary>
    /// Static fields are shared by every Level and are never serialized, so they must be set in
    /// code.
    /// </summary>
    public static GameObject    levels;
    public static GameObject    backgroundsContainer;
    public static GameObject    additionalFixableStuff;
    public static GameObject    spawnedEnemies;
    public static Level         instance;

    /// <summary>
    /// Not serialized, so this initializer is the list's starting value.
    /// </summary>
    [System.NonSerialized]
    public List<MusicCategory>  musicItems      = new List<MusicCategory>();

	/// <summary>
	/// Private and not marked SerializeField, so Unity never serializes it and this initializer
	/// alone sets its contents.
	/// </summary>
	string[] chunkListDebugNames = {
		"ErrorChunk",
		"A13GEN-1",
		"A13GEN-2",
		"A13GEN-3",
		"A13GEN-4",
		"A13GEN-5",
		"GEN-1-0",
	};


    ///// Update Objects
    public GameObject[] updateIndicators;



    /// <summary>
    /// One theme array for each numbered update.
    /// </summary>
    public Theme[] Update2_BackgroundThemes;
    public Theme[] Update3_BackgroundThemes;
    public Theme[] Update4_BackgroundThemes;
    public Theme[] Update6_BackgroundThemes;
    public Theme[] Update8_BackgroundThemes;
    /// <summary>
    /// Like preloadedChunks, this is null unless code assigns it.
    /// </summary>
    public Dictionary<string, GameObject> indicators;

    ////// CHUNK SELECTOR STUFF /////////////////////////

    public List<string> outputList = new List<string>();
    /// <summary>
    /// Working lists for chunk selection; each is created empty.
    /// </summary>
    public List<DATESTAMPED_CHUNK_LIST>    masterChunks = new List<DATESTAMPED_CHUNK_LIST>();
    public List<ELEMENT_NEEDED> extraRandomElements = new List<ELEMENT_NEEDED>();

    public ELEMENT_NEEDED_SET   whatWeWantSet = new ELEMENT_NEEDED_SET();
    public List<ELEMENT_NEEDED> whatWeWant = new List<ELEMENT_NEEDED>();
         
    public List<ELEMENT_CHUNKS> chunksNotUsed = new List<ELEMENT_CHUNKS>();
    public List<ELEMENT_CHUNKS> chunksUsed = new List<ELEMENT_CHUNKS>();

    public List<int>   freeIndexesMedium = new List<int>();

    public List<CHUNK_DEF>     medChunksUnused = new List<CHUNK_DEF>();

    public CHUNK_DEF[] newLevelChunks;

    public List<ELEMENT_NEEDED> chosenEnemies = new List<ELEMENT_NEEDED>();
    public List<ELEMENT_NEEDED> chosenTraps = new List<ELEMENT_NEEDED>();

    /// <summary>
    /// Both counts start at zero.
    /// </summary>
    public int numberOfTraps = 0;
    public int numberOfEnemies = 0;

    public List<THEME_DEF> themeDefs = new List<THEME_DEF>();
}
