/*
 * Plays the intro movie clip with sound effects timed against it, then loads the title screen.
 * Start schedules the sounds on a DOTween sequence and subscribes to the clip's stop event. When
 * the clip stops, a coroutine waits one second and loads the title screen unless a press has
 * already done so. Holding the primary mouse button kills every tween, the pending sound callbacks
 * included, and loads the title screen at once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using GAF.Core;

public class Intro : MonoBehaviour {

    GAFBakedMovieClip clip;

    bool shouldAutoLoad = true;
    void Start()
    {
        CreateSoundSequence();
        clip = GetComponent<GAFBakedMovieClip>();
        clip.on_stop_play += Callback;
        Globals.secondRun = true; //hack: set to true to prevent level from appearing too far from ground when restarted due to splashscreen being too bright
    }

    void CreateSoundSequence()
    {
        // Each callback is inserted at an absolute time in seconds from the start of the sequence,
        // so the order of the inserts does not matter.
        Sequence seq = DOTween.Sequence();
        seq.InsertCallback(0.9f, () => { SoundManager.instance.playSound("jump",0.8f,false,1); }); 
        seq.InsertCallback(1.25f, () => { SoundManager.instance.playSound("jump", 0.8f, false, 1); }); 
        seq.InsertCallback(1.6f, () => { SoundManager.instance.playSound("jump", 0.8f, false, 1); });

        seq.InsertCallback(2.75f, () => { SoundManager.instance.playSound("jump1", 0.8f, false, 1); });
        
        seq.InsertCallback(3.4f, () => { SoundManager.instance.playSound("jump", 0.8f, false, 1); });
        seq.InsertCallback(3.75f, () => { SoundManager.instance.playSound("jump", 0.8f, false, 1); });
        seq.InsertCallback(4.1f, () => { SoundManager.instance.playSound("jump", 0.8f, false, 1); });
        seq.InsertCallback(4.45f, () => { SoundManager.instance.playSound("jump", 0.8f, false, 1); });

        seq.InsertCallback(5f, () => { SoundManager.instance.playSound("skull_lock", 0.8f, false, 1); });
        seq.InsertCallback(5.3f, () => { SoundManager.instance.playSound("fall",0.8f,false,1); });
        
        seq.InsertCallback(6.2f, () => { SoundManager.instance.playSound("ralnozo", 0.8f, false, 1); });
    }

    void Update () {
	    if(Input.GetMouseButton(0))
        {
            // Cleared so the delayed load after the clip stops does not load the title screen a
            // second time.
            shouldAutoLoad = false;
            // Killing all tweens keeps queued sound callbacks from firing after the scene change.
            DOTween.KillAll(false);
            Application.LoadLevel("TitleScreen");
        }
	}


    void OnDestroy()
    {
        // Unsubscribing stops the clip from calling into this component once it is destroyed.
        clip.on_stop_play -= Callback;
    }

    void Callback(GAFInternal.Core.IGAFMovieClip _Clip)
    {
        Debug.Log("Loading title screen..." + Application.bundleIdentifier);
        // The load runs one second after the clip stops, through Delay.
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1);
        if (shouldAutoLoad)
        {
            Application.LoadLevel("TitleScreen");
        }
    }
}
