// Stand-in for the Unity engine (not Unity's code): renderers as state (materials, bounds); a property block set is not kept; nothing is drawn.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool[] m_Instanced;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		public bool receiveShadows = true;
		public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
		public bool useLightProbes = true;

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set
			{
				var next = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
				next[0] = value;
				m_Materials = next;
				if (m_Instanced != null && m_Instanced.Length > 0) m_Instanced[0] = false;
			}
		}
		public Material[] sharedMaterials
		{
			get => (Material[])m_Materials.Clone();
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = null; }
		}

		// this renderer's own copies, made on first access
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) return null;
				Instance(0);
				return m_Materials[0];
			}
			set => sharedMaterial = value;
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) Instance(i);
				return (Material[])m_Materials.Clone();
			}
			set => sharedMaterials = value;
		}
		void Instance(int index)
		{
			if (m_Instanced == null || m_Instanced.Length != m_Materials.Length) m_Instanced = new bool[m_Materials.Length];
			if (m_Instanced[index] || m_Materials[index] == null) return;
			var next = (Material[])m_Materials.Clone();
			next[index] = new Material(m_Materials[index]) { name = m_Materials[index].name + " (Instance)" };
			m_Materials = next;
			m_Instanced[index] = true;
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) { }

		// world-space box of the local mesh bounds, else a point at the transform
		public Bounds bounds
		{
			get
			{
				Mesh mesh = LocalMesh;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = mesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				var result = new Bounds(m.MultiplyPoint3x4(b.center), Vector3.zero);
				Vector3 e = b.extents;
				for (int i = 0; i < 8; i++)
					result.Encapsulate(m.MultiplyPoint3x4(b.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return result;
			}
		}
		internal virtual Mesh LocalMesh
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				return filter != null ? filter.sharedMesh : null;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public SkinQuality quality;
		public bool updateWhenOffscreen;
		/// <summary>
		/// bones, quality and updateWhenOffscreen are stored and affect nothing; bounds use
		/// sharedMesh's rest bounds in this renderer's transform, where Unity's follow the skinned
		/// pose.
		/// </summary>
		internal override Mesh LocalMesh => sharedMesh;
	}
}
