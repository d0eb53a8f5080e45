/*
 * Accepts one crystal of its colour when the indicator is touched. It spends the crystal from the
 * game's stock, animates it growing and rising, plays particles and passes the colour to
 * CrystalPathway.AddedCrystal. Its indicator starts disabled and is switched by the pathway
 * through Enable and Disable, and after a crystal it is re-enabled only if the pathway still wants
 * more.
 */
using UnityEngine;
using System.Collections;

public class CrystalPathwayTeleporter : MonoBehaviour {
	public CrystalPathway crystalPathway;
	public ParticleSystem fxParticles;
	public GameObject crystal;
	public int color;
	Indicator indicator;
	Game game;
	MeshRenderer crystalRenderer;
	
	// Use this for initialization
	void Start () {
		indicator = GetComponentInChildren<Indicator>();
		game = GameObject.Find ("Game").GetComponent<Game> ();
		crystalRenderer = crystal.GetComponent<MeshRenderer>();
		crystalRenderer.enabled = false;
		indicator.Disable ();
	}

	public void Disable() {
		indicator.Disable ();
	}

	public void Enable() {
		indicator.Enable ();
	}

	public void IndicatorTouched() {
		// Yellow and red are compared against Gems constants while blue uses the literal 1; with
		// no stock the character reports the missing colour.
		if (color == Gems.YELLOW) {
			if (game.yellowCrystals > 0) {
				indicator.Disable();
				game.UseYellowCrystal (1);
				StartCoroutine (EatCrystal(Gems.YELLOW));
			}
			else {
				game.character.NoCrystals ("yellow");
			}
		}
		if (color == 1) {
			if (game.blueCrystals > 0) {
				indicator.Disable();
				game.UseBlueCrystal (1);
				StartCoroutine (EatCrystal(1));
			}
			else {
				game.character.NoCrystals ("blue");
			}
		}
		if (color == Gems.RED) {
			if (game.redCrystals > 0) {
				indicator.Disable();
				game.UseRedCrystal (1);
				StartCoroutine (EatCrystal(Gems.RED));
			}
			else {
				game.character.NoCrystals ("red");
			}
		}
	}

	private IEnumerator EatCrystal(int clr) {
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
		// Vector3.Lerp clamps its factor, so the last step past 1 lands exactly on endScale; at
		// rate 1 each phase lasts about a second.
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
		// The crystal is hidden before being moved back, so the reset to its start position is not
		// seen.
		crystal.transform.localPosition = startPos;
		fxParticles.GetComponent<Renderer>().enabled = true;
		fxParticles.Play ();
		yield return new WaitForSeconds (1.0f);

		game.character.Unfreeze ();
		game.allowGravityChange = true;
		if (crystalPathway.AddedCrystal (clr)) {
			indicator.Enable();
		}

		yield return new WaitForSeconds (1f);

		fxParticles.GetComponent<Renderer>().enabled = false;
	}
}
