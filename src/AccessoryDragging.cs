/*
 * Moves one accessory under the player's fingers and decides at release whether it stays on the
 * character. A drag begins with OnDragStart, or OnGrabFromBox for a new item. OnDragUpdate then
 * runs with the current touches, OnSecondTouchStart runs when a second finger lands, and OnDragEnd
 * closes the drag. Two timed animations, the lift on grab and the fly-out from a box, are active
 * while their start time is finite and are switched off by setting it to negative infinity. The
 * constructor reads its curves from Game.Instance, so it needs a running game.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryDragging
{
	AccessoryManager _accessoryManager;
	Accessory _accessory;

	Quaternion _originalRotation;
	Vector3 _originalPosition;
	Vector3 _originalScale;
	Vector3 _prevTouchPos = Vector3.zero;
	Vector2 _prevTouchScreenPos = Vector2.zero;
	float _initialDistance = 0f;
	float _previousAngle = 0f;
	Vector3 _initialScale;
	Vector3 _touchLerpedPos;
	Vector3 _prevTouchLerpedPos;
	float _touchPosX;

	/// <summary>
	/// Budget of summed squared screen movement still needed before validDrag is set; zero or less
	/// means no requirement.
	/// </summary>
	float _minDraggedAmountForValidDrag;

	float verticalTouchOffsetFromBox = 0.5f;
	const float verticalTouchOffset = 0.3f;

	float _placeStartTime;
	float _grabStartTime;
	float _draggingZPlane;
	float _zPlaneLerp;
	float _onDragStartTime;

	AnimationCurve _grabAnimCurve;
	AnimationCurve _placeAnimCurve;
	AnimationCurve _placeScaleAnimCurve;
	float _prevGrabValue;
	float _grabAnimDuration;
	float _placeAnimDuration;

	public Accessory draggedAccessory {
		get {
			return _accessory;
		}
	}

	public AccessoryDragging (AccessoryManager accessoryManager)
	{
		_placeStartTime = float.NegativeInfinity;
		_grabStartTime = float.NegativeInfinity;
		_accessoryManager = accessoryManager;

		_grabAnimCurve = Game.Instance.curveManager.accessoryGrabCurve;
		// Each animation length is the time of its curve's last key.
		_grabAnimDuration = _grabAnimCurve.keys [_grabAnimCurve.length - 1].time;

		_placeAnimCurve = Game.Instance.curveManager.accessoryPlaceCurve;
		_placeAnimDuration = _placeAnimCurve.keys [_placeAnimCurve.length - 1].time;

		_placeScaleAnimCurve = Game.Instance.curveManager.accessoryPlaceScaleCurve;
	}

	public void OnGrabFromBox (Accessory accessory, STTouch touch)
	{
		// Set before OnDragStart, which leaves it alone. The lines after override values
		// OnDragStart has just reset, so this order matters.
		_placeStartTime = Game.time;
		OnDragStart (accessory, touch, true);
		_grabStartTime = float.NegativeInfinity;
		// Example: three frames of 3-unit moves subtract 9 each, 20 → 11 → 2 → -7, so validDrag
		// turns true on the third frame.
		_minDraggedAmountForValidDrag = 20f;
		_accessory.validDrag = false;
		_zPlaneLerp = 1.0f;
	}

	public void OnDragStart (Accessory accessory, STTouch touch, bool isFromBox = false)
	{
		accessory.isDraggedFromBox = isFromBox;
		_onDragStartTime = Game.time;
		_zPlaneLerp = 10.0f;
		_grabStartTime = Game.time;
		_prevGrabValue = 0f;
		_accessory = accessory;
		_originalRotation = accessory.transform.rotation;
		_originalScale = accessory.transform.localScale;
		_originalPosition = accessory.transform.position;
		// Dragging starts at the accessory's own depth and is eased toward the target plane in
		// OnDragUpdate.
		_draggingZPlane = _originalPosition.z;
		_prevTouchPos = SimplyTouch.ScreenPositionAtZPerspective ((Vector3)touch.Position, _draggingZPlane);
		_prevTouchScreenPos = touch.DIPos ();
		_touchLerpedPos = _prevTouchPos;
		_prevTouchLerpedPos = _touchLerpedPos;
		_minDraggedAmountForValidDrag = 0.0f;
		accessory.deltaVelocity = Vector3.zero;
		accessory.deltaMovement = Vector3.zero;
		_accessoryManager.PlayAccessorySound (_accessory.accessorySoundType, AccessorySoundEventType.Take, AudioManager.GetPan (touch.Position.x));
	}

	public void OnDragUpdate (List<STTouch> touches)
	{
		Vector3 localScale = _accessory.transform.localScale;
		Quaternion rotation = _accessory.transform.rotation;
		Vector3 position = _accessory.transform.position;
		Vector3 oldPos = position;

		float zLerp = Time.deltaTime * _zPlaneLerp;
		// Moves at most deltaTime * _zPlaneLerp per frame, toward accessoryPlaneZ for non-layering
		// accessories and toward the layered dragging plane otherwise.
		_draggingZPlane = Mathf.MoveTowards (_draggingZPlane, !_accessory.SupportsLayering () ? _accessoryManager.accessoryPlaneZ : _accessoryManager.draggingPlaneZ, zLerp);

		var touchPosition = SimplyTouch.ScreenPositionAtZPerspective ((Vector3)touches [0].Position, _draggingZPlane);
		// Smoothed touch point; outside the box animation the accessory moves by how much this
		// changes, not to it.
		_touchLerpedPos = Vector3.Lerp (_touchLerpedPos, touchPosition, Time.deltaTime * 40f);
		_touchPosX = touches [0].Position.x;

		if (_placeStartTime != float.NegativeInfinity) {
			// Placing from box
			var placeAnimTime = Game.time - _placeStartTime;
			// The curve is read at four times speed for position, and _zPlaneLerp ramps from 1 to
			// 10 so the depth catches up as the item leaves the box.
			float placeVal = _placeAnimCurve.Evaluate (placeAnimTime * 4f);

			_zPlaneLerp = Mathf.Lerp (1, 10, placeVal);

			Vector3 pos = touchPosition - _originalPosition;
			// Aims 0.5 units above the finger.
			pos.y += verticalTouchOffsetFromBox;

			position = _originalPosition + pos * placeVal;

			// Turning back upright starts after 20% of the curve length and runs at double speed
			// over the remaining 80%; before that the argument is negative.
			float placeRotationValue = (placeAnimTime - _placeAnimDuration * 0.2f) / (_placeAnimDuration * 0.8f);
			float rotationVal = _placeAnimCurve.Evaluate (placeRotationValue * 2);
			rotation = Quaternion.LerpUnclamped (_originalRotation, Quaternion.Euler (0, 0, 0f), rotationVal);
			Vector3 newScaleTarget = _accessory.startinScale;
			newScaleTarget.x *= _accessory.scaleMultiplierOutOfBox;
			newScaleTarget.y *= _accessory.scaleMultiplierOutOfBox;
			// Only x and y grow toward the out-of-box size; z stays as it was.
			localScale = _originalScale + (newScaleTarget - _originalScale) * _placeScaleAnimCurve.Evaluate (placeAnimTime);
			localScale.z = _originalScale.z;
			if (placeAnimTime > _placeAnimDuration) {
				_placeStartTime = float.NegativeInfinity;
			}
		} else {
			if (_grabStartTime != float.NegativeInfinity) {
				var grabTime = Game.time - _grabStartTime;
				// Only the change since the last frame is added, so the total lift follows 0.3
				// times the curve value even while the finger moves.
				float grabValue = verticalTouchOffset * _grabAnimCurve.Evaluate (grabTime);
				position.y += (grabValue - _prevGrabValue);
				_prevGrabValue = grabValue;
				if (grabTime > _grabAnimDuration) {
					_grabStartTime = float.NegativeInfinity;
				}
			}

			// Relative movement keeps the offset between the finger and the accessory from the
			// moment of the grab.
			position += _touchLerpedPos - _prevTouchLerpedPos;
			position.z = touchPosition.z;
			_accessory.OnAccessoryDrag ();
		}

		if (touches.Count == 2 && _accessory.SupportsMultiTouchScaleRotation ()) {
			float currDistance = FingerDistance (touches);
			float currAngle = FingerAngle (touches);

			// Scale limits are 1.5 by default, 2 for glasses and 1.75 for hats, and never below
			// 0.3.
			float maxScale = 1.5f;
			if (_accessory.accessoryType == AccessoryType.Glasses) {
				maxScale = 2;
			} else if (_accessory.accessoryType == AccessoryType.Hat) {
				maxScale = 1.75f;
			}

			Vector3 newScale = Vector3.zero;
			// Scale follows the ratio of the current finger spread to the spread at
			// OnSecondTouchStart. Example: an initial scale of 1 and a spread going from 100 to
			// 130 give a target of 1.3. A zero starting spread keeps the ratio at 1.
			newScale.x = Mathf.Clamp (_initialScale.x *
			                          (_initialDistance != 0 ? currDistance / _initialDistance : 1f), 0.3f, maxScale);
			newScale.y = newScale.x;
			newScale.z = _initialScale.z;
			localScale = Vector3.Lerp (localScale, newScale, Game.deltaTime * 10);

			float newAngle = rotation.eulerAngles.z;
			float addAngle = currAngle - _previousAngle;
			// Wraps the angle change into -180..180 so crossing the atan2 seam does not spin the
			// item. Example: 170 → -175 gives -345, wrapped to 15, which is applied as 37.5
			// degrees after the 2.5x gain.
			if (addAngle > 180)
				addAngle -= 360;
			else if (addAngle < -180)
				addAngle += 360;
			newAngle += addAngle * 2.5f;
			rotation = Quaternion.Euler (new Vector3 (0f, 0, newAngle));
			_previousAngle = currAngle;
		}


		// Unsmoothed touch movement, read later by OnDragEnd and AccessoryFalling.
		var currVelocity = touchPosition - _prevTouchPos;
		_accessory.deltaVelocity = currVelocity;
		_accessory.deltaVelocity.z = 0;
		_accessory.deltaMovement = position - oldPos;
		_accessory.deltaMovement.z = 0;

		if (_minDraggedAmountForValidDrag > 0f) {
			var pos1 = touches [0].DIPos ();
			_minDraggedAmountForValidDrag -= (pos1 - _prevTouchScreenPos).sqrMagnitude;
			_prevTouchScreenPos = pos1;
			if (_minDraggedAmountForValidDrag <= 0f) {
				_accessory.validDrag = true;
			}
		}
		_prevTouchPos = touchPosition;
		_prevTouchLerpedPos = _touchLerpedPos;
		_accessory.transform.position = position;
		_accessory.transform.rotation = rotation;
		_accessory.transform.localScale = localScale;

	}

	public bool OnDragEnd (bool cancelledDrag = false)
	{
		bool attached = false;
		if (_accessory != null) {

			// A negative-infinity start time makes the difference infinite, so an inactive
			// animation passes its 0.2-second check.
			if (!cancelledDrag && (Game.time - _grabStartTime) > 0.2f && (Game.time - _placeStartTime) > 0.2f && _minDraggedAmountForValidDrag <= 0f) {
				// Only a nearly still finger places the item; a moving one keeps its velocity and
				// the item is thrown.
				if (_accessory.deltaVelocity.magnitude < 0.1f) {
					attached = _accessoryManager.TryPlaceAccessoryOnCharacter (_accessory);
				}
			} else {
				// Cancelled or too-early drops lose their velocity, so their fall starts with the
				// upward pop.
				_accessory.deltaVelocity = Vector3.zero;
			}

			if (attached) {
				_accessoryManager.PlayAccessorySound (_accessory.accessorySoundType, AccessorySoundEventType.Place, AudioManager.GetPan(_touchPosX));

				// Only non-clothing items taken straight from a box make the character react.
				if (_accessory.accessoryType != AccessoryType.Clothing && _accessory.isDraggedFromBox)
				{
					_accessoryManager.character.characterAnimation.ToolReactionExpression(CharacterReactionExpression.Small, 1.0f, 1.0f);
				}
			} else {
				_accessoryManager.AnimateFall (_accessory, AudioManager.GetPan (_touchPosX));
				_accessoryManager.PlayAccessorySound (_accessory.accessorySoundType, AccessorySoundEventType.Throw, AudioManager.GetPan(_touchPosX));
			}
			_accessory = null;
		}
		_placeStartTime = float.NegativeInfinity;
		_grabStartTime = float.NegativeInfinity;
		return attached;
	}

	public void OnSecondTouchStart (List<STTouch> touches)
	{
		_initialDistance = FingerDistance (touches);
		_previousAngle = FingerAngle (touches);
		if (_placeStartTime != float.NegativeInfinity) {
			// During the fly-out the scale is still animating, so the gesture bases itself on the
			// starting scale.
			_initialScale = _accessory.startinScale;
		} else {
			_initialScale = _accessory.transform.localScale;
		}
		// Becomes the z of every two-finger scale result.
		_initialScale.z = 0.1f;
	}

	public void OnSecondTouchEnd ()
	{
	}

	float FingerDistance (List<STTouch> touches)
	{
		var vec1 = touches [0].Position;
		var vec2 = touches [1].Position;
		return Vector2.Distance (vec1, vec2);
	}

	float FingerAngle (List<STTouch> touches)
	{
		var vec1 = touches [0].Position;
		var vec2 = touches [1].Position;
		float angle = -Mathf.Atan2 (vec1.y - vec2.y, vec1.x - vec2.x) * Mathf.Rad2Deg;
		return angle;
	}
}
