/*
 * Runs a purchase chest: touching it pauses the game and starts the remove-ads purchase, and
 * actuallyOpenChest plays the opening with effects, unlocks the checkpoint and reloads the Level
 * scene. If Globals.removeAdsPrice equals "...", the chest shows as disabled with its
 * no-connection marker, and touching it only plays a denial cross and sound. The chest hands
 * itself and its checkpoint logic to static fields on InAppPurchaseListener before the purchase
 * call.
 */
using UnityEngine;
using DG.Tweening;

public class IAPChest : MonoBehaviour {
	bool opening;
	bool disabled;

	public BoxCollider2D bc;
	public Vector2 newSize;
	public Vector2 newOffset;
	
	public AnimatedElement confettiTarget;
	public Sprite[] animationSprites;
	public int animationFPS;

	public TwoChests checkpointLogic;
	public Sprite disabledChestSprite;
	public GameObject noConnectionObject;
	public AnimatedElement denyCrossObject;

	bool ignoreCollisions = false;
	protected SpriteRenderer spriteRenderer;
	protected FrameAnimation animation = new FrameAnimation();
	protected bool initialised = false;

	/// <summary>
	/// Same value as isOpened; true from actuallyOpenChest on.
	/// </summary>
	public bool Opneing { get { return opening; } }
	public bool Disabled { get { return disabled; } }

	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		animation.Init(animationSprites, animationFPS);
		// A price of "..." disables the chest from the first frame.
		if (Globals.removeAdsPrice == "...") {
			disabled = true;
			spriteRenderer.sprite = disabledChestSprite;
			noConnectionObject.GetComponent<SpriteRenderer>().enabled = true;
		}
	}

	void FixedUpdate () {
		if (opening) {
			animation.UpdateAnimation(spriteRenderer);
		}
	}

	public bool isOpened () {
		return opening;
	}

	public void openChest () {
		if (Globals.removeAdsPrice == "...") {
			if (denyCrossObject != null) denyCrossObject.start();
			SoundManager.instance.playSound("cannot_open_chest", 0.8f);
			return;
		}

		if (opening || disabled || ignoreCollisions) return;

		// Time stops during the purchase; Invoke counts scaled time, so enableCollisions fires
		// only after one second of running game time.
		Time.timeScale = 0;
		InAppPurchaseListener.iapChest = this;
		InAppPurchaseListener.checkpointLogic = checkpointLogic;
		GameServices.RemoveAdsInApp();
		// Blocks repeated calls from further contacts until enableCollisions runs.
		ignoreCollisions = true;
		Invoke("enableCollisions", 1);
	}

	public void enableCollisions () {
		ignoreCollisions = false;
	}

	public void actuallyOpenChest () {
        // opening makes this one-shot, and a disabled chest never opens.
        if (opening || disabled) return;
		animation.Reset();
        opening = true;
        // The collider is swapped for the open chest's size and offset.
        bc.size = newSize;
        bc.offset = newOffset;
		Debug.Log("$$$$$$$$$ IAP $$$$$$$$$");

		Shake.Instance.DoShakeRotation(0.05f * 4, 3f, 100);
		ScreenFlash.instance.flashScreen();
		
		confettiTarget.start();

		ConfettiManager.instance.explodeConfetti();
		unlockCheckpoint();
		// The Level scene reloads 0.1 seconds after the checkpoint unlock.
		DOVirtual.DelayedCall(0.1f, () => {
			Application.LoadLevel("Level");
		});
	}

	public void unlockCheckpoint () {
		checkpointLogic.unlockCheckpoint();
	}

	public void disable () {
		disabled = true;
	}

}
