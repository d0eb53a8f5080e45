using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part for one level, as its scene would: the "Game" object with the prefabs that
/// Game.Awake instantiates (sound manager, point pool, character, camera, background camera,
/// vortex, grabbaton hook, menus), a floor and the level's other objects, built inactive with their
/// inspector values, then activated.
/// </summary>
public class LevelBuilder {
	public readonly AudioMixer mixer = new AudioMixer();
	public readonly GameObject gameObject;
	public readonly Game game;
	public readonly GameObject scene;

	/// <summary>Sets Memory as the level select does, and builds the "Game" object and its prefabs, inactive.</summary>
	public LevelBuilder(int levelIndex) {
		LevelInfo info = new LevelInfo();
		info.Init();
		Memory.CurrentLevelIndex = levelIndex;
		Memory.CurrentWorldIndex = levelIndex / 30;
		Memory.CurrentLevelNumber = levelIndex % 30 + 1;
		Memory.CurrentLevelName = info.levelInfo[levelIndex, 0];
		SceneManager.LoadScene(info.levelInfo[levelIndex, 1]);
		scene = Node("Level", null);
		gameObject = Node("Game", scene);
		gameObject.transform.position = new Vector3(0, 0.65f, 0);
		game = gameObject.AddComponent<Game>();
		gameObject.AddComponent<AdManager>();
		gameObject.AddComponent<TouchController>();
		game.pauseState = gameObject.AddComponent<PauseStates>();
		game.gravity = gameObject.AddComponent<Gravity>();
		game.gravity.game = game;
		game.soundmanagerPrefab = SoundManagerPrefab(mixer);
		game.pointHandler = PointHandlerPrefab();
		game.blip = CharacterPrefab();
		game.mainCam = CameraPrefab();
		game.backgroundCamera = BackgroundPrefab();
		game.vortex = VortexPrefab();
		game.grabbatonHook = GrabbatonHookPrefab();
		game.gameMenus = MenusPrefab();
		InventoryCameraController inventoryCamera = Part<InventoryCameraController>(scene, "InventoryCamera");
		inventoryCamera.game = game;
		Solid("Floor", new Vector3(0, -0.5f, 0), new Vector3(400, 1, 20));
	}

	/// <summary>Loads the level's scene and activates its objects: Awake runs, the frame loop does the rest.</summary>
	public void Start() {
		scene.SetActive(true);
	}

	/// <summary>An object of the scene, or a part under a parent; a root is made inactive as a scene holds it before loading.</summary>
	public static GameObject Node(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		else go.SetActive(false);
		return go;
	}

	public static T Part<T>(GameObject parent, string name) where T : Component {
		return Node(name, parent).AddComponent<T>();
	}

	/// <summary>A template that only its copies bring to life.</summary>
	public static GameObject Prefab(string name) {
		GameObject prefab = new GameObject(name);
		Host.MarkPrefab(prefab);
		return prefab;
	}

	/// <summary>A particle effect with its renderer off, as the scripts expect it.</summary>
	public static ParticleSystem Fx(GameObject parent, string name) {
		GameObject go = Node(name, parent);
		go.AddComponent<MeshRenderer>().enabled = false;
		return go.AddComponent<ParticleSystem>();
	}

	static T[] Many<T>(GameObject parent, string name, int count) where T : Component {
		T[] parts = new T[count];
		for (int i = 0; i < count; i++) parts[i] = Part<T>(parent, name + i);
		return parts;
	}

	static T[] Assets<T>(int count) where T : Object, new() {
		T[] assets = new T[count];
		for (int i = 0; i < count; i++) assets[i] = new T();
		return assets;
	}

	/// <summary>A solid box tagged "Surface", placed in the scene.</summary>
	public GameObject Solid(string name, Vector3 position, Vector3 size) {
		GameObject go = Node(name, scene);
		go.tag = "Surface";
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	/// <summary>A crystal of the given colour with its glimmer and its two particle effects.</summary>
	public Crystal Crystal(string color, Vector3 position) {
		GameObject go = Node(color + "Crystal", scene);
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>().isTrigger = true;
		Crystal crystal = go.AddComponent<Crystal>();
		crystal.crystalColor = color;
		crystal.glimmer = Node("Glimmer", go);
		crystal.glimmerQuad1 = Node("Quad1", crystal.glimmer).transform;
		crystal.glimmerQuad2 = Node("Quad2", crystal.glimmer).transform;
		Fx(go, "Dome");
		Fx(go, "Stars");
		return crystal;
	}

	/// <summary>The ship (Liza) with its animation, audio sources, steam, thrusters, engine glow, flare and door light.</summary>
	public static Liza Liza(GameObject scene) {
		GameObject ship = Node("Liza", scene);
		ship.AddComponent<Animation>();
		Liza liza = ship.AddComponent<Liza>();
		liza.primaryAudio = ship.AddComponent<AudioSource>();
		liza.secondaryAudio = ship.AddComponent<AudioSource>();
		liza.steamEffect = Fx(ship, "Steam");
		liza.thrusterEffect = Fx(ship, "Thrusters");
		liza.engineEffect = Part<MeshRenderer>(ship, "Engine");
		liza.flare = Part<MeshRenderer>(ship, "Flare").gameObject;
		liza.doorLight = Part<MeshRenderer>(ship, "DoorLight").gameObject;
		return liza;
	}

	/// <summary>A hold-to-use indicator on a parent: its trigger area, the activator a press is held on, its meshes, primer and crystal marks.</summary>
	public static Indicator Indicator(GameObject parent, Vector3 areaSize, Vector3 activatorOffset) {
		GameObject area = Node("Indicator", parent);
		area.transform.localPosition = Vector3.zero;
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = areaSize;
		Indicator indicator = area.AddComponent<Indicator>();
		indicator.activator = Node("Activator", area);
		indicator.activator.AddComponent<BoxCollider>();
		indicator.activator.transform.localPosition = activatorOffset;
		indicator.mesh = Part<MeshRenderer>(area, "Mesh");
		indicator.meshForbidden = Part<MeshRenderer>(area, "Forbidden");
		indicator.indicatorMesh = indicator.mesh.transform;
		indicator.indicatorForbidden = indicator.meshForbidden.transform;
		indicator.primer = Part<SpriteRenderer>(area, "Primer").gameObject;
		indicator.redCrystal = Part<MeshRenderer>(area, "Red");
		indicator.blueCrystal = Part<MeshRenderer>(area, "Blue");
		return indicator;
	}

	public static GameObject SoundManagerPrefab(AudioMixer mixer) {
		GameObject prefab = Prefab("SoundManagerPrefab");
		SoundManager sound = prefab.AddComponent<SoundManager>();
		sound.musicSource = prefab.AddComponent<AudioSource>();
		sound.audioMixer = mixer;
		sound.tracks = new AudioClip[6];
		for (int i = 0; i < sound.tracks.Length; i++) sound.tracks[i] = new AudioClip { name = "track" + i, length = 30f };
		return prefab;
	}

	static GameObject PointHandlerPrefab() {
		GameObject prefab = Prefab("PointHandler");
		PointPool pool = prefab.AddComponent<PointPool>();
		pool.pointPlates = new PointPlate[5];
		for (int i = 0; i < pool.pointPlates.Length; i++) {
			GameObject plate = Node("Plate" + i, prefab);
			plate.AddComponent<SpriteRenderer>();
			pool.pointPlates[i] = plate.AddComponent<PointPlate>();
		}
		pool.yellowSprites = Assets<Sprite>(8);
		pool.blueSprites = Assets<Sprite>(8);
		pool.redSprites = Assets<Sprite>(8);
		pool.greenSprite = new Sprite();
		return prefab;
	}

	static GameObject CharacterPrefab() {
		GameObject prefab = Prefab("Blip");
		prefab.tag = "Player";
		Rigidbody body = prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<ConstantForce>();
		BoxCollider collider = prefab.AddComponent<BoxCollider>();
		collider.size = new Vector3(0.8f, 1.3f, 0.8f);
		BoxCollider collider2 = prefab.AddComponent<BoxCollider>();
		collider2.size = new Vector3(0.6f, 1.3f, 0.6f);
		Character character = prefab.AddComponent<Character>();
		Movement movement = prefab.AddComponent<Movement>();
		AudioHandler audio = prefab.AddComponent<AudioHandler>();
		audio.primaryAudio = prefab.AddComponent<AudioSource>();
		audio.secondaryAudio = prefab.AddComponent<AudioSource>();
		audio.thirdAudio = prefab.AddComponent<AudioSource>();
		audio.clips = Assets<AudioClip>(21);

		Transform rayOrigin = Node("RayOrigin", prefab).transform;
		rayOrigin.localEulerAngles = new Vector3(90, 0, 0);
		GameObject bodyObject = Node("Body", prefab);
		bodyObject.transform.localEulerAngles = new Vector3(0, 90, 0);
		bodyObject.AddComponent<Animation>();
		character.blipMesh = bodyObject.AddComponent<SkinnedMeshRenderer>();
		character.eyeLids = Part<SkinnedMeshRenderer>(bodyObject, "EyeLids");
		character.FrontOfHead = Node("FrontOfHead", bodyObject).transform;
		character.FrontOfHead.localPosition = new Vector3(0, 0.5f, 0.3f);
		character.BackOfHead = Node("BackOfHead", bodyObject).transform;
		character.BackOfHead.localPosition = new Vector3(0, 0.5f, -0.3f);
		character.LeftOfHead = Node("LeftOfHead", bodyObject).transform;
		character.LeftOfHead.localPosition = new Vector3(-0.3f, 0.5f, 0);
		character.RightOfHead = Node("RightOfHead", bodyObject).transform;
		character.RightOfHead.localPosition = new Vector3(0.3f, 0.5f, 0);

		character.blip = prefab.transform;
		character.blipBody = bodyObject.transform;
		character.blipRigidBody = body;
		character.blipCollider = collider;
		character.blipCollider2 = collider2;
		character.movement = character.blipMovement = movement;
		character.rayOrigin = rayOrigin;
		character.jumpPoint = Node("JumpPoint", prefab).transform;
		character.jumpPointSide = Node("JumpPointSide", prefab).transform;
		character.FXNoBlueCrystals = Fx(prefab, "NoBlueCrystals");
		character.FXNoRedCrystals = Fx(prefab, "NoRedCrystals");
		movement.body = bodyObject.transform;
		movement.rayOrigin = rayOrigin;
		movement.checkRayBeforeRot = Node("RotationCheck", prefab).transform;

		GroundDetector ground = Part<GroundDetector>(prefab, "GroundDetector");
		ground.rayOrigin = rayOrigin;
		character.teleportBelt = ground.teleportBelt = Part<TeleportBelt>(prefab, "TeleportBelt");
		character.teleportBelt.teleportPrefab = Prefab("Teleport");
		character.teleportBelt.teleportPrefab.AddComponent<Teleport>();
		character.teleportBelt.flash = Fx(prefab, "Flash");
		character.teleportBelt.suspendedParticles = Fx(prefab, "Suspended");

		Outfit outfit = character.outfit = Part<Outfit>(prefab, "Outfit");
		outfit.defaultOutfit = new Material();
		outfit.outfits = Assets<Material>(3);
		outfit.characterMesh = character.blipMesh;
		outfit.accessories = Many<SkinnedMeshRenderer>(bodyObject, "Accessory", 6);

		Grabbatons grabbatons = character.grabbatonBoots = Part<Grabbatons>(prefab, "Grabbatons");
		grabbatons.boots = Part<SkinnedMeshRenderer>(bodyObject, "GrabbatonBoots");
		AntiGravGrabbatons antiGrav = character.antiGravGrabbatonBoots = Part<AntiGravGrabbatons>(prefab, "AntiGravGrabbatons");
		antiGrav.boots = Part<SkinnedMeshRenderer>(bodyObject, "AntiGravBoots");
		antiGrav.fire1 = Fx(prefab, "Fire1");
		antiGrav.fire2 = Fx(prefab, "Fire2");
		antiGrav.smoke = Fx(prefab, "Smoke");

		Node("HookSensor", prefab).AddComponent<BoxCollider>().isTrigger = true;
		HookShooter hookShooter = character.hookShooter = prefab.AddComponent<HookShooter>();
		hookShooter.nozzle = Node("Nozzle", prefab).transform;
		hookShooter.nozzleParticles = Fx(prefab, "NozzleParticles");
		hookShooter.grappleLauncherPreFab = GrappleLauncherPrefab();

		GameObject hints = Node("Hints", prefab);
		hints.AddComponent<RectTransform>();
		hints.AddComponent<Canvas>();
		HintSystem hintSystem = hints.AddComponent<HintSystem>();
		hintSystem.audioFX = hints.AddComponent<AudioSource>();
		hintSystem.images = Many<Image>(hints, "Hint", 12);
		hintSystem.hintPrefab = Prefab("HintBubble");
		hintSystem.hintPrefab.AddComponent<Hint>();
		return prefab;
	}

	/// <summary>The anchor FallingBridge glues with: its animation, three effects, the launcher and four grapplers.</summary>
	static GameObject GrappleLauncherPrefab() {
		GameObject prefab = Prefab("GrappleLauncher");
		prefab.AddComponent<Animation>();
		GrappleLauncher launcher = prefab.AddComponent<GrappleLauncher>();
		launcher.particlesFireGrapplers = Fx(prefab, "FireGrapplers");
		launcher.particlesLanding = Fx(prefab, "Landing");
		launcher.particlesDestroy = Fx(prefab, "Destroy");
		SkinnedMeshRenderer[] parts = Many<SkinnedMeshRenderer>(prefab, "Part", 5);
		launcher.launcher = parts[0];
		launcher.grappler1 = parts[1];
		launcher.grappler2 = parts[2];
		launcher.grappler3 = parts[3];
		launcher.grappler4 = parts[4];
		return prefab;
	}

	static GameObject CameraPrefab() {
		GameObject prefab = Prefab("MainCamera");
		prefab.tag = "MainCamera";
		prefab.AddComponent<Camera>();
		prefab.AddComponent<Shake>();
		CameraController controller = prefab.AddComponent<CameraController>();
		controller.shutter = Node("Shutter", prefab).transform;
		controller.treasureTargets = new Transform[4];
		for (int dir = 0; dir < 4; dir++) {
			controller.treasureTargets[dir] = Node("TreasureTarget" + dir, prefab).transform;
			controller.treasureTargets[dir].localPosition = new Vector3(0, 0, 8);
		}
		return prefab;
	}

	static GameObject BackgroundPrefab() {
		GameObject prefab = Prefab("BackgroundCamera");
		prefab.AddComponent<BackgroundSettings>().backdropMaterials = Assets<Material>(2);
		GameObject backdrop = Node("Backdrop", prefab);
		backdrop.AddComponent<MeshRenderer>();
		backdrop.AddComponent<AnimateUV>();
		return prefab;
	}

	static GameObject VortexPrefab() {
		GameObject prefab = Prefab("Vortex");
		prefab.AddComponent<MeshRenderer>().materials = Assets<Material>(1);
		prefab.AddComponent<Vortex>().camTarget = Node("CamTarget", prefab).transform;
		return prefab;
	}

	static GameObject GrabbatonHookPrefab() {
		GameObject prefab = Prefab("GrabbatonHook");
		GrabbatonHook hook = prefab.AddComponent<GrabbatonHook>();
		hook.chain = Node("Chain", prefab).transform;
		hook.chainLinks = Many<MeshRenderer>(hook.chain.gameObject, "Link", 60);
		hook.grappler = Node("Grappler", prefab);
		hook.grappler.AddComponent<MeshRenderer>();
		hook.hookAttachment = Node("Attachment", prefab).transform;
		hook.flairs = Fx(prefab, "Flairs");
		return prefab;
	}

	static GameObject MenusPrefab() {
		GameObject prefab = Prefab("GameMenus");
		GameMenu menu = prefab.AddComponent<GameMenu>();
		prefab.AddComponent<AudioSource>();
		menu.fxClips = Assets<AudioClip>(2);
		menu.inventoryMenus = new InventoryMenu[4];
		menu.optionsMenu = new OptionsMenu[4];
		menu.endMenu = new EndMenu[4];
		for (int dir = 0; dir < 4; dir++) {
			menu.inventoryMenus[dir] = InventoryMenu(prefab, dir);
			OptionsMenu options = menu.optionsMenu[dir] = Part<OptionsMenu>(prefab, "Options" + dir);
			options.gameObject.AddComponent<Canvas>();
			options.gameMenu = menu;
			options.group = Part<CanvasGroup>(options.gameObject, "Group");
			options.sliderMusicVol = Part<Slider>(options.gameObject, "MusicVolume");
			options.sliderSoundVol = Part<Slider>(options.gameObject, "SoundVolume");
			menu.endMenu[dir] = EndMenu(prefab, dir);
		}
		menu.outfitRoom = Part<Canvas>(prefab, "OutfitRoom");
		menu.outfitRoom.enabled = false;
		OutfitRoom(menu.outfitRoom.gameObject);
		return prefab;
	}

	/// <summary>The outfit room's pads: the default suit (-1), then suits 0 to 2, each with three padlocks.</summary>
	static void OutfitRoom(GameObject go) {
		OutfitRoom room = go.AddComponent<OutfitRoom>();
		room.outfitView = Part<Image>(go, "OutfitView");
		room.btnSaveAndClose = Button(go, "SaveAndClose");
		room.txtHeadLine = Part<Text>(go, "HeadLine");
		room.txtDescription = Part<Text>(go, "Description");
		room.pads = new OutfitRoomPad[4];
		Sprite[] padLockState = Assets<Sprite>(2);
		for (int i = 0; i < room.pads.Length; i++) {
			OutfitRoomPad pad = room.pads[i] = Part<OutfitRoomPad>(go, "Pad" + i);
			pad.outfitIndex = i - 1;
			pad.outfitRoom = room;
			pad.imgPad = pad.gameObject.AddComponent<Image>();
			pad.padlocks = Many<Image>(pad.gameObject, "Padlock", 3);
			pad.padLockState = padLockState;
			pad.imgBlack = new Sprite();
			pad.imgOutfit = new Sprite();
		}
	}

	static InventoryMenu InventoryMenu(GameObject parent, int dir) {
		GameObject go = Node("Inventory" + dir, parent);
		InventoryMenu hud = go.AddComponent<InventoryMenu>();
		hud.canvas = go.AddComponent<Canvas>();
		hud.canvas.enabled = false;
		hud.yellowCrystalText = Part<Text>(go, "Yellow");
		hud.blueCrystalText = Part<Text>(go, "Blue");
		hud.redCrystalText = Part<Text>(go, "Red");
		hud.inventoryItems = Part<CanvasGroup>(go, "Items");
		hud.btnGrabbatons = Button(go, "Grabbatons");
		hud.btnAntiGravGrabbatons = Button(go, "AntiGrav");
		hud.btnMap = Button(go, "Map");
		hud.imgOutFitAdded = Part<Image>(go, "OutfitAdded");
		hud.aniOutfitAdded = hud.imgOutFitAdded.gameObject.AddComponent<Animator>();
		hud.overLayGroup = Part<CanvasGroup>(go, "Overlay");
		hud.overLayGroup.alpha = 0;
		hud.txtInfo1 = Part<Text>(go, "Info1");
		hud.txtInfo2 = Part<Text>(go, "Info2");
		Sprite[] sprites = Assets<Sprite>(6);
		hud.spriteGrabbatonEnabled = sprites[0];
		hud.spriteGrabbatonEngaged = sprites[1];
		hud.spriteGrabbatonDisabled = sprites[2];
		hud.spriteAntiGravGrabbatonEnabled = sprites[3];
		hud.spriteAntiGravGrabbatonEngaged = sprites[4];
		hud.spriteAntiGravGrabbatonDisabled = sprites[5];
		return hud;
	}

	static Button Button(GameObject parent, string name) {
		GameObject go = Node(name, parent);
		Button button = go.AddComponent<Button>();
		button.image = go.AddComponent<Image>();
		return button;
	}

	static EndMenu EndMenu(GameObject parent, int dir) {
		GameObject go = Node("End" + dir, parent);
		go.AddComponent<Canvas>().enabled = false;
		EndMenu end = go.AddComponent<EndMenu>();
		end.yellowCrystals = Part<Text>(go, "Yellow");
		end.blueCrystals = Part<Text>(go, "Blue");
		end.redCrystals = Part<Text>(go, "Red");
		end.greenCrystals = Part<Text>(go, "Green");
		end.picYellowCrystal = Part<Image>(go, "YellowPic");
		end.picBlueCrystal = Part<Image>(go, "BluePic");
		end.picRedCrystal = Part<Image>(go, "RedPic");
		end.picGreenCrystal = Part<Image>(go, "GreenPic");
		end.blackFader = Part<CanvasGroup>(go, "Fader");
		end.endMenuGroup = Part<CanvasGroup>(go, "Group");
		end.buttonGroup = Part<CanvasGroup>(go, "Buttons");
		end.highScoreGroup = Part<CanvasGroup>(go, "HighScore");
		end.highScoreGroup.alpha = 0;
		end.scoreCounter = Part<Text>(go, "Counter");
		end.scoreMultiplier = Part<Text>(go, "Multiplier");
		end.totalScoreText = Part<Text>(go, "Total");
		return end;
	}
}
