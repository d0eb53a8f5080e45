/*
 * A trigger that, when the player enters while able to move and not falling, hands itself to the
 * teleport belt as a target, with its position captured at Start.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {
	
	public bool forceGravityDir;
	public int gravityDirection = 1;
	public float posX;
	public float posY;
	private Game game;

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag ("Player")) {
			if(game.character.allowMovement && !game.character.isFalling) {
				// Unless forceGravityDir is set, each entry overwrites gravityDirection with the
				// current gravity, so the inspector value counts only when forcing.
				if (!forceGravityDir) {
					gravityDirection = Memory.gravityDirection;
				}
				game.character.teleportBelt.SetTeleport (this);
			}
		}
	}

	void Start () {
		posX = transform.position.x;
		posY = transform.position.y;
		game = GameObject.Find("Game").GetComponent<Game>();
	}
}
