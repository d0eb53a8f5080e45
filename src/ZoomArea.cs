/*
 * While the player is in this trigger, asks the camera controller for an extra z distance of
 * adjustZoom and resets it to zero on exit.
 */
using UnityEngine;

public class ZoomArea : MonoBehaviour {

	private Game game;
	private CameraController camCon;
	public float adjustZoom;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		camCon = game.camControl;
	}

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag ("Player")) {
			camCon.SetExtraZDistance (adjustZoom);
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.CompareTag ("Player")) {
			camCon.SetExtraZDistance (0f);
		}
	}
}
