/*
 * Tests of the world's props in a level built by LevelBuilder: hints, breakable stones, the
 * swinging bridge, checkpoints and falls, crystal teleporters, the crystal pathway puzzle,
 * animated scenery, debug tools and the public calls a scene makes. xUnit builds a new instance
 * for every test, so each test gets its own LevelBuilder. Props are added to level.scene before
 * Begin starts the level, and each test then moves the character with Put or Touch and steps time
 * with Run or Host.Step before asserting. The Indicator and Touch helpers go together: Touch
 * stands the character just left of an indicator and holds its activator.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Hints, stones, bridges, falls and checkpoints, crystal teleporters and
/// puzzles, scenery, debug tools and the calls the scene makes, played in the level LevelBuilder builds.
/// </summary>
public class WorldTests : EngineTest {
	/// <summary>
	/// Created in the constructor, so level.game exists before Begin, and tests configure the game
	/// (the blip's hints, cheat mode) before it starts.
	/// </summary>
	readonly LevelBuilder level;
	Game game { get { return level.game; } }

	public WorldTests() {
		level = new LevelBuilder(1);
	}

	void Begin() {
		level.Start();
		Run(3f);
	}

	/// <summary>Sets the character down at a spot, as if it had walked there.</summary>
	void Put(float x, float y = 0.65f) {
		game.character.transform.position = new Vector3(x, y, 0);
		// The 0.2 seconds let triggers and physics react to the new position before the test
		// checks anything.
		Run(0.2f);
	}

	/// <summary>
	/// A trigger box width×2×2 centred at y 1, so it spans the floor from x - width/2 to x +
	/// width/2.
	/// </summary>
	GameObject Trigger(string name, float x, float width) {
		GameObject go = Make(name, level.scene);
		go.transform.position = new Vector3(x, 1, 0);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(width, 2, 2);
		return go;
	}

	/// <summary>
	/// A 4-wide hint trigger at x that shows image index.
	/// </summary>
	Hint Hint(float x, int index) {
		Hint hint = Trigger("Hint", x, 4).AddComponent<Hint>();
		hint.index = index;
		return hint;
	}

	/// <summary>An indicator on its parent: a trigger area 3 units wide, the activator 2 up and 6 nearer the camera.</summary>
	static Indicator Indicator(GameObject parent) {
		// The activator's offset of 6 toward the camera keeps it in front of the prop, where Press
		// can reach it.
		return LevelBuilder.Indicator(parent, new Vector3(3, 4, 2), new Vector3(0, 2, -6));
	}

	/// <summary>Walks up to an indicator and holds a finger on its activator past the primer time.</summary>
	void Touch(Indicator indicator) {
		// 1.2 units left of the indicator is inside its 3-wide trigger, which spans 1.5 either
		// side.
		Put(indicator.transform.position.x - 1.2f);
		Press(indicator.activator, 0.6f);
	}

	/// <summary>A hint's trigger, a map tip across map mode, a HintDestroyer and the no-crystals hint with its kill timer.</summary>
	[Fact]
	public void HintsShowOnTheirTriggerCloseOnLeavingFollowMapModeAndDieByDestroyerOrTimer() {
		HintSystem hints = game.blip.GetComponentInChildren<HintSystem>();
		// Disables the images on the blip's HintSystem before start, so an enabled image later can
		// only come from a hint.
		foreach (Image image in hints.images) image.enabled = false;
		Hint tip = Hint(6, 2);
		tip.mapTip = true;
		tip.index2 = 3;
		Hint next = Hint(15, 4);
		Hint other = Hint(20, 5);
		Trigger("HintDestroyer", 22, 2).AddComponent<HintDestroyer>().hint = other;
		Begin();
		// After start the HintSystem is looked up again, this time under the character.
		hints = game.character.GetComponentInChildren<HintSystem>();
		Canvas bubble = hints.GetComponent<Canvas>();
		Put(6);
		Run(0.3f);
		Assert.True(bubble.enabled && hints.images[2].enabled);
		game.gameMenu.ToggleMapMode();
		Run(1.2f);
		Assert.False(bubble.enabled);
		game.gameMenu.ToggleMapMode();
		Run(1.5f);
		Assert.True(bubble.enabled && hints.images[3].enabled);
		Put(12);
		Run(0.3f);
		Assert.False(bubble.enabled || hints.images[3].enabled);

		Put(15);
		Run(0.5f);
		Put(12);
		Put(20);
		Run(0.3f);
		// Hint 5 shows after the character has visited hint 4 at 15, and hint 4 still exists.
		Assert.True(bubble.enabled && hints.images[5].enabled && next != null);
		// x 21.5 lies inside the HintDestroyer's box, which spans 21 to 23.
		Put(21.5f);
		Run(0.3f);
		Assert.True(other == null);
		game.character.NoCrystals("blue");
		Run(1f);
		Assert.True(hints.images[8].enabled && game.character.FXNoBlueCrystals.GetComponent<Renderer>().enabled);
		Assert.NotNull(GameObject.Find("HintBubble(Clone)"));
		// The bubble still exists 1 second after NoCrystals and is gone 2.8 seconds later, at
		// which point the hint canvas is also disabled.
		Run(2.8f);
		Assert.Null(GameObject.Find("HintBubble(Clone)"));
		Assert.False(bubble.enabled);

		Hint late = Hint(40, 6);
		late.mapTip = true;
		Hint(46, 7);
		Put(46);
		Run(0.5f);
		// The tip is killed while the character stands on hint 7, so after map mode the bubble
		// shows 7 and the killed tip stays gone.
		late.CloseAndKill();
		game.gameMenu.ToggleMapMode();
		Run(1.2f);
		game.gameMenu.ToggleMapMode();
		Run(1.5f);
		Assert.True(late == null && bubble.enabled && hints.images[7].enabled);
	}

	/// <summary>A stone with its mesh, solid box, shake and indicator; its debris prefab.</summary>
	GameObject Rock(float x) {
		GameObject go = Make("Stone", level.scene);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<Shake>();
		Indicator(go);
		go.transform.position = new Vector3(x, 0.5f, 0);
		return go;
	}

	/// <summary>
	/// Each debris piece carries a rigidbody and a self-destruct component, which removes it about
	/// 2.2 seconds after it is spawned.
	/// </summary>
	static GameObject[] Debris() {
		GameObject piece = LevelBuilder.Prefab("Piece");
		piece.AddComponent<MeshRenderer>();
		piece.AddComponent<Rigidbody>();
		piece.AddComponent<SelfDestructingStone>();
		return new[] { piece };
	}

	DestructableStone Stone(float x) {
		GameObject rock = Rock(x);
		DestructableStone stone = rock.AddComponent<DestructableStone>();
		stone.particles = LevelBuilder.Fx(rock, "Dust");
		// Both grapple points are the stone itself, so the grappling target is the stone's
		// position.
		stone.grapplePoint1 = stone.grapplePoint2 = rock.transform;
		stone.spawnPoints = new[] { rock.transform };
		stone.selfDestructingStonePiece = Debris();
		return stone;
	}

	/// <summary>A stone and a spawn stone held and broken.</summary>
	[Fact]
	public void BreakingStonesSendsOutDebrisAndCrystalsAndUnblocksTheSideJump() {
		DestructableStone stone = Stone(10);
		GameObject jump = Make("SideJump", level.scene);
		SideJump sideJump = jump.AddComponent<SideJump>();
		stone.SideJump = jump;
		sideJump.blocked = 1;
		sideJump.target = jump.transform;
		sideJump.unblockFX = LevelBuilder.Fx(jump, "UnblockFX");
		Indicator locked = Indicator(jump);
		// The side jump is placed at -50, far from both stones, so none of its own triggers fire
		// during the test.
		jump.transform.position = new Vector3(-50, 0, 0);

		GameObject rock = Rock(30);
		SpawnStone spawner = rock.AddComponent<SpawnStone>();
		spawner.spawnStone = rock;
		spawner.glimmer = Make("Glimmer", rock);
		spawner.particles = LevelBuilder.Fx(rock, "Dust");
		spawner.grapplePoint = rock.transform;
		spawner.selfDestructingStonePiece = Debris();
		spawner.selfDestructingStonePieceSpawnPoints = new[] { rock.transform };
		spawner.yellowCrystal = LevelBuilder.Prefab("yellow");
		spawner.blueCrystal = LevelBuilder.Prefab("blue");
		spawner.redCrystal = LevelBuilder.Prefab("red");
		spawner.crystalColor = new[] { "yellow", "blue", "red" };
		spawner.amountOfCrystalsToSpawn = 3;
		spawner.crystalSpawnPoints = new Transform[3];
		for (int i = 0; i < 3; i++) spawner.crystalSpawnPoints[i] = Make("CrystalPoint", level.scene).transform;
		// Only the third spawn point, which gets the third colour (red), is moved, so red's
		// position can be checked exactly.
		spawner.crystalSpawnPoints[2].position = new Vector3(31, 2, 0);
		spawner.primaryAudio = rock.AddComponent<AudioSource>();
		Begin();

		Touch(stone.GetComponentInChildren<Indicator>());
		Assert.True(locked.isLocked);
		Run(4.6f);
		Assert.False(stone.GetComponent<MeshRenderer>().enabled || stone.GetComponent<BoxCollider>().enabled);
		Assert.NotNull(GameObject.Find("Piece(Clone)"));
		Assert.False(locked.isLocked);
		Assert.Equal(0, sideJump.blocked);
		Assert.False(game.character.allowMovement);
		Run(2.2f);
		Assert.Null(GameObject.Find("Piece(Clone)"));
		Assert.True(game.character.allowMovement);

		Touch(spawner.GetComponentInChildren<Indicator>());
		Run(4.6f);
		Assert.True(spawner.glimmer == null);
		Assert.False(rock.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(new Vector3(31, 2, 0), GameObject.Find("red(Clone)").transform.position);
		Assert.NotNull(GameObject.Find("yellow(Clone)"));
		Assert.NotNull(GameObject.Find("blue(Clone)"));
		Run(3.2f);
		Assert.True(rock == null && stone == null);
	}

	/// <summary>A hard stone without and with a red crystal (a spent red crystal takes back its 5 points).</summary>
	[Fact]
	public void AHardStoneSpendsARedCrystalAndWithoutOneShowsTheNoCrystalsHint() {
		DestructableStone stone = Stone(10);
		stone.hardToDestroy = true;
		Begin();
		Indicator indicator = stone.GetComponentInChildren<Indicator>();
		Touch(indicator);
		Run(5.6f);
		Assert.True(game.character.GetComponentInChildren<Canvas>().enabled);
		Assert.True(game.character.FXNoRedCrystals.GetComponent<Renderer>().enabled);
		Assert.True(stone.GetComponent<BoxCollider>().enabled);
		// The 1.6 seconds let the no-crystals hint run out before the second attempt.
		Run(1.6f);
		game.AddRedCrystal(1);
		Touch(indicator);
		Run(9.6f);
		Assert.Equal(0, game.redCrystals);
		Assert.Equal(0, game.points);
		Assert.False(stone.GetComponent<BoxCollider>().enabled);
		Assert.NotNull(GameObject.Find("Piece(Clone)"));
	}

	/// <summary>The bridge's FixedUpdate and its collision sensor.</summary>
	[Fact]
	public void TheSwingingBridgeSwingsOnlyWhileTheCharacterStandsAndItsSensorSwitchesItsLayer() {
		// The bridge is built after start, so the test drives its start and updates directly.
		Begin();
		GameObject root = Make("RotBridge", level.scene);
		RotBridge bridge = root.AddComponent<RotBridge>();
		bridge.physicsObject = Child<Rigidbody>(root, "Physics").transform;
		GameObject deck = bridge.tBridge = Make("Deck", root);
		bridge.rotateObject = deck.transform;
		deck.tag = "Surface";
		deck.layer = 2;
		deck.AddComponent<BoxCollider>().size = new Vector3(4, 0.5f, 2);
		deck.AddComponent<RotBridgeCollisionSensor>();
		root.transform.position = new Vector3(10, 0.25f, 0);
		Rigidbody body = bridge.physicsObject.GetComponent<Rigidbody>();
		Host.Step(0.02f);
		Assert.False(body.isKinematic);
		// A y of 1.2 puts the character on the deck, whose top is at 0.25 + 0.25 = 0.5.
		Put(10, 1.2f);
		Assert.Equal(0, deck.layer);
		Assert.False(body.isKinematic);
		bridge.physicsObject.eulerAngles = new Vector3(0, 0, 20);
		Run(0.04f);
		Assert.Equal(20f, deck.transform.eulerAngles.z, 1);
		// (20, 20) is far from the deck, so the sensor sees the character leave.
		Put(20, 20);
		Assert.Equal(2, deck.layer);
		Assert.True(body.isKinematic);
		bridge.physicsObject.eulerAngles = new Vector3(0, 0, 40);
		Run(0.04f);
		Assert.Equal(20f, deck.transform.eulerAngles.z, 1);
	}

	Teleport Checkpoint(float x) {
		return Trigger("Checkpoint", x, 2).AddComponent<Teleport>();
	}

	/// <summary>The Aowplant, a checkpoint's trigger, an AutoTeleporter and a long fall back to a checkpoint of another gravity.</summary>
	[Fact]
	public void CheckpointsCatchLongFallsAndAutoTeleportersUnderTheirGravityAndTheAowplantPushesBack() {
		Checkpoint(30);
		Teleport tilted = Checkpoint(-30);
		tilted.forceGravityDir = true;
		tilted.gravityDirection = 2;
		Trigger("AutoTeleporter", 60, 2).AddComponent<AutoTeleporter>();
		GameObject plant = Make("Aowplant", level.scene);
		plant.transform.position = new Vector3(5, 0.5f, 0);
		plant.AddComponent<BoxCollider>();
		plant.AddComponent<Aowplant>();
		Begin();
		Character character = game.character;
		Put(4.3f);
		Assert.False(character.allowMovement);
		Assert.True(character.transform.position.x < 3f);
		Run(0.6f);
		Assert.True(character.allowMovement);

		// Standing at 30 makes it the checkpoint to return to, and the AutoTeleporter at 60 then
		// sends the character there.
		Put(30);
		Put(60);
		Run(3.5f);
		Assert.Equal(30f, character.transform.position.x, 2);
		Assert.False(character.teleportBeltIsOn);

		// Visiting -30 makes the tilted checkpoint the current one before the fall from (-40, 20).
		Put(-30);
		Put(-40, 20);
		Run(3.8f);
		Assert.True(character.teleportBeltIsOn);
		Assert.Equal(tilted.transform.position, character.transform.position);
		Input.acceleration = new Vector3(-1, 0, 0);
		Run(1.2f);
		Assert.False(character.teleportBeltIsOn);
		Assert.Equal(-40f, Physics.gravity.x);
		Assert.Equal(270f, character.transform.eulerAngles.z, 1);
	}

	/// <summary>Map mode shows the travel; the indicator held spends a yellow crystal and teleports.</summary>
	[Fact]
	public void TheCrystalTeleporterSpendsACrystalTeleportsAndShowsItsTravelInMapMode() {
		GameObject pad = Make("CrystalTeleporter", level.scene);
		CrystalTeleporter teleporter = pad.AddComponent<CrystalTeleporter>();
		teleporter.fxParticles = LevelBuilder.Fx(pad, "Fx");
		ParticleSystem travel = teleporter.travelParticle = LevelBuilder.Fx(pad, "Travel");
		teleporter.crystal = Child<MeshRenderer>(pad, "Crystal").gameObject;
		Indicator indicator = Indicator(pad);
		pad.transform.position = new Vector3(10, 0, 0);
		teleporter.teleportTarget = Checkpoint(50);
		teleporter.teleportTarget.gravityDirection = 0;
		Begin();
		// Gives the single yellow crystal that the teleport will spend.
		game.AddYellowCrystal(1);
		game.gameMenu.ToggleMapMode();
		Run(1.1f);
		Assert.True(travel.GetComponent<Renderer>().enabled);
		Assert.InRange(travel.transform.position.x, 11f, 49f);
		Assert.True(travel.simulatedTime > 1f);
		game.gameMenu.ToggleMapMode();
		Run(2.6f);
		Assert.False(travel.GetComponent<Renderer>().enabled);

		Touch(indicator);
		Run(4f);
		Assert.Equal(0, game.yellowCrystals);
		Assert.True(game.character.isFrozen);
		Run(5f);
		Assert.Equal(50f, game.character.transform.position.x, 2);
		Assert.False(game.character.teleportBeltIsOn);
	}

	/// <summary>The sequence shown, a right then a wrong crystal, the sequence again and the right ones.</summary>
	[Fact]
	public void TheCrystalPathwayOpensItsDoorsForTheRightSequenceAndAWrongCrystalResetsIt() {
		level.game.cheatMode = true;
		GameObject root = Make("CrystalPathway", level.scene);
		CrystalPathway pathway = root.AddComponent<CrystalPathway>();
		pathway.indicator = Indicator(root);
		pathway.sequence = new[] { 1, 0 };
		CrystalPathwaySequenceEffect effect = pathway.seqEffect = Child<CrystalPathwaySequenceEffect>(root, "Effect");
		effect.particleSystems = new ParticleSystem[4];
		for (int i = 0; i < 4; i++) effect.particleSystems[i] = LevelBuilder.Fx(effect.gameObject, "Fx" + i);
		pathway.lockCrystals = new PortalCrystal[2];
		for (int i = 0; i < 2; i++) {
			PortalCrystal lockCrystal = pathway.lockCrystals[i] = Child<PortalCrystal>(root, "Lock" + i);
			lockCrystal.gameObject.AddComponent<MeshRenderer>().materials = new[] { new Material() };
			lockCrystal.part1 = LevelBuilder.Fx(lockCrystal.gameObject, "Part1");
			lockCrystal.part2 = LevelBuilder.Fx(lockCrystal.gameObject, "Part2");
			lockCrystal.crystalRenderer = Child<MeshRenderer>(lockCrystal.gameObject, "Crystal");
		}
		pathway.doorLeft = Make("DoorLeft", root);
		pathway.doorRight = Make("DoorRight", root);
		pathway.teleporters = new CrystalPathwayTeleporter[3];
		for (int i = 0; i < 3; i++) {
			GameObject feeder = Make("Feeder" + i, level.scene);
			CrystalPathwayTeleporter teleporter = pathway.teleporters[i] = feeder.AddComponent<CrystalPathwayTeleporter>();
			// A feeder's color is its index, which is the value compared against pathway.sequence.
			teleporter.color = i;
			teleporter.crystalPathway = pathway;
			teleporter.fxParticles = LevelBuilder.Fx(feeder, "Fx");
			teleporter.crystal = Child<MeshRenderer>(feeder, "Crystal").gameObject;
			Indicator(feeder);
			// Feeders stand 6 apart from x 20, so touching one stays clear of the others' 3-wide
			// triggers.
			feeder.transform.position = new Vector3(20 + 6 * i, 0, 0);
		}
		root.transform.position = new Vector3(10, 0, 0);
		Begin();
		Indicator[] feeders = System.Array.ConvertAll(pathway.teleporters, t => t.GetComponentInChildren<Indicator>());
		Touch(pathway.indicator);
		Run(1.5f);
		Assert.Equal(new Vector2(-0.22f, 0), pathway.lockCrystals[0].GetComponent<MeshRenderer>().materials[0].GetTextureOffset("_MainTex"));
		Touch(feeders[1]);
		Run(4.5f);
		Assert.True(pathway.lockCrystals[0].crystalRenderer.enabled);
		Touch(feeders[2]);
		Run(5.2f);
		Assert.True(effect.particleSystems[3].isPlaying);
		Assert.False(pathway.lockCrystals[0].crystalRenderer.enabled);

		Touch(pathway.indicator);
		Run(1.5f);
		Touch(feeders[1]);
		Run(4.5f);
		Touch(feeders[0]);
		Run(4.5f);
		// The doors are still shut 4.5 seconds after the last right crystal.
		Assert.Equal(0f, pathway.doorLeft.transform.eulerAngles.y, 1);
		Run(2.2f);
		Assert.Equal(110f, pathway.doorLeft.transform.eulerAngles.y, 1);
		Assert.Equal(250f, pathway.doorRight.transform.eulerAngles.y, 1);
	}

	LensFlareScaler Flare(string name) {
		LensFlareScaler flare = Child<LensFlareScaler>(level.scene, name);
		flare.gameObject.AddComponent<MeshRenderer>();
		return flare;
	}

	/// <summary>Each piece of scenery from its Start and Update, in one level.</summary>
	[Fact]
	public void SceneryGlidesFlaresScrollsSpinsHidesShakesAndAttacksOverTheFrames() {
		CameraGlide glide = Child<CameraGlide>(level.scene, "CameraGlide");
		glide.glidePoints = new[] { Make("From", level.scene).transform, Make("To", level.scene).transform };
		glide.glidePoints[1].position = new Vector3(8, 0, 0);
		LizaMovementStart ship = Child<LizaMovementStart>(level.scene, "Liza");
		ship.gameObject.AddComponent<Animation>();
		ship.trackTargets = new TrackTarget[22];
		for (int i = 0; i < 22; i++) {
			TrackTarget target = ship.trackTargets[i] = Child<TrackTarget>(level.scene, "Track" + i);
			target.gameObject.AddComponent<MeshRenderer>();
			// With track points 1 unit apart in y and 0.2 seconds each, the ship moves about 5
			// units a second, or 0.1 per 0.02-second frame, inside the 0.05 to 3 range checked for
			// each frame.
			target.timeToGetHere = 0.2f;
			target.transform.position = new Vector3(0, i, 0);
		}
		LensFlareScaler glow = ship.engineGlow = Flare("EngineGlow");
		LensFlareScaler flare = ship.trekFlare = Flare("TrekFlare");
		ParticlesFollowPath trail = Child<ParticlesFollowPath>(level.scene, "Trail");
		trail.particles = LevelBuilder.Fx(level.scene, "TrailFx");
		trail.trackTargets = new[] { glide.glidePoints[0], Make("TrailEnd", level.scene).transform };
		trail.trackTargets[1].position = new Vector3(1, 0, 0);
		ParticlesFollowPath lone = Child<ParticlesFollowPath>(level.scene, "LoneTrail");
		lone.particles = LevelBuilder.Fx(level.scene, "LoneFx");
		lone.trackTargets = new[] { trail.trackTargets[1] };
		Parallax parallax = Child<Parallax>(level.scene, "Parallax");
		Material far = new Material();
		parallax.gameObject.AddComponent<MeshRenderer>().materials = new[] { far };
		parallax.body = Child<Rigidbody>(level.scene, "Body");
		parallax.body.isKinematic = true;
		parallax.body.velocity = new Vector3(10, 0, 0);
		RotateOverTime spinner = Child<RotateOverTime>(level.scene, "Spinner");
		spinner.objectToRotate = Make("Wheel", level.scene).transform;
		RotateSelf self = Child<RotateSelf>(level.scene, "RotateSelf");
		Animation insect = Child<Animation>(level.scene, "Insect");
		insect.gameObject.AddComponent<InsectKiller>();
		MeshRenderer ghost = Child<MeshRenderer>(level.scene, "Ghost");
		ghost.gameObject.AddComponent<MakeInvisible>();
		Shake shaker = Child<Shake>(level.scene, "Shaker");
		BigArrow arrow = Child<BigArrow>(level.scene, "BigArrow");
		Hint hint = Hint(0, 1);

		level.Start();
		Run(1f);
		Assert.Null(insect.lastPlayed);
		float lastY = ship.transform.position.y, leap = 0;
		for (int i = 0; i < 200; i++) {
			Host.Step(0.02f);
			// Tracks the largest change in y between consecutive frames, so a teleport along the
			// track would fail the check.
			leap = System.Math.Max(leap, System.Math.Abs(ship.transform.position.y - lastY));
			lastY = ship.transform.position.y;
		}
		Assert.InRange(leap, 0.05f, 3f);
		Assert.Equal(Vector3.zero, lone.particles.transform.position);
		Assert.Equal("Idle", ship.GetComponent<Animation>().lastPlayed);
		Assert.True(glow.GetComponent<MeshRenderer>().enabled && flare.GetComponent<MeshRenderer>().enabled);
		Assert.InRange(glow.transform.localScale.x, 1f, 30f);
		Assert.True(flare.transform.localScale.y > 1f);
		Assert.False(ghost.enabled || ship.trackTargets[3].GetComponent<MeshRenderer>().enabled);
		float lo = 1, hi = 0;
		for (int i = 0; i < 40; i++) {
			Host.Step(0.02f);
			lo = System.Math.Min(lo, trail.particles.transform.position.x);
			hi = System.Math.Max(hi, trail.particles.transform.position.x);
		}
		// Over 40 frames the trail's particles sweep from near 0 to near 1 on x, the two ends of
		// its track.
		Assert.True(lo < 0.1f && hi > 0.9f && trail.particles.simulatedTime > 2f);
		Run(0.8f);
		Assert.False(glow.GetComponent<MeshRenderer>().enabled || flare.GetComponent<MeshRenderer>().enabled);
		Assert.True(game.character.GetComponentInChildren<Canvas>().enabled);

		Vortex vortex = game.vortex.GetComponent<Vortex>();
		Material backdrop = game.backgroundCamera.GetComponent<BackgroundSettings>().backdropMaterials[0];
		vortex.started = true;
		self.StartRotation();
		Vector3 still = shaker.transform.position;
		shaker.StartShake();
		Assert.NotEqual(still, shaker.transform.position);
		float glideX = glide.transform.position.x, farX = far.GetTextureOffset("_MainTex").x;
		float backdropX = backdrop.GetTextureOffset("atlasalpha").x, spun = spinner.objectToRotate.eulerAngles.z;
		Assert.Equal(0f, self.transform.eulerAngles.z);
		Run(1f);
		Assert.Equal(glideX + 1f, glide.transform.position.x, 1);
		// Velocity 10 moving the offset 0.1 in one second means the parallax scrolls at a
		// hundredth of the body's speed.
		Assert.Equal(farX + 0.1f, far.GetTextureOffset("_MainTex").x, 2);
		Assert.Equal(backdropX + 1f, backdrop.GetTextureOffset("atlasalpha").x, 2);
		Assert.Equal(spun + 10f, spinner.objectToRotate.eulerAngles.z, 1);
		Assert.Equal(10f, self.transform.eulerAngles.z, 1);
		Assert.Equal(60f, vortex.transform.eulerAngles.z, 1);
		Assert.Equal(0.5f, vortex.GetComponent<MeshRenderer>().materials[0].GetTextureOffset("_MainTex").y, 2);
		shaker.StopShake();
		Run(0.1f);
		Assert.Equal(still, shaker.transform.position);
		arrow.HiddenTreasureOpen();
		Run(0.4f);
		Assert.True(hint == null);

		while (insect.lastPlayed == null && Time.time < 15) Host.Step(0.02f);
		Assert.Equal("Attacking", insect.lastPlayed);
		Run(8.2f);
		Assert.Equal("Idling", insect.lastPlayed);
	}

	/// <summary>
	/// Builds count renderer children named Link0 upward, for a chain's links or a force's planes.
	/// </summary>
	static T[] Links<T>(GameObject parent, int count) where T : Renderer {
		T[] links = new T[count];
		for (int i = 0; i < count; i++) links[i] = Child<T>(parent, "Link" + i);
		return links;
	}

	/// <summary>Stats, TouchTest, ChainLinkTest and MapTester's "r".</summary>
	[Fact]
	public void DebugToolsCountFramesMeasureTheGroundMoveTheCubeOpenChestsOnRAndLinkTheChain() {
		GameObject meter = Make("Stats");
		Stats stats = meter.AddComponent<Stats>();
		stats.rayOrigin = Make("Eye", meter).transform;
		stats.rayOrigin.position = new Vector3(5, 2, 3);
		// A pitch of 90° turns the ray's forward axis straight down, so it meets the floor 2 units
		// below.
		stats.rayOrigin.eulerAngles = new Vector3(90, 0, 0);
		stats.txtFPS = Child<Text>(meter, "Fps");
		stats.txtDistanceFromGround = Child<Text>(meter, "Distance");
		TouchTest touch = Child<TouchTest>(level.scene, "TouchTest");
		touch.cube = Make("Cube", level.scene).transform;
		ChainLinkTest chain = Child<ChainLinkTest>(level.scene, "ChainLinkTest");
		chain.pointA = Make("A", level.scene).transform;
		chain.pointB = Make("B", level.scene).transform;
		chain.pointB.position = new Vector3(0.5f, 0, 0);
		chain.chainLinks = Links<MeshRenderer>(chain.gameObject, 16);
		chain.isEngaged = true;
		MapTester tester = Child<MapTester>(level.scene, "MapTester");
		tester.chests = new[] { Child<Chest>(level.scene, "Chest0"), Child<Chest>(level.scene, "Chest1") };
		foreach (Chest chest in tester.chests) chest.gameObject.AddComponent<Animation>();
		Make("Portal", level.scene);
		level.Start();
		// Activates the meter only after the level has started.
		meter.SetActive(true);
		Run(2.5f);
		Assert.InRange(int.Parse(stats.txtFPS.text), 49, 52);
		Assert.Equal("2", stats.txtDistanceFromGround.text);
		touch.OnPointerDown(new PointerEventData { position = new Vector2(100, 200) });
		Assert.Equal(new Vector3(100, 200, 0), touch.cube.position);
		Assert.Equal(90f, chain.transform.eulerAngles.y, 1);
		Assert.True(chain.chainLinks[2].enabled);
		Assert.False(chain.chainLinks[3].enabled);

		for (int press = 0; press < 3; press++) {
			// Press and release fall on separate frames, so each loop iteration is one new key
			// press.
			Input.SetKey("r", true);
			Host.Step(0.02f);
			Input.SetKey("r", false);
			Host.Step(0.02f);
			// The count stops at 2, the number of chests, on the third press.
			Assert.Equal(System.Math.Min(press + 1, 2), game.chestsOpened);
		}
		Assert.Equal("OpenLid", tester.chests[1].GetComponent<Animation>().lastPlayed);
		SceneManager.LoadScene("StartMenu");
		Host.Step(0.02f);
		Assert.True(tester == null);
		// Stats was made without a parent in the level scene and survives the load.
		Assert.False(stats == null);
	}

	/// <summary>The public calls a scene makes (Liza.Init by SendMessage, as the scene reaches it).</summary>
	[Fact]
	public void SceneCallsHangAndDropTheRopeEngageTheForcesAndChainWakeTheShipAndCloseTheShutter() {
		RopeAnchor anchor = Child<RopeAnchor>(level.scene, "RopeAnchor");
		GrabbatonForce force = Child<GrabbatonForce>(level.scene, "GrabbatonForce");
		force.gameObject.AddComponent<MeshRenderer>();
		GrabbatonicForce planes = Child<GrabbatonicForce>(level.scene, "GrabbatonicForce");
		MeshRenderer[] plane = Links<MeshRenderer>(planes.gameObject, 3);
		planes.forcePlanes = System.Array.ConvertAll(plane, p => p.transform);
		GrabbatonHookChain chain = Child<GrabbatonHookChain>(level.scene, "GrabbatonHookChain");
		chain.pointA = Make("A", level.scene).transform;
		chain.pointB = Make("B", level.scene).transform;
		chain.pointB.position = new Vector3(1, 0, 0);
		chain.chainLinks = Links<MeshRenderer>(chain.gameObject, 22);
		Animation ship = Child<Animation>(level.scene, "Liza");
		Liza liza = ship.gameObject.AddComponent<Liza>();
		liza.doorLight = Child<MeshRenderer>(ship.gameObject, "DoorLight").gameObject;
		Begin();
		// The anchor is given the blip after start, when the game exists.
		anchor.Blip = game.blip;
		anchor.AttachRope();
		HingeJoint joint = anchor.GetComponent<HingeJoint>();
		Assert.Same(game.character.blipRigidBody, joint.connectedBody);
		Assert.Equal(Vector3.back, joint.axis);
		anchor.Release();
		// The joint is removed only by the next frame, hence the step before the check.
		Host.Step(0.02f);
		Assert.Null(anchor.GetComponent<HingeJoint>());

		Assert.False(force.GetComponent<MeshRenderer>().enabled || chain.chainLinks[0].enabled);
		force.Engage();
		planes.Engage();
		chain.Engage();
		Run(0.6f);
		Assert.True(force.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(new Vector3(1, 1, 1), force.transform.localScale);
		Assert.True(System.Array.TrueForAll(plane, p => p.enabled));
		Assert.True(chain.chainLinks[2].enabled);
		Assert.False(chain.chainLinks[3].enabled);
		Assert.Equal(90f, chain.transform.eulerAngles.y, 1);
		planes.Disengage();
		Run(1f);
		Assert.False(System.Array.Exists(plane, p => p.enabled));

		liza.DetractLandingGear();
		// Init is reached by SendMessage, in the same way the scene calls it.
		liza.SendMessage("Init");
		Assert.Equal("Idle", ship.lastPlayed);
		liza.HideDoorLight();
		Assert.False(liza.doorLight.GetComponent<MeshRenderer>().enabled);
		game.camControl.CloseShutter();
		Assert.Equal(2f, game.camControl.shutter.localPosition.z);
	}
}
