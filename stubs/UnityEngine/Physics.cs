// Stand-in for the engine's physics: colliders as boxes, rigid bodies that fall and move by their
// velocity, ray and sphere queries, and trigger/collision messages on overlap. No solver: bodies pass through,
// but a character controller's Move stops at colliders, axis by axis.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Colliders are measured as axis-aligned boxes, and overlaps are tested once per Step, after
	/// rigid bodies have moved; queries and the controller read the same list from Colliders.
	/// Unlike Unity, a solid collision sends only its enter message here: OnCollisionStay and
	/// OnCollisionExit are never sent.
	/// </summary>
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112, FreezeAll = 126 }

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.rigidbody; if (r) return r; }
				return null;
			}
		}
		public virtual Bounds bounds {
			get {
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				if (filter != null) { Renderer r = renderer; if (r) return r.bounds; }
				return new Bounds(transform.position, transform.lossyScale);
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero, size = new Vector3(1, 1, 1);
		/// <summary>
		/// Unlike Unity, whose bounds grow to enclose a rotated box, this box keeps its unrotated
		/// size whatever the transform's rotation.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
				return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, 2 * r, 2 * r));
			}
		}
	}

	public class CharacterController : Collider {
		/// <summary>
		/// stepOffset and slopeLimit are read nowhere here, so Move neither climbs steps nor slides
		/// along slopes as Unity's controller does.
		/// </summary>
		public float stepOffset = 0.3f, slopeLimit = 45, radius = 0.5f, height = 2;
		public Vector3 center = Vector3.zero;
		// Each axis moves in turn and stops at the face of the nearest solid collider it would enter;
		// colliders already overlapped by more than a hair are passed through.
		public CollisionFlags Move(Vector3 motion) {
			CollisionFlags flags = CollisionFlags.None;
			Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
			// Unlike Unity, colliders on layers set apart by IgnoreLayerCollision still block the
			// controller.
			List<Collider> solid = Physics.Colliders(~0).FindAll(c => !c.isTrigger && c.gameObject != gameObject);
			for (int a = 0; a < 3; a++) {
				float step = motion[a], sign = step > 0 ? 1 : -1;
				if (step == 0) continue;
				Bounds b = bounds;
				ControllerColliderHit hit = null;
				foreach (Collider c in solid) {
					Bounds o = c.bounds;
					bool across = true;
					for (int i = 0; i < 3; i++) if (i != a && (b.max[i] <= o.min[i] || b.min[i] >= o.max[i])) across = false;
					float gap = step > 0 ? o.min[a] - b.max[a] : b.min[a] - o.max[a];
					if (!across || gap < -0.001f || gap >= step * sign) continue;
					step = sign * Mathf.Max(gap, 0);
					hit = new ControllerColliderHit();
					hit.normal = -sign * axes[a];
					hit.moveDirection = motion.normalized;
				}
				transform.position += step * axes[a];
				if (hit == null) continue;
				hit.point = bounds.center + (bounds.extents[a] * sign) * axes[a];
				flags |= a != 1 ? CollisionFlags.Sides : sign < 0 ? CollisionFlags.Below : CollisionFlags.Above;
				World.Send(gameObject, "OnControllerColliderHit", hit, false);
			}
			return flags;
		}
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), new Vector3(2 * radius, height, 2 * radius)); } }
	}

	public class Rigidbody : Component {
		public float mass = 1;
		public Vector3 velocity;
		/// <summary>
		/// freezeRotation has no effect, since Step never turns a body.
		/// </summary>
		public bool useGravity = true, isKinematic, freezeRotation;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (mode == ForceMode.Force) velocity += force * Time.fixedDeltaTime / mass;
			else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
			else velocity += force;
		}
		internal void Step(float dt) {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			transform.position += velocity * dt;
		}
	}

	public class ControllerColliderHit {
		public Vector3 normal, point, moveDirection;
	}

	public class Collision {
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~4;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<int> ignored = new HashSet<int>();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static void IgnoreLayerCollision(int a, int b) { ignored.Add(a * 32 + b); ignored.Add(b * 32 + a); }

		internal static List<Collider> Colliders(int mask) {
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in World.Live())
				if ((mask & (1 << go.layer)) != 0)
					foreach (Component c in go.components) if (c is Collider && ((Collider)c).enabled && !c.Dead) list.Add((Collider)c);
			return list;
		}

		static bool Slab(Bounds b, Vector3 o, Vector3 d, out float t) {
			float near = 0, far = float.MaxValue;
			t = 0;
			for (int i = 0; i < 3; i++) {
				float oi = o[i], di = d[i], min = b.min[i], max = b.max[i];
				if (Mathf.Abs(di) < 1e-8f) { if (oi < min || oi > max) return false; continue; }
				float t1 = (min - oi) / di, t2 = (max - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				near = Mathf.Max(near, t1);
				far = Mathf.Min(far, t2);
				if (near > far) return false;
			}
			t = near;
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit hit; return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit hit; return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Cast(origin, 0, direction, out hit, maxDistance, layerMask); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance) { return Cast(origin, radius, direction, out hit, maxDistance, DefaultRaycastLayers); }

		static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders(layerMask)) {
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue;
				b.Expand(2 * radius);
				float t;
				if (Slab(b, origin, d, out t) && t <= best) {
					best = t;
					found = true;
					hit.collider = c;
					hit.distance = t;
					hit.point = origin + d * t;
					// Unlike Unity, which gives the surface normal, the normal here is always the
					// reverse of the cast direction.
					hit.normal = -d;
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers | 4); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Colliders(layerMask)) {
				Bounds b = c.bounds;
				Vector3 p = b.ClosestPoint(position);
				if ((p - position).sqrMagnitude <= radius * radius) list.Add(c);
			}
			return list.ToArray();
		}

		static bool Moving(Collider c) { return c.attachedRigidbody || c.GetComponent(typeof(CharacterController)); }

		internal static void Step(float dt) {
			foreach (GameObject go in World.Live()) {
				Rigidbody r = go.rigidbody;
				if (r) r.Step(dt);
			}
			List<Collider> all = Colliders(~0);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (!Moving(a) && !Moving(b)) continue;
					if (ignored.Contains(a.gameObject.layer * 32 + b.gameObject.layer)) continue;
					Rigidbody ra = a.attachedRigidbody;
					if (ra && ra == b.attachedRigidbody) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			foreach (KeyValuePair<Collider, Collider> pair in now) {
				bool trigger = pair.Key.isTrigger || pair.Value.isTrigger;
				if (!touching.Contains(pair)) {
					if (trigger) { Touch(pair.Key, pair.Value, "OnTriggerEnter", true); }
					else { Touch(pair.Key, pair.Value, "OnCollisionEnter", false); }
				} else if (trigger) Touch(pair.Key, pair.Value, "OnTriggerStay", true);
			}
			foreach (KeyValuePair<Collider, Collider> pair in touching)
				if (!now.Contains(pair) && pair.Key && pair.Value && (pair.Key.isTrigger || pair.Value.isTrigger)) Touch(pair.Key, pair.Value, "OnTriggerExit", true);
			touching = now;
		}

		static void Touch(Collider a, Collider b, string message, bool trigger) {
			if (trigger) {
				World.Send(a.gameObject, message, b, false);
				if (b) World.Send(b.gameObject, message, a, false);
			} else {
				Collision ab = new Collision(), ba = new Collision();
				ab.collider = b;
				ba.collider = a;
				World.Send(a.gameObject, message, ab, false);
				if (b && a) World.Send(b.gameObject, message, ba, false);
			}
		}
	}
}
