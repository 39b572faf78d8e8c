using UnityEngine;

/// <summary>
/// After the animation pose, moves a bone toward the look-at point: eyes follow a touch, the face
/// and head lean after it. The offset is the screen-plane distance to the point times strength,
/// at most maxOffset, and eases in and out with damping, the share of the old offset kept per
/// 60 fps frame. A blow-dry group distorter, when inverted, leans away instead, up to
/// invertedMaxOffset; an always group distorter ignores the inversion. A second transform, if
/// given, moves with the bone.
/// </summary>
public class DistortAnimationPosition
{
	public bool isInverted;

	Transform _transform;
	Transform _secondTransform;
	float _strength;
	float _maxOffset;
	float _damping;
	AnimationGroup _group;
	float _invertedMaxOffset;

	Vector3 _offset;
	BonePose _pose;
	BonePose _secondPose;

	public DistortAnimationPosition(Transform transform, Transform secondTransform, float strength, float maxOffset, float damping, AnimationGroup group, float invertedMaxOffset)
	{
		_transform = transform;
		_secondTransform = secondTransform;
		_strength = strength;
		_maxOffset = maxOffset;
		_damping = damping;
		_group = group;
		_invertedMaxOffset = invertedMaxOffset;
		_pose = new BonePose(transform);
		if (secondTransform != null) {
			_secondPose = new BonePose(secondTransform);
		}
	}

	/// <summary>
	/// Drops the offset at once.
	/// </summary>
	public void RestartDistort()
	{
		_offset = Vector3.zero;
	}

	public void Distort(Vector3 lookAt, bool hasTouch, float deltaTime)
	{
		Vector3 posePosition = _pose.Position();
		bool inverted = isInverted && _group == AnimationGroup.kAnimationGroupBlowDry;
		Vector3 target = Vector3.zero;
		if (hasTouch) {
			target = lookAt - posePosition;
			target.z = 0f;
			target *= inverted ? -_strength : _strength;
			target = Vector3.ClampMagnitude(target, inverted ? _invertedMaxOffset : _maxOffset);
		}
		_offset = Vector3.Lerp(target, _offset, Mathf.Pow(_damping, deltaTime * 60f));

		_pose.Offset(_offset);
		if (_secondPose != null) {
			_secondPose.Position();
			_secondPose.Offset(_offset);
		}
	}

	/// <summary>
	/// Keeps the pose the animation left on a bone. An animated bone gets a fresh pose every frame;
	/// one the animation left alone still holds last frame's offset, which is taken off again so
	/// offsets never add up.
	/// </summary>
	class BonePose
	{
		Transform _transform;
		Vector3 _poseLocalPosition;
		Vector3 _writtenLocalPosition;

		public BonePose(Transform transform)
		{
			_transform = transform;
			_poseLocalPosition = transform.localPosition;
			_writtenLocalPosition = _poseLocalPosition;
		}

		public Vector3 Position()
		{
			if (_transform.localPosition != _writtenLocalPosition) {
				_poseLocalPosition = _transform.localPosition;
			}
			Transform parent = _transform.parent;
			return parent != null ? parent.TransformPoint(_poseLocalPosition) : _poseLocalPosition;
		}

		/// <summary>
		/// Sets the bone to its pose plus the offset; Position has been read this frame.
		/// </summary>
		public void Offset(Vector3 offset)
		{
			Transform parent = _transform.parent;
			_transform.localPosition = _poseLocalPosition + (parent != null ? parent.InverseTransformVector(offset) : offset);
			_writtenLocalPosition = _transform.localPosition;
		}
	}
}
