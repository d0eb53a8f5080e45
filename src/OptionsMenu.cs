/*
 * Options panel over the game. FadeIn syncs the volume sliders with the sound settings, shows the
 * canvas and fades its group in, while the end, restart and exit buttons are forwarded to
 * GameMenu. Fading out hides the canvas and resumes the game unless it is in map mode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour {
	Canvas canvas;
	Game game;
	public GameMenu gameMenu;
	public CanvasGroup group;

	public Slider sliderMusicVol;
	public Slider sliderSoundVol;

	// Use this for initialization
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game> ();
		canvas = GetComponent<Canvas> ();
		canvas.enabled = false;
		group.alpha = 0;
	}

	public void EndLevel() {
		gameMenu.EndLevel ();
	}

	public void RestartLevel() {
		gameMenu.RestartLevel ();
	}

	public void ExitToMenu() {
		gameMenu.ExitToMenu ();
	}

	public void Hide() {
		StartCoroutine(Fade (group, 1, 0));
		gameMenu.ExitOptions ();
	}

	public void Disable() {
		canvas.enabled = false;
	}

	public void Enable() {
		canvas.enabled = true;
	}

	public void FadeIn () {
		sliderMusicVol.value = game.Sound.GetMusicVolume ();
		sliderSoundVol.value = game.Sound.GetSoundFXVolume ();
		canvas.enabled = true;
		StartCoroutine (Fade (group, 0, 1));
	}

	public void FadeOut () {
		StartCoroutine (Fade (group, 1, 0));
	}

	private IEnumerator Fade(CanvasGroup group, float fromValue, float toValue) {
		float timeToFade = 1f;
		float distance = 0F;
		float currentValue = fromValue;

		while (distance <= 1f) {
			// Unscaled time lets the fade run whatever Time.timeScale is; with timeToFade at 1 it
			// takes about a second, and Mathf.Lerp clamps the overshoot.
			distance += Time.unscaledDeltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			group.alpha = currentValue;
			yield return null;
		}

		if (fromValue > 0) {
			canvas.enabled = false;
			if (!game.inMapMode) {
				game.Unpause ();
			}
		}
	}
}
