/*
 * Holds game state in static fields that any code can read and change.
 */
using UnityEngine;

public class ConstantsUnity {

	public static int currentLevel = 1;
	public static bool IsCanOpenGate;
	public static Vector3 checkpointPosition;
}
