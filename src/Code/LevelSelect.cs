/*
 * Builds a vertical list of level buttons, one for each entry in a fixed seed table. Start clears
 * the shared static lists, fills buttonDefs, and turns each definition into a tinted background
 * and a button, stacked 56 units apart in this RectTransform, which is resized to fit them. The
 * static elements and backgrounds lists are filled in the same order as buttonDefs.
 * LevelSelectButton uses an entry's index in both lists to shrink the other backgrounds and fade
 * the other ticks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
#pragma warning disable 0162
public class LevelSelect : MonoBehaviour {

    /// <summary>
    /// Static and shared with LevelSelectButton; entry i here belongs to the button whose
    /// buttonIndex is i.
    /// </summary>
    public static List<GameObject> elements = new List<GameObject>();
    public static List<ButtonBackground> backgrounds = new List<ButtonBackground>();

    public NumberComponent number;
    public TextComponentImage imageNumber;

    public GameObject levelButtonPrefab;
    public GameObject levelButtonBackgroundPrefab;

    protected enum LEVEL_WORLD_TYPE
    {
        TROPICAL,
        CASTLE,
        SPOOKY,
        MAGMA,
        FOREST
    }

    /// <summary>
    /// One list entry: the level seed, a shown high score, the world type and the day number.
    /// </summary>
    protected struct LEVEL_BUTTON
    {
        public int seed;
        public int hiscore;
        public LEVEL_WORLD_TYPE type;
        public int day;

        public LEVEL_BUTTON(int s,int hs,int t,int d)
        {
            this.seed = s;
            this.hiscore = hs;
            this.type = (LEVEL_WORLD_TYPE)t;
            this.day = d;
        }
    }
    
    protected List<LEVEL_BUTTON> buttonDefs = new List<LEVEL_BUTTON>();

    void Start()
    {
        
        elements.Clear();
        backgrounds.Clear();
        buttonDefs.Clear();  
        // The number of definitions comes from the seed table inside the method, eight entries.
        fillWithButtonDefs(5);

        debugButtonDefs();
        convertDefsToElements();
    }

    void convertDefsToElements()
    {
        elements.Clear();

        RectTransform r = gameObject.GetComponent<RectTransform>();
        Vector3 max = r.rect.max;
        Vector3 min = r.rect.min;

        // 56 units per button plus 5, so eight buttons give a height of 453.
        float height = 56 * buttonDefs.Count + 5;

        r.sizeDelta = new Vector2(max.x - min.x, height);
        // The panel's y becomes -height/2, for eight buttons -226.5.
        r.position = new Vector2(0, -height/2);

        max.x = r.rect.center.x;
        min = r.rect.min;
        min.x = r.rect.center.x;

        // Half the new height, used as the y of the top edge relative to the centre.
        float topEdge = r.rect.size.y / 2;

        for (int i = 0; i < buttonDefs.Count; i++)
        {
            GameObject backGround = GameObject.Instantiate(levelButtonBackgroundPrefab);
            // The first row sits 30 below the top edge (25 plus 5) and each later row 56 lower:
            // with topEdge 226.5, row 0 is at 196.5 and row 7 at -195.5.
            backGround.transform.position = min + new Vector3(0, topEdge - 25 - 5 - 56 * i, 0);
            // With false, the position set just above is kept as the local position under this
            // panel.
            backGround.transform.SetParent(transform, false);

            // Every child of the background is tinted by world type, so each child needs an Image
            // component.
            foreach(Transform child in backGround.transform )
            {
                Color color;
                switch (buttonDefs[i].type)
                {
                    case LEVEL_WORLD_TYPE.CASTLE:
                        color = new Color(253, 185 / 255f, 46 / 255f);
                        break;
                    case LEVEL_WORLD_TYPE.MAGMA:
                        color = new Color(252 / 255f, 20 / 255f, 115 / 255f);
                        break;
                    case LEVEL_WORLD_TYPE.SPOOKY:
                        color = new Color(87 / 255f, 149 / 255f, 25 / 255f);
                        break;
                    case LEVEL_WORLD_TYPE.TROPICAL:
                        color = new Color(252 / 255f, 126 / 255f, 48 / 255f);
                        break;
                    case LEVEL_WORLD_TYPE.FOREST:
                        color = new Color(115 / 255f, 192 / 255f, 15 / 255f);
                        break;
                    default:
                        color = new Color(0, 0, 0);
                        break;
                }
                child.gameObject.GetComponent<Image>().color = color;
            }

            // The names follow the enum order, the same order as levelNames in LevelSelectButton.
            string levelName = string.Empty;
            if (buttonDefs[i].type == LEVEL_WORLD_TYPE.CASTLE)
            {
                levelName = "castle";
            }
            else if (buttonDefs[i].type == LEVEL_WORLD_TYPE.MAGMA)
            {
                levelName = "magma";
            }
            else if (buttonDefs[i].type == LEVEL_WORLD_TYPE.SPOOKY)
            {
                levelName = "spooky";
            }
            else if (buttonDefs[i].type == LEVEL_WORLD_TYPE.TROPICAL)
            {
                levelName = "tropical";
            }
            else if (buttonDefs[i].type == LEVEL_WORLD_TYPE.FOREST)
            {
                levelName = "forest";
            }
            else
            {
                levelName = string.Empty;
            }

            string dayName = "day " + (buttonDefs[i].day);
            
            GameObject go = GameObject.Instantiate(levelButtonPrefab);
            go.transform.position = min + new Vector3(0, topEdge - 25 - 5 - 56 * i, 0);
            go.transform.SetParent(transform, false);

            LevelSelectButton component = go.GetComponent<LevelSelectButton>();
            component.buttonIndex = i;
            // The type is passed as an int, which LevelSelectButton uses to index its sprite
            // array.
            component.setValues(buttonDefs[i].seed, buttonDefs[i].hiscore, (int)buttonDefs[i].type, levelName, dayName);
            component.background = backGround.GetComponent<ButtonBackground>();

            backgrounds.Add(backGround.GetComponent<ButtonBackground>());
            elements.Add(go);
        }
    }

#pragma warning disable 0414
    void fillWithButtonDefs(int howMany)
    {
        CustomRNG rng = new CustomRNG();
        // The seed is replaced in the loop before any value is drawn.
        rng.initSeed(1621);

        int[] seeds = {16371,1462,3482,3233,8903,1447,997,1087};

        for (int i = 0; i < seeds.Length; i++)
        {
            // Reseeding from each table seed makes the world type depend only on that seed, so it
            // is the same on every run; the high score comes from UnityEngine.Random and differs
            // on each run.
            rng.initSeed(seeds[i]);
            LEVEL_BUTTON levelButton = new LEVEL_BUTTON(seeds[i], UnityEngine.Random.Range(0, 1000), rng.Range(0, 5), i);
            // Inserting at 0 reverses the table, so the last seed (day 7) is listed first and day
            // 0 last.
            buttonDefs.Insert(0, levelButton);
        }

        Debug.Log("days from 2015/1/30:" + getNumberOfDaysFromDayZero(System.DateTime.Now));
    }

    void debugButtonDefs()
    {
        for (int i = 0; i < buttonDefs.Count; i++)
        {
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Called by LevelSelectButton when a button is selected; except is that button's buttonIndex.
    /// </summary>
    public static void shrinkAllOthersBackgrounds(int except)
    {
        for (int i = 0; i < backgrounds.Count; i++)
        {
            if (i == except)
            {
                continue;
            }
            backgrounds[i].shrink();
        }
    }

    /// <summary>
    /// Returns whole days since a fixed reference date, clamped to 0..365: a time before that date
    /// gives 0, and one more than a year after it gives 365.
    /// </summary>
    public int getNumberOfDaysFromDayZero(System.DateTime current)
    {
        System.DateTime oldDate = new System.DateTime(2015, 10, 1);
        System.TimeSpan ts = current - oldDate;
        int differenceInDays = ts.Days;

        if(differenceInDays <0)
        {
            differenceInDays = 0;
        }
        if(differenceInDays > 365)
        {
            differenceInDays = 365;
        }

        return differenceInDays;
    }
}
