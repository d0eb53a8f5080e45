/*
 * Moves the camera endlessly around a loop of glide points. Each leg blends position and rotation
 * from one point to the next, and the camera wraps back to the first point after the last.
 */
using UnityEngine;
using System.Collections;

public class CameraGlide : MonoBehaviour {
	public Transform[] glidePoints;
	private bool doGlide = true;
	
	// Use this for initialization
	private void Start () {
		transform.position = glidePoints[0].position;
		transform.rotation = glidePoints[0].rotation;
		StartCoroutine(Glide());
	}
	
	private IEnumerator Glide() {
		int endIndex = glidePoints.Length;
		// The first leg aims at index 1, so glidePoints needs at least two entries.
		int currentIndex = 1;
		// At 0.125 per second, each leg takes about eight seconds.
		float rate = 0.125f;
		float distance = 0;
		Vector3 cameraFromPos = glidePoints[0].position;
		Quaternion cameraFromRot = glidePoints[0].rotation;
		
		while (doGlide) {
			while (distance <= 1) {
				distance += Time.deltaTime * rate;
				transform.position = Vector3.Lerp(cameraFromPos, glidePoints[currentIndex].position, distance);
				transform.rotation = Quaternion.Lerp(cameraFromRot, glidePoints[currentIndex].rotation, distance);
				yield return null;	
			}
			distance = 0;
			cameraFromPos = glidePoints[currentIndex].position;
			cameraFromRot = glidePoints[currentIndex].rotation;
			currentIndex++;
			if (currentIndex == endIndex) {
				currentIndex = 0;
			}
			yield return null;				
		}
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
