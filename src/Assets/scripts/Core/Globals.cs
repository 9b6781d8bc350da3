/*
 * Holds shared constants and static game state. It also includes helpers that turn the current day
 * into a seed for the level and enemy generators and make sure a per-day save entry exists.
 */
using UnityEngine;
using System;


public class Globals {

	public const int version = 9 * 1;
	public const int CHECKPOINT_FRUIT_COST = 20;
	public const int CHECKPOINTS_NUMBER = 15;
	public const int CHUNKS_BETWEEN_CHECKPOINT = 2;
	public const int CHECKPOINT_SILVER = 5;
	public const int CHECKPOINT_BRONZE = 10;

	public const int LENGTH_OF_HARDER_SECTION = 4;
	
	/// <summary>
	/// Stays false until the first scene to run RunFromAnyScene sets it and loads the intro scene.
	/// </summary>
	public static bool secondRun;
	

	
	public const int BRONZE_TROPHY_AT = 10;
	public const int SILVER_TROPHY_AT = 5;
	public const float TIME_DELAY_ON_ADVERT = 10f;
	public const int BIG_FRUIT_VALUE = 5;
	public static System.DateTime UPDATE2_DATE = new DateTime(2016, 7, 4);
	public static System.DateTime UPDATE3_DATE = new DateTime(2016, 7, 14);
	public static System.DateTime UPDATE4_DATE = new DateTime(2016, 9, 1);
	
	public static System.DateTime UPDATE4_1_DATE = new DateTime(2016, 9, 2);
	public static System.DateTime UPDATE4_2_DATE = new DateTime(2016, 9, 3);
	public static System.DateTime UPDATE4_3_DATE = new DateTime(2016, 9, 4);
	public static System.DateTime UPDATE4_5_DATE = new DateTime(2016, 9, 6);
	public static System.DateTime UPDATE4_7_DATE = new DateTime(2016, 9, 9);
	public static System.DateTime UPDATE4_8_DATE = new DateTime(2016, 9, 16);
	public static System.DateTime UPDATE4_9_DATE = new DateTime(2016, 9, 23);
	public static System.DateTime UPDATE4_10_DATE = new DateTime(2016, 9, 30);
	public static System.DateTime UPDATE4_11_DATE = new DateTime(2016, 10, 7);
	public static System.DateTime UPDATE5_DATE = new DateTime(2016, 9, 9);
	public static System.DateTime UPDATE6_DATE = new DateTime(2016, 10, 31);
	public static System.DateTime UPDATE7_DATE = new DateTime(2016, 11, 7);
	
	public static System.DateTime HALLOWEEN_DATE = new DateTime(2016, 10, 31);
	
	public static System.DateTime UPDATE8_CHRISTMAS_DATE = new DateTime(2016, 12, 22);
	public static System.DateTime UPDATE8_CHRISTMAS_DATE2 = new DateTime(2016, 12, 23);
	public static System.DateTime UPDATE8_CHRISTMAS_DATE3 = new DateTime(2016, 12, 24);
	public static System.DateTime UPDATE8_CHRISTMAS_DATE4 = new DateTime(2016, 12, 25);
	public static System.DateTime UPDATE8_CHRISTMAS_DATE5 = new DateTime(2016, 12, 26);
	public static System.DateTime UPDATE8_CHRISTMAS_DATE6 = new DateTime(2016, 12, 27);
	public static System.DateTime UPDATE8_CHRISTMAS_DATE7 = new DateTime(2016, 12, 28);
	
	public static System.DateTime VALENTINES_DAY_DATE = new DateTime(2017, 2, 14);
	
	
	/// <summary>
	/// Two separate generators that UpdateDate reseeds with the same daily value.
	/// </summary>
	public static CustomRNG levelRNG = new CustomRNG();
	public static CustomRNG enemyRNG = new CustomRNG();
	public static int val = 777;
	
	public static System.DateTime lastPlayedDay = System.DateTime.Now;
	public static DateTime firstDay;
	public static System.DateTime dayToPlayTrophyAchieved;
	public static int playTrophyAchievedAnim = 0;
	public static int playTrophyAchievedPoints = 0;
	public static int playTrophyAchievedCupAnim = 0;
	public static System.DateTime lastClickedDay = System.DateTime.Now;
	
	public static bool canPressCOG = false;
	public static bool debugON = false;
	public static bool immortality = true;
	public static int trapRule = 0;
	public static string removeAdsPrice = "...";
	public static uint checksum;
	public static bool dontInitialize = false;
	public static bool displayWarning = false;
	public static int unlockedCheckpointNumber = 0;
	
	public static bool trapsOverriden = false;
	public static int extraWeightMediumTraps;
	
	public static bool enemiesOverriden = false;
	public static int extraWeightEnemy1;
	public static int extraWeightEnemy2;
	public static int extraWeightEnemy3;
	public static int extraWeightEnemy4;
	
	
	
	public const string TEST_LEVEL = "Levels/test_1";
	
	/// <summary>
	/// Packs a date into decimal digits as year, month, day. A month of 7 and a day of 4 add 704,
	/// so every calendar day gets its own seed.
	/// </summary>
	public static int getSeed(System.DateTime date) {
		
		int val = date.Year * 10000 + date.Month * 100 + date.Day;
		
		UnityEngine.Debug.Log("seed:" + val + "/" + date.ToString("yyMMdd"));
		
		return val;
	}
	
	/// <summary>
	/// Sets all three day markers to the same clamped current time, seeds both generators from that
	/// day and makes sure today's save key exists. The order matters: the seed is taken from
	/// lastClickedDay after it has been updated.
	/// </summary>
	public static void UpdateDate() {
		System.DateTime now = getCurrentTime();
		Globals.dayToPlayTrophyAchieved = now;
		Globals.lastPlayedDay = now;
		Globals.lastClickedDay = now;
		
		int val = getSeed (Globals.lastClickedDay);
		enemyRNG.initSeed(val);
		
		levelRNG.initSeed(val);
		
		UpdateDateSave(lastPlayedDay);
		
	
		
		// getCurrentTime never returns a time before this same minimum, so firstDay gets set to
		// it.
		DateTime minDate = new DateTime(2016, 5, 11);
		if (Globals.getCurrentTime() >= minDate) {
			firstDay = minDate;
		} else {
			firstDay = minDate.AddDays(-21);
		}
	}
	
	/// <summary>
	/// Reads PlayerPrefs directly with a -1 default to tell a missing key from a stored zero. It
	/// writes 0 only when the key is absent, so a day's existing value is never reset.
	/// </summary>
	public static void UpdateDateSave(System.DateTime d) {
		string key = d.ToString("yyMMdd");
		int cups = PlayerPrefs.GetInt(key, -1);
		if (cups == -1) {
			PlayerPrefsUtil.SetInt(key, 0);
			PlayerPrefsUtil.Save();
		}
	}
	
	/// <summary>
	/// Clamps the system clock so callers never see a time before a fixed minimum date, which
	/// guards the day loops that start from it.
	/// </summary>
	public static System.DateTime getCurrentTime() {
		System.DateTime now = System.DateTime.Now;
		System.DateTime min = new DateTime(2016, 5, 11);
		if (now < min) {
			return min;
		} else {
			return System.DateTime.Now;
		}
	}
	
}
