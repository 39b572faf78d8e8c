/*
 * Electric trimmer over the character's hairs. Action tries Trim on each hair whose location type
 * matches the tool's affected types, and clears attached particles at the touch on every hair. A
 * touch near a hair's root shaves the whole hair and cuts it from index 0 with a push direction;
 * any other contact is passed to ToolCut.Cut. Cuts keep the action sound alive, lower the buzz
 * pitch target and add to a count toward a character reaction. ActionMainThread keeps the buzz
 * loop running and eases its volume and pitch toward those targets, separately for a moving and a
 * still touch.
 */
using System;
using UnityEngine;

public class ToolTrimmer : Tool
{
	public SALoop trimmerBuzzSound;
	public SAEffect trimmerBuzzStartSound;

	private SASource _buzzSoundSource;
	private float _buzzVolume;
	private float _buzzPitch;
	private float _hairCutPitchTarget;
	private float _notMovingTouchPitchTarget;

	private int _soundFramesLeft;
	private int _cutoffCountTillReaction;
	private int _cutoffsNeededForReaction;

	#region implemeted abstract members of Tool

	public override void Select()
	{
		// Buzz state resets only when the tool is not already marked selected, so a repeated
		// Select keeps the current pitch and volume.
		if (!this._isSelected)
		{
			this._buzzVolume = 0f;
			this._buzzPitch = 1f;
			this._hairCutPitchTarget = 1;
		}
		base.Select();
	}

	public override void Deselect()
	{
		base.Deselect();
		// Clears leftover sound frames so Action starts the next touch with the action sound off.
		this._soundFramesLeft = 0;
	}

	public override void ActionStart (STTouch touch, float deltaTime)
	{
		this._soundFramesLeft = 0;

		// The integer Range excludes its max, so 1 to 3 are needed; a reaction needs a count above
		// that, meaning 2 to 4 cut hairs, possibly spread across frames.
		this._cutoffsNeededForReaction = UnityEngine.Random.Range(1, 4);

		this._notMovingTouchPitchTarget = 1;

		AudioManager.PlayEffect(this.trimmerBuzzStartSound, 0.1f, -1, -1f);
	}

	public override void Action(Tool.ToolAction action)
	{
		var touchWorldPos = action.touchWorldPos;
		var prevTouchWorldPos = action.prevTouchWorldPos;
		var deltaTime = action.deltaTime;

		var didAffectAHair = false;
		ToolCut.cutoffs = 0;
		int cutoffsCount = 0;
		for (int i = 0; i < this.character.characterHairs.hairCount; i++)
		{
			var hair = this.character.characterHairs.hairs[i];

			bool locationMatches = (hair.locationType & this.affectedHairLocationTypes) != 0;

			if (locationMatches && Trim(touchWorldPos, prevTouchWorldPos, hair, deltaTime))
			{
				didAffectAHair = true;
				cutoffsCount ++;
			}

			//-- make sure to update foam removal
			hair.RemoveAttachedParticleAt(touchWorldPos, -1);
		}

		if (didAffectAHair)
		{
			this._pendingToApplySmartHair = false;
			this._didAffectHair = true;

			// Each cutting frame refills the counter, so the trigger stays on for that frame plus
			// 19 more.
			this._soundFramesLeft = 20;

			this._cutoffCountTillReaction += cutoffsCount; // count the total cutoff triangles
			this._hairCutPitchTarget = 0.8f;
			this._notMovingTouchPitchTarget = this._hairCutPitchTarget;

			if (this.character.characterAnimation.CanPlayExpression(action.time))
			{
				// The count keeps growing across frames while expressions are blocked, and the
				// reaction strength grows with it; 4 cutoffs pass 0.4.
				if (this._cutoffCountTillReaction > this._cutoffsNeededForReaction)
				{
					this.TriggerCharacterReactionExpression(1f, 0.1f * this._cutoffCountTillReaction);
					this._cutoffCountTillReaction = 0;
				}
			}
		}
		else
		{
			this._hairCutPitchTarget = 1f;
			this._notMovingTouchPitchTarget = this._hairCutPitchTarget;
		}

		// -- loop play
		if (this._soundFramesLeft > 0)
		{
			this._triggerActionSound = true;
		}
		else if (this._soundFramesLeft <= 0)
		{
			this._triggerActionSound = false;
		}

		// -- decrease
		if (this._soundFramesLeft > 0)
		{
			this._soundFramesLeft --;
		}
	}

	bool Trim(Vector3 touchWorldPos, Vector3 prevTouchWorldPos, Hair hair, float deltaTime)
	{
		if (hair.isShaved)
		{
			return false;
		}

		var touchHairLocalPos = hair.trans.InverseTransformPoint(touchWorldPos);
		// -- if grabbing the head of hair, shave off everything
		float distToGrabbingHair = Vector2.Distance(hair.p[0], touchHairLocalPos);
		// Within 0.07 of the root point in local space, the whole hair is shaved at once.
		if (distToGrabbingHair < .07f)
		{	
			var trimmerSideAxis = hair.trans.localToWorldMatrix.MultiplyVector(Vector3.right);
			trimmerSideAxis.Normalize();

			// -- TRIMMER OUTWARDS FORCE ON HAIR END BASED ON TRIMMER MOVEMENT ON HAIR.
			// -- see which direction the trims are expulsed towards
			var dir = (touchWorldPos - prevTouchWorldPos) / deltaTime;
			float dirSpeed = dir.magnitude;
			// The push is the movement speed, at least 0.1, plus 0.5 and a random term; speed 2
			// with a random value of 0.5 gives 2 + 1.5 = 3.5.
			float pushForce = Mathf.Max(dirSpeed, 0.1f) + (0.5f + this._perFrameRandom01 * 2f);
			var outMoveDir = (-dir.normalized * pushForce);
			// Keeps only the part of the reversed movement along the hair's sideways axis, then
			// adds the hair's up axis scaled by speed and flattens z to 0.
			var sideOutDir = Vector3.Dot(outMoveDir, trimmerSideAxis) * trimmerSideAxis;


			sideOutDir += hair.trans.localToWorldMatrix.MultiplyVector(Vector3.up) * dirSpeed;
			sideOutDir.z = 0f;

			hair.CutOffHairFromIndex(sideOutDir, 0);
			hair.length = 0.08f;
			hair.customLineRenderer.width = hair.baseWidth;
			hair.isShaved = true;
			hair.shaveFactor = 0f;
			hair.p[hair.hairPointsCount - 1] = new Vector3(0, 1);

			//-- when shaving with trimmer, line end points in direction grow outwards from mid point. 
            //-- this looks natural and created the feeling of trimmed hair "growing" back.
            var dirFromHairStart = hair.p[hair.hairPointsCount - 1] - hair.p[0];
			// Middle points are laid along the root-to-tip direction at 0.33 * i * length, so with
			// length 0.08 point 1 sits 0.0264 along it.
			for (int i = 1; i < hair.hairPointsCount - 1; i++)
			{
				hair.p[i] = dirFromHairStart * ((float)i * 0.33f * hair.length);
			}

			hair.LimitLength();
			hair.UpdateHairTypeBasedOnCut();
			hair.UpdateShadowDueToLengthChange();
			hair.UpdateVisualsBasedOnHairTypeFactor();
			hair.UpdatePositions();

			// -- reset shampoo and wetness
			hair.wetFactor = 0f;
			hair.shampooFactor = -1f;
			hair.UpdateColors();

			hair.PlayParticleSystemAtPosition(hair.trans.position);

			hair.TryRemoveAccessoriesAboveIndex(0);

			return true;
		}
		// Any hair not grabbed at the root goes to ToolCut.Cut, and its result decides whether the
		// hair counts as affected.
		return ToolCut.Cut(touchWorldPos, prevTouchWorldPos, deltaTime, hair);
	}

	#endregion

	public override void ActionMainThread (ToolAction action)
	{
		base.ActionMainThread (action);

		// -- look out below
		this._buzzSoundSource = AudioManager.PlayLoop(this.trimmerBuzzSound, this._buzzSoundSource, AudioManager.GetPan(action.touch.Position.x), this._buzzVolume, this._buzzPitch);

		// -- adjust pitch
		if (this._buzzSoundSource != null)
		{
			this._buzzSoundSource.LoopBaseVolume = this._buzzVolume;
			// Moving more than about 0.032 units in a frame (0.001 squared) counts as cutting
			// motion.
			if (Vector3.SqrMagnitude(action.touchWorldPos - action.prevTouchWorldPos) > .001f)
			{
				// CUTTING
				this._buzzVolume = Mathf.Min(this._buzzVolume + Time.deltaTime * 2f, 0.7f);
				// While moving, volume rises by 2 per second up to 0.7, and pitch eases toward the
				// cut target: 0.8 after a cut, otherwise 1.
				this._buzzPitch = Mathf.Lerp(this._buzzPitch, this._hairCutPitchTarget, 4f * Time.deltaTime);	
			}
			else
			{
				// NOT MOVING - but touch down
				this._buzzVolume = Mathf.Lerp(this._buzzVolume, 0.6f, Time.deltaTime * 4);
				// While still, volume eases toward 0.6 and pitch toward a target that itself
				// drifts to 0.9 at 2 per second, so a held trimmer settles below idle pitch.
				this._buzzPitch = Mathf.Lerp(this._buzzPitch, this._notMovingTouchPitchTarget, 4f * Time.deltaTime);

				this._notMovingTouchPitchTarget = Mathf.MoveTowards (_notMovingTouchPitchTarget, .9f, Time.deltaTime * 2);
				this._hairCutPitchTarget = 1f;
			}
		}
	}
}
