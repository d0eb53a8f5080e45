/*
 * Builds the select, intro-animation and credits scenes out of bare GameObjects and checks their
 * timed behaviour. Clicking a world moves the camera and fills the fifteen-slot level grid from
 * Data. Open levels load their scene after the portal sequence, while locked ones do nothing. The
 * ten intro scenes move in turn and hand over to the first level, the credits run on a fixed
 * timeline, and the music and effect sources keep playing across scene loads. The fields menu,
 * grid and worlds are set only by BuildSelectMenu, and Click picks worlds by screen position over
 * two steps.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// World and level select, the intro animation, the end credits and music across scenes.
/// </summary>
public class SceneTests : EngineTest {
	/// <summary>
	/// Every sound manager prefab here shares this mixer, so the fade test can read volMusic from
	/// it.
	/// </summary>
	readonly AudioMixer mixer = new AudioMixer();
	SelectMenu menu;
	LevelLoader grid;
	/// <summary>
	/// worlds has three slots, but BuildSelectMenu fills only 0 and 2, so worlds[1] stays null.
	/// </summary>
	WorldSelect[] worlds;

	/// <summary>"SelectMenu": the camera at (0, 0, -10) looking along z, world 0 straight ahead, world 2 to the right.</summary>
	void BuildSelectMenu() {
		SceneManager.LoadScene("SelectMenu");
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject root = Make("SelectMenu");
		menu = root.AddComponent<SelectMenu>();
		menu.camGlider = cam.AddComponent<CamGlideSelect>();
		// The camera's resting position; later the camera is compared with each world's camTarget
		// and camTarget3 positions.
		menu.camGlider.camOrigPos = new Vector3(0, 0, -10);
		menu.selectCanvas = root.AddComponent<Canvas>();
		GameObject levels = Make("Levels", root);
		menu.levelLoader = grid = levels.AddComponent<LevelLoader>();
		grid.canvas = levels.AddComponent<Canvas>();
		grid.canvas.enabled = false;
		grid.group = levels.AddComponent<CanvasGroup>();
		grid.group.alpha = 0;
		grid.loading = Child<CanvasGroup>(levels, "Loading");
		grid.comingSoon = Child<CanvasGroup>(levels, "ComingSoon");
		grid.comingSoon.alpha = 0;
		// Fifteen slots are built; the tests read slots 0 to 2.
		grid.levelButtons = new Level[15];
		for (int i = 0; i < 15; i++) {
			Level slot = grid.levelButtons[i] = Child<Level>(levels, "Level" + i);
			slot.yellowScore = Child<Text>(slot.gameObject, "Yellow");
			slot.blueScore = Child<Text>(slot.gameObject, "Blue");
			slot.redScore = Child<Text>(slot.gameObject, "Red");
			slot.totScore = Child<Text>(slot.gameObject, "Total");
			slot.txtLevelName = Child<Text>(slot.gameObject, "Name");
			slot.txtLevelNumber = Child<Text>(slot.gameObject, "Number");
			slot.padLock = Child<Image>(slot.gameObject, "PadLock");
		}
		worlds = new WorldSelect[3];
		// Worlds 0 and 2 sit at x = 0 and x = 5, so a click at screen centre (960, 540) picks
		// world 0 and a click at (1440, 540) picks world 2, which shows the coming-soon panel.
		foreach (int w in new[] { 0, 2 }) {
			GameObject world = Make("World" + w, root);
			world.transform.position = new Vector3(2.5f * w, 0, 0);
			world.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			WorldSelect select = worlds[w] = world.AddComponent<WorldSelect>();
			select.worldIndex = w;
			select.selectMenu = menu;
			select.camTarget = Make("Target1", world).transform;
			// The three targets step closer to the world, from z = -4 to z = -1. The camera ends
			// at camTarget once a world is chosen and at camTarget3 just before a level loads.
			select.camTarget.position = new Vector3(2.5f * w, 0, -4);
			select.camTarget2 = Make("Target2", world).transform;
			select.camTarget2.position = new Vector3(2.5f * w, 1, -3);
			select.camTarget3 = Make("Target3", world).transform;
			select.camTarget3.position = new Vector3(2.5f * w, 1, -1);
			select.portal = Child<MenuPortal>(world, "Portal");
			select.portal.portalMesh = select.portal.gameObject.AddComponent<MeshRenderer>();
			select.portal.primaryAudio = select.portal.gameObject.AddComponent<AudioSource>();
			select.portal.particles = Child<ParticleSystem>(select.portal.gameObject, "Particles");
			select.portal.particles.gameObject.AddComponent<Renderer>();
		}
		cam.SetActive(true);
		root.SetActive(true);
		Host.Step(0.02f);
	}

	static void Click(float x, float y) {
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(0, true);
		Host.Step(0.02f);
		Input.SetMouseButton(0, false);
		Host.Step(0.02f);
	}

	static string ActiveScene() {
		return SceneManager.GetActiveScene().name;
	}

	[Fact]
	public void AClickedWorldFillsTheGridFromDataWorld2IsComingSoonAndBackLeaves() {
		Data.LoadLevelData();
		Data.SetYellowCrystals(1, 12);
		Data.SetRedCrystals(1, 3);
		Data.SetTotalScore(1, 40);
		Data.SetLevelOpen(1);
		Data.SaveLevelData();
		// With levelDataLoaded cleared after the save, the grid below shows the values saved
		// above.
		Data.levelDataLoaded = false;
		BuildSelectMenu();
		// The click at (960, 1000) hits no world, so selection stays allowed; the centre click
		// then picks world 0 and blocks further selection.
		Click(960, 1000);
		Assert.True(menu.allowWorldSelection);
		Click(960, 540);
		Assert.False(menu.allowWorldSelection);
		Run(2f);
		Assert.Equal(worlds[0].camTarget.position, Camera.main.transform.position);
		Assert.Equal(1f, grid.group.alpha);
		Assert.Equal(0f, grid.loading.alpha);
		Level[] slots = grid.levelButtons;
		// Slot 1 shows the saved 12 yellow, 0 blue, 3 red and 40 total, with its name and number
		// "2". Slots 0 and 1 are unlocked, and slot 2 stays locked because only level 1 was
		// opened.
		Assert.Equal(new[] { "12", "0", "3", "40", "Learning The Ropes", "2" }, new[] { slots[1].yellowScore.text, slots[1].blueScore.text,
			slots[1].redScore.text, slots[1].totScore.text, slots[1].txtLevelName.text, slots[1].txtLevelNumber.text });
		Assert.False(slots[0].padLock.enabled);
		Assert.False(slots[1].padLock.enabled);
		Assert.True(slots[2].padLock.enabled);
		Assert.Equal("Boot Camp", slots[2].txtLevelName.text);

		// Back from the grid re-enables selection and clears the slot texts. Back from the
		// coming-soon view hides it and stays in SelectMenu, and a further Back loads StartMenu.
		menu.Back();
		Run(2f);
		Assert.True(menu.allowWorldSelection);
		Assert.Equal("", slots[1].yellowScore.text);
		Click(1440, 540);
		Run(1f);
		Assert.Equal(1f, grid.comingSoon.alpha);
		Assert.Equal("", slots[0].txtLevelName.text);
		menu.Back();
		Run(2f);
		Assert.Equal(0f, grid.comingSoon.alpha);
		Assert.Equal("SelectMenu", ActiveScene());
		menu.Back();
		Assert.Equal("StartMenu", ActiveScene());
	}

	[Fact]
	public void AnOpenLevelLoadsItsSceneAfterTheSequenceALockedOneDoesNothing() {
		Data.LoadLevelData();
		Data.SetLevelOpen(1);
		BuildSelectMenu();
		Click(960, 540);
		Run(2f);
		// Slot 2 is locked, so six seconds after LoadMe the grid is still shown and the scene is
		// unchanged.
		grid.levelButtons[2].LoadMe();
		Run(6f);
		Assert.Equal(1f, grid.group.alpha);
		Assert.Equal("SelectMenu", ActiveScene());

		// LoadMe on an open slot writes index, number, name and world to Memory at once. By 4.9 s
		// the grid is faded, the portal mesh is on and the camera is at camTarget3; the level
		// scene is active by 5.2 s.
		grid.levelButtons[1].LoadMe();
		Assert.Equal(new object[] { 1, 2, "Learning The Ropes", 0 },
			new object[] { Memory.CurrentLevelIndex, Memory.CurrentLevelNumber, Memory.CurrentLevelName, Memory.CurrentWorldIndex });
		Run(4.9f);
		Assert.Equal(0f, grid.group.alpha);
		Assert.True(worlds[0].portal.portalMesh.enabled);
		Assert.Equal(worlds[0].camTarget3.position, Camera.main.transform.position);
		Assert.Equal("SelectMenu", ActiveScene());
		Run(0.3f);
		Assert.Equal(Data.levelInfo.levelInfo[1, 1], ActiveScene());

		BuildSelectMenu();
		Click(960, 540);
		Run(2f);
		// Slot 0 ends in IntroAnim rather than in a level scene.
		grid.levelButtons[0].LoadMe();
		Run(5.3f);
		Assert.Equal("IntroAnim", ActiveScene());
	}

	GameObject Prop(GameObject scene, string name) {
		return Child<SpriteRenderer>(scene, name).gameObject;
	}

	/// <summary>"IntroAnim": the master, its canvas and the ten scenes with the objects they move.</summary>
	IntroMaster BuildIntroAnim() {
		SceneManager.LoadScene("IntroAnim");
		GameObject root = Make("IntroMaster");
		IntroMaster master = root.AddComponent<IntroMaster>();
		master.canvas = root.AddComponent<Canvas>();
		master.canvas.enabled = false;
		master.soundmanagerPrefab = SoundManagerPrefab(mixer);
		GameObject[] s = master.scenes = new GameObject[10];
		// The scenes are created in order, Scene1 to Scene10, and the test reads their z positions
		// by index.
		for (int i = 0; i < 10; i++) s[i] = Make("Scene" + (i + 1), root);
		IntroScene1 s1 = s[0].AddComponent<IntroScene1>();
		s1.text1 = Child<CanvasGroup>(s[0], "Text");
		s1.logo = Child<CanvasGroup>(s[0], "Logo");
		s1.lizaAngle = Prop(s[0], "Liza");
		s1.bg = Prop(s[0], "Background");
		IntroScene2 s2 = s[1].AddComponent<IntroScene2>();
		s2.lizaFront = Prop(s[1], "Liza");
		IntroScene3 s3 = s[2].AddComponent<IntroScene3>();
		s3.lizaInside = Prop(s[2], "Liza");
		s3.asteroid = Prop(s[2], "Asteroid");
		s3.alertLines = Prop(s[2], "Alert").GetComponent<SpriteRenderer>();
		IntroScene4 s4 = s[3].AddComponent<IntroScene4>();
		s4.lizaInside = Prop(s[3], "Liza");
		s4.asteroid = Prop(s[3], "Asteroid");
		IntroScene5 s5 = s[4].AddComponent<IntroScene5>();
		s5.bang = Prop(s[4], "Bang");
		s5.bangText = Prop(s[4], "BangText");
		s5.junk = new[] { Prop(s[4], "Junk1"), Prop(s[4], "Junk2") };
		IntroScene6 s6 = s[5].AddComponent<IntroScene6>();
		s6.liza = Prop(s[5], "Liza");
		s6.junk = new[] { Prop(s[5], "Crystal1"), Prop(s[5], "Crystal2") };
		IntroScene7 s7 = s[6].AddComponent<IntroScene7>();
		s7.space = Prop(s[6], "Space");
		s7.cockpit = Prop(s[6], "Cockpit");
		s7.rotScript = s7.space.AddComponent<RotateSelf>();
		IntroScene8 s8 = s[7].AddComponent<IntroScene8>();
		s8.blipLookingBack = Prop(s[7], "BlipBack");
		s8.blipLookingAtScreen = Prop(s[7], "BlipScreen");
		s8.screenObjects = Prop(s[7], "Screen");
		IntroScene9 s9 = s[8].AddComponent<IntroScene9>();
		s9.space = Prop(s[8], "Space");
		s9.junk = new[] { Prop(s[8], "Junk1") };
		IntroScene10 s10 = s[9].AddComponent<IntroScene10>();
		s10.liza = Prop(s[9], "Liza");
		s1.introMaster = s2.introMaster = s3.introMaster = s4.introMaster = s5.introMaster = master;
		s6.introMaster = s7.introMaster = s8.introMaster = s9.introMaster = s10.introMaster = master;
		root.SetActive(true);
		return master;
	}

	[Fact]
	public void IntroPlaysTheTenScenesInTurnThenLetsTheHeldLevelInAndSkipLetsItInAtOnce() {
		IntroMaster master = BuildIntroAnim();
		GameObject[] scenes = master.scenes;
		// Host.Run over 0.1 s in 0.02 s steps lets the master start: its canvas is on, track1 is
		// loaded and scene 1 is at z = 5.
		Host.Run(0.1f, 0.02f);
		Assert.True(master.canvas.enabled);
		SoundManager sound = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		Assert.Equal("track1", sound.musicSource.clip.name);
		Assert.Equal(5f, scenes[0].transform.position.z);
		Transform prop = Make("Prop", scenes[0]).transform;
		prop.localPosition = Vector3.zero;
		// After one 0.02 s step the prop has moved at most 0.01 of the 2 units toward its target,
		// and z is left at 0.
		master.MoveObjectSmooth(prop, new Vector3(0, 2, 0), 1f);
		Host.Step(0.02f);
		Assert.Equal(0f, prop.localPosition.z);
		Assert.InRange(prop.localPosition.y, 0f, 0.01f);
		// By 36 s scene 1 is at z = 15, scene 2 at 5 and scene 3 at 0, and the music has changed
		// to track2.
		Run(36f);
		Assert.Equal(new[] { 15f, 5f, 0f }, new[] { scenes[0].transform.position.z, scenes[1].transform.position.z, scenes[2].transform.position.z });
		Assert.Equal("track2", sound.musicSource.clip.name);
		// At 102 s no scene is at z = 0 and the last one is at 5; the level scene loads only in
		// the next 2 s, with the music still playing.
		Run(66f);
		Assert.Equal(5f, scenes[9].transform.position.z);
		Assert.All(scenes, scene => Assert.NotEqual(0f, scene.transform.position.z));
		Assert.Equal("IntroAnim", ActiveScene());
		Run(2f);
		Assert.Equal("Jungle_The_Beginning", ActiveScene());
		Assert.True(sound.musicSource.isPlaying);

		master = BuildIntroAnim();
		Host.Run(0.1f, 0.02f);
		// SkipIntro loads the level within one step and keeps the SoundManager object created by
		// the first master.
		master.SkipIntro();
		Host.Step(0.02f);
		Assert.Equal("Jungle_The_Beginning", ActiveScene());
		Assert.Same(sound.gameObject, GameObject.Find("SoundManager"));
	}

	[Fact]
	public void EndCreditsShowTheCardsOnTheirTimelineThenLoadStartMenu() {
		Object.Instantiate(SoundManagerPrefab(mixer), Vector3.zero, Quaternion.Euler(Vector3.zero)).name = "SoundManager";
		GameObject root = Make("Credits");
		Credits credits = root.AddComponent<Credits>();
		credits.displayText = Child<Text>(root, "Text");
		CanvasGroup[] groups = new CanvasGroup[6];
		for (int i = 0; i < 6; i++) groups[i] = Child<CanvasGroup>(root, "Group" + i);
		credits.group = groups[0];
		credits.groupImg1 = groups[1];
		credits.groupImg2 = groups[2];
		credits.groupImg3 = groups[3];
		credits.groupTxt1 = groups[4];
		credits.groupTxt2 = groups[5];
		root.SetActive(true);
		// Credits timeline: by 5 s track 0 is playing and the first card is shown, and by 14 s the
		// second card. By 45 s all four image and text groups are shown, and by 65 s the closing
		// text and third image. No scene is active at 73 s, and StartMenu loads by 75 s.
		Run(5f);
		Assert.Equal(0, GameObject.Find("SoundManager").GetComponent<SoundManager>().CurrentTrack);
		Assert.StartsWith("Alex Sample", credits.displayText.text);
		Assert.Equal(1f, credits.group.alpha);
		Run(9f);
		Assert.StartsWith("Robin Sample", credits.displayText.text);
		Run(31f);
		Assert.Equal(new[] { 1f, 1f, 1f, 1f }, new[] { credits.groupImg1.alpha, credits.groupImg2.alpha, credits.groupTxt1.alpha, credits.groupTxt2.alpha });
		Run(20f);
		Assert.Equal("Thank you for playing!", credits.displayText.text);
		Assert.Equal(1f, credits.groupImg3.alpha);
		Run(8f);
		Assert.Equal("", ActiveScene());
		Run(2f);
		Assert.Equal("StartMenu", ActiveScene());
	}

	[Fact]
	public void MusicSurvivesSceneLoadsSwitchesWithAFadeAndAudioHandlerPlaysItsSources() {
		GameObject soundObject = Object.Instantiate(SoundManagerPrefab(mixer), Vector3.zero, Quaternion.Euler(Vector3.zero));
		SoundManager sound = soundObject.GetComponent<SoundManager>();
		sound.PlayMusic(2);
		// The music starts on track 2 at -10 before the scene load, which is the level the fade
		// below returns to.
		sound.SetMusicVolume(-10f);
		GameObject musicObject = Make("MusicManager");
		MusicManager music = musicObject.AddComponent<MusicManager>();
		music.music = musicObject.AddComponent<AudioSource>();
		music.menuMusic = new AudioClip { length = 30f };
		musicObject.SetActive(true);
		music.PlayMusic();
		SceneManager.LoadScene("SelectMenu");
		Run(1f);
		// Both music objects still exist and play one second after SelectMenu loads.
		Assert.False(sound == null || music == null);
		Assert.True(sound.musicSource.isPlaying);
		Assert.True(music.music.isPlaying);

		float low = 0, volume = 0;
		// Switching to track 3 dips volMusic to -40 and brings it back to -10 within 60 steps of
		// 0.02 s. Asking again for the track already playing leaves the volume at -10.
		sound.PlayMusic(3);
		for (int i = 0; i < 60; i++) {
			Host.Step(0.02f);
			mixer.GetFloat("volMusic", out volume);
			low = System.Math.Min(low, volume);
		}
		Assert.Equal(-40f, low);
		Assert.Equal(-10f, volume);
		Assert.Equal("track3", sound.musicSource.clip.name);
		sound.PlayMusic(3);
		Host.Step(0.02f);
		mixer.GetFloat("volMusic", out volume);
		Assert.Equal(-10f, volume);
		Assert.Equal(3, sound.CurrentTrack);
		sound.PlayTheme();
		Run(1f);
		// StopMusic after PlayTheme leaves the music source silent within a second.
		sound.StopMusic();
		Run(1f);
		Assert.False(sound.musicSource.isPlaying);

		GameObject fx = Make("Character");
		AudioHandler handler = fx.AddComponent<AudioHandler>();
		handler.clips = new[] { new AudioClip { name = "teleport" }, new AudioClip { name = "hook" }, new AudioClip { name = "stone" } };
		handler.primaryAudio = Child<AudioSource>(fx, "Primary");
		handler.secondaryAudio = Child<AudioSource>(fx, "Secondary");
		handler.thirdAudio = Child<AudioSource>(fx, "Third");
		fx.SetActive(true);
		handler.PlayPrimary(0);
		Assert.Same(handler.clips[0], handler.primaryAudio.clip);
		Assert.True(handler.primaryAudio.isPlaying);
		// The secondary source plays clip 2 twice, 0.6 s apart, and is idle 0.6 s after the second
		// call.
		handler.PlaySecondary(2);
		Run(0.6f);
		handler.PlaySecondary(2);
		Run(0.6f);
		Assert.False(handler.secondaryAudio.isPlaying);
		// PlayThird plays clip 1 as a one-shot on the third source.
		handler.PlayThird(1);
		Assert.Same(handler.clips[1], handler.thirdAudio.lastOneShot);
	}
}
