/*
 * Builds a fixed in-memory table of level metadata: each level index holds two strings, a track
 * number and collectible counts, and worlds occupy blocks of 30 indices starting at 0, 30 and 60.
 * Init must run before any array is read, since construction only allocates them.
 * Data.LoadLevelData creates and initializes one instance on each load. Indices not set in Init
 * keep null strings and zero numbers.
 */
using UnityEngine;

public class LevelInfo
{
	/// <summary>
	/// Set to 44 in Init, the last index of the second block (30 to 44); the third block at 60 lies
	/// beyond it.
	/// </summary>
	public int lastLevelIndex;
	/// <summary>
	/// Set to 3 in Init, matching the three amountOfLevels entries that Init fills.
	/// </summary>
	public int amountOfWorlds;
	/// <summary>
	/// Only columns 0 and 1 are used: column 0 holds a spaced name and column 1 an
	/// underscore-joined identifier for the same level index.
	/// </summary>
	public string[,] levelInfo = new string[360,360];
	/// <summary>
	/// Indexed by world, not by level; a world's first level index is its world index times 30, so
	/// world 2 with 7 levels spans 60 to 66.
	/// </summary>
	public int[] amountOfLevels = new int[12];
	/// <summary>
	/// Per-level number; Init sets 3 for the first block, 4 for the second and 0 for the third.
	/// </summary>
	public int[] track = new int[360];

	/// <summary>
	/// Counts per level for three crystal colours; unlike the saved LevelData there is no green
	/// array here.
	/// </summary>
	public int[] yellowCrystals = new int[360];
	public int[] blueCrystals = new int[360];
	public int[] redCrystals = new int[360];
	/// <summary>
	/// The 360-entry sizes match LevelData, so one level index addresses both this table and the
	/// saved progress.
	/// </summary>
	public int[] lostCrates = new int[360];

	/// <summary>
	/// Fills each level with the same six assignments; adding a level means setting all of them
	/// inside its world's block and raising that world's amountOfLevels entry.
	/// </summary>
	public void Init()
    {
		lastLevelIndex = 44;
		amountOfWorlds = 3;

		// World 0 covers indices 0 to 14.
		amountOfLevels[0] = 15;

		levelInfo[0,0] = "Welcome To The Jungle";
		levelInfo[0,1] = "Jungle_The_Beginning";
		track[0] = 3;
		
		yellowCrystals[0] = 39;
		blueCrystals[0] = 0;
		redCrystals[0] = 0;
		lostCrates[0] = 4;

		levelInfo[1,0] = "Learning The Ropes";
		levelInfo[1,1] = "Jungle_Learning_The_Ropes";
		track[1] = 3;
		
		yellowCrystals[1] = 45;
		blueCrystals[1] = 8;
		redCrystals[1] = 0;
		lostCrates[1] = 4;
		
		levelInfo[2,0] = "Boot Camp";
		levelInfo[2,1] = "Jungle_BootCamp";
		track[2] = 3;
		
		yellowCrystals[2] = 20;
		blueCrystals[2] = 8;
		redCrystals[2] = 0;
		lostCrates[2] = 3;
		
		levelInfo[3,0] = "Lots Of Crystals";
		levelInfo[3,1] = "Jungle_Lots_Of_Crystals";
		track[3] = 3;
		
		yellowCrystals[3] = 60;
		blueCrystals[3] = 28;
		redCrystals[3] = 0;
		lostCrates[3] = 5;
		
		levelInfo[4,0] = "Getting Around";
		levelInfo[4,1] = "Jungle_I_Get_Around";
		track[4] = 3;
		
		yellowCrystals[4] = 30;
		blueCrystals[4] = 19;
		redCrystals[4] = 15;
		lostCrates[4] = 4;
		
		levelInfo[5,0] = "More Gadgets";
		levelInfo[5,1] = "Jungle_More_Toys";
		track[5] = 3;
		
		yellowCrystals[5] = 30;
		blueCrystals[5] = 19;
		redCrystals[5] = 15;
		lostCrates[5] = 4;
		
		levelInfo[6,0] = "Finding The Way";
		levelInfo[6,1] = "Map_151102";
		track[6] = 3;
		
		yellowCrystals[6] = 41;
		blueCrystals[6] = 22;
		redCrystals[6] = 3;
		lostCrates[6] = 3;
		
		levelInfo[7,0] = "Crystals Galore";
		levelInfo[7,1] = "Map_151103";
		track[7] = 3;
		
		yellowCrystals[7] = 69;
		blueCrystals[7] = 26;
		redCrystals[7] = 22;
		lostCrates[7] = 5;
		
		levelInfo[8,0] = "Bridges";
		levelInfo[8,1] = "Map_151104";
		track[8] = 3;
		
		yellowCrystals[8] = 69;
		blueCrystals[8] = 26;
		redCrystals[8] = 22;
		lostCrates[8] = 5;
		
		levelInfo[9,0] = "Frontier";
		levelInfo[9,1] = "Map_151107";
		track[9] = 3;
		
		yellowCrystals[9] = 69;
		blueCrystals[9] = 26;
		redCrystals[9] = 22;
		lostCrates[9] = 5;
		
		levelInfo[10,0] = "Up and away";
		levelInfo[10,1] = "Map_151109";
		track[10] = 3;
		
		yellowCrystals[10] = 69;
		blueCrystals[10] = 26;
		redCrystals[10] = 22;
		lostCrates[10] = 5;
		
		levelInfo[11,0] = "Criss Cross";
		levelInfo[11,1] = "Map_151111";
		track[11] = 3;
		
		yellowCrystals[11] = 69;
		blueCrystals[11] = 26;
		redCrystals[11] = 22;
		lostCrates[11] = 5;
		
		levelInfo[12,0] = "On A Friday";
		levelInfo[12,1] = "Map_151113";
		track[12] = 3;
		
		yellowCrystals[12] = 69;
		blueCrystals[12] = 26;
		redCrystals[12] = 22;
		lostCrates[12] = 5;
		
		levelInfo[13,0] = "Abyss";
		levelInfo[13,1] = "Map_151116";
		track[13] = 3;
		
		yellowCrystals[13] = 69;
		blueCrystals[13] = 26;
		redCrystals[13] = 22;
		lostCrates[13] = 5;
		
		levelInfo[14,0] = "Make Like A Tree";
		levelInfo[14,1] = "Map_151119";
		track[14] = 3;
		
		yellowCrystals[14] = 69;
		blueCrystals[14] = 26;
		redCrystals[14] = 22;
		lostCrates[14] = 5;

		// World 1 starts at index 30; its 15 levels fill 30 to 44, which is the value of
		// lastLevelIndex.
		amountOfLevels[1] = 15;

		levelInfo[30,0] = "Mission To Marsh";
		levelInfo[30,1] = "Map_151123";
		track[30] = 4;
		
		yellowCrystals[30] = 39;
		blueCrystals[30] = 0;
		redCrystals[30] = 0;
		lostCrates[30] = 4;
		
		levelInfo[31,0] = "Marsh Attacks";
		levelInfo[31,1] = "Map_151208";
		track[31] = 4;
		
		yellowCrystals[31] = 39;
		blueCrystals[31] = 0;
		redCrystals[31] = 0;
		lostCrates[31] = 4;
		
		levelInfo[32,0] = "It's a swamp thing";
		levelInfo[32,1] = "Map_151217";
		track[32] = 4;
		
		yellowCrystals[32] = 39;
		blueCrystals[32] = 0;
		redCrystals[32] = 0;
		lostCrates[32] = 4;
		
		levelInfo[33,0] = "30 Seconds To Marsch";
		levelInfo[33,1] = "Map_160105";
		track[33] = 4;
		
		yellowCrystals[33] = 39;
		blueCrystals[33] = 0;
		redCrystals[33] = 0;
		lostCrates[33] = 4;
		
		levelInfo[34,0] = "A Maze Thing";
		levelInfo[34,1] = "Map_160106";
		track[34] = 4;
		
		yellowCrystals[34] = 39;
		blueCrystals[34] = 0;
		redCrystals[34] = 0;
		lostCrates[34] = 4;
		
		levelInfo[35,0] = "Fall In Marsh";
		levelInfo[35,1] = "Map_160108";
		track[35] = 4;
		
		yellowCrystals[35] = 39;
		blueCrystals[35] = 0;
		redCrystals[35] = 0;
		lostCrates[35] = 4;
		
		levelInfo[36,0] = "Swamp This";
		levelInfo[36,1] = "Map_160111";
		track[36] = 4;
		
		yellowCrystals[36] = 39;
		blueCrystals[36] = 0;
		redCrystals[36] = 0;
		lostCrates[36] = 4;
		
		levelInfo[37,0] = "See You In Marsh";
		levelInfo[37,1] = "Map_160112";
		track[37] = 4;
		
		yellowCrystals[37] = 39;
		blueCrystals[37] = 0;
		redCrystals[37] = 0;
		lostCrates[37] = 4;
		
		levelInfo[38,0] = "There's A Fly In My Swamp";
		levelInfo[38,1] = "Map_160113";
		track[38] = 4;
		
		yellowCrystals[38] = 39;
		blueCrystals[38] = 0;
		redCrystals[38] = 0;
		lostCrates[38] = 4;
		
		levelInfo[39,0] = "Swamptastic";
		levelInfo[39,1] = "Map_160114";
		track[39] = 4;
		
		yellowCrystals[39] = 39;
		blueCrystals[39] = 0;
		redCrystals[39] = 0;
		lostCrates[39] = 4;
		
		levelInfo[40,0] = "Secrets Of Marsh";
		levelInfo[40,1] = "Map_160115";
		track[40] = 4;
		
		yellowCrystals[40] = 39;
		blueCrystals[40] = 0;
		redCrystals[40] = 0;
		lostCrates[40] = 4;
		
		levelInfo[41,0] = "The Marshian";
		levelInfo[41,1] = "Map_160116";
		track[41] = 4;
		
		yellowCrystals[41] = 39;
		blueCrystals[41] = 0;
		redCrystals[41] = 0;
		lostCrates[41] = 4;
		
		levelInfo[42,0] = "That'a Bog";
		levelInfo[42,1] = "Map_160117";
		track[42] = 4;
		
		yellowCrystals[42] = 39;
		blueCrystals[42] = 0;
		redCrystals[42] = 0;
		lostCrates[42] = 4;
		
		levelInfo[43,0] = "Boggie Nights";
		levelInfo[43,1] = "Map_160119";
		track[43] = 4;
		
		yellowCrystals[43] = 39;
		blueCrystals[43] = 0;
		redCrystals[43] = 0;
		lostCrates[43] = 4;
		
		levelInfo[44,0] = "Bye Bye Bog";
		levelInfo[44,1] = "Map_160120";
		track[44] = 4;
		
		yellowCrystals[44] = 39;
		blueCrystals[44] = 0;
		redCrystals[44] = 0;
		lostCrates[44] = 4;
		
		// World 2 starts at index 60 with 7 levels, 60 to 66.
		amountOfLevels[2] = 7;

		levelInfo[60,0] = "The Thickening";
		levelInfo[60,1] = "Map_160222";
		track[60] = 0;
		
		yellowCrystals[60] = 39;
		blueCrystals[60] = 0;
		redCrystals[60] = 0;
		lostCrates[60] = 4;
		
		levelInfo[61,0] = "Branching Out";
		levelInfo[61,1] = "Map_160513";
		track[61] = 0;
		
		yellowCrystals[61] = 39;
		blueCrystals[61] = 0;
		redCrystals[61] = 0;
		lostCrates[61] = 4;
		
		levelInfo[62,0] = "Lost In The Woods";
		levelInfo[62,1] = "Map_160519";
		track[62] = 0;
		
		yellowCrystals[62] = 39;
		blueCrystals[62] = 0;
		redCrystals[62] = 0;
		lostCrates[62] = 4;
		
		levelInfo[63,0] = "Sticks & Stones";
		levelInfo[63,1] = "Map_160524";
		track[63] = 0;
		
		yellowCrystals[63] = 39;
		blueCrystals[63] = 0;
		redCrystals[63] = 0;
		lostCrates[63] = 4;
		
		levelInfo[64,0] = "No Time Forest";
		levelInfo[64,1] = "Map_160525";
		track[64] = 0;
		
		yellowCrystals[64] = 39;
		blueCrystals[64] = 0;
		redCrystals[64] = 0;
		lostCrates[64] = 4;
		
		levelInfo[65,0] = "Trick Or Tree";
		levelInfo[65,1] = "Map_160602";
		track[65] = 0;
		
		yellowCrystals[65] = 39;
		blueCrystals[65] = 0;
		redCrystals[65] = 0;
		lostCrates[65] = 4;
		
		levelInfo[66,0] = "Stick To The Root";
		levelInfo[66,1] = "Map_160607";
		track[66] = 0;
		
		// Index 66 is the last level set; indices 15 to 29, 45 to 59 and 67 onward stay empty.
		yellowCrystals[66] = 39;
		blueCrystals[66] = 0;
		redCrystals[66] = 0;
		lostCrates[66] = 4;
	}
}
