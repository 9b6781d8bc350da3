/*
 * Runs a short firework show, then waits for a tap to continue. startFireworks begins spawning
 * randomly coloured fireworks near the camera, and endFireworks sets ready 3 seconds later. The
 * next mouse press in the lower 60% of the screen, while Globals.canPressCOG allows it, is
 * forwarded to IngameCog once and ready is cleared.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FireworksManager : MonoBehaviour
{
    public GameObject[] fireworkPrefabs;

    public static FireworksManager instance;
    float startTime;
    float lastTime;
    public bool started = false;
    public bool ready = false;

    private Color[] colors = new Color[] { new Color(234 / 255f, 1, 0), new Color(255 / 255f, 0, 211 / 255f), new Color(89 / 255f, 245 / 255f, 246 / 255f), new Color(67 / 255f, 182 / 255f, 18 / 255f) };

    void Start()
    {
        instance = this;
        startTime = Time.time;
        lastTime = startTime;

    }

    void Update()
    {
        if (started && (Time.time - lastTime) > 0.6f)
        {
            // The random offset shifts the next spawn time, so gaps range from about 0.3 to 0.9
            // seconds.
            lastTime = Time.time + Random.Range(-0.3f, 0.3f);


            var height = Camera.main.orthographicSize - 30;

            // The integer range gives x from 30 to 193. y runs from half the reduced height below
            // the camera centre to the full height above, so size 160 gives height 130 and y from
            // cam.y-65 to cam.y+130.
            var clone = Instantiate(fireworkPrefabs[Random.Range(0, fireworkPrefabs.Length)], new Vector3(Random.Range(30, 194), Random.Range(Camera.main.transform.position.y - height / 2f, Camera.main.transform.position.y + height), 0), Quaternion.identity);
            clone.GetComponent<AnimatedElement>().init();

            clone.GetComponent<AnimatedElement>().setColor(colors[Random.Range(0, colors.Length)]);

        }

        bool fireHappening = Input.GetMouseButton(0);
        Vector3 mousePos = Input.mousePosition;
        // mousePosition y counts from the screen bottom, so presses in the top 40% are ignored.
        if (fireHappening && mousePos.y < Screen.height * 0.6f && ready == true && Globals.canPressCOG == true)
        {
            IngameCog.instance.OnMouseDown();
            ready = false;
        }



    }

    public void flash()
    {
        BackgroundFlash.instance.flashBackground();

    }

    public void startFireworks()
    {
        // Repeat calls are ignored once started.
        if (!started)
        {
            started = true;
            startTime = Time.time;
            lastTime = startTime;
            Invoke("endFireworks", 3);
        }


    }

    public void endFireworks()
    {
        ready = true;
    }
}
