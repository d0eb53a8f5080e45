/*
 * Swaps two blip sprites around a screen reveal. Start hides the screen objects and
 * blipLookingAtScreen. PlayBack moves blipLookingBack for 3 s, shows the screen objects at 4 s,
 * swaps the two blip renderers at 6 s and reports completion at 9 s.
 */
using UnityEngine;
using System.Collections;

public class IntroScene8 : MonoBehaviour {

  public IntroMaster introMaster;
  public GameObject blipLookingBack;
  public GameObject blipLookingAtScreen;
  public GameObject screenObjects;
  public Vector3 blipEndPos;

  /// <summary>
  /// Hiding these in Start keeps them invisible until PlayBack turns them on.
  /// </summary>
  void Start(){
    blipLookingAtScreen.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
    screenObjects.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
  }

  public void PlayBack() {
    StartCoroutine(PlayBackScene());
  }


  private IEnumerator PlayBackScene() {

    introMaster.MoveObject(blipLookingBack.transform, blipEndPos, 3);
    yield return new WaitForSeconds(4);
    screenObjects.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;

    yield return new WaitForSeconds(2);
    blipLookingBack.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
    blipLookingAtScreen.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;

    yield return new WaitForSeconds(3);
    introMaster.SceneCompleted();  

  }
}
