// Engine stand-in: plain physics with sphere and box colliders, rigidbodies, contacts, triggers and ray casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) if (t.rigidbody) return t.rigidbody;
				return null;
			}
		}
		public abstract Bounds bounds { get; }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Cast(ray, 0, maxDistance, out hit); }
		/// <summary>A ray, or a sphere of the given radius swept along it, against this collider.</summary>
		internal abstract bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit);
		/// <summary>The collider's surface point nearest to p, with the outward normal there.</summary>
		internal abstract Vector3 Closest(Vector3 p, out Vector3 normal, out bool inside);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}
		public override Bounds bounds { get { return new Bounds(worldCenter, Vector3.one * worldRadius * 2); } }

		internal override bool Cast(Ray ray, float extra, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float r = worldRadius + extra;
			Vector3 m = ray.origin - worldCenter;
			float b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - r * r;
			if (c > 0 && b > 0) return false;
			float disc = b * b - c;
			if (disc < 0) return false;
			// With a radius of 0, a ray that starts inside the sphere gets t clamped to 0 and hits
			// at distance 0; Unity's Raycast does not detect a collider its origin is inside.
			float t = Mathf.Max(0, -b - Mathf.Sqrt(disc));
			if (t > maxDistance) return false;
			Vector3 n = (ray.GetPoint(t) - worldCenter).normalized;
			hit = new RaycastHit { collider = this, distance = t, normal = n };
			return true;
		}

		internal override Vector3 Closest(Vector3 p, out Vector3 normal, out bool inside)
		{
			Vector3 d = p - worldCenter;
			inside = d.magnitude < worldRadius;
			normal = d.sqrMagnitude > 0 ? d.normalized : Vector3.up;
			return worldCenter + normal * worldRadius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
				return b;
			}
		}

		internal override bool Cast(Ray ray, float extra, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 s = transform.lossyScale;
			Vector3 grow = new Vector3(extra / Mathf.Abs(s.x), extra / Mathf.Abs(s.y), extra / Mathf.Abs(s.z)) * 2;
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			var box = new Bounds(center, size + grow);
			float t;
			if (!box.IntersectRay(new Ray(origin, direction), out t)) return false;
			Vector3 local = origin + direction.normalized * t;
			Vector3 world = transform.TransformPoint(local);
			float distance = (world - ray.origin).magnitude;
			if (distance > maxDistance) return false;
			Vector3 q = (local - center);
			Vector3 e = box.extents;
			Vector3 face = Mathf.Abs(Mathf.Abs(q.x) - e.x) < Mathf.Abs(Mathf.Abs(q.y) - e.y) && Mathf.Abs(Mathf.Abs(q.x) - e.x) < Mathf.Abs(Mathf.Abs(q.z) - e.z) ? new Vector3(Mathf.Sign(q.x), 0, 0)
				: Mathf.Abs(Mathf.Abs(q.y) - e.y) < Mathf.Abs(Mathf.Abs(q.z) - e.z) ? new Vector3(0, Mathf.Sign(q.y), 0) : new Vector3(0, 0, Mathf.Sign(q.z));
			Vector3 n = (transform.rotation * face).normalized;
			hit = new RaycastHit { collider = this, distance = distance, normal = n };
			return true;
		}

		internal override Vector3 Closest(Vector3 p, out Vector3 normal, out bool inside)
		{
			Vector3 local = transform.InverseTransformPoint(p) - center, e = size * 0.5f;
			inside = Mathf.Abs(local.x) < e.x && Mathf.Abs(local.y) < e.y && Mathf.Abs(local.z) < e.z;
			Vector3 q = new Vector3(Mathf.Clamp(local.x, -e.x, e.x), Mathf.Clamp(local.y, -e.y, e.y), Mathf.Clamp(local.z, -e.z, e.z));
			if (inside)
			{
				Vector3 s = transform.lossyScale;
				float dx = (e.x - Mathf.Abs(local.x)) * Mathf.Abs(s.x), dy = (e.y - Mathf.Abs(local.y)) * Mathf.Abs(s.y), dz = (e.z - Mathf.Abs(local.z)) * Mathf.Abs(s.z);
				if (dx <= dy && dx <= dz) q.x = e.x * Mathf.Sign(local.x);
				else if (dy <= dz) q.y = e.y * Mathf.Sign(local.y);
				else q.z = e.z * Mathf.Sign(local.z);
			}
			Vector3 world = transform.TransformPoint(q + center);
			normal = (inside ? world - p : p - world).normalized;
			return world;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public float mass = 1, drag;
		public bool useGravity = true, isKinematic;

		/// <summary>A force over one fixed step.</summary>
		public void AddForce(Vector3 force)
		{
			// Velocity changes at once here, even on a kinematic body; Unity applies the force in
			// the next physics step, and kinematic bodies ignore forces.
			velocity += force * Time.fixedDeltaTime / mass;
		}

		/// <summary>A push away from the explosion, falling off to nothing at its radius, lifted by upwardsModifier.</summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
		{
			Vector3 from = position - Vector3.up * upwardsModifier;
			Vector3 d = transform.position - from;
			float falloff = radius > 0 ? Mathf.Clamp01(1 - (transform.position - position).magnitude / radius) : 1;
			AddForce((d.sqrMagnitude > 0 ? d.normalized : Vector3.up) * force * falloff);
		}
		internal bool moving { get { return !isKinematic; } }

		internal void Move(float dt)
		{
			if (!moving) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			transform.position += velocity * dt;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float skin = 0.01f;
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		internal static void Reset() { touching.Clear(); }

		static Collider[] Colliders(int layerMask)
		{
			return Host.colliders.Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.gameObject.inScene && c.gameObject.activeInHierarchy).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}
		/// <summary>Every hit along the ray, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(ray, 0, maxDistance, layerMask);
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask);
		}
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit hit;
				if (c.Cast(ray, radius, maxDistance, out hit)) hits.Add(hit);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
		{
			return Colliders(layerMask).Where(c =>
			{
				Vector3 n;
				bool inside;
				return Within(c.Closest(position, out n, out inside), position, radius) || inside;
			}).ToArray();
		}
		static bool Within(Vector3 point, Vector3 center, float radius) { return (point - center).sqrMagnitude <= radius * radius; }

		/// <summary>How far a is pushed into b, and the direction that pushes a out; below zero they are apart.</summary>
		static float Penetration(Collider a, Collider b, out Vector3 normal)
		{
			normal = Vector3.up;
			var sa = a as SphereCollider;
			var sb = b as SphereCollider;
			if (sa == null && sb != null)
			{
				float d = Penetration(b, a, out normal);
				normal = -normal;
				return d;
			}
			if (sa != null)
			{
				bool inside;
				Vector3 n;
				Vector3 p = b.Closest(sa.worldCenter, out n, out inside);
				normal = n;
				float distance = (sa.worldCenter - p).magnitude;
				return sa.worldRadius + (inside ? distance : -distance);
			}
			// Any pair without a sphere is compared by world axis-aligned bounds, so a rotated box
			// collides as its enclosing box; Unity's box collider uses the rotated box itself.
			Bounds ba = a.bounds, bb = b.bounds;
			float best = Mathf.Infinity;
			for (int i = 0; i < 3; i++)
			{
				float low = bb.max[i] - ba.min[i], high = ba.max[i] - bb.min[i];
				float depth = Mathf.Min(low, high);
				if (depth < best)
				{
					best = depth;
					normal = Vector3.zero;
					normal[i] = low < high ? 1 : -1;
				}
			}
			return best;
		}

		/// <summary>One fixed step: bodies move, contacts push them apart, then trigger and collision messages go out.</summary>
		internal static void Simulate()
		{
			float dt = Time.fixedDeltaTime;
			Collider[] all = Colliders(~0);
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			foreach (Rigidbody body in bodies.Where(r => r).Distinct().ToArray()) body.Move(dt);
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra == null && rb == null || ra == rb) continue;
					Vector3 n;
					float depth = Penetration(a, b, out n);
					bool trigger = a.isTrigger || b.isTrigger;
					if (depth < (trigger ? 0 : -skin)) continue;
					var pair = (a, b);
					// A kinematic body is not pushed apart but still records a collision here, so
					// it gets OnCollision messages against static colliders and other kinematic
					// bodies; Unity sends only trigger messages for those pairs.
					now[pair] = trigger;
					if (trigger || depth <= 0) continue;
					Separate(ra, rb, n, depth);
				}
			foreach (var pair in touching.Keys.Where(p => !now.ContainsKey(p)).ToArray())
				Tell(pair, touching[pair], "Exit");
			foreach (var pair in now)
				Tell(pair.Key, pair.Value, touching.ContainsKey(pair.Key) ? "Stay" : "Enter");
			touching = now;
		}

		static void Separate(Rigidbody ra, Rigidbody rb, Vector3 n, float depth)
		{
			bool ma = ra != null && ra.moving, mb = rb != null && rb.moving;
			if (!ma && !mb) return;
			float share = ma && mb ? 0.5f : 1;
			if (ma) ra.transform.position += n * depth * share;
			if (mb) rb.transform.position -= n * depth * share;
			Vector3 va = ma ? ra.velocity : Vector3.zero, vb = mb ? rb.velocity : Vector3.zero;
			float closing = Vector3.Dot(va - vb, n);
			if (closing >= 0) return;
			if (ma && mb)
			{
				float total = ra.mass + rb.mass;
				ra.velocity -= n * closing * rb.mass / total;
				rb.velocity += n * closing * ra.mass / total;
			}
			else if (ma) ra.velocity -= n * Vector3.Dot(ra.velocity, n);
			else rb.velocity -= n * Vector3.Dot(rb.velocity, n);
		}

		static void Tell((Collider, Collider) pair, bool trigger, string phase)
		{
			Collider a = pair.Item1, b = pair.Item2;
			if (!a || !b) return;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			Host.SendToAll(a.gameObject, message, trigger ? (object)b : new Collision { collider = b });
			Host.SendToAll(b.gameObject, message, trigger ? (object)a : new Collision { collider = a });
		}
	}
}
