// Stand-in for the Unity engine: time, input, application, screen, camera and console.
// The input setters (SetMouseButton, SetKey, SetTouches, the mousePosition and acceleration
// setters) are stand-in-only: whoever plays the host sets the device's input per frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time {
		static float scaledDelta;
		static float realDelta;
		static float scaledTime;
		static float realTime;
		static float levelStart;
		internal static bool inFixedStep;

		public static float timeScale { get; set; }
		public static float deltaTime { get { return inFixedStep ? Host.fixedDeltaTime : scaledDelta; } }
		public static float time { get { return scaledTime; } }
		public static float unscaledDeltaTime { get { return realDelta; } }
		public static float unscaledTime { get { return realTime; } }
		public static float timeSinceLevelLoad { get { return scaledTime - levelStart; } }

		static Time() {
			Reset();
		}

		internal static void Reset() {
			scaledDelta = realDelta = scaledTime = realTime = levelStart = 0;
			timeScale = 1;
			inFixedStep = false;
		}

		internal static void Advance(float seconds) {
			realDelta = seconds;
			scaledDelta = seconds * timeScale;
			realTime += realDelta;
			scaledTime += scaledDelta;
		}

		internal static void LevelLoaded() {
			levelStart = scaledTime;
		}
	}

	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		static readonly HashSet<int> buttons = new HashSet<int>();
		static readonly HashSet<int> buttonsBefore = new HashSet<int>();
		static readonly HashSet<string> keys = new HashSet<string>();
		static readonly HashSet<string> keysBefore = new HashSet<string>();
		static Touch[] currentTouches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static Touch[] touches { get { return currentTouches; } }

		static Input() {
			Reset();
		}

		internal static void Reset() {
			buttons.Clear();
			buttonsBefore.Clear();
			keys.Clear();
			keysBefore.Clear();
			currentTouches = new Touch[0];
			mousePosition = new Vector3(0, 0, 0);
			acceleration = new Vector3(0, -1, 0);
		}

		/// <summary>Stand-in: holds or releases a mouse button from the next frame on.</summary>
		public static void SetMouseButton(int button, bool held) {
			if (held) buttons.Add(button); else buttons.Remove(button);
		}

		/// <summary>Stand-in: holds or releases a key from the next frame on.</summary>
		public static void SetKey(string name, bool held) {
			if (held) keys.Add(name); else keys.Remove(name);
		}

		/// <summary>Stand-in: the fingers on the screen, one position each (none lifts them all).</summary>
		public static void SetTouches(params Vector2[] positions) {
			currentTouches = new Touch[positions.Length];
			for (int i = 0; i < positions.Length; i++) currentTouches[i].position = positions[i];
		}

		public static bool GetMouseButton(int button) {
			return buttons.Contains(button);
		}

		public static bool GetMouseButtonDown(int button) {
			return buttons.Contains(button) && !buttonsBefore.Contains(button);
		}

		public static bool GetKeyDown(string name) {
			return keys.Contains(name) && !keysBefore.Contains(name);
		}

		internal static void EndFrame() {
			buttonsBefore.Clear();
			buttonsBefore.UnionWith(buttons);
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
		}
	}

	public static class Application {
		/// <summary>Stand-in: the addresses OpenURL was asked to open, in order; nothing is opened.</summary>
		public static readonly List<string> openedURLs = new List<string>();
		/// <summary>Stand-in: set once Quit was called.</summary>
		public static bool quitRequested;

		/// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, else one under the temp directory; made on first use.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool isShowingSplashScreen { get { return false; } }

		internal static void Reset() {
			openedURLs.Clear();
			quitRequested = false;
		}

		public static void OpenURL(string url) {
			openedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit() {
			quitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	public static class Screen {
		public static int sleepTimeout { get; set; }
		internal static int width { get { return 1920; } }
		internal static int height { get { return 1080; } }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		}
	}

	/// <summary>There is no network: nothing is sent and the ping never completes.</summary>
	public sealed class Ping {
		public Ping(string address) {
		}

		public bool isDone { get { return false; } }
	}

	public class Camera : Behaviour {
		const float fieldOfView = 60f;

		/// <summary>The enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (Camera c in Host.Components<Camera>())
					if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>A ray from the camera through a screen point, from Screen's size and the field of view.</summary>
		public Ray ScreenPointToRay(Vector3 pos) {
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((2f * pos.x / Screen.width - 1f) * tan * aspect, (2f * pos.y / Screen.height - 1f) * tan, 1f);
			Ray ray = new Ray();
			ray.origin = transform.position;
			ray.direction = Quaternion.Rotate(transform.rotation, local);
			return ray;
		}
	}

	public struct LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		public static int NameToLayer(string layerName) {
			return Array.IndexOf(names, layerName);
		}
	}
}
