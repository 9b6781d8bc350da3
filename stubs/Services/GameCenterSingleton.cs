// Stand-in for the iOS Game Center singleton. Initialize signs nobody in.
using UnityEngine;

public class GameCenterSingleton {
	public static GameCenterSingleton Instance = new GameCenterSingleton();

	public void Initialize () {
		Debug.Log("GameCenterSingleton: Initialize: no Game Center, not signed in");
	}
}
