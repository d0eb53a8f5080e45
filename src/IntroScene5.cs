/*
 * Scales the bang and its text to 0.6, then from 0.35 s scales them to 0.35, and reports
 * completion at 3.85 s.
 */
using UnityEngine;
using System.Collections;

public class IntroScene5 : MonoBehaviour {

  public IntroMaster introMaster;
  public GameObject bang;
  public GameObject bangText;
  public GameObject[] junk;

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }

  private IEnumerator PlayBackScene() {

    introMaster.ChangeScale(bang.transform, new Vector3(0.6f, 0.6f, 1), 0.5f);
    introMaster.ChangeScale(bangText.transform, new Vector3(0.6f, 0.6f, 1), 0.3f);

    int amount = junk.Length;

    for (int i = 0; i < amount; i++){
      // Each piece jumps to the local origin and travels back to its placed position over a random
      // 6 to 12 seconds, so it is still moving when the scene completes.
      introMaster.MoveObjectRev(junk[i].transform, new Vector3(0, 0, 0), Random.Range(6f, 12f));
    }
    yield return new WaitForSeconds(0.35f);
    introMaster.ChangeScale(bang.transform, new Vector3(0.35f, 0.35f, 1), 0.3f);
    introMaster.ChangeScale(bangText.transform, new Vector3(0.35f, 0.35f, 1), 0.3f);
    yield return new WaitForSeconds(3.5f);
    introMaster.SceneCompleted();  

  }
}
