/*
 * Hides the alert lines, then after 1 s moves lizaInside for 4 s. At 6 s the asteroid moves and
 * rescales for 5 s, and the alert lines reappear at 8 s. Completion is reported at 10 s, while the
 * asteroid tween still has a second left.
 */
using UnityEngine;
using System.Collections;

public class IntroScene3 : MonoBehaviour {

  public IntroMaster introMaster;
  public GameObject lizaInside;
  public GameObject asteroid;
  public Vector3 lizaEndPos;
  public Vector3 asteroidEndPos;
  public Vector3 asteroidEndScale;
  public SpriteRenderer alertLines;

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }

  private IEnumerator PlayBackScene() {

    alertLines.GetComponent<Renderer>().enabled = false;

    yield return new WaitForSeconds(1);

    introMaster.MoveObject(lizaInside.transform, lizaEndPos, 4);

    yield return new WaitForSeconds(5);

    introMaster.MoveObject(asteroid.transform, asteroidEndPos, 5);
    introMaster.ChangeScale(asteroid.transform, asteroidEndScale, 5); 

    yield return new WaitForSeconds(2);
    alertLines.GetComponent<Renderer>().enabled = true;

    yield return new WaitForSeconds(2);
    introMaster.SceneCompleted();  

  }
}
