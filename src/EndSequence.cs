/*
 * Runs the cutscenes around Liza: showing it, opening its hatch, and the boarding and lift-off
 * that end the level. Start takes the camera, camera controller and character from the object
 * named Game, aims camPoint at Liza and leaves only hatchCollider3 enabled. Each public entry
 * point starts a coroutine that blocks input and glides the camera to camPoint, and while
 * controlCamera is set, Update turns the camera toward Liza every frame. Engage acts only after
 * PlayLizaOpening has finished, and PlayEndSequence walks the character right until InsideLiza is
 * called.
 */
using UnityEngine;
using System.Collections;

public class EndSequence : MonoBehaviour {

  public Transform camPoint;
  public Liza liza;
  public ParticleSystem groundWind;
  public BoxCollider hatchCollider1;
  public BoxCollider hatchCollider2;
  public BoxCollider hatchCollider3;

  private Game game;
  private CameraController camControl;
  private Camera cam;
  private Character character;
  private bool controlCamera;
  /// <summary>
  /// Set only at the end of PlayLizaOpening, so Engage does nothing before the hatch-opening
  /// cutscene has fully played; Engage clears it, so a second collider's hit starts nothing more.
  /// </summary>
  private bool crystalCollected;
  private bool keepWalking = true;

  void Start(){
    game = GameObject.Find("Game").GetComponent<Game>();
    cam = game.cam;
    camControl = game.camControl;
    character = game.character;

    // Aiming camPoint at Liza makes the glide's target rotation agree with the per-frame LookAt in
    // Update.
    camPoint.transform.LookAt(liza.transform.position);
    hatchCollider1.enabled = false;
    hatchCollider2.enabled = false;
    hatchCollider3.enabled = true;
  }
 
  public void InsideLiza(){
    keepWalking = false;
  }

  /// <summary>
  /// Swaps the colliders from the state Start set, so only hatchCollider1 and hatchCollider2 stay
  /// enabled from here on.
  /// </summary>
  public void Engage(){
    if(crystalCollected){
      crystalCollected = false;
      hatchCollider1.enabled = true;
      hatchCollider2.enabled = true;
      hatchCollider3.enabled = false;
      StartCoroutine(PlayEndSequence());
    }
  }

  public void LizaOpenHatch(){
    StartCoroutine(PlayLizaOpening());
  }

  public void ShowLiza(){
    StartCoroutine(PlayShowLiza());
  }

  /// <summary>
  /// Shakes at magnitude 0.15 for 2 seconds, eases to 0.1 for 1 more second, then stops.
  /// </summary>
  private IEnumerator ShakeCam(){
    Shake shake = game.cam.GetComponent<Shake>(); 
    shake.magnitudeMax = 0.15f;
    shake.StartShake();
    yield return new WaitForSeconds(2);
    shake.magnitudeMax = 0.1f;
    yield return new WaitForSeconds(1);
    shake.StopShake();
    yield return null;
  }

  private IEnumerator PlayShowLiza(){

    Vector3 camStartPos = cam.transform.position;
    Quaternion camStartRot = cam.transform.rotation;

    character.Freeze();
    game.allowGravityChange = false;
    game.allowTouchInput = false;
    camControl.Glide(camPoint.position, camPoint.rotation, 2f);
    controlCamera = true;

    yield return new WaitForSeconds(4);

    controlCamera = false;
    camControl.Glide(camStartPos, camStartRot, 2f);

    yield return new WaitForSeconds(2);

    camControl.ResumeFollow(0);
    game.allowGravityChange = true;
    game.allowTouchInput = true;

    character.Unfreeze();
    game.gameMenu.AllowUse(true);   

  }

  /// <summary>
  /// Lifts Liza 80 units in 10 seconds on the ease-in curve 1 - cos(t * PI / 2). At 5 seconds perc
  /// is about 0.293, so Liza has risen only about 23 units.
  /// </summary>
  private IEnumerator Ascend(){

    Vector3 startPos = liza.transform.position;
    Vector3 endPos = startPos;
    endPos.y += 80;

    float lerpTime = 10f;
    float currentLerpTime = 0f;

    float perc = 0;

    while (currentLerpTime < lerpTime) 
    {
      liza.transform.position = Vector3.Lerp(startPos, endPos, perc);
      currentLerpTime += Time.deltaTime;
      perc = currentLerpTime / lerpTime;
      perc = 1 - Mathf.Cos(perc*Mathf.PI*0.5f);

      yield return null;
    }
  }

  private IEnumerator PlayLizaOpening(){

    // Stores the camera pose so the closing glide can return to it before follow resumes.
    Vector3 camStartPos = cam.transform.position;
    Quaternion camStartRot = cam.transform.rotation;

    character.Freeze();
    game.allowGravityChange = false;
    game.allowTouchInput = false;
    camControl.Glide(camPoint.position, camPoint.rotation, 2f);
    controlCamera = true;

    yield return new WaitForSeconds(2);

    liza.OpenHatch();

    yield return new WaitForSeconds(4);

    controlCamera = false;
    camControl.Glide(camStartPos, camStartRot, 2f);

    yield return new WaitForSeconds(2);

    camControl.ResumeFollow(0);
    game.allowGravityChange = true;
    game.allowTouchInput = true;
    crystalCollected = true;

    character.Unfreeze();
    game.gameMenu.AllowUse(true);   

  }   

  private IEnumerator PlayEndSequence(){

    character.Halt();
    controlCamera = true;
    game.allowTouchInput = false;
    camControl.Glide(camPoint.position, camPoint.rotation, 1f);

    // Moves the character right once per frame until InsideLiza clears keepWalking. If that has
    // already happened, the loop is skipped.
    while (keepWalking) {

      character.movement.MoveRight();
      yield return false;
    }

    character.Halt();
    liza.CloseHatch();

    yield return new WaitForSeconds(2);

    character.SetVisibility(false);

    liza.StartEngines();

    yield return new WaitForSeconds(0.3f);

    groundWind.GetComponent<Renderer>().enabled = true;
    groundWind.Play();

    // This is started and not waited on, so the 3-second shake overlaps the steps that follow.
    StartCoroutine(ShakeCam());

    yield return new WaitForSeconds(1);

    StartCoroutine(Ascend());

    yield return new WaitForSeconds(2);

    liza.DetractLandingGear();

    yield return new WaitForSeconds(1);

    liza.StartThrusters();
    groundWind.Stop();

    yield return new WaitForSeconds(3);

    game.gameMenu.EndLevel();

    yield return new WaitForSeconds(3);

    controlCamera = false;

  }

  void Update(){
    if(controlCamera){
      cam.transform.LookAt(liza.transform.position);
    } 
  }

}
