/*
 * Drives whole levels built by LevelBuilder through simulated time and input, and checks what the
 * player would see: how many components report before play, the cheat-mode crystals, the landing
 * intro and its skip, drag walking, tilt gravity, the follow camera with a zoom area, map mode,
 * and the options menu with its scene changes. Each test builds a fresh level and usually calls
 * Begin so the start teleport is over. It then alternates Run or Host.Step with input changes and
 * asserts on Game, Memory, Data, Physics and SceneManager state. The tilt tests depend on the
 * order in which Input.acceleration is set and time is advanced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A level as the example builds it: its start, the landing intro, walking by dragging,
/// gravity by tilting, the camera, map mode, pause and options.
/// </summary>
public class LevelTests : EngineTest {
	/// <summary>Starts the level and plays through the start teleport.</summary>
	static void Begin(LevelBuilder level) {
		level.Start();
		// Three seconds covers the 0.5 s before the level track starts plus the further 2.5 s
		// until the teleport belt is off, as the first test shows, so tests that call Begin start
		// with gravity change allowed.
		Run(3f);
	}

	[Fact]
	public void LevelStartsOnceTheEightComponentsReportAndCheatModeAddsOneCrystalOfEachColour() {
		LevelBuilder level = new LevelBuilder(1);
		Game game = level.game;
		// Cheat mode is set before Start, while the level is still loading.
		game.cheatMode = true;
		level.Start();
		// One 0.02 s step is enough for all eight components to report and for the HUD, gravity,
		// shutter and backdrop to be set, but the level's music changes only after a further 0.5
		// s.
		Host.Step(0.02f);
		Assert.Equal(8, game.componentsLoaded);
		InventoryMenu hud = game.gameMenu.inventoryMenus[0];
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { game.yellowCrystals, game.blueCrystals, game.redCrystals, game.greenCrystals });
		Assert.Equal(18, game.points);
		Assert.Equal("1", hud.yellowCrystalText.text);
		Assert.True(hud.canvas.enabled);
		Assert.Equal("Stage 2", hud.txtInfo1.text);
		Assert.Equal("Learning The Ropes", hud.txtInfo2.text);
		Assert.True(game.adManager.adIsLoaded);
		Assert.Equal(-40f, Physics.gravity.y);
		Assert.Equal(-2f, game.camControl.shutter.localPosition.z);
		Assert.Same(game.backgroundCamera.GetComponent<BackgroundSettings>().backdropMaterials[0], game.backgroundCamera.GetComponentInChildren<MeshRenderer>().sharedMaterial);
		Assert.Same(game.character.outfit.defaultOutfit, game.character.blipMesh.sharedMaterial);
		Assert.NotEqual(Data.levelInfo.track[1], game.Sound.CurrentTrack);
		Run(0.5f);
		Assert.Equal(Data.levelInfo.track[1], game.Sound.CurrentTrack);
		Assert.True(game.character.teleportBeltIsOn);
		Run(2.5f);
		Assert.False(game.character.teleportBeltIsOn);
		Assert.False(game.character.blipRigidBody.isKinematic);
		Assert.True(game.allowGravityChange);
	}

	[Fact]
	public void LandingIntroLandsTheShipWalksTheCharacterOutAndGivesControlBackAndSkipOnlyLands() {
		LevelBuilder level = new LevelBuilder(0);
		// With fireStartSequence set and a StartSequence in the scene, componentsLoaded reaches 9
		// instead of the 8 of a plain start.
		level.game.fireStartSequence = true;
		GameObject landing = Make("StartSequence", level.scene);
		landing.transform.position = new Vector3(0, 0, 0);
		BoxCollider walkEnd = landing.AddComponent<BoxCollider>();
		walkEnd.isTrigger = true;
		// The trigger's centre is 6 units along x from the origin; later the character is checked
		// to be past x = 4 and frozen.
		walkEnd.center = new Vector3(6, 1, 0);
		StartSequence sequence = landing.AddComponent<StartSequence>();
		sequence.liza = LevelBuilder.Liza(level.scene);
		sequence.groundWind = LevelBuilder.Fx(landing, "Wind");
		sequence.groundSplash = LevelBuilder.Fx(landing, "Splash");
		sequence.camPos1 = Make("CamPos1", landing).transform;
		sequence.camPos2 = Make("CamPos2", landing).transform;
		sequence.camPos3 = Make("CamPos3", landing).transform;
		sequence.lizaStartPos = Make("LizaStart", landing).transform;
		// The ship starts 60 units up: after 11 s it is between 0.5 and 30 with engines on, and
		// after 14 s it is at exactly 0.
		sequence.lizaStartPos.position = new Vector3(0, 60, 0);
		sequence.hintPrefab = level.game.blip.GetComponentInChildren<HintSystem>().hintPrefab;
		Game game = level.game;
		level.Start();
		// Timeline checked below: at 1 s touch input is off and the character hidden; at 11 s the
		// ship is descending; at 14 s it has landed; at 17 s the hatch is down and the character
		// visible; at 25 s the character is frozen past x = 4; at 33 s control is back, with the
		// Stage 1 HUD and track 0.
		Run(1f);
		Assert.Equal(9, game.componentsLoaded);
		Assert.False(game.allowTouchInput);
		Assert.False(game.character.isVisible);
		Run(10f);
		Assert.True(sequence.liza.EnginesOn);
		Assert.InRange(sequence.liza.transform.position.y, 0.5f, 30f);
		Run(3f);
		Assert.Equal(0f, sequence.liza.transform.position.y);
		Run(3f);
		Assert.Equal("HatchDown", sequence.liza.GetComponent<Animation>().lastPlayed);
		Assert.True(game.character.isVisible);
		Run(8f);
		Assert.True(game.character.transform.position.x > 4f);
		Assert.True(game.character.isFrozen);
		Run(8f);
		Assert.True(game.allowTouchInput);
		Assert.True(game.allowGravityChange);
		Assert.False(game.character.isFrozen);
		Assert.Equal("Stage 1", game.gameMenu.inventoryMenus[0].txtInfo1.text);
		Assert.True(game.character.GetComponentInChildren<Canvas>().enabled);
		Assert.Equal(Data.levelInfo.track[0], game.Sound.CurrentTrack);

		// The skip case is built after Host.Reset. Only the ship is wired to it, yet one second
		// later the hatch is down, the shutter is at -2 and the HUD and character are shown.
		Host.Reset();
		LevelBuilder skipped = new LevelBuilder(0);
		skipped.game.fireStartSequence = true;
		GameObject landed = Make("StartSequence", skipped.scene);
		StartSequence skip = landed.AddComponent<StartSequence>();
		skip.skip = true;
		skip.liza = LevelBuilder.Liza(skipped.scene);
		skipped.Start();
		Run(1f);
		Assert.Equal("HatchDown", skip.liza.GetComponent<Animation>().lastPlayed);
		Assert.Equal(-2f, skipped.game.camControl.shutter.localPosition.z);
		Assert.True(skipped.game.gameMenu.inventoryMenus[0].canvas.enabled);
		Assert.True(skipped.game.character.isVisible);
	}

	[Fact]
	public void DraggingWalksTheCharacterTurnsItFirstMirrorsUpsideDownAndPansTheMapInMapMode() {
		LevelBuilder level = new LevelBuilder(1);
		// The ceiling at y = 8.5 gives the character a surface once gravity points up; there it is
		// checked to be above y = 7.
		level.Solid("Ceiling", new Vector3(0, 8.5f, 0), new Vector3(400, 1, 20));
		Game game = level.game;
		Begin(level);
		Transform character = game.character.transform;
		// A 0.06 s drag leaves x at 0, while continuing the same drag for 0.5 s moves the
		// character past x = 2.
		Drag(3, 0.06f);
		Assert.Equal(0f, character.position.x, 2);
		Drag(3, 0.5f);
		Assert.True(character.position.x > 2f);
		Lift();
		Run(0.5f);
		// The character may still move in the first 0.5 s after Lift, but between 0.5 s and 1 s
		// its x stays the same to one decimal.
		float stoppedAt = character.position.x;
		Run(0.5f);
		Assert.Equal(stoppedAt, character.position.x, 1);

		// Reversing first turns the character: 0.4 s of leftward drag leaves x unchanged. Only the
		// next 0.6 s sets facingDirection to 0 and moves it more than 1 unit back.
		Drag(-3, 0.4f);
		Assert.Equal(stoppedAt, character.position.x, 1);
		Drag(-3, 0.6f);
		Assert.Equal(0, game.character.blipMovement.facingDirection);
		Assert.True(character.position.x < stoppedAt - 1f);
		Lift();

		// Acceleration (0, 1, 0) sets gravity direction 1, which puts the character on the
		// ceiling, where a rightward drag still moves it to greater x.
		Input.acceleration = new Vector3(0, 1, 0);
		Run(2f);
		Assert.Equal(1, Memory.gravityDirection);
		Assert.True(character.position.y > 7f);
		float upsideDownAt = character.position.x;
		Drag(3, 1.5f);
		Lift();
		Assert.True(character.position.x > upsideDownAt + 2f);

		game.gameMenu.ToggleMapMode();
		Run(1.2f);
		Assert.True(game.inMapMode);
		float camX = game.cam.transform.position.x;
		float characterX = character.position.x;
		// In map mode the same rightward drag moves the camera to smaller x by more than 0.1,
		// while the character's x does not change to two decimals.
		Drag(3, 0.5f);
		Lift();
		Assert.True(game.cam.transform.position.x < camX - 0.1f);
		Assert.Equal(characterX, character.position.x, 2);
	}

	[Fact]
	public void TiltingSetsGravityHalfASecondLaterAndALaterTiltReplacesThePendingOne() {
		LevelBuilder level = new LevelBuilder(1);
		Game game = level.game;
		Begin(level);
		List<int> changes = new List<int>();
		game.OnGravityChange += dir => changes.Add(dir);
		// Gravity.y is still -40 after 0.4 s, and gravity.x is -40 by 0.6 s, so the change lands
		// between those times. The HUD switches from inventory menu 0 to menu 2, matching
		// direction 2.
		Input.acceleration = new Vector3(-1, 0, 0);
		Run(0.4f);
		Assert.Equal(-40f, Physics.gravity.y);
		Run(0.2f);
		Assert.Equal(-40f, Physics.gravity.x);
		Assert.Equal(2, Memory.gravityDirection);
		Assert.True(game.gameMenu.inventoryMenus[2].canvas.enabled);
		Assert.False(game.gameMenu.inventoryMenus[0].canvas.enabled);
		Run(0.5f);
		// Half a second after the change, the character's z rotation has reached 270 degrees.
		Assert.Equal(270f, game.character.transform.eulerAngles.z, 1);

		// A right tilt held for only 0.2 s is replaced by the up tilt before it takes effect, so
		// OnGravityChange records only 2 then 1, and gravity ends along +y.
		Input.acceleration = new Vector3(1, 0, 0);
		Run(0.2f);
		Input.acceleration = new Vector3(0, 1, 0);
		Run(1f);
		Assert.Equal(new List<int> { 2, 1 }, changes);
		Assert.Equal(40f, Physics.gravity.y);
	}

	[Fact]
	public void CameraFollowsTheCharacterAndAZoomAreaAddsItsZoomWhileInside() {
		LevelBuilder level = new LevelBuilder(1);
		GameObject area = Make("ZoomArea", level.scene);
		area.transform.position = new Vector3(10, 1, 0);
		area.AddComponent<BoxCollider>().isTrigger = true;
		area.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		area.AddComponent<ZoomArea>().adjustZoom = -10f;
		Game game = level.game;
		Begin(level);
		Transform body = game.character.blipBody;
		Transform cam = game.cam.transform;
		// Outside any zoom area the camera sits 2 above and 16 behind the character's body.
		Assert.Equal(body.position.y + 2f, cam.position.y, 2);
		Assert.Equal(body.position.z - 16f, cam.position.z, 2);
		// Inside the area at x = 10 the camera centres there, and the area's -10 adds to the
		// distance: 16 becomes 26 behind. Moving to x = 20 restores 16.
		game.character.transform.position = new Vector3(10, 0.65f, 0);
		Run(1f);
		Assert.Equal(10f, cam.position.x, 2);
		Assert.Equal(body.position.z - 26f, cam.position.z, 1);
		game.character.transform.position = new Vector3(20, 0.65f, 0);
		Run(1f);
		Assert.Equal(body.position.z - 16f, cam.position.z, 1);
	}

	[Fact]
	public void MapModePausesMovesTheCameraOutAndBackAndRestoresGravity() {
		LevelBuilder level = new LevelBuilder(1);
		Game game = level.game;
		Begin(level);
		List<int> changes = new List<int>();
		game.OnGravityChange += dir => changes.Add(dir);
		// ToggleMapMode pauses at once, and the camera is at z = -40 within 1.1 s. The second
		// toggle unpauses, restores timeScale 1 and restores the 16-unit follow distance.
		game.gameMenu.ToggleMapMode();
		Assert.True(game.isPaused);
		Run(1.1f);
		Assert.True(game.inMapMode);
		Assert.Equal(-40f, game.cam.transform.position.z, 2);
		game.gameMenu.ToggleMapMode();
		Run(1.1f);
		Assert.False(game.inMapMode);
		Assert.False(game.isPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(game.character.blipBody.position.z - 16f, game.cam.transform.position.z, 2);
		// Over the whole round trip OnGravityChange fires exactly once, with direction 0.
		Assert.Equal(new List<int> { 0 }, changes);
	}

	[Fact]
	public void OptionsPauseShowTheVolumesSaveThemOnExitAndRestartOrLeaveTheLevel() {
		LevelBuilder level = new LevelBuilder(1);
		Game game = level.game;
		Begin(level);
		GameMenu menu = game.gameMenu;
		// ShowOptions has no effect while inZoom is set, so the game stays unpaused.
		game.inZoom = true;
		menu.ShowOptions();
		Assert.False(game.isPaused);
		game.inZoom = false;
		// This volume is what the options slider shows 1.1 s after opening. ExitOptions saves it,
		// so a fresh LoadSettings reads -12 back.
		game.Sound.SetMusicVolume(-12f);
		menu.ShowOptions();
		// Options drop timeScale below 0.001 and hide the HUD. After ExitOptions the HUD is still
		// hidden at 0.5 s and is back by 1.1 s.
		Assert.True(Time.timeScale < 0.001f);
		Assert.False(menu.inventoryMenus[0].canvas.enabled);
		Run(1.1f);
		Assert.Equal(1f, menu.optionsMenu[0].group.alpha);
		Assert.Equal(-12f, menu.optionsMenu[0].sliderMusicVol.value);
		menu.ExitOptions();
		Assert.Equal(1f, Time.timeScale);
		Data.LoadSettings();
		Assert.Equal(-12f, Data.GetMusicVolume());
		Run(0.5f);
		Assert.False(menu.inventoryMenus[0].canvas.enabled);
		Run(0.6f);
		Assert.True(menu.inventoryMenus[0].canvas.enabled);

		// RestartLevel makes the level's scene active again by name. ExitToMenu destroys the Game
		// one step later, and SelectMenu is active after a further 0.2 s.
		menu.RestartLevel();
		Assert.Equal("Jungle_Learning_The_Ropes", SceneManager.GetActiveScene().name);
		menu.ExitToMenu();
		Host.Step(0.02f);
		Assert.True(game == null);
		Run(0.2f);
		Assert.Equal("SelectMenu", SceneManager.GetActiveScene().name);
	}
}
