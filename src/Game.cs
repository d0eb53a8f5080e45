/*
 * Central game-state hub that spawns the scene's main objects in Awake, counts components as they
 * report in, and starts play once enough have loaded. It keeps crystal counts and points, turning
 * each crystal color into a point value and refreshing the menu, and forwards sound and background
 * calls to their managers. Pause and unpause work through Time.timeScale and raise events that
 * other components, such as Liza, subscribe to. Gravity reports each finished direction change
 * through SetGravityState, which stores it in Memory and raises OnGravityChange. PauseStates saves
 * and restores flags, and its delayed reset event becomes OnGameUnpaused here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/**********************************
	Primary class for the game.
	Keeps track of the game state and is the main event host for the game.
***********************************/
public class Game : MonoBehaviour {
	[ShowOnly]public bool allowTouchInput = true;
	/// <summary>
	/// Gravity.SetGravity does nothing while this is false. Awake clears it, and only the
	/// non-start-sequence path of ComponentLoaded turns it back on.
	/// </summary>
	[ShowOnly]public bool allowGravityChange = true;
	
	public AdManager adManager;
	public bool fireStartSequence;
	public bool cheatMode;
	
	[ShowOnly]public bool isPaused;
	[ShowOnly]public int currentGravityDirection;
	[ShowOnly]public int deviceGravityDir;
	[ShowOnly]public int points;
	[ShowOnly]public int yellowCrystals;
	[ShowOnly]public int redCrystals;
	[ShowOnly]public int blueCrystals;
	[ShowOnly]public int greenCrystals;
	/// <summary>
	/// Direction 0 to 3, numbered as in Gravity, handed to Gravity.SetGravityInitial when loading
	/// finishes.
	/// </summary>
	public int initialGravityDirection;
	
	[HideInInspector]
	public PointPool pointPool;
	[HideInInspector]
	public Camera cam;
	[HideInInspector]
	public CameraController camControl;
	[HideInInspector]
	public PauseStates pauseState;
	[HideInInspector]
	public GameMenu gameMenu;
	
	[HideInInspector]
	public GameObject blip;
	/// <summary>
	/// Holds the prefab until Awake, which replaces it with the spawned instance. The blip,
	/// mainCam, backgroundCamera, vortex, grabbatonHook and gameMenus fields follow the same
	/// pattern.
	/// </summary>
	public GameObject pointHandler;
	
	[HideInInspector]
	public GameObject mainCam;
	
	[HideInInspector]
	public GameObject grabbatonHook;
	
	[HideInInspector]
	public GameObject gameMenus;
	
	[HideInInspector]
	public GameObject backgroundCamera;
	
	[HideInInspector]
	public GameObject vortex;

	[HideInInspector]
	public Gravity gravity;
	
	[HideInInspector]
	public Transform blipTransform;
	
	[HideInInspector]
	public Movement blipMovement;
	
	[HideInInspector]
	public Character character;
	
	public bool inMapMode;
	public bool inZoom;
	public int levelIndex;
	public int openLevelIndex;
	public int backgroundMaterialId;
	
	private bool overrideAllowMapZoom;
	
	/// <summary>
	/// Number of ComponentLoaded calls so far; the start-up work keys off this count.
	/// </summary>
	public int componentsLoaded;
	public int chestsOpened;
	
	/// <summary>
	/// Set by Gravity.SetGravity and cleared by SetGravityState, so it is true while a gravity
	/// change is pending.
	/// </summary>
	public bool inGravityFlux = true;
    private bool useAccelerometer;
    
	private BackgroundSettings bgSettings;
    private string levelName;
    public GameObject soundmanagerPrefab;
    private SoundManager soundManager;
    
    public SoundManager Sound
    {
        get
        {
            return soundManager;
        }
    }
    
    public bool UseAccelerometer
    {
        get
        {
            return this.useAccelerometer;
        }
    }
    
	public float mapZoomDistance = 40;
	
	public bool backgroundAnimate = true;
	public Vector2 backgroundAnimationSpeed = new Vector2(1.0f,0.0f);
	
	/// <summary>
	/// Each loading component calls this once it is ready. With fireStartSequence set, start-up
	/// runs on the ninth call; otherwise it runs on the eighth, and that path also opens the camera
	/// shutter, teleports the character in and re-enables gravity changes. Because the checks use
	/// greater-than, every later call repeats the block.
	/// </summary>
	public void ComponentLoaded()
	{
		this.componentsLoaded++;
		if (this.fireStartSequence)
		{
			if (this.componentsLoaded > 8)
			{
				this.gameMenu.UpdateCount();
				this.bgSettings.SetBackdrop(this.backgroundMaterialId,this.backgroundAnimate,this.backgroundAnimationSpeed);
				this.gravity.SetGravityInitial(this.initialGravityDirection);
				this.character.outfit.UpdateOutfit();
				this.GetComponent<TouchController>().StartUp();
				if (Memory.displayAds)				
					this.adManager.RequestInterstitial();
				StartCoroutine(FinishLoading());
			}
		}
		else
		{
			if (this.componentsLoaded > 7)
			{
	            // Cheat mode grants one crystal of each color, worth 1 + 2 + 5 + 10 = 18 points;
	            // the outfit modifier is not consulted here.
	            if (this.cheatMode)
	            {
	            	this.AddYellowCrystal(1);
	            	this.AddBlueCrystal(1);					
	            	this.AddRedCrystal(1);
	            	this.AddGreenCrystal(1);
	            }
	
				this.gameMenu.UpdateCount();    			
	    		this.bgSettings.SetBackdrop(this.backgroundMaterialId,this.backgroundAnimate,this.backgroundAnimationSpeed);
				this.character.outfit.UpdateOutfit();
				
				this.gravity.SetGravityInitial(this.initialGravityDirection);
	           	this.character.teleportBelt.SetStartTeleport(true);
	            this.GetComponent<TouchController>().StartUp();
	            this.camControl.OpenShutter();
				this.allowGravityChange = true;
				this.gameMenu.ShowInventory();
				this.gameMenu.ShowLevelInfo();
				// Forces a fresh angle check now that gravity changes are allowed, so the starting
				// gravity follows the device angle.
				this.gravity.CheckAngle(true);
				if (Memory.displayAds)				
					this.adManager.RequestInterstitial();
				StartCoroutine(FinishLoading());
			}
		}

	}
	
	/// <summary>
	/// Loads the volume settings and waits 0.4 seconds of scaled time. It then raises OnGameLoaded
	/// and, unless the start sequence is running, plays the current level's track from
	/// Data.levelInfo.
	/// </summary>
	private IEnumerator FinishLoading()
	{
		this.soundManager.LoadVolumeSettings();
		yield return new WaitForSeconds(0.4f);
       	if (this.OnGameLoaded != null) this.OnGameLoaded();
        if (!this.fireStartSequence) soundManager.PlayMusic(Data.levelInfo.track[Memory.CurrentLevelIndex]);			
	}
    
	 private void Awake ()
	 {
        this.useAccelerometer = true;
        // Reuses a SoundManager already in the scene if there is one. A spawned copy is renamed so
        // that later Find calls by that name locate it instead of spawning another.
        GameObject soundManagerObject = GameObject.Find("SoundManager");
        if (soundManagerObject != null)
            this.soundManager = soundManagerObject.GetComponent<SoundManager>();
        else
        { 
             GameObject newSoundManager = (GameObject)Instantiate(this.soundmanagerPrefab, transform.position, transform.rotation);
             newSoundManager.name = "SoundManager";
             this.soundManager = newSoundManager.GetComponent<SoundManager>();
        }

		this.allowGravityChange = false;
		
		this.pointHandler = (GameObject)Instantiate(this.pointHandler,
		                                            new Vector3(0.0f, 0.0f, -800.0f), transform.rotation);
		this.pointPool = pointHandler.GetComponent<PointPool>();
		
		this.adManager = this.GetComponent<AdManager>();
		
		// Instantiate the avatar
		this.blip = (GameObject)Instantiate(this.blip,transform.position,transform.rotation);
		this.character = this.blip.GetComponent<Character>();
		
		// Instantiate the main camera
		this.mainCam = (GameObject)Instantiate(this.mainCam, transform.position, transform.rotation);	
		this.cam = this.mainCam.GetComponent<Camera>();
		this.camControl = this.mainCam.GetComponent<CameraController>();
		
		// Instantiate the parallax background camera
		this.backgroundCamera = (GameObject)Instantiate(this.backgroundCamera,new Vector3(-300.0f,-300.0f,-300.0f), transform.rotation);
		this.vortex = (GameObject)Instantiate(this.vortex, new Vector3(-500.0f,-500.0f,-500.0f), transform.rotation);

		this.bgSettings = this.backgroundCamera.GetComponent<BackgroundSettings>();

				
		// Instantiate the grabbaton hooking mechanism
		this.grabbatonHook = (GameObject)Instantiate(this.grabbatonHook,
		                                             new Vector3(0.0f, 0.0f, -300.0f), transform.rotation);
		
		// Clear the chest counter
		this.chestsOpened = 0;

		Data.LoadLevelData();

		// Set the sleeping time, so it does not go to sleep while playing
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
        // pauseState is not assigned in this class, so it must already be set when Awake runs. Its
        // delayed reset event is routed to GameStateReset, which raises OnGameUnpaused.
        this.pauseState.OnStateReset += new PauseStates.GameStateResetEventHandler(this.GameStateReset);
  		// Time.timeScale outlives scene loads, so this clears any near-zero scale left over from
  		// Pause.
  		Time.timeScale = 1.0f;

		// The menus are spawned last and started at once. ComponentLoaded later calls into
		// gameMenu, so it must exist by then.
		this.gameMenus = (GameObject)Instantiate(this.gameMenus, new Vector3(0.0f, 0.0f, 0.0f), transform.rotation);
		this.gameMenu = this.gameMenus.GetComponent<GameMenu>();
		this.gameMenu.StartUp();
   }

    public void PlayMusic(int index)
    {
    	this.soundManager.PlayMusic(index);
    }
    
    public void LevelCompleted()
    {
    	this.soundManager.PlayMusic(2);
    }
    
    public void ChestOpened()
    {
    	this.chestsOpened++;
    }
    
    public void SetBackground(int matId, bool animate, Vector2 speed)
    {
    	this.bgSettings.SetBackdrop(matId,animate,speed);
    }
    
	// Map Mode
	public delegate void MapModeChangedEventHandler(bool inMapMode);
	public event MapModeChangedEventHandler OnMapModeChange;

	// Game loaded
	public delegate void GameLoadedEventHandler();
	public event GameLoadedEventHandler OnGameLoaded;
	
	// Gravity change
	public delegate void GravityChangedEventHandler(int dir);
	public event GravityChangedEventHandler OnGravityChange;

	// Paused Game
	public delegate void GamePausedEventHandler();
	public event GamePausedEventHandler OnGamePaused;
	
	// Unpaused Game
	public delegate void GameUnpausedEventHandler();
	public event GameUnpausedEventHandler OnGameUnpaused;

    /// <summary>
    /// Moves the camera to the map view and notifies listeners. No AllowMapZoom check is made here,
    /// so callers decide whether the move is allowed.
    /// </summary>
    public void EnterMapMode()
    {
        camControl.MoveToMapMode();
        if (OnMapModeChange != null) OnMapModeChange(true);
    }
    
    public void ExitMapMode()
    {
        camControl.MoveToGameMode();
        if (OnMapModeChange != null) OnMapModeChange(false);
    }
    
   	public bool OverrideAllowMapZoom
    {
    	get { return this.overrideAllowMapZoom; }
    	set { this.overrideAllowMapZoom = value; }
    }
    
    public void AllowInventory(bool allow)
    {
    	if (!allow) this.gameMenu.HideInventory(); else this.gameMenu.ShowInventory();
    }
    
    /// <summary>
    /// Zoom is allowed when the character can move and is neither frozen nor falling; otherwise
    /// only the override flag can allow it.
    /// </summary>
    public bool AllowMapZoom()
    {
    	if (this.character.allowMovement && !this.character.isFrozen && !this.character.isFalling) return true;
    	if (this.overrideAllowMapZoom == true) return true;
    	return false;
    }
    
    public void AddPoints(int amount)
    {
    	this.points+=amount;
    }
    
    public void RemovePoints(int amount)
    {
    	this.points-=amount;
    }
    
    /// <summary>
    /// Unknown color strings are ignored. Yellow, blue and red amounts come from the outfit's add
    /// modifier, while green always adds exactly one.
    /// </summary>
    public void AddCrystal(string color)
    {
        switch(color)
        {
            case "yellow":
            	this.AddYellowCrystal(this.character.outfit.CheckModifier(color, "add"));
            	break;
            case "blue":
            	this.AddBlueCrystal(this.character.outfit.CheckModifier(color, "add"));
            	break;
            case "red":
            	this.AddRedCrystal(this.character.outfit.CheckModifier(color, "add"));
            	break;
            case "green":
            	this.AddGreenCrystal(1);
            	break;
        }
    }
    
    /// <summary>
    /// Points scale by color: yellow 1, blue 2 and red 5 per crystal, so AddRedCrystal(3) adds 15
    /// points. Each call shows a floating point marker and refreshes the menu count.
    /// </summary>
    public void AddYellowCrystal(int amount)
    {
        this.yellowCrystals+=amount;
        this.AddPoints(1*amount);
        this.pointPool.ShowPoint("yellow", amount);
        this.gameMenu.UpdateCount();
    }
    
    public void AddBlueCrystal(int amount)
    {
        this.blueCrystals+=amount;        
        this.AddPoints(2*amount);
        this.pointPool.ShowPoint("blue", amount);
        this.gameMenu.UpdateCount();
    }
    
    public void AddRedCrystal(int amount)
    {
        this.redCrystals+=amount;
        this.AddPoints(5*amount);
        this.pointPool.ShowPoint("red", amount);
        this.gameMenu.UpdateCount();
    }
    
    /// <summary>
    /// Unlike the other colors, this adds a flat 10 points however many crystals arrive, and the
    /// menu count is not refreshed here.
    /// </summary>
    public void AddGreenCrystal(int amount)
    {
        this.greenCrystals+=amount;
        this.pointPool.ShowPoint("green", amount);
        this.AddPoints(10);
    }
    
        
    /// <summary>
    /// In cheat mode nothing is spent. Otherwise the passed amount is replaced by the outfit's use
    /// modifier, which sets both the crystals removed and the points lost: with a modifier of 2,
    /// two yellow crystals and 2 points go. Counts are not clamped and can drop below zero.
    /// </summary>
    public void UseYellowCrystal(int amount)
    {
        if(!this.cheatMode)
        {
        	amount = this.character.outfit.CheckModifier("yellow", "use");
            this.yellowCrystals-=amount;
            this.pointPool.ShowPoint("yellow", amount*-1);
            this.RemovePoints(1*amount);
            this.gameMenu.UpdateCount();
        }
    }
    
    /// <summary>
    /// Same as UseYellowCrystal, at 2 points per blue crystal.
    /// </summary>
    public void UseBlueCrystal(int amount)
    {
        if(!this.cheatMode)
        {
        	amount = this.character.outfit.CheckModifier("blue", "use");
            this.blueCrystals-=amount;
            this.pointPool.ShowPoint("blue", amount*-1);
            this.RemovePoints(2*amount);
            this.gameMenu.UpdateCount();
        }
    }
    
    /// <summary>
    /// Subtracts the full amount and its 5 points a crystal, but always shows -1.
    /// </summary>
    public void UseRedCrystal(int amount)
    {
        if(!this.cheatMode)
        {
            this.redCrystals-=amount;
            this.pointPool.ShowPoint("red", -1);
            this.RemovePoints(5*amount);
            this.gameMenu.UpdateCount();
        }
    }
    
    /// <summary>
    /// Snapshots character and game flags in PauseStates; ResetState restores them later.
    /// </summary>
    public void SaveState()
    {
    	this.pauseState.SetStates();
    }
    
    /// <summary>
    /// Restores the snapshot. OnGameUnpaused follows about 0.1 seconds later through
    /// GameStateReset.
    /// </summary>
    public void ResetState()
    {
    	this.pauseState.ResetStates();
    }
    
    public void GameStateReset()
    {
    	if (OnGameUnpaused != null) OnGameUnpaused();
    }
    
    public void Hold()
    {   	
    	this.character.Freeze();	
    }
    
    /// <summary>
    /// Removes itself from OnStateSaved so it handles a single save, then blocks gravity changes
    /// for the hold.
    /// </summary>
    public void GameStateSavedBeforeHold()
    {
    	this.pauseState.OnStateSaved -= new PauseStates.GameStateSavedEventHandler(this.GameStateSavedBeforeHold);	
    	this.allowGravityChange = false;
    }
    
    public void FreeHold()
    {    	
    	this.character.Unfreeze();
    }
    
    /// <summary>
    /// Coroutines that wait on scaled time, such as Gravity's 0.5 second delay, effectively stall
    /// until Unpause restores the scale.
    /// </summary>
    public void Pause()
    {	
        //! this time scale is used to create a pause.
		Time.timeScale = 0.00001f;
        this.isPaused = true;
		if (OnGamePaused != null) OnGamePaused();		
    }
    
    /// <summary>
    /// Reapplies the direction stored in Memory, raising OnGravityChange, before time resumes and
    /// OnGameUnpaused fires.
    /// </summary>
    public void Unpause()
    {
        this.isPaused = false;
        this.SetGravityState();
        //! Removes pause.
		Time.timeScale = 1.0f;
		if (OnGameUnpaused != null) OnGameUnpaused();
    }
    
    public void SetGravityState()
    {
    	this.SetGravityState(Memory.gravityDirection);
    }
    
    /// <summary>
    /// Every finished gravity change lands here. The direction is kept both on this object and in
    /// the static Memory so it survives scene loads. inGravityFlux is cleared to end the
    /// transition, and OnGravityChange listeners such as InventoryCameraController rotate to match.
    /// </summary>
    public void SetGravityState(int value)
    {
    	this.currentGravityDirection = value;
    	Memory.gravityDirection = value;
    	this.inGravityFlux = false;
        if (OnGravityChange != null) OnGravityChange(value);    	
    }
}
