/*
 * Towel-drying of the character's hairs under a touch. Action runs Comb on every hair: hairs with
 * a point within a grab radius of the touch lose wetness and shampoo and, unless shaved, are
 * dragged along with the touch movement. It sets the action sound when hair was combed while the
 * touch was moving. ActionMainThread shows the towel reaction while that flag is set, and
 * ActionEnd returns the character to no reaction.
 */
using System;
using UnityEngine;

public class ToolTowel : Tool
{
	private int _touchDownFrames;
	private bool _didTowel;

	#region implemeted abstract members of Tool

	public override void Action(ToolAction action)
	{
		if (action.touch == null)
		{
			return;
		}

		_touchDownFrames = action.touch.FramesDown;

		bool aHairHasCombed = false;
		for (int i = 0; i < this.character.characterHairs.hairCount; i++)
		{
			var hair = this.character.characterHairs.hairs[i];
			if (Comb(action.touchWorldPos, action.prevTouchWorldPos, action.deltaTime, hair))
				aHairHasCombed = true;
		}

		if (!this._triggerActionSound)
		{
			var movement = Vector2.Distance (action.prevTouchWorldPos, action.touchWorldPos);
			// Speed is in units per second; 0.001 units over 0.016 seconds is 0.0625, well above
			// 0.002, so almost any motion over a combed hair counts.
			var movementPerSecond = movement / action.deltaTime;
			if (aHairHasCombed && movementPerSecond > .002f)
			{
				this._triggerActionSound = true;
			}
		}
		this._didTowel = this._triggerActionSound;

		this.character.characterHairs.hairUpdates = 10;
	}

	#endregion


	/// <summary>
	/// Returns true when any point of the hair lies within the grab radius of the touch, and stores
	/// each point's distance, capped at the radius, in hair.distances for the smear step.
	/// </summary>
	bool Comb(Vector3 touchWorldPos, Vector3 prevTouchWorldPos, float dt, Hair hair)
	{
		Vector2 touchLocal = hair.trans.InverseTransformPoint(touchWorldPos);

		// Radius is 0.3, doubled while the hair stays grabbed, and scaled by half the length for
		// long hair: a grabbed hair of length 3 gets 0.6 * 1.5 = 0.9.
		float radius = .3f;
		if (hair.wasGrabbedLastFrame)
			radius = .6f;

		if (hair.length > 1f)
		{
			radius *= hair.length * 0.5f;
		}

		float minimumDistance = radius;
		int grabbedPoint = -1;

		for (int i = 0; i < hair.hairPointsCount; i++)
		{
			float distance = Vector2.Distance(hair.p[i], touchLocal);

			if (distance < radius)
				hair.distances[i] = distance;
			else
				hair.distances[i] = radius;

			if (distance < minimumDistance)
			{
				minimumDistance = distance;
				grabbedPoint = i;
			}
		}

		// With nothing in reach, the grab is released and the hair keeps settling while it has
		// fall frames left.
		if (grabbedPoint < 0)
		{
			hair.wasGrabbedLastFrame = false;

			if (hair.goDownFramesLeft > 0)
			{
				hair.UpdateHair();
			}

			return false;
		}

		hair.wetFactor -= 0.12f * dt;
		hair.shampooFactor = -0.1f;
		hair.RemoveAllShampooMovingAwayFrom(Vector3.zero);
		hair.UpdateColors();

		if (hair.isShaved)
			return true;

		// Grabbing the tip of a hair longer than 0.15 overrides the distances so stiffness grows
		// along the hair: point i gets a stiffness of 0.1 * i * radius.
		if (grabbedPoint == hair.hairPointsCount - 1 && hair.length > .15f)
		{
			for (int i = 0; i < hair.hairPointsCount - 1; i++)
				hair.distances[i] = radius - i * 0.1f * radius;
		}

		// grabbedTime marks only the first frame of an unbroken grab.
		if (!hair.wasGrabbedLastFrame)
			hair.grabbedTime = Game.time;

		hair.wasGrabbedLastFrame = true;

		Vector2 prevTouchLocal = hair.trans.InverseTransformPoint(prevTouchWorldPos);

		// calculate delta
		Vector2 totalTouchDelta = (touchLocal - prevTouchLocal);
		hair.deltaLocalTouch = totalTouchDelta;
		hair.touchDownFrames = this._touchDownFrames;

		for (int i = 1; i < hair.hairPointsCount; i++)
		{
			// Points nearer the touch move more: with radius 0.3, a point 0.1 away gets a
			// stiffness of 0.2 and moves 0.6 times the touch delta.
			float stiff = radius - hair.distances[i];

			// "smear" effect
			Vector2 touchDelta = totalTouchDelta * 3f * stiff;

			// calculate local axes
			Vector2 axisY = (hair.p[i] - hair.p[i - 1]).normalized;
			Vector2 axisX = new Vector2(-axisY.y, axisY.x);
			// deltaP holds half the smear expressed in the segment's own axes: x across the
			// segment, y along it.
			hair.deltaP[i] = .5f * new Vector2(Vector2.Dot(touchDelta, axisX), Vector2.Dot(touchDelta, axisY));

			hair.p[i] += touchDelta;
		}

		hair.LimitLength();
		hair.UpdatePositions();

		if (hair.length > 0.2f)
		{
			// With a random value of 0.5, Afro hair gets (int)(1 + 2) = 3 fall frames and other
			// types get 15.
			int maxFrames = hair.hairType == HairTypeEnum.Afro ? 2 : 10;
			hair.goDownTotalFrames = (int)(_perFrameRandom01 * maxFrames + maxFrames);
		}

		return true;
	}
	#region implemeted abstract members of Tool

	public override void ActionMainThread (ToolAction action)
	{
		base.ActionMainThread (action);

		if (this._didTowel)
		{
			this.character.characterAnimation.ToolReactionLoop(ToolType.Towel);
		}
		else
		{
			this.character.characterAnimation.ToolReactionLoop(ToolType.None);
		}
	}

	public override void ActionEnd (STTouch touch, float deltaTime)
	{
		base.ActionEnd (touch, deltaTime);

		this.character.characterAnimation.ToolReactionLoop(ToolType.None);
	}

	#endregion


}
