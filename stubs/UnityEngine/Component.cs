// Stand-in for the Unity engine (not Unity's code): Component (a part of a GameObject) and Behaviour (a component
// that can be enabled and disabled).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Pending;
		[NonSerialized] internal bool m_Queued;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name
		{
			get => gameObject.name;
			set => gameObject.name = value;
		}

		public string tag
		{
			get => gameObject.tag;
			set => gameObject.tag = value;
		}

		public bool CompareTag(string tag) => gameObject.CompareTag(tag);

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, parameter, options);

		// the engine's own per-frame work (after coroutines, before LateUpdate), on components of active objects
		// that are enabled; engine components override it
		protected internal virtual void EngineUpdate() { }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		[NonSerialized] internal bool m_EnableCalled;

		// OnEnable/OnDisable follow when the object is active
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (gameObject == null || m_Destroyed || !gameObject.activeInHierarchy)
					return;
				if (value)
					World.Activate(this);
				else
					World.Disable(this);
			}
		}
	}
}
