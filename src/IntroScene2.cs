/*
 * Moves lizaFront to lizaEndPos over 12 seconds, holds 2 more seconds, then reports completion to
 * IntroMaster.
 */
using UnityEngine;
using System.Collections;

public class IntroScene2 : MonoBehaviour {

  public IntroMaster introMaster;
  public GameObject lizaFront;
  public Vector3 lizaEndPos;

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }


  private IEnumerator PlayBackScene() {

    introMaster.MoveObject(lizaFront.transform, lizaEndPos, 12);

    yield return new WaitForSeconds(14);

    introMaster.SceneCompleted();  

  }
}
