/*
 * Draws an integer as a row of pooled digit sprites. SetNumber hides the whole pool, then places
 * digits from the least significant one leftwards from x 0, growing the pool as needed. It then
 * shifts the whole row to suit the alignment. labelSize holds the running negative width used for
 * placement and alignment.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberComponent : MonoBehaviour {
	public enum Alignment { LEFT, RIGHT, CENTER }

	public List<GameObject> sprites = new List<GameObject>();
	public GameObject digitPrefab;
	public Sprite[] digits;
	public bool centered;
	
	public int leadingZeros;
	
	protected float labelSize;
	
	public float kerning = 1.0f;
	public Alignment alignment = Alignment.CENTER;
	
	public void SetNumber(int value) {
		
		int digitIndex = 0;
		labelSize = 0;
		
		HideDigits();
		
		// Makes sure enough pooled digits exist for the leading zeros before they are enabled.
		while(sprites.Count < leadingZeros) {
			AddDigit();
		}
		
		for(int i = 0; i < leadingZeros; i++) {
			sprites[i].GetComponent<Renderer>().enabled = true;
		}
		
		// Zero takes its own branch because the loop below would draw nothing for it. A negative
		// value also skips that loop, so only leading zeros appear.
		if(value == 0) {
			if(digitIndex >= sprites.Count) {
				AddDigit();
			}
			SetDigitSprite(0, digits[0]);
			digitIndex = 1;
		}
		else {
			while(value > 0) {
				if(digitIndex >= sprites.Count) {
					AddDigit();
				}
				
				// Takes the lowest digit first, so 42 places 2 right-most and then 4 to its left.
				SetDigitSprite(digitIndex, digits[value % 10]);
				
				value /= 10;
				digitIndex++;
			}
		}
		
		//add leading zeros if necesary
		for(int i = digitIndex; i < leadingZeros; i++) {
			SetDigitSprite(i, digits[0]);
		}
		
		// labelSize is negative here, so CENTER moves the row right by half its width and LEFT by
		// the full width. RIGHT leaves the last digit ending at x 0.
		if(alignment == Alignment.CENTER) {
			for(int i = 0; i < sprites.Count; i++) {
				sprites[i].transform.localPosition = new Vector3(sprites[i].transform.localPosition.x - (labelSize / 2), 0, 0);
			}
		}
		else if(alignment == Alignment.LEFT) {
			for(int i = 0; i < sprites.Count; i++) {
				sprites[i].transform.localPosition = new Vector3(sprites[i].transform.localPosition.x - labelSize, 0, 0);
			}
		}
	}
	
	protected void AddDigit() {
		GameObject newDigitPrefab = Instantiate(digitPrefab);
		newDigitPrefab.transform.parent = gameObject.transform;
		sprites.Add(newDigitPrefab);
	}
	
	protected void HideDigits() {
		for(int i = 0; i < sprites.Count; i++) {
			sprites[i].GetComponent<Renderer>().enabled = false;
		}
	}
	
	protected void SetDigitSprite(int index, Sprite frame) {
		SpriteRenderer renderer = sprites[index].GetComponent<Renderer>() as SpriteRenderer;
		renderer.sprite = frame;
		renderer.enabled = true;
		
		// Each digit moves the cursor left by its rendered width plus kerning and is placed at the
		// new cursor. With width 10 and kerning 1, digits land at -11, -22 and so on.
		labelSize -= (renderer.bounds.size.x + kerning);
		
		sprites[index].transform.localPosition = new Vector3(labelSize, 0, 0);
	}

	public void setAlpha(float a) {
		for(int i = 0; i < sprites.Count; i++) {
			Color c = sprites[i].GetComponent<SpriteRenderer>().color;
			c.a = a;
			sprites[i].GetComponent<SpriteRenderer>().color = c;
		}
	}
	
	public void setColor(Color c) {
		for(int i = 0; i < sprites.Count; i++) {
			sprites[i].GetComponent<SpriteRenderer>().color = c;
		}
	}

}
