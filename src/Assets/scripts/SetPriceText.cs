/*
 * Renders the stored remove-ads price through this object's TextComponentImage; when a sign is
 * assigned and the price is exactly "...", it greys the sign, stops the backlight animation and
 * swaps the backlight and roof tiles to their set sprites.
 */
using UnityEngine;

public class SetPriceText : MonoBehaviour {

    public SpriteRenderer sign;
    public GameObject backLightOffTarget;
    public Sprite backLightSprite;

    public SpriteRenderer[] roofTiles;
    public Sprite unlitRoofTile;

    public Color c;

    void Start() 
    {
        GetComponent<TextComponentImage>().SetText(Globals.removeAdsPrice);
        if (sign != null && Globals.removeAdsPrice == "...") 
        {
            // SetText runs first because setColor only tints glyphs already in the pool.
            GetComponent<TextComponentImage>().setColor(c);
            sign.color = new Color(0.5f, 0.5f, 0.5f, 1);
            backLightOffTarget.GetComponent<AnimatedElement>().enabled = false;
            backLightOffTarget.GetComponent<SpriteRenderer>().sprite = backLightSprite;

            for(int i = 0; i < roofTiles.Length; i++) {
                roofTiles[i].sprite = unlitRoofTile;
            }
        }
    }
}
