/*
 * A second trigger that closes and destroys its linked hint the first time the player enters it.
 */
using UnityEngine;

public class HintDestroyer : MonoBehaviour {

	public Hint hint;
	private bool active = true;

	void OnTriggerEnter (Collider other) {
		if (active) {
			if (other.CompareTag ("Player")) {
				hint.CloseAndKill ();
				active = false;
			}
		}
	}
}
