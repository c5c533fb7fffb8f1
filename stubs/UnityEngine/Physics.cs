// Stand-ins for the Unity engine's physics: colliders keep their shape and the ray tests check them;
// nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public partial struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static readonly Dictionary<string, int> s_Extra = new Dictionary<string, int>();

		/// <summary>The layer number of a name: the engine's built-in layers, then one number per further name (8 and up), always the same.</summary>
		public static int NameToLayer(string layerName)
		{
			int i = Array.IndexOf(s_Names, layerName);
			if (i >= 0 && layerName.Length > 0) return i;
			lock (s_Extra)
			{
				// Unity gives -1 for a name that is not a defined layer, but here any new name,
				// the empty string too, takes the next number from 8 up; -1 comes only once 24
				// such names are taken.
				if (!s_Extra.TryGetValue(layerName, out int layer))
				{
					layer = 8 + s_Extra.Count;
					if (layer > 31) return -1;
					s_Extra[layerName] = layer;
				}
				return layer;
			}
		}
		public static string LayerToName(int layer)
		{
			if (layer >= 0 && layer < s_Names.Length) return s_Names[layer];
			lock (s_Extra) foreach (var p in s_Extra) if (p.Value == layer) return p.Key;
			return string.Empty;
		}
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public partial struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
	}

	public partial class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		/// <summary>Where a ray first meets this collider, if it does within maxDistance.</summary>
		internal virtual bool Intersect(Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			// Every collider is tested as its axis-aligned world bounds grown by radius, not its
			// true shape as in Unity, so a ray near a sphere's or capsule's rounded corner still
			// hits.
			Bounds b = WorldBounds();
			b.extents += new Vector3(radius, radius, radius);
			if (!b.IntersectRay(ray, out float hi) || hi > maxDistance) return false;
			Vector3 p = ray.GetPoint(hi);
			Vector3 d = p - b.center, n = Vector3.zero;
			float best = -1f;
			for (int a = 0; a < 3; a++)
			{
				float e = b.extents[a] == 0f ? 0f : Math.Abs(d[a]) / b.extents[a];
				if (e > best) { best = e; n = Vector3.zero; n[a] = Math.Sign(d[a]); }
			}
			hit = new RaycastHit { point = p, normal = n, distance = hi, collider = this };
			return true;
		}
	}

	public partial class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			// Rotation is ignored: the box stays axis-aligned at its scaled size, unlike Unity,
			// where a rotated box turns with its transform.
			return new Bounds(transform.TransformPoint(m_Center), new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), Math.Abs(m_Size.z * s.z)));
		}
	}

	public partial class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal override Bounds WorldBounds()
		{
			// Only the x scale sizes the sphere here, while Unity uses the largest absolute scale
			// axis.
			float r = m_Radius * transform.lossyScale.x;
			return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
		}
	}

	public partial class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		/// <summary>
		/// Scale and capsule direction are ignored, unlike Unity: the box always stands along y at
		/// the unscaled size.
		/// </summary>
		internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(m_Center), new Vector3(m_Radius * 2f, m_Height, m_Radius * 2f)); }
	}

	public partial class CharacterController : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public bool detectCollisions { get; set; } = true;
		public Vector3 velocity { get; private set; }
		/// <summary>The stand-in has no ground to fall to: the controller always stands.</summary>
		public bool isGrounded { get { return true; } }
		public CollisionFlags collisionFlags { get; private set; }

		/// <summary>Moves by the given motion; nothing blocks it.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			collisionFlags = CollisionFlags.None;
			return collisionFlags;
		}
		public bool SimpleMove(Vector3 speed)
		{
			// The y part of speed is dropped and no gravity is added, unlike Unity's SimpleMove,
			// which applies gravity.
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return true;
		}
		internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(m_Center), new Vector3(m_Radius * 2f, m_Height, m_Radius * 2f)); }
	}

	public partial class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Velocity changes at once and nothing turns it into movement; Acceleration is handled as
		/// Force, divided by mass, unlike Unity, where Acceleration ignores mass.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force / (mode == ForceMode.Impulse ? mass : 1f) : force * Time.deltaTime / mass; }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public static partial class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static bool Cast(Ray ray, float radius, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			bool any = false;
			foreach (var o in FrameLoop.FindObjects(typeof(Collider)))
			{
				var c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Intersect(ray, radius, maxDistance, out var h) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
			}
			return any;
		}

		public static bool Raycast(Ray ray) { return Cast(ray, 0f, Mathf.Infinity, DefaultRaycastLayers, out _); }
		public static bool Raycast(Ray ray, float maxDistance) { return Cast(ray, 0f, maxDistance, DefaultRaycastLayers, out _); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return Cast(ray, 0f, maxDistance, layerMask, out _); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray, 0f, Mathf.Infinity, DefaultRaycastLayers, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, 0f, maxDistance, DefaultRaycastLayers, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, 0f, maxDistance, layerMask, out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, radius, maxDistance, layerMask, out hitInfo); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, radius, maxDistance, DefaultRaycastLayers, out hitInfo); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var list = new List<RaycastHit>();
			foreach (var o in FrameLoop.FindObjects(typeof(Collider)))
			{
				var c = (Collider)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Intersect(ray, 0f, maxDistance, out var h)) list.Add(h);
			}
			// Hits are sorted nearest first here, while Unity gives RaycastAll's hits in no set
			// order.
			list.Sort((a, b) => a.distance.CompareTo(b.distance));
			return list.ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var list = new List<Collider>();
			foreach (var o in FrameLoop.FindObjects(typeof(Collider)))
			{
				var c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((closest - position).sqrMagnitude <= radius * radius) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
