using UnityEngine;

// A portal tile; with delayAnimStart its AnimatedElement is started once its chunk is laid out (TileMap.SyncPortals).
public class Portal : MonoBehaviour {
	public bool delayAnimStart;
}
