/*
 * Plays a sprite frame animation on this object's SpriteRenderer by wrapping a FrameAnimation.
 * FixedUpdate advances it each physics step while started is true, or Update does when time is
 * paused and the flag allows it. When a non-looping run finishes, the callback fires once and the
 * renderer may be hidden, the animation reset or the object destroyed. start and stop switch the
 * started flag and, if requested, show or hide the renderer with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedElement : MonoBehaviour {

    public bool ignoreInitStart = false;
	public List<Sprite> animationSprites;
	public int animationFPS;
	public bool looping = true;
	public bool playBackwards = false;
	public bool resetAtEnd = false;
    public bool destroyAtEnd = false;
    public bool disableOnFinish = false;
    public bool useRealTime = false;
	
	public bool disableSpriteRenderererWhenNotActive = false;
	public bool stopOnEnabled = false;
	public bool started = true;

    public bool useNormalUpdateWhenTimeScaleZero = false;

    public AnimatedElement.Callback cb;
	protected FrameAnimation animation = new FrameAnimation();
	protected SpriteRenderer sr = null;
    protected int currentFrame;

	void Start() {
		sr = this.GetComponent<SpriteRenderer> ();
		// The inspector list is reversed in place, so this must happen before init copies it into
		// an array.
		if ( playBackwards ) {
			reverse();
		}
		if ( !ignoreInitStart ) init();

        // Renderer visibility only follows the started flag when this option is on; otherwise it
        // is left as it is.
        if (disableSpriteRenderererWhenNotActive && !started)
        {
            sr.enabled = false;
        }
        else if (disableSpriteRenderererWhenNotActive && started)
        {
            sr.enabled = true;
        }
	}

    public void init()
    {
        if (!useRealTime)
        {
            init(animationSprites.ToArray(), animationFPS, looping);
        }
        else
        {
            init(animationSprites.ToArray(), animationFPS, looping, true);
        }
    }
	
	public void init( Sprite[] sprites , int fps, bool looping ){
		sr = this.GetComponent<SpriteRenderer> ();
		this.looping = looping;
        animation.Init(sprites, fps, looping);
	}

    public void init(Sprite[] sprites, int fps, bool looping, bool realTime)
    {
        sr = this.GetComponent<SpriteRenderer>();
        this.looping = looping;
        animation.Init(sprites, fps, looping, realTime);
    }

    void Update()
    {
        // Unity does not run FixedUpdate while timeScale is 0, so Update steps the animation
        // instead in that case.
        if (useNormalUpdateWhenTimeScaleZero)
        {
            if (Time.timeScale == 0)
            {
                FixedUpdate();
            }
        }
    }

	public void FixedUpdate () {
		if (started) {
			animation.UpdateAnimation ( sr, -1 );
			currentFrame = animation.Index;

			// After the end of a non-looping run this branch runs on every later step, so the
			// callback is cleared to fire only once; resetAtEnd stops further steps by clearing
			// started.
			if ( !looping && animation.IsFinished() ){
                if (cb != null)
                {
                    cb();
                    cb = null;
                }
				if (disableOnFinish){
					sr.enabled = false;
				}
				if ( resetAtEnd ){
					animation.Reset ();
					animation.UpdateAnimation ( sr, -1 );
					started = false;
				}

				if ( destroyAtEnd ){
					Destroy (this.gameObject);
				}
			}

		}
	}

	public void reset(){	
		animation.Reset();
	}

	public void start(){
		reset();
		started = true;
		if ( disableSpriteRenderererWhenNotActive && sr != null ){
			sr.enabled = true;			
		}
	}

	public void start( float starting_frame ){
		reset();
		started = true;
		animation.setAnimationToFrame ( starting_frame );
		if ( disableSpriteRenderererWhenNotActive && sr != null ){
			sr.enabled = true;			
		}
	}

	public void stop(){
		started = false;
		if ( disableSpriteRenderererWhenNotActive && sr != null ){
			sr.enabled = false;			
		}
	}

	public void reverse(){
		animationSprites.Reverse ();
	}

	
	public void setColor ( Color c ){
		sr.color = c;
	}

	public bool isFinished(){
		// A stopped element never reports finished, even if its last run ended.
		if ( !started ) return false;
		return animation.IsFinished ();
	}

	public int getCurrentFrame() {
		return animation.Index;
	}

	void OnEnable(){
		if ( stopOnEnabled ){
			stop ();
			// OnEnable can run before Start has cached the renderer, so sr may still be null here.
			if ( sr != null ){
				sr.sprite = null;
			}
		}
	}

	public void setFrame(SpriteRenderer sr, int i){
		animation.setAnimationAndSpriteToFrame (sr, i);
    }

    public delegate void Callback();
}
