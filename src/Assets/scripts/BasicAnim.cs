using UnityEngine;

public class BasicAnim : MonoBehaviour
{
    SpriteRenderer _sr;
    public Sprite[] sprites;

    float _fGap; //gap per frame
    float _t = 0f; //cumulative time keeper
    int _index = 0; //current frame in the array

    public bool ignoreDeath = false;

    Player _playerInstance;
    bool _playerFound = false;

    /// <summary>
    /// At 15 fps each frame lasts 1/15 ≈ 0.067 s.
    /// </summary>
    int _fps = 15;

    void Start()
    {
        _sr = gameObject.GetComponent<SpriteRenderer>();

        _index = 0; //starting frame
        _fGap = 1f / _fps; //gap between each frame
        _t = 0; //cumulative t fixed at 0
        _sr.sprite = sprites[_index]; //update the sprite at the current frame

    }

    /// <summary>
    /// Same reset as Start, callable from outside to replay from frame 0.
    /// </summary>
    public void init()
    {
        _sr = gameObject.GetComponent<SpriteRenderer>();

        _index = 0; //starting frame
        _fGap = 1f / _fps; //gap between each frame
        _t = 0; //cumulative t fixed at 0
        _sr.sprite = sprites[_index]; //update the sprite at the current frame
    }


    

    void Update()
    {
        // The player is fetched only on the first Update. If Player.instance is null then, it
        // stays null.
        if (!_playerFound) {
            _playerFound = true;
            _playerInstance = Player.instance;
        }
        animateSprites();

        // Once the player is dying the object is removed, unless ignoreDeath is set.
        if (_playerInstance.dying && !ignoreDeath)
        {
            _playerInstance.removeBasicAnim(this.gameObject);
        }
    }

    void animateSprites()
    {
        bool changeFrame = false;
        _t -= Time.deltaTime;

        // Catches up after slow frames. A 0.2 s frame advances 3 sprites.
        while (_t < 0)
        {
            _t += _fGap;
            _index++;
            changeFrame = true;
        }

        // Past the last sprite the index wraps to 0 and the player removes this object.
        if (_index >= sprites.Length)
        {
            _index = 0;

            //remove the sprite object when it's done
            _playerInstance.removeBasicAnim(this.gameObject);
        }


        if (changeFrame)
        {
            _sr.sprite = sprites[_index];
        }
    }
}
