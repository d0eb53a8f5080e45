/*
 * Holds the character's state flags and component references, which Movement and GroundDetector
 * read and set. It also drives the character's animation, visibility, freezing and a scripted
 * reaction when crystals run out. Start needs a GameObject named "Game". It plays the idle
 * animation, starts a blink loop and then reports to Game that this component has loaded.
 * Animation changes go through SetAnimation, which skips repeats and drops requests while
 * lockAnimation is set. SetAndLockAnimation ignores both checks and sets the lock, which
 * UnlockAnimation or the crystals sequence clears.
 */
using System;
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour {
	public HookShooter hookShooter;
	private Game game;
	private HintSystem hintSystem;
    public Movement movement;
    public Grabbatons grabbatonBoots;
	public AntiGravGrabbatons antiGravGrabbatonBoots;
    public bool allowMovement = true;
    public string currentAnimation = String.Empty;
    public bool isFalling, isFlying, isTurning, onSolidSurface;
    public bool isVisible = true, allowUse = true;
    public bool isFrozen;
    public ParticleSystem FXNoBlueCrystals;
    public ParticleSystem FXNoRedCrystals;
    public Transform blip, blipBody;
	public SkinnedMeshRenderer blipMesh;
	public Rigidbody blipRigidBody;
	public Collider blipCollider;
	public Collider blipCollider2;
	public Movement blipMovement;
	public Draggable dragObject;
	public bool isDragging;
    private bool blink = true;
	public SkinnedMeshRenderer eyeLids;
    public bool ignoreRayCast;
	public bool lockAnimation;
	public bool teleportBeltIsOn;
	public bool ropeIsAttached;
	public bool halted;
	public TeleportBelt teleportBelt;
	public AudioHandler audioFX;

    //DETECTING VAN HET HOOFD VAN HET POPPETJE
    public Transform FrontOfHead, BackOfHead, LeftOfHead, RightOfHead;

    //ECHTE CHARACTERS
    public Outfit outfit;

    public Transform jumpPoint, jumpPointSide;
    public Transform rayOrigin;
    
    bool doTeleportation;
	
    public bool WillTeleport
    {
        get
        {
            return doTeleportation;
        }
        set
        {
            doTeleportation = value;
        }
    }
	
    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        
        hintSystem = GetComponentInChildren<HintSystem>();

	// This replaces any audioFX set in the inspector with the AudioHandler on this same object.
	audioFX = GetComponent<AudioHandler>();

        SetAnimation("Idle_1", true);     
        
        StartCoroutine(BlinkEyes());
        
        game.ComponentLoaded();
    }
	
    public float DistanceTo (Vector3 pos)
    {

        // Distance is measured from the front-of-head marker, not from the object's pivot.
        return Vector3.Distance(FrontOfHead.position, pos);
    }
	
    public bool IsLookingAt(Transform pointToLookAt)
    {
        return IsLookingAt(pointToLookAt.position);

    }
	
    public bool IsLookingAt(Vector3 pointToLookAt)
    {
        // Facing direction 2 means facing the player, and in that pose no point counts as being
        // looked at.
        if (movement.facingDirection == 2) {
            return false;
        }

        float distanceFront =  Vector3.Distance (FrontOfHead.position, pointToLookAt);
        float distanceBack =  Vector3.Distance (BackOfHead.position, pointToLookAt);

        // A point counts as looked at when it is nearer the front marker than the back one. For
        // example, front 1.0 and back 1.4 gives true, and a tie gives false.
        if (distanceFront < distanceBack) {
            return true;
        }
        return false;
    }
	
    public void StopDrag ()
    {
	// StartDrag sets both fields without any check, replacing any object already being dragged.
	if (isDragging) {
		isDragging = false;
		dragObject = null;
	}
    }
	
    public void StartDrag (Draggable draggableObject)
    {
        dragObject = draggableObject;
        isDragging = true;
    }
	
    IEnumerator BlinkEyes() {
        float blinkTime = 2;

        // The first blink comes after 2 seconds. The eyelid mesh then shows for 0.1 s, and the
        // next wait is a random value between 1 and 4 seconds.
        while (blink) {
            yield return new WaitForSeconds(blinkTime);
            eyeLids.enabled = true;
            yield return new WaitForSeconds(0.1f);
            eyeLids.enabled = false;
            blinkTime = UnityEngine.Random.Range(1f, 4f);
        }
    }
	
	public void Freeze() {
		
		// Velocity is zeroed and Movement's force is stopped before the body turns kinematic.
		// Setting ignoreRayCast makes GroundDetector skip its checks while the character is
		// frozen.
		blipRigidBody.velocity = new Vector3(0,0,0);
		blipMovement.StopForce();
		blipRigidBody.isKinematic = true;
		SetAnimation("Idle_1", true);
		allowMovement = false;
		ignoreRayCast = true;
		isFrozen = true;
	}
	
	public void Unfreeze() {
		
		// Unfreeze restores the physics and the flags, but it leaves the animation and facing as
		// they are.
		blipRigidBody.isKinematic = false;
		allowMovement = true;
		ignoreRayCast = false;
		isFrozen = false;
	}
	
	public void Halt()
	{
		// Unlike Freeze, this leaves the body non-kinematic and movement allowed, and nothing here
		// clears halted.
		halted = true;
		SetAnimation("Idle_1", true);
	    blipMovement.StopForce();
		blipRigidBody.velocity = new Vector3(0,0,0);
	}
	
	public void StopAnimation() {
		blipBody.GetComponent<Animation>().Stop();
	}
	
	public void SetAnimation(string animationName, bool fade)
	{
		// Repeat requests are ignored, so Movement.FixedUpdate can call this every physics step
		// without restarting a crossfade. While the animation is locked, a request is dropped
		// rather than queued.
		if (currentAnimation != animationName) {
		    if (!lockAnimation) {
			if (fade) {
			    blipBody.GetComponent<Animation>().CrossFade(animationName);
			}
			else {
			    blipBody.GetComponent<Animation>().Play(animationName);
			}
			
			currentAnimation = animationName;
		    }

		}
	}	
	
	public void UnlockAnimation() {
		lockAnimation = false;
		SetAnimation("Idle_1", true);
	}
	
	/// <summary>
	/// This plays even if the name matches currentAnimation, and it overrides any lock already in
	/// place.
	/// </summary>
	public void SetAndLockAnimation(string animationName, bool fade) {
	    lockAnimation = true;
	    if (fade) {
		    blipBody.GetComponent<Animation>().CrossFade(animationName);
	    }
	    else {
		    blipBody.GetComponent<Animation>().Play(animationName);
	    }
	    currentAnimation = animationName;	    
	}
	
	/// <summary>
	/// Only the exact string "blue" takes the blue path, and any other value is treated as red.
	/// </summary>
	public void NoCrystals(String color) {
		StartCoroutine(ExecuteNoCrystalsSequence(color));
	}
	
	IEnumerator ExecuteNoCrystalsSequence(string color) {
		// The sequence turns to face the player and waits for the turn to finish. It shows hint 8
		// or 9 for 3 seconds, locks the NoCrystals animation, starts the effect after 0.708 s and
		// hides it 1.459 s later.
		movement.FacePlayer();
		yield return new WaitForSeconds(movement.timeToFacePlayer);
		GameObject hnt = hintSystem.GetHint();
		Hint hint = hnt.GetComponent<Hint>();
		if (color == "blue") {
		    hint.index = 8;
		}
		else {
		    hint.index = 9;
		}

		hint.SetKillTimer(3);
		
		hintSystem.ShowHint(hint);
		
		SetAndLockAnimation("NoCrystals", true);
		yield return new WaitForSeconds(0.708f);
		if (color == "blue") {
		    FXNoBlueCrystals.GetComponent<Renderer>().enabled = true;
		    FXNoBlueCrystals.Play();
		}
		else {
		    FXNoRedCrystals.GetComponent<Renderer>().enabled = true;
		    FXNoRedCrystals.Play();
		}

		yield return new WaitForSeconds(1.459f);
		// Both renderers are hidden whatever the color, though only one of them was enabled.
		FXNoBlueCrystals.GetComponent<Renderer>().enabled = false;
		FXNoRedCrystals.GetComponent<Renderer>().enabled = false;
		
		// The lock must be cleared before SetAnimation, or the idle request would be dropped. The
		// flags below are switched on no matter what they were set to before.
		lockAnimation = false;
		SetAnimation("Idle_1", true);
		game.allowGravityChange = true;
		ignoreRayCast = false;
		allowMovement = true;
	}
	
    public void SetVisibility(bool value)
    {
        isVisible = value;

        if (!isVisible)
        {
            // Hiding disables the mesh, both colliders, physics and the accessories, and velocity
            // is zeroed before the body is made kinematic.
            blipMesh.enabled = false;
            blipRigidBody.velocity = new Vector3(0, 0, 0);
            blipRigidBody.isKinematic = true; 
	        blipCollider.enabled = false; 
	        blipCollider2.enabled = false;
            outfit.HideAccessories();
        }
	    else
	    {
		    blipMesh.enabled = true;
		    blipRigidBody.isKinematic = false;
		    blipCollider.enabled = true;
		    blipCollider2.enabled = true;
            outfit.ShowAccessories();
	    }
    }
}
