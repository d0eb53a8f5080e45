/*
 * Moves lizaInside and the asteroid together for 3 seconds and reports completion to IntroMaster
 * just as both tweens end.
 */
using UnityEngine;
using System.Collections;

public class IntroScene4 : MonoBehaviour {

  public IntroMaster introMaster;
  public GameObject lizaInside;
  public GameObject asteroid;
  public Vector3 lizaEndPos;
  public Vector3 asteroidEndPos;

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }

  private IEnumerator PlayBackScene() {

    introMaster.MoveObject(lizaInside.transform, lizaEndPos, 3);
    introMaster.MoveObject(asteroid.transform, asteroidEndPos, 3);

    yield return new WaitForSeconds(3);
    introMaster.SceneCompleted();  

  }
}
