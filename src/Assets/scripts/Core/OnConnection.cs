/*
 * Holds a reference to a paired OnConnection, hidden from the Inspector.
 */
using UnityEngine;

public class OnConnection : MonoBehaviour {
	
	[HideInInspector]
	public OnConnection other;
	
}
