/*
 * Plays a tiled screen transition. generateTiles covers the camera view with 64-unit instances of
 * transitionPrefab, and Update steps a frame counter once per frame, setting every tile to the
 * matching animationSprites frame. When the counter passes its end, finished schedules tile
 * removal and fires the callback and OnComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;

public class TweenAnimatedElement : MonoBehaviour {
	
	public List<Sprite> animationSprites;
	public GameObject transitionPrefab;
	public float progress;
	
	public List<GameObject> objectsToUpdate;
	
	public bool pushForward = false;

	public bool doFadeOnStart = false;
	
	void Start(){
		if (doFadeOnStart) {
			Debug.Log("PLAY");
			Play(false, true);
		}
	}

		void OnLevelWasLoaded(int level){

	}
	
	int start = 0;
	int current = -1;
	int end = 0;
	
	public void Play(bool forward = false, bool genTiles = true){
		if(genTiles == true)
		generateTiles(7);
		
		// Both directions span numberOfFrames()+10 steps; indices past the last sprite are
		// clamped, so the final frame holds. Backward with 5 sprites, the counter runs from 15 to
		// 0, and frame 4 is shown while it is 4 or more.
		start = current = forward ? 0 : numberOfFrames()+10;
		end = forward ? numberOfFrames()+10 : 0;
		progress = start;
		// Runs the first step at once, so the tiles show a frame during this call.
		this.Update();
	}
	
	public UnityEvent OnComplete;
	public finishCallback callback;
	public bool destroyOnComplete = true;
	
	void Update(){
		if(start < end){
			// After passing end, current rests at end+1 or -1 and stays there, so finished runs
			// only once per Play.
			if(current <= end){
				current++;
		                
				if(current > end)
				{
					finished();
				} 
            }
		}else{
			if(current >= end){
				current--;
				
				if(current < end)
		        {
		        	finished();
		        }
			}
		}
		
		int clampedCurrent = current;
		if(clampedCurrent < 0) clampedCurrent = 0;
		if(clampedCurrent > animationSprites.Count-1) clampedCurrent = animationSprites.Count-1;
		
		for(int i = 0; i < objectsToUpdate.Count; i++){
			objectsToUpdate[i].GetComponent<SpriteRenderer>().sprite = animationSprites[clampedCurrent];
		}
	}
	
	public int numberOfFrames(){
		return animationSprites.Count;
	}
	
	public void updateProgress(float p){
		Debug.Log("update progress:" + p);
		progress = p;
	}
	
	//7 FOR TITLE SCREEN
	public void generateTiles(int index){//set to -1 to leave the tiles' sprite unchanged
		objectsToUpdate.Clear();
		
		Camera camera = Camera.main;
		Vector3 bottomLeft = camera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
        Vector3 topRight = camera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		
		
		Vector3 screenSize = topRight - bottomLeft;
		
			
		
		// Two tiles beyond the view are added per axis. A 480 by 270 view gives 9 by 6 tiles, with
		// offsets of 4 and 3 after integer division, so the top-left tile sits at camera plus
		// (-256, 192).
		int widthOfTilesNeeded = 2 + Mathf.FloorToInt(screenSize.x / 64f);
		int heightOfTilesNeeded = 2 + Mathf.FloorToInt(screenSize.y / 64f);
		
		float xOffset = widthOfTilesNeeded / 2;
		float yOffset = heightOfTilesNeeded / 2;
		
		Vector3 topLeft = camera.transform.position + new Vector3(-(xOffset*64f), (yOffset * 64f), 0);
		
		topLeft.z = 0;
		
		// Row i steps 64 down and column j steps 64 right from topLeft; pushForward places the
		// tiles at z -198 instead of 0.
		for(int i = 0; i < heightOfTilesNeeded; i++){
			for(int j = 0; j < widthOfTilesNeeded; j++){
				//Instantiate background prefabs
				
				GameObject backgroundContainer = Instantiate(transitionPrefab, topLeft + new Vector3(j * 64f, -(i * 64f), pushForward ? -198f : 0), Quaternion.identity);
            	backgroundContainer.transform.parent = this.transform;
				if(index != -1){
				backgroundContainer.GetComponent<SpriteRenderer>().sprite =animationSprites[index];
				}
				objectsToUpdate.Add(backgroundContainer);
			}
		}
	}
	
	public void removeTiles(){
		for(int i = objectsToUpdate.Count-1 ; i >= 0; i--){
			Destroy(objectsToUpdate[i].gameObject);
		}
		objectsToUpdate.Clear();
        // canPressCOG is set only when UpdateChecker reports no popup shown on start.
        if(!UpdateChecker.instance.ShowingPopupOnStart)
        {
            Globals.canPressCOG = true;
        }
	}
	
	public void finished(){
		
		if(destroyOnComplete){

			// Tiles are destroyed half a second later, so the last frame stays visible meanwhile.
			DOVirtual.DelayedCall(.5f, removeTiles);
			if(callback != null){
				callback();
				// Cleared after use so a later Play doesn't fire the same callback again.
				callback = null;
			}
			if(OnComplete != null){
				OnComplete.Invoke();
			}

		}
	}
	
	public delegate void finishCallback();
}
