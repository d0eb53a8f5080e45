/*
 * Backs the consent screen buttons: agreeing marks first play as done and loads the start menu,
 * disagreeing quits, and two others open policy pages.
 */
using UnityEngine;

public class Consent : MonoBehaviour {
	
	public void Agree () {
		Data.SetFirstPlay(false);
		UnityEngine.SceneManagement.SceneManager.LoadScene("StartMenu");
	}
	
	public void Disagree () {
		Application.Quit();
	}
	
	public void GetPremium() {
		
	}
	
	public void LearnMore () {
		Application.OpenURL("http://www.google.com/intl/en/policies/privacy/partners/");
	}

	public void ReadPrivacyPolicy () {
		Application.OpenURL("http://www.gamestudio.example/policy.php");
	}
}
