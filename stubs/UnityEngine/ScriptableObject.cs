// Stand-in for the Unity engine (not Unity's code): ScriptableObject, a data asset. As for an asset loaded from
// disk, its Awake and OnEnable come once the code that made it has filled it in: at the end of the scene build
// it was made in, when it is registered as an asset, or at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		static readonly List<ScriptableObject> s_Pending = new List<ScriptableObject>();

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			s_Pending.Add(so);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		internal static void AwakePending()
		{
			ScriptableObject[] pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (ScriptableObject so in pending)
				Awaken(so);
		}

		internal static void Awaken(ScriptableObject so)
		{
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
		}

		internal static void Reset() => s_Pending.Clear();
	}
}
