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

	protected static void Run(float seconds) {
		Host.Run(seconds, 0.02f);
	}
}
