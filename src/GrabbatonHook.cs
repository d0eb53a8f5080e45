using UnityEngine;
using System.Collections;

//
// Hooks the character up to the grappling hook gun
//
public class GrabbatonHook : MonoBehaviour
{
	private Game 						game;
	private HookShooter					hookShooter;
	public	Renderer[]					chainLinks;
	public	GameObject					grappler;
	public 	ParticleSystem 				flairs;
	private Renderer 					flairsRenderer;
	public	Transform					chain;
	private Transform 					hookShooterNozzle;
	public	Transform					hookAttachment;
	public 	bool						isEngaged = false;
	/// <summary>
	/// Spacing of one link along the chain; 3.5 / 12.25 is about 0.286 units.
	/// </summary>
	private float 						linkWidth = 3.5f / 12.25f;
	private float 						distance;
	private int 						linksOut;
	private float 						amountOfLinksToDisplay;
	
	// Use this for initialization
	void Start ()
	{
		game = GameObject.Find ("Game").GetComponent<Game>();
		hookShooter = game.character.hookShooter;
		hookShooterNozzle = hookShooter.nozzle;
		flairsRenderer = flairs.GetComponent<Renderer>();
		flairsRenderer.enabled = false;
		// Starts with all links hidden and the chain parked far off at z -300 until the hook is
		// engaged.
		Disengage();
		game.ComponentLoaded();
	}

	// Start flairs
	public void StartParticles()
	{
		flairsRenderer.enabled = true;
		flairs.Play ();
	}

	// B o o m !
	public void KillParticles()
	{
		flairs.Stop ();
		StartCoroutine(DisableParticleRenderer());
	}

	private IEnumerator DisableParticleRenderer()
	{
		yield return new WaitForSeconds(3);
		flairsRenderer.enabled = false;
	}

	// Turn on grappler for hook
	public void Engage ()
	{
		grappler.GetComponent<MeshRenderer>().enabled = true;
		isEngaged = true;
	}

	// Remove hook
	public void Disengage()
	{
		for(int i = 0, j = chainLinks.Length; i < j; i++)
				chainLinks[i].enabled = false;
		linksOut = 0;
		
		chain.transform.position = new Vector3(0f,0f,-300f);
		grappler.GetComponent<MeshRenderer>().enabled = false;
		isEngaged = false;
	}

	// Update chain if it's active
	void Update ()
	{
		if(isEngaged)
		{
			chain.transform.position = hookAttachment.position;
			chain.transform.LookAt(hookShooterNozzle);
			
			distance = Vector3.Distance(hookShooterNozzle.position, hookAttachment.position);

			// Length of the chain
			amountOfLinksToDisplay = Mathf.RoundToInt((distance / linkWidth)+1);

			// For as many we are out toward, make sure they are on
			while(linksOut < amountOfLinksToDisplay)
			{
				chainLinks[linksOut].enabled = true;
				// Sound plays once for each newly shown link, so a fast shot makes a burst of
				// clicks.
				game.character.audioFX.PlaySecondary(2);
				linksOut++;
			}

			// For as many that are off, that were out
			while(linksOut > amountOfLinksToDisplay)
			{
				// Hides from the far end back, keeping linksOut equal to the count of shown links;
				// Disengage hides them all and sets it back to 0.
				linksOut--;
				chainLinks[linksOut].enabled = false;
			}
		}
	}
}
