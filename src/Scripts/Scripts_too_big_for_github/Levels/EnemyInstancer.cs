/*
 * Picks, once per scene load, which enemy prefabs and trap group names a day's level may use, and
 * answers spawn queries against that pick. Awake keeps a single instance and builds the combined
 * lookup list. It then takes its pool either from a theme filter's output lists, for days on or
 * after Globals.UPDATE6_DATE, or from the date-gated master lists. preselectEnemies and
 * preselectTrapGroups draw a random subset from that pool unless a per-day override entry supplies
 * the whole set, and they publish the trap rule, override flags and extra weights through Globals.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EnemyInstancer : MonoBehaviour
{
    /// <summary>
    /// One date-gated batch of enemy prefabs. In masterEnemies, minDate is a yyMMdd threshold or
    /// "*" for always; in overrideEnemiesDayList it must equal the played day exactly, and only
    /// then are the extra weights copied into Globals.
    /// </summary>
    [Serializable]
   public struct DATESTAMPED_ENEMY_LIST
    {
        public string minDate;
        public List<GameObject> enemies;
        public int extraMediumTrapsWeight;
        public int extraWeight1;
        public int extraWeight2;
        public int extraWeight3;
        public int extraWeight4;
    }

    /// <summary>
    /// Trap group names that become available from minDate (yyMMdd, or "*" for always) onward; read
    /// only by createTrapListFromMaster.
    /// </summary>
    [Serializable]
    public struct DATESTAMPED_TRAP_LIST
    {
        public string minDate;
        public List<string> trapGroups;
    }

    /// <summary>
    /// Cast to int for Globals.trapRule, so ONE_TRAP_OTHER_ALLOWED is 0 and THREE_TRAPS_NO_OTHER is
    /// 1, the same values Awake derives from day parity.
    /// </summary>
    public enum  TRAP_RULE
    {
        ONE_TRAP_OTHER_ALLOWED,
        THREE_TRAPS_NO_OTHER
    }

    /// <summary>
    /// A full trap selection for one exact day; when dayDate matches, its list replaces random
    /// picking and its rule overwrites Globals.trapRule.
    /// </summary>
    [Serializable]
    public struct DATESTAMPED_TRAP_OVERRIDE_DAY_LIST
    {
        public string dayDate;
        public TRAP_RULE rule;
        public List<string> trapGroups;
    }

    public int forcedTrapLoad = 0;

    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static EnemyInstancer instance;
    public GameObject[] fruitsToSpawn;
    public GameObject[] fruitsOnPathToSpawn;
    public GameObject[] bigFruitsOnPathToSpawn;

    public GameObject wallplantR;
    public GameObject cactussmall, cactusbig;
    public GameObject ghostR;
    public GameObject woolyTrunkySr;
    public GameObject tonguePlantR;

    //NEW
    public List<DATESTAMPED_TRAP_OVERRIDE_DAY_LIST> overrideTrapsDayList=new List<DATESTAMPED_TRAP_OVERRIDE_DAY_LIST>();
    public List<DATESTAMPED_TRAP_LIST> masterTraps = new List<DATESTAMPED_TRAP_LIST>();
    public List<DATESTAMPED_ENEMY_LIST> masterEnemies = new List<DATESTAMPED_ENEMY_LIST>();
    public List<DATESTAMPED_ENEMY_LIST> overrideEnemiesDayList=new List<DATESTAMPED_ENEMY_LIST>();
    public int forcedEnemyLoad=2;

    /// <summary>
    /// Searched only by findEnemyObject; the preselection logic never reads it.
    /// </summary>
    public List<GameObject> enemyFullList = new List<GameObject>();
    /// <summary>
    /// Pool that preselectEnemies draws from; Awake replaces it with either the theme filter's list
    /// or the date-gated master list.
    /// </summary>
    public List<GameObject> enemiesToSpawn = new List<GameObject>();
    public List<string> trapGroupsToSpawn = new List<string>();
    public List<GameObject> preselectedEnemies = new List<GameObject>();
    public List<string> preselectedTrapGroups = new List<string>();

    /// <summary>
    /// Returned when getEnemyToSpawnFromRange finds no candidate.
    /// </summary>
    public GameObject backupEnemyBasic=null;

    /// <summary>
    /// Parallel lists kept index-aligned by createCombinedEnemies, so an index found in the names
    /// list also locates the prefab.
    /// </summary>
    protected List<GameObject> combinedEnemies = new List<GameObject>();
    protected List<string> combinedEnemiesNames = new List<string>();



    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second instance leaves before touching Globals, so the first instance's choices
            // stand.
            Destroy(gameObject);
            return;
        }

        // Runs before enemiesToSpawn is reassigned below, so the combined list holds whatever
        // enemiesToSpawn contains at this point plus the six fixed prefabs.
        createCombinedEnemies();
        //FOR DAILY LEVELS, Figure out which theme and set traps, enemies accordingly

        //NEW MULTIPLIER 
        Globals.trapRule = Globals.lastPlayedDay.Day % 2;

        // Day parity has just set trapRule: the 14th gives 0 and later one trap group, the 15th
        // gives 1 and three; Halloween and day overrides can change it. The theme enum value
        // doubles as an index into themeFilters.
        int themenum = (int) Level.instance.CalculateTheme(Globals.lastPlayedDay);

        ThemeFilter tf=Level.instance.themeFilters[themenum];

        //MIGHT BE NULL if there is no theme filter attached!
        //OR if both octobers, there will be no theme filter 2021 10 8th and 9th


        string ts = Globals.lastPlayedDay.ToString("yyMMdd");

        bool useNewTFL = false;

        if (tf != null)
        {
            // Both dates become six-digit yyMMdd integers, whose numeric order matches calendar
            // order within one century, so filter lists apply from UPDATE6_DATE onward.
            if (int.Parse(Globals.UPDATE6_DATE.ToString("yyMMdd")) <= int.Parse(ts))
            { 
                //we know that Theme Filter Lists are to be used!
                useNewTFL = true;
            }
        }


        int howManyEnemies = 4;

        if (useNewTFL)
        {
            // init must run first to fill the output lists read on the next lines.
            tf.init();

            // This shares the filter's list rather than copying it; preselectEnemies draws from
            // its own copy, so the filter's list is not shrunk.
            enemiesToSpawn = tf.allowedEnemiesOutputList;

            trapGroupsToSpawn = tf.allowedTrapsOutputList;

            Debug.Log("#############   ENEMIES FROM FILTER! "+themenum);

            //OVERRIDE Trap Rule 
           
            if (Globals.lastPlayedDay.Month == Globals.HALLOWEEN_DATE.Month &&
                Globals.lastPlayedDay.Day == Globals.HALLOWEEN_DATE.Day)
            {
                // On the Halloween day this forces one trap group and one enemy type regardless of
                // parity, before any day override is applied.
                Globals.trapRule = 0;
                howManyEnemies = 1;

            }

        }
        else
        {
            //Old levels, pull from masters, same for everyday
            createEnemyListFromMaster();
        }

        // Enemy choice comes first; neither preselect call depends on the other's result.
        preselectEnemies(howManyEnemies, useNewTFL);


        //Everyday use same enemy list!
        if (Globals.trapRule == 0)
        {
            // The count is fixed here from trapRule; a day override inside preselectTrapGroups may
            // change trapRule but supplies its own full list instead of a count.
            preselectTrapGroups(1,useNewTFL);
        }
        else
        {
            preselectTrapGroups(3, useNewTFL);
        }






    }

    /// <summary>
    /// Rebuilds enemiesToSpawn as the union of every master batch whose minDate is "*" or not later
    /// than the played day. Batches accumulate, so a later-dated batch adds to earlier ones once
    /// its day arrives.
    /// </summary>
    public void createEnemyListFromMaster()
    {
        string ts = "160514";

        ts = Globals.lastPlayedDay.ToString("yyMMdd");

        enemiesToSpawn.Clear();

        for (int i = 0; i < masterEnemies.Count; i++)
        {
            bool addall = false;

            if (masterEnemies[i].minDate == "*")
            {
                addall = true;
            }
            else
            {
                // int.Parse throws on any minDate other than "*" that is not all digits.
                if (int.Parse(masterEnemies[i].minDate) <= int.Parse(ts))
                {
                    addall = true;
                }
            }

            if (addall)
            {
                // Null enemy lists are skipped rather than added.
                if (masterEnemies[i].enemies != null)
                {
                    enemiesToSpawn.AddRange(masterEnemies[i].enemies);
                }
            }
        }
    }

    /// <summary>
    /// Fills trapGroupsToSpawn and reports whether a day override supplied it. An exact-day
    /// override wins and stops the scan; otherwise every master batch due by the played day is
    /// appended. Globals.trapsOverriden is reset first, so it reflects this call only.
    /// </summary>
    public bool createTrapListFromMaster()
    {
        string ts = "160514";

        ts = Globals.lastPlayedDay.ToString("yyMMdd");


        trapGroupsToSpawn.Clear();


        Globals.trapsOverriden = false;

        for (int i = 0; i < overrideTrapsDayList.Count; i++)
        {
            // The first matching entry is used; later entries for the same day are ignored.
            if (int.Parse(overrideTrapsDayList[i].dayDate) == int.Parse(ts))
            {
                Globals.trapRule = (int)overrideTrapsDayList[i].rule;

                trapGroupsToSpawn.AddRange(overrideTrapsDayList[i].trapGroups);

                Debug.Log("### OVERRIDE RULE");

                Globals.trapsOverriden = true;

                return true;
            }
        }

        //IF it doesn't find any override, then we create from ADDITION!

        for (int i = 0; i < masterTraps.Count; i++)
        {
            bool addall = false;

            if (masterTraps[i].minDate == "*")
            {
                addall = true;
            }
            else
            {
                if (int.Parse(masterTraps[i].minDate) <= int.Parse(ts) )
                {
                    addall = true;
                }
            }

            if (addall)
            {
                if (masterTraps[i].trapGroups != null)
                {
                    trapGroupsToSpawn.AddRange(masterTraps[i].trapGroups);
                }
            }
        }

        return false;
    }

    //new range random & attr 
    public GameObject getEnemyToSpawnFromRange(string attrs,string preferred, bool endchunk = false)
    {
        // attrs is a '#'-separated list of enemy names. Each name becomes a candidate if found, in
        // combinedEnemies when endchunk is set and otherwise among preselectedEnemies. A name
        // listed twice is added twice and so doubles its odds.
        List<GameObject> candidatesObjs = new List<GameObject>();
        List<string> candidates = new List<string>();

        char[] sep = { '#' };


        string[] ss = attrs.Split(sep);

        foreach (string s in ss)
        {
                int i = -1;

            if (endchunk)
            {
                // With endchunk, a name absent from combinedEnemies leaves i at -1, so nothing is
                // added and the preselected list is not consulted.
                i = combinedEnemiesNames.IndexOf(s);
                if (i >= 0)
                {
                    candidatesObjs.Add(combinedEnemies[i]);
                    candidates.Add(combinedEnemiesNames[i]);
                    continue;
                }
            }
            else
            {
                for (int j = 0; j < preselectedEnemies.Count; j++)
                {
                    if (preselectedEnemies[j].name == s)
                    {
                        i = j;
                        break;
                    }
                }
            }

            // Only the non-endchunk path reaches here with i >= 0, where i indexes
            // preselectedEnemies.
            if (i >= 0)
            {
                candidatesObjs.Add(preselectedEnemies[i]);
                candidates.Add(preselectedEnemies[i].name);
            }
        }

        if (candidatesObjs.Count == 0)
        {
            Debug.Log("!!! ERROR - NO ENEMY TO SPAWN:"+attrs);
            return backupEnemyBasic;
        }

        // Example: attrs "ghostL#cactussmall" with both preselected and preferred "cactussmall"
        // returns cactussmall every time; with preferred "woolyTrunkySr", each candidate has a
        // one-in-two chance.
        if (candidates.Contains(preferred))
        {
            //REROLL disabled / kinda

            int foundIndex = candidates.IndexOf(preferred);
            return candidatesObjs[foundIndex];
        }


        return candidatesObjs[Globals.enemyRNG.Range(0, candidatesObjs.Count)]; 

    }

    /// <summary>
    /// Fruit picks draw from UnityEngine.Random rather than Globals.enemyRNG. An empty array has no
    /// element to return.
    /// </summary>
    public GameObject getFruitToSpawn()
    {
        return fruitsToSpawn[UnityEngine.Random.Range(0, fruitsToSpawn.Length)];
    }
    public GameObject getFruitOnPathToSpawn()
    {
        return fruitsOnPathToSpawn[UnityEngine.Random.Range(0, fruitsOnPathToSpawn.Length)];
    }

    public GameObject getBigFruitOnPathToSpawn()
    {
        return bigFruitsOnPathToSpawn[UnityEngine.Random.Range(0, bigFruitsOnPathToSpawn.Length)];
    }

    /// <summary>
    /// Uniform pick among preselected enemies, using the same enemyRNG as the range lookups.
    /// </summary>
    public string getEnemyNameToSpawn()
    {
        return preselectedEnemies[Globals.enemyRNG.Range(0, preselectedEnemies.Count)].name;
    }

    public GameObject getEnemyToSpawn()
    {
        return preselectedEnemies[Globals.enemyRNG.Range(0, preselectedEnemies.Count)];
    }

    /// <summary>
    /// Builds the endchunk lookup: the current enemiesToSpawn first, then six fixed prefabs, each
    /// name at the same index as its object. Every fixed prefab field must be assigned, since .name
    /// is read from each.
    /// </summary>
    public void createCombinedEnemies()
    {
        combinedEnemies.Clear();
        combinedEnemiesNames.Clear();

        for (int i = 0; i < enemiesToSpawn.Count; i++)
        {
            combinedEnemies.Add(enemiesToSpawn[i]);
            combinedEnemiesNames.Add(enemiesToSpawn[i].name);

        }

        combinedEnemies.Add(wallplantR);
        combinedEnemiesNames.Add(wallplantR.name);

        combinedEnemies.Add(cactussmall);
        combinedEnemiesNames.Add(cactussmall.name);

        combinedEnemies.Add(cactusbig);
        combinedEnemiesNames.Add(cactusbig.name);

        combinedEnemies.Add(ghostR);
        combinedEnemiesNames.Add(ghostR.name);

        combinedEnemies.Add(tonguePlantR);
        combinedEnemiesNames.Add(tonguePlantR.name);

        combinedEnemies.Add(woolyTrunkySr);
        combinedEnemiesNames.Add(woolyTrunkySr.name);

    }

    /// <summary>
    /// Fills preselectedEnemies with up to howMany distinct entries, drawn without replacement from
    /// a copy of enemiesToSpawn. The extra weights are zeroed first, so they are non-zero only when
    /// a day override matched.
    /// </summary>
    public void preselectEnemies(int howMany, bool newSystem = false)
    {
       

        List<GameObject> remaining = new List<GameObject>(enemiesToSpawn);
        preselectedEnemies.Clear();

        Globals.extraWeightMediumTraps = 0;
        Globals.extraWeightEnemy1 = 0;
        Globals.extraWeightEnemy2 = 0;
        Globals.extraWeightEnemy3 = 0;
        Globals.extraWeightEnemy4 = 0;

        Debug.Log("######################### PRESELECT ENEMIES!!!");


        //NEW SYSTEM OTHERWISE OLD SYSTEM IF NOT FOUND!
        if (newSystem)
        {
            Debug.Log("######################### NEW SYSTEM - OVERRIDE ENEMIES IF NEEDED");

            string ts = "160514";

            ts = Globals.lastPlayedDay.ToString("yyMMdd");

            Globals.enemiesOverriden = false;
            for (int i = 0; i < overrideEnemiesDayList.Count; i++)
            {
                // Override days reuse minDate as an exact yyMMdd match, and the override list
                // replaces the draw entirely, including the Electricity ghost.
                if (int.Parse(overrideEnemiesDayList[i].minDate) == int.Parse(ts))
                {
                    preselectedEnemies.AddRange(overrideEnemiesDayList[i].enemies);

                    Debug.Log("### OVERRIDE RULE");

                    Globals.enemiesOverriden = true;

                    Globals.extraWeightMediumTraps = overrideEnemiesDayList[i].extraMediumTrapsWeight;
                    Globals.extraWeightEnemy1 = overrideEnemiesDayList[i].extraWeight1;
                    Globals.extraWeightEnemy2 = overrideEnemiesDayList[i].extraWeight2;
                    Globals.extraWeightEnemy3 = overrideEnemiesDayList[i].extraWeight3;
                    Globals.extraWeightEnemy4 = overrideEnemiesDayList[i].extraWeight4;

                    return;
                }
            }
        }

        // On Electricity days ghostL is taken first if present and counts against howMany; for
        // example, howMany 4 gives ghostL plus three random picks.
        if (Level.instance.CalculateTheme(Globals.lastPlayedDay) == Level.Theme.Electricity)
        {
            Debug.Log("######################### ADD GHOSTS!!!");

            int gindex = -1;

            for (int i = 0; i < remaining.Count; i++)
            {
                if (remaining[i].name == "ghostL")
                {
                    gindex = i;
                    break;
                }
            }

            if (gindex >= 0)
            {
                preselectedEnemies.Add(remaining[gindex]);
                remaining.RemoveAt(gindex);
                howMany--;
            }

        }

        bool forcedLoad = false;

        // Each pass removes the chosen entry, so no enemy repeats. If the pool runs out first,
        // fewer than howMany are chosen; for example, howMany 4 with three entries left yields
        // three.
        while (howMany > 0)
        {
            //using Unity random - get index of remaining enemey categories
            int index = Globals.enemyRNG.Range(0, remaining.Count);

            if (forcedLoad)
            {
                forcedLoad = false;
                index = forcedEnemyLoad;
            }

            //Add enemy cat to preselected
            preselectedEnemies.Add(remaining[index]);

            //Remove enemy cat from remaining
            remaining.RemoveAt(index);


            //Reduce # of enemies to preselent
            howMany--;

            if (remaining.Count == 0)
            {
                break;
            }
        }

       
    }

    /// <summary>
    /// Fills preselectedTrapGroups. A day override supplies the full list; otherwise up to howMany
    /// distinct groups are drawn from trapGroupsToSpawn. In the new system the theme filter set
    /// that list; in the old system createTrapListFromMaster refills it.
    /// </summary>
    public void preselectTrapGroups(int howMany, bool newSystem = false)
    {
        Debug.Log("######################### PRESELECT TRAPS!!!");


        preselectedTrapGroups.Clear();

        if (newSystem)
        {
            Debug.Log("######################### NEW SYSTEM - OVERRIDE TRAPS IF NEEDED");

            string ts = "160514";

            ts = Globals.lastPlayedDay.ToString("yyMMdd");

            Globals.trapsOverriden = false;
            for (int i = 0; i < overrideTrapsDayList.Count; i++)
            {
                // Same exact-day match as createTrapListFromMaster; its rule replaces the parity
                // rule.
                if (int.Parse(overrideTrapsDayList[i].dayDate) == int.Parse(ts))
                {
                    Globals.trapRule = (int)overrideTrapsDayList[i].rule;

                    preselectedTrapGroups.AddRange(overrideTrapsDayList[i].trapGroups);

                    Debug.Log("### OVERRIDE RULE");

                    Globals.trapsOverriden = true;
                    return;
                }
            }
        }

        else
        {
            Debug.Log("######################### OLD SYSTEM!!!");

            // In the old system the override check happens inside createTrapListFromMaster, which
            // also rebuilds trapGroupsToSpawn before the draw below.
            bool wasFound=createTrapListFromMaster();

            if (wasFound)
            {
                preselectedTrapGroups.AddRange(trapGroupsToSpawn);
                return;
            }

        }

        //IF new system not found, use old system

        

        List<string> remaining = new List<string>(trapGroupsToSpawn);

        bool forcedLoad = false;

        // Draws without replacement and stops early when the pool is empty, as in
        // preselectEnemies.
        while (howMany > 0)
        {
            int index = Globals.enemyRNG.Range(0, remaining.Count);


            if (forcedLoad)
            {
                forcedLoad = false;
                index = forcedTrapLoad;
            }

            preselectedTrapGroups.Add(remaining[index]);
            remaining.RemoveAt(index);


            howMany--;
            if (remaining.Count == 0)
                break;
        }
       
    }

    /// <summary>
    /// Exact, case-sensitive name match against the preselected enemies.
    /// </summary>
    public bool isEnemyPreselected(string enemyName)
    {
        for (int i = 0; i < preselectedEnemies.Count; i++)
        {
            if (preselectedEnemies[i].name == enemyName)
                return true;
        }
        return false;
    }

   

    /// <summary>
    /// "deathlock" passes whatever was preselected; every other name must match exactly.
    /// </summary>
    public bool isTrapGroupPreselected(string trapGroupName)
    {
        if(trapGroupName == "deathlock")
        {
            // Deathlock can appear any time
            return true;
        }

        for (int i = 0; i < preselectedTrapGroups.Count; i++)
        {
            if (preselectedTrapGroups[i] == trapGroupName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Linear search of enemyFullList; returns the first object with that name, or null if none
    /// matches.
    /// </summary>
    public GameObject findEnemyObject(string name)
    {
        for(int i = 0; i< enemyFullList.Count; i++)
        {
            if(enemyFullList[i].name == name)
            {
                return enemyFullList[i];
            }
        }

        return null;
    }

    
}
