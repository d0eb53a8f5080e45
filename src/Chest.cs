/*
 * Runs the chest-opening sequence once its indicator is touched. It freezes the character, blocks
 * gravity changes, animates the lid and hands over the green crystal. After about 4.3 seconds it
 * either opens the level's portal or, on a world's last level, messages the EndSequence object.
 */
using UnityEngine;
using System.Collections;

public class Chest : MonoBehaviour {
	private Game game;
	private GreenCrystal crystal;
	private Portal portal;
	private Character character;
	private Animation anim;
	private bool triggered = false;
	public int numOfChests = 1;
	public bool isLastLevelOfWorld;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animation>();
		game = GameObject.Find ("Game").GetComponent<Game>();
		character = game.character;
		crystal = GetComponentInChildren<GreenCrystal>();
		if (!isLastLevelOfWorld) {
			// Portal is looked up only outside a world's last level, so a scene whose chest is not
			// flagged must contain an object named Portal.
			portal = GameObject.Find ("Portal").GetComponent<Portal>();
		}
	}

	public void IndicatorTouched() {
		if (!triggered) {
			triggered = true;
			character.Freeze ();
			game.allowGravityChange = false;
			StartCoroutine (OpenChest ());
		}
	}

	/// <summary>
	/// Open skips the triggered guard and the freeze, so repeated calls replay the sequence.
	/// </summary>
	public void Open() {
		StartCoroutine (OpenChest ());
	}

	private IEnumerator OpenChest() {
		game.ChestOpened();
		game.gameMenu.AllowUse(false);

		anim.Play ("OpenLid");
		game.character.audioFX.PlayThird(19);
		yield return new WaitForSeconds(0.8f);
		crystal.Take ();

		yield return new WaitForSeconds(1.5f);
		game.character.audioFX.PlayThird(18);

		yield return new WaitForSeconds (2f);
		if (isLastLevelOfWorld && game.chestsOpened == numOfChests) {
			GameObject.Find ("EndSequence").SendMessage ("LizaOpenHatch");
		}
		else if (isLastLevelOfWorld) {
			GameObject.Find ("EndSequence").SendMessage("ShowLiza");
		}
		else {
			portal.Open(numOfChests);
		}
	}
}
