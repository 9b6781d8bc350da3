/*
 * Holds a hard-coded table of dated replacements for the level content lists and copies the ones
 * for the last played day onto Level.instance. The constructor builds masterOverrideList as a flat
 * list of entries, each pairing a six-digit yyMMdd day stamp and a list name with a list of asset
 * paths. test formats Globals.lastPlayedDay the same way and scans every entry. For each entry
 * whose stamp matches numerically, it replaces the Level field chosen by the entry's list name.
 * Start keeps the first component as the static instance and destroys the GameObject of any later
 * one, so instance is only usable after Start has run, and Globals.lastPlayedDay and
 * Level.instance must be set before test is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton component whose table lives in an instance field filled by the constructor, while
/// instance is a static set in Start, so the table is reachable through the class only once some
/// instance has started.
/// </summary>
public class FeatureDayListOverride : MonoBehaviour {
	/// <summary>
	/// Null until the first Start runs; this class sets it once and does not reassign it
	/// afterwards.
	/// </summary>
	public static FeatureDayListOverride instance;

	/// <summary>
	/// List-name keys that test compares each entry's listName against. An entry must use exactly
	/// one of these strings, or one of the literal names test checks, to change anything. A name
	/// that matches no branch is passed over without error.
	/// </summary>
	public static readonly string enemies1 = "enemies1";
	public static readonly string enemies2 = "enemies2";
	public static readonly string enemies3 = "enemies3";
	public static readonly string enemies4 = "enemies4";
	public static readonly string easyChunks = "easyChunks";
	public static readonly string easyChunksTraps = "easyChunksTraps";
	public static readonly string easyMediumChunks = "easyMediumChunks";
	public static readonly string mediumChunks = "mediumChunks";
	public static readonly string mediumChunksTraps = "mediumChunksTraps";

	/// <summary>
	/// One override: on the day whose yyMMdd stamp equals dayDate, the Level list named by listName
	/// is replaced by elements. Although this is a struct, elements is a reference, so every copy
	/// of an entry, such as the one returned by indexing masterOverrideList, shares the same path
	/// list.
	/// </summary>
	public struct DATESTAMPED_OVERWRITE_LIST
	{
		public string dayDate;	//be sure to use yyMMdd format
		public string listName;
		public List<string> elements;

		/// <summary>
		/// Stores the three values as given, with no check on the stamp format or the list name; a
		/// non-numeric dayDate only fails later, when test calls int.Parse on it.
		/// </summary>
		public DATESTAMPED_OVERWRITE_LIST(string s, string ln, List<string> l)
		{
			dayDate = s;
			listName = ln;
			elements = l;
		}
	}

	private List<string> testlist;
	/// <summary>
	/// Filled once in the constructor, and its order matters: test walks it front to back, so a
	/// later entry with the same dayDate and listName would overwrite what an earlier one assigned.
	/// Because it is public, other code can add or replace entries before test runs.
	/// </summary>
	public List<DATESTAMPED_OVERWRITE_LIST> masterOverrideList;

	// Use this for initialization
	void Start () {
		//there can be only one
		if (instance == null) {
			// The first instance to reach Start becomes the shared one, and its table is the one
			// read by code that goes through instance.
			instance = this;
		} else {
			// Destroys the whole GameObject holding the duplicate, not just this component, so
			// anything else attached to that object is removed with it.
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Builds the table in a local list and only assigns it to masterOverrideList at the end.
	/// Entries are grouped by stamp: one for the first day, then four, four, six and six for the
	/// following stamps, 21 in all. No stamp and list-name pair is repeated, so each matching key
	/// is assigned once per call to test.
	/// </summary>
	public FeatureDayListOverride()
	{
		List<DATESTAMPED_OVERWRITE_LIST> DATESTAMPED_OVERWRITE_LISTS = new List<DATESTAMPED_OVERWRITE_LIST>();


		// Single entry for the earliest stamp, so on that day only easyChunks is replaced and
		// every other Level list keeps whatever it held before test ran.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161222", easyChunks, new List<string>{
			"Levels/v108/day1_ice/s8_alex_easy_ice1",
			"Levels/v108/day1_ice/s8_alex_easy_ice3"
		}));	//END DAY1 (22/12/2016)




		// First of four entries sharing this stamp; test applies all four in one pass, and this
		// one replaces enemies1 with these 20 paths.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161223", enemies1, new List<string>{  //REMEMBER YYMMDD FORMAT
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_01",   //REMEMBER YOU ARE USING THE PATH FROM RESOURCES FOLDER ONLY
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_02",
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_03",
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_04",
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_05",
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_06",
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_08",
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_10",
			"Levels/v108/day2_wooly_trunky/s8_pt_wollysr_11",
			"Levels/v108/day2_wooly_trunky/s8_pt_wooly_01",
			"Levels/v108/day2_wooly_trunky/s8_pt_wooly_02",
			"Levels/v108/day2_wooly_trunky/s8_pt_wooly_06",
			"Levels/v108/day2_wooly_trunky/s8_pt_wooly_07",
			"Levels/v108/day2_wooly_trunky/s8_pt_wooly_08",
			"Levels/v108/day2_wooly_trunky/s8_alex_trunkysr_04",
			"Levels/v108/day2_wooly_trunky/s8_alex_trunkysr_05",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_01",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_02",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_03",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_04"
		}));


		// Same stamp as the entry above but a different key, so the two do not conflict: in the
		// same pass test assigns mediumChunksTraps from these 41 paths.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161223", mediumChunksTraps, new List<string>{
			"Levels/v108/day1_ice/s8_rw_ice_04",
			"Levels/v108/day1_ice/s8_rw_ice_01",
			"Levels/v108/day1_ice/s8_sam_ice_10",
			"Levels/v108/day1_ice/s8_sam_ice_09",
			"Levels/v108/day1_ice/s8_sam_ice_07",
			"Levels/v108/day1_ice/s8_sam_ice_03",
			"Levels/v108/day1_ice/s8_sam_ice_02",
			"Levels/v108/day1_ice/s8_alex_ice_10",
			"Levels/v108/day1_ice/s8_alex_ice_05",
			"Levels/v108/day1_ice/s8_alex_ice_04",
			"Levels/v108/day1_ice/s8_alex_ice_03",
			"Levels/v108/day1_ice/s8_pt_ice_40",
			"Levels/v108/day1_ice/s8_pt_ice_39",
			"Levels/v108/day1_ice/s8_pt_ice_33",
			"Levels/v108/day1_ice/s8_pt_ice_28",
			"Levels/v108/day1_ice/s8_pt_ice_26",
			"Levels/v108/day1_ice/s8_pt_ice_25",
			"Levels/v108/day1_ice/s8_pt_ice_24",
			"Levels/v108/day1_ice/s8_pt_ice_23",
			"Levels/v108/day1_ice/s8_pt_ice_20",
			"Levels/v108/day1_ice/s8_pt_ice_19",
			"Levels/v108/day1_ice/s8_pt_ice_18",
			"Levels/v108/day1_ice/s8_pt_ice_17",
			"Levels/v108/day1_ice/s8_pt_ice_16",
			"Levels/v108/day1_ice/s8_pt_ice_12",
			"Levels/v108/day1_ice/s8_pt_ice_11",
			"Levels/v108/day1_ice/s8_pt_ice_07",
			"Levels/v108/day1_ice/s8_pt_ice_05",
			"Levels/v108/day1_ice/s8_pt_ice_04",
			"Levels/v108/day1_ice/s8_pt_ice_03",
			"Levels/v108/day1_ice/s8_pt_ice_02",
			"Levels/v108/day1_ice/s8_pt_ice_01",
			"Levels/v108/day1_ice/s8_pt_ice_09",
			"Levels/v108/day1_ice/s8_pt_ice_14",
			"Levels/v108/day1_ice/s8_pt_ice_10",
			"Levels/v108/day1_ice/s8_pt_ice_13",
			"Levels/v108/day1_ice/s8_pt_ice_21",
			"Levels/v108/day1_ice/s8_pt_ice_35",
			"Levels/v108/day1_ice/s8_pt_ice_30",
			"Levels/v108/day1_ice/s8_pt_ice_38",
			"Levels/v108/day1_ice/s8_sam_ice_01"

		}));


		// Mixes a path from the v105 folder with a v108 one. Only the strings are stored, so an
		// entry may reference any folder, and nothing in this class checks that an asset exists at
		// a path.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161223", easyChunks, new List<string>{
			"Levels/v105/s5_easy_alex_spikes6",
			"Levels/v108/day2_wooly_trunky/s8_alex_wooly_trunkys_easy_03"
		}));


		// A one-element list is valid; after test runs on that day, Level.instance.easyChunksTraps
		// holds exactly this single path.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161223", easyChunksTraps, new List<string>{
			"Levels/v108/day2_wooly_trunky/s8_alex_wooly_trunkys_easy_02"
		}));


		// Next stamp starts here. test matches on equality only, so these four entries apply on
		// that day alone, and this class does not carry the previous day's lists forward.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161224", enemies1, new List<string>{
			"Levels/v108/day3_dropper/s8_pt_dropper_01",
			"Levels/v108/day3_dropper/s8_pt_dropper_03",
			"Levels/v108/day3_dropper/s8_pt_dropper_06",
			"Levels/v108/day3_dropper/s8_sam_icedropper_01",
			"Levels/v108/day3_dropper/s8_sam_icedropper_02",
			"Levels/v108/day3_dropper/s8_alex_icedropper_08",
			"Levels/v108/day3_dropper/s8_alex_icedropper_07",
			"Levels/v108/day3_dropper/s8_alex_icedropper_06",
			"Levels/v108/day3_dropper/s8_alex_icedropper_05",
			"Levels/v108/day3_dropper/s8_alex_icedropper_01",
			"Levels/v108/day3_dropper/s8_pt_dropper_07",
			"Levels/v108/day3_dropper/s8_pt_dropper_05",
			"Levels/v108/day3_dropper/s8_alex_icedropper_02",
			"Levels/v108/day3_dropper/s8_pt_dropper_04"

		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161224", easyChunks, new List<string>{
			"Levels/v108/day3_dropper/s8_alex_easy_icedropper_02",
			"Levels/v108/day3_dropper/s8_alex_easy_icedropper_01"
		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161224", easyChunksTraps, new List<string>{
			"Levels/v108/day1_ice/s8_sam_ice_11",
			"Levels/v108/day1_ice/s8_alex_easy_ice2"
		}));


		// Largely the same ice paths as the earlier mediumChunksTraps entry in a different order,
		// plus a few additions. Each entry carries its own complete list, because test replaces
		// the Level field outright rather than merging.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161224", mediumChunksTraps, new List<string>{
			"Levels/v108/day1_ice/s8_rw_ice_04",
			"Levels/v108/day1_ice/s8_rw_ice_01",
			"Levels/v108/day1_ice/s8_sam_ice_10",
			"Levels/v108/day1_ice/s8_sam_ice_09",
			"Levels/v108/day1_ice/s8_sam_ice_07",
			"Levels/v108/day1_ice/s8_sam_ice_03",
			"Levels/v108/day1_ice/s8_sam_ice_02",
			"Levels/v108/day1_ice/s8_sam_ice_01",
			"Levels/v108/day1_ice/s8_alex_ice_03",
			"Levels/v108/day1_ice/s8_pt_ice_39",
			"Levels/v108/day1_ice/s8_pt_ice_35",
			"Levels/v108/day1_ice/s8_pt_ice_33",
			"Levels/v108/day1_ice/s8_pt_ice_30",
			"Levels/v108/day1_ice/s8_pt_ice_28",
			"Levels/v108/day1_ice/s8_pt_ice_26",
			"Levels/v108/day1_ice/s8_pt_ice_25",
			"Levels/v108/day1_ice/s8_pt_ice_24",
			"Levels/v108/day1_ice/s8_pt_ice_23",
			"Levels/v108/day1_ice/s8_pt_ice_21",
			"Levels/v108/day1_ice/s8_pt_ice_20",
			"Levels/v108/day1_ice/s8_pt_ice_19",
			"Levels/v108/day1_ice/s8_pt_ice_16",
			"Levels/v108/day1_ice/s8_pt_ice_15",
			"Levels/v108/day1_ice/s8_pt_ice_14",
			"Levels/v108/day1_ice/s8_pt_ice_11",
			"Levels/v108/day1_ice/s8_pt_ice_10",
			"Levels/v108/day1_ice/s8_pt_ice_09",
			"Levels/v108/day1_ice/s8_pt_ice_06",
			"Levels/v108/day1_ice/s8_pt_ice_05",
			"Levels/v108/day1_ice/s8_pt_ice_04",
			"Levels/v108/day1_ice/s8_pt_ice_03",
			"Levels/v108/day1_ice/s8_pt_ice_02",
			"Levels/v108/day1_ice/s8_alex_ice_10",
			"Levels/v108/day1_ice/s8_pt_ice_07",
			"Levels/v108/day1_ice/s8_pt_ice_17",
			"Levels/v108/day1_ice/s8_pt_ice_13",
			"Levels/v108/day1_ice/s8_pt_ice_18",
			"Levels/v108/day1_ice/s8_alex_ice_04",
			"Levels/v108/day1_ice/s8_pt_ice_01",
			"Levels/v108/day1_ice/s8_alex_ice_05",
			"Levels/v108/day1_ice/s8_pt_ice_38",
			"Levels/v108/day1_ice/s8_pt_ice_12",
			"Levels/v108/day1_ice/s8_alex_ice_13",
			"Levels/v108/day4_snow/s8_pt_ice_31"
		}));


		// A path may appear in entries for several days; this dropper path is also in an earlier
		// easyChunks entry. Each entry holds its own List instance, so changing one day's list
		// does not touch another's.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161226", easyChunks, new List<string>{
			"Levels/v108/day5_charger/s8_alex_icecharger_easy_01",
			"Levels/v108/day3_dropper/s8_alex_easy_icedropper_02"
		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161226", easyChunksTraps, new List<string>{
			"Levels/v108/day5_charger/s8_alex_icecharger_easy_02",
			"Levels/v108/day4_snow/s8_alex_easy_snow_01"
		}));


		// First entry keyed easyMediumChunks; no earlier stamp replaces that Level list.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161226", easyMediumChunks, new List<string>{
			"Levels/v108/day5_charger/s8_alex_icecharger_easy_med_01",
			"Levels/v108/day5_charger/s8_pt_em_charger_01",
			"Levels/v108/day3_dropper/s8_alex_easy_med_icedropper_04",
			"Levels/v108/day3_dropper/s8_alex_easy_med_icedropper_03"
		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161226", enemies1, new List<string>{
			"Levels/v108/day5_charger/s8_alex_icecharger_10",
			"Levels/v108/day5_charger/s8_alex_icecharger_09",
			"Levels/v108/day5_charger/s8_alex_icecharger_07",
			"Levels/v108/day5_charger/s8_alex_icecharger_03",
			"Levels/v108/day5_charger/s8_alex_icecharger_02",
			"Levels/v108/day5_charger/s8_pt_charger_08",
			"Levels/v108/day5_charger/s8_pt_charger_07",
			"Levels/v108/day5_charger/s8_pt_charger_06",
			"Levels/v108/day5_charger/s8_pt_charger_05",
			"Levels/v108/day5_charger/s8_pt_charger_01",
			"Levels/v108/day5_charger/s8_alex_icecharger_08",
			"Levels/v108/day5_charger/s8_pt_charger_02"
		}));


		// First entry keyed enemies2; on this day test assigns both enemies1 and enemies2, each
		// from its own entry.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161226", enemies2, new List<string>{
			"Levels/v108/day3_dropper/s8_sam_icedropper_01",
			"Levels/v108/day3_dropper/s8_pt_dropper_03",
			"Levels/v108/day3_dropper/s8_pt_dropper_06",
			"Levels/v108/day3_dropper/s8_pt_dropper_01",
			"Levels/v108/day3_dropper/s8_sam_icedropper_02",
			"Levels/v108/day3_dropper/s8_alex_icedropper_08",
			"Levels/v108/day3_dropper/s8_alex_icedropper_07",
			"Levels/v108/day3_dropper/s8_alex_icedropper_06",
			"Levels/v108/day3_dropper/s8_alex_icedropper_05",
			"Levels/v108/day3_dropper/s8_alex_icedropper_02",
			"Levels/v108/day3_dropper/s8_pt_dropper_07",
			"Levels/v108/day3_dropper/s8_pt_dropper_05",
			"Levels/v108/day3_dropper/s8_pt_dropper_04",
			"Levels/v108/day4_snow/s8_alex_icedropper_03",
			"Levels/v108/day3_dropper/s8_alex_icedropper_01"
		}));


		// Longest list in the table, with 95 paths drawn from the v100 through v108 folders; on
		// its day it replaces mediumChunksTraps wholesale.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161226", mediumChunksTraps, new List<string>{
			"Levels/v108/day5_charger/s8_sam_ice_06",
			"Levels/v108/day4_snow/s8_sam_spike_02",
			"Levels/v108/day4_snow/s8_sam_spike_01",
			"Levels/v108/day4_snow/s8_sam_snow_06",
			"Levels/v108/day4_snow/s8_sam_snow_03",
			"Levels/v108/day4_snow/s8_sam_snow_02",
			"Levels/v108/day4_snow/s8_sam_ice_04",
			"Levels/v108/day4_snow/s8_alex_snow_07",
			"Levels/v108/day4_snow/s8_alex_snow_06",
			"Levels/v108/day4_snow/s8_alex_snow_05",
			"Levels/v108/day4_snow/s8_alex_snow_04",
			"Levels/v108/day4_snow/s8_alex_snow_03",
			"Levels/v108/day4_snow/s8_alex_snow_02",
			"Levels/v108/day4_snow/s8_alex_snow_01",
			"Levels/v108/day4_snow/s8_alex_icedropper_04",
			"Levels/v108/day4_snow/s8_pt_snow_09",
			"Levels/v108/day4_snow/s8_pt_snow_07",
			"Levels/v108/day4_snow/s8_pt_snow_01",
			"Levels/v108/day4_snow/s8_pt_ice_29",
			"Levels/v108/day4_snow/s8_pt_ice_27",
			"Levels/v108/day4_snow/s8_pt_dropper_02",
			"Levels/v108/day1_ice/s8_rw_ice_04",
			"Levels/v108/day1_ice/s8_sam_ice_10",
			"Levels/v108/day1_ice/s8_sam_ice_09",
			"Levels/v108/day1_ice/s8_sam_ice_07",
			"Levels/v108/day1_ice/s8_sam_ice_02",
			"Levels/v108/day1_ice/s8_sam_ice_01",
			"Levels/v108/day1_ice/s8_alex_ice_13",
			"Levels/v108/day1_ice/s8_alex_ice_10",
			"Levels/v108/day1_ice/s8_alex_ice_05",
			"Levels/v108/day1_ice/s8_pt_ice_30",
			"Levels/v108/day1_ice/s8_pt_ice_28",
			"Levels/v108/day1_ice/s8_pt_ice_25",
			"Levels/v108/day1_ice/s8_pt_ice_24",
			"Levels/v108/day1_ice/s8_pt_ice_21",
			"Levels/v108/day1_ice/s8_pt_ice_20",
			"Levels/v108/day1_ice/s8_pt_ice_19",
			"Levels/v108/day1_ice/s8_pt_ice_15",
			"Levels/v108/day1_ice/s8_pt_ice_14",
			"Levels/v108/day1_ice/s8_pt_ice_13",
			"Levels/v108/day1_ice/s8_pt_ice_12",
			"Levels/v108/day1_ice/s8_pt_ice_11",
			"Levels/v108/day1_ice/s8_pt_ice_10",
			"Levels/v108/day1_ice/s8_pt_ice_09",
			"Levels/v108/day1_ice/s8_pt_ice_07",
			"Levels/v108/day1_ice/s8_pt_ice_06",
			"Levels/v108/day1_ice/s8_pt_ice_05",
			"Levels/v108/day1_ice/s8_pt_ice_04",
			"Levels/v108/day1_ice/s8_pt_ice_03",
			"Levels/v108/day1_ice/s8_pt_ice_02",
			"Levels/v108/day1_ice/s8_pt_ice_01",
			"Levels/v105/s5_pt_fireball_08",
			"Levels/v105/s5_pt_fireball_05",
			"Levels/v105/s5_pt_fireball_04",
			"Levels/v105/s5_pt_fireball_02",
			"Levels/v105/s5_pt_fireball_01",
			"Levels/v104/firecannon/s4_alex_fireball8",
			"Levels/v104/firecannon/s4_alex_fireball7",
			"Levels/v104/firecannon/s4_alex_fireball6",
			"Levels/v104/firecannon/s4_alex_fireball4",
			"Levels/v104/firecannon/s4_alex_fireball3",
			"Levels/v104/firecannon/s4_alex_fireball2",
			"Levels/v104/firecannon/s4_alex_fireball1",
			"Levels/v101/s2_wheel_15",
			"Levels/v101/s2_wheel_13",
			"Levels/v101/s2_wheel_11",
			"Levels/v101/s2_wheel_10",
			"Levels/v101/s2_wheel_09",
			"Levels/v101/s2_wheel_08",
			"Levels/v101/s2_wheel_07",
			"Levels/v101/s2_wheel_06",
			"Levels/v101/s2_wheel_05",
			"Levels/v101/s2_wheel_03",
			"Levels/v101/s2_wheel_02",
			"Levels/v100/sam_87",
			"Levels/v100/pt_wheel_26",
			"Levels/v100/pt_wheel_25",
			"Levels/v100/pt_wheel_23",
			"Levels/v100/pt_wheel_20",
			"Levels/v100/pt_wheel_19",
			"Levels/v100/pt_wheel_14",
			"Levels/v100/pt_wheel_13",
			"Levels/v100/pt_wheel_12",
			"Levels/v100/pt_wheel_09",
			"Levels/v100/pt_wheel_08",
			"Levels/v100/pt_wheel_07",
			"Levels/v100/pt_wheel_06",
			"Levels/v100/pt_wheel_02",
			"Levels/v104/firecannon/s4_alex_fireball5",
			"Levels/v100/pt_wheel_11",
			"Levels/v100/pt_wheel_24",
			"Levels/v101/s2_wheel_01",
			"Levels/v105/s5_pt_fireball_03",
			"Levels/v108/day4_snow/s8_pt_ice_31"
		}));


		// Last stamp group starts here. Its six entries replace mediumChunksTraps, enemies1,
		// enemies2, easyChunks, easyChunksTraps and easyMediumChunks, leaving any other Level list
		// as it was.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161227", mediumChunksTraps, new List<string>{
			"Levels/v108/day4_snow/s8_sam_spike_02",
			"Levels/v108/day4_snow/s8_sam_spike_01",
			"Levels/v108/day4_snow/s8_sam_snow_06",
			"Levels/v108/day4_snow/s8_sam_snow_03",
			"Levels/v108/day4_snow/s8_sam_snow_02",
			"Levels/v108/day4_snow/s8_sam_ice_04",
			"Levels/v108/day4_snow/s8_alex_snow_06",
			"Levels/v108/day4_snow/s8_alex_snow_05",
			"Levels/v108/day4_snow/s8_alex_snow_03",
			"Levels/v108/day4_snow/s8_alex_snow_02",
			"Levels/v108/day4_snow/s8_pt_snow_07",
			"Levels/v108/day4_snow/s8_pt_snow_06",
			"Levels/v108/day4_snow/s8_pt_snow_01",
			"Levels/v108/day4_snow/s8_pt_ice_29",
			"Levels/v108/day4_snow/s8_pt_ice_27",
			"Levels/v108/day1_ice/s8_sam_ice_09",
			"Levels/v108/day1_ice/s8_sam_ice_07",
			"Levels/v108/day1_ice/s8_sam_ice_02",
			"Levels/v108/day1_ice/s8_sam_ice_01",
			"Levels/v108/day1_ice/s8_alex_ice_05",
			"Levels/v108/day1_ice/s8_pt_ice_40",
			"Levels/v108/day1_ice/s8_pt_ice_30",
			"Levels/v108/day1_ice/s8_pt_ice_19",
			"Levels/v108/day1_ice/s8_pt_ice_14",
			"Levels/v108/day1_ice/s8_pt_ice_13",
			"Levels/v108/day1_ice/s8_pt_ice_12",
			"Levels/v108/day1_ice/s8_pt_ice_11",
			"Levels/v108/day1_ice/s8_pt_ice_10",
			"Levels/v108/day1_ice/s8_pt_ice_09",
			"Levels/v108/day1_ice/s8_pt_ice_07",
			"Levels/v108/day1_ice/s8_pt_ice_05",
			"Levels/v108/day1_ice/s8_pt_ice_04",
			"Levels/v108/day1_ice/s8_pt_ice_03",
			"Levels/v108/day1_ice/s8_pt_ice_02",
			"Levels/v105/s5_pt_bullet_06",
			"Levels/v105/s5_pt_bullet_03",
			"Levels/v105/s5_pt_bullet_02",
			"Levels/v105/s5_pt_bullet_01",
			"Levels/v104/bulletcannon/s4_alex_bullet7",
			"Levels/v104/bulletcannon/s4_alex_bullet6",
			"Levels/v104/bulletcannon/s4_alex_bullet5",
			"Levels/v104/bulletcannon/s4_alex_bullet3",
			"Levels/v104/bulletcannon/s4_alex_bullet2",
			"Levels/v104/bulletcannon/s4_alex_bullet16",
			"Levels/v104/bulletcannon/s4_alex_bullet15",
			"Levels/v104/bulletcannon/s4_alex_bullet14",
			"Levels/v104/bulletcannon/s4_alex_bullet13",
			"Levels/v104/bulletcannon/s4_alex_bullet12",
			"Levels/v104/bulletcannon/s4_alex_bullet11",
			"Levels/v104/bulletcannon/s4_alex_bullet10",
			"Levels/v101/s2_float_13",
			"Levels/v101/s2_float_12",
			"Levels/v101/s2_float_11",
			"Levels/v101/s2_float_10",
			"Levels/v101/s2_float_08",
			"Levels/v101/s2_float_07",
			"Levels/v101/s2_float_06",
			"Levels/v101/s2_float_05",
			"Levels/v101/s2_float_04",
			"Levels/v101/s2_float_03",
			"Levels/v101/s2_float_02",
			"Levels/v101/s2_float_01",
			"Levels/v100/sam_86",
			"Levels/v100/sam_85",
			"Levels/v100/pt_float_03",
			"Levels/v100/pt_float_02",
			"Levels/v108/day1_ice/s8_sam_ice_10",
			"Levels/v104/bulletcannon/s4_alex_bullet8",
			"Levels/v108/day1_ice/s8_pt_ice_01",
			"Levels/v108/day4_snow/s8_pt_ice_31"
		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161227", enemies1, new List<string>{
			"Levels/v108/day6_wooly_jumper/s8_sam_wollyjumper_03",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_02",
			"Levels/v108/day6_wooly_jumper/s8_pt_jumper_03",
			"Levels/v108/day6_wooly_jumper/s8_pt_jumper_01",
			"Levels/v108/day6_wooly_jumper/s8_pt_jumper_02",
			"Levels/v108/day6_wooly_jumper/s8_pt_jumper_04",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_08",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_07",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_06",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_05",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_04",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_03",
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_01",
			"Levels/v108/day6_wooly_jumper/s8_pt_jumper_08",
			"Levels/v108/day6_wooly_jumper/s8_pt_jumper_05"
		}));


		// Paths are kept exactly as written. Nothing in this class checks that they name an
		// existing asset, so a wrong folder or file name only shows up when whatever reads
		// Level.instance.enemies2 loads it.
		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161227", enemies2, new List<string>{
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_01",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_04",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_02",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_03",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_03",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_06",
			"Levels/v108/day2_wooly_jumper/s8_pt_wooly_08",
			"Levels/v108/day2_wooly_jumper/s8_pt_wooly_07",
			"Levels/v108/day2_wooly_jumper/s8_pt_wooly_06",
			"Levels/v108/day4_wooly_jumper/s8_pt_wooly_05",
			"Levels/v108/day4_wooly_jumper/s8_pt_wooly_04",
			"Levels/v108/day4_wooly_jumper/s8_pt_wooly_03",
			"Levels/v108/day2_wooly_jumper/s8_pt_wooly_02",
			"Levels/v108/day2_wooly_jumper/s8_pt_wooly_01",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_11",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_10",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_09",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_08",
			"Levels/v108/day2_wooly_jumper/s8_pt_wollysr_05",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_04",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_02",
			"Levels/v108/day2_wooly_trunky/s8_sam_wollytrunkysr_01",
			"Levels/v108/day2_wooly_trunky/s8_alex_trunkysr_05",
			"Levels/v108/day2_wooly_trunky/s8_alex_trunkysr_04",
			"Levels/v108/day4_snow/s8_alex_trunkysr_07",
			"Levels/v108/day4_snow/s8_alex_trunkysr_03",
			"Levels/v108/day4_snow/s8_alex_trunkysr_02",
			"Levels/v108/day4_snow/s8_alex_trunkysr_01"
		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161227", easyChunks, new List<string>{
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_easy_02",
			"Levels/v108/day2_wooly_trunky/s8_alex_wooly_trunkys_easy_03"
		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161227", easyChunksTraps, new List<string>{
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_easy_01",
			"Levels/v108/day2_wooly_trunky/s8_alex_wooly_trunkys_easy_02"
		}));


		DATESTAMPED_OVERWRITE_LISTS.Add(new DATESTAMPED_OVERWRITE_LIST("161227", easyMediumChunks, new List<string>{
			"Levels/v108/day6_wooly_jumper/s8_alex_woolyjumper_easy_med_02",
			"Levels/v108/day2_wooly_trunky/s8_alex_wooly_trunkys_easy_med_02",
			"Levels/v108/day2_wooly_trunky/s8_alex_wooly_trunkys_easy_med_01"
		}));

		// Publishes the finished table; test reads this field, not the local list.
		masterOverrideList = DATESTAMPED_OVERWRITE_LISTS;

		testlist = new List<string> ();
	}


	/// <summary>
	/// Applies the current day's overrides to Level.instance. It needs Globals.lastPlayedDay to be
	/// set and, when any entry matches, Level.instance to be non-null; with no match,
	/// Level.instance is never touched. Each assignment copies the list reference, so Level then
	/// shares the entry's List, and changes made through Level also show up in masterOverrideList.
	/// Calling it again on the same day reassigns the same lists.
	/// </summary>
	public void test()
	{
		string datestamp = "160514";

		// Formats to six digits, two each for year, month and day, which is the same shape as
		// dayDate, so the stamp parses to an int no larger than 991231.
		datestamp = Globals.lastPlayedDay.ToString ("yyMMdd");

		// Scans every entry rather than stopping at the first match, because several entries share
		// one stamp and each one targets a different list.
		for (int i = 0; i < masterOverrideList.Count; i ++)
		{
			// Compares as integers, so both sides must parse. A dayDate with non-digit characters
			// throws FormatException here, which ends the loop and leaves later entries unapplied.
			// Leading zeros on either side do not affect the match.
			if (int.Parse(masterOverrideList[i].dayDate) == int.Parse(datestamp))
			{
				// Chooses the Level field by string equality on listName; at most one branch runs
				// per entry.
				if (masterOverrideList[i].listName == enemies1)
				{
					Level.instance.enemies1 = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == enemies2)
				{
					Level.instance.enemies2 = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == enemies3)
				{
					Level.instance.enemies3 = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == enemies4)
				{
					Level.instance.enemies4 = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == easyChunks)
				{
					Level.instance.easyChunks = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == easyChunksTraps)
				{
					Level.instance.easyChunksTraps = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == easyMediumChunks)
				{
					Level.instance.easyMediumChunks = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == "easyMediumChunksTraps")
				{
					Level.instance.easyMediumChunksTraps = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == mediumChunks)
				{
					Level.instance.mediumChunks = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == mediumChunksTraps)
				{
					Level.instance.mediumChunksTraps = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == "mediumChunksEnemies")
				{
					Level.instance.mediumChunksEnemies = masterOverrideList[i].elements;
				}
				else if (masterOverrideList[i].listName == "hardChunks")
				{
					Level.instance.hardChunks = masterOverrideList[i].elements;
				}

			}

		}

	}



}
