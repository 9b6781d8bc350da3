/*
 * Runs the end-of-level trophy sequence. startPressedAnimation works once, guarded by pressed: it
 * works out the fruit percentage, chooses trophy state 3, or 4 when every fruit was found, unlocks
 * achievements, stores the day's best trophy in PlayerPrefs, and starts the effects, sounds and
 * the ShowPercentage coroutine. Once pressed, FixedUpdate advances the trophy animation and writes
 * currentPercent to the number display, which a DOTween tween counts up to targetPercent. When the
 * count ends, ShowFruitComplete switches to the crown frames at 100% and reveals the share
 * buttons. Start must run before a press, since it finds the selfie button and creates the percent
 * sign.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Trophy : MonoBehaviour {

	public Sprite[] animationSprites;
    public Sprite[] appleCrown;
    public int animationFPS;
	public GameObject fruitPercent;
    public float percentSignOffset = 100f;
    public Sprite appleShare;
    public Sprite googleShare;

    public SpriteRenderer beamingRenderer;
    public Sprite fruitBeam;
    public SpriteRenderer characterRenderer;

	protected SpriteRenderer spriteRenderer;
	protected FrameAnimation animation = new FrameAnimation();
	protected int currentPercent;
	protected int targetPercent;
	protected bool tickPercent;
    protected NumberComponent fruitPercentNumbers;
    protected bool playedFanfare;
    protected GameObject selfieButton;
    private bool pressed;

    /// <summary>
    /// Shows the selfie button again, which startPressedAnimation hides.
    /// </summary>
    void OnDisable()
    {
        if (selfieButton != null)
        {
            selfieButton.SetActive(true);
        }
    }

	void Start () {
        selfieButton = GameObject.FindGameObjectWithTag("SelfieButton");
		spriteRenderer = GetComponent<SpriteRenderer>();
		animation.Init(animationSprites, animationFPS);

		// instantiate % sign
		fruitPercent = GameObject.Instantiate(fruitPercent);
		fruitPercent.transform.SetParent(transform);
		fruitPercent.transform.localPosition = new Vector3(0f, percentSignOffset);
        fruitPercentNumbers = fruitPercent.GetComponentInChildren<NumberComponent>();
        // Stays hidden until ShowPercentage activates it.
        fruitPercent.SetActive(false);
	}
	
	void FixedUpdate () {
		if (pressed)
        {
			animation.UpdateAnimation(spriteRenderer, -1);
            fruitPercentNumbers.SetNumber(currentPercent);
            
            // The fanfare plays once, when a count heading to 100 passes 10; otherwise a ping
            // plays on every fixed step while the count is ticking.
            if (targetPercent == 100 && !playedFanfare && currentPercent > 10)
            {
                playedFanfare = true;
                SoundManager.instance.playSound("all_fruit_fanfare");
                
            }
            else if (targetPercent < 100 && tickPercent)
            {
                SoundManager.instance.playSound("ping", 0.5f);
            }
		}
	}

	public void startPressedAnimation(){
        Debug.Log("### PRESSED");
		if(!pressed){
			selfieButton.SetActive(false);

            int trophyState = 3;
            // A value of zero or less counts as complete, which also covers a picked-up count
            // above the total.
            int missedFruits = (Player.instance.fruitsTotalCount - Player.instance.fruitsPickedUp);

            //show platinum trophy and unlock achievement if 100%
            if (missedFruits <= 0)
            {
                trophyState = 4;
                Achievements.unlockAchievement(Achievements.ACHIEVEMENT.AN_APPLE_A_DAY);
            }

			beamingRenderer.enabled = true;
			characterRenderer.enabled = true;
            if (trophyState == 4)
            {
                beamingRenderer.sprite = fruitBeam;
                characterRenderer.sprite = CharacterManager.instance.GetCurrentCharacter().jumpSprite;
            }
            else
            {
                characterRenderer.sprite = CharacterManager.instance.GetCurrentCharacter().jumpSprite;
            }

            //achievements
            if (Player.instance.lastUnlockedCheckpoint == 0)
            {
                Achievements.unlockAchievement(Achievements.ACHIEVEMENT.CHECKPOINT_CHARLIE);
            }
            // FIRST_GOLD is unlocked only when not every fruit was found.
            if (trophyState == 3)
            {
                Achievements.unlockAchievement(Achievements.ACHIEVEMENT.FIRST_GOLD);
            }

            // For example, 7 of 9 fruits gives 77.77, which is floored to 77.
            float fracNum = (float)Player.instance.fruitsPickedUp / (float)Player.instance.fruitsTotalCount;
            fracNum = fracNum * 100.0f;
            Debug.Log("PERC float:" + fracNum);
            int intPer = Mathf.FloorToInt(fracNum);
            // This override also covers a zero total: 0/0 gives NaN, but missedFruits is then 0,
            // so the value becomes 100.
            if (missedFruits <= 0)
            {
                intPer = 100;
            }
            GameServices.TrackEventWithValue("In Game", "Percentage Achieved", Globals.lastPlayedDay.ToString("yyMMdd"), intPer);
            Debug.Log("PERC int:" + intPer);
            intPer = Mathf.Min(100, intPer); //capped at 100
            Debug.Log("PERC min:" + intPer);
            StartCoroutine(ShowPercentage(intPer));
            // The per-day key stores the best trophy state reached that day, and reads as -1 when
            // none exists.
            string fixedKey = Globals.lastPlayedDay.ToString("yyMMdd");
			int gottenTrophy = PlayerPrefs.GetInt(fixedKey, -1);
			// The value is written only when it improves: a stored 3 with a new 4 is updated, but
			// a stored 4 with a new 3 is left as it is.
			if (gottenTrophy < trophyState){
				PlayerPrefsUtil.SetInt(fixedKey, trophyState);
				Globals.dayToPlayTrophyAchieved = Globals.lastPlayedDay;
				Globals.playTrophyAchievedAnim = trophyState;

				// The banked values are cleared whenever the stored day differs from today's, as
				// given by Globals.getCurrentTime.
				if (PlayerPrefs.GetString ("bankedday") != Globals.getCurrentTime ().ToString ("yyMMdd")) {
					//if new day then reset banked points
					PlayerPrefs.SetInt ("bb", 0);
					PlayerPrefs.SetInt ("sb", 0);
					PlayerPrefs.SetInt ("gb", 0);
                    PlayerPrefs.SetInt("fb", 0);
					PlayerPrefs.SetString ("bankedday", Globals.getCurrentTime ().ToString ("yyMMdd"));
				}

				//if get gold/fruit then update banked points accordingly
                if (trophyState >= 3 && PlayerPrefs.GetInt("gb", 0) != 2)
                {
					PlayerPrefs.SetInt ("gb", 1);
				}

                if (trophyState >= 4 && PlayerPrefs.GetInt("fb", 0) != 2)
                {
                    PlayerPrefs.SetInt("fb", 1);
                }
				PlayerPrefsUtil.Save ();
			}
			// Setting this last means a repeat call skips the whole block.
			pressed = true;
			animation.Reset();
			// Invoke finds the method by name, so this string must match startFireworks.
			Invoke("startFireworks", 1.5f);
			Shake.Instance.DoShakeRotation(1.0f, 6);
			ScreenFlash.instance.flashScreen();
			SoundManager.instance.playSound("impact_big", 0.8f);
            SoundManager.instance.tweenMusicVolume(0.1f, 1f);
            if (intPer == 100)
            {
                SoundManager.instance.playDelayedSound("crowd_end_level_cheer", 0.5f, 0.5f);
            }
            else
            {
                SoundManager.instance.playDelayedSound("crowd_cup_cheer", 0.5f, 0.5f);
            }
            SoundManager.instance.playDelayedSound("firework_bg", 1f, 0.5f);
			SoundManager.instance.playDelayedSound("beam_up", 0.4f, 0.8f);
            ConfettiManager.instance.explodeConfetti();
            Debug.Log("FRUITS FOUND: " + Player.instance.fruitsPickedUp + "/" + Player.instance.fruitsTotalCount);
			
		}
	}

    /// <summary>
    /// Timeline: wait 1 s, show the sign, scale it from 4 down to 1 over 0.1 s, play the impact,
    /// set targetPercent, wait 0.5 s, then count currentPercent up linearly over 1.5 s.
    /// </summary>
    private IEnumerator ShowPercentage(int p)
    {
        yield return new WaitForSeconds(1f);

        fruitPercent.SetActive(true);
        yield return 0;
        fruitPercent.transform.localScale = new Vector3(4, 4);
        fruitPercent.transform.DOScale(1f, .1f);
        yield return new WaitForSeconds(.1f);
        SoundManager.instance.playSound("impact_small", 0.8f);
        Shake.Instance.DoShakeRotation(0.4f, 2);
        // Until this point targetPercent is 0, so neither the fanfare nor the ping branch in
        // FixedUpdate can fire.
        targetPercent = p;
        yield return new WaitForSeconds(.5f);
        tickPercent = true;
        // The tween writes whole numbers into currentPercent; on completion a 0.01 s call that
        // ignores timeScale shows the result and stops the ping.
        DOTween.To(() => currentPercent, x => currentPercent = x, targetPercent, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                DOVirtual.DelayedCall(0.01f, () =>
                    {
                        ShowFruitComplete();
                        tickPercent = false;
                    }, true);
            });
    }

    private void ShowFruitComplete()
    {
        // At 100% the trophy animation is swapped for the appleCrown frames and restarted.
        if (targetPercent == 100)
        {
            animation.Init(appleCrown, animationFPS);
            animation.Reset();
            ScreenFlash.instance.flashScreen();
        }

        fruitPercent.transform.localPosition = new Vector3(fruitPercent.transform.localPosition.x, fruitPercent.transform.localPosition.y, -190);

        // show sharing buttons
        GameObject sharing_options = fruitPercent.GetComponentInChildren<ShareTag>().gameObject;

        ShareScreen.instance.RenderLast();

        DOVirtual.DelayedCall(0.0f, () =>
            {
                for (int i = 0; i < sharing_options.transform.childCount; i++)
                {
                    // A child with a SpriteRenderer gets the googleShare sprite; a child with a
                    // MeshRenderer is treated as the button, and both its renderer and its Button
                    // are enabled.
                    GameObject current_object = sharing_options.transform.GetChild(i).gameObject;
                    //if the object we're turning on is a sprite renderer it needs to be the share renderer
                    SpriteRenderer sprite_renderer = current_object.GetComponent<SpriteRenderer>();
                    if (sprite_renderer != null)
                    {
                        sprite_renderer.enabled = true;
                        //set the new appropriate sprite
                        current_object.GetComponent<SpriteRenderer>().sprite = googleShare;
                    }
                    //else if the object is a mesh renderer it should be the button
                    else if (current_object.GetComponent<MeshRenderer>() != null)
                    {
                        current_object.GetComponent<MeshRenderer>().enabled = true;
                        current_object.GetComponent<Button>().enabled = true;
                    }
                }
            }, true);

        SoundManager.instance.playDelayedSound("finish_level", 0.8f, 0.8f);
        Shake.Instance.DoShakeRotation(0.4f, 2);
    }

    public void startFireworks()
    {
        FireworksManager.instance.startFireworks();
        ConfettiManager.instance.explodeConfetti();
    }
}
