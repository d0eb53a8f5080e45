/*
 * Drives the animations, particle effects, lights and sounds of a model with a hatch, landing
 * struts, thrusters and engines. Other code calls its public methods to open or close the hatch,
 * move the struts and start or stop engines. Each method pairs an Animation clip with audio on one
 * of two sources: primary for steam and engine sounds, secondary for struts and impacts. It hooks
 * the game's pause events so that playing audio stops on pause and restarts on unpause. It can
 * also raycast below itself each frame to track the distance to the ground.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Liza : MonoBehaviour {
	private Game game;	
	private Ray ray = new Ray();
	private RaycastHit hit = new RaycastHit();
	private Animation anim;

	private float distanceToGround;
	private bool checkDistanceToGround;
	
	public ParticleSystem steamEffect;
    public MeshRenderer engineEffect;
	public ParticleSystem thrusterEffect;
	public GameObject flare;
	public GameObject doorLight;	

	public AudioClip thrusterFX;
	public AudioClip thrusterOffFX;
	public AudioClip steamFX;	
	public AudioClip hitGroundFX;	
	public AudioClip strutsFX;
	public AudioSource primaryAudio;
	public AudioSource secondaryAudio;
	
	/// <summary>
	/// Set only for sources that were actually playing when the game paused, so unpausing does not
	/// start a source that was silent.
	/// </summary>
	private bool resumePrimaryAudio;
	private bool resumeSecondaryAudio;
	
	private bool enginesIsOn;
	public bool EnginesOn{ get { return enginesIsOn; } }
	
	public bool isReady;
	public bool startLanded;
	
	public float DistanceToGround{get{ return this.distanceToGround; }}
	public bool CheckGroundDistance
	{
		get{ return this.checkDistanceToGround; }
		set{ this.checkDistanceToGround = value; }		
	}
	
	public void ShowDoorLight()
	{
		this.doorLight.GetComponent<MeshRenderer>().enabled=true;
	}
	
	public void HideDoorLight()
	{
		this.doorLight.GetComponent<MeshRenderer>().enabled=false;
	}
	
	public void ShowFlare()
	{
		this.flare.GetComponent<MeshRenderer>().enabled=true;
	}
	
	public void HideFlare()
	{
		StartCoroutine(ScaleFlare());
	}

	/// <summary>
	/// A rate of 10 finishes the shrink in about 0.1 seconds of scaled time. Lerp clamps a distance
	/// above 1, and the renderer is hidden once the loop ends.
	/// </summary>
	IEnumerator ScaleFlare() 
	{
		float rate = 10;
		float distance = 0;
		Vector3 scaleFrom = this.flare.transform.localScale;
		Vector3 scaleTo = new Vector3(0.0f,0.0f,1.0f);
		while(distance <= 1.0f)
		{
			distance += Time.deltaTime * rate;
			this.flare.transform.localScale = Vector3.Lerp(scaleFrom,scaleTo,distance);
			yield return null;
		}
		this.flare.GetComponent<MeshRenderer>().enabled=false;
	}
	
	private void Start ()
	{
	    // Expects an object named Game that carries the Game component.
	    this.game = GameObject.Find("Game").GetComponent<Game>();
		this.game.OnGamePaused += new Game.GamePausedEventHandler(this.OnGamePaused);		
		this.game.OnGameUnpaused += new Game.GameUnpausedEventHandler(this.OnGameResumed);		

	
		this.anim = GetComponent<Animation>();
		anim.Play("Idle");	
		
		// Speed 100 from time 0 runs StrutsOut almost instantly, so the model starts with its
		// struts already extended.
		if(this.startLanded)
		{
			this.anim["StrutsOut"].normalizedTime = 0.0f;
			this.anim["StrutsOut"].speed = 100.0f;
			this.anim.Play("StrutsOut");
		}
		
		this.isReady = true;
	}
	
	private void Init () {
		this.anim = GetComponent<Animation>();
		anim.Play("Idle");
	}
	
	private void OnGamePaused()
	{	
		if(this.primaryAudio.isPlaying)
		{
			this.resumePrimaryAudio = true;
			this.primaryAudio.Pause();
		}
		
		if(this.secondaryAudio.isPlaying)
		{
			this.resumeSecondaryAudio = true;
			this.secondaryAudio.Pause();
		}
	}
	
	private void OnGameResumed()
	{	
		if(this.resumePrimaryAudio)
		{
			this.primaryAudio.Play();
			this.resumePrimaryAudio = false;
		}
		
		if(this.resumeSecondaryAudio)
		{
			this.secondaryAudio.Play();
			this.resumeSecondaryAudio = false;
		}
	}
	
	
    public void PlayHitGround()
    {
    	this.secondaryAudio.clip = this.hitGroundFX;
        this.secondaryAudio.volume = 1.0f;
        this.secondaryAudio.Play();
	}
	    
    /// <summary>
    /// Plays the strut sound 2.3 seconds after the call, on the secondary source; both
    /// PlaySteamSound and CloseHatch start this.
    /// </summary>
    IEnumerator PlayDoorDown ()
    {
        yield return new WaitForSeconds (2.3f);
        this.secondaryAudio.clip = this.strutsFX;
		this.secondaryAudio.volume = 0.5f;
        this.secondaryAudio.Play ();
        yield return null;
    }
    
    public void PlayStrutsDown ()
    {
        this.secondaryAudio.clip = this.strutsFX;
        this.secondaryAudio.volume = 0.5f;
        this.secondaryAudio.Play ();
    }
    
	public void PlaySteamSound()
	{
		StartCoroutine (PlayDoorDown ());
		this.primaryAudio.clip = this.steamFX;
		this.primaryAudio.loop = false;
		this.primaryAudio.Play ();
	}

	public void OpenHatch()
	{
		this.anim.Play("HatchDown");
		this.steamEffect.GetComponent<Renderer>().enabled=true;
		this.PlaySteamSound();
		this.steamEffect.Play();
	}

	public void CloseHatch()
	{
		this.anim.Play("HatchUp");
		StartCoroutine (this.PlayDoorDown());
	}
	
	public void EngageLandingGear()
	{
		this.anim["StrutsOut"].normalizedTime = 0.0f;		
		this.anim["StrutsOut"].speed = 0.75f;
		this.anim.Play ("StrutsOut");
		this.PlayStrutsDown ();
	}
	
	public void DetractLandingGear()
	{
		// Playing StrutsOut from its end at speed -1 runs it backwards to retract the struts.
		this.anim["StrutsOut"].normalizedTime = 1.0f;
		this.anim["StrutsOut"].speed = -1.0f;
		this.anim.Play ("StrutsOut");
	}
	
	public void StartThrusters()
	{
		this.thrusterEffect.GetComponent<Renderer>().enabled=true;
		this.thrusterEffect.Play ();
	}
	
	public void StartEngines()
	{
		enginesIsOn = true;
		this.engineEffect.enabled=true;
    	this.primaryAudio.clip = this.thrusterFX;
        this.primaryAudio.loop = true;
        this.primaryAudio.Play ();
	}
	
	/// <summary>
	/// Stop ends emission. The renderer stays on for 3 more seconds so that particles already
	/// emitted can fade before it is hidden.
	/// </summary>
	public void ShutOffThrusters()
	{
		this.thrusterEffect.Stop();
		StartCoroutine(ThrustersOff ());

	}

    IEnumerator ThrustersOff()
    {
        yield return new WaitForSeconds (3.0f);
    	this.thrusterEffect.GetComponent<Renderer>().enabled=false;		
	}
	
	public void ShutOffEngines()
	{		
		// Stops the looping engine sound, then plays the one-shot shut-off clip on the same
		// source.
		enginesIsOn = false;
		this.engineEffect.enabled=false;
    	this.primaryAudio.clip = this.thrusterFX;
    	this.primaryAudio.Stop ();
    	this.primaryAudio.clip = this.thrusterOffFX;
    	this.primaryAudio.loop = false;
        this.primaryAudio.Play ();
	}
	
	/// <summary>
	/// Casts up to 500 units along the model's local down axis. On a miss, distanceToGround keeps
	/// its previous value.
	/// </summary>
	public void CheckGroundDistanceNow()
	{
		this.ray.origin = transform.position;
		this.ray.direction = transform.up * -1;
		if (Physics.Raycast(this.ray, out this.hit, 500.0f))
		{
			Debug.DrawLine (this.ray.origin, this.hit.point, Color.cyan);
			this.distanceToGround = this.hit.distance;
		}
	}
	
	private void Update () {
		if(this.checkDistanceToGround)
		{
			this.CheckGroundDistanceNow();
		}
	}
}
