/*
 * Opens a gift when it is tapped and then reveals what was unlocked. The first tap plays the burst
 * sound and spawns a GAF animation, then listens for that clip's stop event. When the clip stops,
 * the current popup's background turns white and the animation is hidden. Then either the newest
 * unlocked character's portrait and name are shown, over a spinning background, or the newest
 * selfie image is shown. Finally the OK button appears and the gift hides itself.
 */
using UnityEngine;

using GAF.Core;
using DG.Tweening;

public class CalendarBigGift : MonoBehaviour {

	public GameObject GAFPrefab;
	private GAFMovieClip gmv;

	private bool pressedAlready;

	public Sprite whitePopUpbackground;
	public SpriteRenderer name;

	public SpriteRenderer selfiebackground;
	public SpriteRenderer selfiebackground2;

	public SpriteRenderer titleRenderer;


	public Sprite characterBackground;
	public Sprite selfieNameSprite;

	public GameObject okButton;


	// Use this for initialization
	void Start () {
		pressedAlready = false;
	}

	// Update is called once per frame
	void Update () {
	
	}


	void OnMouseDown() {
		Debug.Log("GIFT TOUCHED");
		// The flag makes the gift open only once, even if the player taps it again.
		if(!pressedAlready)
		{

			SoundManager.instance.stopSound("gift_stretch");
			SoundManager.instance.playSound("gift_burst",0.8f);
			pressedAlready = true;
			GameObject g = Instantiate(GAFPrefab);
			// The animation is placed at a fixed offset from the gift: x - 109.5 and y + 198.
			g.transform.position = new Vector3(this.transform.position.x -112+2.5f, this.transform.position.y+186+12,0);
			gmv = g.GetComponent<GAFMovieClip>();
			gmv.on_stop_play += finished;
		}
	}

	void finished(GAFInternal.Core.IGAFMovieClip _c) {
		Debug.Log("FINISHED");
		CalendarController.instance.currentPopup.GetComponent<SpriteRenderer>().sprite = whitePopUpbackground;
		gmv.gameObject.SetActive(false);
		if(CharacterManager.instance.LatestUnlocked == CharacterManager.PresentType.CHARACTER)
		{
			selfiebackground.sprite = characterBackground;
			selfiebackground2.sprite = CharacterManager.instance.GetLatestCharacterUnlock().portrait;
			selfiebackground2.DOFade(1,1);
			selfiebackground2.transform.DOScale(1,0.5f);
			selfiebackground.DOFade(1,1);
			// A loop count of -1 with Incremental adds another 40 degrees every 0.25 s, so the
			// background spins without stopping.
			selfiebackground.gameObject.transform.DOLocalRotate(new Vector3(0,0,40f),0.25f).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
		// Yoyo rocks the portrait 5 degrees back and forth forever.
		selfiebackground2.transform.DOLocalRotate(new Vector3(0,0,5f),0.5f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutSine);				
			titleRenderer.sprite = CharacterManager.instance.GetLatestCharacterUnlock().nameSprite;
			titleRenderer.gameObject.SetActive(true);
		}
		else
		{
			selfiebackground2.sprite =  CharacterManager.instance.GetLatestSelfieUnlocked().image;
			selfiebackground2.transform.DOScale(1,0.25f);
			// The selfie image gets its own position and a faster scale-in than the character
			// portrait.
			selfiebackground2.transform.localPosition = new Vector3(-14,22,0);
			selfiebackground2.DOFade(1,1);			
			selfiebackground.DOFade(1,1);				
			titleRenderer.sprite = selfieNameSprite;
			titleRenderer.gameObject.SetActive(true);	
			titleRenderer.color = Color.white;		
		}

		okButton.SetActive(true);
		// Hiding the gift lets the revealed content and the OK button take its place.
		gameObject.SetActive(false);
	}
}
