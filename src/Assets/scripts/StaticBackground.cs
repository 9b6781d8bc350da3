/*
 * Spawns background copies from a prefab and parents them to the main camera so they move with it.
 * In smoke mode it stacks three copies downward, each one sprite height apart; otherwise it places
 * a single copy at the offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticBackground : MonoBehaviour {

    public GameObject backgroundPrefab;
    public float localZPosition;
    public float offsetX, offsetY;
    public float gap;
    public float totalHeightOverride;
    public bool isSmoke;

    protected float backgroundHeight;
    protected List<GameObject> backgrounds = new List<GameObject>();

	// Use this for initialization
	void Start () {
        // instantiate background(s) to be parented to camera
        if (isSmoke)
        {
            backgroundHeight = Utils.GetSpriteRenderer(backgroundPrefab).bounds.size.y;

            for (int x = 0; x < 3; x++)
            {
                GameObject bg = Instantiate(backgroundPrefab);
                bg.transform.parent = Camera.main.transform;
                // Each copy sits one height lower than the last; with a height of 100 and offsetY
                // 0, the copies land at y 0, -100 and -200.
                bg.transform.localPosition = new Vector3(offsetX, (-x * backgroundHeight) + offsetY, localZPosition);
                backgrounds.Add(bg);
            }
        }
        else
        {
            GameObject bg = Instantiate(backgroundPrefab);
            bg.transform.parent = Camera.main.transform;
            bg.transform.localPosition = new Vector3(offsetX, offsetY, localZPosition);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
