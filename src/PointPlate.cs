/*
 * Shows a point sprite beside the character that drifts away and fades. Go places and rotates the
 * plate by gravity direction and starts MoveUp, which moves it for one second and starts Fade
 * about halfway through. Fade clears the sprite and parks the plate at the pool before marking it
 * ready.
 */
using UnityEngine;

public class PointPlate: MonoBehaviour {
	
	private Game game;
	private SpriteRenderer spRenderer;
	private Vector3 startPos;
	private Vector3 endPos;
	private Color clrVisible = new Color(1f, 1f, 1f, 1f);
	private Color clrFaded = new Color(1f, 1f, 1f, 0f);
	/// <summary>
	/// False from the moment Go runs until Fade has parked the plate.
	/// </summary>
	public bool ready = true;
	
	private void Start() {
		game = GameObject.Find("Game").GetComponent<Game>();
		spRenderer = GetComponent<SpriteRenderer>();	
	}
	
	public void Go(Sprite useSprite) {
		// A plate reused mid-animation drops its old rise and fade.
		StopAllCoroutines();
		ready = false;
		spRenderer.sprite = useSprite;
		
		startPos = game.character.transform.position;
		// Any other direction value leaves startPos on the character and keeps endPos from the
		// previous call.
		switch (game.currentGravityDirection) {
			// endPos is built from the already shifted startPos: a character at (2, 3) with
			// direction 0 starts at (2, 4) and ends at (2, 9).
			case 0:
				startPos = new Vector3(startPos.x, startPos.y + 1f, 0f);
				endPos = new Vector3(startPos.x, startPos.y + 5f, 0f);
				transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
				break;
			case 1:
				startPos = new Vector3(startPos.x, startPos.y - 1f, 0f);
				endPos = new Vector3(startPos.x, startPos.y - 5f, 0f);
				transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
				break;
			case 2:
				startPos = new Vector3(startPos.x + 1f, startPos.y, 0f);
				endPos = new Vector3(startPos.x + 5f, startPos.y, 0f);
				transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
				break;
			case 3:
				startPos = new Vector3(startPos.x - 1f, startPos.y, 0f);
				endPos = new Vector3(startPos.x - 5f, startPos.y, 0f);
				transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
				break;
		}
		
		spRenderer.color = clrVisible;
		
		StartCoroutine(MoveUp());
	}
	
	private System.Collections.IEnumerator MoveUp() {
		float lerpTime = 1f;
		float currentLerpTime = 0f;
		bool fadeStarted = false;
		while (currentLerpTime < lerpTime) {
			currentLerpTime += Time.deltaTime;
			if (currentLerpTime > lerpTime) {
				// Clamping the time makes the last frame land exactly on endPos.
				currentLerpTime = lerpTime;
			}
			// After about 0.49 seconds the half-second fade starts, so the move and the fade both
			// end near the one-second mark.
			if (currentLerpTime > 0.49f && !fadeStarted) {
				StartCoroutine(Fade());
				fadeStarted = true;
			}
			float perc = currentLerpTime / lerpTime;  
			transform.position = Vector3.Lerp(startPos, endPos, perc);
			yield return null;
		}
	}
	
	private System.Collections.IEnumerator Fade() {
		float lerpTime = 0.5f;
		float currentLerpTime = 0f;
		while (currentLerpTime < lerpTime) {
			currentLerpTime += Time.deltaTime;
			if (currentLerpTime > lerpTime) {
				currentLerpTime = lerpTime;
			}
			float perc = currentLerpTime / lerpTime;  
			spRenderer.color = Color.Lerp(clrVisible, clrFaded, perc);
			yield return null;
		}
		transform.position = game.pointPool.transform.position;
		ready = true;
	}
}
