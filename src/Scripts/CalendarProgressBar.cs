/*
 * Animates progress toward the next present one cup at a time, scaling progressFillObject in x and
 * sliding the ticker by the same length. Start snaps the bar to CharacterManager's counts, and
 * each frame checkForChanges compares them with the cached lvl and targetProgress. When they grow,
 * it starts a step chain: prepareCupAnimation, then disappearFinished, then finishedUpdating. At a
 * full bar the gift animation plays and leads to the yellow popup, after which popupclosed resets
 * the bar for the next level. ready is false while a chain runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CalendarProgressBar : MonoBehaviour
{
    /// <summary>
    /// Duration of each one-cup fill and ticker move.
    /// </summary>
    const float MOVE_TIME = 1.5f;

    public GameObject progressFillObject;
    public GameObject progressTickerObject;
    public GameObject inactiveObject;
    public NumberComponent leftNumber;
    public NumberComponent rightNumber;
    public AnimatedElement giftAnimation;
    public TextComponentImage levelText;

    /// <summary>
    /// currentProgress counts cups already drawn; targetProgress is where the running chain stops.
    /// </summary>
    public int currentProgress = 0;
    public int targetProgress = 0;
    /// <summary>
    /// Always currentProgress × unitLength; used both as the fill's x scale and as the ticker's x
    /// offset.
    /// </summary>
    public float targetProgressPixels = 0;
    public int maxVal;
    /// <summary>
    /// 133 / maxVal; with maxVal 7 each cup adds 19, and a full bar is 133.
    /// </summary>
    public float unitLength;

    public Vector3 originalLocalPosition;

    public TinyCupAnim bronzeCupAnim;
    public TinyCupAnim silverCupAnim;
    public TinyCupAnim goldCupAnim;
    public TinyCupAnim fruitCupAnim;
    public GameObject emptyCup;

    public string[] sounds;
    /// <summary>
    /// The cup shown last, null until the first step; the fruit cup is never stored here.
    /// </summary>
    TinyCupAnim lastCupAnim;
    public bool inactiveMonth = false;

    /// <summary>
    /// False while a step chain runs, which keeps checkForChanges from starting a second chain.
    /// </summary>
    bool ready = false;
    int lvl;
    int soundIndex;

    void Start()
    {
        if (inactiveMonth)
            return;

        lastCupAnim = null;
        soundIndex = 0;

        lvl = CharacterManager.instance.CurrentLevel;

        // A value of 0 hides the ticker, shows MAXIMUM and makes checkForChanges return early.
        maxVal = (CharacterManager.instance.CupsForNextPresent());
       
        if (maxVal > 0)
            unitLength = (130.0f + 3) / maxVal;
        else
        {
            unitLength = 0;
            progressTickerObject.SetActive(false);
        }

        updateLevelText();
        currentProgress = targetProgress = (CharacterManager.instance.CupsCollectedForPresent());
        originalLocalPosition = progressTickerObject.transform.localPosition;
        targetProgressPixels = currentProgress * unitLength;


        updateBarFill();

        // The fill's x scale is the pixel length itself.
        progressFillObject.transform.localScale = new Vector3(targetProgressPixels, progressFillObject.transform.localScale.y, progressFillObject.transform.localScale.z);

        Vector3 p = originalLocalPosition;
        p.x = originalLocalPosition.x + targetProgressPixels;
        progressTickerObject.transform.localPosition = p;

        leftNumber.SetNumber(currentProgress);
        rightNumber.SetNumber(maxVal);

        ready = true;


    }

    /// <summary>
    /// Hides every direct child, then shows inactiveObject, and stops Start and checkForChanges
    /// from doing anything.
    /// </summary>
    public void disableBar()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
        inactiveObject.SetActive(true);

        inactiveMonth = true;
    }
    void Update()
    {
        updateProgress();
        checkForChanges();
    }

    void checkForChanges()
    {
        if (!ready || inactiveMonth || maxVal == 0)
            return;

        // After a level-up the bar is driven to full, and polling pauses only if it is not already
        // full.
        if (CharacterManager.instance.CurrentLevel > lvl)
        {
            Debug.Log("advance to next level");
            targetProgress = maxVal;

            if(currentProgress < maxVal)
            {
                prepareCupAnimation();
                Debug.Log("YEP");
            }

            
            if (currentProgress < maxVal)
                ready = false;

        }
        else if (CharacterManager.instance.CurrentLevel == lvl)
        {
            // Within a level, only growth past targetProgress triggers a step; the count is
            // clamped, so maxVal 5 with 7 collected targets 5.
            int current = CharacterManager.instance.CupsCollectedForPresent();
            if (current > targetProgress)
            {
                Debug.Log("progress through level");

                if (current > maxVal)
                    current = maxVal;

                if(currentProgress < current)
                {
                    prepareCupAnimation();
                }

                targetProgress = current;

                ready = false;
            }
        }
    }

    void updateProgress()
    {
    }

    /// <summary>
    /// Runs when each step's fill tween completes; it either finishes the chain or starts the next
    /// step.
    /// </summary>
    void finishedUpdating()
    {
        Debug.Log("FINISHED UPDATING: " + gameObject.GetInstanceID());
        if(currentProgress == targetProgress)
        {
            if(currentProgress == maxVal)
            {
                
                Debug.Log("100 % FILLED!");
                // The started flag keeps the gift animation and its sound from being triggered
                // again while the bar stays full.
                if (giftAnimation.started == false)
                {
                    progressTickerObject.transform.DOScale(0, 0.25f);

                    giftAnimation.cb = giftAnimationFinished;
                    giftAnimation.start();

                    SoundManager.instance.playSound("gift_stretch",0.8f,true);
                }
                
                
            }
                

            ready = true;
        }
        else if(currentProgress < targetProgress)
        {
            prepareCupAnimation();
        }

        leftNumber.SetNumber(currentProgress);
    }

    /// <summary>
    /// If a cup is showing, increments Globals.playTrophyAchievedCupAnim and waits for that cup to
    /// disappear; the first step uses the counter as it stands.
    /// </summary>
    void prepareCupAnimation()
    {
        if (lastCupAnim == null)
        {
            disappearFinished();
        }
        else
        {
            ++Globals.playTrophyAchievedCupAnim;
            lastCupAnim.startDisappearSequence(disappearFinished);
        }
    }

    void disappearFinished()
    {
        // Cup types 1 to 4 are bronze, silver, gold and fruit; any other value leaves the cups as
        // they are but still advances the bar.
        int cupType = Globals.playTrophyAchievedCupAnim;

        if(cupType >= 1 && cupType <= 4)
        {
            emptyCup.SetActive(false);
        }


        if (cupType == 1)
        {
            bronzeCupAnim.gameObject.SetActive(true);
            silverCupAnim.gameObject.SetActive(false);
            goldCupAnim.gameObject.SetActive(false);
            fruitCupAnim.gameObject.SetActive(false);

            bronzeCupAnim.startSequence(null);
            lastCupAnim = bronzeCupAnim;
        }
        else if (cupType == 2)
        {
            bronzeCupAnim.gameObject.SetActive(false);
            silverCupAnim.gameObject.SetActive(true);
            goldCupAnim.gameObject.SetActive(false);
            fruitCupAnim.gameObject.SetActive(false);

            silverCupAnim.startSequence(null);
            lastCupAnim = silverCupAnim;

        }
        else if (cupType == 3)
        {
            bronzeCupAnim.gameObject.SetActive(false);
            silverCupAnim.gameObject.SetActive(false);
            goldCupAnim.gameObject.SetActive(true);
            fruitCupAnim.gameObject.SetActive(false);

            goldCupAnim.startSequence(null);
            lastCupAnim = goldCupAnim;
        }
        else if (cupType == 4)
        {
            bronzeCupAnim.gameObject.SetActive(false);
            silverCupAnim.gameObject.SetActive(false);
            goldCupAnim.gameObject.SetActive(false);
            fruitCupAnim.gameObject.SetActive(true);

            fruitCupAnim.startSequence(null);
        }



        // Advances exactly one cup per call: with maxVal 4, going from 1 to 2 scales the fill to
        // 66.5 over 1.5 s.
        currentProgress++;
        targetProgressPixels = currentProgress * unitLength;

        progressFillObject.transform.DOScaleX(targetProgressPixels, MOVE_TIME).OnComplete(() => finishedUpdating());

        progressTickerObject.transform.DOLocalMoveX(originalLocalPosition.x + targetProgressPixels, MOVE_TIME);

        Debug.Log("playing sound:" + soundIndex);
        // The modulo cycles through sounds, which must be non-empty.
        SoundManager.instance.playSound(sounds[soundIndex++ % sounds.Length],0.8f);


    }

    /// <summary>
    /// If a calendar popup is open, cancels it with openYellowPopup as its closedCallback, so the
    /// yellow popup opens after it is destroyed; otherwise the yellow popup opens at once.
    /// </summary>
    void giftAnimationFinished()
    {
        Debug.Log("GIFT ANIMATION FINISHED");

        if(CalendarController.instance.currentPopup != null)
        {
            CalendarController.instance.currentPopup.GetComponent<CalendarPopUp>().closedCallback = openYellowPopup;
            CalendarController.instance.currentPopup.GetComponent<CalendarPopUp>().pressedCANCEL();
        }
        else
        {
            CalendarController.instance.showPopUpYellow(popupclosed);
        }
    }

    void openYellowPopup()
    {
        CalendarController.instance.showPopUpYellow(popupclosed);
    }


    void updateBarFill()
    {

    }

    /// <summary>
    /// Returns the ticker and fill to zero. On a level-up it raises lvl by one only, reloads maxVal
    /// and animates any cups already collected toward the new present.
    /// </summary>
    void popupclosed()
    {
        Vector3 p = originalLocalPosition;
        p.x = originalLocalPosition.x;
        progressTickerObject.transform.localPosition = p;

        progressFillObject.transform.DOScaleX(0 , 0.25f);
        

        if (CharacterManager.instance.CurrentLevel > lvl)
        {
            giftAnimation.started = false;
            lvl++;

            Debug.Log("increasing lvl");
            maxVal = CharacterManager.instance.CupsForNextPresent();
            updateLevelText();
            if (maxVal > 0)
                unitLength = (130.0f + 3) / maxVal;
            else
            {
                unitLength = 0;
                progressTickerObject.SetActive(false);
            }
            currentProgress = targetProgress = 0;
            targetProgressPixels = 0; 

            if (CharacterManager.instance.CupsCollectedForPresent() > currentProgress)
            {
                Debug.Log("needmore");

                targetProgress = CharacterManager.instance.CupsCollectedForPresent();
                prepareCupAnimation();
            }
            ready = true;


            


            leftNumber.SetNumber(currentProgress);
            rightNumber.SetNumber(maxVal);
            updateBarFill();



            // Restores the ticker that was shrunk to 0 when the gift animation began.
            progressTickerObject.transform.DOScale(1, 0.25f);


            debugVals();
           




        }
    }

    void debugVals()
    {
        Debug.Log("## lvl:" + CharacterManager.instance.CurrentLevel);
        Debug.Log("## current:" + CharacterManager.instance.CupsCollectedForPresent());
        Debug.Log("## next:" + CharacterManager.instance.CupsForNextPresent());
    }

    void updateLevelText()
    {
        // maxVal 0 means no further present; otherwise the level is shown with two digits, so lvl
        // 3 gives "LEVEL 03".
        if(maxVal == 0)
        {
            levelText.SetText("MAXIMUM");
        }
        else
        {
            levelText.SetText("LEVEL " + lvl.ToString("00"));

        }
    }
}
