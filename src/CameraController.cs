/*
 * Makes the camera trail the character's body at an offset (xMod, yMod, distanceZ plus extraZoom),
 * reapplied in LateUpdate while followTarget is true. Gravity changes swap those offsets and ease
 * distanceZ to a new depth. A set of coroutines takes the camera over by clearing followTarget:
 * glides, the portal tour, the vortex and void jumps, and the map zoom. ResumeFollow and the
 * return from map mode set followTarget back to true. Most transitions advance a 0..1 progress
 * value by deltaTime times a rate, so a rate of r lasts about 1/r seconds, and the clamping Lerp
 * lands exactly on the end value. Start needs a GameObject named "Game" and subscribes to its
 * gravity event.
 */
using UnityEngine;
using System.Collections;

// Offsets player so we can see the upcoming level

public class CameraController : MonoBehaviour {
	
	public void TurnOff(){
		this.GetComponent<Camera>().enabled = false;
	}
	
	public void TurnOn(){
		this.GetComponent<Camera>().enabled = true;
	}
	
	private Game game;
	private Transform blip; // default target
	private Character character;
	public bool followTarget = true;
	/// <summary>
	/// Start overwrites this with zDistanceWide (-16), so an Inspector value only lasts until then.
	/// </summary>
	public float distanceZ = -25f;
	private float zDistanceWide = -16f;
	private float yModWide = 2f;
	private float zDistanceTall = -18f;
	private float xModTall = 3f;
	private float yMod = 2f;
	public Transform shutter;
	public Transform[] treasureTargets;
	
	private Quaternion currentRotation;
	private Vector3 currentEuler;
	private Vector3 cameraTargetPos;
	private Vector3 targetAngleVector;
	private bool allowGearBeforeMapZoom;
	private float extraZoom;
	
	/// <summary>
	/// xModWide and yModTall are never assigned in this class, so they stay 0. The wide modes
	/// therefore have no horizontal offset and the tall modes no vertical one.
	/// </summary>
	private float xModWide;
	private float yModTall;
	private float xMod;
	
	public float yModification {
			get { return yMod; }
	}

	public float xModification {
			get { return xMod; }
	}
	

	private float distance;
	private float timeStep;
	
	/// <summary>
	/// The shutter starts at local z 2, the same spot CloseShutter uses. OpenShutter moves it to z
	/// -2.
	/// </summary>
	void Awake(){
		shutter.localPosition = new Vector3(0f, 0f, 2f);
	}

	public void OpenShutter(){
		shutter.localPosition = new Vector3(0f, 0f, -2f);
	}

	public void CloseShutter(){
		shutter.localPosition = new Vector3(0f, 0f, 2f);
	}

	void Start(){
		// game.character must already be set when this runs. ComponentLoaded is called last, after
		// the offsets and the event subscription are in place.
		game = GameObject.Find("Game").GetComponent<Game>();
		character = game.character;
		blip = character.blipBody;
		game.OnGravityChange += new Game.GravityChangedEventHandler(GravityChanged); // add delegate to listener
		distanceZ = zDistanceWide;
		yMod = yModWide;
		xMod = xModWide;
		game.ComponentLoaded();
	}
	
	public void SetExtraZDistance(float newValue){
		StartCoroutine(SetEZD(newValue));
	}
	
	/// <summary>
	/// Progress advances at 2 per second, so extraZoom reaches its target in about 0.5 s. Starting
	/// from the current extraZoom lets a new call begin wherever a previous one left off.
	/// </summary>
	private IEnumerator SetEZD(float targetEZD){
		float currentEZD = extraZoom;
				float distance = 0f;
				float timeToExecute = 2f;
				while(distance <= 1f){
					distance += Time.deltaTime * timeToExecute;
				extraZoom = Mathf.Lerp(currentEZD, targetEZD, distance);
				yield return null;
				}
	}
	
	/// <summary>
	/// Directions 0 and 1 use the wide offsets with opposite signs, and 2 and 3 use the tall ones
	/// with the tall depth. With direction 3, xMod becomes -3, yMod becomes 0 and the depth eases
	/// to -18. Without the accelerometer, the camera roll becomes 0, -180, -90 or 90 degrees; with
	/// it, the roll is 0 in every case. Any other value keeps the old offsets but still eases the
	/// depth back to zDistanceWide.
	/// </summary>
	public void GravityChanged(int whichDir){
		float zDistance = zDistanceWide;
		switch(whichDir){
			case 0 :
				if(game.UseAccelerometer){
				currentEuler = new Vector3(0f, 0f, 0f);
				}
				else{
					currentEuler = new Vector3(0f, 0f, 0f);
				}
				yMod = yModWide;
				xMod = xModWide;
				break;
			case 1 :
				if(game.UseAccelerometer){
				currentEuler = new Vector3(0f, 0f, 0f);
				}
				else{
					currentEuler = new Vector3(0f, 0f, -180f);
				}
				yMod = yModWide * -1f;
				xMod = xModWide * -1f;
				break;
			case 2 :
				if(game.UseAccelerometer){
				currentEuler = new Vector3(0f, 0f, 0f);
				}
				else{
					currentEuler = new Vector3(0f, 0f, -90f);
				}
				yMod = yModTall;
				xMod = xModTall;
				zDistance = zDistanceTall;
				break;
			case 3 :
				if(game.UseAccelerometer){
				currentEuler = new Vector3(0f, 0f, 0f);
				}
				else{
					currentEuler = new Vector3(0f, 0f, 90f);
				}
				yMod = yModTall * -1f;
				xMod = xModTall * -1f;
				zDistance = zDistanceTall;
				break;
			default:break;
		}
		currentRotation = Quaternion.Euler(currentEuler);
		if(game.UseAccelerometer){
		// distanceZ is eased to the chosen depth over about one second.
		StartCoroutine(SetZoomDistanceZ(zDistance));
		}
		else{
			StartCoroutine(SetZoomDistanceZ(zDistance));
		}
	}
	
	public void GlideToPos(Vector3 posEnd, float timeToGlide, float delay){
		StartCoroutine(ExecuteGlideToPos(posEnd, timeToGlide, delay));
	}

	/// <summary>
	/// The start position is captured before the delay, so any movement during the delay is
	/// overwritten on the first frame. A timeToGlide of 0 makes the rate infinite and the camera
	/// snaps to posEnd. followTarget is left untouched, so while following is on, LateUpdate
	/// overwrites the glide every frame.
	/// </summary>
	private IEnumerator ExecuteGlideToPos(Vector3 posEnd, float timeToGlide, float delay){
		Vector3 posStart = this.transform.position;
		float timeToExecute = 1f / timeToGlide;
		float distance = 0f;
		if(delay > 0f) yield return new WaitForSeconds(delay);
		while(distance <= 1f){
			distance += Time.deltaTime * timeToExecute;
			this.transform.position = Vector3.Lerp(posStart, posEnd, distance);
			yield return null;
		}
	}

	/// <summary>
	/// Starts from the camera's current position and rotation.
	/// </summary>
	public void Glide(Vector3 posEnd, Quaternion rotEnd, float timeToGlide){
		Vector3 posStart = this.transform.position;
		Quaternion rotStart = this.transform.rotation;
		StartCoroutine(ExecuteGlide(posStart, posEnd, rotStart, rotEnd, timeToGlide));
	}

	public void Glide(Vector3 posStart, Vector3 posEnd, Quaternion rotStart, Quaternion rotEnd, float timeToGlide){
		StartCoroutine(ExecuteGlide(posStart, posEnd, rotStart, rotEnd, timeToGlide));
	}
		
		/// <summary>
		/// Following is switched off here and not restored. ResumeFollow is what turns it back on.
		/// </summary>
		private IEnumerator ExecuteGlide(Vector3 posStart, Vector3 posEnd, Quaternion rotStart, Quaternion rotEnd, float timeToGlide){
		followTarget = false;
		float timeToExecute = 1f / timeToGlide;
		float distance = 0f;
		while(distance <= 1f){
			distance += Time.deltaTime * timeToExecute;
			this.transform.position = Vector3.Lerp(posStart, posEnd, distance);
			this.transform.rotation = Quaternion.Lerp(rotStart, rotEnd, distance);
			yield return null;
		}
	}
	
	/// <summary>
	/// Map zoom stays disabled until MoveToPortalExecute finishes.
	/// </summary>
	public void MoveToPortal(Transform target1, Transform target2, float stayAtPortalForTime){
		game.gameMenu.AllowMapZoom(false); // don't allow map zoom during
		followTarget = false;
		StartCoroutine(MoveToPortalExecute(target1, target2, stayAtPortalForTime));
	}
	
	// just go right away, don't need to see that to light it up
	public void MoveToVortex(){
		followTarget = false;
		Transform target = game.vortex.GetComponent<Vortex>().camTarget;
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
	
	// For showing victory, going to void
	public void MoveToVoid(){
		followTarget = false;
		this.transform.position = new Vector3(0f, 0f, 800f);
		this.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
	}
	
// actually glide to portal target
	private IEnumerator MoveToPortalExecute(Transform portalTarget1, Transform portalTarget2, float stayAtPortalForTime){
		
		// Four legs of about one second each: move to target1; move to target2 while turning to
		// its rotation; wait stayAtPortalForTime; move back to target1 while turning to target1's
		// rotation; then return to the original pose. The total is about 4 s plus the wait. At the
		// end it restores following and map zoom, unfreezes the character and re-allows gravity
		// changes.
		Vector3 cameraOrigPos = this.transform.position;
		Quaternion cameraOrigRot = this.transform.rotation;
		Vector3 cameraFromPos = this.transform.position;
		Quaternion cameraFromRot = this.transform.rotation;
		Quaternion cameraToRot = portalTarget2.rotation;
		float rate = 1f;
		float distance = 0f;
		while(distance <= 1f){
			distance += Time.deltaTime * rate;
			this.transform.position = Vector3.Lerp(cameraFromPos, portalTarget1.position, distance);
			yield return null;
		}
		cameraFromPos = this.transform.position;
		distance = 0f;
		while(distance <= 1f){
			distance += Time.deltaTime * rate;
			this.transform.position = Vector3.Lerp(cameraFromPos, portalTarget2.position, distance);
			transform.rotation = Quaternion.Lerp(cameraFromRot, cameraToRot, distance);
			yield return null;
		}
		yield return new WaitForSeconds(stayAtPortalForTime);
		cameraFromPos = this.transform.position;
		cameraFromRot = this.transform.rotation;
		cameraToRot = portalTarget1.rotation;
		distance = 0f;
		while(distance <= 1f){
			distance += Time.deltaTime * rate;
			this.transform.position = Vector3.Lerp(cameraFromPos, portalTarget1.position, distance);
			transform.rotation = Quaternion.Lerp(cameraFromRot, cameraToRot, distance);
			yield return null;
		}
		cameraFromPos = this.transform.position;
		distance = 0f;
		while(distance <= 1f){
			distance += Time.deltaTime * rate;
			this.transform.position = Vector3.Lerp(cameraFromPos, cameraOrigPos, distance);
			// Starting the rotation from cameraToRot matches the current rotation, because the
			// previous leg ended there.
			this.transform.rotation = Quaternion.Lerp(cameraToRot, cameraOrigRot, distance);
			yield return null;
		}
		followTarget = true;
		game.gameMenu.AllowMapZoom(true);
		character.Unfreeze();
		game.allowGravityChange = true;
	}
	
	
	public void ResumeFollow(float timeToResume){
		StartCoroutine( ResetCamera(timeToResume) );
	}
	
	/// <summary>
	/// Rate 1 gives about one second. A newer call does not stop an older one, so both keep writing
	/// distanceZ until each finishes.
	/// </summary>
	private IEnumerator SetZoomDistanceZ(float newDistance){
		float timePos = 0f;
		float rate = 1f;
		float oldDistance = distanceZ;
		while(timePos <= 1f){
			timePos += Time.deltaTime * rate;
			distanceZ = Mathf.Lerp(oldDistance, newDistance, timePos);
			yield return null;
		}
	}
	
	/// <summary>
	/// The target is recomputed each frame because the body keeps moving. The final assignments
	/// snap the camera to the last target and to identity rotation, the same target LateUpdate
	/// follows.
	/// </summary>
	private IEnumerator ResetCamera(float timeToReset){
		cameraTargetPos = new Vector3(blip.position.x + xMod, blip.position.y + yMod, blip.position.z + distanceZ + extraZoom);
		Vector3 cameraFromPos = this.transform.position;
		Quaternion cameraFromRot = this.transform.rotation;
		Quaternion cameraTargetRot = Quaternion.Euler(new Vector3(0f, 0f, 0f));
		// timeToReset is the duration in seconds; 0.5 gives a rate of 2.
		float rate = 1f / timeToReset;
		float distance = 0f;
		while(distance <= 1f){
			distance += Time.deltaTime * rate;
			cameraTargetPos = new Vector3(blip.position.x + xMod, blip.position.y + yMod, blip.position.z + distanceZ + extraZoom);
			this.transform.position = Vector3.Lerp(cameraFromPos, cameraTargetPos, distance);
			this.transform.rotation = Quaternion.Lerp(cameraFromRot, cameraTargetRot, distance);
			yield return null;
		}
		this.transform.position = cameraTargetPos;
		this.transform.rotation = cameraTargetRot;
		// From here LateUpdate takes over, using the same target, so there is no jump.
		followTarget = true;
	}
	
	private IEnumerator SetRotation(){
		
		distance = 0f;
		timeStep = 0.01f;
		Quaternion fromRotation = this.transform.rotation;
		while(distance < 0.98f){
			distance = distance + 0.08f;
			this.transform.rotation = Quaternion.Slerp(fromRotation, currentRotation, distance);
			yield return new WaitForSeconds(timeStep);
		}
		distance = 1;
	}
	
	public void MoveToMapMode(){
		// inZoom marks the transition in progress. The current gear permission is saved so that
		// MoveToGame can restore it.
		game.inZoom = true;
		followTarget = false;
		game.Pause();
		allowGearBeforeMapZoom = game.gameMenu.allowGear;
		game.gameMenu.AllowGear(false);
		game.gameMenu.AllowMapZoom(false);
		StartCoroutine(MoveToMap());
	}
	
	/// <summary>
	/// This uses unscaledDeltaTime, so the zoom still advances while the game is paused.
	/// </summary>
	private IEnumerator MoveToMap () {
			float zoomSpeed = 1f;
			float distance = 0f;
			// The map view sits straight over the body's x and y at an absolute z of
			// -mapZoomDistance, not at a depth relative to the body.
			float zoomPos = game.mapZoomDistance * -1f;
			Vector3 origPos = this.transform.position;
			Vector3 newPosition = new Vector3(blip.position.x, blip.position.y, zoomPos);
		
			while(distance <= 1f){
					distance += zoomSpeed * Time.unscaledDeltaTime;
					Vector3 newPos = Vector3.Lerp(origPos, newPosition, distance);
					this.transform.position = newPos;
					yield return null;
			}
			this.transform.position = newPosition;
			game.inMapMode = true;
			game.inZoom = false;
			game.gameMenu.AllowMapZoom(true);
	}
	
	/// <summary>
	/// followTarget is already false after map mode and is only set back to true when MoveToGame
	/// ends.
	/// </summary>
	public void MoveToGameMode(){
		game.inZoom = true;
		game.gameMenu.AllowMapZoom(false);
		StartCoroutine(MoveToGame());
	}
	
	private IEnumerator MoveToGame () {
			float zoomSpeed = 1f;
			float distance = 0f;
			Vector3 origPos = this.transform.position;
			// The target uses the same formula as LateUpdate and is computed once. While the game
			// is paused the body stays put, so the handover at the end is seamless.
			Vector3 newPosition = new Vector3(blip.position.x + xMod, blip.position.y + yMod, blip.position.z + distanceZ + extraZoom);
		
			while(distance <= 1f){
					distance += zoomSpeed * Time.unscaledDeltaTime;
					this.transform.position = Vector3.Lerp(origPos, newPosition, distance);
					yield return null;
			}
			this.transform.position = newPosition;
			game.inZoom = false;
			game.inMapMode = false;
			// Restores the permission saved by MoveToMapMode. Without that earlier call, the saved
			// value is the default false.
			game.gameMenu.AllowGear(allowGearBeforeMapZoom);
			game.gameMenu.AllowMapZoom(true);
			game.Unpause();
			followTarget = true;
	}

	/// <summary>
	/// Runs after all Update calls, so it reads the body's final position for the frame. With the
	/// body at (10, 5, 0), xMod 0, yMod 2, distanceZ -16 and extraZoom 0, the camera goes to (10,
	/// 7, -16).
	/// </summary>
	void LateUpdate () {
		if(followTarget){
	    this.transform.position = new Vector3(blip.position.x + xMod, blip.position.y + yMod, blip.position.z + distanceZ + extraZoom);
		}
	}

}
