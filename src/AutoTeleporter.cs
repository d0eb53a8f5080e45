/*
 * Starts teleportation on the Character of any Player-tagged collider entering this trigger.
 */
using UnityEngine;

public class AutoTeleporter : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag ("Player")) {
			Character character = other.GetComponent<Character>();
			character.teleportBelt.StartTeleportation();
		}
	}
}
