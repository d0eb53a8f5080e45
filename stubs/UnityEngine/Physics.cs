// Stand-in for the Unity engine: plain physics. Rigidbodies integrate gravity, forces,
// ConstantForce and drag unless kinematic, and a moving body rests on solid colliders (pushed back
// out along the shallowest axis) instead of sinking through them; there is no other response.
// Raycasts test enabled colliders' world bounds (not those the ray starts in, as in Unity);
// trigger and collision messages are sent when two colliders' bounds start or stop overlapping and
// one of them has a Rigidbody, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray {
		Vector3 rayOrigin;
		Vector3 rayDirection;

		public Vector3 origin { get { return rayOrigin; } set { rayOrigin = value; } }
		public Vector3 direction { get { return rayDirection; } set { rayDirection = Vector3.Normalize(value); } }
	}

	public struct RaycastHit {
		internal Collider hitCollider;
		internal Vector3 hitPoint;
		internal float hitDistance;

		public Collider collider { get { return hitCollider; } }
		public Vector3 point { get { return hitPoint; } }
		public float distance { get { return hitDistance; } }
	}

	/// <summary>
	/// This Collision carries only the other collider, unlike Unity's, which also gives contacts,
	/// relative velocity, and the other rigidbody and game object.
	/// </summary>
	public class Collision {
		internal Collider other;

		public Collider collider { get { return other; } }
	}

	public static class Physics {
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>(PairComparer.instance);

		class PairComparer : IEqualityComparer<Tuple<Collider, Collider>> {
			public static readonly PairComparer instance = new PairComparer();

			public bool Equals(Tuple<Collider, Collider> x, Tuple<Collider, Collider> y) {
				return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
			}

			public int GetHashCode(Tuple<Collider, Collider> pair) {
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(pair.Item1) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(pair.Item2);
			}
		}

		public static Vector3 gravity { get; set; }

		static Physics() {
			Reset();
		}

		internal static void Reset() {
			gravity = new Vector3(0, -9.81f, 0);
			touching.Clear();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray, out hitInfo, float.PositiveInfinity);
		}

		/// <summary>The nearest enabled collider whose world bounds the ray enters within the distance; "Ignore Raycast" is skipped.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (Collider c in Host.Components<Collider>()) {
				if (!c.enabled || c.gameObject.layer == 2) continue;
				float distance;
				if (c.Bounds().Intersect(ray, out distance) && distance <= best) {
					best = distance;
					hit = true;
					hitInfo.hitCollider = c;
					hitInfo.hitDistance = distance;
					hitInfo.hitPoint = Vector3.Add(ray.origin, ray.direction * distance);
				}
			}
			return hit;
		}

		internal static void Simulate(float dt) {
			foreach (Rigidbody body in Host.Components<Rigidbody>()) body.Integrate(dt);
			List<Collider> colliders = Host.Components<Collider>().FindAll(c => c.enabled);
			foreach (Collider c in colliders) Rest(c, colliders);
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>(PairComparer.instance);
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
					if (a.Bounds().Overlaps(b.Bounds())) now.Add(Tuple.Create(a, b));
				}
			// Only Enter and Exit messages are sent here, while Unity also sends a Stay message
			// every physics step while a pair keeps touching.
			foreach (Tuple<Collider, Collider> pair in now)
				if (!touching.Contains(pair)) Contact(pair, "Enter");
			foreach (Tuple<Collider, Collider> pair in touching)
				if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null && pair.Item1.enabled && pair.Item2.enabled) Contact(pair, "Exit");
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>Pushes a moving body's solid collider out of the solid colliders that no moving body carries.</summary>
		static void Rest(Collider c, List<Collider> colliders) {
			Rigidbody body = c.attachedRigidbody;
			if (c.isTrigger || body == null || body.isKinematic) return;
			foreach (Collider other in colliders) {
				Rigidbody otherBody = other.attachedRigidbody;
				if (other.isTrigger || (otherBody != null && (otherBody == body || !otherBody.isKinematic))) continue;
				Box a = c.Bounds(), b = other.Bounds();
				float[] depth = { Math.Min(a.max.x - b.min.x, b.max.x - a.min.x), Math.Min(a.max.y - b.min.y, b.max.y - a.min.y), Math.Min(a.max.z - b.min.z, b.max.z - a.min.z) };
				int axis = depth[0] < depth[1] ? (depth[0] < depth[2] ? 0 : 2) : (depth[1] < depth[2] ? 1 : 2);
				if (depth[0] <= 1e-4f || depth[1] <= 1e-4f || depth[2] <= 1e-4f) continue;
				float[] centreA = { a.min.x + a.max.x, a.min.y + a.max.y, a.min.z + a.max.z };
				float[] centreB = { b.min.x + b.max.x, b.min.y + b.max.y, b.min.z + b.max.z };
				float sign = centreA[axis] < centreB[axis] ? -1f : 1f;
				float[] push = new float[3];
				push[axis] = sign * depth[axis];
				body.transform.position = Vector3.Add(body.transform.position, new Vector3(push[0], push[1], push[2]));
				float[] v = { body.velocity.x, body.velocity.y, body.velocity.z };
				if (v[axis] * sign < 0) v[axis] = 0;
				body.velocity = new Vector3(v[0], v[1], v[2]);
			}
		}

		static void Contact(Tuple<Collider, Collider> pair, string phase) {
			bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
			Notify(pair.Item1, pair.Item2, trigger, phase);
			Notify(pair.Item2, pair.Item1, trigger, phase);
		}

		static void Notify(Collider self, Collider other, bool trigger, string phase) {
			object argument = other;
			if (!trigger) argument = new Collision { other = other };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			Rigidbody body = self.attachedRigidbody;
			Host.Deliver(self.gameObject, message, argument);
			if (body != null && body.gameObject != self.gameObject) Host.Deliver(body.gameObject, message, argument);
		}
	}

	internal struct Box {
		public Vector3 min;
		public Vector3 max;

		public bool Overlaps(Box other) {
			const float touch = 1e-3f;
			return min.x <= other.max.x + touch && max.x >= other.min.x - touch && min.y <= other.max.y + touch
				&& max.y >= other.min.y - touch && min.z <= other.max.z + touch && max.z >= other.min.z - touch;
		}

		/// <summary>A ray that starts inside the box does not hit it, as in Unity.</summary>
		public bool Intersect(Ray ray, out float distance) {
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				near = Math.Max(near, t1);
				far = Math.Min(far, t2);
				if (near > far) return false;
			}
			distance = near;
			return near >= 0;
		}
	}

	public class Collider : Component {
		bool enabledFlag = true;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		/// <summary>Stand-in: set by the host as the scene would.</summary>
		public bool isTrigger;

		internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		internal virtual Box Bounds() {
			return BoxBounds(new Vector3(0, 0, 0), new Vector3(1, 1, 1));
		}

		internal Box BoxBounds(Vector3 center, Vector3 size) {
			Box box = new Box { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue) };
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3(center.x + size.x * ((i & 1) == 0 ? -0.5f : 0.5f), center.y + size.y * ((i & 2) == 0 ? -0.5f : 0.5f),
					center.z + size.z * ((i & 4) == 0 ? -0.5f : 0.5f));
				Vector3 p = transform.TransformPoint(corner);
				box.min = new Vector3(Math.Min(box.min.x, p.x), Math.Min(box.min.y, p.y), Math.Min(box.min.z, p.z));
				box.max = new Vector3(Math.Max(box.max.x, p.x), Math.Max(box.max.y, p.y), Math.Max(box.max.z, p.z));
			}
			return box;
		}
	}

	public class BoxCollider : Collider {
		/// <summary>Stand-in: the box in local space, set by the host as the scene would.</summary>
		public Vector3 center = new Vector3(0, 0, 0);
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Box Bounds() {
			return BoxBounds(center, size);
		}
	}

	public class Rigidbody : Component {
		Vector3 force;

		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public float drag { get; set; }

		/// <summary>
		/// Without ForceMode or mass in this stub, a force acts as an acceleration, as with Unity's
		/// default ForceMode.Force and mass of 1.
		/// </summary>
		public void AddForce(Vector3 force) {
			this.force = Vector3.Add(this.force, force);
		}

		public void AddRelativeForce(Vector3 force) {
			AddForce(Quaternion.Rotate(transform.rotation, force));
		}

		internal void Integrate(float dt) {
			Vector3 applied = force;
			force = Vector3.zero;
			if (isKinematic) return;
			ConstantForce constant = GetComponent<ConstantForce>();
			if (constant != null && constant.enabled) applied = Vector3.Add(applied, Quaternion.Rotate(transform.rotation, constant.relativeForce));
			// Gravity always applies to a body that is not kinematic here, whereas Unity lets
			// useGravity turn it off.
			velocity = Vector3.Add(velocity, Vector3.Add(Physics.gravity, applied) * dt);
			velocity = velocity * Mathf.Clamp01(1f - drag * dt);
			transform.position = Vector3.Add(transform.position, velocity * dt);
		}
	}

	/// <summary>
	/// Only relativeForce exists in this stub; Unity's ConstantForce also has force, torque and
	/// relativeTorque.
	/// </summary>
	public class ConstantForce : Behaviour {
		public Vector3 relativeForce { get; set; }
	}

	/// <summary>
	/// These joints only store their values and never constrain motion, unlike Unity's, which hold
	/// the bodies together.
	/// </summary>
	public class Joint : Component {
		public Vector3 axis { get; set; }
		public Vector3 anchor { get; set; }
		public Rigidbody connectedBody { get; set; }
	}

	public class HingeJoint : Joint {
	}
}
