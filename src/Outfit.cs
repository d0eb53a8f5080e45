/*
 * Applies the saved suit's material to the character and its accessory renderers, and turns
 * crystal events into multipliers. UpdateOutfit reads the saved index from Data, swaps materials,
 * stores the index and refreshes the collar, glasses and hat flags. CheckModifier uses that index
 * to pick a per-suit rule whose counters persist across calls. Accessory slots 0 to 2 follow the
 * suit, while slots 3 to 5 are toggled separately for the hook shooter and the two boot types.
 */
using UnityEngine;

public class Outfit : MonoBehaviour {

	public Material defaultOutfit;
	public Material[] outfits;
	public SkinnedMeshRenderer characterMesh;
	public SkinnedMeshRenderer[] accessories;

	/// <summary>
	/// Per-suit step counters, zeroed in Start; the suit rules read and write only slots 0, 1 and
	/// 2.
	/// </summary>
	private int[] outfitStepAdd = new int [30];
	private int[] outfitStepUse = new int [30];
	/// <summary>
	/// Stays 0 until UpdateOutfit runs; -1 stands for the default suit with no bonuses.
	/// </summary>
	private int currentOutfitIndex;

	private bool useCollar; // spikecollar index 0
	private bool useGlasses; // zorglasses index 1
	private bool useHat; // zorhat index 2

	private Game game;
	private Character character;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		character = game.character;
		for (int i = 0; i < 30; i++) {
			outfitStepAdd[i] = 0;
			outfitStepUse[i] = 0;
		}
	}

	/// <summary>
	/// For "add" a result of 2 means the crystal counts double; for any other action 0 means the
	/// use is free. An index with no matching case returns 1.
	/// </summary>
	public int CheckModifier (string crystalColor, string action) {
		int mod = 1;
		if (action == "add") {
			switch (currentOutfitIndex) {
			case 0 : mod = OutfitMod_0 (crystalColor, action); break; // every second yellow is doubled
			case 1 : mod = OutfitMod_1 (crystalColor, action); break; // every fourth blue is doubled
			case 2 : mod = OutfitMod_2 (crystalColor, action); break; // every third is doubled
			case -1 : mod = 1; break;
			}
		} else { 
			switch (currentOutfitIndex) {
			case 0 : mod = OutfitMod_0 (crystalColor, action); break;
			case 1 : mod = OutfitMod_1 (crystalColor, action); break;// every second use is free
			case 2 : mod = OutfitMod_2 (crystalColor, action); break; 
			case -1 : mod = 1; break;
			}
		}
		return mod;
	}

	private int OutfitMod_0 (string crystalColor, string action){
		int mod = 1;
		if (action == "add") {
			if (crystalColor == "yellow") {
				// Example: first yellow moves the counter from 0 to 1 and returns 1; the second
				// returns 2 and resets it.
				if (outfitStepAdd[0] == 1) {
					mod ++;
					outfitStepAdd[0] = 0;
				}else{
					outfitStepAdd[0]++;
				}
			}
		}
		return mod;
	}

	private int OutfitMod_1 (string crystalColor, string action){
		int mod = 1;
		if (action == "add") {
			if (crystalColor == "blue") {
				// Counter runs 0, 1, 2 on the first three blues; the fourth returns 2 and resets.
				if (outfitStepAdd[1] == 3) {
					mod ++;
					outfitStepAdd[1] = 0;
				}else{
					outfitStepAdd[1]++;
				}
			}
		} else {
			if (crystalColor == "blue") {
				// First blue use moves the counter to 1 and returns 1; the second returns 0 and
				// resets.
				if (outfitStepUse[1] == 1) {
					mod = 0;
					outfitStepUse[1] = 0;
				}else{
					outfitStepUse[1]++;
				}
			}
		}
		return mod;
	}

	private int OutfitMod_2 (string crystalColor, string action){
		int mod = 1;
		if (action == "add") {
			// Color is ignored, so every third crystal of any kind returns 2.
			if (outfitStepAdd[2] == 2) {
				mod ++;
				outfitStepAdd[2] = 0;
			}else{
				outfitStepAdd[2]++;
			}
		}
		return mod;
	}

	public void UpdateOutfit () {
		int index = Data.GetSelectedOutfitIndex ();
		// With a negative index only the body material changes; accessory materials stay as they
		// were.
		if (index < 0) {
			characterMesh.sharedMaterial = defaultOutfit;
		} else {
			characterMesh.sharedMaterial = outfits [index];
			accessories[0].sharedMaterial = outfits [index];
			accessories[1].sharedMaterial = outfits [index];
			accessories[2].sharedMaterial = outfits [index];
		}
		currentOutfitIndex = index;
		UpdateOutfitAccessories ();
	}

	public void ShowHookShooter () {
		character.audioFX.PlaySecondary (4);
		accessories [3].enabled = true;
	}

	public void ShowGrabbatonBoots () {
		accessories [4].enabled = true;	
	}	

	public void ShowAntiGravGrabbatonBoots () {
		accessories [5].enabled = true;
	}

	public void HideHookShooter () {
		accessories [3].enabled = false;
	}	

	public void HideGrabbatonBoots () {
		accessories [4].enabled = false;	
	}	
	
	public void HideAntiGravGrabbatonBoots () {
		accessories [5].enabled = false;
	}

	public void UpdateOutfitAccessories () {
		// Index 2 has no case here, so the flags keep their earlier values.
		switch (currentOutfitIndex) {
			case -1 : useCollar = false;	useGlasses = false;	useHat = false; break;
			case 0 : useCollar = true;	useGlasses = false;	useHat = false; break;
			case 1 : useCollar = false;	useGlasses = true;	useHat = true; break;
		}
		SetOutfitAccessories ();	
	}

	public void HideAccessories () {
		accessories [0].enabled = false;	
		accessories [1].enabled = false;	
		accessories [2].enabled = false;	
	}
	
	/// <summary>
	/// Restores the suit's accessories from the stored flags without recomputing them, undoing
	/// HideAccessories.
	/// </summary>
	public void ShowAccessories () {
		accessories [0].enabled = useCollar;	
		accessories [1].enabled = useGlasses;	
		accessories [2].enabled = useHat;	
	}

	public void SetOutfitAccessories () {
		accessories [0].enabled = useCollar;	
		accessories [1].enabled = useGlasses;	
		accessories [2].enabled = useHat;		
	}
}
