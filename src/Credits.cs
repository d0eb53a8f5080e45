/*
 * Plays the end credits on a fixed timer, then returns to the start menu. Start fills three credit
 * lines, asks a SoundManager found by name to play track 0 if one exists, and launches
 * DisplayEndCredits. That coroutine swaps displayText and starts ExecuteFade on CanvasGroups
 * without waiting for it, so the waits between steps are what keep two fades of one group from
 * overlapping. A full run takes about 74 seconds before ExitCredits loads StartMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {

  public CanvasGroup group;
  public CanvasGroup groupImg1;
  public CanvasGroup groupImg2;
  public CanvasGroup groupImg3;
  public CanvasGroup groupTxt1;
  public CanvasGroup groupTxt2;
  public Text displayText;
  private string[] creditsTexts = new string[3];

  void Start () {

    creditsTexts[0] = "Alex Sample\nLead Programmer";
    creditsTexts[1] = "Robin Sample\nArt Director";
    creditsTexts[2] = "Sam Sample\nProject Manager";

    GameObject soundManagerObject = GameObject.Find("SoundManager");
    SoundManager soundManager = soundManagerObject != null ? soundManagerObject.GetComponent<SoundManager>() : null;
    if(soundManager != null){
      soundManager.PlayMusic(0);
    }
    

    StartCoroutine(DisplayEndCredits());

  }
	
  IEnumerator DisplayEndCredits(){

    int numOfLines = creditsTexts.Length;
    yield return new WaitForSeconds(3);
    // Each line takes 9 seconds with its one-second fades included, so three lines take 27
    // seconds.
    for (int i = 0; i < numOfLines; i++){  
      displayText.text = creditsTexts[i];
      StartCoroutine(ExecuteFade(group, 0, 1));
      yield return new WaitForSeconds(6);
      StartCoroutine(ExecuteFade(group, 1, 0));
      yield return new WaitForSeconds(3);
    }

    yield return new WaitForSeconds(1);

    StartCoroutine(ExecuteFade(groupTxt1, 0, 1));
    StartCoroutine(ExecuteFade(groupImg1, 0, 1));

    yield return new WaitForSeconds(1);

    StartCoroutine(ExecuteFade(groupImg2, 0, 1));
    StartCoroutine(ExecuteFade(groupTxt2, 0, 1));

    yield return new WaitForSeconds(18);

    StartCoroutine(ExecuteFade(groupTxt1, 1, 0));
    StartCoroutine(ExecuteFade(groupImg1, 1, 0));
    StartCoroutine(ExecuteFade(groupImg2, 1, 0));
    StartCoroutine(ExecuteFade(groupTxt2, 1, 0));

    yield return new WaitForSeconds(1);

    displayText.text = "Thank you for playing!";
    StartCoroutine(ExecuteFade(group, 0, 1));

    yield return new WaitForSeconds(4);

    StartCoroutine(ExecuteFade(group, 1, 0));

    yield return new WaitForSeconds(2);   

    StartCoroutine(ExecuteFade(groupImg3, 0, 1));
    yield return new WaitForSeconds(12);
    StartCoroutine(ExecuteFade(groupImg3, 1, 0));

    yield return new WaitForSeconds(5);

    ExitCredits();

  }
	
  public void ExitCredits(){
    SceneManager.LoadScene("StartMenu");
  }

  /// <summary>
  /// Fades at one alpha unit per second, so a full fade lasts about one second. The group parameter
  /// hides the field of that name, so only the passed group changes. Mathf.Lerp clamps distance
  /// past 1, so the last frame sets alpha exactly to toValue.
  /// </summary>
  private IEnumerator ExecuteFade(CanvasGroup group, float fromValue, float toValue){

    float distance = 0;
    float currentValue = fromValue;

    while (distance <= 1){
      distance += Time.deltaTime * 1;
      currentValue = Mathf.Lerp(fromValue, toValue, distance);
      group.alpha = currentValue;
      yield return null;
    }
  }
}
