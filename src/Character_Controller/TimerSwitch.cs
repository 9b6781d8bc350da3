/*
 * A player collision starts the switch animation at 12 fps. At frame 3 the switch disables its
 * collider and broadcasts timeTilesActivate to its parent's hierarchy. At frame 6 it halts,
 * pressed in, until timeSwitchReactivate resumes it to the last sprite and re-arms it.
 */
using UnityEngine;

public class TimerSwitch : MonoBehaviour {

    public Sprite[] sprites;

    private SpriteRenderer _sr;

    private float _fGap;
    private float _t;

    private int _index;

    private bool _animate, _pushIn, _pushOut;

    private int _fps = 12;

    private float _timeIn = 5.0f;
    private float _time;

    // Use this for initialization
    void Start () {
        _sr = GetComponent<SpriteRenderer>();

        _index = 0;
        _fGap = 1.0f / _fps;
        _t = 0.0f;
        _animate = false;
        _pushIn = false;
        _pushOut = false;
        _time = 0.0f;
    }
	
	void Update () {
        
        if(_animate)
            animateSprites();
	}

    void animateSprites()
    {
        bool frameChanged = false;

        _t -= Time.deltaTime;

        while (_t < 0.0f)
        {
            _t += _fGap;
            _index += 1;
            frameChanged = true;
        }

        if (_index >= sprites.Length)
        {
            _index = 0;
            _animate = false;
            _pushOut = false;
        }

        if (frameChanged)
        {
            if(_index == 3)
            {
                // The sounds in activateTiles play only while _pushIn is false, which is once per
                // press.
                activateTiles();
            }

            if (_index == 6)
            {
                _pushIn = false;
                _animate = false;
                // The leftover _t is kept, so a resume continues from index 6.
                _time = _timeIn;
            }
            _sr.sprite = sprites[_index];
        } 
    }

    void activateTiles()
    {

        if (!_pushIn)
        {
            SoundManager.instance.playSound("timerswitch", 0.8f);
            SoundManager.instance.playSound("tick", 0.8f);
        }
        _animate = true;
        _pushIn = true;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        transform.parent.BroadcastMessage("timeTilesActivate", SendMessageOptions.DontRequireReceiver);
    }

    public void timeSwitchReactivate()
    {
        _pushOut = true;
        _animate = true;
        // The collider comes back now, but the guard in OnCollisionEnter2D blocks a new press
        // until the push-out finishes.
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        _animate = true;
        SoundManager.instance.playSound("timerswitch_reset", 0.8f);
    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.tag.Contains("Player"))
        {
            // While the switch is halted at frame 6, its collider is already disabled, so no
            // collision can reach this check.
            if (_animate)
                return;

            activateTiles();
        }
    }
}
