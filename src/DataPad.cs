/*
 * Represents a pickup for one part of an outfit. CanCollect reports whether this part is still
 * missing and lights the parts already saved. Engage plays audio, blinks the part's display, saves
 * the part through Data and then tells the game menu.
 */
using UnityEngine;
using System.Collections;

public class DataPad : MonoBehaviour {
	public MeshRenderer[] partsRenderer;
	public int outfitId;
	public int partsIndex;
	public AudioSource primaryAudio;
	private Vector2 uvOffsetOff = new Vector2(1f, 1f);
	private Vector2 uvOffsetOn = new Vector2(1.24f, 1f);
	
	public bool CanCollect() {
		if (Data.GotOutfitPart (outfitId, partsIndex)) {
			return false;
		} else {
			// Assumes three parts per outfit, each shown by one entry of partsRenderer.
			for(int i = 0; i < 3; i++) {
				if (Data.GotOutfitPart(outfitId, i)) {
					SetPartOn(i);
				}
			}
			return true;
		}
	}

	public void Engage () {
		primaryAudio.Play ();
		StartCoroutine (SwitchOn ());
	}

	private void SetPartOn(int partIndex) {
		partsRenderer [partIndex].materials[0].SetTextureOffset("_MainTex", uvOffsetOn);
	}
	
	private IEnumerator SwitchOn() {
		int blinkTimes = 10;
		float blinkRate = 0.2f;
		int iterator = 0;
		while (iterator < blinkTimes) {
			partsRenderer[partsIndex].materials[0].SetTextureOffset( "_MainTex", uvOffsetOn );
			yield return new WaitForSeconds(blinkRate);
			partsRenderer[partsIndex].materials[0].SetTextureOffset( "_MainTex", uvOffsetOff );
			yield return new WaitForSeconds(blinkRate);
			// blinkTimes / 3 is integer 3, so iterations 0 to 4 wait 0.2 s per half and later ones
			// halve each time, ending at 0.00625 s.
			if (iterator > blinkTimes / 3) {
				blinkRate /= 2.0f;
			}
			iterator++;
		}
		partsRenderer[partsIndex].materials[0].SetTextureOffset( "_MainTex", uvOffsetOn );
		Data.SaveOutfit (outfitId, partsIndex);
		yield return new WaitForSeconds(1f);
		Game game = GameObject.Find ("Game").GetComponent<Game>();
		game.gameMenu.OutfitAdded ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
