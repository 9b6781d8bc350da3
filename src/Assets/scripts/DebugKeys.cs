using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class DebugKeys : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Writes each string quoted with a trailing comma, one per line.
	/// </summary>
	private void dumpStringList(StreamWriter sw, List<string> l){
		for(int i = 0;i<l.Count;i++){
			sw.WriteLine("\""+l[i]+"\",");
		}
	}

}
