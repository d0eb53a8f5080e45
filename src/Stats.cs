/*
 * Debug overlay that shows frames counted per roughly one second and the hit distance of a 5-unit
 * ray cast forward from rayOrigin.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour {

	private float timeA;
	private int fps;
	private int lastFPS;

	public Transform rayOrigin;
	public Text txtDistanceFromGround;
	public Text txtFPS;
	Ray ray = new Ray();
	RaycastHit hit = new RaycastHit();

	void Start () {
		timeA = Time.timeSinceLevelLoad;
		DontDestroyOnLoad (this);
	}

	void Update () {
		if (Time.timeSinceLevelLoad - timeA <= 1) {
			fps ++;
		} else {
			// Adds 1 for the frame that closes the window; e.g. 59 frames counted shows 60.
			lastFPS = fps + 1;
			timeA = Time.timeSinceLevelLoad;
			fps = 0;
		}
		txtFPS.text = lastFPS .ToString ();

		ray.origin = rayOrigin.position;
		ray.direction = rayOrigin.forward;
		// Misses leave the previous distance text on screen.
		if (Physics.Raycast(ray, out hit, 5)){
			txtDistanceFromGround.text = hit.distance.ToString();
		}
	}
}
