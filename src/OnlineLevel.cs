using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class OnlineLevel : MonoBehaviour {
    protected Dictionary<string, string> ___levels;
    protected List<string> ___keys;
    public static bool allLevelsLoaded = false;
    public static int numberOfLevelsLoaded = 0;
    public static float difficultyOfLastProcessedChunk = 0;
    public static bool lastChunkHadEnemy = false;
    public static bool lastChunkHadTrap = false;
    public static bool lastChunkHadEnemy1 = false;
    public static bool lastChunkHadEnemy2 = false;
    public static bool lastChunkHadEnemy3 = false;
    public static bool lastChunkHadEnemy4 = false;
    public IEnumerator Load() {
        ___levels = new Dictionary<string, string>();
        ___keys = new List<string>();
        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        int cur_time = (int) (System.DateTime.UtcNow - epochStart).TotalSeconds;
		WWW www = new WWW("http://203.0.113.10/dev/double_jump_platformer/items.php?t=" + cur_time);
        Debug.Log("start time:" + Time.time);
        Debug.Log("Level list downloading");
		yield return www;
        Debug.Log("Error loading level list " + www.error);
		string[] levels = www.text.Split(new char[] { ' ' });
		foreach( string chunkName in levels ) {
            bool levelDiscarded = false;
            if (chunkName.Length > 0 && chunkName != "jump_0") {
                string result = null;
                yield return StartCoroutine(loadChunk(chunkName, (value) => result = value));
                Debug.Log("RESULT: " + result);
                if (result != null) {
                    if (!shouldDiscardThisChunk(result)) {
                        ___levels.Add(chunkName, result);
                        ___keys.Add(chunkName);
                    } else {
                        levelDiscarded = true;
                    }
                }
            }
            if (!levelDiscarded) {
                numberOfLevelsLoaded += 1;
            }
        }
        allLevelsLoaded = true;
    }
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
	public string GetLevelData(int levelIndex) {
		string key = ___keys[levelIndex];
        return ___levels[key];
	}
    public int GetLevelCount() {
        return ___keys.Count;
    }
    public string GetLevelName(int index) {
        return ___keys[index];
    }
    public static bool shouldDiscardThisChunk(string r) {
        bool value = false;
        lastChunkHadEnemy4 = lastChunkHadEnemy3 = lastChunkHadEnemy2 = lastChunkHadEnemy1 = lastChunkHadTrap = lastChunkHadEnemy = false;
        difficultyOfLastProcessedChunk = 0;
        XmlDocument chunkLines = new XmlDocument();
        chunkLines.XmlResolver = null;
        chunkLines.LoadXml(r);
        XmlNodeList elementsByTagName = chunkLines.GetElementsByTagName("level");
        XmlNode firstChild = null;
        if (elementsByTagName.Count > 0) {
            firstChild = elementsByTagName.Item(0);
        }
        if (firstChild != null) {
            foreach (XmlNode enemyNode in firstChild.ChildNodes) {
                if (enemyNode.Name == "enemy") {
                    bool flag3 = true;
                    lastChunkHadEnemy = true;
                    char[] anySeparator = new char[] { '#' };
                    string[] strArray = enemyNode.Attributes.GetNamedItem("properties").Value.Split(anySeparator);
                    foreach (string element in strArray) {
                        string a = element;
                        if ( element == "wallplantR" ) {
                            a = "wallplantL";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("wallplantR" ) && EnemyInstancer.instance.isEnemyPreselected("wallplantL" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.wallplantR);
                            }
                        } else if ( element == "cactussmall" ) {
                            a = "cactusmed";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("cactussmall" ) && EnemyInstancer.instance.isEnemyPreselected("cactusmed" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactussmall);
                            }
                        } else if ( element == "cactusbig" ) {
                            a = "cactusmed";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("cactusbig" ) && EnemyInstancer.instance.isEnemyPreselected("cactusmed" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactusbig);
                            }
                        } else if ( element == "ghostR" ) {
                            a = "ghostL";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("ghostR" ) && EnemyInstancer.instance.isEnemyPreselected("ghostL" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.ghostR);
                            }
                        } else if ( element == "woolyTrunkySr" ) {
                            a = "woolyTrunky";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("woolyTrunkySr" ) && EnemyInstancer.instance.isEnemyPreselected("woolyTrunky" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.woolyTrunkySr);
                            }
                        } else if ( element == "tonguePlantR" ) {
                            a = "tonguePlantL";
                            if ( !EnemyInstancer.instance.isEnemyPreselected("tonguePlantR" ) && EnemyInstancer.instance.isEnemyPreselected("tonguePlantL" ) ) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.tonguePlantR);
                            }
                        }
                        if (EnemyInstancer.instance.isEnemyPreselected(a)) {
                            flag3 = false;
                            if (EnemyInstancer.instance.preselectedEnemies[0].name == a) {

                                lastChunkHadEnemy1 = true;
                            } else if (EnemyInstancer.instance.preselectedEnemies[1].name == a) {

                                lastChunkHadEnemy2 = true;
                            } else if (EnemyInstancer.instance.preselectedEnemies[2].name == a) {

                                lastChunkHadEnemy3 = true;
                            } else if (EnemyInstancer.instance.preselectedEnemies[3].name == a) {

                                lastChunkHadEnemy4 = true;
                            }
                        }
                    }
                    if (flag3) {
                        value = true;
                    }
                } else if (enemyNode.Name == "difficulty") {
                    if (enemyNode.InnerText == "0") {
                        difficultyOfLastProcessedChunk = 0;
                    } else if (enemyNode.InnerText == "0.5") {
                        difficultyOfLastProcessedChunk = 0.5f;
                    } else if (enemyNode.InnerText == "1") {
                        difficultyOfLastProcessedChunk = 1f;
                    } else if (enemyNode.InnerText == "2") {
                        difficultyOfLastProcessedChunk = 2f;
                    } else {
                        difficultyOfLastProcessedChunk = 1;
                    }
                }
            }
        }
        if (value) { return true; }
        if (firstChild != null) {
            foreach (XmlNode trapNode in firstChild.ChildNodes) {
                if (trapNode.Name == "traps") {
                    bool flag2 = true;
                    lastChunkHadTrap = true;
                    char[] chArray2 = new char[] { '#' };
                    string[] strArray2 = trapNode.Attributes.GetNamedItem("properties").Value.Split(chArray2);
                    if (Globals.trapRule == 0) {
                        foreach (string element in strArray2) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(element)) {
                                flag2 = false;
                            }
                        }
                        if (flag2) {
                            value = true;
                        }
                    } else if (Globals.trapRule == 1) {
                        foreach (string element in strArray2) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(element)) {
                                flag2 = false;
                            } else {
                                value = true;
                            }
                        }
                        if (flag2) {
                            value = true;
                        }
                    }
                }
            }
        }
        return value;
    }
}
