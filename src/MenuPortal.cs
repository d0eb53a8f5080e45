/*
 * Shows a portal effect on demand. Start hides the mesh and the particle renderer. Activate plays
 * the sound and particles at once and reveals the mesh one second later.
 */
using UnityEngine;
using System.Collections;

public class MenuPortal : MonoBehaviour
{
	public MeshRenderer portalMesh;
	public ParticleSystem particles;
	public AudioSource primaryAudio;

	void Start()
	{
		portalMesh.enabled = false;
		// Only the renderer is disabled, so the particle system stays in place and StartUp can
		// make it visible again.
		particles.GetComponent<Renderer>().enabled = false;
	}

	public void Activate()
	{
		StartCoroutine(StartUp());
	}

	IEnumerator StartUp()
	{
		primaryAudio.Play();
		particles.GetComponent<Renderer>().enabled = true;
		particles.Play();

		yield return new WaitForSeconds(1f);
		portalMesh.enabled = true;
	}

	void Update()
	{

	}
}
