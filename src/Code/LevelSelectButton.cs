/*
 * One entry in the level-select list, showing a world sprite, a name, a day text and a tick that
 * fades in while the entry is selected. The first click selects the entry: its background reacts,
 * and every other background shrinks and every other tick fades out through LevelSelect's shared
 * lists. A click on an entry that is already selected seeds both the level and enemy RNGs with the
 * entry's seed and loads the level scene.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour {

    public int buttonIndex;

    public ButtonBackground background;

    public TextComponentImage text;
    public TextComponentImage textday;
    public UnityEngine.UI.Image tick;
    public Sprite[] buttonImages;

    private string[] levelNames = new string[]{"tropical","castle","spooky","magma","forest"};

    protected float currentProgress;
    protected float targetProgress;
    protected bool fadeIn;

    public int seed;

    public int hiScore;

    public enum LEVEL_WORLD_TYPE
    {
        NORMAL
    }
    public LEVEL_WORLD_TYPE world;

    void Start()
    {
        fadeIn = false;
    }

    /// <summary>
    /// The tick alpha moves 0.05 per frame toward its target, so a full fade takes about 20 frames;
    /// the alpha is applied before the step, so each frame shows the previous frame's value.
    /// </summary>
    void Update()
    {
        float speed = 0.05f;
        targetProgress = 1;

        if (!fadeIn)
        {
            targetProgress = 0;
        }

        Color color = tick.color;
        color.a = currentProgress;
        tick.color = color;

        if (currentProgress > targetProgress)
        {
            currentProgress -= speed;
            if (currentProgress <= targetProgress)
            {
                currentProgress = targetProgress;
            }
        }
        else if (currentProgress < targetProgress)
        {
            currentProgress += speed;
            if (currentProgress >= targetProgress)
            {
                currentProgress = targetProgress;
            }
        }
    }

    public void buttonClicked()
    {
        // levelNames is indexed by world, so the world value must be within its five names.
        Debug.Log("Button " + buttonIndex + " clicked (" + levelNames[(int)world] + ") seed:" + seed);
        // fadeIn doubles as the selected flag: true only after this button's first click and until
        // another button is clicked.
        if (fadeIn)
        {
            Debug.Log("START LEVEL");

            Globals.enemyRNG.initSeed(seed);
            Globals.levelRNG.initSeed(seed);
            Application.LoadLevel("Level");
        }
        else
        {
            background.clicked();
            fadeIn = true;
            LevelSelect.shrinkAllOthersBackgrounds(buttonIndex);

            for (int i = 0; i < LevelSelect.elements.Count; i++)
            {
                // The clicked button keeps its tick; every other button fades its tick out.
                if (i == buttonIndex) continue;

                LevelSelect.elements[i].GetComponent<LevelSelectButton>().fadeOutTick();
            }
        }
    }



    public void fadeOutTick()
    {
        fadeIn = false;
    }

    public void setValues(int _seed, int _hiscore, int _world,string _text, string _daytext)
    {
        this.seed = _seed;
        this.hiScore = _hiscore;
        this.world = (LEVEL_WORLD_TYPE)_world;
        var image = gameObject.GetComponent<UnityEngine.UI.Image>();
        // The world value indexes buttonImages, so the array needs a sprite for each value passed
        // in.
        image.sprite = buttonImages[(int)this.world];
        this.text.SetText(_text);
        this.textday.SetText(_daytext);
    }

}
