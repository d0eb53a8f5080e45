/*
 * Backs one level button on the select screen. LevelLoader calls SetLevelData to fill in saved
 * crystal counts, total score, name and number and to unlock the level. ClearData blanks and locks
 * the button again. LoadMe stores the level in Memory and asks the select menu to load it, but
 * only after data has been set and while the level is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
	private SelectMenu menu;

	public Text yellowScore;
	public Text blueScore;
	public Text redScore;
	public Text totScore;
	public Text txtLevelName;
	public Text txtLevelNumber;
	public Image padLock;

	/// <summary>
	/// Set true only by SetLevelData and false only by ClearData, so a reused button stays unlocked
	/// until it is cleared.
	/// </summary>
	public bool isOpen;

	private bool isLoaded;
	private int totalScore;
	private int levelIndex;
	private int levelNumber;
	private int worldIndex;
	private string levelName;

	public void LoadMe()
	{
		if (isLoaded && isOpen)
		{
			Memory.CurrentLevelIndex = levelIndex;
			Memory.CurrentLevelNumber = levelNumber;
			Memory.CurrentLevelName = levelName;
			Memory.CurrentWorldIndex = worldIndex;
			menu.LoadLevel(levelIndex);
		}
	}

	public void ClearData()
	{
		isLoaded = false;
		yellowScore.text = string.Empty;
		blueScore.text = string.Empty;
		redScore.text = string.Empty;
		totScore.text = string.Empty;
		txtLevelName.text = string.Empty;
		txtLevelNumber.text = string.Empty;
		padLock.enabled = true;
		isOpen = false;
	}

	public void SetLevelData(LevelLoader parent, SelectMenu selMen, int wIndex, int lvlIndex, int lvlNumber)
	{
		menu = selMen;
		levelIndex = lvlIndex;
		levelNumber = lvlNumber;
		worldIndex = wIndex;

		yellowScore.text = Data.GetYellowCrystals(levelIndex).ToString();
		blueScore.text = Data.GetBlueCrystals(levelIndex).ToString();
		redScore.text = Data.GetRedCrystals(levelIndex).ToString();
		totScore.text = Data.GetTotalScore(levelIndex).ToString();
		// Index 0 is always open; other levels open if the save data marks them open or dev mode
		// is on.
		if (levelIndex < 1)
		{
			padLock.enabled = false;
			isOpen = true;
		}
		else
		{
			if (Data.GetLevelIsOpen(levelIndex) || Memory.inDevMode)
			{
				padLock.enabled = false;
				isOpen = true;
			}
		}
		levelName = Data.levelInfo.levelInfo[levelIndex, 0];
		txtLevelName.text = levelName;
		txtLevelNumber.text = levelNumber.ToString();

		isLoaded = true;
		// The loader is notified last, after every field is set.
		parent.LevelDataLoaded();
	}

    private void Update()
    {
        
    }
}
