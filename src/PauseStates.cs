/*
 * Snapshot store for flags that a pause or hold changes on the character and the game. SetStates
 * copies the live values in and raises OnStateSaved. ResetStates writes them back, then raises
 * OnStateReset after 0.1 seconds of scaled time, and Game turns that event into OnGameUnpaused.
 * SetStates must run before ResetStates, or field defaults are written back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseStates : MonoBehaviour {
	public bool allowMovement;	
	public bool allowGravityChange;	
	public bool isFalling;	
	public bool lockAnimation;	
	public bool isVisible;	
	public bool isKinematic;	
	public bool ignoreRayCast;	
	public bool isFrozen;	
	public int currentDirection;
	public Vector3 velocity;
	public bool allowGear;
	
	
	private Character character;
	private Game game;
	
	public delegate void GameStateSavedEventHandler();
	public delegate void GameStateResetEventHandler();
	public event GameStateSavedEventHandler OnStateSaved;
	public event GameStateResetEventHandler OnStateReset;

	
	/// <summary>
	/// Runs after Game.Awake has spawned the character, so game.character is already set.
	/// </summary>
	private void Start () {
		this.game = GameObject.Find("Game").GetComponent<Game>();
		this.character = this.game.character;
	}
	
	public void SetStates () {
		this.allowMovement = this.character.allowMovement;
		this.currentDirection = this.character.blipMovement.currentRotation;
		this.allowGravityChange = this.game.allowGravityChange;
		this.isFalling = this.character.isFalling;
		this.lockAnimation = this.character.lockAnimation;
		this.isVisible = this.character.isVisible;
		this.isKinematic = this.character.blipRigidBody.isKinematic;
		this.ignoreRayCast = this.character.ignoreRayCast;
		this.isFrozen = this.character.isFrozen;
		this.allowGear = this.game.gameMenu.allowGear;
		if (OnStateSaved != null) OnStateSaved();	
	}
	
	/// <summary>
	/// Writes the saved values back to the live character and game, in the reverse direction of
	/// SetStates.
	/// </summary>
	public void ResetStates () {
		this.character.allowMovement = this.allowMovement;
		this.game.allowGravityChange = this.allowGravityChange;
		this.game.gameMenu.AllowGear(this.allowGear);
		this.character.isFalling = this.isFalling;
		this.character.lockAnimation = this.lockAnimation;
		this.character.isVisible = this.isVisible;
		this.character.blipRigidBody.isKinematic = this.isKinematic;
		this.character.ignoreRayCast = this.ignoreRayCast;
		this.character.isFrozen = this.isFrozen;
		this.StartCoroutine (this.ExecuteReset());
	}
	
	/// <summary>
	/// Waits on scaled time, so while Time.timeScale is still near zero from Pause, the event is
	/// held back until time resumes.
	/// </summary>
	IEnumerator ExecuteReset()
	{
		yield return new WaitForSeconds (0.1f);
		if (OnStateReset != null) OnStateReset();
	}
}
