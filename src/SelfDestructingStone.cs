/*
 * Waits one second, blinks its mesh ten times a tenth of a second apart, then destroys its object.
 */
using UnityEngine;
using System.Collections;

public class SelfDestructingStone : MonoBehaviour {

	private MeshRenderer mesh;

	void Start () {
		// The mesh is fetched after the coroutine starts, but it is first used after the wait,
		// when it is already set.
		StartCoroutine(IKillMySelf());
		mesh = GetComponent<MeshRenderer>();
	}

	IEnumerator IKillMySelf () {
		// With int bounds the integer overload excludes the maximum and returns 1.
		float timeToWait = Random.Range(1,2);
		yield return new WaitForSeconds(timeToWait);
		for (int i = 0; i < 10 ; i++) {
			if (mesh.enabled) {
				mesh.enabled = false;
			} else {
				mesh.enabled = true;
			}
			yield return new WaitForSeconds(0.1f);
		}
		Destroy (gameObject);
	}

	void Update () {
	
	}
}
