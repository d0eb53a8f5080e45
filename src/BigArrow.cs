using UnityEngine;

public class BigArrow : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Clears the current hint shown through the blip's hint system when the hidden treasure opens.
	/// </summary>
	public void HiddenTreasureOpen() {
		GameObject go = GameObject.Find ("Game");
		Game game = go.GetComponent<Game>();
		HintSystem hint = game.blip.GetComponentInChildren<HintSystem>();
		hint.KillCurrent ();
	}
}
