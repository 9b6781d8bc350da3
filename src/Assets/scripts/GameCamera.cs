using UnityEngine;

/// <summary>
/// The main camera: follows the player upwards (down only when the player respawns at a checkpoint)
/// and steps sideways a screen at a time when the player goes to another screen.
/// </summary>
public class GameCamera : MonoBehaviour
{
	// extra height the camera keeps over the start framing while it follows
	public float offset = 0;
	// the player's height over the camera at the start
	[HideInInspector] public float startOffset;

	Player player;
	float startX;

	void Awake()
	{
		player = GameObject.FindGameObjectWithTag("Player").transform.root.GetComponent<Player>();
		startOffset = player.transform.position.y - transform.position.y;
		startX = transform.position.x;
	}

	void LateUpdate()
	{
		Vector3 pos = transform.position;
		float y = player.transform.position.y - (startOffset - offset);
		if (y > pos.y || player.respawning) {
			pos.y = y;
		}
		float screenWidth = 2f * GetComponent<Camera>().orthographicSize * Screen.width / Screen.height;
		pos.x = startX + screenWidth * Mathf.Floor((player.transform.position.x - startX) / screenWidth + 0.5f);
		transform.position = pos;
	}

	public bool isOnOtherScreen()
	{
		return Mathf.Abs(transform.position.x - startX) > 1f;
	}
}
