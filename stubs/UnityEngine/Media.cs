// Stand-in for the Unity engine: audio, animation, particles, rendering and canvases as state
// only. No sound is made and nothing is drawn; a clip, sprite or material is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object {
		/// <summary>Stand-in: the clip's length in seconds, set by the host (a placeholder lasts one second).</summary>
		public float length = 1f;
	}

	/// <summary>Plays a clip for the clip's length in real time, then stops unless it loops.</summary>
	public class AudioSource : Behaviour {
		float startedAt;
		bool playing;
		/// <summary>Stand-in: the last clip given to PlayOneShot.</summary>
		public AudioClip lastOneShot;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; }

		public AudioSource() {
			volume = 1f;
		}

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
		}

		public void Play() {
			playing = true;
			startedAt = Time.unscaledTime;
		}

		public void PlayOneShot(AudioClip clip) {
			lastOneShot = clip;
		}

		public void Pause() {
			playing = false;
		}

		public void Stop() {
			playing = false;
		}
	}

	public class AnimationClip : Object {
		internal GameObject sampledObject;
		internal float sampledTime;

		public void SampleAnimation(GameObject go, float time) {
			sampledObject = go;
			sampledTime = time;
		}
	}

	public class AnimationState {
		internal bool playing;
		internal readonly AnimationClip clip = new AnimationClip();

		public float normalizedTime { get; set; }
		public float speed { get; set; }

		internal AnimationState() {
			speed = 1f;
		}
	}

	/// <summary>Named clips, each one second long; a playing state's normalizedTime advances by its speed.</summary>
	public class Animation : Behaviour {
		[System.NonSerialized]
		Dictionary<string, AnimationState> states;
		/// <summary>Stand-in: the clip last played or cross-faded.</summary>
		public string lastPlayed;

		public AnimationState this[string name] {
			get {
				if (states == null) states = new Dictionary<string, AnimationState>();
				AnimationState state;
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
				return state;
			}
		}

		public AnimationClip GetClip(string name) {
			return this[name].clip;
		}

		public bool Play(string animation) {
			Stop();
			AnimationState state = this[animation];
			state.playing = true;
			if (state.speed < 0 && state.normalizedTime <= 0) state.normalizedTime = 1f;
			if (state.speed >= 0 && state.normalizedTime >= 1) state.normalizedTime = 0f;
			lastPlayed = animation;
			return true;
		}

		public void CrossFade(string animation) {
			Play(animation);
		}

		public void Stop() {
			if (states != null)
				foreach (AnimationState state in states.Values) state.playing = false;
		}

		internal void Advance(float dt) {
			if (states == null) return;
			foreach (AnimationState state in states.Values) {
				if (!state.playing) continue;
				state.normalizedTime += state.speed * dt;
				if (state.normalizedTime >= 1f || state.normalizedTime <= 0f) {
					state.normalizedTime = Mathf.Clamp01(state.normalizedTime);
					state.playing = false;
				}
			}
		}
	}

	public class Animator : Behaviour {
	}

	public class ParticleSystem : Component {
		internal bool emissionEnabled = true;
		internal float emissionRate = 10f;
		/// <summary>Stand-in: whether the system plays, and how far Simulate last moved it.</summary>
		public bool isPlaying;
		public float simulatedTime;

		public struct MinMaxCurve {
			public float constantMax { get; set; }
		}

		public struct EmissionModule {
			internal ParticleSystem system;

			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }

			public MinMaxCurve rate {
				get { MinMaxCurve curve = new MinMaxCurve(); curve.constantMax = system.emissionRate; return curve; }
				set { system.emissionRate = value.constantMax; }
			}
		}

		public EmissionModule emission { get { return new EmissionModule { system = this }; } }

		public void Play() {
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true;
		}

		public void Stop() {
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = false;
		}

		public void Simulate(float t, bool withChildren, bool restart) {
			simulatedTime = restart ? t : simulatedTime + t;
			isPlaying = false;
		}
	}

	public class Material : Object {
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public void SetTextureOffset(string name, Vector2 value) {
			offsets[name] = value;
		}

		/// <summary>Stand-in: reads back an offset (zero when never set).</summary>
		public Vector2 GetTextureOffset(string name) {
			Vector2 value;
			return offsets.TryGetValue(name, out value) ? value : Vector2.zero;
		}
	}

	public class Renderer : Component {
		bool enabledFlag = true;
		Material[] materialList = new Material[0];

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public Material[] materials { get { return materialList; } set { materialList = value; } }

		public Material sharedMaterial {
			get { return materialList.Length > 0 ? materialList[0] : null; }
			set { if (materialList.Length == 0) materialList = new Material[1]; materialList[0] = value; }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; }

		public SpriteRenderer() {
			color = new Color(1, 1, 1, 1);
		}
	}

	public class Canvas : Behaviour {
	}

	public class CanvasGroup : Component {
		public float alpha { get; set; }
		public bool interactable { get; set; }
		public bool blocksRaycasts { get; set; }

		public CanvasGroup() {
			alpha = 1f;
			interactable = true;
			blocksRaycasts = true;
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>Keeps its exposed float parameters; an unset one reads 0.</summary>
	public class AudioMixer : Object {
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) {
			parameters.TryGetValue(name, out value);
			return true;
		}
	}
}
