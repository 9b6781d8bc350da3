/*
 * Decorates a checkpoint with its rosette number and, for the bronze or silver checkpoint, special
 * bunting, rosette and trophy sprites. On its first Update it reads the number from a TileMap two
 * parents up. Each frame, it unlocks skip achievements when the player is well above it. Once the
 * player comes within 100 units of a prize checkpoint, it stores the day's prize if it beats the
 * saved one, updates the daily banked flags and achievements, and tracks an event, all only once.
 */
using UnityEngine;
using System;

public class CheckpointCounter : MonoBehaviour {

	[Header("Bunting")]
	//bunting
	public SpriteRenderer bunting;
	public Sprite defaultBunting;
	public Sprite bronzeBunting;
	public Sprite silverBunting;

	[Header("Rosette")]
	//rosette
	public SpriteRenderer rosette;
	public Sprite defaultRosette;
	public Sprite bronzeRosette;
	public Sprite silverRosette;

	[Header("Trophy")]
	public SpriteRenderer trophy;
	public Sprite bronzeTrophy;
	public Sprite silverTrophy;

	//sharepoints

	private bool bronzeSharePoint;
	public bool BronzeShare {
		get { return bronzeSharePoint; }
	}

	private bool silverSharePoint;
	public bool SilverShare {
		get { return silverSharePoint; }
	}


	private NumberComponent nc;
	/// <summary>
	/// Makes the prize handling in Update run only once.
	/// </summary>
	private bool dataSaved = false;
	/// <summary>
	/// 0 means no prize, 1 bronze and 2 silver.
	/// </summary>
	private int prize = 0;
	private int checkpointNumber;

	private bool initialised;

	void Awake () {
		initialised = false;
		nc = GetComponent<NumberComponent> ();
		bunting.sprite = defaultBunting;
		rosette.sprite = defaultRosette;
		trophy.enabled = false;

	}

	public void SetRosetteNumber(int num){
		nc = GetComponent<NumberComponent> ();
		nc.SetNumber (num);
		UpdateBunting (num);
		// Reverses the count: rosette 16 gives 0 and rosette 11 gives 5, which is compared with
		// the player's last unlocked checkpoint.
		checkpointNumber = 16 - num;
	}

	private void UpdateBunting(int num){

		// The flags are cleared first. Numbers that are neither bronze nor silver keep the default
		// sprites and prize 0.
		bronzeSharePoint = false;
		silverSharePoint = false;

		if (num == Globals.CHECKPOINT_BRONZE) {
			bronzeSharePoint = true;
			bunting.sprite = bronzeBunting;
			rosette.sprite = bronzeRosette;
			trophy.enabled = true;
			trophy.sprite = bronzeTrophy;
			prize = 1;

		}
		else if (num == Globals.CHECKPOINT_SILVER) {
			silverSharePoint = true;

			bunting.sprite = silverBunting;
			rosette.sprite = silverRosette;
			trophy.enabled = true;
			trophy.sprite = silverTrophy;
			prize = 2;
		}
	}

	void Update () {
		// Done on the first Update and not in Awake. The grandparent must exist, and without a
		// TileMap on it the checkpoint keeps its defaults.
		if (!initialised) {

			initialised = true;
			int spot = 0;
			GameObject go = transform.parent.parent.gameObject;

			if(go.GetComponent<TileMap>() != null){
				
				spot = go.GetComponent<TileMap>().checkpointNum;
				SetRosetteNumber (spot);

			}
		}

		// Only while the player is between 140 and 340 units above. A gap of 5 or more checkpoints
		// unlocks the first achievement, and a gap of 10 or more unlocks both.
		if (Player.instance.transform.position.y - transform.position.y > 140 &&
		    Player.instance.transform.position.y - transform.position.y < 340) {

			if (checkpointNumber - Player.instance.lastUnlockedCheckpoint >= 5)
				Achievements.unlockAchievement (Achievements.ACHIEVEMENT.DONT_CHECK_IN);

			if (checkpointNumber - Player.instance.lastUnlockedCheckpoint >= 10)
				Achievements.unlockAchievement (Achievements.ACHIEVEMENT.DONT_GET_THE_CHECK);
		}

		if (!dataSaved && prize > 0) {
			if (Mathf.Abs(Player.instance.transform.position.y - transform.position.y) < 100f) {
				string lpd = Globals.lastPlayedDay.ToString ("yyMMdd");
				// The default of -1 means the first prize for a date is always stored, while an
				// equal or lower prize leaves the saved value.
				int currentPrize = PlayerPrefs.GetInt (lpd, -1);
				if (prize == 1 || prize == 2) {
					SoundManager.instance.playSound ("crowd_start_cheer", 0.8f, false, 1f);
				}

				if (prize > currentPrize) {
					PlayerPrefsUtil.SetInt (lpd, prize);
					Globals.dayToPlayTrophyAchieved = Globals.lastPlayedDay;
					Globals.playTrophyAchievedAnim = prize;
					// When the banked day is not today's date, the four flags are reset to 0 and
					// the day is stamped.
					if (PlayerPrefs.GetString ("bankedday", System.String.Empty) != Globals.getCurrentTime().ToString ("yyMMdd")) {
						PlayerPrefs.SetInt ("bb", 0); PlayerPrefs.SetInt ("sb", 0); PlayerPrefs.SetInt ("gb", 0); PlayerPrefs.SetInt ("fb", 0);
						PlayerPrefs.SetString ("bankedday", Globals.getCurrentTime().ToString ("yyMMdd"));
					}
					bool isToday = Globals.getCurrentTime().ToString ("yyMMdd") == Globals.lastPlayedDay.ToString ("yyMMdd");
					if (isToday) {
						// A flag already at 2 is left as it is, and silver sets both the silver
						// and bronze flags.
						if (prize == 1 && PlayerPrefs.GetInt ("bb", 0) != 2) {
							PlayerPrefs.SetInt ("bb", 1);
						}
						if (prize == 2) {
							if (PlayerPrefs.GetInt ("sb", 0) != 2) {
								PlayerPrefs.SetInt ("sb", 1);
							}
							if (PlayerPrefs.GetInt ("bb", 0) != 2) {
								PlayerPrefs.SetInt ("bb", 1);
							}
						}
						PlayerPrefs.SetString ("bankedday", Globals.getCurrentTime().ToString ("yyMMdd"));

						PlayerPrefsUtil.Save();
					}
					if (prize == 1) {
						Achievements.unlockAchievement (Achievements.ACHIEVEMENT.FIRST_BRONZE);
					} else if (prize == 2) {
						Achievements.unlockAchievement (Achievements.ACHIEVEMENT.FIRST_SILVER);
					}
					PlayerPrefsUtil.Save();
				} else {
					Debug.Log ("##### DATA NOT SAVED: " + prize);
				}
				// Set whether or not the prize was stored, so the check never repeats.
				dataSaved = true;
				GameServices.TrackEventWithValue ("In Game", "Prize Achieved", Globals.lastPlayedDay.ToString ("yyMMdd"), prize);
			}
		}
	}
}
