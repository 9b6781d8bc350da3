/*
 * Downloads a space-separated list of chunk names, then fetches each chunk's XML one at a time and
 * keeps only those shouldDiscardThisChunk accepts. Kept chunks go into levelData keyed by name,
 * and levelNames records their order, so the index-based getters address chunks in download order.
 * Load must run as a coroutine on this component, and the getters work only after it has filled
 * the collections. allLevelsLoaded turns true when the loop finishes. The static flags describe
 * only the chunk most recently passed to shouldDiscardThisChunk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class OnlineLevel : MonoBehaviour {
    protected Dictionary<string, string> levelData;
    protected List<string> levelNames;
    /// <summary>
    /// These fields are static, so they are shared by every OnlineLevel instance and are not reset
    /// by Load.
    /// </summary>
    public static bool allLevelsLoaded = false;
    /// <summary>
    /// Counts every list entry not discarded by the filter, including empty names, the skipped
    /// jump_0 entry and chunks whose download failed.
    /// </summary>
    public static int numberOfLevelsLoaded = 0;
    public static float difficultyOfLastProcessedChunk = 0;
    public static bool lastChunkHadEnemy = false;
    public static bool lastChunkHadTrap = false;
    public static bool lastChunkHadEnemy1 = false;
    public static bool lastChunkHadEnemy2 = false;
    public static bool lastChunkHadEnemy3 = false;
    public static bool lastChunkHadEnemy4 = false;
    /// <summary>
    /// Waits for the list download, then for each chunk download in turn, so chunks are processed
    /// strictly one after another.
    /// </summary>
    public IEnumerator Load() {
        levelData = new Dictionary<string, string>();
        levelNames = new List<string>();
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        // Whole seconds since a fixed UTC reference time. It is appended as a query parameter, so
        // the request URL changes every second.
        int cur_time = (int) (System.DateTime.UtcNow - epochStart).TotalSeconds;
		WWW www = new WWW("http://203.0.113.10/dev/double_jump_platformer/items.php?t=" + cur_time);
        Debug.Log("start time:" + Time.time);
        Debug.Log("Level list downloading");
		yield return www;
        Debug.Log("Error loading level list " + www.error);
		// Splitting on single spaces yields empty strings for repeated or trailing spaces. The
		// length check below skips those.
		string[] levels = www.text.Split(new char[] { ' ' });
		foreach( string chunkName in levels ) {
            bool levelDiscarded = false;
            if (chunkName.Length > 0 && chunkName != "jump_0") {
                string result = null;
                // Yielding on the nested coroutine waits until loadChunk has invoked the callback,
                // so result is set before it is tested.
                yield return StartCoroutine(loadChunk(chunkName, (value) => result = value));
                Debug.Log("RESULT: " + result);
                if (result != null) {
                    if (!shouldDiscardThisChunk(result)) {
                        // Dictionary.Add throws ArgumentException if the list names the same chunk
                        // twice and both copies pass the filter.
                        levelData.Add(chunkName, result);
                        levelNames.Add(chunkName);
                    } else {
                        levelDiscarded = true;
                    }
                }
            }
            // A null result from a failed download leaves levelDiscarded false, so that entry is
            // still counted.
            if (!levelDiscarded) {
                numberOfLevelsLoaded += 1;
            }
        }
        allLevelsLoaded = true;
    }
    /// <summary>
    /// A coroutine cannot return data, so the outcome goes through the callback: the chunk text on
    /// success, or null when the request reports an error.
    /// </summary>
    public IEnumerator loadChunk(string chunkName, System.Action<string> result) {
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        int cur_time = (int) (System.DateTime.UtcNow - epochStart).TotalSeconds;
       
        string url = "file://" + Application.dataPath + "/levels/" + chunkName + ".xml";
        Debug.Log("app data path:" + url);
        WWW chunkRequest = new WWW("http://203.0.113.10/dev/double_jump_platformer/levels/" + chunkName + ".xml?param=" + cur_time);
        yield return chunkRequest;
        if (chunkRequest.error != null) Debug.Log("Error loading " + url + ":" + chunkRequest.error);
        result(chunkRequest.error == null ? chunkRequest.text : null);
    }
	/// <summary>
	/// Throws if Load has not run, because levelData is still null, or if the index is outside
	/// levelNames.
	/// </summary>
	public string GetLevelData(int levelIndex) {
        return levelData[levelNames[levelIndex]];
	}
    public int GetLevelCount() {
        return levelNames.Count;
    }
    public string GetLevelName(int index) {
        return levelNames[index];
    }
    /// <summary>
    /// Returns true to drop a chunk: either an enemy node has no preselected enemy, or a traps node
    /// fails the current trapRule. Unlike Level's scanners, it builds no element list and records
    /// its findings in the static fields instead.
    /// </summary>
    public static bool shouldDiscardThisChunk(string chunkXml) {
        bool discard = false;
        // The flags are reset first, so they describe only this chunk, even when it is discarded.
        lastChunkHadEnemy4 = lastChunkHadEnemy3 = lastChunkHadEnemy2 = lastChunkHadEnemy1 = lastChunkHadTrap = lastChunkHadEnemy = false;
        // Without a difficulty node the recorded difficulty stays 0, whereas Level's scanners
        // default to 1.
        difficultyOfLastProcessedChunk = 0;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(chunkXml);
        XmlNodeList elementsByTagName = xmlDoc.GetElementsByTagName("level");
        XmlNode levelNode = null;
        if (elementsByTagName.Count > 0) {
            levelNode = elementsByTagName.Item(0);
        }
        if (levelNode != null) {
            foreach (XmlNode node in levelNode.ChildNodes) {
                if (node.Name == "enemy") {
                    bool noEnemySelected = true;
                    lastChunkHadEnemy = true;
                    string[] enemyNames = node.Attributes.GetNamedItem("properties").Value.Split('#');
                    foreach (string element in enemyNames) {
                        string enemyName = element;
                        // Variant names are folded into a base name as in Level's scanners. The
                        // same side effect applies: the variant is added to preselectedEnemies
                        // when only the base was preselected.
                        if ( element == "wallplantR" ) {
                            enemyName = "wallplantL";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("wallplantR" ) && EnemyInstancer.instance.isEnemyPreselected("wallplantL" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.wallplantR);
                            }
                        } else if ( element == "cactussmall" ) {
                            enemyName = "cactusmed";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("cactussmall" ) && EnemyInstancer.instance.isEnemyPreselected("cactusmed" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactussmall);
                            }
                        } else if ( element == "cactusbig" ) {
                            enemyName = "cactusmed";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("cactusbig" ) && EnemyInstancer.instance.isEnemyPreselected("cactusmed" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactusbig);
                            }
                        } else if ( element == "ghostR" ) {
                            enemyName = "ghostL";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("ghostR" ) && EnemyInstancer.instance.isEnemyPreselected("ghostL" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.ghostR);
                            }
                        } else if ( element == "woolyTrunkySr" ) {
                            enemyName = "woolyTrunky";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("woolyTrunkySr" ) && EnemyInstancer.instance.isEnemyPreselected("woolyTrunky" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.woolyTrunkySr);
                            }
                        } else if ( element == "tonguePlantR" ) {
                            enemyName = "tonguePlantL";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("tonguePlantR" ) && EnemyInstancer.instance.isEnemyPreselected("tonguePlantL" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.tonguePlantR);
                            }
                        }
                        if (EnemyInstancer.instance.isEnemyPreselected(enemyName)) {
                            noEnemySelected = false;
                            // Flags which of the first four preselectedEnemies positions the name
                            // matches. Positions are checked in order, so only the first matching
                            // one is flagged. Example: if position 1 is named ghostL, a ghostR in
                            // the chunk sets lastChunkHadEnemy2.
                            if (EnemyInstancer.instance.preselectedEnemies[0].name == enemyName) {

                                lastChunkHadEnemy1 = true;
                            } else if (EnemyInstancer.instance.preselectedEnemies[1].name == enemyName) {

                                lastChunkHadEnemy2 = true;
                            } else if (EnemyInstancer.instance.preselectedEnemies[2].name == enemyName) {

                                lastChunkHadEnemy3 = true;
                            } else if (EnemyInstancer.instance.preselectedEnemies[3].name == enemyName) {

                                lastChunkHadEnemy4 = true;
                            }
                        }
                    }
                    if (noEnemySelected) {
                        discard = true;
                    }
                } else if (node.Name == "difficulty") {
                    // Exact text match: "0", "0.5", "1" and "2" map to their values, and any other
                    // text maps to 1.
                    if (node.InnerText == "0") {
                        difficultyOfLastProcessedChunk = 0;
                    } else if (node.InnerText == "0.5") {
                        difficultyOfLastProcessedChunk = 0.5f;
                    } else if (node.InnerText == "1") {
                        difficultyOfLastProcessedChunk = 1f;
                    } else if (node.InnerText == "2") {
                        difficultyOfLastProcessedChunk = 2f;
                    } else {
                        difficultyOfLastProcessedChunk = 1;
                    }
                }
            }
        }
        // Once the enemy pass has discarded, traps are not examined, so lastChunkHadTrap stays
        // false for that chunk.
        if (discard) { return true; }
        if (levelNode != null) {
            foreach (XmlNode node in levelNode.ChildNodes) {
                if (node.Name == "traps") {
                    bool noTrapSelected = true;
                    lastChunkHadTrap = true;
                    string[] trapNames = node.Attributes.GetNamedItem("properties").Value.Split('#');
                    // trapRule 0 keeps a traps node if any one name is a preselected trap group,
                    // while trapRule 1 needs all of them. Other values give traps no effect on the
                    // discard, though lastChunkHadTrap is still set.
                    if (Globals.trapRule == 0) {
                        foreach (string element in trapNames) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(element)) {
                                noTrapSelected = false;
                            }
                        }
                        if (noTrapSelected) {
                            discard = true;
                        }
                    } else if (Globals.trapRule == 1) {
                        foreach (string element in trapNames) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(element)) {
                                noTrapSelected = false;
                            } else {
                                discard = true;
                            }
                        }
                        if (noTrapSelected) {
                            discard = true;
                        }
                    }
                }
            }
        }
        return discard;
    }
}
