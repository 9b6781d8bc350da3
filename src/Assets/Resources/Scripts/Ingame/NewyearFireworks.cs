/*
 * After startFireworks, spawns a random firework prefab every 0.3 to 0.9 seconds at a random spot
 * around the camera, starting its animation and tinting it with one of four colors. ready turns
 * true three seconds after the start while the fireworks keep spawning.
 */
using DG.Tweening;
using UnityEngine;

public class NewyearFireworks : MonoBehaviour {
	public GameObject[] fireworkPrefabs;

	float startTime;
	float lastTime;
	public bool started;
	public bool ready;

	/// <summary>
	/// Colors picked at random for each firework.
	/// </summary>
	Color[] colors = {new Color(234/255f, 1, 0/255f),
	new Color(1, 0/255f, 211/255f),
	new Color(89/255f, 245/255f, 246/255f),
	new Color(67/255f, 182/255f, 18/255f)};

	// Use this for initialization
	void Start () {
		startTime = lastTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (started) {
			if (Time.time-lastTime > 0.6f) {
				// The jitter makes the next gap 0.6 plus -0.3 to 0.3, so between 0.3 and 0.9
				// seconds.
				lastTime = Time.time + Random.Range(-0.3f, 0.3f);
				float orthoSize = (Camera.main.orthographicSize-30);
				// x is an integer from 30 to 193; with orthographicSize 130, orthoSize is 100 and
				// y ranges from 50 below to 100 above the camera's y.
				GameObject container = Instantiate(fireworkPrefabs[Random.Range(0, fireworkPrefabs.Length)], new Vector3(Random.Range(30, 194), Random.Range(Camera.main.transform.position.y-orthoSize/2, Camera.main.transform.position.y+orthoSize)), Quaternion.identity);
				container.GetComponent<AnimatedElement>().init();
				container.GetComponent<AnimatedElement>().setColor(colors[Random.Range(0, colors.Length)]);
			}
		}
	}

	public void flash () {
		BackgroundFlash.instance.flashBackground();
	}

	public void startFireworks () {
		// Later calls are ignored, so the three-second timer is scheduled once.
		if (!started) {
			started = true;
			startTime = lastTime = Time.time;
			Invoke("endFireworks", 3);
		}
	}

	public void endFireworks () {
		ready = true;
	}
}
