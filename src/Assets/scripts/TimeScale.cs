using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeScale : MonoBehaviour
{

	[Range(0.0f,1.0f)]
	public float m_TimeScale = 1;
	// Use this for initialization
	void Start()
	{
		// Only logs a reminder; this script never applies m_TimeScale to Time.timeScale.
		Debug.Log("DEBUG TIME SCALE IN PROJECT - REMOVE BEFORE BUILD");
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
