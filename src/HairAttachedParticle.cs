/*
 * Represents one pooled quad that sticks to a point on a hair line. It writes its four vertices,
 * UVs and colors straight into the shared arrays of a HairAttachedParticlesRenderer, starting at
 * renderIndexOffset. SetParticleInfo fills it from an AttachedParticleInfo. UpdatePosition runs
 * each frame to play the create, bounce or destroy scaling and to follow the hair point. The
 * Remove methods start the destroy animation, and when it ends the quad is moved to infinity and
 * handed back to the manager's pool.
 */
using UnityEngine;

public class HairAttachedParticle {

	/// <summary>
	/// This is the squared form of 0.15 units. The manager compares it against XY distances to
	/// decide whether a position hits a particle.
	/// </summary>
	public static readonly float minDistToRemoveSqr = 0.15f*0.15f;

	[System.NonSerialized]
	private HairAttachedParticlesRenderer renderer;
	private static Color32 white = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Freed quads are parked at infinity so they leave no visible triangles.
	/// </summary>
	private static Vector3 outOfScreenPos = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
	/// <summary>
	/// This array is shared with the renderer: entry 0 is the first corner's offset, and entries 1
	/// to 3 are steps added one after another.
	/// </summary>
	private Vector3[] _quadVerts;

	public HairAttachedParticleType type;

	[System.NonSerialized]
	public Vector3 position;
	[System.NonSerialized]
	public Vector3 scale;
	[System.NonSerialized]
	public int renderIndexOffset;
	[System.NonSerialized]
	public int pointIndex = 1;
	[System.NonSerialized]
	public int hairPointIndex = 1;
	[System.NonSerialized]
	public LayerOrder layerOrder;

	[System.NonSerialized]
	private float _scale;
	[System.NonSerialized]
	public Hair objectToFollow;
	[System.NonSerialized]
	private Transform _hairTransform;
	private HairAttachedParticleDescriptor _descriptor;
	private float _createAnimationStartTime;
	private float _bounceAnimationStartTime;
	private float _destroyAnimationStartTime;
	private Vector3 _fallVelocity;
	private Vector3 _deltaMovement;
	private bool _applyGravityOnDestroy;
	private float _zOffset;
	private float _individualExtraZOffset;
	private bool _destroyed;
	private bool _animatingDestroying;

	public HairAttachedParticle(HairAttachedParticlesRenderer renderer) {
		this.renderer = renderer;
		_quadVerts = renderer.quadVerts;
	}

	public void SetParticleInfo(AttachedParticleInfo info) {
		type = info.descriptor.particleType;
		pointIndex = info.hairIndexToAttachTo;
		objectToFollow = info.hair;
		// Integer division, so pointIndex 25 with hairPointsCount 10 gives 2.
		hairPointIndex = pointIndex/objectToFollow.hairPointsCount;
		_hairTransform = objectToFollow.transform;
		// Random.value lies in [0, 1], so the factor ranges from 0.4 to 1.1. For example, 0.5
		// gives 0.75, and 0.75 times the default descriptor scale of 0.12 gives 0.09.
		_scale = (Random.value * 0.7f + 0.4f) * info.descriptor.scale;
		scale = new Vector3 (_scale, _scale, 1);

		AccessoryManager accessoryManager = RootBehaviour<Game>.Instance.accessoryManager;
		// Gives each particle a slightly different depth within its layer.
		_individualExtraZOffset = accessoryManager.perAccessoryZ * Random.value * 0.0001f;

		if(objectToFollow.isBackHair) {
			_individualExtraZOffset -= accessoryManager.backHairAccessoriesPlaneZOffset;
		}

		// Corner 0 (bottom-left) gets (x, w), corner 1 (top-right) gets (z, y), corner 2
		// (bottom-right) gets (z, w) and corner 3 (top-left) gets (x, y).
		renderer.uvs[renderIndexOffset+3].x = info.uvStartEnd.x;
		renderer.uvs[renderIndexOffset+3].y = info.uvStartEnd.y;
		renderer.uvs[renderIndexOffset].x = info.uvStartEnd.x;
		renderer.uvs[renderIndexOffset].y = info.uvStartEnd.w;
		renderer.uvs[renderIndexOffset+1].x = info.uvStartEnd.z;
		renderer.uvs[renderIndexOffset+1].y = info.uvStartEnd.y;
		renderer.uvs[renderIndexOffset+2].x = info.uvStartEnd.z;
		renderer.uvs[renderIndexOffset+2].y = info.uvStartEnd.w;

		renderer.uvsDirty = true;

		// Resets to white so paint applied while the particle was last in use does not carry over
		// after reuse from the pool.
		for(int i = 0; i < 4; i++) {
			renderer.colors[renderIndexOffset+i] = white;
		}

		renderer.colorsDirty = true;

		_descriptor = info.descriptor;
		_createAnimationStartTime = Game.time;
		// At Infinity, the bounce time stays negative, so no bounce plays until Bounce sets a real
		// start.
		_bounceAnimationStartTime = Mathf.Infinity;
		// A negative value means the destroy start has not been picked yet; UpdatePosition chooses
		// it on the first destroying frame.
		_destroyAnimationStartTime = -42; //Random negative time
		_animatingDestroying = false;
		_destroyed = false;
	}

	public void Paint(Color32 color) {
		// Each call moves the colors 10% toward a tint that is 70% white. Painting red over white
		// gives a tint of (255,178,178) and a first step of (255,247,247); repeated calls converge
		// on the tint.
		Color32 lightVersionOfColor = Color32.Lerp(color, white, 0.7f);

		for(int i = 0; i < 4; i++) {
			renderer.colors[renderIndexOffset+i] = Color32.Lerp(renderer.colors[renderIndexOffset+i], lightVersionOfColor, 0.1f);
		}

		renderer.colorsDirty = true;
	}

	public void Bounce() {
		// Bounce only plays after the create animation has ended, because UpdatePosition checks
		// create first.
		if(_bounceAnimationStartTime >= 0) {
			_bounceAnimationStartTime = Game.time;
		}
	}

	public void Remove() {
		// Repeat calls do nothing once destroying has begun. By default, the particle falls under
		// gravity.
		if(_animatingDestroying) {
			return;
		}

		_applyGravityOnDestroy = true;
		_animatingDestroying = true;
	}

	/// <summary>
	/// The particle leaves its hair's list at once but stays in the manager's active list until its
	/// animation ends. Gravity is turned off even if it was already destroying, so its velocity
	/// decays instead.
	/// </summary>
	public void RemoveDueToOldness() {
		if(!_animatingDestroying) {
			objectToFollow.attachedParticles.Remove(this);
			Remove();
		}

		_applyGravityOnDestroy = false;
	}

	public void RemoveMovingAwayFrom(Vector3 position) {
		if(_animatingDestroying) {
			return;
		}

		Remove();

		//add impulse
		if(position.sqrMagnitude != 0) {
			// Matching z keeps the push in the XY plane, and the horizontal part is weighted four
			// times.
			position.z = this.position.z;
			Vector3 diff = this.position - position;
			diff.x *= 4;
			
			float magnitude = diff.magnitude;
			
			// Speed goes from 6 at contact to 2.8 once (2·magnitude)² reaches 1, that is at a
			// distance of 0.5. For example, magnitude 0.25 gives t = 0.25 and a speed of 5.2.
			_deltaMovement = (diff/magnitude) * Mathf.Lerp(6f, 2.8f, Mathf.Pow(magnitude*2, 2) );
			_applyGravityOnDestroy = false;
		}
	}

	/// <summary>
	/// Hides the quad and returns it to the manager, which also releases the layer order.
	/// </summary>
	private void FreeParticle() {
		renderer.vertices[renderIndexOffset] = outOfScreenPos;
		renderer.vertices[renderIndexOffset+1] = outOfScreenPos;
		renderer.vertices[renderIndexOffset+2] = outOfScreenPos;
		renderer.vertices[renderIndexOffset+3] = outOfScreenPos;

		renderer.verticesDirty = true;

		RootBehaviour<Game>.Instance.hairAttachedParticlesManager.FreeAttachedParticle(this);
	}

	public void UpdatePosition() {
		if(_destroyed) {
			return;
		}

		// Depth comes from the shared layer order plus this particle's own offset.
		_zOffset = layerOrder.renderZOffset + _individualExtraZOffset;

		if(_animatingDestroying) {
			//UPDATE POSITION ON DESTROY
			//Compute destroy animation
			float destroyAnimationTime;
			// On the first destroying frame, the start is delayed randomly by up to 0.5 s.
			// Particles that were barely moving (sqrMagnitude < 0.4) get a small drift with an
			// upward component; faster ones keep 1 to 3 times their last motion, plus a lift.
			if(_destroyAnimationStartTime < 0) {
				_destroyAnimationStartTime = Game.time + Random.Range(0, 0.5f);
				if(_deltaMovement.sqrMagnitude < 0.4f) {
					_fallVelocity = (new Vector3(Random.Range(-0.5f, 0.5f), 0.2f, 0)) * Random.Range(0.5f, 2);
				} else {
					_fallVelocity = _deltaMovement * Random.Range(1f, 3f);
					_fallVelocity.y += Random.Range(0.2f, 0.5f);
				}

				if(Random.value > 0.9f) {
				}
			}

			destroyAnimationTime = Game.time - _destroyAnimationStartTime;
			
			// During the random delay the time is negative, so the scale holds while the particle
			// already moves.
			if(destroyAnimationTime > 0) {
				// Returning here skips the vertex writes, because FreeParticle has already parked
				// the quad at infinity.
				if(destroyAnimationTime > _descriptor.destroyAnimationDuration) {
					_destroyed = true;
					FreeParticle();
					return;
				}
				
				// The curve yields only x and y, so scale.z becomes 0; only x and y of scale are
				// used below.
				scale = _scale * (_descriptor.destroyAnimationCurve.Evaluate(destroyAnimationTime));
			}

			//Update destroy position
			position += _fallVelocity * Game.deltaTime;

			// Gravity lowers vertical speed by 2 units per second each second. Otherwise velocity
			// shrinks by 7·deltaTime per frame, which is about 11.7% at 60 fps.
			if(_applyGravityOnDestroy) {
				_fallVelocity.y -= Game.deltaTime*2f;
			} else {
				_fallVelocity -= _fallVelocity*Game.deltaTime*7;
			}
		} else {
			//UPDATE POSITION
			//Compute create animation
			float createAnimationTime = Game.time - _createAnimationStartTime;
			
			// After the create animation ends, its start becomes Infinity, so this time turns
			// negative and the else branch takes over for bounces.
			if(createAnimationTime > 0) {
				scale = _scale * (_descriptor.createAnimationCurve.Evaluate(createAnimationTime));
				if(createAnimationTime > _descriptor.createAnimationDuration) {
					_createAnimationStartTime = Mathf.Infinity;
				}
			} else {	//Compute bounce animation
				float bounceAnimationTime = Game.time - _bounceAnimationStartTime;
				
				if(bounceAnimationTime > 0) {
					scale = _scale * (_descriptor.bounceAnimationCurve.Evaluate(bounceAnimationTime));
					
					if(bounceAnimationTime > _descriptor.bounceAnimationDuration) {
						_bounceAnimationStartTime = Mathf.Infinity;
					}
				}
			}

			//Update position
			_deltaMovement = position;
			// The hair point's local position is converted to world space, and its z is replaced
			// by the layer depth.
			position = _hairTransform.TransformPoint(objectToFollow.customLineRenderer.points[pointIndex].position);
			position.z = _zOffset;
			_deltaMovement = position - _deltaMovement;
		}

		//SCALE PARTICLE MANUALLY
		Vector3 vertexPosition = _quadVerts[0];
		vertexPosition.z = _zOffset;
		vertexPosition.x = vertexPosition.x*scale.x + position.x;
		vertexPosition.y = vertexPosition.y*scale.y + position.y;
		renderer.vertices[renderIndexOffset] = vertexPosition;
		
		vertexPosition.x += _quadVerts[1].x*scale.x;
		vertexPosition.y += _quadVerts[1].y*scale.y;
		renderer.vertices[renderIndexOffset+1] = vertexPosition;
		
		vertexPosition.x += _quadVerts[2].x*scale.x;
		vertexPosition.y += _quadVerts[2].y*scale.y;
		renderer.vertices[renderIndexOffset+2] = vertexPosition;
		
		vertexPosition.x += _quadVerts[3].x*scale.x;
		vertexPosition.y += _quadVerts[3].y*scale.y;
		renderer.vertices[renderIndexOffset+3] = vertexPosition;
		
		renderer.verticesDirty = true;
	}

	public void OnDestroy() {
		objectToFollow = null;
		renderer = null;
	}
}
