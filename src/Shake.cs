/*
 * Jitters the object around the position it held when the shake started until StopShake is called.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour {
	public float magnitudeMax = 0.1f;
	public float magnitudeMin = 0.01f;
	public float speed = 0.01f;
	private bool shaking;

	public void StartShake () {
		shaking = true;
		StartCoroutine(ShakeObject ());
	}

	/// <summary>
	/// Only clears the flag; the current cycle finishes its waits before the loop checks it.
	/// </summary>
	public void StopShake () {
		shaking = false;
	}
	
	IEnumerator ShakeObject() {
		// Each cycle returns the object to this captured position, so it stops there.
		Vector3 startPos = transform.position;
		while(shaking)
		{
			// The first offset moves along +x, -y and +z by between magnitudeMin and magnitudeMax;
			// the second moves the opposite way.
			Vector3 shakePos = new Vector3(startPos.x + Random.Range(magnitudeMin,magnitudeMax), startPos.y - Random.Range(magnitudeMin,magnitudeMax), startPos.z + Random.Range(magnitudeMin,magnitudeMax)); 
			transform.position = shakePos;
			
			yield return new WaitForSeconds(speed);
			transform.position = startPos;
			
			yield return new WaitForSeconds(speed);

			shakePos = new Vector3(startPos.x - Random.Range(magnitudeMin,magnitudeMax), startPos.y + Random.Range(magnitudeMin,magnitudeMax), startPos.z - Random.Range(magnitudeMin,magnitudeMax)); 
			transform.position = shakePos;

			yield return new WaitForSeconds(speed);
			transform.position = startPos;
		}
	}
}
