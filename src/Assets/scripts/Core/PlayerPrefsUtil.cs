/*
 * Mirrors chosen PlayerPrefs integers into a static cache and syncs them with a two-slot remote
 * save. Awake copies local prefs into pp, then starts a load. ProcessLoaded1 and ProcessLoaded2
 * receive the slot strings, pick usingSlot and merge the values in. GetInt reads the cache first.
 * Save flushes PlayerPrefs, refreshes pp and, once a slot is chosen, sends the serialised cache
 * through GameServices.saveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPrefsUtil : MonoBehaviour {

	/// <summary>
	/// Static Save dereferences this, so it needs Awake to have run first.
	/// </summary>
	public static PlayerPrefsUtil instance;
	
	/// <summary>
	/// 0 means no slot chosen yet, and delayedSave uploads nothing until this is 1 or 2.
	/// </summary>
	public int usingSlot;
	public long slot1secs;
	public long slot2secs;
	
	/// <summary>
	/// -1 means that slot's data has not been processed yet. The ProcessLoaded methods set 0 or a
	/// positive value, and each checks the other slot's flag.
	/// </summary>
	public int slot1 = -1;
	public int slot2 = -1;
	
	void Awake() {
		if (!instance) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			copyPrefs();
			LoadSave();
		} else {
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Static cache consulted by GetInt before PlayerPrefs; entries are only ever added or
	/// overwritten.
	/// </summary>
	public static Dictionary<string, int> pp = new Dictionary<string, int>();
	
	/// <summary>
	/// Goes through every day from the fixed launch day up to the clamped current day, inclusive.
	/// For each day it copies four keys: the yyMMdd key and that key with "c", "g" or "f" added. It
	/// then copies five fixed keys. Only keys present in PlayerPrefs are copied, so missing ones
	/// stay out of pp.
	/// </summary>
	void copyPrefs() {
		System.DateTime launchDay = new System.DateTime(2016, 5, 11).Date;
		System.DateTime end = Globals.getCurrentTime().Date;
		
		for (int i = 0; System.DateTime.Compare(launchDay.AddDays(i), end) <= 0; i++) {
			string key = launchDay.AddDays(i).ToString("yyMMdd");
			string keyCheckpoint = key + "c";
			string keyGem = key + "g";
			string keyFruitCount = key + "f";
			if (PlayerPrefs.HasKey(key)) {
				pp[key] = PlayerPrefs.GetInt(key,0);
			}
			if (PlayerPrefs.HasKey(keyCheckpoint)) {
				pp[keyCheckpoint] = PlayerPrefs.GetInt(keyCheckpoint,0);
			}
			if (PlayerPrefs.HasKey(keyGem)) {
				pp[keyGem] = PlayerPrefs.GetInt(keyGem,0);
			}
			if (PlayerPrefs.HasKey(keyFruitCount)) {
				pp[keyFruitCount] = PlayerPrefs.GetInt(keyFruitCount,0);
			}
		}
		
		
		
		if (PlayerPrefs.HasKey("currentCups")) {
			pp["currentCups"] = PlayerPrefs.GetInt("currentCups", 0);
		}
		if (PlayerPrefs.HasKey("currentCharacter")) {
			pp["currentCharacter"] = PlayerPrefs.GetInt("currentCharacter", 0);
		}
		if (PlayerPrefs.HasKey("currentLevel")) {
			pp["currentLevel"] =  PlayerPrefs.GetInt("currentLevel", 0);
		}
		
		if (PlayerPrefs.HasKey("latestChar")) {
			pp["latestChar"] =  PlayerPrefs.GetInt("latestChar", 0);
		}
		
		if (PlayerPrefs.HasKey("latestSelfie")) {
			pp["latestSelfie"] =  PlayerPrefs.GetInt("latestSelfie", -1);
		}
		Debug.Log("ORIGINAL:");
		debugPP(pp);
	}
	
	/// <summary>
	/// Merges remote values so the larger one wins. If local is 3 and remote is 5, the result is 5;
	/// if local is 7 and remote is 5, local stays 7. Keys missing locally are taken as they are.
	/// SetInt also refreshes pp, and one Save flushes at the end.
	/// </summary>
	void updatePrefs(string data) {
		Dictionary<string, int> d = new Dictionary<string, int>();
		explode(data, ref d);
		debugPP(d);
		
		foreach (KeyValuePair<string,int> kvp in d) {
			if (PlayerPrefs.HasKey(kvp.Key)) {
				if (PlayerPrefs.GetInt(kvp.Key) < kvp.Value) {
					SetInt(kvp.Key, kvp.Value);
				} else {
					
				}
			} else {
				SetInt(kvp.Key, kvp.Value);
			}
		}
		PlayerPrefs.Save();
	}
	
	void debugPP(Dictionary<string, int> t) {
	}
	
	/// <summary>
	/// Builds the guid, "*", whole seconds since a fixed reference date and "|", then key#value
	/// pairs joined by "#". That gives a string like id*123|a#1#b#2. Pair order follows the
	/// dictionary's enumeration order.
	/// </summary>
	string implode() {
		System.TimeSpan ts = System.DateTime.Now - new System.DateTime(2016, 5, 1);
		
		string result = string.Empty;
		
		bool first = true;
		
		result += GUIDHelper.guid;
		result += "*";
		result += ((long)ts.TotalSeconds).ToString();
		result += "|";
		
		foreach (KeyValuePair<string,int> kvp in pp) {
			if (!first) {
				result += "#";
			} else {
				first = false;
			}
			result += kvp.Key;
			result += "#";
			result += kvp.Value.ToString();
		}
		Debug.Log("OUT STRING:" + result);
		return result;
	}
	
	/// <summary>
	/// Even positions after splitting on '#' are keys and odd positions are values. "a#1#b#2" gives
	/// {a:1, b:2}. A non-numeric value, or a trailing key with no value as in "a#1#b", rejects the
	/// whole input and leaves res unchanged.
	/// </summary>
	void explode(string s, ref Dictionary<string, int> res) {
		string[] inputNoPrefix = s.Split('#');
		bool valid = true;
		List<string> keys = new List<string>();
		List<int> values = new List<int>();
		for (int i = 0; i < inputNoPrefix.Length; i++) {
			if (i%2 ==0) {
				keys.Add(inputNoPrefix[i]);
			} else {
				int value;
				if (int.TryParse(inputNoPrefix[i], out value)) {
					values.Add(value);
				} else {
					valid = false;
				}
			}
			
		}
		if (valid && keys.Count == values.Count) {
			for (int i = 0; i < keys.Count; i++) {
				try {
				 	res[keys[i]] = values[i];
				} catch (System.Collections.Generic.KeyNotFoundException e) {
					
				}
			}
		}
	}
	
	/// <summary>
	/// Writes PlayerPrefs and the cache together but does not flush to disk; call Save for that.
	/// </summary>
	public static void SetInt(string k, int v) {
		PlayerPrefs.SetInt(k,v);
		
		try {
			 pp[k] = v;
		} catch (System.Collections.Generic.KeyNotFoundException e) {
			
		}
	}
	
	/// <summary>
	/// The default d applies only when the key is in neither the cache nor PlayerPrefs.
	/// </summary>
	public static int GetInt(string k, int d = 0) {
		if (pp != null && pp.ContainsKey( k)) {
			return pp[k];
		}
		return PlayerPrefs.GetInt(k,d);
	}
	
	public void ProcessLoaded1(string s) {
		// A '|' marks the newer format of identity plus timestamp, then data. Strings without it
		// are treated as bare key#value data.
		if (s.IndexOf("|", System.StringComparison.Ordinal) > -1) {
			string[] raw = s.Split('|');
			if (usingSlot == 0) {
				//raw[0] = time and Guid
				//raw[1] ==> data
				if (raw.Length == 2) {
					slot1 = 0;
					string[] str = raw[0].Split('*');
					// A slot saved under this device's guid is chosen at once. Otherwise its
					// timestamp is recorded and compared against slot 2's once that slot has been
					// processed.
					if (str[0] == GUIDHelper.guid) {
						slot1 = 1;
						usingSlot = 1;
					} else {
						if (str.Length == 2) {
							long tempLong = 0;
							if (long.TryParse(str[1], out tempLong)) {
								slot1secs = tempLong;
							}
						} 
						if (slot2 == 0) {
							if (slot1secs < slot2secs) {
								usingSlot = 1;
								slot2 = 1;
							} else {
								usingSlot = 2;
								slot1 = 1;
							}
						}
					}
					// The data is merged whichever slot is chosen, so both slots' values can reach
					// local prefs through the larger-wins rule.
					updatePrefs(raw[1]);
				} else {
					//no data
				}
			} else {
				updatePrefs(raw[1]);
				//local data is loaded
			}
		} else {//OLD FORMAT
			// Old-format data has no timestamp, so slot choice rests on the timestamps already
			// stored from the other slot.
			if( usingSlot == 0) {
				if (slot2 == -1) {
					slot1 = 0;
				} else {
					if (slot1secs < slot2secs) {
						usingSlot = 1;
						slot1 = 1;
					} else {
						usingSlot = 2;
						slot1 = 2;
					}
					
				}
			} else {
				//local data is loaded
			}
			updatePrefs(s);
		}
		
	}
	
	/// <summary>
	/// Mirror of ProcessLoaded1 for the second slot, using slot1 to tell whether the first slot has
	/// been processed.
	/// </summary>
	public void ProcessLoaded2(string s) {
		if (s.IndexOf("|", System.StringComparison.Ordinal) > -1) {
			string[] raw = s.Split('|');
			Debug.Log("HAS |");
			if (usingSlot == 0) {
				//raw[0] = time and Guid
				//raw[1] ==> data
				if (raw.Length == 2) {
					slot2 = 0;
					string[] str = raw[0].Split('*');
					if (str[0] == GUIDHelper.guid) {
						usingSlot = 2;
						slot2 = 1;
					} else {
						if (str.Length == 2) {
							long tempLong = 0;
							if (long.TryParse(str[1], out tempLong)) {
								slot2secs = tempLong;
							}
						} 
						// Slot 1 at 0 means it was processed without a guid match. The timestamp
						// comparison then decides between the two slots.
						if (slot1 == 0) { //ie not loaded
							slot2 = 1;
							if (slot1secs < slot2secs) {
								usingSlot = 1;
							} else {
								usingSlot = 2;
							}
						}
					}
					updatePrefs(raw[1]);
				} else {
					//no data
				}
			} else {
				//local data is loaded
				updatePrefs(raw[1]);
			}
		} else {//OLD FORMAT
			if( usingSlot == 0) {
				if (slot1 == -1) {
					slot2 = 0;
				} else {
					slot2 = 1;
					if (slot1secs < slot2secs) {
						usingSlot = 1;
					} else {
						usingSlot = 2;
					}
				}
			} else {
				//local data is loaded
			}
			updatePrefs(s);
		}
	}
	
	/// <summary>
	/// Requests remote data, then has the character manager, if there is one, reread its values.
	/// </summary>
	public static void LoadSave() {
		
		GameServices.loadData();
		if (CharacterManager.instance) {
			CharacterManager.instance.reloadPrefs();
		}
	}
	
	public static void Save() {
		Debug.Log("PlayerPrefsUtil Save");
		instance.delayedSave();
	}
	
	/// <summary>
	/// Flushes PlayerPrefs and refreshes pp before serialising, so the upload reflects the latest
	/// writes. The upload is skipped while no slot is chosen or the guid is empty.
	/// </summary>
	public void delayedSave() {
		Debug.Log("DELAYED SAVE");
		PlayerPrefs.Save();
		copyPrefs();
		Debug.Log("saving?" + GUIDHelper.guid + "/" + usingSlot);
		if (GUIDHelper.guid != string.Empty && 
		    usingSlot > 0) {
			string data = implode();
			Debug.Log("Saving data: " + data + "/slot" + usingSlot);
			GameServices.saveData(data);
		} 
		Debug.Log("saved");
	}
}
