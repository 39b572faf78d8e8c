// Stand-in for the Unity engine (not Unity's code): coroutines and the things they yield (null, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, a nested IEnumerator, another Coroutine, an AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_ResumeTime;
		internal bool m_Done;

		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal enum Phase { Update, FixedUpdate, EndOfFrame }

		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			s_Running.Add(c);
			Step(c);
			return c;
		}

		// runs the coroutine to its next yield (through finished nested routines)
		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
					return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Wait = yielded;
				c.m_WaitFrame = Time.frameCount;
				if (yielded is WaitForSeconds w)
					c.m_ResumeTime = Time.time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			c.m_Stack.Clear();
			s_Running.Remove(c);
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			switch (c.m_Wait)
			{
				case WaitForEndOfFrame _:
					return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _:
					return phase == Phase.FixedUpdate;
				case WaitForSeconds _:
					return phase == Phase.Update && Time.frameCount > c.m_WaitFrame && Time.time >= c.m_ResumeTime;
				case Coroutine other:
					return phase == Phase.Update && other.m_Done;
				case AsyncOperation op:
					return phase == Phase.Update && op.isDone;
				default:
					return phase == Phase.Update && Time.frameCount > c.m_WaitFrame;
			}
		}

		// resumes, once each, the coroutines whose wait ends in this phase
		internal static void Run(Phase phase)
		{
			foreach (Coroutine c in s_Running.ToArray())
				if (!c.m_Done && Ready(c, phase))
					Step(c);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Running.ToArray())
				if (c.m_Owner == (object)owner && match(c))
					Finish(c);
		}

		internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

		internal static void Clear() => s_Running.Clear();
	}

	// Invoke and InvokeRepeating: calls by name when their time comes (after Update)
	internal static class Invokes
	{
		class Entry
		{
			public MonoBehaviour target;
			public string methodName;
			public float time;
			public float repeatRate;
		}

		static readonly List<Entry> s_Entries = new List<Entry>();

		internal static void Add(MonoBehaviour target, string methodName, float delay, float repeatRate)
		{
			s_Entries.Add(new Entry { target = target, methodName = methodName, time = Time.time + delay, repeatRate = repeatRate });
		}

		internal static void Run()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				// a repeating call catches up with the clock
				while (s_Entries.Contains(e) && e.time <= Time.time)
				{
					if (e.repeatRate > 0f)
						e.time += e.repeatRate;
					else
						s_Entries.Remove(e);
					if (e.target.m_Destroyed)
					{
						s_Entries.Remove(e);
						break;
					}
					Messages.Call(e.target, e.methodName, null);
				}
			}
		}

		internal static void CancelAll(MonoBehaviour target) => s_Entries.RemoveAll(e => e.target == (object)target);
		internal static void Clear() => s_Entries.Clear();
	}
}
