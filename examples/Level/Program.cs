using UnityEngine;

/// <summary>
/// The start: plays one level in the stand-in engine, tilting the device and dragging a finger,
/// and prints what the game does.
/// </summary>
public static class Program {
	const float frame = 0.02f;
	static Game game;

	public static void Main() {
		Host.Reset();
		LevelBuilder level = new LevelBuilder(1);
		game = level.game;
		level.Crystal("yellow", new Vector3(5, 0.65f, 0));
		level.Crystal("yellow", new Vector3(8, 0.65f, 0));
		level.Crystal("blue", new Vector3(11, 0.65f, 0));
		level.Crystal("red", new Vector3(14, 0.65f, 0));
		level.Solid("Ceiling", new Vector3(0, 8.5f, 0), new Vector3(400, 1, 20));
		bool loaded = false;
		game.OnGameLoaded += () => loaded = true;
		level.Start();
		while (!loaded) Host.Step(frame);
		Print("Level started: \"Stage " + Memory.CurrentLevelNumber + "\" " + Memory.CurrentLevelName + ", music track " + game.Sound.CurrentTrack);
		while (game.character.teleportBeltIsOn || game.character.isFrozen) Host.Step(frame);
		Print("Character set down at its start teleport");

		Print("Finger drags right");
		Vector2 finger = new Vector2(600, 500);
		for (float t = 0; t < 1.2f; t += frame) {
			finger = new Vector2(finger.x + 3, finger.y);
			Input.SetTouches(finger);
			Host.Step(frame);
		}
		Print("Still dragging");
		Input.SetTouches();
		Host.Run(1f, frame);
		Print("Finger lifted");

		Input.acceleration = new Vector3(0, 1, 0);
		Print("Device turned upside down");
		Host.Run(2f, frame);
		Print("Gravity has followed the tilt: the character stands on the ceiling");
		Input.acceleration = new Vector3(0, -1, 0);
		Host.Run(2f, frame);
		Print("Device upright again: back on the floor");
	}

	static void Print(string what) {
		Vector3 p = game.character.transform.position;
		Vector3 g = Physics.gravity;
		System.Console.WriteLine(string.Format("[{0,5:0.00} s] {1}\n          gravity direction {2} ({3:0}, {4:0}, {5:0}), character at ({6:0.00}, {7:0.00}), crystals yellow {8} blue {9} red {10} green {11}, points {12}",
			Time.time, what, game.currentGravityDirection, g.x, g.y, g.z, p.x, p.y, game.yellowCrystals, game.blueCrystals, game.redCrystals, game.greenCrystals, game.points));
	}
}
