/*
 * Runs the opening cutscene of a level. When Game raises OnGameLoaded, the skip path shows the
 * ship already landed with its hatch open. The full path hides the character, locks touch input
 * and gravity changes, and parks the camera at camPos1. It then waits for liza to be ready and
 * eases it down onto this object's position, with flare, shake, particles, landing gear and
 * thrusters each triggered by ground distance. After landing it walks the character right until it
 * enters this trigger, returns the camera, shows level info and an optional hint, then restores
 * input and music.
 */
using UnityEngine;
using System.Collections;

public class StartSequence : MonoBehaviour {

	private Game game;
	private GameMenu gameMenu;
	private Character character;
    public Liza liza;
	private Camera cam;
	private CameraController camControl;
	public ParticleSystem groundWind;
	public ParticleSystem groundSplash;
	public Transform camPos1;
	public Transform camPos2;
	public Transform camPos3;
	public Transform lizaStartPos;
	/// <summary>
	/// Cleared by OnTriggerEnter when the Player enters this object's trigger, which ends the walk
	/// loop near the end of Descend.
	/// </summary>
	private bool keepWalking = true;
	private bool landingGearIsOut;
	private bool cameraShaked;
	private bool controlCamera;
	public bool skip;
	public bool isFirstLevel = true;
	public bool useSplash;

	public bool useBothParticleSystems;
	/// <summary>
	/// While descending, the flare is hidden once liza.DistanceToGround drops below this value.
	/// </summary>
	public float lensFlareThreshold = 60;

	public GameObject hintPrefab;
	private HintSystem hintSystem;

	void OnTriggerEnter(Collider other) {
		
		if (other.CompareTag("Player")) {
			keepWalking = false;
		}
	}

	void Start() {
		game = GameObject.Find("Game").GetComponent<Game>();
		game.OnGameLoaded += GameLoaded;
		// Subscribes before reporting this component as loaded, so GameLoaded is registered if the
		// game raises OnGameLoaded afterwards.
		game.ComponentLoaded();
	}
 
	public void GameLoaded() {

		if (!skip) {
			character = game.character;
			character.SetVisibility(false);
			gameMenu = game.gameMenu;
			cam = game.cam;
			camControl = game.camControl;
			hintSystem = game.blip.GetComponentInChildren<HintSystem>();
			controlCamera = true;
			gameMenu.HideInventory();
			gameMenu.ShowInventory();
			// Puts the hidden character 1.2 units right of and 3.5 units above the landing point.
			character.transform.position = new Vector3(transform.position.x + 1.2f, transform.position.y + 3.5f, transform.position.z);
			game.allowTouchInput = false;
			game.allowGravityChange = false;
			camControl.followTarget = false;
			cam.transform.position = camPos1.position;
			StartCoroutine(WaitForLiza());
		}
		
		else {

			liza.EngageLandingGear();
			liza.OpenHatch();

			game.gameMenu.UnhideInventory();
			game.gameMenu.ShowInventory();
			game.camControl.OpenShutter();
		}

	}

	IEnumerator WaitForLiza () {

		// Polls every 0.1 s until liza reports ready.
		while (!liza.isReady) {
			yield return new WaitForSeconds(.1f);
		}

		if (lensFlareThreshold == 0) {
			liza.HideFlare();
		}
			
		liza.transform.position = lizaStartPos.position;
        liza.CheckGroundDistance = true;
		liza.CheckGroundDistanceNow();
		liza.ShowFlare();
        liza.StartEngines();
        liza.StartThrusters();
		game.camControl.OpenShutter();
		StartCoroutine(Descend());
	}

	IEnumerator Descend () {

		Shake shake = game.cam.GetComponent<Shake>();
		shake.magnitudeMax = .06f;
		
		Vector3 startPos = liza.transform.position;
		Vector3 endPos = transform.position;
		const float lerpTime = 13f;
		float currentLerpTime = 0f;
		float perc = 0f;
        bool thrustersOff = false;
		
		// Sine ease-out over 13 s: perc = sin(t/13 · π/2), for example t = 6.5 s gives sin(π/4) ≈
		// 0.707. Each lerp uses the previous frame's perc, so the loop ends just short of endPos.
		while (currentLerpTime < lerpTime) {
			liza.transform.position = Vector3.Lerp(startPos, endPos, perc);
			currentLerpTime += Time.deltaTime;
			perc = currentLerpTime / lerpTime;
			perc = Mathf.Sin (perc * Mathf.PI * .5f);

			if(liza.DistanceToGround < lensFlareThreshold) {
				liza.HideFlare();
			}

			// Each distance threshold fires once per cutscene because its flag is set on first
			// hit: gear at 30, shake and particles at 25, thrusters off at 6.
			if (liza.DistanceToGround < 25 && !cameraShaked) {
				cameraShaked = true;
				shake.StartShake();

				// Plays both particle systems, or only the one selected by useSplash.
				if (useBothParticleSystems == true) {
					groundSplash.GetComponent<Renderer>().enabled = true;
					groundSplash.Play();
					groundWind.GetComponent<Renderer>().enabled = true;
					groundWind.Play();
				} else {
				
					if (useSplash == true) {
					groundSplash.GetComponent<Renderer>().enabled = true;
					groundSplash.Play();
					} else {
						groundWind.GetComponent<Renderer>().enabled = true;
						groundWind.Play();
					}
				}
			}

			if (liza.DistanceToGround < 30 && !landingGearIsOut) {
				landingGearIsOut = true;
				liza.EngageLandingGear();
			}

            if (liza.DistanceToGround < 6 && !thrustersOff) {
                thrustersOff = true;
                liza.ShutOffThrusters();
            }

			yield return null;

		}

		shake.StopShake();
		liza.ShutOffEngines();
		groundSplash.Stop();
		groundWind.Stop();
		liza.CheckGroundDistance = false;
		// Snaps to the exact landing point, since the eased lerp stops short of it.
		liza.transform.position = transform.position;
		liza.PlayHitGround();
		yield return new WaitForSeconds(2f);
		groundWind.GetComponent<Renderer>().enabled = false;
		groundSplash.GetComponent<Renderer>().enabled = false;
		cam.transform.position = camPos2.position;
		yield return new WaitForSeconds(.5f);
		liza.OpenHatch();
		character.SetVisibility(true);
		liza.ShowDoorLight();
        yield return new WaitForSeconds(6.5f);

		camControl.GlideToPos(camPos3.position, 2f, 0f);
		
		// Steps the character right each frame until OnTriggerEnter clears keepWalking.
		while (keepWalking) {
			character.blipMovement.MoveRight();
			yield return null;
		}

		character.Freeze();
		character.teleportBelt.SetStartTeleport(false);
		character.SetAnimation("Idle_1", true);
		character.blipMovement.FacePlayer();
		// Stops Update's LookAt on liza before the camera resumes following.
		controlCamera = false;
		camControl.ResumeFollow(2f);
		yield return new WaitForSeconds(2f);
		gameMenu.ShowLevelInfo();
		yield return new WaitForSeconds(5);

		if (isFirstLevel) {
			GameObject newHint = (GameObject)Instantiate(hintPrefab, character.blip.position, character.blip.rotation);
			Hint hint = newHint.GetComponent<Hint>();
			hint.index = 0;
			hint.destroyOnLeave = true;

			hintSystem.ShowHint(hint);
		}
		
		character.Unfreeze();

		// Chooses the music track by the current level index.
		game.PlayMusic(Data.levelInfo.track[Memory.CurrentLevelIndex]);
		game.allowTouchInput = true;
		game.allowGravityChange = true;
		gameMenu.UnhideInventory();
		gameMenu.ShowInventory();
	}

	void Update() {
		// Runs every frame during the cutscene, keeping the camera aimed at the descending ship.
		if (controlCamera) {
			cam.transform.LookAt(liza.transform.position);
		}
	}

}
