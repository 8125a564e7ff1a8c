// Stand-in for the Unity engine's physics (Rigidbody, colliders, Physics), plain: gravity,
// impulses, drag, constraints, box-shaped contacts with static colliders, triggers and
// raycasts on collider bounds. Written from the game's calls; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Moves non-kinematic bodies one step at a time by gravity, drag and spin. It then pushes
	/// their non-trigger colliders out of colliders that have no body, along the shortest axis of
	/// their world boxes. Changes in the set of touching pairs become collision and trigger
	/// messages sent through engineHost.
	/// </summary>
	public enum ForceMode { Impulse }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112
	}

	public class Collision { }

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public Vector3 velocity, angularVelocity;
		/// <summary>Diagonal, in the body's own axes.</summary>
		public Vector3 inertiaTensor;
		bool kinematic;

		/// <summary>A kinematic body keeps no velocity.</summary>
		public bool isKinematic { get { return kinematic; } set { kinematic = value; if (value) Sleep (); } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void Sleep () { velocity = angularVelocity = Vector3.zero; }

		public void AddForce (Vector3 force, ForceMode mode) {
			if (!kinematic) velocity += force / mass;
		}

		public void AddTorque (Vector3 torque, ForceMode mode) {
			if (kinematic) return;
			Vector3 t = Quaternion.Inverse (rotation) * torque;
			angularVelocity += rotation * new Vector3 (t.x / inertiaTensor.x, t.y / inertiaTensor.y, t.z / inertiaTensor.z);
			clampSpin ();
		}

		void clampSpin () {
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			for (int i = 0; i < 3; i++) {
				if ((constraints & (RigidbodyConstraints)(2 << i)) != 0) velocity [i] = 0;
				if ((constraints & (RigidbodyConstraints)(16 << i)) != 0) angularVelocity [i] = 0;
			}
		}

		internal void integrate (float dt, out Vector3 p, out Quaternion r) {
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01 (1 - drag * dt);
			angularVelocity *= Mathf.Clamp01 (1 - angularDrag * dt);
			clampSpin ();
			p = position + velocity * dt;
			float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			r = angle > 0 ? Quaternion.AngleAxis (angle, angularVelocity) * rotation : rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center;
		internal virtual Vector3 localSize { get { return Vector3.one; } }

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody> (); } }

		/// <summary>The world box around the collider.</summary>
		public Bounds bounds {
			get {
				Quaternion r = transform.rotation;
				Vector3 e = localSize / 2, ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
				Vector3 extents = new Vector3 (
					Math.Abs (ax.x) * e.x + Math.Abs (ay.x) * e.y + Math.Abs (az.x) * e.z,
					Math.Abs (ax.y) * e.x + Math.Abs (ay.y) * e.y + Math.Abs (az.y) * e.z,
					Math.Abs (ax.z) * e.x + Math.Abs (ay.z) * e.y + Math.Abs (az.z) * e.z);
				return new Bounds (transform.position + r * center, extents * 2);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 localSize { get { return size; } }
	}

	/// <summary>Upright (along its Y axis).</summary>
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;
		internal override Vector3 localSize { get { return new Vector3 (radius * 2, Math.Max (height, radius * 2), radius * 2); } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);
		internal static HashSet<KeyValuePair<Component, Collider>> contacts = new HashSet<KeyValuePair<Component, Collider>> ();

		internal static IEnumerable<Collider> active () {
			return engineHost.active<Collider> ().Where (c => c.enabled);
		}

		/// <summary>Casts against collider bounds, triggers included, skipping those the ray starts in.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Collider c in active ().ToArray ()) {
				Bounds b = c.bounds;
				if (b.Contains (ray.origin)) continue;
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++) {
					if (Math.Abs (ray.direction [i]) < 1e-7f) {
						if (ray.origin [i] < b.min [i] || ray.origin [i] > b.max [i]) near = far + 1;
						continue;
					}
					float t1 = (b.min [i] - ray.origin [i]) / ray.direction [i], t2 = (b.max [i] - ray.origin [i]) / ray.direction [i];
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
				}
				if (near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = near };
			}
			return hitInfo.collider != null;
		}

		/// <summary>How far a must move to leave b, along the shortest axis; false when they only touch.</summary>
		static bool overlap (Bounds a, Bounds b, out Vector3 push) {
			push = Vector3.zero;
			float best = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float up = b.max [i] - a.min [i], down = a.max [i] - b.min [i];
				if (up <= 1e-4f || down <= 1e-4f) return false;
				if (up < best) { best = up; push = Vector3.zero; push [i] = up; }
				if (down < best) { best = down; push = Vector3.zero; push [i] = -down; }
			}
			return true;
		}

		/// <summary>One physics step: moves the dynamic bodies, stops them at static colliders with
		/// OnCollisionEnter on first contact, and sends trigger enter and exit messages.</summary>
		internal static void step (float dt) {
			Collider[] colliders = active ().ToArray ();
			Rigidbody[] bodies = engineHost.active<Rigidbody> ().ToArray ();
			// A body's colliders are its own and its children's that have no body of their own.
			ILookup<Rigidbody, Collider> owned = colliders.Where (c => !c.isTrigger).ToLookup (c => c.attachedRigidbody);
			Collider[] solid = owned [null].ToArray ();
			ILookup<Rigidbody, Collider> triggers = colliders.Where (c => c.isTrigger).ToLookup (c => c.attachedRigidbody);
			Rigidbody[] moving = bodies.Where (b => !b.isKinematic).OrderBy (b => depth (b.transform)).ToArray ();
			Vector3[] p = new Vector3[moving.Length];
			Quaternion[] r = new Quaternion[moving.Length];
			for (int i = 0; i < moving.Length; i++) moving [i].integrate (dt, out p [i], out r [i]);
			for (int i = 0; i < moving.Length; i++) { moving [i].position = p [i]; moving [i].rotation = r [i]; }

			HashSet<KeyValuePair<Component, Collider>> now = new HashSet<KeyValuePair<Component, Collider>> ();
			List<KeyValuePair<Component, Collider>> entered = new List<KeyValuePair<Component, Collider>> ();
			// Here bodies collide only with colliders that have no body, and contacts use the
			// colliders' world boxes. Unity also collides bodies with each other and uses the real
			// shapes.
			foreach (Rigidbody body in moving)
				foreach (Collider own in owned [body])
					foreach (Collider wall in solid) {
						Vector3 push;
						if (!overlap (own.bounds, wall.bounds, out push)) continue;
						body.position += push;
						Vector3 n = push.normalized;
						float into = Vector3.Dot (body.velocity, n);
						if (into < 0) body.velocity -= n * into;
						body.angularVelocity = Vector3.zero;
						KeyValuePair<Component, Collider> pair = new KeyValuePair<Component, Collider> (body, wall);
						if (now.Add (pair) && !contacts.Contains (pair)) entered.Add (pair);
					}
			foreach (Rigidbody body in bodies) {
				Collider[] others = triggers.Where (t => t.Key != body).SelectMany (t => t).ToArray ();
				foreach (Collider own in owned [body])
					foreach (Collider trigger in others) {
						Vector3 push;
						KeyValuePair<Component, Collider> pair = new KeyValuePair<Component, Collider> (own, trigger);
						if (overlap (own.bounds, trigger.bounds, out push) && now.Add (pair) && !contacts.Contains (pair)) entered.Add (pair);
					}
			}
			foreach (KeyValuePair<Component, Collider> pair in contacts)
				if (!now.Contains (pair) && pair.Key is Collider && !pair.Key.destroyed && !pair.Value.destroyed && pair.Key.gameObject.activeInHierarchy && pair.Value.gameObject.activeInHierarchy) {
					Collider own = (Collider)pair.Key;
					engineHost.send (own.attachedRigidbody.gameObject, "OnTriggerExit", pair.Value);
					engineHost.send (pair.Value.gameObject, "OnTriggerExit", own);
				}
			contacts = now;
			foreach (KeyValuePair<Component, Collider> pair in entered) {
				if (pair.Key is Rigidbody) {
					// Here only the body gets OnCollisionEnter, with an empty Collision, and no
					// OnCollisionStay or OnCollisionExit is ever sent. Unity sends all three to
					// both objects, with contact data.
					engineHost.send (pair.Key.gameObject, "OnCollisionEnter", new Collision ());
					continue;
				}
				Collider own = (Collider)pair.Key;
				engineHost.send (own.attachedRigidbody.gameObject, "OnTriggerEnter", pair.Value);
				engineHost.send (pair.Value.gameObject, "OnTriggerEnter", own);
			}
		}

		static int depth (Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }
	}
}
