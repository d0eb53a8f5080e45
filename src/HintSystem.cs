/*
 * Drives a single hint bubble on a canvas. ShowHint pops the bubble up with the hint's image and
 * an up sound, and CloseHint and CloseAndKill shrink it away with a down sound. The show and hide
 * coroutines can overlap, and they share currentHint, lastImageIndex and the isAnimating and
 * isClosing flags. Hints call in here, and HideBubble calls back into Hint.Kill. GetHint spawns a
 * hint prefab at the character's position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HintSystem : MonoBehaviour {
	
	private Game game;
	private RectTransform mainBubble;
	private Canvas mainCanvas;
	private Hint currentHint;
	public GameObject hintPrefab;
	public AudioSource audioFX;
	public AudioClip fxUp;
	public AudioClip fxDown;
	public Image[] images;
	private bool isAnimating;
	private bool isClosing;
	private int lastImageIndex = -1;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		mainBubble = GetComponent<RectTransform> ();
		mainCanvas = GetComponent<Canvas> ();
		mainCanvas.enabled = false;
	}
	
	public GameObject GetHint () {
		return Instantiate (hintPrefab, game.character.blip.position, game.character.blip.rotation) as GameObject;
	}
	
	public void ShowHint (Hint hint) {
		// Showing the hint already on screen does nothing; a different hint swaps the bubble's
		// image without hiding it first.
		if (currentHint != hint) {
			StartCoroutine (ShowBubble (hint));
		}
	}

	public void KillCurrent () {
		if (currentHint != null) {
			StartCoroutine (HideBubble (true));
		}
	}

	public void CloseAndKill (Hint hint) {
		if (hint == currentHint) {
			// If a hide is already running, the hint is killed at once instead of starting a
			// second hide.
			if (!isClosing) {
				StartCoroutine (HideBubble(true));
			} else {
				hint.Kill ();
			}
		} else {
			hint.Kill ();
		}
	}

	public void CloseHint (Hint hint) {
		// Closing is ignored while a show or hide animation runs, so a close request made during
		// the pop-up leaves the bubble open.
		if (!isAnimating) {
			if (hint == currentHint) {
				StartCoroutine (HideBubble (false));
			}
		}
	}
	
	IEnumerator ShowBubble (Hint hint) {
		isAnimating = true;
		if (lastImageIndex != -1) {
			images[lastImageIndex].enabled = false;
		}
		currentHint = hint;
		lastImageIndex = currentHint.index;
		images[currentHint.index].enabled = true;
		mainCanvas.enabled = true;
		// The bubble grows from 0 to 0.05 over about 0.3 seconds of unscaled time, so it advances
		// even when Time.timeScale is 0. It then settles to 0.04 over 0.1 seconds of scaled time.
		// Lerp clamps distance past 1, so each loop ends exactly on its target scale.
		float rate = 3.3333333F;
		float distance = 0;
		Vector3 scaleFrom = new Vector3 (0, 0, 1);
		Vector3 scaleTo = new Vector3 (0.05F, 0.05F, 1);
		audioFX.clip = fxUp;
		audioFX.Play ();
		while (distance <= 1) {
			distance += Time.unscaledDeltaTime * rate;
			mainBubble.localScale = Vector3.Lerp (scaleFrom, scaleTo, distance);
			yield return null;
		}
		distance = 0;
		rate = 10;
		scaleFrom = new Vector3 (0.05F, 0.05F, 1);
		scaleTo = new Vector3 (0.04F, 0.04F, 1);
		while (distance <= 1) {
			distance += Time.deltaTime * rate;
			mainBubble.localScale = Vector3.Lerp (scaleFrom, scaleTo, distance);
			yield return null;
		}
		isAnimating = false;
	}
	
	IEnumerator HideBubble (bool killAfter) {
		// The hint that started this hide is remembered so that a hint shown in the meantime is
		// neither cleared nor killed.
		Hint closing = currentHint;
		isAnimating = true;
		isClosing = true;
		float rate = 3.3333333F;
		float distance = 0;
		Vector3 scaleFrom = mainBubble.localScale;
		Vector3 scaleTo = new Vector3 (0, 0, 1);
		audioFX.clip = fxDown;
		audioFX.Play ();
		while (distance <= 1) {
			distance += Time.unscaledDeltaTime * rate;
			mainBubble.localScale = Vector3.Lerp (scaleFrom, scaleTo, distance);
			yield return null;
		}
		// A hint shown during the hide keeps the canvas, its image and its place; only the closed
		// hint is killed. currentHint is cleared even without killing, so the same hint can be shown
		// again.
		if (currentHint == closing) {
			mainCanvas.enabled = false;
			if (currentHint != null) {
				images[currentHint.index].enabled = false;
			}
			currentHint = null;
		}
		if (closing != null && killAfter) {
			closing.Kill ();
		}
		isAnimating = false;
		isClosing = false;
	}
}
