using UnityEngine;
using System.Collections;

// Works in the same was as explode actually, a trigger is (set) true and this script runs accordingly
// This component is put on the location you want the player to stand and start the swing
// You have a prefab for the player (child of blip) that represents the ROT of the anchor corner on the ground

//
// Grappling hook swing around a corner
//
public class GrappleSwing : MonoBehaviour
{
	// Public
	public Transform		grapplePoint;
	public Transform		jumpPointLeft;
	public Transform		jumpPointRight;
	
	// Private
	private 	Game 		game;
	private 	Character	character;
	private 	Transform	startPoint;
	private int rotDir;

	public Indicator indicator;
	
	// Use this for initialization
	void Start ()
	{
		game = GameObject.Find ("Game").GetComponent<Game>();
		character = game.character;
	}
	
	// Execute
	private void Engage()
	{
		indicator.Disable();	// Disable indicator
		character.movement.StopForce();
		game.allowTouchInput = false;

		// Starts from whichever jump point is closer, and that side sets the swing direction.
		if(character.DistanceTo(jumpPointLeft.position) < character.DistanceTo(jumpPointRight.position))
		{
			startPoint = jumpPointLeft;
			rotDir = 0;
		}
		else
		{
			rotDir = 1;
			startPoint = jumpPointRight;
		}
		StartCoroutine(Swing());
	}

	private IEnumerator Swing()
	{
		Quaternion 	blipRot 		= character.blip.rotation; 
		Vector3 	rotAxis;	
		if(rotDir == 1)
			rotAxis	= new Vector3(0,0,-1f);
		else
			rotAxis	= new Vector3(0,0,1f);

		float 		degreesPerSecond = 120f;
		float 		totDegreesMoved = 0f;

		// Get blip off surface
		character.blipRigidBody.isKinematic = true;
		character.ignoreRayCast = true;
	
		Vector3 	startPos = character.blip.position;
		Vector3 	endPos = startPoint.position;
		float 		moved = 0f;
		float 		timeToMove = 7f;

		character.SetAndLockAnimation("SwingJump", true);
		yield return new WaitForSeconds(0.6f);
		while(moved <= 1f)
		{
			// A timeToMove of 7 means the hop to the start point takes about 1/7 s.
			moved += timeToMove * Time.deltaTime;
			character.blip.position = Vector3.Lerp(startPos, endPos, moved);
			yield return null;
		}

		// Fire and undo animation
		character.hookShooter.Fire(grapplePoint.position, grapplePoint.rotation);
		character.UnlockAnimation();
		character.SetAndLockAnimation("GrappleSwing", true);
		// Goes a little past a quarter turn, 95 degrees at 120 per second, so about 0.8 s, and the
		// loop ends on the frame after the total passes 95.
		while(totDegreesMoved < 95f)
		{
			character.blip.RotateAround(grapplePoint.position, rotAxis, degreesPerSecond * Time.deltaTime);
			// Restores the starting rotation each frame so the character orbits the corner without
			// turning with it.
			character.blip.rotation = blipRot;
			yield return null;
			totDegreesMoved += degreesPerSecond * Time.deltaTime; 
		}

		character.hookShooter.RetractChain();

		character.blipRigidBody.isKinematic = false;
		character.ignoreRayCast = false;
		// The push sends the character away from the corner in line with the swing direction, with
		// a force of 375.
		if(rotDir == 1)
			character.movement.PushLeft(375f);

		else
			character.movement.PushRight(375f);

		yield return new WaitForSeconds(0.3f);
		character.UnlockAnimation();
		character.allowMovement = true;
		game.allowTouchInput = true;
		game.allowGravityChange = true;
		indicator.Enable();	// Enable indicator
	}

	public void IndicatorTouched()
	{
		Engage();
	}
}
