// Stand-in for the Unity engine (not Unity's code): how the engine calls a script's messages — by name, through
// reflection, public or private, inherited, the most derived declaration only — and catches what they throw.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		// the most derived method of that name taking at most maxArgs arguments (0 or 1), up to (not into) the
		// engine's bases
		internal static MethodInfo Find(Type type, string name, int maxArgs)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue((type, name, maxArgs), out MethodInfo found))
					return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(k_Flags))
						if (m.Name == name && m.GetParameters().Length <= maxArgs && !m.IsGenericMethodDefinition)
						{
							found = m;
							break;
						}
					if (found != null)
						break;
				}
				s_Cache[(type, name, maxArgs)] = found;
				return found;
			}
		}

		// calls the message if the script has it; an exception is logged and swallowed. A message sent without a
		// value is one that takes none (Awake, Update, ...)
		internal static bool Send(Object c, string name)
		{
			MethodInfo m = Find(c.GetType(), name, 0);
			if (m == null)
				return false;
			Invoke(c, m, null);
			return true;
		}

		internal static bool Send(Object c, string name, object value)
		{
			MethodInfo m = Find(c.GetType(), name, 1);
			if (m == null)
				return false;
			Invoke(c, m, value);
			return true;
		}

		internal static object Call(Object c, string name, object value)
		{
			MethodInfo m = Find(c.GetType(), name, 1);
			if (m == null)
			{
				Debug.LogError("Trying to call the method " + name + " on " + c.GetType().Name + ", which has no such method.");
				return null;
			}
			return Invoke(c, m, value);
		}

		static object Invoke(Object c, MethodInfo m, object value)
		{
			try
			{
				object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
				object result = m.Invoke(c, args);
				if (m.Name == "Start" && result is System.Collections.IEnumerator routine && c is MonoBehaviour mb)
					Coroutines.Start(mb, routine, null);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// SendMessage: every MonoBehaviour of the object that has the method (disabled ones too)
		internal static bool SendToObject(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && Send(c, name, value))
					received = true;
			return received;
		}

		// a message to every MonoBehaviour of every active object
		internal static void Broadcast(string name)
		{
			foreach (Component c in World.components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && c.gameObject.activeInHierarchy)
					Send(c, name);
		}

		internal static void Broadcast(string name, object value)
		{
			foreach (Component c in World.components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && c.gameObject.activeInHierarchy)
					Send(c, name, value);
		}
	}
}
