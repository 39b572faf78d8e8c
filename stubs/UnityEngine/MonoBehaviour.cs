// Stand-in for the Unity engine (not Unity's code): MonoBehaviour, the base of the game's scripts. The engine
// calls their messages (Awake, Start, Update, ...) by name; coroutines and Invoke run on the frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Started;

		// runs the routine at once up to its first yield; null when the object is inactive
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}

		public void StopAllCoroutines() => Coroutines.StopAll(this);

		// calls the method (by name) time seconds later
		public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
	}
}
