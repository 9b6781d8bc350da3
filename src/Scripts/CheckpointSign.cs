/*
 * Shows and hides the level clock as the player passes a checkpoint. Update treats the player as
 * near within 300 units vertically of the sign. In the band from 120 below to 30 above, it shows
 * the clock if it is not already down. For a bronze or silver share flag, with bronze taking
 * priority, it then renders the share screen after half a second. Outside that band it hides the
 * clock and sharing if the clock is down and the camera is not on the other screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CheckpointSign : MonoBehaviour {

	GameObject clock;
	public float frequency = 1;
	bool nearPlayer=false;
	public string audioItem;
    bool playingSound = false;

	public CheckpointCounter currentCheckpointCounter;

	// Use this for initialization
	void OnEnable () {
		clock = GameObject.FindGameObjectWithTag("Clock");

		StartCoroutine(AudioStart());
	}
	
	void OnDisable () {
		// Stopping coroutines on disable also ends the self-rescheduling AudioLoop, which OnEnable
		// starts again.
		StopAllCoroutines();
	}


	// Update is called once per frame
	void Update () {
		
		if (Utils.withinRange(Player.instance.transform.position.y, transform.position.y - 300, transform.position.y + 300))
		{
			nearPlayer = true;
		}
		else
		{
			nearPlayer = false;
		}
		
		if (nearPlayer) {
			
			if (clock == null)
				clock = GameObject.FindGameObjectWithTag("Clock");
			
			if (Utils.withinRange(Player.instance.transform.position.y, transform.position.y - 120, transform.position.y + 30))
			{
				if (!clock.GetComponent<NewLevelClock>().Down)
				{
					clock.GetComponent<NewLevelClock>().Show(true);
					if (currentCheckpointCounter.BronzeShare)
					{
						Debug.Log("bronze");
						DG.Tweening.DOVirtual.DelayedCall(0.5f,delegate{
							ShareScreen.instance.RenderLast();
							clock.GetComponent<NewLevelClock>().ShowSharing(true,"bronze");
						});
					}else if(currentCheckpointCounter.SilverShare){
						Debug.Log("silver");
						DG.Tweening.DOVirtual.DelayedCall(0.5f,delegate{
							ShareScreen.instance.RenderLast();
							clock.GetComponent<NewLevelClock>().ShowSharing(true,"silver");
						});
					}
					else{
						
						clock.GetComponent<NewLevelClock>().ShowSharing(false,string.Empty);
					}
				}
			}
			else
			{
				if (!Camera.main.GetComponent<GameCamera>().isOnOtherScreen() && clock.GetComponent<NewLevelClock>().Down)
				{
					clock.GetComponent<NewLevelClock>().ShowSharing(false,string.Empty);
					clock.GetComponent<NewLevelClock>().Show(false);
				}
			}
			
		}
		
		if (nearPlayer && !playingSound) {
			AudioStart();
            playingSound = true;
		} else if (!nearPlayer && playingSound){
            playingSound = false;
		}
	}

	IEnumerator AudioStart()
	{
		yield return new  WaitForSeconds(0.6f);
		StartCoroutine(AudioLoop());
	}


	IEnumerator AudioLoop()
	{

		yield return new WaitForSeconds(frequency);
		StartCoroutine(AudioLoop());
	}
}
