/*
 * Static values that last for the whole run and survive scene loads: the current level's name,
 * index, number and world, dev and ad flags, the last gravity direction and the map-zoom state.
 * Game reads displayAds before requesting ads, writes gravityDirection on each gravity change and
 * reads CurrentLevelIndex to pick music.
 */
using UnityEngine;

public static class Memory {
	public static string CurrentLevelName { get {return currentLevelName;} set { currentLevelName=value; } }
	public static int CurrentLevelIndex { get {return currentLevelIndex;} set { currentLevelIndex=value; } }
	public static int CurrentLevelNumber { get {return currentLevelNumber;} set { currentLevelNumber=value; } }
	public static int CurrentWorldIndex { get {return currentWorldIndex;} set { currentWorldIndex=value; } }
	public static bool inDevMode = false;
	public static bool displayAds = true;

	private static int gdir;
	public static int gravityDirection {
		get {
			return gdir;
		}
		set {
			gdir = value;
		}
	}
	
	private static bool isinmapzoom;
	public static bool isInMapZoom {
		get {
			return isinmapzoom;
		}
		set {
			isinmapzoom = value;
		}
	}


	//Level Stuff
	// ********************************
	private static string currentLevelName = "Unknown";
	private static int currentLevelIndex;
	private static int currentLevelNumber;
	private static int currentWorldIndex;
}
