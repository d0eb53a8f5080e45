/*
 * Keeps the player's progress and settings in static memory and persists each as a binary file
 * under Application.persistentDataPath. LoadLevelData loads settings first, rebuilds the static
 * level table and then reads or creates the progress record, with a binder that admits only the
 * two save types. Settings changes are written to disk as soon as they are made, while progress
 * setters only change memory until SaveLevelData is called. Accessors read the loaded objects
 * directly, so a load has to run before any get or set call.
 */
using UnityEngine;

using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public static class Data
{
    public static string versionNumber = "1.0.2";
    public static int worldComingSoonIndex = 2;

	static LevelData levelData;
	static Settings settings;

	public static LevelInfo levelInfo;

	public static bool levelDataLoaded;
	public static bool settingsLoaded;
    static bool environmentSet;
    public static bool devMode;

    /// <summary>
    /// SetEnvironment is private and each public file method calls it behind the environmentSet
    /// guard, so the MONO_REFLECTION_SERIALIZER variable is set once per process, before any
    /// formatter is used.
    /// </summary>
    static void SetEnvironment()
    {
        environmentSet = true;
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    /// <summary>
    /// Deletes both save files if present; the objects already in memory keep their values and are
    /// written back by the next save.
    /// </summary>
    public static void ClearData()
    {
        if (environmentSet == false)
        {
            SetEnvironment();
        }

        if(File.Exists(Application.persistentDataPath + "/levelData.dat") == true)
        {
            File.Delete(Application.persistentDataPath + "/levelData.dat");
        }

        if(File.Exists(Application.persistentDataPath + "/settings.dat") == true)
        {
            File.Delete(Application.persistentDataPath + "/settings.dat");
        }
    }

	public static void LoadLevelData()
    {
        if(environmentSet == false)
        {
            SetEnvironment();
        }

		// Settings are loaded before the level table and progress, so one LoadLevelData call
		// readies every accessor in this class.
		LoadSettings();

		levelInfo = new LevelInfo();
		levelInfo.Init();

		if(File.Exists(Application.persistentDataPath + "/levelData.dat") == true)
		{
			BinaryFormatter bf = new BinaryFormatter();
			// Only type names accepted by SaveDataBinder deserialize; any other name throws
			// SerializationException, which is not caught here, so levelData is not assigned and
			// levelDataLoaded stays unset.
			bf.Binder = new SaveDataBinder();
			using FileStream file = File.Open(Application.persistentDataPath + "/levelData.dat", FileMode.Open);
			levelData = (LevelData)bf.Deserialize(file);
		}
		else
		{
			levelData = new LevelData();
		}

		levelDataLoaded = true;
	}

	public static void SaveLevelData()
    {
        if(environmentSet == false)
        {
            SetEnvironment();
        }

		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/levelData.dat");
		bf.Serialize(file, levelData);
		file.Close();
	}

	public static void LoadSettings()
    {
        if(environmentSet == false)
        {
            SetEnvironment();
        }

        if(File.Exists(Application.persistentDataPath + "/settings.dat") == true)
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			using FileStream file = File.Open(Application.persistentDataPath + "/settings.dat", FileMode.Open);
			settings = (Settings)bf.Deserialize(file);
		}
		else
		{
			settings = new Settings();
		}

		settingsLoaded = true;
	}

	public static void SaveSettings()
    {
        if(environmentSet == false)
        {
            SetEnvironment();
        }
        
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/settings.dat");
		bf.Serialize(file, settings);
		file.Close();
	}

	public static bool IsFirstPlay()
	{
		return settings.firstPlay;
	}

	public static void SetFirstPlay(bool value)
	{
		settings.firstPlay = value;
		SaveSettings();
	}

	/// <summary>
	/// Clamps the stored value into the range -50 to 0; for example 5 returns 0, -80 returns -50
	/// and -20 passes through unchanged.
	/// </summary>
	public static float GetSoundVolume()
	{
		float vol = settings.soundVol;

		if(vol > 0)
		{
			vol = 0;
		}
		else if(vol < -50)
		{
			vol = -50;
		}

		return vol;
	}

	public static float GetMusicVolume()
	{
		float vol = settings.musicVol;
		
		if(vol > 0)
		{
			vol = 0;
		}
		else if(vol < -50)
		{
			vol = -50;
		}
		
		return vol;
	}

	public static void SaveVolume(float musicVol, float soundVol)
	{
		settings.soundVol = soundVol;
		settings.musicVol = musicVol;

		SaveSettings();
	}
    

	/// <summary>
	/// Progress setters change memory only; levelIndex must lie in 0 to 359 because each LevelData
	/// array holds 360 entries.
	/// </summary>
	public static void SetLevelOpen(int levelIndex)
	{
		levelData.levelOpen[levelIndex] = true;
	}

    public static bool GetLevelIsOpen(int levelIndex)
    {
        return levelData.levelOpen[levelIndex];
    }

	public static void SetYellowCrystals(int levelIndex, int amount)
    {
		levelData.yellowCrystals[levelIndex] = amount;
	}

	public static int GetYellowCrystals(int levelIndex)
    {
		return levelData.yellowCrystals[levelIndex];
	}

	public static void SetBlueCrystals(int levelIndex, int amount)
    {
		levelData.blueCrystals[levelIndex] = amount;
	}

	public static int GetBlueCrystals(int levelIndex)
    {
		return levelData.blueCrystals[levelIndex];
	}

	public static void SetRedCrystals(int levelIndex, int amount)
    {
		levelData.redCrystals[levelIndex] = amount;
	}

	public static int GetRedCrystals(int levelIndex)
    {
		return levelData.redCrystals[levelIndex];
	}

	public static void SetGreenCrystals(int levelIndex, int amount)
    {
		levelData.greenCrystals[levelIndex] = amount;
	}

	public static int GetGreenCrystals(int levelIndex)
    {
		return levelData.greenCrystals[levelIndex];
	}

	public static void SetTotalScore(int levelIndex, int amount)
    {
		levelData.totalScore[levelIndex] = amount;
	}
	
	public static int GetTotalScore(int levelIndex)
    {
		return levelData.totalScore[levelIndex];
	}

	public static void SaveOutfit(int outfitIndex, int outfitPart)
	{
		settings.outfits[outfitIndex, outfitPart] = 1;
		SaveSettings();
	}

	public static void SaveSelectedOutfit(int outfitIndex)
	{
		settings.selectedOutfitIndex = outfitIndex;
		SaveSettings();
	}

	/// <summary>
	/// Returns the stored index only when GotOutfit confirms it is owned; otherwise resets the
	/// selection to -1, saves settings and returns -1.
	/// </summary>
	public static int GetSelectedOutfitIndex()
	{
		if(GotOutfit(settings.selectedOutfitIndex))
		{
			return settings.selectedOutfitIndex;
		}
		else
		{
			settings.selectedOutfitIndex = -1;
            SaveSettings();
			return -1;
		}
	}

	/// <summary>
	/// Counts how many of an outfit's three parts are marked 1; outfitIndex must be 0 to 24 for the
	/// 25 by 3 table.
	/// </summary>
	public static int GetAmountOfOutfitParts(int outfitIndex)
	{
		int o = 0;
		int c = 0;

		for(o = 0; o < 3; o++)
		{
			if(settings.outfits[outfitIndex, o] == 1)
			{
				c++;
			}
		}
		
		return c;
	}
	
	public static bool GotOutfitPart(int outfitIndex, int outfitPart)
	{
        if(settings.outfits[outfitIndex, outfitPart] == 1)
        {
            return true;
        }
		return false;
	}
    
	/// <summary>
	/// -1, the default selectedOutfitIndex, counts as owned; any other index is owned only when all
	/// three of its parts equal 1.
	/// </summary>
	public static bool GotOutfit(int outfitIndex)
	{
		if(outfitIndex == -1)
		{
			return true;
		}

		int o = 0;

		for(o = 0; o < 3; o++)
		{
			if(settings.outfits[outfitIndex, o] != 1)
			{
				break;
			}
		}

		// The loop breaks at the first part not equal to 1, so o below 3 means a gap; with parts
		// 1, 1, 0 it stops at o = 2 and returns false.
		if(o < 3)
		{
			return false;
		}
		else
		{	
			return true;
		}
	}
}

/// <summary>
/// Resolves serialized type names by comparing them with the full names of Settings and LevelData;
/// any other name is rejected with an exception.
/// </summary>
class SaveDataBinder : SerializationBinder
{
	public override System.Type BindToType(string assemblyName, string typeName)
	{
		if(typeName == typeof(Settings).FullName)
		{
			return typeof(Settings);
		}

		if(typeName == typeof(LevelData).FullName)
		{
			return typeof(LevelData);
		}

		throw new SerializationException("Unexpected type in save data: " + typeName);
	}
}

[System.Serializable]
class Settings
{
	public bool firstPlay = true;
    public bool devMode;
    public bool playSound;
    public bool playMusic;

	public float soundVol;
	public float musicVol;

	public int selectedOutfitIndex = -1;
	/// <summary>
	/// Rows are outfits and columns their three parts; a cell of 1 marks that part as owned.
	/// </summary>
	public int[,] outfits = new int[25,3];
}

[System.Serializable]
class LevelData
{
	public int[] yellowCrystals = new int[360];
	public int[] blueCrystals = new int[360];
	public int[] redCrystals = new int[360];
	public int[] greenCrystals = new int[360];
	public int[] totalScore = new int[360];

    public bool[] levelOpen = new bool[360];
}
