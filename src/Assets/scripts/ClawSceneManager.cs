/*
 * Builds the ball pile at scene start and exposes its layout and balls through static members that
 * Claw reads. Rows alternate 5 and 4 balls: even rows start at x -69 and odd rows at -51.75 so
 * they sit in the gaps, and each row is 30.5 higher than the last, starting from y -115.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClawSceneManager : MonoBehaviour 
{
	public GameObject ballPrefab;

	public static float initialYPosition = -115;

	public static float ballWidth = 34.5f;
	public static float rowHeight = 30.5f;
	

	public static int numberOfRows = 4;
	public static int maxBallsInRow = 5;
	void Start () 
	{
		generateBalls();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	public static List<GameObject> balls = new List<GameObject>();
	void generateBalls()
	{
		for(int r = 0; r < numberOfRows; r++)
		{
			float ballsInRow = (maxBallsInRow - 1);
			float widthFix = ballWidth/2;
			if(r%2 == 0)
			{
				ballsInRow = maxBallsInRow;
				widthFix = 0;
			}
			float x = -Mathf.Floor(ballsInRow/2) *(ballWidth) + widthFix;
			float y = initialYPosition + r*rowHeight;
			for(int i = 0; i < ballsInRow; i++)
			{
				GameObject g = Instantiate(ballPrefab);
				g.transform.position = new Vector3(x + i*ballWidth,y,0);
				g.transform.eulerAngles = new Vector3(0,0,Random.Range(-30f,30f));
				g.transform.SetParent(transform);
				balls.Add(g);
			}
		}
	}
}
