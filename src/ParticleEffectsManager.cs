/*
 * Owns the scene's particle effects: an array of ParticleFx pools indexed by EffectType, a cache
 * of tool particle systems keyed by prefab, and a helper that projects world positions onto a
 * particle plane. Setup must run before the other calls because it creates the lists, the plane
 * and the camera reference; Unsetup drops them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleEffectsManager : MonoBehaviour
{

	public ParticleFx[] particleFx;

	[System.NonSerialized]
	private List<ParticleSystem> _particleGOs;
	[System.NonSerialized]
	private List<ToolParticleSystem> _toolParticles;

	public Plane particlesPlane;

	private Transform _transform;
	private Camera _mainCam;

	public void Setup(Transform transform)
	{
		_transform = transform;
		// Plane facing +z that passes through z = -0.4.
		particlesPlane = new Plane (Vector3.forward, (-Vector3.forward) * 0.4f);
		_mainCam = RootBehaviour<Game>.Instance.cameraManager.mainCamera;
		for (int i = 0; i < particleFx.Length; i++) {
			particleFx [i].Setup ();
		}
		_particleGOs = new List<ParticleSystem>();
		_toolParticles = new List<ToolParticleSystem> ();
	}

	public void Unsetup()
	{
		// A second call does nothing, because the tool list is nulled here.
		if (_toolParticles != null) {
			_toolParticles.Clear ();
			_particleGOs.Clear ();
			_toolParticles = null;
			_transform = null;
			_mainCam = null;
		}
	}

	public ParticleSystem Instantiate(ParticleSystem particle)
	{
		ParticleSystem tmpParticle = GameObject.Instantiate (particle) as ParticleSystem;
		// Moved 666 units down until the caller positions it, and parented to the setup transform.
		tmpParticle.transform.position = Vector3.down * 666.0f;
		tmpParticle.transform.parent = _transform;
		_particleGOs.Add (tmpParticle);
		return tmpParticle;
	}

	public Vector3 WorldPositionToParticlePlane(Vector3 worldPos)
	{
		// Casts the camera ray through the point's screen position, so the result keeps the same
		// screen position but lies on the particle plane.
		Vector3 screenPos = _mainCam.WorldToScreenPoint (worldPos);
		Ray ray = _mainCam.ScreenPointToRay (screenPos);
		float distanceToPlane;
		particlesPlane.Raycast (ray, out distanceToPlane);
		return ray.GetPoint (distanceToPlane);
	}

	public ToolParticleSystem InstantiateToolParticles(ParticleSystem particlePrefab)
	{
		if (particlePrefab != null) {
			GameObject particleGO = particlePrefab.gameObject;
			for (int i = 0; i < _toolParticles.Count; i++) {
				// One instance per prefab: a repeat request returns the existing system.
				if (_toolParticles [i].originalPrefab == particleGO) {
					return _toolParticles [i];
				}
			}
			ToolParticleSystem toolParticleSystem = new ToolParticleSystem(Utils.InstantiateAndParent (particleGO, _transform).GetComponent<ParticleSystem> (), particleGO);
			_toolParticles.Add (toolParticleSystem);
			return toolParticleSystem;
		}
		// A null prefab yields null.
		return null;
	}

	public void LateTick()
	{
		
	}

	public void ParticleFx(EffectType fxType, Vector3 position)
	{
		// The enum value is the array index, so each effect's entry must sit at the index equal to
		// its EffectType value.
		particleFx[(int)fxType].Play (position);
	}

	public void Emit(EffectType fxType, Vector3 position, int count)
	{
		particleFx[(int)fxType].Emit (position, count);
	}

	public void Emit(EffectType fxType, Vector3 position, int count, Color color, float size)
	{
		particleFx[(int)fxType].Emit (position, count, color, size);
	}

}

[System.Serializable]
public class ParticleFx
{
	public EffectType effectType;
	public GameObject prefab;
	public int poolAmount = 1;

	private ParticleSystem[] _pool;
	private int _index;
	private int _timesCalledThisFrame;
	private float _originalStartSize;

	/// <summary>
	/// Instantiates poolAmount copies of the prefab at the origin; _originalStartSize ends up as
	/// the last copy's start size.
	/// </summary>
	public void Setup()
	{
		_pool = new ParticleSystem[poolAmount];
		for (int i = 0; i < poolAmount; i++) {
			GameObject fx = GameObject.Instantiate(prefab, Vector3.zero, prefab.transform.rotation) as GameObject;
			_pool [i] = fx.GetComponent<ParticleSystem>();
			_originalStartSize = _pool [i].startSize;
		}
	}

	public void Play(Vector3 position)
	{
		_timesCalledThisFrame++;
		// With 3 systems after ResetTimesCalled, calls 1 to 4 use indices 1, 2, 0 and 1, so
		// repeated plays in one frame rotate through the pool. A system that is already playing is
		// only moved.
		if (_index < _timesCalledThisFrame) {
			_index = (_index + 1) % _pool.Length;
		}
		ParticleSystem particle = _pool [_index];
		particle.transform.position = position;
		if (!particle.isPlaying) {
			particle.Play();
		}
	}

	public void Emit(Vector3 position, int count = 1, int poolIndex = 0)
	{
		// Out-of-range indices are clamped to the first or last system.
		poolIndex = Mathf.Clamp (poolIndex, 0, _pool.Length - 1);
		_pool [poolIndex].transform.position = position;
		_pool [poolIndex].Emit (count);
	}

	public void Emit(Vector3 position, int count, Color color, float size)
	{
		// Colour and size are written to the first system and stay set for its later emits; size
		// scales the original start size, so 2 doubles it.
		_pool [0].startColor = color;
		_pool [0].startSize = _originalStartSize * size;
		Emit (position, count, 0);
	}

	public void Emit(ParticleSystem.EmitParams emitParameters, int count, int poolIndex = 0)
	{
		poolIndex = Mathf.Clamp (poolIndex, 0, _pool.Length - 1);
		_pool [poolIndex].Emit (emitParameters, count);
	}

	public void StopPool()
	{
		for (int i = 0; i < _pool.Length; i++) {
			if (_pool [i].isPlaying) {
				_pool [i].Stop ();
			}
		}
	}

	public int TimesCalledThisFrame()
	{
		return _timesCalledThisFrame;
	}

	public void ResetTimesCalled()
	{
		_timesCalledThisFrame = 0;
		_index = 0;
	}
}
