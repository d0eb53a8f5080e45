/*
 * Shows and hides a set of InventoryItem entries in front of the camera. Open lays the items out
 * in fixed slot positions chosen by their count and fades them in. It blocks character movement
 * and gravity changes, then after timeToOpenAndCloseInventory marks the inventory open and raises
 * OnStateChange. Close reverses this. Close(InventoryItem) hides the others first, then the chosen
 * item, and then engages that item's gear. The animating flag stops open and close from
 * overlapping. The active gear is told to Disengage, and hasActiveGear only clears when
 * UnsetActiveGearSuccess is called back.
 */
using UnityEngine;
using System.Collections;

public delegate void InventoryStateChangeHandler(bool isOpen);

public class Inventory : MonoBehaviour {
	public Game game;
	public bool isOpen;
	public InventoryItem[] items;
	public InventoryItem optionsMenu;
	private bool animating = false;
	private GameObject activeGear; // gear that will engage etc (levitator etc)
	public bool hasActiveGear = false;
	public bool allowUse = true;
	public bool allowItemUse = true;
	public float timeToOpenAndCloseInventory = 0.5f;
	private float slotDepth = 9f;
	public Character character;
	
	/// <summary>
	/// Fixed layouts for 1 to 8 items. Odd counts add a top-centre slot; three items, for example,
	/// get top centre plus upper left and right. A count of 0 returns an empty array. Above 8 no
	/// case matches and every slot stays at (0, 0, 0).
	/// </summary>
	private Vector3[] GetInventorySlots(int amount){
		
		Vector3[] slots = new Vector3[amount];
		switch(amount){
					case 1 :
						slots[0] = new Vector3(0f, 2.8606f, slotDepth);
						break;
					case 2 :
						slots[0] = new Vector3(-1.5918f, 1.5959f, slotDepth);
						slots[1] = new Vector3(1.5036f, 1.5959f, slotDepth);
						break;
					case 3 :
						slots[0] = new Vector3(0f, 2.8606f, slotDepth);
						slots[1] = new Vector3(-1.5918f, 1.5959f, slotDepth);
						slots[2] = new Vector3(1.5036f, 1.5959f, slotDepth);
						break;
					case 4 :
						slots[0] = new Vector3(-1.5918f, 1.5959f, slotDepth);
						slots[1] = new Vector3(1.5036f, 1.5959f, slotDepth);
						slots[2] = new Vector3(-1.5918f, -1.3668f, slotDepth);
						slots[3] = new Vector3(1.5036f, -1.3668f, slotDepth);
						break;
					case 5 :
						slots[0] = new Vector3(0f, 2.8606f, slotDepth);
						slots[1] = new Vector3(-1.5918f, 1.5959f, slotDepth);
						slots[2] = new Vector3(1.5036f, 1.5959f, slotDepth);
						slots[3] = new Vector3(-3.0724f, 0.10503f, slotDepth);
						slots[4] = new Vector3(2.8916f, 0.10503f, slotDepth);
						break;
					case 6 :
						slots[0] = new Vector3(-1.5918f, 1.5959f, slotDepth);
						slots[1] = new Vector3(1.5036f, 1.5959f, slotDepth);
						slots[2] = new Vector3(-3.0724f, 0.10503f, slotDepth);
						slots[3] = new Vector3(2.8916f, 0.10503f, slotDepth);
						slots[4] = new Vector3(-1.5918f, -1.3668f, slotDepth);
						slots[5] = new Vector3(1.5036f, -1.3668f, slotDepth);
						break;
					case 7 :
						slots[0] = new Vector3(0f, 2.8606f, slotDepth);
						slots[1] = new Vector3(-1.5918f, 1.5959f, slotDepth);
						slots[2] = new Vector3(1.5036f, 1.5959f, slotDepth);
						slots[3] = new Vector3(-3.0724f, 0.10503f, slotDepth);
						slots[4] = new Vector3(2.8916f, 0.10503f, slotDepth);
						slots[5] = new Vector3(-1.5918f, -1.3668f, slotDepth);
						slots[6] = new Vector3(1.5036f, -1.3668f, slotDepth);
						break;
					case 8 :
						slots[0] = new Vector3(0f, 2.8606f, slotDepth);
						slots[1] = new Vector3(-1.5918f, 1.5959f, slotDepth);
						slots[2] = new Vector3(1.5036f, 1.5959f, slotDepth);
						slots[3] = new Vector3(-3.0724f, 0.10503f, slotDepth);
						slots[4] = new Vector3(2.8916f, 0.10503f, slotDepth);
						slots[5] = new Vector3(-1.5918f, -1.3668f, slotDepth);
						slots[6] = new Vector3(1.5036f, -1.3668f, slotDepth);
						slots[7] = new Vector3(0f, -2.7279f, slotDepth);
						break;
		}
		return slots;
	}
	
	public void SetActiveGear(GameObject gear){
		activeGear = gear;
		hasActiveGear = true;
	}
	
	/// <summary>
	/// Only asks the gear to disengage. hasActiveGear stays true until the gear reports back
	/// through UnsetActiveGearSuccess.
	/// </summary>
	public void UnsetActiveGear(){
		if(hasActiveGear){
		activeGear.SendMessage("Disengage");
		
		}
	}
	
	public void UnsetActiveGearSuccess(){
		if(hasActiveGear){
			hasActiveGear = false;
		}
	}
	
	public void Open(){
		if(allowUse){
		if(!isOpen){
			if(!animating){
				animating = true;
				character.allowMovement = false; // don't allow character movement
				character.blipMovement.FacePlayer(); // turn front of the body toward the camera, not side
				Vector3[] slots = GetInventorySlots(items.Length); // get correct positions for inventory numbers based on amount of gear
				for(int i = 0; i < items.Length; i++){
					items[i].Show(slots[i]);
				}
				// The options menu is always placed at bottom centre, the same position as the
				// eighth slot.
				optionsMenu.Show(new Vector3(0f, -2.7279f, slotDepth));
				game.allowGravityChange = false; // don't allow changing gravity while inventory is open
				StartCoroutine(ExecuteOpen());
			}
		}
		}
	}

	private IEnumerator ExecuteOpen(){
		// isOpen and the event wait until the fade-in time has passed, so listeners hear about the
		// state change only once the inventory is fully open.
		yield return new WaitForSeconds(timeToOpenAndCloseInventory); // time pauses, so needs ienumerator
		isOpen = true;
		animating = false;
		if(OnStateChange != null){
			OnStateChange(isOpen);
		}
	}
	
	public void Close(){
		if(allowUse){
		if(isOpen){
			if(!animating){
				animating = true;
				for(int i = 0; i < items.Length; i++){
					items[i].Hide();
				}
				optionsMenu.Hide();
				StartCoroutine(ExecuteClose());
			}
		}
		}
	}
	
	/// <summary>
	/// Unlike Close(), this skips the allowUse, isOpen and animating checks and does not set
	/// animating.
	/// </summary>
	public void Close(InventoryItem closer){
		for(int i = 0; i < items.Length; i++){
			if(items[i] != closer) items[i].Hide();
		}
			if(closer != optionsMenu) optionsMenu.Hide();
			StartCoroutine(ExecuteCloseAndActivate(closer));
	}
	
	private IEnumerator ExecuteClose(){
		yield return new WaitForSeconds(timeToOpenAndCloseInventory); // time pauses, so needs ienumerator
		character.allowMovement = true;
		game.allowGravityChange = true;
		isOpen = false;
		animating = false;
		if(OnStateChange != null){
			OnStateChange(isOpen);
		}
	}
	
	/// <summary>
	/// The chosen item stays visible for 0.3 s before it fades. With the default timing, the gear
	/// is engaged about 0.8 s after the call, once movement and gravity changes are allowed again.
	/// </summary>
	private IEnumerator ExecuteCloseAndActivate(InventoryItem itemToActivate){
		yield return new WaitForSeconds(0.3f);
		itemToActivate.Hide();
		yield return new WaitForSeconds(timeToOpenAndCloseInventory);
		character.allowMovement = true;
		game.allowGravityChange = true;
		isOpen = false;
		animating = false;
		itemToActivate.Engage();
	}
	
	void Start () {
	}
	
	void GravityChanged(int dir){
	}
	
	#pragma warning disable 0067
	public event InventoryStateChangeHandler OnStateChange;
	
}
