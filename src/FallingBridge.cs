/*
 * Controls a bridge whose physics body can be frozen with a blue crystal. Clicking its indicator
 * spends one crystal, fires a grapple launcher at the nearer glue point and makes the body
 * kinematic; the next click kills the launcher and lets the body fall again. A blocked bridge
 * starts frozen with its indicator disabled until it receives Unblock. LateUpdate makes the
 * visible bridge follow the physics body in x and y while keeping its own z.
 */
using UnityEngine;

public class FallingBridge : MonoBehaviour {

	public GameObject physicsObject;
	public GameObject bridgeObject;
	Game game;
	Indicator indicator;
	public Transform gluePoint1;
	public Transform gluePoint2;
	
	GrappleLauncher holder;
	bool isGlued = false;
	public bool isBlocked = false;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game> ();
		indicator = GetComponentInChildren<Indicator> ();
		if (isBlocked == true) {
			indicator.Disable();
			physicsObject.GetComponent<Rigidbody> ().isKinematic = true;
		};
	}

	public void Unblock () {
		indicator.Enable ();
		physicsObject.GetComponent<Rigidbody> ().isKinematic = false;
	}
	
	public void IndicatorTouched () {
		if (isGlued == false) {
			if(game.blueCrystals > 0) {
				game.UseBlueCrystal (1);
				if (game.character.DistanceTo (gluePoint1.position) < game.character.DistanceTo (gluePoint2.position)) {
					holder = game.character.hookShooter.FireGrappleLauncher (gluePoint1);
				} else {
					holder = game.character.hookShooter.FireGrappleLauncher (gluePoint2);
				};
				physicsObject.GetComponent<Rigidbody> ().isKinematic = true;
				isGlued = true;
			} else {
				game.character.NoCrystals("blue");
			}
			;
		} else {
			holder.Kill();
			holder = null;
			isGlued = false;
			physicsObject.GetComponent<Rigidbody> ().isKinematic = false;
		};
	}

	void OnCollisionEnter (Collision coll) {
		Debug.Log ("Collided");
	}

	void LateUpdate () {
		bridgeObject.transform.position = new Vector3(physicsObject.transform.position.x,  physicsObject.transform.position.y, bridgeObject.transform.position.z);
	}
}
