/*
 * Runs the intro as a chain of scene objects while the first level loads in the background. Start
 * holds the Jungle_The_Beginning load before activation, finds or creates the SoundManager and
 * plays its theme, then plays the scene at startAtIndex. Each scene script receives PlayBack and
 * calls SceneCompleted when done, which advances the index. Past the last scene, the held load is
 * allowed to activate. The public move and scale helpers run tweens on this object for those
 * scripts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class IntroMaster : MonoBehaviour {

  public GameObject[] scenes;
  public int startAtIndex;
  public GameObject soundmanagerPrefab;
  private int currentSceneIndex;
  private int totalScenes;
  private SoundManager soundManager;
  public Canvas canvas;

  private AsyncOperation asyncOp;


  void Start(){
    currentSceneIndex = startAtIndex;
    totalScenes = scenes.Length;

    asyncOp = SceneManager.LoadSceneAsync("Jungle_The_Beginning");
    // Unity holds the loaded level at progress 0.9 until SkipIntro or the end of the chain sets
    // this back to true.
    asyncOp.allowSceneActivation = false;

    GameObject soundManagerObject = GameObject.Find("SoundManager");
    soundManager = soundManagerObject != null ? soundManagerObject.GetComponent<SoundManager>() : null;
    if(soundManager != null){
      soundManager.PlayTheme();
    }
    else{
      GameObject go = (GameObject)Instantiate(soundmanagerPrefab, transform.position, transform.rotation);
      go.name = "SoundManager";
      soundManager = go.GetComponent<SoundManager>();
      soundManager.PlayTheme();
    }

    PlayScene();
    StartCoroutine(CheckSceneCompletion());
	
  }

  private IEnumerator CheckSceneCompletion(){

    // Polls each frame and shows the canvas once progress passes 0.89, which is when the level is
    // ready.
    while (!canvas.enabled) {
      if(asyncOp.progress > 0.89f){
        canvas.enabled = true;
      }
      yield return null;
    }
    yield return null;
  }

  public void SkipIntro(){
    asyncOp.allowSceneActivation = true;
  }
	
  private void PlayScene(){
    // The playing scene sits at z 5 and finished ones at z 15, with x and y kept. A startAtIndex
    // past the end activates the level at once.
    if(currentSceneIndex < totalScenes){
      scenes[currentSceneIndex].transform.position = new Vector3(scenes[currentSceneIndex].transform.position.x, scenes[currentSceneIndex].transform.position.y, 5);
      scenes[currentSceneIndex].SendMessage("PlayBack");
    }
    else{
      asyncOp.allowSceneActivation = true;
    }
  }

  public void SceneCompleted(){
    scenes[currentSceneIndex].transform.position = new Vector3(scenes[currentSceneIndex].transform.position.x, scenes[currentSceneIndex].transform.position.y, 15);
    currentSceneIndex += 1;
    PlayScene();
  }

  public void ChangeScale(Transform trans, Vector3 endScale, float lerpTime){
    StartCoroutine(LerpScale(trans, endScale, lerpTime));
  }

  public void MoveObject(Transform trans, Vector3 endPos, float lerpTime){
    StartCoroutine(LerpPos(trans, endPos, lerpTime));
  } 

  public void MoveObjectRev(Transform trans, Vector3 startPos, float lerpTime){
    StartCoroutine(LerpPosRev(trans, startPos, lerpTime));
  }

  public void MoveObjectSmooth(Transform trans, Vector3 endPos, float lerpTime){
    StartCoroutine(SmoothLerpPos(trans, endPos, lerpTime));
  }

  private IEnumerator LerpScale(Transform trans, Vector3 endScale, float lerpTime){
    float currentLerpTime = 0f;
    Vector3 startScale = trans.localScale;
    while (currentLerpTime < lerpTime) {

      currentLerpTime += Time.deltaTime;
      // Clamping makes the last frame land exactly on the target. A lerpTime of 0 or less skips
      // the loop and changes nothing.
      if(currentLerpTime > lerpTime){
        currentLerpTime = lerpTime;
      }

      float perc = currentLerpTime / lerpTime;
      trans.localScale = Vector3.Lerp(startScale, endScale, perc);

      yield return null;
    }
  }

  /// <summary>
  /// Moves the object from startPos back to the local position it had when called. From (0,0,0) to
  /// (2,1,0) over 6 seconds, it is at (1,0.5,0) after 3 seconds.
  /// </summary>
  private IEnumerator LerpPosRev(Transform trans, Vector3 startPos, float lerpTime){
    float currentLerpTime = 0f;
    Vector3 endPos = trans.localPosition;
    while (currentLerpTime < lerpTime) {

      currentLerpTime += Time.deltaTime;
      if(currentLerpTime > lerpTime){
        currentLerpTime = lerpTime;
      }

      float perc = currentLerpTime / lerpTime;
      trans.localPosition = Vector3.Lerp(startPos, endPos, perc);

      yield return null;
    }
  }

  private IEnumerator LerpPos(Transform trans, Vector3 endPos, float lerpTime){
    float currentLerpTime = 0f;
    Vector3 startPos = trans.localPosition;
    while (currentLerpTime < lerpTime) {

      currentLerpTime += Time.deltaTime;
      if(currentLerpTime > lerpTime){
        currentLerpTime = lerpTime;
      }

      float perc = currentLerpTime / lerpTime;
      trans.localPosition = Vector3.Lerp(startPos, endPos, perc);

      yield return null;
    }
  }

  private IEnumerator SmoothLerpPos(Transform trans, Vector3 endPos, float lerpTime){
    float currentLerpTime = 0f;
    Vector3 startPos = trans.localPosition;
    while (currentLerpTime < lerpTime) {

      currentLerpTime += Time.deltaTime;
      if(currentLerpTime > lerpTime){
        currentLerpTime = lerpTime;
      }

      float perc = currentLerpTime / lerpTime;
      // Smootherstep 6t^5 - 15t^4 + 10t^3 starts and stops with zero speed: t = 0.25 gives about
      // 0.10, and t = 0.5 gives 0.5.
      perc = perc * perc * perc * (perc * (6f*perc - 15f) + 10f);
      trans.localPosition = Vector3.Lerp(startPos, endPos, perc);

      yield return null;
    }
  }


}
