// Stand-in for the Unity engine (not Unity's code): Object, the base of everything the engine owns.
// A destroyed Object compares equal to null and converts to false (Unity's "fake null").
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] readonly int m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceID);
		[NonSerialized] string m_Name = "";

		public virtual string name
		{
			get => m_Name;
			set => m_Name = value;
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
			bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && !exists.m_Destroyed;

		public override bool Equals(object other)
		{
			if (other == null)
				return m_Destroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() => m_InstanceID;

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Instantiate(original, root =>
			{
				root.localPosition = position;
				root.localRotation = rotation;
			});
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);

		// deferred to the end of the frame (or t seconds later)
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
				World.pendingDestroys.Add(new World.PendingDestroy { target = obj, time = Time.time + t });
		}

		/// <summary>
		/// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (obj)
				World.DestroyNow(obj);
		}

		// the object's root survives level loads
		public static void DontDestroyOnLoad(Object target)
		{
			// A child object's root is kept alive here; Unity only warns when the target is not a
			// root object or a component on one.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				World.dontDestroyOnLoad.Add(go.transform.root.gameObject);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		// components and game objects of active game objects
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			// Only game objects and components are searched; Unity also returns other loaded
			// objects, such as ScriptableObjects.
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				foreach (GameObject go in World.gameObjects)
					if (!go.m_Destroyed && go.activeInHierarchy)
						found.Add(go);
			}
			else
			{
				foreach (Component c in World.components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
						found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			var result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
