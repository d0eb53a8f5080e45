/*
 * Runs the level-end screen as a chain of coroutines. Show covers the screen, moves the camera,
 * fills the counters and uncovers them. Yellow, blue, red and green are then tallied in turn into
 * totalScore, with multipliers 1, 2, 5 and 10. SaveScore stores a new best and opens the next
 * level before the buttons appear. A button fades the menu out, may wait for an ad, then goes to
 * the menu or the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EndMenu : MonoBehaviour {
	
	private Game game;
	private GameMenu gameMenu;
	private CameraController camControl;
	
	public Text yellowCrystals;
	public Text blueCrystals;
	public Text redCrystals;
	public Text greenCrystals;
	
	public Image picYellowCrystal;
	public Image picBlueCrystal;
	public Image picRedCrystal;
	public Image picGreenCrystal;
	
	public CanvasGroup blackFader;
	public CanvasGroup endMenuGroup;
	public CanvasGroup buttonGroup;
	public CanvasGroup highScoreGroup;
	
	public Text scoreCounter;
	public Text scoreMultiplier;
	public Text totalScoreText;
	/// <summary>
	/// Set by Show when ads are on and never cleared here, so it decides whether FadeOut passes
	/// through WaitForAd.
	/// </summary>
	private bool showAdFirst;
	int afterAdAction;	// 0 -> To menu
						// 1 -> To Next Level
	
	private int totalScore;	
	/// <summary>
	/// Which colour finished counting last: 0 after yellow, up to 3 after green, when the score is
	/// saved.
	/// </summary>
	private int countAt;
	
	private void Start() {
		game = GameObject.Find("Game").GetComponent<Game>();
		gameMenu = game.gameMenu;
		camControl = game.camControl;
	}
	
	public void ShowNewHighScore () {
		highScoreGroup.alpha = 1f;
		gameMenu.PlayHighScoreSound();
	}
	
	/// <summary>
	/// Polls the ad manager about once a second. A loaded ad is shown and watched until it closes,
	/// and a failed load is discarded. After about 15 seconds with neither, the screen closes
	/// without an ad.
	/// </summary>
	private IEnumerator WaitForAd () {
		bool actionSelected = false;
		int secWaited = 0;
		while (!actionSelected) {
			if (game.adManager.adIsLoaded) {
				actionSelected = true;
				StartCoroutine(CheckIfAdClosed());
				game.adManager.ShowAd();
			} else if (game.adManager.adLoadFailed) {
				actionSelected = true;
				game.adManager.KillAd();
				CloseSelf();
			} else {
				secWaited++;
				if (secWaited > 15) {
					actionSelected = true;
					CloseSelf();
				} else
					yield return new WaitForSeconds(1f);
			}
			yield return null;
		}
	}
	
	private IEnumerator CheckIfAdClosed () {
		bool adIsLoaded = true;
		while (adIsLoaded) {
			// Polls every half second and closes the screen once the ad manager reports the ad is
			// no longer loaded.
			if (!game.adManager.CheckIfAdIsLoaded()) {
				adIsLoaded = false;
				CloseSelf();
			} else {
				yield return new WaitForSeconds(0.5f);
			}
			
		}
	}
	
	public void GoToNextLevel() {
		afterAdAction = 1;
		StartCoroutine(FadeOut(1f, 0f));
	}
	
	public void ExitToMenu() {
		afterAdAction = 0;
		StartCoroutine(FadeOut(1f, 0f));
	}
	
	public void Show() {
		if (Memory.displayAds) {
			showAdFirst = true;
		}
		GetComponent<Canvas>().enabled = true;
		yellowCrystals.enabled = false;
		picYellowCrystal.enabled = false;
		blueCrystals.enabled = false;
		picBlueCrystal.enabled = false;
		redCrystals.enabled = false;
		picRedCrystal.enabled = false;
		greenCrystals.enabled = false;
		picGreenCrystal.enabled = false;
		StartCoroutine(Fade(blackFader, 0f, 1f));
	}
	
	private void CloseSelf() {
		if (afterAdAction == 0) {
			gameMenu.ExitToMenuOnEndMenu();
		} else {
			gameMenu.GoToNextLevel();
		}
	}
	
	//Fading out
	private IEnumerator FadeOut(float fromValue, float toValue) {
		float timeToFade = 1f;
		float distance = 0f;
		float currentValue = fromValue;
		
		// Buttons are disabled before the fade so that a second press cannot start another
		// FadeOut.
		buttonGroup.blocksRaycasts = false;
		buttonGroup.interactable = false;
		
		while (distance <= 1) {
			distance += Time.unscaledDeltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			endMenuGroup.alpha = currentValue;
			buttonGroup.alpha = currentValue;
			yield return null;	
		}
		//Show ad here
		if (showAdFirst) {
			StartCoroutine(WaitForAd());
		} else {
			CloseSelf();
		}
	}
	
	//Fade In (and out)
	private IEnumerator Fade(CanvasGroup group, float fromValue, float toValue) {
		// fromValue picks the branch: below 1 is the first call from Show, and 1 is the second
		// call, which uncovers the results.
		if (fromValue < 1f) {
			yield return new WaitForSeconds(3f);
		}
		
		float timeToFade = 1f;
		float distance = 0f;
		float currentValue = fromValue;
		
		while (distance <= 1) {
			distance += Time.unscaledDeltaTime * timeToFade;
			currentValue = Mathf.Lerp(fromValue, toValue, distance);
			group.alpha = currentValue;
			yield return null;	
		}
		
		if (fromValue < 1f) {
			// On the last level of the current world, the background changes and the camera goes
			// to the void; on any other level it goes to the vortex.
			if (Memory.CurrentLevelNumber == Data.levelInfo.amountOfLevels[Memory.CurrentWorldIndex]) {
				game.SetBackground(0, true, new Vector2(0.008f, 0.008f));
				camControl.MoveToVoid();
			}
			else {
				camControl.MoveToVortex();
			}
			
			yield return new WaitForSeconds(2f);
			buttonGroup.alpha = 0f;
			buttonGroup.blocksRaycasts = false;
			buttonGroup.interactable = false;
			
			blueCrystals.text = game.blueCrystals.ToString();
			redCrystals.text = game.redCrystals.ToString();
			greenCrystals.text = game.greenCrystals.ToString();
			yellowCrystals.text = game.yellowCrystals.ToString();
			endMenuGroup.alpha = 1f;
			game.vortex.GetComponent<Vortex>().started = true;
			StartCoroutine(Fade(blackFader, 1f, 0f));
		} else {
			StartCoroutine(WaitALittle());
		}
	}
	
	private IEnumerator WaitALittle() {
		yield return new WaitForSeconds(1f);
		yellowCrystals.enabled = true;
		picYellowCrystal.enabled = true;
		// Yellow counts first, with multiplier 1, and each finished count calls CountDone to start
		// the next colour.
		StartCoroutine(CountScore(yellowCrystals, game.yellowCrystals, 1));
	}
	
	private void CountDone() {
		// countAt is read before it is incremented, so the call after yellow starts blue and the
		// fourth call saves.
		if (countAt == 0) {
			blueCrystals.enabled = true;
			picBlueCrystal.enabled = true;
			StartCoroutine(CountScore(blueCrystals, game.blueCrystals, 2));
		} 
		if (countAt == 1) {
			redCrystals.enabled = true;
			picRedCrystal.enabled = true;
			StartCoroutine(CountScore(redCrystals, game.redCrystals, 5));
		}
		if (countAt == 2) {
			greenCrystals.enabled = true;
			picGreenCrystal.enabled = true;
			StartCoroutine(CountScore(greenCrystals, game.greenCrystals, 10));
		}
		if (countAt == 3) {
			scoreCounter.text = string.Empty;
			SaveScore();
		}
		countAt++;
	}
	
	private IEnumerator HoldCount() {
		yield return new WaitForSeconds(3.8f);
		CountDone();
	}
	
	//Counting score
	private IEnumerator CountScore(Text crystalCounter, int countTo, int multiplier) {
		float timeToCountScore = 1f;
		float distance = 0;
		float startCount = 0f;
		float endCount = countTo;
		int currentNum = 0;
		
		//Count the crystals
		while (distance <= 1) {
			distance += Time.deltaTime * timeToCountScore;
			// Mathf.Lerp clamps its fraction, so the last frame lands exactly on countTo even
			// though distance passes 1.
			currentNum = System.Convert.ToInt16( Mathf.Lerp(startCount, endCount, distance) );
			crystalCounter.text = (endCount - currentNum).ToString();
			scoreCounter.text = currentNum.ToString();
			yield return null;
		}
		
		//Wait a little before counting total score
		distance = 0;
		currentNum = 0;
		yield return new WaitForSeconds(0.8f);
		scoreMultiplier.text = "x " + multiplier;
		
		//Count the score
		while (distance <= 1) {
			distance += Time.deltaTime * timeToCountScore;
			currentNum = System.Convert.ToInt16( Mathf.Lerp(startCount, endCount, distance) );
			scoreCounter.text = (endCount - currentNum).ToString();
			// The display adds the partial product to the total without changing totalScore; with
			// countTo 12 and multiplier 5, it ends 60 higher.
			totalScoreText.text = (totalScore + (currentNum * multiplier)).ToString();
			yield return null;
		}
		totalScore += currentNum * multiplier;
		yield return new WaitForSeconds(1f);
		//Count is done
		scoreMultiplier.text = string.Empty;
		CountDone();
	}
	
	private void SaveScore() {
		if (!Data.levelDataLoaded) Data.LoadLevelData();
		if (Data.levelDataLoaded) {
			// Ties count as a new best, so an equal score rewrites the stored crystals and shows
			// the high-score notice.
			if (Data.GetTotalScore(Memory.CurrentLevelIndex) <= totalScore) {
				Data.SetYellowCrystals(Memory.CurrentLevelIndex, game.yellowCrystals);
				Data.SetBlueCrystals(Memory.CurrentLevelIndex, game.blueCrystals);
				Data.SetRedCrystals(Memory.CurrentLevelIndex, game.redCrystals);
				Data.SetGreenCrystals(Memory.CurrentLevelIndex, game.greenCrystals);
				Data.SetTotalScore(Memory.CurrentLevelIndex, totalScore);
				
				// Opens the next level in the same world, or after the world's last level the first
				// level of the next world, when there is one.
				if (Memory.CurrentLevelNumber < Data.levelInfo.amountOfLevels[Memory.CurrentWorldIndex]) {
					Data.SetLevelOpen(Memory.CurrentLevelIndex + 1);
				} else if ((Memory.CurrentWorldIndex + 2) <= Data.levelInfo.amountOfWorlds) {
					Data.SetLevelOpen((Memory.CurrentWorldIndex + 1) * 30);
				}
				
				Data.SaveLevelData();
				ShowNewHighScore();
				ShowButtons();
			} else {
				ShowButtons();
			}
		}
	}
	
	private void ShowButtons() {
		buttonGroup.alpha = 1f;
		buttonGroup.blocksRaycasts = true;
		buttonGroup.interactable = true;
	}
}
