/*
 * Animates one dropped or thrown accessory. The constructor turns its last drag motion into a
 * launch velocity and a spin, and Update, called once per frame, applies gravity, spin, depth and
 * scale easing. Update returns true once the accessory drops below y = -2.
 */
using UnityEngine;

public class AccessoryFalling
{
	public Accessory accessory;
	public Transform transform;
	float _animateStartTime;
	const float _gravity = 20f;
	Vector3 _velocity;
	Quaternion _originalRotation;
	float _rotationAngle;
	AnimationCurve _fallOffCurve;
	Vector3 _targetScale;
	float _originalZ;
	float _targetZ;

	public AccessoryFalling (Accessory accessory)
	{
		transform = accessory.transform;
		this.accessory = accessory;
		_animateStartTime = Game.time;
		_originalRotation = transform.rotation;
		var pos = accessory.transform.position;
		_originalZ = pos.z;
		_targetZ = Game.Instance.accessoryManager.draggingPlaneZ;
		Vector3 deltaVelocity =  accessory.deltaVelocity;
		// At zero speed, as with a cancelled or too-early drop, the accessory pops upward with a
		// small random sideways push.
		float speed = deltaVelocity.magnitude;
		if (speed == 0) {
			_velocity = Vector3.up * 5f + Vector3.right * UnityEngine.Random.Range (-0.5f, 0.5f);
			_rotationAngle = UnityEngine.Random.Range (-45f, 45f);
		} else {
			deltaVelocity = accessory.deltaMovement / Time.deltaTime;
			deltaVelocity = Vector3.ClampMagnitude (deltaVelocity, 5f);
			_velocity = deltaVelocity;
			// Faster drags allow more spin. Example: speed 0.05 gives a random angle up to
			// Lerp(30, 90, 0.5) = 60 degrees, signed by the horizontal direction.
			_rotationAngle = UnityEngine.Random.Range (0f, Mathf.Lerp (30, 90, speed * 10)) * Mathf.Sign (deltaVelocity.x);
		}
		_fallOffCurve = Game.Instance.curveManager.accessoryFallOffCurve;
		// Grows back to at least half the starting width, uniformly on all axes.
		_targetScale = Vector3.one * Mathf.Max (transform.localScale.x, accessory.startinScale.x * 0.5f);
	}


	public bool Update ()
	{
		float fallOff = _fallOffCurve.Evaluate (Time.time - _animateStartTime);

		_velocity += Vector3.down * _gravity * Time.deltaTime;

		Vector3 position = transform.position + _velocity * Time.deltaTime;
		// Depth reaches the dragging plane once the fall-off curve hits 0.5, since Lerp clamps
		// past that point.
		position.z = Mathf.Lerp (_originalZ, _targetZ, fallOff * 2.0f);

		transform.position = position;
		transform.rotation = _originalRotation * Quaternion.AngleAxis (Mathf.LerpAngle (0f, _rotationAngle, fallOff), Vector3.forward);

		if (accessory.SupportsMultiTouchScaleRotation ()) {
			transform.localScale = Vector3.Lerp (transform.localScale, _targetScale, Time.deltaTime * 10f);
		}

		if (position.y < -2) {
			return true;
		}
		return false;
	}
}
