/*
 * On a left click, fires the hook shooter at this object's position and rotation, but only if the
 * character is looking at it and the mouse ray's first hit is this object's own collider.
 */
using UnityEngine;

public class HookTarget : MonoBehaviour {

	Game game;
	HookShooter hookShooter;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game> ();
		hookShooter = game.character.hookShooter;
	}

	void CheckUse () {
		if (game.character.IsLookingAt (transform)) {
			Ray r = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(r, out hit)) {
				if(hit.collider.gameObject == this.gameObject) {
					hookShooter.Fire(transform.position, transform.rotation);
				};
			};
		};
	}

	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			CheckUse ();
		};
	}
}
