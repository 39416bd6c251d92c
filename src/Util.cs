using UnityEngine;

/// <summary>
/// The game's storage over PlayerPrefs: lives, the current level and the score.
/// </summary>
public class Util {

	public static int GetCurrentLife(){
		return PlayerPrefs.GetInt("CurrentLife", 3);
	}

	public static void SetCurrentLife(int life){
		PlayerPrefs.SetInt("CurrentLife", life);
	}

	public static int GetCurrentLevel(){
		return PlayerPrefs.GetInt("CurrentLevel", 1);
	}

	public static void SetCurrentToStorage(int level){
		PlayerPrefs.SetInt("CurrentLevel", level);
	}

	public static void SetLevelToStorage(int level){
		SetCurrentToStorage(level);
	}

	public static void SetScoreToStorage(int score){
		PlayerPrefs.SetInt("Score", score);
	}
}
