/*
 * Hidden jump point: while the player is inside the trigger, a left click whose ray from the main
 * camera first hits the activator object makes the character hook-jump to the target.
 */
using UnityEngine;

public class SideJumpHidden : MonoBehaviour {

	private bool active;
	private Game game;
	private Character character;
	private HookShooter hookShooter;
	public BoxCollider triggerCollider;
	public GameObject activator;
	public Transform target;
	
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		character = game.character;
		hookShooter = game.character.GetComponent<HookShooter>();
	}

	void OnTriggerEnter (Collider other) {
		// Becomes active only if movement is allowed when the player enters.
		if (other.CompareTag ("Player") && !active && character.allowMovement) {
			active = true;
		}
	}
	void OnTriggerExit (Collider other) {
		if (other.CompareTag ("Player") && active) {
			active = false;
		}
	}

	void CheckUse () {
		if (character.allowMovement) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)){
				// Only the first collider hit counts, so anything in front of the activator blocks
				// the click.
				if (hit.collider.gameObject == activator) {
					hookShooter.SideJump (target.position, target.rotation);
				}
			}
		}
	}

	void Update () {
		if (active) {
			if (Input.GetMouseButtonDown(0)) {
				CheckUse ();
			}
		}
	}
}
