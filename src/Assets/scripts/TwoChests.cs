/*
 * Controls the look and state of the ad chest and the fruit chest, along with checkpoint
 * unlocking. The enable and disable methods call Chest.enable or Chest.disable, swap the chest,
 * neon and roof-tile sprites between their lit and unlit sets, and tint the signs. The query
 * methods pass straight through to each Chest. unlockCheckpoint shows the flags, hides the
 * checkpoint arrow, registers the checkpoint with Level and marks the door as unlocked.
 */
using UnityEngine;

public class TwoChests : MonoBehaviour {
	public bool checkpointUnlocked;
	public bool premiumRoom;

    public Chest adChest;
    public SpriteRenderer adLight;
    public SpriteRenderer[] adRoofTiles;
    public SpriteRenderer adChestSign;
    public SpriteRenderer adChestNoAdsSign;

    public Chest fruitChest;
    public SpriteRenderer fruitLight;
    public SpriteRenderer[] fruitRoofTiles;
    public SpriteRenderer fruitChestSign;
	public SpriteRenderer fruitChestFruit;

	public FlagController flagController;

    public Sprite unlitRoofTile, unlitNeon, unlitChest;
    public Sprite litRoofTile, litNeon, litChest;
	public GameObject fruitPriceSign;
    public Door door;
    public Color textDisabledColor;

    /// <summary>
    /// The disabled tint halves RGB at full alpha; the white enabledColor leaves sprites untinted.
    /// </summary>
    private Color disabledColor = new Color(.5f, .5f, .5f, 1f);
    private Color enabledColor = new Color(1f, 1f, 1f, 1f);

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void disableAdChest()
    {
        adChest.disable();
        adChest.GetComponent<SpriteRenderer>().sprite = unlitChest;
        adLight.sprite = unlitNeon;
        // The neon animation is stopped so it does not replace the unlit sprite.
        adLight.GetComponent<AnimatedElement>().enabled  = false;
        for (int i = 0; i < adRoofTiles.Length; i++)
        {
            adRoofTiles[i].sprite = unlitRoofTile;
        }
        adChestSign.color = disabledColor;
    }

    public void disableFruitChest()
    {
        fruitChest.disable();
        fruitChest.GetComponent<SpriteRenderer>().sprite = unlitChest;
        fruitLight.sprite = unlitNeon;
        fruitLight.GetComponent<AnimatedElement>().enabled = false;
        for (int i = 0; i < fruitRoofTiles.Length; i++)
        {
            fruitRoofTiles[i].sprite = unlitRoofTile;
        }
        fruitChestSign.color = disabledColor;
		fruitChestFruit.color = disabledColor;
		NumberComponent num = fruitPriceSign.GetComponent<NumberComponent>();
		// The fruit price digits are greyed one by one with textDisabledColor.
		for (int i = 0; i < num.sprites.Count; i ++) {
			SpriteRenderer s = num.sprites[i].GetComponent<SpriteRenderer>();
			s.color = textDisabledColor;
		}
    }

	public bool isFruitChestOpened() {
		return fruitChest.isOpened();
	}

	public bool isAdChestOpened() {
		return adChest.isOpened();
	}

	public bool isFruitChestDisabled() {
		return fruitChest.Disabled;
	}

	public bool isAdChestDisabled() {
		return adChest.Disabled;
	}

    public void enableFruitChest()
    {
        fruitChest.enable();
        fruitChest.GetComponent<SpriteRenderer>().sprite = litChest;
        fruitLight.sprite = litNeon;
        fruitLight.GetComponent<AnimatedElement>().enabled = true;
        for (int i = 0; i < fruitRoofTiles.Length; i++)
        {
            fruitRoofTiles[i].sprite = litRoofTile;
        }

		fruitChestSign.color = enabledColor;
		fruitChestFruit.color = enabledColor;
    }

    public void enableAdChest()
    {
        adChest.enable();
        adChest.GetComponent<SpriteRenderer>().sprite = litChest;
        adLight.sprite = litNeon;
        adLight.GetComponent<AnimatedElement>().enabled = true;
        for (int i = 0; i < adRoofTiles.Length; i++)
        {
            adRoofTiles[i].sprite = litRoofTile;
        }

        adChestSign.color = enabledColor;


        // Enabling the ad chest also hides the no-ads sign.
        adChestNoAdsSign.enabled = false;
    }

	public Color getFruitPriceNumbersColor() {
		return fruitPriceSign.GetComponent<FruitPrice>().color;
	}

    public void unlockCheckpoint()
    {
		// CanPlayEffect is set before showFlags.
		flagController.CanPlayEffect = true;
		flagController.showFlags();
		findAndDisableArrow();
        // This uses the same 16-unit offset below this object as setCheckpointFruits, so both
        // calls refer to the same checkpoint height.
        Level.instance.unlockCheckpoint(transform.position.y - 16.0f);
        door.checkpointUnlocked = true;
        checkpointUnlocked = true;
    }

    public void setCheckpointFruits()
    {
        // Records how many fruits the player had picked up at this checkpoint.
        Level.instance.setCheckpointFruits((transform.position.y - 16.0f), Player.instance.fruitsPickedUp);
    }

	public void findAndDisableArrow() {
		// Needs a parent; it looks for a sibling named "checkpoint_01(Clone)" and that sibling's
		// child "chck_arr", and only logs if either is missing.
		Transform checkpoint = transform.parent.FindChild("checkpoint_01(Clone)");
		if (checkpoint) {
			Transform arrow = checkpoint.FindChild("chck_arr");
			if (arrow) {
				arrow.GetComponent<SpriteRenderer>().enabled = false;
				Debug.Log(">>> disabled arrow sprite renderer");
			} else {
				Debug.Log(">>> arrow not found!!!");
				
			}
			
			
		} else {
			Debug.Log(">>> arrow not found!");
		}
	}
}
