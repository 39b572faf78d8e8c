/*
 * Simulates a hand shower over the character's hairs while a touch holds the handle.
 * ActionMainThread stores the handle position from the touch and switches the character's shower
 * reaction and water loop by whether the handle is horizontally near the head. Action then runs
 * Shower on every hair with that stored position, pulling touched points down and wetting unshaved
 * hair. ActionEnd drops the handle, ends any head reaction and plays a release sound.
 */
using System;
using UnityEngine;

public class ToolShower : Tool
{
	public SALoop waterHittingHeadLoop;
	public SAEffect showerHandleReleaseSound;
	public SAEffect showerHandleReleaseBounceSound;
	private SASource _watterHittingHeadSource;

	[NonSerialized]
	public bool showerHandleGrabbed;
	[NonSerialized]
	public Vector3 showerHandlePosition;
	public AnimationCurve showerHandleAccelerationCurve;

	Vector3 _touchWorldPos;
	bool _hitingHead;
	float _headColliderWidth;

	#region implemeted abstract members of Tool

	public override void Init()
	{
		base.Init();
		// Head zone half-width is the collider's half-width enlarged by 30%, so a collider 2 units
		// wide gives 1.3 on either side of the character.
		this._headColliderWidth = this.character.headCollider.bounds.extents.x * 1.3f;
	}

	// The finger on the character holds the shower handle: it is grabbed from the touch's start to
	// its end and follows the finger, set on the main thread before the frame's Action reads it.
	public override void ActionStart(STTouch touch, float deltaTime)
	{
		this.showerHandleGrabbed = true;
	}

	public override void Action(Tool.ToolAction action)
	{
		if (!this.showerHandleGrabbed)
		{
			return;
		}

		this._touchWorldPos = action.touchWorldPos;

		for (int i = 0; i < this.character.characterHairs.hairCount; i++)
		{
			var hair = this.character.characterHairs.hairs[i];
			this.Shower(this.showerHandlePosition, action.deltaTime, hair);
		}

		this._triggerActionSound = true;
		this.character.characterHairs.hairUpdates = 10;
	}

	public override void ActionMainThread (Tool.ToolAction action)
	{
		this.showerHandlePosition = action.touchWorldPos;
		if (this.showerHandleGrabbed)
		{
			// Only the x distance counts, so the handle is near the head anywhere above or below
			// it inside the zone.
			bool nearHead = Mathf.Abs(this.showerHandlePosition.x - this.character.transform.position.x) <= this._headColliderWidth;
			if (nearHead)
			{
				this._hitingHead = true;
				this.character.characterAnimation.ToolReactionLoop(ToolType.Shower);
				// The returned source is stored and passed back into the next PlayLoop call.
				this._watterHittingHeadSource = _simplyAudio.PlayLoop(this.waterHittingHeadLoop, this._watterHittingHeadSource, this._touchWorldPos);
			}
			else
			{
				this._hitingHead = false;
				this.character.characterAnimation.ToolReactionLoop(ToolType.None);
			}
		}


		base.ActionMainThread (action);
	}

	public override void ActionEnd (STTouch touch, float deltaTime)
	{
		this.showerHandleGrabbed = false;
		if (this._hitingHead)
		{
			this._hitingHead = false;
			this.character.characterAnimation.ToolReactionLoop(ToolType.None);
		}
		this._simplyAudio.PlayEffect(this.showerHandleReleaseSound, this._touchWorldPos);
	}

	/// <summary>
	/// Walks each segment from the previous point to point i in world space; a point is hit when
	/// the touch x is within 0.2 of it or lies between its x and the previous point's x, whatever
	/// the y.
	/// </summary>
	private void Shower(Vector3 touchWorldPos, float deltaTime, Hair hair)
	{
		bool hitAtLeastSingleHairPoint = false;

		//-- NOTE: cache first point as it will be used twice
		Vector2 previousWorldPoint = hair.trans.position;

		for (int i = 1; i < hair.hairPointsCount; i++)
		{
			Vector2 hairWorldPoint = hair.trans.TransformPoint(hair.p[i]);

			// -- sort of like a capsule collider around closest two points
			// -- true if close enough in X axis                             OR true if touch is within the two point's X positions
			var touchPointXDist = Mathf.Abs(touchWorldPos.x - hairWorldPoint.x);
			if (touchPointXDist < .2f || (previousWorldPoint.x >= touchWorldPos.x && touchWorldPos.x >= hairWorldPoint.x || hairWorldPoint.x >= touchWorldPos.x && touchWorldPos.x >= previousWorldPoint.x))
			{
				if (!hair.isShaved)
				{
					// Wetness grows once per hit point, so hairs with more points under the water
					// get wet faster.
					hair.wetFactor += .048f * deltaTime;
					// Higher points sink faster: point 3 of a hair of length 1 over 0.02 seconds
					// drops 3 * 1.2 * 0.02 = 0.072 units.
					hairWorldPoint.y = hairWorldPoint.y - ((float)i * 1.2f * deltaTime * hair.length);
					hair.p[i] = hair.trans.InverseTransformPoint(hairWorldPoint);
					hair.deltaP[i] = Vector3.down;
					hair.touchDownFrames = 10;
					hair.goDownTotalFrames = 10;
				}
				hitAtLeastSingleHairPoint = true;
			}
			// The moved position of point i becomes the start of the next segment.
			previousWorldPoint = hairWorldPoint;
		}

		// Any hit, even on a shaved hair, clears the shampoo and refreshes the hair.
		if (hitAtLeastSingleHairPoint)
		{
			hair.shampooFactor = -0.1f;
			hair.RemoveAllShampooMovingAwayFrom(Vector3.zero);
			hair.UpdateColors();
			hair.LimitLength(1f);
			hair.UpdatePositions();
		}
	}
	#endregion

	/// <summary>
	/// Plays the bounce sound only while _playedSelectSound is set and then clears it, so a repeat
	/// call does nothing until the flag is set again.
	/// </summary>
	public void PlayReleaseSound(float velocityVolume)
	{
		if (this._playedSelectSound)
		{
			this._playedSelectSound = false;
			AudioManager.PlayEffect(this.showerHandleReleaseBounceSound, 0.3f, velocityVolume, -1f);
		}
	}
}
