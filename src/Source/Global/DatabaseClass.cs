/*
 * Stores high scores as serializable day, score and world records, listed in a ScriptableObject so
 * the list can be kept as an asset.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class DayClass
{
    [SerializeField]
    public string day;
    [SerializeField]
    public int hiscore;
    [SerializeField]
    public int world;

    

    public DayClass(string d, int h, int w)
	{
        day = d;
        hiscore = h;
        world = w;
    }
	
}

[System.Serializable]
public class DatabaseClass : ScriptableObject
{
    public List<DayClass> days = new List<DayClass>();
	
}
