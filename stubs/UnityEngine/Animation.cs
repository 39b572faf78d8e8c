// Stand-in for the Unity engine (not Unity's code): the legacy Animation component, playing clip states by name with Time (no pose sampling).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		// The clips and their state names are set up once and copied to clones; replaced, not changed in place.
		AnimationClip[] _clips = new AnimationClip[0];
		string[] _names = new string[0];

		[NonSerialized] List<AnimationState> _states;
		[NonSerialized] List<Queued> _queue = new List<Queued>();

		struct Queued { public string name; public float fade; public PlayMode mode; }

		List<AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new List<AnimationState>();
					for (int i = 0; i < _clips.Length; i++) _states.Add(new AnimationState(_clips[i], _names[i]));
				}
				return _states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (var s in States) if (s.name == name) return s;
				return null;
			}
		}

		public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveAt(Array.IndexOf(_names, newName));
			_clips = Append(_clips, clip);
			_names = Append(_names, newName);
			_states?.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name) => this[name]?.clip;

		public bool isPlaying
		{
			get
			{
				foreach (var s in States) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) => this[name]?.enabled == true;

		public bool Play(PlayMode mode = PlayMode.StopSameLayer) => clip != null && Play(DefaultStateName(), mode);

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = this[animation];
			if (s == null) return false;
			foreach (var other in States)
				if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) StopState(other);
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = this[animation];
			if (s == null) return;
			foreach (var other in States)
				if (other != s && other.enabled && (mode == PlayMode.StopAll || other.layer == s.layer)) Fade(other, 0f, fadeLength, true);
			if (!s.enabled) s.weight = 0f;
			s.enabled = true;
			Fade(s, 1f, fadeLength, false);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
			=> Enqueue(new Queued { name = animation, fade = 0f, mode = mode }, queue);

		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
			=> Enqueue(new Queued { name = animation, fade = fadeLength, mode = mode }, queue);

		public void Stop()
		{
			_queue.Clear();
			foreach (var s in States) StopState(s);
		}

		// Plays the default clip when the component comes on, as a scene's Animation does.
		void OnEnable()
		{
			if (playAutomatically && clip != null) Play();
		}

		protected internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			foreach (var s in States.ToArray())
				if (s.enabled) Advance(s, dt);
			// A queued state starts once nothing else in its layer plays; the next waits for it in turn.
			while (_queue.Count > 0)
			{
				var q = _queue[0];
				var s = this[q.name];
				// Only states in the queued state's own layer hold it back here, unlike Unity,
				// where CompleteOthers waits until all other animations have stopped.
				if (s != null && AnyPlayingInLayer(s.layer)) break;
				_queue.RemoveAt(0);
				if (s != null) StartQueued(q, s);
			}
		}

		void Advance(AnimationState s, float dt)
		{
			if (s._weight != s.targetWeight) s._weight = Mathf.MoveTowards(s._weight, s.targetWeight, s.fadeSpeed * dt);
			if (s.stopWhenFaded && s._weight <= 0f)
			{
				StopState(s);
				return;
			}
			WrapMode wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
			float from = s.time, to = from + dt * s.speed, len = s.length;
			bool ends = wrap == WrapMode.Once && (s.speed >= 0f ? to >= len : to <= 0f);
			if (ends || wrap == WrapMode.ClampForever) to = Mathf.Clamp(to, 0f, len);
			s.time = to;
			bool fromStart = s.eventsFromStart;
			s.eventsFromStart = false;
			if (s.clip != null) s.clip.FireEvents(gameObject, from, to, wrap, fromStart);
			// A Once state stops and rewinds at its end, unless an event already moved it.
			if (ends && s.time == to) StopState(s);
		}

		AnimationState Enqueue(Queued q, QueueMode queue)
		{
			var s = this[q.name];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow) StartQueued(q, s);
			else _queue.Add(q);
			// The stub queues the clip's own state and returns it, unlike Unity, which plays a
			// temporary copy of the state (named with a "Queued Clone" suffix), so in Unity one
			// clip can be queued several times.
			return s;
		}

		// A queued play starts its clip from the beginning.
		void StartQueued(Queued q, AnimationState s)
		{
			s.time = 0f;
			s.eventsFromStart = true;
			if (q.fade > 0f) CrossFade(q.name, q.fade, q.mode);
			else Play(q.name, q.mode);
		}

		bool AnyPlayingInLayer(int layer)
		{
			foreach (var other in States) if (other.enabled && other.layer == layer) return true;
			return false;
		}

		static void Fade(AnimationState s, float target, float length, bool stop)
		{
			s.targetWeight = target;
			s.stopWhenFaded = stop;
			if (length <= 0f) s._weight = target;
			s.fadeSpeed = length > 0f ? Mathf.Abs(target - s._weight) / length : 0f;
			if (stop && s._weight <= 0f) StopState(s);
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
			s.targetWeight = s._weight;
			s.fadeSpeed = 0f;
			s.stopWhenFaded = false;
			s.eventsFromStart = false;
		}

		string DefaultStateName()
		{
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return clip.name;
		}

		void RemoveAt(int i)
		{
			if (i < 0) return;
			_states?.RemoveAll(s => s.name == _names[i]);
			var clips = new List<AnimationClip>(_clips);
			var names = new List<string>(_names);
			clips.RemoveAt(i);
			names.RemoveAt(i);
			_clips = clips.ToArray();
			_names = names.ToArray();
		}

		static T[] Append<T>(T[] array, T item)
		{
			var result = new T[array.Length + 1];
			array.CopyTo(result, 0);
			result[array.Length] = item;
			return result;
		}
	}
}
