/*
 * Holds per-day high scores as serializable records of a day string, score and world number,
 * collected in a ScriptableObject list so they can be stored as an asset.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class DayScriptableObjectClass
{
    [SerializeField]
    public string day;
    [SerializeField]
    public int hiscore;
    [SerializeField]
    public int world;

    

    public DayScriptableObjectClass(string d, int h, int w)
	{
        day = d;
        hiscore = h;
        world = w;
    }
	
}

[System.Serializable]
public class ClawScriptableObjectClass : ScriptableObject
{
    public List<DayScriptableObjectClass> days = new List<DayScriptableObjectClass>();

}
