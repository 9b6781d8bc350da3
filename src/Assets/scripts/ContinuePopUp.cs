/*
 * A continue-or-quit prompt: Continue hides it and resumes the level, while Close starts the UI
 * transition, and once that finishes, restores normal time and loads the End Screen scene.
 */
using UnityEngine;

public class ContinuePopUp : MonoBehaviour {
	public IngameUI ui;
	public Level level;

	protected bool shouldRestart = false;
	protected GameObject spawnedEnemies;

	void Start(){
		spawnedEnemies = GameObject.Find ("SpawnedEnemies");
	}

	void Update () {
		if (shouldRestart) {
			if (ui.transition.IsFinished ()) {
				Time.timeScale = 1;
				Application.LoadLevel("End Screen");
			}
		}

	}

	public void CloseClicked() {
		ui.transition.SetState(Transition.State.In);
		shouldRestart = true;
	}

	public void ContinueClicked() {
		gameObject.SetActive (false);
		level.Continue ();
	}

}
