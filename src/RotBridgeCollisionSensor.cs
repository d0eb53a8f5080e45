/*
 * Reports collisions on this object to its parent RotBridge: contact closes it, separation opens
 * it.
 */
using UnityEngine;

public class RotBridgeCollisionSensor : MonoBehaviour {

	private RotBridge bridge;

	void Start () {
		bridge = GetComponentInParent <RotBridge>();
	}

	void OnCollisionEnter (Collision collision) {
		bridge.SetClosedState(true);
	}

	void OnCollisionExit (Collision collision) {
		bridge.SetClosedState(false);
	}
}
