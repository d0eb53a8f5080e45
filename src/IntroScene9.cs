/*
 * Scrolls space to (0, 7.3, 0) over 12 seconds. From 2 s, each junk piece keeps its x, heads for a
 * random y between -3 and 0 and shrinks to 0.01 over 12 s. Completion is reported at 14 s, as
 * those tweens end.
 */
using UnityEngine;
using System.Collections;

public class IntroScene9 : MonoBehaviour {
	
  public IntroMaster introMaster;
  public GameObject space;
  public GameObject[] junk;

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }

  private IEnumerator PlayBackScene() {
	
    introMaster.MoveObject(space.transform, new Vector3(0, 7.3f, 0), 12);

    yield return new WaitForSeconds(2);

    int amount = junk.Length;

    for (int i = 0; i < amount; i++){
      introMaster.MoveObject(junk[i].transform, new Vector3(junk[i].transform.position.x, Random.Range(0f, -3f), 0), 12);
      introMaster.ChangeScale(junk[i].transform, new Vector3(0.01f, 0.01f, 1), 12);   
    }
    yield return new WaitForSeconds(12);

    introMaster.SceneCompleted();  

  }
}
