/*
 * Handles screenshot sharing and the in-game selfie. Each Share variant sets the ShareScreen
 * overlay, shows or hides the optional overlay objects, and then asks ShareScreen to share a
 * screenshot, with or without a composed message. InGameSelfie freezes play by setting the time
 * scale to 0, swaps in a random selfie sprite, captures the frame, and opens the pause overlay
 * after a short delay. CancelShare undoes those changes and turns input back on through
 * Globals.canPressCOG.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class ShareScreenButton : MonoBehaviour {
	public Collider2D selfieButton;
	public Collider2D pauseButton;
	public GameObject screenPauseOverlay;
	public Button shareButton;
	public Sprite appleShare;
	public Sprite appleShareDown;
	public Sprite googleShare;
	public Sprite googleShareDown;

    public List<GameObject> optionalOverlays;

    private string shareMessage = string.Empty;
    public void SetShareMessage(string message)
    {
        shareMessage = message;

        Debug.Log("SETTING SHARE MESSAGE:\t" + message);
    }

    /// <summary>
    /// Builds the prefix, then the last played day as a culture-dependent short date, then the
    /// game's closing text. An empty prefix falls back to "Just beat ". The input must not be null,
    /// because its Length is read.
    /// </summary>
    public string CreateDefaultShareMessage(string input_message)
    {
        string message = string.Empty;
        string starting = input_message;
        if (input_message.Length == 0)
        {
            starting = "Just beat ";
        }
        message = starting + Globals.lastPlayedDay.ToShortDateString() + " in Ralnozo's #Leapday!";
		return message;
    }


    public void Share()
	{
        ShareScreen.instance.EnableOverlay(true);
        EnableOptionals(true);
        ShareScreen.instance.ShareScreenshot(CreateDefaultShareMessage(string.Empty));
	}

    /// <summary>
    /// Unlike the other variants, the caller chooses the overlay state, and no message is passed to
    /// ShareScreenshot.
    /// </summary>
    public void Share(bool enableOverlay)
    {
        ShareScreen.instance.EnableOverlay(enableOverlay);
        EnableOptionals(true);
        ShareScreen.instance.ShareScreenshot();
    }

    public void ShareWithMessage()
    {
		ShareScreen.instance.EnableOverlay(true);
        EnableOptionals(true);
        // shareMessage comes from SetShareMessage. If it was never set, it stays empty and the
        // text reads "Just got a  cup on ".
        ShareScreen.instance.ShareScreenshot(CreateDefaultShareMessage("Just got a " + shareMessage + " cup on "));
    }

    /// <summary>
    /// Applies one active state to every listed object, so the list and its entries must be
    /// non-null.
    /// </summary>
    public void EnableOptionals(bool enabled)
    {
        foreach (GameObject optionalOverlay in optionalOverlays)
        {
            optionalOverlay.SetActive(enabled);
        }
    }



    public void ShareWithoutOptionals()
    {
        ShareScreen.instance.EnableOverlay(true);
        EnableOptionals(false);

		string LEAPDAY_LINK = "http://tinyurl.com/hvft5r7";

		string[] messages = new string[]{
            "OMG - can't believe how hard some of these levels are!",
            "Check out today's level!",
            "BEST. GAME. EVER.",
            "This is the best platformer I've EVER played!",
            "If you see a flying phone you can blame it on this game!",
            "A new level every day!",
            "This game will ruin your life!",
            "This is so much fun!",
            "Got something important to do today? Don't play this game."
        };

		// The integer Random.Range excludes its maximum, so the index stays between 0 and Length -
		// 1.
		string message = messages[Random.Range (0, messages.Length)];

		message = "Download #LeapDay: " + LEAPDAY_LINK + " " + message;

		ShareScreen.instance.ShareScreenshot(message);
    }

    public void InGameSelfie()
	{
        // This method clears canPressCOG, and only CancelShare sets it again, so repeated selfies
        // are blocked until then.
        if(!Globals.canPressCOG)
            return;

		CharacterManager.SelfieShot shot = CharacterManager.instance.GetRandomSelfie();
		if(shot != null)
		{
			Player.instance.selfieRenderer.sprite = shot.image;
			// The player sprite is hidden only when a selfie exists. Otherwise the selfie sprite
			// is cleared and the player stays visible.
			Player.instance.playerRenderer.enabled = false;
		}
		else
			Player.instance.selfieRenderer.sprite = null;
		
		SoundManager.instance.playSound("camera_shutter", 0.8f, false, 1f);
		ShareScreen.instance.EnableOverlay(false);
		ShareScreen.instance.RenderLast();
		ScreenFlash.instance.flashScreen();
		Time.timeScale = 0;
		shareButton.GetComponent<SpriteRenderer>().sprite = googleShare;
		shareButton.normalIcon = googleShare;
		shareButton.pressedIcon = googleShareDown;
		AndroidBackButton.instance.showingPauseOverlay = true;
		CalendarPopUp.inGamePopupDisplayed = true;
		
        Globals.canPressCOG = false;
		// The final true makes the delay ignore the time scale, so the overlay still appears while
		// time is 0.
		DOVirtual.DelayedCall(0.1f, delegate {
			screenPauseOverlay.SetActive (true);
			ShareScreen.instance.EnableOverlay(true);
			Debug.Log("GOING TO SELFIE SCREEN");
		}, true);
	}
	
	/// <summary>
	/// Reverses InGameSelfie: restores the preview camera, the player's visibility, the time scale
	/// and the input and popup flags.
	/// </summary>
	public void CancelShare()
	{
		ShareScreen.instance.EnableOverlay(true);
		ShareScreen.instance.RestorePreviewCam();
		Player.instance.playerRenderer.enabled = true;
		screenPauseOverlay.SetActive(false);
		Time.timeScale = 1;
		AndroidBackButton.instance.showingPauseOverlay = false;
        Globals.canPressCOG = true;
        CalendarPopUp.inGamePopupDisplayed = false;

		SoundManager.instance.playSound("menu_close", 0.8f, false, 1f);
		Debug.Log("GOING TO GAME");
	}

	IEnumerator DelayedShot()
	{
		yield return 0;

        ShareScreen.instance.ShareScreenshot();
	}
}
