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

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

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
