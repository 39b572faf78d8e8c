// Stand-in for the Unity engine (not Unity's code): colliders as shapes in the transform's space, for ray tests and bounds.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isTrigger;

		// world-space axis-aligned bounds
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// the closest hit within maxDistance; a ray starting inside the shape does not hit it
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!enabled || !gameObject.activeInHierarchy) return false;
			if (!RaycastShape(ray, out float distance, out Vector3 normal) || distance > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = this };
			return true;
		}
		internal virtual bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		// a local box (center, size) through the transform
		internal Bounds WorldBoxBounds(Vector3 center, Vector3 size)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 c = m.MultiplyPoint3x4(center), e = size * 0.5f;
			Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0f, 0f)), ay = m.MultiplyVector(new Vector3(0f, e.y, 0f)), az = m.MultiplyVector(new Vector3(0f, 0f, e.z));
			var ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(c, ext * 2f);
		}
		internal bool RaycastLocalBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
		{
			normal = Vector3.zero;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
			Vector3 e = size * 0.5f;
			// the ray parameter is the same in both spaces, and the world direction is unit length
			if (!Bounds.Slab(o, d, center - e, center + e, out distance, out int axis) || axis < 0) return false;
			var local = Vector3.zero;
			local[axis] = d[axis] > 0f ? -1f : 1f;
			normal = toLocal.transpose.MultiplyVector(local).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds => WorldBoxBounds(center, size);
		internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal) => RaycastLocalBox(ray, center, size, out distance, out normal);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		Vector3 WorldCenter => transform.TransformPoint(center);
		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
		public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f));
		internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			distance = 0f;
			normal = Vector3.zero;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			if (q <= 0f) return false;
			float disc = b * b - q;
			if (disc < 0f || b > 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
	}

	// the mesh stands for its bounding box
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public override Bounds bounds => sharedMesh != null ? WorldBoxBounds(sharedMesh.bounds.center, sharedMesh.bounds.size) : base.bounds;
		/// <summary>
		/// Unity tests a mesh collider against the mesh's triangles. Here a ray that crosses the
		/// mesh's local bounding box counts as a hit even where the mesh has no surface, and the
		/// normal given is that of a box face.
		/// </summary>
		internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
		{
			if (sharedMesh == null)
			{
				distance = 0f;
				normal = Vector3.zero;
				return false;
			}
			Bounds b = sharedMesh.bounds;
			return RaycastLocalBox(ray, b.center, b.size, out distance, out normal);
		}
	}
}
