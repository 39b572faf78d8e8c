// Stand-in for the Unity engine (not Unity's code): events with listeners added from code.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => _listeners.Add(call);

		public void Invoke()
		{
			foreach (var call in _listeners.ToArray()) call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		/// <summary>
		/// Unlike Unity, this stub has no AddListener, so Invoke calls nothing.
		/// </summary>
		public void Invoke(T0 arg0)
		{
			foreach (var call in _listeners.ToArray()) call(arg0);
		}
	}
}
