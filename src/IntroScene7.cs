/*
 * Starts the RotateSelf spin and flashes the cockpit between red and white for about 3.6 seconds.
 * From 2 s, it ramps the spin speed from 100 to 0 over 3 s, and completion is reported at 6 s.
 */
using UnityEngine;
using System.Collections;

public class IntroScene7 : MonoBehaviour {
	
  public IntroMaster introMaster;
  public GameObject space;
  public GameObject cockpit;
  public RotateSelf rotScript;
	
  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }

  private IEnumerator PlayBackScene() {

    rotScript.isStarted = true;

    StartCoroutine(LerpColor());
    yield return new WaitForSeconds(2);

    StartCoroutine(LerpRot(100, 0, 3));
    yield return new WaitForSeconds(4);

    introMaster.SceneCompleted(); 
  }

  private IEnumerator LerpColor(){

    SpriteRenderer renderer = cockpit.GetComponent<SpriteRenderer>();

    float currentLerpTime = 0f;
    float lerpTime = 0.1f;

    Color clr1 = new Color(1, 0, 0, 1);
    Color clr2 = new Color(1, 1, 1, 1);

    // Each of the eighteen half-cycles is a 0.1 s blend followed by a 0.1 s hold, with the colors
    // swapped after each one. Even passes go white to red and odd passes go red to white, so the
    // last pass, i = 17, leaves the cockpit white.
    for (int i = 0; i < 18; i++){

      currentLerpTime = 0;

      while (currentLerpTime < lerpTime) {

        currentLerpTime += Time.deltaTime;
        if(currentLerpTime > lerpTime){
          currentLerpTime = lerpTime;
        }

        float perc = currentLerpTime / lerpTime;

        renderer.color = Color.Lerp(clr2, clr1, perc);

        yield return null;
      }

      Color setColor = clr1;
      clr1 = clr2;
      clr2 = setColor;

      yield return new WaitForSeconds(lerpTime);
    }
  }

  private IEnumerator LerpRot(float startValue, float endValue, float lerpTime){

    float currentLerpTime = 0f;

    while (currentLerpTime < lerpTime) {

      currentLerpTime += Time.deltaTime;
      if(currentLerpTime > lerpTime){
        currentLerpTime = lerpTime;
      }

      float perc = currentLerpTime / lerpTime;

      // The ramp is linear: 1.5 seconds into a 3-second ramp, the speed is 50.
      rotScript.speedOfRotation = Mathf.Lerp(startValue, endValue, perc);

      yield return null;
    }

  }
}
