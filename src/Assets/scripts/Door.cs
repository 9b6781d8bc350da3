/*
 * Builds a vertical gate from copies of a tile and opens or closes it one tile at a time, based on
 * where the player is and whether the checkpoint is unlocked. While the player is within 100 units
 * vertically, Update also drives the TwoChests controller. It loads checkpoint fruit prices once
 * and auto-unlocks the checkpoint for players with ads removed and the auto_checkpoint preference
 * set. It also greys out or restores the fruit and ad chests and their signs. doorState and
 * progressCounter are shared with the OpenDoor coroutine, which Update only starts from CLOSED or
 * OPEN, so two sequences never overlap.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour
{
    /// <summary>
    /// OPENING and CLOSING stop Update from starting another sequence until the coroutine writes
    /// OPEN or CLOSED.
    /// </summary>
    enum EDoorState
    {
        OPEN,
        OPENING,
        CLOSING,
        CLOSED
    }

    public GameObject doorTile;
    [HideInInspector] public bool checkpointUnlocked = false;
    private GameObject[] doorTiles;
    public int doorHeight = 4;
    /// <summary>
    /// Index of the next tile OpenDoor toggles; Update sets it to 0 whenever the door rests in
    /// CLOSED or OPEN.
    /// </summary>
    private int progressCounter = 0;
    private GameObject player;
    public GameObject chestControllerObject;
    public GameObject fruitSign;
    public GameObject adSign;
    public GameObject fruitCounter;
    public Color fruitCounterDisabledColor;

    EDoorState doorState = EDoorState.CLOSED;

    /// <summary>
    /// Makes setCheckpointFruits run only on the first frame the player comes within range.
    /// </summary>
    bool fruitsUpdated = false;

    bool reported = false;
	// Use this for initialization
	void Start()
    {
        // Tile i sits 16 units lower per index, so doorHeight 4 places tiles at y, y-16, y-32 and
        // y-48, with index 0 on top.
        doorTiles = new GameObject[doorHeight];

        for (int i = 0; i < doorHeight; ++i)
        {
            doorTiles[i] = Instantiate(doorTile, new Vector3(transform.position.x, transform.position.y + i * -16), doorTile.transform.rotation);
            doorTiles[i].transform.SetParent(this.transform);
        }

        // Keeps the root of the tagged player's hierarchy so position checks use the whole
        // character.
        player = GameObject.FindGameObjectWithTag("Player").transform.root.gameObject;
	}
	
	// Update is called once per frame
	void Update()
    {
        // Recomputed every frame; it is true only when ads are removed and the auto_checkpoint
        // preference equals 1.
        var checkpointUnlockedByAd = false;

        if (player != null)
        {
            if (Mathf.Abs((player.transform.position - transform.position).y) < 100f)
            {
                if (!fruitsUpdated)
                {
                    fruitsUpdated = true;

                    chestControllerObject.GetComponent<TwoChests>().setCheckpointFruits();

                }

                if (AdsManager.instance != null)
                {
                    if (AdsManager.instance.AreAdsRemoved())
                    {
                        // Only the stored value 1 counts; a missing key reads as 0.
                        checkpointUnlockedByAd = PlayerPrefs.GetInt("auto_checkpoint") == 1;

                        // The unlock effects are gated on the door's own checkpointUnlocked flag,
                        // not on the chest controller's flag.
                        if (!checkpointUnlocked && checkpointUnlockedByAd)
                        {
                            chestControllerObject.GetComponent<TwoChests>().unlockCheckpoint();
                            chestControllerObject.GetComponent<TwoChests>().fruitChest.displayEffects();

                            SoundManager.instance.tweenMusicVolume(0.3f, 0.3f);
                            SoundManager.instance.tweenLowPass(1500, 0.3f);
                            SoundManager.instance.playSound("checkpoint_unlock", 0.8f, false, 1);
                            // The music is ducked to 0.3 volume with low-pass value 1500 above;
                            // restoreMusic undoes this 2.3 seconds later.
                            Invoke("restoreMusic", 2.3f);
                        }
                    }
                }

                // Chest availability is only adjusted while the checkpoint is still locked and the
                // AdsRemoved preference is not the string "true".
                if (!chestControllerObject.GetComponent<TwoChests>().checkpointUnlocked)
                {
                    if (PlayerPrefs.GetString("AdsRemoved") != "true")
                    {
                        //update the unlocking logic
                        if (Player.instance.FruitCount < 20 && !chestControllerObject.GetComponent<TwoChests>().isFruitChestDisabled() && !chestControllerObject.GetComponent<TwoChests>().isAdChestOpened())
                        {
                            // Below 20 fruits, the fruit chest is disabled once (the
                            // isFruitChestDisabled check prevents repeats), unless the ad chest is
                            // already open. Its sign turns grey and its price digits take the
                            // disabled colour.
                            chestControllerObject.GetComponent<TwoChests>().disableFruitChest();
                            fruitSign.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);

                            NumberComponent fruitCounterNC = fruitCounter.GetComponent<NumberComponent>();

                            for (int i = 0; i < fruitCounterNC.sprites.Count; i++)
                            {
                                SpriteRenderer number = fruitCounterNC.sprites[i].GetComponent<SpriteRenderer>();
                                number.color = fruitCounterDisabledColor;
                            }
                        }
                        else if (Player.instance.FruitCount >= 20 && !chestControllerObject.GetComponent<TwoChests>().isFruitChestOpened() && chestControllerObject.GetComponent<TwoChests>().isFruitChestDisabled() && !chestControllerObject.GetComponent<TwoChests>().isAdChestOpened() && !AdsManager.instance.AreAdsRemoved())
                        {

                            // With 20 or more fruits and neither chest opened, a disabled fruit
                            // chest is re-enabled and its digits get the chest's price colour. For
                            // example, 19 fruits disables it, and collecting one more re-enables
                            // it on the next frame.
                            chestControllerObject.GetComponent<TwoChests>().enableFruitChest();
                            fruitSign.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                            NumberComponent fruitCounterNC = fruitCounter.GetComponent<NumberComponent>();

                            for (int i = 0; i < fruitCounterNC.sprites.Count; i++)
                            {
                                SpriteRenderer number = fruitCounterNC.sprites[i].GetComponent<SpriteRenderer>();
                                number.color = chestControllerObject.GetComponent<TwoChests>().getFruitPriceNumbersColor();
                            }
                        }

                        if (!GameServices.IsVideoAdAvailable() && !GameServices.IsAdLoaded())
                        {
                            // No ad is ready by either check, so the no-ads sign is shown and the
                            // ad chest is greyed, only once while it is still enabled.
                            if (!chestControllerObject.GetComponent<TwoChests>().isAdChestDisabled())
                            {
                                chestControllerObject.GetComponent<TwoChests>().adChestNoAdsSign.enabled = true;
                                chestControllerObject.GetComponent<TwoChests>().disableAdChest();
                                adSign.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                            }
                        }
                        else if (GameServices.IsVideoAdAvailable() || GameServices.IsAdLoaded())
                        {
                            // An ad has become available, so the disabled look is undone, but only
                            // while the checkpoint is still locked.
                            if (chestControllerObject.GetComponent<TwoChests>().isAdChestDisabled() && !chestControllerObject.GetComponent<TwoChests>().checkpointUnlocked)
                            {
                                chestControllerObject.GetComponent<TwoChests>().adChestNoAdsSign.enabled = false;
                                chestControllerObject.GetComponent<TwoChests>().enableAdChest();
                                adSign.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                            }
                        }
                    }
                }
            }

            if (doorState == EDoorState.CLOSED)
            {
                // Opens when the player is near and the checkpoint is locked both by the door flag
                // and by the auto-unlock rule.
                if (Mathf.Abs((player.transform.position - transform.position).y) < 100f && !checkpointUnlocked && !checkpointUnlockedByAd)
                {
                    doorState = EDoorState.OPENING;
                    StartCoroutine(OpenDoor());


                    SoundManager.instance.playSound("door_open", 0.8f, false, 1);

                }

                // Resting states zero the counter so the next coroutine starts from the first
                // tile.
                progressCounter = 0;
            }
            else if (doorState == EDoorState.OPEN)
            {
                progressCounter = 0;

                // Closes only once the player is more than 16 units left of the door and the
                // checkpoint is unlocked.
                if (player.transform.position.x < transform.position.x - 16f && (checkpointUnlocked || checkpointUnlockedByAd))
                {
                    SoundManager.instance.playSound("door_close", 0.8f, false, 1);
                    doorState = EDoorState.CLOSING;
                    StartCoroutine(OpenDoor(false));
                }
            }
        }
    }

    /// <summary>
    /// Toggles one tile per 0.05-second wait by starting itself again. After the last tile, one
    /// more wait passes before the state settles, so a 4-tile door takes 5 waits, 0.25 seconds.
    /// </summary>
    IEnumerator OpenDoor(bool open = true)
    {
        yield return new WaitForSeconds(0.05f);

        if (progressCounter < doorTiles.Length)
        {
            if (open)
            {
                // Opening hides the top tile first and works downward.
                doorTiles[progressCounter].SetActive(false);
            }
            else
            {
                // Closing restores tiles in reverse index order, bottom first, so the gate refills
                // upward.
                doorTiles[doorTiles.Length - 1 - progressCounter].SetActive(true);
            }

            progressCounter++;

            StartCoroutine(OpenDoor(open));
        }
        else
        {
            if (open)
            {
                doorState = EDoorState.OPEN;
            }
            else
            {
                doorState = EDoorState.CLOSED;
            }
        }
    }



    /// <summary>
    /// Run by Invoke 2.3 seconds after an auto-unlock; tweens volume back to 1 and the low-pass
    /// value to 22000 over 0.3 seconds.
    /// </summary>
    public void restoreMusic()
    {
        SoundManager.instance.tweenMusicVolume(1, 0.3f);
        SoundManager.instance.tweenLowPass(22000, 0.3f);
    }
}
