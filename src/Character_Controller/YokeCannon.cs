using UnityEngine;
using System.Collections;

/// <summary>
/// Captures the player on trigger entry, holds them 8 units below its pivot, and fires them along
/// the barrel angle on a fresh click.
/// </summary>
public class YokeCannon : MonoBehaviour
{

    private Player _player;
    private bool _canSpin;
    private bool _holdingPlayer;
    private bool _releasingPlayer;
    private bool _oldMouseButton;
    private bool _yBoost;

	// Use this for initialization
	void Start () {
        //Get sprite renderer
        _sr = GetComponent<SpriteRenderer>();
        _index = 0;
        // At 15 fps each frame lasts about 0.067 s.
        _fGap = 1.0f / _fps;
        _t = 0.0f;
        _animate = false;
        _animIn = false;
        _animOut = false;
        _time = 0.0f;
        // Needs non-empty sprite arrays and the face as first child.
        _sr.sprite = barrelSpritesAbsorb[_index];
        _face = transform.GetChild(0).gameObject;
        _face.GetComponent<SpriteRenderer>().sprite = faceSpritesAbsorb[_index];
        //get player through static
        getPlayer();

        _holdingPlayer = false;
        _canSpin = true;

        // Variants are chosen by name substring: 2 reverses spin; 3 to 8 do not spin, 4, 5 and 8
        // add a vertical boost, and 4 to 8 get a fixed angle. Other names keep their scene angle.
        string ThisObject = gameObject.name;
        if (ThisObject.Contains("trap_yolk_cannon_2"))
            _rotDir = -1;

        Vector3 RotIn = transform.eulerAngles;
        if(ThisObject.Contains("trap_yolk_cannon_3"))
        {
            _canSpin = false;
        }
        else if (ThisObject.Contains("trap_yolk_cannon_4"))
        {
            _canSpin = false;
            _yBoost = true;
            RotIn.z = 270.0f;
        }
        else if (ThisObject.Contains("trap_yolk_cannon_5"))
        {
            _canSpin = false;
            _yBoost = true;
            RotIn.z = 90.0f;
        }
        else if (ThisObject.Contains("trap_yolk_cannon_6"))
        {
            _canSpin = false;
            RotIn.z = 180.0f;
        }
        else if (ThisObject.Contains("trap_yolk_cannon_7"))
        {
            _canSpin = false;
            RotIn.z = 45.0f;
        }
        else if (ThisObject.Contains("trap_yolk_cannon_8"))
        {
            _canSpin = false;
            _yBoost = true;
            RotIn.z = 305.0f;
        }
        transform.eulerAngles = RotIn;
        // Baseline for the boost; FixedUpdate resets it each step before the path move.
        deltaPos = transform.localPosition;
	}

    void getPlayer()
    {
        _player = Player.instance;
    }

    Vector3 deltaPos ;

    void FixedUpdate ()
    {
        deltaPos = this.transform.localPosition;
        OnPath path = this.GetComponent<OnPath>();
        if (path != null && path.path != null && path.path.speed != 0)
        {
            Vector3 pos = new Vector3(path.path.getPosition().x, path.path.getPosition().y, 0);
            // True only for NaN, since NaN never equals itself.
            if (pos.x != pos.x)
            {
                Debug.Log("NAN1");
                pos.x = -1000;
            }
            if (pos.y != pos.y)
            {
                Debug.Log("NAN2");
                pos.y = 0;
            }

            this.transform.localPosition = pos;
        }

        if (_animate)
            animateSprites();

        //if the player static var isn't defined yet
        if (_player == null)
        {
            //retry
            getPlayer();
            //break out of this loop
            return;
        }

        // While the player dies the hold is dropped each step so they are not left kinematic.
        if(_player.dying)
        {
            _player.GetComponent<Rigidbody2D>().isKinematic = false;
            _holdingPlayer = false;
            _player.AllowInput = true;
        }

        //Calculate distance between this object and the player object
        float dist = Vector3.Distance(this.transform.position, _player.gameObject.transform.position);

        //if distance is larger than 300
        if (dist > 300)
        {
            //stop this function
            return;
        }

        //if player isn't currently releasing
        if (!_releasingPlayer)
        {
            //This gun can spin
            if (_canSpin)
            {
                //Initialise currently pointed angle
                float ang = transform.eulerAngles.z;

                //Create a copy of the transforms euler angles for the purpose of sending the z angle back to the euler angles
                Vector3 tmp = transform.eulerAngles;

                //Adjust angle pointer by rotation speed
                ang -= _rotDir * _rotSpeed;
                //if angle goes around a full circle
                if (ang > 360)
                {
                    //remove 360 degrees
                    ang -= 360;
                }
                //if angle goes negative on a reverse direction
                else if(ang < 0)
                {
                    //add 360 degrees
                    ang += 360;
                }

                //send calculated angle back to the euler angles
                tmp.z = ang;
                // 3 degrees per physics step, 150 per second at 50 steps; spin pauses during the
                // release cooldown.
                transform.eulerAngles = tmp;
            }

            //if player is currently being held
            if (_holdingPlayer)
            {
                // Clicks are ignored for the first 0.1 s after capture.
                if (_warmUp > 0.0f)
                {
                    _warmUp -= Time.deltaTime;
                }
                else
                {
                    jumpDetect();
                }

                // jumpDetect may have released this step; without the check the player would be
                // pinned and made kinematic again.
                if(!_releasingPlayer)
                {
                    Vector3 tmp = transform.position;
                    tmp.y -= 8.0f;
                    _player.gameObject.transform.position = tmp;
                    _player.GetComponent<Rigidbody2D>().isKinematic = true;
                }
            }
        }

        //if in releasing state
        else
        {
            // Captures stay blocked for 0.5 s; dust is emitted during the first 0.25 s.
            if (_coolDown > 0)
            {
                _coolDown -= Time.deltaTime;

                if(_coolDown > 0.25f)
                    _player.EmitParticle(_player.dust, 6, Utils.Multiply(new Vector2(2, 4), Mathf.Sign(_player.CurrentHorizontalVel)), new Vector2(-3, -2));
            }
            else
            {
                _releasingPlayer = false;
            }
        }

        //Get quaternions
        Quaternion tmpQ = transform.localRotation;
        //multiply z component by -1
        tmpQ.z *= -1;
        //send modified quaternions back to the face gameobject
        _face.transform.localRotation = tmpQ;
    }

    void jumpDetect()
    {
        //get the player's jump button
        bool mouseDown = Input.GetMouseButton(0);


        // Clicks in the top 22.5% of the screen are ignored, and so is _oldMouseButton, so a press
        // dragged down from there counts as fresh.
        if(Input.mousePosition.y > Screen.height * 0.775f)
        {
            return;
        }

        //if the jump input has just been set to true
        if (mouseDown && !_oldMouseButton)
        {
            releasePlayer();
        }

        //store the current jump variable for next frame
        _oldMouseButton = mouseDown;
    }

    /// <summary>
    /// Force example: at 0 degrees z is 0 and v1Force 1.75, so ang 90 gives about (0, 700); at 90
    /// degrees v1Force is 1.5 and ang 180 gives about (-400, 0).
    /// </summary>
    void releasePlayer()
    {
        _player.GetComponent<Rigidbody2D>().isKinematic = false;
        SoundManager.instance.playSound("yolk_fire", 0.8f);
        Shake.Instance.DoShakeRotation (0.2f, 3.0f, 100);
        animateOut();

        addGunFlash();

        //Set releasing to true
        _releasingPlayer = true;

        //Set holding player to false
        _holdingPlayer = false;

        _player.periodicFootDust.Play(true);

        _coolDown = 0.5f;

        //get euler angles of the cannon
        Vector3 angles = transform.eulerAngles;
        //Get euler angles in an easier to handle float
        float z = angles.z;
        //If the angle is greater than 180
        if (z > 180)
        {
            //Convert to -180 to 180 notation
            z -= 360;
        }
        //Get the absolute value, and then normalise between 0 and 1
        z = Mathf.Abs(z) / 360;
        //Get First vector force constant
        float v1Force = roundToDecimalPlace(1.75f - z, 2);
        //Degrees I've measured this gun to be at 90 degrees when firing forwards. And 45 degrees from the ground when firing straight up
        float ang = roundToDecimalPlace(angles.z + 90, 2);
        //If rotating, remove an adjustment vector to account for the barrel's rotation
        if (_canSpin)
        {
            // Offsets the angle by one further 3-degree spin step.
            ang -= (_rotDir) * _rotSpeed;
        }
        //Get vector created from ang and v1Force constants
        Vector2 v = vectorFromAngle(ang, _releaseVelocity, _releaseVelocity * v1Force);
        if(_yBoost)
        {
            float yDiff = transform.localPosition.y - deltaPos.y;

            // Adds 150 plus 50 per unit moved up this step; moving 0.5 adds 175.
            v.y += 150 + (yDiff * 50);
        }
        // Zero horizontal speed takes the else branch.
        if (v.x > 0)
        {
            _player.leftColliding = true;
            _player.rightColliding = false;
        }
        else
        {
            _player.rightColliding = true;
            _player.leftColliding = false;
        }

        _player.PlayRollingAnimation = true;
        _player.rollingReset();

        StartCoroutine(DelayedVelSet(v));
    }
    IEnumerator DelayedVelSet(Vector2 v)
    {
        // Waits one frame, so any velocity set in between is overwritten.
        yield return 0;

        _player.gameObject.GetComponent<Rigidbody2D>().velocity = v;
    }

    //rounds to a certain amount of decimal places
    float roundToDecimalPlace(float num, int numDecimals)
    {
        //sets the exponent
        float x = Mathf.Pow(10, numDecimals);
        //rounds and divides by the exponent
        return (Mathf.Round(num * x)) / x;
    }

    //Gets an angle in degrees NOT OPTIMIZED
    float degrees(Vector2 va, Vector2 vb)
    {
        return radsToDegrees(rads(va, vb));
    }
    //Gets an angle in radians NOT OPTIMIZED
    float rads(Vector2 va, Vector2 vb)
    {
        return ((Mathf.Atan2(vb.y - va.y, vb.x - va.x)) );
    }
    //converts radians to degrees
    float radsToDegrees(float radians)
    {
        return radians * Mathf.Rad2Deg;
    }
    //Converts degrees to radians
    public float degreesToRads(float degrees)
    {
        // Same as multiplying by Deg2Rad.
        return (degrees / Mathf.Rad2Deg);
    }
    //Gets the X and Y components of the input angle and returns it as a vector
    public Vector2 vectorFromAngle(float angle, float xForce, float yForce)
    {
        // Separate x and y scales make a stretched vector: at 90 degrees x is about 0 and y is
        // yForce.
        float Xadj = Mathf.Cos(degreesToRads(angle)) * xForce;
        float Yadj = Mathf.Sin(degreesToRads(angle)) * yForce;

        return new Vector2(Xadj, Yadj);
    }


    void OnTriggerEnter2D(Collider2D collider)
    {
        // Exact tag match; no capture while holding or cooling down.
        if(collider.tag == "Player" && !_releasingPlayer && !_holdingPlayer)
        {
            animateIn();
            //set holding player state to true
            _holdingPlayer = true;

            _player.periodicFootDust.Play(false);
            //Set warmup timer
            _warmUp = 0.1f;

            //Zero the players velocity
            _player.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            //Prevent player from falling
            _player.AllowInput = false;
            // Jump allowance is refilled on capture.
            _player.JumpAllowance = _player.MaxJumpAllowance;
            SoundManager.instance.playSound("yolk_absorb", 0.8f);
        }
        
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player")
        {
            // Input returns on leaving the trigger, not at release.
            _player.AllowInput = true;
        }
    }




    //Sprite stuff
    
    private SpriteRenderer _sr;
    public Sprite[] faceSpritesAbsorb;
    public Sprite[] faceSpritesFire;
    public Sprite[] barrelSpritesAbsorb;
    public Sprite[] barrelSpritesFire;

    private float _fGap;
    private float _t;

    private int _index;

    private bool _animate, _animIn, _animOut;

    private int _fps = 15;

    private float _timeIn = 5.0f;
    private float _time;

    private GameObject _face;

    //flash anim prefab
    public GameObject blastAnim;

    private int _rotDir = 1;
    /// <summary>
    /// Degrees per physics step.
    /// </summary>
    private float _rotSpeed = 3;
    private float _releaseVelocity = 400;
    private float _warmUp = 0.1f;
    /// <summary>
    /// Seconds before a new capture.
    /// </summary>
    private float _coolDown = 0.5f;

    //Adds a gun blast animating object to the screen
    void addGunFlash()
    {
        GameObject tmp_flash = Instantiate(blastAnim);
        Vector3 pos = transform.position;
        Vector3 ang = transform.eulerAngles;

        // At 0 degrees this vector is (0, -22), so the flash sits 22 units above the pivot,
        // parented so it follows the cannon.
        Vector2 vel = vectorFromAngle(ang.z - 90, 22);

        pos.x -= vel.x;
        pos.y -= vel.y;

        tmp_flash.transform.position = pos;
        tmp_flash.transform.eulerAngles = ang;

        tmp_flash.transform.parent = transform;

    }


    void animateIn()
    {
        _animIn = true;
        _animate = true;
    }
    void animateOut()
    {
        _animIn = false;
        // animateIn does not reset the index and relies on it already being 0.
        _index = 0;
        _animOut = true;
        _animate = true;
    }

    //Returns the X and Y components of a vector given a input angle and a single float used to show how far the angled vector goes
    Vector2 vectorFromAngle(float angle, float dist)
    {
        float Xadj = Mathf.Cos(degreesToRads(angle)) * dist;
        float Yadj = Mathf.Sin(degreesToRads(angle)) * dist;

        return new Vector2(Xadj, Yadj);
    }

    void animateSprites()
    {
        bool frameChanged = false;

        _t -= Time.fixedDeltaTime;

        while (_t < 0.0f)
        {
            _t += _fGap;
            _index += 1;
            frameChanged = true;
        }

        if (frameChanged)
        {
            if (_animIn)
            {
                // Only the barrel array length is checked, so the face arrays must be at least as
                // long.
                if (_index >= barrelSpritesAbsorb.Length)
                {
                    _index = 0;
                    _animate = false;
                    _animIn = false;
                }
                _face.GetComponent<SpriteRenderer>().sprite = faceSpritesAbsorb[_index];
                _sr.sprite = barrelSpritesAbsorb[_index];
            }
            else
            {
                if (_index >= barrelSpritesFire.Length)
                {
                    _index = 0;
                    _animate = false;
                    _animOut = false;
                }
                _face.GetComponent<SpriteRenderer>().sprite = faceSpritesFire[_index];
                _sr.sprite = barrelSpritesFire[_index];
            }
        }
    }
}
