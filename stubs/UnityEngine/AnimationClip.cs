// Stand-in for the Unity engine (not Unity's code): an animation clip as data (length, wrap mode, events); no curves, no pose.
using System;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		// Settable here (a host extra): a placeholder clip has no keys to take its length from.
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }

		// Kept sorted by time; replaced, never changed in place, so a firing loop may keep its array.
		AnimationEvent[] _events = new AnimationEvent[0];

		public void AddEvent(AnimationEvent evt)
		{
			int at = 0;
			while (at < _events.Length && _events[at].time <= evt.time) at++;
			var list = new AnimationEvent[_events.Length + 1];
			Array.Copy(_events, list, at);
			list[at] = evt;
			Array.Copy(_events, at, list, at + 1, _events.Length - at);
			_events = list;
		}

		// Sends the events passed while a state's time moved from t0 to t1 (either way) under the
		// wrap mode; at t0 itself only when includeStart (a state that just started).
		internal void FireEvents(GameObject target, float t0, float t1, WrapMode wrap, bool includeStart)
		{
			if (_events.Length == 0) return;
			float len = length;
			if (len <= 0f || (wrap != WrapMode.Loop && wrap != WrapMode.PingPong))
			{
				FireLocal(target, Mathf.Clamp(t0, 0f, Mathf.Max(len, 0f)), Mathf.Clamp(t1, 0f, Mathf.Max(len, 0f)), includeStart);
				return;
			}
			// Walk cycle by cycle; a ping-pong cycle of odd index runs the clip backwards.
			bool up = t1 >= t0;
			int k = (int)Math.Floor(t0 / len), kEnd = (int)Math.Floor(t1 / len);
			for (int n = 0; ; n++, k += up ? 1 : -1)
			{
				float a = n == 0 ? t0 : (up ? k * len : (k + 1) * len);
				float b = k == kEnd ? t1 : (up ? (k + 1) * len : k * len);
				bool mirror = wrap == WrapMode.PingPong && (k & 1) != 0;
				FireLocal(target, mirror ? (k + 1) * len - a : a - k * len, mirror ? (k + 1) * len - b : b - k * len,
					n == 0 ? includeStart : wrap == WrapMode.Loop);
				if (k == kEnd || n > 1000) break;
			}
		}

		void FireLocal(GameObject target, float from, float to, bool includeFrom)
		{
			var events = _events;
			if (from <= to)
			{
				for (int i = 0; i < events.Length; i++)
					if ((includeFrom ? events[i].time >= from : events[i].time > from) && events[i].time <= to) Send(target, events[i]);
			}
			else
			{
				for (int i = events.Length - 1; i >= 0; i--)
					if ((includeFrom ? events[i].time <= from : events[i].time < from) && events[i].time >= to) Send(target, events[i]);
			}
		}

		// The one parameter that is set goes with the message; with none set the message goes bare.
		static void Send(GameObject target, AnimationEvent e)
		{
			if (target == null || string.IsNullOrEmpty(e.functionName)) return;
			object arg = e.objectReferenceParameter != null ? e.objectReferenceParameter
				: !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
				: e.intParameter != 0 ? e.intParameter
				: e.floatParameter != 0f ? (object)e.floatParameter : null;
			if (arg == null) target.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			else target.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
