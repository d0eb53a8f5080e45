/*
 * Runs the suit selection menu. Opened refreshes every pad, and SetSelectedPad highlights the pad
 * matching the saved index. SelectPad swaps the highlight, updates the preview image and texts,
 * and enables saving only for pads with more than two parts. SaveAndClose writes the chosen index
 * to Data, then has the character's Outfit reread it before the menu closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitRoom : MonoBehaviour {

	private Game game;
	private GameMenu gameMenu;
	private string headlineDefault = "The Space Suit";
	private string descriptionDefault = "Standard intergalactic garment";
	private string[] suitHeadlines = new string[]{"Suit of Rock", "The Mojo Suit", "Suit Of The King"};
	private string[] suitDescriptions = new string[]{"Every other yellow crystal collected gets doubled!", "Keep the blues!\nActions that use blue crystals now only do so every other use. In addition, every fourth blue crystal you collect gets doubled!", "Every third crystal (any color) collected gets doubled!"};

	public OutfitRoomPad[] pads;
	public Image outfitView;
	public Button btnSaveAndClose;
	public Text txtHeadLine, txtDescription;
	private OutfitRoomPad selectedPad;
	private int amountOfPads;

	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game>();
		gameMenu = game.gameMenu;
		amountOfPads = pads.Length;
	}

	public void SetSelectedPad () {
		int index = Data.GetSelectedOutfitIndex ();
		// If no pad matches nothing is selected; if several match, the last one wins.
		for (int i = 0; i < amountOfPads; i++) {
			if (pads[i].outfitIndex == index) {
				SelectPad (pads[i]);
			}
		}
	}

	public void SelectPad (OutfitRoomPad pad) {

		// Picking the already selected pad skips the visual update but still rechecks the save
		// button below.
		if (selectedPad != pad) {
			if (selectedPad != null) {
				selectedPad.UnSelect();
			}
			pad.Select();
			selectedPad = pad;

			if (selectedPad.outfitIndex > -1) {
				// A pad with two or fewer parts shows a black image and locked text instead of its
				// suit.
				if (selectedPad.amountOfParts > 2) {
					outfitView.sprite = selectedPad.imgOutfit;
					// The pad's outfitIndex indexes both text arrays, so it must be 0, 1 or 2
					// here.
					txtHeadLine.text = suitHeadlines [selectedPad.outfitIndex];
					txtDescription.text = suitDescriptions [selectedPad.outfitIndex];
				} else {
					outfitView.sprite = selectedPad.imgBlack;
					txtHeadLine.text = "Locked";
					txtDescription.text = "Suits give you extra advantages, unlock to find out what this one does!";
				}
			} else {
				txtHeadLine.text = headlineDefault;
				txtDescription.text = descriptionDefault;
				outfitView.sprite = selectedPad.imgOutfit;
			}
		}
		if (selectedPad.amountOfParts > 2) {
			btnSaveAndClose.interactable = true;
		} else {
			btnSaveAndClose.interactable = false;
		}
	}

	public void Opened () {
		for (int i =0; i < amountOfPads; i++) {
			pads[i].UpdateData();
		}
	}

	public void Close () {
		gameMenu.CloseOutfitRoom();
	}

	public void SaveAndClose () {
		// Needs a selected pad; UpdateOutfit reads this same saved index back.
		Data.SaveSelectedOutfit (selectedPad.outfitIndex);
		game.character.outfit.UpdateOutfit ();
		gameMenu.CloseOutfitRoom();
	}
}
