/*
 * When the Player enters this trigger, calls InsideLiza on this object and its ancestors.
 */
using UnityEngine;

public class Stopper : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			SendMessageUpwards("InsideLiza");
		}
	}
}
