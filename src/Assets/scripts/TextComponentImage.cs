/*
 * Draws a short string or a non-negative integer as a row of sprite glyphs, using a pool of
 * digitPrefab instances parented under this object. SetText and SetNumber hide every pooled glyph,
 * then fill slots from the last character backwards, growing the pool with AddDigit when needed.
 * SetDigitSprite places each glyph further left by its width plus kerning and accumulates that in
 * labelSize. A final pass shifts the pool by half that width to center the label. Glyphs use a
 * SpriteRenderer or a UI Image, depending on useSpriteRenderer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextComponentImage : MonoBehaviour {
	public List<GameObject> sprites = new List<GameObject>();
	
	public int spaceSize;
	public float kerning = 1.0f;
	public GameObject digitPrefab;
	
	public string text = string.Empty;
	
	public Sprite[] digits;
	
	public Sprite[] chars;
	
	/// <summary>
	/// Running x position of the most recently placed glyph; after a layout pass it holds minus the
	/// total label width, spaces included.
	/// </summary>
	protected float labelSize = 0;
	
	public Sprite dollar;
	public Sprite euro;
	public Sprite pound;
	public Sprite chinese_yen;
	public Sprite japanese_yen;
	public Sprite dot;
	public Sprite comma;
	public bool useSpriteRenderer = false;
	
	// Use this for initialization
	void Start () {
		// An empty inspector text leaves the pool untouched.
		if ( text != string.Empty ) {
			SetText(text);
		}
	}
	
	public void SetText( string text ) {
		labelSize = 0;
		HideDigits();
		
		int currSpriteIndex = 0;
		// Letters of either case map to the same chars slot (A or a to 0), so chars needs 26
		// sprites; characters with no branch below are skipped and get no glyph.
		for ( int j = text.Length - 1; j >= 0; j-- ) {
			int index = 0;
			char c = text[j];
			if ( c >= 'A' && c <= 'Z' ) {
				index = c - 'A';
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, chars[index]);
				currSpriteIndex++;
			}
			else if ( c >= 'a' && c <= 'z' ) {
				index = c - 'a';
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, chars[index]);
				currSpriteIndex++;
			}
			
			else if ( c >= '0' && c <= '9' ) {
				index = c - '0';
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, digits[index]);
				currSpriteIndex++;
			}
			
			else if ( c == '.' ) {
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, dot);
				currSpriteIndex++;
			}
			else if ( c == ',' ) {
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, comma);
				currSpriteIndex++;
			}
			else if ( c == '$' ) {
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				// The dollar sign sits 1 unit higher, via offsety.
				SetDigitSprite(currSpriteIndex, dollar,1);
				currSpriteIndex++;
			}
			else if ( c == '£' ) {
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, pound);
				currSpriteIndex++;
			}
			else if ( c == '€' ) {
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, euro);
				currSpriteIndex++;
			}
			else if ( c == '¥' ) {
				if ( currSpriteIndex >= sprites.Count ) AddDigit();
				SetDigitSprite(currSpriteIndex, chinese_yen);
				currSpriteIndex++;
			}
			else if ( c == ' ' ) {
				// A space takes no slot; it only pushes later glyphs further left by spaceSize.
				labelSize -= spaceSize;
			}
		}
		
		//now lets center the lavbel
		for ( int k = 0; k < sprites.Count; k++ ) {
			// labelSize is negative, so subtracting half of it moves glyphs right: three 10-wide
			// glyphs with kerning 1 sit at -11, -22 and -33 and end at 5.5, -5.5 and -16.5. Hidden
			// slots shift too, but they are placed again when next used.
			sprites[k].transform.localPosition = new Vector3(sprites[k].transform.localPosition.x - labelSize / 2.0f, sprites[k].transform.localPosition.y,0);
		}
		
		
	}
	
	public void AddCharacter() {
		
	}
	
	
	public void SetNumber( int value ) 
	{
		int digitCount = 0;
		labelSize = 0;
		
		HideDigits();
		
		// Zero is handled here because the loop below never runs for it; a negative value shows no
		// digits at all.
		if ( value == 0 ) {
			if ( digitCount >= sprites.Count	) {
				AddDigit();
			}
			SetDigitSprite(0, digits[0]); 
		}
		
		
		while ( value > 0 ) {
			if ( digitCount >= sprites.Count	) {
				AddDigit();
			}
			// The least significant digit comes first, so 120 fills slots 0, 1 and 2 with 0, 2 and
			// 1, slot 0 being the rightmost.
			SetDigitSprite(digitCount, digits[value % 10]); 
			value /= 10;
			digitCount++;
			
 		}
			
		//now lets center the lavbel
		for ( int k = 0; k < sprites.Count; k++ ) {
			sprites[k].transform.localPosition = new Vector3(sprites[k].transform.localPosition.x - labelSize / 2.0f, sprites[k].transform.localPosition.y,0);
		}
	}
	
	
	protected void AddDigit() 
	{
		GameObject go = GameObject.Instantiate( digitPrefab );
		// worldPositionStays false keeps the prefab's local transform under this object; the pool
		// only ever grows.
		go.transform.SetParent( this.gameObject.transform, false );
	
		sprites.Add( go );
	}
	
	protected void HideDigits() {
		for ( int i = 0; i < sprites.Count; i++ ) {
		 	sprites[i].SetActive(false);
		}
	}
	
	
	protected void SetDigitSprite(int index, Sprite frame, int offsety = 0 ) {
		
		sprites[index].SetActive(true);
		if (useSpriteRenderer) {
			sprites[index].GetComponent<SpriteRenderer>().sprite = frame;
			float xsize = sprites[index].GetComponent<SpriteRenderer>().sprite.rect.size.x;
			labelSize -= xsize + kerning;
			sprites[index].transform.localPosition = new Vector3(labelSize,  offsety, 0);
		} else {
			sprites[index].GetComponent<Image>().sprite = frame;
			sprites[index].GetComponent<Image>().SetNativeSize();	
			// The native pixel size is divided by 100 on both axes, so a sprite 64 pixels wide is
			// 0.64 wide before spacing.
			sprites[index].GetComponent<Image>().rectTransform.sizeDelta = new Vector2(sprites[index].GetComponent<Image>().rectTransform.sizeDelta.x/100, sprites[index].GetComponent<Image>().rectTransform.sizeDelta.y/100);
			float xsize = sprites[index].GetComponent<Image>().rectTransform.rect.size.x;
			labelSize -= xsize + kerning;
			sprites[index].transform.localPosition = new Vector3(labelSize,  offsety, 0);
		}
	}
	
	public void setColor(Color c){
		for(int i = 0; i < sprites.Count; i++){
			// Tints only glyphs already in the pool, hidden ones included; slots added later keep
			// the prefab's color.
			if (useSpriteRenderer) sprites[i].GetComponent<SpriteRenderer>().color = c;
			else sprites[i].GetComponent<Image>().color = c;
		}
	}
}
