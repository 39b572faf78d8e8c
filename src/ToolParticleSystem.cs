/*
 * Wraps a particle system together with every ParticleSystem beneath it, root included, as
 * GetComponentsInChildren returns it too. It recolors them while keeping each one's starting
 * alpha, and forwards play, stop and position calls to the root. Emit throttles bursts by dropping
 * calls that come too soon after the running count passes its limit.
 */
using UnityEngine;

public class ToolParticleSystem {
	private ParticleSystem _particleSystem;

	private ParticleSystem[] _subParticlesSystem;

	private float[] _originalOpacities;

	public GameObject originalPrefab {
		get; private set;
	}
	private int _emitCount;
	private int _lastEmitedFrameCount = -1;

	public int maxFrameInterval = 30;
	public int maxEmitCountPerInterval = 1;

	public ToolParticleSystem(ParticleSystem particleParentInstance, GameObject originalPrefab) {
		this.originalPrefab = originalPrefab;
		_particleSystem = particleParentInstance;
		_subParticlesSystem = _particleSystem.GetComponentsInChildren<ParticleSystem>();

		_originalOpacities = new float[_subParticlesSystem.Length];
		for(int i = 0; i < _subParticlesSystem.Length; i++) {
			_originalOpacities[i] = _subParticlesSystem[i].startColor.a;
		}
	}

	public void SetColor(Color color) {
		for(int i = 0; i < _subParticlesSystem.Length; i++) {
			// Each system keeps the alpha captured in the constructor, so only its RGB follows the
			// new color.
			color.a = _originalOpacities[i];
			_subParticlesSystem[i].startColor = color;
		}
	}

	public void SetPosition(Vector3 position) {
		_particleSystem.transform.position = position;
	}

	public Vector3 GetPosition() {
		return _particleSystem.transform.position;
	}

	public bool isPlaying {
		get {
			return _particleSystem.isPlaying;
		}
	}

	public void Stop() {
		_particleSystem.Stop();
	}

	public void Play() {
		_particleSystem.Play();
	}

	public void Emit(int count = 1) {
		// With the limit at 1, the first two Emit(1) calls raise the count to 1 and then 2. A
		// third call within 10 frames of the last emission is dropped; a later one resets the
		// count to 0 before emitting. Dropped calls do not move _lastEmitedFrameCount.
		if(_emitCount > maxEmitCountPerInterval) {
			if(Mathf.Abs(_lastEmitedFrameCount - Time.frameCount) < 10) {
				return;
			}
			_emitCount = 0;
		}

		_lastEmitedFrameCount = Time.frameCount;
		_emitCount+=count;

		for(int i = 0; i < _subParticlesSystem.Length; i++) {
			_subParticlesSystem[i].Emit(count);
		}
	}
}
