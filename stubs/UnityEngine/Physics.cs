// Plain stand-in of the Unity 3.5 engine API: colliders, rigidbodies, a plain physics step with
// overlap events, raycasts, and orthographic cameras looking along +z. No real physics engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's colliders, rigidbodies, physics step, raycasts and orthographic camera with
	/// plain geometry: Physics.Simulate moves bodies, tests pairs of live colliders with
	/// ClosestPoint-based overlap checks, and sends enter messages only for pairs that were not
	/// touching on the previous step.
	/// </summary>
	public class Collider : Component
	{
		private bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;
		public Vector3 center = Vector3.zero;

		internal bool Live { get { return isEnabled && !destroyed && gameObject.active && gameObject.InScene; } }

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		/// <summary>Distance along the ray to this shape, or -1 when it misses.</summary>
		internal virtual float Intersect(Ray ray) { return -1f; }

		/// <summary>The point of this shape nearest to p (p itself when inside).</summary>
		internal virtual Vector3 ClosestPoint(Vector3 p) { return WorldCenter; }

		internal virtual bool Overlaps(Collider other)
		{
			SphereCollider s = other as SphereCollider;
			if (s != null) return Vector3.Distance(ClosestPoint(s.WorldCenter), s.WorldCenter) <= s.WorldRadius;
			Vector3 p = ClosestPoint(other.WorldCenter);
			return Vector3.Distance(other.ClosestPoint(p), p) < 1e-4f;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d = Live ? Intersect(ray) : -1f;
			if (d < 0f || d > distance) return false;
			hitInfo = new RaycastHit(this, d);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = WorldCenter;
			Vector3 d = p - c;
			return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
		}

		internal override float Intersect(Ray ray)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float b = Vector3.Dot(oc, ray.direction);
			float c = Vector3.Dot(oc, oc) - WorldRadius * WorldRadius;
			float disc = b * b - c;
			if (disc < 0f) return -1f;
			float sq = Mathf.Sqrt(disc);
			float t = -b - sq;
			if (t < 0f) t = -b + sq;
			return t < 0f ? -1f : (c <= 0f ? 0f : t);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p) - center;
			Vector3 h = size * 0.5f;
			Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
			return clamped == local ? p : transform.TransformPoint(clamped + center);
		}

		internal override float Intersect(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			Vector3 h = size * 0.5f;
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (oi < -hi || oi > hi) return -1f;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
				if (tMin > tMax) return -1f;
			}
			// The local parameter is in world units along the ray, since d is the image of a unit step.
			return tMin;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public bool isKinematic;
		public bool useGravity = true;
	}

	public class Collision
	{
		private readonly Collider other;
		internal Collision(Collider other) { this.other = other; }
		public GameObject gameObject { get { return other.gameObject; } }
	}

	public struct RaycastHit
	{
		private Collider hitCollider;
		private float hitDistance;

		internal RaycastHit(Collider c, float distance)
		{
			hitCollider = c;
			hitDistance = distance;
		}

		public Collider collider { get { return hitCollider; } }
		public float distance { get { return hitDistance; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		private static HashSet<long> touching = new HashSet<long>();
		private static readonly HashSet<int> ignoredLayers = new HashSet<int>();

		/// <summary>The layer collision matrix: pairs of layers whose colliders never meet.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) ignoredLayers.Add(LayerPair(layer1, layer2));
			else ignoredLayers.Remove(LayerPair(layer1, layer2));
		}
		private static int LayerPair(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }

		private static List<T> Live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Host.SceneObjects())
				if (go.active)
					foreach (Component c in go.components)
						if (c is T && !c.destroyed) list.Add((T)c);
			return list;
		}

		/// <summary>Moves bodies by their velocity, then reports new overlaps to both objects.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody body in Live<Rigidbody>())
			{
				if (body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				// Positions change with no collision response, so solid colliders pass through
				// each other, unlike Unity; angularVelocity is never applied.
				body.transform.position += body.velocity * dt;
			}
			List<Collider> colliders = Live<Collider>().FindAll(c => c.enabled);
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Unity needs a rigidbody on at least one side before it reports a contact,
					// but here any two colliders get enter messages, and no Stay or Exit messages
					// are ever sent.
					if (a.gameObject == b.gameObject || ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer)) || !a.Overlaps(b)) continue;
					long key = PairKey(a, b);
					now.Add(key);
					if (!touching.Contains(key)) entered.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			touching = now;
			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				Collider a = pair.Key, b = pair.Value;
				if (!a.Live || !b.Live) continue;
				if (a.isTrigger || b.isTrigger)
				{
					Messages.Send(a.gameObject, "OnTriggerEnter", b);
					if (b.Live && a.Live) Messages.Send(b.gameObject, "OnTriggerEnter", a);
				}
				else
				{
					Messages.Send(a.gameObject, "OnCollisionEnter", new Collision(b));
					if (b.Live && a.Live) Messages.Send(b.gameObject, "OnCollisionEnter", new Collision(a));
				}
			}
		}

		private static long PairKey(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		/// <summary>
		/// The default mask of -1 includes the Ignore Raycast layer, which Unity's default raycast
		/// mask leaves out.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, -1); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Live<Collider>())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}

	/// <summary>An orthographic camera looking along +z; rotation is not taken into account.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;
		private float fixedAspect = -1f;
		private Rect rect = new Rect(-1f, -1f, -1f, -1f);

		public static Camera main
		{
			get
			{
				// Unity returns the first enabled camera tagged MainCamera, but this stub does not
				// check enabled.
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.camera != null) return go.camera;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public Rect pixelRect
		{
			get { return rect.width < 0f ? new Rect(0f, 0f, Screen.width, Screen.height) : rect; }
			set { rect = value; }
		}

		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : pixelRect.width / pixelRect.height; }
			set { fixedAspect = value; }
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(s.x, s.y, 0f));
			return new Ray(origin, Vector3.forward);
		}
	}
}
