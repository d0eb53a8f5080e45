/*
 * Spins its own transform about the local (rotX, rotY, rotZ) axis at speedOfRotation degrees per
 * second, only after StartRotation sets isStarted.
 */
using UnityEngine;

public class RotateSelf : MonoBehaviour {

	public float speedOfRotation = 10f;
	public float rotX = 0f;
	public float rotY = 0f;
	public float rotZ = 1;
	public bool isStarted;

	void Start () {
	}

	public void StartRotation () {
		isStarted = true;
	}

	void Update () {
		if (isStarted) {
			transform.Rotate (new Vector3(rotX,rotY,rotZ),speedOfRotation*Time.deltaTime);
		}
	}
}
