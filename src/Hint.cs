/*
 * A trigger zone that shows a hint bubble through the shared HintSystem when the player enters,
 * and closes or destroys it when they leave. It can also subscribe to Game's gravity and map mode
 * events to close itself. Kill unsubscribes from both events before destroying the object.
 */
using UnityEngine;
using System.Collections;

public class Hint : MonoBehaviour {

	public int index;
	public int index2;
	public int index3;
	public bool destroyOnGravityChange;
	public bool destroyOnLeave;
	public bool mapTip;

	/// <summary>
	/// Cleared on the player's first exit, so a hint shows by entry at most once and stops reacting
	/// to map mode after that.
	/// </summary>
	private bool _active = true;
	private Game game;
	private HintSystem hintSystem;
    private bool triggered;

	// Use this for initialization
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		hintSystem = game.blip.GetComponentInChildren<HintSystem> ();
		if (destroyOnGravityChange) {
			game.OnGravityChange += OnGravityChange;
		}
		if (mapTip) {
			game.OnMapModeChange += OnMapModeChange;
		}
	}

	public void OnGravityChange (int dir) {
		// Only a hint the player has actually entered is closed and killed on a gravity change.
		if (triggered) {
			hintSystem.CloseAndKill (this);
		}
	}

	public void OnMapModeChange (bool inMapMode) {
		if (_active) {
			if (inMapMode) {
				hintSystem.CloseHint (this);
			} else {
				// Leaving map mode swaps index2 in as the image index before showing the hint
				// again; the first index value is not restored afterwards.
				index = index2;
				hintSystem.ShowHint (this);
			}
		}
	}

	public void CloseAndKill () {
		hintSystem.CloseAndKill (this);
	}

	public void SetKillTimer (float secs) {
		StartCoroutine (KillAfterTimer(secs));
	}
		
	IEnumerator KillAfterTimer (float secs) {
		yield return new WaitForSeconds (secs);
		hintSystem.CloseAndKill (this);
	}

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag ("Player")) {
			if (_active) {
                triggered = true;
				hintSystem.ShowHint (this);
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.CompareTag ("Player")) {
			if (_active) {
				if (destroyOnLeave) {
					hintSystem.CloseAndKill (this);
				} else {
					hintSystem.CloseHint (this);
				}
			} 
			_active = false;
		}
	}

	public void Kill () {
		// A killed hint no longer follows gravity or map mode changes.
		game.OnGravityChange -= OnGravityChange;
		// Removing a handler that was never added does nothing for C# events, so both are removed
		// whatever the flags were.
		game.OnMapModeChange -= OnMapModeChange;
		Destroy (gameObject);
	}
}
