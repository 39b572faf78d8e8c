// Stand-in for the Unity engine (not Unity's code): the Animator as a set of named states, each playing one clip with Time and sending its clip's events; no controller graph, no pose.
using System;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		// The states a scene gives the Animator (host extra); copied to clones, replaced, not changed in place.
		string[] _stateNames = new string[0];
		AnimationClip[] _stateClips = new AnimationClip[0];

		[NonSerialized] int _current = -1;
		[NonSerialized] float _time;
		[NonSerialized] bool _fromStart;

		// Host extra: adds a state playing the clip; the first state added is the one entered by default.
		public void AddState(string name, AnimationClip clip)
		{
			Array.Resize(ref _stateNames, _stateNames.Length + 1);
			Array.Resize(ref _stateClips, _stateClips.Length + 1);
			_stateNames[_stateNames.Length - 1] = name;
			_stateClips[_stateClips.Length - 1] = clip;
		}

		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) hash = (hash ^ b) * 16777619;
			return (int)hash;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
			=> Play(StringToHash(stateName), layer, normalizedTime);

		// Playing the state that already plays keeps its time unless a time is given.
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			int i = Find(stateNameHash);
			if (i < 0) return;
			EnterDefault();
			bool same = i == _current;
			_current = i;
			if (!float.IsNegativeInfinity(normalizedTime)) _time = normalizedTime * Length(i);
			else if (!same) _time = 0f;
			_fromStart |= !same || !float.IsNegativeInfinity(normalizedTime);
		}

		// The transition is not blended: the new state takes over at once.
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
			=> Play(stateName, layer, normalizedTime);

		public void Update(float deltaTime) => Advance(deltaTime);

		protected internal override void EngineUpdate() => Advance(Time.deltaTime);

		// A state runs on past its clip's end (normalizedTime above 1) unless its clip loops; events fire once per pass.
		void Advance(float dt)
		{
			EnterDefault();
			if (_current < 0) return;
			var clip = _stateClips[_current];
			float from = _time;
			_time += dt * speed;
			bool fromStart = _fromStart;
			_fromStart = false;
			if (clip != null) clip.FireEvents(gameObject, from, _time, clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong ? clip.wrapMode : WrapMode.Once, fromStart);
		}

		void EnterDefault()
		{
			if (_current >= 0 || _stateNames.Length == 0) return;
			_current = 0;
			_time = 0f;
			_fromStart = true;
		}

		int Find(int hash)
		{
			for (int i = 0; i < _stateNames.Length; i++)
				if (StringToHash(_stateNames[i]) == hash || StringToHash("Base Layer." + _stateNames[i]) == hash) return i;
			return -1;
		}

		float Length(int i) => _stateClips[i] != null ? _stateClips[i].length : 0f;
	}
}
