// Stand-in for the Unity engine (not Unity's code): Mesh as data (arrays copied in and out), BoneWeight, MeshFilter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		Color32[] m_Colors32 = new Color32[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		int[][] m_Indices = { new int[0] };
		Bounds m_Bounds;
		// arrays are never changed in place, so copies may share them

		public Mesh() { name = ""; }

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
		public Vector2[] uv { get => Copy(m_Uv); set => m_Uv = Copy(value); }
		public Vector2[] uv2 { get => Copy(m_Uv2); set => m_Uv2 = Copy(value); }
		public Color32[] colors32
		{
			get
			{
				if (m_Colors32.Length > 0 || m_Colors.Length == 0) return Copy(m_Colors32);
				return Array.ConvertAll(m_Colors, c => (Color32)c);
			}
			set { m_Colors32 = Copy(value); m_Colors = new Color[0]; }
		}
		public BoneWeight[] boneWeights { get => Copy(m_BoneWeights); set => m_BoneWeights = Copy(value); }
		public Matrix4x4[] bindposes { get => Copy(m_Bindposes); set => m_Bindposes = Copy(value); }
		public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

		public int subMeshCount
		{
			get => m_Indices.Length;
			set
			{
				var next = new int[Math.Max(value, 0)][];
				for (int i = 0; i < next.Length; i++) next[i] = i < m_Indices.Length ? m_Indices[i] : new int[0];
				m_Indices = next;
			}
		}

		// all submeshes' triangles together; setting makes a single submesh and refits the bounds
		public int[] triangles
		{
			get
			{
				var all = new List<int>();
				foreach (var sub in m_Indices) all.AddRange(sub);
				return all.ToArray();
			}
			set
			{
				// The indices are not checked against the vertex count here; Unity rejects a
				// triangle array that refers to vertices out of range and logs an error.
				m_Indices = new[] { Copy(value) };
				RecalculateBounds();
			}
		}
		public void SetTriangles(int[] triangles, int submesh)
		{
			// A submesh index past the end grows subMeshCount here; Unity reports an out-of-range
			// submesh index as an error, so there the count must be raised first.
			if (submesh >= m_Indices.Length) subMeshCount = submesh + 1;
			var next = (int[][])m_Indices.Clone();
			next[submesh] = Copy(triangles);
			m_Indices = next;
			RecalculateBounds();
		}
		public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles.ToArray(), submesh);

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = default; return; }
			Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
			foreach (var v in m_Vertices)
			{
				lo = Vector3.Min(lo, v);
				hi = Vector3.Max(hi, v);
			}
			var b = new Bounds();
			b.SetMinMax(lo, hi);
			m_Bounds = b;
		}

		// each vertex gets the normalised sum of its triangles' (area-weighted) normals
		public void RecalculateNormals()
		{
			var n = new Vector3[m_Vertices.Length];
			foreach (var sub in m_Indices)
				for (int i = 0; i + 2 < sub.Length; i += 3)
				{
					int a = sub[i], b = sub[i + 1], c = sub[i + 2];
					Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
					n[a] += face; n[b] += face; n[c] += face;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		internal Mesh Duplicate()
		{
			var m = new Mesh { name = name + " Instance" };
			m.m_Vertices = m_Vertices; m.m_Normals = m_Normals; m.m_Tangents = m_Tangents; m.m_Uv = m_Uv; m.m_Uv2 = m_Uv2;
			m.m_Colors = m_Colors; m.m_Colors32 = m_Colors32; m.m_BoneWeights = m_BoneWeights; m.m_Bindposes = m_Bindposes;
			m.m_Indices = m_Indices; m.m_Bounds = m_Bounds;
			return m;
		}

		public void MarkDynamic() { }
		/// <summary>
		/// This body is empty, so the data stays as it was; Unity's Optimize reorders vertices and
		/// triangles, so arrays read back after it can differ there.
		/// </summary>
		public void Optimize() { }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh m_Instanced;

		// this filter's own copy, made on first access
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh == m_Instanced) return sharedMesh;
				var copy = sharedMesh != null ? sharedMesh.Duplicate() : new Mesh();
				sharedMesh = m_Instanced = copy;
				return copy;
			}
			set => sharedMesh = m_Instanced = value;
		}
	}
}
