/*
 * Drives the in-game HUD for one level. It keeps four copies each of the inventory, options and
 * end menus, one per gravity direction, and shows only the copy indexed by currentDir. StartUp
 * must run before any other method: it finds the Game, caches the character's boots and hook
 * shooter, and subscribes to their state events and to gravity changes. Button handlers forward
 * requests to Game and the boots. The boots' state callbacks then spend crystals and push the new
 * state to every inventory copy, so all four stay in step whichever one is visible.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMenu : MonoBehaviour
{
	private Game game;

	/// <summary>
	/// Indexed by gravity direction; the loops below index entries 0 to 3, matching the values
	/// currentDir takes.
	/// </summary>
	public InventoryMenu[] inventoryMenus;
	public OptionsMenu[] optionsMenu;
	public Canvas outfitRoom;
	public EndMenu[] endMenu;

	public bool allowGrabbatons = true;
	public bool allowAntiGravGrabbatons = true;
	public bool allowMapZoom = true;
	public bool allowGear = true;

	private Grabbatons grabbatons;
	private AntiGravGrabbatons antiGravGrabbatons;
	private HookShooter hookShooter;

	private AudioSource audioSource;
	public AudioClip[] fxClips;

	public bool showAd;

	/// <summary>
	/// Direction whose menu copies are visible; seeded from the game in StartUp and changed only by
	/// OnGravityChange.
	/// </summary>
	private int currentDir;

	public void StartUp()
	{
		game = GameObject.Find("Game").GetComponent<Game>();
		audioSource = GetComponent<AudioSource>();

		hookShooter = game.character.hookShooter;
		grabbatons = game.character.grabbatonBoots;
		antiGravGrabbatons = game.character.antiGravGrabbatonBoots;
		grabbatons.OnGrabbatonBoots += GrabbatonsStateChange;
		antiGravGrabbatons.OnAntiGravGrabbatonBoots += AntiGravGrabbatonsStateChange;

		game.OnGravityChange += OnGravityChange;

		currentDir = game.currentGravityDirection;
	}

	public void SetMusicVolume(float value)
	{
		game.Sound.SetMusicVolume(value);
	}

	public void SetSoundFXVolume(float value)
	{
		game.Sound.SetSoundFXVolume(value);
	}

	public void PlayButtonSound()
	{
		// Clip 0 is the button click and clip 1 the high score sound; both share one AudioSource,
		// so starting one stops whichever clip was playing.
		audioSource.clip = fxClips[0];
		audioSource.Play();
	}

	public void PlayHighScoreSound()
	{
		audioSource.clip = fxClips[1];
		audioSource.Play();
	}

	public void ShowLevelInfo()
	{
		inventoryMenus[currentDir].ShowLevelInfo();
	}

	public void OpenOutfitRoom()
	{
		PlayButtonSound();
		game.camControl.TurnOff();
		optionsMenu[currentDir].Disable();
		outfitRoom.enabled = true;
		outfitRoom.SendMessage("Opened");
		outfitRoom.SendMessage("SetSelectedPad");
	}

	public void CloseOutfitRoom()
	{
		PlayButtonSound();
		game.camControl.TurnOn();
		outfitRoom.enabled = false;
		optionsMenu[currentDir].Enable();
	}

	public void ShowOptions()
	{
		// Options cannot open during zoom. Outside map mode the game is paused first, and
		// ExitOptions mirrors this by unpausing only when not in map mode.
		if (!game.inZoom)
		{
			PlayButtonSound();
			if (!game.inMapMode) { game.Pause(); }
			inventoryMenus[currentDir].Hide();
			optionsMenu[currentDir].FadeIn();
		}
	}

	public void ExitOptions()
	{
		game.Sound.SaveVolumeSettings();
		PlayButtonSound();
		if (!game.inMapMode) { game.Unpause(); }
		optionsMenu[currentDir].FadeOut();
		// The inventory comes back only after the coroutine's wait, which starts after FadeOut has
		// been called.
		StartCoroutine(ShowInventoryAfterFade());
	}

	IEnumerator ShowInventoryAfterFade()
	{
		float timePassed = 0;
		// Accumulates unscaled frame time, so the wait lasts just over one second whatever
		// Time.timeScale is.
		while(timePassed <= 1f)
		{
			timePassed += Time.unscaledDeltaTime;
			yield return null;
		}
		ShowInventory();
	}

	public void AllowUse(bool allow)
	{
		AllowGear(allow);
		AllowMapZoom(allow);
	}

	public void AllowGear(bool doAllow)
	{
		// Updates all four direction copies, not just the visible one, so a later gravity change
		// shows buttons already in the right state.
		for (int i = 0; i < 4; i++)
		{
			inventoryMenus[i].SetAllowGear(doAllow);
		}
		allowGear = doAllow;
	}

	public void AllowMapZoom(bool doAllow)
	{
		for (int i = 0; i < 4; i++)
		{
			inventoryMenus[i].SetMapZoomEnabledState(doAllow);
		}
		allowMapZoom = doAllow;
	}

	public void ToggleMapMode()
	{
		PlayButtonSound();
		if (game.inMapMode)
		{
			game.ExitMapMode();
		}
		else
		{
			game.EnterMapMode();
		}
	}

	public void OutfitAdded()
	{
		inventoryMenus[currentDir].OutfitAdded();
	}

	public void EndLevel()
	{
		for (int i = 0; i < 4; i++)
		{
			inventoryMenus[i].Hide();
			optionsMenu[i].Disable();
		}
		game.LevelCompleted();
		endMenu[currentDir].Show();
	}

	public void RestartLevel()
	{
		game.Sound.SaveVolumeSettings();
		PlayButtonSound();
		// Reloading the active scene by its own name restarts the level from scratch.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void ExitToMenu()
	{
		game.Sound.SaveVolumeSettings();
		game.GetComponent<TouchController>().RemoveGestureRecognizers();
		PlayButtonSound();
		SceneManager.LoadSceneAsync("SelectMenu");

	}

	public void ExitToMenuOnEndMenu()
	{
		game.Sound.SaveVolumeSettings();
		game.GetComponent<TouchController>().RemoveGestureRecognizers();
		PlayButtonSound();


		// Finishing the last level index leads to the credits instead of the level select.
		if (Memory.CurrentLevelIndex == Data.levelInfo.lastLevelIndex)
		{
			// spela nåt specielt om man klara det sista banan!
			SceneManager.LoadSceneAsync("EndCredits");
		}
		else
		{
			SceneManager.LoadSceneAsync("SelectMenu");
		}
	}

	/// <summary>
	/// The index is global across worlds, while the level number counts within the current world,
	/// so both advance by one.
	/// </summary>
	public void GoToNextLevel()
	{
		int curLevelIndex = Memory.CurrentLevelIndex;
		int newLevelIndex = curLevelIndex+1;
		int newLevelNumber = Memory.CurrentLevelNumber+1;
		string newLevelName = Data.levelInfo.levelInfo[newLevelIndex,0];

		// Example: in a world of 15 levels, finishing number 14 gives 15, which passes, so the
		// next index's column 1 is loaded as the scene and its column 0 is stored as the name.
		// Finishing number 15 gives 16, which fails, so play goes to the credits or the level
		// select.
		if (newLevelNumber <= Data.levelInfo.amountOfLevels[Memory.CurrentWorldIndex])
		{
			Memory.CurrentLevelIndex = newLevelIndex;
			Memory.CurrentLevelNumber = newLevelNumber;
			Memory.CurrentLevelName = newLevelName;
			SceneManager.LoadSceneAsync(Data.levelInfo.levelInfo[newLevelIndex,1]);
		}
		else
		{
			if (Memory.CurrentLevelIndex == Data.levelInfo.lastLevelIndex)
			{
				// spela nåt specielt om man klara det sista banan!
				SceneManager.LoadSceneAsync("EndCredits");
			}
			else
			{
				SceneManager.LoadSceneAsync("SelectMenu");
			}
		}
	}

	public void RequestUseGrabbatons()
	{
		// Below state 1 the boots engage only if a blue crystal is left. Otherwise an active side
		// jump is exited first, and only state 2 disengages; other states are ignored.
		if (grabbatons.EngagedState < 1)
		{
			if (game.blueCrystals > 0)
			{
				grabbatons.Engage();
			}
		}
		else
		{
			if (hookShooter.sideJumpState != 0)
			{
				hookShooter.ExitSideJump();
			}
			else if (grabbatons.EngagedState == 2)
			{
				grabbatons.Disengage();
			}
		}
	}

	public void RequestUseAntiGravGrabbatons()
	{
		if (!antiGravGrabbatons.IsBurning && game.redCrystals > 0)
		{
			antiGravGrabbatons.Engage();
		}
	}

	/// <summary>
	/// Entering state 1 spends one blue crystal, and any other state refreshes the crystal counts.
	/// The state is then pushed to every inventory copy, which derives button sprites and cooldown
	/// from it.
	/// </summary>
	public void GrabbatonsStateChange(int engagedState)
	{
		if(engagedState == 1)
		{
			game.UseBlueCrystal(1);
		}
		else
		{
			UpdateCount();
		}

		for (int i = 0; i < 4; i++)
		{
			inventoryMenus[i].SetGrabbatonsEngagedState(engagedState);
		}
	}

	/// <summary>
	/// Same pattern for the anti-gravity boots with red crystals, except that counts are refreshed
	/// only when the state drops below 1, and only after the menus are updated.
	/// </summary>
	public void AntiGravGrabbatonsStateChange(int engagedState)
	{
		if (engagedState == 1)
		{
			game.UseRedCrystal(1);
		}

		for (int i = 0; i < 4; i++)
		{
			inventoryMenus[i].SetAntiGravGrabbatonsEngagedState(engagedState);
		}

		if (engagedState < 1)
		{
			UpdateCount();
		}
	}

	public void HideInventory()
	{
		inventoryMenus[currentDir].SetOnlyOptions();
	}

	public void UnhideInventory()
	{
		inventoryMenus[currentDir].SetShowAll();
	}

	public void ShowInventory()
	{
		inventoryMenus[currentDir].Show();
	}

	/// <summary>
	/// Hides the old direction's inventory before showing the new one; an unchanged direction is
	/// ignored, so the visible menu is not toggled.
	/// </summary>
	private void OnGravityChange(int dir)
	{
		if (dir != currentDir)
		{
			inventoryMenus[currentDir].Hide();
			inventoryMenus[dir].Show();
			currentDir = dir;
		}
	}

	public void UpdateCount()
	{
		// One try block wraps the whole loop, so an exception in one menu is logged and the menus
		// after it are skipped for this call.
		try
		{
			for (int i = 0; i < 4; i++)
			{
				inventoryMenus[i].UpdateCount();
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
}
