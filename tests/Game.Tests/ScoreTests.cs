/*
 * Tests of scoring, driven through the engine host: each test builds a level with LevelBuilder,
 * adds the props it needs, starts the game and then steps simulated time with Run and Host.Step
 * before asserting on counters, HUD texts, saved data and the active scene. Positions are set
 * directly instead of walked, and each MoveTo plays one frame so that trigger colliders register
 * the contact. The saved-data tests reload Data before reading it, so the assertions check what
 * was written to storage rather than what is cached in memory. Together the assertions pin the
 * crystal values: 2 yellow plus 1 blue give 4 points and one of each of the four colours gives 18,
 * so yellow is worth 1, blue 2, red 5 and green 10.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Crystals, outfits, lost crates, chests and the portal, the end of a level and its
/// score, ads and the last-level finale, in the level LevelBuilder builds.
/// </summary>
public class ScoreTests : EngineTest {
	/// <summary>
	/// Starts the level and runs 3 seconds so that its objects finish their start-up before the
	/// test touches them.
	/// </summary>
	static Game Begin(LevelBuilder level) {
		level.Start();
		Run(3f);
		return level.game;
	}

	/// <summary>Sets the character down at x on the floor and plays a frame: its colliders enter what is there.</summary>
	static void MoveTo(Game game, float x) {
		// The y of 0.65 is the floor height that every prop in these tests also uses, so the
		// character's box overlaps triggers placed at the same x.
		game.character.transform.position = new Vector3(x, 0.65f, 0);
		Host.Step(0.02f);
	}

	/// <summary>A part of a parent with a unit trigger box, at x on the floor.</summary>
	static T Trigger<T>(GameObject parent, string name, float x) where T : Component {
		// The child is given a unit trigger box at floor height, so MoveTo to the same x puts the
		// character inside it.
		T part = Child<T>(parent, name);
		part.transform.position = new Vector3(x, 0.65f, 0);
		part.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		return part;
	}

	static string Scene() {
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// The crystal at -6 is touched while the teleport flag is set and adds nothing. The four
	/// coloured crystals then add 1 + 2 + 5 + 10 = 18 points, a point plate rises and fades back
	/// into the pool, and the crystals are destroyed within 3.5 seconds.
	/// </summary>
	[Fact]
	public void CrystalsThePlayerTouchesCountWithTheirPointsHudAndPlateButNotWhileTeleporting() {
		LevelBuilder level = new LevelBuilder(1);
		string[] colors = { "yellow", "blue", "red", "green" };
		Crystal[] crystals = new Crystal[4];
		for (int i = 0; i < 4; i++) crystals[i] = level.Crystal(colors[i], new Vector3(4 + 4 * i, 0.65f, 0));
		level.Crystal("yellow", new Vector3(-6, 0.65f, 0));
		Game game = Begin(level);
		game.character.WillTeleport = true;
		MoveTo(game, -6);
		Assert.Equal(0, game.yellowCrystals);
		foreach (Crystal crystal in crystals) MoveTo(game, crystal.transform.position.x);
		Assert.Equal(new[] { 1, 1, 1, 1, 18 }, new[] { game.yellowCrystals, game.blueCrystals, game.redCrystals, game.greenCrystals, game.points });
		InventoryMenu hud = game.gameMenu.inventoryMenus[0];
		Assert.Equal(new[] { "1", "1", "1" }, new[] { hud.yellowCrystalText.text, hud.blueCrystalText.text, hud.redCrystalText.text });
		PointPool pool = game.pointPool;
		SpriteRenderer plate = pool.pointPlates[1].GetComponent<SpriteRenderer>();
		// The first yellow crystal shows on plate 1 and the fourth, green crystal on plate 4, each
		// with its colour's sprite.
		Assert.Same(pool.yellowSprites[2], plate.sprite);
		Assert.Same(pool.greenSprite, pool.pointPlates[4].GetComponent<SpriteRenderer>().sprite);
		Run(0.5f);
		// Half a second in, the plate has risen above its starting height but is still below 6.65.
		Assert.InRange(plate.transform.position.y, 3f, 6.65f);
		Run(1f);
		Assert.Equal(0f, plate.color.a);
		// After 1.5 seconds the plate is fully transparent and flagged ready, so the pool can use
		// it again.
		Assert.True(pool.pointPlates[1].ready);
		Run(2f);
		Assert.True(crystals[0] == null && crystals[3] == null);
	}

	/// <summary>
	/// Parts 0 to 2 of outfit 0 make a complete suit, while outfit 1 owns only part 0. Its pad
	/// therefore shows one padlock in the other state and stays locked, with saving disabled.
	/// </summary>
	[Fact]
	public void OutfitRoomShowsOwnedPartsSavesACompleteSuitThatDoublesEverySecondYellowAndLocksTheRest() {
		Data.LoadSettings();
		for (int part = 0; part < 3; part++) Data.SaveOutfit(0, part);
		Data.SaveOutfit(1, 0);
		LevelBuilder level = new LevelBuilder(1);
		level.Crystal("yellow", new Vector3(4, 0.65f, 0));
		level.Crystal("yellow", new Vector3(8, 0.65f, 0));
		Game game = Begin(level);
		GameMenu menu = game.gameMenu;
		OutfitRoom room = menu.outfitRoom.GetComponent<OutfitRoom>();
		menu.OpenOutfitRoom();
		Assert.True(menu.outfitRoom.enabled);
		// While the outfit room is open the game camera is disabled, and SaveAndClose enables it
		// again.
		Assert.False(game.cam.enabled);
		Assert.Equal("The Space Suit", room.txtHeadLine.text);
		OutfitRoomPad suit = room.pads[1], locked = room.pads[2];
		Sprite[] state = locked.padLockState;
		Assert.Equal(new[] { state[1], state[0], state[0] }, Array.ConvertAll(locked.padlocks, p => p.sprite));
		Assert.Equal(3, suit.amountOfParts);
		locked.SelectMe();
		Assert.Equal("Locked", room.txtHeadLine.text);
		Assert.False(room.btnSaveAndClose.interactable);
		suit.SelectMe();
		Assert.Equal("Suit of Rock", room.txtHeadLine.text);
		Assert.True(room.btnSaveAndClose.interactable);
		room.SaveAndClose();
		Assert.False(menu.outfitRoom.enabled);
		Assert.True(game.cam.enabled);
		Outfit outfit = game.character.outfit;
		// Saving applies the suit's material to the character mesh and enables only its first
		// accessory.
		Assert.Same(outfit.outfits[0], game.character.blipMesh.sharedMaterial);
		Assert.True(outfit.accessories[0].enabled);
		Assert.False(outfit.accessories[1].enabled);
		// Reloading the settings proves that index 0 was written to storage and not only applied.
		Data.LoadSettings();
		Assert.Equal(0, Data.GetSelectedOutfitIndex());
		MoveTo(game, 4);
		Assert.Equal(1, game.yellowCrystals);
		MoveTo(game, 8);
		// The second yellow crystal adds 2 (1 to 3) because the suit doubles every second yellow.
		Assert.Equal(3, game.yellowCrystals);
	}

	/// <summary>
	/// Builds a prefab for a small crystal of one colour, the kind a lost crate scatters.
	/// </summary>
	static GameObject TinyCrystal(string color) {
		GameObject prefab = LevelBuilder.Prefab("Tiny" + color);
		TinyCrystal tiny = prefab.AddComponent<TinyCrystal>();
		tiny.color = color;
		tiny.crystalMesh = prefab.AddComponent<MeshRenderer>();
		tiny.glimmer = Make("Glimmer", prefab);
		tiny.particles = LevelBuilder.Fx(prefab, "Burst");
		return prefab;
	}

	/// <summary>
	/// One tap freezes the character and opens the lid. About 4.5 seconds in, the 2 yellow and 1
	/// blue crystals are counted (2×1 + 1×2 = 4 points). About 8 seconds in, data pad part 2 of
	/// outfit 1 is saved, then the HUD shows the new part and the character is released. The pad is
	/// destroyed by 11 seconds.
	/// </summary>
	[Fact]
	public void ClickingALostCrateFreezesThePlayerCountsItsCrystalsAndItsDataPadSavesAnOutfitPart() {
		LevelBuilder level = new LevelBuilder(1);
		GameObject crate = Make("LostCrate", level.scene);
		crate.transform.position = new Vector3(0, 2.65f, 0);
		crate.AddComponent<BoxCollider>();
		crate.AddComponent<RotateSelf>();
		crate.AddComponent<Animation>();
		Child<SkinnedMeshRenderer>(crate, "Mesh");
		LostCrate lost = crate.AddComponent<LostCrate>();
		lost.yellowCrystal = TinyCrystal("yellow");
		lost.blueCrystal = TinyCrystal("blue");
		lost.amountOfYellowCrystals = 2;
		lost.amountOfBlueCrystals = 1;
		GameObject pad = lost.schematicPad = Make("DataPad", level.scene);
		pad.AddComponent<RotateSelf>();
		DataPad data = pad.AddComponent<DataPad>();
		data.outfitId = 1;
		data.partsIndex = 2;
		data.primaryAudio = pad.AddComponent<AudioSource>();
		data.partsRenderer = new MeshRenderer[3];
		for (int i = 0; i < 3; i++) {
			data.partsRenderer[i] = Child<MeshRenderer>(pad, "Part" + i);
			data.partsRenderer[i].materials = new[] { new Material() };
		}
		Game game = Begin(level);
		// The 0.02-second press is a short tap on the crate, not a hold.
		Press(crate, 0.02f);
		Run(2f);
		Assert.True(game.character.isFrozen);
		Assert.Equal("OpenLid", crate.GetComponent<Animation>().lastPlayed);
		Run(2.5f);
		Assert.Equal(new[] { 2, 1, 4 }, new[] { game.yellowCrystals, game.blueCrystals, game.points });
		// The character stays frozen after the crystals are counted, until the data pad has been
		// handled.
		Assert.True(game.character.isFrozen);
		Run(3.5f);
		Data.LoadSettings();
		Assert.True(Data.GotOutfitPart(1, 2));
		// The saved part's renderer gets a new main texture offset, checked here at its exact
		// value.
		Assert.Equal(new Vector2(1.24f, 1f), data.partsRenderer[2].materials[0].GetTextureOffset("_MainTex"));
		Run(1.5f);
		Assert.True(game.gameMenu.inventoryMenus[0].imgOutFitAdded.enabled);
		Assert.False(game.character.isFrozen);
		Run(1.5f);
		Assert.True(pad == null);
	}

	/// <summary>A chest at x with its hidden green crystal, and its indicator: a trigger round the chest and an activator above the character's head.</summary>
	static Chest Chest(LevelBuilder level, float x, int numOfChests, bool lastLevelOfWorld) {
		GameObject go = Make("Chest", level.scene);
		go.transform.position = new Vector3(x, 0.65f, 0);
		go.AddComponent<Animation>();
		Chest chest = go.AddComponent<Chest>();
		chest.numOfChests = numOfChests;
		chest.isLastLevelOfWorld = lastLevelOfWorld;
		GreenCrystal green = Child<GreenCrystal>(go, "GreenCrystal");
		green.crystalMesh = green.gameObject.AddComponent<MeshRenderer>();
		green.glimmer = Make("Glimmer", green.gameObject);
		green.glimmerMesh1 = Child<MeshRenderer>(green.glimmer, "Quad1");
		green.glimmerMesh2 = Child<MeshRenderer>(green.glimmer, "Quad2");
		green.particles = LevelBuilder.Fx(green.gameObject, "Burst");
		green.particles2 = LevelBuilder.Fx(green.gameObject, "Stars");
		LevelBuilder.Indicator(go, new Vector3(1, 1, 1), new Vector3(0, 2, 0));
		return chest;
	}

	/// <summary>
	/// Both chests need opening. The first gives its green crystal (+10 points), moves the camera
	/// to camTarget2 and lights one portal crystal, but the portal stays inactive and touching it
	/// ends nothing. The second lights the other crystal and activates the portal, and touching the
	/// portal then freezes the character, plays the end effect, shows the end menu and hides the
	/// HUD.
	/// </summary>
	[Fact]
	public void EachChestOpenedThroughItsIndicatorGivesItsGreenCrystalTheLastOpensThePortalWhichEndsTheLevel() {
		LevelBuilder level = new LevelBuilder(1);
		Chest first = Chest(level, -6, 2, false);
		Chest second = Chest(level, 6, 2, false);
		Portal portal = Trigger<Portal>(level.scene, "Portal", 20);
		GameObject gate = portal.gameObject;
		portal.mesh = gate.AddComponent<MeshRenderer>();
		portal.particles = LevelBuilder.Fx(gate, "Particles");
		portal.endEffectParticles = LevelBuilder.Fx(gate, "EndEffect");
		portal.camTarget1 = Make("CamTarget1", gate).transform;
		portal.camTarget2 = Make("CamTarget2", gate).transform;
		// camTarget2 is placed away from the origin so that the camera's arrival there can be told
		// apart.
		portal.camTarget2.position = new Vector3(20, 3, -10);
		portal.portalCrystalHolder = Child<PortalCrystalHolder>(gate, "Holder");
		PortalCrystal[] held = portal.portalCrystalHolder.portalCrystals = new PortalCrystal[2];
		for (int i = 0; i < 2; i++) {
			held[i] = Child<PortalCrystal>(gate, "Crystal" + i);
			held[i].crystalRenderer = held[i].gameObject.AddComponent<MeshRenderer>();
			held[i].part1 = LevelBuilder.Fx(held[i].gameObject, "Part1");
			held[i].part2 = LevelBuilder.Fx(held[i].gameObject, "Part2");
		}
		Game game = Begin(level);
		MoveTo(game, -6);
		// A 0.6-second press holds the activator long enough to open the chest.
		Press(first.GetComponentInChildren<Indicator>().activator, 0.6f);
		Run(1f);
		Assert.True(game.character.isFrozen);
		Run(7f);
		Assert.Equal(new[] { 1, 10 }, new[] { game.greenCrystals, game.points });
		Assert.Equal(portal.camTarget2.position, game.cam.transform.position);
		Assert.True(held[0].crystalRenderer.enabled);
		Assert.False(held[1].crystalRenderer.enabled);
		Run(4.5f);
		Assert.False(portal.isActivated);
		MoveTo(game, 20);
		Assert.False(game.gameMenu.endMenu[0].GetComponent<Canvas>().enabled);
		MoveTo(game, 6);
		Press(second.GetComponentInChildren<Indicator>().activator, 0.6f);
		Run(11.5f);
		Assert.Equal(2, game.greenCrystals);
		Assert.True(held[1].crystalRenderer.enabled);
		Assert.True(portal.isActivated && portal.mesh.enabled && portal.particles.isPlaying);
		Run(3f);
		MoveTo(game, 20);
		Assert.True(portal.endEffectParticles.isPlaying);
		Assert.True(game.character.isFrozen);
		Assert.True(game.gameMenu.endMenu[0].GetComponent<Canvas>().enabled);
		Assert.False(game.gameMenu.inventoryMenus[0].canvas.enabled);
	}

	/// <summary>Plays a level to its end with the given crystals, without ads, and lets the end menu tally them.</summary>
	static Game Tally(int levelIndex, int yellow, int blue, int red, int green) {
		Memory.displayAds = false;
		Game game = Begin(new LevelBuilder(levelIndex));
		game.yellowCrystals = yellow;
		game.blueCrystals = blue;
		game.redCrystals = red;
		game.greenCrystals = green;
		game.gameMenu.EndLevel();
		Run(25f);
		return game;
	}

	/// <summary>
	/// Saves a best total for a level before the test plays it.
	/// </summary>
	static void StoreBest(int levelIndex, int total) {
		Data.LoadLevelData();
		Data.SetTotalScore(levelIndex, total);
		Data.SaveLevelData();
	}

	/// <summary>
	/// The crystals 3, 2, 1, 1 give 3×1 + 2×2 + 5 + 10 = 22, equal to the stored best. That is
	/// enough to show the high-score group and to save the total with its crystal counts, and level
	/// 2 is opened. The camera rests on the vortex target and the next level loads 1.2 seconds
	/// after leaving.
	/// </summary>
	[Fact]
	public void LevelEndTalliesTheCrystalsSavesATotalAtTheBestWithItsCrystalsOpensTheNextLevelAndGoesThere() {
		StoreBest(1, 22);
		Game game = Tally(1, 3, 2, 1, 1);
		EndMenu end = game.gameMenu.endMenu[0];
		Assert.True(end.GetComponent<Canvas>().enabled);
		Assert.False(game.gameMenu.inventoryMenus[0].canvas.enabled);
		Assert.Equal(game.vortex.GetComponent<Vortex>().camTarget.position, game.cam.transform.position);
		Assert.Equal("22", end.totalScoreText.text);
		Assert.Equal(new[] { 1f, 1f }, new[] { end.highScoreGroup.alpha, end.buttonGroup.alpha });
		Data.LoadLevelData();
		Assert.Equal(new[] { 22, 3, 2, 1, 1 }, new[] { Data.GetTotalScore(1), Data.GetYellowCrystals(1), Data.GetBlueCrystals(1), Data.GetRedCrystals(1), Data.GetGreenCrystals(1) });
		Assert.True(Data.GetLevelIsOpen(2));
		end.GoToNextLevel();
		Run(1.2f);
		Assert.Equal("Jungle_BootCamp", Scene());
		Assert.Equal(2, Memory.CurrentLevelIndex);
	}

	[Fact]
	public void AWorldsLastLevelEndsInTheVoidABestOpensTheNextWorldALowerTotalSavesNothingAndTheLastLeadsToTheCredits() {
		// The best is stored for level 44, not 14, so level 14's tally meets no prior best.
		StoreBest(44, 23);
		Game game = Tally(14, 0, 0, 1, 0);
		Assert.Equal(new Vector3(0, 0, 800), game.cam.transform.position);
		Data.LoadLevelData();
		Assert.True(Data.GetLevelIsOpen(30));
		game.gameMenu.endMenu[0].GoToNextLevel();
		Run(1.2f);
		Assert.Equal("SelectMenu", Scene());

		// Resets the host between the two halves so that the second level starts from scratch.
		Host.Reset();
		EndMenu end = Tally(44, 0, 0, 4, 0).gameMenu.endMenu[0];
		Assert.Equal("20", end.totalScoreText.text);
		Assert.Equal(new[] { 0f, 1f }, new[] { end.highScoreGroup.alpha, end.buttonGroup.alpha });
		Data.LoadLevelData();
		Assert.Equal(new[] { 23, 0 }, new[] { Data.GetTotalScore(44), Data.GetRedCrystals(44) });
		end.ExitToMenu();
		Run(1.2f);
		Assert.Equal("EndCredits", Scene());
	}

	[Fact]
	public void AnAdRequestedAtTheStartIsShownWhenTheEndMenuIsLeftThenTheActionRunsAndAFailedLoadRunsItAtOnce() {
		Game game = Begin(new LevelBuilder(1));
		Assert.True(game.adManager.adIsLoaded);
		game.gameMenu.EndLevel();
		game.gameMenu.endMenu[0].GoToNextLevel();
		Run(1.2f);
		Assert.False(game.adManager.adIsLoaded);
		Assert.Equal("Jungle_Learning_The_Ropes", Scene());
		Run(0.5f);
		Assert.Equal("Jungle_BootCamp", Scene());

		Host.Reset();
		game = Begin(new LevelBuilder(1));
		// The handler ignores its sender here, so null is passed.
		game.adManager.HandleOnAdFailedToLoad(null, EventArgs.Empty);
		game.gameMenu.EndLevel();
		game.gameMenu.endMenu[0].ExitToMenu();
		Run(1.2f);
		Assert.Equal("SelectMenu", Scene());
	}

	[Fact]
	public void OnAWorldsLastLevelTheChestOpensTheShipsHatchAndTheFinishLineWalksTheCharacterInAndTheShipAscends() {
		LevelBuilder level = new LevelBuilder(44);
		Chest chest = Chest(level, -6, 1, true);
		GameObject root = Make("EndSequence", level.scene);
		EndSequence finale = root.AddComponent<EndSequence>();
		Liza liza = finale.liza = LevelBuilder.Liza(level.scene);
		liza.transform.position = new Vector3(16, 0, 0);
		finale.camPoint = Make("CamPoint", root).transform;
		finale.camPoint.position = new Vector3(10, 4, -20);
		finale.groundWind = LevelBuilder.Fx(root, "GroundWind");
		finale.hatchCollider1 = Child<BoxCollider>(liza.gameObject, "Hatch1");
		finale.hatchCollider2 = Child<BoxCollider>(liza.gameObject, "Hatch2");
		// Both hatch colliders are raised 6 units, above where the character walks.
		finale.hatchCollider1.center = finale.hatchCollider2.center = new Vector3(0, 6, 0);
		finale.hatchCollider3 = Child<BoxCollider>(root, "Hatch3");
		// hatchCollider3 is a solid 1×4×4 wall at x 10 between the finish line at 6 and the
		// stopper at 16, and the finish line disables it.
		finale.hatchCollider3.center = new Vector3(10, 1, 0);
		finale.hatchCollider3.size = new Vector3(1, 4, 4);
		Trigger<FinishLine>(root, "FinishLine", 6);
		Trigger<Stopper>(root, "Stopper", 16);
		Game game = Begin(level);
		Character character = game.character;
		MoveTo(game, 6);
		Run(0.5f);
		// The finish line is crossed before the chest is opened, so it must not halt the character
		// yet.
		Assert.False(character.halted);
		MoveTo(game, -6);
		Press(chest.GetComponentInChildren<Indicator>().activator, 0.6f);
		Run(7.5f);
		Assert.Equal("HatchDown", liza.GetComponent<Animation>().lastPlayed);
		Assert.True(liza.steamEffect.isPlaying);
		Run(6f);
		Assert.False(character.isFrozen);
		MoveTo(game, 6);
		Assert.False(finale.hatchCollider3.enabled);
		Assert.True(finale.hatchCollider1.enabled);
		Run(1.5f);
		// 1.5 seconds after the finish line the character has walked to the stopper at x 16.
		Assert.InRange(character.transform.position.x, 15f, 17f);
		Assert.Equal("HatchUp", liza.GetComponent<Animation>().lastPlayed);
		Run(2f);
		Assert.False(character.isVisible);
		Assert.True(liza.EnginesOn);
		Run(7.5f);
		Assert.True(liza.thrusterEffect.isPlaying);
		Assert.True(liza.transform.position.y > 10f);
		Assert.True(game.gameMenu.endMenu[0].GetComponent<Canvas>().enabled);
		Run(4f);
		Assert.InRange(liza.transform.position.y, 79f, 80f);
		// The 20 extra seconds let the end menu finish and save its tally before storage is read.
		Run(20f);
		// The finale ended the level once: a single tally saved the green crystal's 10 points.
		Data.LoadLevelData();
		Assert.Equal(10, Data.GetTotalScore(44));
	}
}
