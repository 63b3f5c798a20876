// Stand-in for UnityEngine's Rigidbody, Collider family, Physics, Physics2D and hit structs (Unity engine, not
// available here): no physics engine; a Rigidbody only spins down under its angular drag. Colliders give axis-aligned
// bounds from their transform; overlap queries test those bounds; a raycast hits only the collider under what the host
// pressed (Input.PointerTarget).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		public Rigidbody() { }

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get { Spin(); return m_AngularVelocity; } set { Spin(); m_AngularVelocity = value; } }
		private Vector3 m_AngularVelocity;
		private float m_SpunTo;
		public float angularDrag { get; set; } = 0.05f;
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public float maxAngularVelocity { get; set; } = 7f;

		private Vector3 Change(Vector3 amount, ForceMode mode)
		{
			switch (mode)
			{
				// Unity turns torque into spin through the inertia tensor; this stub divides by
				// mass. For example, torque 10 on mass 2 with fixedDeltaTime 0.02 adds 0.1 rad/s.
				case ForceMode.Force: return amount * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
				case ForceMode.Impulse: return amount / mass;
				default: return amount;
			}
		}

		// The one motion kept: a free body turns by its angular velocity (capped at maxAngularVelocity), slowed by its
		// angular drag, and comes to rest below 0.1 rad/s as a sleeping body does; advanced to the current time whenever
		// the velocity is read or set. No collisions, forces or gravity.
		private void Spin()
		{
			float dt = Time.time - m_SpunTo;
			m_SpunTo = Time.time;
			for (; dt > 0f && !isKinematic && m_AngularVelocity != Vector3.zero; dt -= Time.fixedDeltaTime)
			{
				float h = Mathf.Min(dt, Time.fixedDeltaTime);
				if (m_AngularVelocity.magnitude > maxAngularVelocity) m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;
				transform.rotation = Quaternion.AngleAxis(m_AngularVelocity.magnitude * h * Mathf.Rad2Deg, m_AngularVelocity.normalized) * transform.rotation;
				m_AngularVelocity *= Mathf.Clamp01(1f - angularDrag * h);
				if (m_AngularVelocity.magnitude < 0.1f) m_AngularVelocity = Vector3.zero;
			}
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (!isKinematic)
			{
				Vector3 w = angularVelocity + Change(torque, mode);
				angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
			}
		}
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.rotation * torque, mode); }
		public void AddRelativeTorque(Vector3 torque) { AddRelativeTorque(torque, ForceMode.Force); }
	}

	public class Collider : Component
	{
		public Collider() { }

		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal bool Live { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		public BoxCollider() { }

		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				// Rotation is ignored, while Unity's bounds enclose the rotated box, so a box
				// turned 45° is wider in Unity than here.
				return new Bounds(transform.position + Vector3.Scale(center, scale), Abs(Vector3.Scale(size, scale)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public SphereCollider() { }

		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = Abs(transform.lossyScale);
				float d = 2f * radius * Math.Max(scale.x, Math.Max(scale.y, scale.z));
				return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), new Vector3(d, d, d));
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public Collider2D() { }

		public Vector2 offset { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)Vector2.Scale(offset, transform.lossyScale), Vector3.zero); } }

		internal bool Live { get { return isActiveAndEnabled; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public BoxCollider2D() { }

		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 s = Collider.Abs(Vector3.Scale(new Vector3(size.x, size.y, 0f), scale));
				return new Bounds(transform.position + (Vector3)Vector2.Scale(offset, scale), s);
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		private static bool InMask(Component c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

		private static List<Collider> LiveColliders(int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.Live && InMask(c, layerMask))
				{
					result.Add(c);
				}
			}
			return result;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			GameObject target = Input.PointerTarget;
			if (target == null)
			{
				return false;
			}
			foreach (Collider c in target.GetComponentsInChildren<Collider>())
			{
				if (c.Live && InMask(c, layerMask))
				{
					// The hit point is the collider's position and maxDistance is not checked,
					// where Unity gives the surface point along the ray within that distance.
					Vector3 point = c.transform.position;
					hitInfo = new RaycastHit { collider = c, point = point, normal = -ray.direction, distance = (point - ray.origin).magnitude };
					return true;
				}
			}
			return false;
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) { return OverlapBox(center, halfExtents, Quaternion.identity, AllLayers); }
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
		{
			// The orientation is ignored and colliders are tested by their axis-aligned bounds,
			// while Unity tests the real shapes.
			Bounds box = new Bounds(center, Collider.Abs(halfExtents) * 2f);
			return LiveColliders(layerMask).FindAll(c => c.bounds.Intersects(box)).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return LiveColliders(layerMask).FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = -1;

		private static bool Overlaps2D(Bounds a, Vector2 min, Vector2 max)
		{
			return a.min.x <= max.x && a.max.x >= min.x && a.min.y <= max.y && a.max.y >= min.y;
		}

		private static List<Collider2D> LiveColliders(int layerMask)
		{
			List<Collider2D> result = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0)
				{
					result.Add(c);
				}
			}
			return result;
		}

		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) { return OverlapBoxAll(point, size, angle, AllLayers); }
		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
		{
			Vector2 half = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
			return LiveColliders(layerMask).FindAll(c => Overlaps2D(c.bounds, point - half, point + half)).ToArray();
		}

		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			Vector2 half = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
			Vector2 end = origin + dir * (float.IsInfinity(distance) ? 1e6f : distance);
			// The angle is ignored and the test region is the axis-aligned box around the whole
			// sweep, so a diagonal cast covers more than Unity's swept shape.
			Vector2 min = Vector2.Min(origin, end) - half, max = Vector2.Max(origin, end) + half;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in LiveColliders(layerMask))
			{
				Bounds b = c.bounds;
				if (Overlaps2D(b, min, max))
				{
					// The point is the bounds centre and the distance is its projection on the
					// cast direction, where Unity gives the contact point and how far the box
					// travelled.
					Vector2 p = b.center;
					float d = Math.Max(0f, Vector2.Dot(p - origin, dir));
					hits.Add(new RaycastHit2D { collider = c, point = p, normal = -dir, distance = d });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
