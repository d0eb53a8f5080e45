/*
 * Runs the level-select screen. Picking a world glides the camera to it and asks LevelLoader for
 * that world's levels, and Back returns either to the start menu or to world selection. LoadLevel
 * plays a timed camera and portal sequence before loading the level's scene asynchronously.
 * allowWorldSelection and allowInput together track whether the player is choosing a world or a
 * level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;


// Constructs
public delegate void LevelDataLoadedEventHandler ();

public class SelectMenu : MonoBehaviour {
	public Canvas selectCanvas;
	public LevelLoader levelLoader;
	public CamGlideSelect camGlider;
	public bool allowWorldSelection = true;
	public bool allowInput = false;
	private float timeToFade = 1.0f;
	private WorldSelect selectedWorld;

	public event LevelDataLoadedEventHandler OnLevelDataLoaded;
	
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Time scale is set to 1 because the WaitForSeconds delays below use scaled time and would
		// never finish at 0.
		Time.timeScale = 1;

		if (!Data.levelDataLoaded) {
			Data.LoadLevelData ();
		}
		
		// Listeners must subscribe before this Start runs to receive the loaded notification.
		if (Data.levelDataLoaded && OnLevelDataLoaded != null) {
			OnLevelDataLoaded();
		}

		levelLoader.SetSelectMenu (this);

		GameObject sound = GameObject.Find ("SoundManager");
		if (sound != null) {
		SoundManager sndctrl = sound.GetComponent<SoundManager>();
		sndctrl.PlayMusic(2);
		}
	}

	public void Back() {
		if (allowWorldSelection) {
			SceneManager.LoadScene("StartMenu");
		}
		else 
		if (allowInput) {
			StartCoroutine (MoveToSelection ());
		}
	}

	public void LoadLevel(int levelIndex) {
		StartCoroutine (LoadLevelSequence (levelIndex));
	}

	private IEnumerator LoadLevelSequence(int levelIndex) {
		levelLoader.FadeOut ();
		yield return new WaitForSeconds(1f);
		camGlider.StartGlide (selectedWorld.camTarget2.position);

		yield return new WaitForSeconds(0.5f);
		selectedWorld.portal.Activate ();

		yield return new WaitForSeconds(1.5f);
		camGlider.StartGlide (selectedWorld.camTarget3.position);

		yield return new WaitForSeconds(2f);
		string levelName;
		// Index 0 loads the intro scene, and other indices read the scene name from column 1 of
		// the level-info table; for example, index 3 reads levelInfo[3, 1].
		if (levelIndex == 0) {
			levelName = "IntroAnim";
		} else {
			levelName = Data.levelInfo.levelInfo[levelIndex, 1];
		}

		AsyncOperation async = SceneManager.LoadSceneAsync(levelName);
		yield return async;
	}

	public void WorldSelected(WorldSelect world) {
		allowWorldSelection = false;
		allowInput = false;
		selectedWorld = world;
		StartCoroutine(MoveToWorld ());
	}

	private IEnumerator MoveToWorld() {
		selectCanvas.enabled = false;
		camGlider.StartGlide (selectedWorld.camTarget.position);

		yield return new WaitForSeconds(0.5f);
		levelLoader.LoadLevels (selectedWorld.worldIndex);
		allowInput = true;
	}

	private IEnumerator MoveToSelection() {
		levelLoader.FadeOut ();
		yield return new WaitForSeconds(timeToFade);
		camGlider.ReturnToOrigin ();
		yield return new WaitForSeconds(0.5f);
		allowInput = false;
		allowWorldSelection = true;
		selectCanvas.enabled = true;
	}

	private IEnumerator ExecuteFade (CanvasGroup group, float fromValue, float toValue) {
		float distance = 0F;
		float currentValue = fromValue;
		while (distance <= 1f) {
			// timeToFade acts as a rate here, so at 1.0 the fade takes about one second.
			distance += Time.deltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			group.alpha = currentValue;
			yield return null;
		}
		
		if (toValue > 0f) {
			group.blocksRaycasts = true;
			group.interactable = true;
		}
		else {
			group.blocksRaycasts = false;
			group.interactable = false;
		}
	}
}
