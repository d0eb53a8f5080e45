using UnityEngine;
using System.Collections;

public delegate void AntiGravGrabbatonBootsEventHandler(int engagedState);

//
// Grabbatons that turn on and then start going up while particle fx are played behind the player
//
public class AntiGravGrabbatons : MonoBehaviour 
{
	// Private
	private Character 		character;
	private Transform 		rayOrigin;
	private Game 			game;
	private Ray 			ray = new Ray();
	private RaycastHit 		rayHit = new RaycastHit();
	/// <summary>
	/// Counts down one per 0.01 s wait while rising, so a full tank is at most 250 steps, about 2.5
	/// s plus frame time; reset to maxFuel after every burn.
	/// </summary>
	private int 			fuel = 250; // Time burning/going up
	private int 			maxFuel = 250;
	private bool 			isBurning;
	/// <summary>
	/// Set only when the upward ray meets a "Surface"; decides whether Burn ends attached on the
	/// far side or drops back to normal.
	/// </summary>
	private bool 			canAttach = false;

	private int onState = 0;
	// 0 - disabled
	// 1 - enabling
	// 2 - enabled
	// 8 - disabling

	// Public
	public ParticleSystem 				fire1;
	public ParticleSystem 				fire2;
	public ParticleSystem 				smoke;
	public SkinnedMeshRenderer 			boots;

	// Events
	public event AntiGravGrabbatonBootsEventHandler OnAntiGravGrabbatonBoots;

	// Initialise 
	private void Start ()
	{
		game = GameObject.Find ("Game").GetComponent<Game>();
		character 	= GetComponentInParent<Character>();
		rayOrigin 	= character.rayOrigin;
	}

	// Am I burning?
	public bool IsBurning 
	{
		get	{ return isBurning; }
	}

	// Get state
	public int EngagedState
	{
		get { return onState; }
	}

	// Engage grabbatons
	public bool Engage()
	{
		bool r = false;

		// Check for existing movement
		if(!isBurning && !character.isFalling && !character.isFlying)
		{
			character.isFlying = true;
			r = true;
	
			// Turn particles on
			EnableParticleFX ();

			// Mark state
			onState = 1;

			// Trigger event
			if(OnAntiGravGrabbatonBoots != null)
				OnAntiGravGrabbatonBoots(onState);
		
			// Start the burning process
			StartCoroutine(Burn());
		}
		return r;
	}

	// Burn
	private IEnumerator Burn()
	{
		// Movement and raycasts stay off for the whole burn and are restored only on the no-attach
		// branch or after ExecuteDisengage.
		character.allowMovement = false;
		character.ignoreRayCast = true;
		boots.enabled = true;
		yield return new WaitForSeconds(0.3f);

		canAttach = false;
		isBurning = true;
		// Gravity switches are blocked mid-flight; they are allowed again only once the boots
		// attach or give up.
		game.allowGravityChange = false;
		character.blipMovement.FacePlayer();

		yield return new WaitForSeconds(0.3f);
		character.SetAndLockAnimation("AntiGravStart", true);
		yield return new WaitForSeconds(3.2f);

		// Fire
		smoke.Play ();
		fire1.Play();
		fire2.Play(); 

		// Character animation - 1.0 start is let-off too early
		yield return new WaitForSeconds(1f);

		// Grab bootons special
		yield return new WaitForSeconds(0.4f);

		// Character animation
		character.SetAndLockAnimation("AntiGravFlight", true);
		
		// Burn blips
		while(fuel > 0)
		{
			// Raycast to see if we hit a surface
			ray.origin = rayOrigin.position;
			// Casts backwards from rayOrigin, which points at the surface being flown toward; 2.2
			// units is the reach at which the boots catch.
			ray.direction = rayOrigin.forward * -1;

			if(Physics.Raycast(ray, out rayHit, 2.2f))
			{
				// Did we hit a surface?																																					 
				if(rayHit.collider.CompareTag("Surface")) 
				{
					character.SetAndLockAnimation("AntiGravRotate", false);
					// Zeroing fuel ends the loop on this pass without waiting, so the catch
					// happens in the same frame as the hit.
					fuel = 0;
					canAttach = true;
				}
				else
				{
					character.blipMovement.MoveUp();
					fuel--;
					yield return new WaitForSeconds(0.01f);
				}
			}
			else
			{
				character.blipMovement.MoveUp();
				fuel--;
				yield return new WaitForSeconds(0.01f);
			}
		}
		fire1.Stop();
		fire2.Stop();
		smoke.Play ();
		fuel = maxFuel;
		isBurning = false;
		character.lockAnimation = false;

		// Attached: the character is turned to the opposite gravity and stays frozen until a
		// gravity change or Disengage releases it.
		if(canAttach)
		{
			// Disable and start on other sie
			int opDir = GetOppositeGravityDir();
			character.blipMovement.SetRotation(opDir);
			character.Freeze();
			// Waits for the rotation to finish before correcting ground distance, otherwise the
			// correction uses the old orientation.
			while(character.blipMovement.currentRotation != opDir)
				yield return new WaitForSeconds(0.01f);

			character.blipMovement.CorrectDistanceFromGround();
			character.SetAndLockAnimation("AntiGravGrabbatonOn", true);
			// Subscribed only after attaching; Disengage removes it, and GravityChanged disengages
			// once gravity matches the current rotation.
			game.OnGravityChange += new Game.GravityChangedEventHandler(GravityChanged);
			game.allowGravityChange = true;

			character.isFlying = false;

			// Mark state
			onState = 2;
		
			// Trigger event
			if(OnAntiGravGrabbatonBoots != null)
							OnAntiGravGrabbatonBoots(onState);
		}
		else
		{
			boots.enabled = false;
			character.allowMovement = true;
			character.ignoreRayCast = false;
			character.Unfreeze();
			game.allowGravityChange = true;
			character.isFlying = false;
			onState = 0;

			// Trigger event
			if(OnAntiGravGrabbatonBoots != null)
				OnAntiGravGrabbatonBoots(onState);
		}
		yield return null;
	}

	// Character experiences a gravity change
	public void GravityChanged(int dir)
	{
		// A gravity change that matches the stance the boots hold means the character no longer
		// needs them, so they let go.
		if(character.blipMovement.currentRotation == dir)
			Disengage ();
	}

	// Disengage grabbatons
	public void Disengage()
	{
		// Not subscribe to event
		game.OnGravityChange -= new Game.GravityChangedEventHandler(GravityChanged);
		StartCoroutine(ExecuteDisengage());
	}

	/// <summary>
	/// Walks the state 8 then 0 around a 2.1 s end animation; movement comes back only after the
	/// animation is done.
	/// </summary>
	private IEnumerator ExecuteDisengage()
	{
		// Mark state
		onState = 8;
		
		// Trigger event
		if(OnAntiGravGrabbatonBoots != null)
			OnAntiGravGrabbatonBoots(onState);

		DisableParticleFX ();

		// Character animation
		character.SetAndLockAnimation("AntiGravGrabbatonEnd", true);
		yield return new WaitForSeconds(2.1f);
		character.lockAnimation = false;
		character.SetAnimation("Idle_1", true);

		boots.enabled = false;
		character.allowMovement = true;
		character.ignoreRayCast = false;
		character.Unfreeze();

		// Mark state
		onState = 0;

		// Trigger event
		if(OnAntiGravGrabbatonBoots != null)
			OnAntiGravGrabbatonBoots(onState);
	}

	// Play correct fire fx behind player
	public void FireLeftBoot()
	{
		fire2.GetComponent<Renderer>().enabled = true;
		fire2.Play ();
	}

	public void FireRightBoot()
	{
		fire1.GetComponent<Renderer>().enabled = true;
		fire1.Play ();
	}

	// Stop fx on boots
	public void StopFire()
	{
		StartCoroutine(ExecuteStopFire ());
	}

	/// <summary>
	/// Renderers stay on for 1.5 s after Stop so particles already emitted can fade rather than
	/// vanish.
	/// </summary>
	private IEnumerator ExecuteStopFire()
	{
		fire1.Stop ();
		fire2.Stop ();

		yield return new WaitForSeconds(1.5f);
		fire1.GetComponent<Renderer>().enabled = false;
		fire2.GetComponent<Renderer>().enabled = false;
	}

	// Turn fire fx on/off
	private void EnableParticleFX()
	{
		fire1.GetComponent<Renderer>().enabled = true;
		fire2.GetComponent<Renderer>().enabled = true;
		smoke.GetComponent<Renderer>().enabled = true;
	}

	private void DisableParticleFX()
	{
		fire1.GetComponent<Renderer>().enabled = false;
		fire2.GetComponent<Renderer>().enabled = false;
		smoke.GetComponent<Renderer>().enabled = false;
	}

	// Get the opposite direction for the current
	private int GetOppositeGravityDir()
	{
		// Directions come in pairs 0/1 and 2/3; any value outside 0 to 3 falls through to 0.
		int r = 0;	// Defaults as 0 - left
		switch(Memory.gravityDirection)
		{
		    case 0:
		    r = 1;
		    break;
		    
		    case 1:
		    r = 0;
		    break;

  			case 2:
  			r = 3;
  			break;

  			case 3:
  			r = 2;
  			break;
		}
		return r;
	}
}
