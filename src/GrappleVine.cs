/*
 * When its indicator is touched, makes the character's hook shooter jump to the target's position
 * and rotation.
 */
using UnityEngine;

public class GrappleVine : MonoBehaviour {

	Game game;
	public Transform target;
	HookShooter hookShooter;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game> ();
		hookShooter = game.character.hookShooter;
	}
	
	public void IndicatorTouched () {
		hookShooter.Jump (target.position, target.rotation);
	}
}
