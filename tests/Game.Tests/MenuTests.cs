/*
 * Checks the front-end screens and the saved data behind them: the splash fading and then picking
 * the next scene by the first-play flag, the consent screen, and the start menu. The start menu
 * covers its sound manager, volume sliders, scrolling info panel, save-data clearing and hidden
 * dev-mode sequence, and the tests also make a round trip through Data's save files.
 * BuildStartMenu wires a MainMenu onto a fresh canvas and steps once so its start-up runs; calling
 * it twice shows one sound manager surviving a reload. Values are read back with LoadSettings or
 * LoadLevelData after each save.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The intro splash, consent, the start menu and its panels, dev mode and the save files.
/// </summary>
public class MenuTests : EngineTest {
	/// <summary>
	/// Every sound manager prefab made by these tests uses this mixer, so volume parameters can be
	/// read back with GetFloat.
	/// </summary>
	readonly AudioMixer mixer = new AudioMixer();

	MainMenu BuildStartMenu(GameObject soundPrefab) {
		SceneManager.LoadScene("StartMenu");
		GameObject canvas = Make("Canvas");
		MainMenu menu = canvas.AddComponent<MainMenu>();
		menu.mainGroup = Child<CanvasGroup>(canvas, "Main");
		menu.settingsGroup = Child<CanvasGroup>(canvas, "Settings");
		menu.infoGroup = Child<CanvasGroup>(canvas, "Info");
		menu.darkPanel = Child<CanvasGroup>(canvas, "Dark");
		menu.devPanel = Child<CanvasGroup>(canvas, "Dev");
		// The dev panel starts hidden; the dev-mode test checks that it reaches alpha 1.
		menu.devPanel.alpha = 0;
		menu.sliderMusicVol = Child<Slider>(canvas, "MusicVolume");
		menu.sliderSoundVol = Child<Slider>(canvas, "SoundVolume");
		menu.clearSaveDataText = Child<Text>(canvas, "ClearSaveData");
		menu.VersionText = Child<Text>(canvas, "Version");
		menu.soundmanagerPrefab = soundPrefab;
		GameObject info = Make("InfoText", canvas);
		menu.scrollingText = info.AddComponent<ScrollPanel>();
		menu.scrollingText.panel = info.AddComponent<RectTransform>();
		// The info text starts at y = -1000, which is also the position it wraps back to.
		menu.scrollingText.panel.localPosition = new Vector3(0, -1000, 0);
		canvas.SetActive(true);
		// One step lets MainMenu start, which creates the sound manager from soundPrefab the first
		// time; a second menu reuses the existing one.
		Host.Step(0.02f);
		return menu;
	}

	IntroScreen BuildIntro() {
		GameObject intro = Make("IntroScreen");
		IntroScreen screen = intro.AddComponent<IntroScreen>();
		screen.group = intro.AddComponent<CanvasGroup>();
		intro.SetActive(true);
		return screen;
	}

	[Fact]
	public void IntroSplashFadesPlaysTrackZeroAndGoesToConsentOnFirstPlayElseStartMenu() {
		GameObject soundObject = Object.Instantiate(SoundManagerPrefab(mixer), Vector3.zero, Quaternion.Euler(Vector3.zero));
		soundObject.name = "SoundManager";
		IntroScreen intro = BuildIntro();
		// At 3 s the splash is roughly half faded in, at 5 s fully in and by 8 s nearly out. No
		// scene is active until after 9.1 s, when Consent loads on first play.
		Run(3f);
		Assert.InRange(intro.group.alpha, 0.3f, 0.7f);
		Assert.Equal(0, soundObject.GetComponent<SoundManager>().CurrentTrack);
		Run(2f);
		Assert.Equal(1f, intro.group.alpha, 2);
		Run(3f);
		Assert.True(intro.group.alpha < 0.1f);
		Assert.Equal("", SceneManager.GetActiveScene().name);
		Run(1.1f);
		Assert.Equal("Consent", SceneManager.GetActiveScene().name);

		// With first play cleared, the same 9.1 s ends in StartMenu instead.
		Data.SetFirstPlay(false);
		BuildIntro();
		Run(9.1f);
		Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ConsentAgreeSavesFirstPlayAndLoadsStartMenuDisagreeQuitsLinksOpen() {
		Data.LoadSettings();
		GameObject screen = Make("Consent");
		Consent consent = screen.AddComponent<Consent>();
		screen.SetActive(true);
		// Both link buttons record a URL. Disagree only requests a quit, so Agree still runs
		// afterwards on the same screen and saves first play as false.
		consent.LearnMore();
		consent.ReadPrivacyPolicy();
		Assert.Equal(2, Application.openedURLs.Count);
		Assert.StartsWith("http://", Application.openedURLs[1]);
		consent.Disagree();
		Assert.True(Application.quitRequested);

		consent.Agree();
		Assert.Equal("StartMenu", SceneManager.GetActiveScene().name);
		Data.LoadSettings();
		Assert.False(Data.IsFirstPlay());
	}

	[Fact]
	public void StartMenuMakesTheSoundManagerOnceOpensLevel30AndStartsTheRightScene() {
		Data.LoadLevelData();
		// A total score saved for level 14 before the menu starts is enough for level 30 to read
		// as open after the reload.
		Data.SetTotalScore(14, 120);
		Data.SaveLevelData();
		GameObject prefab = SoundManagerPrefab(mixer);
		MainMenu menu = BuildStartMenu(prefab);
		GameObject soundObject = GameObject.Find("SoundManager");
		SoundManager sound = soundObject.GetComponent<SoundManager>();
		Assert.Equal(2, sound.CurrentTrack);
		Assert.True(sound.musicSource.isPlaying);
		Assert.Equal("Version: " + Data.versionNumber, menu.VersionText.text);
		Data.LoadLevelData();
		Assert.True(Data.GetLevelIsOpen(30));

		// The second menu's slider shows -7 because it reuses this same sound manager, while the
		// first menu is destroyed by the scene load.
		sound.SetMusicVolume(-7f);
		MainMenu later = BuildStartMenu(prefab);
		Assert.True(menu == null);
		Assert.Same(soundObject, GameObject.Find("SoundManager"));
		later.ShowSettings();
		Assert.Equal(-7f, later.sliderMusicVol.value);

		// From the same menu, the first StartLevelSelection goes to IntroAnim with level index 0
		// set in Memory, and the second goes to SelectMenu.
		later.StartLevelSelection();
		Assert.Equal("IntroAnim", SceneManager.GetActiveScene().name);
		Assert.Equal(0, Memory.CurrentLevelIndex);
		Assert.Equal(Data.levelInfo.levelInfo[0, 0], Memory.CurrentLevelName);
		later.StartLevelSelection();
		Assert.Equal("SelectMenu", SceneManager.GetActiveScene().name);
		later.ShowEndCredits();
		Assert.Equal("EndCredits", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void SoundSlidersReachTheMixerAreSavedAndReadBackClamped() {
		MainMenu menu = BuildStartMenu(SoundManagerPrefab(mixer));
		menu.ShowSettings();
		// The sliders write straight to the mixer's volMusic and volSound, and the values are
		// saved when ShowMain leaves the settings panel.
		menu.SetMusicVolume(-20f);
		menu.SetSoundFXVolume(-10f);
		float value;
		mixer.GetFloat("volMusic", out value);
		Assert.Equal(-20f, value);
		mixer.GetFloat("volSound", out value);
		Assert.Equal(-10f, value);
		menu.ShowMain();
		Data.LoadSettings();
		Assert.Equal(-20f, Data.GetMusicVolume());
		Assert.Equal(-10f, Data.GetSoundVolume());

		menu.ShowSettings();
		Assert.Equal(-20f, menu.sliderMusicVol.value);
		// Out-of-range values come back clamped: 12 reads as 0 and -80 reads as -50.
		menu.SetMusicVolume(12f);
		menu.SetSoundFXVolume(-80f);
		menu.ShowMain();
		Data.LoadSettings();
		Assert.Equal(0f, Data.GetMusicVolume());
		Assert.Equal(-50f, Data.GetSoundVolume());
	}

	[Fact]
	public void InfoPanelScrollsUpWrapsAndStopsWhenLeft() {
		MainMenu menu = BuildStartMenu(SoundManagerPrefab(mixer));
		RectTransform panel = menu.scrollingText.panel;
		menu.ShowInfo();
		Assert.Equal(1f, menu.infoGroup.alpha);
		// After 1 s the panel has risen between 115 and 125 from -1000. Once it is past the top
		// (set here to 1035), a single step puts it back at -1000.
		Run(1f);
		Assert.InRange(panel.localPosition.y, -885f, -875f);
		panel.localPosition = new Vector3(0, 1035, 0);
		Host.Step(0.1f);
		Assert.Equal(-1000f, panel.localPosition.y);
		Run(0.5f);
		// ShowMain stops the scroll: the panel stays at -1000, and the info group is at 0 a second
		// later.
		menu.ShowMain();
		Assert.Equal(-1000f, panel.localPosition.y);
		Run(1f);
		Assert.Equal(-1000f, panel.localPosition.y);
		Assert.Equal(0f, menu.infoGroup.alpha);
	}

	[Fact]
	public void ClearSaveDataAsksFirstThenDeletesBothFiles() {
		MainMenu menu = BuildStartMenu(SoundManagerPrefab(mixer));
		Data.SetTotalScore(3, 50);
		Data.SaveLevelData();
		Data.SaveVolume(-5f, -5f);
		// The first call only asks for confirmation and leaves the files. The second deletes
		// levelData.dat and settings.dat, and the score and music volume then read 0.
		menu.ClearSaveData();
		Assert.StartsWith("Are you sure?", menu.clearSaveDataText.text);
		Assert.True(File.Exists(DataFile("levelData.dat")));
		menu.ClearSaveData();
		Assert.Equal("All save data deleted", menu.clearSaveDataText.text);
		Assert.False(File.Exists(DataFile("levelData.dat")));
		Assert.False(File.Exists(DataFile("settings.dat")));
		Assert.Equal(0, Data.GetTotalScore(3));
		Assert.Equal(0f, Data.GetMusicVolume());
	}

	[Fact]
	public void DevModeOpensAfterThreeHidden1AndTwoHidden2AndAnyOtherOrderResets() {
		MainMenu menu = BuildStartMenu(SoundManagerPrefab(mixer));
		// Two Hidden1 clicks followed by Hidden2 break the sequence, and later clicks do not
		// complete it; the run below needs three Hidden1 clicks, then two Hidden2.
		menu.Hidden1Click();
		menu.Hidden1Click();
		menu.Hidden2Click();
		menu.Hidden1Click();
		menu.Hidden2Click();
		menu.Hidden2Click();
		Assert.False(Memory.inDevMode);
		menu.Hidden1Click();
		menu.Hidden1Click();
		menu.Hidden1Click();
		menu.Hidden2Click();
		menu.Hidden2Click();
		Assert.True(Memory.inDevMode);
		Assert.EndsWith("DEVMODE", menu.VersionText.text);
		Assert.Equal(1f, menu.devPanel.alpha);
	}

	[Fact]
	public void SaveDataIsReadBackByALaterLoadAndAFileOfAnotherTypeIsRefused() {
		Data.LoadLevelData();
		Data.SetYellowCrystals(5, 12);
		Data.SetBlueCrystals(5, 3);
		Data.SetRedCrystals(5, 2);
		Data.SetGreenCrystals(5, 1);
		Data.SetTotalScore(5, 40);
		Data.SetLevelOpen(6);
		Data.SaveLevelData();
		Data.SetFirstPlay(false);
		Data.SaveVolume(-12f, -7f);
		// Outfit 2 gets three parts and outfit 3 one part. GotOutfit is true for 2 and false for
		// 3, and selecting outfit 3 leaves the selected index at -1.
		for (int part = 0; part < 3; part++) Data.SaveOutfit(2, part);
		Data.SaveOutfit(3, 1);
		Data.SaveSelectedOutfit(2);

		Data.LoadLevelData();
		Assert.Equal(new[] { 12, 3, 2, 1, 40 }, new[] { Data.GetYellowCrystals(5), Data.GetBlueCrystals(5), Data.GetRedCrystals(5), Data.GetGreenCrystals(5), Data.GetTotalScore(5) });
		Assert.True(Data.GetLevelIsOpen(6));
		Assert.False(Data.GetLevelIsOpen(7));
		Assert.False(Data.IsFirstPlay());
		Assert.Equal(-12f, Data.GetMusicVolume());
		Assert.Equal(-7f, Data.GetSoundVolume());
		Assert.Equal(2, Data.GetSelectedOutfitIndex());
		Assert.True(Data.GotOutfit(2));
		Assert.Equal(1, Data.GetAmountOfOutfitParts(3));
		Assert.False(Data.GotOutfit(3));
		Data.SaveSelectedOutfit(3);
		Assert.Equal(-1, Data.GetSelectedOutfitIndex());

		// A settings.dat holding a serialized List<int> makes LoadSettings throw
		// SerializationException.
		using (FileStream file = File.Create(DataFile("settings.dat")))
			new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<int>());
		Assert.Throws<SerializationException>(() => Data.LoadSettings());
	}
}
