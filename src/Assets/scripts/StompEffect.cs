using UnityEngine;

public class StompEffect : MonoBehaviour {

    public Sprite[] effectSprites;
    public int effectFPS;

    protected SpriteRenderer sr;
    protected FrameAnimation effect = new FrameAnimation();

	// Use this for initialization
	void Start () {
        sr = GetComponent<SpriteRenderer>();
        effect.Init(effectSprites, effectFPS);
	}
	
	// Update is called once per frame
	void Update () {
        effect.UpdateAnimation(sr, -1);

        // Once the frame animation finishes, the object destroys itself, so each instance plays
        // once.
        if (effect.IsFinished())
        {
            Destroy(gameObject);
        }
	}
}
