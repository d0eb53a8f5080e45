/*
 * Moves the character to a registered teleport with flash and sound effects, then spins it in
 * place until the game's gravity matches that teleport's direction before handing control back.
 * The on flag gates the flow: SetTeleport clears it to arm the belt, StartTeleportation runs only
 * while it is false, the movement and spin coroutines set it, and FinalizeTeleportation clears it
 * again. EndTeleportation subscribes to game.OnGravityChange, and GravityChanged ends the spin,
 * unsubscribes and finalizes once the directions agree.
 */
using UnityEngine;

public class TeleportBelt : MonoBehaviour
{
	Game game;
	Character character;

	Teleport activeTeleport;

    public GameObject teleportPrefab;
    public ParticleSystem flash;
	public ParticleSystem suspendedParticles;

    public float timeToMoveToTeleport = 1;
	public bool silentTeleportAtStart;
    public bool on = true;

	
	void Start ()
    {
		game = GameObject.Find("Game").GetComponent<Game>();
        character = game.character;
    }
	
	/// <summary>
	/// The first teleport registered, when no silent start is requested, becomes the start point
	/// with the game's initial gravity and the character is sent there at once; every other call
	/// arms the belt with that teleport as the new target.
	/// </summary>
	public void SetTeleport(Teleport teleport)
    {
        if (activeTeleport == null && silentTeleportAtStart == false)
        {
            activeTeleport = teleport;
			teleport.forceGravityDir = true;
			teleport.gravityDirection = game.initialGravityDirection;
			StartCoroutine( ExecuteSetAtTeleport() );
        }
        else
        {
            on = false;
            activeTeleport = teleport;
        }
    }

	public void SetStartTeleport(bool setAt)
    {
        GameObject teleportMechine = (GameObject)Instantiate(teleportPrefab, character.blip.position, character.blip.rotation);
        activeTeleport = teleportMechine.GetComponent<Teleport>();
		activeTeleport.forceGravityDir = true;
		activeTeleport.gravityDirection = game.initialGravityDirection;

		if(setAt)
		{
			SetAtTeleport();
		}
    }

	public void SetAtTeleport()
	{
		StartCoroutine( ExecuteSetAtTeleport() );
	}

    /// <summary>
    /// Hides the character, waits 1 second, plays the effect, waits 0.5 seconds, then places the
    /// character and joins the shared gravity wait through EndTeleportation.
    /// </summary>
    System.Collections.IEnumerator ExecuteSetAtTeleport()
    {

        character.SetVisibility(false);
        character.teleportBeltIsOn = true;
        
        flash.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(1);

        character.audioFX.PlayPrimary(0);
        flash.Play();
        yield return new WaitForSeconds(0.5f);
        character.transform.position = activeTeleport.transform.position;

        character.SetVisibility(true);

        character.GetComponent<Rigidbody>().isKinematic = true;

        EndTeleportation();
    }

	public void StartTeleportation()
    {
        if (on == false)
        {
			game.Hold();
			game.gameMenu.AllowUse(false);

			StartCoroutine(MoveToTeleportTarget());
        }
    }

    System.Collections.IEnumerator MoveToTeleportTarget()
    {
        on = true;
        character.audioFX.PlayPrimary(0);
        character.teleportBeltIsOn = true;
        flash.Play();
        
        yield return new WaitForSeconds(0.5f);
        character.SetVisibility(false);
        yield return new WaitForSeconds(0.5f);

        Vector3 startPos = character.blip.position;
        Vector3 endPos = activeTeleport.transform.position;

        // Progress runs from 0 to 1 over timeToMoveToTeleport seconds; with 2 seconds the rate is
        // 0.5, about 120 frames at 60 per second, and a last step past 1 is clamped to endPos by
        // Vector3.Lerp.
        float rate = 1.0f / timeToMoveToTeleport;
        float distance = 0.0f;

        while (distance < 1)
        {
            distance += Time.deltaTime * rate;
            character.transform.position = Vector3.Lerp(startPos, endPos, distance);
            yield return null;
        }

        character.audioFX.PlayPrimary(0);
        flash.Play();
        
        yield return new WaitForSeconds(0.5f);

        character.SetAndLockAnimation("Suspended", false);
        character.SetVisibility(true);
        character.GetComponent<Rigidbody>().isKinematic = true;

        EndTeleportation();
    }

    /// <summary>
    /// Both branches start the spin and listen for gravity changes; only when the device direction
    /// already equals the teleport's does it also pass that direction to game.gravity.
    /// </summary>
    public void EndTeleportation()
    {
        if (game.deviceGravityDir == activeTeleport.gravityDirection)
        {
            game.OnGravityChange += GravityChanged;
            StartCoroutine(RotateCharacter());
            game.gravity.SetGravity(game.deviceGravityDir);
        }
        else
        {
            game.OnGravityChange += GravityChanged;
            StartCoroutine(RotateCharacter());
        }
    }

    System.Collections.IEnumerator FinalizeTeleportation()
    {
        suspendedParticles.Stop();
        character.blipMovement.SetRotation(activeTeleport.gravityDirection, false);
        character.transform.position = activeTeleport.transform.position;
        yield return new WaitForSeconds(0.3f);
        on = false;
        character.teleportBeltIsOn = false;
        
        game.FreeHold();
        game.gameMenu.AllowUse(true);

        game.allowGravityChange = true;
        character.allowMovement = true;
        character.UnlockAnimation();
        character.SetAnimation("Idle_1", true);
        yield return new WaitForSeconds(3);
        suspendedParticles.GetComponent<Renderer>().enabled = false;
        yield return null;
    }

    /// <summary>
    /// Acts only when the belt is on and the current direction matches; StopAllCoroutines is what
    /// ends the endless RotateCharacter loop.
    /// </summary>
    void GravityChanged(int dir)
    {
        if (on == true && game.currentGravityDirection == activeTeleport.gravityDirection)
        {
            StopAllCoroutines();
            game.OnGravityChange -= GravityChanged;
            StartCoroutine(FinalizeTeleportation());
        }
    }

    /// <summary>
    /// Sets on itself because ExecuteSetAtTeleport never does and GravityChanged ignores events
    /// while on is false; the loop has no exit and turns 50 degrees per second about the (1,1,1)
    /// axis until stopped.
    /// </summary>
    public System.Collections.IEnumerator RotateCharacter()
    {
        on = true;
		suspendedParticles.GetComponent<Renderer>().enabled = true;
		suspendedParticles.Play();

        bool doRotation = true;
        character.transform.position = activeTeleport.transform.position;
        game.allowGravityChange = true;

        while (doRotation)
        {
            character.transform.Rotate(new Vector3(1,1,1) ,50 * Time.deltaTime);
            yield return null;
        }
    }
}
