/*
 * Swaps this button's sprite on press, release and mouse exit, and on release invokes the
 * UnityEvent set in the Inspector. When displaySpecialIfNoAds is set and no video ad is available,
 * Start shows specialIcon and every visual handler returns early, so that sprite stays and no
 * event fires. Toggle buttons flip ToggleDown on each release and show toggleIcon while it is
 * down. Release still changes the sprite even when an in-game popup or
 * CalendarController.ignoreButtons blocks the event.
 */
using UnityEngine;

public class Button : MonoBehaviour {
    public Sprite normalIcon;
    public Sprite pressedIcon;
    public Sprite specialIcon;
    public bool useGreyedOut;
    public bool androidOnly;
    public bool displaySpecialIfNoAds;

    public UnityEngine.Events.UnityEvent myevent;

    public GameObject textPopUpPrefab;

    public bool lastTouch, touch;

    //Toggle Button
    public bool toggle;
    public Sprite toggleIcon;
    private bool toggleDown;
    public bool ToggleDown
    {
        get { return toggleDown; }
        set { toggleDown = value; }
    }

    public bool inGameButton = false;


    private SpriteRenderer rend;
    void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
    }

	void Start () {
        if (displaySpecialIfNoAds && !GameServices.IsVideoAdAvailable())
        {
            rend.sprite = specialIcon;
        }
	}

    void Update()
    {
            // This runs every frame. While the player is signed out, a greyed-out button shows
            // specialIcon again each frame, which overwrites any pressed, normal or toggle sprite
            // the mouse handlers set.
            if (!(GameServices.IsPlayerSignedIn()))
            {
                if (useGreyedOut)
                {
                    rend.sprite = specialIcon;
                }
            }
    }

    void OnMouseDown()
    {
        
        Debug.Log("button mouse down");

        if (displaySpecialIfNoAds && !GameServices.IsVideoAdAvailable())
            return;
		
        // A toggled-down button keeps toggleIcon while it is held, so it never shows pressedIcon.
        if (toggleDown != true && rend != null)
		{
			rend.sprite = pressedIcon;
        }
    }

    void OnMouseUpAsButton()
    {
        if (displaySpecialIfNoAds && !GameServices.IsVideoAdAvailable())
            return;
        if (toggle)
        {
            // The flip happens before the sprite choice below, so a release that turns the toggle
            // on shows toggleIcon at once.
            toggleDown = !toggleDown;
        }
        if (rend!=null) 
        {
            if (toggleDown)
            {
                rend.sprite = toggleIcon;
            }
            else
            {
                rend.sprite = normalIcon;
            }
            

        }
        // By this point the sprite and toggle state have already changed, so a blocked click still
        // flips the visuals but invokes nothing.
        if (inGameButton && CalendarPopUp.inGamePopupDisplayed)
            return;

        Debug.Log("Invoke");
        // With no CalendarController instance the event always fires; otherwise its ignoreButtons
        // flag can suppress it.
        if (CalendarController.instance == null)
        {
            myevent.Invoke();
        }
        else if (!CalendarController.instance.ignoreButtons)
        {
            myevent.Invoke();
        }
    }

    void OnMouseExit()
    {

        if (displaySpecialIfNoAds && !GameServices.IsVideoAdAvailable())
            return;
		
        if (toggleDown!=true && rend!=null) {
            rend.sprite = normalIcon;
        }
    }


    /// <summary>
    /// Other code that sets ToggleDown can call this to refresh the sprite without flipping the
    /// state.
    /// </summary>
    public void UpdateToggleIcon()
    {
        if (displaySpecialIfNoAds && !GameServices.IsVideoAdAvailable())
            return;

        if (rend != null)
        {
            if (toggleDown)
            {
                rend.sprite = toggleIcon;
            }
            else
            {
                rend.sprite = normalIcon;
            }


        }
    }

    // custom button functions

    public void toggleLevelNames()
    {
        SoundManager.instance.playSound("menu_back", 0.8f);

        if (GameServices.IsPlayerSignedIn())
        {
            GameServices.ShowAchievements();
        }
        else
        {
            GoogleSignoutListener.signIn();
        }
    }

    /// <summary>
    /// The same button signs out when the player is signed in and starts sign-in otherwise.
    /// </summary>
    public void CallGoogleLogin()
    {
        if (GameServices.IsPlayerSignedIn())
        {
            GameServices.ForceSignOut();
        }
        else
        {
            GoogleSignoutListener.signIn();
        }

    }
}
