/*
 * Shows the last played date, with the day number drawn by a NumberComponent and the month as a
 * sprite indexed by Month-1 (January is 0, so monthSprites needs 12 entries). On its first Update
 * it moves the month sprite to the x of the last digit sprite.
 */
using UnityEngine;

public class StartingChunkDate : MonoBehaviour {

	public NumberComponent number;
	public SpriteRenderer renderer;
	public Sprite[] monthSprites;
	private bool initialised;

	// Use this for initialization
	void Start () {
		number.SetNumber(Globals.lastPlayedDay.Day);
		renderer.sprite = monthSprites[Globals.lastPlayedDay.Month-1];
	}
	
	// Update is called once per frame
	void Update () {
		if (!initialised) {
			initialised = true;
			renderer.transform.position = new Vector3(GetComponent<NumberComponent>().sprites[GetComponent<NumberComponent>().sprites.Count-1].transform.position.x, renderer.transform.position.y);
		}
	}
}
