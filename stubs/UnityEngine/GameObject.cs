// Stand-in for the Unity engine (not Unity's code): GameObject, a named, active or inactive holder of components
// with a Transform in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsAsset;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			World.Register(this);
			if (withTransform)
				AddComponentInternal(typeof(Transform));
		}

		public Transform transform { get; internal set; }
		/// <summary>
		/// Any int is stored as the layer here. Unity accepts only layers 0 to 31 and reports an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string can be set and compared as a tag here. Unity raises an error for a tag that
		/// is not defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => m_ActiveSelf;

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active => activeInHierarchy;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_ActiveSelf)
						return false;
				return !m_Destroyed;
			}
		}

		public bool CompareTag(string tag) => this.tag == tag;

		// OnDisable down the hierarchy when it goes inactive; Awake (first time) and OnEnable when it comes back
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			bool isActive = activeInHierarchy;
			if (wasActive == isActive)
				return;
			World.ForActiveSubtree(this, go =>
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (isActive && go.activeInHierarchy)
						World.Activate(c);
					else if (!isActive)
						World.Deactivate(c);
				}
			});
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// the component gets Awake and OnEnable at once when the object is active
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			Component c = AddComponentInternal(componentType);
			if (activeInHierarchy)
				World.Activate(c);
			return c;
		}

		// a RectTransform takes the place of the Transform
		internal Component AddComponentInternal(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			if (c is Transform t)
			{
				if (transform != null)
				{
					t.TakePlaceOf(transform);
					m_Components[0] = t;
					World.components.Remove(transform);
					transform.m_Destroyed = true;
				}
				else
					m_Components.Insert(0, t);
				transform = t;
			}
			else
				m_Components.Add(c);
			World.Register(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T found)
					return found;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t)
					found.Add(t);
			return found.ToArray();
		}

		// this object first, then its children depth first; inactive objects are skipped
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in go.transform.m_Children)
				CollectInChildren(child.gameObject, includeInactive, found);
		}

		// calls the method on every MonoBehaviour of this object
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		// an active object by name, or by path ("a/b/c"; a leading '/' starts at a root)
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in World.gameObjects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for (; i >= 0 && path[i].Length > 0; i--)
				{
					t = t.m_Parent;
					if (t == null || t.name != path[i])
						break;
				}
				if (i >= 0 && path[i].Length > 0)
					continue;
				if (fromRoot && t.m_Parent != null)
					continue;
				return go;
			}
			return null;
		}
	}
}
