/*
 * Shows a cloth mesh that follows a ClothAccessory, with jiggle-bone-driven shader inertia and
 * with scale and tilt animations while the accessory is outside its box. Setup binds the accessory
 * and reads curves, the character's clothes and the ClothManager from the Game singleton. It then
 * picks one mesh for the accessory's cloth type and gives it the wobbly material with the
 * accessory's texture. Update feeds the jiggle bone's direction into the material, LateUpdate
 * moves, turns and scales the object after the accessory, and UnSetup hides the mesh and destroys
 * its material instance.
 */
using UnityEngine;

/// <summary>
/// Maps a cloth type to the mesh renderers that can show it; Setup picks one of them at random.
/// </summary>
[System.Serializable]
public class ClothTypeToMeshData
{
	public ClothType clothType;
	public MeshRenderer[] meshRenderer;
}

public class DraggableCloth : MonoBehaviour {
	public ClothTypeToMeshData[] clothTypeToMeshData;
	public Transform jiggleBone;

	private ClothAccessory _accessory;
	private CharacterClothes _characterClothing;
	private ClothManager _clothManager;
	private Renderer _clothRenderer;

	int _innertiaID;

	AnimationCurve _grabClothAnimationCurve;
	AnimationCurve _clothOnCharacterAnimationCurve;
	float _enableJiggleBoneTimer;
	float _scaleAnimationTime;
	float _scaleAnimationDuration;

	Vector3 _rotation = Vector3.forward;
	bool _animatingRotation;
	float _animateRotationTime;
	Quaternion _originalRotation;

	static Quaternion _forwardRotation = Quaternion.LookRotation( Vector3.forward );
	public void Awake()
	{
		_innertiaID = Shader.PropertyToID( "_InnertiaVector" );
	}

	public void Setup ( ClothAccessory accessory )
	{
		_accessory = accessory;
		_animatingRotation = false;
		_grabClothAnimationCurve = RootBehaviour<Game>.Instance.curveManager.clothPlaceRotationCurve;
		_characterClothing = RootBehaviour<Game>.Instance.characterManager.characterInstance.characterClothes;
		_clothManager = RootBehaviour<Game>.Instance.clothManager;
		_clothOnCharacterAnimationCurve = RootBehaviour<Game>.Instance.curveManager.clothOnCharacterScaleCurve;
		// The scale animation runs from 0 to the time of the curve's last key.
		_scaleAnimationDuration = _clothOnCharacterAnimationCurve.keys[_clothOnCharacterAnimationCurve.length - 1].time;

		for (int i = 0; i < clothTypeToMeshData.Length; i++)
		{
			ClothTypeToMeshData element = clothTypeToMeshData[i];
			if (element.clothType == accessory.clothType)
			{
				_clothRenderer = element.meshRenderer[Random.Range(0, element.meshRenderer.Length)];
				_clothRenderer.gameObject.SetActive(true);
				break;
			}
		}

		// Update switches the jiggle bone on 0.1 s after setup.
		_enableJiggleBoneTimer = 0.1f;
		_scaleAnimationTime = 0;
		_clothRenderer.sharedMaterial = _clothManager.wooblyClothMaterial;
		// Reading material makes a per-renderer copy of the shared wobbly material, so the texture
		// change does not affect other cloths; UnSetup destroys that copy.
		_clothRenderer.material.mainTexture = accessory.clothMaterial.mainTexture;
		transform.position = _accessory.transform.position;
	}

	public void Update()
	{
		if ( _enableJiggleBoneTimer > 0 )
		{
			_enableJiggleBoneTimer -= Time.deltaTime;
			if ( _enableJiggleBoneTimer < 0 )
			{
				jiggleBone.gameObject.SetActive( true );
			}
		}


		if ( _enableJiggleBoneTimer < 0 )
		{
			// The bone's forward in the renderer's local space gives xyz and the renderer's world
			// height gives w, each scaled by innertiaScale before going to the shader.
			Vector3 force = _clothRenderer.transform.InverseTransformVector( jiggleBone.forward );
			Vector4 v = new Vector4( force.x, force.y, force.z, _clothRenderer.transform.position.y );
			v = Vector4.Scale( v, _clothManager.innertiaScale );
			_clothRenderer.material.SetVector( _innertiaID, v );
		}
	}

	public void LateUpdate ()
	{
		bool insideBox = _accessory.insideBox;

		Vector3 position = transform.position;
		Vector3 targetPosition = _accessory.transform.position;
		Quaternion targetRotation = transform.rotation;

		Vector3 scale = _accessory.transform.localScale;

		// Inside the box the cloth takes the accessory's position and scale exactly and keeps its
		// own rotation.
		if ( ! insideBox )
		{
			// On the first frame out of the box, the start time and rotation are recorded; the
			// grab curve then drives a turn toward looking down and forward, and adds up to 0.3
			// scale times the curve value.
			if ( ! _animatingRotation )
			{
				_animateRotationTime = Time.time;
				_originalRotation = transform.rotation;
				_animatingRotation = true;
				jiggleBone.gameObject.SetActive( true );
			}
			if ( _animatingRotation )
			{
				float lerp = _grabClothAnimationCurve.Evaluate( Time.time - _animateRotationTime );
				scale = scale + ( Vector3.one * 0.3f * lerp );

				Vector3 lookTarget = Vector3.down + Vector3.forward * 0.8f;
				targetRotation = Quaternion.LookRotation( lookTarget, Vector3.forward );
				targetRotation = Quaternion.LerpUnclamped( _originalRotation, targetRotation, lerp );

			}

			// Eases toward the accessory; at 60 fps this covers about a third of the gap each
			// frame.
			targetPosition = Vector3.Lerp( position, targetPosition, Time.deltaTime * 20 );

			bool shouldDrop = !_accessory.falling && _accessory.validDrag && _characterClothing.ClothOverDroppableArea( _accessory );

			// The on-character scale time rises at 2 per second while over a droppable area and
			// falls back at 1 per second otherwise.
			_scaleAnimationTime = Mathf.MoveTowards( _scaleAnimationTime, shouldDrop ? _scaleAnimationDuration : 0, Time.deltaTime * (shouldDrop ? 2 : 1 ) );

			// Velocity of this frame's move, damped on x and y; z sets how strongly the cloth
			// tilts, going from 10 at a vertical speed of 2 or less to 20 at 10 or more (6 gives
			// 15).
			Vector3 targetR = (targetPosition - position) / Time.deltaTime;
			targetR.y = targetR.y * 0.9f;
			targetR.x = targetR.x * 0.5f;
			targetR.z = Mathf.Lerp( 10, 20, ( Mathf.Abs(targetR.y) - 2 ) / 8 );
			Quaternion actualRot = Quaternion.LookRotation( targetR );
			// Tilt is capped at 45 degrees from forward: with an angle of 90 the slerp fraction is
			// 0.5, giving 45.
			float angle = Quaternion.Angle( _forwardRotation, actualRot );
			float maxAngle = Mathf.Min( 45, angle );
			float slerp = (angle != 0) ? maxAngle / angle : 0;

			targetR = Quaternion.Slerp( _forwardRotation, actualRot, slerp ) * Vector3.forward;
			_rotation = Vector3.Slerp( _rotation, targetR, Time.deltaTime * 10 );

			// The curve value, plus the accessory's attachment progress while it attaches to the
			// body, bends the look direction down and multiplies the scale by 1 plus that value.
			float animTime = _clothOnCharacterAnimationCurve.Evaluate( _scaleAnimationTime );
			if ( _accessory.animatingAttachmentToBody )
			{
				animTime += _accessory.attachmentAnimationLerp;
			}
			targetRotation *= Quaternion.LookRotation( _rotation + Vector3.down * animTime );

			scale = scale * ( 1 + animTime );
		}


		transform.position = targetPosition;
		transform.rotation = targetRotation;
		transform.localScale = scale;
	}

	public void UnSetup()
	{
		_clothRenderer.gameObject.SetActive( false );
		Destroy( _clothRenderer.material );
		_clothRenderer = null;

		_accessory = null;
	}
}
