/*
 * Runs the title screen. It starts the intro music, places itself and the loading animation
 * relative to the main camera, and waits for its GAF clip to stop before accepting input. A press
 * outside the top 15% of the screen, while no cross-promotion is shown, plays the transition,
 * shows the loading animation after half a second and loads the "Level" scene two seconds later.
 * initServices sets up platform services once, guarded by Globals.dontInitialize.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using DG.Tweening;
using GAF.Core;

using UnityEngine;
using Ralnozo;

public class TitleScreen : MonoBehaviour
{
	GAFMovieClip cplay;
	private bool ready;
	public GameObject loop;
	public TweenAnimatedElement transition;
	public GameObject loadingAnim;
	


	void Start()
	{
		SoundManager.instance.playMusic("intro", 0f, 0f);
		SoundManager.instance.tweenMusicVolume(1f, 3f);

		string nads = PlayerPrefs.GetString("AdsRemoved");
		bool aa = PlayerPrefs.HasKey("auto_checkpoint");
		// Players with ads removed get auto_checkpoint defaulted to 0, unless a value is already
		// saved.
		if (nads=="true" && !aa)
		{
			PlayerPrefs.SetInt("auto_checkpoint", 0);
		}

		Vector3 cameraPosition = Camera.main.transform.position;
		loadingAnim.transform.position = new Vector3(cameraPosition.x, cameraPosition.y);
		transform.position = new Vector3(cameraPosition.x, cameraPosition.y-Camera.main.orthographicSize);
		loop.transform.position = transform.position;
		Globals.UpdateDate ();
		Globals.playTrophyAchievedAnim = 0;
		cplay = GetComponent<GAFMovieClip>();
		// The clip's stop event enables input through Callback. The handler is removed in
		// OnDestroy.
		cplay.on_stop_play += Callback;
		DOVirtual.DelayedCall(0.2f, delegate{
			SoundManager.instance.playSound("title_impact", 0.8f, false, 1f);
		}, false);
		initServices();
	}

	void OnDestroy()
	{
		cplay.on_stop_play -= Callback;
	}

	void Callback(GAFInternal.Core.IGAFMovieClip _Clip)
	{
		ready = true;
		loop.SetActive(true);
	}
	
	
	void Update()
	{
		bool pressed = Input.GetMouseButton(0);
		Vector3 ipos = Input.mousePosition;
		if (pressed && ipos.y < Screen.height * 0.85f && ready && !CrossPromotion.instance.crossPromotionCurrentlyDisplayed)
		{
			// Clearing ready stops further presses from restarting the transition while the scene
			// change is pending.
			ready = false;
			transition.Play(true, true);
			DOVirtual.DelayedCall(0.5f, delegate{
				loadingAnim.SetActive(true);
			}, true);
			StartCoroutine(Delay());
			SoundManager.instance.playSound("menu_click", 0.8f, false, 1f);
		}
	}
	
	IEnumerator Delay()
	{
		SoundManager.instance.fadeOutMusic();
		yield return new WaitForSeconds(2f);
		Application.LoadLevel("Level");
	}

	static TweenCallback dg;
	public void initServices()
	{
        //this is in initServices instead of start to allow them to be initialized from other scenes if need be
        if (!Globals.dontInitialize)
        {
            // The flag is set first, so any later call, including one from another scene, returns
            // without reinitialising.
            Globals.dontInitialize = true;
            if (GameCenterSingleton.Instance != null)
            {
                GameCenterSingleton.Instance.Initialize();
            }
            GoogleSignoutListener.init();
            if (GoogleSignoutListener.autoSignIn)
            {
                GoogleSignoutListener.signIn();
            }
			
			GameServices.LoadVideoAd("VIDEO_AD_ZONE_ID"); 
			GameServices.FetchInAppProducts();
			GameServices.StartGoogleAnalytics("ANALYTICS_TRACKING_ID");
			
			GameServices.LoadAd ("ADMOB_AD_UNIT_ID");
        }
	}
}
