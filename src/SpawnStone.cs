/*
 * Breakable stone that the character pulls apart with the hook shooter, leaving debris and
 * crystals. Touching its indicator starts a timed sequence: play the grapple animation, fire the
 * hook, shake the stone while the chain tracks the grapple point, then hide the stone. It then
 * spawns spinning debris and the configured crystals, restores control and finally destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class SpawnStone : MonoBehaviour {

	private Game game;
	private Character character;
	private HookShooter hookShooter;

	public GameObject spawnStone;
	public GameObject glimmer;
	public GameObject yellowCrystal, blueCrystal, redCrystal;
	/// <summary>
	/// "yellow" and "blue" select those prefabs; any other value spawns a red crystal.
	/// </summary>
	public string[] crystalColor = new string[5];
	public ParticleSystem particles;
	public GameObject[] selfDestructingStonePiece;
	public Transform[] selfDestructingStonePieceSpawnPoints;
	public Transform[] crystalSpawnPoints;
	public Transform grapplePoint;

	private int amountOfSpawnpoints;
	private int amountOfStonePieces;
	private bool updateHookPos;
	[Range(0,5)] // keeps the count within the size of crystalColor
	public int amountOfCrystalsToSpawn;
	public AudioSource primaryAudio;

	public int gravityDirForDestruction;
	private Indicator indicator;
	private MeshRenderer stoneMesh;
	private Shake shake;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		character = game.character;
		hookShooter = character.hookShooter;
		indicator = GetComponentInChildren<Indicator>();
		particles.GetComponent<Renderer>().enabled = false;
		amountOfSpawnpoints = selfDestructingStonePieceSpawnPoints.Length;
		amountOfStonePieces = selfDestructingStonePiece.Length;
		stoneMesh = spawnStone.GetComponent<MeshRenderer>();
		shake = GetComponent<Shake>();
	}

	public void IndicatorTouched () {
		Engage ();	
	}

	void Engage () {
		// Disabling the indicator first stops a second touch from restarting the sequence.
		indicator.Disable();
		character.movement.LookAtThis (grapplePoint.position);
		StartCoroutine (StartDestroying());
	}

	void Update () {
		// Keeps the chain end on the grapple point while the stone shakes.
		if (updateHookPos) {
			hookShooter.UpdateHookPos (grapplePoint.position);
		}
	}

	/// <summary>
	/// Time from start: 0.67 s hook shooter shown, 2.32 s fired, 2.92 s control locked, 3.12 s
	/// shaking, 4.52 s stone breaks, 5.52 s control back, 7.52 s object destroyed.
	/// </summary>
	IEnumerator StartDestroying () {
		character.SetAndLockAnimation ("FireGrappler", true);
		yield return new WaitForSeconds (0.67f);
		character.outfit.ShowHookShooter ();
		yield return new WaitForSeconds (1.65f);
		hookShooter.Fire (grapplePoint.position, grapplePoint.rotation);
		yield return new WaitForSeconds (0.3f);
		character.audioFX.PlaySecondary (8);
		character.UnlockAnimation ();
		character.SetAndLockAnimation ("DragBreak", true);
		yield return new WaitForSeconds (0.3f);
		particles.GetComponent<Renderer>().enabled = true;
		particles.Play ();
		// Movement and gravity changes stay locked until one second after the spawning.
		character.allowMovement = false;
		game.allowGravityChange = false;
		yield return new WaitForSeconds (0.2f);
		particles.SetEmissionRate (100f);
		shake.StartShake ();
		updateHookPos = true;
		yield return new WaitForSeconds (1.4f);
		particles.SetEmissionRate (0f);
		shake.StopShake ();
		updateHookPos = false;
		Destroy (glimmer);
		stoneMesh.enabled = false;
		character.hookShooter.RetractChain ();
		primaryAudio.Play ();
		int piece = 0;

		for (int i = 0; i < amountOfSpawnpoints; i++) {
			// The integer overload excludes the max, so any index from 0 to amountOfStonePieces
			// minus 1 can come out.
			piece = Random.Range (0,amountOfStonePieces);
			GameObject stonePiece = (GameObject)Instantiate (selfDestructingStonePiece[piece],selfDestructingStonePieceSpawnPoints[i].position, Quaternion.Euler (new Vector3 (Random.Range(0,360),Random.Range(0,360),Random.Range(0,360))));
			float newScale = Random.Range(0.8f, 1.4f);
			stonePiece.transform.localScale = new Vector3 (newScale,newScale,newScale);
			// Each axis gets an int force from -350 to 349.
			stonePiece.GetComponent<Rigidbody>().AddForce(new Vector3 (Random.Range (-350,350),Random.Range (-350,350),Random.Range (-350,350)));
		}

		// crystalSpawnPoints needs at least amountOfCrystalsToSpawn entries.
		for (int i = 0; i < amountOfCrystalsToSpawn; i++) {
			if (crystalColor[i] == "yellow") {
				Instantiate (yellowCrystal, crystalSpawnPoints [i].position, crystalSpawnPoints [i].rotation);
			} else if (crystalColor[i] == "blue") {
				Instantiate (blueCrystal, crystalSpawnPoints [i].position, crystalSpawnPoints [i].rotation);
			} else {
				Instantiate (redCrystal, crystalSpawnPoints [i].position, crystalSpawnPoints [i].rotation);
			}
		}

		character.movement.DoneLookingAt ();
		yield return new WaitForSeconds (1);
		character.allowMovement = true;
		game.allowGravityChange = true;
		character.UnlockAnimation();
		yield return new WaitForSeconds (2);
		particles.GetComponent<Renderer>().enabled = false;
		// Spawned debris and crystals are separate objects and stay after this one is destroyed.
		Destroy (gameObject);
	}
}
