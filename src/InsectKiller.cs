/*
 * Loops forever between idling and attacking. It waits a random whole 5 to 14 seconds, cross-fades
 * to Attacking for 8.15 s, then cross-fades back to Idling and waits again.
 */
using UnityEngine;
using System.Collections;

public class InsectKiller : MonoBehaviour {

	void Start () {
		StartCoroutine (WaitForAttack ());
	}

	IEnumerator WaitForAttack () {
		float timeToWait = Random.Range (5, 15);
		yield return new WaitForSeconds (timeToWait);
		StartCoroutine (Attack ());
	}

	IEnumerator Attack () {
		GetComponent<Animation> ().CrossFade ("Attacking");
		yield return new WaitForSeconds (8.15f);
		GetComponent<Animation> ().CrossFade ("Idling");
		StartCoroutine (WaitForAttack ());
	}
	
	void Update () {
	
	}
}
