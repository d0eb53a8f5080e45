/*
 * Runs the main menu scene. Start loads settings and level data, finds or creates the sound
 * manager, plays menu music and sets the version label, showing dev controls if dev mode is
 * already on. The settings, main and info panels are switched by setting each CanvasGroup's alpha,
 * interactable and blocksRaycasts together. Each switch resets the two-tap save-clear
 * confirmation. Two hidden buttons form a tap sequence that turns on dev mode. StartLevelSelection
 * sends a first-time player through the intro animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	public CanvasGroup mainGroup;
	public CanvasGroup settingsGroup;
	public CanvasGroup infoGroup;
	public CanvasGroup darkPanel;
	public CanvasGroup devPanel;

	public Slider sliderMusicVol;
	public Slider sliderSoundVol;

	public GameObject soundmanagerPrefab;
	private SoundManager soundManager;
	public ScrollPanel scrollingText;
	public Text clearSaveDataText;
    public Text VersionText;
	/// <summary>
	/// Counts taps on the clear button: at 0 a tap asks for confirmation, at 1 it deletes the save
	/// data.
	/// </summary>
	private int clearSaveDataTaps;

	private int h1click;
	private int h2click;

	/// <summary>
	/// Counts 0 to 3 and wraps to 0 on the fourth tap, so Hidden2Click can see exactly three.
	/// </summary>
	public void Hidden1Click()
	{
		h1click ++;
		if (h1click > 3) { h1click = 0; }
	}

	public void Hidden2Click()
	{
		// Dev mode opens on the second tap here while h1click is 3; a tap at any other count
		// resets both counters.
		if (h1click == 3)
		{
			h2click ++;
			if (h2click == 2)
			{
				OpenDevMode();
				h1click = 0;
				h2click = 0;
			}
		}
		else
		{
			h1click = 0;
			h2click = 0;
		}
	}

	public void ShowEndCredits()
	{
		SceneManager.LoadScene("EndCredits");
	}

	public void OpenDevMode()
	{
		Memory.inDevMode = true;
		VersionText.text = "Version: " + Data.versionNumber + " DEVMODE";
		devPanel.alpha = 1;
		devPanel.interactable = true;
		devPanel.blocksRaycasts = true;
	}

	public void StartLevelSelection()
	{
		if (Data.IsFirstPlay())
		{
			Data.SetFirstPlay(false);
			// Seeds Memory with the first level of world 0 before the intro scene loads.
			Memory.CurrentLevelIndex = 0;
			Memory.CurrentLevelNumber = 1;
			Memory.CurrentLevelName = Data.levelInfo.levelInfo[0,0];
			Memory.CurrentWorldIndex = 0;
			SceneManager.LoadScene("IntroAnim");
		}
		else
		{
			SceneManager.LoadScene("SelectMenu");
		}
	}

	void Start ()
	{
		// Time scale is forced back to 1 so time-based UI in this scene runs at normal speed.
		Time.timeScale = 1f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		clearSaveDataText.text = string.Empty;

		Data.LoadSettings();
		Data.LoadLevelData();
        
		// Reuses an object named SoundManager if one exists; otherwise creates one from the prefab
		// and gives it that name, which the GameObject.Find lookups here and in IntroScreen search
		// for.
		GameObject sm = GameObject.Find("SoundManager");
		if (sm != null)
		{
			soundManager = sm.GetComponent<SoundManager>();
		}
		else
		{
			GameObject smgo = (GameObject)Instantiate(soundmanagerPrefab, this.transform.position, this.transform.rotation);
			smgo.name = "SoundManager";
			soundManager = smgo.GetComponent<SoundManager>();
		}
		soundManager.LoadVolumeSettings();
		soundManager.PlayMusic(2);


		if (Memory.inDevMode)
        {
            VersionText.text = "Version: " + Data.versionNumber + " DEVMODE";
            devPanel.alpha = 1;
			devPanel.interactable = true;
			devPanel.blocksRaycasts = true;
        }
        else
        {
            VersionText.text = "Version: " + Data.versionNumber;
        }

		// With the i + worldIndex*30 indexing in LevelLoader, this opens index 30, the first level
		// of world 1, once index 14 of world 0 has a score above zero, and saves.
		if (Data.GetLevelIsOpen(30) == false && Data.GetTotalScore(14) > 0)
		{
			Data.SetLevelOpen(30);
			Data.SaveLevelData();
		}
	}

	public void ShowSettings()
	{
		clearSaveDataText.text = string.Empty;
		clearSaveDataTaps = 0;
		mainGroup.alpha = 0;
		mainGroup.interactable = false;
		mainGroup.blocksRaycasts = false;
		settingsGroup.alpha = 1;
		settingsGroup.interactable = true;
		settingsGroup.blocksRaycasts = true;
		darkPanel.alpha = 0;
		infoGroup.alpha = 0;
		infoGroup.interactable = false;
		infoGroup.blocksRaycasts = false;

		scrollingText.EndScroll();

		// Sliders are loaded from the sound manager so they show the current volumes when settings
		// open.
		sliderMusicVol.value = soundManager.GetMusicVolume();
		sliderSoundVol.value = soundManager.GetSoundFXVolume();
	}

	public void ShowMain()
	{
		clearSaveDataText.text = string.Empty;
		clearSaveDataTaps = 0;
		// Returning to the main panel saves any volume changes made in settings.
		soundManager.SaveVolumeSettings();
		mainGroup.alpha = 1;
		mainGroup.interactable = true;
		mainGroup.blocksRaycasts = true;
		settingsGroup.alpha = 0;
		settingsGroup.interactable = false;
		settingsGroup.blocksRaycasts = false;
		darkPanel.alpha = 0;
		infoGroup.alpha = 0;
		infoGroup.interactable = false;
		infoGroup.blocksRaycasts = false;

		scrollingText.EndScroll();
	}

	public void ShowInfo()
	{
		clearSaveDataText.text = string.Empty;
		clearSaveDataTaps = 0;
		mainGroup.alpha = 0;
		mainGroup.interactable = false;
		mainGroup.blocksRaycasts = false;
		settingsGroup.alpha = 0;
		settingsGroup.interactable = false;
		settingsGroup.blocksRaycasts = false;
		darkPanel.alpha = 0.8f;
		infoGroup.alpha = 1;
		infoGroup.interactable = true;
		infoGroup.blocksRaycasts = true;

		scrollingText.StartScroll();
	}

	public void SetSoundFXVolume(float value)
	{
		soundManager.SetSoundFXVolume(value);
	}

	public void SetMusicVolume(float value)
	{
		soundManager.SetMusicVolume(value);
	}

	public void ClearSaveData()
	{
		if (clearSaveDataTaps == 0)
		{
			clearSaveDataTaps ++;
			clearSaveDataText.text = "Are you sure?\nPress again to clear all save data";
		}
		else if (clearSaveDataTaps == 1)
		{
			clearSaveDataTaps = 0;
			clearSaveDataText.text = "All save data deleted";
			Data.ClearData();
			Data.LoadLevelData();
		}
	}
}
