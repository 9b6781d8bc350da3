/*
 * Scans chunk XML to decide whether a chunk fits the wanted elements, and keeps per-element chunk
 * pools from which chunks are drawn without reuse. findAndUseChunk moves a randomly picked chunk
 * name from an entry in chunksNotUsed to the matching entry in chunksUsed, so later calls with the
 * same key do not return it again. The two scanners read a chunk's first level element in two
 * passes, enemies and difficulty first and traps second, and record each element once through
 * addElement. Both also add mirrored enemy variants to EnemyInstancer's preselected list as a side
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public partial class Level : MonoBehaviour {
    /// <summary>
    /// Returns null when findChunks finds no chunksNotUsed entry for this type, name and
    /// difficulty, or when that entry is empty. Otherwise the chosen name is returned and removed
    /// from that pool.
    /// </summary>
    public string findAndUseChunk (ELEMENT_TYPE elementType, string elementName, float difficulty) {
        string returnResult = string.Empty;
        ELEMENT_CHUNKS unusedChunks = findChunks(elementType, elementName, difficulty, chunksNotUsed);
        if (unusedChunks == null) {
            return null;
        }
        if (unusedChunks.chunks.Count == 0) {
            return null;
        }
        // The index comes from the level's own RNG and is bounded by the pool size. The same index
        // is used to copy into the used pool, to read the return value and to RemoveAt, so all
        // three must happen before the removal. Example: pool ["a","b","c"] with index 1 puts "b"
        // in the used pool, returns "b" and leaves ["a","c"].
        int index = Globals.levelRNG.Range(0, unusedChunks.chunks.Count);
        // The used pool is looked up with the same key. If no entry exists yet, one is created
        // holding just this chunk through the four-argument ELEMENT_CHUNKS constructor and
        // appended to chunksUsed.
        ELEMENT_CHUNKS usedChunks = findChunks(elementType, elementName, difficulty, chunksUsed);
        if (usedChunks == null) {
            usedChunks = new ELEMENT_CHUNKS(elementType, elementName, difficulty, unusedChunks.chunks[index]);
            chunksUsed.Add(usedChunks);
        }
        else {
            usedChunks.chunks.Add(unusedChunks.chunks[index]);
        }
        // The name is read before RemoveAt, because after the removal this index points at the
        // next chunk or past the end.
        returnResult = unusedChunks.chunks[index];
        unusedChunks.chunks.RemoveAt(index);
        return returnResult;
    }
    /// <summary>
    /// Removes chunkName from each entry's chunks list, but only its first occurrence in each
    /// entry. The break leaves the inner loop right after RemoveAt, so the element that shifts into
    /// slot e is never examined. Example: chunks ["x","y","x"] with chunkName "x" becomes
    /// ["y","x"].
    /// </summary>
    public void removeChunkFromAllEntries(string chunkName, List<ELEMENT_CHUNKS> list) {
        for (int i = 0; i < list.Count; i++) {
            for (int e = 0; e < list[i].chunks.Count; e++) {
                if (list[i].chunks[e] == chunkName) {
                    list[i].chunks.RemoveAt(e);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// True only when one forbiddenElements entry has both the same type and the same name. The
    /// name comparison is an exact, case-sensitive string match.
    /// </summary>
    public bool isElementInForbidden(string name, ELEMENT_TYPE type) {
        for (int e = 0; e < whatWeWantSet.forbiddenElements.Count; e++) {
            if (whatWeWantSet.forbiddenElements[e].elementType == type && whatWeWantSet.forbiddenElements[e].elementName == name) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Looks in mustHaveElements first, then in enemyElements. In both lists an entry counts only
    /// when its type is ELEMENT_ENEMY, so a trap entry with the same name does not match.
    /// </summary>
    public bool isEnemyInWhatWeWant(string name) {
        for (int i = 0; i < whatWeWantSet.mustHaveElements.Count; i++) {
            if ((whatWeWantSet.mustHaveElements[i].elementType == ELEMENT_TYPE.ELEMENT_ENEMY) && (whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < whatWeWantSet.enemyElements.Count; j++) {
            if ((whatWeWantSet.enemyElements[j].elementType == ELEMENT_TYPE.ELEMENT_ENEMY) && (whatWeWantSet.enemyElements[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Trap counterpart of isEnemyInWhatWeWant: mustHaveElements first, then trapElements, each
    /// entry needing type ELEMENT_TRAP and an equal name.
    /// </summary>
    public bool isTrapInWhatWeWant(string name) {
        for (int i = 0; i < whatWeWantSet.mustHaveElements.Count; i++) {
            if ((whatWeWantSet.mustHaveElements[i].elementType == ELEMENT_TYPE.ELEMENT_TRAP) && (whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < whatWeWantSet.trapElements.Count; j++) {
            if ((whatWeWantSet.trapElements[j].elementType == ELEMENT_TYPE.ELEMENT_TRAP) && (whatWeWantSet.trapElements[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Differs from isEnemyInWhatWeWant in the second list: after the must-have elements it checks
    /// chosenEnemies instead of whatWeWantSet.enemyElements. newShouldDiscardChunkNew2 uses it to
    /// judge each enemy name.
    /// </summary>
    public bool isEnemyInWhatWeSelected(string name) {
        for (int i = 0; i < whatWeWantSet.mustHaveElements.Count; i++) {
            if ((whatWeWantSet.mustHaveElements[i].elementType == ELEMENT_TYPE.ELEMENT_ENEMY) && (whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < chosenEnemies.Count; j++) {
            if ((chosenEnemies[j].elementType == ELEMENT_TYPE.ELEMENT_ENEMY) && (chosenEnemies[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Trap counterpart of isEnemyInWhatWeSelected, checking mustHaveElements and then chosenTraps.
    /// newShouldDiscardChunkNew2 uses it for traps nodes.
    /// </summary>
    public bool isTrapInWhatWeSelected(string name) {
        for (int i = 0; i < whatWeWantSet.mustHaveElements.Count; i++) {
            if ((whatWeWantSet.mustHaveElements[i].elementType == ELEMENT_TYPE.ELEMENT_TRAP) && (whatWeWantSet.mustHaveElements[i].elementName == name)) {
                return true;
            }
        }
        for (int j = 0; j < chosenTraps.Count; j++) {
            if ((chosenTraps[j].elementType == ELEMENT_TYPE.ELEMENT_TRAP) && (chosenTraps[j].elementName == name)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Three cases mark the chunk discarded: an enemy node with no name passing
    /// isEnemyInWhatWeSelected, a traps node with no name passing isTrapInWhatWeSelected, or any
    /// enemy or trap name found by isElementInForbidden. Every listed name is still added to
    /// elements, so a discarded chunk reports its full contents.
    /// </summary>
    public CHUNK_SCAN_RESULT newShouldDiscardChunkNew2(string chunkXml, string name) {
        bool discard = false;
        CHUNK_SCAN_RESULT chunk;
        chunk.chunkName = name;
        // The difficulty stays 1 when the chunk has no difficulty node.
        chunk.difficulty = 1f;
        chunk.shouldBeDiscarded = false;
        chunk.elements = new List<CHUNK_SCAN_ELEMENT_RESULT>();
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external entities or DTDs. Malformed XML still
        // throws XmlException out of this method.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(chunkXml);
        // Only the first level element is scanned. Without one, the result keeps difficulty 1, no
        // elements and shouldBeDiscarded false.
        XmlNodeList elementsByTagName = xmlDoc.GetElementsByTagName("level");
        XmlNode levelNode = null;
        if (elementsByTagName.Count > 0) {
            levelNode = elementsByTagName.Item(0);
        }
        if (levelNode != null) {
            foreach (XmlNode node in levelNode.ChildNodes) {
                if (node.Name == "enemy") {
                    bool noEnemySelected = true;
                    // The properties attribute holds '#'-separated names and must be present;
                    // otherwise GetNamedItem returns null and reading Value throws. Example:
                    // "ghostR#cactusbig" splits into ghostR and cactusbig, which are recorded
                    // below as ghostL and cactusmed.
                    string[] enemyNames = node.Attributes.GetNamedItem("properties").Value.Split('#');
                    foreach (string element in enemyNames) {
                        string enemyName = element;
                        // Each variant name is folded into a base name for the selection checks
                        // and the element list. If the base is preselected in EnemyInstancer but
                        // the variant is not, the variant's object is appended to
                        // preselectedEnemies. That side effect persists after this scan returns.
                        if (element == "wallplantR") {
                            enemyName = "wallplantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("wallplantR") && EnemyInstancer.instance.isEnemyPreselected("wallplantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.wallplantR);
                            }
                        }
                        else if (element == "cactussmall") {
                            enemyName = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactussmall") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactussmall);
                            }
                        }
                        else if (element == "cactusbig") {
                            enemyName = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactusbig") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactusbig);
                            }
                        }
                        else if (element == "ghostR") {
                            enemyName = "ghostL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("ghostR") && EnemyInstancer.instance.isEnemyPreselected("ghostL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.ghostR);
                            }
                        }
                        else if (element == "woolyTrunkySr") {
                            enemyName = "woolyTrunky";
                            if (!EnemyInstancer.instance.isEnemyPreselected("woolyTrunkySr") && EnemyInstancer.instance.isEnemyPreselected("woolyTrunky")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.woolyTrunkySr);
                            }
                        }
                        else if (element == "tonguePlantR") {
                            enemyName = "tonguePlantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("tonguePlantR") && EnemyInstancer.instance.isEnemyPreselected("tonguePlantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.tonguePlantR);
                            }
                        }
                        //Check
                        if (isEnemyInWhatWeSelected(enemyName)) {
                            noEnemySelected = false;
                        }
                        // A single forbidden name discards the whole chunk, even when other names
                        // on the node are selected.
                        if (isElementInForbidden(enemyName, ELEMENT_TYPE.ELEMENT_ENEMY)) {
                            discard = true;
                        }
                        //Add
                        CHUNK_SCAN_ELEMENT_RESULT enemyElement;
                        enemyElement.elementType = ELEMENT_TYPE.ELEMENT_ENEMY;
                        enemyElement.elementName = enemyName;
                        // CHUNK_SCAN_RESULT is a struct passed by value, but its elements field is
                        // a List reference. The copy inside addElement therefore appends to this
                        // same list.
                        addElement(chunk, enemyElement);
                    }
                    // This is checked per enemy node, so with two enemy nodes each must contain at
                    // least one selected name.
                    if (noEnemySelected) {
                        discard = true;
                    }
                }
                else if (node.Name == "difficulty") {
                    // Difficulty is matched as exact text, not parsed. Only "0", "0.5", "1" and
                    // "2" are recognised; anything else, such as "1.0" or "3", falls back to 1.
                    // When several difficulty nodes exist, the last one wins.
                    if (node.InnerText == "0") {
                        chunk.difficulty = 0.0f;
                    }
                    else if (node.InnerText == "0.5") {
                        chunk.difficulty = 0.5f;
                    }
                    else if (node.InnerText == "1") {
                        chunk.difficulty = 1f;
                    }
                    else if (node.InnerText == "2") {
                        chunk.difficulty = 2f;
                    }
                    else {
                        chunk.difficulty = 1f;
                    }
                }
            }
        }
        // This second pass over the same children handles traps nodes. Because it runs after the
        // enemy pass, all enemy entries in elements come before trap entries, whatever the node
        // order in the XML.
        if (levelNode != null) {
            foreach (XmlNode node in levelNode.ChildNodes) {
                if (node.Name == "traps") {
                    bool noTrapSelected = true;
                    // Trap names are stored as written, with no variant folding. The same
                    // properties-attribute precondition applies as for enemies.
                    string[] trapNames = node.Attributes.GetNamedItem("properties").Value.Split('#');
                    foreach (string elm in trapNames) {
                        if (isTrapInWhatWeSelected(elm)) {
                            noTrapSelected = false;
                        }

                        CHUNK_SCAN_ELEMENT_RESULT trapElement;
                        trapElement.elementType = ELEMENT_TYPE.ELEMENT_TRAP;
                        trapElement.elementName = elm;
                        addElement(chunk, trapElement);
                        if (isElementInForbidden(elm, ELEMENT_TYPE.ELEMENT_TRAP)) {
                            discard = true;
                        }

                    }
                    // A traps node with no selected name discards the chunk. A chunk with no traps
                    // node is never discarded on trap grounds.
                    if (noTrapSelected) {
                        discard = true;
                    }
                }
            }
        }
        chunk.shouldBeDiscarded = discard;
        return chunk;
    }
    /// <summary>
    /// Same parsing and result shape as newShouldDiscardChunkNew2, but membership comes from
    /// EnemyInstancer instead of this class. An enemy counts when isEnemyPreselected is true for
    /// its folded name, and a trap when isTrapGroupPreselected is true. There is no
    /// forbidden-element check here.
    /// </summary>
    public CHUNK_SCAN_RESULT newShouldDiscardChunkNew(string chunkXml, string name) {
        bool discard = false;
        CHUNK_SCAN_RESULT chunk;
        chunk.chunkName = name;
        chunk.difficulty = 1f;
        chunk.shouldBeDiscarded = false;
        chunk.elements = new List<CHUNK_SCAN_ELEMENT_RESULT>();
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
                    string[] enemyNames = node.Attributes.GetNamedItem("properties").Value.Split('#');
                    foreach (string element in enemyNames) {
                        string enemyName = element;
                        if (element == "wallplantR") {
                            enemyName = "wallplantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("wallplantR") && EnemyInstancer.instance.isEnemyPreselected("wallplantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.wallplantR);
                            }
                        }
                        else if (element == "cactussmall") {
                            enemyName = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactussmall") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactussmall);
                            }
                        }
                        else if (element == "cactusbig") {
                            enemyName = "cactusmed";
                            if (!EnemyInstancer.instance.isEnemyPreselected("cactusbig") && EnemyInstancer.instance.isEnemyPreselected("cactusmed")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.cactusbig);
                            }
                        }
                        else if (element == "ghostR") {
                            enemyName = "ghostL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("ghostR") && EnemyInstancer.instance.isEnemyPreselected("ghostL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.ghostR);
                            }
                        }
                        else if (element == "woolyTrunkySr") {
                            enemyName = "woolyTrunky";
                            if (!EnemyInstancer.instance.isEnemyPreselected("woolyTrunkySr") && EnemyInstancer.instance.isEnemyPreselected("woolyTrunky")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.woolyTrunkySr);
                            }
                        }
                        else if (element == "tonguePlantR") {
                            enemyName = "tonguePlantL";
                            if (!EnemyInstancer.instance.isEnemyPreselected("tonguePlantR") && EnemyInstancer.instance.isEnemyPreselected("tonguePlantL")) {
                                EnemyInstancer.instance.preselectedEnemies.Add(EnemyInstancer.instance.tonguePlantR);
                            }
                        }
                        //Check
                        if (EnemyInstancer.instance.isEnemyPreselected(enemyName)) {
                            noEnemySelected = false;
                        }
                        //Add
                        CHUNK_SCAN_ELEMENT_RESULT enemyElement;
                        enemyElement.elementType = ELEMENT_TYPE.ELEMENT_ENEMY;
                        enemyElement.elementName = enemyName;
                        addElement(chunk, enemyElement);
                    }
                    if (noEnemySelected) {
                        discard = true;
                    }
                }
                else if (node.Name == "difficulty") {
                    if (node.InnerText == "0") {
                        chunk.difficulty = 0.0f;
                    }
                    else if (node.InnerText == "0.5") {
                        chunk.difficulty = 0.5f;
                    }
                    else if (node.InnerText == "1") {
                        chunk.difficulty = 1f;
                    }
                    else if (node.InnerText == "2") {
                        chunk.difficulty = 2f;
                    }
                    else {
                        chunk.difficulty = 1f;
                    }
                }
            }
        }
        if (levelNode != null) {
            foreach (XmlNode node in levelNode.ChildNodes) {
                if (node.Name == "traps") {
                    bool noTrapSelected = true;
                    string[] trapNames = node.Attributes.GetNamedItem("properties").Value.Split('#');
                    // Globals.trapRule selects how strict the trap test is. Under rule 0, a traps
                    // node is kept when at least one of its names is a preselected trap group.
                    if (Globals.trapRule == 0) {
                        foreach (string elm in trapNames) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(elm)) {
                                noTrapSelected = false;
                            }
                            
                            CHUNK_SCAN_ELEMENT_RESULT trapElement;
                            trapElement.elementType = ELEMENT_TYPE.ELEMENT_TRAP;
                            trapElement.elementName = elm;
                            addElement(chunk, trapElement);
                        }
                        if (noTrapSelected) {
                            discard = true;
                        }
                    }
                    else if (Globals.trapRule == 1) {
                        foreach (string elm in trapNames) {
                            if (EnemyInstancer.instance.isTrapGroupPreselected(elm)) {
                                noTrapSelected = false;
                            }
                            else {
                                discard = true;
                            }
                            
                            CHUNK_SCAN_ELEMENT_RESULT trapElement;
                            trapElement.elementType = ELEMENT_TYPE.ELEMENT_TRAP;
                            trapElement.elementName = elm;
                            addElement(chunk, trapElement);
                        }
                        if (noTrapSelected) {
                            discard = true;
                            
                        }
                    }
                }
            }
        }
        chunk.shouldBeDiscarded = discard;
        return chunk;
    }
    /// <summary>
    /// Appends el only if no entry with the same type and name exists, so each element appears once
    /// per scan. Example: a chunk listing both ghostR and ghostL yields a single ghostL entry. This
    /// works through a struct parameter only because elements is a shared List; assigning other
    /// fields of result here would not reach the caller.
    /// </summary>
    public void addElement(CHUNK_SCAN_RESULT result, CHUNK_SCAN_ELEMENT_RESULT el) {
        for (int i = 0; i < result.elements.Count; i++) {
            if (result.elements[i].elementType == el.elementType) {
                if (result.elements[i].elementName == el.elementName) {
                    return;
                }
            }
        }
        result.elements.Add(el);
    }
    /// <summary>
    /// Stored in DATESTAMPED_CHUNK_LIST.version. NONE is -1, and the other members run from 0 to 7
    /// in declared order.
    /// </summary>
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
    /// <summary>
    /// MAX is last, so (int)Theme.MAX equals the number of themes declared before it, 17.
    /// </summary>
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
        public UPDATE_INDICATOR version;
        public List<string> chunks;
        /// <summary>
        /// A struct constructor must assign every field, which this one does. The list is stored as
        /// given, not copied.
        /// </summary>
        public DATESTAMPED_CHUNK_LIST(string s, UPDATE_INDICATOR u, List<string> l) {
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
        public ELEMENT_TYPE elementType;
        public string elementName;
        public float difficulty;
        public List<string> chunks;
        public ELEMENT_CHUNKS(ELEMENT_TYPE type, string name, float diff) {
            elementType = type;
            elementName = name;
            difficulty = diff;
            chunks = new List<string>();
        }
        /// <summary>
        /// Seeds the new list with one chunk. findAndUseChunk uses this constructor when a chunk is
        /// the first one taken for its key.
        /// </summary>
        public ELEMENT_CHUNKS(ELEMENT_TYPE type, string name, float diff, string chunk) {
            elementType = type;
            elementName = name;
            difficulty = diff;
            chunks = new List<string>();
            chunks.Add(chunk);
        }
    }
    [System.Serializable]
    public class ELEMENT_NEEDED_SET {
        public List<ELEMENT_NEEDED> mustHaveElements = new List<ELEMENT_NEEDED>();
        public List<ELEMENT_NEEDED> trapElements = new List<ELEMENT_NEEDED>();
        public List<ELEMENT_NEEDED> enemyElements = new List<ELEMENT_NEEDED>();
        public List<ELEMENT_NEEDED> forbiddenElements = new List<ELEMENT_NEEDED>();
        public ELEMENT_PRIORITY priority;
    }
    [System.Serializable]
    public class ELEMENT_NEEDED {
        public ELEMENT_TYPE elementType;
        public string elementName;
        public float difficulty;
        public int howMany;
        public bool mustHave;
    }
    public struct ELEMENT_SIMPLE_DEF {
        public ELEMENT_TYPE type;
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
    /// <summary>
    /// Filled by the two scanners. elements lists each type and name once, enemies before traps.
    /// </summary>
    public struct CHUNK_SCAN_RESULT {
        public bool shouldBeDiscarded;
        public string chunkName;
        public float difficulty;
        public List<CHUNK_SCAN_ELEMENT_RESULT> elements;
    }
    public struct CHUNK_SCAN_ELEMENT_RESULT {
        public ELEMENT_TYPE elementType;
        public string elementName;
    }
    public struct LIST_SORT {
        public int s;
        public bool unlocked;
    }
    [System.Serializable]
    public class MusicCategory {
        public string category;
        public Theme[] themes;
    }
    [System.Serializable]
    public struct THEME_DEF {
        public string name;
    }
}
