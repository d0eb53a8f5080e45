/*
 * Animates a force effect of three planes that each rise from (0, -0.5, 0) to (0, 1.3, 0) while
 * shrinking from scale 4 to 0.5, started 0.2 seconds apart and repeating until Disengage is
 * called. The shared started counter tracks how many plane coroutines are running, so the last one
 * to stop can reset the flags and let Engage run again.
 */
using UnityEngine;
using System.Collections;

public class GrabbatonicForce : MonoBehaviour {

	public Transform[] forcePlanes;
	public Transform blip;
	Vector3 moveStart;
	Vector3 moveEnd;
	Vector3 scaleStart;
	Vector3 scaleEnd;
	/// <summary>
	/// engaged blocks a second Engage until every plane has stopped; killForce asks the planes to
	/// stop at the end of their current sweep.
	/// </summary>
	bool engaged;
	bool killForce;
	int started;
	
	public void Engage () {
		if (!engaged) {
			moveStart = new Vector3(0, -0.5f, 0);
			scaleStart = new Vector3(4, 4, 0);
            scaleEnd = new Vector3(0.5f, 0.5f, 0);
            moveEnd = new Vector3(0, 1.3f, 0);
			engaged = true;
			StartCoroutine (StartForce ());
		}
	}

	public void Disengage () {
		killForce = true;
	}
	
	IEnumerator StartForce () {
		StartCoroutine (FloatUp(0));
		started++;
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (FloatUp(1));
		started++;
		yield return new WaitForSeconds (0.2f);
		StartCoroutine (FloatUp(2));
		started++;
		yield return null;
	}
	
	IEnumerator FloatUp (int plane) {
		forcePlanes[plane].GetComponent<Renderer>().enabled = true;
		float lerpStep = 0.025f;
		bool doForce = true;
		while (doForce) {
			forcePlanes[plane].localPosition = Vector3.Lerp(moveStart, moveEnd, lerpStep);
			forcePlanes[plane].localScale = Vector3.Lerp (scaleStart, scaleEnd, lerpStep);
			lerpStep += 0.025f;
			// A sweep is about 40 steps of 0.025. Past 1, a plane stops if Disengage has set
			// killForce, and otherwise starts over from 0.025, so a plane always finishes its
			// sweep before it stops.
			if (lerpStep > 1) {
				if (killForce) {
					doForce = false;
				} else {
					lerpStep = 0.025f;
					yield return new WaitForSeconds (0.01f);
				}
			} else {
				yield return new WaitForSeconds (0.01f);
			}
		}
		yield return null;
		forcePlanes[plane].GetComponent<Renderer>().enabled = false;
		started--;
		// Only the last plane to finish clears engaged and killForce, so a later Engage starts a
		// fresh run.
		if (started == 0) {
			engaged = false;
			killForce = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
