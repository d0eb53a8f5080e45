/*
 * Runs the character's hook shooter: firing a hook at a point or at a draggable object and
 * retracting it, a swinging hook jump around the hook point, a side jump that ends with the
 * character on the surface opposite gravity in grabbaton boots, and firing a grapple launcher.
 * Each action is a coroutine that locks character movement, gravity changes or menu use when it
 * starts and restores them later. Shared flags tie the actions together. inUse blocks a second
 * jump. hookAttached makes Fire and FireAtDraggable retract instead of shoot. rotating keeps a
 * swing loop running until a Surface is touched. sideJumpState tracks side jump progress: 0 idle,
 * 1 in flight, 2 attached, 3 leaving.
 */
using UnityEngine;
using System.Collections;

public class HookShooter : MonoBehaviour {

	private Game game;
	private Character character;
	public Transform nozzle;
	public ParticleSystem nozzleParticles;
	public GameObject grappleLauncherPreFab;
	private GrabbatonHook hook;
	private GameObject grappler;
	private bool inUse;
	private bool rotating;
	/// <summary>
	/// Gravity direction saved when the game pauses, with -1 meaning none. GravityChanged uses it
	/// once to skip disengaging when gravity after the pause is unchanged.
	/// </summary>
	private int gamePausedAtGravityDir = -1;

	/// <summary>
	/// Set on the first Surface contact during a jump and cleared on exit, so a single contact ends
	/// the swing only once.
	/// </summary>
	public bool triggered;
	public int sideJumpState;

	private BoxCollider sideJumpCollider;

	public bool hookAttached;

	// Use this for initialization
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		character = game.character;
		hook = game.grabbatonHook.GetComponent<GrabbatonHook> ();
		grappler = hook.grappler;
		game.OnGravityChange += GravityChanged;
		game.OnGamePaused += GamePaused;
	}

	public void GamePaused () {
		gamePausedAtGravityDir = game.currentGravityDirection;
	}

	public void FireParticles () {
		StartCoroutine (AnimateFireParticles ());
	}

	IEnumerator AnimateFireParticles () {
		nozzleParticles.GetComponent<Renderer> ().enabled = true;
		nozzleParticles.Play ();
		yield return new WaitForSeconds (1.5f);
		nozzleParticles.GetComponent<Renderer> ().enabled = false;
	}

	/// <summary>
	/// Touching a surface mid-jump ends the swing loop by clearing rotating. During a side jump in
	/// flight (state 1), it also lands the character.
	/// </summary>
	void OnTriggerEnter (Collider other) {
		if (inUse) {
			if (!triggered && other.CompareTag ("Surface")) {
				triggered = true;
				rotating = false;
				if (sideJumpState == 1) {
					SideJumpRotationDone ();
				}
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (inUse) {
			triggered = false;
		}
	}

	public void GravityChanged (int dir) {
        // Before a side jump is attached, a gravity change disengages the hook. The exception is
        // the first change after a pause, which is skipped when the direction matches the one
        // saved at pause time; the saved value is used up either way.
        if (sideJumpState < 1) {
            if (gamePausedAtGravityDir > -1) {
                if (gamePausedAtGravityDir != game.currentGravityDirection) {
                    Disengage();
                }
                gamePausedAtGravityDir = -1;
            } else {
                Disengage();
            }
        }
        // While attached after a side jump, gravity turning to the character's current rotation
        // starts the exit sequence.
        if (sideJumpState == 2 && dir == character.movement.currentRotation) {
			StartCoroutine (ExecuteDisengageSideJump ());
		}
	}

	public void RetractChain () {
		StartCoroutine(Retract());
	}

	/// <summary>
	/// Pulls the hook back to the nozzle over half a second (rate 2), then clears hookAttached,
	/// inUse and ropeIsAttached. A new jump therefore has to wait until the retract has finished.
	/// </summary>
	IEnumerator Retract () {
		Vector3 startPos = hook.transform.position;
		float rate = 2;
		float distance = 0;
		grappler.transform.rotation = hook.chain.rotation;

		while (distance <= 1) {
			distance += Time.deltaTime * rate;
			hook.transform.position = Vector3.Lerp(startPos, nozzle.position, distance);
			yield return null;
		}
		hook.Disengage ();
		hookAttached = false;
		inUse = false;
		character.ropeIsAttached = false;
		character.outfit.HideHookShooter ();
	}

	/// <summary>
	/// The launcher spawns far off at (-300, -300, -300) and zero scale, and the coroutine moves it
	/// into place. The returned component exists at once, but it lands only about 2.1 seconds later
	/// (0.65 + 1.1 + a third of a second of flight).
	/// </summary>
	public GrappleLauncher FireGrappleLauncher (Transform target) {		
		GameObject grappleLauncher = Instantiate(grappleLauncherPreFab, new Vector3(-300, -300, -300), character.blip.rotation) as GameObject;
		StartCoroutine (AnimateFireGrappleLauncher (target, grappleLauncher));
		return grappleLauncher.GetComponent<GrappleLauncher> ();
	}

	IEnumerator AnimateFireGrappleLauncher (Transform target, GameObject grappleLauncher) {
		Vector3 endPos = target.position;
		Vector3 startScale = new Vector3(0, 0, 0);
		Vector3 endScale = new Vector3(1, 1, 1);
		float distance = 0;
		float rate = 3;

		// Movement and gravity changes stay locked for the whole sequence, about 4.6 seconds: 1.75
		// seconds of wind-up, about 0.33 seconds of flight, then waits of 0.3 and 2.2 seconds.
		character.allowMovement = false;
		game.allowGravityChange = false;
		character.SetAndLockAnimation ("FireGrappleLauncher", true);
		yield return new WaitForSeconds (0.65f);
		character.outfit.ShowHookShooter();
		yield return new WaitForSeconds (1.1f);
		Vector3 startPos = nozzle.position;
		FireParticles ();

		while (distance <= 1) {
			distance += Time.deltaTime * rate;
			grappleLauncher.transform.position = Vector3.Lerp(startPos, endPos, distance);
            grappleLauncher.transform.localScale = Vector3.Lerp (startScale, endScale, distance);
			yield return null;
		}
		grappleLauncher.GetComponent<GrappleLauncher> ().HitGround ();
		yield return new WaitForSeconds (0.3f);
		character.outfit.HideHookShooter ();
		grappleLauncher.GetComponent<GrappleLauncher> ().Engage ();
		yield return new WaitForSeconds (2.2f);
		character.allowMovement = true;
		game.allowGravityChange = true;
		character.UnlockAnimation ();
	}

	/// <summary>
	/// Toggles: while a hook is out, a call disengages it instead of firing.
	/// </summary>
	public void FireAtDraggable (Transform grapplerTarget) {
		character.StopAnimation ();
		if (hookAttached) {
			Disengage ();
		} else {
			StartCoroutine (ShootAtDraggable (grapplerTarget));
		}
	}

	IEnumerator ShootAtDraggable (Transform grapplerTarget) {		
		Vector3 startPos = nozzle.position;

		float rate = 5;
		float distance = 0;
		hook.transform.position = startPos;
		hook.transform.rotation = grapplerTarget.rotation;
		character.outfit.ShowHookShooter();
		hookAttached = true;
		hook.Engage ();

		while (distance < 1) {
			distance += Time.deltaTime * rate;
			hook.transform.position = Vector3.Lerp (startPos, grapplerTarget.position, distance);
			yield return null;
		}

		// After reaching the target, the hook follows it every frame until hookAttached is cleared
		// at the end of Retract.
		while (hookAttached) {
			hook.transform.position = grapplerTarget.position;
			yield return null;
		}
	}

	/// <summary>
	/// Toggles: while a hook is out, a second call retracts it.
	/// </summary>
	public void Fire (Vector3 grapplerTargetPos, Quaternion grapplerTargetRot) {
		character.StopAnimation ();
		if (hookAttached) {
			StartCoroutine (Retract());
		} else {
			StartCoroutine(Shoot(grapplerTargetPos, grapplerTargetRot));
		}
	}

	IEnumerator Shoot (Vector3 grapplerTargetPos, Quaternion grapplerTargetRot) {		
		Vector3 startPos = nozzle.position;

		float rate = 5;
		float distance = 0;
		hook.transform.position = startPos;
		grappler.transform.rotation = grapplerTargetRot;
		character.outfit.ShowHookShooter();
		hookAttached = true;
		hook.Engage ();
		character.audioFX.PlayPrimary (3);
		hook.StartParticles ();

		// The flight takes about 0.2 seconds at rate 5; the hook is then pinned to the target and
		// its particles stop.
		while (distance < 1) {
			distance += Time.deltaTime * rate;
			hook.transform.position = Vector3.Lerp(startPos, grapplerTargetPos, distance);
			yield return null;
		}
		hook.transform.position = grapplerTargetPos;
		hook.KillParticles ();
	}

	public void UpdateHookPos (Vector3 targetPos) {
		hook.transform.position = targetPos;
	}

	/// <summary>
	/// Only one jump runs at a time, because inUse stays set until Retract finishes. The rigid body
	/// is made kinematic and ray casts are ignored, so only the coroutine moves the character.
	/// </summary>
	public void Jump (Vector3 grapplerTargetPos, Quaternion grapplerTargetRot) {
		if (!inUse) {
			inUse = true;
			game.allowGravityChange = false;
			character.ropeIsAttached = true;
			character.ignoreRayCast = true;
			character.allowMovement = false;
			character.blipRigidBody.isKinematic = true;
			game.gameMenu.AllowUse (false);
			StartCoroutine (ExecuteJumpSequence (grapplerTargetPos, grapplerTargetRot));
		}
	}

	IEnumerator ExecuteJumpSequence (Vector3 grapplerTargetPos, Quaternion grapplerTargetRot) {
		character.SetAndLockAnimation ("HookJumpStart", false);
		yield return new WaitForSeconds (0.55f);
		character.outfit.ShowHookShooter ();
		yield return new WaitForSeconds (0.9f);
		// Facing is read before SwitchDirection; facing 1 makes the swing below turn the negative
		// way, and any other value turns it the positive way.
		int dir = character.movement.facingDirection;
		character.movement.SwitchDirection ();
		character.audioFX.PlayPrimary (9);
		Vector3 fromPos = character.transform.position;
		Vector3 toThisPos = new Vector3 (character.jumpPoint.position.x, character.jumpPoint.position.y, 0);
		// The leap to jumpPoint, with z flattened to 0, takes timeToReachJumpEnd seconds; for
		// example, 0.5 gives a rate of 2.
		float rate = 1f / character.movement.timeToReachJumpEnd;
		float distance = 0;
		while (distance < 1) {
			distance += Time.deltaTime * rate;
			character.transform.position = Vector3.Lerp(fromPos, toThisPos, distance);
			yield return null;
		}

		StartCoroutine (Shoot (grapplerTargetPos, grapplerTargetRot));
		character.SetAndLockAnimation ("HookJumpEnd", false);

		float rotateDegreesPerSecond = 180f;
		float localRotDegreesPerSecond = 250f;
		float degreesRotated = 0;
		Vector3 rotateAroundPos = new Vector3 (grapplerTargetPos.x, grapplerTargetPos.y, 0);
		Vector3 rotateAxis = new Vector3 (0, 0, 1);
		Quaternion rot = character.transform.rotation;

		int multiplier = 1;

		if (dir == 1) {
			multiplier = -1;
		}

		// The character orbits the hook point at 180 degrees per second. rot holds its own
		// rotation and is restored after each orbit step, so RotateAround does not tilt it. It
		// also spins at 250 degrees per second until about 125 degrees, then holds that angle. The
		// loop runs until OnTriggerEnter clears rotating.
		rotating = true;
		while (rotating) {
			character.transform.RotateAround (rotateAroundPos, rotateAxis, rotateDegreesPerSecond * Time.deltaTime * multiplier);
			character.transform.rotation = rot;
			if (degreesRotated < (localRotDegreesPerSecond / 2)) {
				character.transform.Rotate(new Vector3 (0, 0, localRotDegreesPerSecond * Time.deltaTime * multiplier));
				degreesRotated += localRotDegreesPerSecond * Time.deltaTime;
				rot = character.transform.rotation;
			}
			character.transform.rotation = rot;
			yield return null;
		}

		character.audioFX.PlayPrimary (11);
		// Gravity changes are allowed again here, but movement stays locked until Disengage
		// restores it.
		game.gameMenu.AllowMapZoom (true);
		game.allowGravityChange = true;

	}

	/// <summary>
	/// Acts only while a hook is out. It snaps the character to the current gravity rotation,
	/// starts the retract, and at once restores physics, movement, ray casts, menu use and the idle
	/// animation; the attach flags clear only when the retract ends.
	/// </summary>
	public void Disengage () {
		if (hookAttached) {
			character.blipMovement.SetRotation (game.currentGravityDirection, false);
			StartCoroutine (Retract ());
			character.StopDrag ();
			character.blipRigidBody.isKinematic = false;
			character.allowMovement = true;
			character.ignoreRayCast = false;
			character.lockAnimation = false;
			character.SetAnimation ("Idle_1", true);
			game.gameMenu.AllowUse (true);
		}
	}

	/// <summary>
	/// Needs at least one blue crystal. Without one, it shows the no-crystal response and frees
	/// inUse after 1.8 seconds.
	/// </summary>
	public void SideJump (Vector3 targetPos, Quaternion grapplerTargetRot) {
		if (!inUse) {
			inUse = true;
			if (game.blueCrystals > 0) {
				game.allowGravityChange = false;
				character.ropeIsAttached = true;
				character.ignoreRayCast = true;
				character.allowMovement = false;
				character.blipRigidBody.isKinematic = true;
				game.gameMenu.AllowGear (false);
				StartCoroutine (ExecuteSideJumpSequence (targetPos, grapplerTargetRot));
			} else {
				game.allowGravityChange = false;
				character.ignoreRayCast = true;
				character.allowMovement = false;
				character.NoCrystals ("blue");
				StartCoroutine (ResetAfterSec (1.8f));
			}
		}
	}

	IEnumerator ResetAfterSec (float secs) {
		yield return new WaitForSeconds (secs);
		inUse = false;
	}

	IEnumerator ExecuteSideJumpSequence (Vector3 grapplerTargetPos, Quaternion grapplerTargetRot) {
		character.movement.FacePlayer ();
		character.grabbatonBoots.Show ();
		yield return new WaitForSeconds (character.movement.timeToFacePlayer);

		character.SetAndLockAnimation ("HookJumpStart", false);
		yield return new WaitForSeconds (0.55f);
		character.outfit.ShowHookShooter ();
		yield return new WaitForSeconds (0.9f);

		Vector3 rotateAxis = new Vector3 (1, 0, 0);

		Vector3 fromPos = character.transform.position;
		Vector3 toThisPos = character.jumpPointSide.position;
		// State 1 marks the flight, so the next Surface contact calls SideJumpRotationDone.
		sideJumpState = 1;
		character.movement.FaceBack ();

		float rate = 1f / character.movement.timeToReachJumpEnd;
		float distance = 0;

		character.audioFX.PlayPrimary (9);
		while (distance < 1) {
			distance += Time.deltaTime * rate;
			character.transform.position = Vector3.Lerp(fromPos, toThisPos, distance);
			yield return null;
		}

		StartCoroutine (Shoot (grapplerTargetPos, grapplerTargetRot));
		character.SetAndLockAnimation ("HookJumpEnd", false);

		float degreesRotateAround = 180f;
		Vector3 rotateAroundPos = grapplerTargetPos;

		// The orbit axis follows gravity: the x axis for directions 0 and 1 and the y axis for 2
		// and 3, with the sign set per direction. Any other value keeps the x axis set above.
		switch (game.currentGravityDirection) {
		case 0:
			rotateAxis = new Vector3 (1, 0, 0);
			break;
		case 1:
			rotateAxis = new Vector3 (-1, 0, 0);
			break;
		case 2:
			rotateAxis = new Vector3 (0, -1, 0);
			break;
		case 3:
			rotateAxis = new Vector3 (0, 1, 0);
			break;
		}

		// While orbiting the hook point at 180 degrees per second in the negative direction, the
		// character also pitches about its own x axis at 36 degrees per second until a surface is
		// hit.
		float speed = 36f;

		rotating = true;
		while (rotating) {
			character.transform.RotateAround (rotateAroundPos, rotateAxis, degreesRotateAround * Time.deltaTime * -1);
			character.transform.Rotate(new Vector3 (Time.deltaTime * speed, 0, 0));
			yield return null;
		}

		character.audioFX.PlayPrimary (12);
	}

	/// <summary>
	/// Lands the side jump: it turns the character to the rotation opposite gravity, fixes its
	/// depth and ground distance, retracts the hook, allows gravity changes again and hands over to
	/// the boots. sideJumpState 2 then lets a gravity change or ExitSideJump start the exit.
	/// </summary>
	void SideJumpRotationDone () {
		character.movement.CorrectZ ();
		character.movement.SetFacePlayer ();
		character.movement.SetRotation (game.gravity.GetOppositeGravityDir (), false);
		character.movement.CorrectDistanceFromGround ();
		character.SetAndLockAnimation ("GrabbatonOn", true);
		StartCoroutine (Retract ());
		sideJumpState = 2;
		game.allowGravityChange = true;
		inUse = false;
		character.grabbatonBoots.EngageFromSideJump ();
	}

	public void ExitSideJump () {
		StartCoroutine (ExecuteDisengageSideJump ());
	}

	/// <summary>
	/// Plays the 2.1-second end animation, then unfreezes the character, resets gravity and boot
	/// state, returns sideJumpState to 0 and re-enables gear.
	/// </summary>
	IEnumerator ExecuteDisengageSideJump () {
		sideJumpState = 3;
		character.SetAndLockAnimation ("GrabbatonEnd", true);
		yield return new WaitForSeconds (2.1f);
		character.lockAnimation = false;
		character.grabbatonBoots.Hide ();
		character.Unfreeze ();
		character.lockAnimation = false;
		character.SetAnimation ("Idle_1", true);
		hookAttached = false;
		character.ropeIsAttached = false;
		game.SetGravityState ();
		sideJumpState = 0;
		character.grabbatonBoots.EngagedState = 0;
		character.grabbatonBoots.TriggerEventChange ();
		game.gameMenu.AllowGear (true);
	}
}
