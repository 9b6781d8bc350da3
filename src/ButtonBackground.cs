/*
 * Pushes two side pieces outward from their stored home x positions, driven by currentProgress in
 * the range 0 to 10. Calling clicked switches between a sine ease out to 35 units and a decaying
 * bounce back home. Each Update steps the progress by a fixed amount per frame toward 0 or 10,
 * depending on expanding.
 */
using UnityEngine;

public class ButtonBackground : MonoBehaviour {

    public GameObject left;
    public GameObject right;

    public Vector3 leftPos;
    public Vector3 rightPos;

    public float currentProgress;

    public bool expanding;

    void Awake() {
        leftPos = left.transform.position;
        rightPos = right.transform.position;
    }
	void Start () {
        leftPos = left.transform.position;
        rightPos = right.transform.position;

        expanding = false;
        currentProgress = 0;
	}
	
	// Update is called once per frame
	void Update () {
        float xampl = 35;
        float T = 0.05f;
        float x = 10 - currentProgress;
        float x0 = 1.95f;
        float y = -0.85f;
        // The x value is reset to the stored home position every frame, so the offset is absolute
        // rather than cumulative; y and z follow the piece's current position.
        Vector3 tempPos = left.transform.position;
        tempPos.x = leftPos.x;
        if (expanding)
        {
            // For example, progress 5 gives 35 × sin(π/4) ≈ 24.7, and progress 10 gives the full
            // 35.
            left.transform.position = tempPos - new Vector3(xampl * Mathf.Sin((currentProgress / 10) * Mathf.PI / 2), 0);
        }
        else
        {
            // Here x runs from 0 to 10 as progress falls. At x = 0 the offset is 35; by x = 10 the
            // factor e^(−8.5) has shrunk it below 0.01, with Abs turning the cosine swings into
            // bounces.
            left.transform.position = tempPos - new Vector3(Mathf.Abs(xampl * Mathf.Exp(y * x) * Mathf.Cos(x0 * x * Mathf.PI)), 0);
        }
        tempPos = right.transform.position;
        tempPos.x = rightPos.x;
        if (expanding)
        {
            right.transform.position = tempPos + new Vector3(xampl * Mathf.Sin((currentProgress / 10) * Mathf.PI / 2), 0);
        }
        else
        {
            right.transform.position = tempPos + new Vector3(Mathf.Abs(xampl * Mathf.Exp(y * x) * Mathf.Cos(x0 * x * Mathf.PI)), 0);
        }

        float endValue = 0;
        if (expanding)
            endValue = 10;

        // Collapse moves 0.05 per frame, taking 200 frames from 10 to 0. Expansion moves 0.5 per
        // frame, taking 20 frames.
        if (currentProgress > endValue)
        {
            currentProgress -= T;
            if (currentProgress <= endValue)
                currentProgress = endValue;
        }
        else if (currentProgress < endValue)
        {
            currentProgress += T * 10;
            if (currentProgress >= endValue)
                currentProgress = endValue;

        }
	}

    public void clicked()
    {
        if (expanding)
        {
            expanding = false;
            // Setting progress to 10 starts the bounce at x = 0, its widest point.
            currentProgress = 10;
            Debug.Log("expanding");
        }
        else
        {
            expanding = true;
            currentProgress = 0;
            Debug.Log("!expanding");
        }
    }

    public void shrink()
    {
        // Progress is left unchanged, so shrinking mid-expansion at progress 4 starts at x = 6,
        // where the pieces sit almost home.
        expanding = false;

    }
}
