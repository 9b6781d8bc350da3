/*
 * Stacks segmentCount copies of the background prefab vertically under this object, then moves the
 * whole column every frame so it stays wrapped around the main camera with parallax. Start must
 * run before Update, because backgroundHeight sets both the tile spacing and the wrap length.
 */
using UnityEngine;

public class Background : StaticBackground
{
    public bool enableMoving;

    float moving;
    public float movingSpeed;

    public float parallaxFactor = .5f;
    public int segmentCount = 3;

    // Use this for initialization
    void Start()
    {
        SpriteRenderer sr = Utils.GetSpriteRenderer(backgroundPrefab);
        if (sr != null)
        {
            backgroundHeight = sr.bounds.size.y + gap;
            if (totalHeightOverride != 0)
            {
                backgroundHeight = totalHeightOverride;
            }
        }
        else
        {
            backgroundHeight = gap;
            if (totalHeightOverride != 0)
            {
                backgroundHeight = totalHeightOverride;
            }
        }

        for (int i = 0; i < segmentCount; i++)
        {
            GameObject go = Instantiate(backgroundPrefab);
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(offsetX, i * backgroundHeight + offsetY, localZPosition);
            backgrounds.Add(go);
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        // Repeat keeps the offset within [0, backgroundHeight), so the column never sits more than
        // one tile below the camera; e.g. height 100, camera y 250, yFix 0, moving 0 and factor
        // 0.5 give Repeat(125, 100) = 25 and y 225.
        pos.y = Camera.main.transform.position.y - Mathf.Repeat(((Camera.main.transform.position.y - Player.yFix) + moving) * parallaxFactor, backgroundHeight);
        transform.position = pos;
        if (enableMoving)
        {
            moving += movingSpeed;
        }
    }
}
