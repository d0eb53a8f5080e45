using UnityEngine;
using System.Collections;

public delegate void GrabbatonBootsEventHandler(int engagedState);

//
// Stand on surfaces :-)
//
public class Grabbatons : MonoBehaviour 
{
	// Public
	public Character 			character;
	public Game 				game;
	public int 					id;
	public SkinnedMeshRenderer 	boots;

	// 0 - disabled
	// 1 - enabling
	// 2 - enabled
	// 8 - disabling
	private int 				engagedState = 0;
	public bool 				allowUse = true;

	// Events
	public event GrabbatonBootsEventHandler OnGrabbatonBoots;

	//"Device" state accessor
	public int EngagedState 
	{
		get { return engagedState; }
		set { engagedState = value; }
	}
	
	// Intitialise
	void Start ()
	{
		game = GameObject.Find ("Game").GetComponent<Game>();
		character = GetComponentInParent<Character>();
		boots.enabled = false;
	}
	
	// Show
	public void Show()
	{
		boots.enabled = true;
	}

	// Hide
	public void Hide()
	{
		boots.enabled = false;
	}

	// Engage grabbatons
	public bool Engage()
	{
		bool r = false;
		// Pressing again in any non-zero state disengages, so the same input toggles the boots;
		// while falling or with allowUse off nothing happens.
		if(!character.isFalling && allowUse)
		{
			// Is it new?
			if(engagedState == 0)
			{
				// Can I engage?
				if(character.onSolidSurface)
				{
					r = true;
					StartCoroutine(EngageGrabbatons());
				}
			}
			else
			{
				Disengage ();
			}
		}
		return r;
	}

	// Side Jump specific code
	public void EngageFromSideJump()
	{
		character.Freeze();
		engagedState = 1;

		// Trigger event
		if(OnGrabbatonBoots != null)
			OnGrabbatonBoots(engagedState);
	}
	
	public void DisengageFromSideJump()
	{
		engagedState = 0;

		// Trigger event
		if(OnGrabbatonBoots != null)
			OnGrabbatonBoots(engagedState);
	}

	// Engage animation - setting frozen here stops it from the
	private IEnumerator EngageGrabbatons()
	{
		character.Freeze();
		engagedState = 1;
		character.blipMovement.FacePlayer();
		// State is saved as the boots go on, before the 2.1 s start animation.
		game.SaveState();
		boots.enabled = true;

		// Trigger event
		if(OnGrabbatonBoots != null)
			OnGrabbatonBoots(engagedState);
		
		character.SetAndLockAnimation("GrabbatonStart", true);
		yield return new WaitForSeconds(2.1f);
		character.SetAndLockAnimation("GrabbatonOn", true);

		engagedState = 2;

		// Trigger event
		if(OnGrabbatonBoots != null)
			OnGrabbatonBoots(engagedState);
	}
	
	// Disengage grabbatons
	public void Disengage()
	{
		if(allowUse)
			StartCoroutine(ExecuteDisengage());
	}

	// Call this to trigger a change in the grabbaton conditions
	public void TriggerEventChange()
	{
		if(OnGrabbatonBoots != null)
			OnGrabbatonBoots(engagedState);
	}

	// Actual execution
	private IEnumerator ExecuteDisengage()
	{
		// Trigger event
		engagedState = 8;
		if(OnGrabbatonBoots != null)
			OnGrabbatonBoots(engagedState);

		character.SetAndLockAnimation("GrabbatonEnd", true);
		yield return new WaitForSeconds(2.1f);
		// Unlocked before setting Idle_1, otherwise the locked GrabbatonEnd animation would keep
		// playing.
		character.UnlockAnimation();
		character.SetAnimation("Idle_1", true);
		engagedState = 0;
		boots.enabled = false;
		
		character.UnlockAnimation();

		character.Unfreeze();
		// Gravity state is reset only once the character is really unfrozen, so SetGravityState
		// never sees a frozen character.
		while(character.isFrozen == true)
			yield return null;
		game.SetGravityState ();   // Reset grabbaton state

		// Trigger event
		if(OnGrabbatonBoots != null)
			OnGrabbatonBoots(engagedState);

		yield return null;
	}
}
