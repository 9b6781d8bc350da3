/*
 * Runs a calendar day popup. Start plays a squash-and-stretch scale-in and spawns a background
 * centred on the calendar camera, and init fills in the day number, weekday sprite and prize
 * sprite. The OK, reset and unlock handlers send analytics, seed both RNGs from
 * Globals.lastClickedDay, record the played date and then play the disappear tween with a fade.
 * Cancel and play only play the disappear tween. When that tween ends, killObject removes the
 * background, clears the shared display flag, fires closedCallback once and destroys the popup,
 * optionally fading into the level first.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CalendarPopUp : MonoBehaviour
{
    /// <summary>
    /// Set true in Start and false in killObject; being static, it is one flag shared by every
    /// popup instance.
    /// </summary>
    public static bool popupBeingDisplayed;
    public static bool inGamePopupDisplayed;
    public delegate void Callback();
    /// <summary>
    /// Invoked once from killObject just before the object is destroyed, then cleared;
    /// CalendarProgressBar sets it to chain the yellow popup after this one closes.
    /// </summary>
    public Callback closedCallback;
    /// <summary>
    /// Cast to int to index prizes in init, so that array must follow this order and hold six
    /// sprites for every value to be usable.
    /// </summary>
    public enum PRIZE { NONE, FRUIT, GOLD, SILVER, BROWN, LOCKED }
    public Sprite[] prizes;
    /// <summary>
    /// Indexed by (int)DayOfWeek, so element 0 is Sunday's sprite and seven entries are needed
    /// whenever ignoreDay is false.
    /// </summary>
    public Sprite[] days;
    public SpriteRenderer daySpriteRenderer;
    public SpriteRenderer prizeRenderer;
    public GameObject dayNumberObject;
    /// <summary>
    /// Tints the weekday sprite in Start and the day number in init.
    /// </summary>
    public Color color;

    int year;
    int month;
    int day;
    /// <summary>
    /// Holds the most recent scale sequence; each doSequence or doSequenceDisappear call replaces
    /// it.
    /// </summary>
    Sequence seq;

    public GameObject backgroundPrefab;
    /// <summary>
    /// Background instance created in Start; killObject tells its CalendarBackground to disappear
    /// and drops the reference.
    /// </summary>
    GameObject bck;
    /// <summary>
    /// When true, Start and init leave the weekday sprite untouched.
    /// </summary>
    public bool ignoreDay;


    // Use this for initialization
    void Start()
    {
        // Scale-in only; passing false means the popup is not destroyed when the tween ends.
        doSequence(false);
        popupBeingDisplayed = true;

        if (daySpriteRenderer != null && ignoreDay == false)
            daySpriteRenderer.color = color;

        // create background
        bck = Instantiate(backgroundPrefab);
        // Copies the camera's x and y so the background sits over the current view, with z fixed
        // at -3.
        bck.transform.position = new Vector3(CalendarController.instance.camera.transform.position.x, CalendarController.instance.camera.transform.position.y, -3);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setDayName(Sprite s)
    {
        daySpriteRenderer.sprite = s;
    }

    /// <summary>
    /// Four 0.1 s steps (0.4 s total) overshoot through tall-narrow, wide-flat and tall again
    /// before settling at unit scale; with kill true the popup would destroy itself right after
    /// appearing.
    /// </summary>
    public void doSequence(bool kill)
    {
        float delay = 0.1f;
        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(0.3f, 1.2f, 1f), delay));
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.6f, 1f), delay));
        seq.Append(transform.DOScale(new Vector3(0.6f, 1.1f, 1f), delay));
        seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), delay));
        if (kill)
            seq.OnComplete(() => killObject(false));
    }
    /// <summary>
    /// Squashes to 1.2×0.5, stretches to 0.1×1.3, then shrinks to 0.1×0.1 in half a step, 0.25 s in
    /// all; with kill true, killObject(fade) runs when the last step completes.
    /// </summary>
    public void doSequenceDisappear(bool kill, bool fade = false)
    {
        float delay = 0.1f;

        seq = DOTween.Sequence();
        seq.Append(transform.DOScale(new Vector3(1.2f, 0.5f, 1f), delay));
        seq.Append(transform.DOScale(new Vector3(0.1f, 1.3f, 1f), delay));
        seq.Append(transform.DOScale(new Vector3(0.1f, 0.1f, 1f), delay * 0.5f));

        if (kill)
            seq.OnComplete(() => killObject(fade));
    }

    /// <summary>
    /// Stores the date parts that the play handlers later turn back into a DateTime; a Friday, for
    /// example, gives DayOfWeek 5 and selects days[5].
    /// </summary>
    public void init(int y, int m, int d, PRIZE p)
    {
        Debug.Log("popup init y:" + y + "/" + m + "/" + d);
        dayNumberObject.GetComponent<NumberComponent>().SetNumber(d);
        dayNumberObject.GetComponent<NumberComponent>().setColor(color);
        year = y;
        month = m;
        day = d;


        // An impossible y/m/d throws ArgumentOutOfRangeException here, after the day number has
        // already been drawn.
        DateTime date = new DateTime(y, m, d);
        DayOfWeek dayOfWeek = date.DayOfWeek;
        int index = (int)dayOfWeek;
        if (ignoreDay == false)
            daySpriteRenderer.sprite = days[index];
        prizeRenderer.sprite = prizes[(int)p];
    }

    public void killObject(bool fade)
    {
        // Fades the fader to opaque, then calls startLevel and shows its loading graphic.
        if (fade)
            CalendarController.fader.setFadeIn(CalendarController.instance.startLevel, true);

        popupBeingDisplayed = false;
        bck.GetComponent<CalendarBackground>().makeDisappear();
        bck = null;

        if (closedCallback != null)
        {
            // The callback runs while this popup still exists and is cleared afterwards, so it
            // fires once.
            closedCallback();
            closedCallback = null;
        }

        Destroy(gameObject);
    }

    public void pressedOK()
    {
        // Globals.lastPlayedDay is read before it is overwritten below, so these counts are
        // reported under the previously played day.
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlocked);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Ads", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByAds);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Fruits", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByFruits);

        // Buckets deaths per day: 9 reports "0-10", 10 reports "10-30", 49 reports "30-50" and 50
        // reports "50+".
        if (Level.instance.deathsPerDay < 10)
            GameServices.TrackEvent("In Game", "0-10 deaths", Globals.lastPlayedDay.ToString("yyMMdd"));
        else if (Level.instance.deathsPerDay < 30)
            GameServices.TrackEvent("In Game", "10-30 deaths", Globals.lastPlayedDay.ToString("yyMMdd"));
        else if (Level.instance.deathsPerDay < 50)
            GameServices.TrackEvent("In Game", "30-50 deaths", Globals.lastPlayedDay.ToString("yyMMdd"));
        else
            GameServices.TrackEvent("In Game", "50+ deaths", Globals.lastPlayedDay.ToString("yyMMdd"));

        Debug.Log("OK:" + year);
        // Blocks further calendar input while the popup shrinks and the fade runs.
        CalendarController.instance.ignoreButtons = true;
        doSequenceDisappear(true, true);

        // The seed comes from Globals.lastClickedDay rather than this popup's own date, and both
        // generators receive the same value.
        int seed = Globals.getSeed(Globals.lastClickedDay);
        Debug.Log("SEED INIT:" + seed);
        Globals.enemyRNG.initSeed(seed);
        Globals.levelRNG.initSeed(seed);

        Globals.lastPlayedDay = new System.DateTime(year, month, day);

        SoundManager.instance.playSound("menu_click", 0.5f);
        SoundManager.instance.fadeOutMusic();

        setDataForFutureUnlockAnimation();
    }
    /// <summary>
    /// Closes without a fade, so killObject only tears down and runs closedCallback;
    /// restorePURCHASES and the progress bar reuse this path.
    /// </summary>
    public void pressedCANCEL()
    {
        Debug.Log("CANCEL");
        doSequenceDisappear(true, false);
        SoundManager.instance.playSound("menu_close", 0.8f);
    }
    public void pressedCANCELinGift()
    {
        Debug.Log("CANCEL");
        doSequenceDisappear(true, false);
        SoundManager.instance.playSound("menu_close", 0.8f);
        
        // Stores the newcharacters flag that Notice reads on Start and sets
        // Globals.displayWarning, which Notice watches every frame.
        if (CharacterManager.instance.LatestUnlocked == CharacterManager.PresentType.CHARACTER)
        {
            PlayerPrefs.SetInt("newcharacters",1);
            Globals.displayWarning = true;
        }
            
    }

    /// <summary>
    /// Behaves like OK but skips the death-bucket events and deletes this day's saved entries
    /// before the level starts.
    /// </summary>
    public void pressedRESET()
    {
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlocked);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Ads", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByAds);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Fruits", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByFruits);

        Debug.Log("RESET");
        CalendarController.instance.ignoreButtons = true;
        doSequenceDisappear(true, true);
        SoundManager.instance.playSound("menu_click", 0.5f);
        SoundManager.instance.fadeOutMusic();

        int seed = Globals.getSeed(Globals.lastClickedDay);
        Debug.Log("SEED INIT:" + seed);
        Globals.enemyRNG.initSeed(seed);
        Globals.levelRNG.initSeed(seed);


        Globals.lastPlayedDay = new System.DateTime(year, month, day);
        // Keys are the day as six digits in yyMMdd form plus a one-letter suffix; the c, f and g
        // entries are removed.
        string dateString = Globals.lastPlayedDay.ToString("yyMMdd") + "c";
        PlayerPrefs.DeleteKey(dateString);

        dateString = Globals.lastPlayedDay.ToString("yyMMdd") + "f";
        PlayerPrefs.DeleteKey(dateString);

        dateString = Globals.lastPlayedDay.ToString("yyMMdd") + "g";
        PlayerPrefs.DeleteKey(dateString);




        // Writes the deletions to disk before the fade hands over to the level.
        PlayerPrefs.Save();

        setDataForFutureUnlockAnimation();
    }
    public void toggleMusic()
    {
        SoundManager.instance.playSound("menu_back", 0.8f);
        SoundManager.instance.toggleMusic();
        
    }
    public void toggleSounds()
    {
        SoundManager.instance.playSound("menu_back", 0.8f);
        SoundManager.instance.toggleSound();

    }
    /// <summary>
    /// A missing key counts as 0, so the first press stores 1; after that each press flips between
    /// 0 and 1, and any other stored value becomes 0.
    /// </summary>
    public void toggleAutoCheckpoints()
    {
        SoundManager.instance.playSound("menu_back", 0.8f);

        int val = 0;
        if (PlayerPrefs.HasKey("auto_checkpoint"))
        {
            val = PlayerPrefs.GetInt("auto_checkpoint");
        }

        if (val == 0)
            val = 1;
        else
            val = 0;

        PlayerPrefs.SetInt("auto_checkpoint", val);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Prefers a video ad and falls back to a regular ad, registering this popup on
    /// IcentivizedAdListener and clearing its chest target first. If neither is available, no ad is
    /// shown and the popup stays open, but the analytics below are still sent.
    /// </summary>
    public void pressedUNLOCKANDPLAY()
    {
        if (GameServices.IsVideoAdAvailable())
        {
            SoundManager.instance.tweenMusicVolume(0, 0.3f);
            IcentivizedAdListener.targetChest = null;
            IcentivizedAdListener.calendarPopUp = this;
            Player.instance.skipAdsForFewDeaths = 2;
            GameServices.ShowVideoAd();
        }
        else if (GameServices.IsAdLoaded())
        {
            IcentivizedAdListener.targetChest = null;
            IcentivizedAdListener.calendarPopUp = this;
            Player.instance.skipAdsForFewDeaths = 2;
            SoundManager.instance.tweenMusicVolume(0, 0.3f);
            GameServices.ShowAd();
        }

        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlocked);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Ads", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByAds);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Fruits", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByFruits);

    }

    /// <summary>
    /// Closes without reseeding or fading; goBackToLevel runs after 0.5 s, by which time the 0.25 s
    /// disappear tween has already destroyed the popup.
    /// </summary>
    public void pressedPLAY()
    {
        Debug.Log("pressed PLAY");
        doSequenceDisappear(true, false);
        DOVirtual.DelayedCall(0.5f, CalendarController.instance.goBackToLevel);
        SoundManager.instance.playSound("menu_click", 0.5f);

        // Brings the music back to full volume over one second.
        SoundManager.instance.tweenMusicVolume(1, 1f);

    }

    /// <summary>
    /// Records this popup's day as Globals.dayToPlayTrophyAchieved and resets
    /// Globals.playTrophyAchievedAnim to 0.
    /// </summary>
    public void setDataForFutureUnlockAnimation()
    {
        DateTime dateTime = new DateTime(year, month, day);
        Globals.dayToPlayTrophyAchieved = dateTime;

        string dateString = dateTime.ToString("yyMMdd");
        Globals.playTrophyAchievedAnim = 0;
    }

    /// <summary>
    /// The OK path for an unlocked day: writes 0 under the bare yyMMdd key, reseeds, records the
    /// day and saves at the end; it skips the death-bucket events.
    /// </summary>
    public void continueUNLOCKANDPLAY()
    {
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlocked);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Ads", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByAds);
        GameServices.TrackEventWithValue("In Game", "Checkpoints Unlocked by Fruits", Globals.lastPlayedDay.ToString("yyMMdd"), Level.instance.numberOfCheckpointsUnlockedByFruits);


        CalendarController.instance.ignoreButtons = true;

        DateTime dateTime = new DateTime(year, month, day);
        string dateString = dateTime.ToString("yyMMdd");
        Debug.Log("datestring:" + dateString);
        PlayerPrefsUtil.SetInt(dateString, 0);

        Debug.Log("UNLOCKANDPLAY: " + year + "/" + month + "/" + day);
        doSequenceDisappear(true, true);

        int seed = Globals.getSeed(Globals.lastClickedDay);
        Debug.Log("SEED INIT:" + seed);
        Globals.enemyRNG.initSeed(seed);
        Globals.levelRNG.initSeed(seed);

        Globals.lastPlayedDay = new System.DateTime(year, month, day);

        SoundManager.instance.playSound("menu_click", 0.5f);
        SoundManager.instance.fadeOutMusic();

        setDataForFutureUnlockAnimation();

        PlayerPrefsUtil.Save();

    }
    /// <summary>
    /// Clears both static purchase targets before asking for a restore, then closes the popup as
    /// cancel does.
    /// </summary>
    public void restorePURCHASES()
    {
        Debug.Log("restore purchases");
        InAppPurchaseListener.checkpointLogic = null;
        InAppPurchaseListener.iapChest = null;

        GameServices.RestoreInApp();
        pressedCANCEL();

    }
    public void openRALNOZO()
    {
        staticOpenRalnozo();
        SoundManager.instance.playSound("menu_back", 0.8f);
    }

    /// <summary>
    /// Static, so it can be called without a popup instance; it opens a fixed external URL through
    /// Application.OpenURL.
    /// </summary>
    public static void staticOpenRalnozo()
    {
        Debug.Log("open RALNOZO");
        Application.OpenURL("https://store.example/developer");
    }

}
