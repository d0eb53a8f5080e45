/*
 * Drives the launcher prop created by the hook shooter. It starts with the grapplers and effect
 * renderers hidden and the FireChain clip sampled at its first frame. Engage shows the four
 * grapplers, plays FireChain and runs a timed particle sequence, and HitGround plays the landing
 * effect. Kill hides every mesh, plays the destroy effect, re-allows character movement and
 * gravity changes, and destroys the object two seconds later.
 */
using UnityEngine;
using System.Collections;

public class GrappleLauncher : MonoBehaviour {

	Game game;
	public ParticleSystem particlesFireGrapplers;
	public ParticleSystem particlesLanding;
	public ParticleSystem particlesDestroy;

	public SkinnedMeshRenderer launcher;
	public SkinnedMeshRenderer grappler1;
	public SkinnedMeshRenderer grappler2;
	public SkinnedMeshRenderer grappler3;
	public SkinnedMeshRenderer grappler4;

	void Start () {
		ResetAnimation ();
		game = GameObject.Find ("Game").GetComponent<Game> ();
		particlesFireGrapplers.GetComponent<Renderer> ().enabled = false;
		particlesLanding.GetComponent<Renderer> ().enabled = false;
		particlesDestroy.GetComponent<Renderer> ().enabled = false;
		grappler1.enabled = false;
		grappler2.enabled = false;
		grappler3.enabled = false;
		grappler4.enabled = false;
	}

	public void Kill () {
		launcher.enabled = false;
		grappler1.enabled = false;
		grappler2.enabled = false;
		grappler3.enabled = false;
		grappler4.enabled = false;
		particlesDestroy.GetComponent<Renderer> ().enabled = true;
		particlesDestroy.Play ();
		game.allowGravityChange = true;
		game.character.allowMovement = true;
		StartCoroutine (KillMe ());
	}

	IEnumerator KillMe () {
		yield return new WaitForSeconds (2f);
		Destroy (this.gameObject);
	}

	public void HitGround () {
		particlesLanding.GetComponent<Renderer> ().enabled = true;
		particlesLanding.Play ();
	}

	/// <summary>
	/// Started by Engage: the landing particles replay about 1 s later and the firing particles 0.2
	/// s after that, and both renderers are hidden a further 1 s later.
	/// </summary>
	IEnumerator TurnOffParticles () {
		yield return new WaitForSeconds (1f);
		particlesLanding.Play ();
		yield return new WaitForSeconds (0.2f);
		particlesFireGrapplers.Play ();
		yield return new WaitForSeconds (1f);
		particlesFireGrapplers.GetComponent<Renderer> ().enabled = false;
		particlesLanding.GetComponent<Renderer> ().enabled = false;
	}

	public void ResetAnimation () {
		GetComponent<Animation> ().GetClip ("FireChain").SampleAnimation (gameObject, 0);
	}

	public void Engage () {
		grappler1.enabled = true;
		grappler2.enabled = true;
		grappler3.enabled = true;
		grappler4.enabled = true;
		GetComponent<Animation> ().Play ("FireChain");
		particlesFireGrapplers.GetComponent<Renderer> ().enabled = true;
		StartCoroutine (TurnOffParticles ());
	}
}
