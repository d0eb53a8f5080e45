/*
 * Hands point sprites out to a fixed set of plates in turn, picking each sprite by colour and
 * amount.
 */
using UnityEngine;

public class PointPool: MonoBehaviour {
	
	private Game game;
	public PointPlate[] pointPlates;
	private int amountOfPlates;	
	public Sprite[] yellowSprites;
	public Sprite[] blueSprites;
	public Sprite[] redSprites;
	public Sprite greenSprite;
	private int currentPoint;
	
	private void Start() {
		amountOfPlates = pointPlates.Length;
		game = GameObject.Find("Game").GetComponent<Game>();
		game.ComponentLoaded();
	}
	
	private Sprite GetSprite(string color, int amount) {
		// Amounts index from slot 1, so amount 0 uses each array's second sprite; an unknown
		// colour falls back to greenSprite.
		amount++;
		Sprite returnSprite = greenSprite;
		switch (color) {
			case "yellow":
				returnSprite = yellowSprites[amount];
				break;
			case "blue":
				returnSprite = blueSprites[amount];
				break;
			case "red":
				returnSprite = redSprites[amount];
				break;
			case "green":
				returnSprite = greenSprite;
				break;
		}
		return returnSprite;
	}
	
	public void ShowPoint(string color, int amount) {
		// The index is incremented before use, so with 3 plates the order runs 1, 2, 0, 1, with no
		// check of ready.
		currentPoint++;
		if (currentPoint >= amountOfPlates) {
			currentPoint = 0;
		}
		pointPlates[currentPoint].Go(GetSprite(color, amount));		
	}
}
