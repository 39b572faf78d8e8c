/*
 * Owns the particle pool and the single renderer whose mesh holds every particle.
 * GetAttachedParticle reuses a pooled particle or creates one while fewer than 500 exist, evicts
 * the oldest particles beyond 475, and assigns a LayerOrder shared with the other particles made
 * while the character's top layer stays the same. UpdatePositions advances every active particle
 * and then pushes the dirty arrays to the mesh. Finished particles call FreeAttachedParticle,
 * which releases empty layer orders and returns them to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HairAttachedParticlesManager : SubComponent {
	public const int maxParticlesPerIndex = 4;
	public Material particleMaterial;

	private HairAttachedParticlesRenderer _particlesRenderer;
	private Character _character;
	private AccessoryManager _accessoryManager;

	private LayerOrder _lastLayer;
	private List<LayerOrder> _layerOrders;

	[System.NonSerialized]
	private List<HairAttachedParticle> _activeParticles;
	[System.NonSerialized]
	private List<HairAttachedParticle> _particlesPool;

	/// <summary>
	/// Each particle uses four vertices of the renderer's fixed mesh, so this caps the mesh at 2000
	/// vertices.
	/// </summary>
	private const int maxParticles = 500;
	private const int maxActiveParticles = 475;
	[System.NonSerialized]
	private int totalParticles;
	public static HairAttachedParticlesManager Instance {
		get {
			if(RootBehaviour<Game>.Instance != null)
				return RootBehaviour<Game>.Instance.hairAttachedParticlesManager;
			return null;
		}
	}
	
	public override void Init() {
		// Outside play mode the lists and renderer stay null.
		if(Application.isPlaying) {
			_activeParticles = new List<HairAttachedParticle>(maxParticles);
			_particlesPool = new List<HairAttachedParticle>(maxParticles);
			_particlesRenderer = new HairAttachedParticlesRenderer(this, maxParticles);
			_accessoryManager = RootBehaviour<Game>.Instance.accessoryManager;
		}
	}
	
	public override void Setup() {
		_character = RootBehaviour<Game>.Instance.characterManager.characterInstance;
		_layerOrders = new List<LayerOrder>(52);
	}

	/// <summary>
	/// The null check makes a second call do nothing.
	/// </summary>
	public void Unsetup() {
		if(_activeParticles != null) {
			for(int i = 0; i < _activeParticles.Count; i++) {
				_activeParticles[i].OnDestroy();
			}

			_particlesRenderer.OnDestroy();
			_particlesRenderer = null;
			_activeParticles = null;
			_character = null;
		}
	}

	public bool PositionWillRemoveParticle(Vector3 position) {
		int count = _activeParticles.Count;
		if(count > 0) {
			for(int i = 0; i < count; i++) {
				// The cast to Vector2 drops z, so only XY distance matters.
				if(Vector2.SqrMagnitude((Vector2)(_activeParticles[i].position-position)) < HairAttachedParticle.minDistToRemoveSqr) {
					return true;
				}
			}
		}
		
		return false;
	}

	public void UpdatePositions() {
		int count = _activeParticles.Count;
		if(count > 0) {
			// This loop runs backwards because UpdatePosition can free a particle, which removes
			// it from _activeParticles. Going downward keeps the indices not yet visited valid.
			for(int i = count-1; i >= 0; i--) {
				_activeParticles[i].UpdatePosition();
			}
			
			_particlesRenderer.UpdateMesh();
		}
	}

	public HairAttachedParticle GetAttachedParticle() {
		HairAttachedParticle particle = null;
		if(_particlesPool.Count > 0) {
			int lastIndex = _particlesPool.Count-1;
			particle = _particlesPool[lastIndex];
			_particlesPool.RemoveAt(lastIndex);
		} else if(totalParticles < _particlesPool.Capacity) {
			particle = new HairAttachedParticle(_particlesRenderer);
			particle.renderIndexOffset = totalParticles*4;
			totalParticles++;
		}

		// New particles are appended at the end, so the first entries are the oldest. With 480
		// active, the first 5 begin their destroy animation and stay listed until it finishes.
		if(_activeParticles.Count > maxActiveParticles) {
			int count = _activeParticles.Count - maxActiveParticles;
			for(int i = 0; i < count; i++) {
				_activeParticles[i].RemoveDueToOldness();
			}
		}

		if(particle != null) {
			// A new layer order is taken when none is cached or the cached one is no longer the
			// top layer. Otherwise particles share it, with subLayerItems counting them.
			if(_lastLayer == null || _lastLayer.order != _character.layeredRenderer.GetTopLayerCount()-1) {
				_lastLayer = _character.layeredRenderer.GetLayerOrder();
				_lastLayer.subLayerItems = 0;
				
				_layerOrders.Add(_lastLayer);
			}
			
			particle.layerOrder = _lastLayer;
			_lastLayer.subLayerItems++;
			
			_activeParticles.Add(particle);
		}

		_particlesRenderer.enabled = true;

		return particle;
	}

	public void FreeAttachedParticle(HairAttachedParticle attachedParticle) {
		// subLayerItems works as a reference count. When it reaches zero, the layer order goes
		// back to the layered renderer; GetAttachedParticle assigns a fresh one on reuse.
		attachedParticle.layerOrder.subLayerItems--;
		
		if(attachedParticle.layerOrder.subLayerItems <= 0) {
			_layerOrders.Remove(attachedParticle.layerOrder);
			_character.layeredRenderer.FreeLayerOrder(attachedParticle.layerOrder);
			attachedParticle.layerOrder = null;
		}
		
		_activeParticles.Remove(attachedParticle);

		if(_activeParticles.Count == 0) {
			_particlesRenderer.enabled = false;
		}
		_particlesPool.Add(attachedParticle);
	}

	public AttachedParticleInfo GetParticleInfo(Hair hair, int index, Vector4 uvStartEnd, HairAttachedParticleDescriptor particleDescriptor) {
		return new AttachedParticleInfo(hair, index, uvStartEnd, particleDescriptor);
	}
	
}
