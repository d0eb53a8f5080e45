/*
 * Knocks the player back on contact. A grounded player whose teleport belt is off is halted,
 * locked and pushed sideways for 0.7 seconds, while an airborne one is teleported instead.
 */
using UnityEngine;
using System.Collections;

public class Aowplant : MonoBehaviour {
	Character character;

	void OnCollisionEnter(Collision other) {
		if (other.collider.CompareTag("Player")) {
			if (!character.teleportBeltIsOn) {
				if (character.onSolidSurface) {
					character.Halt();
					character.allowMovement = false;
					// A facingDirection of 1 pushes left, and any other value pushes right, both
					// with force 1250.
					if (character.blipMovement.facingDirection == 1) {
						character.blipMovement.PushLeft(1250);
					}
					else {
						character.blipMovement.PushRight(1250);
					}
					StartCoroutine(AllowMovement(character));
				}
				else {
					character.teleportBelt.StartTeleportation();
				}
			}
		}
	}

	IEnumerator AllowMovement(Character character) {
		yield return new WaitForSeconds(.70f);
		character.allowMovement = true;
	}

	// Use this for initialization
	void Start () {
		Game game = GameObject.Find ("Game").GetComponent<Game> ();
		character = game.character;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
