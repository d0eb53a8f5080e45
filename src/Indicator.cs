/*
 * Shows a clickable marker while the player is inside its trigger, it is enabled, the current
 * gravity direction is allowed and the character can move; it re-evaluates this on trigger events
 * and on every gravity change. Pressing on the activator starts a primer that shrinks a sprite
 * over primerTime and locks the character. Holding the press until the primer ends turns the
 * character toward the activator, then sends IndicatorTouched to messageRecipient or, when that is
 * unset, up the hierarchy. Releasing early or leaving the activator cancels the primer and unlocks
 * the character, and a locked indicator shows its forbidden mesh and never primes.
 */
using UnityEngine;
using System.Collections;

public class Indicator : MonoBehaviour
{
	bool active = false;
	Game game;
	Character character;
	public bool disableAfterUse;
	public GameObject activator;
	public MeshRenderer mesh;
	public MeshRenderer meshForbidden;
	public Transform indicatorMesh;
	public Transform indicatorForbidden;
	public GameObject messageRecipient;
	public GameObject primer;
	SpriteRenderer spriteRenderer;

	public MeshRenderer redCrystal;
	public MeshRenderer blueCrystal;	
	public bool needsBlueCrystal;
	public bool needsRedCrystal;
	
	bool doSendMessage = false;
	public bool isLocked = false;
	public bool charInArea = false;

	bool sendToRec;
	bool primerOn = false;

	public float primerTime = 0.5f;

	bool isEnabled = true;
	/// <summary>
	/// Indexed by Memory.gravityDirection, so it needs an entry for every direction value.
	/// </summary>
	public bool[] allowedGravityDirs = new bool[4]{true, true, true, true};

	void Start ()
	{
		this.TurnOff ();
		game = GameObject.Find ("Game").GetComponent<Game> ();
		character = game.character;
		game.OnGravityChange += new Game.GravityChangedEventHandler (GravityChanged);
		meshForbidden.enabled = false;
		blueCrystal.enabled = false;
		redCrystal.enabled = false;
		spriteRenderer = primer.GetComponent<SpriteRenderer> ();
		spriteRenderer.enabled = false;
		if (messageRecipient != null) {
			sendToRec = true;
		}
	}

	public void SetLocked ()
	{
		isLocked = true;
		// Meshes are swapped only while the marker is shown; otherwise TurnOn chooses the correct
		// mesh later.
		if (active) {
			meshForbidden.enabled = true;
			mesh.enabled = false;
		}
	}

	public void SetUnlocked ()
	{
		isLocked = false;
		if (active) {
			meshForbidden.enabled = false;
			mesh.enabled = true;
		}
	}

	/// <summary>
	/// While disabled, neither Recheck nor trigger entry can show the marker, until Enable is
	/// called.
	/// </summary>
	public void Disable ()
	{
		isEnabled = false;
		this.TurnOff ();
	}

	public void Enable ()
	{
		isEnabled = true;
		Recheck ();
	}

	public void TurnOn ()
	{
		active = true;
		if (isLocked == true) {
			meshForbidden.enabled = true;
		} else {
			mesh.enabled = true;
		}
		if (needsBlueCrystal == true) {
			blueCrystal.enabled = true;
		}
		if (needsRedCrystal == true) {
			redCrystal.enabled = true;
		}
		StartCoroutine (ScaleAnim ());
	}

	public void TurnOff ()
	{
		active = false;
		mesh.enabled = false;
		meshForbidden.enabled = false;
		blueCrystal.enabled = false;
		redCrystal.enabled = false;
	}

	/// <summary>
	/// An unlocked marker starts at scale 12 and eases toward 1.5 by 5 × deltaTime per frame. It
	/// stops once x reaches 1.8 or below, because the lerp only ever approaches 1.5.
	/// </summary>
	IEnumerator ScaleAnim ()
	{
		Vector3 finalScale = new Vector3 (1.5f, 1.5f, 1f);
		if (isLocked == false) {
			indicatorMesh.localScale = new Vector3 (12f, 12f, 1f);
			while (indicatorMesh.localScale.x > 1.8f) {
				indicatorMesh.localScale = Vector3.Lerp (indicatorMesh.localScale, finalScale, 5f * Time.deltaTime);
				yield return null;
			}
			;
		} else {
			indicatorMesh.localScale = finalScale;
			indicatorForbidden.localScale = finalScale;
		}
		;
	}

	/// <summary>
	/// Scale moves linearly from 8 to 1 by currentLerpTime / primerTime; e.g. halfway through a 0.5
	/// s primer the scale is 4.5. The loop exits early once LateUpdate or CheckUse clears
	/// doSendMessage.
	/// </summary>
	IEnumerator Primer ()
	{
		Vector3 endScale = new Vector3 (1f, 1f, 1f);
		Vector3 startScale = new Vector3 (8f, 8f, 1f);
		float currentLerpTime = 0f;
		spriteRenderer.enabled = true;
		primerOn = true;
		character.allowMovement = false;
		game.allowGravityChange = false;
		while (currentLerpTime < primerTime && doSendMessage == true) {
			currentLerpTime += Time.deltaTime;
			if (currentLerpTime > primerTime) {
				currentLerpTime = primerTime;
			};
			float perc = currentLerpTime / primerTime;
			primer.transform.localScale = Vector3.Lerp (startScale, endScale, perc);
			yield return null;
		};
		spriteRenderer.enabled = false;
		if (doSendMessage == true) {
			// Waits for the duration FaceTarget returns before sending, so the character faces the
			// activator first. On this path movement is left locked.
			yield return new WaitForSeconds (character.movement.FaceTarget (activator.transform.position));
			if (sendToRec == true) {
				messageRecipient.SendMessage ("IndicatorTouched");
			} else {
				SendMessageUpwards ("IndicatorTouched");
			};
			if (disableAfterUse) {
				isEnabled = false;
				this.TurnOff();
			};
			primerOn = false;
		} else {
			character.allowMovement = true;
			game.allowGravityChange = true;
			primerOn = false;
		};
		yield return null;
	}

	void CheckUse ()
	{
		// Clicks count while the character can move or during the primer, which itself locks
		// movement.
		if (character.allowMovement == true || primerOn == true) {
			Ray r = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(r, out hit)) {
				if (hit.collider.gameObject == activator) {
					if (doSendMessage == false) {
						doSendMessage = true;
						StartCoroutine (Primer ());
					};
				};
			} else {
				// A ray that hits nothing cancels; a ray that hits some other object leaves
				// doSendMessage unchanged.
				doSendMessage = false;
			};
		} else {
			doSendMessage = false;
		};
	}

	public void Recheck ()
	{
		if (isEnabled == true && charInArea == true) {
			// A disallowed gravity direction hides the marker. An allowed one shows it only if the
			// character can move, and otherwise the marker is left as it is.
			if (allowedGravityDirs [Memory.gravityDirection]) {
				if (character.allowMovement == true) {
					TurnOn ();
				};
			} else {
				this.TurnOff ();
			};
		};
	}

	public void GravityChanged (int direction)
	{
		this.Recheck ();
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Player")) {
			charInArea = true;
			if (isEnabled == true && allowedGravityDirs [Memory.gravityDirection] && character.allowMovement) {
				TurnOn ();
			};
		};
	}

	void OnTriggerExit (Collider other)
	{
		if (other.CompareTag ("Player")) {
			// A disabled marker is already hidden by Disable, so only enabled ones need TurnOff
			// here.
			if (isEnabled == true) {
				this.TurnOff ();
			};
			charInArea = false;
		};
	}

	void LateUpdate ()
	{

		// Each frame while the marker is shown and the game is unpaused, the visible mesh spins at
		// 25 degrees per second. A held button keeps re-testing the ray so that sliding off the
		// activator cancels, a fresh press starts one check, and any other state clears the
		// pending send.
		if (active == true && game.isPaused == false) {
			if (isLocked == true) {
				indicatorForbidden.Rotate (new Vector3 (0, 0, 1), 25f * Time.deltaTime);
				doSendMessage = false;
			} else {
				indicatorMesh.Rotate (new Vector3 (0, 0, 1), 25f * Time.deltaTime);
				if (doSendMessage == true) {
					if (Input.GetMouseButton (0)) {
						CheckUse ();
					} else {
						doSendMessage = false;
					};
				} else if (Input.GetMouseButtonDown (0)) {
					CheckUse ();
				} else {
					doSendMessage = false;
				};
			};
		} else {
			doSendMessage = false;
		};
	}
}
