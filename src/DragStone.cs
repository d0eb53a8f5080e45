/*
 * Lets the player attach the hook to a rigidbody stone, or detach it, by clicking the stone's
 * grapple point while the character is looking at it. The first click fires the hook and starts
 * the Draggable drag, and the next click disengages. MoveRight and MoveLeft receive Draggable's
 * messages and push the stone with 100 units of force along its local x axis.
 */
using UnityEngine;

public class DragStone : MonoBehaviour {

	public GameObject grapplePoint;
	Game game;
	HookShooter hookShooter;
	
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game> ();
		hookShooter = game.character.hookShooter;
	}
	
	void MoveRight () {
		this.PushRight (100f);
	}

	void MoveLeft () {
		this.PushLeft (100f);
	}

	public void PushLeft (float pushForce) {
		this.GetComponent<Rigidbody> ().AddRelativeForce (new Vector3 (pushForce * -1, 0, 0));
	}

	public void PushRight (float pushForce) {
		this.GetComponent<Rigidbody> ().AddRelativeForce (new Vector3 (pushForce, 0, 0));
	}

	void CheckUse () {
		if (game.character.IsLookingAt (grapplePoint.transform)) {
			Ray r = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(r, out hit)) {
				if(hit.collider.gameObject == grapplePoint) {
					if (hookShooter.hookAttached == false) {
						hookShooter.FireAtDraggable (grapplePoint.transform);
						this.GetComponent<Draggable> ().DragStart();
					} else {
						hookShooter.Disengage ();
					};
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
