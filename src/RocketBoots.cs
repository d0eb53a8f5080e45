/*
 * Rocket boot gear. Engage starts a burn that, after 5.2 seconds of wind-up, moves the character
 * one step every 0.01 seconds until the fuel runs out or a ray from rayOrigin hits a Surface
 * within 2.2 units. A hit attaches the character to that surface, turned opposite to gravity, and
 * the attachment lasts until gravity turns to the character's rotation, which triggers Disengage.
 * A flight that hits no surface simply switches the boots off. isBurning and isAttached block a
 * second Engage while either phase is running.
 */
using UnityEngine;
using System.Collections;

public class RocketBoots: MonoBehaviour {
	
	public Character character;
	public Transform rayOrigin;
	public Inventory inventory;
	public Game game;
	public ParticleSystem fire1, fire2, smoke;
	public SkinnedMeshRenderer boots;
	public InventoryItem inventoryItem;
	public ParticleSystem inventoryParticle;

	/// <summary>
	/// Fuel counts flight steps: 250 steps at one per 0.01-second wait give at least 2.5 seconds of
	/// climb. Burn resets fuel to maxFuel when a flight ends, so amounts from AddFuel last only
	/// until then.
	/// </summary>
	private int fuel = 250;
	private int maxFuel = 250;
	private bool isBurning;
	private bool canAttach;
	private bool isAttached;
	private Ray ray = new Ray ();
	private RaycastHit rayHit = new RaycastHit();
	
	public bool Engage () {
		bool r = false;
		// Returns false and does nothing while the character is falling, while movement is locked,
		// mid-burn or while attached.
		if (!character.isFalling && character.allowMovement && !isBurning && !isAttached) {
			r = true;
			FireRockets ();
			inventory.SetActiveGear (gameObject);
		}
		return r;
	}

	/// <summary>
	/// Answered by the gear wheel's pick; the open wheel holds movement off, so Engage checks that
	/// once the wheel has closed.
	/// </summary>
	public void CheckEngage () {
		if (!character.isFalling && !isBurning && !isAttached) inventoryItem.CheckEngageSuccess ();
	}

	void EnableParticleFX () {
		fire1.GetComponent<Renderer> ().enabled = true;
		fire2.GetComponent<Renderer> ().enabled = true;
		smoke.GetComponent<Renderer> ().enabled = true;
	}

	void DisableParticleFX () {
		fire1.GetComponent<Renderer> ().enabled = false;
		fire2.GetComponent<Renderer> ().enabled = false;
		smoke.GetComponent<Renderer> ().enabled = false;
	}

	public void Disengage () {
		game.OnGravityChange -= GravityChanged;
		StartCoroutine(ExecuteDisengage());
	}

	/// <summary>
	/// Plays the 2.1-second release animation before restoring movement and ray casts and telling
	/// the inventory the gear is off.
	/// </summary>
	IEnumerator ExecuteDisengage () {
		DisableParticleFX ();
		character.SetAndLockAnimation ("AntiGravGrabbatonEnd", true);
		yield return new WaitForSeconds (2.1f);
		character.lockAnimation = false;
		character.SetAnimation ("Idle_1", true);
		isAttached = false;
		boots.enabled = false;
		character.allowMovement = true;
		character.ignoreRayCast = false;
		character.Unfreeze ();
		inventory.UnsetActiveGearSuccess ();
	}

	public void Shout () {
	}

	public void FireRockets () {
		EnableParticleFX ();
		StartCoroutine (Burn());
	}

	/// <summary>
	/// Gravity turning to the direction the character now stands on ends the attachment.
	/// </summary>
	public void GravityChanged (int dir) {
		if (character.blipMovement.currentRotation == dir) {
			Disengage ();
		}
	}

	public void AddFuel (int amount) {
		fuel += amount;
	}

	IEnumerator KeepBurning () {
		while (isAttached) {	
			character.blipMovement.MoveDown ();
			yield return new WaitForSeconds (0.01f);
		}
	}

	IEnumerator Burn () {
		// One red crystal is spent up front, even if the flight then finds no surface.
		game.UseRedCrystal (1);
		character.allowMovement = false;
		// Keeps Movement.StopForce from cancelling MoveUp while the boots burn.
		character.isFlying = true;
		character.ignoreRayCast = true;

		boots.enabled = true;
		yield return new WaitForSeconds (0.3f);
		canAttach = false;
		isBurning = true;
		game.allowGravityChange = false;
		character.blipMovement.FacePlayer ();
		yield return new WaitForSeconds (0.3f);
		character.SetAndLockAnimation ("AntiGravStart", true);
		yield return new WaitForSeconds (3.2f);	
		smoke.Play ();
		fire1.Play ();
		fire2.Play ();
		yield return new WaitForSeconds (1);
		yield return new WaitForSeconds (0.4f);
		character.SetAndLockAnimation ("AntiGravFlight", true);
		while (fuel > 0) {
			ray.origin = rayOrigin.position;
			ray.direction = rayOrigin.forward*-1;
			// A Surface within 2.2 units ends the climb at once by zeroing fuel. Any other hit, or
			// no hit, moves one step up and spends one fuel.
			if (Physics.Raycast (ray, out rayHit, 2.2f)) {
				if (rayHit.collider.CompareTag ("Surface")) {
					character.SetAndLockAnimation ("AntiGravRotate", false);
					fuel = 0;
					canAttach = true;
				} else {
					character.blipMovement.MoveUp ();
					fuel -= 1;
					yield return new WaitForSeconds (0.01f);
				}
			} else {
				character.blipMovement.MoveUp ();
				fuel -= 1;
				yield return new WaitForSeconds (0.01f);
			}
		}		
		fire1.Stop ();
		fire2.Stop ();
		smoke.Play ();
		fuel = maxFuel;
		isBurning = false;
		character.isFlying = false;
		character.lockAnimation = false;
		// To attach, the character is frozen and turned to the opposite gravity direction. The
		// loop waits until the rotation arrives before fixing ground distance. The gravity handler
		// is added only here, and Disengage removes it.
		if (canAttach) {
			int opDir = GetOppositeGravityDir();
			character.blipMovement.SetRotation (opDir);
			character.Freeze ();
			while (character.blipMovement.currentRotation != opDir) {				
				yield return new WaitForSeconds (0.01f);
			}
			character.blipMovement.CorrectDistanceFromGround ();
			character.SetAndLockAnimation ("AntiGravGrabbatonOn", true);
			isAttached = true;
			game.OnGravityChange += GravityChanged;
			game.allowGravityChange = true;
		} else {
			isAttached = false;
			boots.enabled = false;
			character.allowMovement = true;
			character.ignoreRayCast = false;
			character.Unfreeze ();
			game.allowGravityChange = true;
			inventory.UnsetActiveGearSuccess ();
		}
		yield return null;
	}

	/// <summary>
	/// Maps a gravity direction to its opposite: 0 and 1 swap, and 2 and 3 swap. For example,
	/// Memory.gravityDirection 2 gives 3, and any other value gives 0.
	/// </summary>
	int GetOppositeGravityDir () {
		int r = 0;
		switch (Memory.gravityDirection) {
		case 0:
			r = 1;
			break;
		case 1:
			r = 0;
			break;
		case 2:
			r = 3;
			break;
		case 3:
			r = 2;
			break;
		}
		return r;
	}
}
