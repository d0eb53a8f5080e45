/*
 * Turns the assigned transform each frame about the (rotX, rotY, rotZ) axis at speedOfRotation
 * degrees per second, in local space.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour {

	public Transform objectToRotate;

	public float speedOfRotation = 10f;
	public float rotX = 0f;
	public float rotY = 0f;
	public float rotZ = 1;

	void Start () {
	}

	void Update () {
		objectToRotate.Rotate (new Vector3(rotX,rotY,rotZ),speedOfRotation*Time.deltaTime);
	}
}
