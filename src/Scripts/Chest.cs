using UnityEngine;
using DG.Tweening;

/// <summary>
/// A chest is an advert chest, a premium chest or, by default, a fruit-priced chest. iapChest is
/// read only when twoChestRef is null.
/// </summary>
public class Chest : MonoBehaviour {

	[Header("Type of chest")]
	public bool advertChest = false;
	public bool iapChest = false;
	public bool premiumChest = false;

	[Header("Object Refs")]
	public TwoChests twoChestRef;
	public AnimatedElement checkpointUnlockedText;
	

	bool opening = false;
	bool disabled = false;
	bool opened = false;

	public bool denying = false;	// Activated player trys to open. Animates the chest denying the player opening.
	public AnimatedElement denyCrossObject;

	public BoxCollider2D bc;
	public Vector2 newSize;
	public Vector2 newOffset;
	public AnimatedElement confettiTarget;

	public Sprite[] animationSprites;
	public int animationFPS;
	public Sprite[] deniedSprites;
	public int deniedFPS;

	protected FrameAnimation animation  = new FrameAnimation();
	protected FrameAnimation denied     = new FrameAnimation();

	protected SpriteRenderer spriteRenderer;

	public Color oc = Color.white;

	public GameObject fruitSignCost;
	public float wordWobbleHeight = -76;

	/// <summary>
	/// Both this and isOpened report opening, not opened.
	/// </summary>
	public bool Opneing {
		get{return opening;}
	}

	public bool Disabled {
		get{return disabled;}
	}

	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		animation.Init(animationSprites, animationFPS, false);
		denied.Init(deniedSprites, deniedFPS, false);
	}

	void FixedUpdate()
	{
		if(opening == true)
		{
			animation.UpdateAnimation(spriteRenderer);
		}
		else if (denying == true)
		{
			denied.UpdateAnimation(spriteRenderer);
		}


	}

	public bool isOpened()
	{
		return opening;
	}

	public void denyChest()
	{
		if(!opening && !disabled && !opened)
		{
			denying = true;
			denied.Reset();
		}
	}



	public void openChest()
	{
		// A disabled chest only plays the deny effects. The fruit counter flashes red unless this
		// is an advert chest.
		if(!opening && disabled)
		{
            denying = true;
            denied.Reset();

            if (!advertChest)
            {
                flashFruitCounterRed();
            }

            if (denyCrossObject != null)
            {
                denyCrossObject.start();
            }

            SoundManager.instance.playSound("cannot_open_chest", 0.8f, false, 1f);
        }
		if(!opening && !disabled)
		{
			if(twoChestRef != null)
			{
				if(advertChest)
				{
					// Time stays stopped until goBackFromAdvert sets it back to 1.
					Time.timeScale=0;
					if(GameServices.IsVideoAdAvailable())
					{
						SoundManager.instance.tweenMusicVolume(0, 0.3f);
						IcentivizedAdListener.targetChest = twoChestRef;
						Player.instance.skipAdsForFewDeaths=2;
						 
						GameServices.ShowVideoAd();
						
						// The checkpoint counters go up when the ad is shown, not when it
						// finishes.
						Level.instance.numberOfCheckpointsUnlockedByAds++;
						Level.instance.numberOfCheckpointsUnlocked++;
					}
				}
				else if(premiumChest == true)
				{
					SoundManager.instance.playSound("chest_open", 0.8f, false, 1f);
					SoundManager.instance.playDelayedSound("checkpoint_unlock", 0.5f, 0.8f, false, 1f);
					Level.instance.numberOfCheckpointsUnlocked+=1;
					Level.instance.numberOfCheckpointsUnlockedByFruits+=1;
					visualiseOpenChest();
					twoChestRef.unlockCheckpoint();
				}
				else
				{
					if(Player.instance.FruitCount >= Globals.CHECKPOINT_FRUIT_COST)
					{
						// The fruit is spent first. The ad chest is then disabled so the same
						// checkpoint cannot also be unlocked by an ad.
						Player.instance.FruitCount-=Globals.CHECKPOINT_FRUIT_COST;

						twoChestRef.disableAdChest();

						SoundManager.instance.playSound("chest_open", 0.8f, false, 1f);
						SoundManager.instance.playDelayedSound("spend", 0.2f, 0.1f, false, 1f);
						SoundManager.instance.playDelayedSound("checkpoint_unlock", 0.5f, 0.8f, false, 1f);
						Level.instance.numberOfCheckpointsUnlocked+=1;
						Level.instance.numberOfCheckpointsUnlockedByFruits+=1;
						visualiseOpenChest();
						twoChestRef.unlockCheckpoint();

					}
					else
					{
						Debug.Log("NOT ENOUGH FRUITS");
						flashFruitCounterRed();
						SoundManager.instance.playSound("cannot_open_chest", 0.8f, false, 1f);
						// Without enough fruit nothing is charged and the chest stays closed.
						return;
					}
				}
			}
			else if(iapChest)
			{
				Debug.Log ("$$$$$$$$$ IAP $$$$$$$$$");
				visualiseOpenChest();
				
			}
		}
	}

	public void visualiseOpenChest()
	{
		animation.Reset();
		opening = true;
		// Swaps the collider to the open chest's size and offset.
		bc.size = newSize;
		bc.offset = newOffset;
		displayEffects();
	}

	public void displayEffects()
	{
		Shake.Instance.DoShakeRotation(0.2f,3,100);
        ScreenFlash.instance.flashScreen();
		confettiTarget.start();
		
		if(checkpointUnlockedText != null)	
		{
			// The text starts 0.5 s plus 1.3 s after this call, rises to wordWobbleHeight in 0.2
			// s, holds 1.5 s, then drops to -300: 3.7 s in all. Passing false makes the 0.5 s wait
			// follow Time.timeScale.
			Sequence words_seq = DOTween.Sequence();
			words_seq.AppendInterval(1.3f);
			words_seq.AppendCallback(delegate{ checkpointUnlockedText.start();});
			words_seq.Append(checkpointUnlockedText.transform.DOLocalMoveY(wordWobbleHeight, 0.2f));
			words_seq.AppendInterval(1.5f);
			words_seq.Append(checkpointUnlockedText.transform.DOLocalMoveY(-300, 0.2f));
			words_seq.Pause();
			DOVirtual.DelayedCall(0.5f,delegate{words_seq.Play();}, false);
		}
		
		ConfettiManager.instance.explodeConfetti();
		Invoke ("doScreenFlash", 0.5f);
	}


	public void flashFruitCounterRed()
	{
		// Each digit sprite gets its own blink: six 0.05 s tweens with five 0.05 s gaps, 0.55 s.
		// denyChest runs once per digit, and each call restarts the deny animation.
		int count = IngameUI.instance.fruit_count.sprites.Count;
		for(int i = 0; i < count; i+=1 )
		{
			SpriteRenderer sr = IngameUI.instance.fruit_count.sprites[i].GetComponent<SpriteRenderer>();
			Sequence sequence = DOTween.Sequence ();
			sequence.Append(sr.DOColor(Color.red, 0.05f));
			sequence.AppendInterval(0.05f);
			sequence.Append(sr.DOColor(Color.white, 0.05f));
			sequence.AppendInterval(0.05f);
			sequence.Append(sr.DOColor(Color.red, 0.05f));
			sequence.AppendInterval(0.05f);
			sequence.Append(sr.DOColor(Color.white, 0.05f));
			sequence.AppendInterval(0.05f);
			sequence.Append(sr.DOColor(Color.red, 0.05f));
			sequence.AppendInterval(0.05f);
			sequence.Append(sr.DOColor(Color.white, 0.05f));
			denyChest();
		}
	}

	public bool isAdvertChest()
	{
		return advertChest;
	}

	public void disable()
	{
		disabled = true;
	}

	public void doScreenFlash()
	{
		ScreenFlash.instance.flashScreen();
	}

	public void goBackFromAdvert()
	{
		Time.timeScale=1;
	}

	public void enable()
	{
		disabled = false;
	}
}
