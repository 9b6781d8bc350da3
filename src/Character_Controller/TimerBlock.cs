/*
 * Stays hidden and non-solid until a broadcast calls timeTilesActivate. It then plays its sprites
 * at 10 fps, becomes solid at frame 2, holds at 2 fps from frame 5, and resumes full speed at
 * frame 19 or when the player is dying. At frame 21 it turns non-solid and pops. After the last
 * sprite it hides and broadcasts timeSwitchReactivate back through its parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimerBlock : MonoBehaviour {

    public Sprite[] sprites;

    private SpriteRenderer _sr;

    private float _fGap;
    private float _t;

    private int _index;

    private bool _animate;

    private int _fps = 10;

	// Use this for initialization
	void Start () {
        _sr = GetComponent<SpriteRenderer>();

        _index = 0;
        _fGap = 1.0f / _fps;
        _t = 0.0f;
        _sr.sprite = sprites[_index];
        _sr.enabled = false;
        _animate = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
    }

    void FixedUpdate()
    {
        if (_animate)
            animateSprites();
    }

    public void timeTilesActivate()
    {
        _sr.enabled = true;
        _animate = true;

    }

    void changeFrameRate(int fps)
    {
        _fGap = 1.0f / fps;
    }

    void animateSprites()
    {
        bool frameChanged = false;

        _t -= Time.fixedDeltaTime;

        // With _fGap 0.1 and a fixed step of 0.02, a frame advances every 5 steps; at 2 fps, 25
        // steps.
        while (_t < 0.0f)
        {
            _t += _fGap;
            _index += 1;
            frameChanged = true;
        }

        // Resetting before the sprite lookup below keeps sprites[_index] in range.
        if (_index >= sprites.Length)
        {
            _index = 0;
            _animate = false;
            // BroadcastMessage reaches the parent and all its children, including the switch.
            transform.parent.BroadcastMessage("timeSwitchReactivate", SendMessageOptions.DontRequireReceiver);
            _sr.enabled = false;
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }

        if (frameChanged)
        {
            
            if(_index == 2)
            {
                gameObject.GetComponent<BoxCollider2D>().enabled = true;
            }

            if (_index == 5)
            {
                changeFrameRate(2);
            }
            else if (_index == 19 || Player.instance.dying)
            {
                changeFrameRate(_fps);
            }
            else if(_index == 21)
            {
                gameObject.GetComponent<BoxCollider2D>().enabled = false;
                StartCoroutine(playPopSFX());
            }

            _sr.sprite = sprites[_index];
        }
    }
    IEnumerator playPopSFX()
    {
        // The integer Range excludes 40, giving a delay of 0.2 to 0.78 s, which staggers the pops
        // across blocks.
        float w = UnityEngine.Random.Range(10, 40) * 0.02f;
        yield return new WaitForSeconds(w);

        SoundManager.instance.playSound("fruit_collect", UnityEngine.Random.Range(-0.3f, 0.3f));
    }
}
