/*
 * Drives a colour-memory door: touching the indicator plays the stored sequence on the lock
 * crystals, then each crystal fed in by a pathway teleporter is checked in order through
 * AddedCrystal. A full correct run swings both doors open, while a wrong colour plays the fail
 * effect, hides the shown crystals and resets progress. tryStarted blocks replaying the sequence
 * once an attempt has begun, and sequenceIndex is the next position to match.
 */
using UnityEngine;
using System.Collections;

public class CrystalPathway : MonoBehaviour {
	Game game;
	public CrystalPathwaySequenceEffect seqEffect;
	public Indicator indicator;
	public int[] sequence;
	public PortalCrystal[] lockCrystals;
	public CrystalPathwayTeleporter[] teleporters;
	public GameObject doorLeft;
	public GameObject doorRight;
	bool tryStarted;
	int sequenceIndex;
	
	// Use this for initialization
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
	}

	public void IndicatorTouched() {
		if (!tryStarted) {
			StartCoroutine (PlaySequence ());
		}
	}

	public bool GetNewSequence() {
		int len = sequence.Length;
		for (int i = 0; i < len; i++) {
			// Random.Range with int bounds excludes the maximum, so each entry is 0, 1 or 2.
			sequence[i] = Random.Range(0, 3);
		}
		return true;
	}

	private IEnumerator PlaySequence() {
		int len = sequence.Length;
		seqEffect.EnableRenderers ();
		indicator.Disable ();
		// Teleporters stay off while the sequence plays, so no crystal can be fed in
		// mid-demonstration.
		for (int j = 0; j < 3; j++)
			teleporters[j].Disable ();

		for (int i = 0; i < len; i++) {
			seqEffect.FireParticleEffect (sequence [i], i);
			lockCrystals[i].SetColor(sequence[i]);
			lockCrystals[i].Unhide();
			yield return new WaitForSeconds (.3f);
			lockCrystals[i].Hide();
			yield return new WaitForSeconds(.2f);
		}
		seqEffect.DisableRenderers ();

		yield return new WaitForSeconds(0.5f);
		game.character.allowMovement = true;
		game.allowGravityChange = true;
		for (int j = 0; j < 3; j++)
			teleporters[j].Enable ();
		indicator.Enable ();
	}

	public bool AddedCrystal(int clr) {
		// Returns true while more crystals are still needed, which the teleporter uses to
		// re-enable itself, and false on completion or failure.
		if (sequence[sequenceIndex] == clr) {
			tryStarted = true;
			indicator.Disable ();
			lockCrystals[sequenceIndex].SetColor(clr);
			lockCrystals[sequenceIndex].Show();
			sequenceIndex++;
			if (sequenceIndex == sequence.Length) {
				StartCoroutine(OpenDoors());
				return false;
			}
			return true;
		}
		StartCoroutine (Fail());
		for (int i = 0; i < 3; i++)
			teleporters[i].Disable();
		return false;
	}

	private IEnumerator Fail() {
		seqEffect.EnableRenderers ();
		// Runs from the mismatched position down to 0; for example, a miss at index 2 fires the
		// fail effect at 2, 1 and 0, half a second apart.
		for (int i = sequenceIndex; i > -1; i--) {
			seqEffect.FireParticleEffect(3, i);
			lockCrystals[i].Hide();
			yield return new WaitForSeconds(.5f);
		}
		seqEffect.DisableRenderers ();
		indicator.Enable ();
		sequenceIndex = 0;
		tryStarted = false;
	}

	private IEnumerator OpenDoors() {
		for (int i = 0; i < 3; i++)
			teleporters[i].Disable ();

		yield return new WaitForSeconds(0.8f);
		float totalDegreesMoved = 0f;
		float degreesPerSecond = 90f;
		// At 90 degrees per second the 110-degree swing takes about 1.2 seconds.
		while (totalDegreesMoved < 110f)
		{
			float moveDegrees = Time.deltaTime * degreesPerSecond;
			totalDegreesMoved += moveDegrees;
			doorLeft.transform.Rotate(new Vector3(0f, moveDegrees, 0f));
			doorRight.transform.Rotate(new Vector3(0f, moveDegrees*-1, 0f));
			yield return null;
		}
		// trim amount rotated if needed
		if (totalDegreesMoved > 110f) {
			float moveBack = totalDegreesMoved - 110f;
			doorLeft.transform.Rotate(new Vector3(0f, moveBack*-1, 0f));
			doorRight.transform.Rotate(new Vector3(0f, moveBack, 0f));
		}
	}
}
