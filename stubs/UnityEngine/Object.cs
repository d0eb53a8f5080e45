// Stand-in for the Unity engine: objects, game objects, components and behaviours.
// Holds only the members the game's scripts use, plus the host's few calls (new GameObject,
// SetActive, tag, Transform.parent); the frame loop itself is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object {
		internal bool destroyed;
		internal bool keepOnLoad;
		string objectName = "";

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.name : objectName; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else objectName = value; }
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return Host.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj) {
			Host.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null) go.transform.Root().gameObject.keepOnLoad = true;
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object x, Object y) {
			bool xNull = ReferenceEquals(x, null) || x.destroyed;
			bool yNull = ReferenceEquals(y, null) || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) {
			return !(x == y);
		}

		public override bool Equals(object other) {
			Object o = other as Object;
			if (other != null && ReferenceEquals(o, null)) return false;
			return this == o;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool prefabFlag;
		bool activeFlag = true;
		Transform ownTransform;

		/// <summary>Stand-in: set by the host as the scene would (e.g. "Player", "Surface", "MainCamera").</summary>
		public string tag = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			ownTransform = new Transform();
			ownTransform.Attach(this);
			Host.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }

		/// <summary>A template, or a part of one: it never receives messages and Find skips it.</summary>
		internal bool isPrefab { get { return ownTransform.Root().gameObject.prefabFlag; } }

		internal void ReplaceTransform(Transform replacement) {
			Transform old = ownTransform;
			components.Remove(old);
			ownTransform = replacement;
			replacement.Take(old);
		}

		internal bool activeSelf { get { return activeFlag; } }

		internal void SetActiveFlag(bool value) {
			activeFlag = value;
		}

		internal bool activeInHierarchy {
			get {
				for (Transform t = ownTransform; t != null; t = t.parentTransform)
					if (!t.gameObject.activeFlag) return false;
				return !destroyed;
			}
		}

		/// <summary>Awake (and OnEnable) run when an object first becomes active, as in Unity.</summary>
		public void SetActive(bool value) {
			if (activeFlag == value) return;
			bool wasActive = activeInHierarchy;
			activeFlag = value;
			if (!wasActive && activeInHierarchy) Host.Activate(this);
			if (wasActive && !value) Host.Deactivate(this);
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in Host.objects.ToArray())
				if (go.name == name && !go.isPrefab && go.activeInHierarchy) return go;
			return null;
		}

		public T AddComponent<T>() where T : Component {
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.Attach(this);
			if (activeInHierarchy && !isPrefab) Host.Awaken(component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>() {
			return ownTransform.GetComponentInChildren<T>();
		}

		public void SendMessage(string methodName) {
			// Unity reports a missing receiver as an error by default; this stub writes an
			// ordinary log line instead.
			if (!Host.Deliver(this, methodName, null)) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
		}

		public bool CompareTag(string tag) {
			return this.tag == tag;
		}
	}

	public class Component : Object {
		GameObject owner;

		internal virtual void Attach(GameObject go) {
			owner = go;
			go.components.Add(this);
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public T GetComponent<T>() {
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parentTransform) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found) {
			if (!t.gameObject.activeSelf) return;
			foreach (Component c in t.gameObject.components)
				if (c is T && !c.destroyed) found.Add((T)(object)c);
			foreach (Transform child in t.children) Collect(child, found);
		}

		public bool CompareTag(string tag) {
			return owner.CompareTag(tag);
		}

		public void SendMessage(string methodName) {
			owner.SendMessage(methodName);
		}

		public void SendMessageUpwards(string methodName) {
			bool received = false;
			for (Transform t = transform; t != null; t = t.parentTransform) received |= Host.Deliver(t.gameObject, methodName, null);
			if (!received) Debug.Log("SendMessageUpwards " + methodName + " has no receiver above " + name);
		}
	}

	public class Behaviour : Component {
		bool enabledFlag = true;
		internal bool awoken;
		internal bool started;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				// Only OnEnable is sent here, so turning a behaviour off calls nothing, while
				// Unity calls OnDisable when an awake behaviour on an active object is disabled.
				if (value && awoken && gameObject.activeInHierarchy) Host.Invoke(this, "OnEnable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Host.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine) {
			Host.StopCoroutines(this, routine);
		}

		public void StopAllCoroutines() {
			Host.StopCoroutines(this, null);
		}
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = new Vector3(0, 0, 0);
		Quaternion localRot = Quaternion.Identity;
		Vector3 localScl = new Vector3(1, 1, 1);

		internal void Take(Transform old) {
			parentTransform = old.parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform child in children) child.parentTransform = this;
			localPos = old.localPos;
			localRot = old.localRot;
			localScl = old.localScl;
		}

		internal Transform Root() {
			Transform t = this;
			while (t.parentTransform != null) t = t.parentTransform;
			return t;
		}

		/// <summary>Stand-in for the host: parents this transform, keeping its world position and rotation.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 pos = position;
				Quaternion rot = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : Quaternion.Multiply(parentTransform.rotation, localRot); }
			set { localRot = parentTransform == null ? value : Quaternion.Multiply(Quaternion.Inverse(parentTransform.rotation), value); }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 up {
			get { return Quaternion.Rotate(rotation, Vector3.up); }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 forward {
			get { return Quaternion.Rotate(rotation, new Vector3(0, 0, 1)); }
			set { rotation = Quaternion.LookRotation(value, Vector3.up); }
		}

		internal Vector3 lossyScale {
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		internal Vector3 TransformPoint(Vector3 local) {
			return Vector3.Add(position, Quaternion.Rotate(rotation, Vector3.Scale(lossyScale, local)));
		}

		internal Vector3 InverseTransformPoint(Vector3 world) {
			Vector3 p = Quaternion.Rotate(Quaternion.Inverse(rotation), Vector3.Sub(world, position));
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
		}

		public void Rotate(Vector3 axis, float angle) {
			localRot = Quaternion.Multiply(localRot, Quaternion.AngleAxis(angle, axis));
		}

		public void Rotate(Vector3 eulers) {
			localRot = Quaternion.Multiply(localRot, Quaternion.Euler(eulers));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = Vector3.Add(point, Quaternion.Rotate(q, Vector3.Sub(position, point)));
			rotation = Quaternion.Multiply(q, rotation);
		}

		public void Translate(Vector3 translation) {
			position = Vector3.Add(position, Quaternion.Rotate(rotation, translation));
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 dir = Vector3.Sub(worldPosition, position);
			if (Vector3.Dot(dir, dir) > 0) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}

	/// <summary>AddComponent&lt;RectTransform&gt;() replaces the object's Transform, as a UI object has one in Unity.</summary>
	public class RectTransform : Transform {
		internal override void Attach(GameObject go) {
			base.Attach(go);
			go.ReplaceTransform(this);
		}
	}

	public class PropertyAttribute : Attribute {
	}

	public class RangeAttribute : PropertyAttribute {
		/// <summary>
		/// Both bounds are ignored here; Unity's RangeAttribute keeps them in its public min and
		/// max fields.
		/// </summary>
		public RangeAttribute(float min, float max) {
		}
	}

	public class HideInInspector : Attribute {
	}
}
