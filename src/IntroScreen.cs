/*
 * Runs the startup intro. After the platform splash screen ends, it starts menu music, fades a
 * canvas group in, holds it and fades it out. It then loads the consent scene on first play and
 * the start menu otherwise. Start hides the group and disables screen sleep before the sequence
 * begins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroScreen : MonoBehaviour
{
	public CanvasGroup group;
	private AsyncOperation async;

	void Start()
	{
		group.alpha = 0;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Data.LoadSettings();
		StartCoroutine(RunIntro());
	}

	IEnumerator RunIntro()
	{
		while (Application.isShowingSplashScreen)
		{
			yield return null;
		}

		GameObject sm = GameObject.Find("SoundManager");
		if (sm != null)
		{
			SoundManager soundManager = sm.GetComponent<SoundManager>();
			soundManager.LoadVolumeSettings();
			soundManager.PlayMusic(0);
		}

		yield return new WaitForSeconds(2);
		StartCoroutine(ExecuteFade(group, 0f, 1f, 2f));

		// Covers the two-second fade-in plus two seconds of hold.
		yield return new WaitForSeconds(2 + 2);
		StartCoroutine(ExecuteFade(group, 1f, 0f, 2f));

		// Covers the two-second fade-out plus one more second before the scene change.
		yield return new WaitForSeconds(2 + 1);
		if (Data.IsFirstPlay())
		{
			SceneManager.LoadScene("Consent");
		}
		else
		{
			SceneManager.LoadScene("StartMenu");
		}
	}
	
	IEnumerator ExecuteFade(CanvasGroup group, float fromValue, float toValue, float time)
	{
		// This is the rate per second. With time 2, distance grows by 0.5 each second and the fade
		// lasts about two seconds. Lerp clamps the overshoot on the last frame, so alpha ends
		// exactly at toValue.
		float timeToFade = 1f / time;
		float distance = 0;
		float currentValue = fromValue;
		while (distance <= 1f)
		{
			distance += Time.deltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			group.alpha = currentValue;
			yield return null;
		}
	}
}
