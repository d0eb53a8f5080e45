/*
 * Holds four particle systems: the first three are colour effects whose start positions double as
 * the three sequence slots, and the fourth is fired by the fail effect. FireParticleEffect moves a
 * colour's system to a slot and plays it.
 */
using UnityEngine;

public class CrystalPathwaySequenceEffect : MonoBehaviour {
	public ParticleSystem[] particleSystems;
	/// <summary>
	/// Only three slots are stored, so atPos must stay in 0 to 2.
	/// </summary>
	private Vector3[] particlePositions = new Vector3[3];

	// Use this for initialization
	void Start () {
		particlePositions [0] = particleSystems [0].transform.localPosition;
		particlePositions [1] = particleSystems [1].transform.localPosition;
		particlePositions [2] = particleSystems [2].transform.localPosition;
	}
	
	public void EnableRenderers() {
		particleSystems[0].GetComponent<Renderer>().enabled = true;
		particleSystems[1].GetComponent<Renderer>().enabled = true;
		particleSystems[2].GetComponent<Renderer>().enabled = true;
		particleSystems[3].GetComponent<Renderer>().enabled = true;
	}

	public void DisableRenderers() {
		particleSystems[0].GetComponent<Renderer>().enabled = false;
		particleSystems[1].GetComponent<Renderer>().enabled = false;
		particleSystems[2].GetComponent<Renderer>().enabled = false;
		particleSystems[3].GetComponent<Renderer>().enabled = false;
	}

	public void FireParticleEffect(int clr, int atPos) {
		particleSystems [clr].transform.localPosition = particlePositions [atPos];
		particleSystems [clr].Play ();
	}
}
