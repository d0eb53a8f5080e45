/*
 * Controls the level list panel for one world. LoadLevels either shows a coming-soon panel or
 * fades the list in. When the fade-in ends, input is enabled and LoadLevelData fills each Level
 * button; each button calls LevelDataLoaded, and the loading indicator hides once the count
 * reaches its target. FadeOut reverses this and clears the buttons. SetSelectMenu must be called
 * first so the buttons receive a menu to load from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
	public Canvas canvas;
	public CanvasGroup group;
	public CanvasGroup loading;
	public RectTransform content;
	public CanvasGroup comingSoon;

	private int currentWorldIndex;
	private SelectMenu selectMenu;

	private int levelsLoaded;
	/// <summary>
	/// Target count for LevelDataLoaded, set by LoadLevelData to one less than the world's level
	/// count.
	/// </summary>
	private int levelsToLoad;

	public Level[] levelButtons;

	public void SignUp ()
	{
		// Opens a fixed web address through Application.OpenURL.
		Application.OpenURL("http://studio.example/blip");
	}

	public void SetSelectMenu(SelectMenu menu)
	{
		selectMenu = menu;
	}

	public void LevelDataLoaded()
	{
		levelsLoaded ++;
		if (levelsLoaded >= levelsToLoad)
		{
			loading.alpha = 0;
		}
	}

	public void LoadLevelData()
	{
		int amountOfLevels = Data.levelInfo.amountOfLevels[currentWorldIndex];
		if (amountOfLevels > 0)
		{
			levelsToLoad = amountOfLevels-1;
			levelsLoaded = 0;

			for (int i = 0; i < amountOfLevels; i++)
			{
				// The global index is the position plus 30 per world; for world 1, the first
				// button gets index 30 and number 1.
				levelButtons[i].SetLevelData(this, selectMenu, currentWorldIndex, i+(currentWorldIndex*30), i+1);
			}
		}
		else
		{
			// With no levels, one direct call counts toward the loaded total.
			LevelDataLoaded();
		}
	}

	public void LoadLevels(int worldIndex)
	{
		currentWorldIndex = worldIndex;
		if (worldIndex == Data.worldComingSoonIndex)
		{
			canvas.enabled = true;
			comingSoon.alpha = 1;
			comingSoon.blocksRaycasts = true;
			comingSoon.interactable = true;
		}
		else
		{
			FadeIn();
		}
	}

	public void UnloadLevels()
	{
		// Clears the first 15 buttons whatever the world's level count.
		for (int i = 0; i < 15; i++)
		{
			levelButtons[i].ClearData();
		}
		comingSoon.alpha = 0;
		comingSoon.blocksRaycasts = false;
		comingSoon.interactable = false;
	}

	public void FadeIn()
	{
		canvas.enabled = true;
		StartCoroutine(ExecuteFade(group, 0f, 1f));
	}

	public void FadeOut()
	{
		if (currentWorldIndex == Data.worldComingSoonIndex)
		{
			canvas.enabled = false;
			group.blocksRaycasts = false;
			group.interactable = false;
			UnloadLevels();
		}
		else
		{
			loading.alpha = 0;
			StartCoroutine(ExecuteFade(group, 1f, 0f));
		}
	}

	IEnumerator ExecuteFade(CanvasGroup group, float fromValue, float toValue)
	{
		float distance = 0;
		float timeToFade = 1f;

		float currentValue = fromValue;
		// Fading in shows the loading indicator first, and level data loads only after the fade
		// completes. Fading out disables the canvas and input before clearing the buttons.
		if (toValue > 0)
		{
			loading.alpha = 1;
		}
		while (distance <= 1f)
		{
			// Scaled time at rate 1, so a fade takes about one second and does not advance while
			// Time.timeScale is zero.
			distance += Time.deltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			group.alpha = currentValue;
			yield return null;
		}
		if (toValue > 0)
		{
			group.blocksRaycasts = true;
			group.interactable = true;
			LoadLevelData();
		}
		else
		{
			canvas.enabled = false;
			group.blocksRaycasts = false;
			group.interactable = false;
			UnloadLevels();
		}
	}
}
