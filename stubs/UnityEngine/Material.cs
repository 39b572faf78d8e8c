// Stand-in for the Unity engine (not Unity's code): Shader (names, property ids, globals), Material and MaterialPropertyBlock as property stores.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly PropertyStore s_Globals = new PropertyStore();

		// the same id for the same name for the life of the process
		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
				return id;
			}
		}

		// every name finds a shader (one per name)
		public static Shader Find(string name)
		{
			lock (s_Shaders)
			{
				if (!s_Shaders.TryGetValue(name, out var shader)) s_Shaders[name] = shader = new Shader { name = name };
				return shader;
			}
		}

		public static void SetGlobalVector(int nameID, Vector4 value) => s_Globals.Set(nameID, value);
	}

	// values by property id; floats and ints share one slot, as do colours and vectors
	internal sealed class PropertyStore
	{
		readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

		public void Set(int id, object value) { lock (m_Values) m_Values[id] = value; }
		public T Get<T>(int id, T fallback)
		{
			lock (m_Values) return m_Values.TryGetValue(id, out var v) && v is T t ? t : fallback;
		}
		public void CopyFrom(PropertyStore other)
		{
			lock (other.m_Values) lock (m_Values)
			{
				m_Values.Clear();
				foreach (var kv in other.m_Values) m_Values[kv.Key] = kv.Value;
			}
		}
	}

	public class Material : Object
	{
		internal readonly PropertyStore props = new PropertyStore();
		public Shader shader;
		int m_RenderQueue = -1;

		public Material(Shader shader) { this.shader = shader; name = ""; }
		// a copy of the source's shader and properties
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			props.CopyFrom(mat.props);
			m_RenderQueue = mat.m_RenderQueue;
		}

		// -1 (unset) reads as the geometry queue
		public int renderQueue { get => m_RenderQueue >= 0 ? m_RenderQueue : 2000; set => m_RenderQueue = value; }

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public void SetFloat(string name, float value) => props.Set(Shader.PropertyToID(name), value);
		public void SetFloat(int nameID, float value) => props.Set(nameID, value);
		public void SetColor(string name, Color value) => props.Set(Shader.PropertyToID(name), (Vector4)value);
		public void SetColor(int nameID, Color value) => props.Set(nameID, (Vector4)value);
		public void SetVector(int nameID, Vector4 value) => props.Set(nameID, value);
		public void SetTexture(string name, Texture value) => props.Set(Shader.PropertyToID(name), value);
		public float GetFloat(int nameID) => props.Get(nameID, 0f);
		public Color GetColor(string name) => props.Get(Shader.PropertyToID(name), Vector4.zero);
		public Color GetColor(int nameID) => props.Get(nameID, Vector4.zero);
		public Texture GetTexture(string name) => props.Get<Texture>(Shader.PropertyToID(name), null);

	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly PropertyStore props = new PropertyStore();

		public void SetColor(int nameID, Color value) => props.Set(nameID, (Vector4)value);
	}
}
