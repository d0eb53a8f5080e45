/*
 * Moves Liza for 5 seconds and starts dropping crystals at 0.5 s. Completion is reported at 3.5 s,
 * while Liza is still moving.
 */
using UnityEngine;
using System.Collections;

public class IntroScene6 : MonoBehaviour {

  public IntroMaster introMaster;
  public Vector3 lizaEndPos;
  public GameObject liza;
  public GameObject[] junk;

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }

  private IEnumerator PlayBackScene() {

    introMaster.MoveObject(liza.transform, lizaEndPos, 5);

    yield return new WaitForSeconds(0.5f);
    StartCoroutine(DropCrystals());
 
    yield return new WaitForSeconds(3);
    introMaster.SceneCompleted();  

  }
  private IEnumerator DropCrystals(){

    int amount = junk.Length;

    for (int i = 0; i < amount; i++){
      // Every 0.3 s another piece moves over 2 seconds from Liza's position at that moment to its
      // placed spot.
      introMaster.MoveObjectRev(junk[i].transform, liza.transform.position, 2);
      yield return new WaitForSeconds(0.3f);
    }
  }
}
