/*
 * A pop-up for browsing the unlocked characters. On Start it plays a squash-and-stretch scale-in,
 * flags a calendar pop-up as shown, places a background behind it at the calendar camera's
 * position, and shows a portrait, a name and one camera icon per unlocked selfie. The scroll
 * methods move a browsed index among unlocked packs and rebuild the icons. SelectCharacter commits
 * the choice through CharacterManager, and both it and Cancel play a collapse tween whose
 * completion calls killObject to tear the pop-up down.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CharacterSelector : MonoBehaviour {

	public SpriteRenderer portrait;
	public SpriteRenderer characterName;
	public GameObject cameraIcon;
	public float iconGap;
	public GameObject iconBucket;
	public GameObject backgroundPrefab;
	public GameObject[] arrowButtons;

	private GameObject bck;

	private CharacterManager.CharacterPack currentChar;
	private CharacterManager local;
	/// <summary>
	/// The browsed index. It is applied only by SelectCharacter.
	/// </summary>
	private int characterToSelect;
	private List<GameObject> cameraIcons;
	private Sequence seq;

	void Awake(){
		cameraIcons = new List<GameObject>();
		local = CharacterManager.instance;
	}

	// Use this for initialization
	void Start () {
		characterToSelect = local.CurrentCharacter;
		CalendarPopUp.popupBeingDisplayed = true;
		doSequence (false);
		currentChar = local.GetCurrentCharacter ();
		InitWindowData ();
		bck = Instantiate (backgroundPrefab);
		bck.transform.position = new Vector3 (CalendarController.instance.camera.transform.position.x,CalendarController.instance.camera.transform.position.y, -3) ;
		// LatestChar 0 means only the first character is unlocked, so the arrows are hidden.
		if (local.LatestChar <= 0) {
			for (int i = 0; i < arrowButtons.Length; i++) {
				arrowButtons[i].SetActive(false);	
			}
			//disable buttons
		}

	}

	/// <summary>
	/// Destroys the icons and resets the bucket's x to 0 so the next layout starts uncentred.
	/// </summary>
	void ClearIconBucket(){
		for (int i = 0; i < cameraIcons.Count; i++) {
			Destroy(cameraIcons[i]);
		}
		cameraIcons.Clear ();
		iconBucket.transform.localPosition = new Vector3(0f, iconBucket.transform.localPosition.y);
	}

	public void InitWindowData(){
		characterToSelect = local.CurrentCharacter;
		SetWindowData ();
	}
	/// <summary>
	/// Adds icons to any already present, which is why the scroll methods clear first. The bucket
	/// is shifted left by half the row width to centre it: with iconGap 2 and 3 icons at 0, 2 and
	/// 4, the shift is -2, which puts them at -2, 0 and 2.
	/// </summary>
	public void SetWindowData(){
		int num = local.GetUnlockedSelfiesForCharacter (characterToSelect).Count;
		for (int i = 0; i < num; i++) {
			GameObject g = Instantiate (cameraIcon,iconBucket.transform.position, Quaternion.identity);
			cameraIcons.Add(g);
			g.transform.parent = iconBucket.transform;
			g.transform.localPosition = new Vector3(iconGap*i,0f);
		}
		iconBucket.transform.localPosition = new Vector3((iconGap*(cameraIcons.Count-1)*-1f)/2f, iconBucket.transform.localPosition.y);
		characterName.sprite = local.characterPacks [characterToSelect].nameSprite;
		portrait.sprite = local.characterPacks [characterToSelect].portrait;
	}

	/// <summary>
	/// Wraps to 0 at the end of the list or at the first locked pack, because unlocks follow list
	/// order.
	/// </summary>
	public void ScrollRight(){
		SoundManager.instance.playSound("click",0.8f,false,1f);
		ClearIconBucket ();
		int current = characterToSelect;
		if (current+1 < local.characterPacks.Count) {
			if (local.characterPacks[current+1].Unlocked == 1){
				characterToSelect = current+1;
			} else {
				characterToSelect = 0;
			}
		} else {
			characterToSelect = 0;
		}
		SetWindowData ();
	}

	/// <summary>
	/// At index 0 it jumps to the highest unlocked index. If the previous pack is locked, the
	/// selection stays put.
	/// </summary>
	public void ScrollLeft(){
		SoundManager.instance.playSound("click",0.8f,false,1f);
		ClearIconBucket ();
		int current = characterToSelect;
		if (current-1 >= 0) {
			if (local.characterPacks[current-1].Unlocked == 1){
				characterToSelect = current-1;
			}
		} else {
			int max = current;
			for (int i = 0; i < local.characterPacks.Count; i++) {
				if (local.characterPacks[i].Unlocked == 1 && i > max) {
					max = i;
				}
			}
			characterToSelect = max;
		}
		SetWindowData ();
	}

	/// <summary>
	/// Commits the choice, rebuilds the player's sprites from the new pack, then closes.
	/// </summary>
	public void SelectCharacter(){
		local.SetCurrentCharacter (characterToSelect);
		local.SetupAnims (Player.instance);
		doSequenceDisappear (true,false);
		SoundManager.instance.playSound("menu_close",0.8f,false,1f);
	}

	public void Cancel(){
		doSequenceDisappear (true,false);
		SoundManager.instance.playSound("menu_close",0.8f,false,1f);
	}

	/// <summary>
	/// Four 0.1 second steps make a 0.4 second squash-and-stretch that ends at unit scale. With
	/// kill set, the object is removed when it finishes.
	/// </summary>
	public void doSequence(bool kill){
		float timeUnit = 0.1f;
		seq = DOTween.Sequence();
		seq.Append(transform.DOScale(new Vector3(0.3f,1.2f,1f),timeUnit));
		seq.Append(transform.DOScale(new Vector3(1.2f,0.6f,1f),timeUnit));
		seq.Append(transform.DOScale(new Vector3(0.6f,1.1f,1f),timeUnit));
		seq.Append(transform.DOScale(new Vector3(1f,1f,1f),timeUnit));
		if (kill){
			seq.OnComplete(delegate() {killObject(false);});
		}
	}

	/// <summary>
	/// A 0.25 second collapse to near-zero scale. Select and Cancel pass kill as true, so
	/// killObject runs at the end.
	/// </summary>
	public void doSequenceDisappear(bool kill, bool fade = false){
		float timeUnit = 0.1f;
		seq = DOTween.Sequence();
		seq.Append(transform.DOScale(new Vector3(1.2f,0.5f,1f),timeUnit));
		seq.Append(transform.DOScale(new Vector3(0.1f,1.3f,1f),timeUnit));
		seq.Append(transform.DOScale(new Vector3(0.1f,0.1f,1f),timeUnit*0.5f));
		if (kill){
			seq.OnComplete(delegate() {killObject(fade);});
		}
	}

	/// <summary>
	/// When fade is true, it also starts the calendar's fader toward its start level. It clears the
	/// pop-up flag and dismisses the background before destroying itself.
	/// </summary>
	public void killObject(bool fade){
		if (fade) {
			CalendarController.fader.setFadeIn (CalendarController.instance.startLevel, true);
		}
		CalendarPopUp.popupBeingDisplayed = false;
		bck.GetComponent<CalendarBackground> ().makeDisappear ();
		bck = null;
		Destroy (this.gameObject);
	}
}
