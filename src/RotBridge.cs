/*
 * Drives a rotating bridge through a physics body that moves only while the character stands
 * steady. FixedUpdate switches the body between kinematic and dynamic and copies its rotation onto
 * the visible object. A collision sensor calls SetClosedState to move the bridge piece between
 * raycast layers.
 */
using UnityEngine;
using System.Collections;

public class RotBridge : MonoBehaviour {

	private Game game;
	
	public Transform physicsObject;
	public Transform rotateObject;
	public GameObject tBridge;

	private Rigidbody rBody;
	public bool isClosed;
	private bool doUpdate;
	private bool currentKinState;
	
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		rBody = physicsObject.GetComponent<Rigidbody>();
		rBody.isKinematic = true;
		// Mirrors rBody.isKinematic so SetState writes only on a real change.
		currentKinState = true;
		
		game.OnGravityChange += OnGravityChanged;
		game.gravity.OnBeforeGravityChange += OnBeforeGravityChange;
		game.character.movement.OnRotationTestDone += OnRotTestDone;
	}
	
	public void OnGravityChanged (int dir) {
	}
	IEnumerator KeepChecking () {
		float time = 0;
		while (time <= 1.0f && !doUpdate) {
			if (game.character.onSolidSurface && !game.character.teleportBeltIsOn) {
				rBody.isKinematic = false;
				doUpdate = true;
			}
			time += Time.deltaTime;
			yield return null;
		}
	}
	public void OnRotTestDone (bool willTeleport) {
	}
	
	public void OnBeforeGravityChange ()
	{
	}

	/// <summary>
	/// Closed puts the bridge on the Default layer so raycasts hit it; open puts it on Ignore
	/// Raycast.
	/// </summary>
	public void SetClosedState (bool state) {
		isClosed = state;
		if (state) {
			tBridge.layer = LayerMask.NameToLayer("Default");
		} else {
			tBridge.layer = LayerMask.NameToLayer("Ignore Raycast");
		}
	}
	
	private void SetState (bool newState) {
		if (newState != currentKinState) {
			rBody.isKinematic = newState;
			currentKinState = newState;
		}
	}
	
	void FixedUpdate () {
		// Physics runs only while the character is on solid ground, not falling, without the
		// teleport belt and outside gravity flux; otherwise the body is frozen.
		if (!game.character.isFalling && game.character.onSolidSurface && !game.character.teleportBeltIsOn && !game.inGravityFlux) {
			SetState (false);
			// While frozen the rotation is not copied, so the visible object keeps its last angle.
			rotateObject.eulerAngles = physicsObject.eulerAngles;
		} else {
			SetState (true);
		}
	}
}
