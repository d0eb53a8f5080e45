/*
 * Moves Liza to a fixed spot while scaling it to a fixed small size over 5 seconds, then reports
 * completion to IntroMaster as both tweens end.
 */
using UnityEngine;
using System.Collections;

public class IntroScene10 : MonoBehaviour {

  public IntroMaster introMaster;
  public GameObject liza;
  private Vector3 lizaEndPos = new Vector3(3.44f, -4.06f, 0);
  private Vector3 lizaEndScale = new Vector3(0.03f, 0.03f, 1);

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }


  private IEnumerator PlayBackScene() {

    introMaster.MoveObject(liza.transform, lizaEndPos, 5);
    introMaster.ChangeScale(liza.transform, lizaEndScale, 5);

    yield return new WaitForSeconds(5);

    introMaster.SceneCompleted();  

  }
}
