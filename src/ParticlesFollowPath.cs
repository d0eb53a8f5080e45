/*
 * Moves a particle system back and forth along a chain of waypoints, simulating it with unscaled
 * time every frame. Glide picks the next leg, ExecuteGlide lerps along it, then calls Glide again.
 */
using UnityEngine;
using System.Collections;

public class ParticlesFollowPath : MonoBehaviour {

	public Transform[] trackTargets;
	public ParticleSystem particles;

	private int trackLen;
	private int target;
	private int start;
	/// <summary>
	/// 0 walks forward through trackTargets, 1 walks backward.
	/// </summary>
	private int dir = 0;

	void Start () {
		trackLen = trackTargets.Length;
		// A path needs two waypoints to glide between; with fewer, Glide would flip and recurse
		// without end.
		if (trackLen > 1) {
			Glide();
		}
	}

	public void Glide () {
		// Example with 3 waypoints: legs 0 to 1 and 1 to 2; then target 3 is out of range, so it
		// steps back to 2, flips direction and recurses into leg 2 to 1.
		if (dir == 0) {
			start = target;
			target ++;
			if (target < trackLen) {
				StartCoroutine (ExecuteGlide (trackTargets [start].position, trackTargets [target].position));
			} else {
				target --;
				dir = 1;
				Glide ();
			}
		} else {
			start = target;
			target --;
			if (target > -1) {
				StartCoroutine (ExecuteGlide (trackTargets [start].position, trackTargets [target].position));
			} else {
				target ++;
				dir = 0;
				Glide ();
			}
		}
	}

	void Update () {
		// Stepping by unscaled time keeps the particles moving while the time scale is zero.
		particles.Simulate (Time.unscaledDeltaTime, true, false);
	}

	IEnumerator ExecuteGlide (Vector3 posStart, Vector3 posEnd) {
		float timeToExecute = 5f;
		float distance = 0;
		while (distance <= 1)
		{	
			// The factor is a rate: progress grows 5 per second, so each leg takes about 0.2
			// seconds of real time.
			distance += Time.unscaledDeltaTime * timeToExecute;	
			particles.transform.position = Vector3.Lerp(posStart, posEnd, distance);
			yield return null;
		}
		Glide();
	}
}
