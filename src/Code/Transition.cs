/*
 * Slides a cover panel and its title into or out of view, one step per frame. visibility runs from
 * 0 to 1: In raises it to 1 and Out lowers it to 0, moving the panel and the title with it.
 * SetState picks a direction and restarts from the matching end.
 */
using UnityEngine;

public class Transition : MonoBehaviour
{
	public enum State { In, Out };

	protected const float TRANSITION_SPEED = 0.05f;
	protected const float TRANSITION_MIN_SPEED = 0.08f;

	public State state;
	public GameObject title;

	protected float visibility = 1;

	void Start()
	{
		visibility = state == State.In ? 0 : 1;
        gameObject.SetActive(true);
	}

	void Update()
	{
		UpdatePosition();
	}

	protected void UpdatePosition()
	{
		if (!IsFinished())
		{
			float height = Camera.main.orthographicSize * 2;
			if (state == State.Out)
			{
				// 5% of visibility is at most 0.05, below the 0.08 floor, so the step is always
				// 0.08 and going from 1 to 0 takes 13 frames.
				float speed = -visibility * TRANSITION_SPEED;
				if (speed > -TRANSITION_MIN_SPEED)
				{
					speed = -TRANSITION_MIN_SPEED;
				}
				visibility += speed;
				if (visibility < 0)
				{
					visibility = 0;
				}
				// Out: the panel drops from its bottom position by up to 600 units while the title
				// slides right by up to 400.
				transform.localPosition = new Vector3(0, -height/2-(1-visibility) * 600, 1);
				title.transform.localPosition = new Vector3(400*(1-visibility), 0, 0.5f);
			}
			else
			{
				// As with Out, the 0.08 floor always wins, so going from 0 to 1 takes 13 frames.
				float speed = (1-visibility) * TRANSITION_SPEED;
				if (speed < TRANSITION_MIN_SPEED)
				{
					speed = TRANSITION_MIN_SPEED;
				}
				visibility += speed;
				if (visibility > 1)
				{
					visibility = 1;
				}
				// In: the panel moves from y = height/2 down to -height/2 while the title slides
				// from -400 to 0.
				transform.localPosition = new Vector3(0, height/2-visibility * height, 1);
				title.transform.localPosition = new Vector3(-400*(1-visibility), 0, 0.5f);
			}
		}
		else if (state == State.Out)
		{
			// After Out finishes, the object deactivates and Update stops until SetState activates
			// it again.
			gameObject.SetActive(false);
		}
	}

	public bool IsFinished()
	{
		if (state == State.Out)
		{
			return visibility <= 0;
		}
		return visibility >= 1;
	}

	public void SetState(State newState)
	{
		state = newState;
		// visibility restarts from the end opposite the target: 0 for In and 1 for Out.
		visibility = state == State.In ? 0 : 1;
		gameObject.SetActive(true);
	}
}
