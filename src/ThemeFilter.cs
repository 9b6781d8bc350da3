/*
 * Builds date-gated allowed and forbidden enemy and trap lists, then uses the forbidden ones to
 * decide whether a chunk of level XML should be dropped. init must run before
 * shouldDiscardThisChunk, because the check reads forbiddenEnemiesOutputList and
 * forbiddenTrapsOutputList, which init fills. A master entry counts when its minDate is "*" or is
 * not later than Globals.lastPlayedDay in yyMMdd form. A chunk is discarded when any enemy token
 * names a forbidden enemy GameObject, or any trap token is forbidden or is "deathlock".
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ThemeFilter : MonoBehaviour
{
    /// <summary>
    /// minDate holds either "*" or a yyMMdd string, which is compared as an integer against the
    /// last played day.
    /// </summary>
    [Serializable]
    public struct DATESTAMPED_GAMEOBJECT_LIST
    {
        public string minDate;
        public List<GameObject> gameObjects;
    }

    [Serializable]
    public struct DATESTAMPED_STRING_LIST
    {
        public string minDate;
        public List<string> strings;
    }

    public List<DATESTAMPED_STRING_LIST> allowedTraps = new List<DATESTAMPED_STRING_LIST>();
    public List<DATESTAMPED_GAMEOBJECT_LIST> allowedEnemies = new List<DATESTAMPED_GAMEOBJECT_LIST>();

    public List<DATESTAMPED_STRING_LIST> forbiddenTraps = new List<DATESTAMPED_STRING_LIST>();
    public List<DATESTAMPED_GAMEOBJECT_LIST> forbiddenEnemies = new List<DATESTAMPED_GAMEOBJECT_LIST>();

    public List<GameObject> allowedEnemiesOutputList = new List<GameObject>();
    public List<string> allowedTrapsOutputList = new List<string>();

    public List<GameObject> forbiddenEnemiesOutputList = new List<GameObject>();
    public List<string> forbiddenTrapsOutputList = new List<string>();

    /// <summary>
    /// Each call clears and rebuilds all four output lists, so they match Globals.lastPlayedDay as
    /// it is at call time.
    /// </summary>
    public void init()
    {
        createTrapListFromMaster(allowedTraps, ref allowedTrapsOutputList);
        createTrapListFromMaster(forbiddenTraps, ref forbiddenTrapsOutputList);

        createEnemyListFromMaster(allowedEnemies, ref allowedEnemiesOutputList);

        createEnemyListFromMaster(forbiddenEnemies, ref forbiddenEnemiesOutputList);
    }

    public bool shouldDiscardThisChunk(string chunkXml)
    {
        bool doDiscard = false;
        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
        // A null resolver stops LoadXml from fetching external resources that the chunk refers to.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(chunkXml);
        // Only the first level element is examined. With none, neither scan runs and false is
        // returned.
        System.Xml.XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("level");
        System.Xml.XmlNode xmlLevel = null;
        if (xmlNodeList.Count > 0)
        {
            xmlLevel = xmlNodeList.Item(0);
        }
        if (xmlLevel != null)
        {
            foreach (System.Xml.XmlNode node in xmlLevel.ChildNodes)
            {
                if (node.Name == "enemy")
                {
                    char[] delim = { '#' };
                    string[] props = node.Attributes.GetNamedItem("properties").Value.Split(delim);
                    foreach (string prop in props)
                    {
                        // Mirrored or sized variants map to one shared name, so a single forbidden
                        // GameObject covers them all. For example, "ghostR#cactusbig" is checked
                        // as ghostL, then cactusmed.
                        string realProp = prop;
                        if (prop == "wallplantR") { realProp = "wallplantL"; }
                        if (prop == "cactussmall") { realProp = "cactusmed"; }
                        if (prop == "cactusbig") { realProp = "cactusmed"; }
                        if (prop == "ghostR") { realProp = "ghostL"; }
                        if (prop == "woolyTrunkySr") { realProp = "woolyTrunky"; }
                        if (prop == "tonguePlantR") { realProp = "tonguePlantL"; }
                        // The match is an exact comparison with the GameObject's name.
                        if (isEnemyOnList(realProp, ref forbiddenEnemiesOutputList))
                        {
                            doDiscard = true;
                        }
                    }
                }
            }
        }

        // Traps are checked only when no forbidden enemy was found.
        if (doDiscard)
        {
            return doDiscard;
        }

        if (xmlLevel != null)
        {
            foreach (System.Xml.XmlNode node in xmlLevel.ChildNodes)
            {
                if (node.Name == "traps")
                {
                    char[] delim = { '#' };
                    string[] props = node.Attributes.GetNamedItem("properties").Value.Split(delim);
                    foreach (string prop in props)
                    {
                        if (isTrapGroupOnList(prop, ref forbiddenTrapsOutputList))
                        {
                            doDiscard = true;
                            // Returns at the first forbidden trap token.
                            return doDiscard;
                        }
                    }
                }

            }
        }
        return doDiscard;
    }

    /// <summary>
    /// yyMMdd strings compared as integers follow date order within one century. For example,
    /// minDate "160601" gives 160601 &gt; 160514, so that entry is left out on day 160514. A
    /// minDate that is neither "*" nor numeric makes int.Parse throw FormatException. Entries are
    /// appended in master order, duplicates are kept, and null gameObjects lists are skipped.
    /// </summary>
    public void createEnemyListFromMaster(List<DATESTAMPED_GAMEOBJECT_LIST> master, ref List<GameObject> result, bool useOverride = false)
    {
        string datestamp = "160514";
        datestamp = Globals.lastPlayedDay.ToString("yyMMdd");

        result.Clear();
        for (int i = 0; i < master.Count; i++)
        {
            bool good = false;
            if (master[i].minDate == "*")
            {
                good = true;
            }
            else if (int.Parse(master[i].minDate) <= int.Parse(datestamp))
            {
                good = true;
            }
            if (good)
            {
                if (master[i].gameObjects != null)
                {
                    result.AddRange(master[i].gameObjects);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same date gate as createEnemyListFromMaster, but for trap group names. It always
    /// returns false.
    /// </summary>
    public bool createTrapListFromMaster(List<DATESTAMPED_STRING_LIST> master, ref List<string> result)
    {
        string datestamp = "160514";
        datestamp = Globals.lastPlayedDay.ToString("yyMMdd");

        result.Clear();
        for (int i = 0; i < master.Count; i++)
        {
            bool good = false;
            if (master[i].minDate == "*")
            {
                good = true;
            }
            else if (int.Parse(master[i].minDate) <= int.Parse(datestamp))
            {
                good = true;
            }
            if (good)
            {
                if (master[i].strings != null)
                {
                    result.AddRange(master[i].strings);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Linear scan that returns true at the first GameObject whose name equals enemyName.
    /// </summary>
    public bool isEnemyOnList(string enemyName, ref List<GameObject> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name == enemyName)
            {
                return true;
            }
        }
        return false;
    }

    public bool isTrapGroupOnList(string trapGroupName, ref List<string> list)
    {
        // "deathlock" is treated as forbidden whatever the list holds, so a chunk whose traps
        // element contains it is always discarded.
        if (trapGroupName == "deathlock")
        {
            return true;
        }
        if (list.Contains(trapGroupName))
        {
            return true;
        }
        return false;
    }
}
