/*
 * Runs the scripted break-up of a stone that the player triggers through its Indicator.
 * IndicatorTouched picks the nearer of two grapple points, and Engage starts one of three timed
 * coroutines. Each coroutine drives the character's hook shooter, animations, particles and Shake
 * components in a fixed order. The hard variant needs at least one red crystal, adds a boots step
 * and spends one crystal; without a crystal, a failing sequence only shakes the stone and brings
 * the indicator back. Both successful sequences hide the stone, scatter randomized Rigidbody
 * debris, unblock an optional SideJump object and finally destroy this GameObject.
 */
using UnityEngine;
using System.Collections;

public class DestructableStone : MonoBehaviour
{

	Game game;
	Character character;
	public ParticleSystem particles;
	public ParticleSystem secondaryParticles;
	public Shake secondaryShakeObject;

	/// <summary>
	/// Prefabs cloned as debris; each clone must have a Rigidbody, because the spawn loops add
	/// force to it.
	/// </summary>
	public GameObject[] selfDestructingStonePiece;
	/// <summary>
	/// Optional object sent the Unblock message after a successful break, such as a FallingBridge.
	/// </summary>
	public GameObject SideJump;
	/// <summary>
	/// When set, Engage takes the red-crystal path instead of the plain StartDestroying sequence.
	/// </summary>
	public bool hardToDestroy;

	/// <summary>
	/// When true, the successful sequences disable the first BoxCollider found on this object or
	/// its children.
	/// </summary>
	public bool useCollider = true;

	public int clipIndexDestructionSoundFX = 16;

	public Transform grapplePoint1;
	public Transform grapplePoint2;

	public Transform[] spawnPoints;
	private int amountOfSpawnpoints;
	private int amountOfStonePieces;
	/// <summary>
	/// Number of passes over spawnPoints, so the total debris is spawnTimes times the number of
	/// points; e.g. 2 passes over 3 points spawn 6 pieces.
	/// </summary>
	public int spawnTimes = 1;
	public int gravityDirForDestruction;

	Indicator indicator;
	Shake mainShake;
	bool useSecondaryParticles = false;
	bool useSecondaryShake = false;

	void Start ()
	{
		game = GameObject.Find ("Game").GetComponent<Game> ();
		character = game.character;
		indicator = GetComponentInChildren<Indicator> ();
		mainShake = GetComponent<Shake> ();
		// Both counts are cached once here, so the spawn loops do not see later changes to the
		// arrays.
		amountOfSpawnpoints = spawnPoints.Length;
		amountOfStonePieces = selfDestructingStonePiece.Length;
		// Secondary particles start hidden, and these flags let the coroutines skip the optional
		// effects when the fields are unassigned.
		if (secondaryParticles != null) {
			secondaryParticles.GetComponent<Renderer> ().enabled = false;
			useSecondaryParticles = true;
		}
		if (secondaryShakeObject != null) {
			useSecondaryShake = true;
		}
	}

	/// <summary>
	/// Blocks gear use in the game menu and turns the character toward the chosen point before
	/// starting exactly one sequence; the successful and failing sequences each re-allow gear near
	/// their end.
	/// </summary>
	void Engage (Transform grapplePoint)
	{
		game.gameMenu.AllowGear (false);
		character.movement.LookAtThis (grapplePoint.position);
		if (hardToDestroy) {
			// Crystals are only checked here; the hard sequence spends its crystal several seconds
			// later, after the debris spawns.
			if (game.redCrystals > 0) {
				// Disable keeps the indicator from reappearing through Recheck or trigger entry,
				// whereas the failing branch only calls TurnOff so that it can TurnOn again later.
				indicator.Disable ();
				StartCoroutine (StartDestroyingHard (grapplePoint));
			} else {
				indicator.TurnOff ();
				StartCoroutine (StartFailing (grapplePoint));
			};
		} else {
			indicator.Disable ();
			StartCoroutine (StartDestroying (grapplePoint));
		}
		;
	}

	/// <summary>
	/// Timeline from the start of the coroutine: hook fired at about 2.3 s, particles at 2.9 s,
	/// shaking from 3.1 s, boots shown at 6.9 s and fired at 7.4 s and 7.9 s, stone broken at 9.1
	/// s, character released at 11.6 s, object destroyed at 13.6 s.
	/// </summary>
	IEnumerator StartDestroyingHard (Transform grapplePoint)
	{
		HookShooter hookShooter = character.hookShooter;
		character.SetAndLockAnimation ("FireGrappler", true);
		yield return new WaitForSeconds (0.67f);
		character.outfit.ShowHookShooter ();
		yield return new WaitForSeconds (1.65f);
		hookShooter.Fire (grapplePoint.position, grapplePoint.rotation);
		yield return new WaitForSeconds (0.3f);
		character.UnlockAnimation ();
		character.SetAndLockAnimation ("DragBreakBoots", true);
		yield return new WaitForSeconds (0.3f);
		particles.GetComponent<Renderer> ().enabled = true;
		particles.Play ();
		if (useSecondaryParticles) {
			secondaryParticles.GetComponent<Renderer> ().enabled = true;
			secondaryParticles.Play ();
		};
		// Movement and gravity changes stay locked until the release step near the end; Indicator
		// also stops accepting clicks while allowMovement is false.
		character.allowMovement = false;
		game.allowGravityChange = false;
		yield return new WaitForSeconds (0.2f);
		// Emission jumps to 100 once playback has started and drops to 0 after the break, so the
		// existing particles fade out before their renderers are hidden.
		particles.SetEmissionRate (100);
		mainShake.StartShake ();
		yield return new WaitForSeconds (3.8f);
		character.outfit.ShowAntiGravGrabbatonBoots ();
		yield return new WaitForSeconds (0.5f);
		character.antiGravGrabbatonBoots.FireRightBoot ();
		yield return new WaitForSeconds (0.5f);
		character.antiGravGrabbatonBoots.FireLeftBoot ();
		yield return new WaitForSeconds (1.2f);
		mainShake.StopShake ();
		GetComponent<MeshRenderer> ().enabled = false;
		if (useCollider == true) {
			GetComponentInChildren<BoxCollider> ().enabled = false;
		}
		;
		character.hookShooter.RetractChain ();
		int piece = 0;
		character.audioFX.PlaySecondary (clipIndexDestructionSoundFX);
		// Each pass spawns one piece per spawn point. The integer Random.Range excludes its
		// maximum, so the prefab index falls in [0, amountOfStonePieces). Rotation is random on
		// each axis, the scale is a uniform factor in 0.8–1.4, and the force components lie in
		// [-350, 350).
		for (int t=0; t<this.spawnTimes; t++) {
			for (int i=0; i<amountOfSpawnpoints; i++) {
				piece = UnityEngine.Random.Range (0, amountOfStonePieces);
				GameObject spawnObject = (GameObject)Instantiate (selfDestructingStonePiece [piece], spawnPoints [i].position, Quaternion.Euler (new Vector3 (Random.Range (0, 360), Random.Range (0, 360), Random.Range (0, 360))));
				float newScale = Random.Range (0.8f, 1.4f);
				spawnObject.transform.localScale = new Vector3 (newScale, newScale, newScale);
				spawnObject.GetComponent<Rigidbody> ().AddForce (new Vector3 (Random.Range (-350, 350), Random.Range (-350, 350), Random.Range (-350, 350)));
			}
		}
		// The red crystal is spent only after the debris is in place.
		game.UseRedCrystal (1);
		particles.SetEmissionRate (0);
		yield return new WaitForSeconds (1.5f);
		character.antiGravGrabbatonBoots.StopFire ();
		yield return new WaitForSeconds (1f);
		character.outfit.HideAntiGravGrabbatonBoots ();
		character.movement.DoneLookingAt ();
		character.allowMovement = true;
		game.allowGravityChange = true;
		character.UnlockAnimation ();
		game.gameMenu.AllowGear (true);
		// Unblock is sent only after the character and gravity have been released.
		if (this.SideJump != null) {
			this.SideJump.SendMessage ("Unblock");
		}
		;
		yield return new WaitForSeconds (2f);
		if (useSecondaryParticles) {
			secondaryParticles.Stop ();
			secondaryParticles.GetComponent<Renderer> ().enabled = false;
		}
		;
		particles.GetComponent<Renderer> ().enabled = false;
		// Destroying the GameObject also ends this coroutine, so it comes last, after the particle
		// renderers are hidden.
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Shares the grapple opening with the hard sequence but uses the plain drag animation and a
	/// 1.4 s shake. The stone stays intact, NoCrystals("red") is called on the character, and the
	/// indicator is turned back on.
	/// </summary>
	IEnumerator StartFailing (Transform grapplePoint)
	{
		HookShooter hookShooter = character.hookShooter;
		character.SetAndLockAnimation ("FireGrappler", true);
		yield return new WaitForSeconds (0.67f);
		character.outfit.ShowHookShooter ();
		yield return new WaitForSeconds (1.65f);
		hookShooter.Fire (grapplePoint.position, grapplePoint.rotation);
		yield return new WaitForSeconds (0.3f);
		character.UnlockAnimation ();
		character.SetAndLockAnimation ("DragBreak", true);
		yield return new WaitForSeconds (0.3f);
		particles.GetComponent<Renderer> ().enabled = true;
		particles.Play ();
		character.allowMovement = false;
		game.allowGravityChange = false;
		yield return new WaitForSeconds (0.2f);
		particles.SetEmissionRate (100);
		mainShake.StartShake ();
		yield return new WaitForSeconds (1.4f);
		particles.SetEmissionRate (0);
		mainShake.StopShake ();
		character.hookShooter.RetractChain ();
		character.ignoreRayCast = true;
		character.NoCrystals ("red");
		indicator.TurnOn ();
		game.gameMenu.AllowGear (true);
		yield return new WaitForSeconds (2f);
		particles.GetComponent<Renderer> ().enabled = false;
	}

	/// <summary>
	/// Plain break: after the shared grapple opening, both shakes run for 1.4 s and the stone
	/// breaks about 4.5 s in. Debris uses the same randomization as the hard sequence, the
	/// character is released 1 s later, and the object is destroyed after a further 6 s.
	/// </summary>
	IEnumerator StartDestroying (Transform grapplePoint)
	{
		HookShooter hookShooter = character.hookShooter;
		character.SetAndLockAnimation ("FireGrappler", true);
		yield return new WaitForSeconds (0.67f);
		character.outfit.ShowHookShooter ();
		yield return new WaitForSeconds (1.65f);
		hookShooter.Fire (grapplePoint.position, grapplePoint.rotation);
		yield return new WaitForSeconds (0.3f);
		character.UnlockAnimation ();
		character.SetAndLockAnimation ("DragBreak", true);
		yield return new WaitForSeconds (0.3f);
		particles.GetComponent<Renderer> ().enabled = true;
		particles.Play ();
		character.allowMovement = false;
		game.allowGravityChange = false;
		yield return new WaitForSeconds (0.2f);
		particles.SetEmissionRate (100);
		mainShake.StartShake ();
		if (useSecondaryParticles) {
			secondaryParticles.GetComponent<Renderer> ().enabled = true;
			secondaryParticles.Play ();
		};
		if (useSecondaryShake) {
			Debug.Log ("Start shaking secondary!");
			secondaryShakeObject.StartShake ();
		};
		yield return new WaitForSeconds (1.4f);
		particles.SetEmissionRate (0);
		mainShake.StopShake ();
		if (useSecondaryShake) {
			secondaryShakeObject.StopShake ();
		};
		GetComponent<MeshRenderer> ().enabled = false;
		if (useCollider == true) {
			GetComponentInChildren<BoxCollider> ().enabled = false;
		}
		;
		character.hookShooter.RetractChain ();
		character.audioFX.PlaySecondary (clipIndexDestructionSoundFX);
		int piece = 0;
		for (int t=0; t<this.spawnTimes; t++) {
			for (int i=0; i<amountOfSpawnpoints; i++) {
				piece = UnityEngine.Random.Range (0, amountOfStonePieces);
				GameObject spawnObject = (GameObject)Instantiate (selfDestructingStonePiece [piece], spawnPoints [i].position, Quaternion.Euler (new Vector3 (Random.Range (0, 360), Random.Range (0, 360), Random.Range (0, 360))));
				float newScale = Random.Range (0.8f, 1.4f);
				spawnObject.transform.localScale = new Vector3 (newScale, newScale, newScale);
				spawnObject.GetComponent<Rigidbody> ().AddForce (new Vector3 (Random.Range (-350, 350), Random.Range (-350, 350), Random.Range (-350, 350)));
			}
		}
		// The look-at is released before the 1 s wait, while movement stays locked until after it.
		character.movement.DoneLookingAt ();
		if (this.SideJump != null) {
			this.SideJump.SendMessage ("Unblock");
		}
		;
		yield return new WaitForSeconds (1f);
		character.allowMovement = true;
		game.allowGravityChange = true;
		character.UnlockAnimation ();
		game.gameMenu.AllowGear (true);
		yield return new WaitForSeconds (6f);
		particles.GetComponent<Renderer> ().enabled = false;
		if (useSecondaryParticles) {
			secondaryParticles.Stop ();
			secondaryParticles.GetComponent<Renderer> ().enabled = false;
		}
		;
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Reached through the child Indicator's IndicatorTouched message; when both distances are
	/// equal, grapplePoint2 is used.
	/// </summary>
	public void IndicatorTouched ()
	{
		if (character.DistanceTo (grapplePoint1.position) < character.DistanceTo (grapplePoint2.position)) {
			Engage (grapplePoint1);
		} else {
			Engage (grapplePoint2);
		}
		;
	}

	void Update ()
	{
	}
}
