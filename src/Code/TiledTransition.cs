/*
 * Fills the camera view with a grid of 64-unit transition tiles parented under this object, using
 * the normal or the reversed prefab. Start stores the static instance and builds the grid once.
 */
using UnityEngine;
using DG.Tweening;

public class TiledTransition : MonoBehaviour {

    public static TiledTransition instance;

    public GameObject transitionPrefab;
    public GameObject transitionPrefabReversed;

    public bool reversed;

	// Use this for initialization
	void Start () {
        instance = this;
        generateTiles(reversed);
	}

    // Update is called once per frame
    void Update()
    {

    }
    
    public void generateTiles(bool reversed)
    {
        Vector3 leftBottomCorner = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        Vector3 rightTopCorner = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));

        Vector3 diff = rightTopCorner - leftBottomCorner;
        Debug.Log("w:" + diff.x + " h:" + diff.y);

        // One more column than the whole tiles that fit: a view 360 wide gives 1+5 = 6 columns.
        int width = 1 + Mathf.FloorToInt(diff.x/64f);
        int height = 1+Mathf.FloorToInt(diff.y/64f);

        // The division is done on ints before the float conversion, so both 6 and 7 give 3.
        float widthFloat = width / 2;
        float heightFloat = height / 2;

        // The grid starts that many tiles left of and above the camera centre, at z 0.
        Vector3 topLeftPoint = Camera.main.transform.position + new Vector3(-widthFloat * 64, heightFloat * 64, 0);
        topLeftPoint.z = 0;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Each tile steps 64 right per column and 64 down per row from the top-left point.
                GameObject createdObject = Instantiate(reversed?transitionPrefabReversed:transitionPrefab, topLeftPoint + new Vector3(x*64, -y*64, 0), Quaternion.identity);
                createdObject.transform.parent = transform;
            }
        }
    }
}
