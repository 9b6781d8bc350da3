/*
 * An end screen that shows the current and best scores from PlayerPrefs and slides in. Play
 * reseeds both random generators from the last played day, slides out, and loads the Level scene
 * when the transition finishes.
 */
using UnityEngine;

public class EndScreen : Transition {
	public NumberComponent scoreLabel;
	public NumberComponent bestScoreLabel;

	protected bool isRestarting = false;

	void Start () {
		int score = PlayerPrefs.GetInt("currentScore", 0);
		int bestScore = PlayerPrefs.GetInt("bestScore", 0);
		scoreLabel.SetNumber(score);
		bestScoreLabel.SetNumber(bestScore);
		SetState (Transition.State.In);
		System.Threading.Thread.Sleep (300);
	}
	
	void Update () {
		if (!IsFinished()) {
			// Twice the orthographic size is the full view height, so the screen travels exactly
			// off-screen.
			float offscreenOffset = Camera.main.orthographicSize * 2;
			if (state == Transition.State.Out) {
				// Eases toward 0 but never slower than 0.08 per frame, so it finishes even when
				// visibility is small.
				float animationSpeed = -visibility * TRANSITION_SPEED;
				if (animationSpeed > -0.08f) {
					animationSpeed = -0.08f;
				}
				visibility += animationSpeed;
				if (visibility < 0) visibility = 0;

				transform.localPosition = new Vector3(0, 0 - ((1 - visibility) * offscreenOffset), 1);

				title.transform.localPosition = new Vector3(-400 * visibility, 0, 0.5f);
			} else {
				float animationSpeed = (1 - visibility) * TRANSITION_SPEED;
				if (animationSpeed < TRANSITION_MIN_SPEED) {
					animationSpeed = TRANSITION_MIN_SPEED;
				}
				visibility += animationSpeed;
				if (visibility > 1) visibility = 1;

				transform.localPosition = new Vector3(0, offscreenOffset - (visibility * offscreenOffset), 1);


				title.transform.localPosition = new Vector3(400 * visibility, 0, 0.5f);
			}
		} else {
			if (isRestarting) {
				Application.LoadLevel("Level");
			}

		}
	}

	public void PlayClicked() {
		// Using the same day seed for both generators replays that day's layout.
		int seed = Globals.getSeed(Globals.lastPlayedDay);
		Globals.enemyRNG.initSeed(seed);
		Globals.levelRNG.initSeed(seed);
		isRestarting = true;
		SetState (Transition.State.Out);
	}

	public void LevelSelectClicked() {
		Application.LoadLevel("Level Select");
	}

}
