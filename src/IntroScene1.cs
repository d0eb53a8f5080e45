/*
 * Plays the opening panel over about 35 seconds. The background pans for 25 seconds, text1 fades
 * in at 4 s and out at 10 s, and the logo fades in at 15.5 s and out at 21 s. From 23 s, lizaAngle
 * moves and rescales for 12 seconds before completion is reported.
 */
using UnityEngine;
using System.Collections;

public class IntroScene1 : MonoBehaviour {

  public IntroMaster introMaster;
  public CanvasGroup text1;
  public CanvasGroup logo;
  public GameObject lizaAngle;
  public GameObject bg;
  public Vector3 lizaEndPos;
  public Vector3 lizaEndScale;
  public Vector3 bgEndPos;

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }


  private IEnumerator PlayBackScene() {

    introMaster.MoveObject(bg.transform, bgEndPos, 25);

    yield return new WaitForSeconds(4);
    StartCoroutine(ExecuteFade(text1, 0, 1));

    yield return new WaitForSeconds(6);
    StartCoroutine(ExecuteFade(text1, 1, 0));

    yield return new WaitForSeconds(5.5f);
    StartCoroutine(ExecuteFade(logo, 0, 1));

    yield return new WaitForSeconds(5.5f);
    StartCoroutine(ExecuteFade(logo, 1, 0));

    yield return new WaitForSeconds(2);
    introMaster.MoveObject(lizaAngle.transform, lizaEndPos, 12);
    introMaster.ChangeScale(lizaAngle.transform, lizaEndScale, 12);

    yield return new WaitForSeconds(12);


    introMaster.SceneCompleted();  

  }

  private IEnumerator ExecuteFade(CanvasGroup group, float fromValue, float toValue){

    float distance = 0;
    float currentValue = fromValue;

    while (distance <= 1){
      // Half an alpha unit per second, so each fade lasts about two seconds.
      distance += Time.deltaTime * 0.5f;
      currentValue = Mathf.Lerp(fromValue, toValue, distance);
      group.alpha = currentValue;
      yield return null;
    }
  }

}
