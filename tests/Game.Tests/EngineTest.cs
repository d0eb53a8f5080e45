using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine, empty statics and its own persistentDataPath folder.
/// </summary>
public abstract class EngineTest : IDisposable {
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected EngineTest() {
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		Host.Reset();
		Memory.inDevMode = false;
		Memory.displayAds = true;
		Memory.gravityDirection = 0;
		Memory.isInMapZoom = false;
		Memory.CurrentLevelIndex = 0;
		Memory.CurrentWorldIndex = 0;
		Data.settingsLoaded = false;
		Data.levelDataLoaded = false;
	}

	public void Dispose() {
		Host.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	protected string DataFile(string name) {
		return Path.Combine(Application.persistentDataPath, name);
	}

	/// <summary>An inactive scene object, as the scene holds it before it loads.</summary>
	protected static GameObject Make(string name, GameObject parent = null) {
		return LevelBuilder.Node(name, parent);
	}

	protected static T Child<T>(GameObject parent, string name) where T : Component {
		return LevelBuilder.Part<T>(parent, name);
	}

	protected static GameObject SoundManagerPrefab(AudioMixer mixer) {
		return LevelBuilder.SoundManagerPrefab(mixer);
	}

	/// <summary>Holds the mouse for a while on the screen point where the main camera sees the target (60° view, 1920x1080).</summary>
	protected static void Press(GameObject target, float seconds) {
		Transform cam = Camera.main.transform;
		Vector3 d = target.transform.position - cam.position, f = cam.forward, u = cam.up;
		Vector3 r = new Vector3(u.y * f.z - u.z * f.y, u.z * f.x - u.x * f.z, u.x * f.y - u.y * f.x);
		float z = Dot(d, f) * (float)Math.Tan(Math.PI / 6);
		Input.mousePosition = new Vector3((Dot(d, r) / z * 9 / 16 + 1) * 960, (Dot(d, u) / z + 1) * 540, 0);
		Input.SetMouseButton(0, true);
		Run(seconds);
		Input.SetMouseButton(0, false);
		Host.Step(0.02f);
	}

	static float Dot(Vector3 a, Vector3 b) {
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	/// <summary>One finger on the screen, moving dx a frame.</summary>
	protected static void Drag(float dx, float seconds) {
		Vector2 finger = new Vector2(600, 500);
		for (float t = 0; t < seconds; t += 0.02f) {
			finger = new Vector2(finger.x + dx, finger.y);
			Input.SetTouches(finger);
			Host.Step(0.02f);
		}
	}

	protected static void Lift() {
		Input.SetTouches();
		Host.Step(0.02f);
	}

	protected static void Run(float seconds) {
		Host.Run(seconds, 0.02f);
	}
}
