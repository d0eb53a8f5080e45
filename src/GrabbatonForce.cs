using UnityEngine;
using System.Collections;

//
// Controls the grabbaton force graphic
//
public class GrabbatonForce : MonoBehaviour
{
	private Vector3 startScale = new Vector3(0.1f,0.1f,0.1f);
	private Vector3 endScale = new Vector3(1f,1f,1f);
	private float timeToScale = 0.5f;

	// Use this for initialization
	void Start () 
	{
		GetComponent<Renderer>().enabled = false;
		transform.localScale = startScale;
	}

	// Engage
	public void Engage()
	{
		// Stops a shrink still running, so it cannot hide the force once engaged.
		StopAllCoroutines();
		StartCoroutine(EngageExecute());
	}

	private IEnumerator EngageExecute()
	{
		GetComponent<Renderer>().enabled = true;
		// With timeToScale 0.5, rate is 2, so the lerp runs from 0 to past 1 in about half a
		// second.
		float rate = 1.0f/timeToScale;
		float distance = 0.0f;
		while(distance <= 1.0f)
		{
			distance += Time.deltaTime * rate;
			transform.localScale = Vector3.Lerp(startScale, endScale, distance);
			yield return null;
		}
	}

	// Disengage
	private IEnumerator DisengageExecute()
	{
		float rate = 1.0f/timeToScale;
		float distance = 0.0f;
		while(distance <= 1.0f)
		{
			distance += Time.deltaTime * rate;
			transform.localScale = Vector3.Lerp(endScale, startScale, distance);
			yield return null;
		}

		// The renderer is turned off only after shrinking back to startScale, so the force never
		// disappears mid-size.
		GetComponent<Renderer>().enabled = false;
	}

	public void Disengage()
	{
		StopAllCoroutines();
		StartCoroutine(DisengageExecute());
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
