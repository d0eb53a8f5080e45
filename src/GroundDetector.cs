/*
 * Each LateUpdate casts a ray up to 25 units along rayOrigin's forward axis to sort the character
 * as grounded, falling a short way or falling too far. A fall that is too far starts the Falling
 * coroutine, which ends by calling teleportBelt.StartTeleportation. Checks are skipped while
 * doTeleportation is set, while the character ignores raycasts, or while the belt is on. The
 * results are written into Character's flags and rigidbody drag. Start reads the character from
 * Game, so a GameObject named "Game" must exist.
 */
using UnityEngine;
using System.Collections;

public class GroundDetector : MonoBehaviour {

	private Game game;
	private Ray ray = new Ray();
	private RaycastHit hit = new RaycastHit();
	private RaycastHit fallHit = new RaycastHit();
    private Character character;


	public Transform rayOrigin;
	public TeleportBelt teleportBelt;
	/// <summary>
	/// A hit farther than this distance starts the fall sequence.
	/// </summary>
	private float safeFallDistance = 14;
	private bool doTeleportation;
    private int rayCastMisses;
    public bool WillTeleport
    {
        get
        {
            return doTeleportation;
        }
    }

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        character = game.character;
        
    }

    IEnumerator Falling()
    {
        float timePassed = 0f;
        bool keepFalling = true;
        // The value matches the ray length, so a miss reads as the greatest distance.
        float distanceFromGround = 25;
	character.SetAndLockAnimation("Suspended", true);
        ray.origin = rayOrigin.position;
        ray.direction = rayOrigin.forward;
        character.movement.StopForce();
	// Zero drag lets the body fall freely, and LateUpdate sets it back to 8 when the ray lands
	// within 1.2 units.
	character.blipRigidBody.drag = 0f;
        while (keepFalling)
        {
            timePassed += Time.deltaTime;
            ray.origin = rayOrigin.position;
            ray.direction = rayOrigin.forward;
            
            if (Physics.Raycast(ray, out fallHit, 25))
            {
                distanceFromGround = fallHit.distance;
            }
            else {
                distanceFromGround = 25;
            }

        // The fall ends after more than 2 seconds, or sooner once ground is under 4 units away.
        if (timePassed > 2 || distanceFromGround < 4) {

            	keepFalling = false;
        }
            
        yield return null;
        }

	// Clearing the flag first lets LateUpdate resume, though its checks still wait for
	// teleportBelt.on to be false.
	doTeleportation = false;
	teleportBelt.StartTeleportation();
    }
    
    void LateUpdate()
    {
	if (!doTeleportation && !character.ignoreRayCast && !teleportBelt.on)
	{
		//Ray
		ray.origin = rayOrigin.position;
		ray.direction = rayOrigin.forward;
		
		if (Physics.Raycast(ray, out hit, 25))
		{
		    //Raycast landed

		    rayCastMisses = 0;
		    
		    // There are three bands. Under 1.2 the character is grounded, over 14 a fall starts,
		    // and between them it is falling with drag 0 and its walking force stopped. For
		    // example, a hit at 5 lands in the middle band.
		    if (hit.distance < 1.2)
		    {
				character.isFalling = false;
		        character.WillTeleport = false;
				character.blipRigidBody.drag = 8;
				// Only colliders tagged "Surface" count as solid.
				if (hit.collider.CompareTag("Surface")) {
					character.onSolidSurface = true;
				}
				else {
					character.onSolidSurface = false;
				}
		    }
		    else if (hit.distance > safeFallDistance) {
		    	//We need to start falling
		    	doTeleportation = true;
				character.isFalling = true;
		    	character.WillTeleport = true;
		    	StartCoroutine(Falling());
		    }
		    else {
				//We are in between safe distance and danger
				character.isFalling = true;
		        // This band does not start a fall or a teleport, and the next frame checks again.
		        character.movement.StopForce();
		        character.blipRigidBody.drag = 0;
		    }
		    
		}
		else {
		    //Raycast hit nothing
		    rayCastMisses++;
		    // Four misses in a row start the fall, so one-frame gaps do not; as with a far hit,
		    // doTeleportation holds off further checks until Falling ends.
		    if (rayCastMisses > 3)
		    {
		    	doTeleportation = true;
		    	character.WillTeleport = true;
		    	character.isFalling = true;
		    	rayCastMisses = 0;
		    	StartCoroutine(Falling());
		    }
		}
	}
    }
}
