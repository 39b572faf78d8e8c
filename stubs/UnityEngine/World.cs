// Stand-in for the Unity engine (not Unity's code): the live world — every game object and component, and the
// lifecycle steps (activation, deactivation, destruction) the engine takes on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class World
	{
		internal struct PendingDestroy
		{
			public Object target;
			public float time;
		}

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		internal static readonly HashSet<GameObject> dontDestroyOnLoad = new HashSet<GameObject>();

		// while a scene builder (or a clone) is being put together, Awake/OnEnable wait until it is done; they then
		// come in the order the components would have had them (as each became active), so the builder can wire
		// fields first
		internal static int buildDepth;
		internal static readonly List<Component> pendingActivation = new List<Component>();
		static readonly List<Component> s_ActivationQueue = new List<Component>();

		internal static void Register(GameObject go) => gameObjects.Add(go);

		internal static void Register(Component c)
		{
			if (c.gameObject.m_IsAsset)
				return;
			components.Add(c);
			if (buildDepth > 0)
			{
				c.m_Pending = true;
				pendingActivation.Add(c);
			}
		}

		internal static void BeginBuild() => buildDepth++;

		internal static void EndBuild()
		{
			if (--buildDepth > 0)
				return;
			ScriptableObject.AwakePending();
			Component[] made = pendingActivation.ToArray();
			Component[] queue = s_ActivationQueue.ToArray();
			pendingActivation.Clear();
			s_ActivationQueue.Clear();
			foreach (Component c in made)
				c.m_Pending = c.m_Queued = false;
			foreach (Component c in queue)
				if (!c.m_Destroyed && c.gameObject.activeInHierarchy)
					Activate(c);
		}

		// c's object is active: Awake once, then OnEnable if enabled
		internal static void Activate(Component c)
		{
			if (c.m_Destroyed || c.gameObject.m_IsAsset)
				return;
			if (c.m_Pending)
			{
				if (!c.m_Queued)
				{
					c.m_Queued = true;
					s_ActivationQueue.Add(c);
				}
				return;
			}
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Messages.Send(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && !b.m_EnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
			{
				b.m_EnableCalled = true;
				Messages.Send(b, "OnEnable");
			}
		}

		// enabled = false: OnDisable if OnEnable was the last of the two
		internal static void Disable(Behaviour b)
		{
			if (!b.m_EnableCalled)
				return;
			b.m_EnableCalled = false;
			if (b is MonoBehaviour)
				Messages.Send(b, "OnDisable");
		}

		// c's object went inactive (or c is going away): OnDisable if it was enabled; its coroutines stop
		internal static void Deactivate(Component c)
		{
			if (c is Behaviour b)
				Disable(b);
			if (c is MonoBehaviour mb)
				Coroutines.StopAll(mb);
		}

		// visits go and its descendants whose own active flags are set (go's own flag is not looked at)
		internal static void ForActiveSubtree(GameObject go, Action<GameObject> visit)
		{
			visit(go);
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf)
					ForActiveSubtree(child.gameObject, visit);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			if (obj is GameObject go)
				DestroyGameObject(go);
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if (obj is Component c)
				DestroyComponent(c);
			else
				obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Deactivate(c);
			if (c.m_Awoken && c is MonoBehaviour)
				Messages.Send(c, "OnDestroy");
			c.m_Destroyed = true;
			c.gameObject.m_Components.Remove(c);
			components.Remove(c);
			Invokes.CancelAll(c as MonoBehaviour);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy)
				ForActiveSubtree(go, o =>
				{
					foreach (Component c in o.m_Components.ToArray())
						Deactivate(c);
				});
			go.transform.DetachFromParent();
			Destroyed(go);
		}

		static void Destroyed(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Awoken && c is MonoBehaviour)
					Messages.Send(c, "OnDestroy");
				if (c is MonoBehaviour mb)
				{
					Coroutines.StopAll(mb);
					Invokes.CancelAll(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Destroyed(child.gameObject);
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				components.Remove(c);
			}
			go.m_Destroyed = true;
			gameObjects.Remove(go);
			dontDestroyOnLoad.Remove(go);
		}

		// the end of the frame: destroys whose time has come
		internal static void ProcessDestroys()
		{
			var due = new List<Object>();
			for (int i = 0; i < pendingDestroys.Count; i++)
			{
				if (pendingDestroys[i].time <= Time.time)
				{
					due.Add(pendingDestroys[i].target);
					pendingDestroys.RemoveAt(i--);
				}
			}
			foreach (Object obj in due)
				DestroyNow(obj);
		}

		internal static List<GameObject> Roots()
		{
			var roots = new List<GameObject>();
			foreach (GameObject go in gameObjects)
				if (go.transform.m_Parent == null)
					roots.Add(go);
			return roots;
		}

		// a prefab registered as an asset leaves the world: no messages, not found, kept over level loads
		internal static void MakeAsset(GameObject go)
		{
			go.m_IsAsset = true;
			gameObjects.Remove(go);
			dontDestroyOnLoad.Remove(go);
			foreach (Component c in go.m_Components)
			{
				components.Remove(c);
				pendingActivation.Remove(c);
				s_ActivationQueue.Remove(c);
				c.m_Pending = c.m_Queued = false;
			}
			foreach (Transform child in go.transform.m_Children)
				MakeAsset(child.gameObject);
		}

		// everything goes (Host.Reset)
		internal static void Clear()
		{
			foreach (GameObject go in Roots())
				if (!go.m_Destroyed)
					DestroyNow(go);
			gameObjects.Clear();
			components.Clear();
			pendingDestroys.Clear();
			dontDestroyOnLoad.Clear();
			pendingActivation.Clear();
			s_ActivationQueue.Clear();
			buildDepth = 0;
			Coroutines.Clear();
			Invokes.Clear();
		}
	}
}
