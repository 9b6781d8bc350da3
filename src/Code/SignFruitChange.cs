/*
 * Keeps this sign's sprite matching the player's last fruit; LastFruitID indexes fruitSprites.
 */
using UnityEngine;
public class SignFruitChange : MonoBehaviour {

    public Sprite[] fruitSprites;
    /// <summary>
    /// Starting at -1 makes the first Update set a sprite, since fruit IDs index the array from 0.
    /// </summary>
    private int lastFruitID = -1;

    void Start()
    {
    }

    void Update() {
	    if(Player.instance.LastFruitID != lastFruitID)
        {
            lastFruitID = Player.instance.LastFruitID;
            GetComponent<SpriteRenderer>().sprite = fruitSprites[lastFruitID];
        }
	}
}
