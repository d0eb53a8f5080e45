/*
 * Puts the camera at camOrigPos on start, then glides it to a given point, or back there, when
 * asked.
 */
using UnityEngine;
using System.Collections;

public class CamGlideSelect : MonoBehaviour {
	public Vector3 camOrigPos;
	public float timeToGlide = 2f;
	
	private void Start () {
		transform.position = camOrigPos;
	}
	
	public void ReturnToOrigin () {
		StartCoroutine(Glide(transform.position, camOrigPos));
	}
	
	public void StartGlide (Vector3 endPos) {
		StartCoroutine(Glide(transform.position, endPos));
	}
	
	private IEnumerator Glide (Vector3 startPos, Vector3 endPos) {
		float distance = 0f;
		Vector3 cameraFromPos = startPos;
		
		while (distance <= 1) {
			// timeToGlide works as a rate, so at 2 the glide lasts about half a second.
			distance += Time.deltaTime * timeToGlide;
			transform.position = Vector3.Lerp(cameraFromPos, endPos, distance);
			yield return null;	
		}
	}
}
