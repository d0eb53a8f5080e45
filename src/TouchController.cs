/*
 * Turns single-finger pan gestures into camera panning in map mode and into left or right moves of
 * the character elsewhere. StartUp must run first to cache references and register the recognizer.
 * Gesture callbacks fill panMovement and panDoMove, and LateUpdate turns them into movement every
 * frame.
 */
using UnityEngine;

public class TouchController: MonoBehaviour {
	
	private Game game;
	private Character character;
	private TKPanRecognizer panRecognizer;
	private Transform cam;
	private Movement blipMovement;

	public float panSpeed = 4f;
	private float panX;
	private float panY;
	private float panMovement;
	private int panDoMove;
	private Vector3 newCamPos;
	
	public void RemoveGestureRecognizers() {
		TouchKit.removeAllGestureRecognizers();
	}
	
	public void StartUp() {
		TouchKit.removeAllGestureRecognizers();
		game = GetComponent<Game>();
		cam = game.cam.transform;
		blipMovement = game.blip.GetComponent<Movement>();
		character = game.character;
		
		// create the recognizer
		panRecognizer = new TKPanRecognizer();
		// add the recognizer and callback for the recognizer firing
		TouchKit.addGestureRecognizer(panRecognizer);
		panRecognizer.maximumNumberOfTouches = 1;
		
		panRecognizer.gestureRecognizedEvent += (r) => {
			if (game.allowTouchInput && !character.halted && Input.touches.Length < 2) {
				Panning(r);
			}
		};
			
		panRecognizer.gestureCompleteEvent += r => {
			if (game.allowTouchInput) {
				PanningOver(r);
			}
		};
	}

	private void Panning(TKPanRecognizer r) {
		if (game.inMapMode) {
			panX = cam.position.x + (r.deltaTranslation.x * -1f * Time.unscaledDeltaTime * panSpeed);
			panY = cam.position.y + (r.deltaTranslation.y * -1f * Time.unscaledDeltaTime * panSpeed);
			newCamPos = new Vector3(panX, panY, cam.position.z);
			cam.position = newCamPos;
		} else {
			if (Memory.gravityDirection > 1) {
				panMovement += r.deltaTranslation.y;
			} else {
				panMovement += r.deltaTranslation.x;
			}
			// Drag adds up on the axis chosen by gravity and is clamped to ±10, and passing 9.8
			// latches a direction. A drag of +12 clamps to 10 and sets 1; a later -5 leaves 5,
			// with the direction still 1 until the gesture ends.
			panMovement = Mathf.Clamp(panMovement, -10f, 10f);
			if (panMovement > 9.8f) {
				panDoMove = 1;
			}
			if (panMovement < -9.8f) {
				panDoMove = -1;
			}
		}
	}
	
	private void PanningOver(TKPanRecognizer r) {
		panMovement = 0f;
		panDoMove = 0;
	}
	
	private void LateUpdate () {
		if (character.halted) {
			panMovement = 0f;
			panDoMove = 0;
			// The halt lifts only once every finger is up, so a touch held through the halt cannot
			// resume movement.
			if (Input.touches.Length < 1) {
				character.halted = false;
			}
		}
		if (!character.halted ) {
			if (panMovement != 0) {
				if (panDoMove > 0) {
					// Gravity directions 1 and 2 mirror the screen axis, so a positive pan moves
					// left there.
					if (Memory.gravityDirection == 1 || Memory.gravityDirection == 2) {
						blipMovement.GoLeft();
					} else {
						blipMovement.GoRight();
					}
				}
				if (panDoMove < 0) {
					if (Memory.gravityDirection == 1 || Memory.gravityDirection == 2) {
						blipMovement.GoRight();
					} else {
						blipMovement.GoLeft();
					}
				}
			} else if (game.allowTouchInput) {
				blipMovement.StopForce();
			}
		}
		
	}
}
