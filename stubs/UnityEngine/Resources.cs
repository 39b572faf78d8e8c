// Stand-in for the Unity engine (not Unity's code): Resources and AssetBundle, answered from what the host
// registered (Host.RegisterAsset / Host.RegisterAssetBundle); null where nothing was registered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Assets.TryGetValue(path, out Object asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			// a prefab asked for by one of its components' types
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.GetComponent(systemTypeInstance);
			return null;
		}

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
	}

	public sealed class AssetBundle : Object
	{
		internal static readonly Dictionary<string, AssetBundle> s_Bundles = new Dictionary<string, AssetBundle>();

		[NonSerialized] readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

		// host-facing: what the bundle holds, by asset name
		public void AddAsset(string name, Object asset) => m_Assets[name] = asset;

		public static AssetBundle LoadFromFile(string path) => s_Bundles.TryGetValue(path, out AssetBundle bundle) ? bundle : null;

		public T LoadAsset<T>(string name) where T : Object
		{
			if (!m_Assets.TryGetValue(name, out Object asset))
				return null;
			if (asset is T found)
				return found;
			return asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)go.GetComponent(typeof(T)) : null;
		}

		// the registered bundle stays, as the file would: LoadFromFile gives it again; what was loaded from it stays
		// unless unloadAllLoadedObjects
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in m_Assets.Values)
					World.DestroyNow(asset);
		}
	}
}
