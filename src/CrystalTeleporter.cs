/*
 * Teleports the character to teleportTarget after spending one crystal of the configured colour,
 * using the same grow-and-rise crystal animation as the pathway teleporter. While the game is in
 * map mode it also shows a particle that loops along the line from its own start to the target.
 * That particle is driven by real time, so it keeps moving regardless of Time.timeScale. Map-mode
 * changes arrive through the game's OnMapModeChange event, subscribed in Start.
 */
using UnityEngine;
using System.Collections;

public class CrystalTeleporter : MonoBehaviour {
	public ParticleSystem fxParticles;
	public ParticleSystem travelParticle;
	public GameObject crystal;
	public Teleport teleportTarget;
	public int color;
	Indicator indicator;
	Game game;
	MeshRenderer crystalRenderer;
	Vector3 travelStart;
	Vector3 travelEnd;
	private IEnumerator coroutine;
	private bool simulateParticles = false;
	
	// Use this for initialization
	void Start () {
		indicator = GetComponentInChildren<Indicator>();
		game = GameObject.Find ("Game").GetComponent<Game> ();
		crystalRenderer = crystal.GetComponent<MeshRenderer>();
		crystalRenderer.enabled = false;
		travelStart = travelParticle.transform.position;
		travelEnd = teleportTarget.transform.position;
		// An unstarted glide enumerator is stored so that leaving map mode before ever entering it
		// still gives StopCoroutine a non-null argument.
		coroutine = ExecuteGlide ();
		game.OnMapModeChange += OnMapMode;
	}

	public void OnMapMode(bool inMapMode) {
		if(inMapMode) {
			travelParticle.GetComponent<Renderer> ().enabled = true;
			// A fresh enumerator is created each time because a stopped iterator cannot be
			// restarted.
			coroutine = ExecuteGlide ();
			StartCoroutine (coroutine);
		}
		else {
			StopCoroutine (coroutine);
			StartCoroutine (StopGlideParticles());
		}
	}

	private IEnumerator StopGlideParticles() {
		travelParticle.EnableEmission (false);
		yield return new WaitForSeconds(1.5f);
		travelParticle.GetComponent<Renderer> ().enabled = false;
		simulateParticles = false;
	}

	void Update() {
		if (simulateParticles) {
			// Manual simulation with unscaled time advances the particles even when Time.timeScale
			// is 0; simulateParticles stays true until the fade-out ends.
			travelParticle.Simulate (Time.unscaledDeltaTime, true, false);
		}
	}

	private IEnumerator ExecuteGlide () {
		float timeToExecute = 1.0f;
		float distance = 0F;
		simulateParticles = true;

		travelParticle.EnableEmission (true);
		// distance is reset to 0 whenever it passes 1, so it never reaches 2 and the loop repeats
		// one-second passes until StopCoroutine ends it.
		while(distance < 2f) {
			distance += Time.unscaledDeltaTime * timeToExecute;
			travelParticle.transform.position = Vector3.Lerp(travelStart, travelEnd, distance);
			if (distance > 1.0f) {
				distance = 0f;
			}
			yield return null;
		}
	}
	
	public void IndicatorTouched() {
		if (color == Gems.YELLOW) {
			if (game.yellowCrystals > 0) {
				indicator.Disable();
				game.UseYellowCrystal (1);
				StartCoroutine (DoTeleportation());
			}
			else {
				game.character.NoCrystals ("yellow");
			}
		}
		if (color == 1) {
			if (game.blueCrystals > 0) {
				indicator.Disable();
				game.UseBlueCrystal (1);
				StartCoroutine (DoTeleportation());
			}
			else {
				game.character.NoCrystals ("blue");
			}
		}
		if (color == Gems.RED) {
			if (game.redCrystals > 0) {
				indicator.Disable();
				game.UseRedCrystal (1);
				StartCoroutine (DoTeleportation());
			}
			else {
				game.character.NoCrystals ("red");
			}
		}
	}

	private IEnumerator DoTeleportation() {
		game.character.Freeze ();
		game.allowGravityChange = false;
		crystalRenderer.enabled = true;
		crystal.transform.localScale = new Vector3 (.1f, .1f, .1f);
		float progress = 0f;
		float rate = 1f;
		Vector3 startScale = new Vector3 (.1f, .1f, .1f);
		Vector3 endScale = new Vector3 (1f, 1f, 1f);
		// different end sizes per color
		if (color == Gems.YELLOW) {
			endScale = new Vector3 (2f, 2f, 2f);
		}
		if (color == Gems.RED) {
			endScale = new Vector3 (.8f, .8f, .8f);
		}
		Vector3 startPos = crystal.transform.localPosition;
		Vector3 endPos = new Vector3 (0.127f, 3.53f, -0.004f);
		// Timing matches the pathway teleporter: about one second to grow, a half-second pause,
		// then about one second to rise.
		while (progress <= 1f) {
			progress += rate * Time.deltaTime;
			crystal.transform.localScale = Vector3.Lerp (startScale, endScale, progress);
			yield return null;
		}
		
		yield return new WaitForSeconds (.5f);
		
		progress = 0f;
		while (progress <= 1f) {
			progress += rate * Time.deltaTime;
			crystal.transform.localPosition = Vector3.Lerp (startPos, endPos, progress);
			yield return null;
		}
		
		yield return new WaitForSeconds (.5f);
		
		crystalRenderer.enabled = false;
		game.character.audioFX.PlayThird (20);
		fxParticles.GetComponent<Renderer>().enabled = true;
		fxParticles.Play ();
		// The two-second wait covers the particle burst before the crystal is put back and the
		// belt teleport starts.
		yield return new WaitForSeconds (2.0f);

		crystal.transform.localPosition = startPos;
		game.character.Unfreeze ();
		game.allowGravityChange = true;
		game.character.teleportBelt.SetTeleport (teleportTarget);
		game.character.teleportBelt.StartTeleportation ();
		
		yield return new WaitForSeconds (1f);
		
		indicator.charInArea = false;
		indicator.Enable();
		fxParticles.GetComponent<Renderer>().enabled = false;
	}
}
