// Stand-in for the publisher SDK's analytics service: each tracked or timed event is recorded
// and printed instead of sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelreDor
{
	public class Analytics : MonoBehaviour
	{
		public class Event
		{
			public string Name;
			public Dictionary<string, object> Properties;
			public bool Flush;
		}

		/// <summary>
		/// Tracked events, oldest first.
		/// </summary>
		public readonly List<Event> Events = new List<Event>();

		/// <summary>
		/// Events whose timer has been started, with Time.realtimeSinceStartup at the start.
		/// </summary>
		public readonly Dictionary<string, float> TimedEvents = new Dictionary<string, float>();

		public void TrackEvent(string eventName, Dictionary<string, object> properties = null, bool flush = false) {
			Events.Add(new Event { Name = eventName, Properties = properties, Flush = flush });
			string text = properties == null ? "" : string.Join(", ", properties.Select(property => property.Key + "=" + property.Value));
			Console.WriteLine("[Analytics] TrackEvent " + eventName + " {" + text + "}" + (flush ? " flush" : ""));
		}

		public void TimeEvent(string eventName) {
			TimedEvents[eventName] = Time.realtimeSinceStartup;
			Console.WriteLine("[Analytics] TimeEvent " + eventName);
		}
	}
}
