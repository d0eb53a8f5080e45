/*
 * Plays the gear, hook and grapple features end to end in a LevelBuilder level. Each test builds a
 * level, places its own pieces in it, calls Begin, and then drives the game with the base class's
 * clicks, finger drags and Run, plus Tilt for the device's acceleration, before asserting the
 * resulting state. Build must come before any piece is placed, because it creates level and game.
 * Begin must come after the pieces are placed, so they are in the scene when it starts, and it is
 * also what sets character. Pieces sit in the plane z 0, with parts that must be clicked first
 * placed at negative z, nearer the camera.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Hold to use, the boots, hook jumps, side jumps, swings, dragging, gluing a
/// bridge and the gear wheel, played in the level LevelBuilder builds, with a ceiling above.
/// </summary>
public class GearTests : EngineTest {
	/// <summary>
	/// Set by Build, or directly by a test that needs a different layout; every helper below
	/// depends on it.
	/// </summary>
	LevelBuilder level;
	Game game;
	/// <summary>
	/// Null until Begin has run the start teleport, so a test must not read it during setup.
	/// </summary>
	Character character;

	/// <summary>Receives what an indicator sends, as a chest would.</summary>
	class Recipient : MonoBehaviour {
		/// <summary>
		/// Counts deliveries, so a test can tell a press that sends nothing (0) from a full one
		/// (1).
		/// </summary>
		public int touched;
		void IndicatorTouched() { touched++; }
	}

	GameObject Build() {
		level = new LevelBuilder(1);
		game = level.game;
		// The ceiling's lower face is at 8.5 - 0.5 = 8. The 7.35 expected below for a character
		// hanging from it is therefore 0.65 short of that face, mirroring the 0.65 it stands at on
		// the floor.
		level.Solid("Ceiling", new Vector3(0, 8.5f, 0), new Vector3(400, 1, 20));
		return level.scene;
	}

	/// <summary>Starts the level and plays through the start teleport.</summary>
	void Begin() {
		level.Start();
		Run(3f);
		character = game.character;
	}

	static Transform Point(GameObject parent, string name, float x, float y) {
		// The position is set after parenting, so x and y are scene coordinates wherever the
		// parent is.
		Transform point = LevelBuilder.Node(name, parent).transform;
		point.position = new Vector3(x, y, 0);
		return point;
	}

	/// <summary>An indicator with its trigger area (on "Ignore Raycast") around (x, y) and its activator in front.</summary>
	static Indicator Indicator(GameObject parent, float x, float y) {
		Indicator indicator = LevelBuilder.Indicator(parent, new Vector3(10, 20, 4), new Vector3(0, 0, -3));
		indicator.transform.position = new Vector3(x, y, 0);
		// Layer 2 is "Ignore Raycast" in LayerMask's table, and Physics.Raycast skips it. A click
		// ray therefore passes through the large trigger area and can reach the activator behind
		// it.
		indicator.gameObject.layer = 2;
		return indicator;
	}

	static void Tilt(float y) {
		// Input's reset value is (0, -1, 0), so Tilt(1) turns the reading over and Tilt(-1)
		// restores it. The 1.5 s run lets the game react before anything is asserted.
		Input.acceleration = new Vector3(0, y, 0);
		Run(1.5f);
	}

	[Fact]
	public void IndicatorShowsUnderAllowedGravityOnlyAndAPressHeldForThePrimerTimeTurnsAndSends() {
		GameObject chest = LevelBuilder.Node("Chest", Build());
		Recipient recipient = chest.AddComponent<Recipient>();
		Indicator indicator = Indicator(chest, -2, 4);
		// Only entry 1 is false, and the mesh hides after Tilt(1), so that tilt is expected to
		// move gravity from the reset direction 0 to direction 1.
		indicator.allowedGravityDirs = new[] { true, false, true, true };
		Begin();
		Assert.True(indicator.mesh.enabled);
		Tilt(1);
		Assert.False(indicator.mesh.enabled);
		Tilt(-1);
		Assert.True(indicator.mesh.enabled);
		// A 0.3 s hold followed by 0.6 s of waiting must send nothing, while the 1.2 s hold below
		// sends once; together they bracket the hold time needed.
		Press(indicator.activator, 0.3f);
		Run(0.6f);
		Assert.Equal(0, recipient.touched);
		Assert.True(character.allowMovement);
		Press(indicator.activator, 1.2f);
		Assert.Equal(1, recipient.touched);
		Assert.Equal(0, character.movement.facingDirection);
		// A trigger area 10 wide around x -2 spans -7 to 3, so x 10 puts the character well
		// outside it.
		character.transform.position = new Vector3(10, 0.65f, 0);
		Run(0.1f);
		Assert.False(indicator.mesh.enabled);
	}

	[Fact]
	public void GrabbatonBootsNeedABlueCrystalHoldThroughAGravityTurnAndLetGo() {
		Build();
		Begin();
		GameMenu menu = game.gameMenu;
		Grabbatons boots = character.grabbatonBoots;
		InventoryMenu hud = menu.inventoryMenus[0];
		// Without a blue crystal the request must leave the boots at state 0. The crystal added
		// next is spent by the second request, which leaves 0 crystals.
		menu.RequestUseGrabbatons();
		Assert.Equal(0, boots.EngagedState);
		game.AddBlueCrystal(1);
		menu.RequestUseGrabbatons();
		Assert.Equal(1, boots.EngagedState);
		Assert.Equal(0, game.blueCrystals);
		Assert.Same(hud.spriteGrabbatonEngaged, hud.btnGrabbatons.image.sprite);
		Run(2.2f);
		Assert.Equal(2, boots.EngagedState);
		Tilt(1);
		// After the turn the boots keep the character on the floor at 0.65 instead of letting it
		// reach the ceiling.
		Assert.Equal(0.65f, character.transform.position.y, 2);
		// Releasing the boots must let the character go; 3 s later it has settled on the ceiling
		// at 7.35.
		menu.RequestUseGrabbatons();
		Assert.Equal(8, boots.EngagedState);
		Assert.Same(hud.spriteGrabbatonDisabled, hud.btnGrabbatons.image.sprite);
		Run(3f);
		Assert.Equal(0, boots.EngagedState);
		Assert.False(boots.boots.enabled);
		Assert.Equal(7.35f, character.transform.position.y, 1);
	}

	[Fact]
	public void AntiGravBootsSpendARedCrystalFlyUpHoldOnAndLetGoWhenGravityTurns() {
		Build();
		Begin();
		AntiGravGrabbatons boots = character.antiGravGrabbatonBoots;
		// One red crystal is added and the request must spend it, so redCrystals returns to 0.
		game.AddRedCrystal(1);
		game.gameMenu.RequestUseAntiGravGrabbatons();
		Assert.Equal(0, game.redCrystals);
		Assert.Equal(1, boots.EngagedState);
		Run(4.5f);
		Assert.True(boots.fire1.isPlaying);
		Run(2f);
		Assert.Equal(2, boots.EngagedState);
		Assert.True(character.isFrozen);
		// Above 5 means the character has flown well off the floor toward the ceiling at 8.
		Assert.True(character.transform.position.y > 5f);
		Assert.Equal(1, character.blipMovement.currentRotation);
		Tilt(1);
		// The gravity turn alone, with no further request, must make the boots let go; after 1.5 s
		// the character hangs from the ceiling at 7.35.
		Assert.Equal(8, boots.EngagedState);
		Run(1.5f);
		Assert.Equal(0, boots.EngagedState);
		Assert.False(character.isFrozen);
		Assert.Equal(7.35f, character.transform.position.y, 1);
	}

	[Fact]
	public void VineHookJumpSwingsToTheSurfaceRetractsOnAGravityChangeAndShowsTheFirstLinkAgain() {
		GameObject vine = LevelBuilder.Node("Vine", Build());
		GrappleVine grapple = vine.AddComponent<GrappleVine>();
		// The hook must end exactly on this point, (-3, 5), which the first asserts after the
		// press check.
		grapple.target = Point(vine, "Target", -3, 5);
		Indicator indicator = Indicator(vine, -2, 4);
		Begin();
		GrabbatonHook hook = game.grabbatonHook.GetComponent<GrabbatonHook>();
		Press(indicator.activator, 1.2f);
		Run(2f);
		Assert.Equal(-3f, hook.transform.position.x, 2);
		Assert.Equal(5f, hook.transform.position.y, 2);
		Assert.True(hook.chainLinks[0].enabled);
		Assert.True(character.ropeIsAttached);
		Assert.True(character.transform.position.y > 6.5f);
		Tilt(1);
		Assert.False(hook.isEngaged);
		Assert.False(hook.chainLinks[0].enabled);
		Assert.False(character.ropeIsAttached);
		Press(indicator.activator, 1.2f);
		Run(2f);
		Assert.True(hook.chainLinks[0].enabled);
		// Opening and closing the options must leave the hook engaged, while a direct
		// SetGravityState call afterwards must release it.
		game.gameMenu.ShowOptions();
		Run(0.5f);
		game.gameMenu.ExitOptions();
		Run(0.5f);
		Assert.True(hook.isEngaged);
		game.SetGravityState();
		Run(1f);
		Assert.False(hook.isEngaged);
	}

	[Fact]
	public void SideJumpHintsWithoutABlueCrystalIsBlockedUntilUnblockedThenJumpsToTheOppositeWallWithTheBoots() {
		GameObject scene = Build();
		GameObject hidden = Point(scene, "HiddenSideJump", 2, 1).gameObject;
		hidden.layer = 2;
		BoxCollider area = hidden.AddComponent<BoxCollider>();
		area.isTrigger = true;
		// The area spans x -1 to 5 and y -1 to 3 around (2, 1), so it holds a character at the
		// start.
		area.size = new Vector3(6, 4, 4);
		SideJumpHidden hiddenJump = hidden.AddComponent<SideJumpHidden>();
		hiddenJump.triggerCollider = area;
		hiddenJump.activator = Point(hidden, "Activator", 2, 3).gameObject;
		// The activator is moved to z -3, in front of the area's depth of -2 to 2, where a click
		// ray meets it.
		hiddenJump.activator.transform.position = new Vector3(2, 3, -3);
		hiddenJump.activator.AddComponent<BoxCollider>().isTrigger = true;
		hiddenJump.target = Point(hidden, "Target", 2, 5);
		GameObject wall = LevelBuilder.Node("SideJump", scene);
		SideJump sideJump = wall.AddComponent<SideJump>();
		// While blocked the indicator must show meshForbidden, and a press must leave
		// sideJumpState at 0 even with a crystal; Unblock switches it to mesh.
		sideJump.blocked = 1;
		sideJump.unblockFX = LevelBuilder.Fx(wall, "Unblock");
		sideJump.target = Point(wall, "Target", 0, 5);
		Indicator indicator = Indicator(wall, -2, 4);
		Begin();
		HintSystem hints = character.GetComponentInChildren<HintSystem>();
		Press(hiddenJump.activator, 0.02f);
		Run(1f);
		Assert.True(hints.images[8].enabled);
		Assert.True(character.FXNoBlueCrystals.isPlaying);
		Run(1f);
		game.AddBlueCrystal(1);
		Assert.True(indicator.meshForbidden.enabled);
		Press(indicator.activator, 1.2f);
		Run(2.5f);
		Assert.Equal(0, character.hookShooter.sideJumpState);
		sideJump.Unblock();
		Assert.True(indicator.mesh.enabled);
		// A sensor reaching past the body meets the wall before the body does.
		GameObject.Find("HookSensor").GetComponent<BoxCollider>().size = new Vector3(2.4f, 2.4f, 2.4f);
		Press(indicator.activator, 1.2f);
		Run(2.5f);
		// State 2 is reached only once the wall is unblocked. The jump spends the crystal and ends
		// with the boots on, holding the character at 7.35, at the ceiling.
		Assert.Equal(2, character.hookShooter.sideJumpState);
		Assert.Equal(0, game.blueCrystals);
		Assert.True(character.grabbatonBoots.boots.enabled);
		Assert.Equal(7.35f, character.transform.position.y, 2);
		// After the gravity turn the boots must release: state back to 0, boots off, character no
		// longer frozen.
		Tilt(1);
		Run(2f);
		Assert.Equal(0, character.hookShooter.sideJumpState);
		Assert.False(character.grabbatonBoots.boots.enabled);
		Assert.False(character.isFrozen);
	}

	[Fact]
	public void SwingAroundACornerFiresAtTheCornerCirclesItAndGivesControlBack() {
		// This test builds the level itself, without the ceiling, because it needs a ledge
		// instead.
		level = new LevelBuilder(1);
		game = level.game;
		level.gameObject.transform.position = new Vector3(-1, 4.65f, 0);
		// The ledge spans x -10 to 0 and y 0 to 4, so 4.65 is 0.65 above its top and (0, 4) is its
		// upper right corner.
		level.Solid("Ledge", new Vector3(-5, 2, 0), new Vector3(10, 4, 20));
		GameObject corner = LevelBuilder.Node("Swing", level.scene);
		GrappleSwing swing = corner.AddComponent<GrappleSwing>();
		swing.grapplePoint = Point(corner, "Corner", 0, 4);
		swing.jumpPointLeft = Point(corner, "Left", -6, 4.65f);
		swing.jumpPointRight = Point(corner, "Right", -0.4f, 4.65f);
		swing.indicator = Indicator(corner, -1, 5);
		Begin();
		GrabbatonHook hook = game.grabbatonHook.GetComponent<GrabbatonHook>();
		Press(swing.indicator.activator, 1.2f);
		Run(0.6f);
		Assert.True(hook.isEngaged);
		// During the swing touch input stays off, and it must be back on when the swing has ended.
		Assert.False(game.allowTouchInput);
		Run(1.3f);
		// Past x 0.2 and at y 0.65 the character has gone round the corner and stands on the floor
		// beyond the ledge.
		Assert.True(character.transform.position.x > 0.2f);
		Assert.Equal(0.65f, character.transform.position.y, 2);
		Assert.False(hook.isEngaged);
		Assert.True(game.allowTouchInput);
		Assert.True(character.allowMovement);
	}

	/// <summary>A stone on the floor whose grip, nearer the camera, is hooked with a click.</summary>
	static DragStone Stone(GameObject scene, float x) {
		GameObject stone = Point(scene, "Stone", x, 0.5f).gameObject;
		stone.AddComponent<BoxCollider>();
		// With drag 8 and 0.02 s steps, Integrate scales velocity by 1 - 8 * 0.02 = 0.84 each
		// step, so a stone stops soon after it stops being pulled.
		stone.AddComponent<Rigidbody>().drag = 8;
		DragStone dragStone = stone.AddComponent<DragStone>();
		dragStone.grapplePoint = Point(stone, "Grip", x, 0.5f).gameObject;
		// At z -1 the grip's box spans -1.5 to -0.5, nearer the camera than the stone's -0.5 to
		// 0.5. Raycast keeps the nearest hit, so a click lands on the grip.
		dragStone.grapplePoint.transform.position = new Vector3(x, 0.5f, -1);
		dragStone.grapplePoint.AddComponent<BoxCollider>().isTrigger = true;
		stone.AddComponent<Draggable>().grapplePoint = dragStone.grapplePoint.transform;
		return dragStone;
	}

	[Fact]
	public void ClickedHookTargetIsHookedAndReleasedAndAHookedStoneIsDraggedAlong() {
		GameObject scene = Build();
		GameObject target = Point(scene, "HookTarget", 5, 3).gameObject;
		target.AddComponent<BoxCollider>().isTrigger = true;
		target.AddComponent<HookTarget>();
		DragStone dragStone = Stone(scene, -6);
		GameObject stone = dragStone.gameObject;
		DragStone rightStone = Stone(scene, 14);
		Begin();
		HookShooter shooter = character.hookShooter;
		GrabbatonHook hook = game.grabbatonHook.GetComponent<GrabbatonHook>();
		Press(target, 0.02f);
		Run(0.5f);
		Assert.Equal(5f, hook.transform.position.x, 2);
		Assert.True(shooter.hookAttached);
		Press(target, 0.02f);
		Run(0.8f);
		Assert.False(hook.isEngaged);
		// Right after the target is released, a click on the grip must not attach the hook. Only
		// after the leftward drag and a new click is the character dragging.
		Press(dragStone.grapplePoint, 0.02f);
		Assert.False(shooter.hookAttached);
		Drag(-3, 0.6f);
		Lift();
		Press(dragStone.grapplePoint, 0.02f);
		Assert.True(character.isDragging);
		// Each Drag moves the finger 3 a frame for about 1.5 / 0.02 = 75 frames. The stone must
		// pass x -3 with the hook following its x.
		Drag(3, 1.5f);
		Lift();
		Assert.True(stone.transform.position.x > -3f);
		Assert.Equal(stone.transform.position.x, hook.transform.position.x, 2);
		Press(dragStone.grapplePoint, 0.02f);
		Run(0.8f);
		Assert.False(character.isDragging);
		Assert.False(hook.isEngaged);
		Drag(3, 0.3f);
		Lift();
		Run(0.5f);
		Press(rightStone.grapplePoint, 0.02f);
		Assert.True(character.isDragging);
		// The stone on the right at x 14 must be pulled left, past 12.
		Drag(-3, 1.5f);
		Lift();
		Assert.True(rightStone.transform.position.x < 12f);
	}

	[Fact]
	public void GluedBridgeHoldsThroughAGravityTurnAndFallsOnceReleased() {
		GameObject bridge = LevelBuilder.Node("Bridge", Build());
		FallingBridge falling = bridge.AddComponent<FallingBridge>();
		GameObject body = falling.physicsObject = Point(bridge, "Body", 4, 0.5f).gameObject;
		body.AddComponent<Rigidbody>();
		// The body spans x 2 to 6, so the two glue points below sit on its ends.
		body.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
		falling.bridgeObject = LevelBuilder.Node("Planks", bridge);
		falling.gluePoint1 = Point(body, "Glue1", 2, 0.5f);
		falling.gluePoint2 = Point(body, "Glue2", 6, 0.5f);
		Indicator indicator = Indicator(bridge, 0, 4);
		Begin();
		game.AddBlueCrystal(1);
		Press(indicator.activator, 1.2f);
		Assert.Equal(0, game.blueCrystals);
		Run(4.5f);
		GrappleLauncher launcher = GameObject.Find("GrappleLauncher(Clone)").GetComponent<GrappleLauncher>();
		// The launcher is expected at x 2, the first glue point.
		Assert.Equal(2f, launcher.transform.position.x, 2);
		Assert.True(launcher.grappler1.enabled);
		Assert.True(character.allowMovement);
		Tilt(1);
		// While glued, the body and planks must stay at 0.5 through the gravity turn.
		Assert.Equal(0.5f, body.transform.position.y, 2);
		Assert.Equal(0.5f, falling.bridgeObject.transform.position.y, 2);
		Press(indicator.activator, 1.2f);
		Run(1f);
		// 7.5 is the ceiling's lower face at 8 minus half the body's height of 1, so the body has
		// fallen onto the ceiling.
		Assert.Equal(7.5f, body.transform.position.y, 2);
		Assert.False(launcher.launcher.enabled);
		Run(1f);
		Assert.True(launcher == null);
	}

	/// <summary>The boots and the wheel ride in the character prefab, so their references to it point at its copy.</summary>
	[Fact]
	public void GearWheelPicksTheRocketBootsWhichFlyUpAndUnsetActiveGearDisengagesThem() {
		Build();
		GameObject blip = game.blip;
		Character prefab = blip.GetComponent<Character>();
		RocketBoots boots = LevelBuilder.Part<RocketBoots>(blip, "RocketBoots");
		boots.character = prefab;
		boots.rayOrigin = prefab.rayOrigin;
		boots.game = game;
		boots.fire1 = LevelBuilder.Fx(blip, "RocketFire1");
		boots.fire2 = LevelBuilder.Fx(blip, "RocketFire2");
		boots.smoke = LevelBuilder.Fx(blip, "RocketSmoke");
		boots.boots = LevelBuilder.Part<SkinnedMeshRenderer>(blip, "RocketBoots");
		boots.boots.enabled = false;
		Inventory wheel = boots.inventory = LevelBuilder.Part<Inventory>(blip, "GearWheel");
		wheel.game = game;
		wheel.character = prefab;
		wheel.items = new[] { boots.inventoryItem = Item(wheel, boots.gameObject) };
		// The options entry has no gear.
		wheel.optionsMenu = Item(wheel, null);
		Begin();
		// The asserts must use the character's copies; the parts set up above stay on the prefab.
		wheel = character.GetComponentInChildren<Inventory>();
		boots = character.GetComponentInChildren<RocketBoots>();
		game.AddRedCrystal(1);
		wheel.Open();
		Run(0.6f);
		Assert.True(wheel.isOpen);
		wheel.items[0].Activate();
		Run(1f);
		Assert.False(wheel.isOpen);
		Assert.True(wheel.hasActiveGear);
		Assert.True(boots.boots.enabled);
		Assert.Equal(0, game.redCrystals);
		Run(4f);
		Assert.True(boots.fire1.isPlaying);
		Run(1.5f);
		Assert.True(character.transform.position.y > 5f);
		Assert.True(character.isFrozen);
		wheel.Open();
		Run(0.6f);
		// Choosing the boots again while they are in use must leave the wheel open, so it is
		// closed by hand before the gear is unset.
		wheel.items[0].Activate();
		Run(1f);
		Assert.True(wheel.isOpen);
		wheel.Close();
		Run(0.6f);
		wheel.UnsetActiveGear();
		Run(2.5f);
		Assert.False(wheel.hasActiveGear);
		Assert.False(boots.boots.enabled);
		Assert.False(character.isFrozen);
	}

	static InventoryItem Item(Inventory wheel, GameObject gear) {
		// Each item gets its own Canvas and CanvasGroup on its object. The gear may be null, as
		// for the options entry.
		InventoryItem item = LevelBuilder.Part<InventoryItem>(wheel.gameObject, "Item");
		item.canvas = item.gameObject.AddComponent<Canvas>();
		item.group = item.gameObject.AddComponent<CanvasGroup>();
		item.inventory = wheel;
		item.gear = gear;
		return item;
	}
}
