/*
 * Shows the tutorial on first play, tracked by the first_play PlayerPrefs key. It slides the panel
 * in, then slides it out and deactivates it once the player climbs to within 20 units below it.
 */
using UnityEngine;
using DG.Tweening;

public class Tutorial: MonoBehaviour {

	private bool isShowing;
	void Start () {
		if(!PlayerPrefs.HasKey("first_play")){
			PlayerPrefs.SetInt("first_play", 1);
			PlayTutorial();
		}else if(PlayerPrefs.GetInt("first_play")==0){
			PlayerPrefs.SetInt("first_play", 1);
			PlayTutorial();
		}else{
			gameObject.SetActive(false);	
		}		
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Player.instance!= null)
		{
			// isShowing stops the hide tween from restarting on every frame after it begins.
			if(Player.instance.transform.position.y > transform.position.y-20 && isShowing){
				HideTutorial();
			}
		}
	
	}

	private void PlayTutorial()
	{
		isShowing = true;
		transform.DOMoveX(50f, 1f);
	}

	private void HideTutorial()
	{
		isShowing = false;
		transform.DOMoveX(-280f, 1f).OnComplete(()=>{gameObject.SetActive(false);});
	}
}
