using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Plays a crowd cheer by crossfading from a fade-in source to a looping source.
/// </summary>
public class CrowdCheerStart : MonoBehaviour
{   
    private AudioSource fadeInSouce;
    private AudioSource loopSource;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Waits one second, then crossfades over one second from the fade-in source to the looping
    /// one.
    /// </summary>
    IEnumerator DelayedLoopPlay() {
        yield return new WaitForSeconds(1);
        loopSource.Play();
        loopSource.loop = true;

        loopSource.DOFade(1f, 1);
        fadeInSouce.DOFade(0f, 1);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
