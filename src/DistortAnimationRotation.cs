using UnityEngine;

/// <summary>
/// After the animation pose, turns a bone toward the look-at point: the head follows a touch.
/// The turn, in radians about the world y (sideways) and x (up and down) axes, is the
/// screen-plane distance to the point times strength, at most maxTurn, and eases in and out with
/// damping, the share of the old turn kept per 60 fps frame. A blow-dry group distorter turns
/// away when inverted; an always group one ignores the inversion.
/// </summary>
public class DistortAnimationRotation
{
	public bool isInverted;

	Transform _transform;
	float _strength;
	float _maxTurn;
	float _damping;
	AnimationGroup _group;

	Vector2 _turn;
	Quaternion _poseLocalRotation;
	Quaternion _writtenLocalRotation;

	public DistortAnimationRotation(Transform transform, float strength, float maxTurn, float damping, AnimationGroup group)
	{
		_transform = transform;
		_strength = strength;
		_maxTurn = maxTurn;
		_damping = damping;
		_group = group;
		_poseLocalRotation = transform.localRotation;
		_writtenLocalRotation = _poseLocalRotation;
	}

	/// <summary>
	/// Drops the turn at once.
	/// </summary>
	public void RestartDistort()
	{
		_turn = Vector2.zero;
	}

	public void Distort(Vector3 lookAt, bool hasTouch, float deltaTime)
	{
		// A bone the animation left alone still holds last frame's turn: its pose is kept, so
		// turns never add up.
		if (_transform.localRotation != _writtenLocalRotation) {
			_poseLocalRotation = _transform.localRotation;
		}
		_transform.localRotation = _poseLocalRotation;

		bool inverted = isInverted && _group == AnimationGroup.kAnimationGroupBlowDry;
		Vector2 target = Vector2.zero;
		if (hasTouch) {
			Vector3 toLookAt = lookAt - _transform.position;
			target = new Vector2(toLookAt.x, toLookAt.y) * (inverted ? -_strength : _strength);
			target = Vector2.ClampMagnitude(target, _maxTurn);
		}
		_turn = Vector2.Lerp(target, _turn, Mathf.Pow(_damping, deltaTime * 60f));

		// Turning toward a point on the right is a turn about up; toward a point above, a turn
		// about right the other way.
		Quaternion turn = Quaternion.Euler(-_turn.y * Mathf.Rad2Deg, _turn.x * Mathf.Rad2Deg, 0f);
		_transform.rotation = turn * _transform.rotation;
		_writtenLocalRotation = _transform.localRotation;
	}
}
