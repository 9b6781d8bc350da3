/*
 * Plays a sprite array as a flipbook by working out the current frame from the time since a stored
 * start time. The clock is either level time or real time since startup. Init or Reset sets the
 * start time. UpdateAnimation, IsFinished and IsFinishing then read that clock, and the
 * setAnimationToFrame methods move the start time to jump to a given frame.
 */
using System;
using UnityEngine;

public class FrameAnimation  {
	
	private Sprite[] sprites;
	private float framesPerSecond;
	
	private float startTime;
	private bool loop;
	
	private int index;
	
	private float offset;
	
	private bool useRealTime;
	
	public bool Looping{
		get{ return loop;}
	}
	
	public int Index{
		get{return index;}
	}
	
	
	public FrameAnimation(){
		
	}
		

	
	/// <summary>
	/// Takes the start time from whichever clock useRealTime selects, and this overload keeps the
	/// flag from any earlier call. Setting lastIndex to -1 makes the next renderer update assign a
	/// sprite.
	/// </summary>
	public void Init(Sprite[] sprites, float framesPerSecond, bool loop = false){
		this.sprites = sprites;
		this.framesPerSecond = framesPerSecond;
		this.loop = loop;
		lastIndex = -1;
		startTime = Time.timeSinceLevelLoad;
		if (useRealTime) {
			startTime = Time.realtimeSinceStartup;
		}
	}
	
	/// <summary>
	/// Sets the clock flag before delegating, so the start time comes from the matching clock.
	/// </summary>
	public void Init(Sprite[] sprites, float framesPerSecond, bool loop, bool useRealTime){
		this.useRealTime = useRealTime;
		Init (sprites, framesPerSecond, loop);
	}
	
	public void UpdateAnimation() {
		float elapsedTime = Time.timeSinceLevelLoad - startTime + offset;
		if (useRealTime) {
			elapsedTime = Time.realtimeSinceStartup - startTime + offset;
		}
		// The frame is elapsed seconds times the rate, truncated: 0.5 s at 12 fps gives index 6. A
		// non-looping animation past its end keeps the unwrapped index; otherwise the index wraps.
		index = (int)(elapsedTime * framesPerSecond);
		if (!loop && index >= sprites.Length) return;
		index = index % sprites.Length;
	}
	
	/// <summary>
	/// Any frameToHold other than -1 shows that frame at once and leaves index and timing alone.
	/// </summary>
	public void UpdateAnimation(SpriteRenderer renderer, int frameToHold = -1) {
		if (frameToHold != -1) {
			renderer.sprite = sprites[frameToHold];
			return;
		}
		float elapsedTime = Time.timeSinceLevelLoad - startTime + offset;
		if (useRealTime) {
			elapsedTime = Time.realtimeSinceStartup - startTime + offset;
		}
		index = (int)(elapsedTime * framesPerSecond);
		if (index < 0) index = 0;
		// Non-looping animations clamp to the last frame and skip the sprite write while the
		// frame, tracked by lastIndex, is unchanged.
		if (!Looping) {
			if (index > sprites.Length - 1){ 
				index = sprites.Length - 1;
			}
			if (index == lastIndex){
				return;
			}
			lastIndex = index;
		}
		if (!loop && index >= sprites.Length) return;
		index = index % sprites.Length;
	
		renderer.sprite = sprites[index];
	}
	
	public void Animate(SpriteRenderer renderer, int index){
		if (index < 0) index = 0;
		this.index = index % sprites.Length;
		renderer.sprite = sprites[this.index];
	}
	
	/// <summary>
	/// Unlike UpdateAnimation, this ignores offset; a looping animation never reports finished.
	/// </summary>
	public bool IsFinished(){
		if (loop) return false;
		float elapsedTime = Time.timeSinceLevelLoad - startTime;
		if (useRealTime) {
			elapsedTime = Time.realtimeSinceStartup - startTime;
		}
		int newIndex = (int)(elapsedTime * framesPerSecond);
		if (newIndex >= sprites.Length) return true;
		return false;

	}
	
	public bool IsFinishing(){
		if (loop) return false;
		float elapsedTime = Time.timeSinceLevelLoad - startTime;
		if (useRealTime) {
			elapsedTime = Time.realtimeSinceStartup - startTime;
		}
		int newIndex = (int)(elapsedTime * framesPerSecond);
		if (newIndex == sprites.Length -1) return true;
		return false;
	}
	
	public void Reset(){
		lastIndex = -1;
		startTime = Time.timeSinceLevelLoad;
		if (useRealTime) {
			startTime = Time.realtimeSinceStartup;
		}
	}
	
	
	public int getIndex(){
		return index;
	}
	
	
	public void setFrameOffset(float offset){
		this.offset = offset;	
	}

	/// <summary>
	/// Works backwards to the start time so that elapsed time equals frame / fps. For example,
	/// frame 3 at 10 fps gives an index of 3 on the next update.
	/// </summary>
	public void setAnimationToFrame(float frame) {
		startTime = Time.timeSinceLevelLoad + offset - (frame)/framesPerSecond;
		if (useRealTime) {
			startTime = Time.realtimeSinceStartup + offset - (frame)/framesPerSecond;
		}
	}
	
	public void setAnimationAndSpriteToFrame(SpriteRenderer renderer, float frame) {
		startTime = Time.timeSinceLevelLoad + offset - (frame)/framesPerSecond;
		if (useRealTime) {
			startTime = Time.realtimeSinceStartup + offset - (frame)/framesPerSecond;
		}
		renderer.sprite = sprites[(int)frame];

	}
	
	public void setFramerate(float fps){
		framesPerSecond = fps;
	}
	
	private int lastIndex;
	
}
