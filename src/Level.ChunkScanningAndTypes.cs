using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public partial class Level : MonoBehaviour {
    public string findAndUseChunk (Level.ELEMENT_TYPE elementType, string elementName, float difficulty) {
        string returnResult = string.Empty;
        Level.ELEMENT_CHUNKS chunks = this.findChunks(elementType, elementName, difficulty, this.chunksNotUsed);
        if (chunks == null) {
            return null;
        }
        if (chunks.chunks.Count == 0) {
            return null;
        }
        int index = Globals.levelRNG.Range(0, chunks.chunks.Count);
        Level.ELEMENT_CHUNKS list = this.findChunks(elementType, elementName, difficulty, this.chunksUsed);
        if (list == null) {
            list = new Level.ELEMENT_CHUNKS(elementType, elementName, difficulty, chunks.chunks[index]);
            this.chunksUsed.Add(list);
        }
        else {
            list.chunks.Add(chunks.chunks[index]);
        }
        returnResult = chunks.chunks[index];
        chunks.chunks.RemoveAt(index);
        return returnResult;
    }
    public void removeChunkFromAllEntries(string chunkName, List<Level.ELEMENT_CHUNKS> list) {
        for (int i = 0; i < list.Count; i++) {
            for (int e = 0; e < list[i].chunks.Count; e++) {
                if (list[i].chunks[e] == chunkName) {
                    list[i].chunks.RemoveAt(e);
                    break;
                }
            }
        }
    }
    public bool isElementInForbidden(string name, Level.ELEMENT_TYPE type) {
        for (int e = 0; e < whatWeWantSet.forbiddenElements.Count; e++) {
            if (whatWeWantSet.forbiddenElements[e].elementType == type && whatWeWantSet.forbiddenElements[e].elementName == name) {
                return true;
            }
        }
        return false;
    }
    public bool isEnemyInWhatWeWant(string name) {
        for (int i = 0; i < this.whatWeWantSet.mustHaveElements.Count; i++) {
            if ((this.whatWeWantSet.mustHaveElements[i].elementType == Level.ELEMENT_TYPE.ELEMENT_ENEMY) && (this.whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < this.whatWeWantSet.enemyElements.Count; j++) {
            if ((this.whatWeWantSet.enemyElements[j].elementType == Level.ELEMENT_TYPE.ELEMENT_ENEMY) && (this.whatWeWantSet.enemyElements[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    public bool isTrapInWhatWeWant(string name) {
        for (int i = 0; i < this.whatWeWantSet.mustHaveElements.Count; i++) {
            if ((this.whatWeWantSet.mustHaveElements[i].elementType == Level.ELEMENT_TYPE.ELEMENT_TRAP) && (this.whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < this.whatWeWantSet.trapElements.Count; j++) {
            if ((this.whatWeWantSet.trapElements[j].elementType == Level.ELEMENT_TYPE.ELEMENT_TRAP) && (this.whatWeWantSet.trapElements[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    public bool isEnemyInWhatWeSelected(string name) {
        for (int i = 0; i < this.whatWeWantSet.mustHaveElements.Count; i++) {
            if ((this.whatWeWantSet.mustHaveElements[i].elementType == Level.ELEMENT_TYPE.ELEMENT_ENEMY) && (this.whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < this.chosenEnemies.Count; j++) {
            if ((this.chosenEnemies[j].elementType == Level.ELEMENT_TYPE.ELEMENT_ENEMY) && (this.chosenEnemies[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    public bool isTrapInWhatWeSelected(string name) {
        for (int i = 0; i < this.whatWeWantSet.mustHaveElements.Count; i++) {
            if ((this.whatWeWantSet.mustHaveElements[i].elementType == Level.ELEMENT_TYPE.ELEMENT_TRAP) && (this.whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < this.chosenTraps.Count; j++) {
            if ((this.chosenTraps[j].elementType == Level.ELEMENT_TYPE.ELEMENT_TRAP) && (this.chosenTraps[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    public Level.CHUNK_SCAN_RESULT newShouldDiscardChunkNew2(string r, string name) {
        bool foundEnemy = false;
        Level.CHUNK_SCAN_RESULT chunk;
        chunk.chunkName = name;
        chunk.difficulty = 1f;
        chunk.shouldBeDiscarded = false;
        chunk.elements = new List<Level.CHUNK_SCAN_ELEMENT_RESULT>();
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
                    char[] anySeparator = new char[] { '#' };
                    string[] strArray = enemyNode.Attributes.GetNamedItem("properties").Value.Split(anySeparator);
                    foreach (string element in strArray) {
                        string a = element;
                        if (element == "wallplantR") {
                            a = "wallplantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("wallplantR") && EnemyInstancer.instance.isEnemyPreselected("wallplantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.wallplantR);
                            }
                        }
                        else if (element == "cactussmall") {
                            a = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactussmall") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactussmall);
                            }
                        }
                        else if (element == "cactusbig") {
                            a = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactusbig") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactusbig);
                            }
                        }
                        else if (element == "ghostR") {
                            a = "ghostL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("ghostR") && EnemyInstancer.instance.isEnemyPreselected("ghostL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.ghostR);
                            }
                        }
                        else if (element == "woolyTrunkySr") {
                            a = "woolyTrunky";
                            if (!EnemyInstancer.instance.isEnemyPreselected("woolyTrunkySr") && EnemyInstancer.instance.isEnemyPreselected("woolyTrunky")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.woolyTrunkySr);
                            }
                        }
                        else if (element == "tonguePlantR") {
                            a = "tonguePlantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("tonguePlantR") && EnemyInstancer.instance.isEnemyPreselected("tonguePlantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.tonguePlantR);
                            }
                        }
                        //Check
                        if (isEnemyInWhatWeSelected(a)) {
                            flag3 = false;
                        }
                        if (this.isElementInForbidden(a, Level.ELEMENT_TYPE.ELEMENT_ENEMY)) {
                            foundEnemy = true;
                        }
                        //Add
                        Level.CHUNK_SCAN_ELEMENT_RESULT aresult;
                        aresult.elementType = Level.ELEMENT_TYPE.ELEMENT_ENEMY;
                        aresult.elementName = a;
                        this.addElement(chunk, aresult);
                    }
                    if (flag3) {
                        foundEnemy = true;
                    }
                }
                else if (enemyNode.Name == "difficulty") {
                    if (enemyNode.InnerText == "0") {
                        chunk.difficulty = 0.0f;
                    }
                    else if (enemyNode.InnerText == "0.5") {
                        chunk.difficulty = 0.5f;
                    }
                    else if (enemyNode.InnerText == "1") {
                        chunk.difficulty = 1f;
                    }
                    else if (enemyNode.InnerText == "2") {
                        chunk.difficulty = 2f;
                    }
                    else {
                        chunk.difficulty = 1f;
                    }
                }
            }
        }
        if (firstChild != null) {
            foreach (XmlNode trapNode in firstChild.ChildNodes) {
                if (trapNode.Name == "traps") {
                    bool flag2 = true;
                    char[] chArray2 = new char[] { '#' };
                    string[] strArray2 = trapNode.Attributes.GetNamedItem("properties").Value.Split(chArray2);
                    foreach (string elm in strArray2) {
                        if (this.isTrapInWhatWeSelected(elm)) {
                            flag2 = false;
                        }

                        Level.CHUNK_SCAN_ELEMENT_RESULT traps;
                        traps.elementType = Level.ELEMENT_TYPE.ELEMENT_TRAP;
                        traps.elementName = elm;
                        this.addElement(chunk, traps);
                        if (this.isElementInForbidden(elm, Level.ELEMENT_TYPE.ELEMENT_TRAP)) {
                            foundEnemy = true;
                        }

                    }
                    if (flag2) {
                        foundEnemy = true;
                    }
                }
            }
        }
        chunk.shouldBeDiscarded = foundEnemy;
        return chunk;
    }
    public Level.CHUNK_SCAN_RESULT newShouldDiscardChunkNew(string r, string name) {
        bool foundEnemy = false;
        Level.CHUNK_SCAN_RESULT chunk;
        chunk.chunkName = name;
        chunk.difficulty = 1f;
        chunk.shouldBeDiscarded = false;
        chunk.elements = new List<Level.CHUNK_SCAN_ELEMENT_RESULT>();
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
                    char[] anySeparator = new char[] { '#' };
                    string[] strArray = enemyNode.Attributes.GetNamedItem("properties").Value.Split(anySeparator);
                    foreach (string element in strArray) {
                        string a = element;
                        if (element == "wallplantR") {
                            a = "wallplantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("wallplantR") && EnemyInstancer.instance.isEnemyPreselected("wallplantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.wallplantR);
                            }
                        }
                        else if (element == "cactussmall") {
                            a = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactussmall") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactussmall);
                            }
                        }
                        else if (element == "cactusbig") {
                            a = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactusbig") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactusbig);
                            }
                        }
                        else if (element == "ghostR") {
                            a = "ghostL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("ghostR") && EnemyInstancer.instance.isEnemyPreselected("ghostL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.ghostR);
                            }
                        }
                        else if (element == "woolyTrunkySr") {
                            a = "woolyTrunky";
                            if (!EnemyInstancer.instance.isEnemyPreselected("woolyTrunkySr") && EnemyInstancer.instance.isEnemyPreselected("woolyTrunky")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.woolyTrunkySr);
                            }
                        }
                        else if (element == "tonguePlantR") {
                            a = "tonguePlantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("tonguePlantR") && EnemyInstancer.instance.isEnemyPreselected("tonguePlantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.tonguePlantR);
                            }
                        }
                        //Check
                        if (EnemyInstancer.instance.isEnemyPreselected(a)) {
                            flag3 = false;
                        }
                        //Add
                        Level.CHUNK_SCAN_ELEMENT_RESULT aresult;
                        aresult.elementType = Level.ELEMENT_TYPE.ELEMENT_ENEMY;
                        aresult.elementName = a;
                        this.addElement(chunk, aresult);
                    }
                    if (flag3) {
                        foundEnemy = true;
                    }
                }
                else if (enemyNode.Name == "difficulty") {
                    if (enemyNode.InnerText == "0") {
                        chunk.difficulty = 0.0f;
                    }
                    else if (enemyNode.InnerText == "0.5") {
                        chunk.difficulty = 0.5f;
                    }
                    else if (enemyNode.InnerText == "1") {
                        chunk.difficulty = 1f;
                    }
                    else if (enemyNode.InnerText == "2") {
                        chunk.difficulty = 2f;
                    }
                    else {
                        chunk.difficulty = 1f;
                    }
                }
            }
        }
        if (firstChild != null) {
            foreach (XmlNode trapNode in firstChild.ChildNodes) {
                if (trapNode.Name == "traps") {
                    bool flag2 = true;
                    char[] chArray2 = new char[] { '#' };
                    string[] strArray2 = trapNode.Attributes.GetNamedItem("properties").Value.Split(chArray2);
                    if (Globals.trapRule == 0) {
                        foreach (string elm in strArray2) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(elm)) {
                                flag2 = false;
                            }
                            
                            Level.CHUNK_SCAN_ELEMENT_RESULT traps;
                            traps.elementType = Level.ELEMENT_TYPE.ELEMENT_TRAP;
                            traps.elementName = elm;
                            this.addElement(chunk, traps);
                        }
                        if (flag2) {
                            foundEnemy = true;
                        }
                    }
                    else if (Globals.trapRule == 1) {
                        foreach (string elm in strArray2) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(elm)) {
                                flag2 = false;
                            }
                            else {
                                foundEnemy = true;
                            }
                            
                            Level.CHUNK_SCAN_ELEMENT_RESULT traps;
                            traps.elementType = Level.ELEMENT_TYPE.ELEMENT_TRAP;
                            traps.elementName = elm;
                            this.addElement(chunk, traps);
                        }
                        if (flag2) {
                            foundEnemy = true;
                            
                        }
                    }
                }
            }
        }
        chunk.shouldBeDiscarded = foundEnemy;
        return chunk;
    }
    public void addElement(Level.CHUNK_SCAN_RESULT r, Level.CHUNK_SCAN_ELEMENT_RESULT el) {
        for (int i = 0; i < r.elements.Count; i++) {
            if (r.elements[i].elementType == el.elementType) {
                if (r.elements[i].elementName == el.elementName) {
                    return;
                }
            }
        }
        r.elements.Add(el);
    }
    public enum UPDATE_INDICATOR {
        NONE = -1,
        UPDATE_2 = 0,
        UPDATE_3 = 1,
        UPDATE_4 = 2,
        UPDATE_5 = 3,
        UPDATE_6 = 4,
        UPDATE_7 = 5,
        UPDATE_8 = 6,
        UPDATE_9 = 7,
    }
    [System.Serializable]
    public struct CHUNK_DEF {
        public string name;
        public bool isCheckpoint;
        public bool isEndchunk;
        public int checkpointNumber;
        public int index;
    }
    public enum Theme {
        Castle,
        Spooky,
        Waterfall,
        Forest,
        Magma,
        Windy,
        Desert,
        SpaceTheme,
        Clockwork,
        Tropical,
        Totem,
        City,
        Beach,
        Electricity,
        Icetemple,
        Snow,
        Newyear,
        MAX
    }
    public struct WEIGHTED_CHUNKLIST {
        public int weight;
        public List<string> list;
        public List<string> usedList;
    }
    public struct DATESTAMPED_CHUNK_LIST {
        public string minDate;
        public Level.UPDATE_INDICATOR version;
        public List<string> chunks;
        public DATESTAMPED_CHUNK_LIST(string s, Level.UPDATE_INDICATOR u, List<string> l) {
            minDate = s;
            chunks = l;
            version = u;
        }
    }
    public enum ELEMENT_TYPE {
        ELEMENT_ENEMY,
        ELEMENT_TRAP,
        ELEMENT_NONE
    }
    public enum ELEMENT_PRIORITY {
        TRAPS_OVER_ENEMIES,
        ENEMIES_OVER_TRAPS
    }
    [System.Serializable]
    public class ELEMENT_CHUNKS {
        public Level.ELEMENT_TYPE elementType;
        public string elementName;
        public float difficulty;
        public List<string> chunks;
        public ELEMENT_CHUNKS(Level.ELEMENT_TYPE type, string name, float diff) {
            this.elementType = type;
            this.elementName = name;
            difficulty = diff;
            this.chunks = new List<string>();
        }
        public ELEMENT_CHUNKS(Level.ELEMENT_TYPE type, string name, float diff, string chunk) {
            this.elementType = type;
            this.elementName = name;
            difficulty = diff;
            this.chunks = new List<string>();
            this.chunks.Add(chunk);
        }
    }
    [System.Serializable]
    public class ELEMENT_NEEDED_SET {
        public List<Level.ELEMENT_NEEDED> mustHaveElements = new List<Level.ELEMENT_NEEDED>();
        public List<Level.ELEMENT_NEEDED> trapElements = new List<Level.ELEMENT_NEEDED>();
        public List<Level.ELEMENT_NEEDED> enemyElements = new List<Level.ELEMENT_NEEDED>();
        public List<Level.ELEMENT_NEEDED> forbiddenElements = new List<Level.ELEMENT_NEEDED>();
        public Level.ELEMENT_PRIORITY priority;
    }
    [System.Serializable]
    public class ELEMENT_NEEDED {
        public Level.ELEMENT_TYPE elementType;
        public string elementName;
        public float difficulty;
        public int howMany;
        public bool mustHave;
    }
    public struct ELEMENT_SIMPLE_DEF {
        public Level.ELEMENT_TYPE type;
        public float difficulty;
        public string chunk;
        public string name;
    }
    public struct CHECKPOINT_DEF {
        public float height;
        public bool unlocked;
        public TileMap tilemap;
        public int fruits;
    }
    public struct CHUNK_SCAN_RESULT {
        public bool shouldBeDiscarded;
        public string chunkName;
        public float difficulty;
        public List<Level.CHUNK_SCAN_ELEMENT_RESULT> elements;
    }
    public struct CHUNK_SCAN_ELEMENT_RESULT {
        public Level.ELEMENT_TYPE elementType;
        public string elementName;
    }
    public struct LIST_SORT {
        public int s;
        public bool unlocked;
    }
    [System.Serializable]
    public class MusicCategory {
        public string category;
        public Level.Theme[] themes;
    }
    [System.Serializable]
    public struct THEME_DEF {
        public string name;
    }
}
