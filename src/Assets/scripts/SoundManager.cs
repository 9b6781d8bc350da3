/*
 * Persistent audio singleton. Music plays on this object's own AudioSource, and sound effects
 * rotate over channelCount AudioSources created on a child object. Clips are looked up by name in
 * the inspector lists. A sound plays only if sfx is enabled, the same clip didn't start in the
 * last four frames, and the next channel is idle. Music fades are stepped per frame in Update,
 * while ducking, pitch reset and delayed playback use coroutines. Both enable flags persist in
 * PlayerPrefs and are read in Awake, so the object must wake before any other call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SoundManager : MonoBehaviour {
	
	[System.Serializable]
	public class MusicItem {
		public string name;
		public AudioClip clip;
	}
	
	public static SoundManager instance;
	
	[Header ("MUSIC")]
	public List<MusicItem> musicItems;
	public bool musicIsPlaying = false;
	public int musicEnabled = 1;
	
	[Header ("SOUNDS")]
	public int channelCount = 8;
	public List<MusicItem> soundItems;
	public int sfxEnabled = 1;

	protected List<AudioSource> audioSources;
	protected AudioSource musicAudioSource;
	private bool musicFadingOut = false;
	private float musicCurrentVolume = 1f;
	private float fadeTarget = 1f;
	protected AudioClip lastSoundPlayed;
	protected int lastSoundTimer;
	protected int indexSound = 0;
	void Awake () {
		// Only the first instance sets up; any later one returns here, leaving instance and its
		// channels as they were.
		if ( instance != null ) {
			return;
		}
		instance = this;
				
		// create music source
		musicAudioSource = GetComponent<AudioSource>();
		// Needs at least one music item and an AudioSource on this object; the first track is only
		// assigned here, not played.
		musicAudioSource.clip = musicItems[0].clip;
		
		// create audio sources
		audioSources = new List<AudioSource>();
		GameObject channelsGO = new GameObject( "Channels" );
		channelsGO.transform.SetParent( transform );
		// All channels sit on one child object, so a single GetComponents call collects them as
		// indices 0 to channelCount-1.
		for ( int i = 0; i < channelCount; i++ ) {
			channelsGO.AddComponent<AudioSource>();
		}
		audioSources.AddRange( channelsGO.GetComponents<AudioSource>() );
		
		DontDestroyOnLoad(this.gameObject);
		
		// A missing key is written as 1, so music and sound start enabled on first launch.
		if(!PlayerPrefs.HasKey("music enabled")){
			musicEnabled = 1;
			PlayerPrefs.SetInt("music enabled", musicEnabled);
		}else{
			musicEnabled = PlayerPrefs.GetInt("music enabled");
		}
		if(!PlayerPrefs.HasKey("sfx enabled")){
			sfxEnabled = 1;
			PlayerPrefs.SetInt("sfx enabled", sfxEnabled);
		}else{
			sfxEnabled = PlayerPrefs.GetInt("sfx enabled");
		}
	}
	
	void Update () {
		// Counts frames since the last sound started; playSound compares it with 4 to drop rapid
		// repeats of the same clip.
		lastSoundTimer++;
		if ( musicFadingOut )
		{
			// The fade runs per frame, not per second: from 1.0 toward a target of 0 the volume is
			// 0.04 after 12 frames and is clamped to 0 on the 13th, after which stopMusic runs.
			musicCurrentVolume -= 0.08f;
			if ( musicCurrentVolume <= fadeTarget ) {
				musicCurrentVolume = fadeTarget;
				musicFadingOut = false;
				if ( fadeTarget <= 0 ) stopMusic();
			}
			musicAudioSource.volume = musicCurrentVolume;
		}
	}
	
	public void playSound( string clipName, float v = 0.8f, bool loop = false, float duck_music = 1.0f ) {
		// Forwards to the full overload with a pitch shift of 0 and priority 128.
		playSound( clipName,0, v, loop, duck_music, 128);
	}

	public void playSoundInRange( string clipName, Vector3 pos, float v = 0.8f, bool loop = false, float duck_music = 1.0f, bool check_x = true) {
		// Plays only when pos.y lies strictly between camera y minus and plus orthographicSize;
		// check_x adds the GameCamera isOnOtherScreen test.
		if(pos.y < Camera.main.transform.position.y + Camera.main.orthographicSize){
			if(pos.y > Camera.main.transform.position.y - Camera.main.orthographicSize){
				if(check_x){	
					if(!Camera.main.GetComponent<GameCamera>().isOnOtherScreen()){
						playSound(clipName, v, loop, duck_music);
					}
				}else{
						playSound(clipName, v, loop, duck_music);
				}	
			}
		}
	}

	public void playPitchedSoundInRange( string clipName, Vector3 pos, float Pitch, float v = 0.8f, bool loop = false, float duck_music = 1.0f, bool check_x = true) {
		// Same visibility checks as playSoundInRange, with Pitch passed on as the channel's pitch
		// shift.
		if(pos.y < Camera.main.transform.position.y + Camera.main.orthographicSize){
			if(pos.y > Camera.main.transform.position.y - Camera.main.orthographicSize){
				if(check_x){	
					if(!Camera.main.GetComponent<GameCamera>().isOnOtherScreen()){
						playSound(clipName, Pitch, v, loop, duck_music, 128);
					}
				}else{
						playSound(clipName, Pitch, v, loop, duck_music, 128);
				}	
			}
		}
	}

	public void playPitchedSoundInRangeWithoutCooldown( string clipName, Vector3 pos, float Pitch, float v = 0.8f, bool loop = false, float duck_music = 1.0f, bool check_x = true) {
		// Same checks again, but routed to playSoundWithoutCooldown so rapid repeats of one clip
		// are not dropped.
		if(pos.y < Camera.main.transform.position.y + Camera.main.orthographicSize){
			if(pos.y > Camera.main.transform.position.y - Camera.main.orthographicSize){
				if(check_x){	
					if(!Camera.main.GetComponent<GameCamera>().isOnOtherScreen()){
						playSoundWithoutCooldown(clipName, Pitch, v, loop, duck_music, 128);
					}
				}else{
						playSoundWithoutCooldown(clipName, Pitch, v, loop, duck_music, 128);
				}	
			}
		}
	}
	public void playSoundLooped( string clipName, float time, float volume = 0.8f) {
		// The index is read before playSound advances it, so the delayed stop later addresses that
		// index.
		int channelIndex = indexSound;
		playSound(clipName, volume, true);
		StartCoroutine(stopSoundDelayed(time, channelIndex));
	}
	
	
	IEnumerator stopSoundDelayed(float delay, int index){
		yield return new WaitForSeconds(delay);
		if(audioSources[index].isPlaying)
			audioSources[index].Stop ();
	}
	
	public void stopSound( string clipName, bool stopAll = false ) {
		AudioClip clip = FetchSound(clipName);
		if ( clip != null ) {
			// Matches by clip name and only among playing channels; without stopAll, only the
			// first match is stopped.
			string checkName = clip.name;
			for ( int i = 0; i < audioSources.Count; i++ ) {
				if ( audioSources[i].clip != null && audioSources[i].clip.name == checkName && audioSources[i].isPlaying) {
					audioSources[i].Stop ();
					audioSources[i].loop = false;
					if ( !stopAll ) break;
				}
			}
		}
	}

	public void playSound( string clipName, float pitchShift,  float v, bool loop = false, float duck_music = 1.0f,  int priority = 128) {
		// With sfx disabled the request returns before any channel or cooldown state changes.
		if(sfxEnabled == 0) return;
		AudioClip clip = FetchSound(clipName);
		if ( clip != null ) {
			// The same clip is dropped if it started fewer than 4 frames ago, going by
			// lastSoundTimer.
			if(clip == lastSoundPlayed && lastSoundTimer < 4){
				return;
			}
			// A busy channel is not taken over: the sound is skipped, but the index still advances
			// below.
			if ( !audioSources[indexSound].isPlaying ) {
				audioSources[indexSound].volume = v;
				audioSources[indexSound].clip = clip;
				audioSources[indexSound].loop = loop;
				// Ducking sets the music volume to duck_music; after the clip's length
				// RestoreMusicVolume sets it to 1.0, not back to the earlier volume.
				if ( musicIsPlaying && duck_music < 1.0f ) {
					musicAudioSource.volume = duck_music;
					StartCoroutine( RestoreMusicVolume(clip.length) );
				}
				audioSources[indexSound].priority = priority;
				float pitch = audioSources[indexSound].pitch;
				// The shift is added to the channel's current pitch, and resetPitch sets it back
				// to 1.0 after the clip's length.
				audioSources[indexSound].pitch+= pitchShift;
				audioSources[indexSound].Play();
				StartCoroutine(resetPitch(indexSound, clip.length));
				lastSoundPlayed = clip;
				lastSoundTimer = 0;
			}
			// Round-robin: with 8 channels, index 7 wraps to 0.
			indexSound = ++indexSound % channelCount;
		}
	}

	/// <summary>
	/// Same steps as playSound but without the four-frame repeat check; it still resets
	/// lastSoundTimer.
	/// </summary>
	public void playSoundWithoutCooldown( string clipName, float pitchShift,  float v = 0.8f, bool loop = false, float duck_music = 1.0f,  int priority = 128) {
		if(sfxEnabled == 0) return;
		AudioClip clip = FetchSound(clipName);
		if ( clip != null ) {
			if ( !audioSources[indexSound].isPlaying ) {
				audioSources[indexSound].volume = v;
				audioSources[indexSound].clip = clip;
				audioSources[indexSound].loop = loop;
				if ( musicIsPlaying && duck_music < 1.0f ) {
					musicAudioSource.volume = duck_music;
					StartCoroutine( RestoreMusicVolume(clip.length) );
				}
				audioSources[indexSound].priority = priority;
				float pitch = audioSources[indexSound].pitch;
				audioSources[indexSound].pitch+= pitchShift;
				audioSources[indexSound].Play();
				StartCoroutine(resetPitch(indexSound, clip.length));
				lastSoundPlayed = clip;
				lastSoundTimer = 0;
			}
			indexSound = ++indexSound % channelCount;
		}
	}

	//WARNING: Breaks if channel taken up before resetting!
	IEnumerator resetPitch(int audioIndex, float delay){
		yield return new WaitForSeconds(delay);
		audioSources[audioIndex].pitch = 1.0f;
	}

	public void playDelayedSound( string clipName, float delay, float v = 0.8f, bool loop = false, float duck_music = 1.0f ) {
		// delaySound waits and then goes through playSound, so the sfx flag and the cooldown are
		// checked when it fires, not now.
		StartCoroutine( delaySound(clipName, delay, v, loop, duck_music)); 
	}
	
	IEnumerator delaySound( string clipName, float delay, float v = 0.8f, bool loop = false, float duck_music = 1.0f  ) {
		yield return new WaitForSeconds(delay);
		playSound(clipName, v, loop, duck_music);
	}
	
	IEnumerator RestoreMusicVolume( float time ) {
		yield return new WaitForSeconds(time);
		musicAudioSource.volume = 1.0f;
	}	 
	
	public void stopSound( AudioClip clip ) {
		// Unlike the name-based overload, this compares clip references, stops every matching
		// channel whether it is playing or not, and clears its clip.
		for ( int i = 0; i < channelCount; i++ ) {
			if ( audioSources[i].clip == clip ) {
				audioSources[i].Stop ();
				audioSources[i].clip = null;
			}
		}
	}
	
	public void stopAllSounds() {
		for ( int i = 0; i < audioSources.Count; i++ ) {
			audioSources[i].Stop();
		}
	}
	
	public void fadeOutAllSounds() {
		for ( int i = 0; i < audioSources.Count; i++ ) {
			// Each channel fades over 0.5 s; playSound sets the volume again on every play, so
			// later sounds can still be heard.
			audioSources[i].DOFade(0f, 0.5f);
		}
	}
	
	public bool playMusic(string musicName, float v = 1.0f, float startTime = 0) {
		AudioClip clip = FetchMusic(musicName);
		if ( clip != null ) {
			// check this is not already the current track playing
			if ( !musicFadingOut && musicIsPlaying && clip == musicAudioSource.clip ) {
				// The same track, already playing and not fading, is not restarted; a fading track
				// can be restarted at volume v.
				return false;
			}
			
			// With music disabled the clip still starts, but at volume 0, so resumeMusic can raise
			// it later.
			if(musicEnabled == 0){
				musicCurrentVolume = 0;
			}else{
				musicCurrentVolume = v;
			}
			
			// play the clip
			musicAudioSource.clip = clip;
			musicAudioSource.volume = musicCurrentVolume;
			musicAudioSource.loop = true;
			// Only a positive start time is applied to the source.
			if(startTime > 0){
				musicAudioSource.time = startTime;
			}
			musicAudioSource.Play();
			musicIsPlaying = true;
			musicFadingOut = false;
			return true;
		}
		return false;
	}
	
	public AudioClip FetchSound( string name ) {
		// Linear search: the first item with a matching name wins, and null means no match, which
		// the play methods treat as nothing to play.
		for ( int i = 0; i < soundItems.Count; i++ ) {
			if ( soundItems[i].name == name ) {
				return soundItems[i].clip;
			}
		}
		return null;
	}
	
	public AudioClip FetchMusic( string name ) {
		for ( int i = 0; i < musicItems.Count; i++ ) {
			if ( musicItems[i].name == name ) {
				return musicItems[i].clip;
			}
		}
		return null;
	}
	
	public void stopMusic() {
		// Only silences the music: it sets the volume to 0 and clears the flags without stopping
		// the source, and it does nothing while music is disabled.
		if(musicEnabled == 0) return;
		musicCurrentVolume = 0;
		musicFadingOut = false;
		musicIsPlaying = false;
		musicAudioSource.volume = musicCurrentVolume;
	}

	public void resumeMusic() {
		// Acts only while musicEnabled is 0 and sets the volume to 0.2; toggleMusic relies on this
		// by calling it before setting the flag to 1.
		if(musicEnabled == 1) return;
		musicCurrentVolume = 0.2f;
		musicFadingOut = false;
		musicIsPlaying = true;
		musicAudioSource.volume = musicCurrentVolume;
	}
	
	public void toggleMusic(){
		if(musicEnabled == 1){
			// stopMusic must run before the flag is cleared, because it returns early once
			// musicEnabled is 0.
			stopMusic();
			musicEnabled = 0;
		}else{
			resumeMusic();	
			musicEnabled = 1;
		}
		PlayerPrefs.SetInt("music enabled", musicEnabled);
	}
	
	public void toggleSound(){
		if(sfxEnabled == 1){
			sfxEnabled = 0;
			fadeOutAllSounds();
		}else{
			sfxEnabled = 1;
		}
		PlayerPrefs.SetInt("sfx enabled", sfxEnabled);
	}
	
	public void fadeOutMusicToTarget(float target) {
		if ( musicEnabled == 0 ) return;
		// Requests are ignored while a fade is running or no music is playing; Update does the
		// stepping.
		if ( !musicFadingOut && musicIsPlaying ) {
			fadeTarget = target;
			musicFadingOut = true;
		}
	}
	
	public void tweenMusicVolume(float target, float duration) {
		if ( musicEnabled == 0 ) return;
		if ( !musicFadingOut && musicIsPlaying ) {
			// DOPause pauses any running tweens on the music source before the new fade starts.
			musicAudioSource.DOPause();
			musicAudioSource.DOFade(target, duration);
		}
	}
	public void tweenLowPass(float target, float duration) {
		if ( musicEnabled == 0 ) return;
		if ( musicIsPlaying ) {
			// Needs an AudioLowPassFilter on this object; the getter and setter look it up again
			// on every tween step.
			DOTween.To(() => GetComponent<AudioLowPassFilter>().cutoffFrequency, x => GetComponent<AudioLowPassFilter>().cutoffFrequency = x, target, duration);
		}
	}
	
	public bool fadeOutMusic() {
		if ( musicEnabled == 0 ) return false;
		if ( !musicIsPlaying ) {
			return false;
		}
		
		// Returns true when a fade to 0 is running, whether it started now or earlier; it returns
		// false when music is disabled or not playing.
		if ( !musicFadingOut ) {
			fadeTarget = 0.0f;
			musicFadingOut = true;
		}
		return true;
	}
}
