/*
 * Holds game state as static fields shared by every scene.
 */
using UnityEngine;

public static class StateHandler {
	public static int initialGravityDirection = 0;
	public static int cheatModeEnabled = 0;
	public static int points = 0;
	public static int yellowCrystals = 0;
	public static int bluCrystals = 0;
	public static int redCrystals = 0;
	public static int greenCrystals = 0;
	public static bool isPaused = false;
	public static int allowGravityChange = 1;
	public static int allowTouchInput = 1;
	public static int allowCharacterMovement = 1;
	public static int useAccelerometer = 1;
	public static int mapZoomDistance = 60;
	
	/// <summary>
	/// allowGravityChange works as a counter. It starts at 1, so this reads false; setting true
	/// drops it to 0 and makes it read true, and setting false raises it back.
	/// </summary>
	public static bool AllowGravityChange {
		get {
			if (allowGravityChange < 1) return true;
			return false;
		}
		set {
			if (value) 
				allowGravityChange--;
			else 
				allowGravityChange++;
		}
	}
}
