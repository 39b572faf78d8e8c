// Stand-in for the Unity engine (not Unity's code): a particle system as counts — particles emitted live for their lifetime as Time passes (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct EmitParams
		{
			internal bool lifetimeSet;
			float _startLifetime;

			public float startLifetime
			{
				get => _startLifetime;
				set { _startLifetime = value; lifetimeSet = true; }
			}
		}

		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float emissionRate { get; set; } = 10f;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;

		// Each live particle's remaining life.
		[NonSerialized] List<float> _life = new List<float>();
		[NonSerialized] bool _playing, _paused;
		[NonSerialized] float _playTime, _toEmit;

		public bool isPlaying => _playing;

		public void Play(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren))
			{
				if (!ps._playing && !ps._paused) ps._playTime = ps._toEmit = 0f;
				ps._playing = true;
				ps._paused = false;
			}
		}

		// Emission stops; particles already out live on.
		public void Stop(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) ps._playing = ps._paused = false;
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++) _life.Add(startLifetime);
		}

		public void Emit(EmitParams emitParams, int count)
		{
			for (int i = 0; i < count; i++) _life.Add(emitParams.lifetimeSet ? emitParams.startLifetime : startLifetime);
		}

		void Awake()
		{
			if (playOnAwake) Play(false);
		}

		// Particles age and die; a playing system emits at its rate, and one that does not loop
		// stops emitting after its duration and stops playing once its last particle is gone.
		protected internal override void EngineUpdate()
		{
			if (_paused) return;
			float dt = Time.deltaTime;
			for (int i = _life.Count - 1; i >= 0; i--)
				if ((_life[i] -= dt) <= 0f) _life.RemoveAt(i);
			if (!_playing) return;
			_playTime += dt;
			if (loop || _playTime <= duration)
			{
				_toEmit += emissionRate * dt;
				int n = (int)_toEmit;
				_toEmit -= n;
				Emit(n);
			}
			else if (_life.Count == 0) _playing = false;
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
			=> withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
	}
}
